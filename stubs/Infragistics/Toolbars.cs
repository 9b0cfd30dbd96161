// Stand-in for Infragistics (NetAdvantage WinForms): the toolbars of
// Infragistics.Win.UltraWinToolbars on ToolStrips. The main menu bar is a MenuStrip, other toolbars
// are ToolStrips, both in the manager's top dock area. One tool may stand in several places (the
// menu and the toolbar): each place gets its own ToolStripItem, all showing the tool's SharedProps
// and all raising the one tool's ToolClick.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
    public enum DockedPosition { Left, Right, Top, Bottom }

    [Flags]
    public enum RuntimeCustomizationOptions { None = 0, AllowRuntimeCustomization = 1, AllowCustomizeDialog = 2, AllowToolbarHiding = 4 }

    public class ToolClickEventArgs : EventArgs
    {
        public ToolClickEventArgs(ToolBase tool)
        {
            Tool = tool;
        }

        public ToolBase Tool { get; }
    }

    public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);

    /// <summary>Settings of the toolbars; only the appearance is used.</summary>
    public class ToolbarSettings
    {
        private readonly Appearance appearance = new Appearance();

        public Appearance Appearance { get { return appearance; } }
        /// <summary>
        /// The Allow settings, docked border style, row filling, padding and tool spacing are only
        /// stored and nothing in this stub reads them, whereas Infragistics applies them to
        /// docking, floating, hiding, customizing and toolbar layout.
        /// </summary>
        public DefaultableBoolean AllowCustomize { get; set; }
        public DefaultableBoolean AllowDockBottom { get; set; }
        public DefaultableBoolean AllowDockLeft { get; set; }
        public DefaultableBoolean AllowDockRight { get; set; }
        public DefaultableBoolean AllowDockTop { get; set; }
        public DefaultableBoolean AllowFloating { get; set; }
        public DefaultableBoolean AllowHiding { get; set; }
        public UIElementBorderStyle BorderStyleDocked { get; set; }
        public DefaultableBoolean FillEntireRow { get; set; }
        public int PaddingBottom { get; set; }
        public int PaddingLeft { get; set; }
        public int PaddingRight { get; set; }
        public int PaddingTop { get; set; }
        public int ToolSpacing { get; set; }
    }

    public class PopupMenuSettings
    {
        private readonly Appearance appearance = new Appearance();
        /// <summary>
        /// The popup menu's appearance is only stored; the drop-down items keep the default
        /// ToolStrip look.
        /// </summary>
        public Appearance Appearance { get { return appearance; } }
    }

    public class AppearancesSmall
    {
        private readonly Appearance appearance = new Appearance();
        public Appearance Appearance { get { return appearance; } }
    }

    public class AppearancesLarge
    {
        private readonly Appearance appearance = new Appearance(), pressedAppearance = new Appearance();
        public Appearance Appearance { get { return appearance; } }
        /// <summary>
        /// PressedAppearance is only stored and never shown on a pressed button in this stub,
        /// unlike Infragistics, which draws pressed tools with it.
        /// </summary>
        public Appearance PressedAppearance { get { return pressedAppearance; } }
    }

    /// <summary>What every place of a tool shows: caption, state, tool tip and image.</summary>
    public class SharedProps
    {
        private readonly List<ToolStripItem> items = new List<ToolStripItem>();
        private readonly AppearancesSmall appearancesSmall = new AppearancesSmall();
        private readonly AppearancesLarge appearancesLarge = new AppearancesLarge();
        private string caption, toolTipText;
        private bool enabled = true;

        internal SharedProps()
        {
            appearancesSmall.Appearance.Changed += delegate { Update(); };
            appearancesLarge.Appearance.Changed += delegate { Update(); };
        }

        public AppearancesSmall AppearancesSmall { get { return appearancesSmall; } }
        public AppearancesLarge AppearancesLarge { get { return appearancesLarge; } }
        public string Caption { get { return caption; } set { caption = value; Update(); } }
        public bool Enabled { get { return enabled; } set { enabled = value; Update(); } }
        public string ToolTipText { get { return toolTipText; } set { toolTipText = value; Update(); } }

        internal void Show(ToolStripItem item)
        {
            items.Add(item);
            Update(item);
        }

        private void Update()
        {
            foreach (ToolStripItem item in items)
                Update(item);
        }

        private void Update(ToolStripItem item)
        {
            item.Text = caption;
            item.Enabled = enabled;
            item.ToolTipText = toolTipText;
            // Toolbar buttons show the large image, menu items the small one.
            object image = item is ToolStripMenuItem ? appearancesSmall.Appearance.Image ?? appearancesLarge.Appearance.Image
                : appearancesLarge.Appearance.Image ?? appearancesSmall.Appearance.Image;
            item.Image = image as System.Drawing.Image;
        }
    }

    /// <summary>A tool: a command or menu that may stand in several places.</summary>
    public abstract class ToolBase
    {
        private readonly SharedProps sharedProps = new SharedProps();

        protected ToolBase(string key)
        {
            Key = key;
        }

        public string Key { get; }
        public SharedProps SharedProps { get { return sharedProps; } }

        /// <summary>Makes the item that shows the tool in one place (a menu when <paramref name="inMenu"/>).</summary>
        internal abstract ToolStripItem CreateItem(bool inMenu);
    }

    /// <summary>A command; a click on any of its places raises <see cref="ToolClick"/>.</summary>
    public class ButtonTool : ToolBase
    {
        public ButtonTool(string key) : base(key)
        {
        }

        /// <summary>
        /// Clicks are raised on the tool itself, with the tool as sender, in this stub; in
        /// Infragistics the ToolClick event belongs to UltraToolbarsManager, which raises it for
        /// its tools.
        /// </summary>
        public event ToolClickEventHandler ToolClick;

        internal override ToolStripItem CreateItem(bool inMenu)
        {
            ToolStripItem item = inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
            item.Name = Key;
            item.Click += delegate
            {
                if (ToolClick != null)
                    ToolClick(this, new ToolClickEventArgs(this));
            };
            SharedProps.Show(item);
            return item;
        }
    }

    /// <summary>A menu of tools.</summary>
    public class PopupMenuTool : ToolBase
    {
        private readonly ToolsCollection tools = new ToolsCollection();
        private readonly PopupMenuSettings settings = new PopupMenuSettings();

        public PopupMenuTool(string key) : base(key)
        {
        }

        public ToolsCollection Tools { get { return tools; } }
        public PopupMenuSettings Settings { get { return settings; } }

        internal override ToolStripItem CreateItem(bool inMenu)
        {
            ToolStripDropDownItem item = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
            item.Name = Key;
            SharedProps.Show(item);
            tools.ShowIn(item.DropDownItems, true);
            return item;
        }
    }

    /// <summary>The tools of a toolbar or menu, shown in every place the toolbar or menu stands.</summary>
    public class ToolsCollection : IEnumerable
    {
        private readonly List<ToolBase> tools = new List<ToolBase>();
        private readonly List<KeyValuePair<ToolStripItemCollection, bool>> places = new List<KeyValuePair<ToolStripItemCollection, bool>>();

        public int Count { get { return tools.Count; } }
        public ToolBase this[int index] { get { return tools[index]; } }

        public ToolBase Add(ToolBase tool)
        {
            return Insert(tools.Count, tool);
        }

        public ToolBase Insert(int index, ToolBase tool)
        {
            index = Math.Min(index, tools.Count);
            tools.Insert(index, tool);
            foreach (KeyValuePair<ToolStripItemCollection, bool> place in places)
                place.Key.Insert(index, tool.CreateItem(place.Value));
            return tool;
        }

        /// <summary>Shows the tools, now and later, in <paramref name="items"/>.</summary>
        internal void ShowIn(ToolStripItemCollection items, bool inMenu)
        {
            places.Add(new KeyValuePair<ToolStripItemCollection, bool>(items, inMenu));
            foreach (ToolBase tool in tools)
                items.Add(tool.CreateItem(inMenu));
        }

        public IEnumerator GetEnumerator() { return tools.GetEnumerator(); }
    }

    /// <summary>Every tool of a manager, wherever it stands.</summary>
    public class RootToolsCollection : IEnumerable
    {
        private readonly List<ToolBase> tools = new List<ToolBase>();

        public int Count { get { return tools.Count; } }
        public void Add(ToolBase tool) { tools.Add(tool); }
        public void Insert(int index, ToolBase tool) { tools.Insert(Math.Min(index, tools.Count), tool); }
        public IEnumerator GetEnumerator() { return tools.GetEnumerator(); }
    }

    /// <summary>A toolbar; the main menu bar when <see cref="IsMainMenuBar"/>.</summary>
    public class UltraToolbar
    {
        private readonly ToolsCollection tools = new ToolsCollection();
        private readonly ToolbarSettings settings = new ToolbarSettings();
        internal ToolStrip Strip;

        public UltraToolbar(string key)
        {
            Key = key;
        }

        public string Key { get; }
        public bool IsMainMenuBar { get; set; }
        public ToolsCollection Tools { get { return tools; } }
        public ToolbarSettings Settings { get { return settings; } }
        public int Height { get { return Strip != null ? Strip.Height : 0; } }

        /// <summary>Makes the strip that shows the toolbar.</summary>
        internal ToolStrip CreateStrip()
        {
            Strip = IsMainMenuBar ? new MenuStrip() : new ToolStrip();
            Strip.Name = Key;
            Strip.Dock = DockStyle.Top;
            tools.ShowIn(Strip.Items, IsMainMenuBar);
            return Strip;
        }
    }

    /// <summary>The toolbars of a manager.</summary>
    public class ToolbarsCollection : IEnumerable
    {
        private readonly UltraToolbarsManager owner;
        private readonly List<UltraToolbar> toolbars = new List<UltraToolbar>();

        internal ToolbarsCollection(UltraToolbarsManager owner)
        {
            this.owner = owner;
        }

        public int Count { get { return toolbars.Count; } }
        public UltraToolbar this[int index] { get { return toolbars[index]; } }

        public void Add(UltraToolbar toolbar)
        {
            toolbars.Add(toolbar);
            toolbar.CreateStrip();
            owner.PlaceStrips();
        }

        public IEnumerator GetEnumerator() { return toolbars.GetEnumerator(); }
    }

    /// <summary>A side of the container where toolbars dock; the top one shows the manager's toolbars.</summary>
    public class UltraToolbarsDockArea : Panel
    {
        private DockedPosition dockedPosition;
        private UltraToolbarsManager toolbarsManager;

        public DockedPosition DockedPosition
        {
            get { return dockedPosition; }
            set
            {
                dockedPosition = value;
                Dock = value == DockedPosition.Left ? DockStyle.Left : value == DockedPosition.Right ? DockStyle.Right
                    : value == DockedPosition.Bottom ? DockStyle.Bottom : DockStyle.Top;
                if (toolbarsManager != null)
                    toolbarsManager.PlaceStrips();
            }
        }

        public UltraToolbarsManager ToolbarsManager
        {
            get { return toolbarsManager; }
            set
            {
                toolbarsManager = value;
                if (value != null)
                    value.DockAreas.Add(this);
                if (value != null)
                    value.PlaceStrips();
            }
        }
    }

    /// <summary>Owns the toolbars and tools of a container.</summary>
    public class UltraToolbarsManager : Component, ISupportInitialize
    {
        private readonly ToolbarsCollection toolbars;
        private readonly RootToolsCollection tools = new RootToolsCollection();
        private readonly ToolbarSettings toolbarSettings = new ToolbarSettings();
        private readonly Appearance appearance = new Appearance();
        private Cursor cursor;
        internal readonly List<UltraToolbarsDockArea> DockAreas = new List<UltraToolbarsDockArea>();

        public UltraToolbarsManager()
        {
            toolbars = new ToolbarsCollection(this);
        }

        public UltraToolbarsManager(IContainer container) : this()
        {
            container.Add(this);
        }

        public ToolbarsCollection Toolbars { get { return toolbars; } }
        public RootToolsCollection Tools { get { return tools; } }
        public ToolbarSettings ToolbarSettings { get { return toolbarSettings; } }
        /// <summary>
        /// The manager's appearance is only stored and the strips keep their default look, whereas
        /// Infragistics applies it to the toolbars.
        /// </summary>
        public Appearance Appearance { get { return appearance; } }
        public Control DockWithinContainer { get; set; }
        public int DesignerFlags { get; set; }
        /// <summary>
        /// LockToolbars, RuntimeCustomizationOptions and ShowQuickCustomizeButton are only stored
        /// and change nothing here, whereas Infragistics uses them to lock the toolbars and to
        /// offer runtime customizing.
        /// </summary>
        public bool LockToolbars { get; set; }
        public RuntimeCustomizationOptions RuntimeCustomizationOptions { get; set; }
        public bool ShowQuickCustomizeButton { get; set; }
        public bool SupportThemes { get; set; }
        /// <summary>
        /// Only stored: this stub gives toolbar buttons the large image whenever one is set,
        /// whereas Infragistics shows small images on toolbars unless this is true.
        /// </summary>
        public bool UseLargeImagesOnToolbar { get; set; }

        /// <summary>The cursor shown over the toolbars.</summary>
        public Cursor Cursor
        {
            get { return cursor; }
            set
            {
                cursor = value;
                foreach (UltraToolbar toolbar in toolbars)
                    toolbar.Strip.Cursor = value;
            }
        }

        /// <summary>Puts the toolbars' strips in the top dock area (or the container) and fits the area to them.</summary>
        internal void PlaceStrips()
        {
            // Every toolbar goes into the top dock area, since toolbars here carry no docked
            // position, whereas Infragistics places each toolbar in the dock area of its own
            // docked side.
            UltraToolbarsDockArea top = DockAreas.Find(a => a.DockedPosition == DockedPosition.Top);
            Control host = (Control)top ?? DockWithinContainer;
            if (host == null)
                return;
            int height = 0;
            foreach (UltraToolbar toolbar in toolbars)
            {
                if (toolbar.Strip.Parent != host)
                    host.Controls.Add(toolbar.Strip);
                height += toolbar.Strip.Height;
            }
            if (top != null)
                top.Height = height;
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { PlaceStrips(); }
    }
}
