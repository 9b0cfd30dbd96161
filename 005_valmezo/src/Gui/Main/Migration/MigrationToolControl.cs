/*
 * Provides a base migration tool control with no visual content, through which subclasses report
 * via AddTaskStatusChanged whether a task may be added.
 */
using System;
using System.Windows.Forms;

using Dravelin.SharedGui.Forms;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedGui;
using Dravelin.SharedGui.Forms;

namespace Dravelin.Valmezo.Client.Gui.Main.Migration {
    internal class MigrationToolControl : InvUserControl {
        #region AddTaskStatusEventArgs
        /// <summary>
        /// Carries the flag passed to InvokeAddTaskStatusChanged; the flag cannot change after
        /// construction.
        /// </summary>
        public class AddTaskStatusEventArgs : EventArgs {
            private bool allowAddTask = true;
            public AddTaskStatusEventArgs(bool allowAddTask) {
                this.allowAddTask = allowAddTask;
            }
            public bool AllowAddTask { get { return allowAddTask; } }
        }
        #endregion

        private System.ComponentModel.IContainer components;

        public event AddTaskStatusChangedEvehtHandler AddTaskStatusChanged;
        public delegate void AddTaskStatusChangedEvehtHandler(object sender, AddTaskStatusEventArgs e);
        /// <summary>
        /// Raises AddTaskStatusChanged only when a handler is attached, and wraps the flag in a new
        /// args object on each call.
        /// </summary>
        protected void InvokeAddTaskStatusChanged(bool allowAddTask) {
            if (AddTaskStatusChanged != null) AddTaskStatusChanged(this, new AddTaskStatusEventArgs(allowAddTask));
        }

        public MigrationToolControl() {
			InitializeComponent();
        }

        /// <summary>
        /// These are empty virtual hooks: calling them on this base class does nothing, so
        /// subclasses override them to act.
        /// </summary>
        public virtual void SetSourceServer(InvComputer computer) {
        }

        public virtual void AddTask(MigrationTask task) {
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
        }
    }
}
