/*
 * Exercises the plug-in's post-processor and pre-processor through its form. Each test starts a
 * fresh Session, which resets Params and builds the drawing. It then sets Params or form fields
 * and replays steps that click buttons, fill file dialogs and answer message boxes. Last, it
 * checks the written file and the message texts Session collected. PostProcess is the shared path
 * for both post-processor tests.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static DigitizePlugin.Tests.Session;

namespace DigitizePlugin.Tests
{
    public class ProcessorTests
    {
        /// <summary>
        /// Four lines, matching the count in the success message; the lowercase x in the G1 line is
        /// still renamed by the tests below.
        /// </summary>
        const string Program = "( header )\nG0 X10 Y2 Z3\nG1 x4 F100\nM30\n";

        string[] PostProcess(Session s)
        {
            string nc = s.File("prog.nc", Program);
            // In order: browse, pick the program in the file dialog, check the suggested output
            // name, start the post-processor, dismiss its report box, then close the form.
            s.Open(Click("DigitizeUIForm", "ppBrowseButton"), Choose(nc), On("DigitizeUIForm", f =>
            {
                Assert.Equal(s.Dir + @"\prog- Transformed.nc", Get<TextBox>(f, "ppOutputTB").Text);
                Get<Button>(f, "ppButton").PerformClick();
            }), s.Answer("OK"), Close);
            Assert.Equal(new[] { "Transformed file written, 4 lines." }, s.Messages);
            return File.ReadAllLines(Path.Combine(s.Dir, "prog- Transformed.nc"));
        }

        [Fact]
        public void PostProcessorRenamesAxesThroughTheMapping()
        {
            Session s = new Session();
            // The expected mapping header shows 4 giving A and 6 giving C, while Z keeps its
            // default.
            Params.xMap = 4; Params.yMap = 6;
            string[] lines = PostProcess(s);
            Assert.Equal("( Tranformed file - made with Digitize Plugin for CamBam)", lines[0]);
            Assert.Equal("( " + DateTime.Now.ToString("yyyy/M/d") + " )", lines[1]);
            // Skip(2) drops the title and date lines; the program's own comment and M30 pass
            // through unchanged.
            Assert.Equal(new[] { "( Tranformation mapping: X -> A, Y -> C, Z -> Z )", "( header )", "G0 A10 C2 Z3", "G1 A4 F100", "M30" }, lines.Skip(2));
        }

        [Fact]
        public void PostProcessorRescaleMapsValuesBack()
        {
            Session s = new Session();
            Params.rescale = true;
            Params.Xoff = 1; Params.Xscale = 2; Params.Yoff = -1; Params.Yscale = 0.5; Params.Zoff = 3;
            // Skip(4) drops three header lines and the program's comment. Each value comes back as
            // value / scale - offset: X10 gives 10/2 - 1 = 4, Y2 gives 2/0.5 + 1 = 5, Z3 with only
            // Zoff set gives 0, and x4 gives 4/2 - 1 = 1.
            Assert.Equal(new[] { "G0 X4 Y5 Z0", "G1 X1 F100" }, PostProcess(s).Skip(4).Take(2));
        }

        static Func<bool> Process = Click("DigitizeUIForm", "ppProcessButton");

        [Fact]
        public void PreProcessorWritesPolylinePointsInStepsNoLongerThanMaxStep()
        {
            Session s = new Session();
            string xyz = Path.Combine(s.Dir, "points.txt");
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Under French culture the offset box reads "1,5" as 1.5, yet the written points keep
            // '.' decimals and ',' separators; finally restores the culture even when a step
            // fails.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("fr-FR");
            try
            {
                s.Open(Click("DigitizeUIForm", "PreProcButton"), Choose(xyz), On("DigitizeUIForm", f =>
                {
                    Assert.Equal(xyz, Get<TextBox>(f, "ppOutputFileNameTB").Text);
                    Assert.True(Get<Button>(f, "ppProcessButton").Enabled);
                    // With a step of 3, the 10-long first edge splits into four 2.5 steps and each
                    // 4-long edge into two. The plunge to Z 0 stays a single point, and the
                    // closing edge back to 0,5 takes two steps.
                    Get<TextBox>(f, "gridSizeTB").Text = "3";
                }), Process, s.Answer("OK"), Type("DigitizeUIForm", "xoffTB", "1,5"), Close);
            }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
            Assert.Equal(1.5, Params.Xoff);
            Assert.Equal(new[] { "XYZ file saved: 2 polylines, 11 points" }, s.Messages);
            Assert.Equal(new[] { "0,0,5", "2.5,0,5", "5,0,5", "7.5,0,5", "10,0,5", "10,0,0",
                "0,5,2", "2,5,2", "4,5,2", "4,7,2.5", "4,9,3", "2,7,2.5", "0,5,2" }, File.ReadAllLines(xyz));
        }

        [Fact]
        public void PreProcessorFiltersPlungesAndPointsBelowZbaseAndNeedsALayerWithPolylines()
        {
            Session s = new Session();
            Params.ppFileName = Path.Combine(s.Dir, "points.txt");
            Params.gridSize = 3;
            string[] plungesOut = null;
            // Runs in turn: no layer selected, then Layer1 with the plunge filter dropping 10,0,0,
            // then the Zbase filter at 3, then Layer2, which has no polylines.
            s.Open(On("DigitizeUIForm", f => Get<ComboBox>(f, "LayerSelectCombo").SelectedIndex = -1), Process, s.Answer("OK"),
                On("DigitizeUIForm", f =>
                {
                    Get<ComboBox>(f, "LayerSelectCombo").SelectedIndex = 0;
                    Get<CheckBox>(f, "PlungeFilterCB").Checked = true;
                }), Process, s.Answer("OK"),
                On("DigitizeUIForm", f =>
                {
                    // Read here, before the next run overwrites the same file.
                    plungesOut = File.ReadAllLines(Params.ppFileName);
                    Get<CheckBox>(f, "PlungeFilterCB").Checked = false;
                    Get<CheckBox>(f, "ZbaseFilterCB").Checked = true;
                    Get<TextBox>(f, "ZbaseTB").Text = "3";
                }), Process, s.Answer("OK"),
                On("DigitizeUIForm", f => Assert.Equal(new[] { "0,0,5", "2.5,0,5", "5,0,5", "7.5,0,5" }, File.ReadAllLines(Params.ppFileName))),
                On("DigitizeUIForm", f => Get<ComboBox>(f, "LayerSelectCombo").SelectedIndex = 1), Process, s.Answer("OK"), Close);
            Assert.Equal(new[] { "0,0,5", "2.5,0,5", "5,0,5", "7.5,0,5",
                "0,5,2", "2,5,2", "4,5,2", "4,7,2.5", "4,9,3", "2,7,2.5", "0,5,2" }, plungesOut);
            Assert.Equal(new[] { "Select a layer.", "XYZ file saved: 2 polylines, 10 points", "XYZ file saved: 2 polylines, 4 points",
                "The selected layer does not have any Polylines." }, s.Messages);
        }
    }
}
