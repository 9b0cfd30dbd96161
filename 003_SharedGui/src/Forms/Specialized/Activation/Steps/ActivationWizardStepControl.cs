using Dravelin.SharedGui.Forms.Wizard;

namespace Dravelin.SharedGui.Forms.Specialized.Activation.Steps
{
    /// <summary>
    /// Base class of the steps of the <see cref="ActivationWizard"/>: gives them their wizard, its product
    /// activator and activation settings.
    /// </summary>
    internal class ActivationWizardStepControl : WizardStepControl
    {
        /// <summary>
        /// Gets the activation wizard that the step belongs to.
        /// </summary>
        protected new ActivationWizard Wizard
        {
            // This hides the base member. The cast throws InvalidCastException if the step belongs
            // to another kind of wizard.
            get { return (ActivationWizard)base.Wizard; }
        }
    }
}
