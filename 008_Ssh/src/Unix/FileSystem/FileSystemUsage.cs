/*
 * Holds usage figures for one file system (total, available and used amounts plus a use
 * percentage), together with its name and mount point, and clones itself field by field.
 */
using System;

namespace Zalvitec.Unix.FileSystem {
    [Serializable]
    public class FileSystemUsage : ICloneable {
        private long _Total;
        private long _Available;
        private long _Used;
        private double _UsePercent;
        private string _FileSystem;
        private string _MountedOn;

        public FileSystemUsage() {
            // The numeric fields start at -1 and the strings at empty, so -1 means the figure has
            // not been assigned yet.
            _Total = -1;
            _Available = -1;
            _Used = -1;
            _UsePercent = -1;
            _MountedOn = string.Empty;
            _FileSystem = string.Empty;
        }

        public FileSystemUsage(string fileSystem) : this() {
            _FileSystem = fileSystem;
        }

        public long Total {
            get { return _Total; }
            set { _Total = value; }
        }

        public long Available {
            get { return _Available; }
            set { _Available = value; }
        }

        public long Used {
            get { return _Used; }
            set { _Used = value; }
        }

        public double UsePercent {
            get { return _UsePercent; }
            set { _UsePercent = value; }
        }

        public string FileSystem {
            get { return _FileSystem; }
            set { _FileSystem = value; }
        }

        public string MountedOn {
            get { return _MountedOn; }
            set { _MountedOn = value; }
        }

        public object Clone() {
            // The parameterless constructor runs first and the initializer then overwrites every
            // field, so the copy matches the source exactly; string fields are shared references,
            // which strings being immutable makes harmless.
            return new FileSystemUsage {
                                           _Available = _Available,
                                           _FileSystem = _FileSystem,
                                           _MountedOn = _MountedOn,
                                           _Total = _Total,
                                           _Used = _Used,
                                           _UsePercent = _UsePercent
                                       };
        }
    }
}
