/*
 * Holds the single loaded virtual disk driver in a static field guarded by one lock. Load loads
 * the driver from a path, opens it and stores the new instance as current. Handle, Current and
 * Unload all throw once the driver is gone. Since C# lock is re-entrant, Unload can call dispose
 * while already holding the lock.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Microsoft.Win32.SafeHandles;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;



namespace Dravelin.Shared.Tools.Mount {
    public class MountToolInitializer {}
    public class VirtualDiskDriver : IDisposable {
        static object @lock = new object();
        static VirtualDiskDriver current;
        unsafe void* driver;

        unsafe VirtualDiskDriver(void* driver) {
            this.driver = driver;
        }

        internal unsafe void* Handle {
            get {
                lock(@lock) {
                    // A handle cleared by dispose gives InvalidOperationException here instead of
                    // a null pointer being returned.
                    void* driver = this.driver;
                    if (driver == null)
                        throw new InvalidOperationException("driver has been unloaded");
                    return driver;
                }
            }
        }

        public static unsafe void Load(string path) {
            lock(@lock) {
                void* driver = null;
                uint hr;

                // fixed pins the string and passes a pointer to its null-terminated characters.
                // OpenDiskDriver runs only if loading returned 0, and either failure code ends up
                // in the exception.
                fixed (char* p = path)
                    hr = Module1.LoadDiskDriver(p);
                if (hr == 0)
                    hr = Module1.OpenDiskDriver(&driver);
                if (hr != 0)
                    throw new System.ComponentModel.Win32Exception(unchecked((int)hr), "can't load driver");
                current = new VirtualDiskDriver(driver);
            }
        }

        public static unsafe void Unload() {
            lock(@lock) {
                if (current == null)
                    throw new InvalidOperationException("driver not loaded");
                current.dispose();
            }
        }

        public static VirtualDiskDriver Current {
            get {
                lock(@lock) {
                    if (current == null)
                        throw new InvalidOperationException("driver not loaded");
                    return current;
                }
            }
        }

        unsafe void dispose() {
            lock(@lock) {
                // The null check makes repeated dispose calls do nothing. current is cleared only
                // when it still refers to this instance.
                if (this.driver != null) {
                    Module1.UnloadDiskDriver(this.driver, 0);
                    this.driver = null;
                    if (current == this)
                        current = null;
                }
            }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing) {
            if (disposing)
                dispose();
        }

        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
