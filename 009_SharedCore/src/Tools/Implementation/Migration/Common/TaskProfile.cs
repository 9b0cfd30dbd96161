/*
 * Holds one named set of migration options, with a deep copy in Clone and a field-by-field
 * comparison in IsEquals. The plain remote user name and password are left out of serialization,
 * so only their encrypted byte arrays persist. The plain values must therefore be encrypted into
 * the byte-array properties before a profile is saved.
 */
using System;
using System.Collections.Generic;
using Dravelin.SharedCore.Security;
using Dravelin.SharedCore.Serialization;

namespace Dravelin.SharedCore.Tools.Implementation.Migration.Common
{
    /// <summary>
    /// Named set of migration options that a task takes; profiles are kept by <see cref="TaskProfilesStorage"/>.
    /// The user name and password for the ESX/Xen server are stored only encrypted
    /// (see <see cref="MigrationTask.EncryptPortableProfileData"/>).
    /// </summary>
    [Serializable]
    public class TaskProfile : ICloneable
    {
        #region Fields
        private string profileName;
        private bool isDefault;
        /// <summary>
        /// Set in every constructor, so IsEquals and Clone read it without a null check; assigning
        /// null through the property makes both of them throw.
        /// </summary>
        private X2VMigrationOptions x2vMigrationOptions;
        /// <summary>
        /// Created here so a new profile always has hardware options; IsEquals and Clone
        /// dereference it unchecked.
        /// </summary>
        private VmOptions vmOptions = new VmOptions();
        private bool autoLogon;
        private InvLogin autoLogonLogin;
        private bool badsectorsSkip;
        /// <summary>
        /// The only option on by default, so a new profile creates a virtual machine unless told
        /// otherwise.
        /// </summary>
        private bool createVm = true;
        private bool flatTargetFile;
        private bool installVmwareTools;
        private bool runVm;
        private bool stopSource;
        private bool separateImageFiles;
        private bool tryUseHotFinal;
        private bool uninstallHotFixes;
        private bool useRemoteLogin;
        /// <summary>
        /// Excluded from serialization, so after a profile is read back this is null until it is
        /// decrypted or set again.
        /// </summary>
        [NonSerialized]
        [NonSerializable]
        private string remoteUserName;
        [NonSerialized]
        [NonSerializable]
        private string remotePassword;
        /// <summary>
        /// The persisted form of the remote credentials. Clone copies only the reference, so a
        /// profile and its clone share these arrays.
        /// </summary>
        private byte[] encryptedRemoteUserName;
        private byte[] encryptedRemotePassword;
        /// <summary>
        /// Starts empty rather than null; Clone walks it with foreach and would throw if it were
        /// set to null.
        /// </summary>
        private List<ScriptPackage> scripts = new List<ScriptPackage>();
        #endregion

        #region Constructors
        /// <summary>
        /// Chains with false, so the migration options are built as for a target that is not an ESX
        /// server.
        /// </summary>
        public TaskProfile()
            : this(false)
        {
        }

        /// <param name="esxEnabled">true when the target is an ESX server.</param>
        public TaskProfile(bool esxEnabled)
        {
            x2vMigrationOptions = new X2VMigrationOptions(esxEnabled);
        }
        #endregion

        #region Properties
        public string ProfileName
        {
            get { return profileName; }
            set { profileName = value; }
        }

        public bool IsDefault
        {
            get { return isDefault; }
            set { isDefault = value; }
        }

        public X2VMigrationOptions X2VMigrationOptions
        {
            get { return x2vMigrationOptions; }
            set { x2vMigrationOptions = value; }
        }

        public VmOptions VmOptions
        {
            get { return vmOptions; }
            set { vmOptions = value; }
        }

        public bool AutoLogon
        {
            get { return autoLogon; }
            set { autoLogon = value; }
        }

        public InvLogin AutoLogonLogin
        {
            get { return autoLogonLogin; }
            set { autoLogonLogin = value; }
        }

        public bool BadsectorsSkip
        {
            get { return badsectorsSkip; }
            set { badsectorsSkip = value; }
        }

        public bool CreateVm
        {
            get { return createVm; }
            set { createVm = value; }
        }

        public bool FlatTargetFile
        {
            get { return flatTargetFile; }
            set { flatTargetFile = value; }
        }

        public bool InstallVmwareTools
        {
            get { return installVmwareTools; }
            set { installVmwareTools = value; }
        }

        public bool RunVm
        {
            get { return runVm; }
            set { runVm = value; }
        }

        public bool StopSource
        {
            get { return stopSource; }
            set { stopSource = value; }
        }

        public bool SeparateImageFiles
        {
            get { return separateImageFiles; }
            set { separateImageFiles = value; }
        }

        public bool TryUseHotFinal
        {
            get { return tryUseHotFinal; }
            set { tryUseHotFinal = value; }
        }

        public bool UninstallHotFixes
        {
            get { return uninstallHotFixes; }
            set { uninstallHotFixes = value; }
        }

        public bool UseRemoteLogin
        {
            get { return useRemoteLogin; }
            set { useRemoteLogin = value; }
        }

        /// <summary>
        /// Gets or sets the user name for the ESX/Xen server (not serialized: see <see cref="EncryptedRemoteUserName"/>).
        /// </summary>
        public string RemoteUserName
        {
            get { return remoteUserName; }
            set { remoteUserName = value; }
        }

        /// <summary>
        /// Gets or sets the password for the ESX/Xen server (not serialized: see <see cref="EncryptedRemotePassword"/>).
        /// </summary>
        public string RemotePassword
        {
            get { return remotePassword; }
            set { remotePassword = value; }
        }

        public byte[] EncryptedRemoteUserName
        {
            get { return encryptedRemoteUserName; }
            set { encryptedRemoteUserName = value; }
        }

        public byte[] EncryptedRemotePassword
        {
            get { return encryptedRemotePassword; }
            set { encryptedRemotePassword = value; }
        }

        public List<ScriptPackage> Scripts
        {
            get { return scripts; }
            set { scripts = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Tells whether the other profile has the same name and options.
        /// </summary>
        public bool IsEquals(TaskProfile other)
        {
            // Of the migration options, only VmType and AdapterType are compared. IsDefault, the
            // scripts and the encrypted arrays are not compared, but the plain remote credentials
            // are. The static Equals treats two null logins as equal and otherwise defers to the
            // login's own Equals. Example: two profiles differing only in IsDefault compare equal.
            return other != null &&
                profileName == other.profileName &&
                x2vMigrationOptions.VmType == other.x2vMigrationOptions.VmType &&
                x2vMigrationOptions.AdapterType == other.x2vMigrationOptions.AdapterType &&
                vmOptions.IsEquals(other.vmOptions) &&
                autoLogon == other.autoLogon && Equals(autoLogonLogin, other.autoLogonLogin) &&
                badsectorsSkip == other.badsectorsSkip && createVm == other.createVm &&
                flatTargetFile == other.flatTargetFile && installVmwareTools == other.installVmwareTools &&
                runVm == other.runVm && stopSource == other.stopSource &&
                separateImageFiles == other.separateImageFiles && tryUseHotFinal == other.tryUseHotFinal &&
                uninstallHotFixes == other.uninstallHotFixes && useRemoteLogin == other.useRemoteLogin &&
                remoteUserName == other.remoteUserName && remotePassword == other.remotePassword;
        }

        #region ICloneable Members
        public object Clone()
        {
            // MemberwiseClone copies the value fields and shares every reference. The three
            // mutable members that follow are then replaced, while the auto-logon login and the
            // encrypted arrays stay shared with the original.
            TaskProfile clone = (TaskProfile)MemberwiseClone();
            clone.x2vMigrationOptions = (X2VMigrationOptions)x2vMigrationOptions.Clone();
            clone.vmOptions = (VmOptions)vmOptions.Clone();
            // A new list of cloned packages lets the clone's scripts be added, removed or edited
            // without touching the original profile.
            clone.scripts = new List<ScriptPackage>();
            foreach (ScriptPackage script in scripts)
                clone.scripts.Add((ScriptPackage)script.Clone());
            return clone;
        }
        #endregion
        #endregion
    }
}
