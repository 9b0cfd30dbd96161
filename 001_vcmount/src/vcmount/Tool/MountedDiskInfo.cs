/*
 * Snapshot of one mounted image's details, built from the driver's data by DiskImage.GetMountInfo
 * and not changed afterwards.
 */
using System;
using System.Runtime;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.Security.Permissions;
using System.Collections.Generic;

namespace Dravelin.Shared.Tools.Mount {
    public class MountedDiskInfo {
        private string path;
        private List<Guid> guids;
        private bool readOnly;

        internal MountedDiskInfo(string path, List<Guid> guids, [MarshalAs(UnmanagedType.U1)]bool readOnly) {
            this.path = path;
            this.guids = guids;
            this.readOnly = readOnly;
        }

        public string ImagePath {
            get {
                return path;
            }
        }

        /// <summary>
        /// AsReadOnly wraps the stored list without copying it, so callers can read the GUIDs but
        /// cannot add or remove entries.
        /// </summary>
        public IList<Guid> VolumeGuids {
            get {
                return guids.AsReadOnly();
            }
        }

        public bool ReadOnly {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                return readOnly;
            }
        }
    }
}
