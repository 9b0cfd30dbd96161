/*
 * A named ComputerObject carrying two memory counters, a commit limit and a committed amount, as
 * plain settable longs with no validation and no relation enforced between them.
 */
using System;

namespace Dravelin.SharedCore.Computer
{
    public class Memory:ComputerObject
    {
	    private long commitLimit;

        public long CommitLimit
        {
            get { return this.commitLimit; }
            set { this.commitLimit = value; }
        }

        private long committedBytes; 

        public long CommittedBytes
        {
            get { return this.committedBytes; }
            set { this.committedBytes = value; }
        }

        public Memory(string name):base(name)
        {
            
        }
    }
}
