// Stand-in for Infragistics (NetAdvantage WinForms): the tab control of
// Infragistics.Win.UltraWinTabControl on a TabControl. Each UltraTab shows its UltraTabPageControl
// (a TabPage) in the order of the Tabs collection while it is visible; the controls of the shared
// controls page move onto whichever page is selected.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabs
{
    public enum TabOrientation { Default, TopLeft, TopRight, BottomLeft, BottomRight, LeftTop, LeftBottom, RightTop, RightBottom }
}

namespace Infragistics.Win.UltraWinTabControl
{
    public enum UltraTabControlStyle { Default, Flat, PropertyPage, Wizard, Excel, VisualStudio, WindowsXP, VisualStudio2005, Office2007Ribbon, VisioMenu }

    public class SelectedTabChangedEventArgs : EventArgs
    {
        public SelectedTabChangedEventArgs(UltraTab tab)
        {
            Tab = tab;
        }

        public UltraTab Tab { get; }
    }

    public delegate void SelectedTabChangedEventHandler(object sender, SelectedTabChangedEventArgs e);

    /// <summary>One tab: its caption and the page it shows.</summary>
    public class UltraTab
    {
        private UltraTabPageControl tabPage;
        private string text;
        private bool visible = true, enabled = true;
        internal UltraTabControl Owner;

        public UltraTabPageControl TabPage
        {
            get { return tabPage; }
            set
            {
                tabPage = value;
                if (value != null)
                {
                    value.Tab = this;
                    value.Text = text;
                }
            }
        }

        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                if (tabPage != null)
                    tabPage.Text = value;
            }
        }

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (Owner != null)
                    Owner.PlacePage(this);
            }
        }

        /// <summary>Whether the tab can be selected.</summary>
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                if (tabPage != null)
                    tabPage.Enabled = value;
            }
        }

        public bool Active { get { return Owner != null && Owner.SelectedTab == this; } }
        public int Index { get { return Owner != null ? Owner.Tabs.IndexOf(this) : -1; } }
    }

    /// <summary>The tabs of an <see cref="UltraTabControl"/>, in the order they are shown.</summary>
    public class UltraTabsCollection : IEnumerable
    {
        private readonly UltraTabControl owner;
        private readonly List<UltraTab> tabs = new List<UltraTab>();

        internal UltraTabsCollection(UltraTabControl owner)
        {
            this.owner = owner;
        }

        public int Count { get { return tabs.Count; } }
        public UltraTab this[int index] { get { return tabs[index]; } }
        public int IndexOf(UltraTab tab) { return tabs.IndexOf(tab); }

        public void AddRange(UltraTab[] range)
        {
            foreach (UltraTab tab in range)
            {
                tab.Owner = owner;
                tabs.Add(tab);
                owner.PlacePage(tab);
            }
        }

        public IEnumerator GetEnumerator() { return tabs.GetEnumerator(); }
    }

    /// <summary>The page a tab shows (a <see cref="System.Windows.Forms.TabPage"/>).</summary>
    public class UltraTabPageControl : TabPage
    {
        public UltraTab Tab { get; internal set; }
    }

    /// <summary>A page of controls shown with every tab.</summary>
    public class UltraTabSharedControlsPage : Panel
    {
        public UltraTabControl TabControl { get; internal set; }
    }

    /// <summary>A tab control (<see cref="System.Windows.Forms.TabControl"/>) whose pages are given by <see cref="Tabs"/>.</summary>
    public class UltraTabControl : TabControl, ISupportInitialize
    {
        private readonly UltraTabsCollection tabs;
        private UltraTabSharedControlsPage sharedControlsPage;
        private Appearance appearance;
        private readonly List<Control> sharedControls = new List<Control>();
        private bool placing;

        public UltraTabControl()
        {
            tabs = new UltraTabsCollection(this);
        }

        public UltraTabsCollection Tabs { get { return tabs; } }
        public new Appearance Appearance { get { return Appearance.Of(ref appearance, this); } set { appearance = Appearance.Own(value, this); } }
        /// <summary>
        /// ClientAreaAppearance, SelectedTabAppearance and TabHeaderAreaAppearance are only stored
        /// in this stub and never applied, whereas Infragistics draws the client area, the selected
        /// tab and the tab header area with them.
        /// </summary>
        public Appearance ClientAreaAppearance { get; set; }
        public Appearance SelectedTabAppearance { get; set; }
        public Appearance TabHeaderAreaAppearance { get; set; }
        /// <summary>
        /// FlatMode, SpaceBeforeTabs and Style are only stored, so the tabs keep the plain
        /// TabControl look and spacing, whereas Infragistics changes how it draws and spaces the
        /// tabs by them.
        /// </summary>
        public bool FlatMode { get; set; }
        public DefaultableInteger SpaceBeforeTabs { get; set; }
        public UltraTabControlStyle Style { get; set; }
        public bool SupportThemes { get; set; }
        /// <summary>
        /// TabOrientation is only stored, so the tabs stay where the base TabControl's Alignment
        /// puts them, whereas in Infragistics it moves the tab row to another side or end.
        /// </summary>
        public UltraWinTabs.TabOrientation TabOrientation { get; set; }

        public UltraTabSharedControlsPage SharedControlsPage
        {
            get { return sharedControlsPage; }
            set
            {
                sharedControlsPage = value;
                if (value != null)
                {
                    value.TabControl = this;
                    ShowSharedControls();
                }
            }
        }

        /// <summary>The selected tab.</summary>
        public new UltraTab SelectedTab
        {
            get
            {
                UltraTabPageControl page = base.SelectedTab as UltraTabPageControl;
                return page != null ? page.Tab : null;
            }
            set { base.SelectedTab = value != null ? value.TabPage : null; }
        }

        public UltraTab ActiveTab { get { return SelectedTab; } }

        /// <summary>Raised when another tab is selected.</summary>
        public event SelectedTabChangedEventHandler SelectedTabChanged;

        /// <summary>The tab whose header is at <paramref name="point"/> (client coordinates), or null.</summary>
        public UltraTab TabFromPoint(Point point)
        {
            for (int i = 0; i < TabPages.Count; i++)
                if (GetTabRect(i).Contains(point))
                    return ((UltraTabPageControl)TabPages[i]).Tab;
            return null;
        }

        /// <summary>Shows the tab's page at its place among the visible tabs, or takes it away when the tab is hidden.</summary>
        internal void PlacePage(UltraTab tab)
        {
            UltraTabPageControl page = tab.TabPage;
            if (page == null)
                return;
            placing = true;
            try
            {
                bool shown = TabPages.Contains(page);
                if (!tab.Visible && shown)
                    TabPages.Remove(page);
                else if (tab.Visible && !shown)
                {
                    int index = 0;
                    for (int i = 0; i < tabs.IndexOf(tab); i++)
                        if (tabs[i].TabPage != null && TabPages.Contains(tabs[i].TabPage))
                            index++;
                    TabPages.Insert(index, page);
                }
            }
            finally
            {
                placing = false;
            }
            ShowSharedControls();
        }

        /// <summary>Moves the controls of the shared controls page onto the selected page.</summary>
        private void ShowSharedControls()
        {
            TabPage page = base.SelectedTab;
            if (sharedControlsPage == null || page == null)
                return;
            while (sharedControlsPage.Controls.Count > 0)
            {
                Control control = sharedControlsPage.Controls[0];
                sharedControlsPage.Controls.Remove(control);
                sharedControls.Add(control);
            }
            foreach (Control control in sharedControls)
                if (control.Parent != page)
                {
                    page.Controls.Add(control);
                    control.BringToFront();
                }
        }

        protected override void OnSelecting(TabControlCancelEventArgs e)
        {
            UltraTabPageControl page = e.TabPage as UltraTabPageControl;
            if (page != null && page.Tab != null && !page.Tab.Enabled)
                e.Cancel = true;
            base.OnSelecting(e);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            ShowSharedControls();
            if (SelectedTabChanged != null)
                SelectedTabChanged(this, new SelectedTabChangedEventArgs(SelectedTab));
        }

        protected override Control.ControlCollection CreateControlsInstance()
        {
            return new PageCollection(this);
        }

        void ISupportInitialize.BeginInit() { SuspendLayout(); }
        void ISupportInitialize.EndInit() { ResumeLayout(false); }

        /// <summary>
        /// The tab control's children. Designers add the pages and the shared page here; the tabs
        /// decide when and where a page is shown, so those are only remembered.
        /// </summary>
        private class PageCollection : TabControl.ControlCollection
        {
            private readonly UltraTabControl owner;

            public PageCollection(UltraTabControl owner) : base(owner)
            {
                this.owner = owner;
            }

            public override void Add(Control value)
            {
                UltraTabSharedControlsPage shared = value as UltraTabSharedControlsPage;
                if (shared != null)
                    shared.TabControl = owner;
                else if (owner.placing || !(value is UltraTabPageControl))
                    base.Add(value);
            }
        }
    }
}
