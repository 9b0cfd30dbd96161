/*
 * Keeps the progress of a migration as one MigrationProgressItem per enum state, held in a
 * Hashtable keyed by the state, next to an ordered list of every state added. States must be
 * registered with AddState or AddStates before the start, update and complete calls can find their
 * items; those calls change the item and raise ProgressChanged synchronously. Native tool status
 * is mapped onto states by position in the enum, and separate-image mode spreads an item's
 * percentage across several disks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;


namespace Dravelin.SharedCore.Tools.Implementation.Migration.Process
{
    [Serializable]
    public class MigrationProgress
    {
        public event MigrationProgressChangedEventHandler ProgressChanged
        {
            // Synchronized accessors lock on the instance while changing the delegate list.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { progressChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { progressChanged -= value; }
        }

        public int CurrentDisk
        {
            set { currentDisk = value; }
        }

        /// <summary>
        /// Disks and CurrentDisk are write-only inputs to the separate-image formula in
        /// UpdateToolProgress; Disks starts at 1.
        /// </summary>
        public int Disks
        {
            set { disks = value; }
        }

        private int currentDisk;
        private int disks = 1;

        // Seriablizable fields (need to be serialialzed for the serialization/deserialization to work correctly)
        private List<object> statesSequence;
        /// <summary>
        /// Keys are boxed enum values, which compare by type and value, so equal numbers from two
        /// different enums are separate keys.
        /// </summary>
        private Hashtable statesTable;

        public MigrationProgress()
        {
            statesSequence = new List<object>();
            statesTable = new Hashtable();
        }

        public void Clear()
        {
            statesSequence.Clear();
            statesTable.Clear();
        }

        /// <summary>
        /// Returns a copy; changes to the array do not affect the progress.
        /// </summary>
        public object[] StatesSequence
        {
            get { return statesSequence.ToArray(); }
        }

        public void AddState(Enum state)
        {
            // The state is appended before the check, so ValidState passes and an item is created
            // once per distinct state; adding a state again only appends a duplicate to the
            // sequence.
            statesSequence.Add(state);

            MigrationProgressItem item = null;
            if (ValidState(state))
            {
                item = this[state];
                if (item == null)
                {
                    item = new MigrationProgressItem(state);
                    this[state] = item;
                }
            }
        }

        public void AddStateSeparateImageMode(Enum state)
        {
            AddState(state);
            // Relies on AddState having just created or reused the item, so the indexer returns an
            // item here.
            this[state].SeparateImageMode = true;
        }
        
        public void AddStates(Type statesType)
        {
            // Enum.GetValues lists members in ascending value order, so states are added in that
            // order.
            foreach (Enum state in Enum.GetValues(statesType))
            {
                AddState(state);
            }
        }

        public MigrationProgressItem this[Enum state]
        {
            get
            {
                if (statesTable.Contains(state))
                {
                    return (MigrationProgressItem)statesTable[state];
                }
                return null;
            }
            private set
            {
                statesTable[state] = value;
            }
        }

        /// <summary>
        /// Not serialized, so a deserialized instance starts with no subscribers.
        /// </summary>
        [NonSerialized]
        private MigrationProgressChangedEventHandler progressChanged;

        
        private void InvokeProgressChanged(MigrationProgressItem item)
        {
            if (progressChanged != null)
            {
                progressChanged(this, new MigrationProgressChangedEventArgs(item));
            }
        }

        private bool ValidState(Enum state)
        {
            return statesSequence.Contains(state);
        }

        private MigrationProgressItem GetItem(Enum state)
        {
            if (!ValidState(state))
            {
                return null;
            }
            return this[state];
        }

        private MigrationProgressItem ResolveItem(Enum state)
        {
            return this[state];
        }

        public void StartToolProgress(Enum state)
        {
            MigrationProgressItem item = ResolveItem(state);
            if (item != null)
            {
                item.Status = MigrationProgressItemStatus.Running;
                InvokeProgressChanged(item);
            }
        }

        public void PauseToolProgress(Enum state)
        {
            MigrationProgressItem item = ResolveItem(state);
            if (item != null)
            {
                item.Status = MigrationProgressItemStatus.Paused;
                InvokeProgressChanged(item);
            }
        }

        public void UpdateToolProgress(Type statesType, InvToolContainers.ResponseToolStatus status)
        {
            // Operations are numbered from 1, and operation n is matched to the n-th value of
            // Enum.GetValues(statesType), so the enum's value order must follow the tool's
            // operation order. A raw value of -1 leaves that state untouched.
            for (int index = 1; index <= status.TotalOperations; index++)
            {
                short progress = status.OperationProgress[index - 1];
                if (progress != -1)
                {
                    Enum state = (Enum)Enum.GetValues(statesType).GetValue(index - 1);
                    MigrationProgressItem item = ResolveItem(state);
                    if (item != null)
                    {
                        if (item.SeparateImageMode)
                        {
                            // Raw progress is in tenths of a percent. With progress 500, disks 2
                            // and currentDisk 1: 500/10/2 = 25, plus 100*1/2 = 50, giving 75.
                            // Disks set to 0 would give an infinite or NaN float, not an
                            // exception.
                            item.Percentage = (float) progress/10/disks + 100f*currentDisk/disks;
                        }
                        else
                        {
                            item.Percentage = (float) progress/10;
                        }
                        
                        // Only the operation the tool reports as current becomes Running and gets
                        // its text; every other reported operation is marked Paused.
                        if (index == status.CurrentOperationId)
                        {
                            item.Status = MigrationProgressItemStatus.Running;
                            item.Info = status.CurrentOperationString;
                        }
                        else
                        {
                            item.Status = MigrationProgressItemStatus.Paused;
                        }
                        InvokeProgressChanged(item);
                    }
                }
            }
        }

        public void UpdateToolProgress(Enum state, float percentage, string info)
        {
            MigrationProgressItem item = ResolveItem(state);
            if (item != null)
            {
                item.Percentage = percentage;
                item.Info = info;
                InvokeProgressChanged(item);
            }
        }

        public void CompleteToolProgress(Enum state, MigrationProgressItemStatus status)
        {
            // A success looks the item up directly; any other status goes through GetItem, which
            // also requires the state to be in statesSequence.
            MigrationProgressItem item = status == MigrationProgressItemStatus.Succeeded ? ResolveItem(state) : GetItem(state);
            if (item != null)
            {
                item.Status = status;
                InvokeProgressChanged(item);
            }
        }

        public void CompleteToolProgress(Type statesType, MigrationProgressItemStatus status)
        {
            foreach (Enum state in Enum.GetValues(statesType))
            {
                CompleteToolProgress(state, status);
            }
        }
    }
}
