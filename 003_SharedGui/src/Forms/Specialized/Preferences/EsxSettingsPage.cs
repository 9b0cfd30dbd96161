/*
 * Lets the user edit a list of servers, each with an address, name, login, password and port. A
 * grid holds the list, and text boxes below it edit whichever server is selected. A change of
 * selection goes through OnBeforeServerSelectChange, which may cancel it; the shared flags
 * forcedSelectionChanged, addNewServer, removeServer and counterAdd tell it whether the change
 * came from the Add or Remove button. ApplyServerInformation checks the text box values and copies
 * them into the selected ServerInfo object in place. SettingsChanged is raised whenever the boxes
 * differ from that object or rows are added or removed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Esx;
using Infragistics.Win.UltraWinGrid;
using Dravelin.SharedGui.Common.Translation;
using System.Net;
using System.Text.RegularExpressions;
using Dravelin.Valmezo.Client.Gui.Main.Preferences;
namespace Dravelin.SharedGui.Forms.Specialized.Preferences {
    public class EsxSettingsPage : InvSettingsPage {
   
      #region Public
       
      public EsxSettingsPage() {
         InitializeComponent();
      }
       
      #endregion
   
      #region Protected
       
      //--------------------------------------------------------------------------
      protected override void InitChildControls() {
         // The edit boxes and the test button start disabled, and OnAfterServerSelectChange
         // enables them once a row is selected.
         serversListGridControl.Initialize();

         textBoxEsxLogin.Enabled = false;
         textBoxEsxPassword.Enabled = false;
         textBoxServerAddress.Enabled = false;
         textBoxServerName.Enabled = false;
         textBoxPort.Enabled = false;
         buttonTestConnection.Enabled = false;
      }
      //--------------------------------------------------------------------------
      public override void Translate() {
         base.Translate();
         this.buttonAddServer.Text = CommonStrings.GetButtonName("Add");
         this.buttonRemoveServer.Text = CommonStrings.GetButtonName("Remove");
         this.buttonTestConnection.Text = CommonStrings.GetButtonName("TestConnection");

         this.groupServers.Text = Translator.GetString(this.GetType(), "groupServers");
         this.groupServerInfo.Text = Translator.GetString(this.GetType(), "groupServerInfo");
         this.labelServerName.Text = Translator.GetString(this.GetType(), "labelName");
         this.labelServerAddress.Text = Translator.GetString(this.GetType(), "labelAddress");
         this.labelEsxLogin.Text = Translator.GetString(this.GetType(), "labelLogin");
         this.labelEsxPassword.Text = Translator.GetString(this.GetType(), "labelPassword");
         this.labelPort.Text = Translator.GetString(this.GetType(), "labelPort");
      }
      //--------------------------------------------------------------------------
      protected override void InitEventHandlers() {
         this.buttonAddServer.Click += new EventHandler(OnAddServerClick);
         this.buttonRemoveServer.Click += new EventHandler(OnRemoveServerClick);
         this.buttonTestConnection.Click += new EventHandler(OnTestServerClick);

         this.serversListGridControl.ServerAdded += new ServersListGridControl.ServerAddedEventHandler(OnServerAdded);
         this.serversListGridControl.AfterRowsDeleted += new EventHandler(OnAfterServerRowsDeleted);
         this.serversListGridControl.BeforeSelectChange += new BeforeSelectChangeEventHandler(OnBeforeServerSelectChange);
         this.serversListGridControl.AfterSelectChange += new AfterSelectChangeEventHandler(OnAfterServerSelectChange);
         // Keeps the Remove button's enabled state matching whether the list is empty each time
         // the grid becomes visible.
         this.serversListGridControl.VisibleChanged += new EventHandler(ServerListVisibleChanged);

         // Leaving the address box starts a DNS lookup that fills in the read-only name box.
         this.textBoxServerAddress.Leave += new EventHandler(OnServerAddressLeave);
         // The name box is not wired here, because the user does not edit it and
         // UpdateServerButtons does not compare it.
         this.textBoxServerAddress.TextChanged += new EventHandler(OnTextBoxTextChanged);
         this.textBoxEsxLogin.TextChanged += new EventHandler(OnTextBoxTextChanged);
         this.textBoxEsxPassword.TextChanged += new EventHandler(OnTextBoxTextChanged);
         this.textBoxPort.TextChanged += new EventHandler(OnTextBoxTextChanged);

         
      }

      #region OnTextBoxTextChanged

      private void OnTextBoxTextChanged(object sender, EventArgs e)
      {
          UpdateServerButtons();
      }

      #endregion OnTextBoxTextChanged
       
      #endregion

      #region Event Handler

      #region OnAddServerClick

      private void OnAddServerClick(object sender, EventArgs e)
      {
          // Both flags are set before CanChangeSelection runs, so a selection change that the grid
          // raises during AddServer finds counterAdd already true.
          addNewServer = true;
          counterAdd = true;
          if (CanChangeSelection())
          {
              forcedSelectionChanged = true;
              // Adding is refused while any server has an empty address. A new row starts with an
              // empty address, so only one unaddressed row can exist at a time.
              foreach (ServerInfo serverCheck in this.serversListGridControl.Servers)
              {
                  if (serverCheck.Address == null || serverCheck.Address.Length == 0)
                  {
                      InvMessageBox.ShowError(this, Translator.GetString(this.GetType(), "nullLenghtIpAddress"));
                      return;
                  }
              }
           
              try
              {
                  ServerInfo serverInfoTemp = new ServerInfo();
                  serverInfoTemp.Name = "Server";
                  serverInfoTemp.Address = "";
                  // The port is stored as a string, and every new row starts with the same default
                  // values.
                  serverInfoTemp.Port = "422";

                  this.serversListGridControl.AddServer(serverInfoTemp);
                  if (this.serversListGridControl.Servers.Count != 0)
                      this.buttonRemoveServer.Enabled = true;
              }
              finally
              {
                  // Cleared in finally, so an exception from AddServer cannot leave later
                  // selection changes marked as forced.
                  forcedSelectionChanged = false;
              }
          }
      }

      #endregion OnAddServerClick

      #region OnRemoveServerClick

      private void OnRemoveServerClick(object sender, EventArgs e)
      {
          removeServer = true;
          // Marks the change as forced, so that OnBeforeServerSelectChange neither prompts nor
          // applies the edits of the row being removed.
          forcedSelectionChanged = true;
          try
          {
              this.serversListGridControl.RemoveSelectedServer();
              if (this.serversListGridControl.Servers.Count == 0)
                  this.buttonRemoveServer.Enabled = false;
          }
          finally
          {
              forcedSelectionChanged = false;
          }
      }

      #endregion OnRemoveServerClick

      #region OnApplyServerClick

      private void OnApplyServerClick(object sender, EventArgs e)
      {
         ApplyServerInformation();
      }

      #endregion OnApplyServerClick

      #region OnTestServerClick

      private void OnTestServerClick(object sender, EventArgs e)
      {
         // The dialog gets a new ServerInfo built from the text boxes, so edits that have not been
         // applied are tested too.
         if (serverInfo != null)
         {
            CheckConnectionForm form = new CheckConnectionForm();
            form.Initialize();
            form.ServerInformation = GetServerInfo();
            form.ShowDialog(this);
         }
      }

      #endregion OnTestServerClick

      #region OnDiscardClick

      private void OnDiscardClick(object sender, EventArgs e)
      {
         InitServerControls();
         SettingsChanged = true;
      }

      #endregion OnDiscardClick

      #region OnAfterServerRowsDeleted

      private void OnAfterServerRowsDeleted(object sender, EventArgs e)
      {
         SettingsChanged = true;
      }

      #endregion OnAfterServerRowsDeleted

      #region OnServerAdded

      private void OnServerAdded(object sender)
      {
         SettingsChanged = true;
      }

      #endregion OnServerAdded

      #region OnBeforeServerSelectChange

      private void OnBeforeServerSelectChange(object sender, BeforeSelectChangeEventArgs e) {
         // A forced change is never cancelled, and the || skips CanChangeSelection, so no prompt
         // appears. In any other case the user may be asked to save or discard the edits, or to
         // cancel the change.
         e.Cancel = !(forcedSelectionChanged || CanChangeSelection());
         // counterAdd is a one-shot flag: the first selection change after Add returns here, and
         // addNewServer stays set until the next change.
         if (counterAdd)
         {
             counterAdd = false;
             return;
         }
         // Example: after Remove, forcedSelectionChanged and removeServer are both true, so
         // nothing is applied and both flags are cleared.
         if (forcedSelectionChanged && !addNewServer && !removeServer)
             ApplyServerInformation();
         addNewServer = false;
         removeServer = false;
      }

      #endregion OnBeforeServerSelectChange

      #region OnAfterServerSelectChange

      private void OnAfterServerSelectChange(object sender, AfterSelectChangeEventArgs e) {
         ServerInfo newServerInfo = this.serversListGridControl.SelectedServer;
         // Every editable box is enabled only when a row is selected, and the name box is never
         // enabled here.
         this.textBoxServerAddress.Enabled = this.textBoxEsxPassword.Enabled = this.textBoxEsxLogin.Enabled = this.textBoxPort.Enabled = newServerInfo != null;

         serverInfo = newServerInfo;
         InitServerControls();
         // When this is true, CanChangeSelection skips its prompt.
         this.serverInfoEmpty = newServerInfo == null;
         this.buttonTestConnection.Enabled = newServerInfo != null;
      }

      #endregion OnAfterServerSelectChange

      #region OnServerAddressLeave

      private void OnServerAddressLeave(object sender, EventArgs e)
      {
         IPHostEntry host = null;
         try
         {
             // Any lookup failure is swallowed, and host stays null.
             host = Dns.GetHostEntry(this.textBoxServerAddress.Text);
         }
         catch (Exception)
         {
            
         }

         if (host != null) {
            // The name is written straight into the selected object without waiting for Apply,
            // which is also why ApplyServerInformation does not copy the name.
            serverInfo.Name = host.HostName;
            this.textBoxServerName.Text = serverInfo.Name;
            return;
         }
            // An address that cannot be resolved gets the translated placeholder name.
            serverInfo.Name = Translator.GetString(this.GetType(), "unknownServerName");
            this.textBoxServerName.Text = serverInfo.Name;
      }
      #endregion OnServerAddressLeave

      #region ServerListVisibleChanged

      private void ServerListVisibleChanged(object sender, EventArgs e)
      {
          if (this.serversListGridControl.Visible)
          {
              if (this.serversListGridControl.Servers.Count == 0)
                  this.buttonRemoveServer.Enabled = false;
              else
                  this.buttonRemoveServer.Enabled = true;
          }
      }
      #endregion

      #endregion

      #region Properties
      //--------------------------------------------------------------------------

      public List<ServerInfo> Servers {
         // Reads and writes the grid's list directly, and serverInfo points at an element of it.
         get { return this.serversListGridControl.Servers; }
         set { this.serversListGridControl.Servers = value; }
      }
      #endregion
      //--------------------------------------------------------------------------
      #region Private

      #region ApplySettingsImpl

      protected override bool ApplySettingsImpl()
      {
         // Returns false, so the apply fails, when the address or blank-address checks reject the
         // input.
         return ApplyServerInformation();
      }

      #endregion ApplySettingsImpl

      #region GetServerInfo

      /// <summary>
      /// Builds a new object from the text boxes and leaves the stored selection unchanged, so it
      /// can be compared with serverInfo or handed to the test dialog.
      /// </summary>
      private ServerInfo GetServerInfo()
      {
         ServerInfo info = new ServerInfo();
         info.Address = this.textBoxServerAddress.Text;
         info.Name = this.textBoxServerName.Text;
         info.EsxLogin = this.textBoxEsxLogin.Text;
         info.EsxPassword = this.textBoxEsxPassword.Text;
         info.Port = this.textBoxPort.Text;
         return info;
      }

      #endregion GetServerInfo

      #region ApplyServerInformation

      private bool ApplyServerInformation()
      {
         if (serverInfo != null)
         {
             Regex re = new Regex(@"^\d{1,3}[.]\d{1,3}[.]\d{1,3}[.]\d{1,3}$");
             if (!re.IsMatch(this.textBoxServerAddress.Text))
             {
                 InvMessageBox.ShowError(this, Translator.GetString(this.GetType(), "invalidIpAddress"));
                 return false;
             }

            // These values are written before the blank-address check below, so they stay in the
            // object even if that check then returns false.
            serverInfo.Address = this.textBoxServerAddress.Text;
            serverInfo.EsxLogin = this.textBoxEsxLogin.Text;
            serverInfo.EsxPassword = this.textBoxEsxPassword.Text;
            serverInfo.Port = this.textBoxPort.Text;
            // Refreshes the grid row so that it shows the values just written.
            this.serversListGridControl.UpdateSelectedRow();
         // Catches rows that still have an empty address, such as one just added and never filled
         // in.
         foreach (ServerInfo serverCheck in this.serversListGridControl.Servers)
         {
             if (serverCheck.Address == null || serverCheck.Address.Length == 0)
             {
                 InvMessageBox.ShowError(this, Translator.GetString(this.GetType(), "nullLenghtIpAddress"));
                 return false;
             }
         }

            SettingsChanged = true;
         }
         // Also returns true with nothing done when no server is selected.
         return true;
      }

      #endregion ApplyServerInformation

      #region InitServerControls

      private void InitServerControls()
      {
         // Setting Text raises TextChanged, and this flag makes UpdateServerButtons ignore those
         // programmatic changes.
         initilalizingServerControls = true;
         if (serverInfo != null) {
            this.textBoxServerAddress.Text = serverInfo.Address;
            this.textBoxServerName.Text = serverInfo.Name;
            this.textBoxEsxLogin.Text = serverInfo.EsxLogin;
            this.textBoxEsxPassword.Text = serverInfo.EsxPassword;
            this.textBoxPort.Text = serverInfo.Port;
         } else {
            this.textBoxServerAddress.Text = "";
            this.textBoxServerName.Text = "";
            this.textBoxEsxLogin.Text = "";
            this.textBoxEsxPassword.Text = "";
            this.textBoxPort.Text = "";
         }
         initilalizingServerControls = false;
      }

      #endregion InitServerControls

      #region CanChangeSelection

      private bool CanChangeSelection() {
         bool canChangeSelection = true;
         // A prompt appears only when a server is selected, serverInfoEmpty is false and the boxes
         // differ from the stored object by ServerInfo.Equals.
         if (this.serverInfo != null && !this.serverInfo.Equals(this.GetServerInfo())&&!this.serverInfoEmpty)
         {
            DialogResult result = InvMessageBox.ShowQuestion(this, Translator.GetString("ME_ChangeServer"), true);
            if (result == DialogResult.Yes)
            {
               // Yes applies the edits and allows the change only if validation passes. Cancel
               // blocks the change. Any other answer allows it, and the reload in
               // OnAfterServerSelectChange then drops the edits.
               canChangeSelection = ApplyServerInformation();
            } else if (result == DialogResult.Cancel)
               canChangeSelection = false;
         }
         return canChangeSelection;
      }

      #endregion CanChangeSelection

      #region UpdateServerButtons

      private void UpdateServerButtons()
      {
         if (!initilalizingServerControls)
         {
            bool applyDiscardEnabled = false;
            if (serverInfo != null)
                applyDiscardEnabled = this.textBoxServerAddress.Text != serverInfo.Address || this.textBoxEsxLogin.Text != serverInfo.EsxLogin || this.textBoxEsxPassword.Text != serverInfo.EsxPassword || this.textBoxPort.Text != serverInfo.Port;

            // This is an assignment, so typing a value back to its stored form clears a flag that
            // an add or remove had set.
            SettingsChanged = applyDiscardEnabled;
         }
      }

      #endregion UpdateServerButtons

      #region Members
      
      /// <summary>
      /// The selected row's object, edited in place by Apply and by the DNS lookup.
      /// </summary>
      ServerInfo serverInfo = null;
      bool serverInfoEmpty = true;
      /// <summary>
      /// True only while Add or Remove changes the grid's selection in code.
      /// </summary>
      bool forcedSelectionChanged = false;
      bool initilalizingServerControls = false;
      bool addNewServer = false;
      bool removeServer = false;
      /// <summary>
      /// Set by Add so that the next BeforeSelectChange returns early.
      /// </summary>
      bool counterAdd = false;
      
      #endregion Members

      #endregion Private

      #region Component Designer generated code

      /// <summary> 
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose( bool disposing ) {
         if (disposing && (components != null)) {
            components.Dispose();
         }
         base.Dispose( disposing );
      }

      #region Windows Form Designer generated code

      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent() {
            this.groupServers = new Dravelin.SharedGui.Forms.InvGroupBox();
            this.buttonRemoveServer = new Dravelin.SharedGui.Forms.InvButton();
            this.buttonAddServer = new Dravelin.SharedGui.Forms.InvButton();
            this.serversListGridControl = new Dravelin.SharedGui.Forms.Specialized.Preferences.ServersListGridControl();
            this.groupServerInfo = new Dravelin.SharedGui.Forms.InvGroupBox();
            this.textBoxEsxPassword = new Dravelin.SharedGui.Forms.InvTextBox();
            this.textBoxEsxLogin = new Dravelin.SharedGui.Forms.InvTextBox();
            this.labelEsxLogin = new Dravelin.SharedGui.Forms.InvLabel();
            this.labelEsxPassword = new Dravelin.SharedGui.Forms.InvLabel();
            this.buttonTestConnection = new Dravelin.SharedGui.Forms.InvButton();
            this.textBoxPort = new Dravelin.SharedGui.Forms.InvTextBox();
            this.textBoxServerName = new Dravelin.SharedGui.Forms.InvTextBox();
            this.textBoxServerAddress = new Dravelin.SharedGui.Forms.InvTextBox();
            this.labelPort = new Dravelin.SharedGui.Forms.InvLabel();
            this.labelServerAddress = new Dravelin.SharedGui.Forms.InvLabel();
            this.labelServerName = new Dravelin.SharedGui.Forms.InvLabel();
            ((System.ComponentModel.ISupportInitialize)(this.groupServers)).BeginInit();
            this.groupServers.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.serversListGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupServerInfo)).BeginInit();
            this.groupServerInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxEsxPassword)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxEsxLogin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxServerName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxServerAddress)).BeginInit();
            this.SuspendLayout();
            // 
            // groupServers
            // 
            this.groupServers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupServers.Controls.Add(this.buttonRemoveServer);
            this.groupServers.Controls.Add(this.buttonAddServer);
            this.groupServers.Controls.Add(this.serversListGridControl);
            this.groupServers.Location = new System.Drawing.Point(3, 3);
            this.groupServers.Name = "groupServers";
            this.groupServers.Size = new System.Drawing.Size(495, 178);
            this.groupServers.SupportThemes = false;
            this.groupServers.TabIndex = 0;
            this.groupServers.Text = "groupServers";
            // 
            // buttonRemoveServer
            // 
            this.buttonRemoveServer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonRemoveServer.Location = new System.Drawing.Point(414, 46);
            this.buttonRemoveServer.Name = "buttonRemoveServer";
            this.buttonRemoveServer.Size = new System.Drawing.Size(75, 22);
            this.buttonRemoveServer.TabIndex = 3;
            this.buttonRemoveServer.Text = "buttonRemoveServer";
            // 
            // buttonAddServer
            // 
            this.buttonAddServer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonAddServer.Location = new System.Drawing.Point(414, 18);
            this.buttonAddServer.Name = "buttonAddServer";
            this.buttonAddServer.Size = new System.Drawing.Size(75, 22);
            this.buttonAddServer.TabIndex = 2;
            this.buttonAddServer.Text = "buttonAddServer";
            // 
            // serversListGridControl
            // 
            this.serversListGridControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.serversListGridControl.FlatMode = true;
            this.serversListGridControl.Location = new System.Drawing.Point(6, 18);
            this.serversListGridControl.Name = "serversListGridControl";
            this.serversListGridControl.Servers = null;
            this.serversListGridControl.Size = new System.Drawing.Size(402, 154);
            this.serversListGridControl.TabIndex = 0;
            this.serversListGridControl.Text = "serversListGridControl";
            // 
            // groupServerInfo
            // 
            this.groupServerInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupServerInfo.Controls.Add(this.textBoxEsxPassword);
            this.groupServerInfo.Controls.Add(this.textBoxEsxLogin);
            this.groupServerInfo.Controls.Add(this.labelEsxLogin);
            this.groupServerInfo.Controls.Add(this.labelEsxPassword);
            this.groupServerInfo.Controls.Add(this.buttonTestConnection);
            this.groupServerInfo.Controls.Add(this.textBoxPort);
            this.groupServerInfo.Controls.Add(this.textBoxServerName);
            this.groupServerInfo.Controls.Add(this.textBoxServerAddress);
            this.groupServerInfo.Controls.Add(this.labelPort);
            this.groupServerInfo.Controls.Add(this.labelServerAddress);
            this.groupServerInfo.Controls.Add(this.labelServerName);
            this.groupServerInfo.Location = new System.Drawing.Point(3, 187);
            this.groupServerInfo.Name = "groupServerInfo";
            this.groupServerInfo.Size = new System.Drawing.Size(495, 135);
            this.groupServerInfo.SupportThemes = false;
            this.groupServerInfo.TabIndex = 1;
            this.groupServerInfo.Text = "groupServerInfo";
            // 
            // textBoxEsxPassword
            // 
            this.textBoxEsxPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxEsxPassword.Location = new System.Drawing.Point(121, 107);
            this.textBoxEsxPassword.Name = "textBoxEsxPassword";
            this.textBoxEsxPassword.PasswordChar = '*';
            this.textBoxEsxPassword.Size = new System.Drawing.Size(247, 21);
            this.textBoxEsxPassword.TabIndex = 10;
            // 
            // textBoxEsxLogin
            // 
            this.textBoxEsxLogin.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxEsxLogin.Location = new System.Drawing.Point(121, 80);
            this.textBoxEsxLogin.Name = "textBoxEsxLogin";
            this.textBoxEsxLogin.Size = new System.Drawing.Size(247, 21);
            this.textBoxEsxLogin.TabIndex = 9;
            // 
            // labelEsxLogin
            // 
            this.labelEsxLogin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelEsxLogin.Location = new System.Drawing.Point(6, 83);
            this.labelEsxLogin.Name = "labelEsxLogin";
            this.labelEsxLogin.Size = new System.Drawing.Size(109, 18);
            this.labelEsxLogin.TabIndex = 8;
            this.labelEsxLogin.Text = "labelEsxLogin";
            // 
            // labelEsxPassword
            // 
            this.labelEsxPassword.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelEsxPassword.Location = new System.Drawing.Point(6, 110);
            this.labelEsxPassword.Name = "labelEsxPassword";
            this.labelEsxPassword.Size = new System.Drawing.Size(109, 18);
            this.labelEsxPassword.TabIndex = 7;
            this.labelEsxPassword.Text = "labelEsxPassword";
            // 
            // buttonTestConnection
            // 
            this.buttonTestConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonTestConnection.Location = new System.Drawing.Point(374, 105);
            this.buttonTestConnection.Name = "buttonTestConnection";
            this.buttonTestConnection.Size = new System.Drawing.Size(115, 22);
            this.buttonTestConnection.TabIndex = 6;
            this.buttonTestConnection.Text = "buttonTestConnection";
            // 
            // textBoxPort
            // 
            this.textBoxPort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxPort.Location = new System.Drawing.Point(429, 18);
            this.textBoxPort.Name = "textBoxPort";
            this.textBoxPort.Size = new System.Drawing.Size(60, 21);
            this.textBoxPort.TabIndex = 5;
            // 
            // textBoxServerName
            // 
            this.textBoxServerName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxServerName.Location = new System.Drawing.Point(121, 45);
            this.textBoxServerName.Name = "textBoxServerName";
            this.textBoxServerName.ReadOnly = true;
            this.textBoxServerName.Size = new System.Drawing.Size(247, 21);
            this.textBoxServerName.TabIndex = 4;
            // 
            // textBoxServerAddress
            // 
            this.textBoxServerAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxServerAddress.Location = new System.Drawing.Point(121, 18);
            this.textBoxServerAddress.Name = "textBoxServerAddress";
            this.textBoxServerAddress.Size = new System.Drawing.Size(247, 21);
            this.textBoxServerAddress.TabIndex = 3;
            // 
            // labelPort
            // 
            this.labelPort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labelPort.Location = new System.Drawing.Point(374, 21);
            this.labelPort.Name = "labelPort";
            this.labelPort.Size = new System.Drawing.Size(49, 18);
            this.labelPort.TabIndex = 2;
            this.labelPort.Text = "labelPort";
            // 
            // labelServerAddress
            // 
            this.labelServerAddress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelServerAddress.Location = new System.Drawing.Point(6, 21);
            this.labelServerAddress.Name = "labelServerAddress";
            this.labelServerAddress.Size = new System.Drawing.Size(109, 18);
            this.labelServerAddress.TabIndex = 1;
            this.labelServerAddress.Text = "labelServerAddress";
            // 
            // labelServerName
            // 
            this.labelServerName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelServerName.Location = new System.Drawing.Point(6, 49);
            this.labelServerName.Name = "labelServerName";
            this.labelServerName.Size = new System.Drawing.Size(109, 18);
            this.labelServerName.TabIndex = 0;
            this.labelServerName.Text = "labelServerName";
            // 
            // EsxSettingsPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupServerInfo);
            this.Controls.Add(this.groupServers);
            this.Name = "EsxSettingsPage";
            this.Size = new System.Drawing.Size(501, 325);
            ((System.ComponentModel.ISupportInitialize)(this.groupServers)).EndInit();
            this.groupServers.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.serversListGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupServerInfo)).EndInit();
            this.groupServerInfo.ResumeLayout(false);
            this.groupServerInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxEsxPassword)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxEsxLogin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxServerName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxServerAddress)).EndInit();
            this.ResumeLayout(false);

      }
      #endregion

      private InvGroupBox groupServers;
      private InvGroupBox groupServerInfo;
      /// <summary>
      /// Holds the server list and raises the ServerAdded, row-deletion and selection events this
      /// page handles.
      /// </summary>
      private ServersListGridControl serversListGridControl;
      private InvButton buttonRemoveServer;
      private InvButton buttonAddServer;
      private InvLabel labelPort;
      private InvLabel labelServerAddress;
      private InvLabel labelServerName;
      private InvTextBox textBoxServerName;
      private InvTextBox textBoxServerAddress;
      private InvTextBox textBoxPort;
      private InvButton buttonTestConnection;
      private InvTextBox textBoxEsxPassword;
      private InvTextBox textBoxEsxLogin;
      private InvLabel labelEsxLogin;
      private InvLabel labelEsxPassword;
       
      #endregion
       
   }
}
