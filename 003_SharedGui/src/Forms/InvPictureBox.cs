/*
 * Plain PictureBox subclass whose only additions are a designer components container and the
 * Dispose override that releases it.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Dravelin.SharedGui.Forms
{
  public class InvPictureBox : PictureBox
  {
    private System.ComponentModel.IContainer components = null;

    public InvPictureBox() : base()
    {
      InitializeComponent();
    }
 
    /// <summary>
    /// components is disposed only on an explicit dispose, not from a finalizer, and before the
    /// base control.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }
    #endregion
  }
}
