/*
 * First wizard step. The title and description are looked up by translation keys suffixed with the
 * current wizard mode. Updating the UI always enables the Next button.
 */
using System.Windows.Forms;
using Dravelin.SharedCore.Common;

namespace Dravelin.Valmezo.Client.Gui.Wizard.Steps {
    partial class WelcomeControl : StepControl {
        public WelcomeControl()
            : base()
        {
            InitializeComponent();
        }

        public override void Translate()
        {
            labelTitle.Text = Translator.GetString(GetType(), "labelTitle_" + WizardCache.Mode);
            labelDescription.Text = Translator.GetString(GetType(), "labelDescription_" + WizardCache.Mode);
        }

        public override void UpdateUI()
        {
            WizardCache.Buttons.Next.Enabled = true;
        }

    }
}
