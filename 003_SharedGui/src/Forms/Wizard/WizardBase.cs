/*
 * Base class that ties a wizard's form and step sequence together and lazily creates one steps
 * manager from the sequence.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Dravelin.SharedGui.Forms.Wizard
{
  public abstract class WizardBase
  {
    WizardStepsManager stepsManager = null;

    internal WizardStepsManager StepsManager
    {
      get
      {
        if (stepsManager == null)
          stepsManager = new WizardStepsManager(this.StepsSequence);
        return stepsManager;
      }
    }

    protected abstract WizardForm Form
    {
      get;
    }

    protected abstract WizardStepsSequenceBase StepsSequence
    {
      get;
    }

    public Icon FormIcon
    {
      set
      {
        Form.Icon = value;
      }
      get
      {
        return Form.Icon;
      }
    }

    public DialogResult Run()
    {
      // Both back-references are set before the modal dialog opens, so the form and steps can
      // reach the wizard as soon as they run.
      Form.Wizard = this;
      StepsSequence.Wizard = this;

      return Form.ShowDialog();
    }
  }
}
