/*
 * Modal message box whose text carries a clickable link. The public static ShowMessage moves the
 * call to the owner's thread when needed, builds the form through the private constructor, calls
 * Initialize and shows the form as a dialog. Initialization sets the link area, grows the window
 * to fit the text, and creates buttons from the MessageBoxButtons value, centered along the
 * bottom. Clicking the link starts the separate link string, not the text shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Media;
using Dravelin.SharedGui.Common.Filters;
using Dravelin.SharedGui.Common.Translation;
using Dravelin.SharedGui.Utils;
using Infragistics.Shared;
namespace Dravelin.SharedGui.Forms
{
    class InvMessagelinkBoxForm : InvForm
    {
        #region Managment methods

        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                if (components != null) 
                {
                    components.Dispose();
                }
			}
			base.Dispose( disposing );
		}

		#region Designer generated code
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.pictureIcon = new InvPictureBox();
            this.labelMessage = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureIcon
            // 
            this.pictureIcon.Location = new System.Drawing.Point(12, 12);
            this.pictureIcon.Name = "pictureIcon";
            this.pictureIcon.Size = new System.Drawing.Size(32, 32);
            this.pictureIcon.TabIndex = 0;
            this.pictureIcon.TabStop = false;
            // 
            // labelMessage
            // 
            this.labelMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.labelMessage.LinkArea = new System.Windows.Forms.LinkArea(0, 12);
            this.labelMessage.Location = new System.Drawing.Point(64, 12);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(218, 42);
            this.labelMessage.TabIndex = 0;
            this.labelMessage.TabStop = true;
            this.labelMessage.Text = "labelMessage";
            // 
            // InvMessagelinkBoxForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(294, 105);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.pictureIcon);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(600, 300);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(250, 130);
            this.Name = "InvMessagelinkBoxForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "InvMessageBoxForm";
            ((System.ComponentModel.ISupportInitialize)(this.pictureIcon)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
        private System.ComponentModel.IContainer components;
        private InvPictureBox pictureIcon;

        private System.Windows.Forms.LinkLabel labelMessage;
		#endregion
        private InvMessagelinkBoxForm()
        {
            InitializeComponent();
        }

        private InvMessagelinkBoxForm(string message,string link, Image icon, MessageBoxButtons buttons, SystemSound sound)
            : this()
        {
            this.message = message;
            this.icon = icon;
            this.buttons = buttons;
            this.sound = sound;
            this.link = link;
        }

        #region Initialization

        protected override void InitChildControls()
        {
            // Order matters here. SetMessage resizes the window first, so LayoutButtons places the
            // buttons against the final ClientSize. CreateButtons must also fill buttonsList
            // before LayoutButtons reads its first entry.
            SetMessage();
            SetIcon();
            CreateButtons();
            LayoutButtons();
            
            this.labelMessage.LinkClicked += new LinkLabelLinkClickedEventHandler(labelMessage_Click);
        }
        void labelMessage_Click(object sender, EventArgs e)
        {
            this.labelMessage.LinkVisited = true;
             // Opens the link argument, not the underlined part of the message; the two can
             // differ.
             System.Diagnostics.Process.Start(this.link); 
        }
        private string message;
        private string link;
        private System.Drawing.Image icon;
        private MessageBoxButtons buttons;
        private SystemSound sound;
        
        private List<InvButton> buttonsList;
        private void SetMessage()
        {
            this.labelMessage.Text = this.message;
          
            try
            {
                // IndexOf returns -1 when the message contains no "http", and Math.Max turns that
                // into 0, so the whole message becomes the link. Otherwise the link runs from
                // "http" to the end: with "http" at index 10 in a 30-character message, characters
                // 10 to 29 are linked.
                int linkStart = Math.Max(0, this.message.IndexOf("http"));
                this.labelMessage.LinkArea = new System.Windows.Forms.LinkArea(linkStart, this.message.Length - linkStart);
            }
            catch (Exception ex)
            {
                InvMessageBox.ShowError(null, ex.Message);
                throw;
            }
            // Measures the text wrapped at 500 pixels and sizes the label to it. It then resizes
            // the window, keeping the right and bottom margins plus 20 extra pixels. With the
            // default 294x105 client the margins are 12 and 51, so text measuring 300x26 gives a
            // 376 by 109 client.
            Graphics gr = Graphics.FromHwnd(this.labelMessage.Handle);
            SizeF size = gr.MeasureString(this.labelMessage.Text, this.labelMessage.Font, 500);
            int rightMargin = ClientSize.Width - this.labelMessage.Right;
            int bottomMargin = ClientSize.Height - this.labelMessage.Bottom;
            this.labelMessage.Width = (int)Math.Ceiling(size.Width);
            this.labelMessage.Height = (int)Math.Ceiling(size.Height);
           
            ClientSize = new Size(this.labelMessage.Right + rightMargin, this.labelMessage.Bottom + bottomMargin + 20);

            // The form's minimum and maximum sizes can limit the requested ClientSize, so the
            // label is stretched again to fill the space actually granted.
            this.labelMessage.Width = ClientSize.Width - rightMargin - this.labelMessage.Left;
            this.labelMessage.Height = ClientSize.Height - bottomMargin - this.labelMessage.Top;
        }

        private void SetIcon()
        {
            pictureIcon.Image = icon;
        }

        private void CreateButton(DialogResult dialogResult, bool accept, bool cancel)
        {
            InvButton button = new InvButton();
            button.DialogResult = dialogResult;

            if (accept)
                AcceptButton = button;
            if (cancel)
                CancelButton = button;

            buttonsList.Add(button);
        }

        /// <summary>
        /// The first button is the accept button, and Cancel or No, where present, is the cancel
        /// button. AbortRetryIgnore sets no cancel button. Values outside these six cases leave the
        /// list empty.
        /// </summary>
        private void CreateButtons()
        {
            buttonsList = new List<InvButton>();

            switch (buttons)
            {
                case MessageBoxButtons.OK:

                    CreateButton(DialogResult.OK, true, false);
                    break;

                case MessageBoxButtons.OKCancel:

                    CreateButton(DialogResult.OK, true, false);
                    CreateButton(DialogResult.Cancel, false, true);
                    break;

                case MessageBoxButtons.AbortRetryIgnore:

                    CreateButton(DialogResult.Abort, true, false);
                    CreateButton(DialogResult.Retry, false, false);
                    CreateButton(DialogResult.Ignore, false, false);
                    break;

                case MessageBoxButtons.RetryCancel:

                    CreateButton(DialogResult.Retry, true, false);
                    CreateButton(DialogResult.Cancel, false, true);
                    break;

                case MessageBoxButtons.YesNo:

                    CreateButton(DialogResult.Yes, true, false);
                    CreateButton(DialogResult.No, false, true);
                    break;

                case MessageBoxButtons.YesNoCancel:

                    CreateButton(DialogResult.Yes, true, false);
                    CreateButton(DialogResult.No, false, false);
                    CreateButton(DialogResult.Cancel, false, true);
                    break;
            }
        }

        private void LayoutButtons()
        {
            // Uses the icon's left offset as the margin and half of it as the gap between buttons,
            // and takes the button size from the first button. For example, two 80-wide buttons in
            // a 294-wide client span 166 pixels, so startX is 64 and the second button sits at
            // 150.
            int controlIndent = pictureIcon.Location.X;
            int buttonWidth = buttonsList[0].Width;
            int buttonHeight = buttonsList[0].Height;

            int startX = (ClientSize.Width - (buttonWidth * buttonsList.Count + (controlIndent / 2) * (buttonsList.Count - 1))) / 2;
            int y = ClientSize.Height - (buttonHeight + controlIndent);

            for (int i = 0; i < buttonsList.Count; i++)
            {
                InvButton button = buttonsList[i];

                button.Anchor = AnchorStyles.Bottom;
                button.Location = new Point(startX + (buttonWidth + controlIndent / 2) * i, y);

                Controls.Add(button);
            }
        }

        public override void Translate()
        {
            Text = Application.ProductName;

            foreach (InvButton button in buttonsList)
                button.Text = CommonStrings.GetButtonName(button.DialogResult.ToString());
        }

        #endregion //Initialization

        #region OnAction

        protected override void OnShown(EventArgs e)
        {
            // The sound plays after the base Shown handling. If sound is null, the box shows
            // silently.
            base.OnShown(e);

            if (sound != null)
                sound.Play();
        }

        #endregion //OnAction

        #region Static Methods

        private delegate DialogResult ShowMessageHandler(IWin32Window owner, string message, string title,string link, Image icon, MessageBoxButtons buttons, SystemSound sound);

        public static DialogResult ShowMessage(IWin32Window owner, string message, string title,string link, Image icon, MessageBoxButtons buttons, SystemSound sound)
        {
            ISynchronizeInvoke syncInvoke = owner as ISynchronizeInvoke;
            
            // When the call comes from a thread other than the owner's, it is re-run on the
            // owner's thread through Invoke and its result returned. A null owner, or one that is
            // not ISynchronizeInvoke, is shown on the calling thread.
            if (syncInvoke != null && syncInvoke.InvokeRequired)
            {
                return (DialogResult)syncInvoke.Invoke(new ShowMessageHandler(ShowMessage), new object[] { owner, message, title,link, icon, buttons, sound });
            }

            InvMessagelinkBoxForm messageForm = new InvMessagelinkBoxForm(message,link, icon, buttons, sound);

            messageForm.Initialize();
            messageForm.StartPosition = owner != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen;

            // The title is set after Initialize, so a non-null title becomes the caption shown. A
            // null title keeps the earlier caption.
            if (title != null)
                messageForm.Text = title;

            messageForm.BringToFront();
            return messageForm.ShowDialog(owner);
        }

        #endregion //Static Methods
    }
}
