/*
 * The activation wizard step shown after a license is activated successfully. It only sizes the
 * title label and fills in its localized text.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Dravelin.SharedCore.Common;

namespace Dravelin.SharedGui.Forms.Specialized.Activation.Steps {
    // Вид панели мастера активации лицензии при успешной её активации
    class ActivationFinishControl : ActivationWizardStepControl {
        private IContainer components;

        public ActivationFinishControl() {
            InitializeComponent();
            
        }

        /// <summary>
        /// Производит обработку текста этого класса в соответствии с выбранным языком
        /// </summary>
        public override void Translate() {
            // The text is looked up by this control's type and the key "labelTitle", so a subclass
            // would look up its own entry.
            labelTitle.Text = Translator.GetString(GetType(), "labelTitle");
        }

        protected override void Dispose(bool disposing) {
            if(disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            this.labelTitle.Size = new System.Drawing.Size(400, 145);
            // 
            // ActivationFinishControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "ActivationFinishControl";
            this.ResumeLayout(false);

        }
    }
}
