namespace Dravelin.SharedGui.Forms
{
    #region References

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Media;
    using System.Windows.Forms;
    using Dravelin.SharedGui.Common.Translation;
    using Dravelin.SharedGui.Utils;
    using Application = System.Windows.Forms.Application;

    #endregion

    internal partial class InvMessageBoxForm : InvForm
    {
        #region Fields

        private readonly string message;
        private readonly Image icon;
        private readonly MessageBoxButtons buttons;
        private readonly SystemSound sound;
        private List<InvButton> buttonsList;

        #endregion

        #region Initialization

        // NOTE: We use InvMessageBoxForm class to show simple messages. We can
        //       assume that a design time support is not required for it, 
        //       because we won't insert such a component into a view.
        //       It is also impossible to draw a form in a painless way 
        //       if InitializeComponent() method is not existent, 
        //       because ResX file contains members and we can't instance 
        //       members temporary.

        private InvMessageBoxForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to this() so the designer controls exist first. The fields are only read later,
        /// in InitChildControls.
        /// </summary>
        private InvMessageBoxForm(string message, Image icon, MessageBoxButtons buttons, SystemSound sound)
            : this()
        {
            this.message = message;
            this.icon = icon;
            this.buttons = buttons;
            this.sound = sound;
        }

        protected override void InitChildControls()
        {
            // Set the message
            labelMessage.Text = message;
            // The text is measured with wrapping at 500 pixels, so long messages grow in height
            // rather than width.
            Graphics graphics = Graphics.FromHwnd(labelMessage.Handle);
            SizeF size = graphics.MeasureString(labelMessage.Text, labelMessage.Font, 500);

            // Margins are taken before any resize so they survive it unchanged.
            int dx = ClientSize.Width - labelMessage.Right;
            int dy = ClientSize.Height - labelMessage.Bottom;

            // Set the minimun size for the label
            labelMessage.Width = (int)Math.Ceiling(size.Width);
            // Example: label at (64, 12), dx 12, dy 51, measured size 300 x 40. The client area
            // becomes 376 x 123, including 20 extra pixels at the bottom.
            labelMessage.Height = (int)Math.Ceiling(size.Height);
            // Resize the form
            ClientSize = new Size(labelMessage.Right + dx, labelMessage.Bottom + dy + 20);
            // Reset the label size for proper aligning
            labelMessage.Width = ClientSize.Width - dx - labelMessage.Left;
            // The form's size limits may clamp the client size, so the label is refitted to the
            // area the form actually got.
            labelMessage.Height = ClientSize.Height - dy - labelMessage.Top;

            // Set the icon
            SetIcon();

            // Set the buttons
            CreateButtons();
            // Buttons must exist before layout, which reads buttonsList[0], and before Translate,
            // which iterates buttonsList.
            LayoutButtons();
        }

        private void SetIcon()
        {
            pictureIcon.Image = icon;
        }

        /// <summary>
        /// The accept button answers Enter and the cancel button answers Escape. At most one button
        /// per set takes each role.
        /// </summary>
        private void CreateButton(DialogResult dialogResult, bool accept, bool cancel)
        {
            InvButton button = new InvButton();
            button.DialogResult = dialogResult;
            if (accept)
            {
                AcceptButton = button;
            }
            if (cancel)
            {
                CancelButton = button;
            }
            buttonsList.Add(button);
        }

        private void CreateButtons()
        {
            buttonsList = new List<InvButton>();

            // Every case below creates at least one button. LayoutButtons depends on that, because
            // it indexes the first button.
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
            // Set the buttons
            int space = pictureIcon.Location.X;

            int width = buttonsList[0].Width;
            int height = buttonsList[0].Height;

            int initialX;
            int buttonY;

            // The row is centred by assuming every button has the first button's size. Example:
            // client width 294, two buttons 75 wide, space 12 gives (294 - (150 + 6)) / 2 = 69.
            // Buttons land at x 69 and 150.
            initialX = (ClientSize.Width - ((width * buttonsList.Count) + ((space / 2) * (buttonsList.Count - 1)))) / 2;
            buttonY = ClientSize.Height - (height + space);

            // Allocate the buttons
            for (int i = 0; i < buttonsList.Count; ++i)
            {
                InvButton button = buttonsList[i];
                // Bottom-only anchoring keeps the buttons at a fixed distance from the bottom edge
                // and centred horizontally if the form resizes.
                button.Anchor = AnchorStyles.Bottom;
                button.Location = new Point(initialX + (width + space / 2) * i, buttonY);
                Controls.Add(button);
            }
        }

        #endregion

        #region Properties

        #endregion

        #region Methods

        public override void Translate()
        {
            // NOTE: Form title does not follow translation
            Text = Application.ProductName;

            foreach (InvButton button in buttonsList)
            {
                // Button text is looked up by the DialogResult name, such as "Yes" or "Cancel".
                button.Text = CommonStrings.GetButtonName(button.DialogResult.ToString());
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // Played after the form is visible. A null sound shows the box silently.
            if (sound != null)
            {
                sound.Play();
            }
        }

        #endregion

        #region Static Methods

        private delegate DialogResult ShowMessageHandler(
            IWin32Window owner, string message, string title, Image icon, MessageBoxButtons buttons, SystemSound sound);

        /// <summary>
        /// Displays a <see cref="InvMessageBoxForm"/> containing a message, title bar caption, and a button specified by 
        /// using the specified owner, message, caption, buttons, icon and play sound.
        /// </summary>
        /// <param name="owner">Any object that implements <see cref="IWin32Window"/> that represents the top-level 
        /// window that will own the modal dialog box compatible with <see cref="InvForm"/>.</param>
        /// <param name="message">The text to display in the message box</param>
        /// <param name="title">The text to display in the title bar of the message box</param>
        /// <param name="icon">The icon to display in the message box</param>
        /// <param name="buttons">One of the MessageBoxButtons values that specifies which buttons to display in the message box</param>
        /// <param name="sound">The system sound to play when the message box is displayed</param>
        /// <returns>One of the System.Windows.Forms.DialogResult values.</returns>
        public static DialogResult ShowMessage(IWin32Window owner, string message, string title,
                                               Image icon, MessageBoxButtons buttons, SystemSound sound)
        {
            ISynchronizeInvoke synchronizedControl = owner as ISynchronizeInvoke;
            // From another thread, the call is re-run on the owner's UI thread. There
            // InvokeRequired is false, so it falls through to build the dialog.
            if (synchronizedControl != null && synchronizedControl.InvokeRequired)
            {
                return (DialogResult)synchronizedControl.Invoke(
                    new ShowMessageHandler(ShowMessage), new object[] { owner, message, title, icon, buttons, sound });
            }

            InvMessageBoxForm dialog = new InvMessageBoxForm(message, icon, buttons, sound);
            dialog.Initialize();

            // Without an owner, the dialog is centred on the screen.
            dialog.StartPosition = (owner != null) ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen;

            // Applied after Initialize so it replaces the text set during initialization.
            if (title != null)
            {
                dialog.Text = title;
            }

            dialog.BringToFront();
            return dialog.ShowDialog(owner);
        }

        #endregion
    }
}
