/*
 * Check box editor that applies the shared style only when running outside the designer. After the
 * designer setup, the constructor runs CustomInitialization, which turns off themes and sets a
 * flat button style, installs InvCheckBoxDrawFilter to paint the indicator, and applies the shared
 * font and colors. TuneControl, InitCustomFilters and ApplyStyle are virtual and called from the
 * constructor, so an override runs before the subclass's own constructor body.
 */
using System.ComponentModel;

using Infragistics.Win.UltraWinEditors;

using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Common.Drawing;
using Dravelin.SharedGui.Common.Filters;
using Dravelin.SharedGui.Utils;

namespace Dravelin.SharedGui.Forms
{
  public class InvCheckBox : UltraCheckEditor, IStyleSupport, IActiveControl
  {
    private System.ComponentModel.IContainer components = null;

    private bool active = true;
    private bool enabled = true;

    public InvCheckBox() : base()
    {
      InitializeComponent();
      CustomInitialization();
    }

    private void CustomInitialization()
    {
      if (GuiUtility.RuntimeMode)
      {
        TuneControl();
        InitCustomFilters();
        ApplyStyle();
      }
    }

    protected virtual void TuneControl()
    {
      this.SupportThemes = false;
      this.ButtonStyle = (Infragistics.Win.UIElementButtonStyle)9;
      this.FlatMode = true;
    }

    protected virtual void InitCustomFilters()
    {
      this.DrawFilter = new InvCheckBoxDrawFilter();
    }

    public virtual void ApplyStyle()
    {
      this.Font = InvFont.Regular;
      // Control and appearance backgrounds are transparent in both enabled and disabled states so
      // the parent's background shows through.
      this.BackColor = System.Drawing.Color.Transparent;
      this.Appearance.BackColor = System.Drawing.Color.Transparent;
      this.Appearance.BackColorDisabled = System.Drawing.Color.Transparent;
      this.Appearance.ForeColor = InvColor.ControlText;
      this.Appearance.ForeColorDisabled = InvColor.ControlTextDisabled;
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public virtual bool Active
    {
      get
      {
        return active;
      }
      set
      {
        // Both backing fields are passed by reference, so GuiUtility.SetControlActiveState decides
        // how active and enabled change together.
        GuiUtility.SetControlActiveState(this, value, ref active, ref enabled);
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
          components.Dispose();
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
  }
}
