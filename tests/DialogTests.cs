using System.Linq;
using System.Windows.Forms;
using Xunit;
using static DigitizePlugin.Tests.Session;

namespace DigitizePlugin.Tests
{
    public class DialogTests
    {
        [Fact]
        public void MenuEntryOpensDialogAtStoredPosition()
        {
            Session s = new Session();
            // Set before Open so that the new dialog takes them. Form.Modal is true only for a
            // form shown with ShowDialog.
            Params.formXpos = 40; Params.formYpos = 50;
            Assert.Equal("Digitize Input Processor", s.Host.Menus.mnuPlugins.DropDownItems[0].Text);
            s.Open(On("DigitizeUIForm", f =>
            {
                Assert.Equal(new System.Drawing.Point(40, 50), f.DesktopLocation);
                Assert.True(f.Modal);
            }), Close);
        }

        [Fact]
        public void UnsavedDrawingOpensNothing()
        {
            Session s = new Session();
            // A modified drawing gives only the unsaved message, and Answer("OK") dismisses that
            // box, so no dialog step is needed.
            s.Host.ActiveView.CADFile.Modified = true;
            s.Open(s.Answer("OK"));
            Assert.Equal(new[] { "CamBam model has not been saved." }, s.Messages);
        }

        [Fact]
        public void DialogShowsParamsAndLayersAndDisablesWhatNeedsAFile()
        {
            Session s = new Session();
            // The expected item list shows that the session's drawing holds Layer1 and Layer2; the
            // stored name then decides which one is selected.
            Params.Xscale = 2.5; Params.zBase = 1.5; Params.selectedLayerName = "Layer2"; Params.filterPlunge = true;
            s.Open(On("DigitizeUIForm", f =>
            {
                Assert.Equal("2.5", Get<TextBox>(f, "xscaleTB").Text);
                Assert.Equal("1.5", Get<TextBox>(f, "ZbaseTB").Text);
                Assert.True(Get<CheckBox>(f, "PlungeFilterCB").Checked);
                ComboBox layers = Get<ComboBox>(f, "LayerSelectCombo");
                Assert.Equal(new[] { "Layer1", "Layer2" }, layers.Items.Cast<string>());
                Assert.Equal("Layer2", layers.SelectedItem);
                // No input file is set yet, so every button that needs one is off and only Browse
                // is on.
                foreach (string b in new[] { "loadButton", "runButton", "dataButton", "cropButton", "ppButton", "ppProcessButton" })
                    Assert.False(Get<Button>(f, b).Enabled, b);
                Assert.True(Get<Button>(f, "browseButton").Enabled);
            }), Close);

            // This is a second opening in the same session, and with the layers cleared the layer
            // message is the only one recorded.
            s.Host.ActiveView.CADFile.Layers.Clear();
            s.Open(s.Answer("OK"), Close);
            Assert.Equal(new[] { "Model must have at least one Layer." }, s.Messages);
        }

        [Fact]
        public void BrowseSetsInputAndStlOutput()
        {
            Session s = new Session();
            // The expected output keeps the input's folder and name and changes the extension to
            // .stl: scan.txt gives scan.stl. Load is enabled once an input is set.
            string scan = s.File("scan.txt", "0.0 0.0 0.0\n");
            s.Open(Click("DigitizeUIForm", "browseButton"), Choose(scan), On("DigitizeUIForm", f =>
            {
                Assert.Equal(scan, Get<TextBox>(f, "inputFileTB").Text);
                Assert.Equal(s.Dir + @"\scan.stl", Get<TextBox>(f, "outputFileTB").Text);
                Assert.True(Get<Button>(f, "loadButton").Enabled);
            }), Close);
        }

        [Fact]
        public void AboutShowsVersion()
        {
            Session s = new Session();
            // Single() fails unless About shows exactly one message box.
            s.Open(Click("DigitizeUIForm", "aboutButton"), s.Answer("OK"), Close);
            Assert.EndsWith("Version:" + Params.Version, s.Messages.Single());
            Assert.StartsWith("A CamBam plugin for importing digitized models.", s.Messages.Single());
        }

        [Fact]
        public void CloseStoresFieldsLayerAndPositionForNextOpen()
        {
            Session s = new Session();
            // Changes are made through the controls, so they reach Params only if closing the
            // dialog stores them.
            s.Open(On("DigitizeUIForm", f =>
            {
                Get<TextBox>(f, "inputFileTB").Text = "in.txt";
                Get<TextBox>(f, "yoffTB").Text = "-3.5";
                Get<TextBox>(f, "gridSizeTB").Text = "0.25";
                Get<CheckBox>(f, "inputCB").Checked = true;
                Get<CheckBox>(f, "rescaleCB").Checked = true;
                // Index 1 is Layer2, the second of the two layers.
                Get<ComboBox>(f, "LayerSelectCombo").SelectedIndex = 1;
                f.Location = new System.Drawing.Point(70, 80);
            }), Close);
            Assert.Equal("in.txt", Params.InputFile);
            Assert.Equal(-3.5, Params.Yoff);
            Assert.Equal(0.25, Params.gridSize);
            Assert.True(Params.LoadIntoCamBam && Params.rescale);
            Assert.Equal("Layer2", Params.selectedLayerName);

            // A second opening must show the first opening's values and position again, read back
            // from Params.
            s.Open(On("DigitizeUIForm", f =>
            {
                Assert.Equal(new System.Drawing.Point(70, 80), f.Location);
                Assert.Equal("in.txt", Get<TextBox>(f, "inputFileTB").Text);
                Assert.Equal("-3.5", Get<TextBox>(f, "yoffTB").Text);
                Assert.True(Get<CheckBox>(f, "inputCB").Checked);
                Assert.Equal("Layer2", Get<ComboBox>(f, "LayerSelectCombo").SelectedItem);
            }), Close);
        }
    }
}
