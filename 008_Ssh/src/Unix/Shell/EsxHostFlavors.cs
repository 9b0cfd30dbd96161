/*
 * Host flavor values where Esx3xx and All both equal Esx300 | Esx301, and Esx2xx is zero.
 */
using Zalvitec.Ssh;
using Zalvitec.Unix.FileSystem;

namespace Zalvitec.Unix.Shell
{
    public enum EsxHostFlavors { Esx2xx = 0x00, Esx300 = 0x01, Esx301 = 0x02, Esx3xx = Esx300 | Esx301, All = Esx3xx }
}
