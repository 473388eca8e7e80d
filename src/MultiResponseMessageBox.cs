/*
 * Shows a caller-supplied message with four buttons. It records which button closed the form as a
 * number that the caller reads with getResponse once the dialog ends: 0 cancel run, 1 continue
 * run, 2 save then cancel, 3 save and continue.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DigitizePlugin
{
    public class MultiResponseMessageBox : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label messageLabel;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button continueButton;
        private System.Windows.Forms.Button saveAndCancelButton;
        private System.Windows.Forms.Button saveAndContinueButton;

        public MultiResponseMessageBox(string message)
        {
            InitializeComponent();
            CamBam.Util.TextTranslation.Translate( this );
            // The message is assigned after Translate(this) runs, so that call never sees it.
            this.messageLabel.Text = message;
        }
        /// <summary>
        /// Stays -1 when the form closes without a button, for example through the window's close
        /// box, so -1 means no choice was made.
        /// </summary>
        private int response = -1;
        public int getResponse()
        {
            return this.response;
        }
        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.response = 0; this.Close();
        }
        private void continueButton_Click(object sender, EventArgs e)
        {
            this.response = 1; this.Close();
        }
        private void saveAndCancelButton_Click(object sender, EventArgs e)
        {
            this.response = 2; this.Close();
        }

        private void saveAndContinueButton_Click(object sender, EventArgs e)
        {
            this.response = 3; this.Close();
        }

        private void MultiResponseMessageBox_Load(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.messageLabel = new System.Windows.Forms.Label();
            this.cancelButton = new System.Windows.Forms.Button();
            this.continueButton = new System.Windows.Forms.Button();
            this.saveAndCancelButton = new System.Windows.Forms.Button();
            this.saveAndContinueButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // messageLabel
            // 
            this.messageLabel.AutoSize = true;
            this.messageLabel.Location = new System.Drawing.Point(34, 29);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new System.Drawing.Size(35, 13);
            this.messageLabel.TabIndex = 0;
            this.messageLabel.Text = "label1";
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(28, 167);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(94, 35);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Tag = "t";
            this.cancelButton.Text = "Cancel Run";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // continueButton
            // 
            this.continueButton.Location = new System.Drawing.Point(142, 167);
            this.continueButton.Name = "continueButton";
            this.continueButton.Size = new System.Drawing.Size(94, 35);
            this.continueButton.TabIndex = 2;
            this.continueButton.Tag = "t";
            this.continueButton.Text = "Continue Run";
            this.continueButton.UseVisualStyleBackColor = true;
            this.continueButton.Click += new System.EventHandler(this.continueButton_Click);
            // 
            // saveAndCancelButton
            // 
            this.saveAndCancelButton.Location = new System.Drawing.Point(294, 167);
            this.saveAndCancelButton.Name = "saveAndCancelButton";
            this.saveAndCancelButton.Size = new System.Drawing.Size(94, 35);
            this.saveAndCancelButton.TabIndex = 3;
            this.saveAndCancelButton.Tag = "t";
            this.saveAndCancelButton.Text = "Save then Cancel";
            this.saveAndCancelButton.UseVisualStyleBackColor = true;
            this.saveAndCancelButton.Click += new System.EventHandler(this.saveAndCancelButton_Click);
            // 
            // saveAndContinueButton
            // 
            this.saveAndContinueButton.Location = new System.Drawing.Point(408, 167);
            this.saveAndContinueButton.Name = "saveAndContinueButton";
            this.saveAndContinueButton.Size = new System.Drawing.Size(94, 35);
            this.saveAndContinueButton.TabIndex = 4;
            this.saveAndContinueButton.Tag = "t";
            this.saveAndContinueButton.Text = "Save and Continue";
            this.saveAndContinueButton.UseVisualStyleBackColor = true;
            this.saveAndContinueButton.Click += new System.EventHandler(this.saveAndContinueButton_Click);
            // 
            // MultiResponseMessageBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(542, 221);
            this.Controls.Add(this.saveAndContinueButton);
            this.Controls.Add(this.saveAndCancelButton);
            this.Controls.Add(this.continueButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.messageLabel);
            this.Name = "MultiResponseMessageBox";
            this.Text = "Continue Options";
            this.Load += new System.EventHandler(this.MultiResponseMessageBox_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
