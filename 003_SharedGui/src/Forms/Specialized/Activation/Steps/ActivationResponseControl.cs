/*
 * Wizard step that lets the user pick an activation response file and activates the product from
 * it. Next is enabled only when the typed path names a file with an .aresp extension in an
 * existing directory. Next then clears the activator's service type and activates from that file
 * with the wizard's serial number.
 */
using System;

using Dravelin.SharedGui.Common.Drawing;
using Dravelin.SharedGui.Forms;
using Dravelin.SharedCore.Common;
using Dravelin.SharedGui.Common.Translation;

namespace Dravelin.SharedGui.Forms.Specialized.Activation.Steps
{
  internal partial class ActivationResponseControl : ActivationWizardStepControl
  {
    public ActivationResponseControl()
    {
      InitializeComponent();
    }

    protected override void InitChildControls()
    {
      // Clears the designer placeholder text so the step starts with an empty path.
      textResponseFile.Text = String.Empty;
    }

    protected override void InitEventHandlers()
    {
      textResponseFile.ValueChanged += new EventHandler(OnChildControlValueChanged);
      buttonBrowse.Click += new EventHandler(OnBrowseClicked);
    }

    public override void ApplyStyle()
    {
      base.ApplyStyle();

      labelResponseInfo.Font = InvFont.Bold;
      labelResponseFile.Font = InvFont.Bold;
    }

    public override void Translate()
    {
      labelTitle.Text = Translator.GetString(this.GetType(), "labelTitle");
      labelResponseInfo.Text = Translator.GetString(this.GetType(), "labelResponseInfo");
      labelResponseFile.Text = Translator.GetString(this.GetType(), "labelResponseFile");
      labelFullPathRequired.Text = Translator.GetString(this.GetType(), "labelFullPathRequired");

      ToolTipManager.SetToolTip(textResponseFile, new InvToolTipInfo(CommonStrings.GetToolTipText(this.GetType(), "textResponseFile")));
    }

    private void OnBrowseClicked(object sender, EventArgs e)
    {
      System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
      dialog.CheckFileExists = true;
      // The translated label and the extension build a filter such as "Response files
      // (*.aresp)|*.aresp", where {1} fills both the display text and the pattern.
      dialog.Filter = String.Format("{0} (*.{1})|*.{1}", Translator.GetString(this.GetType(), "ResponseFiles"), "aresp");

      if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        textResponseFile.Text = dialog.FileName;
    }

    public override void UpdateUI()
    {
      try
      {
        // For C:\x\a.aresp, Next is enabled if C:\x exists; a relative a.aresp gives an empty
        // directory that Directory.Exists rejects, and a bare .aresp fails the file name check.
        SetNextButtonEnabled(
          System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(textResponseFile.Text)) &&
          !String.IsNullOrEmpty(System.IO.Path.GetFileNameWithoutExtension(textResponseFile.Text)) &&
          System.IO.Path.GetExtension(textResponseFile.Text).Equals(".aresp", StringComparison.CurrentCultureIgnoreCase));
      }
      catch
      {
        // Path methods can throw on empty text or invalid characters, which disables Next instead.
        SetNextButtonEnabled(false);
      }
    }

    public override void NextAction()
    {
      Wizard.Activator.ActivationServiceType = Dravelin.SharedCore.Web.Service.ServiceType.None;
      Wizard.Activator.ActivateFromResponseFile(textResponseFile.Text, Wizard.ActivationSettings.SerialNumber);
    }
  }
}
