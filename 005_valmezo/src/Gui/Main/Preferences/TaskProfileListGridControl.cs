/*
 * Shows task profiles as a one-column grid of names and keeps it in step with the list in
 * TaskProfilesStorageManager.TaskProfilesStorage. A grid row index and a list index are treated as
 * the same position, so every add, edit, remove and default change acts on the list and on the row
 * at one index together, and the selected row's index picks the profile. The default profile's row
 * is tracked in defaultProfileTaskRow and shown in bold. DefaultProfileChanged reports that row's
 * name, or the translated "None" when there is no default. LoadTaskProfileList loads storage and
 * fills the grid, and SaveTaskProfileList writes storage back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dravelin.SharedCore.Common;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinDataSource;
using Dravelin.Valmezo.Client.Gui.Misc;
using Dravelin.SharedGui.Forms;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;

namespace Dravelin.Valmezo.Client.Gui.Main.Preferences
{
    /// <summary>
    /// Summary description for TaskProfileListGridControl.
    /// </summary>
    internal class TaskProfileListGridControl : InvGrid
    {
        #region static

        /// <summary>
        /// Translated once, when the class is first used, and passed to DefaultProfileChanged
        /// whenever no default profile remains.
        /// </summary>
        private static readonly string None = Translator.GetString("None");

        /// <summary>
        /// Key of the only data column; Translate also uses it as the lookup key for that column's
        /// header caption.
        /// </summary>
        private static readonly string KeyTaskProfileName = "KeyName";

        #endregion

        #region private fields

        /// <summary>
        /// Row currently shown bold as the default, or null. Grid rows are compared with it by
        /// Equals to tell whether a selected row is the default.
        /// </summary>
        private UltraGridRow defaultProfileTaskRow;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        #endregion

        #region events

        public event ChangeDefaultProfileDelegate DefaultProfileChanged;

        internal delegate void ChangeDefaultProfileDelegate( string defultProfileName );

        #endregion

        #region public properties

        /// <summary>
        /// Reads the name from the tracked default row, not from storage; returns null when no row
        /// is tracked.
        /// </summary>
        public string DefaultProfileTask
        {
            get
            {
                if ( this.defaultProfileTaskRow != null )
                {
                    return (string) this.defaultProfileTaskRow.Cells[TaskProfileListGridControl.KeyTaskProfileName].Value;
                }
                else
                {
                    return null;
                }
            }
        }

        #endregion

        #region constructors

        public TaskProfileListGridControl()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        #endregion

        #region public members

        /// <summary>
        /// Translate only sets captions once DataSource exists, so it runs after the base
        /// initialization.
        /// </summary>
        public void Initialize() {
            base.Initialize();
            this.Translate();
        }

        public override void Translate()
        {
            if ( DataSource != null )
                foreach ( UltraGridColumn column in DisplayLayout.Bands[0].Columns )
                    column.Header.Caption = Translator.GetString( GetType(), column.Key );
        }

        /// <summary>
        /// A single string column holds the profile name; AddRow fills the grid row by row instead
        /// of binding it to the storage list.
        /// </summary>
        protected override void InitDataSource()
        {
            Infragistics.Win.UltraWinDataSource.UltraDataSource dataSource = new Infragistics.Win.UltraWinDataSource.UltraDataSource();
            dataSource.Band.Columns.Add( KeyTaskProfileName, typeof( string ) );
            DataSource = dataSource;
        }
        #endregion

        #region TaskProfile list managment

        /// <summary>
        /// Storage gets the profile first and AddRow then appends a row, so both grow at the same
        /// last index.
        /// </summary>
        public void AddTaskProfile(TaskProfile taskProfile)
        {
            if (taskProfile == null)
            {
                throw new ArgumentNullException("taskProfile");
            }
            //заносим профиль задачи в хранилку
            TaskProfilesStorageManager.TaskProfilesStorage.TaskProfiles.Add(taskProfile);
            //добавляем новую строку
            AddRow(taskProfile);
        }
        public void RemoveSelectedTaskProfile()
        {
            //удаление из sel → из хранилки, потом из tml
            List<UltraGridRow> selectedRows = this.Selected.Rows.Cast<UltraGridRow>().OrderByDescending(row => row.Index).ToList();
            foreach (UltraGridRow gridRow in selectedRows)
            {
                //если удаляемый профиль задач - профиль задач по умолчанию - сбрасываем ссылку
                if ((defaultProfileTaskRow != null) && defaultProfileTaskRow.Equals(gridRow) &&
                    TaskProfilesStorageManager.TaskProfilesStorage.UnsetDefault(gridRow.Index))
                {
                    defaultProfileTaskRow.Appearance.FontData.Bold = DefaultableBoolean.False;
                    defaultProfileTaskRow = null;
                    if (DefaultProfileChanged != null)
                    {
                        DefaultProfileChanged(None);
                    }
                }
                //удаляем информацию о профиле из хранилища
                TaskProfilesStorageManager.TaskProfilesStorage.TaskProfiles.RemoveAt(gridRow.Index);
                this.DataSource.Rows.Remove(this.DataSource.Rows[gridRow.Index]);
            }
            this.UpdateHeight();
        }
        public TaskProfile GetSelectedTaskProfile()
        {
            // Only the first selected row counts; with nothing selected the result is null.
            RowEnumerator rowEnumerator = this.Selected.Rows.GetEnumerator();
            TaskProfile selectedTaskProfile = null;
            if (rowEnumerator.MoveNext())
            {
                selectedTaskProfile = TaskProfilesStorageManager.TaskProfilesStorage.TaskProfiles[rowEnumerator.Current.Index];
            }
            return selectedTaskProfile;
        }
        public void EditSelectedTaskProfile(TaskProfile taskProfile)
        {
            RowEnumerator rowEnumerator = this.Selected.Rows.GetEnumerator();
            if (rowEnumerator.MoveNext())
            {
                //заменяем информацию о профиле задачи в хранилище
                TaskProfilesStorageManager.TaskProfilesStorage.TaskProfiles[rowEnumerator.Current.Index] = taskProfile;
                //обновить соответствующее поле в таблице
                this.DataSource.Rows[rowEnumerator.Current.Index].SetCellValue(KeyTaskProfileName, taskProfile.ProfileName);
                //если изменяемый профиль является профилем по умолчанию, изменяем ссылку на его имя
                if ((DefaultProfileChanged != null) && (defaultProfileTaskRow != null) &&
                    ((defaultProfileTaskRow).Equals(this.Rows[rowEnumerator.Current.Index])))
                {
                    DefaultProfileChanged(taskProfile.ProfileName);
                }
            }
        }
        public void LoadTaskProfileList()
        {
            // Captions are set first; storage is then loaded and each loaded profile is appended
            // as a grid row.
            this.Translate();
            //загружаем информацию о списках профиля задач
            TaskProfilesStorageManager.TaskProfilesStorage.Load();
            //отображаем информацию о профилях в таблице
            TaskProfilesToGrid();
        }
        public void SaveTaskProfileList()
        {
            TaskProfilesStorageManager.TaskProfilesStorage.Save();
        }
        protected void AddRow(TaskProfile taskProfile)
        {
            // The new row is always last, so Rows[Count - 1] is that row. The selection is
            // replaced with just this row, and the grid height is updated.
            UltraDataRow newRow = this.DataSource.Rows.Add();
            newRow.SetCellValue(KeyTaskProfileName, taskProfile.ProfileName);
            this.Selected.Rows.Clear();
            this.Selected.Rows.Add(this.Rows[this.Rows.Count - 1]);
            this.UpdateHeight();
        }

        #endregion

        #region Default Profile Task

        public void SetDefaultSelectedTaskProfile()
        {
            RowEnumerator rowEnumerator = this.Selected.Rows.GetEnumerator();
            if (rowEnumerator.MoveNext())
            {
                //обновляем запись о профиле по умолчанию
                if (!TaskProfilesStorageManager.TaskProfilesStorage.SetDefault(rowEnumerator.Current.Index))
                {
                    //ошибка установки статуса профиля задачи
                    return;
                }
                //если был профиль задачи по умолчанию - снимаем с него выделение
                if (this.defaultProfileTaskRow != null)
                {
                    // The previous default is unbolded before the reference moves, so at most one
                    // row stays bold.
                    this.defaultProfileTaskRow.Appearance.FontData.Bold = DefaultableBoolean.False;
                }
                //сохраняем ссылку на новый профиль задачи по умолчанию
                this.defaultProfileTaskRow = Rows[rowEnumerator.Current.Index];
                //устанавливаем статус отображения
                this.defaultProfileTaskRow.Appearance.FontData.Bold = DefaultableBoolean.True;
                if (DefaultProfileChanged != null)
                {
                    DefaultProfileChanged(this.defaultProfileTaskRow.Cells[TaskProfileListGridControl.KeyTaskProfileName].Value.ToString());
                }
            }
        }
        public void UnsetDefaultSelectedTaskProfile()
        {
            RowEnumerator rowEnumerator = this.Selected.Rows.GetEnumerator();
            // The conditions run in order: storage UnsetDefault is tried for the selected index
            // before the row is compared with the tracked default. The grid and listeners change
            // only when all conditions hold.
            if ((rowEnumerator.MoveNext()) && (TaskProfilesStorageManager.TaskProfilesStorage.UnsetDefault(rowEnumerator.Current.Index)) &&
                (defaultProfileTaskRow != null) && 
                ((defaultProfileTaskRow).Equals(this.Rows[rowEnumerator.Current.Index])))
            {
                //снимаем выделение с профиля задач по умолчанию
                defaultProfileTaskRow.Appearance.FontData.Bold = DefaultableBoolean.False;
                defaultProfileTaskRow = null;
                if (DefaultProfileChanged != null)
                {
                    DefaultProfileChanged(None);
                }
            }
        }
        public bool IsDefaultSelectedTaskProfile()
        {
            bool isDefaultProfile = false;
            RowEnumerator rowEnumerator = this.Selected.Rows.GetEnumerator();
            if (rowEnumerator.MoveNext())
            {
                UltraGridRow selectedTaskProfileRow = this.Rows[rowEnumerator.Current.Index];
                // True only when storage flags the profile as default and the selected row is also
                // the tracked bold row.
                if ((TaskProfilesStorageManager.TaskProfilesStorage.TaskProfiles[rowEnumerator.Current.Index].IsDefault) &&
                    (defaultProfileTaskRow != null) && ((defaultProfileTaskRow).Equals(selectedTaskProfileRow)))
                {
                    isDefaultProfile = true;
                }
            }
            return isDefaultProfile;
        }

        #endregion

        #region utilities

        /// <summary>
        /// We could do this much easier with the bound DataSource, but that would not allow
        /// to change column regiments and stuff inside the UltraGrid
        /// 
        /// </summary>
        protected void TaskProfilesToGrid()
        {
            // -1 means no default was found. If several profiles are flagged default, the last one
            // wins because the loop keeps overwriting the index.
            int defaulTaskProfileRowIndex = -1;
            for (int index = 0; index < TaskProfilesStorageManager.TaskProfilesStorage.TaskProfiles.Count; index++)
            {
                TaskProfile taskProfile = TaskProfilesStorageManager.TaskProfilesStorage.TaskProfiles[index];
                AddRow(taskProfile);
                if (taskProfile.IsDefault)
                    defaulTaskProfileRowIndex = index;
            }
            if (defaulTaskProfileRowIndex >= 0)
            {
                this.defaultProfileTaskRow = Rows[defaulTaskProfileRowIndex];
                this.defaultProfileTaskRow.Appearance.FontData.Bold = DefaultableBoolean.True;
                // Negating and then setting true leaves the row selected in both cases; an already
                // selected row is deselected first and then selected again.
                this.defaultProfileTaskRow.Selected = !this.defaultProfileTaskRow.Selected;
                this.defaultProfileTaskRow.Selected = true;
                if (DefaultProfileChanged != null)
                {
                    DefaultProfileChanged(this.defaultProfileTaskRow.Cells[TaskProfileListGridControl.KeyTaskProfileName].Value.ToString());
                }
            }
            else
            {
                // Listeners are given None when no loaded profile is flagged default.
                if (DefaultProfileChanged != null)
                {
                    DefaultProfileChanged(None);
                }
            }
        }

        #endregion

        #region IContainer implementation

        /// <summary>
        /// Disposes the designer container, if one was created, before the base grid.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
                components.Dispose();
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion

        #endregion
    }
}
