/*
 * Asks the user for credentials for a computer and stores them when confirmed. AskLogin shows the
 * credentials dialog, seeded with the main form's user profiles, only when the computer exists and
 * its address is not IPAddress.None. Otherwise it shows an error and returns Abort.
 */
#region namespace

using System;
using System.Windows.Forms;
using Dravelin.SharedCore.Common;
using Dravelin.SharedGui.Forms;
using Dravelin.SharedGui.Forms.Specialized;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Security;
using Dravelin.Valmezo.Client.Common;
using Dravelin.Valmezo.Client.Gui.Main;

#endregion

namespace Dravelin.Valmezo.Client.Helpers
{
    #region class description

    /// <summary>
    /// helper class for show up the login form
    /// </summary>

    #endregion

    public class LoginHelper
    {

        #region public delegates

        /// <summary>
        /// Has the same signature as AskLogin, so that method can be passed wherever this delegate
        /// is expected.
        /// </summary>
        public delegate DialogResult AskLoginHandler(InvComputer computer);
        #endregion


        #region public static methods

        public static DialogResult AskLogin(InvComputer computer) {
            if ((computer != null) && (!computer.IpAddress.Equals(System.Net.IPAddress.None)))
            {
                InvUserCredentialsDialog dialog = new InvUserCredentialsDialog(MainForm.GetUserProfiles());
                dialog.Initialize();
                // Title and description are format strings filled with the computer's name and,
                // for the description, its address.
                dialog.Title = string.Format(Translator.GetString("LoginHelperTitle"), computer.Name);
                dialog.Description = string.Format(Translator.GetString("LoginHelperDescription"), computer.Name, computer.IpAddress.ToString());
                DialogResult result = dialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    // On OK the login replaces any cached one for this computer, and both the
                    // login cache and the user profiles are saved straight away. Any other result
                    // stores nothing.
                    LoginsCache.Current[computer] = new InvLogin(dialog.UserName, dialog.Password);
                    LoginsCache.Current.Save();
                    MainForm.UserProfiles.Save(true);
                }
                return result;
            }
            else
            {
                InvMessageBox.ShowError(Program.mainForm, Translator.GetString("NoneIpAddress"));
                return DialogResult.Abort;
            }
        }

        #endregion
    }
}
