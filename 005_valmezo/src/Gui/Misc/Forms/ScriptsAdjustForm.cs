/*
 * Lets the user edit a list of script packages: each grid row holds a ScriptPackage in its Tag,
 * and the lower panel shows that package's dependent files and command line. Grid changes go into
 * the scripts list first, and the grid is then refilled from it with controlGrid.ScriptPackages =
 * scripts, so row order matches list order. The dependent-file list view's Tag points at the
 * active package's DependentFiles, so adding or deleting files changes the package directly.
 * UpdateControlsState recomputes which controls are enabled after each change, and canClose links
 * the OK click to OnClosing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedGui.Forms;
using Infragistics.Win.UltraWinListView;
using Dravelin.Valmezo.Client.Gui.Utils;

namespace Dravelin.Valmezo.Client.Gui.Misc.Forms
{
    public partial class ScriptsAdjustForm : InvForm
    {
        /// <summary>
        /// List object received by the constructor; adding, deleting and reordering rows change
        /// this list, then the grid is refilled from it.
        /// </summary>
        private List<ScriptPackage> scripts;
        /// <summary>
        /// Cleared by ApplyChanges when the active script still needs a main executable; OnClosing
        /// then cancels the close.
        /// </summary>
        private bool canClose = true;

        public ScriptsAdjustForm(List<ScriptPackage> scripts)
        {
            this.scripts = scripts;

            InitializeComponent();
        }

        protected override void InitChildControls()
        {
            // The grid is initialized before packages are assigned; with null scripts the grid
            // stays empty.
            this.controlGrid.Initialize();
            if (scripts != null)
            {
                this.controlGrid.ScriptPackages = scripts;
            }

            // Fills the details panel and list for whichever row is active when the form opens.
            ActivateRow(this, null);
            this.UpdateControlsState();
        }

        /// <summary>
        /// Enables and disables controls based on the active script, the row count and the active
        /// list item.
        /// </summary>
        protected void UpdateControlsState()
        {
            ScriptPackage script = this.controlGrid.GetCurrentScript();
            // Locked state: the script has no Executable set but more than one executable file, so
            // the user must pick one. Only the file list stays enabled; choosing an executable
            // item there enables buttonSetMainScript through ActivateListItem.
            if (script != null && string.IsNullOrEmpty(script.Executable) && script.GetCountExecutableFiles() > 1)
            {
                this.listScriptEnvironment.Enabled = true;
                this.buttonSetMainScript.Enabled = false;
                this.controlGrid.Enabled = false;
                this.inputCmdLine.Enabled = false;
                this.buttonAddScriptFile.Enabled = false;
                this.buttonAddScriptFolder.Enabled = false;
                this.buttonDeleteScript.Enabled = false;
                this.buttonAddFile.Enabled = false;
                this.buttonDeleteFile.Enabled = false;
                this.buttonMoveDown.Enabled = false;
                this.buttonMoveUp.Enabled = false;
                
                if (this.controlGrid.Rows.Count > 0)
                {
                    this.labelEmptyGridNote.Visible = false;
                }
                else
                {
                    this.labelEmptyGridNote.Visible = true;
                }
            }
            else
            {
                this.buttonAddScriptFile.Enabled = true;
                this.buttonAddScriptFolder.Enabled = true;
                this.controlGrid.Enabled = true;
                this.buttonSetMainScript.Enabled = false;
                // With no active row there is no package to edit, so all detail and row-editing
                // controls are off.
                if (this.controlGrid.ActiveRow == null)
                {
                    this.listScriptEnvironment.Enabled = false;
                    this.inputCmdLine.Enabled = false;
                    this.buttonDeleteScript.Enabled = false;
                    this.buttonAddFile.Enabled = false;
                    this.buttonDeleteFile.Enabled = false;
                    this.buttonMoveDown.Enabled = false;
                    this.buttonMoveUp.Enabled = false;
                }
                else
                {
                    this.inputCmdLine.Enabled = true;
                    this.listScriptEnvironment.Enabled = true;
                    this.buttonDeleteScript.Enabled = true;
                    this.buttonAddFile.Enabled = true;
                }
                // Reordering needs at least two rows; with one row both move buttons are disabled.
                if (this.controlGrid.Rows.Count> 1)
                {
                    this.buttonMoveDown.Enabled = true;
                    this.buttonMoveUp.Enabled = true;
                }
                else
                {
                    this.buttonMoveDown.Enabled = false;
                    this.buttonMoveUp.Enabled = false;
                }
                if (this.controlGrid.Rows.Count > 0)
                {
                    this.labelEmptyGridNote.Visible = false;
                }
                else
                {
                    this.labelEmptyGridNote.Visible = true;
                }
                
                // Deleting a file needs an active item in the dependent-file list.
                if (this.listScriptEnvironment.ActiveItem != null)
                {
                    this.buttonDeleteFile.Enabled = true;
                }
                else
                {
                    this.buttonDeleteFile.Enabled = false;
                }
            }
        }

        protected override void InitEventHandlers()
        {
            // Switching rows rebuilds the details panel from the newly active package.
            this.controlGrid.AfterRowActivate += new EventHandler(ActivateRow);

            this.listScriptEnvironment.ItemActivated += new ItemActivatedEventHandler(ActivateListItem);

            this.buttonAddScriptFile.Click += new EventHandler(AddScriptFileRow);
            this.buttonAddScriptFolder.Click += new EventHandler(AddScriptFolderRow);
            this.buttonDeleteScript.Click += new EventHandler(DeleteScriptRow);
            this.buttonMoveUp.Click += new EventHandler(MoveUpScriptRow);
            this.buttonMoveDown.Click += new EventHandler(MoveDownScriptRow);
            this.buttonAddFile.Click += new EventHandler(AddFileToList);
            this.buttonDeleteFile.Click += new EventHandler(DeleteFileFromList);
            this.buttonSetMainScript.Click += new EventHandler(SetMainScript);
            this.buttonOk.Click += new EventHandler(ApplyChanges);
            this.inputCmdLine.Editor.ValueChanged += new EventHandler(CommandLineChanged);
        }

        public override void Translate()
        {
            this.Text = Translator.GetString(typeof(ScriptsAdjustForm), "Title");
            this.buttonOk.Text = GuiCommonStrings.GetButtonName("OK");
            this.buttonCancel.Text = GuiCommonStrings.GetButtonName("Cancel");
            this.labelDescription.Text = Translator.GetString(typeof(ScriptsAdjustForm), "Description");
            this.buttonAddScriptFile.Text = Translator.GetString(typeof(ScriptsAdjustForm), "AddFile");
            this.buttonAddScriptFolder.Text = Translator.GetString(typeof(ScriptsAdjustForm), "AddFolder");
            this.buttonDeleteScript.Text = Translator.GetString(typeof(ScriptsAdjustForm), "Delete");
            this.buttonMoveUp.Text = Translator.GetString(typeof(ScriptsAdjustForm), "MoveUp");
            this.buttonMoveDown.Text = Translator.GetString(typeof(ScriptsAdjustForm), "MoveDown");
            this.buttonAddFile.Text = Translator.GetString(typeof(ScriptsAdjustForm), "AddFile");
            this.buttonDeleteFile.Text = Translator.GetString(typeof(ScriptsAdjustForm), "Delete");
            this.buttonSetMainScript.Text = Translator.GetString(typeof(ScriptsAdjustForm), "SetMainScript");
            this.scriptGroupBox.Text = Translator.GetString(typeof(ScriptsAdjustForm), "ScriptDetails");
            this.listLabel.Text = Translator.GetString(typeof(ScriptsAdjustForm), "DependentList");
            this.labelCmdLine.Text = Translator.GetString(typeof(ScriptsAdjustForm), "CommandLineArguments");
            this.labelEmptyGridNote.Text = Translator.GetString(typeof(ScriptsAdjustForm), "Note");
            // The duplicate note label gets the same translated text as labelEmptyGridNote.
            this.invLabel2.Text = Translator.GetString(typeof(ScriptsAdjustForm), "Note");
        }

        /// <summary>
        /// Runs UpdateControlsState first, which turns buttonSetMainScript off, and then turns it
        /// back on only for an executable extension. For example, "Run.BAT" gives ".bat", which
        /// matches, while "data.txt" does not.
        /// </summary>
        private void ActivateListItem(object sender, ItemActivatedEventArgs e)
        {
            if (e.Item == null)
            {
                return;
            }

            this.UpdateControlsState();
            string extension = Path.GetExtension(e.Item.Value as string).ToLower();
            if (extension == ".exe" || extension == ".bat" || extension == ".cmd" || extension == ".pif" || extension == ".com")
            {
                this.buttonSetMainScript.Enabled = true;
            }
            else
            {
                this.buttonSetMainScript.Enabled = false;
            }
        }

        /// <summary>
        /// Writes the text box value straight into the active row's ScriptPackage, so the edit
        /// needs no separate save step. ActivateRow assigns Value only after the new row is active,
        /// so any change event it raises writes to that same script.
        /// </summary>
        private void CommandLineChanged(object sender, EventArgs e)
        {
            if (this.controlGrid.ActiveRow != null)
            {
                ((ScriptPackage)this.controlGrid.DataSource.Rows[this.controlGrid.ActiveRow.Index].Tag).
                    CommandLine = this.inputCmdLine.Value as string;
            }
        }

        /// <summary>
        /// Rebuilds the file list for the active row. The list and both Tags are cleared first, so
        /// if the lookup fails or the Tag is null the panel is left empty and does not show the
        /// previous script's files.
        /// </summary>
        private void ActivateRow(object sender, EventArgs e)
        {
            try
            {
                this.listScriptEnvironment.ActiveItem = null;
                this.listScriptEnvironment.Items.Clear();
                this.listScriptEnvironment.Tag = null;
                this.inputCmdLine.Tag = null;

                ScriptPackage script = (ScriptPackage)this.controlGrid.DataSource.Rows[this.controlGrid.ActiveRow.Index].Tag;
                if (script == null)
                {
                    return;
                }

                this.UpdateControlsState();

                this.inputCmdLine.Value = script.CommandLine;
                // The list's Tag shares the package's DependentFiles list, so AddFileToList and
                // DeleteFileFromList change the package through it.
                this.listScriptEnvironment.Tag = script.DependentFiles;

                foreach (string path in script.DependentFiles)
                {
                    UltraListViewSubItem[] subitems = new UltraListViewSubItem[]{
                        new UltraListViewSubItem(), null
                    };
                    this.listScriptEnvironment.Tag = script.DependentFiles;
                    UltraListViewItem temp = new UltraListViewItem(path, subitems);

                    this.listScriptEnvironment.Items.Add(temp);

                    // The current main executable is shown in bold. SetMainScript relies on this
                    // rebuild to move the bold to the new choice.
                    if (script.Executable.Equals(path))
                    {
                        temp.Appearance.FontData.Bold = Infragistics.Win.DefaultableBoolean.True;
                    }
                }

            }
            catch (Exception exp)
            {
                Log.Error(exp);
            }
            finally
            {
                // Resets the wait cursor on every path, including the early return and the logged
                // exception.
                WaitCursor = false;
            }
        }

        private void AddScriptFileRow(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                // The package name comes from Path.GetRandomFileName, so each added file gets a
                // generated name instead of its own file name.
                ScriptPackage newScript = new ScriptPackage(Path.GetRandomFileName(), ofd.FileName);
                this.scripts.Add(newScript);
                this.controlGrid.ScriptPackages = scripts;
                
            }
        }

        private void AddScriptFolderRow(object sender, EventArgs e)
        {
            OpenNetworkFolderForm form = new OpenNetworkFolderForm();
            if (form.ShowDialog() == DialogResult.OK)
            {
                // The folder's last path segment becomes the package name, e.g.
                // "\\srv\share\tools" gives "tools".
                ScriptPackage newScript = new ScriptPackage(Path.GetFileName(form.FolderName), form.FolderName);
                this.scripts.Add(newScript);
                this.controlGrid.ScriptPackages = scripts;
                this.UpdateControlsState();
            }
        }

        private void DeleteScriptRow(object sender, EventArgs e)
        {
            // An empty grid has no row to delete, so the method returns early.
            int oldCount = this.controlGrid.DataSource.Rows.Count;
            if (oldCount == 0)
            {
                return;
            }
                // The package is read before DeleteActiveRow because its row, and the Tag on it,
                // is gone afterwards.
                ScriptPackage tmp = (ScriptPackage)this.controlGrid.DataSource.Rows[this.controlGrid.ActiveRow.Index].Tag;
                this.controlGrid.DeleteActiveRow();
                int count = this.controlGrid.DataSource.Rows.Count;
                // scripts changes only if the grid's row count actually dropped, so both stay in
                // step when the grid removes nothing.
                if (oldCount != count)
                {
                    this.scripts.Remove(tmp);
                    this.listScriptEnvironment.Items.Clear();
                    this.controlGrid.ScriptPackages = scripts;
                }
                this.buttonDeleteFile.Enabled = false;
                this.buttonSetMainScript.Enabled = false;
                this.UpdateControlsState();
        }

        private void MoveUpScriptRow(object sender, EventArgs e)
        {
            if (this.controlGrid.ActiveRow == null || this.controlGrid.ActiveRow.Index == 0)
            {
                return;
            }

            // Reverse over two elements swaps neighbours. With the active row at 3, index is 2,
            // Reverse(2, 2) swaps items 2 and 3, and row 2 is reactivated so the selection follows
            // the moved script.
            int index = this.controlGrid.ActiveRow.Index - 1;

            this.scripts.Reverse(index, 2);
            this.controlGrid.ScriptPackages = scripts;
            this.controlGrid.ActivateRow(index);
        }

        private void MoveDownScriptRow(object sender, EventArgs e)
        {
            // The last row cannot move further down, and neither case can move without an active
            // row.
            if (this.controlGrid.ActiveRow == null || this.controlGrid.ActiveRow.Index == this.controlGrid.Rows.Count - 1)
            {
                return;
            }

            int index = this.controlGrid.ActiveRow.Index + 1;

            // Swaps the active item with the one below it. With active row 1, Reverse(1, 2) swaps
            // items 1 and 2, and row 2 is then activated.
            this.scripts.Reverse(this.controlGrid.ActiveRow.Index, 2);
            this.controlGrid.ScriptPackages = scripts;
            this.controlGrid.ActivateRow(index);
        }

        private void AddFileToList(object sender, EventArgs e)
        {
            FileDialog fd = new OpenFileDialog();
            if (fd.ShowDialog() == DialogResult.OK)
            {
                // The duplicate check uses ordinal string equality, so paths that differ only in
                // letter case count as different files.
                foreach (string str in (List<string>)this.listScriptEnvironment.Tag)
                {
                    if (str == fd.FileName)
                    {
                        InvMessageBox.ShowInfo(this, "File already added in list.");
                        return;
                    }
                }

                UltraListViewSubItem[] subitems = new UltraListViewSubItem[]{
                    new UltraListViewSubItem(), null
                };
                ((List<string>)this.listScriptEnvironment.Tag).Add(fd.FileName);
                UltraListViewItem item = new UltraListViewItem(fd.FileName, subitems);
                this.listScriptEnvironment.Items.Add(item);
            }
        }

        private void DeleteFileFromList(object sender, EventArgs e)
        {
            // The selected items are copied first, because removing them from Items while looping
            // over SelectedItems would change the collection being enumerated.
            List<UltraListViewItem> selectedItems = new List<UltraListViewItem>();
            foreach (UltraListViewItem item in this.listScriptEnvironment.SelectedItems)
            {
                selectedItems.Add(item);
            }
            foreach (UltraListViewItem item in selectedItems)
            {
                ScriptPackage script = this.controlGrid.GetCurrentScript();
                if (script != null)
                {
                    // A file is kept when it is the only executable file and FindFirstExecutable
                    // returns its path. This stops the package from losing its last executable;
                    // other selected files are removed from both the package and the view.
                    if (!((script.GetCountExecutableFiles() == 1) && (script.FindFirstExecutable().Equals(item.Value as string))))
                    {
                        ((List<string>)this.listScriptEnvironment.Tag).Remove(item.Value as string);
                        this.listScriptEnvironment.Items.Remove(item);
                    }
                }
            }
            // The selection has been consumed, so both item-dependent buttons are turned off after
            // the general update.
            this.UpdateControlsState();
            this.buttonDeleteFile.Enabled = false;
            this.buttonSetMainScript.Enabled = false;
        }

        private void SetMainScript(object sender, EventArgs e)
        {
            if (this.listScriptEnvironment.ActiveItem != null)
            {
                // The grid control stores the chosen path as the main executable of its current
                // script.
                this.controlGrid.SetMainScript(this.listScriptEnvironment.ActiveItem.Value as string);
            }

            // Rebuilding the row updates the bold item. Its UpdateControlsState call also leaves
            // the locked state once Executable is set.
            this.ActivateRow(this.controlGrid, EventArgs.Empty);
        }

        private void ApplyChanges(object sender, EventArgs e)
        {
            // Takes the grid's package list as the result that callers read back from this form.
            this.scripts = this.controlGrid.ScriptPackages;
            ScriptPackage script = this.controlGrid.GetCurrentScript();
            // The same condition UpdateControlsState uses for the locked state. buttonOk carries
            // DialogResult.OK, so the click also starts closing the form, and canClose false makes
            // OnClosing cancel that close.
            if (script != null && string.IsNullOrEmpty(script.Executable) && script.GetCountExecutableFiles() > 1)
            {
                InvMessageBox.ShowError(this, Translator.GetString(typeof(ScriptsAdjustForm), "CloseError"));
                this.canClose = false;
            }
            else
            {
                this.canClose = true;
            }
        }

        /// <summary>
        /// Cancels one close when canClose is false, then resets the flag so a later close (another
        /// OK or Cancel) is not blocked.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!canClose)
            {
                e.Cancel = true;
                this.canClose = true;
            }
            base.OnClosing(e);
        }
    }
}
