/*
 * Lists the products installed on a remote computer in a three-column grid. When the form is first
 * shown, a BackgroundWorker fetches a ManagementClass for the computer off the UI thread. On
 * completion, that class's instances are enumerated asynchronously through a
 * ManagementOperationObserver, and each object becomes an InstalledProduct in a list. When
 * enumeration ends, the list is sorted and copied into the grid on the UI thread, and the wait
 * label is cleared. Closing the form detaches and cancels an enumeration still pending.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Management;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDataSource;
using Dravelin.Valmezo.Client.Gui.Utils;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Computer.Utils;
using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Net;
using Dravelin.SharedGui.Forms;

namespace Dravelin.Valmezo.Client.Gui.Main.NetworkBrowser
{
	internal class MoreServerInformationForm : InvForm
	{	
		#region Fields
		
		/// <summary>
		/// These keys name both the grid columns and the row cells filled in Completed, so each
		/// pair must match.
		/// </summary>
		private static readonly string KeyName = "KeyName";
		private static readonly string KeyVendor = "KeyVendor";
		private static readonly string KeyVersion = "KeyVersion";
		
		private InvComputer computer;
		private List<InstalledProduct> installedProducts;
		private BackgroundWorker backgroundWorker;
		/// <summary>
		/// Non-null only while an enumeration is pending; OnClosing relies on this to decide
		/// whether to cancel.
		/// </summary>
		private ManagementOperationObserver watcher;
		
		#endregion
		
		#region Constructor
		// Required designer variable.
		private System.ComponentModel.IContainer components = null;
		private InvGrid gridInstalledProducts;
		private InvButton buttonClose;
		private InvLabel labelWait;
		
		private MoreServerInformationForm()
		{
			// Required for Windows Form Designer support
			InitializeComponent();
		}
		
		/// <summary>
		/// The computer must not be null: Translate reads its RemoteName and the worker passes it
		/// to the helper.
		/// </summary>
		public MoreServerInformationForm(InvComputer computer) : this()
		{
			this.computer = computer;
		}
		
		#endregion
		
		#region InvForm implementation
		#region Initialization of child controls
		
		protected override void InitChildControls()
		{
			// Init Grid
			UltraDataSource ds = new UltraDataSource();
			ds.Band.Columns.Add(KeyName, typeof(string));
			ds.Band.Columns.Add(KeyVendor, typeof(string));
			ds.Band.Columns.Add(KeyVersion, typeof(string));
			gridInstalledProducts.DataSource = ds;
			
			// Vendor and Version each get a fifth of the form width; for example, a Width of 640
			// gives 128 pixels each.
			gridInstalledProducts.GetColumn(KeyVendor).Width = Width / 5;
			gridInstalledProducts.GetColumn(KeyVersion).Width = Width / 5;
			gridInstalledProducts.EvaluateLastColumnWidth(KeyName);
		}
		
		#endregion
		
		#region Translation
		
		public override void Translate()
		{
			// The translated title carries a "{server}" placeholder that is filled with the
			// computer's remote name.
			Text = Translator.GetString(GetType(), "Title").Replace("{server}", computer.RemoteName);
			labelWait.Text = Translator.GetString(GetType(), "labelWait");
			buttonClose.Text = GuiCommonStrings.GetButtonName("Close");
		}
		
		#endregion
		#endregion
		
		#region Event handling
		
		/// <summary>
		/// Created once, on first use, so the two handlers are attached only once.
		/// </summary>
		private BackgroundWorker BackgroundWorker
		{
			get
			{
				if (backgroundWorker == null)
				{
					backgroundWorker = new BackgroundWorker();
					backgroundWorker.DoWork += new DoWorkEventHandler(DoInformationGathering);
					backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(InformationGatheringCompleted);
				}
				return backgroundWorker;
			}
		}

		#region BackgroundWorker events
		
		/// <summary>
		/// Runs on a worker thread; the result must be a ManagementClass, because the completion
		/// handler casts it.
		/// </summary>
		private void DoInformationGathering(object sender, DoWorkEventArgs e)
		{
			// Collecting information:
			e.Result = ComputerResourcesHelper.GetInstalledProducts(computer);
		}
		
		private void InformationGatheringCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Error == null)
			{
				// The list and observer exist before GetInstances starts, so ObjectReady always
				// has a list to fill.
				installedProducts = new List<InstalledProduct>();
				watcher = new ManagementOperationObserver();				
				watcher.ObjectReady += ObjectReady;
				watcher.Completed += Completed;
				((ManagementClass)e.Result).GetInstances(watcher);
			}
			else if (e.Error is ComputerResourcesException)
			{
				InvMessageBox.ShowWarning(this, e.Error.Message);
				Close();
			}
			else
			{
				// Any other failure is rethrown on the UI thread.
				throw e.Error;
			}
		}
		
		#endregion
		
		#region ManagementOperationObserver events
		
		private void ObjectReady(object sender, ObjectReadyEventArgs e)
		{
			// Each WMI property is cast to string, so a missing value becomes null.
			InstalledProduct product = new InstalledProduct((string)e.NewObject["Name"]);
			product.Vendor = (string)e.NewObject["Vendor"];
			product.Version = (string)e.NewObject["Version"];
			installedProducts.Add(product);
		}
		
		private void Completed(object sender, CompletedEventArgs e)
		{
			// Observer events arrive on a non-UI thread, so the handler re-enters itself through
			// BeginInvoke before it touches controls.
			if (InvokeRequired)
			{
				BeginInvoke(new CompletedEventHandler(Completed), sender, e);
				return;
			}
			// Clearing the observer stops OnClosing from cancelling an operation that has already
			// finished.
			watcher = null;
			installedProducts.Sort();
			UltraDataRow row;
			foreach (InstalledProduct product in installedProducts)
			{
				row = gridInstalledProducts.DataSource.Rows.Add();
				row[KeyName] = product.Name;
				row[KeyVendor] = product.Vendor;
				row[KeyVersion] = product.Version;
			}
			labelWait.Text = string.Empty;
		}
		
		#endregion
		
		protected override void OnShown(EventArgs e)
		{
			// Loading starts only once the form is visible, so the wait label shows during the
			// fetch.
			BackgroundWorker.RunWorkerAsync();
		}
		
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			if (watcher != null)
			{
				// The handlers are removed before Cancel, so a Completed event raised by the
				// cancellation never reaches the closing form.
				watcher.ObjectReady -= ObjectReady;
				watcher.Completed -= Completed;
				watcher.Cancel();
			}
		}
		#endregion
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MoreServerInformationForm));
			this.gridInstalledProducts = new Dravelin.SharedGui.Forms.InvGrid();
			this.buttonClose = new Dravelin.SharedGui.Forms.InvButton();
			this.labelWait = new Dravelin.SharedGui.Forms.InvLabel();
			((System.ComponentModel.ISupportInitialize)(this.gridInstalledProducts)).BeginInit();
			this.SuspendLayout();
			//
			// gridInstalledProducts
			//
			this.gridInstalledProducts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.gridInstalledProducts.Location = new System.Drawing.Point(10, 10);
			this.gridInstalledProducts.Name = "gridInstalledProducts";
			this.gridInstalledProducts.Size = new System.Drawing.Size(612, 394);
			this.gridInstalledProducts.TabIndex = 0;
			//
			// buttonClose
			//
			this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(547, 416);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(75, 22);
			this.buttonClose.TabIndex = 2;
			this.buttonClose.Text = "buttonClose";
			//
			// labelWait
			//
			this.labelWait.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.labelWait.Location = new System.Drawing.Point(10, 421);
			this.labelWait.Name = "labelWait";
			this.labelWait.Size = new System.Drawing.Size(531, 15);
			this.labelWait.TabIndex = 1;
			this.labelWait.Text = "labelWait";
			//
			// MoreServerInformationForm
			//
			this.AcceptButton = this.buttonClose;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(632, 446);
			this.Controls.Add(this.labelWait);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.gridInstalledProducts);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "MoreServerInformationForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "MoreServerInformationForm";
			((System.ComponentModel.ISupportInitialize)(this.gridInstalledProducts)).EndInit();
			this.ResumeLayout(false);
		}
		
		#endregion
	}
}
