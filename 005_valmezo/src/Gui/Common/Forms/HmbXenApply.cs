/*
 * Runs a sequence of connection and setup checks against a Xen host, and optionally a separate VA
 * host, on a BackgroundWorker, and shows each step's progress as an icon in a grid row. OnLoad
 * starts the worker. DoCheck then picks the Xen or VA step list based on ServerInformation.UseVa.
 * Each step marks its row Wait, then Done or Fail, and stops at the first failure. The worker also
 * stops between steps once cancellation is requested. The state and vaState fields record the last
 * step reached, and stateResult holds detail text. DoCheckComplete reads both on the UI thread to
 * show either a success message or the failing step's message.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Net;
using System.Net.Sockets;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.Xen;
using Dravelin.SharedGui.Forms;
using Dravelin.Valmezo.Client.Gui.Utils;
using Dravelin.Valmezo.Client.Gui.Misc.Controls;
using Dravelin.Transport.Sftp;
using Zalvitec.Commands;

namespace Dravelin.Valmezo.Client.Gui.Common.Forms
{
    using Common = Dravelin.SharedCore.Common;

    public class HmbXenApply : InvForm
    {
        #region Designer vars
        private IContainer                      components = null;
        private InvTextBox                      textBoxStatusMsg;
        private XenApplyProgressGridControl     applyGridControl;
        private InvButton                       buttonCancel;
        private InvGroupBox                     groupBoxStatusMessage;
        #endregion

        #region Private vars
        /// <summary>
        /// Backing field for ServerInformation; it must be assigned before the form loads, because
        /// OnLoad and every check read it.
        /// </summary>
        XenServerInfo                   si = null;
        BackgroundWorker                checkWorker;
        /// <summary>
        /// Last Xen step entered; it only becomes Complete if every step in DoCheckXen passes, and
        /// DoCheckComplete tests that.
        /// </summary>
        XenApplyState                   state;
        /// <summary>
        /// Last VA step entered; it becomes Complete only when DoCheckVa finishes every step.
        /// </summary>
        XenVaApplyState                 vaState;
        /// <summary>
        /// Detail text for the failing step, such as a resolve error, an install log or a socket
        /// error message; DoCheckComplete appends it to the status box.
        /// </summary>
        string                          stateResult;
        /// <summary>
        /// Set by PrepareP2V after a successful agent install, and read by CheckVZBoost to skip its
        /// own install or uninstall.
        /// </summary>
        bool vchostInstalled = false;

        /// <summary>
        /// Set by GetVersion on its own thread; PrepareP2V reads these flags after polling that
        /// thread.
        /// </summary>
        bool isUpdateNeed = false;
        bool isInstallNeed = false;

        #endregion

        #region Constructors

        public HmbXenApply()
        {
            InitializeComponent();
        }

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(HmbXenApply));
            this.textBoxStatusMsg = new InvTextBox();
            this.buttonCancel = new InvButton();
            this.groupBoxStatusMessage = new InvGroupBox();
            this.applyGridControl = new XenApplyProgressGridControl();
            ((ISupportInitialize)(this.textBoxStatusMsg)).BeginInit();
            ((ISupportInitialize)(this.groupBoxStatusMessage)).BeginInit();
            this.groupBoxStatusMessage.SuspendLayout();
            ((ISupportInitialize)(this.applyGridControl)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxStatusMsg
            // 
            this.textBoxStatusMsg.Location = new Point(6, 19);
            this.textBoxStatusMsg.Multiline = true;
            this.textBoxStatusMsg.Name = "textBoxStatusMsg";
            this.textBoxStatusMsg.ReadOnly = true;
            this.textBoxStatusMsg.Size = new Size(256, 83);
            this.textBoxStatusMsg.TabIndex = 0;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(192, 269);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(88, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "buttonCancel";
            // 
            // groupBoxStatusMessage
            // 
            this.groupBoxStatusMessage.Controls.Add(this.textBoxStatusMsg);
            this.groupBoxStatusMessage.Location = new Point(12, 155);
            this.groupBoxStatusMessage.Name = "groupBoxStatusMessage";
            this.groupBoxStatusMessage.Size = new Size(268, 108);
            this.groupBoxStatusMessage.SupportThemes = false;
            this.groupBoxStatusMessage.TabIndex = 1;
            this.groupBoxStatusMessage.Text = "groupBoxStatusMessage";
            // 
            // applyGridControl
            // 
            this.applyGridControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.applyGridControl.Location = new Point(12, 12);
            this.applyGridControl.Name = "applyGridControl";
            this.applyGridControl.Size = new Size(268, 156);
            this.applyGridControl.TabIndex = 0;
            this.applyGridControl.UseVa = false;
            // 
            // HmbXenApply
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(292, 304);
            this.Controls.Add(this.groupBoxStatusMessage);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.applyGridControl);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HmbXenApply";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "HmbEsxApply";
            ((ISupportInitialize)(this.textBoxStatusMsg)).EndInit();
            ((ISupportInitialize)(this.groupBoxStatusMessage)).EndInit();
            this.groupBoxStatusMessage.ResumeLayout(false);
            this.groupBoxStatusMessage.PerformLayout();
            ((ISupportInitialize)(this.applyGridControl)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
       
	    #region Overrides

        protected override void InitChildControls()
        {
            applyGridControl.Initialize();
        }
		
		public override void Translate() 
		{ 
            buttonCancel.Text = GuiCommonStrings.GetButtonName("Cancel");
		    groupBoxStatusMessage.Text = Translator.GetString(GetType(), "groupBoxStatusMessage");
		}

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // UseVa is copied into the grid before InitGrid, so the grid's rows line up with
            // whichever enum UpdateState will later use as row indexes.
            applyGridControl.UseVa = ServerInformation.UseVa;
            applyGridControl.InitGrid();

            checkWorker = new BackgroundWorker();
            checkWorker.WorkerSupportsCancellation = true;
            checkWorker.DoWork += DoCheck;
            checkWorker.RunWorkerCompleted += DoCheckComplete;
            // The worker is started before the title is set; the checks run in parallel with the
            // rest of OnLoad.
            checkWorker.RunWorkerAsync();

            Text = Translator.GetString(GetType(), "title") + " ";
            // The title prefers the name over the address, and shows the VA's value when UseVa is
            // set, although the emptiness test is always on the host Name and Address.
            if (ServerInformation.Name.Length != 0)
            {
                Text += !ServerInformation.UseVa ? ServerInformation.Name : ServerInformation.VaName;
            }
            else if (ServerInformation.Address.Length != 0)
            {
                Text += !ServerInformation.UseVa ? ServerInformation.Address : ServerInformation.VaAddress;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (checkWorker.IsBusy)
            {
                // Only requests cancellation; DoCheckXen and DoCheckVa poll CancellationPending
                // between steps, and the checks skip their warning boxes while it is set.
                checkWorker.CancelAsync();
            }

            base.OnClosing(e);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Turns a Win32 error code into readable text by wrapping it in an HRESULT with the Win32
        /// facility and severity bits, then catching the exception that ThrowExceptionForHR raises.
        /// For example, LastErr 5 gives 0x80070005, and that exception's Message is returned; null
        /// is returned only if nothing is thrown.
        /// </summary>
        string GetMessageWithException(int LastErr)
        {
            try
            {
                System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(unchecked((int)0x80070000 | LastErr));
            }
            catch (Exception exc)
            {
                return exc.Message;
            }
            return null;
        }

        /// <summary>
        /// Called from the worker thread, so it re-invokes itself on the UI thread before touching
        /// the grid. The enum value is used directly as the row index, and column 0 gets the status
        /// icon; any OperationState besides Wait, Done and Fail leaves the row unchanged.
        /// </summary>
        private void UpdateState(XenApplyState currentState, OperationState state)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<XenApplyState, OperationState>(UpdateState), currentState, state);
                return;
            }
            Infragistics.Win.UltraWinDataSource.UltraDataRow dataRow =
                          applyGridControl.DataSource.Rows[(int)currentState];
            switch (state)
            {
                case OperationState.Wait:
                    dataRow[0] = GuiResources.HmbImage.Image("progress_paused");
                    break;

                case OperationState.Done:
                    dataRow[0] = GuiResources.HmbImage.Image("success");
                    break;

                case OperationState.Fail:
                    dataRow[0] = GuiResources.HmbImage.Image("failure");
                    break;
            }
        }

        /// <summary>
        /// Same as the Xen overload but indexed by the VA step enum, whose order must match the
        /// rows InitGrid builds when UseVa is true.
        /// </summary>
        private void UpdateState(XenVaApplyState currentState, OperationState state)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<XenVaApplyState, OperationState>(UpdateState), currentState, state);
                return;
            }
            Infragistics.Win.UltraWinDataSource.UltraDataRow dataRow =
                          applyGridControl.DataSource.Rows[(int)currentState];
            switch (state)
            {
                case OperationState.Wait:
                    dataRow[0] = GuiResources.HmbImage.Image("progress_paused");
                    break;

                case OperationState.Done:
                    dataRow[0] = GuiResources.HmbImage.Image("success");
                    break;

                case OperationState.Fail:
                    dataRow[0] = GuiResources.HmbImage.Image("failure");
                    break;
            }
        }

        string HostEntryToAddress(IPHostEntry entry)
        { 
            String  result = "";

            result += entry.AddressList[0].GetAddressBytes()[0];
            result += ".";
            result += entry.AddressList[0].GetAddressBytes()[1];
            result += ".";
            result += entry.AddressList[0].GetAddressBytes()[2];
            result += ".";
            result += entry.AddressList[0].GetAddressBytes()[3];

            return result;
        }

        /// <summary>
        /// Fills in whichever of VaName or VaAddress is missing, using a reverse lookup when an
        /// address is given and a forward lookup when only a name is given. Having neither throws a
        /// plain Exception, which the last catch turns into the invalid-host message and false.
        /// </summary>
        private bool  CheckVaConnection()
        {
            try
            {
                if (ServerInformation.VaAddress.Length != 0)
                {
                    ServerInformation.VaName = Dns.GetHostByAddress(ServerInformation.VaAddress).HostName;
                    Common.Log.InfoFormat("Address {0} resolved into {1}",
                                            ServerInformation.VaAddress, ServerInformation.VaName);
                }
                else
                    if (ServerInformation.VaName.Length != 0)
                {
                    ServerInformation.VaAddress = HostEntryToAddress(Dns.GetHostByName(ServerInformation.VaName));
                    Common.Log.InfoFormat("HostName {0} resolved into {1}",
                                            ServerInformation.VaName, ServerInformation.VaAddress);
                }
                else
                {
                    throw new Exception();
                }
            }
            catch (SocketException exc)
            {
                // Error code 11004 is treated as success with an empty VA name; any other
                // SocketException is rethrown, leaves the worker's DoWork, and skips the general
                // catch below.
                if (exc.ErrorCode == 11004)
                {
                    ServerInformation.VaName = "";
                    Common.Log.InfoFormat("Host found; DNS resolving error. Set hostname={0}",
                                            ServerInformation.VaName);
                    return true;
                }
                else
                {
                    throw;
                }
            }
            catch (Exception exc)
            {
                stateResult = Translator.GetString("HmbEsxApply_InvalidHost");
                Common.Log.Error(exc.Message + "." + stateResult);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same resolve logic as CheckVaConnection, for the host's Name and Address.
        /// </summary>
        private bool CheckHostConnection()
        {
            try
            {
                if (ServerInformation.Address.Length != 0)
                {
                    IPHostEntry hostEntry = Dns.GetHostEntry(ServerInformation.Address);
                    ServerInformation.Name = Dns.GetHostByAddress(ServerInformation.Address).HostName;
                    Common.Log.InfoFormat("Address {0} resolved into {1}",
                                             ServerInformation.Address, ServerInformation.Name);
                }
                else
                if (ServerInformation.Name.Length != 0)
                {
                    ServerInformation.Address = HostEntryToAddress(Dns.GetHostByName(ServerInformation.Name));
                    Common.Log.InfoFormat("HostName {0} resolved into {1}",
                                             ServerInformation.Name, ServerInformation.Address);
                }
                else
                {
                    throw new Exception();
                }
            }
            catch (SocketException exc)
            {
                // On error code 11004, the name becomes the translated "undefined" text and a
                // warning is shown unless closing, but the step still counts as passed.
                if (exc.ErrorCode == 11004)
                {
                    ServerInformation.Name = Translator.GetString("HmbEsxApply_Undefined");
                    Common.Log.InfoFormat("Host found; DNS resolving error. Set hostname={0}",
                                            ServerInformation.Name);
                    if (!checkWorker.CancellationPending)
                        InvMessageBox.ShowWarning(this,
                                                    Translator.GetString("DNSNotResolved_Message"),
                                                    Translator.GetString("DNSNotResolved_Title"));
                    return true;
                }
                else
                {
                    throw;
                }
            }
            catch (Exception exc)
            {
                stateResult = Translator.GetString("HmbEsxApply_InvalidHost");
                Common.Log.Error(exc.Message + "." + stateResult);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs on a thread started by PrepareP2V. It connects to the SFTP agent, on the VA address
        /// when UseVa is set, and flags an update or an install for PrepareP2V to act on.
        /// </summary>
        private void GetVersion()
        {
            SftpClient sftpClient = new SftpClient();

            if (sftpClient.Connect(
                    ServerInformation.UseVa? si.VaAddress: si.Address,
                    si.AgentLogin,
                    si.AgentPassword,
                    si.Port))
            {
                uint version = sftpClient.GetVersion();
                sftpClient.Disconnect();

                // The version packs the major number in the high 16 bits and the minor in the low
                // 16; for example, 0x00020003 is major 2, minor 3. An update is flagged when this
                // is lower than SftpVersion's major, or has the same major and a lower minor.
                ushort major = (ushort)((version >> 16) & 0xFFFF);
                ushort minor = (ushort)(version & 0xFFFF);
                if (major < SftpVersion.majorVersion ||
                    (major == SftpVersion.majorVersion && minor < SftpVersion.minorVersion))
                {
                    isUpdateNeed = true;
                    Common.Log.Info("Checking for SFTP-agent : update is needed");
                }
            }
            else
            {
                isInstallNeed = true;
                Common.Log.Info("Checking for SFTP-agent : install is needed");
            }

        }

        /// <summary>
        /// Waits up to 5000 ms for GetVersion, polling every 100 ms, so at most 50 polls. It then
        /// installs the agent over SSH when an update or install is flagged or the wait ran out.
        /// The result is true when nothing was needed or the install succeeded.
        /// </summary>
        bool PrepareP2V(bool isVa)
        {
            string[] args = new string[2];

            uint timeout = 5000;
            Thread thread = new Thread(new ThreadStart(GetVersion));
            thread.Start();
            vchostInstalled = false;

            while (thread.IsAlive && timeout != 0)
            {
                Thread.Sleep(100);
                timeout -= 100;
            }

            // The version thread is aborted only on timeout without an update flag; timeout
            // reaching exactly 0 is then itself treated as a reason to install.
            if (!isUpdateNeed && timeout == 0)
            {
                thread.Abort();
            }

            if (isUpdateNeed || timeout == 0 || isInstallNeed)
            {
                CommandLayer commands = null;

                if (isVa)
                {
                    Common.Log.InfoFormat("Uploading SFTP-agent on {0} with {1} credentials",
                                            si.VaAddress, si.VaLogin);

                    // When the login is root, the root password is also the login password;
                    // otherwise the user password is used, and the root password is passed
                    // separately.
                    commands = new CommandLayer(
                        si.VaAddress,
                        si.VaLogin,
                        si.VaLogin.CompareTo("root") == 0 ? si.VaRootPassword : si.VaPassword,
                        si.VaRootPassword,
                        si.SSHPort
                        );
                }
                else
                {
                    Common.Log.InfoFormat("Uploading SFTP-agent on {0} with {1} credentials",
                                        si.Address, si.EsxLogin);

                    commands = new CommandLayer(
                            si.Address,
                            si.EsxLogin,
                            si.EsxLogin.CompareTo("root") == 0 ? si.EsxRootPassword : si.EsxPassword,
                            si.EsxRootPassword,
                            si.SSHPort
                            );
                }


                // Installer arguments are "novzboost" and the agent port, passed as "-p <port>".
                args[0] = @"novzboost";
                args[1] = "-p " + si.Port;

                try
                {
                    Regex expr = new Regex("ERROR");
                    stateResult = commands.RunVCXenHostInstall(args);
                    Common.Log.InfoFormat("Install log:\n{0}", stateResult);

                    // Any "ERROR" text in the install output fails the step, and stateResult keeps
                    // the full log for the status box.
                    if (expr.Match(stateResult).Success)
                    {
                        return false;
                    }
                }
                catch (Exception exc)
                {
                    stateResult = exc.Message;
                    Common.Log.WarnFormat("Error while uploading/installing SFTP-agent :{0}",
                                            stateResult);
                    return false;
                }
                vchostInstalled = true;
            }

            return true;
        }

        /// <summary>
        /// Passes only if the agent accepts a login on the chosen address and the agent port; the
        /// connection is closed straight away. On failure, the client's last error becomes the
        /// message shown to the user.
        /// </summary>
        bool CheckFTConnection(bool isVa)
        {
            SftpClient  sftpClient = new SftpClient();
            Common.Log.InfoFormat("Checking for SFTP-agent connection on address {0} and port {1}",
                                    isVa?si.VaAddress:si.Address,
                                    si.Port);
            if (sftpClient.Connect(isVa ? si.VaAddress : si.Address,
                                  si.AgentLogin,
                                  si.AgentPassword,
                                  si.Port))
            {
                sftpClient.Disconnect();
                return true;
            }

            stateResult = GetMessageWithException((int)sftpClient.LastError());
            Common.Log.WarnFormat("Connection to SFTP-agent failed. Reason: {0}",
                                    stateResult);
            return false;
        }

        /// <summary>
        /// Logs in to the Xen API as root with the root password on the VmwareSDKPort; any
        /// exception fails the step and shows a warning unless closing.
        /// </summary>
        bool CheckXenConnection()
        {
            try
            {
                Common.Log.InfoFormat("Checking for XEN API connection at {0} port {1} with root credentials",
                                        si.Address, si.VmwareSDKPort);

                XenAPI.Session _xenSession = new XenAPI.Session(si.Address, si.VmwareSDKPort);
                _xenSession.login_with_password("root", si.EsxRootPassword);
            }
            catch (Exception exc)
            {
                Common.Log.Error("Error while checking Xen SDK connectivity: " + exc.Message);
                if (!checkWorker.CancellationPending)
                    InvMessageBox.ShowWarning(this, Translator.GetString("MW_NoXEN"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true at once when PrepareP2V already installed the agent. Otherwise it installs
        /// the module when EnableVZBoost is set, or runs the uninstall script when it is not, and
        /// exceptions become false with the message in stateResult.
        /// </summary>
        bool CheckVZBoost()
        {
            Common.Log.InfoFormat("Connecting/uploading vmboost using {0} port {1} credentials {2}",
                                    si.Address, si.SSHPort, si.EsxLogin);

            CommandLayer commands = new CommandLayer(
                    si.Address,
                    si.EsxLogin,
                    si.EsxLogin.CompareTo("root") == 0 ? si.EsxRootPassword : si.EsxPassword,
                    si.EsxRootPassword,
                    si.SSHPort
                    );

            if (vchostInstalled)
            {
                return true;
            }

            try
            {
                if (si.EnableVZBoost)
                {
                    stateResult = commands.RunVCHostInstall(new string[] { @"vzboost" });
                }
                else
                {
                    stateResult = commands.RunUninstallScript(ScriptsEnum.VZBoostUninstall);
                }
            }
            catch (Exception exc)
            {
                stateResult = exc.Message;
                Common.Log.WarnFormat("Checking for VZBoost module failed. Reason: {0}",
                                        stateResult);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only logs the VA release text. A null VaLogin means logging in as root with the root
        /// password, and failures are logged without failing the VA sequence.
        /// </summary>
        void CheckVaVersion()
        {
            string ver = string.Empty;

            Common.Log.InfoFormat("Checkung version of VA used ({2}@{0}:{1})",
                si.VaAddress, si.SSHPort, (si.VaLogin ?? "root"));

            CommandLayer commands = new CommandLayer(
                    si.VaAddress,
                    si.VaLogin ?? "root",
                    si.VaLogin == null ? si.VaRootPassword : si.VaPassword,
                    si.VaRootPassword,
                    si.SSHPort
                    );

            try
            {
                commands.RunShellCode("cat /etc/va_release", ref ver);
                Common.Log.Info(ver);
            }
            catch (Exception exc)
            {
                Common.Log.WarnFormat("Checking for VA version failed. Reason: {0}",
                                        exc.Message);
                Common.Log.Error(exc);
            }
        }

        /// <summary>
        /// Xen-only sequence: resolve the host, prepare the agent, verify the agent, then verify
        /// the Xen API.
        /// </summary>
        void DoCheckXen(object sender, DoWorkEventArgs e)
        {
            state = XenApplyState.HostConnect;
            UpdateState(state, OperationState.Wait);

            if (!CheckHostConnection())
            {
                UpdateState(state, OperationState.Fail);
                return;
            }
            UpdateState(state, OperationState.Done);

            if (checkWorker.CancellationPending)
                return;

            state = XenApplyState.PreparingP2V;
            UpdateState(state, OperationState.Wait);

            if (!PrepareP2V(false))
            {
                UpdateState(state, OperationState.Fail);
                return;
            }

            UpdateState(state, OperationState.Done);

            if (checkWorker.CancellationPending)
                return;

            state = XenApplyState.VerifyFT;
            UpdateState(state, OperationState.Wait);

            if (!CheckFTConnection(false))
            {
                UpdateState(state, OperationState.Fail);
                return;
            }

            UpdateState(state, OperationState.Done);

            if (checkWorker.CancellationPending)
                return;

            // An extra login attempt runs before the VerifyXenSDK row is marked. If it throws, the
            // method returns with state still VerifyFT and no row marked Fail.
            try
            {
                 XenAPI.Session _xenSession = new XenAPI.Session(si.Address, si.VmwareSDKPort);
                 _xenSession.login_with_password("root", si.EsxRootPassword);
            }
            catch
            {
                if (!checkWorker.CancellationPending)
                    InvMessageBox.ShowWarning(this, Translator.GetString("MW_NoXEN"));
                return;
            }

            state = XenApplyState.VerifyXenSDK;
            UpdateState(state, OperationState.Wait);

            if (!CheckXenConnection())
            {
                UpdateState(state, OperationState.Fail);
                return;
            }

            UpdateState(state, OperationState.Done);

            if (checkWorker.CancellationPending)
                return;

            state = XenApplyState.Complete;
        }

        /// <summary>
        /// VA sequence: resolve the host, verify the Xen API on the host, resolve the VA, log its
        /// version, then prepare and verify the agent on the VA address.
        /// </summary>
        void DoCheckVa(object sender, DoWorkEventArgs e)
        {
            vaState = XenVaApplyState.HostConnect;
            UpdateState(vaState, OperationState.Wait);
            if (!CheckHostConnection())
            {
                UpdateState(vaState, OperationState.Fail);
                return;
            }
            UpdateState(vaState, OperationState.Done);
            if (checkWorker.CancellationPending)
                return;

            vaState = XenVaApplyState.VerifyXenSDK;
            UpdateState(vaState, OperationState.Wait);
            if (!CheckXenConnection())
            {
                UpdateState(vaState, OperationState.Fail);
                return;
            }
            UpdateState(vaState, OperationState.Done);

            if (checkWorker.CancellationPending)
                return;

            vaState = XenVaApplyState.VAHostConnect;
            UpdateState(vaState, OperationState.Wait);

            if (!CheckVaConnection())
            {
                UpdateState(vaState, OperationState.Fail);
                return;
            }

            UpdateState(vaState, OperationState.Done);

            CheckVaVersion();

            if (checkWorker.CancellationPending)
                return;

            vaState = XenVaApplyState.PreparingP2V;
            UpdateState(vaState, OperationState.Wait);

            if (!PrepareP2V(true))
            {
                UpdateState(vaState, OperationState.Fail);
                return;
            }

            UpdateState(vaState, OperationState.Done);

            if (checkWorker.CancellationPending)
                return;

            vaState = XenVaApplyState.VerifyFT;
            UpdateState(vaState, OperationState.Wait);

            if (!CheckFTConnection(true))
            {
                UpdateState(vaState, OperationState.Fail);
                return;
            }

            UpdateState(vaState, OperationState.Done);

            if (checkWorker.CancellationPending)
                return;

            vaState = XenVaApplyState.Complete;
        }

        void DoCheck(object sender, DoWorkEventArgs e)
        {
            if (ServerInformation.UseVa)
                DoCheckVa(sender, e);
            else
                DoCheckXen(sender, e);
        }

        /// <summary>
        /// Runs on the UI thread. On success, the Cancel button becomes Close with DialogResult OK.
        /// Otherwise the message key is "ApplyState_" followed by the numeric value of the Xen
        /// state field, then stateResult on the next line.
        /// </summary>
        void DoCheckComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if ((!ServerInformation.UseVa && state == XenApplyState.Complete) || (ServerInformation.UseVa && vaState == XenVaApplyState.Complete))
            {
                buttonCancel.Text = GuiCommonStrings.GetButtonName("Close");
                buttonCancel.DialogResult = DialogResult.OK;
                textBoxStatusMsg.Text = Translator.GetString("HmbEsxApply_ApplySuccess");
            }
            else
            {
                textBoxStatusMsg.Text = Translator.GetString("ApplyState_" + ((int)state)) + Environment.NewLine +
                                        stateResult;
            }
        }

        #endregion

        #region Public Class Members

        /// <summary>
        /// Must be set before the form is shown; the checks also write resolved names and addresses
        /// back into this object.
        /// </summary>
        public XenServerInfo ServerInformation
        {
            get { return si; }
            set { si = value; }
        }

        #endregion
    }
}
