using System;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Esx;

namespace Dravelin.SharedCore.Xen
{
    /// <summary>
    /// Server (Xen) information.
    /// </summary>
    [Serializable]
    public class XenServerInfo : ServerInfo
    {
        /// <summary>
        /// Xen sdk port
        /// </summary>
        protected int xenSDKPort = 443;

         /// <summary>
         /// Initializes a new instance of the <see cref="XenServerInfo"/> class.
         /// </summary>
        public XenServerInfo()
        {
        }

        /// <summary>
        /// Device name for the next disk, from DisksCount: 0 gives "xvda" and 2 gives "xvdc". Only
        /// one letter is added, so a count of 26 or more goes past 'z'.
        /// </summary>
        public override string AttachedDiskName
        {
            get
            {
                //          xvda
                return "xvd" + (char)('a' + DisksCount);
            }
        }

        /// <summary>
        /// Only another XenServerInfo can be equal. The rest of the check, and the hash below, come
        /// from the base, so equal objects hash alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is XenServerInfo))
            {
                return false;
            }

            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

         /// <summary>
        /// Xen sdk port
        /// </summary>
        public int XenSDKPort
        {
            get { return xenSDKPort; }
        }

        #region ICloneable Members

        /// <summary>
        /// Creates copy of object.
        /// </summary>
        /// <returns>
        /// Shallow copy of object instance.
        /// </returns>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        #endregion
    }
}
