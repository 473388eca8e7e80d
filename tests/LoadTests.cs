/*
 * xUnit tests of loading a point file into the main dialog and of the axis-mapping form. Load and
 * Shows build reusable steps: Load browses to a file and clicks Load, and Shows compares named
 * text boxes with expected texts. The tests cover mixed separators and axis letters, numbered
 * error lines, the three-point minimum, files with more than three columns, the data-details box,
 * and axis mapping, including a mapping that puts two model axes on one input axis.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static DigitizePlugin.Tests.Session;

namespace DigitizePlugin.Tests
{
    public class LoadTests
    {
        /// <summary>
        /// Three steps in this order: Browse, choosing the file in the file dialog, then Load. The
        /// tests append further steps after them.
        /// </summary>
        public static Func<bool>[] Load(string file)
        {
            return new[] { Click("DigitizeUIForm", "browseButton"), Choose(file), Click("DigitizeUIForm", "loadButton") };
        }

        /// <summary>
        /// Takes pairs of a box name and its expected text, so the count must be even; an odd count
        /// makes boxesAndTexts[i + 1] throw IndexOutOfRangeException.
        /// </summary>
        static Func<bool> Shows(params string[] boxesAndTexts)
        {
            return On("DigitizeUIForm", f =>
            {
                for (int i = 0; i < boxesAndTexts.Length; i += 2)
                    Assert.Equal(boxesAndTexts[i + 1], Get<TextBox>(f, boxesAndTexts[i]).Text);
            });
        }

        [Fact]
        public void LoadReadsBothFormatsAndLabelsIntoLimitsAndOffsets()
        {
            Session s = new Session();
            // Each of the five lines uses different separators or axis letters, and all of them
            // load. The expected offsets are the negated minima: xmin -1 gives xoff 1, and zmin
            // -2.5 gives zoff 2.5.
            string file = s.File("scan.txt", "1.5,2.0,3.0\n-1.0 4.0\t-2.5\nX2.5 Y-1.0 Z7.0\n0,5;1,5;2,0\nz1.0 x0.0 y0.0\n");
            s.Open(Load(file).Concat(new[] { Shows("nopTB", "5", "xminTB", "-1", "xmaxTB", "2.5", "yminTB", "-1", "ymaxTB", "4",
                "zminTB", "-2.5", "zmaxTB", "7", "xoffTB", "1", "yoffTB", "1", "zoffTB", "2.5"), Close }).ToArray());
            Assert.Empty(s.Messages);
        }

        [Fact]
        public void LoadReportsLinesThatDoNotParseByNumber()
        {
            Session s = new Session();
            string file = s.File("scan.txt", "1.0,2.0,3.0\n1.0,two,3.0\n2.0,3.0,4.0\n3.0;1.0\n0.0 1.0 5.0\n");
            s.Open(Load(file).Concat(new[] { s.Answer("OK"), Shows("nopTB", "3"), Close }).ToArray());
            Assert.Equal("Number of errors reading data: 2, Records loaded:3\n\n"
                + "Error parsing point data - check format at line: 2: 1.0,two,3.0\n"
                + "Error parsing point data - check format at line: 4: 3.0;1.0\n", s.Messages.Single());
        }

        [Fact]
        public void LoadRefusesFewerThanThreePoints()
        {
            Session s = new Session();
            // Two points are too few for a surface, so after the message Run and Data stay
            // disabled.
            string file = s.File("scan.txt", "1.0 2.0 3.0\n2.0 3.0 4.0\n");
            s.Open(Load(file).Concat(new[] { s.Answer("OK"), On("DigitizeUIForm", f =>
            {
                Assert.False(Get<Button>(f, "runButton").Enabled);
                Assert.False(Get<Button>(f, "dataButton").Enabled);
            }), Close }).ToArray());
            Assert.Equal(new[] { "You must have 3 or more points to build a surface." }, s.Messages);
        }

        [Fact]
        public void LoadWarnsOfMoreThanThreeColumnsAndTurnsMappingOn()
        {
            Session s = new Session();
            // Only the first three of the four columns are used: xmax 2 comes from column one and
            // zmax 4 from column three. The load also turns Params.mapAxes on.
            string file = s.File("scan.txt", "1.0 2.0 3.0 4.0\n2.0 3.0 4.0 5.0\n0.0 1.0 1.0 1.0\n");
            s.Open(Load(file).Concat(new[] { s.Answer("OK"), Shows("xmaxTB", "2", "zmaxTB", "4"), Close }).ToArray());
            Assert.StartsWith("This data file contains 4 Dimensions\nOnly the first three", s.Messages.Single());
            Assert.True(Params.mapAxes);
        }

        [Fact]
        public void DataDetailsShowsEachLimitWithItsPointTransformed()
        {
            Session s = new Session();
            // With X scale 2, each transformed point is shifted by the offsets (the negated
            // minima, here 0, 0 and -1) and its X is doubled, so (5, 3, 3) becomes (10, 3, 2).
            string file = s.File("scan.txt", "0.0 0.0 1.0\n4.0 0.0 2.0\n5.0 3.0 3.0\n0.0 4.0 4.0\n");
            string details = null;
            s.Open(Load(file).Concat(new[] { Type("DigitizeUIForm", "xscaleTB", "2"), Click("DigitizeUIForm", "dataButton"),
                On("MyMessageBox", f => details = Get<Label>(f, "messageLabel").Text), Click("MyMessageBox", "closeButton"), Close }).ToArray());
            Assert.Equal("Xmin: 0.00000 @(0.00000, 0.00000, 1.00000)  @(0.00000, 0.00000, 0.00000)\n"
                + "Xmax: 5.00000  @(5.00000, 3.00000, 3.00000)  @(10.00000, 3.00000, 2.00000)\n"
                + "Ymin: 0.00000  @(0.00000, 0.00000, 1.00000)  @(0.00000, 0.00000, 0.00000)\n"
                + "Ymax: 4.00000  @(0.00000, 4.00000, 4.00000)  @(0.00000, 4.00000, 3.00000)\n"
                + "Zmin: 1.00000  @(0.00000, 0.00000, 1.00000)  @(0.00000, 0.00000, 0.00000)\n"
                + "Zmax: 4.00000  @(0.00000, 4.00000, 4.00000)  @(0.00000, 4.00000, 3.00000)\n", details);
        }

        [Fact]
        public void AxisMappingChoosesTheColumnsOfTheNextLoad()
        {
            Session s = new Session();
            // radioX4 feeds model X from the fourth column (10, 20, 30), giving xmin 10 and xmax
            // 30, while Y keeps column two, whose maximum is 3.
            string file = s.File("scan.txt", "1.0 2.0 3.0 10.0\n2.0 3.0 4.0 20.0\n0.0 1.0 1.0 30.0\n");
            s.Open(new[] { Click("DigitizeUIForm", "mapButton"), On("AxesMappingForm", f => Get<RadioButton>(f, "radioX4").Checked = true),
                Click("AxesMappingForm", "closeButton") }.Concat(Load(file))
                .Concat(new[] { Shows("xminTB", "10", "xmaxTB", "30", "ymaxTB", "3"), Close }).ToArray());
            Assert.Equal(4, Params.xMap);
            Assert.Empty(s.Messages);
        }

        [Fact]
        public void AxisMappingRefusesTwoModelAxesOnOneInputAxis()
        {
            Session s = new Session();
            // radioY1 would put Y on input axis 1, which X already uses, so closing shows the
            // error and yMap stays 2. The form is then closed directly, reopened, and radioY5 is
            // accepted.
            s.Open(Click("DigitizeUIForm", "mapButton"), On("AxesMappingForm", f => Get<RadioButton>(f, "radioY1").Checked = true),
                Click("AxesMappingForm", "closeButton"), s.Answer("OK"), On("AxesMappingForm", f => f.Close()),
                On("DigitizeUIForm", f => Assert.Equal(2, Params.yMap)), Click("DigitizeUIForm", "mapButton"),
                On("AxesMappingForm", f => Get<RadioButton>(f, "radioY5").Checked = true), Click("AxesMappingForm", "closeButton"), Close);
            Assert.Equal(new[] { "Error, Input axes must be mapped to different Model axes" }, s.Messages);
            Assert.Equal(5, Params.yMap);
        }
    }
}
