/*
 * Holds the target VM format and the disk adapter type for a migration. The constructor chooses
 * the format from whether ESX is enabled. Clone gives an independent copy, since both fields are
 * value types.
 */
using System;

namespace Dravelin.SharedCore.Tools.Implementation.Migration.Common
{
    [Serializable]
    public class X2VMigrationOptions : ICloneable
    {
        private Dravelin.SharedCore.Computer.VmType vmType;
        private Dravelin.SharedCore.Computer.AdapterType adapterType = Dravelin.SharedCore.Computer.AdapterType.Ide;

        /// <summary>
        /// Chooses VMFS when ESX is enabled and Vmware otherwise; the adapter type starts as Ide in
        /// both cases.
        /// </summary>
        public X2VMigrationOptions(bool esxEnabled)
        {
            if (esxEnabled)
            {
                vmType = Dravelin.SharedCore.Computer.VmType.VMFS;
            }
            else
            {
                vmType = Dravelin.SharedCore.Computer.VmType.Vmware;
            }
        }

        public Dravelin.SharedCore.Computer.VmType VmType
        {
            get { return vmType; }
            set { vmType = value; }
        }

        public Dravelin.SharedCore.Computer.AdapterType AdapterType
        {
            get { return adapterType; }
            set { adapterType = value; }
        }
        
        #region ICloneable Members
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        #endregion
    }
}
