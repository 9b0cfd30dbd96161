/*
 * Runs a setup check against one host in the background and shows each stage's progress in a grid,
 * in one of two fixed sequences chosen by ServerInformation.UseVa. The direct sequence connects to
 * the host and confirms it is ESX. The other sequence goes through a VA machine. Both then reach
 * the VMware SDK, gather the host's UUID and socket data, and optionally test per-socket
 * licensing. They then install or update the SFTP agent when needed, test the agent connection
 * and, on the direct path, handle the vzboost module. Each stage marks its grid row Wait, then
 * Done or Fail, and stops the run at the first failure. DoCheckComplete then reports the final
 * state, the stage message and stateResult, or any exception thrown out of the worker.
 * ServerInformation must be set before the form loads, and cancelling on close only takes effect
 * between stages.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDataSource;
using Dravelin.Valmezo.Client.Gui.Misc.Controls;
using Dravelin.Valmezo.Client.Gui.Utils;
using Dravelin.Valmezo.Client.Tools.Implements.License;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Esx;
using static Dravelin.SharedCore.Esx.ServerStorageManager;
using Dravelin.SharedCore.ESX;
using Dravelin.SharedCore.License;
using Dravelin.SharedCore.License.Enums;
using Dravelin.SharedCore.Utils;
using Dravelin.SharedGui.Forms;
using Dravelin.Transport.Sftp;
using Zalvitec.Commands;

namespace Dravelin.Valmezo.Client.Gui.Common.Forms
{
    public class HmbEsxApply : InvForm
    {
        /// <summary>
        /// Substring searched for in installer output; when found, vzboost is treated as
        /// unsupported on the host and turned off in the server settings.
        /// </summary>
        private readonly string vzBoostUnsupportedMessage = "vzboost vmkernel module not loaded";
        private System.ComponentModel.IContainer components;
        private InvTextBox textBoxStatusMsg;
        private ApplyProgressGridControl applyGridControl;
        private InvButton buttonCancel;
        private InvGroupBox groupBoxStatusMessage;
        private ServerInfo si;
        private System.ComponentModel.BackgroundWorker checkWorker;
        /// <summary>
        /// Last stage started on the direct path; it reaches ApplyState.Complete only after every
        /// stage passes, and DoCheckComplete uses it to choose between success text and a per-stage
        /// failure message.
        /// </summary>
        private ApplyState state;
        /// <summary>
        /// Same role as state but for the VA sequence; DoCheckComplete reads it instead of state
        /// when si.UseVa is true.
        /// </summary>
        private VaApplyState vaState;
        /// <summary>
        /// Detail text from the most recent check that set it: installer output, a socket or SDK
        /// error, or an exception message. It is appended under the stage message when the run does
        /// not complete.
        /// </summary>
        private string stateResult;


        /// <summary>
        /// Set by PrepareP2V only after the installer ran without an ERROR match; CheckVZBoost then
        /// returns true without running the installer a second time.
        /// </summary>
        private bool vchostInstalled;
        /// <summary>
        /// Set when installer output contains vzBoostUnsupportedMessage; the CheckVZBoost stage is
        /// then marked Fail without contacting the host again.
        /// </summary>
        private bool vzBoostUnsupported;
        /// <summary>
        /// Written by GetVersion on its own thread and read by PrepareP2V after polling that
        /// thread; either flag forces the agent install step.
        /// </summary>
        private bool isUpdateNeed;
        private bool isInstallNeed;


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only managed cleanup runs here, for the designer's component container.
            if( disposing )
            {
                if( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HmbEsxApply));
            this.textBoxStatusMsg = new Dravelin.SharedGui.Forms.InvTextBox();
            this.buttonCancel = new Dravelin.SharedGui.Forms.InvButton();
            this.groupBoxStatusMessage = new Dravelin.SharedGui.Forms.InvGroupBox();
            this.applyGridControl = new Dravelin.Valmezo.Client.Gui.Misc.Controls.ApplyProgressGridControl();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxStatusMsg)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxStatusMessage)).BeginInit();
            this.groupBoxStatusMessage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.applyGridControl)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxStatusMsg
            // 
            this.textBoxStatusMsg.Location = new System.Drawing.Point(6, 19);
            this.textBoxStatusMsg.Multiline = true;
            this.textBoxStatusMsg.Name = "textBoxStatusMsg";
            this.textBoxStatusMsg.ReadOnly = true;
            this.textBoxStatusMsg.Size = new System.Drawing.Size(256, 83);
            this.textBoxStatusMsg.TabIndex = 0;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(192, 281);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(88, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "buttonCancel";
            // 
            // groupBoxStatusMessage
            // 
            this.groupBoxStatusMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBoxStatusMessage.Controls.Add(this.textBoxStatusMsg);
            this.groupBoxStatusMessage.Location = new System.Drawing.Point(12, 167);
            this.groupBoxStatusMessage.Name = "groupBoxStatusMessage";
            this.groupBoxStatusMessage.Size = new System.Drawing.Size(268, 108);
            this.groupBoxStatusMessage.SupportThemes = false;
            this.groupBoxStatusMessage.TabIndex = 1;
            this.groupBoxStatusMessage.Text = "groupBoxStatusMessage";
            // 
            // applyGridControl
            // 
            this.applyGridControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.applyGridControl.Location = new System.Drawing.Point(12, 12);
            this.applyGridControl.Name = "applyGridControl";
            this.applyGridControl.Size = new System.Drawing.Size(268, 149);
            this.applyGridControl.TabIndex = 0;
            this.applyGridControl.UseVa = false;
            this.applyGridControl.UseVZBoost = true;
            // 
            // HmbEsxApply
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(292, 314);
            this.Controls.Add(this.groupBoxStatusMessage);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.applyGridControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HmbEsxApply";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "HmbEsxApply";
            ((System.ComponentModel.ISupportInitialize)(this.textBoxStatusMsg)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxStatusMessage)).EndInit();
            this.groupBoxStatusMessage.ResumeLayout(false);
            this.groupBoxStatusMessage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.applyGridControl)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Callers must assign ServerInformation before the form is shown, because OnLoad and every
        /// check stage read si without a null test.
        /// </summary>
        public HmbEsxApply()
        {
            //
            // Required for Windows Form Designer support
            //            
            InitializeComponent();
        }

        protected override void InitChildControls()
        {
            // Prepares the grid control; rows are filled later in OnLoad once UseVa and UseVZBoost
            // are known.
            this.applyGridControl.Initialize();            
        }

        public override void Translate()
        {
            this.buttonCancel.Text = GuiCommonStrings.GetButtonName("Cancel");

            // The group box caption is looked up by this form's type and key, so each form type
            // can carry its own text.
            this.groupBoxStatusMessage.Text = Translator.GetString(GetType(), "groupBoxStatusMessage");
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // These flags decide which rows InitGrid builds, so they are set before InitGrid; row
            // order must line up with the integer values UpdateState uses as indexes.
            this.applyGridControl.UseVa = ServerInformation.UseVa;
            this.applyGridControl.UseVZBoost = this.si.EnableVZBoost;
            this.applyGridControl.InitGrid();

            // The checks block on network and SSH calls, so they run on a BackgroundWorker; its
            // completion handler is raised back on the UI thread that started it.
            this.checkWorker = new System.ComponentModel.BackgroundWorker();
            this.checkWorker.WorkerSupportsCancellation = true;
            this.checkWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.DoCheck);
            this.checkWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.DoCheckComplete);
            this.checkWorker.RunWorkerAsync();

            // Title is the translated prefix plus the host name, or the address when no name is
            // set, or only the prefix when both are empty.
            Text = Translator.GetString(GetType(), "title") + " ";
            if (ServerInformation.Name.Length != 0) Text += ServerInformation.Name;
            else
                if (ServerInformation.Address.Length != 0) Text += ServerInformation.Address;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // CancelAsync only raises CancellationPending; the running stage is not interrupted,
            // and the worker stops at the next pending-cancel test between stages.
            if (this.checkWorker.IsBusy)
            {
                this.checkWorker.CancelAsync();
            }
            base.OnClosing(e);
        }

        private string GetMessageWithException(int LastErr)
        {            
            try
            {
                // OR-ing in 0x80070000 turns a Win32 error code into a failure HRESULT in the
                // Win32 facility. For example, 5 becomes 0x80070005, so ThrowExceptionForHR throws
                // an exception whose Message is the system's text for that code, which is
                // returned.
                Marshal.ThrowExceptionForHR(LastErr | unchecked((int)0x80070000));
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

            // Reached only if ThrowExceptionForHR does not throw for the built HRESULT.
            return null;            
        }

        private void UpdateState(ApplyState currentState, OperationState state)
        {                        
            // Called from the worker thread, so the call is re-posted to the UI thread with a
            // blocking Invoke before the grid is touched.
            if (InvokeRequired)
            {
                Invoke(new Action<ApplyState, OperationState>(UpdateState), currentState, state);
                return;
            }
            // The enum value is the row index, for example the row at (int)ApplyState.HostConnect;
            // column 0 holds the status image.
            UltraDataRow i = applyGridControl.DataSource.Rows[(int) currentState];
            switch (state)
            {
                case OperationState.Wait:
                {
                    i[0] = GuiResources.HmbImage.Image("progress_paused");
                    
                    break;
                }
                
                case OperationState.Done:
                {
                    i[0] = GuiResources.HmbImage.Image("success");
                    break;
                }
                
                case OperationState.Fail:
                {
                    i[0] = GuiResources.HmbImage.Image("failure");
                    break;
                }
            }            
        }        
        /// <summary>
        /// VA-sequence overload; it uses the same grid and the same column-0 image logic, with rows
        /// indexed by VaApplyState values.
        /// </summary>
        private void UpdateState(VaApplyState currentState, OperationState state)
        {            
            if (InvokeRequired)
            {
                Invoke(new Action<VaApplyState, OperationState>(UpdateState), currentState, state);
                return;
            }
            UltraDataRow i = applyGridControl.DataSource.Rows[(int)currentState];
            switch (state)
            {
                case OperationState.Wait:
                    {
                        i[0] = GuiResources.HmbImage.Image("progress_paused");
                        break;
                    }

                case OperationState.Done:
                    {
                        i[0] = GuiResources.HmbImage.Image("success");
                        break;
                    }

                case OperationState.Fail:
                    {
                        i[0] = GuiResources.HmbImage.Image("failure");
                        break;
                    }
            }            
        }

        private string HostEntryToAddress(IPHostEntry entry)
        {
            string addr = "";
            addr += entry.AddressList[0].GetAddressBytes()[0];
            addr += ".";
            addr += entry.AddressList[0].GetAddressBytes()[1];
            addr += ".";
            addr += entry.AddressList[0].GetAddressBytes()[2];
            addr += ".";
            addr += entry.AddressList[0].GetAddressBytes()[3];
            return addr;
        }

        private bool CheckVaConnection()
        {            
            // Fills whichever of VA address and name is missing: an address is reverse-resolved
            // into a name, otherwise a name is resolved into an address. With neither set, the
            // thrown Exception falls to the generic catch and the check fails.
            try
            {
                if (ServerInformation.VaAddress.Length != 0)
                {
                    ServerInformation.VaName = Dns.GetHostByAddress(ServerInformation.VaAddress).HostName;
                    Log.InfoFormat("Address {0} resolved into {1}", ServerInformation.VaAddress, ServerInformation.VaName);
                }
                else if (ServerInformation.VaName.Length != 0)
                {
                    ServerInformation.VaAddress = HostEntryToAddress(Dns.GetHostByName(ServerInformation.VaName));
                    Log.InfoFormat("HostName {0} resolved into {1}", ServerInformation.VaName, ServerInformation.VaAddress);
                }
                else
                {
                    throw new Exception();
                }
            }            
            catch (SocketException se)
            {                
                // Error 11004 is treated as the name-resolution failure the log describes: VaName
                // is cleared and the check still passes. Any other socket error is rethrown,
                // escapes DoWork and reaches DoCheckComplete as e.Error.
                if (se.ErrorCode == 11004)
                {                
                    ServerInformation.VaName = "";
                    Log.InfoFormat("Host found; DNS resolving error. Set hostname={0}", ServerInformation.VaName);
                    return true;                    
                }
                throw;                
            }            
            catch (Exception ex)
            {
                // stateResult gets the invalid-host text, and false makes the caller mark the
                // stage Fail.
                stateResult = Translator.GetString("HmbEsxApply_InvalidHost");
                Log.Error(ex.Message + "." + stateResult);
                return false;
            }            
            return true;
        }
        private bool CheckHostConnection()
        {            
            try
            {
                // Same resolution rule as CheckVaConnection, applied to the host's own Address and
                // Name.
                if (ServerInformation.Address.Length != 0)
                {
                    ServerInformation.Name = Dns.GetHostByAddress(ServerInformation.Address).HostName;
                    Log.InfoFormat("Address {0} resolved into {1}", ServerInformation.Address, ServerInformation.Name);
                }
                else if (ServerInformation.Name.Length != 0)
                {
                    ServerInformation.Address = HostEntryToAddress(Dns.GetHostByName(ServerInformation.Name));
                    Log.InfoFormat("HostName {0} resolved into {1}", ServerInformation.Name, ServerInformation.Address);
                }
                else
                {
                    throw new Exception();                    
                }
            }            
            catch (SocketException se)
            {                
                // On error 11004 the name becomes the translated "undefined" text and a warning is
                // shown unless closing is pending; the stage still passes. Other socket errors are
                // rethrown past the generic catch below and surface as e.Error.
                if (se.ErrorCode == 11004)
                {                
                    ServerInformation.Name = Translator.GetString("HmbEsxApply_Undefined");
                    Log.InfoFormat("Host found; DNS resolving error. Set hostname={0}", ServerInformation.Name);
                    if (!checkWorker.CancellationPending)
                        InvMessageBox.ShowWarning(this, Translator.GetString("DNSNotResolved_Message"), Translator.GetString("DNSNotResolved_Title"));
                    return true;
                }

                throw;
            }
            
            catch (Exception ex)
            {
                stateResult = Translator.GetString("HmbEsxApply_InvalidHost");
                Log.Error(ex.Message + "." + stateResult);
                return false;
            }
            
            return true;
        }

        private void CheckVaVersion()
        {
            // Reads the VA release file over SSH only so it can be logged; any failure is logged
            // and never stops the sequence.
            string versionString = string.Empty;
            Log.Info(string.Format("Checkung version of VA used ({2}@{0}:{1})", si.VaAddress, si.SSHPort, si.VaLogin ?? "root"));
            // The login defaults to "root" when VaLogin is null. A root login uses the root
            // password, any other login uses VaPassword, and the root password is always passed as
            // well.
            CommandLayer vaCommandLayer = new CommandLayer(si.VaAddress, si.VaLogin ?? "root", (si.VaLogin ?? "root") == "root" ? si.VaRootPassword : si.VaPassword, si.VaRootPassword, si.SSHPort);
            try
            {
                vaCommandLayer.RunShellCode("cat /etc/va_release", ref versionString);
                Log.Info(versionString);
            }
            catch (Exception ex)
            {
                Log.WarnFormat("Checking for VA version failed. Reason: {0}", ex.Message);
                Log.Error(ex);
            }
        }

        private void GetVersion()
        {
            // Runs on a separate thread started by PrepareP2V; it reports only through the
            // isUpdateNeed and isInstallNeed fields.
            SftpClient sftpClient = new SftpClient();
            // The agent is probed on the VA when UseVa is set, otherwise on the host, using the
            // agent credentials and port.
            if (sftpClient.Connect(ServerInformation.UseVa ? si.VaAddress : si.Address, si.AgentLogin, si.AgentPassword, si.Port))
            {
                uint version = sftpClient.GetVersion();
                sftpClient.Disconnect();

                // The version packs major in the high 16 bits and minor in the low 16; for
                // example, 0x00020003 gives major 2 and minor 3. An update is needed when either
                // part is below SftpVersion, compared major first.
                ushort majorVersion = (ushort)((version >> 16) & 0xFFFF);
                ushort minorVersion = (ushort)(version & 0xFFFF);

                if (majorVersion < SftpVersion.majorVersion || (majorVersion == SftpVersion.majorVersion && minorVersion < SftpVersion.minorVersion))
                {
                    isUpdateNeed = true;
                    Log.Info("Checking for SFTP-agent : update is needed");
                }
            }
            else
            {
                isInstallNeed = true;
                Log.Info("Checking for SFTP-agent : install is needed");
            }
        }

        private bool PrepareP2V(bool isVa)
        {
            string[] param = new String[2];
            
            // Allows 5000 ms for GetVersion, polled in 100 ms steps, which is 50 polls at most.
            // 5000 is a multiple of 100, so the unsigned counter lands exactly on 0 and does not
            // wrap.
            uint timeout = 5000;

            Thread checkThread = new Thread(new ThreadStart(this.GetVersion));
            checkThread.Start();

            vchostInstalled = false;
            while (checkThread.IsAlive && timeout != 0)
            {
                Thread.Sleep(100);
                timeout -= 100;
            }

			// The probe thread is aborted only when it ran out of time and had not already flagged
			// an update.
			if (!isUpdateNeed && timeout == 0)
			{
				checkThread.Abort();
			}

			// Install runs when an update is flagged, when the probe timed out (whatever it would
			// have found), or when the probe could not connect.
			if (isUpdateNeed || timeout == 0 || isInstallNeed)
            {
                CommandLayer cmd = null;

                if (isVa)
                {
                    Log.InfoFormat("Uploading SFTP-agent on {0} with {1} credentials", si.VaAddress, si.VaLogin ?? "root");
                    // VA credentials follow the same rule as CheckVaVersion: a null login means
                    // "root", and a root login uses the root password.
                    cmd = new CommandLayer(si.VaAddress, si.VaLogin ?? "root", string.Equals((si.VaLogin ?? "root"), "root") ? si.VaRootPassword : si.VaPassword, si.VaRootPassword, si.SSHPort);
                }
                else
                {
                    Log.InfoFormat("Uploading SFTP-agent on {0} with {1} credentials", si.Address, si.EsxLogin);
                    // For the host, a login equal to "root" uses EsxRootPassword, otherwise
                    // EsxPassword; the root password is passed in both cases.
                    cmd = new CommandLayer(si.Address, si.EsxLogin, (si.EsxLogin.CompareTo("root") == 0) ? si.EsxRootPassword : si.EsxPassword, si.EsxRootPassword, si.SSHPort);
                }

                // Installer arguments: the first chooses whether vzboost is included, the second
                // is the agent port, for example "-p 2222".
                if (!si.EnableVZBoost)
                    param[0] = "novzboost";
                else
                    param[0] = "vzboost";

                param[1] = "-p " + si.Port;


                try
                {
                    // Any case-sensitive "ERROR" anywhere in the installer output fails the stage,
                    // and the output is left in stateResult for display.
                    Regex regex = new Regex("ERROR");
                    
                    if (isVa)
                        stateResult = cmd.RunVCXenHostInstall(param);
                    else
                        stateResult = cmd.RunVCHostInstall(param);

                    Log.InfoFormat("Install log:\n{0}", stateResult);

                    if (regex.Match(stateResult).Success)
                    {
                        return false;
                    }
                    else if (stateResult.Contains(vzBoostUnsupportedMessage))
                    {
                        // An unsupported module does not fail preparation: it is recorded, a
                        // warning is shown unless closing is pending, and EnableVZBoost is
                        // switched off in the shared server settings.
                        vzBoostUnsupported = true;

                        if (!checkWorker.CancellationPending)
                            InvMessageBox.ShowWarning(this, Translator.GetString("MW_VzBoostUnsupported"));

                        si.EnableVZBoost = false;
                    }
                }
                catch (Exception ex)
                {
                    // Exception text replaces installer output in stateResult, and vchostInstalled
                    // stays false.
                    stateResult = ex.Message;
                    Log.WarnFormat("Error while uploading/installing SFTP-agent :{0}", stateResult);
                    return false;
                }
                
				vchostInstalled = true;
            }

            return true;
        }

        private bool CheckFTConnection(bool isVa)
        {
            SftpClient sftpClient = new SftpClient();

            // Success needs only a connect followed by a disconnect; no agent command is sent.
            Log.InfoFormat("Checking for SFTP-agent connection on address {0} and port {1}", isVa ? si.VaAddress : si.Address, si.Port);

            if (sftpClient.Connect(isVa ? si.VaAddress : si.Address, si.AgentLogin, si.AgentPassword, si.Port))
            {
                sftpClient.Disconnect();
                return true;
            }

            // The client's last error code is turned into system message text for stateResult.
            stateResult = GetMessageWithException((int)sftpClient.LastError());
            Log.WarnFormat("Connection to SFTP-agent failed. Reason: {0}", stateResult);
            return false;
        }

        private bool CheckVMWareConnection()
        {
            ESXController remote = new ESXController();
            Log.InfoFormat("Checking for VMWare API connection at https://{0}/sdk with root credentials", si.Address);
            // The SDK endpoint is always tried as "root" with EsxRootPassword, whatever EsxLogin
            // is, and the session is closed right away on success.
            if (remote.connect("Test", "https://" + si.Address + "/sdk", "root", si.EsxRootPassword))
            {
                remote.disconect();
                return true;
            }

            stateResult = remote.GetLastError();
            Log.WarnFormat("Checking for VmWare API connection failed. Reason: {0}", stateResult);
            return false;
        }

        private bool CheckVZBoost()
        {
            Log.InfoFormat("Connecting/uploading vmboost using {0} port {1} credentials {2}", si.Address, si.SSHPort, si.EsxLogin);
			// When PrepareP2V already ran the installer, vzboost was handled by that run's
			// arguments, so the check passes without another SSH session.
			if (vchostInstalled)
            {
                return true;
            }

            CommandLayer cmd = new CommandLayer(si.Address, si.EsxLogin, (si.EsxLogin.CompareTo("root") == 0) ? si.EsxRootPassword : si.EsxPassword, si.EsxRootPassword, si.SSHPort);

            try
            {
                // With vzboost enabled the installer is run for the module only; otherwise the
                // vzboost uninstall script runs.
                if (si.EnableVZBoost)
                    stateResult = cmd.RunVCHostInstall("vzboost");
                else
                    stateResult = cmd.RunUninstallScript(ScriptsEnum.VZBoostUninstall);

                // Same unsupported handling as PrepareP2V: the flag is set, a warning shown unless
                // cancelling, and EnableVZBoost turned off; the method still returns true.
                if (stateResult.Contains(vzBoostUnsupportedMessage))
                {
                    vzBoostUnsupported = true;

                    if (!checkWorker.CancellationPending)
                        InvMessageBox.ShowWarning(this, Translator.GetString("MW_VzBoostUnsupported"));

                    si.EnableVZBoost = false;
                }
            }
            catch (Exception ex)
            {               
                stateResult = ex.Message;
                Log.WarnFormat("Checking for VZBoost module failed. Reason: {0}", stateResult);
                return false;
            }

            return true;
        }
        
        private void DoCheck(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // The sequence is chosen once per run from si.UseVa; DoCheckComplete later reads the
            // matching state field.
            if (si.UseVa)
            {
                DoCheckVa(sender, e);
            }
            else
            {
                DoCheckEsx(sender, e);
            }
        }

        private void DoCheckVa(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Each stage sets Wait before its check and Done or Fail after it. On Fail the method
            // returns and leaves vaState at that stage for the completion message.
            vaState = VaApplyState.HostConnect;            
            UpdateState(vaState, OperationState.Wait);
            
            if (!CheckHostConnection())
            {
                UpdateState(vaState, OperationState.Fail);
                return;
            }
            UpdateState(vaState, OperationState.Done);
            
            if (checkWorker.CancellationPending)
                return;
            
            vaState = VaApplyState.VerifyVMWareSDK;
            UpdateState(vaState, OperationState.Wait);
            if (!CheckVMWareConnection())
            {
                UpdateState(vaState, OperationState.Fail);
                return;
            }
            UpdateState(vaState, OperationState.Done);
            
            if (checkWorker.CancellationPending)
                return;
            
            // This stage uses ApplyState.GatherInformation in the VA sequence too, so the grid row
            // marked is the one at that enum's integer value. Both UUID and socket data must
            // update for Done.
            EsxApi s_api = new EsxApi();
            state = ApplyState.GatherInformation;
            UpdateState(state, OperationState.Wait);
            if (!s_api.UpdateEsxUuid(si))
            {
                UpdateState(state, OperationState.Fail);
                return;
            }
            
            if (!s_api.UpdateEsxSockets(si))
            {
                UpdateState(state, OperationState.Fail);
                return;
            }
            
            UpdateState(state, OperationState.Done);
            if (checkWorker.CancellationPending)
                return;
            
            // Per-socket licensing is tested only when the license reports it enabled.
            // CheckAvailableSocket may throw ProductActivationException, which ends the run and
            // appears as e.Error.
            ValmezoActivator act = (ValmezoActivator)InvApplication.ProductActivator;
            act.GetLicenseInfo();
            if (act.PerSocketEnabled)
                CheckAvailableSocket();
            
            vaState = VaApplyState.VaHostConnect;
            UpdateState(vaState, OperationState.Wait);
            if (!CheckVaConnection())
            {
                UpdateState(vaState, OperationState.Fail);
                return;
            }
            
            UpdateState(vaState, OperationState.Done);
            // The version check only logs and cannot fail this stage.
            CheckVaVersion();
            
            if (checkWorker.CancellationPending)
                return;
            
            vaState = VaApplyState.PreparingP2V;
            UpdateState(vaState, OperationState.Wait);
            
            // true selects the VA as the install target and the VA installer command.
            if (!PrepareP2V(true))
            {
                UpdateState(vaState, OperationState.Fail);
                return;
            }
            UpdateState(vaState, OperationState.Done);
            
            if (checkWorker.CancellationPending)
                return;
            
            vaState = VaApplyState.VerifyFT;
            UpdateState(vaState, OperationState.Wait);
            
            if (!CheckFTConnection(true))
            {
                UpdateState(vaState, OperationState.Fail);
                return;
            }
            
            UpdateState(vaState, OperationState.Done);
            
            if (checkWorker.CancellationPending)
                return;

            // Reached only when every stage passed and no cancel was pending after the last one.
            vaState = VaApplyState.Complete;
        }

        private void CheckAvailableSocket()
        {
            bool containsCheckedOutServerUniqueId = false;
            // The license manager for this server is checked out only if no stored server shares
            // its UniqueId, so a server already in storage is never checked out twice.
            LicenseManager licenseManager = new LicenseManager(
                "", si.UniqueId, LicenseEnums.LicenseOperation.CheckSocket);
            // The byte cast keeps only the low 8 bits of the count; for example, 260 CPUs become
            // 4.
            licenseManager.CpuCount = (byte)this.si.CpuCount;
            List<LicenseManager> licenseManagers = CreateLicenseManagers(ServerStorageManager.ServerStorage.Servers);

            try
            {
                try
                {
                    // Checks out a socket license for every stored server first; this server's
                    // check-out then fails when no socket is left.
                    DoCheckOutLicenseManagers(licenseManagers);

                    foreach (LicenseManager lm in licenseManagers)
                    {
                        if (licenseManager.ServerUniqueId.Equals(lm.ServerUniqueId))
                        {
                            containsCheckedOutServerUniqueId = true;
                            break;
                        }
                    }

                    if (!containsCheckedOutServerUniqueId)
                        licenseManager.DoCheckOut();
                }
                catch (ProductActivationException ex)
                {
                    // Only the SocketUnavailableOrNotActivated code is rethrown, converted to
                    // SocketUnavailable with translated text. Any other activation error code is
                    // caught and dropped here, so the sequence continues.
                    if (ex.ErrorCode == LicenseServerResponseCode.SocketUnavailableOrNotActivated)
                    {
                        LicenseServerResponseCode errorCode = LicenseServerResponseCode.SocketUnavailable;
                        throw new ProductActivationException(Translator.GetString(string.Concat(errorCode.GetType().Name, "_", errorCode.ToString())), errorCode);
                    }
                }
            }
            finally
            {
                // Whether check-out passed or failed, every check-out taken here is undone. Undo
                // errors are only logged, so a failed undo cannot hide the original exception.
                DoUndoCheckOutLicenseManagers(licenseManagers);

                if (!containsCheckedOutServerUniqueId)
                {
                    try
                    {
                        licenseManager.DoUndoCheckOut();
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one CheckSocket manager per stored server with its UniqueId and byte-cast CPU
        /// count; an empty server list gives an empty list.
        /// </summary>
        private static List<LicenseManager> CreateLicenseManagers(IEnumerable<ServerInfo> serversInfo)
        {
            List<LicenseManager> licenseManagers = new List<LicenseManager>();
            LicenseManager licenseManager;

            foreach (ServerInfo serverInfo in serversInfo)
            {
                licenseManager = new LicenseManager("", serverInfo.UniqueId, LicenseEnums.LicenseOperation.CheckSocket);
                licenseManager.CpuCount = (byte)serverInfo.CpuCount;
                licenseManagers.Add(licenseManager);
            }

            return licenseManagers;
        }

        /// <summary>
        /// Stops at the first manager whose check-out throws; earlier check-outs remain until the
        /// caller's finally undoes them.
        /// </summary>
        private static void DoCheckOutLicenseManagers(IEnumerable<LicenseManager> licenseManagers)
        {
            foreach (LicenseManager lm in licenseManagers)
            {
                lm.DoCheckOut();
            }
        }

        /// <summary>
        /// Calls undo on every manager, including ones never checked out, and logs each failure
        /// without stopping the loop.
        /// </summary>
        private static void DoUndoCheckOutLicenseManagers(IEnumerable<LicenseManager> licenseManagers)
        {
            foreach (LicenseManager lm in licenseManagers)
            {
                try
                {
                    lm.DoUndoCheckOut();
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                }
            }
        }

        private void DoCheckEsx(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Same stage pattern as DoCheckVa, but every row is indexed by ApplyState.
            state = ApplyState.HostConnect;            
            UpdateState(state, OperationState.Wait);
            
            if (!CheckHostConnection())
            {
                UpdateState(state, OperationState.Fail);                
                return;
            }
            
            // A host that resolves but is not ESX fails the first stage and shows a warning unless
            // the form is closing.
            if (!new EsxApi().IsEsx(si))
            {
                UpdateState(state, OperationState.Fail);
                if (!checkWorker.CancellationPending)
                    InvMessageBox.ShowWarning(this, Translator.GetString("MW_NoESX"));
                return;
            }            

            UpdateState(state, OperationState.Done);

            if (checkWorker.CancellationPending)
                return;

            state = ApplyState.VerifyVMWareSDK;
            UpdateState(state, OperationState.Wait);
            if (!CheckVMWareConnection())
            {
                UpdateState(state, OperationState.Fail);                
                return;
            }

            UpdateState(state, OperationState.Done);

            if (checkWorker.CancellationPending)
                return;

            EsxApi api = new EsxApi(); 
            state = ApplyState.GatherInformation;
            UpdateState(state, OperationState.Wait);
            if (!api.UpdateEsxUuid(si))
            {
                UpdateState(state, OperationState.Fail);
                return;
            }

            if (!api.UpdateEsxSockets(si))
            {
                UpdateState(state, OperationState.Fail);
                return;
            }

            UpdateState(state, OperationState.Done);
            if (checkWorker.CancellationPending)
                return;

            ValmezoActivator act = (ValmezoActivator) InvApplication.ProductActivator;
            act.GetLicenseInfo();
            if (act.PerSocketEnabled)
                CheckAvailableSocket();

            state = ApplyState.PreparingP2V;
            UpdateState(state, OperationState.Wait);

            // A non-root EsxLogin is created on the host before installing; success is only
            // logged, and a false result does not stop preparation.
            if ((si.EsxLogin.CompareTo("root") != 0) && api.CreateUser(si))
            {
                Log.Info("User " + si.EsxLogin + " created");
            }

            // false selects the host as the install target and the plain host installer.
            if (!PrepareP2V(false))
            {
                UpdateState(state, OperationState.Fail);                
                return;
            }
            UpdateState(state, OperationState.Done);

            if (checkWorker.CancellationPending)
                return;

            state = ApplyState.VerifyFT;
            UpdateState(state, OperationState.Wait);

            if (!CheckFTConnection(false))
            {
                UpdateState(state, OperationState.Fail);
                return;
            }

            UpdateState(state, OperationState.Done);

            if (checkWorker.CancellationPending) 
                return;

            // This stage runs only if EnableVZBoost is still true, since PrepareP2V may have
            // switched it off. Its result is shown in the grid but never stops the run, so state
            // can still reach Complete after a Fail here.
            if (si.EnableVZBoost)
            {
                state = ApplyState.CheckVZBoost;
                UpdateState(state, OperationState.Wait);

                if (vzBoostUnsupported)
                {
                    UpdateState(state, OperationState.Fail);
                }
                else if (CheckVZBoost())
                {
                    UpdateState(state, OperationState.Done); 
                }
                else
                {
                    UpdateState(state, OperationState.Fail);
                }                    

                if (checkWorker.CancellationPending)
                    return;
            }

            // Reached after all required stages pass.
            state = ApplyState.Complete;
        }

        private void DoCheckComplete(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // e.Error is null when DoWork returned normally, including early returns after a Fail
            // or a cancel.
            if (e.Error == null)
            {
                // Success needs the state field of the active sequence to be Complete. The Cancel
                // button then becomes Close and returns DialogResult.OK to the caller.
                if (state == ApplyState.Complete && !si.UseVa ||
                    vaState == VaApplyState.Complete && si.UseVa)
                {
                    buttonCancel.Text = GuiCommonStrings.GetButtonName("Close");
                    buttonCancel.DialogResult = DialogResult.OK;
                    this.textBoxStatusMsg.Text = Translator.GetString("HmbEsxApply_ApplySuccess");
                }
                else
                {
                    if (si.UseVa)
                    {
                        // Failure text is looked up by the stage's integer value, for example
                        // "ApplyStateVa_" plus the number, followed by stateResult on the next
                        // line.
                        this.textBoxStatusMsg.Text = Translator.GetString("ApplyStateVa_" + (int)vaState) + Environment.NewLine + stateResult;
                    }
                    else
                    {
                        this.textBoxStatusMsg.Text = Translator.GetString("ApplyState_" + (int)state) + Environment.NewLine + stateResult;
                    }
                }
            }
            else
            {
                // Exceptions escaping DoWork, such as rethrown socket errors or the activation
                // error from CheckAvailableSocket, are shown in an error box and logged, and the
                // form closes.
                if (e.Error is ProductActivationException)
                {
                    // Activation errors are shown through a translated key built from the error
                    // code instead of the exception message.
                    this.textBoxStatusMsg.Text = Translator.GetString(
                        string.Format("ActivationErrorCode_{0}", ((ProductActivationException)e.Error).ErrorCode));
                }
                else
                {
                    this.textBoxStatusMsg.Text = e.Error.Message;
                }

                InvMessageBox.ShowError(this, this.textBoxStatusMsg.Text);
                Log.Error(e.Error);
                Close();
            }
        }

        /// <summary>
        /// The same ServerInfo object the checks update in place (resolved name or address, UUID,
        /// sockets, EnableVZBoost), so the caller sees those changes after the dialog closes.
        /// </summary>
        public ServerInfo ServerInformation
        {
            get { return si; }
            set { si = value; }
        }
    }
}
