/*
 * Shows a modal dialog that lists the datastores of an ESX host and lets the user pick one,
 * optionally together with a raw SCSI disk for RDM. A caller builds the form with SFTP host and
 * credentials, sets ServerInformation, then calls SetData. SetData runs InitForm, which opens the
 * SFTP session, runs an EnumEsxDatastore background task with this form passed in, and then fills
 * the list and RDM combo from datastoreList and datastoreRDMList. After the dialog, GetData copies
 * the RDM choice into a MigrationTask or LogicalDisk and sets FileName to currentDir plus the
 * selected datastore name. Folder-browsing helpers list directories under /vmfs/volumes/ over the
 * same SFTP client, and OnClosing disconnects it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using static Dravelin.Valmezo.Client.Gui.Utils.GuiResources;
using Dravelin.Valmezo.Client.Properties;
using Dravelin.SharedCore.Application;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Esx;
using Dravelin.SharedCore.Tools.Implementation.Migration.Common;
using Dravelin.SharedGui.Forms;
using Dravelin.SharedGui.Forms.Specialized;
using Dravelin.Transport.Sftp;

namespace Dravelin.Valmezo.Client.Gui.Common.Forms
{
	/// <summary>
	/// Summary description for hmbESXBrowserForm.
	/// </summary>
	internal class HmbESXBrowserForm : InvForm
	{
		/// <summary>
		/// SFTP connection parameters, set by the constructor or the Agent properties and read only
		/// by Connect; the port stays a string and is passed on unchanged.
		/// </summary>
		private string				sftpAgentLogin		= "";
		private string				sftpAgentPassword	= "";
		private string				sftpAgentHost		= "";
		private string				sftpAgentPort		= "";
		private SftpClient			sftpClient			= new SftpClient();
		/// <summary>
		/// Server description that GetServerDatastores reads for the address and root password, so
		/// it must be assigned before that method runs.
		/// </summary>
		private ServerInfo			si					= null;
		/// <summary>
		/// Set true only in InitForm after Connect succeeds; OnClosing disconnects only when it is
		/// set.
		/// </summary>
		private bool				connetionState		= false;

		/// <summary>
		/// Browsing floor: GetPathFolderUp stops here, and BuildHistory starts splitting currentDir
		/// after this many characters.
		/// </summary>
		private string				root				= "/vmfs/volumes/";
		/// <summary>
		/// Ends with '/' so entry names can be appended directly, e.g. "/vmfs/volumes/" + "ds1"
		/// gives "/vmfs/volumes/ds1".
		/// </summary>
		private string				currentDir			= "/vmfs/volumes/";
		/// <summary>
		/// VimApi.DatastoreInfo items. Null means enumeration failed or has not run, and InitForm
		/// treats null as an error.
		/// </summary>
		private	ArrayList			datastoreList		= null;
		/// <summary>
		/// VimApi.HostScsiDisk items offered as RDM targets; fetched only when datastoreList came
		/// back non-null.
		/// </summary>
		private	ArrayList			datastoreRDMList	= null;

		/// <summary>
		/// Set when a placeholder item enters label edit, so OnAfterLabelEdit knows the new label
		/// names a directory to create; cleared after one attempt.
		/// </summary>
		private bool				isCreateFolder		= false;

		private ImageList			imageListLarge		= new ImageList();
		private ImageList			imageListSmall		= new ImageList();

		/// <summary>
		/// ItemInfo entries for the current directory. DataToView adds folders before files;
		/// BrowseDir clears both but adds only directories, so files stays empty.
		/// </summary>
		private ArrayList			folders				= new ArrayList();
		private ArrayList			files				= new ArrayList();
		/// <summary>
		/// PatternInfo entries from AddPattern, indexed by comboBoxFileExtension's selected index.
		/// </summary>
		private ArrayList			patterns			= new ArrayList();
		private ArrayList			backDirs			= new ArrayList();
		/// <summary>
		/// Every folder passed to GoToFolder is appended, reloads included; OnDropDownButtonClick
		/// pops it to go back.
		/// </summary>
		private ArrayList			history				= new ArrayList();

		/// <summary>
		/// Result path handed to the caller: currentDir followed by the selected item's Tag or
		/// name.
		/// </summary>
		private string				fileName = "";

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListView listViewFiles;
		private Dravelin.SharedGui.Forms.InvButton buttonOk;
		private Dravelin.SharedGui.Forms.InvButton buttonCancel;
		private Dravelin.SharedGui.Forms.InvTextBox textBoxFileName;
		private Dravelin.SharedGui.Forms.InvComboBox comboBoxFileExtension;
		private Dravelin.SharedGui.Forms.InvLabel labelFileName;
		private Dravelin.SharedGui.Forms.InvLabel labelFileExtension;
		private Infragistics.Win.Misc.UltraDropDownButton dropDownButtonBack;
		private Dravelin.SharedGui.Forms.InvButton buttonFolderUp;
		private Infragistics.Win.Misc.UltraDropDownButton dropDownButtonForward;
		private Dravelin.SharedGui.Forms.InvButton buttonFolderCreate;
		private Dravelin.SharedGui.Forms.InvCheckBox checkBoxUseRDM;
		private Dravelin.SharedGui.Forms.InvRadioGroup radioGroupRDMType;
		private Dravelin.SharedGui.Forms.InvComboBox comboBoxRDMDeviceList;
		private Dravelin.SharedGui.Forms.InvGroupBox groupRDM;

		public HmbESXBrowserForm(string host, string login, string passwd, string port)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Must follow InitializeComponent, as both this call and Translate use the controls it
			// creates.
			InitEventHandlers();

			Translate();

			this.sftpAgentHost      = host;
			this.sftpAgentLogin     = login;
			this.sftpAgentPassword  = passwd;
			this.sftpAgentPort      = port;

			// 32-bit depth keeps the alpha channel of the icons.
			imageListLarge.ImageSize = new Size(32, 32);
			imageListLarge.ColorDepth = ColorDepth.Depth32Bit;
			imageListSmall.ImageSize = new Size(16, 16);
			imageListSmall.ColorDepth = ColorDepth.Depth32Bit;

			// Making the icons.
			Image folderImage = HmbImage.Image("folder");
			this.imageListLarge.Images.Add("folder", folderImage);
			this.imageListSmall.Images.Add("folder", folderImage);
			Image fileImage = HmbImage.Image("file");
			this.imageListLarge.Images.Add("file", fileImage);
			this.imageListSmall.Images.Add("file", fileImage);
			// The file icon is used for "link" when the embedded link.png resource is absent;
			// GetManifestResourceStream returns null in that case.
			Image linkImage = fileImage;
			Assembly entryAssembly = Assembly.GetEntryAssembly();
			using (Stream stream = entryAssembly.GetManifestResourceStream(InvApplication.GetDefaultNamespace(entryAssembly) + ".link.png"))
			{
				if (stream != null)
				{
					using (Image streamImage = Image.FromStream(stream))
					{
						// Image.FromStream needs its stream open for the image's lifetime, so a
						// Bitmap copy is made and both the stream and temporary image can be
						// disposed.
						linkImage = new Bitmap(streamImage);
					}
				}
			}
			imageListLarge.Images.Add("link", linkImage);
			imageListSmall.Images.Add("link", linkImage);

			// The keys "folder", "file" and "link" are what DataToView and DisplayServerDatastores
			// put in ImageKey.
			listViewFiles.LargeImageList = imageListLarge;
			listViewFiles.SmallImageList = imageListSmall;

			this.Text = "Browse " + host + " ESX server";

			// RDM controls start disabled; DisplayServerDatastores enables the checkbox only when
			// RDM disks exist, and the checkbox toggles the other two.
			checkBoxUseRDM.Enabled = false;
			comboBoxRDMDeviceList.Enabled = false;
			// Item values are the bools true and false, so radioGroupRDMType.Value casts to bool
			// as RdmTypePhysical in GetData; index 0 makes physical the default.
			radioGroupRDMType.Items.Add(true, Translator.GetString(typeof(HmbESXBrowserForm), "radioRdmTypePhysical"));
			radioGroupRDMType.Items.Add(false, Translator.GetString(typeof(HmbESXBrowserForm), "radioRdmTypeVirtual"));
			radioGroupRDMType.CheckedIndex = 0;
			radioGroupRDMType.Enabled = false;
		}

		public override void Translate()
		{
			this.buttonOk.Text = Translator.GetString(typeof(HmbESXBrowserForm), "buttonOpen");
			this.buttonCancel.Text = Translator.GetString(typeof(HmbESXBrowserForm), "buttonCancel");
			this.labelFileName.Text = Translator.GetString(typeof(HmbESXBrowserForm), "labelFileName");
			this.checkBoxUseRDM.Text = Translator.GetString(typeof(HmbESXBrowserForm), "checkUseRdm");
			this.groupRDM.Text = Translator.GetString(typeof(HmbESXBrowserForm), "groupRdm");
		}

		protected override void InitEventHandlers()
		{
			// Double-click and Enter both reuse the OK logic, so they select the highlighted
			// datastore rather than open it.
			this.listViewFiles.DoubleClick += new EventHandler(OnButtonOkClick);
			this.listViewFiles.KeyPress += new KeyPressEventHandler(OnKeyPress);
			this.buttonOk.Click += new EventHandler(OnButtonOkClick);
			this.buttonCancel.Click += new EventHandler(OnButtonCancelClick);
			this.checkBoxUseRDM.CheckedChanged += new EventHandler(OnCheckBoxUseRDMCheckedChanged);
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// Disconnects only a session that InitForm actually opened.
			if (connetionState)
			{
				sftpClient.Disconnect();
			}

			object selectedItem = this.comboBoxFileExtension.SelectedItem;
			if (selectedItem != null)
			{
				string pattern = (string)((ValueListItem)selectedItem).DataValue;
			}
			
			base.OnClosing(e);
		}

		/// <summary>
		/// List indexes below folders.Count are treated as folders and looked up by name; the rest
		/// are offset into files. Example: with 3 folders, index 4 maps to files[1].
		/// </summary>
		protected void OnListViewFilesDoubleClick(object sender, EventArgs e)
		{
			// Handling double-click on the list item.
			// Getting first selected list item index.
			if (listViewFiles.SelectedIndices.Count > 0)
			{
				int i = listViewFiles.SelectedIndices[0];
				if (i < folders.Count)
				{ // If this item is folder.
					// If no folder name matches the item text, the loop ends with item holding the
					// last folder.
					ItemInfo item = (ItemInfo)folders[0];
					for (int j=0; j < folders.Count; j++)
					{
						item = (ItemInfo)folders[j];
						if (item.Name.CompareTo(listViewFiles.Items[i].Text) == 0)
						{
							break;
						}
					}

					// Going to new directory.
					currentDir = currentDir + item.Name + "/";
					GoToFolder(currentDir);
				}
				else
				{ // If this item is file.
					i -= folders.Count;
					if (i < files.Count)
					{
						ItemInfo item = (ItemInfo)files[i];
						fileName = currentDir + item.Name;
						this.DialogResult = DialogResult.OK;
						this.Close();
					}
				}
			}
		}

		protected void OnButtonFolderUpClick(object sender, EventArgs e)
		{
			currentDir = GetPathFolderUp(currentDir);
			GoToFolder(currentDir);
		}

		/// <summary>
		/// With 0 selected items the result is Cancel; otherwise fileName is currentDir plus the
		/// item's Tag, which for datastore items is the bare datastore name.
		/// </summary>
		protected void OnButtonOkClick(object sender, EventArgs e)
		{
			// Getting first selected list item index.
			if (listViewFiles.SelectedIndices.Count > 0)
			{
				this.DialogResult = DialogResult.OK;
				fileName = currentDir + listViewFiles.SelectedItems[0].Tag;
			}
			else
			{
				this.DialogResult = DialogResult.Cancel;
			}
		}

		protected void OnKeyPress(object sender, EventArgs e)
		{
			// '\r' is the character produced by the Enter key.
			if (((KeyPressEventArgs)e).KeyChar == '\r')
				OnButtonOkClick(sender, e);
		}

		protected void OnButtonCancelClick(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		protected void OnCheckBoxUseRDMCheckedChanged(object sender, EventArgs e)
		{
			radioGroupRDMType.Enabled = checkBoxUseRDM.Checked;
			comboBoxRDMDeviceList.Enabled = checkBoxUseRDM.Checked;
		}

		protected void OnTextBoxKeyPressed(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				// The typed text is taken as a name relative to the current directory, with no
				// check against the server.
				fileName = currentDir + textBoxFileName.Text;
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		/// <summary>
		/// Adds a placeholder item and opens its label for editing; the directory itself is created
		/// in OnAfterLabelEdit once the user commits a name.
		/// </summary>
		protected void OnButtonFolderCreateClick(object sender, EventArgs e)
		{
			ListViewItem item = new ListViewItem();
			item.ImageKey = "folder";
			item.Text = "New folder";
			this.listViewFiles.Items.Add(item);
			item.EnsureVisible();
			item.BeginEdit();
			isCreateFolder = true;
		}

		protected void OnAfterLabelEdit(object sender, LabelEditEventArgs e)
		{
			ListViewItem item = listViewFiles.Items[e.Item];
			string folderName = e.Label;

			if (isCreateFolder)
			{
				if (!sftpClient.CreateDir(currentDir+folderName))
				{
					InvMessageBox.ShowError(this, Translator.GetString("ME_CreateFolderFailed"));
				}
				isCreateFolder = false;
			}

			// The edit is always cancelled and the folder reloaded, so the list reflects the
			// server listing rather than the typed label.
			e.CancelEdit = true;
			GoToFolder(currentDir);
		}

		/// <summary>
		/// The last history entry is the current folder, so it is dropped and the one before is
		/// taken; that one is removed too because GoToFolder appends it again. Example: [A,B,C]
		/// becomes [A], then GoToFolder(B) leaves [A,B].
		/// </summary>
		protected void OnDropDownButtonClick(object sender, EventArgs e)
		{
			if (history.Count > 0)
			{
				history.RemoveAt(history.Count-1);
			}
			if (history.Count > 0)
			{
				string folder = (string)history[history.Count-1];
				history.RemoveAt(history.Count-1);
				GoToFolder(folder);
			}
		}

		public string AgentLogin
		{
			get { return sftpAgentLogin; }
			set { sftpAgentLogin = value; }
		}

		public string AgentPassword
		{
			get { return sftpAgentPassword; }
			set { sftpAgentPassword = value; }
		}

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

		public ServerInfo ServerInformation
		{
			get	{ return si; }
			set { si = value; }
		}

		private bool Connect()
		{
			// The boolean result is what InitForm stores in connetionState.
			return sftpClient.Connect(sftpAgentHost, sftpAgentLogin, sftpAgentPassword, sftpAgentPort);
		}

		/// <summary>
		/// Each datastore becomes a "link" item whose Text adds free space while Tag keeps the bare
		/// name used to build fileName. The unit is the first threshold strictly exceeded:
		/// 1610612736 bytes is above 1073741824, divides to 1.5, and shows "[1.5 GB Free]"; exactly
		/// 1073741824 falls through to "[1024 MB Free]".
		/// </summary>
		private void DisplayServerDatastores()
		{
			listViewFiles.Clear();
			ListViewItem item;
			double freeSpace;
			string spaceStr;
			if (datastoreList != null)
			{
				foreach (VimApi.DatastoreInfo datastore in datastoreList)
				{
					item = new ListViewItem();
					freeSpace = datastore.freeSpace;
					item.Text = datastore.name;
					if (datastore.freeSpace > 1073741824L)
					{
						freeSpace /= 1073741824.0;
						spaceStr = String.Format("[{0} GB Free]", freeSpace.ToString(".##"));
					}
					else if (datastore.freeSpace > 1048576L)
					{
						freeSpace /= 1048576.0;
						spaceStr = String.Format("[{0} MB Free]", freeSpace.ToString(".##"));
					}
					else if (datastore.freeSpace > 1024L)
					{
						freeSpace /= 1024.0;
						spaceStr = String.Format("[{0} KB Free]", freeSpace.ToString(".##"));
					}
					else
					{
						// Values of 1024 or less are shown unscaled and without the ".##" format.
						spaceStr = String.Format("[{0} B Free]", freeSpace);
					}
					item.Text += String.Format("  {0}", spaceStr);
					item.ImageKey = "link";
					item.Tag = datastore.name;
					listViewFiles.Items.Add(item);
				}

				// Preselecting the first datastore gives OK and GetData a selection even when the
				// user clicks nothing.
				if (listViewFiles.Items.Count > 0)
				{
					listViewFiles.Items[0].Selected = true;
				}
			}

			// The RDM combo is rebuilt on each call; the checkbox is enabled only when at least
			// one disk was returned.
			this.comboBoxRDMDeviceList.Items.Clear();
			double capacity;
			string tail;
			if (datastoreRDMList != null && datastoreRDMList.Count > 0)
			{
				this.checkBoxUseRDM.Enabled = true;
				foreach (VimApi.HostScsiDisk datastoreRDM in datastoreRDMList)
				{
					// Capacity in bytes is block count times block size, scaled with the same
					// thresholds as free space.
					capacity = datastoreRDM.capacity.block*datastoreRDM.capacity.blockSize;
					if (capacity > 1073741824.0)
					{
						capacity /= 1073741824.0;
						spaceStr = String.Format(" [{0} GB]", capacity.ToString(".##"));
					}
					else if (capacity > 1048576.0)
					{
						capacity /= 1048576.0;
						spaceStr = String.Format(" [{0} MB]", capacity.ToString(".##"));
					}
					else if (capacity > 1024.0)
					{
						capacity /= 1024.0;
						spaceStr = String.Format(" [{0} KB]", capacity.ToString(".##"));
					}
					else
					{
						spaceStr = String.Format(" [{0} B]", capacity);
					}
					// Keeps the text after the last '/' minus its final two characters. Example:
					// "x/y/name99" gives begin 3 and Substring(4, 4), which is "name". With no
					// '/', begin is -1 and the whole name minus two characters is used.
					int begin = datastoreRDM.canonicalName.LastIndexOf('/');
					tail = datastoreRDM.canonicalName.Substring(begin + 1, datastoreRDM.canonicalName.Length - begin - 3);
					// The HostScsiDisk object is the item value, read back as
					// comboBoxRDMDeviceList.Value in GetData and as DataValue in SetData.
					this.comboBoxRDMDeviceList.Items.Add(datastoreRDM, tail + spaceStr);
				}
				if (this.comboBoxRDMDeviceList.Items.Count > 0)
				{
					this.comboBoxRDMDeviceList.SelectedItem = this.comboBoxRDMDeviceList.Items[0];
				}
			}
		}

		public bool GetServerDatastores()
		{
			Dravelin.SharedCore.ESX.ESXController controller = new Dravelin.SharedCore.ESX.ESXController();
			if (!controller.connect("test", "https://" + si.Address + "/sdk", "root", si.EsxRootPassword))
			{
				return false;
			}

			try
			{
				this.datastoreList = controller.getDatastoreList();
				if (this.datastoreList != null)
				{
					// When datastoreList is null this is skipped and datastoreRDMList keeps
					// whatever it held before.
					this.datastoreRDMList = controller.getRDMDatastoreList();
				}
			}
			finally
			{
				controller.disconect();
			}
			return true;
		}
 
		private void BrowseDir(string dir)
		{
			string filePattern = "";
			if (comboBoxFileExtension.SelectedIndex >= 0 &&
				comboBoxFileExtension.SelectedIndex < patterns.Count)
			{
				PatternInfo pattern = (PatternInfo)patterns[comboBoxFileExtension.SelectedIndex];
				filePattern = pattern.Pattern;
			}

			folders.Clear();
			files.Clear();

			// Browsing directory and filling folders array.
			SftpDir browseDir = sftpClient.ListDir(dir, 1);
			// A null listing leaves folders and files empty, so the view shows an empty folder.
			if (browseDir != null)
			{
				for (int i = 0; i < browseDir.Count(); i++)
				{
					// && binds tighter than ||, so an entry is kept when it is a directory, or
					// typed OTHER with a directory as its extended type.
					SftpDirEntry entry = browseDir.Get(i);
					// Filling the containers.
					if (entry.type == SftpDirEntryType.SSH_FXP_NAME_DIR ||
						entry.type == SftpDirEntryType.SSH_FXP_NAME_OTHER && entry.extType == SftpDirEntryType.SSH_FXP_NAME_DIR)
					{
						// The "." and ".." entries are skipped; going up is handled by
						// GetPathFolderUp instead.
						if (!entry.entry.Equals(".") &&
							!entry.entry.Equals(".."))
						{
							folders.Add(new ItemInfo(entry.entry, entry.type, entry.extType));
						}
					}
				}
			}
		}
 
		private void DataToView()
		{
			listViewFiles.Clear();
 
			// Filling the list view.
			// Filling the list view with folders.
			for (int i = 0; i < folders.Count; i++)
			{
				ItemInfo item = (ItemInfo)folders[i];
				ListViewItem listItem = new ListViewItem();
				listItem.Text = item.Name;
				// Entries typed OTHER with a directory extended type get the "link" icon; every
				// other folder gets "folder".
				if (item.Type == SftpDirEntryType.SSH_FXP_NAME_DIR)
				{
					listItem.ImageKey = "folder";
				}
				else if (item.Type == SftpDirEntryType.SSH_FXP_NAME_OTHER &&
						 item.ExtType == SftpDirEntryType.SSH_FXP_NAME_DIR)
				{
					listItem.ImageKey = "link";
				}
				else
				{
					listItem.ImageKey = "folder";
				}
				listViewFiles.Items.Add(listItem);
			}
 
			// Filling the list view with files.
			for (int i = 0; i < files.Count; i++)
			{
				ItemInfo item = (ItemInfo)files[i];
				ListViewItem listItem = new ListViewItem();
				listItem.Text = item.Name;
				listItem.ImageKey = "file";
				listViewFiles.Items.Add(listItem);
			}
			// RedrawItems needs a valid index range, which an empty list cannot supply.
			if (listViewFiles.Items.Count != 0)
			{
				listViewFiles.RedrawItems(0, listViewFiles.Items.Count-1, false);
			}
		}
 
		private void SortByName(ArrayList itemsList)
		{
			for (int i = 0; i < itemsList.Count; i++)
			{
				for (int j = i; j < itemsList.Count-1; j++)
				{
					ItemInfo item1 = (ItemInfo)itemsList[j];
					ItemInfo item2 = (ItemInfo)itemsList[j+1];
					if (item1.Name.CompareTo(item2.Name) > 0)
					{
						object item = itemsList[j+1];
						itemsList[j+1] = itemsList[j];
						itemsList[j] = item;
					}
				}
			}
		}

		private void GoToFolder(string folder)
		{
			// currentDir must be set before BuildHistory, which splits it; reloading the same
			// folder appends a duplicate history entry.
			currentDir = folder;
			history.Add(folder);
			BrowseDir(folder);
			DataToView();
			BuildHistory();
			textBoxFileName.Text = "";
		}

		/// <summary>
		/// Patterns are matched to comboBoxFileExtension by position, so they must be added in the
		/// combo's item order.
		/// </summary>
		public void AddPattern(string description, string pattern)
		{
			PatternInfo p = new PatternInfo();
			p.Description = description;
			p.Pattern = pattern;
			patterns.Add(p);
		}

		/// <summary>
		/// Input must end with '/'. Example: "/vmfs/volumes/ds1/vm/" drops its trailing '/', then
		/// cuts after the last remaining '/', giving "/vmfs/volumes/ds1/"; at root it is returned
		/// unchanged.
		/// </summary>
		public string GetPathFolderUp(string str)
		{
			string newstr = str;
			if (newstr.Equals(root))
			{
				return newstr;
			}
			int idx = newstr.LastIndexOf('/');
			newstr = newstr.Substring(0, idx);
			idx = newstr.LastIndexOf('/');
			newstr = newstr.Substring(0, idx+1);
			return newstr;
		}

		public void InitialFile(string directory)
		{
		}

		/// <summary>
		/// Splits the part of currentDir after root into segments, e.g. "/vmfs/volumes/ds1/vm/"
		/// gives "ds1" and "vm"; each segment needs a following '/', since a -1 from IndexOf would
		/// make a negative length.
		/// </summary>
		protected void BuildHistory()
		{
			ArrayList splittedFolders = new ArrayList();
			int idx;
			int i = root.Length;
			while (i < currentDir.Length)
			{
				idx = currentDir.IndexOf('/', i);
				string dir = currentDir.Substring(i, idx-i);
				splittedFolders.Add(dir);
				i = idx+1;
			}

			dropDownButtonBack.Controls.Clear();
		}

		public void GetData(MigrationTask task)
		{
			// Does nothing without a selected datastore. A null RdmName marks "no RDM"; RdmSize is
			// block count times block size of the chosen disk.
			if (listViewFiles.SelectedIndices.Count > 0)
			{
				if (checkBoxUseRDM.Checked)
				{
					task.RdmTypePhysical = (bool)radioGroupRDMType.Value;
					VimApi.HostScsiDisk rdmDevice = comboBoxRDMDeviceList.Value as VimApi.HostScsiDisk;
					task.RdmName = rdmDevice.deviceName;
					task.RdmSize = rdmDevice.capacity.block*rdmDevice.capacity.blockSize;
				}
				else
				{
					task.RdmName = null;
				}
				this.DialogResult = DialogResult.OK;
				fileName = currentDir + listViewFiles.SelectedItems[0].Tag;
			}
		}

		public void GetData(LogicalDisk disk)
		{
			// Mirrors the MigrationTask overload for a LogicalDisk target.
			if (listViewFiles.SelectedIndices.Count > 0)
			{
				if (checkBoxUseRDM.Checked)
				{					
					disk.RdmTypePhysical = (bool)radioGroupRDMType.Value;
					VimApi.HostScsiDisk rdmDevice = comboBoxRDMDeviceList.Value as VimApi.HostScsiDisk;
					disk.RdmName = rdmDevice.deviceName;
					disk.RdmSize = rdmDevice.capacity.block*rdmDevice.capacity.blockSize;   
				}
				else
				{
					disk.RdmName = null;
				}
				this.DialogResult = DialogResult.OK;
				fileName = currentDir + listViewFiles.SelectedItems[0].Tag;
			}
		}

		/// <summary>
		/// Must run before the dialog is shown: InitForm connects and fills the lists, and may
		/// throw InvException. The earlier RDM choice is restored by matching deviceName; if none
		/// matches, the checkbox is cleared and task.RdmName reset to null.
		/// </summary>
		public void SetData(MigrationTask task)
		{
			InitForm();

			if (task.UseRdm)
			{
				foreach(ValueListItem item in comboBoxRDMDeviceList.Items)
				{
					if ((item.DataValue as VimApi.HostScsiDisk).deviceName == task.RdmName)
					{
						comboBoxRDMDeviceList.SelectedItem = item;
						break;
					}
				}
				if (comboBoxRDMDeviceList.Value != null)
				{
					checkBoxUseRDM.Checked = true;
					radioGroupRDMType.Value = task.RdmTypePhysical;
				}
				else
				{
					checkBoxUseRDM.Checked = false;
					task.RdmName = null;
				}
			}
		}

		public void SetData(LogicalDisk logicalDisk)
		{
			// Mirrors the MigrationTask overload, restoring the RDM choice for a LogicalDisk.
			InitForm();

			if (logicalDisk.UseRdm)
			{
				foreach(ValueListItem item in comboBoxRDMDeviceList.Items)
				{
					if ((item.DataValue as VimApi.HostScsiDisk).deviceName == logicalDisk.RdmName)
					{
						comboBoxRDMDeviceList.SelectedItem = item;
						break;
					}
				}
				if (comboBoxRDMDeviceList.Value != null)
				{
					checkBoxUseRDM.Checked = true;
					radioGroupRDMType.Value = logicalDisk.RdmTypePhysical;
				}
				else
				{
					checkBoxUseRDM.Checked = false;
					logicalDisk.RdmName = null;
				}
			}
		}

		private void InitForm()
		{
			// The background task form is shown modally over Program.mainForm, so this blocks
			// until enumeration ends. A failed connect is logged and thrown; a null datastoreList
			// after the task sets Cancel and throws.
			if (Connect())
			{
				connetionState = true;

				EnumEsxDatastore enumDS = new EnumEsxDatastore(this);
				InvBackgroundTaskForm bkgTaskForm = new InvBackgroundTaskForm(enumDS);
				bkgTaskForm.Initialize();
				bkgTaskForm.ShowDialog(Program.mainForm);

				if (datastoreList != null)
				{
					DisplayServerDatastores();
				}
				else
				{
					DialogResult = DialogResult.Cancel;
					throw new InvException(Translator.GetString("ME_CantEnumDatastores"));
				}
			}
			else
			{
				Log.Warn("Cant connect to ESX/VA server (" + sftpAgentHost + ") using Sftp");
				throw new InvException(Translator.GetString("ME_ESXConnectionFailed"));
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components holds designer-created components; it is disposed only on an explicit
			// Dispose, not from a finalizer.
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HmbESXBrowserForm));
			this.listViewFiles = new System.Windows.Forms.ListView();
			this.labelFileExtension = new Dravelin.SharedGui.Forms.InvLabel();
			this.labelFileName = new Dravelin.SharedGui.Forms.InvLabel();
			this.comboBoxFileExtension = new Dravelin.SharedGui.Forms.InvComboBox();
			this.textBoxFileName = new Dravelin.SharedGui.Forms.InvTextBox();
			this.buttonCancel = new Dravelin.SharedGui.Forms.InvButton();
			this.buttonOk = new Dravelin.SharedGui.Forms.InvButton();
			this.dropDownButtonBack = new Infragistics.Win.Misc.UltraDropDownButton();
			this.buttonFolderUp = new Dravelin.SharedGui.Forms.InvButton();
			this.dropDownButtonForward = new Infragistics.Win.Misc.UltraDropDownButton();
			this.buttonFolderCreate = new Dravelin.SharedGui.Forms.InvButton();
			this.checkBoxUseRDM = new Dravelin.SharedGui.Forms.InvCheckBox();
			this.radioGroupRDMType = new Dravelin.SharedGui.Forms.InvRadioGroup();
			this.comboBoxRDMDeviceList = new Dravelin.SharedGui.Forms.InvComboBox();
			this.groupRDM = new Dravelin.SharedGui.Forms.InvGroupBox();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxFileExtension)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textBoxFileName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.radioGroupRDMType)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxRDMDeviceList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupRDM)).BeginInit();
			this.groupRDM.SuspendLayout();
			this.SuspendLayout();
			// 
			// listViewFiles
			// 
			this.listViewFiles.HideSelection = false;
			this.listViewFiles.Location = new System.Drawing.Point(12, 12);
			this.listViewFiles.MultiSelect = false;
			this.listViewFiles.Name = "listViewFiles";
			this.listViewFiles.Size = new System.Drawing.Size(407, 194);
			this.listViewFiles.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listViewFiles.TabIndex = 0;
			this.listViewFiles.UseCompatibleStateImageBehavior = false;
			// 
			// labelFileExtension
			// 
			this.labelFileExtension.Enabled = false;
			this.labelFileExtension.Location = new System.Drawing.Point(12, 186);
			this.labelFileExtension.Name = "labelFileExtension";
			this.labelFileExtension.Size = new System.Drawing.Size(73, 14);
			this.labelFileExtension.TabIndex = 6;
			this.labelFileExtension.Text = "labelFileExtension";
			this.labelFileExtension.Visible = false;
			// 
			// labelFileName
			// 
			this.labelFileName.Enabled = false;
			this.labelFileName.Location = new System.Drawing.Point(12, 166);
			this.labelFileName.Name = "labelFileName";
			this.labelFileName.Size = new System.Drawing.Size(73, 14);
			this.labelFileName.TabIndex = 5;
			this.labelFileName.Text = "labelFileName";
			this.labelFileName.Visible = false;
			// 
			// comboBoxFileExtension
			// 
			this.comboBoxFileExtension.Enabled = false;
			this.comboBoxFileExtension.Location = new System.Drawing.Point(94, 166);
			this.comboBoxFileExtension.Name = "comboBoxFileExtension";
			this.comboBoxFileExtension.Size = new System.Drawing.Size(240, 21);
			this.comboBoxFileExtension.TabIndex = 4;
			this.comboBoxFileExtension.Visible = false;
			// 
			// textBoxFileName
			// 
			this.textBoxFileName.Enabled = false;
			this.textBoxFileName.Location = new System.Drawing.Point(94, 144);
			this.textBoxFileName.Name = "textBoxFileName";
			this.textBoxFileName.Size = new System.Drawing.Size(240, 21);
			this.textBoxFileName.TabIndex = 4;
			this.textBoxFileName.Visible = false;
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(329, 294);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(90, 22);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "buttonCancel";
			// 
			// buttonOk
			// 
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Location = new System.Drawing.Point(329, 266);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(90, 22);
			this.buttonOk.TabIndex = 2;
			this.buttonOk.Text = "buttonOk";
			// 
			// dropDownButtonBack
			// 
			appearance1.Image = global::Dravelin.Valmezo.Client.Properties.Resources.back_n;
			this.dropDownButtonBack.Appearance = appearance1;
			this.dropDownButtonBack.ImageSize = new System.Drawing.Size(24, 24);
			this.dropDownButtonBack.ImageTransparentColor = System.Drawing.Color.White;
			this.dropDownButtonBack.Location = new System.Drawing.Point(43, 110);
			this.dropDownButtonBack.Name = "dropDownButtonBack";
			this.dropDownButtonBack.Size = new System.Drawing.Size(45, 27);
			this.dropDownButtonBack.TabIndex = 13;
			this.dropDownButtonBack.Text = "dropDownButtonBack";
			this.dropDownButtonBack.Visible = false;
			// 
			// buttonFolderUp
			// 
			appearance2.Image = global::Dravelin.Valmezo.Client.Properties.Resources.up_n;
			this.buttonFolderUp.Appearance = appearance2;
			this.buttonFolderUp.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Button3D;
			this.buttonFolderUp.ImageSize = new System.Drawing.Size(20, 20);
			this.buttonFolderUp.ImageTransparentColor = System.Drawing.Color.White;
			this.buttonFolderUp.Location = new System.Drawing.Point(12, 138);
			this.buttonFolderUp.MaximumSize = new System.Drawing.Size(25, 25);
			this.buttonFolderUp.Name = "buttonFolderUp";
			this.buttonFolderUp.ShowOutline = false;
			this.buttonFolderUp.Size = new System.Drawing.Size(25, 25);
			this.buttonFolderUp.TabIndex = 14;
			this.buttonFolderUp.Visible = false;
			// 
			// dropDownButtonForward
			// 
			appearance3.Image = global::Dravelin.Valmezo.Client.Properties.Resources.forward_n;
			this.dropDownButtonForward.Appearance = appearance3;
			this.dropDownButtonForward.BackColor = System.Drawing.SystemColors.Control;
			this.dropDownButtonForward.HotTracking = true;
			this.dropDownButtonForward.ImageSize = new System.Drawing.Size(24, 24);
			this.dropDownButtonForward.ImageTransparentColor = System.Drawing.Color.White;
			this.dropDownButtonForward.Location = new System.Drawing.Point(43, 138);
			this.dropDownButtonForward.Name = "dropDownButtonForward";
			this.dropDownButtonForward.Size = new System.Drawing.Size(45, 27);
			this.dropDownButtonForward.TabIndex = 16;
			this.dropDownButtonForward.Text = "dropDownButtonForward";
			this.dropDownButtonForward.Visible = false;
			// 
			// buttonFolderCreate
			// 
			appearance4.Image = global::Dravelin.Valmezo.Client.Properties.Resources.new_folder_n;
			this.buttonFolderCreate.Appearance = appearance4;
			this.buttonFolderCreate.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Button3D;
			this.buttonFolderCreate.ImageSize = new System.Drawing.Size(20, 20);
			this.buttonFolderCreate.ImageTransparentColor = System.Drawing.Color.White;
			this.buttonFolderCreate.Location = new System.Drawing.Point(12, 110);
			this.buttonFolderCreate.MaximumSize = new System.Drawing.Size(25, 25);
			this.buttonFolderCreate.Name = "buttonFolderCreate";
			this.buttonFolderCreate.Size = new System.Drawing.Size(25, 25);
			this.buttonFolderCreate.TabIndex = 17;
			this.buttonFolderCreate.Visible = false;
			// 
			// checkBoxUseRDM
			// 
			this.checkBoxUseRDM.Location = new System.Drawing.Point(11, 19);
			this.checkBoxUseRDM.Name = "checkBoxUseRDM";
			this.checkBoxUseRDM.Size = new System.Drawing.Size(120, 20);
			this.checkBoxUseRDM.TabIndex = 0;
			this.checkBoxUseRDM.Text = "checkBoxUseRDM";
			// 
			// radioGroupRDMType
			// 
			this.radioGroupRDMType.ItemAppearance = appearance5;
			this.radioGroupRDMType.ItemSpacingVertical = 4;
			this.radioGroupRDMType.Location = new System.Drawing.Point(31, 44);
			this.radioGroupRDMType.Name = "radioGroupRDMType";
			this.radioGroupRDMType.Size = new System.Drawing.Size(81, 50);
			this.radioGroupRDMType.TabIndex = 1;
			// 
			// comboBoxRDMDeviceList
			// 
			this.comboBoxRDMDeviceList.Location = new System.Drawing.Point(150, 19);
			this.comboBoxRDMDeviceList.Name = "comboBoxRDMDeviceList";
			this.comboBoxRDMDeviceList.Size = new System.Drawing.Size(145, 21);
			this.comboBoxRDMDeviceList.TabIndex = 2;
			// 
			// groupRDM
			// 
			this.groupRDM.Controls.Add(this.checkBoxUseRDM);
			this.groupRDM.Controls.Add(this.comboBoxRDMDeviceList);
			this.groupRDM.Controls.Add(this.radioGroupRDMType);
			this.groupRDM.Location = new System.Drawing.Point(12, 209);
			this.groupRDM.Name = "groupRDM";
			this.groupRDM.Size = new System.Drawing.Size(311, 107);
			this.groupRDM.SupportThemes = false;
			this.groupRDM.TabIndex = 1;
			this.groupRDM.Text = "groupRDM";
			// 
			// HmbESXBrowserForm
			// 
			this.AcceptButton = this.buttonOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(433, 323);
			this.Controls.Add(this.groupRDM);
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
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "HmbESXBrowserForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ESXBrowserForm";
			((System.ComponentModel.ISupportInitialize)(this.comboBoxFileExtension)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textBoxFileName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.radioGroupRDMType)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxRDMDeviceList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupRDM)).EndInit();
			this.groupRDM.ResumeLayout(false);
			this.groupRDM.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
