using System;
using Dravelin.SharedGui.Forms.Specialized.Activation.Steps;
using Dravelin.SharedGui.Forms.Wizard;

namespace Dravelin.SharedGui.Forms.Specialized.Activation
{
    /// <summary>
    /// The steps of the <see cref="ActivationWizard"/>: activation from a response file, then the finish.
    /// </summary>
    internal class ActivationWizardStepsSequence : WizardStepsSequenceBase
    {
        /// <summary>
        /// The array is static and shared by every instance; its order is the order in which the
        /// steps run.
        /// </summary>
        private static readonly Type[] stepsSequence = new Type[]
            {
                typeof(ActivationResponseControl),
                typeof(ActivationFinishControl),
            };

        public override Type[] StepsSequence
        {
            get { return stepsSequence; }
        }

        public override bool Skip(Type stepType)
        {
            // No step is skipped, so both steps always run.
            return false;
        }
    }
}
