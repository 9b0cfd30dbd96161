using System;
using System.Drawing;
using System.Windows.Forms;
using Dravelin.SharedGui.Common.Drawing;

namespace Dravelin.SharedGui.Forms.Wizard
{
    /// <summary>
    /// Base class of the controls of a wizard's steps: shows the step's title and number, and takes part
    /// in the moves of the <see cref="WizardForm"/> (content, UI, data, next and back actions).
    /// </summary>
    public class WizardStepControl : InvUserControl
    {
        #region Fields

        /// <summary>
        /// Title of the step.
        /// </summary>
        protected InvLabel labelTitle;

        /// <summary>
        /// Number of the step among the steps of the wizard.
        /// </summary>
        protected InvLabel labelStepsCounter;

        /// <summary>
        /// Set by WizardStepsManager when it creates the step, before Initialize runs; it stays
        /// null until then.
        /// </summary>
        private WizardBase wizard;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="WizardStepControl"/> class.
        /// </summary>
        public WizardStepControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The counter sits right of the title (20 + 360 = 380, counter from 385) and is anchored
        /// only to the right, so widening the control stretches the title without the two
        /// overlapping.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelTitle = new InvLabel();
            this.labelStepsCounter = new InvLabel();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            this.labelTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelTitle.Location = new Point(20, 20);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new Size(360, 60);
            this.labelTitle.TabIndex = 100;
            // 
            // labelStepsCounter
            // 
            this.labelStepsCounter.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.labelStepsCounter.Location = new Point(385, 20);
            this.labelStepsCounter.Name = "labelStepsCounter";
            this.labelStepsCounter.Size = new Size(60, 15);
            this.labelStepsCounter.TabIndex = 101;
            // 
            // WizardStepControl
            // 
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.labelStepsCounter);
            this.Name = "WizardStepControl";
            this.Size = new Size(465, 324);
            this.ResumeLayout(false);
        }

        #endregion

        #region Methods

        /// <seealso cref="Dravelin.SharedGui.Common.IStyleSupport.ApplyStyle"/>
        public override void ApplyStyle()
        {
            base.ApplyStyle();
            // Set after the base call, so this font is the one the title keeps.
            this.labelTitle.Font = InvFont.BoldMedium;
        }

        /// <summary>
        /// Shows the number of the step.
        /// </summary>
        /// <param name="index">Index of the step in the steps sequence.</param>
        /// <param name="lastIndex">Index of the last step in the steps sequence.</param>
        public void InitStepsCounter(int index, int lastIndex)
        {
            // Both indexes are zero-based and shown one-based: index 0 with lastIndex 4 shows "1 /
            // 5".
            this.labelStepsCounter.Text = String.Format("{0} / {1}", index + 1, lastIndex + 1);
        }

        /// <summary>
        /// Fills the step with the wizard's data when the step is shown after the step before it.
        /// </summary>
        public virtual void UpdateContent()
        {
            // Refreshing the UI here sets the "Next" button for the newly shown data.
            this.UpdateUI();
        }

        /// <summary>
        /// Updates the state of the step's controls and of the button "Next"; by default the step can be left.
        /// </summary>
        public virtual void UpdateUI()
        {
            // Overrides that need input before leaving the step call SetNextButtonEnabled(false)
            // here instead.
            this.SetNextButtonEnabled(true);
        }

        /// <summary>
        /// Stores the data of the step's controls when the user moves to the next step.
        /// </summary>
        public virtual void UpdateData()
        {
        }

        /// <summary>
        /// Performs the step's work when the user moves to the next step; runs out of the UI thread.
        /// A thrown exception keeps the wizard on the step.
        /// </summary>
        public virtual void NextAction()
        {
        }

        /// <summary>
        /// Performs the step's work when the user moves back to the step before it.
        /// </summary>
        public virtual void BackAction()
        {
        }

        /// <summary>
        /// Enables the button "Next" of the wizard's form.
        /// </summary>
        /// <param name="enabled">true to enable the button, otherwise false.</param>
        protected void SetNextButtonEnabled(bool enabled)
        {
            // Does nothing while the step is not hosted in a WizardForm, for example when called
            // from a constructor.
            WizardForm form = this.FindForm() as WizardForm;
            if (form != null)
            {
                form.SetNextButtonEnabled(enabled);
            }
        }

        /// <summary>
        /// Handles a change of a child control's value: updates the step's UI.
        /// </summary>
        protected void OnChildControlValueChanged(object sender, EventArgs e)
        {
            // Steps attach this to their child controls' change events so the "Next" button
            // follows every edit.
            this.UpdateUI();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the wizard that the step belongs to.
        /// </summary>
        public WizardBase Wizard
        {
            get { return this.wizard; }
            internal set { this.wizard = value; }
        }

        #endregion
    }
}
