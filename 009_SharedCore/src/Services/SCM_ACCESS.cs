/*
 * Access rights for opening the Windows service control manager, as flags that combine with |.
 */
using System;

namespace Dravelin.SharedCore.Services
{
    [Flags]
    public enum SCM_ACCESS : uint
    {

        SC_MANAGER_CONNECT = 0x0001,

        SC_MANAGER_CREATE_SERVICE = 0x0002,

        SC_MANAGER_ENUMERATE_SERVICE = 0x0004,

        SC_MANAGER_LOCK = 0x0008,

        SC_MANAGER_QUERY_LOCK_STATUS = 0x0010,

        SC_MANAGER_MODIFY_BOOT_CONFIG = 0x0020,

        /// <summary>
        /// 0xf003f is the standard rights 0xf0000 plus all six bits above, 0x3f; GENERIC_ALL
        /// repeats this value, so both names share it.
        /// </summary>
        SC_MANAGER_ALL_ACCESS = 0xf003f,

        GENERIC_READ = 0x20014,

        GENERIC_WRITE = 0x20022,

        GENERIC_EXECUTE = 0x20009,

        GENERIC_ALL = 0xf003f

    }
}
