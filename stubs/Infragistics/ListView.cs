// Stand-in for Infragistics (NetAdvantage WinForms): UltraListView of
// Infragistics.Win.UltraWinListView on a ListView. Each UltraListViewItem is shown by a ListViewItem
// (its Value as text, its sub-items' values in the sub-item columns); the main column is the
// ListView's first column. A click on a column header sorts by it, through the column's SortComparer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinListView
{
    #region Enums, event args and delegates

    public enum UltraListViewStyle { Details, List, Icons, Tiles, Thumbnails }
    public enum SelectionType { Default, None, Single, Extended }
    public enum CheckBoxStyle { None, CheckBox }
    public enum Sorting { None, Ascending, Descending }

    public class ColumnSortingEventArgs : EventArgs
    {
        public ColumnSortingEventArgs(UltraListViewColumnBase column, Sorting newValue) { Column = column; NewValue = newValue; }
        public UltraListViewColumnBase Column { get; }
        public Sorting NewValue { get; }
    }

    public class ItemActivatedEventArgs : EventArgs
    {
        public ItemActivatedEventArgs(UltraListViewItem item) { Item = item; }
        public UltraListViewItem Item { get; }
    }

    public class ItemSelectionChangedEventArgs : EventArgs
    {
        public ItemSelectionChangedEventArgs(UltraListViewSelectedItemsCollection selectedItems) { SelectedItems = selectedItems; }
        public UltraListViewSelectedItemsCollection SelectedItems { get; }
    }

    public delegate void ColumnSortingEventHandler(object sender, ColumnSortingEventArgs e);
    public delegate void ItemActivatedEventHandler(object sender, ItemActivatedEventArgs e);
    public delegate void ItemSelectionChangedEventHandler(object sender, ItemSelectionChangedEventArgs e);

    #endregion

    #region Items

    /// <summary>A value shown in a sub-item column.</summary>
    public class UltraListViewSubItem
    {
        private object value;
        internal UltraListViewItem Owner;
        internal int Position;

        public object Value
        {
            get { return value; }
            set
            {
                this.value = value;
                if (Owner != null)
                    Owner.ShowSubItem(Position);
            }
        }

        public string Text { get { return value != null ? value.ToString() : string.Empty; } }
    }

    public class UltraListViewSubItemsCollection
    {
        private readonly UltraListViewItem owner;
        internal readonly List<UltraListViewSubItem> Items = new List<UltraListViewSubItem>();

        internal UltraListViewSubItemsCollection(UltraListViewItem owner) { this.owner = owner; }

        /// <summary>The sub-item of the <paramref name="index"/>-th sub-item column (made on first use).</summary>
        public UltraListViewSubItem this[int index]
        {
            get
            {
                while (Items.Count <= index)
                    owner.Attach(new UltraListViewSubItem());
                return Items[index];
            }
        }
    }

    /// <summary>An item (a ListViewItem) with a value, sub-items and a tag of the caller's own.</summary>
    public class UltraListViewItem
    {
        private readonly UltraListViewSubItemsCollection subItems;
        private Appearance appearance;
        private object value;
        internal readonly ListViewItem Item = new ListViewItem();

        public UltraListViewItem()
        {
            subItems = new UltraListViewSubItemsCollection(this);
            Item.Tag = this;
        }

        public UltraListViewItem(object value, UltraListViewSubItem[] subItems) : this()
        {
            Value = value;
            if (subItems != null)
                foreach (UltraListViewSubItem subItem in subItems)
                    Attach(subItem ?? new UltraListViewSubItem());
        }

        public object Value
        {
            get { return value; }
            set
            {
                this.value = value;
                Item.Text = value != null ? value.ToString() : string.Empty;
            }
        }

        public string Key { get { return Item.Name; } set { Item.Name = value; } }
        public object Tag { get; set; }
        public UltraListViewSubItemsCollection SubItems { get { return subItems; } }
        public Appearance Appearance { get { return appearance ?? (appearance = new Appearance()); } }
        public CheckState CheckState { get { return Item.Checked ? CheckState.Checked : CheckState.Unchecked; } set { Item.Checked = value == CheckState.Checked; } }
        public bool IsSelected { get { return Item.Selected; } }

        internal void Attach(UltraListViewSubItem subItem)
        {
            subItem.Owner = this;
            subItem.Position = subItems.Items.Count;
            subItems.Items.Add(subItem);
            ShowSubItem(subItem.Position);
        }

        internal void ShowSubItem(int position)
        {
            while (Item.SubItems.Count <= position + 1)
                Item.SubItems.Add(string.Empty);
            Item.SubItems[position + 1].Text = subItems.Items[position].Text;
        }
    }

    public class UltraListViewItemsCollection : IEnumerable
    {
        private readonly UltraListView owner;
        internal UltraListViewItemsCollection(UltraListView owner) { this.owner = owner; }

        public int Count { get { return owner.BaseItems.Count; } }
        public UltraListViewItem this[int index] { get { return (UltraListViewItem)owner.BaseItems[index].Tag; } }

        public UltraListViewItem Add(UltraListViewItem item)
        {
            if (owner.ItemSettings.DefaultImage != null)
                item.Item.ImageIndex = 0;
            owner.BaseItems.Add(item.Item);
            return item;
        }

        public UltraListViewItem Add(string key, string value)
        {
            return Add(new UltraListViewItem(value, null) { Key = key });
        }

        public void AddRange(UltraListViewItem[] items)
        {
            foreach (UltraListViewItem item in items)
                Add(item);
        }

        public void Remove(UltraListViewItem item) { owner.BaseItems.Remove(item.Item); }
        public void Clear() { owner.BaseItems.Clear(); }
        public bool Exists(string key) { return owner.BaseItems.ContainsKey(key); }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }
    }

    public class UltraListViewSelectedItemsCollection : IEnumerable<UltraListViewItem>
    {
        private readonly UltraListView owner;
        internal UltraListViewSelectedItemsCollection(UltraListView owner) { this.owner = owner; }

        public int Count { get { return owner.BaseSelectedItems.Count; } }
        public UltraListViewItem this[int index] { get { return (UltraListViewItem)owner.BaseSelectedItems[index].Tag; } }
        public void Add(UltraListViewItem item) { item.Item.Selected = true; }
        public void Clear() { owner.BaseSelectedItems.Clear(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public IEnumerator<UltraListViewItem> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }
    }

    #endregion

    #region Columns and settings

    /// <summary>A column (a ColumnHeader of the ListView).</summary>
    public class UltraListViewColumnBase
    {
        internal readonly ColumnHeader Header = new ColumnHeader();
        private int visiblePosition = -1;

        public string Key { get { return Header.Name; } set { Header.Name = value; } }
        public string Text { get { return Header.Text; } set { Header.Text = value; } }
        public int Width { get { return Header.Width; } set { Header.Width = value; } }
        public Type DataType { get; set; }
        public DefaultableBoolean AllowMoving { get; set; }
        public DefaultableBoolean AllowSizing { get; set; }
        /// <summary>
        /// These three are only stored in this stub; the real control uses them per column to allow
        /// or refuse moving, resizing and sorting.
        /// </summary>
        public DefaultableBoolean AllowSorting { get; set; }
        /// <summary>Compares two <see cref="UltraListViewItem"/>s when the list is sorted by this column.</summary>
        public IComparer SortComparer { get; set; }
        public Sorting Sorting { get; set; }

        public int VisiblePositionInDetailsView
        {
            get { return visiblePosition; }
            set
            {
                visiblePosition = value;
                if (Header.ListView != null)
                    Header.DisplayIndex = value;
            }
        }
    }

    public class UltraListViewMainColumn : UltraListViewColumnBase { }

    public class UltraListViewSubItemColumn : UltraListViewColumnBase
    {
        public UltraListViewSubItemColumn(string key) { Key = key; Text = key; }
        public Appearance SubItemAppearance { get; set; }
    }

    public class UltraListViewSubItemColumnsCollection : IEnumerable
    {
        private readonly UltraListView owner;
        internal readonly List<UltraListViewSubItemColumn> Items = new List<UltraListViewSubItemColumn>();

        internal UltraListViewSubItemColumnsCollection(UltraListView owner) { this.owner = owner; }

        public int Count { get { return Items.Count; } }
        public UltraListViewSubItemColumn this[int index] { get { return Items[index]; } }

        public void AddRange(UltraListViewSubItemColumn[] columns)
        {
            foreach (UltraListViewSubItemColumn column in columns)
            {
                Items.Add(column);
                owner.Columns.Add(column.Header);
                if (column.VisiblePositionInDetailsView >= 0)
                    column.Header.DisplayIndex = column.VisiblePositionInDetailsView;
            }
        }

        public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
    }

    public class UltraListViewItemSettings
    {
        private readonly UltraListView owner;
        private SelectionType selectionType;
        private Image defaultImage;

        internal UltraListViewItemSettings(UltraListView owner) { this.owner = owner; }

        public SelectionType SelectionType
        {
            get { return selectionType; }
            set { selectionType = value; owner.MultiSelect = value != SelectionType.Single && value != SelectionType.None; }
        }

        public DefaultableBoolean AllowEdit { get { return owner.LabelEdit ? DefaultableBoolean.True : DefaultableBoolean.False; } set { owner.LabelEdit = value == DefaultableBoolean.True; } }
        public bool HideSelection { get { return owner.HideSelection; } set { owner.HideSelection = value; } }
        /// <summary>
        /// Only stored here; the real control highlights the item under the mouse when this is on.
        /// </summary>
        public bool HotTracking { get; set; }

        /// <summary>The image shown beside every item.</summary>
        public Image DefaultImage
        {
            get { return defaultImage; }
            set
            {
                defaultImage = value;
                owner.ShowDefaultImage(value);
            }
        }
    }

    /// <summary>Settings of one view; its check box style shows check boxes while the view is on.</summary>
    public class UltraListViewViewSettings
    {
        private readonly UltraListView owner;
        private CheckBoxStyle checkBoxStyle;

        internal UltraListViewViewSettings(UltraListView owner) { this.owner = owner; }

        public CheckBoxStyle CheckBoxStyle { get { return checkBoxStyle; } set { checkBoxStyle = value; owner.ShowCheckBoxes(); } }
        /// <summary>
        /// Only stored; images are drawn at the sizes of the image lists built in
        /// UltraListView.ShowDefaultImage, whereas the real control draws them at this size.
        /// </summary>
        public Size ImageSize { get; set; }
    }

    public class UltraListViewDetailsSettings : UltraListViewViewSettings
    {
        private readonly UltraListView owner;
        internal UltraListViewDetailsSettings(UltraListView owner) : base(owner) { this.owner = owner; }

        public bool AllowColumnMoving { get { return owner.AllowColumnReorder; } set { owner.AllowColumnReorder = value; } }
        /// <summary>
        /// Only stored: a header click in this stub sorts whatever this holds, while the real
        /// control sorts on header clicks only when column sorting is allowed.
        /// </summary>
        public bool AllowColumnSorting { get; set; }
        /// <summary>
        /// Only stored; this stub draws no sort arrows in the headers.
        /// </summary>
        public bool ColumnsShowSortIndicators { get; set; }
        public bool FullRowSelect { get { return owner.FullRowSelect; } set { owner.FullRowSelect = value; } }
    }

    public class UltraListViewListSettings : UltraListViewViewSettings
    {
        internal UltraListViewListSettings(UltraListView owner) : base(owner) { }
        /// <summary>
        /// Only stored; the List view here lays items out as the WinForms ListView does.
        /// </summary>
        public bool MultiColumn { get; set; }
    }

    #endregion

    /// <summary>A list of items (<see cref="ListView"/>) in the details, list or icons view.</summary>
    public class UltraListView : ListView, System.ComponentModel.ISupportInitialize
    {
        private readonly UltraListViewItemsCollection items;
        private readonly UltraListViewSelectedItemsCollection selectedItems;
        private readonly UltraListViewMainColumn mainColumn = new UltraListViewMainColumn();
        private readonly UltraListViewSubItemColumnsCollection subItemColumns;
        private readonly UltraListViewItemSettings itemSettings;
        private readonly UltraListViewDetailsSettings viewSettingsDetails;
        private readonly UltraListViewListSettings viewSettingsList;
        private Appearance appearance;
        private UltraListViewStyle view;

        public UltraListView()
        {
            items = new UltraListViewItemsCollection(this);
            selectedItems = new UltraListViewSelectedItemsCollection(this);
            subItemColumns = new UltraListViewSubItemColumnsCollection(this);
            itemSettings = new UltraListViewItemSettings(this);
            viewSettingsDetails = new UltraListViewDetailsSettings(this);
            viewSettingsList = new UltraListViewListSettings(this);
            Columns.Add(mainColumn.Header);
            View = UltraListViewStyle.Details;
        }

        internal ListViewItemCollection BaseItems { get { return base.Items; } }
        internal SelectedListViewItemCollection BaseSelectedItems { get { return base.SelectedItems; } }

        public new UltraListViewItemsCollection Items { get { return items; } }
        public new UltraListViewSelectedItemsCollection SelectedItems { get { return selectedItems; } }
        public UltraListViewMainColumn MainColumn { get { return mainColumn; } }
        public UltraListViewSubItemColumnsCollection SubItemColumns { get { return subItemColumns; } }
        public UltraListViewItemSettings ItemSettings { get { return itemSettings; } }
        public UltraListViewDetailsSettings ViewSettingsDetails { get { return viewSettingsDetails; } }
        public UltraListViewListSettings ViewSettingsList { get { return viewSettingsList; } }
        public Appearance Appearance { get { return Appearance.Of(ref appearance, this); } set { appearance = Appearance.Own(value, this); } }
        public IUIElementDrawFilter DrawFilter { get; set; }
        public bool FlatMode { get; set; }
        /// <summary>
        /// DrawFilter, FlatMode and SupportThemes are only stored in this stub; the draw filter is
        /// never called, whereas the real control hands its UI elements to the filter.
        /// </summary>
        public bool SupportThemes { get; set; }

        public new UIElementBorderStyle BorderStyle
        {
            get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? UIElementBorderStyle.None : UIElementBorderStyle.Solid; }
            set { base.BorderStyle = value == UIElementBorderStyle.None ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }

        public new UltraListViewStyle View
        {
            get { return view; }
            set
            {
                view = value;
                // Icons, Tiles and Thumbnails all show as large icons in this stub, unlike the
                // real control, which draws Tiles and Thumbnails as views of their own.
                base.View = value == UltraListViewStyle.Details ? System.Windows.Forms.View.Details
                    : value == UltraListViewStyle.List ? System.Windows.Forms.View.List : System.Windows.Forms.View.LargeIcon;
                ShowCheckBoxes();
            }
        }

        /// <summary>The item that has the focus.</summary>
        public UltraListViewItem ActiveItem
        {
            get { return FocusedItem != null ? (UltraListViewItem)FocusedItem.Tag : null; }
            set { FocusedItem = value != null ? value.Item : null; }
        }

        public UltraListViewItem ItemFromPoint(Point point)
        {
            ListViewItem item = GetItemAt(point.X, point.Y);
            return item != null ? (UltraListViewItem)item.Tag : null;
        }

        /// <summary>Raised when the selection changes.</summary>
        public new event ItemSelectionChangedEventHandler ItemSelectionChanged;
        /// <summary>Raised when an item is activated (double-click or Enter).</summary>
        public event ItemActivatedEventHandler ItemActivated;
        /// <summary>Raised when a column header is clicked, before the list is sorted by that column.</summary>
        public event ColumnSortingEventHandler ColumnSorting;

        internal void ShowCheckBoxes()
        {
            UltraListViewViewSettings settings = view == UltraListViewStyle.Details ? (UltraListViewViewSettings)viewSettingsDetails
                : view == UltraListViewStyle.List ? viewSettingsList : null;
            CheckBoxes = settings != null && settings.CheckBoxStyle == CheckBoxStyle.CheckBox;
        }

        internal void ShowDefaultImage(Image image)
        {
            // The small list keeps the WinForms ImageList default of 16 by 16 and the large list
            // is 32 by 32, so the default image is scaled to those sizes whatever ImageSize the
            // view settings hold.
            ImageList small = new ImageList(), large = new ImageList { ImageSize = new Size(32, 32) };
            if (image != null)
            {
                small.Images.Add(image);
                large.Images.Add(image);
            }
            SmallImageList = small;
            LargeImageList = large;
            foreach (ListViewItem item in base.Items)
                item.ImageIndex = image != null ? 0 : -1;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (ItemSelectionChanged != null)
                ItemSelectionChanged(this, new ItemSelectionChangedEventArgs(selectedItems));
        }

        protected override void OnItemActivate(EventArgs e)
        {
            base.OnItemActivate(e);
            if (ItemActivated != null)
                ItemActivated(this, new ItemActivatedEventArgs(ActiveItem));
        }

        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            base.OnColumnClick(e);
            UltraListViewColumnBase column = e.Column == 0 ? (UltraListViewColumnBase)mainColumn : subItemColumns[e.Column - 1];
            Infragistics.Win.UltraWinListView.Sorting sorting = column.Sorting == Infragistics.Win.UltraWinListView.Sorting.Ascending
                ? Infragistics.Win.UltraWinListView.Sorting.Descending : Infragistics.Win.UltraWinListView.Sorting.Ascending;
            if (ColumnSorting != null)
                ColumnSorting(this, new ColumnSortingEventArgs(column, sorting));
            column.Sorting = sorting;
            ListViewItemSorter = new ColumnSorter(column, e.Column);
            Sort();
        }

        void System.ComponentModel.ISupportInitialize.BeginInit() { BeginUpdate(); }
        void System.ComponentModel.ISupportInitialize.EndInit() { EndUpdate(); }

        /// <summary>Orders items by a column: through its SortComparer, else by the column's text.</summary>
        private class ColumnSorter : IComparer
        {
            private readonly UltraListViewColumnBase column;
            private readonly int index;

            public ColumnSorter(UltraListViewColumnBase column, int index)
            {
                this.column = column;
                this.index = index;
            }

            public int Compare(object x, object y)
            {
                ListViewItem a = (ListViewItem)x, b = (ListViewItem)y;
                if (column.SortComparer != null)
                    return column.SortComparer.Compare(a.Tag, b.Tag);
                string ta = index < a.SubItems.Count ? a.SubItems[index].Text : string.Empty;
                string tb = index < b.SubItems.Count ? b.SubItems[index].Text : string.Empty;
                int order = string.Compare(ta, tb, StringComparison.CurrentCulture);
                return column.Sorting == Infragistics.Win.UltraWinListView.Sorting.Descending ? -order : order;
            }
        }
    }
}
