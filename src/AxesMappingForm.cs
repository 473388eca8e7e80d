/*
 * Lets the user choose, for each of the model's X, Y and Z axes, which of six input axes feeds it,
 * and keeps the choice as the numbers 1 to 6 in the shared Params fields xMap, yMap and zMap. The
 * constructor builds and translates the controls, loads the current mapping into the radio buttons
 * and sets Params.mapAxes. Pressing Close writes the selection back to Params. The form closes
 * only when no two model axes share an input axis; otherwise an error box appears, Params keep the
 * earlier mapping and the form stays open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CamBam.UI;

namespace DigitizePlugin
{
    public class AxesMappingForm : Form
    {
        #region global
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        /// <summary>
        /// There is one group box per model axis, and radio buttons in the same container are
        /// mutually exclusive, so each group holds at most one checked input axis.
        /// </summary>
        private System.Windows.Forms.GroupBox groupX;
        private System.Windows.Forms.RadioButton radioX6;
        private System.Windows.Forms.RadioButton radioX1;
        private System.Windows.Forms.RadioButton radioX5;
        private System.Windows.Forms.RadioButton radioX2;
        private System.Windows.Forms.RadioButton radioX4;
        private System.Windows.Forms.RadioButton radioX3;
        private System.Windows.Forms.GroupBox groupY;
        private System.Windows.Forms.RadioButton radioY6;
        private System.Windows.Forms.RadioButton radioY1;
        private System.Windows.Forms.RadioButton radioY5;
        private System.Windows.Forms.RadioButton radioY2;
        private System.Windows.Forms.RadioButton radioY4;
        private System.Windows.Forms.RadioButton radioY3;
        private System.Windows.Forms.GroupBox groupZ;
        private System.Windows.Forms.RadioButton radioZ6;
        private System.Windows.Forms.RadioButton radioZ1;
        private System.Windows.Forms.RadioButton radioZ5;
        private System.Windows.Forms.RadioButton radioZ2;
        private System.Windows.Forms.RadioButton radioZ4;
        private System.Windows.Forms.RadioButton radioZ3;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.Label label8;
        #endregion

        public AxesMappingForm()
        {
            InitializeComponent();
            // Translation works on the controls that InitializeComponent creates, so it must
            // follow that call; setData afterwards changes only Checked states.
            CamBam.Util.TextTranslation.Translate(this);
            setData();
            // The flag is set as soon as the form is constructed, whether or not the user later
            // stores a valid mapping.
            Params.mapAxes = true;
        }
        #region Form methods
        /// <summary>
        /// Checks the radio button whose number equals the stored map value. A value outside 1 to 6
        /// matches no case and leaves that group with nothing checked. Number n is the nth row from
        /// the top, so an xMap of 4 checks radioX4, which sits beside the label A.
        /// </summary>
        private void setData()
        {
            switch (Params.xMap)
            {
                case 1: 
                    radioX1.Checked = true;
                    break;
                case 2:
                    radioX2.Checked = true;
                    break;
                case 3:
                    radioX3.Checked = true;
                    break;
                case 4:
                    radioX4.Checked = true;
                    break;
                case 5:
                    radioX5.Checked = true;
                    break;
                case 6:
                    radioX6.Checked = true;
                    break;
            }
            switch (Params.yMap)
            {
                case 1:
                    radioY1.Checked = true;
                    break;
                case 2:
                    radioY2.Checked = true;
                    break;
                case 3:
                    radioY3.Checked = true;
                    break;
                case 4:
                    radioY4.Checked = true;
                    break;
                case 5:
                    radioY5.Checked = true;
                    break;
                case 6:
                    radioY6.Checked = true;
                    break;
            }
            switch (Params.zMap)
            {
                case 1:
                    radioZ1.Checked = true;
                    break;
                case 2:
                    radioZ2.Checked = true;
                    break;
                case 3:
                    radioZ3.Checked = true;
                    break;
                case 4:
                    radioZ4.Checked = true;
                    break;
                case 5:
                    radioZ5.Checked = true;
                    break;
                case 6:
                    radioZ6.Checked = true;
                    break;
            }
        }
        /// <summary>
        /// Copies the checked button of each group into Params, then rejects any mapping that uses
        /// one input axis twice and puts the earlier values back. A group with no checked button
        /// leaves its Params value unchanged. Returns true only when all three values differ.
        /// </summary>
        private bool saveData()
        {
            int oldX = Params.xMap, oldY = Params.yMap, oldZ = Params.zMap;
            if (radioX1.Checked)
            {
                Params.xMap = 1;
            }
            if (radioX2.Checked)
            {
                Params.xMap = 2;
            }
            if (radioX3.Checked)
            {
                Params.xMap = 3;
            }
            if (radioX4.Checked)
            {
                Params.xMap = 4;
            }
            if (radioX5.Checked)
            {
                Params.xMap = 5;
            }
            if (radioX6.Checked)
            {
                Params.xMap = 6;
            }
            if (radioY1.Checked)
            {
                Params.yMap = 1;
            }
            if (radioY2.Checked)
            {
                Params.yMap = 2;
            }
            if (radioY3.Checked)
            {
                Params.yMap = 3;
            }
            if (radioY4.Checked)
            {
                Params.yMap = 4;
            }
            if (radioY5.Checked)
            {
                Params.yMap = 5;
            }
            if (radioY6.Checked)
            {
                Params.yMap = 6;
            }
            if (radioZ1.Checked)
            {
                Params.zMap = 1;
            }
            if (radioZ2.Checked)
            {
                Params.zMap = 2;
            }
            if (radioZ3.Checked)
            {
                Params.zMap = 3;
            }
            if (radioZ4.Checked)
            {
                Params.zMap = 4;
            }
            if (radioZ5.Checked)
            {
                Params.zMap = 5;
            }
            if (radioZ6.Checked)
            {
                Params.zMap = 6;
            }
            // The values are already stored in Params when this check runs. Example: X on 1, Y on
            // 1 and Z on 3 give xMap == yMap, so the earlier values go back, the message shows and
            // false is returned.
            if( Params.xMap == Params.yMap ||  Params.xMap == Params.zMap || Params.yMap == Params.zMap )
            {
                Params.xMap = oldX; Params.yMap = oldY; Params.zMap = oldZ;
                MessageBox.Show( CamBam.Util.TextTranslation.Translate("Error, Input axes must be mapped to different Model axes"), CamBam.Util.TextTranslation.Translate("Error..."));
                return false;
            }
            return true;
        }
        #endregion

        #region controls
        /// <summary>
        /// saveData runs only from this handler. The form closes only when saveData returns true,
        /// so a duplicate mapping keeps the dialog open for the user to change.
        /// </summary>
        private void closeButton_Click(object sender, EventArgs e)
        {
            if (saveData())
            {
                Close();
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Rows line up with the input-axis labels. Each group starts at form y 60, so a radio at
        /// group offset 36 lands at y 96, the row of label X, and offset 154 lands at y 214, the
        /// row of label C.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.groupX = new System.Windows.Forms.GroupBox();
            this.radioX6 = new System.Windows.Forms.RadioButton();
            this.radioX1 = new System.Windows.Forms.RadioButton();
            this.radioX5 = new System.Windows.Forms.RadioButton();
            this.radioX2 = new System.Windows.Forms.RadioButton();
            this.radioX4 = new System.Windows.Forms.RadioButton();
            this.radioX3 = new System.Windows.Forms.RadioButton();
            this.groupY = new System.Windows.Forms.GroupBox();
            this.radioY6 = new System.Windows.Forms.RadioButton();
            this.radioY1 = new System.Windows.Forms.RadioButton();
            this.radioY5 = new System.Windows.Forms.RadioButton();
            this.radioY2 = new System.Windows.Forms.RadioButton();
            this.radioY4 = new System.Windows.Forms.RadioButton();
            this.radioY3 = new System.Windows.Forms.RadioButton();
            this.groupZ = new System.Windows.Forms.GroupBox();
            this.radioZ6 = new System.Windows.Forms.RadioButton();
            this.radioZ1 = new System.Windows.Forms.RadioButton();
            this.radioZ5 = new System.Windows.Forms.RadioButton();
            this.radioZ2 = new System.Windows.Forms.RadioButton();
            this.radioZ4 = new System.Windows.Forms.RadioButton();
            this.radioZ3 = new System.Windows.Forms.RadioButton();
            this.closeButton = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.groupX.SuspendLayout();
            this.groupY.SuspendLayout();
            this.groupZ.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(79, 60);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(52, 13);
            this.label1.TabIndex = 0;
            this.label1.Tag = "t";
            this.label1.Text = "Data Axis";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(93, 96);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(14, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "X";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(93, 120);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(14, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Y";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(93, 144);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(14, 13);
            this.label4.TabIndex = 3;
            this.label4.Text = "Z";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(93, 167);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(14, 13);
            this.label5.TabIndex = 4;
            this.label5.Text = "A";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(93, 190);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(14, 13);
            this.label6.TabIndex = 5;
            this.label6.Text = "B";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(93, 214);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(14, 13);
            this.label7.TabIndex = 6;
            this.label7.Text = "C";
            // 
            // groupX
            // 
            this.groupX.Controls.Add(this.radioX6);
            this.groupX.Controls.Add(this.radioX1);
            this.groupX.Controls.Add(this.radioX5);
            this.groupX.Controls.Add(this.radioX2);
            this.groupX.Controls.Add(this.radioX4);
            this.groupX.Controls.Add(this.radioX3);
            this.groupX.Location = new System.Drawing.Point(152, 60);
            this.groupX.Name = "groupX";
            this.groupX.Size = new System.Drawing.Size(66, 192);
            this.groupX.TabIndex = 7;
            this.groupX.TabStop = false;
            this.groupX.Tag = "t";
            this.groupX.Text = "Model X";
            // 
            // radioX6
            // 
            this.radioX6.AutoSize = true;
            this.radioX6.Location = new System.Drawing.Point(6, 154);
            this.radioX6.Name = "radioX6";
            this.radioX6.Size = new System.Drawing.Size(14, 13);
            this.radioX6.TabIndex = 13;
            this.radioX6.TabStop = true;
            this.radioX6.UseVisualStyleBackColor = true;
            // 
            // radioX1
            // 
            this.radioX1.AutoSize = true;
            this.radioX1.Location = new System.Drawing.Point(6, 36);
            this.radioX1.Name = "radioX1";
            this.radioX1.Size = new System.Drawing.Size(14, 13);
            this.radioX1.TabIndex = 8;
            this.radioX1.TabStop = true;
            this.radioX1.UseVisualStyleBackColor = true;
            // 
            // radioX5
            // 
            this.radioX5.AutoSize = true;
            this.radioX5.Location = new System.Drawing.Point(6, 130);
            this.radioX5.Name = "radioX5";
            this.radioX5.Size = new System.Drawing.Size(14, 13);
            this.radioX5.TabIndex = 12;
            this.radioX5.TabStop = true;
            this.radioX5.UseVisualStyleBackColor = true;
            // 
            // radioX2
            // 
            this.radioX2.AutoSize = true;
            this.radioX2.Location = new System.Drawing.Point(6, 60);
            this.radioX2.Name = "radioX2";
            this.radioX2.Size = new System.Drawing.Size(14, 13);
            this.radioX2.TabIndex = 9;
            this.radioX2.TabStop = true;
            this.radioX2.UseVisualStyleBackColor = true;
            // 
            // radioX4
            // 
            this.radioX4.AutoSize = true;
            this.radioX4.Location = new System.Drawing.Point(6, 107);
            this.radioX4.Name = "radioX4";
            this.radioX4.Size = new System.Drawing.Size(14, 13);
            this.radioX4.TabIndex = 11;
            this.radioX4.TabStop = true;
            this.radioX4.UseVisualStyleBackColor = true;
            // 
            // radioX3
            // 
            this.radioX3.AutoSize = true;
            this.radioX3.Location = new System.Drawing.Point(6, 84);
            this.radioX3.Name = "radioX3";
            this.radioX3.Size = new System.Drawing.Size(14, 13);
            this.radioX3.TabIndex = 10;
            this.radioX3.TabStop = true;
            this.radioX3.UseVisualStyleBackColor = true;
            // 
            // groupY
            // 
            this.groupY.Controls.Add(this.radioY6);
            this.groupY.Controls.Add(this.radioY1);
            this.groupY.Controls.Add(this.radioY5);
            this.groupY.Controls.Add(this.radioY2);
            this.groupY.Controls.Add(this.radioY4);
            this.groupY.Controls.Add(this.radioY3);
            this.groupY.Location = new System.Drawing.Point(224, 60);
            this.groupY.Name = "groupY";
            this.groupY.Size = new System.Drawing.Size(66, 192);
            this.groupY.TabIndex = 8;
            this.groupY.TabStop = false;
            this.groupY.Tag = "t";
            this.groupY.Text = "Model Y";
            // 
            // radioY6
            // 
            this.radioY6.AutoSize = true;
            this.radioY6.Location = new System.Drawing.Point(6, 154);
            this.radioY6.Name = "radioY6";
            this.radioY6.Size = new System.Drawing.Size(14, 13);
            this.radioY6.TabIndex = 13;
            this.radioY6.TabStop = true;
            this.radioY6.UseVisualStyleBackColor = true;
            // 
            // radioY1
            // 
            this.radioY1.AutoSize = true;
            this.radioY1.Location = new System.Drawing.Point(6, 36);
            this.radioY1.Name = "radioY1";
            this.radioY1.Size = new System.Drawing.Size(14, 13);
            this.radioY1.TabIndex = 8;
            this.radioY1.TabStop = true;
            this.radioY1.UseVisualStyleBackColor = true;
            // 
            // radioY5
            // 
            this.radioY5.AutoSize = true;
            this.radioY5.Location = new System.Drawing.Point(6, 130);
            this.radioY5.Name = "radioY5";
            this.radioY5.Size = new System.Drawing.Size(14, 13);
            this.radioY5.TabIndex = 12;
            this.radioY5.TabStop = true;
            this.radioY5.UseVisualStyleBackColor = true;
            // 
            // radioY2
            // 
            this.radioY2.AutoSize = true;
            this.radioY2.Location = new System.Drawing.Point(6, 60);
            this.radioY2.Name = "radioY2";
            this.radioY2.Size = new System.Drawing.Size(14, 13);
            this.radioY2.TabIndex = 9;
            this.radioY2.TabStop = true;
            this.radioY2.UseVisualStyleBackColor = true;
            // 
            // radioY4
            // 
            this.radioY4.AutoSize = true;
            this.radioY4.Location = new System.Drawing.Point(6, 107);
            this.radioY4.Name = "radioY4";
            this.radioY4.Size = new System.Drawing.Size(14, 13);
            this.radioY4.TabIndex = 11;
            this.radioY4.TabStop = true;
            this.radioY4.UseVisualStyleBackColor = true;
            // 
            // radioY3
            // 
            this.radioY3.AutoSize = true;
            this.radioY3.Location = new System.Drawing.Point(6, 84);
            this.radioY3.Name = "radioY3";
            this.radioY3.Size = new System.Drawing.Size(14, 13);
            this.radioY3.TabIndex = 10;
            this.radioY3.TabStop = true;
            this.radioY3.UseVisualStyleBackColor = true;
            // 
            // groupZ
            // 
            this.groupZ.Controls.Add(this.radioZ6);
            this.groupZ.Controls.Add(this.radioZ1);
            this.groupZ.Controls.Add(this.radioZ5);
            this.groupZ.Controls.Add(this.radioZ2);
            this.groupZ.Controls.Add(this.radioZ4);
            this.groupZ.Controls.Add(this.radioZ3);
            this.groupZ.Location = new System.Drawing.Point(296, 60);
            this.groupZ.Name = "groupZ";
            this.groupZ.Size = new System.Drawing.Size(66, 192);
            this.groupZ.TabIndex = 9;
            this.groupZ.TabStop = false;
            this.groupZ.Tag = "t";
            this.groupZ.Text = "Model Z";
            // 
            // radioZ6
            // 
            this.radioZ6.AutoSize = true;
            this.radioZ6.Location = new System.Drawing.Point(6, 154);
            this.radioZ6.Name = "radioZ6";
            this.radioZ6.Size = new System.Drawing.Size(14, 13);
            this.radioZ6.TabIndex = 13;
            this.radioZ6.TabStop = true;
            this.radioZ6.UseVisualStyleBackColor = true;
            // 
            // radioZ1
            // 
            this.radioZ1.AutoSize = true;
            this.radioZ1.Location = new System.Drawing.Point(6, 36);
            this.radioZ1.Name = "radioZ1";
            this.radioZ1.Size = new System.Drawing.Size(14, 13);
            this.radioZ1.TabIndex = 8;
            this.radioZ1.TabStop = true;
            this.radioZ1.UseVisualStyleBackColor = true;
            // 
            // radioZ5
            // 
            this.radioZ5.AutoSize = true;
            this.radioZ5.Location = new System.Drawing.Point(6, 130);
            this.radioZ5.Name = "radioZ5";
            this.radioZ5.Size = new System.Drawing.Size(14, 13);
            this.radioZ5.TabIndex = 12;
            this.radioZ5.TabStop = true;
            this.radioZ5.UseVisualStyleBackColor = true;
            // 
            // radioZ2
            // 
            this.radioZ2.AutoSize = true;
            this.radioZ2.Location = new System.Drawing.Point(6, 60);
            this.radioZ2.Name = "radioZ2";
            this.radioZ2.Size = new System.Drawing.Size(14, 13);
            this.radioZ2.TabIndex = 9;
            this.radioZ2.TabStop = true;
            this.radioZ2.UseVisualStyleBackColor = true;
            // 
            // radioZ4
            // 
            this.radioZ4.AutoSize = true;
            this.radioZ4.Location = new System.Drawing.Point(6, 107);
            this.radioZ4.Name = "radioZ4";
            this.radioZ4.Size = new System.Drawing.Size(14, 13);
            this.radioZ4.TabIndex = 11;
            this.radioZ4.TabStop = true;
            this.radioZ4.UseVisualStyleBackColor = true;
            // 
            // radioZ3
            // 
            this.radioZ3.AutoSize = true;
            this.radioZ3.Location = new System.Drawing.Point(6, 84);
            this.radioZ3.Name = "radioZ3";
            this.radioZ3.Size = new System.Drawing.Size(14, 13);
            this.radioZ3.TabIndex = 10;
            this.radioZ3.TabStop = true;
            this.radioZ3.UseVisualStyleBackColor = true;
            // 
            // closeButton
            // 
            this.closeButton.Location = new System.Drawing.Point(296, 267);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(86, 37);
            this.closeButton.TabIndex = 10;
            this.closeButton.Tag = "t";
            this.closeButton.Text = "Close";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new System.Drawing.Point(53, 23);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(136, 13);
            this.label8.TabIndex = 11;
            this.label8.Tag = "t";
            this.label8.Text = "Specify Axes Mapping:";
            // 
            // AxesMappingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(403, 316);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.groupZ);
            this.Controls.Add(this.groupY);
            this.Controls.Add(this.groupX);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "AxesMappingForm";
            this.Text = "AxesMappingForm";
            this.groupX.ResumeLayout(false);
            this.groupX.PerformLayout();
            this.groupY.ResumeLayout(false);
            this.groupY.PerformLayout();
            this.groupZ.ResumeLayout(false);
            this.groupZ.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
