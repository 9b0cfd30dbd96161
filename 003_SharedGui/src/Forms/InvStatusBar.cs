/*
 * Status bar that, only at runtime, turns off theming, switches to flat mode and applies the
 * shared font, text color and a background image loaded by ImageLoader.
 */
using System.ComponentModel;
using System.Windows.Forms;

using Infragistics.Win.UltraWinStatusBar;

using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Common.Drawing;
using Dravelin.SharedGui.Utils;

namespace Dravelin.SharedGui.Forms
{
  public class InvStatusBar : UltraStatusBar, IStyleSupport
  {
    private System.ComponentModel.IContainer components = null;

    public InvStatusBar() : base()
    {
      InitializeComponent();
      CustomInitialization();
    }
    
    private void CustomInitialization()
    {
      // In the designer the defaults stay, so the resource image and styling are not loaded at
      // design time.
      if (GuiUtility.RuntimeMode)
      {
        TuneControl();
        ApplyStyle();
      }
    }

    protected virtual void TuneControl()
    {
      this.SupportThemes = false;
      this.FlatMode = true;
    }

    public virtual void ApplyStyle()
    {
      this.Font = InvFont.Regular;
      this.Appearance.ForeColor = InvColor.ControlText;
      // ResourceManager returns null for a key it does not hold, which leaves the bar without a
      // background image.
      this.Appearance.ImageBackground = ImageLoader.GetSatusBarBackground();
    }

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
      this.SuspendLayout();
      this.ResumeLayout(false);
    }
    #endregion


  };
}
