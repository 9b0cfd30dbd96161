/*
 * Checks, as a background task, whether the target of a migration task has room for it.
 * PerformTask picks one checker from the target type and the RDM flag. A checker that returns
 * normally sets Result to true. A validation exception is shown to the user as a warning and sets
 * Result to false.
 */
#region Using
using Dravelin.Valmezo.Client.Common.Exceptions;
using Dravelin.SharedGui.Common.Background;
using Dravelin.SharedGui.Forms;
using Dravelin.SharedCore.Common;

#endregion

namespace Dravelin.Valmezo.Client.Gui.Common.Forms
{
    /// <summary>
    /// Performs free space checking for the target of a migration task
    /// </summary>
    class FreeSpaceCheking : InvBackgroundTask
    {
        #region Custom methods & Event Handlers

        Dravelin.SharedCore.Tools.Implementation.Migration.Common.MigrationTask migrationTask;
        /// <summary>
        /// Stays false until PerformTask finishes without a validation failure.
        /// </summary>
        bool result;

        public bool Result
        {
            get { return result; }
        }
        #endregion
        #region Initialization
        public FreeSpaceCheking(Dravelin.SharedCore.Tools.Implementation.Migration.Common.MigrationTask task)
        {
            migrationTask = task;
        }
        #endregion

        #region Background Task Related Methods
        public override void PerformTask()
        {
            try
            {
                // Xen targets always use the Xen folder check, whatever the RDM flag says.
                if (migrationTask.TargetType == Dravelin.SharedCore.Tools.Implementation.Migration.Common.MigrationTask.TargetTypeCodes.XENServer)
                {
                    Gui.Utils.XenFolderCheck xenFolderCheck = new Gui.Utils.XenFolderCheck();
                    xenFolderCheck.Check(migrationTask);
                    result = true;
                }
                else
                    if (!migrationTask.UseRdm)
                    {
                        Gui.Utils.EsxFolderCheck esxFolderCheck = new Gui.Utils.EsxFolderCheck();
                        esxFolderCheck.Check(migrationTask);
                        result = true;
                    }
                    else
                        if (migrationTask.UseRdm)
                        {
                            Gui.Utils.EsxRdmCheck esxRdmCheck = new Dravelin.Valmezo.Client.Gui.Utils.EsxRdmCheck();
                            esxRdmCheck.Check(migrationTask);
                            result = true;
                        }
            }
            catch (HmbValidationException ex)
            {
                // The warning is owned by the main form. It appears before Result is set to false.
                InvMessageBox.ShowWarning(Program.mainForm, ex.Message);
                result = false;
            }
        }
        #endregion
    }
}
