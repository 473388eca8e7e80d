/*
 * Turns a text file of digitized points into a surface mesh for CamBam and offers two helpers for
 * G-code and layer geometry. Load scans the file for extremes and suggests offsets. Run re-reads
 * it, crops it and starts a BackgroundWorker that can check for duplicates, applies offset and
 * scale, triangulates and writes an ASCII STL. The post processor swaps G-code axis letters by the
 * axis mapping and can undo the scaling, while the pre processor samples polylines of a chosen
 * layer into an XYZ text file. Settings pass through the static Params class: setData fills the
 * controls at construction and saveData writes them back. The extremes and the offset and scale
 * fields are form state shared between handlers, so Data Details relies on an earlier Load, and
 * Transform and rescaleAxes rely on getTransformations having run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;
using System.Diagnostics;
using System.Text;
using System.Threading;
using CamBam.CAD;
using CamBam.UI;
using CamBam.Geom;
using CamBam.Util;

namespace DigitizePlugin
{
	public class DigitizeUIForm : Form
	{
        /// <summary>
        /// An ASCII writer that gives the invariant culture both to its own formatting and to the
        /// calling thread for as long as it is open.
        /// </summary>
        public class EnglishStreamWriter : StreamWriter
        {
            /// <summary>
            /// Field initializers run before the constructor body, so this captures the thread's
            /// culture before the constructor replaces it.
            /// </summary>
            private CultureInfo culture = Thread.CurrentThread.CurrentCulture;

            public EnglishStreamWriter(Stream path) : base(path, Encoding.ASCII)
            {
                // Needed because string concatenation such as "vertex " + x1 formats doubles with
                // the thread culture, not with FormatProvider; under fr-FR, 1.5 would otherwise be
                // written as "1,5".
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            }

            // the thread's own culture comes back when the writer is closed
            protected override void Dispose(bool disposing)
            {
                Thread.CurrentThread.CurrentCulture = culture;
                base.Dispose(disposing);
            }

            /// <summary>
            /// Covers the WriteLine overloads that take numbers or format strings, so they also
            /// produce '.' decimals.
            /// </summary>
            public override IFormatProvider FormatProvider
            {
                get { return CultureInfo.InvariantCulture; }
            }
        }

		private IContainer components;
		private TextBox inputFileTB;
		private TextBox outputFileTB;
		private Label label1;
		private Label label2;
		private Button browseButton;
		private Button loadButton;
		private Label label3;
		private TextBox nopTB;
		private Label label4;
		private Label label5;
		private Label label6;
		private Label label7;
		private TextBox xminTB;
		private TextBox xmaxTB;
		private TextBox xoffTB;
		private TextBox xscaleTB;
		private Label label8;
		private Label label9;
		private Label label10;
		private Label label11;
		private TextBox yminTB;
		private TextBox ymaxTB;
		private TextBox yoffTB;
		private TextBox yscaleTB;
		private Label label12;
		private Label label13;
		private Label label14;
		private Label label15;
		private TextBox zminTB;
		private TextBox zmaxTB;
		private TextBox zoffTB;
		private TextBox zscaleTB;
		private CheckBox inputCB;
		private Button cancelButton;
		private Button runButton;
		private Button aboutButton;
		private TextBox numtriTB;
		private Label label16;
		private BackgroundWorker worker = new BackgroundWorker();
		private Button CancelRunButton;
		private ProgressBar progressBar;
		private Button dataButton;
		/// <summary>
		/// Collects one message per unparsable line; Load and Run reset it before reading.
		/// </summary>
		private string lineErrorMessage = "";
		private CheckBox validateCB;
		private Button mapButton;
        private Label label17;
        private TextBox ppInputTB;
        private Button ppBrowseButton;
        private TextBox ppOutputTB;
        private Label label18;
        private Label label19;
        private Button ppButton;
        private CheckBox rescaleCB;
        private Panel ppPanel;
        private Button cropButton;
        private Panel PreprocessPanel;
        private Button ppProcessButton;
        private Label label23;
        private TextBox ppOutputFileNameTB;
        private Label label22;
        private TextBox gridSizeTB;
        private TextBox ZbaseTB;
        private CheckBox ZbaseFilterCB;
        private CheckBox PlungeFilterCB;
        private Label label21;
        private ComboBox LayerSelectCombo;
        private Label label20;
        /// <summary>
        /// Per-axis extremes found by Load. Data Details shows them, and the suggested offsets are
        /// their negatives.
        /// </summary>
        private double xMin;
		private double yMin;
		private double xMax;
		private double yMax;
		private double zMin;
		private double zMax;

		/// <summary>
		/// Coordinates of the point where an extreme was found. The first letter is the coordinate
		/// and the rest names the extreme, so yxMin is the Y of the point with the smallest X.
		/// </summary>
		private double xxMin;
		private double yxMin;
		private double zxMin;

		private double xyMin;
		private double yyMin;
		private double zyMin;

		private double xxMax;
		private double yxMax;
		private double zxMax;

		private double xyMax;
		private double yyMax;
		private double zyMax;

		private double xzMin;
		private double yzMin;
		private double zzMin;

		private double xzMax;
		private double yzMax;
		private double zzMax;

		/// <summary>
		/// Filled by getTransformations or runButton_Click. Transform reads them on the worker
		/// thread, and rescaleAxes reads them to undo the mapping.
		/// </summary>
		private double xOff;
		private double yOff;
		private double zOff;
		private double xScale;
		private double yScale;
		private double zScale;
		/// <summary>
		/// Rebuilt from the input file on each Run, then overwritten in place with transformed
		/// coordinates by the worker.
		/// </summary>
		private List<Point> points;
		private List<Triangle> triangles;
		private int numPoints;
		/// <summary>
		/// Set by decodeLine and decodeValues and read by the caller right after each call; it
		/// holds no meaning between lines.
		/// </summary>
		private bool parseError;
		/// <summary>
		/// Widest token count seen during the current Load. decodeValues only ever raises it.
		/// </summary>
		private int numberOfDimensions;
        private bool crop = Params.cropEnabled;
        /// <summary>
        /// Captured by setSelection when the form is built; the pre processor searches listOfLayers
        /// for the chosen layer name.
        /// </summary>
        private ICADView view;
        private CADFile file;
        private List<Layer> selectedLayers;
        private LayerCollection listOfLayers;
        private Button PreProcButton;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds and positions the controls and wires their events. The two bordered panels group
		/// the post processor controls and the pre processor controls, and
		/// SuspendLayout/ResumeLayout batch the layout work.
		/// </summary>
		private void InitializeComponent()
		{
			inputFileTB = new TextBox();
			outputFileTB = new TextBox();
			label1 = new Label();
			label2 = new Label();
			browseButton = new Button();
			loadButton = new Button();
			label3 = new Label();
			nopTB = new TextBox();
			label4 = new Label();
			label5 = new Label();
			label6 = new Label();
			label7 = new Label();
			xminTB = new TextBox();
			xmaxTB = new TextBox();
			xoffTB = new TextBox();
			xscaleTB = new TextBox();
			label8 = new Label();
			label9 = new Label();
			label10 = new Label();
			label11 = new Label();
			yminTB = new TextBox();
			ymaxTB = new TextBox();
			yoffTB = new TextBox();
			yscaleTB = new TextBox();
			label12 = new Label();
			label13 = new Label();
			label14 = new Label();
			label15 = new Label();
			zminTB = new TextBox();
			zmaxTB = new TextBox();
			zoffTB = new TextBox();
			zscaleTB = new TextBox();
			inputCB = new CheckBox();
			cancelButton = new Button();
			runButton = new Button();
			aboutButton = new Button();
			numtriTB = new TextBox();
			label16 = new Label();
			CancelRunButton = new Button();
			progressBar = new ProgressBar();
			dataButton = new Button();
			validateCB = new CheckBox();
			mapButton = new Button();
			label17 = new Label();
			ppInputTB = new TextBox();
			ppBrowseButton = new Button();
			ppOutputTB = new TextBox();
			label18 = new Label();
			label19 = new Label();
			ppButton = new Button();
			rescaleCB = new CheckBox();
			ppPanel = new Panel();
			cropButton = new Button();
			PreprocessPanel = new Panel();
			label20 = new Label();
			LayerSelectCombo = new ComboBox();
			label21 = new Label();
			PlungeFilterCB = new CheckBox();
			ZbaseFilterCB = new CheckBox();
			ZbaseTB = new TextBox();
			gridSizeTB = new TextBox();
			label22 = new Label();
			ppOutputFileNameTB = new TextBox();
			label23 = new Label();
			ppProcessButton = new Button();
			PreProcButton = new Button();
			ppPanel.SuspendLayout();
			PreprocessPanel.SuspendLayout();
			SuspendLayout();
			// 
			// inputFileTB
			// 
			inputFileTB.Location = new System.Drawing.Point(117, 25);
			inputFileTB.Name = "inputFileTB";
			inputFileTB.Size = new Size(516, 20);
			inputFileTB.TabIndex = 0;
			// 
			// outputFileTB
			// 
			outputFileTB.Location = new System.Drawing.Point(117, 52);
			outputFileTB.Name = "outputFileTB";
			outputFileTB.Size = new Size(516, 20);
			outputFileTB.TabIndex = 1;
			// 
			// label1
			// 
			label1.Location = new System.Drawing.Point(9, 25);
			label1.Name = "label1";
			label1.Size = new Size(79, 13);
			label1.TabIndex = 2;
			label1.Tag = "t";
			label1.Text = "Input File";
			label1.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// label2
			// 
			label2.Location = new System.Drawing.Point(9, 55);
			label2.Name = "label2";
			label2.Size = new Size(76, 13);
			label2.TabIndex = 3;
			label2.Tag = "t";
			label2.Text = "Output File";
			label2.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// browseButton
			// 
			browseButton.Location = new System.Drawing.Point(652, 25);
			browseButton.Name = "browseButton";
			browseButton.Size = new Size(148, 20);
			browseButton.TabIndex = 4;
			browseButton.Tag = "t";
			browseButton.Text = "Browse...";
			browseButton.UseVisualStyleBackColor = true;
			browseButton.Click += new EventHandler(browseButton_Click);
			// 
			// loadButton
			// 
			loadButton.Location = new System.Drawing.Point(652, 51);
			loadButton.Name = "loadButton";
			loadButton.Size = new Size(148, 20);
			loadButton.TabIndex = 5;
			loadButton.Tag = "t";
			loadButton.Text = "Load";
			loadButton.UseVisualStyleBackColor = true;
			loadButton.Click += new EventHandler(loadButton_Click);
			// 
			// label3
			// 
			label3.AutoSize = true;
			label3.Location = new System.Drawing.Point(16, 94);
			label3.Name = "label3";
			label3.Size = new Size(88, 13);
			label3.TabIndex = 6;
			label3.Tag = "t";
			label3.Text = "Number of Points";
			label3.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// nopTB
			// 
			nopTB.Location = new System.Drawing.Point(143, 94);
			nopTB.Name = "nopTB";
			nopTB.Size = new Size(73, 20);
			nopTB.TabIndex = 7;
			// 
			// label4
			// 
			label4.Location = new System.Drawing.Point(65, 130);
			label4.Name = "label4";
			label4.Size = new Size(72, 13);
			label4.TabIndex = 8;
			label4.Tag = "t";
			label4.Text = "Xmin";
			label4.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// label5
			// 
			label5.Location = new System.Drawing.Point(65, 160);
			label5.Name = "label5";
			label5.Size = new Size(72, 13);
			label5.TabIndex = 9;
			label5.Tag = "t";
			label5.Text = "Xmax";
			label5.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// label6
			// 
			label6.Location = new System.Drawing.Point(65, 192);
			label6.Name = "label6";
			label6.Size = new Size(72, 13);
			label6.TabIndex = 10;
			label6.Tag = "t";
			label6.Text = "Xoff";
			label6.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// label7
			// 
			label7.Location = new System.Drawing.Point(65, 229);
			label7.Name = "label7";
			label7.Size = new Size(72, 13);
			label7.TabIndex = 11;
			label7.Tag = "t";
			label7.Text = "Xscale";
			label7.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// xminTB
			// 
			xminTB.Location = new System.Drawing.Point(143, 127);
			xminTB.Name = "xminTB";
			xminTB.Size = new Size(73, 20);
			xminTB.TabIndex = 12;
			// 
			// xmaxTB
			// 
			xmaxTB.Location = new System.Drawing.Point(144, 157);
			xmaxTB.Name = "xmaxTB";
			xmaxTB.Size = new Size(72, 20);
			xmaxTB.TabIndex = 13;
			// 
			// xoffTB
			// 
			xoffTB.Location = new System.Drawing.Point(143, 189);
			xoffTB.Name = "xoffTB";
			xoffTB.Size = new Size(73, 20);
			xoffTB.TabIndex = 14;
			// 
			// xscaleTB
			// 
			xscaleTB.Location = new System.Drawing.Point(143, 223);
			xscaleTB.Name = "xscaleTB";
			xscaleTB.Size = new Size(73, 20);
			xscaleTB.TabIndex = 15;
			// 
			// label8
			// 
			label8.Location = new System.Drawing.Point(278, 127);
			label8.Name = "label8";
			label8.Size = new Size(72, 13);
			label8.TabIndex = 16;
			label8.Tag = "t";
			label8.Text = "Ymin";
			label8.TextAlign = ContentAlignment.MiddleLeft;
			label8.Click += new EventHandler(Label8_Click);
			// 
			// label9
			// 
			label9.Location = new System.Drawing.Point(278, 157);
			label9.Name = "label9";
			label9.Size = new Size(72, 13);
			label9.TabIndex = 17;
			label9.Tag = "t";
			label9.Text = "Ymax";
			label9.TextAlign = ContentAlignment.MiddleLeft;
			label9.Click += new EventHandler(Label9_Click);
			// 
			// label10
			// 
			label10.Location = new System.Drawing.Point(278, 192);
			label10.Name = "label10";
			label10.Size = new Size(72, 13);
			label10.TabIndex = 18;
			label10.Tag = "t";
			label10.Text = "Yoff";
			label10.TextAlign = ContentAlignment.MiddleLeft;
			label10.Click += new EventHandler(Label10_Click);
			// 
			// label11
			// 
			label11.Location = new System.Drawing.Point(278, 226);
			label11.Name = "label11";
			label11.Size = new Size(72, 13);
			label11.TabIndex = 19;
			label11.Tag = "t";
			label11.Text = "Yscale";
			label11.TextAlign = ContentAlignment.MiddleLeft;
			label11.Click += new EventHandler(Label11_Click);
			// 
			// yminTB
			// 
			yminTB.Location = new System.Drawing.Point(356, 124);
			yminTB.Name = "yminTB";
			yminTB.Size = new Size(72, 20);
			yminTB.TabIndex = 20;
			// 
			// ymaxTB
			// 
			ymaxTB.Location = new System.Drawing.Point(356, 154);
			ymaxTB.Name = "ymaxTB";
			ymaxTB.Size = new Size(72, 20);
			ymaxTB.TabIndex = 21;
			// 
			// yoffTB
			// 
			yoffTB.Location = new System.Drawing.Point(356, 186);
			yoffTB.Name = "yoffTB";
			yoffTB.Size = new Size(72, 20);
			yoffTB.TabIndex = 22;
			// 
			// yscaleTB
			// 
			yscaleTB.Location = new System.Drawing.Point(356, 220);
			yscaleTB.Name = "yscaleTB";
			yscaleTB.Size = new Size(72, 20);
			yscaleTB.TabIndex = 23;
			// 
			// label12
			// 
			label12.Location = new System.Drawing.Point(483, 127);
			label12.Name = "label12";
			label12.Size = new Size(72, 13);
			label12.TabIndex = 24;
			label12.Tag = "t";
			label12.Text = "Zmin";
			label12.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// label13
			// 
			label13.Location = new System.Drawing.Point(483, 157);
			label13.Name = "label13";
			label13.Size = new Size(72, 13);
			label13.TabIndex = 25;
			label13.Tag = "t";
			label13.Text = "Zmax";
			label13.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// label14
			// 
			label14.Location = new System.Drawing.Point(483, 189);
			label14.Name = "label14";
			label14.Size = new Size(72, 13);
			label14.TabIndex = 26;
			label14.Tag = "t";
			label14.Text = "Zoff";
			label14.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// label15
			// 
			label15.Location = new System.Drawing.Point(483, 226);
			label15.Name = "label15";
			label15.Size = new Size(72, 13);
			label15.TabIndex = 27;
			label15.Tag = "t";
			label15.Text = "Zscale";
			label15.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// zminTB
			// 
			zminTB.Location = new System.Drawing.Point(561, 124);
			zminTB.Name = "zminTB";
			zminTB.Size = new Size(72, 20);
			zminTB.TabIndex = 28;
			// 
			// zmaxTB
			// 
			zmaxTB.Location = new System.Drawing.Point(561, 154);
			zmaxTB.Name = "zmaxTB";
			zmaxTB.Size = new Size(72, 20);
			zmaxTB.TabIndex = 29;
			// 
			// zoffTB
			// 
			zoffTB.Location = new System.Drawing.Point(561, 186);
			zoffTB.Name = "zoffTB";
			zoffTB.Size = new Size(72, 20);
			zoffTB.TabIndex = 30;
			// 
			// zscaleTB
			// 
			zscaleTB.Location = new System.Drawing.Point(562, 220);
			zscaleTB.Name = "zscaleTB";
			zscaleTB.Size = new Size(71, 20);
			zscaleTB.TabIndex = 31;
			// 
			// inputCB
			// 
			inputCB.Location = new System.Drawing.Point(143, 263);
			inputCB.Name = "inputCB";
			inputCB.Size = new Size(166, 18);
			inputCB.TabIndex = 32;
			inputCB.Tag = "t";
			inputCB.Text = "Load into CamBam";
			inputCB.UseVisualStyleBackColor = true;
			// 
			// cancelButton
			// 
			cancelButton.BackColor = Color.FromArgb(255, 128, 128);
			cancelButton.Location = new System.Drawing.Point(649, 610);
			cancelButton.Name = "cancelButton";
			cancelButton.Size = new Size(148, 29);
			cancelButton.TabIndex = 33;
			cancelButton.Tag = "t";
			cancelButton.Text = "Close";
			cancelButton.UseVisualStyleBackColor = false;
			cancelButton.Click += new EventHandler(cancelButton_Click);
			// 
			// runButton
			// 
			runButton.BackColor = Color.LimeGreen;
			runButton.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
			runButton.Location = new System.Drawing.Point(654, 211);
			runButton.Name = "runButton";
			runButton.Size = new Size(148, 36);
			runButton.TabIndex = 34;
			runButton.Tag = "t";
			runButton.Text = "Run";
			runButton.UseVisualStyleBackColor = false;
			runButton.Click += new EventHandler(runButton_Click);
			// 
			// aboutButton
			// 
			aboutButton.Location = new System.Drawing.Point(8, 610);
			aboutButton.Name = "aboutButton";
			aboutButton.Size = new Size(104, 37);
			aboutButton.TabIndex = 35;
			aboutButton.Tag = "t";
			aboutButton.Text = "About Digitizer Plugin";
			aboutButton.UseVisualStyleBackColor = true;
			aboutButton.Click += new EventHandler(aboutButton_Click);
			// 
			// numtriTB
			// 
			numtriTB.Location = new System.Drawing.Point(561, 261);
			numtriTB.Name = "numtriTB";
			numtriTB.Size = new Size(72, 20);
			numtriTB.TabIndex = 36;
			// 
			// label16
			// 
			label16.Location = new System.Drawing.Point(434, 264);
			label16.Name = "label16";
			label16.Size = new Size(121, 13);
			label16.TabIndex = 37;
			label16.Tag = "t";
			label16.Text = "Number of Faces";
			label16.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// CancelRunButton
			// 
			CancelRunButton.Location = new System.Drawing.Point(654, 254);
			CancelRunButton.Name = "CancelRunButton";
			CancelRunButton.Size = new Size(148, 24);
			CancelRunButton.TabIndex = 38;
			CancelRunButton.Tag = "t";
			CancelRunButton.Text = "Cancel";
			CancelRunButton.UseVisualStyleBackColor = true;
			CancelRunButton.Click += new EventHandler(CancelRunButton_Click);
			// 
			// progressBar
			// 
			progressBar.ForeColor = Color.ForestGreen;
			progressBar.Location = new System.Drawing.Point(117, 299);
			progressBar.Name = "progressBar";
			progressBar.Size = new Size(516, 15);
			progressBar.TabIndex = 39;
			progressBar.UseWaitCursor = true;
			// 
			// dataButton
			// 
			dataButton.Location = new System.Drawing.Point(654, 145);
			dataButton.Name = "dataButton";
			dataButton.Size = new Size(148, 22);
			dataButton.TabIndex = 40;
			dataButton.Tag = "t";
			dataButton.Text = "Data Details";
			dataButton.UseVisualStyleBackColor = true;
			dataButton.Click += new EventHandler(dataButton_Click);
			// 
			// validateCB
			// 
			validateCB.AutoSize = true;
			validateCB.Location = new System.Drawing.Point(656, 178);
			validateCB.Name = "validateCB";
			validateCB.Size = new Size(64, 17);
			validateCB.TabIndex = 41;
			validateCB.Tag = "t";
			validateCB.Text = "Validate";
			validateCB.UseVisualStyleBackColor = true;
			// 
			// mapButton
			// 
			mapButton.Location = new System.Drawing.Point(649, 78);
			mapButton.Name = "mapButton";
			mapButton.Size = new Size(151, 24);
			mapButton.TabIndex = 42;
			mapButton.Tag = "t";
			mapButton.Text = "Axis Mapping";
			mapButton.UseVisualStyleBackColor = true;
			mapButton.Click += new EventHandler(MapButton_Click);
			// 
			// label17
			// 
			label17.AutoSize = true;
			label17.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
			label17.Location = new System.Drawing.Point(12, 10);
			label17.Name = "label17";
			label17.Size = new Size(92, 13);
			label17.TabIndex = 0;
			label17.Tag = "t";
			label17.Text = "Post Processor";
			// 
			// ppInputTB
			// 
			ppInputTB.Location = new System.Drawing.Point(117, 40);
			ppInputTB.Name = "ppInputTB";
			ppInputTB.Size = new Size(506, 20);
			ppInputTB.TabIndex = 1;
			// 
			// ppBrowseButton
			// 
			ppBrowseButton.Location = new System.Drawing.Point(635, 40);
			ppBrowseButton.Name = "ppBrowseButton";
			ppBrowseButton.Size = new Size(151, 23);
			ppBrowseButton.TabIndex = 2;
			ppBrowseButton.Tag = "t";
			ppBrowseButton.Text = "Browse...";
			ppBrowseButton.UseVisualStyleBackColor = true;
			ppBrowseButton.Click += new EventHandler(ppBrowseButton_Click);
			// 
			// ppOutputTB
			// 
			ppOutputTB.Location = new System.Drawing.Point(116, 81);
			ppOutputTB.Name = "ppOutputTB";
			ppOutputTB.Size = new Size(505, 20);
			ppOutputTB.TabIndex = 3;
			// 
			// label18
			// 
			label18.Location = new System.Drawing.Point(13, 43);
			label18.Name = "label18";
			label18.Size = new Size(91, 20);
			label18.TabIndex = 4;
			label18.Tag = "t";
			label18.Text = "Input File";
			// 
			// label19
			// 
			label19.Location = new System.Drawing.Point(12, 84);
			label19.Name = "label19";
			label19.Size = new Size(91, 20);
			label19.TabIndex = 5;
			label19.Tag = "t";
			label19.Text = "Ouput File";
			// 
			// ppButton
			// 
			ppButton.Location = new System.Drawing.Point(638, 84);
			ppButton.Name = "ppButton";
			ppButton.Size = new Size(148, 20);
			ppButton.TabIndex = 6;
			ppButton.Tag = "t";
			ppButton.Text = "Process";
			ppButton.UseVisualStyleBackColor = true;
			ppButton.Click += new EventHandler(ppButton_Click);
			// 
			// rescaleCB
			// 
			rescaleCB.AutoSize = true;
			rescaleCB.Location = new System.Drawing.Point(640, 10);
			rescaleCB.Name = "rescaleCB";
			rescaleCB.Size = new Size(65, 17);
			rescaleCB.TabIndex = 7;
			rescaleCB.Tag = "t";
			rescaleCB.Text = "Rescale";
			rescaleCB.UseVisualStyleBackColor = true;
			// 
			// ppPanel
			// 
			ppPanel.BorderStyle = BorderStyle.Fixed3D;
			ppPanel.Controls.Add(ppButton);
			ppPanel.Controls.Add(ppOutputTB);
			ppPanel.Controls.Add(rescaleCB);
			ppPanel.Controls.Add(label19);
			ppPanel.Controls.Add(ppBrowseButton);
			ppPanel.Controls.Add(label18);
			ppPanel.Controls.Add(ppInputTB);
			ppPanel.Controls.Add(label17);
			ppPanel.Location = new System.Drawing.Point(12, 333);
			ppPanel.Name = "ppPanel";
			ppPanel.Size = new Size(801, 116);
			ppPanel.TabIndex = 43;
			// 
			// cropButton
			// 
			cropButton.Location = new System.Drawing.Point(652, 108);
			cropButton.Name = "cropButton";
			cropButton.Size = new Size(148, 24);
			cropButton.TabIndex = 44;
			cropButton.Tag = "t";
			cropButton.Text = "Set Cropping";
			cropButton.UseVisualStyleBackColor = true;
			cropButton.Click += new EventHandler(cropButton_Click);
			// 
			// PreprocessPanel
			// 
			PreprocessPanel.BorderStyle = BorderStyle.Fixed3D;
			PreprocessPanel.Controls.Add(PreProcButton);
			PreprocessPanel.Controls.Add(ppProcessButton);
			PreprocessPanel.Controls.Add(label23);
			PreprocessPanel.Controls.Add(ppOutputFileNameTB);
			PreprocessPanel.Controls.Add(label22);
			PreprocessPanel.Controls.Add(gridSizeTB);
			PreprocessPanel.Controls.Add(ZbaseTB);
			PreprocessPanel.Controls.Add(ZbaseFilterCB);
			PreprocessPanel.Controls.Add(PlungeFilterCB);
			PreprocessPanel.Controls.Add(label21);
			PreprocessPanel.Controls.Add(LayerSelectCombo);
			PreprocessPanel.Controls.Add(label20);
			PreprocessPanel.Location = new System.Drawing.Point(12, 455);
			PreprocessPanel.Name = "PreprocessPanel";
			PreprocessPanel.Size = new Size(801, 149);
			PreprocessPanel.TabIndex = 45;
			// 
			// label20
			// 
			label20.AutoSize = true;
			label20.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
			label20.Location = new System.Drawing.Point(12, 10);
			label20.Name = "label20";
			label20.Size = new Size(86, 13);
			label20.TabIndex = 0;
			label20.Tag = "t";
			label20.Text = "Pre Processor";
			// 
			// LayerSelectCombo
			// 
			LayerSelectCombo.FormattingEnabled = true;
			LayerSelectCombo.Location = new System.Drawing.Point(118, 38);
			LayerSelectCombo.Name = "LayerSelectCombo";
			LayerSelectCombo.Size = new Size(348, 21);
			LayerSelectCombo.TabIndex = 1;
			// 
			// label21
			// 
			label21.AutoSize = true;
			label21.Location = new System.Drawing.Point(13, 41);
			label21.Name = "label21";
			label21.Size = new Size(66, 13);
			label21.TabIndex = 2;
			label21.Tag = "t";
			label21.Text = "Select Layer";
			// 
			// PlungeFilterCB
			// 
			PlungeFilterCB.AutoSize = true;
			PlungeFilterCB.Location = new System.Drawing.Point(486, 13);
			PlungeFilterCB.Name = "PlungeFilterCB";
			PlungeFilterCB.Size = new Size(89, 17);
			PlungeFilterCB.TabIndex = 3;
			PlungeFilterCB.Tag = "t";
			PlungeFilterCB.Text = "Filter Plunges";
			PlungeFilterCB.UseVisualStyleBackColor = true;
			// 
			// ZbaseFilterCB
			// 
			ZbaseFilterCB.AutoSize = true;
			ZbaseFilterCB.Location = new System.Drawing.Point(594, 13);
			ZbaseFilterCB.Name = "ZbaseFilterCB";
			ZbaseFilterCB.Size = new Size(81, 17);
			ZbaseFilterCB.TabIndex = 4;
			ZbaseFilterCB.Tag = "t";
			ZbaseFilterCB.Text = "Filter Zbase";
			ZbaseFilterCB.UseVisualStyleBackColor = true;
			// 
			// ZbaseTB
			// 
			ZbaseTB.Location = new System.Drawing.Point(687, 10);
			ZbaseTB.Name = "ZbaseTB";
			ZbaseTB.Size = new Size(93, 20);
			ZbaseTB.TabIndex = 5;
			ZbaseTB.Tag = "t";
			// 
			// gridSizeTB
			// 
			gridSizeTB.Location = new System.Drawing.Point(687, 43);
			gridSizeTB.Name = "gridSizeTB";
			gridSizeTB.Size = new Size(93, 20);
			gridSizeTB.TabIndex = 6;
			gridSizeTB.Tag = "t";
			// 
			// label22
			// 
			label22.AutoSize = true;
			label22.Location = new System.Drawing.Point(591, 46);
			label22.Name = "label22";
			label22.Size = new Size(52, 13);
			label22.TabIndex = 7;
			label22.Tag = "t";
			label22.Text = "Max Step";
			// 
			// ppOutputFileNameTB
			// 
			ppOutputFileNameTB.Location = new System.Drawing.Point(117, 79);
			ppOutputFileNameTB.Name = "ppOutputFileNameTB";
			ppOutputFileNameTB.Size = new Size(501, 20);
			ppOutputFileNameTB.TabIndex = 8;
			// 
			// label23
			// 
			label23.AutoSize = true;
			label23.Location = new System.Drawing.Point(21, 82);
			label23.Name = "label23";
			label23.Size = new Size(58, 13);
			label23.TabIndex = 9;
			label23.Tag = "t";
			label23.Text = "Output File";
			// 
			// ppProcessButton
			// 
			ppProcessButton.Location = new System.Drawing.Point(638, 112);
			ppProcessButton.Name = "ppProcessButton";
			ppProcessButton.Size = new Size(144, 24);
			ppProcessButton.TabIndex = 10;
			ppProcessButton.Tag = "t";
			ppProcessButton.Text = "Process";
			ppProcessButton.UseVisualStyleBackColor = true;
			ppProcessButton.Click += new EventHandler(ppProcessButton_Click);
			// 
			// PreProcButton
			// 
			PreProcButton.Location = new System.Drawing.Point(640, 75);
			PreProcButton.Name = "PreProcButton";
			PreProcButton.Size = new Size(140, 27);
			PreProcButton.TabIndex = 11;
			PreProcButton.Tag = "t";
			PreProcButton.Text = "Browse...";
			PreProcButton.UseVisualStyleBackColor = true;
			PreProcButton.Click += new EventHandler(PreProcButton_Click);
			// 
			// DigitizeUIForm
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(825, 654);
			Controls.Add(PreprocessPanel);
			Controls.Add(cropButton);
			Controls.Add(ppPanel);
			Controls.Add(mapButton);
			Controls.Add(validateCB);
			Controls.Add(dataButton);
			Controls.Add(progressBar);
			Controls.Add(CancelRunButton);
			Controls.Add(label16);
			Controls.Add(numtriTB);
			Controls.Add(aboutButton);
			Controls.Add(runButton);
			Controls.Add(cancelButton);
			Controls.Add(inputCB);
			Controls.Add(zscaleTB);
			Controls.Add(zoffTB);
			Controls.Add(zmaxTB);
			Controls.Add(zminTB);
			Controls.Add(label15);
			Controls.Add(label14);
			Controls.Add(label13);
			Controls.Add(label12);
			Controls.Add(yscaleTB);
			Controls.Add(yoffTB);
			Controls.Add(ymaxTB);
			Controls.Add(yminTB);
			Controls.Add(label11);
			Controls.Add(label10);
			Controls.Add(label9);
			Controls.Add(label8);
			Controls.Add(xscaleTB);
			Controls.Add(xoffTB);
			Controls.Add(xmaxTB);
			Controls.Add(xminTB);
			Controls.Add(label7);
			Controls.Add(label6);
			Controls.Add(label5);
			Controls.Add(label4);
			Controls.Add(nopTB);
			Controls.Add(label3);
			Controls.Add(loadButton);
			Controls.Add(browseButton);
			Controls.Add(label2);
			Controls.Add(label1);
			Controls.Add(outputFileTB);
			Controls.Add(inputFileTB);
			Name = "DigitizeUIForm";
			StartPosition = FormStartPosition.Manual;
			Text = "Digitize UI";
			Load += new EventHandler(DigitizeUIForm_Load);
			ppPanel.ResumeLayout(false);
			ppPanel.PerformLayout();
			PreprocessPanel.ResumeLayout(false);
			PreprocessPanel.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		public DigitizeUIForm()
		{
			// setup UI
			InitializeComponent();
			// The panels' child controls are also translated, using the configured CamBam
			// language.
			TextTranslation.Translate(this);
            ppPanel.Text = TextTranslation.Translate(ppPanel.Text);
            TextTranslation.Translate(ppPanel.Controls, CamBam.CamBamConfig.Defaults.Language);
            PreprocessPanel.Text = TextTranslation.Translate(PreprocessPanel.Text);
            TextTranslation.Translate(PreprocessPanel.Controls, CamBam.CamBamConfig.Defaults.Language);

			// setup background worker
			worker.WorkerSupportsCancellation = true;
			worker.WorkerReportsProgress = true;
			worker.DoWork += new DoWorkEventHandler(worker_DoWork);
			worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
			worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);

			// Must run before the check below, because it fills inputFileTB from the remembered
			// Params.
			setData();

			// With no remembered input file, the buttons stay off until Browse enables Load and a
			// Load of three or more points enables Run, Data Details and cropping.
			if(inputFileTB.Text.Length==0)
			{
				loadButton.Enabled = false;
				runButton.Enabled = false;
				dataButton.Enabled = false;
                ppButton.Enabled = false;
                cropButton.Enabled = false;
			}

            // The pre processor's Process stays off until an output name is chosen with
            // PreProcButton.
            if (Params.ppFileName.Length == 0)
            {
                ppProcessButton.Enabled = false;
            }
		}

		// method definitions

		// worker thread for triangulation process
		private void worker_DoWork(object sender, DoWorkEventArgs ev)
		{
			// check for background cancelation from user
			BackgroundWorker bw = sender as BackgroundWorker;
			if (bw.CancellationPending)
			{
				ev.Cancel = true;
			}

			// check for duplicate points
			if(validateCB.Checked==true)
			{
				// check for points in dataset with common (x,y) values and/or duplicates
				List<int> dup1List = new List<int>();
				List<int> dup2List = new List<int>();		
				List<int> vdup1List = new List<int>();
				List<int> vdup2List = new List<int>();
				
				// configure progress. Don't report every time as it slows complicates the whole process
				long checkedPairs = 0;
				// The 1L forces long arithmetic: 100,000 points give 4,999,950,000 pairs, which is
				// beyond int. With fewer than two points the outer loop never runs, so the
				// division by pairCount is never reached.
				long pairCount = points.Count*(points.Count-1L)/2; // all possible combinations
				// Each unordered pair is checked once because j starts after i. Counts are
				// therefore of pairs, not of distinct points: three identical points give three
				// duplicate entries.
				for(int i=0; i<points.Count-1; i++)
				{
					for(int j=i+1; j<points.Count; j++)
					{
						// increment for more accurate progress display
						checkedPairs++;

						// check for common x,y points
						if(points[i].X==points[j].X && points[i].Y==points[j].Y && points[i].Z != points[j].Z)
						{
							// Stores the later index with the earlier one; the dump file prints
							// both points side by side.
							vdup1List.Add(j);
							vdup2List.Add(i);
						}
						
						// check for duplicate x,y,z points
						if(points[i].X==points[j].X && points[i].Y==points[j].Y && points[i].Z == points[j].Z)
						{
							dup1List.Add(j);
							dup2List.Add(i);
						}
					}
				
					// report thread progress every 100 points 
					if(i%100==0)
					{
						// Example with 1000 points at i=100: pairs so far = 101*999 - 5050 = 95849
						// out of 499500, so progress = 19. The clamp keeps ProgressBar.Value
						// inside its default 0-100 range, which would otherwise throw.
						int progress = (int)(100*checkedPairs/pairCount); // triangular number
						if(progress<0) progress=0;
						if(progress>100) progress=100;
						bw.ReportProgress(progress);
						
						// check for background cancel press
						if (bw.CancellationPending)
						{
							bw.ReportProgress(0); // zero the bar
							ev.Cancel = true;
							return;
						}
					}
				}
				
				// check common x,y and duplicate points if any found
				if(vdup1List.Count > 0 || dup1List.Count>0)
				{
					// The summary only lists the categories that actually have hits.
					string popupString = TextTranslation.Translate("Data inconsistencies:") + "\n\n" ;
					
					// common (x,y) points
					if(vdup1List.Count>0) popupString += TextTranslation.Translate("Number of common (X,Y) points: ") + vdup1List.Count +"\n";
					
					// duplicate (x,y,z) points
					if(dup1List.Count>0) popupString += TextTranslation.Translate("Number of duplicate (X,Y,Z) points: ") + dup1List.Count +"\n";

					popupString += "\n\n" + TextTranslation.Translate("To save an error dump file, choose Save option.");
					
					// create message box with Save, Continue, Abort buttons.
					MultiResponseMessageBox mrmb = new MultiResponseMessageBox(popupString);					
					mrmb.ShowDialog();
					// Answer codes as handled below: 0 stops without triangulating, 1 continues
					// without a dump, 2 writes the dump and stops, and any other value writes the
					// dump and continues.
					int answer = mrmb.getResponse();
					bw.ReportProgress(0);
					
					// check answer
					if(answer==0) return;
					
					// save dump file
					if(answer!=1)
					{
						// save away a file
						String fname = inputFileTB.Text;
						// The dump sits beside the input with ".err" appended (scan.txt gives
						// scan.txt.err) and replaces any earlier dump.
						StreamWriter sw = new StreamWriter(fname+".err");		
						// Fixes '.' as the decimal separator for the "F6" values. The bracketed
						// indices are integers, so they carry no separator.
						System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");	// used to get English decimal points in output file	

						sw.WriteLine(TextTranslation.Translate("Common (X,Y) points:"));
						for(int i=0; i<vdup1List.Count(); i++)
						{
							int index1 = vdup1List[i];
							int index2 = vdup2List[i];
							
							sw.WriteLine(i.ToString("D",culture)+" [" + index1+"]: "+points[index1].X.ToString("F6",culture)+", "+ points[index1].Y.ToString("F6",culture) +", "+ points[index1].Z.ToString("F6",culture) + 
								"    [" + index2+"]: "+points[index2].X.ToString("F6",culture)+", "+ points[index2].Y.ToString("F6",culture) +", "+ points[index2].Z.ToString("F6",culture) );
						}
						
						sw.WriteLine("\n");
						sw.WriteLine(TextTranslation.Translate("Duplicate (X,Y,Z) points:"));
						for(int i=0; i<dup1List.Count(); i++)
						{
							int index1 = dup1List[i];
							int index2 = dup2List[i];
							
							sw.WriteLine(i.ToString("D",culture)+" [" + index1+"]: "+points[index1].X.ToString("F6",culture)+", "+ points[index1].Y.ToString("F6",culture) +", "+ points[index1].Z.ToString("F6",culture) + 
								"   [" + index2+"]: "+points[index2].X.ToString("F6",culture)+", "+ points[index2].Y.ToString("F6",culture) +", "+ points[index2].Z.ToString("F6",culture) );
						}
						sw.Close();
					}

					// abort program 
					if(answer==2) return;
				}	
				bw.ReportProgress(0); // zero the bar
			}

			// transform data per user requirements
			for(int i=0; i<points.Count(); i++)
			{
				// Transform computes (value + offset) * scale. With Load's suggested offsets each
				// axis minimum lands on 0; for example x = 12.5, offset -10 and scale 2 give 5.
				double newX = Transform(points[i].X,xOff,xScale);
				double newY = Transform(points[i].Y,yOff,yScale);
				double newZ = Transform(points[i].Z,zOff,zScale);
				// After this loop the list holds transformed coordinates only. A further Run
				// rebuilds it from the file, so the transform is never applied twice.
				points[i] = new Point(newX, newY, newZ);
			}

			// do triangulation
			try
			{
				// The triangulator receives the worker and the face-count box. A null result from
				// it is treated as cancellation.
				DelaunayTriangulation2d t = new DelaunayTriangulation2d(bw, numtriTB);
				triangles = t.Triangulate(points);
				if(triangles==null) { ev.Cancel = true; return; } // cancelled
				string count = Convert.ToString(triangles.Count());
				// numtriTB belongs to the UI thread, so the update goes through Invoke. It is
				// skipped when the handle does not exist, because Invoke would throw.
				if(numtriTB.IsHandleCreated) numtriTB.Invoke((MethodInvoker)delegate { numtriTB.Text = count; });
				// Written before any load into CamBam, because OpenFile reads this same path.
				saveSTLfile();

				// load surface data into CamBam if asked, on the host's own thread
				Cursor.Current = Cursors.Default;
				if(inputCB.Checked==true)
				{
					CamBamUI.MainUI.Invoke((MethodInvoker)delegate
					{
						CamBamUI.MainUI.OpenFile(outputFileTB.Text, true);
						// Flags the opened drawing as changed in the host.
						CamBamUI.MainUI.ActiveView.CADFile.Modified = true;
					});
				}
			}
			catch(Exception e)
			{
				// The exception is shown and caught here, so RunWorkerCompleted sees a normal
				// finish with no Error set.
				MessageBox.Show(TextTranslation.Translate("Error creating surface triangles:") + "\n" + e);
				return;
			}
		}

		private void worker_ProgressChanged(object sender, ProgressChangedEventArgs ev)
		{
			progressBar.Text = ev.ProgressPercentage.ToString() + "%";
			// Values arrive already clamped to 0-100 by DoWork.
			progressBar.Value = ev.ProgressPercentage;
		}

		private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs ev)
		{
			// Cancelled reflects ev.Cancel set in DoWork; Error is only set for exceptions that
			// escape DoWork.
			if (ev.Cancelled == true)
			{
				this.progressBar.Text = "Cancelled";
			}
			else if (ev.Error != null)
			{
				this.progressBar.Text = "Error: ";
			}
			else
			{
				this.progressBar.Text = "Done!";
			}
		}

		// load previously saved data
		private void setData()
		{
			inputFileTB.Text = Params.InputFile;
			outputFileTB.Text = Params.OutputFile;
			xminTB.Text = Convert.ToString(Params.Xmin);
			xmaxTB.Text = Convert.ToString(Params.Xmax);
			yminTB.Text = Convert.ToString(Params.Ymin);
			ymaxTB.Text = Convert.ToString(Params.Ymax);
			zminTB.Text = Convert.ToString(Params.Zmin);
			zmaxTB.Text = Convert.ToString(Params.Zmax);
			xoffTB.Text = Convert.ToString(Params.Xoff);
			yoffTB.Text = Convert.ToString(Params.Yoff);
			zoffTB.Text = Convert.ToString(Params.Zoff);
			xscaleTB.Text = Convert.ToString(Params.Xscale);
			yscaleTB.Text = Convert.ToString(Params.Yscale);
			zscaleTB.Text = Convert.ToString(Params.Zscale);
			inputCB.Checked = Params.LoadIntoCamBam;
            rescaleCB.Checked = Params.rescale;
            ppOutputFileNameTB.Text = Params.ppFileName;
            PlungeFilterCB.Checked = Params.filterPlunge;
            ZbaseFilterCB.Checked = Params.filterZbase;
            ZbaseTB.Text = Convert.ToString(Params.zBase);
            gridSizeTB.Text = Convert.ToString(Params.gridSize);
            // A drawing with no layers leaves the layer combo empty and only produces the message.
            bool result = setSelection();
            if(result==false){ MessageBox.Show(TextTranslation.Translate("Model must have at least one Layer.")); }
		}

        private bool setSelection()
        {
            view = CamBamUI.MainUI.ActiveView;
            file = view.CADFile;
            // Kept for ppProcessButton_Click, which matches the saved layer name against this
            // collection.
            listOfLayers = file.Layers;

            if(listOfLayers.Count==0) { return false;  }

            foreach (Layer l in listOfLayers)
            {
                LayerSelectCombo.Items.Add(l.Name);
            }
            // FindString returns the first item starting with the saved name, ignoring case, or
            // -1; setting SelectedIndex to -1 leaves nothing selected.
            int idx = LayerSelectCombo.FindString(Params.selectedLayerName);
            LayerSelectCombo.SelectedIndex = idx;
            return true;
        }

		// save entered data
		private void saveData()
		{
			// Assignments run in order and the first exception ends the block. A non-numeric Ymin
			// therefore leaves Ymax onward at their old values, while the file names, Xmin and
			// Xmax are already saved. A missing layer selection throws on the last line, and
			// errors are dropped without a message.
			try
			{
				Params.InputFile = inputFileTB.Text;
				Params.OutputFile = outputFileTB.Text;
				Params.Xmin = Convert.ToDouble(xminTB.Text);
				Params.Xmax = Convert.ToDouble(xmaxTB.Text);
				Params.Ymin = Convert.ToDouble(yminTB.Text);
				Params.Ymax = Convert.ToDouble(ymaxTB.Text);
				Params.Zmin = Convert.ToDouble(zminTB.Text);
				Params.Zmax = Convert.ToDouble(zmaxTB.Text);
				Params.Xoff = Convert.ToDouble(xoffTB.Text);
				Params.Yoff = Convert.ToDouble(yoffTB.Text);
				Params.Zoff = Convert.ToDouble(zoffTB.Text);
				Params.Xscale = Convert.ToDouble(xscaleTB.Text);
				Params.Yscale = Convert.ToDouble(yscaleTB.Text);
				Params.Zscale = Convert.ToDouble(zscaleTB.Text);
				Params.LoadIntoCamBam = inputCB.Checked;
                Params.rescale = rescaleCB.Checked;
                Params.ppFileName = ppOutputFileNameTB.Text;
                Params.filterPlunge = PlungeFilterCB.Checked;
                Params.filterZbase = ZbaseFilterCB.Checked;
                Params.zBase = Convert.ToDouble(ZbaseTB.Text);
                Params.gridSize = Convert.ToDouble(gridSizeTB.Text);
                Params.selectedLayerName = LayerSelectCombo.SelectedItem.ToString();
			}
			catch(Exception e)
			{
			}
		}

		// browse button action
		private void browseButton_Click(object sender, EventArgs e)
		{
			OpenFileDialog fd = new OpenFileDialog();
			fd.Filter = TextTranslation.Translate("Digitizer Text File") + "|*.txt;*.dat";
			fd.Title = TextTranslation.Translate("Select a Digitizer File");

			if(fd.ShowDialog() == DialogResult.OK)
			{
				inputFileTB.Text = fd.FileName;
				// Proposes an STL beside the input: C:\scans\part.txt gives C:\scans\part.stl.
				outputFileTB.Text = Path.GetDirectoryName(fd.FileName)+@"\"+Path.GetFileNameWithoutExtension(fd.FileName)+".stl";
				loadButton.Enabled = true; // ensure button is enabled
			}
		}

		// cancel button action
		private void cancelButton_Click(object sender, EventArgs e)
		{
			// Settings and window position are stored before closing so the next opening restores
			// them.
			saveData();
			Params.formXpos = this.Left;
			Params.formYpos = this.Top;
			this.Close();
		}

		// check points are inside cropping values
		private bool insideCrop(double x, double y, double z)
		{
			if(Params.cropEnabled == true)
			{
				// Bounds are inclusive on all three axes. runButton_Click applies them to raw file
				// coordinates, before the offset and scale are applied.
				if(x >= Params.XcropMin && x <= Params.XcropMax && y >= Params.YcropMin && y <= Params.YcropMax && z >= Params.ZcropMin && z <= Params.ZcropMax) return true;
				return false;
			}
			return true;
		}

		// load button action
		private void loadButton_Click(object sender, EventArgs e)
		{
			int errors = 0;
			string fname = inputFileTB.Text;
			string line;
			int lineCount = 0;
			double newX, newY, newZ;
			int points = 0;

			// Double.MinValue is the most negative double, so the first valid point replaces all
			// six sentinels.
			xMin = Double.MaxValue;
			yMin = Double.MaxValue;
			zMin = Double.MaxValue;
			xMax = Double.MinValue;
			yMax = Double.MinValue;
			zMax = Double.MinValue;
			// Reset so decodeValues can record this file's widest line.
			numberOfDimensions = 0;
			lineErrorMessage = "";

			StreamReader sr;
			try
			{
				sr = new StreamReader(fname);
			}
			catch(Exception exc)
			{
				MessageBox.Show(TextTranslation.Translate("Error loading input file."));
				return;
			}

			while((line = sr.ReadLine()) != null)
			{
				double [] values = decodeLine(line);
				lineCount++;
				// Failed lines are listed with their line number and skipped; they do not count as
				// points.
				if(parseError)
				{
					lineErrorMessage += "Error parsing point data - check format at line: " + lineCount + ": " + line + "\n";
					errors++;
				}
				else
				{
					points++;
					try
					{
						// decodeLine returns six slots, and columns absent from a line stay 0:
						// "1.5 2.5" loads as (1.5, 2.5, 0).
						newX = values[0];
						newY = values[1];
						newZ = values[2];

						// Strict comparisons keep the first point met among equal extremes, and
						// the whole point is stored for Data Details.
						if(newX < xMin) 
						{
							xMin = newX;
							xxMin = newX;
							yxMin = newY;
							zxMin = newZ;
						}

						if(newY < yMin) 
						{
							yMin = newY;
							xyMin = newX;
							yyMin = newY;
							zyMin = newZ;
						}

						if(newZ < zMin) 
						{
							zMin = newZ;
							xzMin = newX;
							yzMin = newY;
							zzMin = newZ;
						}

						// These are independent ifs rather than else-ifs, so the first point sets
						// both the minima and the maxima.
						if(newX > xMax)
						{
							xMax = newX;
							xxMax = newX;
							yxMax = newY;
							zxMax = newZ;
						}

						if(newY > yMax) 
						{
							yMax = newY;
							xyMax = newX;
							yyMax = newY;
							zyMax = newZ;
						}

						if(newZ > zMax) 
						{
							zMax = newZ;
							xzMax = newX;
							yzMax = newY;
							zzMax = newZ;
						}	
					}
					catch(Exception exc)
					{
						errors++;
						continue;
					}
				}
			}
			nopTB.Text = Convert.ToString(points);
			numPoints = points;
			xminTB.Text = Convert.ToString(xMin);
			xmaxTB.Text = Convert.ToString(xMax);
			yminTB.Text = Convert.ToString(yMin);
			ymaxTB.Text = Convert.ToString(yMax);
			zminTB.Text = Convert.ToString(zMin);
			zmaxTB.Text = Convert.ToString(zMax);
			// The suggested offsets are negated minima: xMin = -3.2 gives Xoff 3.2, so Transform
			// maps the smallest X to 0.
			xoffTB.Text = Convert.ToString(-xMin);
			yoffTB.Text = Convert.ToString(-yMin);
			zoffTB.Text = Convert.ToString(-zMin);
			sr.Close();

			if(points<3)
			{
				// Three points are needed for a single triangle.
				MessageBox.Show(TextTranslation.Translate("You must have 3 or more points to build a surface."));
			}
			else
			{
				runButton.Enabled = true;
				dataButton.Enabled = true;
                cropButton.Enabled = true;
			}

			if(errors>0)
			{
				MessageBox.Show(TextTranslation.Translate("Number of errors reading data: ")+errors+TextTranslation.Translate(", Records loaded:") + points + "\n\n" + lineErrorMessage);
			}

			// magic number 3 - surface has 3D only 
			if(numberOfDimensions>3 && Params.mapAxes==false)
			{
				// Turns mapping on so the next Load uses Params.xMap/yMap/zMap. The warning
				// appears only once because mapAxes stays true afterwards.
				MessageBox.Show(TextTranslation.Translate("This data file contains ")+numberOfDimensions+TextTranslation.Translate(" Dimensions") + "\n" + TextTranslation.Translate("Only the first three will be considered.\nConfigure axes mapping and Load again."), TextTranslation.Translate("Error..."), MessageBoxButtons.OK, MessageBoxIcon.Error);
				Params.mapAxes = true;
			}

			// Stores the new limits and suggested offsets in Params.
			saveData(); // update dialog params

		}

		/// <summary>
		/// Parses the six offset and scale boxes into fields, showing a message and returning false
		/// on the first failure. Fields parsed before the failure keep their new values: a bad Yoff
		/// leaves xOff updated and the rest unchanged.
		/// </summary>
		private bool getTransformations()
		{
			try
			{
				xOff = Convert.ToDouble(xoffTB.Text);
				yOff = Convert.ToDouble(yoffTB.Text);
				zOff = Convert.ToDouble(zoffTB.Text);
				xScale = Convert.ToDouble(xscaleTB.Text);
				yScale = Convert.ToDouble(yscaleTB.Text);
				zScale = Convert.ToDouble(zscaleTB.Text);
			}
			catch(Exception exc)
			{
				MessageBox.Show(TextTranslation.Translate("Error in one of the offset/scaling fields."), TextTranslation.Translate("Error..."));
				return false;
			}
			return true;
		}

		private double[] decodeValues(string[] items, System.Globalization.CultureInfo culture)
		{
			// Slots 0-5 hold dimensions X, Y, Z, A, B and C.
			double [] data = new double[6];
			int currentdim = 0;
			string newitem;
			bool labeled = true;
			//
			// check for dimensional labels - XYZABC 
			//
			for(int i=0; i<items.Count(); i++)
			{
				//
				// check for a dimensional label and strip if found
				//
				if(items[i].StartsWith("x") || items[i].StartsWith("X")) currentdim = 0;
				else if(items[i].StartsWith("y") || items[i].StartsWith("Y")) currentdim = 1;				
				else if(items[i].StartsWith("z") || items[i].StartsWith("Z")) currentdim = 2;
				else if(items[i].StartsWith("a") || items[i].StartsWith("A")) currentdim = 3;
				else if(items[i].StartsWith("b") || items[i].StartsWith("B")) currentdim = 4;
				else if(items[i].StartsWith("c") || items[i].StartsWith("C")) currentdim = 5;
				else { currentdim = i; labeled = false; }
				
				// A leading letter X, Y, Z, A, B or C picks the slot and is stripped, so "Z-1.25"
				// gives slot 2 = -1.25. Tokens without a letter use their position, so the third
				// token goes to Z.
				if(labeled) 
				{
					newitem = items[i].Remove(0,1); 	// copy line without leading label if labels used
				}
				else
				{
					newitem = items[i]; 				// don't change line if no label
				}
				try
				{
					// A seventh unlabeled token indexes past the six-slot array. The catch below
					// turns that into a parse error for the line.
					double x = Double.Parse(newitem,culture);
					// Map values are 1-based columns: xMap = 2 puts the second column (or the
					// Y-labelled value) into X. Columns that are not mapped are dropped.
					if(Params.mapAxes == true) // use x,y,z mapping
					{
						if(Params.xMap==currentdim+1) data[0] = x;
						if(Params.yMap==currentdim+1) data[1] = x;
						if(Params.zMap==currentdim+1) data[2] = x;
					}
					else                       // use first 3 columns
					{
						data[currentdim] = x;
					}
				}
				catch(Exception exc)
				{
					parseError = true;
					return null;
				}
			}
			// check for allocated array containing more dimensions then this line or plus other lines
			if(items.Count() > numberOfDimensions) numberOfDimensions = items.Count();
			return data;
		}

		/// <summary>
		/// Splits one line and parses it, choosing the format per line. A ';' anywhere means ';',
		/// space or tab delimiters with fr-FR decimals ("1,5;2,5;3" gives 1.5, 2.5, 3). Otherwise a
		/// '.' means comma, space or tab delimiters with en-US decimals. A line with neither
		/// follows the current culture name.
		/// </summary>
		private double[] decodeLine(string line)
		{
			double [] data = new double[6];
			string [] items = new string[6];
			char [] delim1 = {',',' ','\t'}; // comma delimited
			char [] delim2 = {';',' ','\t'}; // semi-colon delimited - Euro
			string culturestring = CultureInfo.CurrentCulture.Name;
			System.Globalization.CultureInfo culture = null;

            if (line.Contains(';')) culturestring = "eu"; // fudge to check commas or semi-colons - nasty
            else if (line.Contains('.')) culturestring = "en"; // check decimal points

            if (culturestring.StartsWith("en"))
			{
				// Use US decimal formatting and comma delimiters
				try
				{
					culture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
					items = line.Split(delim1,StringSplitOptions.RemoveEmptyEntries);

					// get data values from line
					data = decodeValues(items,culture);
					if(data == null) return null;
				}
				catch(Exception exc)
				{
					parseError = true;
				}
			}
			else
			{
				// default to euro format
				try
				{
					culture = System.Globalization.CultureInfo.CreateSpecificCulture("fr-FR");
					items = line.Split(delim2,StringSplitOptions.RemoveEmptyEntries);

					// get data values from line
					data = decodeValues(items,culture);
					if(data == null) return null;

				}
				catch(Exception exc)
				{
					parseError = true;
					return null;
				}
			}
			// Cleared only on the success path; the null returns leave parseError set for the
			// caller to read.
			parseError = false;
			return data;
		}

		// run button action
		private void runButton_Click(object sender, EventArgs e)
		{
			// Prevents a second run from replacing points while the worker is still using them.
			if(worker.IsBusy) return; // a run is still going on
			string fname = inputFileTB.Text;
			// A fresh list each run means the worker always starts from raw file coordinates.
			points = new List<Point>();
			string line;
			double newX, newY, newZ;
			long count=0;
			int errors=0;
			int lineCount = 0;
			lineErrorMessage = "";

			// check transformations are OK
			if(getTransformations()==false) return;

			try
			{
				xOff = Convert.ToDouble(xoffTB.Text);
				yOff = Convert.ToDouble(yoffTB.Text);
				zOff = Convert.ToDouble(zoffTB.Text);
				xScale = Convert.ToDouble(xscaleTB.Text);
				yScale = Convert.ToDouble(yscaleTB.Text);
				zScale = Convert.ToDouble(zscaleTB.Text);
			}
			catch(Exception exc)
			{
				MessageBox.Show(TextTranslation.Translate("Error in one of the offset/scaling fields."), TextTranslation.Translate("Error..."));
				return;
			}

			// set busy cursor
			Cursor.Current = Cursors.WaitCursor;

			// open input file
			StreamReader sr;
			try
			{
				sr = new StreamReader(fname);
			}
			catch(Exception exc)
			{
				MessageBox.Show(TextTranslation.Translate("Error loading input file."));
				return;
			}

			// see if output file exists
			if (File.Exists(outputFileTB.Text))
			{
                // Answering No closes the reader before leaving, so the input file is not kept
                // open.
                DialogResult result = MessageBox.Show(TextTranslation.Translate("Output file already exists, overwite?"), TextTranslation.Translate("Warning..."), MessageBoxButtons.YesNo);
				if(result==DialogResult.No) { sr.Close(); return; }
			}

			// start actual process
			while((line = sr.ReadLine()) != null)
			{
				double [] values = decodeLine(line);
				lineCount ++;
				if(parseError)
				{
					lineErrorMessage += TextTranslation.Translate("Error parsing point data - check format at line: ") + lineCount + ": " + line + "\n";
				}
				else
				{
					try
					{
							newX = values[0];
							newY = values[1];
							newZ = values[2];
							// Cropping uses the raw coordinates; the offset and scale are applied
							// later on the worker.
							if(insideCrop(newX,newY,newZ) == true)
							{
								Point p = new Point(newX, newY, newZ);
								points.Add(p);
								count++;
							}
					}
					catch(Exception exc)
					{
						errors++;
						continue;
					}
				}
			}
			sr.Close();
			// Shows only the points kept after cropping, while Load shows every parsed point.
			// Refresh repaints now because the UI thread stays busy in this handler.
			nopTB.Text = Convert.ToString(count);
			nopTB.Refresh();

			// report errors if any
			if(lineErrorMessage.Length > 0) MessageBox.Show(TextTranslation.Translate("Data errors:") + "\n\n" + lineErrorMessage);
			// Started only after the file is fully read; DoWork works on the points list built
			// above.
			if(!worker.IsBusy) worker.RunWorkerAsync();
		}

		private double Transform(double value, double offset, double scale)
		{
			// rescaleAxes applies the inverse, value / scale - offset: (10 + -4) * 0.5 = 3, and 3
			// / 0.5 - (-4) = 10.
			return (value + offset) * scale;
		}

		private void saveSTLfile()
		{
            string fname = outputFileTB.Text; 
			// FileMode.Create truncates an existing STL. EnglishStreamWriter keeps the decimals as
			// '.'.
			FileStream fs = File.Open(fname,FileMode.Create);
			TextWriter sw = new EnglishStreamWriter(fs);
			sw.WriteLine("solid CamBam");
			for(int i=0; i<triangles.Count; i++)
			{
				Triangle t = triangles[i];
				double x1 = t.Vertex1.X;
				double y1 = t.Vertex1.Y;
				double z1 = t.Vertex1.Z;
				double x2 = t.Vertex2.X;
				double y2 = t.Vertex2.Y;
				double z2 = t.Vertex2.Z;
				double x3 = t.Vertex3.X;
				double y3 = t.Vertex3.Y;
				double z3 = t.Vertex3.Z;
				// Every facet gets a zero normal; no normal is computed from the vertices.
				sw.WriteLine("facet normal 0 0 0");
				sw.WriteLine("  outer loop");
				sw.WriteLine("    vertex " + x1 + " " + y1 + " " + z1);
				sw.WriteLine("    vertex " + x2 + " " + y2 + " " + z2);
				sw.WriteLine("    vertex " + x3 + " " + y3 + " " + z3);
				sw.WriteLine("  endloop");
				sw.WriteLine("endfacet");
			}
			sw.WriteLine("endsolid CamBam");
			sw.Close();
		}

		// about Box
		private void aboutButton_Click(object sender, EventArgs e)
		{
			MessageBox.Show(TextTranslation.Translate("A CamBam plugin for importing digitized models.\nCopyright 2014, Sam Example (www.plugin-author.example).\nDelaunay Triangulation by Alex Sample (www.triangulation.example).\nBased on orginal algorithm by Robin Placeholder (www.algorithm.example).\n\nReleased under GNU LPGL (www.gnu.org/licenses). Version:")+Params.Version, TextTranslation.Translate("About Digitizer Plugin"));
		}

		// cancel for thread
		private void CancelRunButton_Click(object sender, EventArgs e)
		{
			// CancelAsync only sets CancellationPending. DoWork checks it after each hundredth
			// outer iteration of the duplicate scan, and the triangulator receives the worker as
			// well.
			if (worker.WorkerSupportsCancellation == true)
			{
				// Cancel the asynchronous operation.
				worker.CancelAsync();
				progressBar.Value = 0;
			}
		}

		// datails box for xyz limits
		private void dataButton_Click(object sender, EventArgs e)
		{
			string newline;
			string format = "F5";

			// Each line shows an extreme, the raw point where it was found and that point after
			// Transform. For Xmin = -3 at (-3, 1, 2) with Xoff 3 and Xscale 1, the transformed X
			// reads 0.
			if(getTransformations()==false) return;
			newline = TextTranslation.Translate("Xmin") + ": " + xMin.ToString(format) + " @(" + xxMin.ToString(format) + ", " + yxMin.ToString(format) + ", " + zxMin.ToString(format) + ")  @(" + Transform(xxMin,xOff,xScale).ToString(format)+ ", " + Transform(yxMin,yOff,yScale).ToString(format)+ ", " + Transform(zxMin,zOff,zScale).ToString(format)  + ")\n";
			newline += TextTranslation.Translate("Xmax") + ": " + xMax.ToString(format) + "  @(" + xxMax.ToString(format) + ", " + yxMax.ToString(format) + ", " + zxMax.ToString(format) + ")  @(" + Transform(xxMax,xOff,xScale).ToString(format)+ ", " + Transform(yxMax,yOff,yScale).ToString(format)+ ", " + Transform(zxMax,zOff,zScale).ToString(format)  + ")\n";
			newline += TextTranslation.Translate("Ymin") + ": " + yMin.ToString(format) + "  @(" + xyMin.ToString(format) + ", " + yyMin.ToString(format) + ", " + zyMin.ToString(format) + ")  @(" + Transform(xyMin,xOff,xScale).ToString(format)+ ", " + Transform(yyMin,yOff,yScale).ToString(format)+ ", " + Transform(zyMin,zOff,zScale).ToString(format)  + ")\n";
			newline += TextTranslation.Translate("Ymax") + ": " + yMax.ToString(format) + "  @(" + xyMax.ToString(format) + ", " + yyMax.ToString(format) + ", " + zyMax.ToString(format) + ")  @(" + Transform(xyMax,xOff,xScale).ToString(format)+ ", " + Transform(yyMax,yOff,yScale).ToString(format)+ ", " + Transform(zyMax,zOff,zScale).ToString(format)  + ")\n";
			newline += TextTranslation.Translate("Zmin") + ": " + zMin.ToString(format) + "  @(" + xzMin.ToString(format) + ", " + yzMin.ToString(format) + ", " + zzMin.ToString(format) + ")  @(" + Transform(xzMin,xOff,xScale).ToString(format)+ ", " + Transform(yzMin,yOff,yScale).ToString(format)+ ", " + Transform(zzMin,zOff,zScale).ToString(format)  + ")\n";
			newline += TextTranslation.Translate("Zmax") + ": " + zMax.ToString(format) + "  @(" + xzMax.ToString(format) + ", " + yzMax.ToString(format) + ", " + zzMax.ToString(format) + ")  @(" + Transform(xzMax,xOff,xScale).ToString(format)+ ", " + Transform(yzMax,yOff,yScale).ToString(format)+ ", " + Transform(zzMax,zOff,zScale).ToString(format)  + ")\n";
			MyMessageBox mmb = new MyMessageBox(newline);
			mmb.ShowDialog();
		}
		
		private void DigitizeUIForm_Load(object sender, EventArgs e)
		{
			
		}
		
		void Label8_Click(object sender, EventArgs e)
		{
			
		}
		
		void Label11_Click(object sender, EventArgs e)
		{
			
		}
		
		void Label9_Click(object sender, EventArgs e)
		{
			
		}
		
		void Label10_Click(object sender, EventArgs e)
		{
			
		}
		
		void MapButton_Click(object sender, EventArgs e)
		{
			AxesMappingForm amf = new AxesMappingForm();
			// Modal; the mapping takes effect through Params on the next Load or post-process.
			amf.ShowDialog();
		}
        private void ppBrowseButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog fd = new OpenFileDialog();
            fd.Filter = TextTranslation.Translate("Digitizer Text File") + "|*.nc;*.tap";
            fd.Title = TextTranslation.Translate("Select a G-Code  File");

            if (fd.ShowDialog() == DialogResult.OK)
            {
                ppInputTB.Text = fd.FileName;
                // Proposes a sibling file: part.nc gives "part- Transformed.nc" in the same
                // folder.
                ppOutputTB.Text = Path.GetDirectoryName(fd.FileName) + @"\" + Path.GetFileNameWithoutExtension(fd.FileName) + "- Transformed.nc";
                ppButton.Enabled = true; // ensure button is enabled
            }
        }

        // post processor
        private void ppButton_Click(object sender, EventArgs e)
        {
            String fileNameIn = ppInputTB.Text;
            String fileNameOut = ppOutputTB.Text;
            String lineIn = "";
            String newString = "";
            String axes = "";
            char newX, newY, newZ;
            int lines = 0;
            bool rescale = rescaleCB.Checked;

            // Stops only when parsing fails and rescaling is on; without rescaling rescaleAxes
            // never reads the offsets or scales.
            if(getTransformations()==false && rescale) return;

            // open input file
            StreamReader sr;
            try
            {
                sr = new StreamReader(fileNameIn);
            }
            catch (Exception err)
            {
                MessageBox.Show(TextTranslation.Translate("Error loading input file."));
                return;
            }

            // open and check output file
            if (File.Exists(fileNameOut))
            {
                DialogResult result = MessageBox.Show(TextTranslation.Translate("Output file already exists, overwite?"), TextTranslation.Translate("Warning..."), MessageBoxButtons.YesNo);
                if(result==DialogResult.No) { sr.Close(); return; }
            }
            StreamWriter sw;
            try
            {
                sw = new StreamWriter(fileNameOut);
            }
            catch (Exception err)
            {
                sr.Close();
                MessageBox.Show(TextTranslation.Translate("Error creating ouput file."));
                return;
            }

            // get axes transformation
            newX = Params.revMap[Params.xMap - 1];
            // Params.revMap is indexed by the 1-based mapped column minus one, so xMap = 1 reads
            // revMap[0].
            newY = Params.revMap[Params.yMap - 1];
            newZ = Params.revMap[Params.zMap - 1];
            axes = "X -> " + newX + ", Y -> " + newY + ", Z -> " + newZ;

            // These header lines begin with '(', so if this output is processed again they are
            // copied through unchanged.
            sw.WriteLine("( Tranformed file - made with Digitize Plugin for CamBam)");
            sw.WriteLine("( " + DateTime.Now.ToString("yyyy/M/d") + " )");
            sw.WriteLine("( Tranformation mapping: " + axes + " )");
            while ((lineIn = sr.ReadLine()) != null)
            {
                // Lines starting with '(' are copied as they are; every other line has its X, Y
                // and Z words rewritten.
                if (!lineIn.StartsWith("("))
                {
                    newString = rescaleAxes(lineIn, newX, newY, newZ);
                }
                else
                {
                    newString = lineIn;
                }
                sw.WriteLine(newString);
                lines++;
            }
            sr.Close();
            sw.Close();
            MessageBox.Show(TextTranslation.Translate("Transformed file written, ") + lines + " " + TextTranslation.Translate("lines."));
        }

        // axes re-mapping 
        private String rescaleAxes(String line, char rX, char rY, char rZ)
        {
            // Rescaling reads xScale, yScale, zScale and the offsets, which getTransformations
            // must have filled beforehand.
            bool rescaleEnabled = rescaleCB.Checked;
            String newLine = "";
            String outString = "";

            string[] words;
            int index;
            string tempCoord;
            string tempYCoord;
            string tempZCoord;

            // Splits on spaces only, so "G1 X6 Y2" becomes three words. A word starting with X, Y
            // or Z gets the mapped letter in upper case.
            words = line.Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            for (index = 0; index < words.Count(); index++)
            {
                if (words[index].StartsWith("X") || words[index].StartsWith("x"))
                {
                    tempCoord = words[index].Substring(1, words[index].Length - 1);
                    if (rescaleEnabled == true)
                    {
                        // Reverses Transform: X6 with xScale 0.5 and xOff -4 becomes 6 / 0.5 + 4 =
                        // 16. double.Parse and ToString follow the current culture, so the
                        // G-code's decimal separator has to match it.
                        tempCoord = (double.Parse(tempCoord) / xScale - xOff).ToString();
                    }
                    outString = Char.ToUpper(rX) + tempCoord;
                }
                else if (words[index].StartsWith("Y") || words[index].StartsWith("y")) 
               {
                    tempYCoord = words[index].Substring(1, words[index].Length - 1);
                    if (rescaleEnabled == true)
                    {
                        tempYCoord = (double.Parse(tempYCoord) / yScale - yOff).ToString();
                    }
                    outString = Char.ToUpper(rY) + tempYCoord;
                }
                else if (words[index].StartsWith("Z") || words[index].StartsWith("z")) 
                {
                    tempZCoord = words[index].Substring(1, words[index].Length - 1);
                    if (rescaleEnabled == true)
                    {
                        tempZCoord = (double.Parse(tempZCoord) / zScale - zOff).ToString();
                    }
                    outString = Char.ToUpper(rZ) + tempZCoord;
                }
                else
                {
                    outString = words[index];
                }

                // Words are rejoined with single spaces, so runs of spaces collapse and an empty
                // line stays empty.
                if (newLine.Length == 0)
                {
                    newLine = outString; //create first element
                }
                else
                {
                    newLine = newLine + " " + outString; //carry on
                }
            }
            return (newLine);
        }

        private void cropButton_Click(object sender, EventArgs e)
        {
            CropDialog cd = new CropDialog();
            // Modal; insideCrop reads the resulting bounds from Params.
            cd.ShowDialog();
        }

        private void ppProcessButton_Click(object sender, EventArgs e)
        {
            // Pushes the filter options, grid size and layer name into Params, which the code
            // below reads. If saveData stops early, later Params keep their previous values.
            saveData();

            string path = ppOutputFileNameTB.Text;
            // The output is created before the layer lookup, so a missing layer leaves an empty
            // file behind.
            FileStream fs = File.Open(path, FileMode.Create);
            TextWriter sw = new EnglishStreamWriter(fs); // use invariant culture

            // find the layer
            Layer layer = null;
            foreach (Layer l in listOfLayers)
            { 
                // The last layer with a matching name wins.
                if(l.Name==Params.selectedLayerName) layer = l;
            }
            if (layer == null)
            {
                sw.Close();
                MessageBox.Show(TextTranslation.Translate("Select a layer."));
                return;
            }

                List<Entity> entities = layer.Entities;
                String logString = "";
                int pointCount = 0;
                int entityCount = 0;
                int vertexCount = 0;
                // curPoint carries the previous vertex across iterations; lastPoint and curPoint
                // form the segment being sampled.
                Point3F lastPoint = new Point3F(0, 0, 0);
                Point3F curPoint = new Point3F(0, 0, 0);
                Point3F firstPoint = new Point3F(0, 0, 0);

                foreach (Entity ent in entities)
                {
                    if (ent is Polyline)
                    {
                        Polyline poly = (Polyline)ent;
                        vertexCount = 0;
                        PolylineItemList points = poly.Points;

                        //for each vertex
                        foreach (PolylineItem pi in points)
                        {
                            Point3F p = pi.Point;
                            List<Point3F> newPoints = null;
                            // The first vertex is only remembered. Each later vertex closes a
                            // segment whose sampled points include its start but not its end, so
                            // neighbouring segments share no duplicate points.
                            if (vertexCount > 0)
                            {
                                lastPoint = curPoint;
                                curPoint = p;
                                // A move with almost no XY travel is skipped, but curPoint has
                                // already advanced, so the next segment starts from that move's
                                // end.
                                if (Params.filterPlunge && plunge(lastPoint, curPoint)) continue;
                                // interpolate points
                                newPoints = divideSegment(lastPoint, curPoint);
                                // for each point - add to list
                                foreach (Point3F pp in newPoints)
                                {
                                    sw.WriteLine(pp.X + "," + pp.Y + "," + pp.Z);
                                }
                                pointCount = pointCount + newPoints.Count();
                                vertexCount ++;
                            }
                        else
                            {
                                firstPoint = p;
                                curPoint = p;
                                vertexCount++;
                            }
                        }
                        // A closed polyline also samples the segment from its last vertex back to
                        // its first.
                        if (poly.Closed) // close if needed
                        {
                            lastPoint = curPoint;
                            curPoint = firstPoint;
                            if (!Params.filterPlunge || !plunge(lastPoint, curPoint))
                            {
                                List<Point3F> newPoints = null;
                                newPoints = divideSegment(lastPoint, curPoint);
                                // for each point - add to list
                                foreach (Point3F pp in newPoints)
                                {
                                    sw.WriteLine(pp.X + "," + pp.Y + "," + pp.Z);
                                }
                                pointCount = pointCount + newPoints.Count();
                                vertexCount ++;
                            }
                        }
                        entityCount ++;
                        // Sampling omits each segment's end, so the final point is written here
                        // under the same plunge and Zbase checks. An open A-to-B polyline of
                        // length 4 with grid size 1 writes A, A+1, A+2, A+3 from sampling and then
                        // B here.
                        if (vertexCount > 0) // write the last vertex of the polyline
                        {
                            if (!Params.filterPlunge || !plunge(lastPoint, curPoint))
                            {
                                if (aboveZbase(lastPoint,curPoint,false))
                                    sw.WriteLine(curPoint.X + "," + curPoint.Y + "," + curPoint.Z);
                            }
                        }

                    }
                }

                // clean up
                if (pointCount == 0)
                    MessageBox.Show(TextTranslation.Translate("The selected layer does not have any Polylines."));
                else
                {
                    // pointCount covers only the sampled points, not the final points written per
                    // polyline. The "no Polylines" message also appears when every segment was
                    // filtered out.
                    logString = "XYZ file saved: " + entityCount + " polylines, " + pointCount + " points";
                    MessageBox.Show(logString);
                }

                sw.Close();
        }

        private bool plunge(Point3F p0, Point3F p1)
        {
            double delta = 0.0001;
            // Z is ignored: (1, 1, 0) to (1, 1, -2) counts as a plunge, and so does a repeated
            // identical vertex.
            if(Math.Abs(p1.X-p0.X) < delta && Math.Abs(p1.Y-p0.Y) < delta) return true;
            return false;
        }

        private bool aboveZbase(Point3F p0, Point3F p1, bool both)
        {
                // With the filter on, a segment fails if either end is strictly below zBase; an
                // end exactly at zBase passes. With the filter off every segment passes.
                if(Params.filterZbase)
                    if (p0.Z < Params.zBase || p1.Z < Params.zBase) return false;
             return true;
        }

        private List<Point3F> divideSegment(Point3F p0, Point3F p1)
        {
            // Length is measured in XY only, so a purely vertical segment has length 0 and yields
            // just its start point.
            double len = Math.Sqrt((p1.X - p0.X) * (p1.X - p0.X) + (p1.Y - p0.Y) * (p1.Y - p0.Y));
            if (!aboveZbase(p0, p1, true)) return new List<Point3F>(); // a point below Zbase - discard
            // A grid size of zero or less turns subdivision off and returns only the start point.
            if (len <= Params.gridSize || Params.gridSize <= 0)
            {
                List<Point3F> tempPoints = new List<Point3F>();
                if (aboveZbase(p0, p1, false)) // both points above Zbase - ok
                    tempPoints.Add(p0);
                return (tempPoints); // segment no longer than the grid size, or no grid size to step by
            }

            // now split segment at its midpoint
            Point3F p2 = new Point3F((p1.X + p0.X) / 2, (p1.Y + p0.Y) / 2, (p1.Z + p0.Z) / 2);
            // Halving repeats until pieces are no longer than gridSize, giving a power-of-two
            // count of start points: length 4 with grid 1.5 halves twice into pieces of 1 and
            // returns 4 points.
            List<Point3F> newPoints = divideSegment(p0, p2); // recurse
            List<Point3F> newPoints2 = divideSegment(p2, p1);
            foreach (Point3F p in newPoints2)
            {
                newPoints.Add(p);
            }
            return (newPoints);
        }

        private void PreProcButton_Click(object sender, EventArgs e)
        {
            // Only chooses the output path; no file is written until Process.
            SaveFileDialog fd = new SaveFileDialog();
            fd.Filter = TextTranslation.Translate("Digitizer XYZ Text File") + "|*.dat;*.txt";
            fd.Title = TextTranslation.Translate("Select a Text File");

            if (fd.ShowDialog() == DialogResult.OK)
            {
                ppOutputFileNameTB.Text = fd.FileName;
                ppProcessButton.Enabled = true; // ensure button is enabled
            }
        }

	}
}
