/*
 * Shows a modal tip dialog identified by a string key, unless the user settings say it should stay
 * hidden. ShowTip checks the settings and, if the tip is allowed, builds the form with the key,
 * question mode and an optional extra description, then calls Initialize and shows it. Translate
 * builds the title, message and description from resources named after the key. In question mode
 * the dialog offers Yes and No; otherwise it shows a single Close button. When the form closes
 * with "show again" unchecked, the key is added to the user's hidden tips and the settings are
 * saved.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedGui.Common.Drawing;
using Dravelin.SharedGui.Common.Translation;
using Dravelin.SharedGui.Utils;

namespace Dravelin.SharedGui.Forms.Specialized.Tips
{
    public class TipForm : InvForm
    {
        private System.ComponentModel.IContainer components;

        private InvPictureBox picture;
        private InvRichTextBox richTextDescription;
        private InvCheckBox checkShowAgain;
        private InvButton buttonYes;
        private InvButton buttonNo;
        private InvLabel labelMessage;
        private InvPanel panelMessage;
        private InvPanel panelIndent;

        /// <summary>
        /// Forms the resource names "Tip_&lt;key&gt;_Title", "_Message" and "_Description", and is
        /// the entry stored in the hidden tips list.
        /// </summary>
        private string key;
        private bool question;
        /// <summary>
        /// Inserted into the description text as format argument {0} when it is not empty.
        /// </summary>
        private string additionalDescription;

        #region Designer code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.picture = new Dravelin.SharedGui.Forms.InvPictureBox();
            this.richTextDescription = new Dravelin.SharedGui.Forms.InvRichTextBox();
            this.checkShowAgain = new Dravelin.SharedGui.Forms.InvCheckBox();
            this.buttonYes = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonNo = new Dravelin.SharedGui.Forms.InvButton();
            this.labelMessage = new Dravelin.SharedGui.Forms.InvLabel();
            this.panelMessage = new Dravelin.SharedGui.Forms.InvPanel();
            this.panelIndent = new Dravelin.SharedGui.Forms.InvPanel();
            ((System.ComponentModel.ISupportInitialize)(this.picture)).BeginInit();
            this.panelMessage.SuspendLayout();
            this.SuspendLayout();
            // 
            // picture
            // 
            this.picture.Dock = System.Windows.Forms.DockStyle.Left;
            this.picture.Location = new System.Drawing.Point(0, 0);
            this.picture.Name = "picture";
            this.picture.Size = new System.Drawing.Size(110, 222);
            this.picture.TabIndex = 0;
            this.picture.TabStop = false;
            // 
            // richTextDescription
            // 
            this.richTextDescription.DetectUrls = false;
            this.richTextDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextDescription.Location = new System.Drawing.Point(130, 50);
            this.richTextDescription.Name = "richTextDescription";
            this.richTextDescription.ReadOnly = true;
            this.richTextDescription.Size = new System.Drawing.Size(344, 172);
            this.richTextDescription.TabIndex = 2;
            this.richTextDescription.TabStop = false;
            // 
            // checkShowAgain
            // 
            this.checkShowAgain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkShowAgain.Location = new System.Drawing.Point(10, 244);
            this.checkShowAgain.Name = "checkShowAgain";
            this.checkShowAgain.Size = new System.Drawing.Size(310, 20);
            this.checkShowAgain.TabIndex = 1;
            this.checkShowAgain.Text = "checkShowAgain";
            // 
            // buttonYes
            // 
            this.buttonYes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonYes.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonYes.Location = new System.Drawing.Point(328, 242);
            this.buttonYes.Name = "buttonYes";
            this.buttonYes.Size = new System.Drawing.Size(75, 22);
            this.buttonYes.TabIndex = 2;
            this.buttonYes.Text = "buttonYes";
            // 
            // buttonNo
            // 
            this.buttonNo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonNo.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonNo.Location = new System.Drawing.Point(409, 242);
            this.buttonNo.Name = "buttonNo";
            this.buttonNo.Size = new System.Drawing.Size(75, 22);
            this.buttonNo.TabIndex = 3;
            this.buttonNo.Text = "buttonNo";
            // 
            // labelMessage
            // 
            this.labelMessage.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelMessage.Location = new System.Drawing.Point(130, 0);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(344, 50);
            this.labelMessage.TabIndex = 1;
            // 
            // panelMessage
            // 
            this.panelMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelMessage.Controls.Add(this.richTextDescription);
            this.panelMessage.Controls.Add(this.labelMessage);
            this.panelMessage.Controls.Add(this.panelIndent);
            this.panelMessage.Controls.Add(this.picture);
            this.panelMessage.Location = new System.Drawing.Point(10, 10);
            this.panelMessage.Name = "panelMessage";
            this.panelMessage.ShowBorder = true;
            this.panelMessage.Size = new System.Drawing.Size(474, 222);
            this.panelMessage.TabIndex = 0;
            // 
            // panelIndent
            // 
            this.panelIndent.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelIndent.Location = new System.Drawing.Point(110, 0);
            this.panelIndent.Name = "panelIndent";
            this.panelIndent.Size = new System.Drawing.Size(20, 222);
            this.panelIndent.TabIndex = 0;
            // 
            // TipForm
            // 
            this.AcceptButton = this.buttonYes;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.CancelButton = this.buttonNo;
            this.ClientSize = new System.Drawing.Size(494, 274);
            this.Controls.Add(this.panelMessage);
            this.Controls.Add(this.buttonNo);
            this.Controls.Add(this.buttonYes);
            this.Controls.Add(this.checkShowAgain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TipForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "TipForm";
            ((System.ComponentModel.ISupportInitialize)(this.picture)).EndInit();
            this.panelMessage.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region Constructors

        private TipForm()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the default constructor so the designer layout is built before the tip fields
        /// are assigned.
        /// </summary>
        private TipForm(string key, bool question, string additionalDescription)
            : this()
        {
            this.key = key;
            this.question = question;
            this.additionalDescription = additionalDescription;
        }

        #endregion

        protected override void InitChildControls()
        {
            // Starts checked, so the tip keeps showing unless the user unchecks the box before
            // closing.
            checkShowAgain.Checked = true;

            buttonYes.Visible = question;
            if (question)
            {
                buttonYes.DialogResult = DialogResult.Yes;
                buttonNo.DialogResult = DialogResult.No;

                AcceptButton = buttonYes;
                CancelButton = buttonNo;
            }
            else
            {
                // Without a question the Yes button is hidden and both Enter and Escape map to the
                // single remaining button.
                buttonNo.DialogResult = DialogResult.None;
                AcceptButton = buttonNo;
                CancelButton = buttonNo;
            }
        }

        protected override void TuneForm()
        {
            labelMessage.Appearance.TextVAlign = VAlign.Middle;
        }

        public override void ApplyStyle()
        {
            base.ApplyStyle();
            picture.Image = ImageLoader.GetTipImage();
            panelIndent.BackColor = InvColor.ControlBackground;
            labelMessage.Font = InvFont.BoldBig;
            labelMessage.Appearance.BackColor = InvColor.ControlBackground;
        }

        public override void Translate()
        {
            this.Text = Translator.GetString(Assembly.GetEntryAssembly(), "Tip_" + key + "_Title");
            labelMessage.Text = Translator.GetString(Assembly.GetEntryAssembly(), "Tip_" + key + "_Message");

            richTextDescription.MarkedText = Translator.GetString(Assembly.GetEntryAssembly(), "Tip_" + key + "_Description");
            // For example, the description "Found {0} items" with "3" becomes "Found 3 items"; an
            // empty or null value leaves the text unformatted.
            if (!String.IsNullOrEmpty(additionalDescription))
            {
                richTextDescription.MarkedText = String.Format(richTextDescription.MarkedText, additionalDescription);
            }
            // The check box text comes from this type's own resources, while the tip texts come
            // from the entry assembly.
            checkShowAgain.Text = Translator.GetString(GetType(), "checkShowAgain");
            buttonYes.Text = CommonStrings.GetButtonName("Yes");
            buttonNo.Text = CommonStrings.GetButtonName(question ? "No" : "Close");
        }

        #region Overridden methods

        /// <summary>
        /// The list is created on first use, and the settings are saved at once so the choice
        /// survives a restart.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!checkShowAgain.Checked && InvApplication.UserSettings != null)
            {
                if(InvApplication.UserSettings.InvisibleTips == null)
                {
                    InvApplication.UserSettings.InvisibleTips = new ArrayList();
                }
                InvApplication.UserSettings.InvisibleTips.Add(key);
                InvApplication.UserSettings.Save();
            }
        }

        #endregion

        #region Static methods

        /// <summary>
        /// The overloads default to no question, no extra description and a box the user can
        /// uncheck.
        /// </summary>
        public static DialogResult ShowTip(string key)
        {
            return ShowTip(key, false);
        }

        public static DialogResult ShowTip(string key, bool question)
        {
            return ShowTip(key, question, null, true);
        }

        public static DialogResult ShowTip(string key, bool question, string additionalDescription)
        {
            return ShowTip(key, question, additionalDescription, true);
        }

        public static DialogResult ShowTip(string key, bool question, string additionalDescription, bool canDisable)
        {
            // The tip is shown when there are no user settings at all, or when tips are enabled
            // and this key is not in the hidden list.
            if (InvApplication.UserSettings == null || (InvApplication.UserSettings.ShowTips
                && (InvApplication.UserSettings.InvisibleTips == null || !InvApplication.UserSettings.InvisibleTips.Contains(key))))
            {
                TipForm form = new TipForm(key, question, additionalDescription);
                form.Initialize();
                // With canDisable false the box stays checked and cannot be changed, so closing
                // never hides this tip.
                form.checkShowAgain.Enabled = canDisable;
                // Overrides the designer's CenterParent setting.
                form.StartPosition = FormStartPosition.CenterScreen;
                return form.ShowDialog();
            }
            else
            {
                // A suppressed question answers Yes, so callers go on as if the user had agreed.
                return question ? DialogResult.Yes : DialogResult.None;
            }
        }
        #endregion
    }
}
