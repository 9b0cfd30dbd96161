using Dravelin.SharedGui.Forms;

namespace Dravelin.Valmezo.Client.Gui.Wizard.Steps
{
    partial class WelcomeControl {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private InvLabel labelDescription;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.labelDescription = new Dravelin.SharedGui.Forms.InvLabel();
            this.SuspendLayout();
            //
            // labelDescription
            //
            this.labelDescription.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.labelDescription.Location = new System.Drawing.Point(30, 100);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(380, 30);
            this.labelDescription.TabIndex = 0;
            this.labelDescription.Text = "labelDescription";
            //
            // WelcomeControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.labelDescription);
            this.Name = "WelcomeControl";
			
			this.Controls.SetChildIndex(this.labelStepsCounter, 0);
			this.Controls.SetChildIndex(this.labelTitle, 0);
			this.Controls.SetChildIndex(this.labelDescription, 0);

            this.ResumeLayout(false);
        }
        #endregion
    }
}
