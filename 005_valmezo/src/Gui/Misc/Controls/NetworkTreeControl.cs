/*
 * A Windows Forms control that shows a browsable network tree: a Windows network root with
 * domains, computers and, depending on the mode, disks with volumes or shared folders, plus a
 * branch of PE hosts reported by a notifier. Filling is asynchronous. BeginRefreshNodes starts one
 * ScanBackgroundWorker per node, DoResourcesGetting fetches that node's children on a worker
 * thread according to the node's Tag type, and ResourcesGettingCompleted passes the result to
 * EndRefreshChildNodes, which clears the node and rebuilds its children on the UI thread. Running
 * workers are tracked in ScanBWList under its SyncRoot, so the same node is never scanned twice at
 * once; mutexPE guards the PE host list and the PE branch against notifier callbacks and timeouts.
 * The first instance owns a static node collection and runs the full domain scan, while later
 * instances display the same nodes. When the filter is on, a second tree shows regex-matched
 * clones of computer nodes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinToolTip;

using Dravelin.SharedCore.Common;
using Dravelin.SharedCore.Net;
using Dravelin.SharedCore.Computer;
using Dravelin.SharedCore.Computer.Utils;
using Dravelin.SharedCore.Security;
using Dravelin.SharedCore.Utils;

using Dravelin.SharedGui.Common;
using Dravelin.SharedGui.Forms;
using Dravelin.SharedGui.Forms.Specialized;

using Dravelin.Valmezo.Client.Common.Objects.PE;
using Dravelin.Valmezo.Client.Gui.Main;
using Dravelin.Valmezo.Client.Gui.Utils;

namespace Dravelin.Valmezo.Client.Gui.Misc.Controls
{
	/// <summary>
	/// Both trees fill the area below the filter panel; FilterStatusChanged keeps exactly one of
	/// them visible.
	/// </summary>
	internal class NetworkTreeControl : InvUserControl
	{
		/// <summary>
		/// True only for the instance that stored its nodes in generalNodeCollection; only that
		/// instance starts the full domain scan in InitChildControls.
		/// </summary>
		private readonly bool isGeneralControl;

		/// <summary>
		/// Set by the first constructed instance and never set back to null here, so every later
		/// instance shows the first instance's nodes instead of building its own.
		/// </summary>
		private static TreeNodesCollection generalNodeCollection = null;

		/// <summary>
		/// Decides what a computer node expands into: nothing in Computers mode, physical disks in
		/// Disks mode, shares in SharedFolders mode.
		/// </summary>
		private NetworkTreeMode mode = NetworkTreeMode.Computers;

		/// <summary>
		/// Filled through the ContextMenu property by InitContextMenu and shown manually by
		/// ShowContextMenu, not attached to the control.
		/// </summary>
		private ContextMenu contextMenu;
		private MenuItem menuRefresh;
		private MenuItem menuChangeLogin;
		private MenuItem menuAddSystemsToConvert;
		private MenuItem menuCreateConversionTask;

		/// <summary>
		/// When true, the filtered tree is shown and the filter text box and Apply button are
		/// enabled.
		/// </summary>
		private bool isFilterOn;

		/// <summary>
		/// Guards computersPE, the WindowsPE entry of networkEntityList and the PE branch between
		/// PEHostDelegate and OnComputerPETimeOut; being a Mutex, it must be released on the thread
		/// that acquired it.
		/// </summary>
		private readonly Mutex mutexPE = new Mutex();
		/// <summary>
		/// PE hosts this instance knows of, identified by UniqueId; expired entries are dropped by
		/// AreActiveComputersPE.
		/// </summary>
		private readonly List<InvComputerPE> computersPE = new List<InvComputerPE>();
		/// <summary>
		/// Top-level entries returned by a scan of the null node; it starts with WindowsNetwork,
		/// and a WindowsPE entry is added with the first PE host and removed when none remain.
		/// </summary>
		private readonly List<InvNetworkEntity> networkEntityList = new List<InvNetworkEntity>();

		/// <summary>
		/// Shared notifier instance, refreshed in InitChildControls; its NewHostEvent drives
		/// PEHostDelegate.
		/// </summary>
		private PEHostNotifier peNotifier;
		/// <summary>
		/// Created lazily by ScanAllBW so its handlers are attached only once.
		/// </summary>
		private ScanBackgroundWorker scanAllBW;
		private BackgroundWorker filterAllBW;

		private IContainer components;
		private InvPanel panelFilter;
		private InvButton buttonFilterApply;
		private InvButton buttonFilterActivation;
		private InvTextBox textBoxFilter;
		private InvTree treeNetworkBrowser;
		private InvTree treeNetworkBrowserFiltered;
		private InvButton buttonRefresh;
		private InvButton buttonRefreshSecondLayer;

		/// <summary>
		/// Сборка списков результатов заполнения дерева BackgroundWorker'ами (ResourcesGetting).
		/// </summary>
		private readonly ArrayList ScanBWList = new ArrayList();
		/// <summary>
		/// Объект синхронизации доступа к дереву.
		/// </summary>
		private readonly object treeLocker = new object();

		/// <summary>
		/// Всплывающая информация для кнопки, когда недоступна.
		/// </summary>
		private static readonly InvToolTipInfo toolTipRefreshDisabled =
			new InvToolTipInfo( Translator.GetString( typeof( NetworkTreeControl ), "buttonRefreshDisabled" ) );


		/// <summary>
		/// Raised by ShowContextMenu after item visibility is set and before the menu appears, so
		/// subscribers can still change the items.
		/// </summary>
		public event EventHandler ContextMenuShowing;

		/// <summary>
		/// Creates a new NetBrowser.
		/// </summary>
		public NetworkTreeControl()
		{
			// Must run first, because the code below reads treeNetworkBrowser.Nodes.
			InitializeComponent();
			// The Windows network entry is always present; the PE entry is added only when a PE
			// host appears.
			networkEntityList.Add( new InvNetworkEntity( NetworkEntityType.WindowsNetwork ) );

			if ( generalNodeCollection == null )
			{
				generalNodeCollection = treeNetworkBrowser.Nodes;
				isGeneralControl = true;
			}
			else
			{
				// Reusing the shared collection means this tree shows the owner's nodes;
				// Processing then copies the PE hosts already in it into this instance's own
				// computersPE.
				treeNetworkBrowser.Nodes = generalNodeCollection;
				Processing();
			}
		}

		/// <summary>
		/// The parameterless constructor runs before mode is assigned, so Processing and
		/// InitializeComponent still see the default Computers mode.
		/// </summary>
		public NetworkTreeControl( NetworkTreeMode mode ) : this()
		{
			this.mode = mode;
		}

		
		#region Override

		/// <summary>
		/// The EnabledChanged handler is attached before BeginScanAllDomain disables the button, so
		/// the disabled tooltip follows from the very first scan.
		/// </summary>
		protected override void InitChildControls()
		{
			buttonRefresh.EnabledChanged += OnButtonRefreshEnabledChanged;

			peNotifier = PEHostNotifier.Instance;
			peNotifier.Refresh();

			if ( isGeneralControl )
			{
				BeginScanAllDomain();
			}
		}

		/// <summary>
		/// Both trees get the same flat look; the expansion-indicator override is added only in
		/// modes where computer nodes receive children.
		/// </summary>
		protected override void TuneControl()
		{
			treeNetworkBrowser.SupportThemes = false;
			treeNetworkBrowser.ShowLines = false;
			treeNetworkBrowser.FlatMode = true;
			treeNetworkBrowser.ScrollBounds = ScrollBounds.ScrollToLastItem;

			Override ovrLevel2 = new Override();
			ovrLevel2.ShowExpansionIndicator = ShowExpansionIndicator.CheckOnDisplay;

			if ( mode != NetworkTreeMode.Computers )
			{
				treeNetworkBrowser.NodeLevelOverrides.Add( ovrLevel2 );
			}

			treeNetworkBrowserFiltered.SupportThemes = false;
			treeNetworkBrowserFiltered.ShowLines = false;
			treeNetworkBrowserFiltered.FlatMode = true;
			treeNetworkBrowserFiltered.ScrollBounds = ScrollBounds.ScrollToLastItem;

			// Applies the current filter state so tooltips, icons, enabled states and tree
			// visibility start out consistent.
			FilterStatusChanged( isFilterOn );

			// Кнопки.
			ToolTipManager.SetToolTip( 
				buttonRefresh, 
				new InvToolTipInfo( Translator.GetString( typeof( NetworkTreeControl ), "buttonRefreshEnabled" ) ) 
				);
			buttonRefresh.Appearance.Image = GuiResources.HmbImage.Image( "refresh" );

			// The second-layer button always gets the shared tooltip whose Enabled flag
			// OnButtonRefreshEnabledChanged toggles.
			ToolTipManager.SetToolTip( buttonRefreshSecondLayer, toolTipRefreshDisabled );
		}

		/// <summary>
		/// Assigns through this class's ContextMenu property, which stores the menu in the
		/// contextMenu field; the last two items get no Click handler in this class, so callers
		/// reach them through GetMenuItem or the property.
		/// </summary>
		protected override void InitContextMenu()
		{
			this.menuRefresh = new System.Windows.Forms.MenuItem();
			this.menuChangeLogin = new System.Windows.Forms.MenuItem();
			this.menuAddSystemsToConvert = new System.Windows.Forms.MenuItem();
			this.menuCreateConversionTask = new System.Windows.Forms.MenuItem();

			ContextMenu = new ContextMenu( new MenuItem[]
				{
					this.menuRefresh,
					this.menuChangeLogin,
					this.menuAddSystemsToConvert,
					this.menuCreateConversionTask
				}
				);
		}

		/// <summary>
		/// The filtered tree gets only the click and key handlers, so expanding or double-clicking
		/// its clones never starts a scan.
		/// </summary>
		protected override void InitEventHandlers()
		{
			treeNetworkBrowser.BeforeExpand += OnNodeExpanding;
			treeNetworkBrowser.MouseDoubleClick += OnMouseDoubleClicked;
			treeNetworkBrowser.MouseClick += OnMouseClicked;
			treeNetworkBrowser.KeyDown += OnKeyDown;
			// TimeOutComputerPE is subscribed through the type name, so it is a static event
			// shared by every instance.
			InvComputerPE.TimeOutComputerPE += OnComputerPETimeOut;

			menuRefresh.Click += OnRefreshClicked;
			menuChangeLogin.Click += OnChangeLoginClicked;
			
			textBoxFilter.KeyDown += OnTextBoxFilterKeyDown;
			buttonFilterApply.Click += OnButtonFilterApplyClick;
			buttonFilterActivation.Click += OnButtonFilterActivationClick;
			buttonRefresh.Click += OnButtonRefreshClick;

			treeNetworkBrowserFiltered.MouseClick += OnMouseClicked;
			treeNetworkBrowserFiltered.KeyDown += OnKeyDown;

			peNotifier.NewHostEvent += PEHostDelegate;
		}

		/// <summary>
		/// The conversion-task text is looked up under SystemsToConvertControl's keys; the other
		/// texts come from this control's runtime type.
		/// </summary>
		public override void Translate()
		{
			this.menuRefresh.Text = Translator.GetString( base.GetType(), "menuRefresh" );
			this.menuChangeLogin.Text = Translator.GetString( base.GetType(), "menuChangeLogin" );
			this.menuAddSystemsToConvert.Text = Translator.GetString( base.GetType(), "menuAddSystemsToConvert" );
			this.menuCreateConversionTask.Text = Translator.GetString( typeof( SystemsToConvertControl ), "menuCreateConversionTask" );
			
			this.buttonFilterApply.Text = GuiCommonStrings.GetButtonName( "Apply" );
		}

		#endregion


		/// <summary>
		/// Текущее отображаемое дерево (стандартное или фильтрующее).
		/// </summary>
		public UltraTree CurrentTreeNetworkBrowser
		{
			// Control.Visible also reads false while a parent is hidden, so the filtered tree is
			// returned whenever the main tree is not actually displayed.
			get { return treeNetworkBrowser.Visible ? treeNetworkBrowser : treeNetworkBrowserFiltered; }
		}

		public UltraTree TreeNetworkBrowser
		{
			get { return treeNetworkBrowser; }
		}

		public UltraTree TreeNetworkBrowserFiltered
		{
			get { return treeNetworkBrowserFiltered; }
		}

		/// <summary>
		/// Hides Control.ContextMenu; the stored menu is not attached to the control and appears
		/// only through ShowContextMenu.
		/// </summary>
		public System.Windows.Forms.ContextMenu ContextMenu 
		{ 
			get { return contextMenu; }
			set { contextMenu = value; }
		}

		[DefaultValue( NetworkTreeMode.Computers )]
		public NetworkTreeMode Mode
		{
			get { return mode; }
			set { mode = value; }
		}

		public UltraTreeNode SelectedNode
		{
			get
			{
				// Returns the first selected node of whichever tree is visible, or null when
				// nothing is selected.
				return ( CurrentTreeNetworkBrowser.SelectedNodes != null && CurrentTreeNetworkBrowser.SelectedNodes.Count > 0 ) 
					? CurrentTreeNetworkBrowser.SelectedNodes[0] 
					: null;
			}
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[Browsable( false )]
		public object SelectedResource
		{
			// The node Tag holds the resource: an InvNetworkEntity, InvDomain, InvComputer, disk,
			// volume, share, or null for a "please wait" placeholder.
			get { return SelectedNode == null ? null : SelectedNode.Tag; }
		}


		#region BackgroundWorkers Getting

		/// <summary>
		/// Объект фоновой загрузки информации о доменной сети.
		/// </summary>
		private ScanBackgroundWorker ScanAllBW
		{
			// Handlers are wired only on first access, so repeated scans reuse the same worker
			// without duplicate subscriptions.
			get
			{
				if ( scanAllBW == null )
				{
					scanAllBW = new ScanBackgroundWorker();
					scanAllBW.DoWork += DoAllDomainScan;
					scanAllBW.RunWorkerCompleted += AllDomainScanCompleted;
				}
				return scanAllBW;
			}
		}

		/// <summary>
		/// Объект фоновой фильтрации дерева компьютеров.
		/// </summary>
		private BackgroundWorker FilterAllBW
		{
			// Created on first access, which also blocks input and shows the wait cursor;
			// AddFilteredComputerToBrowse clears both when a run ends.
			get
			{
				if ( filterAllBW == null )
				{
					BlockInput = true;
					WaitCursor = true;

					filterAllBW = new BackgroundWorker();
					filterAllBW.DoWork += DoComputerFiltering;
					filterAllBW.RunWorkerCompleted += AddFilteredComputerToBrowse;
				}
				return filterAllBW;
			}
		}

		#endregion


		#region PE host list processing

		/// <summary>
		/// For an instance that shares nodes, each top-level node is collapsed and then expanded
		/// one level, and the PE branch's hosts are rebuilt into computersPE.
		/// </summary>
		private void Processing()
		{
			// Создаем глубокую копию пользовательских хостов PE из списка хостов PE дерева сетевого окружения.
			foreach ( UltraTreeNode node in treeNetworkBrowser.Nodes )
			{
				node.CollapseAll();
				node.Expanded = true;

				// The PE branch is recognised by its translated caption, the same key used
				// wherever this control creates or searches for that branch.
				if ( node.Text.Equals( Translator.GetString( this.GetType(), "ComputersPEName" ) ) )
				{
					foreach ( UltraTreeNode child in node.Nodes )
					{
						InvComputerPE computerPE = child.Tag as InvComputerPE;

						if ( computerPE != null )
						{
							try
							{
								// A new object with the same name and UniqueId is built, so this
								// instance tracks the host separately from the owner's node tag.
								InvComputerPE computerPESource = new InvComputerPE( computerPE.Name );
								computerPESource.UniqueId = computerPE.UniqueId;
								computersPE.Add( computerPESource );
							}
							catch ( Exception errExc )
							{
								Log.Error( computerPE.Name + " not created.", errExc );
							}
						}
						else
						{
							// Any child of the PE branch whose tag is not an InvComputerPE is only
							// logged and does not enter computersPE.
							Log.Warn( "Tag must be contain InvComputerPE, but not: " + child.Tag.GetType() );
						}
					}
				}
			}
		}

		/// <summary>
		/// Возвращает элемент меню по его тексту.
		/// </summary>
		/// <param name="text">Текст элемента меню.</param>
		/// <returns>Элемент меню.</returns>
		public MenuItem GetMenuItem( string text )
		{
			// Compares with the translated texts set in Translate and returns the first exact
			// match, or null.
			MenuItem result = null;

			foreach ( MenuItem menu in contextMenu.MenuItems )
			{
				if ( menu.Text.Equals( text ) )
				{
					result = menu;
					break;
				}
			}

			return result;
		}

		#endregion


		#region Event handling

		#region Scanning / Filtering

		/// <summary>
		/// Запустить обновление дерева с блокировкой до его окончания.
		/// </summary>
		private void BeginScanAllDomain()
		{
			// Waits in 100 ms steps while pumping messages, so the UI keeps running and can serve
			// Invoke calls from a PE handler that holds the mutex.
			while ( !mutexPE.WaitOne( 100, false ) )
			{
				Application.DoEvents();
			}

			try
			{
				// While a full scan runs, further requests are dropped; the button stays disabled
				// until AllDomainScanCompleted runs.
				if ( !ScanAllBW.IsBusy )
				{
					buttonRefresh.Enabled = false;
					ScanAllBW.RunWorkerAsync();
				}
			}
			finally
			{
				mutexPE.ReleaseMutex();
			}
		}

		/// <summary>
		/// OnMouseDoubleClick.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnMouseDoubleClicked( object sender, MouseEventArgs e )
		{
			// A left double-click selects the node under the pointer and rescans it; UpdateNode
			// ignores network-entity nodes.
			if ( e.Button == MouseButtons.Left )
			{
				UltraTreeNode node = CurrentTreeNetworkBrowser.GetNodeFromPoint( e.X, e.Y );
				if ( node != null )
				{
					node.Selected = true;
					UpdateNode( node );
				}
			}
		}

		/// <summary>
		/// OnMouseClick.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnMouseClicked( object sender, MouseEventArgs e )
		{
			// Right-clicking empty space clears the selection, so ShowContextMenu then returns
			// without showing anything.
			if ( e.Button == MouseButtons.Right )
			{
				UltraTreeNode node = CurrentTreeNetworkBrowser.GetNodeFromPoint( e.X, e.Y );
				if ( node != null )
				{
					node.Selected = true;
				}
				else if ( SelectedNode != null )
				{
					SelectedNode.Selected = false;
				}
				ShowContextMenu( e.Location );
			}
		}

		/// <summary>
		/// OnKeyDown.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnKeyDown( object sender, KeyEventArgs e )
		{
			// The Apps key opens the menu at the control's centre; F5 rescans the selected node.
			switch ( e.KeyCode )
			{
				case Keys.Apps:
					ShowContextMenu( new Point( Width / 2, Height / 2 ) );
					break;

				case Keys.F5:
					if ( SelectedNode != null )
					{
						UpdateNode( SelectedNode );
					}
					break;
			}
		}


		/// <summary>
		/// Нажатие клавиш в фильтре.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnTextBoxFilterKeyDown( object sender, KeyEventArgs e )
		{
			if ( e.KeyCode == Keys.Return )
			{
				// EventArgs is passed as null; the apply handler never reads it.
				OnButtonFilterApplyClick( sender, null );
			}
		}

		private void OnButtonFilterApplyClick( object sender, EventArgs e )
		{
			// Empty text does nothing. Escaping makes every character literal, and
			// DoComputerFiltering afterwards turns the escaped "*" back into a wildcard and ";"
			// into alternatives.
			if ( !String.IsNullOrEmpty( textBoxFilter.Text ) )
			{
				string pattern = Regex.Escape( textBoxFilter.Text );

				// A filter request made while a run is still in progress is dropped, not queued.
				if ( !FilterAllBW.IsBusy )
				{
					FilterAllBW.RunWorkerAsync( pattern );
				}
			}
		}

		private void OnButtonRefreshClick( object sender, EventArgs e )
		{
			BeginScanAllDomain();
		}

		/// <summary>
		/// Обрабатывает смену доступности кнопки обновления.
		/// </summary>
		/// <param name="sender">Объект события.</param>
		/// <param name="e">Параметры события.</param>
		private void OnButtonRefreshEnabledChanged( object sender, EventArgs e )
		{
			// The tooltip field is static, so this flag is shared by every instance; it is shown
			// only while the button is disabled.
			toolTipRefreshDisabled.Enabled = buttonRefresh.Enabled ? DefaultableBoolean.False : DefaultableBoolean.True;
		}

		private void OnButtonFilterActivationClick( object sender, EventArgs e )
		{
			FilterStatusChanged( !isFilterOn );
		}

		/// <summary>
		/// Обновление данных в ветке.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnRefreshClicked( object sender, EventArgs e )
		{
			// Only domain nodes are rescanned from the menu, although the item is also visible for
			// computers and deeper nodes.
			if ( SelectedNode != null && SelectedNode.Tag is InvDomain )
			{
				UpdateNode( SelectedNode );
			}
		}

		private void OnNodeExpanding( object sender, CancelableNodeEventArgs e )
		{
			// A domain whose first child is still the placeholder is scanned on its first
			// expansion; after its computers replace the placeholder, expanding again does not
			// rescan.
			if ( e.TreeNode.Tag is InvDomain &&
				e.TreeNode.Nodes.Count > 0 &&
				e.TreeNode.Nodes[0].Text.Equals( Translator.GetString( base.GetType(), "PleaseWait" ) ) )
			{
				UpdateNode( e.TreeNode );
			}
		}

		
		#endregion
	
		
		#region PE list processing

		private void OnComputerPETimeOut( InvComputerPE computerPE )
		{
			// Returns early while the tree has no window handle, so no removal is attempted before
			// the control is shown.
			if ( !treeNetworkBrowser.Created )
			{
				return;
			}

			mutexPE.WaitOne();

			try
			{
				// Removes expired hosts first; the branch stays only if at least one host is still
				// active.
				if ( AreActiveComputersPE() )
				{
					if ( SelectedNode != null && SelectedNode.Text.Equals( Translator.GetString( base.GetType(), "ComputersPEName" ) ) )
					{
						// The PE node's tag is an InvNetworkEntity, so this rebuilds the branch
						// from computersPE; ExpandAll runs right away, before the worker has
						// finished.
						BeginRefreshNodes( SelectedNode );
						SelectedNode.ExpandAll();
					}
					else
					{
						// Each search stops at Count when nothing is found, so the guard below
						// skips the removal.
						int peNodeIndex = 0;
						for ( ; peNodeIndex < treeNetworkBrowser.Nodes.Count; ++peNodeIndex )
						{
							if ( treeNetworkBrowser.Nodes[peNodeIndex].Text.Equals( Translator.GetString( base.GetType(), "ComputersPEName" ) ) )
							{
								break;
							}
						}
						int computerNodeIndex = 0;
						for ( ; peNodeIndex < treeNetworkBrowser.Nodes.Count && computerNodeIndex < treeNetworkBrowser.Nodes[peNodeIndex].Nodes.Count; ++computerNodeIndex )
						{
							if ( treeNetworkBrowser.Nodes[peNodeIndex].Nodes[computerNodeIndex].Tag.Equals( computerPE ) )
							{
								break;
							}
						}
						if ( peNodeIndex < treeNetworkBrowser.Nodes.Count && computerNodeIndex < treeNetworkBrowser.Nodes[peNodeIndex].Nodes.Count )
						{
							if ( treeNetworkBrowser.InvokeRequired )
							{
								// BeginInvoke returns at once: the removal runs later on the UI
								// thread, using the index found while the mutex was held.
								treeNetworkBrowser.BeginInvoke( new RemoveNodeCallback( RemoveNodeFromTreeNetworkBrowser ),
									new object[] { treeNetworkBrowser.Nodes[peNodeIndex].Nodes, computerNodeIndex } );
							}
							else
							{
								RemoveNodeFromTreeNetworkBrowser( treeNetworkBrowser.Nodes[peNodeIndex].Nodes, computerNodeIndex );
							}
						}
					}
				}
				else
				{
					// No active hosts remain, so the whole PE branch is removed together with the
					// WindowsPE entry, and later full scans no longer recreate it.
					int peNodeIndex = 0;
					for ( ; peNodeIndex < treeNetworkBrowser.Nodes.Count; ++peNodeIndex )
					{
						if ( treeNetworkBrowser.Nodes[peNodeIndex].Text.Equals( Translator.GetString( base.GetType(), "ComputersPEName" ) ) )
						{
							break;
						}
					}
					if ( peNodeIndex < treeNetworkBrowser.Nodes.Count )
					{
						if ( treeNetworkBrowser.InvokeRequired )
						{
							treeNetworkBrowser.BeginInvoke( new RemoveNodeCallback( RemoveNodeFromTreeNetworkBrowser ),
								new object[] { treeNetworkBrowser.Nodes, peNodeIndex } );
						}
						else
						{
							RemoveNodeFromTreeNetworkBrowser( treeNetworkBrowser.Nodes, peNodeIndex );
						}
					}

					int peEntityIndex = networkEntityList.FindIndex( pt => pt.Type == NetworkEntityType.WindowsPE );
					if ( peEntityIndex >= 0 )
					{
						networkEntityList.RemoveAt( peEntityIndex );
					}
				}
			}
			finally
			{
				mutexPE.ReleaseMutex();
			}
		}

		#endregion


		private void OnChangeLoginClicked( object sender, EventArgs e )
		{
			// The menu item is visible only when the selected tag is a non-local InvComputer,
			// which this cast relies on.
			AskLogin( (InvComputer) SelectedNode.Tag );
		}

		/// <summary>
		/// OnPEHostAppear
		/// </summary>
		private void PEHostDelegate( string hostname, string uniqueId, IPAddress ipAddress )
		{
			// Called by the notifier when a PE host appears. A host is matched by UniqueId; a new
			// one is named by its IP text, added to computersPE and shown under the PE branch,
			// which is created for the first host. A known host only has its timer refreshed.
			if ( !treeNetworkBrowser.Created )
			{
				return;
			}

			mutexPE.WaitOne();

			try
			{
				int index = 0;
				for ( ; index < computersPE.Count; ++index )
				{
					if ( ( computersPE[index] ).UniqueId.Equals( uniqueId ) )
					{
						break;
					}
				}

				InvComputerPE computerPE;
				// The loop leaves index equal to Count when no host has this UniqueId.
				if ( index == computersPE.Count ) // нет в списке
				{
					computerPE = new InvComputerPE( ipAddress.ToString() );
					computerPE.UniqueId = uniqueId;

					MainForm.UserProfiles.Save( true );

					computersPE.Add( computerPE );

					// Count equal to one means this is the first host, so the PE branch and its
					// WindowsPE entity are created before the host node is added.
					if ( computersPE.Count == 1 )
					{
						Image image = GuiResources.HmbImage.Tree( "computerspe", InvButtonState.Normal );

						try
						{
							InvNetworkEntity networkEntity = new InvNetworkEntity( NetworkEntityType.WindowsPE );
							networkEntityList.Add( networkEntity );

							if ( InvokeRequired )
							{
								// Invoke is synchronous, so the branch node already exists when
								// the search below looks for it.
								this.Invoke( new AppendNodeCallback( AppendNodeToTreeNetworkBrowser ),
									new object[] 
									{ 
										null,
										Translator.GetString( base.GetType(), "ComputersPEName" ),
										image,
										networkEntity
									}
								);
							}
							else
							{
								AppendNodeToTreeNetworkBrowser( null, Translator.GetString( base.GetType(), "ComputersPEName" ), image, networkEntity );
							}
						}
						catch ( Exception e )
						{
							MessageBox.Show( e.Message );
						}
					}

					int pos = 0;
					for ( ; pos < treeNetworkBrowser.Nodes.Count; ++pos )
					{
						if ( treeNetworkBrowser.Nodes[pos].Text.Equals( Translator.GetString( base.GetType(), "ComputersPEName" ) ) )
						{
							break;
						}
					}
					if ( pos < treeNetworkBrowser.Nodes.Count )
					{
						UltraTreeNode parentNode = treeNetworkBrowser.Nodes[pos];
						Image image = GuiResources.HmbImage.Tree( "workstationpe", InvButtonState.Normal );

						if ( treeNetworkBrowser.InvokeRequired )
						{
							// The host node is added asynchronously under the branch found above.
							treeNetworkBrowser.BeginInvoke( new AppendNodeCallback( AppendNodeToTreeNetworkBrowser ), new object[] { parentNode, computerPE.Name, image, computerPE } );
						}
						else
						{
							AppendNodeToTreeNetworkBrowser( parentNode, computerPE.Name, image, computerPE );
						}
					}
				}
				else
				{
					computerPE = computersPE[index];
				}
				// Both new and already known hosts get their timer refreshed, delaying their
				// timeout.
				computerPE.RefreshTimer();
			}
			finally
			{
				mutexPE.ReleaseMutex();
			}
		}

		#endregion


		#region Domain list refreshing

		private delegate void AppendNodeCallback( UltraTreeNode parentNode, string text, Image image, Object tag );

		/// <summary>
		/// Метод потокобезопасного добавления результирующего узла в дерево.
		/// </summary>
		/// <param name="parentNode">Родительский узел.</param>
		/// <param name="text">Текст добавляемого узла.</param>
		/// <param name="image">Изображение добавляемого узла.</param>
		/// <param name="tag">Ресурс, сопоставляемый узлу.</param>
		private void AppendNodeToTreeNetworkBrowser( UltraTreeNode parentNode, string text, Image image, object tag )
		{
			// Runs AppendNode on the UI thread; a null parent adds a top-level node.
			if ( InvokeRequired )
			{
				this.Invoke( new AppendNodeCallback( AppendNodeToTreeNetworkBrowser ),
					new object[] { parentNode, text, image, tag } );
			}
			else
			{
				AppendNode( parentNode, text, image, tag );
			}
		}



		/// <summary>
		/// Sleeps for the timeout before each check. Returns true as soon as the collection has
		/// nodes, or false once no scan is pending and it is still empty. Example: with a 500 ms
		/// timeout and children arriving after 1.2 s, the third check returns true.
		/// </summary>
		private bool WaitUpdateNode( ICollection nodes, int timeout )
		{
			bool result = false;
			bool pending = true;

			while ( !result && pending )
			{
				Thread.Sleep( timeout );
				lock ( ScanBWList.SyncRoot )
				{
					pending = ScanBWList.Count > 0;
				}
				if ( nodes != null && nodes.Count > 0 )
				{
					result = true;
				}
			}

			return result;
		}

		/// <summary>
		/// Метод сбора информации о домене.
		/// </summary>
		/// <param name="sender">Объект фонового процесса.</param>
		/// <param name="e">Параметры обработки фонового процесса.</param>
		private void DoAllDomainScan( object sender, DoWorkEventArgs e )
		{
			// Runs on ScanAllBW's thread. It rebuilds the top level, scans the Windows network
			// node for domains, then scans every domain with at most five workers at a time, and
			// returns only when no scan is pending.
			BeginRefreshNodes( null );

			UltraTreeNode nodeRoot = null;

			int timeout = 500;
			int countMaxThreads = 5;

			// A plain exception ends the worker with an error; AllDomainScanCompleted ignores it
			// and only re-enables the button.
			if ( !WaitUpdateNode( treeNetworkBrowser.Nodes, timeout ) )
			{
				throw new Exception();
			}

			for ( int k = 0; k < treeNetworkBrowser.Nodes.Count; ++k )
			{
				// The network root is found by its translated caption, matching the text
				// RefreshNetworkEntities gives it.
				if ( treeNetworkBrowser.Nodes[k].Text.Equals( Translator.GetString( GetType(), "MSNetworkName" ) ) )
				{
					BeginRefreshNodes( treeNetworkBrowser.Nodes[k] );
					nodeRoot = treeNetworkBrowser.Nodes[k];
					break;
				}
			}

			if ( nodeRoot != null )
			{
				if ( !WaitUpdateNode( nodeRoot.Nodes, timeout ) )
				{
					throw new Exception();
				}
				nodeRoot.Expanded = true;

				ScanBackgroundWorker sbw = sender as ScanBackgroundWorker;

				if ( sbw == null )
				{
					throw new Exception();
				}
				sbw.ScannedNode = nodeRoot;

				foreach ( UltraTreeNode nodeDomain in nodeRoot.Nodes )
				{
					// Polls every 500 ms. If the domain is already being scanned (for example
					// after the user expanded it), continue retries until that scan ends and then
					// queues a fresh one; otherwise a worker is queued when fewer than five are
					// running.
					bool queued = false;
					while ( !queued )
					{
						Thread.Sleep( timeout );
						lock ( ScanBWList.SyncRoot )
						{
							if ( ScanBWListContain( nodeDomain ) )
							{
								continue;
							}
							queued = ( ScanBWList.Count < countMaxThreads );
							if ( queued )
							{
								ScanBackgroundWorker bw = new ScanBackgroundWorker();
								bw.DoWork += DoResourcesGetting;
								bw.RunWorkerCompleted += ResourcesGettingCompleted;
								bw.ScannedNode = nodeDomain;
								ScanBWList.Add( bw );
								// Workers started here complete off the UI thread, so
								// EndRefreshChildNodes has to marshal its own tree changes.
								bw.RunWorkerAsync();
							}
						}
					}
				}

				bool wait = false;
				// Waits until every domain scan has removed itself, so the refresh button comes
				// back only after all domains are filled.
				while ( !wait )
				{
					Thread.Sleep( timeout );
					lock ( ScanBWList.SyncRoot )
					{
						if ( ScanBWList.Count <= 0 )
						{
							wait = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// OnDomainScanComplete.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void AllDomainScanCompleted( object sender, RunWorkerCompletedEventArgs e )
		{
			// Raised on the UI thread that started the worker; re-enables refresh whether or not
			// the scan succeeded.
			buttonRefresh.Enabled = true;
		}

		#endregion


		#region User Methods

		private delegate DialogResult AskLoginHandler( InvComputer computer );

		/// <summary>
		/// Shows the modal credentials dialog; on OK the login is stored in LoginsCache under this
		/// computer and both the cache and the user profiles are saved. DoResourcesGetting uses the
		/// result to decide whether to retry or cancel.
		/// </summary>
		private static DialogResult AskLogin( InvComputer computer )
		{
			InvUserCredentialsDialog dialog = new InvUserCredentialsDialog( MainForm.GetUserProfiles() );
			dialog.Initialize();

			DialogResult result = dialog.ShowDialog();
			if ( result == DialogResult.OK )
			{
				LoginsCache.Current[computer] = new InvLogin( dialog.UserName, dialog.Password );
				LoginsCache.Current.Save();

				MainForm.UserProfiles.Save( true );
			}
			return result;
		}

		/// <summary>
		/// Метод сбора информации о ресурсах.
		/// (Сбор списка компьютеров в домене или сбор списка дисков на компьютере)
		/// </summary>
		/// <param name="sender">Объект фонового процесса.</param>
		/// <param name="e">Параметры обработки фонового процесса.</param>
		private void DoResourcesGetting( object sender, DoWorkEventArgs e )
		{
			// Chooses what to fetch from the scanned node's tag: a null node yields the entity
			// list, a network entity yields domains or PE hosts, a domain yields computers, and a
			// computer yields disks or shares depending on the mode. In Computers mode a computer
			// yields no result.
			ScanBackgroundWorker sbw = sender as ScanBackgroundWorker;
			UltraTreeNode node = sbw != null ? sbw.ScannedNode : null;
			object nodeTag = node != null ? node.Tag : null;

			if ( nodeTag == null )
			{
				// The live networkEntityList is returned, not a copy.
				e.Result = networkEntityList;
			}

			if ( nodeTag is InvNetworkEntity )
			{
				InvNetworkEntity networkEntity = nodeTag as InvNetworkEntity;

				switch ( networkEntity.Type )
				{
					case NetworkEntityType.WindowsNetwork:
						e.Result = NetResourcesHelper.GetDomains();
						break;

					case NetworkEntityType.WindowsPE:
						// Also the live list; RefreshNetworkEntitiesInternals reads computersPE
						// directly anyway.
						e.Result = computersPE;
						break;
				}
			}
			else if ( nodeTag is InvDomain )
			{
				e.Result = NetResourcesHelper.GetComputers( nodeTag as InvDomain );
			}

			else if ( nodeTag is InvComputer )
			{
				// In Disks mode, a tag that is also an InvComputerPE is not queried for disks.
				if ( mode == NetworkTreeMode.Disks && !( nodeTag is InvComputerPE ) )
				{
					InvComputer computer = nodeTag as InvComputer;

					// Retries until disks are returned. Each ComputerResourcesException asks for a
					// login; if the dialog is not confirmed, the worker is cancelled.
					do
					{
						try
						{
							e.Result = ComputerResourcesHelper.GetPhysicalDisks( computer );
						}
						catch ( ComputerResourcesException errCompRsrc )
						{
							// Exceeding the disk limit is rethrown, so it reaches
							// ResourcesGettingCompleted as e.Error and is shown there.
							if ( errCompRsrc.Code == ComputerResourcesStatus.FixedDisksNumberExceedLimit )
							{
								throw;
							}

							// The error is shown only when a cached login existed, so a computer
							// with no stored credentials goes straight to the login prompt.
							if ( computer.CachedLogin != null )
							{
								InvMessageBox.ShowError( this, errCompRsrc.Message );
							}

							DialogResult result;

							if ( InvokeRequired )
							{
								// The dialog must run on the UI thread, so the worker blocks in
								// Invoke until the user answers.
								result = (DialogResult) Invoke( new AskLoginHandler( AskLogin ), new object[] { computer } );
							}
							else
							{
								result = AskLogin( computer );
							}

							if ( result != DialogResult.OK )
							{
								e.Cancel = true;
								return;
							}
						}
					}
					while ( e.Result == null );
				}
				else if ( mode == NetworkTreeMode.SharedFolders )
				{
					e.Result = NetResourcesHelper.GetSharedFolders( nodeTag as InvComputer );
				}
			}
		}

		/// <summary>
		/// Делегат-псевдоним для метода EndRefreshChildNodes.
		/// </summary>
		/// <param name="result">Результат фонового процесса.</param>
		private delegate void EndRefreshChildNodesDelegate( ResultScanBW result );

		/// <summary>
		/// Метод (личная версия?) завершения сбора информации о ресурсах.
		/// </summary>
		/// <param name="sender">Объект фонового процесса.</param>
		/// <param name="e">Параметры действия фонового процесса.</param>
		private void ResourcesGettingCompleted( object sender, RunWorkerCompletedEventArgs e )
		{
			// A cancelled or failed scan passes null resources, so the node's children are still
			// cleared rather than left as a placeholder.
			ScanBackgroundWorker sbw = sender as ScanBackgroundWorker;
			ResultScanBW result = new ResultScanBW(
				sbw != null ? sbw.ScannedNode : null,
				e.Cancelled || e.Error != null ? null : e.Result );

			// The tree is rebuilt before the worker leaves ScanBWList, so a WaitUpdateNode caller
			// that sees no pending scans also sees the new nodes.
			EndRefreshChildNodes( result );

			lock ( ScanBWList.SyncRoot )
			{
				ScanBWList.Remove( sender );
			}

			if ( e.Error != null )
			{
				if ( e.Error is ComputerResourcesException )
				{
					InvMessageBox.ShowError( this, e.Error.Message );
				}
				else
				{
					Log.Error( "ResourcesGettingCompleted Error: ", e.Error );
				}
			}
		}


		/// <summary>
		/// добавление узла в дерево
		/// </summary>
		/// <param name="parentNode"></param>
		/// <param name="text"></param>
		/// <param name="image"></param>
		/// <param name="tag"></param>
		/// <returns></returns>
		private UltraTreeNode AppendNode( UltraTreeNode parentNode, string text, Image image, object tag )
		{
			// Every node toggles expansion on double-click; a null parent adds to the top level of
			// the main tree, never the filtered one.
			UltraTreeNode result;
			lock ( treeLocker )
			{
				UltraTreeNode node = new UltraTreeNode();
				node.Text = text;
				if ( image != null )
				{
					node.LeftImages.Add( image );
				}
				node.Override.NodeDoubleClickAction = NodeDoubleClickAction.ToggleExpansion;
				node.Tag = tag;
				if ( parentNode != null )
				{
					parentNode.Nodes.Add( node );
				}
				else
				{
					treeNetworkBrowser.Nodes.Add( node );
				}
				result = node;
			}
			return result;
		}
		/// <summary>
		/// фунцкия принимает список сетеых объектов и создаёт дерево
		/// на основе переданного списка
		/// </summary>
		/// <param name="networkEntities"></param>
		private void RefreshNetworkEntities( IEnumerable<InvNetworkEntity> networkEntities )
		{
			// Rebuilds the top level with one node per known entity type; each node gets a new
			// InvNetworkEntity tag instead of the list item, and other types are skipped.
			treeNetworkBrowser.Nodes.Clear();

			foreach ( InvNetworkEntity networkEntity in networkEntities )
			{
				Image image;
				InvNetworkEntity netNetworkEntity;

				switch ( networkEntity.Type )
				{
					case NetworkEntityType.WindowsNetwork:
						image = GuiResources.HmbImage.Tree( "network", InvButtonState.Normal );
						netNetworkEntity = new InvNetworkEntity( NetworkEntityType.WindowsNetwork );
						AppendNode( null, Translator.GetString( base.GetType(), "MSNetworkName" ), image, netNetworkEntity );
						break;

					case NetworkEntityType.WindowsPE:
						image = GuiResources.HmbImage.Tree( "computerspe", InvButtonState.Normal );
						netNetworkEntity = new InvNetworkEntity( NetworkEntityType.WindowsPE );
						AppendNode( null, Translator.GetString( base.GetType(), "ComputersPEName" ), image, netNetworkEntity );
						break;
				}
			}
		}

		private void RefreshDomains( ResultScanBW resultBW )
		{
			// Each domain node gets a placeholder child, so it shows as expandable and
			// OnNodeExpanding scans it lazily.
			List<InvDomain> domains = resultBW.Resources as List<InvDomain>;
			if ( domains != null )
			{
				Image domainImage = GuiResources.HmbImage.Tree( "domain", InvButtonState.Normal );
				foreach ( InvDomain domain in domains )
				{
					UltraTreeNode node = AppendNode( resultBW.NodeToRefresh, domain.Name, domainImage, domain );
					AppendWaitingNode( node );
				}
			}
		}

		private void AppendWaitingNode( UltraTreeNode domain )
		{
			// The placeholder has a null tag, and its text is the one OnNodeExpanding compares
			// against.
			AppendNode( domain, Translator.GetString( GetType(), "PleaseWait" ), GuiResources.HmbImage.Tree( "hourglass", InvButtonState.Normal ), null );
		}

		private bool AreActiveComputersPE()
		{
			// Removes expired hosts in place; stepping the index back after RemoveAt keeps the
			// next host from being skipped. Example: [A expired, B] removes A at 0, the index goes
			// to -1 and then back to 0, and B is checked. Callers hold mutexPE.
			for ( int index = 0; index < computersPE.Count; ++index )
			{
				if ( computersPE[index].Expired )
				{
					computersPE.RemoveAt( index );
					--index;
				}
			}
			return ( computersPE.Count != 0 ) ? true : false;
		}

		private void RefreshNetworkEntitiesInternals( ResultScanBW resultBW )
		{
			UltraTreeNode node = resultBW.NodeToRefresh;

			// The network branch takes its domains from the scan result; the PE branch is rebuilt
			// from computersPE itself.
			InvNetworkEntity networkEntity = node.Tag as InvNetworkEntity;
			if ( networkEntity != null )
			{
				switch ( networkEntity.Type )
				{
					case NetworkEntityType.WindowsNetwork:
						RefreshDomains( resultBW );
						break;

					case NetworkEntityType.WindowsPE:
						Image image = GuiResources.HmbImage.Tree( "workstationpe", InvButtonState.Normal );
						for ( int index = 0; index < computersPE.Count; ++index )
						{
							AppendNode( node, computersPE[index].Name, image, computersPE[index] );
						}
						break;
				}
			}
		}

		private void RefreshComputers( ResultScanBW result )
		{
			// Computers that equal a known PE host get the PE image and a new InvComputerPE tag
			// with a reset timer; the rest keep their plain tag.
			List<InvComputer> computers = result.Resources as List<InvComputer>;
			Image computerImage = GuiResources.HmbImage.Tree( "workstation", InvButtonState.Normal );
			Image computerPEImage = GuiResources.HmbImage.Tree( "workstationpe", InvButtonState.Normal );

			if ( computers != null )
			{
				foreach ( InvComputer computer in computers )
				{
					if ( IsInComputersPEList( computer ) )
					{
						InvComputerPE computerPESource = new InvComputerPE( computer.NetResource );
						computerPESource.ResetTimer();

						AppendNode( result.NodeToRefresh, computerPESource.Name, computerPEImage, computerPESource );
					}
					else
					{
						AppendNode( result.NodeToRefresh, computer.Name, computerImage, computer );
					}
				}
			}
		}

		private bool IsInComputersPEList( InvComputer computer )
		{
			for ( int i = 0; i < computersPE.Count; i++ )
			{
				// Matching relies on equality as defined by InvComputerPE.Equals.
				if ( computersPE[i].Equals( computer ) )
				{
					return true;
				}
			}
			return false;
		}

		private static int CompareDisksByIndex( PhysicalDisk x, PhysicalDisk y )
		{
			// String.CompareTo is culture-sensitive text comparison, so numbered names sort as
			// text: "Disk 10" comes before "Disk 2".
			return x.Name.CompareTo( y.Name );
		}

		private static int CompareVolumesByLetter( LogicalDisk x, LogicalDisk y )
		{
			return x.Name.CompareTo( y.Name );
		}

		private void RefreshDisks( ResultScanBW result )
		{
			// Sorts the returned lists in place. Each disk gets a node, and each volume gets a
			// child node labelled with its size, unit, file system and name.
			PhysicalDisksList disks = result.Resources as PhysicalDisksList;
			Image diskImage = GuiResources.HmbImage.Tree( "drive", InvButtonState.Normal );

			if ( disks != null )
			{
				// сортируем по имени (num)
				disks.Sort( CompareDisksByIndex );

				foreach ( PhysicalDisk disk in disks )
				{
					UltraTreeNode diskNode = AppendNode( result.NodeToRefresh, disk.Name, diskImage, disk );

					// сортируем по имени (letter)
					disk.LogicalDisks.Sort( CompareVolumesByLetter );

					foreach ( LogicalDisk volume in disk.LogicalDisks )
					{
						// The size uses the "n" format with two decimals and is followed directly
						// by the translated unit; a 120.5 GB NTFS volume named C: reads "120.50",
						// then the unit, then " NTFS [C:]".
						string text = String.Format( "{1:n}{2} {3} [{0}]", volume.Name, VolumeSizeConverter.ConvertToGigabytes( volume.Size ), Translator.GetString( VolumeSizeUnit.Gigabyte ), volume.FileSystem );
						AppendNode( diskNode, text, diskImage, volume );
					}
				}
			}
		}

		private void RefreshSharedFolders( ResultScanBW result )
		{
			// One node per share, all with the drive image and the share object as tag.
			List<SharedFolder> folders = result.Resources as List<SharedFolder>;

			if ( folders != null )
			{
				foreach ( SharedFolder folder in folders )
				{
					AppendNode( result.NodeToRefresh, folder.Name, GuiResources.HmbImage.Tree( "drive", InvButtonState.Normal ), folder );
				}
			}
		}

		private bool ScanBWListContain( UltraTreeNode node )
		{
			// Compares ScannedNode by reference; callers hold ScanBWList.SyncRoot. A null node
			// matches a running top-level scan.
			bool result = false;

			foreach ( object sbwObj in ScanBWList )
			{
				ScanBackgroundWorker sbw = sbwObj as ScanBackgroundWorker;

				if ( sbw == null )
				{
					throw new Exception();
				}

				if ( sbw.ScannedNode == node )
				{
					result = true;
					break;
				}
			}
			return result;
		}

		private void BeginRefreshNodes( UltraTreeNode node )
		{
			// Since && binds tighter than ||, a computer node is scanned only outside Computers
			// mode; nodes with other tags, including placeholders, are ignored.
			if ( node == null ||
				node.Tag is InvNetworkEntity ||
				node.Tag is InvDomain ||
				node.Tag is InvComputer && Mode != NetworkTreeMode.Computers )
			{
				lock ( ScanBWList.SyncRoot )
				{
					// A request for a node already being scanned is dropped, not queued. The
					// worker joins the list before it starts, so its completion handler can remove
					// it.
					if ( !ScanBWListContain( node ) )
					{
						ScanBackgroundWorker bw = new ScanBackgroundWorker();
						bw.DoWork += DoResourcesGetting;
						bw.RunWorkerCompleted += ResourcesGettingCompleted;
						bw.ScannedNode = node;
						ScanBWList.Add( bw );
						bw.RunWorkerAsync();
					}
				}
			}
		}

		private void EndRefreshChildNodes( ResultScanBW result )
		{
			// If Invoke throws InvalidOperationException, it is logged and the update continues on
			// the calling thread.
			if ( InvokeRequired )
			{
				try
				{
					Invoke( new EndRefreshChildNodesDelegate( EndRefreshChildNodes ), new object[] { result } );
					return;
				}
				catch ( InvalidOperationException errOpEx )
				{
					Log.Error( errOpEx.Message );
				}
			}

			UltraTreeNode node = null;
			object resources = null;

			if ( result != null )
			{
				node = result.NodeToRefresh;
				resources = result.Resources;
			}

			// The scanned node's children are always cleared (a null node clears the top level),
			// even when the scan yielded nothing.
			if ( node != null )
			{
				if ( node.Nodes != null )
				{
					node.Nodes.Clear();
				}
			}
			else
			{
				treeNetworkBrowser.Nodes.Clear();
			}

			if ( resources != null )
			{
				if ( node == null )
				{
					RefreshNetworkEntities( resources as List<InvNetworkEntity> );
				}
				else
				{
					if ( node.Tag is InvNetworkEntity )
					{
						RefreshNetworkEntitiesInternals( result );
					}
					else if ( node.Tag is InvDomain )
					{
						RefreshComputers( result );
					}
					else if ( node.Tag is InvComputer )
					{
						// In Computers mode a computer node is only cleared.
						if ( mode == NetworkTreeMode.Disks )
						{
							RefreshDisks( result );
						}
						else if ( mode == NetworkTreeMode.SharedFolders )
						{
							RefreshSharedFolders( result );
						}
					}
				}
			}
		}

		/// <summary>
		/// Показывает контекстное меню в указанной точке.
		/// </summary>
		/// <param name="location">Координаты точки показа меню.</param>
		private void ShowContextMenu( Point location )
		{
			if ( SelectedNode == null )
			{
				return;
			}

			// Change Login appears only for non-local computers; Refresh appears only in the main
			// tree and never for network-entity nodes.
			menuChangeLogin.Visible = SelectedNode != null && SelectedNode.Tag is InvComputer && !((InvComputer)SelectedNode.Tag).Local;
			menuRefresh.Visible = treeNetworkBrowser.Visible && !( SelectedNode.Tag is InvNetworkEntity );

			menuAddSystemsToConvert.Visible = SelectedNode.Tag is InvComputer;
			menuCreateConversionTask.Visible = SelectedNode.Tag is InvComputer;

			if ( ContextMenuShowing != null )
			{
				ContextMenuShowing( this, EventArgs.Empty );
			}

			// The 27-pixel offset equals the filter panel's height, turning tree-relative click
			// points into control coordinates.
			Point newLocation = new Point( location.X, location.Y + 27 );
			ContextMenu.Show( this, newLocation );
		}

		private bool UpdateNode( UltraTreeNode node )
		{
			// Returns false in every case; network-entity nodes are skipped, and other nodes pass
			// through BeginRefreshNodes' own checks.
			bool result = false;

			if ( !( node.Tag is InvNetworkEntity ) )
			{
				BeginRefreshNodes( node );
			}
			return result;
		}

		private void RemoveNodeFromTreeNetworkBrowser( Infragistics.Win.UltraWinTree.TreeNodesCollection nodes, int pos )
		{
			// Removes by index under treeLocker on the UI thread; callers take the index before a
			// BeginInvoke, so an index that no longer fits is only logged as a warning.
			if ( InvokeRequired )
			{
				Invoke( new RemoveNodeCallback( RemoveNodeFromTreeNetworkBrowser ), new object[] { nodes, pos } );
			}
			else
			{
				lock ( treeLocker )
				{
					try
					{
						nodes.RemoveAt( pos );
					}
					catch ( Exception e )
					{
						Log.Warn( "Tree MultiThreading error" + e.Message );
					}
				}
			}
		}

		private delegate void RemoveNodeCallback( Infragistics.Win.UltraWinTree.TreeNodesCollection nodes, int pos );

		#endregion


		#region Filtering

		private void DoComputerFiltering( object sender, DoWorkEventArgs e )
		{
			// Runs on FilterAllBW's thread. It builds a detached root holding clones of the
			// top-level nodes that contain matching computers, taken from domain children or
			// directly from the PE branch; a non-string argument cancels the run.
			string pattern = e.Argument as string;
			
			if ( pattern != null )
			{
				#region Разбор ['|'][IP][1;2;3;4]

				// Example: "srv*;10.0.0.*" escapes to "srv\*;10\.0\.0\.\*", is wrapped as
				// "(^srv\*$)|(^10\.0\.0\.\*$)", has "\*" turned into ".*", and splits into
				// "(^srv.*$)" and "(^10\.0\.0\..*$)".
				string[] patternsSeparated = ( "(^" + pattern.Replace( ";", "$)|(^" ) + "$)" ).Replace( "\\*", ".*" ).Split( '|' );
				List<Regex> regularExpressions = new List<Regex>();

				int pos = 0;
				foreach ( string exp in patternsSeparated )
				{
					// An alternative with exactly three escaped dots splits into four parts and
					// counts as an IP pattern. Name patterns are kept at the front in input order,
					// so they are tried before IP patterns.
					if ( exp.Split( new string[] { "\\." }, StringSplitOptions.None ).Length == 4 )
					{
						regularExpressions.Add( new Regex( exp, RegexOptions.IgnoreCase | RegexOptions.Compiled ) );
					}
					else
					{
						regularExpressions.Insert( pos++, new Regex( exp, RegexOptions.IgnoreCase | RegexOptions.Compiled ) );
					}
				}
				#endregion

				UltraTreeNode rootNode = new UltraTreeNode();

				foreach ( UltraTreeNode entityNode in treeNetworkBrowser.Nodes )
				{
					UltraTreeNode netNetworkNodeClone = entityNode.Clone() as UltraTreeNode;
					if ( netNetworkNodeClone == null )
					{
						continue;
					}

					// The clone's children are cleared, so only matching computers are added under
					// it; a clone left empty is dropped below.
					netNetworkNodeClone.Nodes.Clear();
					rootNode.Nodes.Add( netNetworkNodeClone );

					foreach ( UltraTreeNode node in entityNode.Nodes )
					{
						if ( node.Tag is InvDomain )
						{
							foreach ( UltraTreeNode subNode in node.Nodes )
							{
								AddComputerToFilter( netNetworkNodeClone, subNode, regularExpressions );
							}
						}
						else
						{
							AddComputerToFilter( netNetworkNodeClone, node, regularExpressions );
						}
					}

					if ( netNetworkNodeClone.HasNodes )
					{
						entityNode.Expanded = true;
					}
					else
					{
						rootNode.Nodes.Remove( netNetworkNodeClone );
					}
				}
				e.Result = rootNode;
				return;
			}

			e.Cancel = true;
		}

		private void AddFilteredComputerToBrowse( object sender, RunWorkerCompletedEventArgs e )
		{
			// On success the filtered tree's nodes are replaced with the children of the detached
			// root; input and the cursor are restored in every case.
			if ( !e.Cancelled && e.Error == null )
			{
				treeNetworkBrowserFiltered.Nodes.Clear();

				UltraTreeNode node = e.Result as UltraTreeNode;

				if ( node != null )
				{
					foreach ( UltraTreeNode nod in node.Nodes )
					{
						treeNetworkBrowserFiltered.Nodes.Add( nod );
					}
					treeNetworkBrowserFiltered.ExpandAll( ExpandAllType.OnlyNodesWithChildren );
				}
			}

			BlockInput = false;
			WaitCursor = false;
		}



		private void FilterStatusChanged( bool filterStatus )
		{
			// The button tooltip and icon describe the action the next click will perform; only
			// one tree is visible at a time.
			isFilterOn = filterStatus;

			if ( isFilterOn )
			{
				ToolTipManager.SetToolTip( buttonFilterActivation, new InvToolTipInfo( Translator.GetString( GetType(), "buttonFilterOff" ) ) );
				buttonFilterActivation.Appearance.Image = GuiResources.HmbImage.Image( "filter_on" );
			}
			else
			{
				ToolTipManager.SetToolTip( buttonFilterActivation, new InvToolTipInfo( Translator.GetString( GetType(), "buttonFilterOn" ) ) );
				buttonFilterActivation.Appearance.Image = GuiResources.HmbImage.Image( "filter_off" );
			}

			textBoxFilter.Enabled = isFilterOn;
			buttonFilterApply.Enabled = isFilterOn;

			treeNetworkBrowser.Visible = !isFilterOn;
			treeNetworkBrowserFiltered.Visible = isFilterOn;
		}

		private static void AddComputerToFilter( UltraTreeNode rootNode, UltraTreeNode computerNode, IEnumerable<Regex> regexes )
		{
			// Nodes without an InvComputer tag, such as placeholders, are skipped. The first
			// matching regex adds a single clone and stops the loop, so a computer appears at most
			// once.
			var computer = computerNode.Tag as InvComputer;
			if ( computer != null )
			{
				foreach ( Regex regex in regexes )
				{
					bool matches;
					string name;
					// Repeats DoComputerFiltering's three-dot test on the pattern text to decide
					// whether to match the IP address or the name.
					if ( regex.ToString().Split( new string[] { "\\." }, StringSplitOptions.None ).Length == 4 )
					{
						name = computer.IpAddress.ToString();
						matches = regex.Match( name ).Success;
					}
					else
					{
						name = computer.Name;
						matches = regex.Match( name ).Success;
					}

					if ( matches )
					{
						UltraTreeNode netNode = computerNode.Clone() as UltraTreeNode;
						if ( netNode != null )
						{
							rootNode.Nodes.Add( netNode );
							break;
						}
					}
				}
			}
		}

		#endregion


		#region Component Designer generated code

		protected override void Dispose( bool disposing )
		{
			// Disposes designer components when disposing, and disposes the notifier obtained in
			// InitChildControls.
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			peNotifier.Dispose();
			base.Dispose( disposing );
		}

		/// <summary>
		/// The filter panel is a 27-pixel top strip holding the buttons and text box; it is added
		/// last, so docking gives it the top before the two fill-docked trees, and the filtered
		/// tree starts hidden.
		/// </summary>
		private void InitializeComponent()
		{
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinTree.UltraTreeColumnSet ultraTreeColumnSet1 = new Infragistics.Win.UltraWinTree.UltraTreeColumnSet();
			Infragistics.Win.UltraWinTree.UltraTreeColumnSet ultraTreeColumnSet2 = new Infragistics.Win.UltraWinTree.UltraTreeColumnSet();
			this.panelFilter = new InvPanel();
			this.buttonRefresh = new InvButton();
			this.textBoxFilter = new InvTextBox();
			this.buttonFilterApply = new InvButton();
			this.buttonFilterActivation = new InvButton();
			this.buttonRefreshSecondLayer = new InvButton();
			this.treeNetworkBrowser = new InvTree();
			this.treeNetworkBrowserFiltered = new InvTree();
			this.panelFilter.SuspendLayout();
			( (System.ComponentModel.ISupportInitialize) ( this.textBoxFilter ) ).BeginInit();
			( (System.ComponentModel.ISupportInitialize) ( this.treeNetworkBrowser ) ).BeginInit();
			( (System.ComponentModel.ISupportInitialize) ( this.treeNetworkBrowserFiltered ) ).BeginInit();
			this.SuspendLayout();
			// 
			// panelFilter
			// 
			this.panelFilter.Controls.Add( this.buttonRefresh );
			this.panelFilter.Controls.Add( this.textBoxFilter );
			this.panelFilter.Controls.Add( this.buttonFilterApply );
			this.panelFilter.Controls.Add( this.buttonFilterActivation );
			this.panelFilter.Controls.Add( this.buttonRefreshSecondLayer );
			this.panelFilter.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelFilter.Location = new System.Drawing.Point( 0, 0 );
			this.panelFilter.Name = "panelFilter";
			this.panelFilter.Size = new System.Drawing.Size( 300, 27 );
			this.panelFilter.TabIndex = 3;
			// 
			// buttonRefresh
			// 
			appearance1.ImageHAlign = Infragistics.Win.HAlign.Center;
			appearance1.ImageVAlign = Infragistics.Win.VAlign.Middle;
			this.buttonRefresh.Appearance = appearance1;
			this.buttonRefresh.Location = new System.Drawing.Point( 3, 3 );
			this.buttonRefresh.Name = "buttonRefresh";
			this.buttonRefresh.Size = new System.Drawing.Size( 23, 23 );
			this.buttonRefresh.TabIndex = 1;
			// 
			// textBoxFilter
			// 
			this.textBoxFilter.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) 
				| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.textBoxFilter.Location = new System.Drawing.Point( 61, 5 );
			this.textBoxFilter.Name = "textBoxFilter";
			this.textBoxFilter.Size = new System.Drawing.Size( 155, 21 );
			this.textBoxFilter.TabIndex = 3;
			// 
			// buttonFilterApply
			// 
			this.buttonFilterApply.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.buttonFilterApply.Location = new System.Drawing.Point( 222, 3 );
			this.buttonFilterApply.Name = "buttonFilterApply";
			this.buttonFilterApply.Size = new System.Drawing.Size( 75, 23 );
			this.buttonFilterApply.TabIndex = 4;
			this.buttonFilterApply.Text = "buttonFilterApply";
			// 
			// buttonFilterActivation
			// 
			appearance2.ImageHAlign = Infragistics.Win.HAlign.Center;
			appearance2.ImageVAlign = Infragistics.Win.VAlign.Middle;
			this.buttonFilterActivation.Appearance = appearance2;
			this.buttonFilterActivation.ImageSize = new System.Drawing.Size( 20, 20 );
			this.buttonFilterActivation.Location = new System.Drawing.Point( 32, 3 );
			this.buttonFilterActivation.Name = "buttonFilterActivation";
			this.buttonFilterActivation.Size = new System.Drawing.Size( 23, 23 );
			this.buttonFilterActivation.TabIndex = 2;
			// 
			// buttonRefreshSecondLayer
			// 
			appearance3.ImageHAlign = Infragistics.Win.HAlign.Center;
			appearance3.ImageVAlign = Infragistics.Win.VAlign.Middle;
			this.buttonRefreshSecondLayer.Appearance = appearance3;
			this.buttonRefreshSecondLayer.Location = new System.Drawing.Point( 3, 3 );
			this.buttonRefreshSecondLayer.Name = "buttonRefreshSecondLayer";
			this.buttonRefreshSecondLayer.Size = new System.Drawing.Size( 23, 23 );
			this.buttonRefreshSecondLayer.TabIndex = 5;
			// 
			// treeNetworkBrowser
			// 
			this.treeNetworkBrowser.ColumnSettings.RootColumnSet = ultraTreeColumnSet1;
			this.treeNetworkBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeNetworkBrowser.Location = new System.Drawing.Point( 0, 27 );
			this.treeNetworkBrowser.Name = "treeNetworkBrowser";
			this.treeNetworkBrowser.Size = new System.Drawing.Size( 300, 273 );
			this.treeNetworkBrowser.TabIndex = 6;
			// 
			// treeNetworkBrowserFiltered
			// 
			this.treeNetworkBrowserFiltered.ColumnSettings.RootColumnSet = ultraTreeColumnSet2;
			this.treeNetworkBrowserFiltered.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeNetworkBrowserFiltered.Location = new System.Drawing.Point( 0, 27 );
			this.treeNetworkBrowserFiltered.Name = "treeNetworkBrowserFiltered";
			this.treeNetworkBrowserFiltered.Size = new System.Drawing.Size( 300, 273 );
			this.treeNetworkBrowserFiltered.TabIndex = 5;
			this.treeNetworkBrowserFiltered.Visible = false;
			// 
			// NetworkTreeControl
			// 
			this.AllowDrop = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.treeNetworkBrowserFiltered );
			this.Controls.Add( this.treeNetworkBrowser );
			this.Controls.Add( this.panelFilter );
			this.Name = "NetworkTreeControl";
			this.Size = new System.Drawing.Size( 300, 300 );
			this.panelFilter.ResumeLayout( false );
			this.panelFilter.PerformLayout();
			( (System.ComponentModel.ISupportInitialize) ( this.textBoxFilter ) ).EndInit();
			( (System.ComponentModel.ISupportInitialize) ( this.treeNetworkBrowser ) ).EndInit();
			( (System.ComponentModel.ISupportInitialize) ( this.treeNetworkBrowserFiltered ) ).EndInit();
			this.ResumeLayout( false );
		}

		#endregion
	}
}
