/*
 * A modal picker for XenServer storage repositories. The caller sets ServerInformation, calls
 * InitForm and then shows the form. InitForm opens an SFTP connection to the agent, then runs a
 * background task while datastoreList is filled through the XenAPI, and lists each repository with
 * its free space. Double-clicking an item or pressing OK stores the item's name label in FileName
 * and closes the dialog with OK. A second path browses folders over SFTP (GoToFolder runs
 * BrowseDir, then DataToView, then BuildHistory) and can create folders, but the layout hides the
 * controls that would drive it.
 */
using System;
using System.Text;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;

using Infragistics.Win;
using Infragistics.Win.Misc;

using Dravelin.Valmezo.Client.Gui.Utils;

using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Esx;

using Dravelin.SharedGui.Forms;
using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Common.Background;
using Dravelin.SharedGui.Forms.Specialized;

using Dravelin.Transport.Sftp;
using XenAPI;

namespace Dravelin.Valmezo.Client.Gui.Common.Forms
{
    internal class HmbXENBrowserForm : InvForm
    {
        private SftpClient sftpClient = new SftpClient();

        /// <summary>
        /// Paths here always end in '/'. GetPathFolderUp never climbs above this value, and
        /// BuildHistory splits only the part of a path after it.
        /// </summary>
        private string root = "/mnt/";
        private string currentDir = "/mnt/";

        private ImageList imageListLarge = new ImageList(); 
        private ImageList imageListSmall = new ImageList();

        /// <summary>
        /// Filled by BrowseDir and read by DataToView and the double-click handler by index, with
        /// folder items listed before file items.
        /// </summary>
        private ArrayList  folders = new ArrayList();
        private ArrayList files = new ArrayList();

        /// <summary>
        /// PatternInfo entries whose positions are meant to match the positions in
        /// comboBoxFileExtension.
        /// </summary>
        private ArrayList patterns = new ArrayList();
        private ArrayList backDirs = new ArrayList();
        /// <summary>
        /// A stack of visited folders. GoToFolder pushes every folder it opens, so the last entry
        /// is the folder now shown.
        /// </summary>
        private ArrayList history = new ArrayList();

        private string fileName = "";

        private string sftpAgentLogin;
        private string sftpAgentPassword;
        private string sftpAgentHost;
        private string sftpAgentPort;

        /// <summary>
        /// Set only after Connect succeeds, so OnClosing disconnects only a session that was
        /// actually opened.
        /// </summary>
        private bool connetionState;

        /// <summary>
        /// The XenAPI session opened in GetServerDatastores, which DisplayServerDatastores reuses
        /// for its per-repository queries.
        /// </summary>
        private Session session;
        private ServerInfo si;
        /// <summary>
        /// Set when a placeholder folder item is put into label edit, so OnAfterLabelEdit knows the
        /// edited label is a new folder name and not a rename.
        /// </summary>
        private bool isCreateFolder;

        /// <summary>
        /// After GetServerDatastores, null means enumeration failed. InitForm relies on this to
        /// choose between displaying the list and throwing.
        /// </summary>
        private List<XenRef<SR>> datastoreList;

        private System.ComponentModel.IContainer components = null;
        private ListView listViewFiles;
        private InvButton buttonOk;
        private InvButton buttonCancel;
        private InvTextBox textBoxFileName;
        private InvComboBox comboBoxFileExtension;
        private InvLabel labelFileName;
        private InvLabel labelFileExtension;
        private UltraDropDownButton dropDownButtonBack;
        private InvButton buttonFolderUp;
        private UltraDropDownButton dropDownButtonForward;
        private InvButton buttonFolderCreate;


        /// <summary>
        /// Only stores the SFTP credentials and prepares the images; no connection is made until
        /// InitForm.
        /// </summary>
        public HmbXENBrowserForm(string host, string login, string passwd, string port)
        {
            InitializeComponent();
            InitEventHandlers();
            Translate();

            sftpAgentHost = host;
            sftpAgentLogin = login;
            sftpAgentPassword = passwd;
            sftpAgentPort = port;
            
            imageListLarge.ImageSize = new System.Drawing.Size(32, 32);
            imageListLarge.ColorDepth = ColorDepth.Depth32Bit;

            imageListSmall.ImageSize = new System.Drawing.Size(16, 16);
            imageListSmall.ColorDepth = ColorDepth.Depth32Bit;

            System.Drawing.Image image;

            // The same image is added to both lists under the same key, so ImageKey values
            // "folder", "file" and "link" work in every list-view mode.
            image = GuiResources.HmbImage.Image("folder");

            imageListLarge.Images.Add("folder", image);
            imageListSmall.Images.Add("folder", image);

            image = GuiResources.HmbImage.Image("file");

            imageListLarge.Images.Add("file", image);
            imageListSmall.Images.Add("file", image);

            image = GuiResources.HmbImage.Image("link");

            imageListLarge.Images.Add("link", image);
            imageListSmall.Images.Add("link", image);

            listViewFiles.LargeImageList = imageListLarge;
            listViewFiles.SmallImageList = imageListSmall;

            this.Text = "Browse " + host + " XenServer";
        }

        public override void Translate()
        {
            // The strings are looked up under HmbESXBrowserForm's keys, so both browser forms
            // share their button and label texts.
            buttonOk.Text = Translator.GetString(typeof(HmbESXBrowserForm), "buttonOpen");
            buttonCancel.Text = Translator.GetString(typeof(HmbESXBrowserForm), "buttonCancel");
            labelFileName.Text = Translator.GetString(typeof(HmbESXBrowserForm), "labelFileName");
        }

        protected override void InitEventHandlers()
        {
            listViewFiles.DoubleClick += OnListViewFilesDoubleClick;
            buttonFolderUp.Click += OnButtonFolderUpClick;
            buttonOk.Click += OnButtonOkClick;
            buttonCancel.Click += OnButtonCancelClick;
            textBoxFileName.KeyPress += OnTextBoxKeyPressed;
            buttonFolderCreate.Click += OnButtonFolderCreateClick;
            listViewFiles.AfterLabelEdit += OnAfterLabelEdit;
            dropDownButtonBack.Click += OnDropDownButtonClick;
            // Two handlers are attached to DoubleClick; both run, in the order they were added.
            listViewFiles.DoubleClick += OnListViewFilesDoubleClickNew;

        }

        public ServerInfo ServerInformation
        {
            get { return si; }
            set { si = value; }
        }

        /// <summary>
        /// It throws InvException when it fails, so callers must catch it and must not show the
        /// form then. The background form is shown modally, so the task has finished by the time
        /// datastoreList is checked.
        /// </summary>
        public void InitForm()
        {
            if (Connect())
            {
                connetionState = true;
                EnumXenDatastore ed = new EnumXenDatastore(this);
                InvBackgroundTaskForm form = new InvBackgroundTaskForm(ed);
                form.Initialize();
                form.ShowDialog(Program.mainForm);

                if (datastoreList != null)
                {
                    DisplayServerDatastores();
                    return;
                }
                DialogResult = DialogResult.Cancel;
                throw new InvException(Translator.GetString("ME_XenCantEnumDatastores"));
            }
            else
            {
                Log.Warn("Cant connect to XEN/VA server (" + sftpAgentHost + ") using Sftp");
                throw new InvException(Translator.GetString("ME_XENConnectionFailed"));
            }
        }

        /// <summary>
        /// Tag holds the repository name label set in DisplayServerDatastores, so FileName gets the
        /// bare name without the free-space text. Assigning DialogResult on a modal form closes it.
        /// </summary>
        protected void OnListViewFilesDoubleClickNew(object sender, EventArgs e)
        {
            if (listViewFiles.SelectedIndices.Count > 0)
            {
                DialogResult = DialogResult.OK;

                fileName = listViewFiles.Items[listViewFiles.SelectedIndices[0]].Tag.ToString();
            }
            else
            {
                DialogResult = DialogResult.Cancel;
            }
        }

        protected override void OnClosing( System.ComponentModel.CancelEventArgs e )
        {            
            //If we are still connected we should disconnect (logout) 
            //from the server to remove the session from the server.
            if (connetionState)
            {
                // Ends the SFTP session opened by InitForm before the form closes.
                sftpClient.Disconnect();
            }
            
            if (comboBoxFileExtension.SelectedItem != null)
            {
                string pattern = (string)comboBoxFileExtension.SelectedItem.DataValue;
            }  
            base.OnClosing( e );
        }
        
        protected void OnListViewFilesDoubleClick( object sender, EventArgs e )
        {
            if( listViewFiles.SelectedIndices.Count > 0 )
            {
                int index = listViewFiles.SelectedIndices[0];

                // The list was filled with folders first, so any index below folders.Count refers
                // to a folder entry.
                if( index < folders.Count )
                {
                    ItemInfo info = (ItemInfo) folders[ 0 ];

                    for( int i = 0; i < folders.Count; ++i )
                    {
                        info = (ItemInfo) folders[ i ];

                        if( info.Name.CompareTo(listViewFiles.Items[index].Text) == 0)
                        {
                            return;
                        }
                    }
                    return;
                }

                // Shifts the index into the files list. For example, with 3 folders, item 4 maps
                // to files[1].
                index -= folders.Count;

                if( index < files.Count )
                {
                    ItemInfo info = (ItemInfo) files[ index ];
                    fileName = info.Name;
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
        }

        protected void OnButtonFolderUpClick( object sender, EventArgs e )
        {
            // currentDir is updated here and again inside GoToFolder, which also pushes the parent
            // onto history.
            currentDir = GetPathFolderUp(currentDir);
            GoToFolder(currentDir);
        }

        protected void OnButtonOkClick( object sender, EventArgs e )
        {
            if ( listViewFiles.SelectedIndices.Count > 0)
            {
                DialogResult = DialogResult.OK;

                fileName = listViewFiles.Items[listViewFiles.SelectedIndices[0]].Tag.ToString();
               
            }
            else
            {
                DialogResult = DialogResult.Cancel;
            }
        }

        protected void OnButtonCancelClick( object sender, EventArgs e )
        {
            DialogResult = DialogResult.Cancel;
        }

        protected void OnTextBoxKeyPressed( object sender, KeyPressEventArgs e )
        {
            if( e.KeyChar == '\r' )
            {
                // currentDir ends with '/', so plain concatenation gives a full path, e.g. "/mnt/"
                // + "disk.img" gives "/mnt/disk.img".
                fileName = currentDir + textBoxFileName.Text;
                DialogResult = DialogResult.OK;
                Close();
            }
        }        

        protected void OnButtonFolderCreateClick( object sender, EventArgs e )
        {
            // A local placeholder only; the folder is created on the server once its label edit
            // ends in OnAfterLabelEdit.
            ListViewItem item = new ListViewItem();

            item.ImageKey = "folder";
            item.Text = "New folder";

            listViewFiles.Items.Add( item );
            item.EnsureVisible();
            item.BeginEdit();
            
            isCreateFolder = true;
        }

        protected void OnAfterLabelEdit( object sender, LabelEditEventArgs e )
        {
            ListViewItem item = listViewFiles.Items[e.Item];
            string folderName = e.Label;

            if (isCreateFolder)
            {
                if (!sftpClient.CreateDir(currentDir + folderName))
                {
                    InvMessageBox.ShowError(this, Translator.GetString("ME_CreateFolderFailed"));
                    
                }
                isCreateFolder = false;
            }

            // The edit is cancelled and the folder is reloaded from the server, so the view shows
            // the real listing and not the edited placeholder, whether or not CreateDir succeeded.
            e.CancelEdit = true;
            GoToFolder(currentDir);
        }

        protected void OnDropDownButtonClick( object sender, EventArgs e )
        {            
            if (history.Count > 0)
            {
                // Drops the current folder. The previous entry is then popped too, because
                // GoToFolder pushes it again. For example, [/mnt/, /mnt/a/] becomes [/mnt/] with
                // /mnt/ shown.
                history.RemoveAt(history.Count - 1);
            }
            
            if (history.Count > 0)
            {
                string goToDir = (string)history[history.Count - 1];
                history.RemoveAt(history.Count - 1);
                GoToFolder(goToDir);
            }
        }

        /// <summary>
        /// Agent login.
        /// </summary>
        public string AgentLogin
        {
            get { return sftpAgentLogin; }
            set { sftpAgentLogin = value; }
        }

        /// <summary>
        /// Agent password.
        /// </summary>
        public string AgentPassword
        {
            get { return sftpAgentPassword; }
            set { sftpAgentPassword = value; }
        }

        /// <summary>
        /// Agent host.
        /// </summary>
        public string AgentHost
        {
            get { return sftpAgentHost; }
            set { sftpAgentHost = value; }
        }

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }        

        private bool Connect()
        {
            // Returns the client's success flag; InitForm turns false into an exception.
            return sftpClient.Connect(sftpAgentHost, sftpAgentLogin, sftpAgentPassword, sftpAgentPort);
        }

        private void BrowseDir( string dir )
        {
            PatternInfo info; 

            if (comboBoxFileExtension.SelectedIndex >= 0 &&
                comboBoxFileExtension.SelectedIndex < patterns.Count)
            {  
                info = (PatternInfo)patterns[comboBoxFileExtension.SelectedIndex];
                string pattern = info.Pattern;
            }
            folders.Clear();
            files.Clear();
            // The second argument is passed straight to the SFTP client. A null result leaves both
            // lists empty.
            SftpDir list = sftpClient.ListDir(dir, 1);
            if (list != null)
            {
                for (int i = 0; i < list.Count(); ++i)
                {
                    SftpDirEntry entry = list.Get(i);
                    // && binds tighter than ||, so this accepts real directories and links whose
                    // target is a directory. The "." and ".." entries are skipped below so they
                    // never appear as folders.
                    if (entry.type == SftpDirEntryType.Dir || entry.type == SftpDirEntryType.Link &&
                        entry.extType == SftpDirEntryType.Dir)
                    {
                        if (!entry.entry.Equals(".") && !entry.entry.Equals(".."))
                        {
                            folders.Add(new ItemInfo(entry.entry, entry.type, entry.extType));
                        }
                    }
                }
            }
        }

        private void DataToView()
        {
            // Clear also removes columns and all items, so the view is rebuilt only from folders
            // and files.
            listViewFiles.Clear();

            for( int i = 0; i < folders.Count; ++i )
            {
                ItemInfo info = (ItemInfo) folders[ i ];

                ListViewItem item = new ListViewItem();

                item.Text = info.Name;

                // Links to directories get the "link" image; any other folder entry falls back to
                // "folder".
                if( info.Type == SftpDirEntryType.Dir )
                {
                    item.ImageKey = "folder";
                }
                else if( info.Type == SftpDirEntryType.Link && 
                    info.ExtType == SftpDirEntryType.Dir )
                {
                    item.ImageKey = "link";
                }
                else
                {
                    item.ImageKey = "folder";
                }
                
                listViewFiles.Items.Add( item );
            }    

            for( int i = 0; i < files.Count; ++i )
            {
                ItemInfo info = (ItemInfo) files[ i ];

                ListViewItem item = new ListViewItem();

                item.Text = info.Name;
                item.ImageKey = "file";

                listViewFiles.Items.Add( item );
            }  

            if ( listViewFiles.Items.Count != 0)
            {
                listViewFiles.RedrawItems(0, listViewFiles.Items.Count - 1, false);
            }
        }

        /// <summary>
        /// Swaps adjacent out-of-order pairs in place, comparing names with String.CompareTo, which
        /// is culture-sensitive.
        /// </summary>
        private void SortByName( ArrayList itemsList )
        {
            object temp;

            for( int i = 0; i < itemsList.Count; ++i )
            {
                for( int j = i; j < itemsList.Count - 1; ++j )
                {
                    ItemInfo info1 = (ItemInfo) itemsList[ j ];
                    ItemInfo info2 = (ItemInfo) itemsList[ j + 1 ];
                    
                    if( info1.Name.CompareTo( info2.Name ) > 0 )
                    {
                        temp = itemsList[ j + 1 ];
                        itemsList[ j + 1 ] = itemsList[ j ];
                        itemsList[ j ] = temp;
                    }
                }
            }
        }

        /// <summary>
        /// Order matters here: BrowseDir must fill folders before DataToView reads them, and
        /// BuildHistory reads the currentDir set first.
        /// </summary>
        private void GoToFolder(string folder)
        {
            currentDir = folder;
            history.Add(folder);
            BrowseDir(folder);
            DataToView();
            BuildHistory();
            textBoxFileName.Text = "";
        }

        /// <summary>
        /// Appends in call order, so patterns must be added in the same order as the matching
        /// combo-box items.
        /// </summary>
        public void AddPattern( string description, string pattern )
        {
            PatternInfo info = new PatternInfo();

            info.Description = description;
            info.Pattern = pattern;

            patterns.Add( info );
        }

        private void DisplayServerDatastores()
        {
            listViewFiles.Clear();

            foreach (XenRef<SR> sr in datastoreList)
            {
                // Free space is computed as physical size minus physical utilisation, and each
                // call queries the server for that repository.
                long freeSpace = SR.get_physical_size(session, sr.ServerOpaqueRef) - SR.get_physical_utilisation(session, sr.ServerOpaqueRef);
                
                double freeSpaceDouble = freeSpace;

                string freeSpaceStr;

                ListViewItem item = new ListViewItem();

                item.Text = SR.get_name_label(session, sr.ServerOpaqueRef);

                // The thresholds are strict, so exactly 1073741824 bytes fails the first test and
                // shows as "[1024 MB Free]", while 1610612736 bytes shows as "[1.5 GB Free]". The
                // ".##" format drops trailing zeros and the leading zero, so 0.5 would print as
                // ".5".
                if (freeSpace > 1024 * 1024 * 1024)
                {
                    freeSpaceDouble = freeSpaceDouble / (1024.0 * 1024.0 * 1024.0);

                    freeSpaceStr = String.Format("[{0} GB Free]", freeSpaceDouble.ToString(".##"));
                }
                else if (freeSpace > 1024 * 1024)
                {
                    freeSpaceDouble = freeSpaceDouble / (1024.0 * 1024.0);
                    freeSpaceStr = String.Format("[{0} MB Free]", freeSpaceDouble.ToString(".##"));
                }
                else if (freeSpace > 1024)
                {
                    freeSpaceDouble = freeSpaceDouble / (1024.0);
                    freeSpaceStr = String.Format("[{0} KB Free]", freeSpaceDouble.ToString(".##"));
                }
                else
                {
                    freeSpaceStr = String.Format("[{0} B Free]", freeSpaceDouble);
                }

                item.Text += String.Format("  {0}", freeSpaceStr);
                
                item.ImageKey = "link";
                // Tag keeps the plain name label, because Text also carries the free-space suffix.
                item.Tag = SR.get_name_label(session, sr.ServerOpaqueRef);

                listViewFiles.Items.Add(item); 
            }
        }

        /// <summary>
        /// ServerInformation must be set first, because si supplies the address, port and root
        /// password for the XenAPI login. Only repositories whose allowed operations include
        /// vdi_create are kept, so read-only repositories are left out. Any exception sets
        /// datastoreList to null and returns false.
        /// </summary>
        public bool GetServerDatastores()
        {
            try
            { //XEN
                datastoreList = new List<XenRef<SR>>();
                session = new Session(si.Address, si.VmwareSDKPort);
                session.login_with_password("root", si.EsxRootPassword);
                List<XenRef<SR>> allSr = SR.get_all(session);
                foreach (XenRef<SR> sr in allSr)
                {
                    string sr_type = SR.get_type(session, sr.ServerOpaqueRef);

                    Log.InfoFormat("Listing SR Uuid={0} type={1} ", SR.get_uuid(session, sr.ServerOpaqueRef), sr_type);

                    List<storage_operations> allowedOperations = SR.get_allowed_operations(session, sr.ServerOpaqueRef);
                    if (allowedOperations.Contains(storage_operations.vdi_create))
                    {
                        datastoreList.Add(sr);
                    }
                }
                if (datastoreList == null)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Log.Warn("Cant get datastores from Xen server " + si.Address + ":" + si.VmwareSDKPort + " (" + e.Message + ")");  
                datastoreList = null;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Strips the last path segment and keeps the trailing slash. For "/mnt/a/b/", the first
        /// cut gives "/mnt/a/b" and the second gives "/mnt/a/". The root is returned unchanged.
        /// </summary>
        public string GetPathFolderUp(string str)
        {
            string fullFolderPath = str;
            
            if (fullFolderPath.Equals(root))
            {
                return fullFolderPath;
            }

            int index = fullFolderPath.LastIndexOf('/');
            fullFolderPath = fullFolderPath.Substring(0, index);
            index = fullFolderPath.LastIndexOf('/');
            fullFolderPath = fullFolderPath.Substring(0, index + 1);
            
            return fullFolderPath;
        }

        public void InitialFile(string directory)
        {
        }

        /// <summary>
        /// Splits the part of currentDir after root at each '/'. For "/mnt/a/b/" it collects "a"
        /// and then "b". currentDir must end with '/'; otherwise IndexOf returns -1 and Substring
        /// throws.
        /// </summary>
        protected void BuildHistory()
        {
            ArrayList navigation = new ArrayList();
            int i, len = root.Length;
            while (len < currentDir.Length)
            {
                i = currentDir.IndexOf('/', len);
                string folderDir = currentDir.Substring(len, (i - len));
                navigation.Add(folderDir);
                len = i + 1;
            }

            dropDownButtonBack.Controls.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only the list view and the OK and Cancel buttons are visible. The file-name box, pattern
        /// combo, labels and navigation buttons are created disabled or hidden. OK and Cancel are
        /// also the form's Accept and Cancel buttons, with matching DialogResult values.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearanceBack = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearanceUp = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearanceForward = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearanceNewFolder = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HmbXENBrowserForm));
            this.listViewFiles = new ListView();
            this.labelFileExtension = new InvLabel();
            this.labelFileName = new InvLabel();
            this.comboBoxFileExtension = new InvComboBox();
            this.textBoxFileName = new InvTextBox();
            this.buttonCancel = new InvButton();
            this.buttonOk = new InvButton();
            this.dropDownButtonBack = new UltraDropDownButton();
            this.buttonFolderUp = new InvButton();
            this.dropDownButtonForward = new UltraDropDownButton();
            this.buttonFolderCreate = new InvButton();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxFileExtension)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxFileName)).BeginInit();
            this.SuspendLayout();
            // 
            // listViewFiles
            // 
            this.listViewFiles.HideSelection = false;
            this.listViewFiles.Location = new System.Drawing.Point(12, 12);
            this.listViewFiles.MultiSelect = false;
            this.listViewFiles.Name = "listViewFiles";
            this.listViewFiles.Size = new System.Drawing.Size(407, 194);
            this.listViewFiles.Sorting = SortOrder.Ascending;
            this.listViewFiles.TabIndex = 0;
            this.listViewFiles.UseCompatibleStateImageBehavior = false;
            // 
            // labelFileExtension
            // 
            this.labelFileExtension.Enabled = false;
            this.labelFileExtension.Location = new System.Drawing.Point(12, 342);
            this.labelFileExtension.Name = "labelFileExtension";
            this.labelFileExtension.Size = new System.Drawing.Size(73, 14);
            this.labelFileExtension.TabIndex = 6;
            this.labelFileExtension.Text = "labelFileExtension";
            this.labelFileExtension.Visible = false;
            // 
            // labelFileName
            // 
            this.labelFileName.Enabled = false;
            this.labelFileName.Location = new System.Drawing.Point(12, 316);
            this.labelFileName.Name = "labelFileName";
            this.labelFileName.Size = new System.Drawing.Size(73, 14);
            this.labelFileName.TabIndex = 5;
            this.labelFileName.Text = "labelFileName";
            this.labelFileName.Visible = false;
            // 
            // comboBoxFileExtension
            // 
            this.comboBoxFileExtension.Enabled = false;
            this.comboBoxFileExtension.Location = new System.Drawing.Point(91, 339);
            this.comboBoxFileExtension.Name = "comboBoxFileExtension";
            this.comboBoxFileExtension.Size = new System.Drawing.Size(292, 21);
            this.comboBoxFileExtension.TabIndex = 4;
            this.comboBoxFileExtension.Visible = false;
            // 
            // textBoxFileName
            // 
            this.textBoxFileName.Enabled = false;
            this.textBoxFileName.Location = new System.Drawing.Point(91, 313);
            this.textBoxFileName.Name = "textBoxFileName";
            this.textBoxFileName.Size = new System.Drawing.Size(292, 21);
            this.textBoxFileName.TabIndex = 3;
            this.textBoxFileName.Visible = false;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(329, 240);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(90, 22);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "buttonCancel";
            // 
            // buttonOk
            // 
            this.buttonOk.DialogResult = DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(329, 212);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(90, 22);
            this.buttonOk.TabIndex = 1;
            this.buttonOk.Text = "buttonOk";
            // 
            // dropDownButtonBack
            // 
            appearanceBack.Image = global::Dravelin.Valmezo.Client.Properties.Resources.back_n;
            this.dropDownButtonBack.Appearance = appearanceBack;
            this.dropDownButtonBack.ImageSize = new System.Drawing.Size(24, 24);
            this.dropDownButtonBack.ImageTransparentColor = System.Drawing.Color.White;
            this.dropDownButtonBack.Location = new System.Drawing.Point(74, 6);
            this.dropDownButtonBack.Name = "dropDownButtonBack";
            this.dropDownButtonBack.Size = new System.Drawing.Size(45, 27);
            this.dropDownButtonBack.TabIndex = 13;
            this.dropDownButtonBack.Text = "dropDownButtonBack";
            this.dropDownButtonBack.Visible = false;
            // 
            // buttonFolderUp
            // 
            appearanceUp.Image = global::Dravelin.Valmezo.Client.Properties.Resources.up_n;
            this.buttonFolderUp.Appearance = appearanceUp;
            this.buttonFolderUp.ButtonStyle = UIElementButtonStyle.Flat;
            this.buttonFolderUp.ImageSize = new System.Drawing.Size(20, 20);
            this.buttonFolderUp.ImageTransparentColor = System.Drawing.Color.White;
            this.buttonFolderUp.Location = new System.Drawing.Point(43, 6);
            this.buttonFolderUp.MaximumSize = new System.Drawing.Size(25, 25);
            this.buttonFolderUp.Name = "buttonFolderUp";
            this.buttonFolderUp.ShowOutline = false;
            this.buttonFolderUp.Size = new System.Drawing.Size(25, 25);
            this.buttonFolderUp.TabIndex = 14;
            this.buttonFolderUp.Visible = false;
            // 
            // dropDownButtonForward
            // 
            appearanceForward.Image = global::Dravelin.Valmezo.Client.Properties.Resources.forward_n;
            this.dropDownButtonForward.Appearance = appearanceForward;
            this.dropDownButtonForward.BackColor = System.Drawing.SystemColors.Control;
            this.dropDownButtonForward.HotTracking = true;
            this.dropDownButtonForward.ImageSize = new System.Drawing.Size(24, 24);
            this.dropDownButtonForward.ImageTransparentColor = System.Drawing.Color.White;
            this.dropDownButtonForward.Location = new System.Drawing.Point(125, 6);
            this.dropDownButtonForward.Name = "dropDownButtonForward";
            this.dropDownButtonForward.Size = new System.Drawing.Size(45, 27);
            this.dropDownButtonForward.TabIndex = 16;
            this.dropDownButtonForward.Text = "dropDownButtonForward";
            this.dropDownButtonForward.Visible = false;
            // 
            // buttonFolderCreate
            // 
            appearanceNewFolder.Image = global::Dravelin.Valmezo.Client.Properties.Resources.new_folder_n;
            this.buttonFolderCreate.Appearance = appearanceNewFolder;
            this.buttonFolderCreate.ButtonStyle = UIElementButtonStyle.Flat;
            this.buttonFolderCreate.ImageSize = new System.Drawing.Size(20, 20);
            this.buttonFolderCreate.ImageTransparentColor = System.Drawing.Color.White;
            this.buttonFolderCreate.Location = new System.Drawing.Point(12, 6);
            this.buttonFolderCreate.MaximumSize = new System.Drawing.Size(25, 25);
            this.buttonFolderCreate.Name = "buttonFolderCreate";
            this.buttonFolderCreate.Size = new System.Drawing.Size(25, 25);
            this.buttonFolderCreate.TabIndex = 17;
            this.buttonFolderCreate.Visible = false;
            // 
            // HmbXENBrowserForm
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(433, 273);
            this.Controls.Add(this.buttonFolderCreate);
            this.Controls.Add(this.dropDownButtonForward);
            this.Controls.Add(this.buttonFolderUp);
            this.Controls.Add(this.dropDownButtonBack);
            this.Controls.Add(this.labelFileExtension);
            this.Controls.Add(this.labelFileName);
            this.Controls.Add(this.comboBoxFileExtension);
            this.Controls.Add(this.textBoxFileName);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.listViewFiles);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HmbXENBrowserForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "XENBrowserForm";
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxFileExtension)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxFileName)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
