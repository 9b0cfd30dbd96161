namespace Dravelin.SharedCore.Tools.Implementation.Migration.Process {
    using System.Collections.Generic;
    using System;
    using System.Diagnostics;
    using Dravelin.SharedCore.Common;

    /// <summary>
    /// Сlass containing details about the exceptions, which arise during the conversion task.
    /// </summary>
    [Serializable]
    public class MigrationLogItem {

        /// <summary>
        /// Field saves the occurred exception.
        /// </summary>
        private ApplicationException exception;

        /// <summary>
        /// Field saves the exception occurrence time.
        /// </summary>
        private DateTime time = DateTime.MinValue;

        /// <summary>
        /// Creates a new log item.
        /// </summary>
        /// <param name="exception">Exception occurred during conversion task.</param>
        public MigrationLogItem(InvException exception) {
            // Local time taken when the item is created, not when the exception was thrown.
            time = DateTime.Now;
            // This only compiles if InvException converts to ApplicationException.
            this.exception = exception;
        }

        /// <summary>
        /// Gets the exception occurrence time.
        /// </summary>
        public DateTime Time {
            get {
                return time;
            }
        }

        /// <summary>
        /// Gets the configured exception instance.
        /// </summary>
        public ApplicationException Exception {
            get {
                return exception;
            }
        }
    }

    /// <summary>
    /// Сlass containing details about the exceptions, which arise during the conversion task.
    /// </summary>
    [Serializable]
    public class MigrationLog {

        /// <summary>
        /// Field saves the list of items.
        /// </summary>
        private List<MigrationLogItem> items;

        /// <summary>
        /// Creates a new MigrationLog class instance.
        /// </summary>
        public MigrationLog() {
            // Initialize the list of items.
            this.items = new List<MigrationLogItem>();
        }

        /// <summary>
        /// Gets the generic Enumerator for the MigrationLog.
        /// </summary>
        public List<MigrationLogItem>.Enumerator ItemsEnumerator {
            get {
                // Each read returns a fresh struct enumerator starting before the first item.
                // Calling AddItem or Clear while it is in use makes its next MoveNext throw
                // InvalidOperationException.
                return this.items.GetEnumerator();
            }
        }

        /// <summary>
        /// Gets the number of items in the MigrationLog.
        /// </summary>
        public int ItemsCount {
            get {
                return this.items.Count;
            }
        }

        /// <summary>
        /// Add a new item to log.
        /// </summary>
        /// <param name="ex">Exception occurred during conversion task.</param>
        public void AddItem(InvException ex) {
            // Items keep insertion order. Duplicates and null are stored without checks.
            items.Add(new MigrationLogItem(ex));
        }

        /// <summary>
        /// Clear the instance of all elements.
        /// </summary>
        public void Clear() {
            // Any enumerator taken earlier is invalidated.
            items.Clear();
        }
    }
}
