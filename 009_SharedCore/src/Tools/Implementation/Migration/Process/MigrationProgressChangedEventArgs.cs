using System;

namespace Dravelin.SharedCore.Tools.Implementation.Migration.Process
{
    /// <summary>
    /// Signature of the handlers for MigrationProgress.ProgressChanged.
    /// </summary>
    public delegate void MigrationProgressChangedEventHandler(
        Object sender,
        MigrationProgressChangedEventArgs e
    );    

    /// <summary>
    /// Tells which item of the migration progress has changed.
    /// </summary>
    public class MigrationProgressChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The item instance held by MigrationProgress, not a copy of it.
        /// </summary>
        private readonly MigrationProgressItem changedItem;

        /// <summary>
        /// Initializes a new instance of the <see cref="MigrationProgressChangedEventArgs"/> class.
        /// </summary>
        /// <param name="changedItem">The item that has changed.</param>
        public MigrationProgressChangedEventArgs(MigrationProgressItem changedItem)
        {
            this.changedItem = changedItem;
        }

        /// <summary>
        /// Gets the item that has changed.
        /// </summary>
        public MigrationProgressItem ChangedItem
        {
            get { return changedItem; }
        }
    }
}
