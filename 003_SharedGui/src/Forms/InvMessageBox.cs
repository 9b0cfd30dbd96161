using System.Drawing;
using System.Media;
using System.Windows.Forms;
using Dravelin.SharedGui.Utils;

namespace Dravelin.SharedGui.Forms
{
    /// <summary>
    /// Displays message boxes with the application's style: errors, warnings, information and questions.
    /// </summary>
    public static class InvMessageBox
    {
        /// <summary>
        /// Kind of a message box: names its icon (the image <c>messagebox_{type}</c>).
        /// </summary>
        public enum InvMessageBoxType
        {
            /// <summary>An error message.</summary>
            Error,

            /// <summary>A warning message.</summary>
            Warning,

            /// <summary>An information message.</summary>
            Info,

            /// <summary>A question.</summary>
            Question
        }

        #region Methods

        /// <summary>
        /// Displays an error message with the button OK.
        /// </summary>
        public static DialogResult ShowError(IWin32Window owner, string message)
        {
            // A null title leaves the dialog text as set during initialization.
            return ShowError(owner, message, null);
        }

        /// <summary>
        /// Displays an error message with the given title and the button OK.
        /// </summary>
        public static DialogResult ShowError(IWin32Window owner, string message, string title)
        {
            // Each kind pairs its icon with the matching system sound.
            return Show(owner, message, title, InvMessageBoxType.Error, MessageBoxButtons.OK, SystemSounds.Hand);
        }

        /// <summary>
        /// Displays a warning with the button OK.
        /// </summary>
        public static DialogResult ShowWarning(IWin32Window owner, string message)
        {
            return ShowWarning(owner, message, null);
        }

        /// <summary>
        /// Displays a warning with the given title and the button OK.
        /// </summary>
        public static DialogResult ShowWarning(IWin32Window owner, string message, string title)
        {
            return Show(owner, message, title, InvMessageBoxType.Warning, MessageBoxButtons.OK, SystemSounds.Exclamation);
        }

        /// <summary>
        /// Displays an information message with the button OK.
        /// </summary>
        public static DialogResult ShowInfo(IWin32Window owner, string message)
        {
            return ShowInfo(owner, message, null);
        }

        /// <summary>
        /// Displays an information message with the given title and the button OK.
        /// </summary>
        public static DialogResult ShowInfo(IWin32Window owner, string message, string title)
        {
            return Show(owner, message, title, InvMessageBoxType.Info, MessageBoxButtons.OK, SystemSounds.Asterisk);
        }

        /// <summary>
        /// Displays a question with the buttons Yes and No.
        /// </summary>
        /// <returns><see cref="DialogResult.Yes"/> or <see cref="DialogResult.No"/>.</returns>
        public static DialogResult ShowQuestion(IWin32Window owner, string message)
        {
            // No is the cancel button, so pressing Escape returns No.
            return ShowQuestion(owner, message, null);
        }

        /// <summary>
        /// Displays a question with the given title and the buttons Yes and No.
        /// </summary>
        public static DialogResult ShowQuestion(IWin32Window owner, string message, string title)
        {
            return Show(owner, message, title, InvMessageBoxType.Question, MessageBoxButtons.YesNo, SystemSounds.Question);
        }

        /// <summary>
        /// Displays a question with the buttons Yes and No, and Cancel when <paramref name="cancel"/> is true.
        /// </summary>
        public static DialogResult ShowQuestion(IWin32Window owner, string message, bool cancel)
        {
            // With cancel, Cancel becomes the Escape button. Without it, No does.
            return Show(owner, message, null, InvMessageBoxType.Question,
                cancel ? MessageBoxButtons.YesNoCancel : MessageBoxButtons.YesNo, SystemSounds.Question);
        }

        /// <summary>
        /// Displays a warning whose text from the first "http" on is a link to <paramref name="link"/>.
        /// </summary>
        public static DialogResult ShowLinkWarning(IWin32Window owner, string message, string link, string title)
        {
            // The argument order differs from ShowLinkWarning: ShowMessage takes title before
            // link, while ShowLinkWarning takes link before title.
            return InvMessagelinkBoxForm.ShowMessage(owner, message, title, link,
                ImageLoader.GetMessageBoxIcon(InvMessageBoxType.Warning), MessageBoxButtons.OK, SystemSounds.Exclamation);
        }

        /// <summary>
        /// The icon is looked up by message type, so every type needs a matching image.
        /// </summary>
        private static DialogResult Show(IWin32Window owner, string message, string title, InvMessageBoxType type,
                                         MessageBoxButtons buttons, SystemSound sound)
        {
            Image icon = ImageLoader.GetMessageBoxIcon(type);
            return InvMessageBoxForm.ShowMessage(owner, message, title, icon, buttons, sound);
        }

        #endregion
    }
}
