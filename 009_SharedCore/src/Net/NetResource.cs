/*
 * Field order and types must stay as they are, because the struct is marshalled sequentially;
 * RemoteConnection.Open fills only Type and RemoteName before passing it to WNetAddConnection2.
 */
using System;
using System.Runtime.InteropServices;

namespace Dravelin.SharedCore.Net
{
    /// <summary>
    /// Network resource (the Win32 NETRESOURCE structure).
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct NetResource
    {
        public ResourceScope Scope;
        public ResourceType Type;
        public ResourceDisplayType DisplayType;
        public ResourceUsage Usage;
        public string LocalName;
        public string RemoteName;
        public string Comment;
        public string Provider;
    }
}
