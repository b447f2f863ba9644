// A stand-in for DevExpress WinForms (DevExpress.XtraTreeList: nodes, columns, bands, options,
// event args and view info), which no registry here serves: only the members that this project
// calls, written from its callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList.Data
{
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
}

namespace DevExpress.XtraTreeList.Nodes
{
    /// <summary>A node of the tree: its place among its siblings, its children and its values.</summary>
    public class TreeListNode
    {
        private bool _expanded;
        internal readonly Dictionary<TreeListColumn, object> Values = new Dictionary<TreeListColumn, object>();

        public TreeListNode(int id, TreeListNodes owner)
        {
            Id = id;
            Owner = owner;
            Nodes = new TreeListNodes(owner.TreeList, this);
        }

        public int Id { get; private set; }
        public object Tag { get; set; }
        public TreeListNodes Owner { get; internal set; }
        public TreeListNodes Nodes { get; private set; }
        public TreeList TreeList { get { return Owner.TreeList; } }
        public TreeListNode ParentNode { get { return Owner.ParentNode; } }
        public int Level { get { return ParentNode == null ? 0 : ParentNode.Level + 1; } }
        public bool HasChildren { get { return Nodes.Count > 0; } }
        public bool Visible { get; set; } = true;
        public TreeListNode PrevNode { get { int i = Owner.IndexOf(this); return i > 0 ? Owner[i - 1] : null; } }
        public TreeListNode NextNode { get { int i = Owner.IndexOf(this); return i + 1 < Owner.Count ? Owner[i + 1] : null; } }
        public TreeListNode PrevVisibleNode { get { return TreeList.GetNodeByVisibleIndex(TreeList.GetVisibleIndexByNode(this) - 1); } }
        public TreeListNode NextVisibleNode
        {
            get { int i = TreeList.GetVisibleIndexByNode(this); return i < 0 ? null : TreeList.GetNodeByVisibleIndex(i + 1); }
        }

        public bool Expanded
        {
            get { return _expanded; }
            // Here a change only re-lays out the tree. The library also raises the tree's
            // BeforeExpand and AfterExpand events, and this stub raises neither.
            set { if (_expanded != value) { _expanded = value; TreeList.LayoutChanged(); } }
        }

        public bool Selected
        {
            get { return TreeList.Selection.Contains(this); }
            set { if (value) TreeList.Selection.Add(this); else TreeList.Selection.Remove(this); }
        }

        public string GetDisplayText(TreeListColumn column) { return TreeList.GetDisplayText(this, column); }
    }

    /// <summary>The children of a node, or the root nodes of a tree.</summary>
    public class TreeListNodes : IEnumerable<TreeListNode>
    {
        internal readonly List<TreeListNode> Items = new List<TreeListNode>();

        public TreeListNodes(TreeList treeList, TreeListNode parentNode)
        {
            TreeList = treeList;
            ParentNode = parentNode;
        }

        public TreeList TreeList { get; private set; }
        public TreeListNode ParentNode { get; private set; }
        public int Count { get { return Items.Count; } }
        public TreeListNode this[int index] { get { return Items[index]; } }
        public TreeListNode FirstNode { get { return Items.FirstOrDefault(); } }
        public TreeListNode LastNode { get { return Items.LastOrDefault(); } }
        public int IndexOf(TreeListNode node) { return Items.IndexOf(node); }
        public IEnumerator<TreeListNode> GetEnumerator() { return Items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return Items.GetEnumerator(); }
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public enum FixedStyle { None, Left }

    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
        public bool AllowFocus { get; set; } = true;
        public bool AllowSort { get; set; } = true;
        public bool ReadOnly { get; set; }
    }

    public class OptionsBand
    {
        public bool AllowMove { get; set; } = true;
        public bool AllowSize { get; set; } = true;
        public bool FixedWidth { get; set; }
    }

    public class TreeListColumn : Component
    {
        private bool _visible;

        public TreeList TreeList { get; internal set; }
        public TreeListBand OwnerBand { get; internal set; }
        public string Name { get; set; } = "";
        public string Caption { get; set; } = "";
        public string FieldName { get; set; } = "";
        public string CustomizationCaption { get; set; } = "";
        public int Width { get; set; } = 75;
        public FixedStyle Fixed { get; set; }
        public UnboundColumnType UnboundType { get; set; }
        public object Tag { get; set; }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public FormatInfo Format { get; } = new FormatInfo();
        public bool ReadOnly { get { return OptionsColumn.ReadOnly; } set { OptionsColumn.ReadOnly = value; } }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; TreeList?.LayoutChanged(); }
        }

        /// <summary>The column's place among the shown columns, -1 when it is not shown.</summary>
        public int VisibleIndex
        {
            get { return TreeList == null ? -1 : TreeList.VisibleColumns.IndexOf(this); }
            // Here a value of 0 or more only shows the column and a negative value hides it. The
            // column never moves. In the library, setting VisibleIndex also moves the column to
            // that place among the shown columns.
            set { Visible = value >= 0; }
        }

        public RepositoryItem ColumnEdit { get; set; }
    }

    public class TreeListColumnCollection : IEnumerable<TreeListColumn>
    {
        private readonly List<TreeListColumn> _items = new List<TreeListColumn>();
        private readonly TreeList _treeList;
        private int _created;

        public TreeListColumnCollection(TreeList treeList) { _treeList = treeList; }
        public int Count { get { return _items.Count; } }
        public TreeListColumn this[int index] { get { return _items[index]; } }

        public TreeListColumn Add()
        {
            // Add() here returns a column that is already Visible. In the library, Columns.Add()
            // gives a hidden column with VisibleIndex -1 until Visible or VisibleIndex is set,
            // which is why the library also has AddVisible.
            return Add(new TreeListColumn { Name = "treeListColumn" + (++_created), Visible = true });
        }

        public TreeListColumn Add(TreeListColumn column)
        {
            column.TreeList = _treeList;
            _items.Add(column);
            _treeList.LayoutChanged();
            return column;
        }

        public void Clear()
        {
            foreach (var column in _items) column.TreeList = null;
            _items.Clear();
            _treeList.LayoutChanged();
        }

        public IEnumerator<TreeListColumn> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return _items.GetEnumerator(); }
    }

    /// <summary>A header over one column or over a group of bands.</summary>
    public class TreeListBand : Component
    {
        private bool _visible = true;

        public TreeListBand()
        {
            Bands = new TreeListBandCollection(null, this);
            Columns = new BandColumnCollection(this);
        }

        public TreeList TreeList { get { return Collection?.TreeList; } }
        public TreeListBandCollection Collection { get; internal set; }
        public string Name { get; set; } = "";
        public string Caption { get; set; } = "";
        public string CustomizationCaption { get; set; } = "";
        public int Width { get; set; } = 75;
        public FixedStyle Fixed { get; set; }
        public OptionsBand OptionsBand { get; } = new OptionsBand();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public TreeListBandCollection Bands { get; private set; }
        public BandColumnCollection Columns { get; private set; }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; TreeList?.LayoutChanged(); }
        }
    }

    public class TreeListBandCollection : IEnumerable<TreeListBand>
    {
        private static int _created;
        private readonly List<TreeListBand> _items = new List<TreeListBand>();
        private readonly TreeList _treeList;

        public TreeListBandCollection(TreeList treeList, TreeListBand ownerBand)
        {
            _treeList = treeList;
            OwnerBand = ownerBand;
        }

        public TreeList TreeList { get { return _treeList ?? OwnerBand?.TreeList; } }
        public TreeListBand OwnerBand { get; private set; }
        public int Count { get { return _items.Count; } }
        public TreeListBand this[int index] { get { return _items[index]; } }

        public TreeListBand Add(TreeListBand band)
        {
            if (string.IsNullOrEmpty(band.Name)) band.Name = "treeListBand" + (++_created);
            band.Collection = this;
            _items.Add(band);
            TreeList?.LayoutChanged();
            return band;
        }

        public void Clear()
        {
            _items.Clear();
            TreeList?.LayoutChanged();
        }

        public IEnumerator<TreeListBand> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return _items.GetEnumerator(); }
    }

    public class BandColumnCollection : IEnumerable<TreeListColumn>
    {
        private readonly List<TreeListColumn> _items = new List<TreeListColumn>();
        private readonly TreeListBand _band;

        public BandColumnCollection(TreeListBand band) { _band = band; }
        public int Count { get { return _items.Count; } }
        public TreeListColumn this[int index] { get { return _items[index]; } }

        public void Add(TreeListColumn column)
        {
            column.OwnerBand?.Columns._items.Remove(column);
            column.OwnerBand = _band;
            _items.Add(column);
            _band.TreeList?.LayoutChanged();
        }

        public IEnumerator<TreeListColumn> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return _items.GetEnumerator(); }
    }
}

namespace DevExpress.XtraTreeList.ViewInfo
{
    public class ColumnInfo
    {
        public enum ColumnInfoType { Column, ColumnButton, Band, FixedBand }
        public ColumnInfoType Type { get; set; }
        public Rectangle Bounds { get; set; }
    }

    public class BandInfo : ColumnInfo
    {
        public TreeListBand Band { get; set; }
    }

    public class TreeListViewInfo
    {
        private readonly TreeList _treeList;
        public TreeListViewInfo(TreeList treeList) { _treeList = treeList; }
        public TreeListAppearanceCollection PaintAppearance { get { return _treeList.Appearance; } }
    }
}

namespace DevExpress.XtraTreeList
{
    public enum LineStyle { None, Percent50, Dark, Solid }

    public enum HitInfoType { None, Band, BandButton, Column, ColumnButton, RowIndicator, RowIndicatorEdge, Button, Cell }

    public class TreeListHitInfo
    {
        public HitInfoType HitInfoType { get; set; }
        public TreeListNode Node { get; set; }
        public TreeListColumn Column { get; set; }
        public TreeListBand Band { get; set; }
    }

    public class TreeListAppearanceCollection
    {
        public AppearanceObject Row { get; } = new AppearanceObject();
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        public AppearanceObject SelectedRow { get; } = new AppearanceObject();
        public AppearanceObject HideSelectionRow { get; } = new AppearanceObject();
        public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
        public AppearanceObject HorzLine { get; } = new AppearanceObject();
        public AppearanceObject VertLine { get; } = new AppearanceObject();
    }

    public class TreeListOptionsView
    {
        public bool ShowColumns { get; set; } = true;
        public bool ShowHorzLines { get; set; } = true;
        public bool ShowVertLines { get; set; } = true;
        public bool ShowFirstLines { get; set; } = true;
    }

    public class TreeListOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool AutoNodeHeight { get; set; } = true;
        public bool ResizeNodes { get; set; } = true;
        public bool AutoSelectAllInEditor { get; set; } = true;
    }

    public class TreeListOptionsNavigation
    {
        public bool EnterMovesNextColumn { get; set; }
        public bool AutoMoveRowFocus { get; set; }
    }

    public class TreeListOptionsSelection
    {
        public bool MultiSelect { get; set; }
    }

    public class TreeListOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
    }

    /// <summary>The selected nodes, in the order they were selected.</summary>
    public class TreeListMultiSelection : IEnumerable<TreeListNode>
    {
        private readonly List<TreeListNode> _items = new List<TreeListNode>();
        private readonly TreeList _treeList;

        public TreeListMultiSelection(TreeList treeList) { _treeList = treeList; }
        public int Count { get { return _items.Count; } }
        public bool Contains(TreeListNode node) { return _items.Contains(node); }

        public void Add(TreeListNode node)
        {
            // Here adding a node only repaints the tree. The library also raises the tree's
            // SelectionChanged event, which this stub lacks.
            if (node != null && !_items.Contains(node)) { _items.Add(node); _treeList.Invalidate(); }
        }

        public void Add(IEnumerable nodes)
        {
            foreach (TreeListNode node in nodes) Add(node);
        }

        public void Remove(TreeListNode node)
        {
            // As with Add, removing a node here only repaints the tree, with no SelectionChanged
            // event as the library would raise.
            if (_items.Remove(node)) _treeList.Invalidate();
        }

        public void Clear()
        {
            _items.Clear();
            _treeList.Invalidate();
        }

        public IEnumerator<TreeListNode> GetEnumerator() { return _items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return _items.GetEnumerator(); }
    }

    public class CustomColumnDisplayTextEventArgs : EventArgs
    {
        public CustomColumnDisplayTextEventArgs(TreeListNode node, TreeListColumn column, object value, string displayText)
        {
            Node = node;
            Column = column;
            Value = value;
            DisplayText = displayText;
        }
        public TreeListNode Node { get; private set; }
        public TreeListColumn Column { get; private set; }
        public object Value { get; private set; }
        public string DisplayText { get; set; }
    }

    /// <summary>One part being drawn: where, with what, and whether a handler drew it.</summary>
    public class CustomDrawEventArgs : EventArgs
    {
        public CustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance)
        {
            Cache = cache;
            Bounds = bounds;
            Appearance = appearance;
            ObjectArgs = new ObjectInfoArgs(cache, bounds, appearance);
        }
        public GraphicsCache Cache { get; private set; }
        public Graphics Graphics { get { return Cache.Graphics; } }
        public Rectangle Bounds { get; private set; }
        public AppearanceObject Appearance { get; private set; }
        public ObjectPainter Painter { get; } = new ObjectPainter();
        public ObjectInfoArgs ObjectArgs { get; private set; }
        public bool Handled { get; set; }
    }

    public class CustomDrawNodeEventArgs : CustomDrawEventArgs
    {
        public CustomDrawNodeEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, TreeListNode node)
            : base(cache, bounds, appearance) { Node = node; }
        public TreeListNode Node { get; private set; }
    }

    public class CustomDrawNodeIndicatorEventArgs : CustomDrawNodeEventArgs
    {
        public CustomDrawNodeIndicatorEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, TreeListNode node)
            : base(cache, bounds, appearance, node) { }
    }

    public class CustomDrawNodeIndentEventArgs : CustomDrawNodeEventArgs
    {
        public CustomDrawNodeIndentEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, TreeListNode node)
            : base(cache, bounds, appearance, node) { }
    }

    public class CustomDrawNodeImagesEventArgs : CustomDrawNodeEventArgs
    {
        public CustomDrawNodeImagesEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, TreeListNode node)
            : base(cache, bounds, appearance, node) { }
    }

    public class CustomDrawNodeButtonEventArgs : CustomDrawNodeEventArgs
    {
        public CustomDrawNodeButtonEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, TreeListNode node)
            : base(cache, bounds, appearance, node) { }
        public bool Expanded { get { return Node.Expanded; } }
    }

    public class CustomDrawBandHeaderEventArgs : CustomDrawEventArgs
    {
        public CustomDrawBandHeaderEventArgs(GraphicsCache cache, AppearanceObject appearance, BandInfo bandInfo)
            : base(cache, bandInfo.Bounds, appearance) { BandInfo = bandInfo; }
        public BandInfo BandInfo { get; private set; }
        public TreeListBand Band { get { return BandInfo.Band; } }
    }

    public class CustomDrawColumnHeaderEventArgs : CustomDrawEventArgs
    {
        public CustomDrawColumnHeaderEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, TreeListColumn column, string caption)
            : base(cache, bounds, appearance)
        {
            Column = column;
            Caption = caption;
        }
        public TreeListColumn Column { get; private set; }
        public HitInfoType ColumnType { get { return Column == null ? HitInfoType.ColumnButton : HitInfoType.Column; } }
        public string Caption { get; set; }
    }
}
