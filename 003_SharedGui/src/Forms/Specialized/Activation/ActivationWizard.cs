/*
 * Activation wizard holding the form, the step sequence, the product activator and the settings
 * that the steps fill in. The constructor creates and initializes the form and seeds the settings
 * with the activator's serial number.
 */
using Dravelin.SharedCore.License;
using Dravelin.SharedGui.Forms.Wizard;
using Dravelin.SharedCore.Common;

namespace Dravelin.SharedGui.Forms.Specialized.Activation
{
  public class ActivationWizard : WizardBase
  {
    private ActivationWizardForm form;
    private ActivationWizardStepsSequence stepsSequence;
    private ProductActivator activator;
    private ActivationSettings activationSettings;

    public ActivationWizard(ProductActivator activator)
    {
      form = new ActivationWizardForm();
      form.Initialize();

      stepsSequence = new ActivationWizardStepsSequence();
      this.activator = activator;
      this.activationSettings = new ActivationSettings();
      this.activationSettings.SerialNumber = activator.SerialNumber;

      // When the activator allows only the remote service, the local service is turned off and
      // online activation is forced.
      if (activator.RemoteServiceOnly)
      {
        this.activationSettings.LocalService = false;
        this.activationSettings.OnlineActivation = true;
      }
    }

    protected override WizardForm Form
    {
      get { return form; }
    }

    protected override WizardStepsSequenceBase StepsSequence
    {
      get { return stepsSequence; }
    }

    internal ProductActivator Activator
    {
      get
      {
        return this.activator;
      }
    }

    public ActivationSettings ActivationSettings
    {
      get
      {
        return this.activationSettings;
      }
    }

    /// <summary>
    /// Write-only; the delegate goes straight to the form.
    /// </summary>
    public WizardForm.SupportDelegate SupportHandler
    {
      set
      {
        form.SupportHandler = value;
      }
    }
  }
}
