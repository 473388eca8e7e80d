/*
 * Covers the triangulation run from the form. LoadTests.Load supplies the steps that load a point
 * file. Run and Finished then start a run and wait for its end, and the test checks the STL
 * written, the host's state, cancelling, the validation dialog and cropping. The last test calls
 * DelaunayTriangulation2d directly and checks its triangle count and the empty-circumcircle
 * property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static DigitizePlugin.Tests.Session;

namespace DigitizePlugin.Tests
{
    public class RunTests
    {
        /// <summary>
        /// Four points of a convex quadrilateral, which triangulate into exactly two facets.
        /// </summary>
        const string Quad = "0.0 0.0 1.0\n4.0 0.0 2.0\n5.0 3.0 3.0\n0.0 4.0 4.0\n";

        static Func<bool> Run = On("DigitizeUIForm", f =>
        {
            // Clearing the text keeps Finished from matching the "Done!" or "Cancelled" left by an
            // earlier run.
            Get<ProgressBar>(f, "progressBar").Text = "";
            Get<Button>(f, "runButton").PerformClick();
        });

        static Func<bool> Finished = Until("DigitizeUIForm", f => new[] { "Done!", "Cancelled" }.Contains(Get<ProgressBar>(f, "progressBar").Text));

        static Func<bool>[] Steps(params IEnumerable<Func<bool>>[] parts)
        {
            return parts.SelectMany(p => p).ToArray();
        }

        // Each facet as its three vertices, sorted and joined by '|'.
        static string[] Facets(string stl)
        {
            string[] lines = File.ReadAllLines(stl).Select(l => l.Trim()).ToArray();
            Assert.Equal("solid CamBam", lines.First());
            Assert.Equal("endsolid CamBam", lines.Last());
            // The index i counts only vertex lines, so i / 3 groups each facet's three vertices.
            // Sorting within and across facets makes the result independent of the writer's order:
            // 8 0 0.5, 0 0 0 and 0 4 1.5 become "0 0 0|0 4 1.5|8 0 0.5".
            return lines.Where(l => l.StartsWith("vertex ")).Select((l, i) => new { v = l.Substring(7), i })
                .GroupBy(x => x.i / 3, x => x.v).Select(g => string.Join("|", g.OrderBy(v => v, StringComparer.Ordinal)))
                .OrderBy(v => v, StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void RunWritesTransformedDelaunaySurfaceAndLoadsItIntoHost()
        {
            Session s = new Session();
            string file = s.File("scan.txt", Quad);
            IntPtr window = s.Host.Handle; // the host's window is up, as in the program
            // Records the thread of each text change on the host title and the triangle count box;
            // after the run every one must be the test's own UI thread.
            List<int> threads = new List<int>();
            EventHandler noteThread = delegate { threads.Add(Thread.CurrentThread.ManagedThreadId); };
            s.Host.TextChanged += noteThread;
            // Scales X by 2 and Z by 0.5 and ticks inputCB. It runs and waits for a count of 2,
            // then runs again and answers No to the overwrite question, so the first STL stays.
            s.Open(Steps(LoadTests.Load(file), new[] { Type("DigitizeUIForm", "xscaleTB", "2"), Type("DigitizeUIForm", "zscaleTB", "0.5"),
                On("DigitizeUIForm", f =>
                {
                    Get<CheckBox>(f, "inputCB").Checked = true;
                    Get<TextBox>(f, "numtriTB").TextChanged += noteThread;
                }), Run, Finished, Until("DigitizeUIForm", f => Get<TextBox>(f, "numtriTB").Text == "2"), Run, s.Answer("No"), Close }));
            Assert.All(threads, t => Assert.Equal(Thread.CurrentThread.ManagedThreadId, t));
            // Here X is doubled, Y kept and Z halved then lowered by 0.5, so input 4 0 2 appears
            // as 8 0 0.5.
            Assert.Equal(new[] { "0 0 0|0 4 1.5|8 0 0.5", "0 4 1.5|10 3 1|8 0 0.5" }, Facets(Path.Combine(s.Dir, "scan.stl")));
            Assert.Equal("CamBam - scan.stl", s.Host.Text);
            Assert.True(s.Host.ActiveView.CADFile.Modified);
            Assert.Equal(new[] { "Output file already exists, overwite?" }, s.Messages);
        }

        [Fact]
        public void CancelStopsTheRunWithoutStl()
        {
            Session s = new Session();
            // A 60 by 60 grid of points; Cancel is pressed in the same step as Run, while the run
            // is under way, and no STL may result.
            string file = s.File("scan.txt", string.Concat(Enumerable.Range(0, 3600).Select(i => (i / 60) + ".5 " + (i % 60) + ".25 " + (i % 7) + ".0\n")));
            s.Open(Steps(LoadTests.Load(file), new[] { On("DigitizeUIForm", f =>
            {
                Get<Button>(f, "runButton").PerformClick();
                Get<Button>(f, "CancelRunButton").PerformClick();
            }), Finished, Close }));
            Assert.False(File.Exists(Path.Combine(s.Dir, "scan.stl")));
        }

        [Fact]
        public void ValidationAnswersCancelContinueOrSaveADump()
        {
            Session s = new Session();
            // The fifth point repeats the second's XY with another Z and the sixth repeats the
            // third exactly: one common (X,Y) and one duplicate point.
            string file = s.File("scan.txt", Quad + "4.0 0.0 9.0\n5.0 3.0 3.0\n");
            string stl = Path.Combine(s.Dir, "scan.stl"), dump = file + ".err";
            List<string> texts = new List<string>();
            List<Func<bool>> steps = LoadTests.Load(file).ToList();
            steps.Add(On("DigitizeUIForm", f => Get<CheckBox>(f, "validateCB").Checked = true));
            // Each answer with whether the STL and the error dump should exist afterwards.
            foreach (var answer in new[] { new { button = "cancelButton", err = false, stl = false }, new { button = "continueButton", err = false, stl = true },
                new { button = "saveAndCancelButton", err = true, stl = false }, new { button = "saveAndContinueButton", err = true, stl = true } })
            {
                // Per answer: run, note the text, answer, wait, check both files, then delete them
                // so the next round starts with neither. The dump pairs zero-based indices 5 with
                // 2 and 4 with 1.
                steps.AddRange(new[] { Run, On("MultiResponseMessageBox", f => texts.Add(Get<Label>(f, "messageLabel").Text)),
                    Click("MultiResponseMessageBox", answer.button), Finished, On("DigitizeUIForm", f =>
                    {
                        Assert.True(answer.stl == File.Exists(stl), answer.button);
                        Assert.True(answer.err == File.Exists(dump), answer.button);
                        if (answer.err) Assert.Contains("0 [5]: 5.000000, 3.000000, 3.000000   [2]: 5.000000, 3.000000, 3.000000", File.ReadAllText(dump));
                        if (answer.err) Assert.Contains("0 [4]: 4.000000, 0.000000, 9.000000    [1]: 4.000000, 0.000000, 2.000000", File.ReadAllText(dump));
                        File.Delete(stl); File.Delete(dump);
                    }) });
            }
            steps.Add(Close);
            s.Open(steps.ToArray());
            Assert.Equal(4, texts.Count);
            Assert.Equal("Data inconsistencies:\n\nNumber of common (X,Y) points: 1\nNumber of duplicate (X,Y,Z) points: 1\n\n\n"
                + "To save an error dump file, choose Save option.", texts.Distinct().Single());
        }

        [Fact]
        public void CropDialogRefusesANonNumberThenRunKeepsOnlyPointsInsideTheBox()
        {
            Session s = new Session();
            string file = s.File("scan.txt", Quad + "2.0 1.0 0.5\n");
            // The xmin "-1x" brings one error box. The corrected box, x -1..4.5, y -1..5, z 1..10,
            // drops 5 3 3 on X and 2 1 0.5 on Z, so one facet remains.
            s.Open(Steps(LoadTests.Load(file), new[] { Click("DigitizeUIForm", "cropButton"), On("CropDialog", f =>
            {
                Assert.Equal("0", Get<TextBox>(f, "xmaxTB").Text);
                Get<CheckBox>(f, "cropCB").Checked = true;
                Get<TextBox>(f, "xminTB").Text = "-1x";
                Get<TextBox>(f, "xmaxTB").Text = "4.5";
                Get<TextBox>(f, "yminTB").Text = "-1";
                Get<TextBox>(f, "ymaxTB").Text = "5";
                Get<TextBox>(f, "zminTB").Text = "1";
                Get<TextBox>(f, "zmaxTB").Text = "10";
            }), Click("CropDialog", "setButton"), s.Answer("OK"), Type("CropDialog", "xminTB", "-1"), Click("CropDialog", "setButton"),
                Run, Finished, Close }));
            Assert.Equal(new[] { "Error in one of the cropping fields." }, s.Messages);
            Assert.True(Params.cropEnabled);
            Assert.Equal(-1, Params.XcropMin);
            Assert.Equal(new[] { "0 0 0.5|0 4 3.5|4 0 1.5" }, Facets(Path.Combine(s.Dir, "scan.stl")));
        }

        [Fact]
        public void TriangulationIsDelaunayWithTwoNMinusHMinusTwoTriangles()
        {
            Random random = new Random(7);
            List<Point> scattered = new List<Point> { new Point(0, 0, 1), new Point(100, 1, 2), new Point(99, 100, 3), new Point(1, 99, 4) };
            for (int i = 0; i < 200; i++) scattered.Add(new Point(5 + 90 * random.NextDouble(), 5 + 90 * random.NextDouble(), random.NextDouble()));
            List<Point> grid = Enumerable.Range(0, 36).Select(i => new Point(i / 6, i % 6, i)).ToList();
            grid.Add(new Point(2, 3, 15));

            // Counts follow 2n - h - 2 for h hull points: 204 points with four corners give 402.
            // The extra grid point repeats 2,3,15 exactly, so n stays 36; with 20 boundary points
            // that gives 50.
            foreach (var set in new[] { new { points = scattered, count = 2 * 204 - 4 - 2 }, new { points = grid, count = 2 * 36 - 20 - 2 } })
            {
                BackgroundWorker bw = new BackgroundWorker { WorkerReportsProgress = true };
                List<Triangle> triangles = new DelaunayTriangulation2d(bw, new TextBox()).Triangulate(set.points);
                Assert.Equal(set.count, triangles.Count);
                foreach (Triangle t in triangles)
                {
                    Point a = t.Vertex1, b = t.Vertex2, c = t.Vertex3;
                    Assert.All(new[] { a, b, c }, v => Assert.Contains(v, set.points));
                    // d is twice the triangle's signed area; ux, uy is the circumcentre relative
                    // to a, and r2 its squared radius.
                    double bx = b.X - a.X, by = b.Y - a.Y, cx = c.X - a.X, cy = c.Y - a.Y;
                    double d = 2 * (bx * cy - by * cx);
                    Assert.True(d > 0, "counter-clockwise, not flat");
                    double ux = (cy * (bx * bx + by * by) - by * (cx * cx + cy * cy)) / d;
                    double uy = (bx * (cx * cx + cy * cy) - cx * (bx * bx + by * by)) / d;
                    double r2 = ux * ux + uy * uy;
                    // The 1e-9 margin lets points lying on a circumcircle, such as a grid square's
                    // fourth corner, pass.
                    foreach (Point p in set.points)
                        Assert.True(Math.Pow(p.X - a.X - ux, 2) + Math.Pow(p.Y - a.Y - uy, 2) >= r2 * (1 - 1e-9), "no point inside a circumcircle");
                }
            }
        }
    }
}
