/*
 * Wraps a FolderBrowserDialog, created in the constructor, that lets the user pick a folder with
 * the new-folder button shown. FolderName reads and presets the selected path, and Server runs a
 * NetworkFolderChecker on that path.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Dravelin.Valmezo.Client.Gui.Utils;
using Dravelin.SharedCore.Application;

namespace Dravelin.Valmezo.Client.Gui.Misc.Forms
{
	internal class OpenNetworkFolderForm : FolderNameEditor
	{
        public OpenNetworkFolderForm()
        {
            dialog = new FolderBrowserDialog();
        }

        public DialogResult ShowDialog()
        {
            dialog.ShowNewFolderButton = true;
            return dialog.ShowDialog();
        }

        #region Public properties

        public string Server
        {
            get
            {
                // Check runs on every read, so Server reflects the path selected at the time of
                // the call.
                networkFolderChecker.Check(dialog.SelectedPath);
                return networkFolderChecker.Server;
            }
        }

        public string FolderName
        {
            get
            {
                try
                {
                    return dialog.SelectedPath;
                }
                catch
                {
                    // Any exception while reading SelectedPath yields an empty string instead of
                    // propagating.
                    return "";
                }
            }
            set
            {
                dialog.SelectedPath = value;
            }
        }

        #endregion

		#region Private attributes

        private FolderBrowserDialog dialog;
        private NetworkFolderChecker networkFolderChecker = new NetworkFolderChecker();

		#endregion
	}
}
