/*
 * A wizard form for application activation. It keeps WizardForm's layout and step handling, and
 * changes only the left panel's picture and the window title.
 */
using Dravelin.SharedCore.Common;
using Dravelin.SharedGui.Forms.Wizard;
using Dravelin.SharedGui.Utils;
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace Dravelin.SharedGui.Forms.Specialized.Activation
{
    /// <summary>
    /// Represents a wizard form used to ease process of application activation.
    /// </summary>
    internal class ActivationWizardForm : WizardForm
    {
        private System.ComponentModel.IContainer components;

        public ActivationWizardForm()
        {
            this.InitializeComponent();
        }

        public override void ApplyStyle()
        {
            base.ApplyStyle();
            // This runs after base.ApplyStyle, so the activation image is set last. Stretch scales
            // it to the 170-pixel-wide left panel.
            this.panelLeft.BackgroundImage = ImageLoader.GetActivationWizardImage();
            this.panelLeft.BackgroundImageLayout = ImageLayout.Stretch;
        }

        public override void Translate()
        {
            base.Translate();
            // The title becomes the product name, " - ", then the "Title" string that Translator
            // looks up under this form's type.
            this.Text = String.Format("{0} - {1}", Application.ProductName, Translator.GetString(this.GetType(), "Title"));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
