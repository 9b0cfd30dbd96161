// Stand-in for Infragistics (NetAdvantage WinForms): UltraTree of Infragistics.Win.UltraWinTree on a
// TreeView. The nodes are a model of their own (two trees may show one node collection): a tree shows
// its collection again whenever a node in it is added, removed, renamed, expanded or selected, and the
// user's expanding and selecting go back into the model. TreeView has no scroll event, so OnScroll is
// only there for the trees that override it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
    #region Enums, event args and delegates

    public enum ShowExpansionIndicator { Default, Always, Never, CheckOnExpand, CheckOnDisplay }
    public enum NodeDoubleClickAction { Default, None, ToggleExpansion }
    public enum ExpandAllType { Always, OnlyNodesWithChildren }
    public enum ScrollBounds { ScrollToLastItem, ScrollToFill }

    public class CancelableNodeEventArgs : CancelEventArgs
    {
        public CancelableNodeEventArgs(UltraTreeNode node) { TreeNode = node; }
        public UltraTreeNode TreeNode { get; }
    }

    public class BeforeSelectEventArgs : CancelEventArgs
    {
        public BeforeSelectEventArgs(SelectedNodesCollection newSelections) { NewSelections = newSelections; }
        public SelectedNodesCollection NewSelections { get; }
    }

    public class TreeScrollEventArgs : EventArgs
    {
        public TreeScrollEventArgs(ScrollEventArgs scrollEventArgs) { ScrollEventArgs = scrollEventArgs; }
        public ScrollEventArgs ScrollEventArgs { get; }
    }

    public delegate void BeforeNodeChangedEventHandler(object sender, CancelableNodeEventArgs e);
    public delegate void BeforeNodeSelectEventHandler(object sender, BeforeSelectEventArgs e);

    #endregion

    #region Settings

    public class Override
    {
        /// <summary>
        /// Neither setting is read anywhere in this stub, so a node or level override has no effect
        /// on double-clicking or on the expansion indicator, unlike UltraTree, which honours both.
        /// </summary>
        public NodeDoubleClickAction NodeDoubleClickAction { get; set; }
        public ShowExpansionIndicator ShowExpansionIndicator { get; set; }
    }

    public class NodeLevelOverridesCollection
    {
        private readonly List<Override> overrides = new List<Override>();
        /// <summary>
        /// Added overrides are kept but never read in this stub, so a level's settings change
        /// nothing, while UltraTree applies each override to the nodes at its level.
        /// </summary>
        public void Add(Override levelOverride) { overrides.Add(levelOverride); }
    }

    public class UltraTreeColumnSet { }

    public class UltraTreeColumnSettings
    {
        public UltraTreeColumnSet RootColumnSet { get; set; }
    }

    /// <summary>The images shown left of a node's text; the first is shown.</summary>
    public class ImagesCollection
    {
        private readonly UltraTreeNode owner;
        internal readonly List<Image> Items = new List<Image>();

        internal ImagesCollection(UltraTreeNode owner) { this.owner = owner; }

        public void Add(Image image)
        {
            Items.Add(image);
            owner.OnChanged();
        }
    }

    #endregion

    #region Nodes

    /// <summary>A node: text, tag, child nodes, and whether it is expanded and selected.</summary>
    public class UltraTreeNode
    {
        private readonly TreeNodesCollection nodes;
        private readonly ImagesCollection leftImages;
        private readonly Override nodeOverride = new Override();
        private string text;
        private bool expanded;
        internal TreeNodesCollection Parent;

        public UltraTreeNode()
        {
            nodes = new TreeNodesCollection(this);
            leftImages = new ImagesCollection(this);
        }

        public string Text { get { return text; } set { text = value; OnChanged(); } }
        public object Tag { get; set; }
        public TreeNodesCollection Nodes { get { return nodes; } }
        public bool HasNodes { get { return nodes.Count > 0; } }
        public ImagesCollection LeftImages { get { return leftImages; } }
        public Override Override { get { return nodeOverride; } }

        public bool Expanded
        {
            get { return expanded; }
            set { expanded = value; OnChanged(); }
        }

        /// <summary>Whether this is the selected node of its trees.</summary>
        public bool Selected
        {
            get { TreeNodesCollection root = Root; return root != null && root.SelectedNode == this; }
            set
            {
                TreeNodesCollection root = Root;
                if (root == null)
                    return;
                if (value)
                    root.SelectedNode = this;
                else if (root.SelectedNode == this)
                    root.SelectedNode = null;
                OnChanged();
            }
        }

        internal TreeNodesCollection Root { get { return Parent == null ? null : Parent.Root; } }

        /// <summary>Sets the expansion the user made, without showing the tree again.</summary>
        internal void SetExpanded(bool value) { expanded = value; }

        internal void OnChanged()
        {
            if (Parent != null)
                Parent.OnChanged();
        }

        public void ExpandAll()
        {
            SetAll(true);
            OnChanged();
        }

        public void CollapseAll()
        {
            SetAll(false);
            OnChanged();
        }

        private void SetAll(bool value)
        {
            expanded = value;
            foreach (UltraTreeNode node in nodes)
                node.SetAll(value);
        }

        /// <summary>A copy of the node and its child nodes, in no collection.</summary>
        public object Clone()
        {
            UltraTreeNode copy = new UltraTreeNode { text = text, Tag = Tag, expanded = expanded };
            copy.leftImages.Items.AddRange(leftImages.Items);
            foreach (UltraTreeNode node in nodes)
                copy.nodes.Add((UltraTreeNode)node.Clone());
            return copy;
        }
    }

    /// <summary>The child nodes of a node or the root nodes of a tree; tells the trees showing it of each change.</summary>
    public class TreeNodesCollection : ICollection
    {
        private readonly UltraTreeNode owner;
        private readonly List<UltraTreeNode> nodes = new List<UltraTreeNode>();
        internal UltraTreeNode SelectedNode;

        public TreeNodesCollection() { }
        internal TreeNodesCollection(UltraTreeNode owner) { this.owner = owner; }

        /// <summary>Raised (on the root collection) after a change anywhere below it.</summary>
        internal event EventHandler Changed;

        internal TreeNodesCollection Root { get { return owner == null ? this : owner.Root; } }

        public int Count { get { return nodes.Count; } }
        public UltraTreeNode this[int index] { get { return nodes[index]; } }

        public UltraTreeNode Add(UltraTreeNode node)
        {
            node.Parent = this;
            nodes.Add(node);
            OnChanged();
            return node;
        }

        public void Remove(UltraTreeNode node)
        {
            if (nodes.Remove(node))
            {
                node.Parent = null;
                OnChanged();
            }
        }

        public void RemoveAt(int index)
        {
            Remove(nodes[index]);
        }

        public void Clear()
        {
            foreach (UltraTreeNode node in nodes)
                node.Parent = null;
            nodes.Clear();
            OnChanged();
        }

        internal void OnChanged()
        {
            if (owner != null)
                owner.OnChanged();
            else if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        public IEnumerator GetEnumerator() { return nodes.GetEnumerator(); }
        public void CopyTo(Array array, int index) { ((ICollection)nodes).CopyTo(array, index); }
        public bool IsSynchronized { get { return false; } }
        public object SyncRoot { get { return this; } }
    }

    /// <summary>The selected nodes: the tree's selected node, or none.</summary>
    public class SelectedNodesCollection : IEnumerable
    {
        private readonly List<UltraTreeNode> nodes = new List<UltraTreeNode>();

        internal SelectedNodesCollection(UltraTreeNode node)
        {
            if (node != null)
                nodes.Add(node);
        }

        public int Count { get { return nodes.Count; } }
        public UltraTreeNode this[int index] { get { return nodes[index]; } }
        public IEnumerator GetEnumerator() { return nodes.GetEnumerator(); }
    }

    #endregion

    /// <summary>A tree (<see cref="TreeView"/>) showing a <see cref="TreeNodesCollection"/>.</summary>
    public class UltraTree : TreeView, ISupportInitialize
    {
        private readonly NodeLevelOverridesCollection nodeLevelOverrides = new NodeLevelOverridesCollection();
        private readonly UltraTreeColumnSettings columnSettings = new UltraTreeColumnSettings();
        private TreeNodesCollection nodes;
        private Appearance appearance;
        private readonly Dictionary<Image, int> imageIndexes = new Dictionary<Image, int>();
        private bool showing;

        public UltraTree()
        {
            ImageList = new ImageList();
            Nodes = new TreeNodesCollection();
        }

        /// <summary>The root nodes; another tree's collection may be given, both trees then show it.</summary>
        public new TreeNodesCollection Nodes
        {
            get { return nodes; }
            set
            {
                if (nodes != null)
                    nodes.Changed -= OnNodesChanged;
                nodes = value;
                nodes.Changed += OnNodesChanged;
                ShowNodes();
            }
        }

        public SelectedNodesCollection SelectedNodes
        {
            get { return new SelectedNodesCollection(SelectedNode != null ? (UltraTreeNode)SelectedNode.Tag : null); }
        }

        public Appearance Appearance { get { return Appearance.Of(ref appearance, this); } set { appearance = Appearance.Own(value, this); } }
        public UltraTreeColumnSettings ColumnSettings { get { return columnSettings; } }
        public NodeLevelOverridesCollection NodeLevelOverrides { get { return nodeLevelOverrides; } }
        /// <summary>
        /// DrawFilter and the properties down to SupportThemes are only stored: nothing here reads
        /// them and the TreeView draws as it always does, while UltraTree uses them when it draws
        /// and calls a draw filter for its UI elements.
        /// </summary>
        public IUIElementDrawFilter DrawFilter { get; set; }
        public Color ExpansionIndicatorColor { get; set; }
        public Color NodeConnectorColor { get; set; }
        public bool FlatMode { get; set; }
        public ScrollBounds ScrollBounds { get; set; }
        public bool SupportThemes { get; set; }

        public new UIElementBorderStyle BorderStyle
        {
            // Any style but None is shown as a single line and read back as Solid, so the other
            // UIElementBorderStyle values, which UltraTree draws each in its own way, are lost
            // here.
            get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? UIElementBorderStyle.None : UIElementBorderStyle.Solid; }
            set { base.BorderStyle = value == UIElementBorderStyle.None ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }

        /// <summary>Raised before a node expands; cancelling keeps it collapsed.</summary>
        public new event BeforeNodeChangedEventHandler BeforeExpand;
        /// <summary>Raised before another node is selected; cancelling keeps the selection.</summary>
        public new event BeforeNodeSelectEventHandler BeforeSelect;

        /// <summary>
        /// The type is ignored, so every node is marked expanded, childless ones too, whereas
        /// UltraTree given OnlyNodesWithChildren expands only the nodes that have children.
        /// </summary>
        public void ExpandAll(ExpandAllType type)
        {
            foreach (UltraTreeNode node in nodes)
                node.ExpandAll();
        }

        public UltraTreeNode GetNodeFromPoint(int x, int y)
        {
            TreeNode node = GetNodeAt(x, y);
            return node != null ? (UltraTreeNode)node.Tag : null;
        }

        /// <summary>Called when the tree scrolls; a TreeView does not tell, so only overrides see it.</summary>
        protected virtual void OnScroll(TreeScrollEventArgs e)
        {
        }

        private void OnNodesChanged(object sender, EventArgs e)
        {
            ShowNodes();
        }

        /// <summary>Shows the node model again, with its expansions and selection.</summary>
        private void ShowNodes()
        {
            showing = true;
            BeginUpdate();
            try
            {
                base.Nodes.Clear();
                ImageList.Images.Clear();
                imageIndexes.Clear();
                TreeNode selected = null;
                foreach (UltraTreeNode node in nodes)
                    base.Nodes.Add(Show(node, ref selected));
                SelectedNode = selected;
            }
            finally
            {
                EndUpdate();
                showing = false;
            }
        }

        private TreeNode Show(UltraTreeNode node, ref TreeNode selected)
        {
            TreeNode shown = new TreeNode(node.Text ?? string.Empty) { Tag = node };
            if (node.LeftImages.Items.Count > 0)
            {
                Image image = node.LeftImages.Items[0];
                int index;
                if (!imageIndexes.TryGetValue(image, out index))
                {
                    ImageList.Images.Add(image);
                    imageIndexes[image] = index = ImageList.Images.Count - 1;
                }
                shown.ImageIndex = shown.SelectedImageIndex = index;
            }
            foreach (UltraTreeNode child in node.Nodes)
                shown.Nodes.Add(Show(child, ref selected));
            if (node.Expanded)
                shown.Expand();
            if (nodes.SelectedNode == node)
                selected = shown;
            return shown;
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            base.OnBeforeExpand(e);
            if (showing || BeforeExpand == null)
                return;
            CancelableNodeEventArgs args = new CancelableNodeEventArgs((UltraTreeNode)e.Node.Tag);
            BeforeExpand(this, args);
            e.Cancel = args.Cancel;
        }

        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            base.OnAfterExpand(e);
            ((UltraTreeNode)e.Node.Tag).SetExpanded(true);
        }

        protected override void OnAfterCollapse(TreeViewEventArgs e)
        {
            base.OnAfterCollapse(e);
            ((UltraTreeNode)e.Node.Tag).SetExpanded(false);
        }

        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            base.OnBeforeSelect(e);
            if (showing || BeforeSelect == null)
                return;
            BeforeSelectEventArgs args = new BeforeSelectEventArgs(new SelectedNodesCollection(e.Node != null ? (UltraTreeNode)e.Node.Tag : null));
            BeforeSelect(this, args);
            e.Cancel = args.Cancel;
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            if (!showing)
                nodes.SelectedNode = e.Node != null ? (UltraTreeNode)e.Node.Tag : null;
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }
}
