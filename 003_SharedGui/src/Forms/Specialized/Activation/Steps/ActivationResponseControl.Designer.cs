using Dravelin.SharedGui.Forms;

namespace Dravelin.SharedGui.Forms.Specialized.Activation.Steps
{
  partial class ActivationResponseControl
  {
    private System.ComponentModel.IContainer components = null;
    private InvLabel labelResponseInfo;
    private InvLabel labelResponseFile;
    private InvButton buttonBrowse;
    private InvTextBox textResponseFile;
    private InvLabel labelFullPathRequired;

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
      this.labelResponseInfo = new InvLabel();
      this.labelResponseFile = new InvLabel();
      this.buttonBrowse = new InvButton();
      this.textResponseFile = new InvTextBox();
      this.labelFullPathRequired = new InvLabel();
      ((System.ComponentModel.ISupportInitialize)(this.textResponseFile)).BeginInit();
      this.SuspendLayout();
      // 
      // labelResponseInfo
      // 
      this.labelResponseInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
      this.labelResponseInfo.Location = new System.Drawing.Point(30, 96);
      this.labelResponseInfo.Name = "labelResponseInfo";
      this.labelResponseInfo.Size = new System.Drawing.Size(380, 90);
      this.labelResponseInfo.TabIndex = 0;
      this.labelResponseInfo.Text = "labelRequestInfo";
      // 
      // labelResponseFile
      // 
      this.labelResponseFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
      this.labelResponseFile.Location = new System.Drawing.Point(30, 199);
      this.labelResponseFile.Name = "labelResponseFile";
      this.labelResponseFile.Size = new System.Drawing.Size(380, 15);
      this.labelResponseFile.TabIndex = 1;
      this.labelResponseFile.Text = "labelResponseFile";
      // 
      // buttonBrowse
      // 
      this.buttonBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonBrowse.Location = new System.Drawing.Point(388, 219);
      this.buttonBrowse.Name = "buttonBrowse";
      this.buttonBrowse.Size = new System.Drawing.Size(23, 23);
      this.buttonBrowse.TabIndex = 3;
      this.buttonBrowse.Text = "...";
      // 
      // textResponseFile
      // 
      this.textResponseFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
      this.textResponseFile.Location = new System.Drawing.Point(30, 220);
      this.textResponseFile.Name = "textResponseFile";
      this.textResponseFile.Size = new System.Drawing.Size(352, 21);
      this.textResponseFile.TabIndex = 2;
      this.textResponseFile.Text = "textResponseFile";
      // 
      // labelFullPathRequired
      // 
      this.labelFullPathRequired.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
      this.labelFullPathRequired.Location = new System.Drawing.Point(40, 247);
      this.labelFullPathRequired.Name = "labelFullPathRequired";
      this.labelFullPathRequired.Size = new System.Drawing.Size(342, 15);
      this.labelFullPathRequired.TabIndex = 5;
      this.labelFullPathRequired.Text = "labelFullPathRequired";
      // 
      // ActivationResponseControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.Controls.Add(this.labelFullPathRequired);
      this.Controls.Add(this.labelResponseInfo);
      this.Controls.Add(this.labelResponseFile);
      this.Controls.Add(this.buttonBrowse);
      this.Controls.Add(this.textResponseFile);
      this.Name = "ActivationResponseControl";
      this.Controls.SetChildIndex(this.labelStepsCounter, 0);
      this.Controls.SetChildIndex(this.labelTitle, 0);
      this.Controls.SetChildIndex(this.textResponseFile, 0);
      this.Controls.SetChildIndex(this.buttonBrowse, 0);
      this.Controls.SetChildIndex(this.labelResponseFile, 0);
      this.Controls.SetChildIndex(this.labelResponseInfo, 0);
      this.Controls.SetChildIndex(this.labelFullPathRequired, 0);
      ((System.ComponentModel.ISupportInitialize)(this.textResponseFile)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

  }
}
