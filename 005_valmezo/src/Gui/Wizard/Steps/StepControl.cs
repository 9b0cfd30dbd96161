using Dravelin.SharedGui.Forms.Wizard;

namespace Dravelin.Valmezo.Client.Gui.Wizard.Steps
{
    /// <summary>
    /// Base class of the steps of the new-task wizard: a wizard step (title, steps counter, content, UI and
    /// next action) that the <see cref="StepsManager"/> may pass over.
    /// </summary>
    internal class StepControl : WizardStepControl
    {
        /// <summary>
        /// Tells whether the step has nothing to ask and is passed over on the way forward.
        /// </summary>
        /// <returns>true to pass the step over, otherwise false.</returns>
        public virtual bool TryToSkip()
        {
            // By default every step is shown; subclasses override this to pass over steps that
            // have nothing to ask.
            return false;
        }
    }
}
