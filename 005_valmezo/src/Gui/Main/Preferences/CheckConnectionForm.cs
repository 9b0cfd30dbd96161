/*
 * Dialog that tests two connections to one server at the same time, each on its own
 * BackgroundWorker. The agent test is an SFTP login. The SDK test is either a Xen service login or
 * an ESX web SDK login, chosen by XenSupport. Callers set ServerInformation, and XenSupport if
 * needed, before showing the form, because OnShown starts TestConnection. TestConnection writes
 * what it is about to try into the output label, starts the busy animations and launches both
 * workers. Each completion handler appends Ok or Failed, swaps the animation for the "ok" or
 * "failed" image and logs the whole text so far.
 */
#region Using
using System;

using System.Text;
using System.Windows.Forms;
using System.ComponentModel;

#endregion

namespace Dravelin.Valmezo.Client.Gui.Main.Preferences
{
    partial class CheckConnectionForm : SharedGui.Forms.InvForm
    {
        /// <summary>
        /// When null, TestConnection returns at once, so nothing is tested or shown.
        /// </summary>
        SharedCore.Esx.ServerInfo serverInfo;
        /// <summary>
        /// Selects the Xen or ESX path in both workers and hides the SDK status row; see the
        /// XenSupport setter.
        /// </summary>
        bool xenSupport;

        #region Custom methods & Event Handlers
        public CheckConnectionForm()
        {
            InitializeComponent();
            // The animation controls exist only after InitializeComponent, so the images are
            // loaded after it.
            InitPictures();
        }
        /// <summary>
        /// The ProgressChanged handlers are empty and nothing here reports progress, so only DoWork
        /// and RunWorkerCompleted do real work.
        /// </summary>
        protected override void InitEventHandlers()
        {
            buttonClose.Click += new EventHandler(OnButtonCloseClick);

            backgroundTester.DoWork += new DoWorkEventHandler(TesterDoWork);
            backgroundTester.ProgressChanged +=
               new ProgressChangedEventHandler(TesterProgressChanged);
            backgroundTester.RunWorkerCompleted +=
                new RunWorkerCompletedEventHandler(TesterComplete);

            backgroundTesterSDK.DoWork += new DoWorkEventHandler(TesterSDKDoWork);
            backgroundTesterSDK.ProgressChanged +=
               new ProgressChangedEventHandler(TesterSDKProgressChanged);
            backgroundTesterSDK.RunWorkerCompleted +=
                new RunWorkerCompletedEventHandler(TesterSDKComplete);
        }
        public override void Translate()
        {
            labelAgent.Text = SharedCore.Common.Translator.GetString(GetType(), "labelAgent");
            labelSDK.Text = SharedCore.Common.Translator.GetString(GetType(), "labelSDK");
            buttonClose.Text = SharedCore.Common.Translator.GetString(GetType(), "buttonClose");
        }
        /// <summary>
        /// Both status icons get the same eight-frame "connect" animation. The static keys "ok" and
        /// "failed" must match the keys the completion handlers pass to ShowStaticImage.
        /// </summary>
        public void InitPictures()
        {
            pictureBoxAgentStatus.AddImageToAnimation(Gui.Utils.GuiResources.HmbImage.AnimationFrame("connect", 1));
            pictureBoxAgentStatus.AddImageToAnimation(Gui.Utils.GuiResources.HmbImage.AnimationFrame("connect", 2));
            pictureBoxAgentStatus.AddImageToAnimation(Gui.Utils.GuiResources.HmbImage.AnimationFrame("connect", 3));
            pictureBoxAgentStatus.AddImageToAnimation(Gui.Utils.GuiResources.HmbImage.AnimationFrame("connect", 4));
            pictureBoxAgentStatus.AddImageToAnimation(Gui.Utils.GuiResources.HmbImage.AnimationFrame("connect", 5));
            pictureBoxAgentStatus.AddImageToAnimation(Gui.Utils.GuiResources.HmbImage.AnimationFrame("connect", 6));
            pictureBoxAgentStatus.AddImageToAnimation(Gui.Utils.GuiResources.HmbImage.AnimationFrame("connect", 7));
            pictureBoxAgentStatus.AddImageToAnimation(Gui.Utils.GuiResources.HmbImage.AnimationFrame("connect", 8));

            pictureBoxAgentStatus.AddStaticImage("ok", Gui.Utils.GuiResources.HmbImage.Image("success"));
            pictureBoxAgentStatus.AddStaticImage("failed", Gui.Utils.GuiResources.HmbImage.Image("failure"));

            pictureBoxSDK.AddImageToAnimation(Gui.Utils.GuiResources.HmbImage.AnimationFrame("connect", 1));
            pictureBoxSDK.AddImageToAnimation(Gui.Utils.GuiResources.HmbImage.AnimationFrame("connect", 2));
            pictureBoxSDK.AddImageToAnimation(Gui.Utils.GuiResources.HmbImage.AnimationFrame("connect", 3));
            pictureBoxSDK.AddImageToAnimation(Gui.Utils.GuiResources.HmbImage.AnimationFrame("connect", 4));
            pictureBoxSDK.AddImageToAnimation(Gui.Utils.GuiResources.HmbImage.AnimationFrame("connect", 5));
            pictureBoxSDK.AddImageToAnimation(Gui.Utils.GuiResources.HmbImage.AnimationFrame("connect", 6));
            pictureBoxSDK.AddImageToAnimation(Gui.Utils.GuiResources.HmbImage.AnimationFrame("connect", 7));
            pictureBoxSDK.AddImageToAnimation(Gui.Utils.GuiResources.HmbImage.AnimationFrame("connect", 8));

            pictureBoxSDK.AddStaticImage("ok", Gui.Utils.GuiResources.HmbImage.Image("success"));
            pictureBoxSDK.AddStaticImage("failed", Gui.Utils.GuiResources.HmbImage.Image("failure"));
        }
        /// <summary>
        /// The test starts each time the dialog is first displayed, so the properties must already
        /// be set.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            TestConnection();
        }
        protected void OnButtonCloseClick(object sender, EventArgs e)
        {
            Close();
        }
        #endregion
        #region Properties
        public SharedCore.Esx.ServerInfo ServerInformation
        {
            get { return serverInfo; }
            // Setting null only clears the field; the title stays as it was. A XenServerInfo with
            // UseVa shows the VA name and address, and any other server shows its own name and
            // address, for example "name (address)".
            set
            {
                serverInfo = value;
                if (serverInfo != null)
                {
                    if (serverInfo is SharedCore.Xen.XenServerInfo)
                    {
                        if (((SharedCore.Xen.XenServerInfo)serverInfo).UseVa)
                        {
                            this.Text = ((SharedCore.Xen.XenServerInfo)serverInfo).VaName + " (" + ((SharedCore.Xen.XenServerInfo)serverInfo).VaAddress + ")";
                        }
                        else
                        {
                            this.Text = serverInfo.Name + " (" + serverInfo.Address + ")";
                        }
                    }
                    else
                    {
                        this.Text = serverInfo.Name + " (" + serverInfo.Address + ")";
                    }
                }
            }
        }

        public bool XenSupport
        {
            get { return xenSupport; }
            // True hides the SDK icon and label. The SDK worker still runs, and its lines still
            // appear in the output text.
            set
            {
                if (value == true)
                {
                    pictureBoxSDK.Visible = false;
                    labelSDK.Visible = false;
                }
                else
                {
                    pictureBoxSDK.Visible = true;
                    labelSDK.Visible = true;
                }
                xenSupport = value;
            }
        }

        #endregion

        #region Methods

        #region Do Test port send get
        /// <summary>
        /// Both workers are started on every run. Calling this again while either worker is still
        /// busy makes RunWorkerAsync throw InvalidOperationException.
        /// </summary>
        public void TestConnection()
        {
            if (serverInfo == null)
            {
                return;
            }

            textBoxOutput.Text = null;
            // The spaces around the translated words let each line read as the label, " on ", the
            // address, " as ", then the login.
            string asText = " " + SharedCore.Common.Translator.GetString(GetType(), "As") + " ";
            string onText = " " + SharedCore.Common.Translator.GetString(GetType(), "On") + " ";

            if (xenSupport)
            {
                // The agent line names the VA address when UseVa is set, but the SDK line below
                // always names the server's own Address.
                textBoxOutput.Text += SharedCore.Common.Translator.GetString(GetType(), "ConnectToAgent") + onText + (serverInfo.UseVa ? serverInfo.VaAddress : serverInfo.Address) + asText + serverInfo.AgentLogin + "\r\n";
                pictureBoxAgentStatus.ShowAnimation();
                backgroundTester.RunWorkerAsync();
                textBoxOutput.Text += SharedCore.Common.Translator.GetString(GetType(), "ConnectToSDK") + onText + serverInfo.Address + asText + serverInfo.EsxLogin + "\r\n";
                pictureBoxSDK.ShowAnimation();
                backgroundTesterSDK.RunWorkerAsync();
            }
            
            if (!xenSupport)
            {
                textBoxOutput.Text += SharedCore.Common.Translator.GetString(GetType(), "ConnectToAgent") + onText + (serverInfo.UseVa ? serverInfo.VaAddress : serverInfo.Address) + asText + serverInfo.AgentLogin + "\r\n";
                pictureBoxAgentStatus.ShowAnimation();
                backgroundTester.RunWorkerAsync();
                textBoxOutput.Text += SharedCore.Common.Translator.GetString(GetType(), "ConnectToSDK") + onText + serverInfo.Address + asText + serverInfo.EsxLogin + "\r\n";
                pictureBoxSDK.ShowAnimation();
                backgroundTesterSDK.RunWorkerAsync();
            }
            
            // This logs only the two "connecting" lines. Each completion handler logs the whole
            // text again, so the last log entry holds all four lines.
            PrintOutputToLogs();
        }
        void PrintOutputToLogs()
        {
            if (textBoxOutput.Text != null)
            {
                SharedCore.Common.Log.Info(textBoxOutput.Text);
            }
        } 
        #endregion

        #region BackgroundWorkerForTest
        /// <summary>
        /// Test to Agent
        /// </summary>
        void TesterDoWork(object sender, DoWorkEventArgs e)
        {

            // The client is created outside the try so that Disconnect in the finally block runs
            // whether Connect succeeds, fails or throws. Exceptions are not caught here.
            Transport.Sftp.SftpClient sftp = new Transport.Sftp.SftpClient();
            try
            {
                if (!xenSupport)
                {
                    // Connect's boolean return becomes the worker's result, which TesterComplete
                    // reads as a bool.
                    if (sftp.Connect(serverInfo.UseVa ? serverInfo.VaAddress : serverInfo.Address, serverInfo.AgentLogin, serverInfo.AgentPassword, serverInfo.Port))
                        e.Result = true;
                    else
                        e.Result = false;
                }

                if (xenSupport)
                {
                    // The Xen path casts serverInfo to XenServerInfo. XenSupport = true therefore
                    // requires ServerInformation to be a XenServerInfo, or this line throws
                    // InvalidCastException.
                    if (sftp.Connect(serverInfo.UseVa ? ((SharedCore.Xen.XenServerInfo)serverInfo).VaAddress : ((SharedCore.Xen.XenServerInfo)serverInfo).Address, ((SharedCore.Xen.XenServerInfo)serverInfo).AgentLogin, serverInfo.AgentPassword, serverInfo.Port))
                        e.Result = true;
                    else
                        e.Result = false;
                }
            }
            finally
            {
                sftp.Disconnect();
            }
        }
        void TesterProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }
        /// <summary>
        /// In WinForms this runs on the UI thread, so it can update the label and icon directly.
        /// </summary>
        void TesterComplete(object sender, RunWorkerCompletedEventArgs e)
        {

            if ((bool)e.Result == true)
            {
                textBoxOutput.Text += SharedCore.Common.Translator.GetString(GetType(), "ConnectToAgent") + " " + SharedCore.Common.Translator.GetString(GetType(), "Ok") + "\r\n";
                pictureBoxAgentStatus.ShowStaticImage("ok");
            }
            else
            {
                textBoxOutput.Text += SharedCore.Common.Translator.GetString(GetType(), "ConnectToAgent") + " " + SharedCore.Common.Translator.GetString(GetType(), "Failed") + "\r\n";
                pictureBoxAgentStatus.ShowStaticImage("failed");
            }
            PrintOutputToLogs();
        } 
        #endregion

        #region BackgroundWorkerForSDKTest
        /// <summary>
        /// Test to SDK
        /// </summary>
        void TesterSDKDoWork(object sender, DoWorkEventArgs e)
        {
            if (xenSupport)
            {
                // Success here means Connect returned without throwing. The login is always "root"
                // with the root password, whatever EsxLogin the output line showed.
                SharedCore.Xen.XenServiceConnection xen = new SharedCore.Xen.XenServiceConnection();
                try
                {
                    xen.Connect(serverInfo.Address, "root", serverInfo.EsxRootPassword);
                    e.Result = true;
                }
                catch (Exception)
                {
                    e.Result = false;
                    // Returning from the catch block still runs the finally block, so Disconnect
                    // is called on failure too.
                    return;
                }
                finally
                {
                    xen.Disconnect();
                }
            }
            else 
            {
                    SharedCore.ESX.ESXController manager = new SharedCore.ESX.ESXController();

                    if (manager.connect("Test", "https://" + serverInfo.Address + "/sdk", "root", serverInfo.EsxRootPassword))
                    {
                        e.Result = true;
                    }
                    else
                    {
                        e.Result = false;
                    }
            }
            
        }
        
        void TesterSDKProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Mirrors TesterComplete for the SDK row. Because the two workers run at once, the
        /// Ok/Failed lines can be appended in either order.
        /// </summary>
        void TesterSDKComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if ((bool)e.Result == true)
            {
                textBoxOutput.Text += SharedCore.Common.Translator.GetString(GetType(), "ConnectToSDK") + " " + SharedCore.Common.Translator.GetString(GetType(), "Ok") + "\r\n";
                pictureBoxSDK.ShowStaticImage("ok");

            }
            else
            {
                textBoxOutput.Text += SharedCore.Common.Translator.GetString(GetType(), "ConnectToSDK") + " " + SharedCore.Common.Translator.GetString(GetType(), "Failed") + "\r\n";
                pictureBoxSDK.ShowStaticImage("failed");
            }

            PrintOutputToLogs();
        }
        #endregion      

        #endregion
    }
}
