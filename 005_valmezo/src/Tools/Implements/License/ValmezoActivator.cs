/*
 * Handles license activation for this product on top of ProductActivator. It reads the serial
 * number and license-service settings from HKLM, falling back to user settings and an older key,
 * and queries the local or remote license service for license information. The feature flags are
 * then derived from that information's restriction mask. Activation exchanges marshalled
 * structures over one protocol session, which InitConnection opens lazily and keeps reusing.
 * Changing the service type or location drops that handle so the next call reconnects. The feature
 * flags keep their initial values, with trial on, until GetLicenseInfo succeeds.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using Dravelin.SharedCore.License;
using Dravelin.SharedCore.License.Enums;
using Dravelin.SharedCore.License.Containers;
using Dravelin.SharedCore.Protocols;
using Microsoft.Win32;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.Valmezo.Client;

namespace Dravelin.Valmezo.Client.Tools.Implements.License
{
    class ValmezoActivator : ProductActivator
    {
        #region Static data
        /// <summary>
        /// Unmanaged buffer sizes for the marshalled structures. ActivationResponseSize is the
        /// structure sent by SetActivationResponse, and ActivationRequestSize is the reply read by
        /// GetActivationRequest.
        /// </summary>
        static readonly int ActivationResponseSize = Marshal.SizeOf(typeof(LicenseProtocolAskSetActivation));
        static readonly int LicenseInformationSize = Marshal.SizeOf(typeof(LicenseProtocolResponseLicenseInfo));
        static readonly int ActivationRequestSize  = Marshal.SizeOf(typeof(LicenseProtocolResponseGetActivation));
        static readonly int ActivationResultSize   = Marshal.SizeOf(typeof(LicenseProtocolResponseSetActivation));

        /// <summary>
        /// Returned by Urls for online activation.
        /// </summary>
        static readonly string[] urls = new string[]{
        "http://www.licensing.example/trial/serial_all.do",
        "http://www.licensing.example/store/serial_all.do",
        "http://www.licensing.example/vcstore/serial_all.do",
        };

        /// <summary>
        /// Differs from ProductRegistryKey only by the trailing backslash. GetRegistryValue only
        /// opens it for reading, as a fallback source.
        /// </summary>
        static readonly string ProductWorkRegistryKey = string.Format(@"Software\{0}\vConverter\", InvApplication.Company);


        /// <summary>
        /// The key that is read, created and written for all license values under HKLM.
        /// </summary>
        static readonly string ProductRegistryKey = string.Format(@"Software\{0}\vConverter", InvApplication.Company);

        static readonly string SerialNumberRegistryValueName = "SerialNumber";
        static readonly string RegisteredToRegistryValueName = "RegisteredTo";

        static readonly string UseUpstreamRegistryValueName = "Upstream";
        static readonly string UpstreamServerRegistryValueName = "Server";

        /// <summary>
        /// Process-wide caches shared by every instance. They are filled on first read and replaced
        /// on write, and are never cleared, so registry changes made elsewhere are not seen
        /// afterwards.
        /// </summary>
        static string cachedSerialNumber = null;
        static string cachedRegisteredTo = null;

        #endregion


        #region Member data
        /// <summary>
        /// Set by GetLicenseInfo from the restriction mask; the public feature properties combine
        /// these flags.
        /// </summary>
        bool esxEnable = false;
        bool xenEnable = false;
        bool coldMigrationEnable = false;

        bool trial = true;
        bool disasterRecovery = false;
        bool perSocketEnabled = false;

        /// <summary>
        /// Zero means no open session; InitConnection opens one and stores its handle here.
        /// </summary>
        IntPtr protocolSession = IntPtr.Zero;
        #endregion

        public ValmezoActivator()
        {
        }

        /// <summary>
        /// Forgets the current handle without releasing anything, so the next InitConnection opens
        /// a new session.
        /// </summary>
        private void ResetProtocolSessionId()
        {
            protocolSession = new IntPtr(0);
        }
        #region ProductActivator Members

        /// <summary>
        /// Returns product's id
        /// </summary>
        protected override short ProductId
        {
            get { return (short)Dravelin.SharedCore.License.Enums.ProductId.Valmezo1_1; }
        }

        /// <summary>
        /// URLs to be used for online activation
        /// </summary>
        public override string[] Urls
        {
            get { return urls; }
        }

        /// <summary>
        /// Retrieves license info
        /// </summary>
        /// <returns>license's info</returns>
        public override ILicenseInfo GetLicenseInfo()
        {

            // Migrates the deprecated user settings first, so the service type and location read
            // below come from the registry.
            CopyOldSettings();

            // Require serial number
            if (string.IsNullOrEmpty(SerialNumber))
            {
                LicenseServerResponseCode responseCode = LicenseServerResponseCode.NumberIsEmpty;
                // Translation keys have the form `<enum type name>_<value name>`, the same scheme
                // as every other error in this class.
                throw new ProductActivationException(Translator.GetString(responseCode.GetType().Name + "_" + responseCode.ToString()), responseCode);
            }

            // The buffer is freed in the finally block on every path, including each throw below.
            IntPtr licenseInfo_RawData = Marshal.AllocCoTaskMem(LicenseInformationSize);
            try
            {
                // Send GETINFO request to license server
                string licenseServerLocation = ".";
                if ( ActivationServiceType == (int)ServiceLocation.Remote && !string.IsNullOrEmpty(ActivationServiceLocation) )
                {
                    licenseServerLocation = ActivationServiceLocation;
                }
                LicenseServerResponseCode licenseInfo_ResponseCode = (LicenseServerResponseCode)InvProtocol.GetClientLicenseInfo(
                    InvUtility.eMigratePC, 
                    SerialNumber, 
                    licenseServerLocation,
                    licenseInfo_RawData);
                // There are two levels of checking: first the call's return code, then the
                // response code inside the returned structure.
                if (licenseInfo_ResponseCode != LicenseServerResponseCode.Success)
                {
                    Log.ErrorFormat("Failed to GetLicenseInfo : {0}", licenseInfo_ResponseCode.ToString());
                    throw new ProductActivationException(
                        Translator.GetString(licenseInfo_ResponseCode.GetType().Name + "_" + licenseInfo_ResponseCode.ToString()), 
                        licenseInfo_ResponseCode);
                }

                // Opens the session that later protocol calls use. It throws if the connection
                // fails, so this method can fail even after the license info has arrived.
                InitConnection();

                LicenseProtocolResponseLicenseInfo licenseInfo1 =
                    (LicenseProtocolResponseLicenseInfo)Marshal.PtrToStructure(licenseInfo_RawData, typeof(LicenseProtocolResponseLicenseInfo));
                if (licenseInfo1.ResponseCode != LicenseServerResponseCode.Success)
                {
                    Log.ErrorFormat("License information is failed : {0}", licenseInfo1.ResponseCode.ToString());
                    LicenseServerResponseCode responseCode = licenseInfo1.ResponseCode;
                    throw new ProductActivationException(
                        Translator.GetString(responseCode.GetType().Name + "_" + responseCode.ToString()), 
                        responseCode);
                }

                ClientLicenseInformation result = new ClientLicenseInformation();
                result.TrialDaysLeft = licenseInfo1.TrialDaysLeft;
                result.TrialDaysTotal = licenseInfo1.TrialDaysTotal;
                // The counters arrays hold remaining amounts, the countersInitial arrays hold
                // totals, and both are indexed by counter type.
                result.MigrationsCountLeft = licenseInfo1.counters[(int)LicenseCounterType.NumberOfMachines];
                result.MigrationsCountTotal = licenseInfo1.countersInitial[(int)LicenseCounterType.NumberOfMachines];
                result.PerSocketCountInitial = licenseInfo1.countersInitial[(int)LicenseCounterType.NumberOfCPU];
                result.PerSocketCount       = licenseInfo1.counters[(int)LicenseCounterType.NumberOfCPU];
                result.MegabytesPerMigration = licenseInfo1.parameters[(int)LicenseParameterType.MegabytesPerMachine];
                result.RestrictionMask = (LicenseEnums.LicenseRestrictionMask)licenseInfo1.RestrictionMask;
                result.SourceSystemsCount = licenseInfo1.sourceSystemsCount;
                // The whole byte array is decoded as UTF-8.
                result.RegisteredTo = Encoding.UTF8.GetString(licenseInfo1.registeredTo);

                // Simple serial number type detection by restriction mask.
                bool previousEsxValue = esxEnable;
                // Tests a single mask bit. When the ESX, Xen or cold-migration flag changes, the
                // main form is told to update, if it exists.
                esxEnable = (result.RestrictionMask & LicenseEnums.LicenseRestrictionMask.RestrictEnableEsxDirectOutput) ==
                                      LicenseEnums.LicenseRestrictionMask.RestrictEnableEsxDirectOutput;
                if (previousEsxValue != esxEnable && Program.mainForm != null)
                {
                    Program.mainForm.Update();
                }

                bool previousXenValue = xenEnable;
                xenEnable = (result.RestrictionMask & LicenseEnums.LicenseRestrictionMask.RestrictEnableXenDirectOutput) ==
                                      LicenseEnums.LicenseRestrictionMask.RestrictEnableXenDirectOutput;
                if (previousXenValue != xenEnable && Program.mainForm != null)
                {
                    Program.mainForm.Update();
                }

                bool previousColdMigrationValue = coldMigrationEnable;
                coldMigrationEnable = (result.RestrictionMask & LicenseEnums.LicenseRestrictionMask.RestrictEnableColdMigration) ==
                                      LicenseEnums.LicenseRestrictionMask.RestrictEnableColdMigration;
                if (previousColdMigrationValue != coldMigrationEnable && Program.mainForm != null)
                {
                    Program.mainForm.Update();
                }
                // Trial also turns on ColdMigrationEnabled, whatever the cold-migration bit says.
                this.trial = (result.RestrictionMask & LicenseEnums.LicenseRestrictionMask.TrialLicenseType) ==
                                      LicenseEnums.LicenseRestrictionMask.TrialLicenseType;

                this.perSocketEnabled = (result.RestrictionMask & LicenseEnums.LicenseRestrictionMask.RestrictPerSocketLicensing) ==
                                      LicenseEnums.LicenseRestrictionMask.RestrictPerSocketLicensing;

                // Continuous protection is on whenever the license counts at least one source
                // system.
                this.disasterRecovery = result.SourceSystemsCount > 0;

                return result;
            }
            finally
            {
                // Clean up
                Marshal.FreeCoTaskMem(licenseInfo_RawData);
            }
        }

        private void CopyOldSettings()
        {
            MoveOldRemoteSettings();
        }

        /// <summary>
        /// Copies license settings from UserSettings to Registry, if it needed.
        /// </summary>
        private void MoveOldRemoteSettings()
        {
            // The value 100 marks the deprecated type as already migrated. It is copied only while
            // the registry type is still Local. Writing through the properties resets the session
            // if the value changes.
            if (ActivationServiceType == (int)ServiceLocation.Local&& UserSettings.Current.ActivationServiceTypeDeprecated != 100)
            {
                ActivationServiceType = UserSettings.Current.ActivationServiceTypeDeprecated;
                UserSettings.Current.ActivationServiceTypeDeprecated = 100;
                UserSettings.Current.Save();
            }
            // A non-empty deprecated location is copied and then cleared, so this runs once. Each
            // copy saves the user settings immediately.
            if (!string.IsNullOrEmpty(UserSettings.Current.ActivationServiceLocationDeprecated))
            {
                ActivationServiceLocation = UserSettings.Current.ActivationServiceLocationDeprecated;
                UserSettings.Current.ActivationServiceLocationDeprecated = string.Empty;
                UserSettings.Current.Save();
            }
        }


        /// <summary>
        /// Sends GETAKTIVATIONREQUEST command to the license server
        /// </summary>
        /// <returns>response code and activation request string</returns>
        protected override LicenseProtocolResponseGetActivation GetActivationRequest()
        {
            // Opens the session if needed, sends the request code and reads a fixed-size reply. A
            // failed send or receive is reported as CantConnectToLicenseServer, and a non-success
            // code inside the reply is reported as that code.
            InitConnection();

            // Send activation command
            if (InvProtocol.SendProtocolAsk(protocolSession, (short)LicenseServerAskCode.GetActivationRequest) == 0)
            {
                Log.Error("GetActivationRequest: SendProtocolAsk failed");
                LicenseServerResponseCode exception = LicenseServerResponseCode.CantConnectToLicenseServer;
                throw new ProductActivationException(
                    Translator.GetString(exception.GetType().Name + "_" + exception.ToString()),
                    exception);
            }

            // Receive response
            IntPtr action_ptr = Marshal.AllocCoTaskMem(ActivationRequestSize);
            try
            {
                if (InvProtocol.GetProtocolResponse(protocolSession, action_ptr, ActivationRequestSize) == 0)
                {
                    Log.Error("GetActivationRequest: Couldn't get response");
                    LicenseServerResponseCode exception = LicenseServerResponseCode.CantConnectToLicenseServer;
                    throw new ProductActivationException(
                        Translator.GetString(exception.GetType().Name + "_" + exception.ToString()), exception);
                }

                LicenseProtocolResponseGetActivation activationRequest =
                    (LicenseProtocolResponseGetActivation)Marshal.PtrToStructure(action_ptr, typeof(LicenseProtocolResponseGetActivation));
                if (activationRequest.ResponseCode != LicenseServerResponseCode.Success)
                {
                    Log.ErrorFormat("Activation request is invalid : {0}", activationRequest.ResponseCode);
                    LicenseServerResponseCode exception = activationRequest.ResponseCode;
                    throw new ProductActivationException(
                        Translator.GetString(exception.GetType().Name + "_" + exception.ToString()), exception);
                }

                return activationRequest;
            }
            finally
            {
                Marshal.FreeCoTaskMem(action_ptr);
            }
        }

        /// <summary>
        /// Activates the product via internet
        /// </summary>
        /// <param name="url">registration URL</param>
        /// <param name="serialNumber">serial number</param>
        /// <param name="proxySettings">proxy settings</param>
        public override void ActivateViaInternet(string url, string serialNumber, ProxySettings proxySettings)
        {
            // The serial number is stored only after the base activation returns; if it throws,
            // the registry and cache are unchanged.
            base.ActivateViaInternet(url, serialNumber, proxySettings);

            // Write serial number to registry 
            Log.Info("Online activation");
            WriteSerialNumberToRegistry(serialNumber);
        }

        /// <summary>
        /// Activates the product from the response file
        /// </summary>
        /// <param name="serialNumber">serial number</param>
        /// <param name="file">the full path of the response file to be used</param>
        public override void ActivateFromResponseFile(string file, string serialNumber)
        {
            // As with online activation, the serial number is stored only once the base call
            // succeeds.
            base.ActivateFromResponseFile(file, serialNumber);

            // Write serial number to registry 
            Log.Info("Offline activation");
            WriteSerialNumberToRegistry(serialNumber);
        }

        /// <summary>
        /// Sets license service type to "Remote" and sets license remote server host
        /// </summary>
        /// <param name="host">remote license server host</param>
        /// <param name="serialNumber">serial number</param>
        public override void RemoteActivation(string host, string serialNumber)
        {
            // Validates the serial number against the given host before changing any settings. On
            // failure, the service type, location and serial number stay as they were.
            IntPtr licenseInfo_RawData = Marshal.AllocCoTaskMem(LicenseInformationSize);
            try
            {
                LicenseServerResponseCode licenseInfo_ResponseCode = (LicenseServerResponseCode)InvProtocol.GetClientLicenseInfo(
                    InvUtility.eMigratePC, 
                    serialNumber, 
                    host,
                    licenseInfo_RawData);
                if (licenseInfo_ResponseCode != LicenseServerResponseCode.Success)
                {
                    Log.ErrorFormat("Failed to GetLicenseInfo : {0}", licenseInfo_ResponseCode.ToString());
                    throw new ProductActivationException(
                        Translator.GetString(licenseInfo_ResponseCode.GetType().Name + "_" + licenseInfo_ResponseCode.ToString()),
                        licenseInfo_ResponseCode);
                }

                // Set license service to remote
                ActivationServiceType = (int)ServiceLocation.Remote;
                ActivationServiceLocation = host;

                // Write serial number to registry
                Log.Info("Remote activation to " + host);
                WriteSerialNumberToRegistry(serialNumber);
            }
            finally
            {
                Marshal.FreeCoTaskMem(licenseInfo_RawData);
            }
        }

        /// <summary>
        /// Retrieves the activation request for the product license
        /// </summary>
        public LicenseProtocolResponseGetActivation ActivationRawData
        {
            get
            {
                // Each read performs a full protocol round trip, and can throw like
                // GetActivationRequest.
                return GetActivationRequest();
            }
        }

        /// <summary>
        /// Sends SETACTIVATIONRESPONSE command to the license server
        /// </summary>
        /// <param name="activationResponse">activation's response</param>
        protected override void SetActivationResponse(LicenseProtocolAskSetActivation activationResponse)
        {
            // Uses two separate buffers: the request is marshalled and sent first, and then the
            // result is read. Each buffer is freed in its own finally block.
            InitConnection();

            IntPtr responseRawData = Marshal.AllocCoTaskMem(ActivationResponseSize);
            try
            {
                // Send SetActivationResponse command
                Marshal.StructureToPtr(activationResponse, responseRawData, false);
                if (InvProtocol.SendProtocolAskEx(protocolSession, responseRawData, ActivationResponseSize) == 0)
                {
                    Dravelin.SharedCore.Common.Log.Error("SetActivationResponse : SendProtocolAsk failed");
                    LicenseServerResponseCode exception = LicenseServerResponseCode.CantConnectToLicenseServer;
                    throw new ProductActivationException(
                        Translator.GetString(exception.GetType().Name + "_" + exception.ToString()),
                        exception);
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(responseRawData);
            }

            // Receive activation result
            IntPtr responseResult = Marshal.AllocCoTaskMem(ActivationResultSize);
            try
            {
                if (InvProtocol.GetProtocolResponse(protocolSession, responseResult, ActivationResultSize) == 0)
                {
                    Dravelin.SharedCore.Common.Log.Error("SetActivationResponse : GetProtocolResponse failed");
                    LicenseServerResponseCode exception = LicenseServerResponseCode.CantConnectToLicenseServer;
                    throw new ProductActivationException(
                        Translator.GetString(exception.GetType().Name + "_" + exception.ToString()), exception);
                }

                LicenseProtocolResponseSetActivation activationResult =
                    (LicenseProtocolResponseSetActivation)Marshal.PtrToStructure(responseResult, typeof(LicenseProtocolResponseSetActivation));
                if (activationResult.ResponseCode != LicenseServerResponseCode.Success)
                {
                    Log.ErrorFormat("Activation request is invalid : {0}", activationResult.ResponseCode);
                    LicenseServerResponseCode exception = activationResult.ResponseCode;
                    throw new ProductActivationException(Translator.GetString(exception.GetType().Name + "_" + exception.ToString()), exception);
                }
            }
            finally
            {
                Marshal.FreeCoTaskMem(responseResult);
            }
        }
        #endregion

        #region Private members
        /// <summary>
        /// Initializes connection with the license server
        /// </summary>
        void InitConnection()
        {
            // An open session is reused; only ResetProtocolSessionId makes this open a new one.
            if (protocolSession != IntPtr.Zero)
            {
                return;
            }
            
            string deviceFilePath = ".";
            // "." means the local machine; for Remote the stored location is used as it is.
            if ( ActivationServiceType == (int)ServiceLocation.Remote)
            {
                deviceFilePath = ActivationServiceLocation;
            }
            
            if (InvProtocol.InitProtocolClient(InvUtility.eMigratePC, deviceFilePath, string.Empty, (int)LicenseProtocol.LicensePortNoDSR, out protocolSession) == 0)
            {
                LicenseServerResponseCode exception = LicenseServerResponseCode.CantConnectToLicenseServer;
                throw new ProductActivationException(
                    Translator.GetString(exception.GetType().Name + "_" + exception.ToString()),
                    exception);
            }
        }
        #endregion

        #region Serial Number
        /// <summary>
        /// Writes in reqistry specified field of serial number key
        /// </summary>
        /// <param name="serialNumber">field value</param>
        static void WriteSerialNumberToRegistry(string serialNumber)
        {
            // Updating the cache lets SerialNumber return the new value without reading the
            // registry again.
            SetRegistryValue(SerialNumberRegistryValueName, serialNumber);
            cachedSerialNumber = serialNumber;
        }

        public static void WriteRegisteredToToRegistry(string userName)
        {
            SetRegistryValue(RegisteredToRegistryValueName, userName);
            cachedRegisteredTo = userName;
        }

        /// <summary>
        /// Reads a value from registry
        /// </summary>
        static string GetRegistryValue(string valueName, string valueWorkName)
        {
            // CreateSubKey opens the key, or creates it, with write access. If the value is
            // missing, the serial number falls back to UserSettings.SerialNumber and every other
            // name to UserSettings.RegisteredTo. If that is empty, the value named valueWorkName
            // in the old key is used; a null name reads that key's default value. Any non-null
            // result, including an empty string from user settings, is written back so later reads
            // find it directly.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProductRegistryKey))
            {
                string valueString = (string)key.GetValue(valueName, null);
                if (valueString == null)
                {
                    if (valueName == SerialNumberRegistryValueName)
                    {
                        valueString = UserSettings.Current.SerialNumber;
                    }
                    else
                    {
                        valueString = UserSettings.Current.RegisteredTo;
                    }

                    if (string.IsNullOrEmpty(valueString))
                    {
                        using (RegistryKey keyOld = Registry.LocalMachine.OpenSubKey(ProductWorkRegistryKey))
                        {
                            if (keyOld != null)
                            {
                                valueString = (string)keyOld.GetValue(valueWorkName, null);
                            }
                        }
                    }
                    if (valueString != null)
                    {
                        key.SetValue(valueName, valueString, RegistryValueKind.String);
                    }
                }
                return valueString;
            }
        }

        /// <summary>
        /// Sets a value to registry
        /// </summary>
        /// <param name="valueName">field name</param>
        /// <param name="value">field value</param>
        static void SetRegistryValue(string valueName, string value)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProductRegistryKey))
            {
                key.SetValue(valueName, value, RegistryValueKind.String);
            }
        }

        /// <summary>
        /// Gets serial number
        /// </summary>
        public override string SerialNumber
        {
            // If the registry and fallbacks give nothing, the serial number becomes 24 '0'
            // characters, matching SerialNumberSize. That placeholder is cached like a real number
            // until WriteSerialNumberToRegistry replaces it.
            get
            {
                if (cachedSerialNumber == null)
                {
                    cachedSerialNumber = GetRegistryValue(SerialNumberRegistryValueName, null);

                    if (string.IsNullOrEmpty(cachedSerialNumber))
                    {
                        StringBuilder emptySerialNumberBuilder = new StringBuilder(24);
                        for (int i = 0; i < emptySerialNumberBuilder.Capacity; ++i)
                        {
                            emptySerialNumberBuilder.Append('0');
                        }
                        cachedSerialNumber = emptySerialNumberBuilder.ToString();
                    }
                }
                return cachedSerialNumber;
            }
        }


        /// <summary>
        /// Gets value indicating whether remote license server is allowed
        /// </summary>
        public override bool AllowRemoteService
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets/Sets license subsystem type (host/remote)
        /// </summary>
        public override int ActivationServiceType
        {
            // Read from the registry on every access, not cached. A missing or empty value means
            // Local; anything else is parsed as an integer.
            get
            {
                string serviceType = GetRegistryValue(UseUpstreamRegistryValueName, null);
                if ( string.IsNullOrEmpty(serviceType) )
                {
                    return (int)ServiceLocation.Local;
                }
                return Convert.ToInt32(serviceType);
            }
            set
            {
                // Compares with the stored value before writing, so the session is reset only on
                // an actual change. The value is written in either case.
                if ( value != ActivationServiceType )
                {
                    this.ResetProtocolSessionId();
                }
                SetRegistryValue(UseUpstreamRegistryValueName, value.ToString());
            }
        }
        /// <summary>
        /// Gets/Sets remote license server host
        /// </summary>
        public override string ActivationServiceLocation
        {
            get
            {
                return GetRegistryValue(UpstreamServerRegistryValueName, null);
            }
            set
            {
                // A missing stored location also counts as a change and resets the session.
                if (ActivationServiceLocation == null || !ActivationServiceLocation.Equals(value))
                {
                    this.ResetProtocolSessionId();
                }
                SetRegistryValue(UpstreamServerRegistryValueName, value);
            }
        }

        public static string RegisteredTo
        {
            get
            {
                if (cachedRegisteredTo == null)
                {
                    // Passes its own value name as the old-key name, so the fallback reads the old
                    // key's "RegisteredTo" value.
                    cachedRegisteredTo = GetRegistryValue(RegisteredToRegistryValueName, RegisteredToRegistryValueName);
                }

                return cachedRegisteredTo;
            }
        }
        #endregion

        /// <summary>
        /// Equals the length of the all-zero placeholder built in SerialNumber.
        /// </summary>
        public static int SerialNumberSize
        {
            get
            {
                return 24;
            }
        }

        public bool EsxEnabled
        {
            get
            {
                // Per socket licensing also allows ESX output.
                return esxEnable || perSocketEnabled;
            }
        }

        public bool XenEnabled
        {
            get
            {
                // Per socket licensing disables Xen output.
                return xenEnable && !perSocketEnabled;
            }
        }

        public bool ColdMigrationEnabled
        {
            get
            {
                // Every trial license allows cold migration.
                return coldMigrationEnable || this.Trial;
            }
        }

        public bool Trial
        {
            get
            {
                return trial;
            }
        }

        public bool ContinuousProtectionEnabled
        {
        get
            {
                // True when the last license info listed at least one source system.
                return disasterRecovery;
            }
        }

        public bool PerSocketEnabled
        {
            get
            {
                return perSocketEnabled;
            }
        }

        public override bool RemoteServiceOnly
        {
            get
            {
                // Reports only what VmRunningChecker.OnVmRunning returns.
                return VmRunningChecker.OnVmRunning();
            }
        }
    }
}
