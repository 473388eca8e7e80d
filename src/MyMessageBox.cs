/*
 * Shows a caller-supplied text of several lines, with a button that closes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DigitizePlugin
{
    public class MyMessageBox : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label messageLabel;
        private System.Windows.Forms.Button closeButton;

        /// <summary>
        /// AutoSize is on, so the label grows to fit the message, while the client area stays 694
        /// by 176 and the button keeps its fixed place.
        /// </summary>
        public MyMessageBox(string message)
        {
            InitializeComponent();
            CamBam.Util.TextTranslation.Translate( this );
            this.messageLabel.Text = message;
        }

        /// <summary>
        /// Closes without setting a DialogResult, so the caller can't tell how the box was closed.
        /// </summary>
        private void closeButton_Click(object sender, EventArgs e)
        {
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

        private void InitializeComponent()
        {
            this.messageLabel = new System.Windows.Forms.Label();
            this.closeButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // messageLabel
            // 
            this.messageLabel.AutoSize = true;
            this.messageLabel.Location = new System.Drawing.Point(20, 20);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new System.Drawing.Size(35, 13);
            this.messageLabel.TabIndex = 0;
            this.messageLabel.Text = "label1";
            // 
            // closeButton
            // 
            this.closeButton.Location = new System.Drawing.Point(580, 130);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(94, 30);
            this.closeButton.TabIndex = 1;
            this.closeButton.Tag = "t";
            this.closeButton.Text = "Close";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // MyMessageBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(694, 176);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.messageLabel);
            this.Name = "MyMessageBox";
            this.Text = "Data Details";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
