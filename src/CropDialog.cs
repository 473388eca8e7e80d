/*
 * Sets the cropping box that Run applies to the input points: the switch Params.cropEnabled and
 * the limits Params.XcropMin to Params.ZcropMax. The fields show Params when the form opens; the
 * button stores them and closes the form, unless a limit is not a number: then an error box
 * appears and the form stays open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DigitizePlugin
{
    /// <summary>
    /// Shows the crop settings from Params in its fields and writes them back when the OK button is
    /// clicked.
    /// </summary>
    public class CropDialog : Form
    {
        /// <summary>
        /// InitializeComponent never assigns this, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox cropCB;
        private System.Windows.Forms.Label xminLabel;
        private System.Windows.Forms.TextBox xminTB;
        private System.Windows.Forms.Label xmaxLabel;
        private System.Windows.Forms.TextBox xmaxTB;
        private System.Windows.Forms.Label yminLabel;
        private System.Windows.Forms.TextBox yminTB;
        private System.Windows.Forms.Label ymaxLabel;
        private System.Windows.Forms.TextBox ymaxTB;
        private System.Windows.Forms.Label zminLabel;
        private System.Windows.Forms.TextBox zminTB;
        private System.Windows.Forms.Label zmaxLabel;
        private System.Windows.Forms.TextBox zmaxTB;
        private System.Windows.Forms.Button setButton;

        /// <summary>
        /// InitializeComponent must run first, because the translation and setData both use the
        /// controls it creates.
        /// </summary>
        public CropDialog()
        {
            InitializeComponent();
            CamBam.Util.TextTranslation.Translate( this );
            setData();
        }

        private void setData()
        {
            cropCB.Checked = Params.cropEnabled;
            xminTB.Text = Convert.ToString(Params.XcropMin);
            xmaxTB.Text = Convert.ToString(Params.XcropMax);
            yminTB.Text = Convert.ToString(Params.YcropMin);
            ymaxTB.Text = Convert.ToString(Params.YcropMax);
            zminTB.Text = Convert.ToString(Params.ZcropMin);
            zmaxTB.Text = Convert.ToString(Params.ZcropMax);
        }

        private void setButton_Click(object sender, EventArgs e)
        {
            double xmin, xmax, ymin, ymax, zmin, zmax;
            try
            {
                xmin = Convert.ToDouble(xminTB.Text);
                xmax = Convert.ToDouble(xmaxTB.Text);
                ymin = Convert.ToDouble(yminTB.Text);
                ymax = Convert.ToDouble(ymaxTB.Text);
                zmin = Convert.ToDouble(zminTB.Text);
                zmax = Convert.ToDouble(zmaxTB.Text);
            }
            catch(Exception exc)
            {
                MessageBox.Show(CamBam.Util.TextTranslation.Translate("Error in one of the cropping fields."), CamBam.Util.TextTranslation.Translate("Error..."));
                return;
            }
            // Reached only when all six fields parsed, so the check box and the limits are stored
            // together.
            Params.cropEnabled = cropCB.Checked;
            Params.XcropMin = xmin;
            Params.XcropMax = xmax;
            Params.YcropMin = ymin;
            Params.YcropMax = ymax;
            Params.ZcropMin = zmin;
            Params.ZcropMax = zmax;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out three rows of min and max fields, 30 pixels apart, with tab order running
        /// across each row from the check box to the OK button.
        /// </summary>
        private void InitializeComponent()
        {
            this.cropCB = new System.Windows.Forms.CheckBox();
            this.xminLabel = new System.Windows.Forms.Label();
            this.xminTB = new System.Windows.Forms.TextBox();
            this.xmaxLabel = new System.Windows.Forms.Label();
            this.xmaxTB = new System.Windows.Forms.TextBox();
            this.yminLabel = new System.Windows.Forms.Label();
            this.yminTB = new System.Windows.Forms.TextBox();
            this.ymaxLabel = new System.Windows.Forms.Label();
            this.ymaxTB = new System.Windows.Forms.TextBox();
            this.zminLabel = new System.Windows.Forms.Label();
            this.zminTB = new System.Windows.Forms.TextBox();
            this.zmaxLabel = new System.Windows.Forms.Label();
            this.zmaxTB = new System.Windows.Forms.TextBox();
            this.setButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // cropCB
            // 
            this.cropCB.AutoSize = true;
            this.cropCB.Location = new System.Drawing.Point(20, 15);
            this.cropCB.Name = "cropCB";
            this.cropCB.Size = new System.Drawing.Size(100, 17);
            this.cropCB.TabIndex = 0;
            this.cropCB.Tag = "t";
            this.cropCB.Text = "Enable Cropping";
            this.cropCB.UseVisualStyleBackColor = true;
            // 
            // xminLabel
            // 
            this.xminLabel.Location = new System.Drawing.Point(20, 50);
            this.xminLabel.Name = "xminLabel";
            this.xminLabel.Size = new System.Drawing.Size(60, 13);
            this.xminLabel.TabIndex = 1;
            this.xminLabel.Tag = "t";
            this.xminLabel.Text = "Xmin";
            // 
            // xminTB
            // 
            this.xminTB.Location = new System.Drawing.Point(80, 47);
            this.xminTB.Name = "xminTB";
            this.xminTB.Size = new System.Drawing.Size(90, 20);
            this.xminTB.TabIndex = 2;
            // 
            // xmaxLabel
            // 
            this.xmaxLabel.Location = new System.Drawing.Point(200, 50);
            this.xmaxLabel.Name = "xmaxLabel";
            this.xmaxLabel.Size = new System.Drawing.Size(60, 13);
            this.xmaxLabel.TabIndex = 3;
            this.xmaxLabel.Tag = "t";
            this.xmaxLabel.Text = "Xmax";
            // 
            // xmaxTB
            // 
            this.xmaxTB.Location = new System.Drawing.Point(260, 47);
            this.xmaxTB.Name = "xmaxTB";
            this.xmaxTB.Size = new System.Drawing.Size(90, 20);
            this.xmaxTB.TabIndex = 4;
            // 
            // yminLabel
            // 
            this.yminLabel.Location = new System.Drawing.Point(20, 80);
            this.yminLabel.Name = "yminLabel";
            this.yminLabel.Size = new System.Drawing.Size(60, 13);
            this.yminLabel.TabIndex = 5;
            this.yminLabel.Tag = "t";
            this.yminLabel.Text = "Ymin";
            // 
            // yminTB
            // 
            this.yminTB.Location = new System.Drawing.Point(80, 77);
            this.yminTB.Name = "yminTB";
            this.yminTB.Size = new System.Drawing.Size(90, 20);
            this.yminTB.TabIndex = 6;
            // 
            // ymaxLabel
            // 
            this.ymaxLabel.Location = new System.Drawing.Point(200, 80);
            this.ymaxLabel.Name = "ymaxLabel";
            this.ymaxLabel.Size = new System.Drawing.Size(60, 13);
            this.ymaxLabel.TabIndex = 7;
            this.ymaxLabel.Tag = "t";
            this.ymaxLabel.Text = "Ymax";
            // 
            // ymaxTB
            // 
            this.ymaxTB.Location = new System.Drawing.Point(260, 77);
            this.ymaxTB.Name = "ymaxTB";
            this.ymaxTB.Size = new System.Drawing.Size(90, 20);
            this.ymaxTB.TabIndex = 8;
            // 
            // zminLabel
            // 
            this.zminLabel.Location = new System.Drawing.Point(20, 110);
            this.zminLabel.Name = "zminLabel";
            this.zminLabel.Size = new System.Drawing.Size(60, 13);
            this.zminLabel.TabIndex = 9;
            this.zminLabel.Tag = "t";
            this.zminLabel.Text = "Zmin";
            // 
            // zminTB
            // 
            this.zminTB.Location = new System.Drawing.Point(80, 107);
            this.zminTB.Name = "zminTB";
            this.zminTB.Size = new System.Drawing.Size(90, 20);
            this.zminTB.TabIndex = 10;
            // 
            // zmaxLabel
            // 
            this.zmaxLabel.Location = new System.Drawing.Point(200, 110);
            this.zmaxLabel.Name = "zmaxLabel";
            this.zmaxLabel.Size = new System.Drawing.Size(60, 13);
            this.zmaxLabel.TabIndex = 11;
            this.zmaxLabel.Tag = "t";
            this.zmaxLabel.Text = "Zmax";
            // 
            // zmaxTB
            // 
            this.zmaxTB.Location = new System.Drawing.Point(260, 107);
            this.zmaxTB.Name = "zmaxTB";
            this.zmaxTB.Size = new System.Drawing.Size(90, 20);
            this.zmaxTB.TabIndex = 12;
            // 
            // setButton
            // 
            this.setButton.Location = new System.Drawing.Point(260, 145);
            this.setButton.Name = "setButton";
            this.setButton.Size = new System.Drawing.Size(90, 30);
            this.setButton.TabIndex = 13;
            this.setButton.Tag = "t";
            this.setButton.Text = "OK";
            this.setButton.UseVisualStyleBackColor = true;
            this.setButton.Click += new System.EventHandler(this.setButton_Click);
            // 
            // CropDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(380, 190);
            this.Controls.Add(this.setButton);
            this.Controls.Add(this.xminTB);
            this.Controls.Add(this.xminLabel);
            this.Controls.Add(this.xmaxTB);
            this.Controls.Add(this.xmaxLabel);
            this.Controls.Add(this.yminTB);
            this.Controls.Add(this.yminLabel);
            this.Controls.Add(this.ymaxTB);
            this.Controls.Add(this.ymaxLabel);
            this.Controls.Add(this.zminTB);
            this.Controls.Add(this.zminLabel);
            this.Controls.Add(this.zmaxTB);
            this.Controls.Add(this.zmaxLabel);
            this.Controls.Add(this.cropCB);
            this.Name = "CropDialog";
            this.Text = "Set Cropping";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
