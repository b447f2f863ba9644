// A stand-in for DevExpress WinForms (DevExpress.XtraTreeList.TreeList), which no registry here
// serves: a plain Windows Forms tree-list control, written from this project's callers. It keeps
// a real node tree, draws it plainly through the virtual hooks that the project overrides, and
// answers the mouse, the wheel and the keys, with a cell editor.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList
{
    public class TreeList : EditorContainer
    {
        private const int EdgeHeight = 3;
        private readonly VScrollBar _scrollBar = new VScrollBar { Dock = DockStyle.Right, SmallChange = 1, LargeChange = 1 };
        private List<TreeListNode> _rows;
        private TreeListNode _focusedNode, _editNode;
        private TreeListColumn _focusedColumn, _editColumn;
        private int _nextId, _updateCount, _topIndex;

        public TreeList()
        {
            Nodes = new TreeListNodes(this, null);
            Columns = new TreeListColumnCollection(this);
            Bands = new TreeListBandCollection(this, null);
            Selection = new TreeListMultiSelection(this);
            ViewInfo = new TreeListViewInfo(this);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            BackColor = SystemColors.Window;
            _scrollBar.ValueChanged += (s, e) => TopVisibleNodeIndex = _scrollBar.Value;
            Controls.Add(_scrollBar);
        }

        public TreeListNodes Nodes { get; private set; }
        public TreeListColumnCollection Columns { get; private set; }
        public TreeListBandCollection Bands { get; private set; }
        public TreeListMultiSelection Selection { get; private set; }
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public TreeListViewInfo ViewInfo { get; private set; }
        public TreeListAppearanceCollection Appearance { get; } = new TreeListAppearanceCollection();
        public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
        public TreeListOptionsNavigation OptionsNavigation { get; } = new TreeListOptionsNavigation();
        public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();
        public TreeListOptionsMenu OptionsMenu { get; } = new TreeListOptionsMenu();
        public int RowHeight { get; set; } = 18;
        public int BandPanelRowHeight { get; set; } = 18;
        public int IndicatorWidth { get; set; } = 12;
        public int TreeLevelWidth { get; set; } = 18;
        public LineStyle TreeLineStyle { get; set; } = LineStyle.Percent50;
        public string Caption { get; set; } = "";
        public BaseEdit ActiveEditor { get; private set; }
        public bool IsDesignMode { get { return DesignMode; } }
        /// <summary>The stand-in never holds focus-change notifications back itself.</summary>
        protected bool IsFocusedNodeChangedLocked { get { return false; } }
        protected override Size DefaultSize { get { return new Size(300, 200); } }

        #region nodes

        private List<TreeListNode> Rows
        {
            get
            {
                if (_rows == null)
                {
                    _rows = new List<TreeListNode>();
                    AddRows(Nodes);
                }
                return _rows;
            }
        }

        private void AddRows(TreeListNodes nodes)
        {
            foreach (var node in nodes.Where(n => n.Visible))
            {
                _rows.Add(node);
                if (node.Expanded) AddRows(node.Nodes);
            }
        }

        private static IEnumerable<TreeListNode> AllNodes(TreeListNodes nodes)
        {
            return nodes.SelectMany(n => new[] { n }.Concat(AllNodes(n.Nodes)));
        }

        private static bool InTree(TreeListNode node)
        {
            return node.Owner.IndexOf(node) >= 0 && (node.ParentNode == null || InTree(node.ParentNode));
        }

        internal void LayoutChanged()
        {
            _rows = null;
            if (_updateCount > 0 || IsIniting) return;
            _scrollBar.Maximum = Math.Max(0, RowCount - 1);
            if (_topIndex > _scrollBar.Maximum) TopVisibleNodeIndex = _scrollBar.Maximum;
            Invalidate();
        }

        public void BeginUpdate() { _updateCount++; }

        public void EndUpdate()
        {
            if (_updateCount > 0 && --_updateCount == 0) LayoutChanged();
        }

        protected override void OnEndInit() { LayoutChanged(); }

        protected virtual TreeListNode CreateNode(int nodeId, TreeListNodes owner, object tag)
        {
            return new TreeListNode(nodeId, owner);
        }

        /// <summary>
        /// nodeData is ignored here, so a new node starts with no cell values; in DevExpress, an
        /// array or row passed as nodeData fills the new node's cells.
        /// </summary>
        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode, object tag)
        {
            var owner = parentNode == null ? Nodes : parentNode.Nodes;
            var node = CreateNode(_nextId++, owner, tag);
            node.Tag = tag;
            owner.Items.Add(node);
            LayoutChanged();
            return node;
        }

        public TreeListNode AppendNode(object nodeData, int parentNodeId, object tag)
        {
            return AppendNode(nodeData, FindNodeByID(parentNodeId), tag);
        }

        public TreeListNode FindNodeByID(int id)
        {
            return AllNodes(Nodes).FirstOrDefault(n => n.Id == id);
        }

        public int GetNodeIndex(TreeListNode node) { return node.Owner.IndexOf(node); }

        public void SetNodeIndex(TreeListNode node, int index)
        {
            var items = node.Owner.Items;
            items.Remove(node);
            items.Insert(Math.Max(0, Math.Min(index, items.Count)), node);
            LayoutChanged();
        }

        /// <summary>Makes node the last child of newParent, or a root node when it is null.</summary>
        public bool MoveNode(TreeListNode node, TreeListNode newParent)
        {
            for (var parent = newParent; parent != null; parent = parent.ParentNode)
                if (parent == node) return false;
            node.Owner.Items.Remove(node);
            node.Owner = newParent == null ? Nodes : newParent.Nodes;
            node.Owner.Items.Add(node);
            LayoutChanged();
            return true;
        }

        public void DeleteNode(TreeListNode node)
        {
            if (node != null) DeleteNodeCore(node, true);
        }

        public void DeleteSelectedNodes()
        {
            foreach (var node in Selection.ToList())
                if (InTree(node)) DeleteNodeCore(node, true);
        }

        protected virtual void DeleteNodeCore(TreeListNode node, bool deleteChildren)
        {
            if (!deleteChildren)
                foreach (var child in node.Nodes.ToList()) MoveNode(child, node.ParentNode);
            var gone = new[] { node }.Concat(AllNodes(node.Nodes)).ToList();
            if (gone.Contains(_editNode)) HideEditor();
            TreeListNode focus = _focusedNode;
            if (gone.Contains(focus)) focus = node.NextNode ?? node.PrevNode ?? node.ParentNode;
            node.Owner.Items.Remove(node);
            foreach (var n in gone) Selection.Remove(n);
            LayoutChanged();
            FocusedNode = focus;
        }

        #endregion

        #region focus, rows and values

        public int RowCount { get { return Rows.Count; } }

        public int GetVisibleIndexByNode(TreeListNode node) { return node == null ? -1 : Rows.IndexOf(node); }

        public TreeListNode GetNodeByVisibleIndex(int index)
        {
            return index >= 0 && index < Rows.Count ? Rows[index] : null;
        }

        public TreeListNode FocusedNode
        {
            get { return _focusedNode; }
            set
            {
                if (value == _focusedNode) return;
                CloseEditor();
                var old = _focusedNode;
                _focusedNode = value;
                if (value != null) MakeNodeVisible(value);
                RaiseFocusedNodeChanged(old, value);
                Invalidate();
            }
        }

        public int FocusedRowIndex
        {
            get { return GetVisibleIndexByNode(_focusedNode); }
            set { FocusedNode = GetNodeByVisibleIndex(value); }
        }

        public TreeListColumn FocusedColumn
        {
            get { return _focusedColumn; }
            set
            {
                if (value == _focusedColumn) return;
                CloseEditor();
                int old = FocusedCellIndex;
                _focusedColumn = value;
                RaiseFocusedColumnChanged(FocusedCellIndex, old);
                Invalidate();
            }
        }

        public int FocusedCellIndex { get { return VisibleColumns.IndexOf(_focusedColumn); } }

        public int TopVisibleNodeIndex
        {
            get { return _topIndex; }
            set
            {
                value = Math.Max(0, Math.Min(value, RowCount - 1));
                if (value == _topIndex) return;
                _topIndex = value;
                if (_scrollBar.Maximum >= value) _scrollBar.Value = value;
                Invalidate();
            }
        }

        /// <summary>Expands the node's parents and scrolls until its row is whole on screen.</summary>
        public void MakeNodeVisible(TreeListNode node)
        {
            for (var parent = node.ParentNode; parent != null; parent = parent.ParentNode) parent.Expanded = true;
            int index = GetVisibleIndexByNode(node);
            if (index < 0) return;
            if (index < _topIndex) { TopVisibleNodeIndex = index; return; }
            int room = ClientSize.Height - HeaderHeight, top = index, used = NodeHeight(node);
            while (top > 0 && used + NodeHeight(Rows[top - 1]) <= room) used += NodeHeight(Rows[--top]);
            if (top > _topIndex) TopVisibleNodeIndex = top;
        }

        private int NodeHeight(TreeListNode node)
        {
            int height = RowHeight;
            RaiseCalcNodeHeight(node, ref height);
            return height;
        }

        /// <summary>
        /// This stub does nothing here, unlike DevExpress, where the call clears the error texts
        /// and icons that SetColumnError put on the focused node's cells.
        /// </summary>
        public void ClearColumnErrors() { }

        protected virtual object GetNodeValue(TreeListNode node, object columnId)
        {
            object value = null;
            var column = columnId as TreeListColumn;
            if (column != null) node.Values.TryGetValue(column, out value);
            return value;
        }

        protected virtual void SetNodeValue(TreeListNode node, object columnId, object val, bool initEdit)
        {
            var column = columnId as TreeListColumn;
            if (column != null) node.Values[column] = val;
            Invalidate();
        }

        internal string GetDisplayText(TreeListNode node, TreeListColumn column)
        {
            object value = GetNodeValue(node, column);
            return RaiseCustomColumnDisplayText(new CustomColumnDisplayTextEventArgs(node, column, value, column.Format.GetDisplayText(value)));
        }

        protected virtual string RaiseCustomColumnDisplayText(CustomColumnDisplayTextEventArgs e) { return e.DisplayText; }
        protected virtual void RaiseFocusedNodeChanged(TreeListNode oldNode, TreeListNode newNode) { }
        protected virtual void RaiseFocusedColumnChanged(int newVisibleIndex, int oldVisibleIndex) { }
        protected virtual void RaiseCalcNodeHeight(TreeListNode node, ref int nodeHeight) { }
        protected virtual void RaiseColumnButtonClick() { }

        #endregion

        #region layout

        /// <summary>The shown columns in screen order: band order where there are bands.</summary>
        public List<TreeListColumn> VisibleColumns
        {
            get
            {
                var list = new List<TreeListColumn>();
                if (Bands.Count == 0) list.AddRange(Columns.Where(c => c.Visible));
                else foreach (var band in ShownBands(Bands)) AddBandColumns(band, list);
                return list;
            }
        }

        private static IEnumerable<TreeListBand> ShownBands(IEnumerable<TreeListBand> bands)
        {
            return bands.Where(b => b.Visible).OrderBy(b => b.Fixed == FixedStyle.Left ? 0 : 1);
        }

        private static void AddBandColumns(TreeListBand band, List<TreeListColumn> list)
        {
            list.AddRange(band.Columns.Where(c => c.Visible && c.TreeList != null));
            foreach (var child in ShownBands(band.Bands)) AddBandColumns(child, list);
        }

        private static int BandDepth(IEnumerable<TreeListBand> bands)
        {
            return ShownBands(bands).Select(b => 1 + BandDepth(b.Bands)).DefaultIfEmpty(0).Max();
        }

        private int BandPanelHeight { get { return BandDepth(Bands) * BandPanelRowHeight; } }
        private int HeaderHeight { get { return BandPanelHeight + (OptionsView.ShowColumns ? RowHeight : 0); } }

        private List<KeyValuePair<TreeListColumn, int>> ColumnLefts()
        {
            int x = IndicatorWidth;
            var list = new List<KeyValuePair<TreeListColumn, int>>();
            foreach (var column in VisibleColumns)
            {
                list.Add(new KeyValuePair<TreeListColumn, int>(column, x));
                x += column.Width;
            }
            return list;
        }

        private List<BandInfo> BandInfos()
        {
            var list = new List<BandInfo>();
            int depth = BandDepth(Bands), x = IndicatorWidth;
            if (depth == 0) return list;
            list.Add(new BandInfo { Type = ColumnInfo.ColumnInfoType.FixedBand, Bounds = new Rectangle(0, 0, IndicatorWidth, depth * BandPanelRowHeight) });
            foreach (var band in ShownBands(Bands)) x = AddBandInfo(band, 0, depth, x, list);
            return list;
        }

        /// <summary>A band spans its columns; a band without shown children reaches the column row.</summary>
        private int AddBandInfo(TreeListBand band, int level, int depth, int x, List<BandInfo> list)
        {
            var columns = new List<TreeListColumn>();
            AddBandColumns(band, columns);
            int width = columns.Sum(c => c.Width), childX = x + band.Columns.Where(c => c.Visible).Sum(c => c.Width);
            if (width == 0) return x;
            int rows = ShownBands(band.Bands).Any() ? 1 : depth - level;
            list.Add(new BandInfo { Type = ColumnInfo.ColumnInfoType.Band, Band = band, Bounds = new Rectangle(x, level * BandPanelRowHeight, width, rows * BandPanelRowHeight) });
            foreach (var child in ShownBands(band.Bands)) childX = AddBandInfo(child, level + 1, depth, childX, list);
            return x + width;
        }

        private IEnumerable<KeyValuePair<TreeListNode, Rectangle>> RowBounds()
        {
            int y = HeaderHeight, width = ClientSize.Width - (_scrollBar.Visible ? _scrollBar.Width : 0);
            for (int i = _topIndex; i < RowCount && y < ClientSize.Height; i++)
            {
                int height = NodeHeight(Rows[i]);
                yield return new KeyValuePair<TreeListNode, Rectangle>(Rows[i], new Rectangle(0, y, width, height));
                y += height;
            }
        }

        private Rectangle ButtonBounds(TreeListNode node, int cellX, Rectangle row)
        {
            return new Rectangle(cellX + node.Level * TreeLevelWidth + (TreeLevelWidth - 9) / 2, row.Y + (row.Height - 9) / 2, 9, 9);
        }

        private Rectangle CellBounds(TreeListNode node, TreeListColumn column)
        {
            var cell = ColumnLefts().FirstOrDefault(c => c.Key == column);
            var row = RowBounds().FirstOrDefault(r => r.Key == node).Value;
            int indent = cell.Key != null && cell.Value == IndicatorWidth ? (node.Level + 1) * TreeLevelWidth : 0;
            return new Rectangle(cell.Value + indent, row.Y, column.Width - indent, row.Height);
        }

        public TreeListHitInfo CalcHitInfo(Point pt)
        {
            var hit = new TreeListHitInfo();
            if (pt.Y < BandPanelHeight)
            {
                var info = BandInfos().FirstOrDefault(b => b.Bounds.Contains(pt));
                if (info != null) { hit.Band = info.Band; hit.HitInfoType = info.Band == null ? HitInfoType.BandButton : HitInfoType.Band; }
                return hit;
            }
            var cell = ColumnLefts().FirstOrDefault(c => pt.X >= c.Value && pt.X < c.Value + c.Key.Width);
            hit.Column = cell.Key;
            if (pt.Y < HeaderHeight)
            {
                hit.HitInfoType = pt.X < IndicatorWidth ? HitInfoType.ColumnButton : cell.Key != null ? HitInfoType.Column : HitInfoType.None;
                return hit;
            }
            foreach (var row in RowBounds().Where(r => r.Value.Contains(pt)))
            {
                hit.Node = row.Key;
                if (pt.X < IndicatorWidth)
                    hit.HitInfoType = pt.Y >= row.Value.Bottom - EdgeHeight ? HitInfoType.RowIndicatorEdge : HitInfoType.RowIndicator;
                else if (cell.Key != null)
                    hit.HitInfoType = row.Key.HasChildren && cell.Value == IndicatorWidth && ButtonBounds(row.Key, cell.Value, row.Value).Contains(pt) ? HitInfoType.Button : HitInfoType.Cell;
            }
            return hit;
        }

        #endregion

        #region drawing

        protected virtual void RaiseCustomDrawBandHeader(CustomDrawBandHeaderEventArgs e) { }
        protected virtual void RaiseCustomDrawColumnHeader(CustomDrawColumnHeaderEventArgs e) { }
        protected virtual void RaiseCustomDrawNodeIndicator(CustomDrawNodeIndicatorEventArgs e) { }
        protected virtual void RaiseCustomDrawNodeIndent(CustomDrawNodeIndentEventArgs e) { }
        protected virtual void RaiseCustomDrawNodeButton(CustomDrawNodeButtonEventArgs e) { }
        protected virtual void RaiseCustomDrawNodeImages(CustomDrawNodeImagesEventArgs e) { }

        private static Color Or(Color color, Color fallback) { return color.IsEmpty ? fallback : color; }

        private static AppearanceObject Copy(AppearanceObject source)
        {
            var copy = new AppearanceObject { BackColor = source.BackColor, ForeColor = source.ForeColor, Font = source.Font };
            copy.TextOptions.HAlignment = source.TextOptions.HAlignment;
            return copy;
        }

        private static void DrawHeader(CustomDrawEventArgs e, string caption)
        {
            if (e.Handled) return;
            e.Painter.DrawObject(e.ObjectArgs);
            if (e.Appearance.TextOptions.HAlignment == HorzAlignment.Default) e.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            using (var format = e.Appearance.TextOptions.ToStringFormat())
                e.Painter.DrawCaption(e.ObjectArgs, caption ?? "", e.Appearance.Font, e.Appearance.GetForeBrush(e.Cache), e.Bounds, format);
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            using (var cache = new GraphicsCache(pe.Graphics))
            {
                foreach (var info in BandInfos())
                {
                    var e = new CustomDrawBandHeaderEventArgs(cache, info.Band == null ? Copy(Appearance.HeaderPanel) : info.Band.AppearanceHeader, info);
                    RaiseCustomDrawBandHeader(e);
                    DrawHeader(e, info.Band?.Caption);
                }
                var columns = ColumnLefts();
                if (OptionsView.ShowColumns)
                {
                    int y = BandPanelHeight;
                    var corner = new CustomDrawColumnHeaderEventArgs(cache, new Rectangle(0, y, IndicatorWidth, RowHeight), Copy(Appearance.HeaderPanel), null, "");
                    RaiseCustomDrawColumnHeader(corner);
                    DrawHeader(corner, corner.Caption);
                    foreach (var c in columns)
                    {
                        var e = new CustomDrawColumnHeaderEventArgs(cache, new Rectangle(c.Value, y, c.Key.Width, RowHeight), c.Key.AppearanceHeader, c.Key, c.Key.Caption);
                        RaiseCustomDrawColumnHeader(e);
                        DrawHeader(e, e.Caption);
                    }
                }
                foreach (var row in RowBounds()) DrawRow(cache, row.Key, row.Value, columns);
            }
        }

        /// <summary>
        /// Only the plus and minus button, text, grid lines and indicator are drawn here.
        /// TreeLineStyle never takes effect, so no tree lines appear, unlike DevExpress, which
        /// draws lines linking parent and child nodes in that style. The image area passed to the
        /// hook is zero pixels wide, so no node images take up room.
        /// </summary>
        private void DrawRow(GraphicsCache cache, TreeListNode node, Rectangle row, List<KeyValuePair<TreeListColumn, int>> columns)
        {
            var g = cache.Graphics;
            var look = node == _focusedNode ? Appearance.FocusedRow : node.Selected ? Appearance.SelectedRow : Appearance.Row;
            g.FillRectangle(cache.GetSolidBrush(Or(look.BackColor, BackColor)), Rectangle.FromLTRB(IndicatorWidth, row.Y, row.Right, row.Bottom));
            foreach (var c in columns)
            {
                var cell = new Rectangle(c.Value, row.Y, c.Key.Width, row.Height);
                if (c.Value == IndicatorWidth)
                {
                    int indent = (node.Level + 1) * TreeLevelWidth;
                    RaiseCustomDrawNodeIndent(new CustomDrawNodeIndentEventArgs(cache, new Rectangle(cell.X, cell.Y, indent, cell.Height), look, node));
                    if (node.HasChildren)
                    {
                        var button = new CustomDrawNodeButtonEventArgs(cache, ButtonBounds(node, cell.X, row), look, node);
                        RaiseCustomDrawNodeButton(button);
                        if (!button.Handled)
                        {
                            var b = button.Bounds;
                            g.DrawRectangle(cache.GetPen(Color.Gray), b);
                            g.DrawLine(cache.GetPen(Color.Black), b.X + 2, b.Y + 4, b.Right - 2, b.Y + 4);
                            if (!node.Expanded) g.DrawLine(cache.GetPen(Color.Black), b.X + 4, b.Y + 2, b.X + 4, b.Bottom - 2);
                        }
                    }
                    RaiseCustomDrawNodeImages(new CustomDrawNodeImagesEventArgs(cache, new Rectangle(cell.X + indent, cell.Y, 0, cell.Height), look, node));
                    cell = Rectangle.FromLTRB(cell.X + indent, cell.Y, cell.Right, cell.Bottom);
                }
                using (var format = c.Key.AppearanceCell.TextOptions.ToStringFormat())
                    g.DrawString(node.GetDisplayText(c.Key), c.Key.AppearanceCell.Font, cache.GetSolidBrush(Or(look.ForeColor, ForeColor)), Rectangle.Inflate(cell, -2, 0), format);
                if (OptionsView.ShowVertLines) g.DrawLine(cache.GetPen(Or(Appearance.VertLine.BackColor, Color.Silver)), cell.Right - 1, row.Y, cell.Right - 1, row.Bottom - 1);
            }
            if (OptionsView.ShowHorzLines) g.DrawLine(cache.GetPen(Or(Appearance.HorzLine.BackColor, Color.Silver)), IndicatorWidth, row.Bottom - 1, row.Right, row.Bottom - 1);
            if (IndicatorWidth == 0) return;
            var indicator = new CustomDrawNodeIndicatorEventArgs(cache, new Rectangle(0, row.Y, IndicatorWidth, row.Height), Copy(Appearance.HeaderPanel), node);
            RaiseCustomDrawNodeIndicator(indicator);
            if (indicator.Handled) return;
            indicator.Painter.DrawObject(indicator.ObjectArgs);
            if (node == _focusedNode)
            {
                int cy = row.Y + row.Height / 2;
                g.FillPolygon(Brushes.Black, new[] { new Point(4, cy - 4), new Point(8, cy), new Point(4, cy + 4) });
            }
        }

        #endregion

        #region editor

        protected virtual RepositoryItem GetColumnEditForEditing(TreeListColumn column, RepositoryItem editor) { return editor; }
        protected virtual void RaiseShownEditor() { }

        /// <summary>Opens an editor over the focused cell when the tree and the column allow editing.</summary>
        public void ShowEditor()
        {
            var node = _focusedNode;
            var column = _focusedColumn;
            if (ActiveEditor != null || node == null || column == null || !OptionsBehavior.Editable || !column.OptionsColumn.AllowEdit || column.ReadOnly)
                return;
            var item = GetColumnEditForEditing(column, column.ColumnEdit) ?? new RepositoryItemTextEdit();
            var editor = new BaseEdit(item) { Bounds = CellBounds(node, column) };
            editor.EditValue = GetNodeValue(node, column);
            editor.KeyHandler = RaiseEditorKeyDown;
            _editNode = node;
            _editColumn = column;
            ActiveEditor = editor;
            Controls.Add(editor);
            editor.Focus();
            RaiseShownEditor();
        }

        /// <summary>Closes the editor and writes its value to the cell it was opened on.</summary>
        public void CloseEditor()
        {
            var editor = ActiveEditor;
            if (editor == null) return;
            object value = editor.EditValue;
            HideEditor();
            SetNodeValue(_editNode, _editColumn, value, false);
        }

        /// <summary>Closes the editor and drops what was typed.</summary>
        public void HideEditor()
        {
            var editor = ActiveEditor;
            if (editor == null) return;
            ActiveEditor = null;
            bool hadFocus = editor.ContainsFocus;
            Controls.Remove(editor);
            editor.Dispose();
            if (hadFocus) Focus();
            Invalidate();
        }

        /// <summary>Enter closes the editor and, with EnterMovesNextColumn, moves on; Esc drops the edit.</summary>
        protected virtual void RaiseEditorKeyDown(KeyEventArgs e)
        {
            if (ActiveEditor == null) return;
            if (e.KeyCode == Keys.Escape) HideEditor();
            if (e.KeyCode != Keys.Return) return;
            CloseEditor();
            if (!OptionsNavigation.EnterMovesNextColumn) return;
            var columns = VisibleColumns;
            var next = columns.Skip(FocusedCellIndex + 1).FirstOrDefault(c => c.OptionsColumn.AllowFocus);
            if (next == null && OptionsNavigation.AutoMoveRowFocus && FocusedRowIndex + 1 < RowCount)
            {
                FocusedRowIndex++;
                next = columns.FirstOrDefault(c => c.OptionsColumn.AllowFocus);
            }
            if (next != null) FocusedColumn = next;
        }

        #endregion

        #region mouse and keys

        protected virtual void OnMouseWheelCore(MouseEventArgs e)
        {
            TopVisibleNodeIndex -= Math.Sign(e.Delta) * 3;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            OnMouseWheelCore(e);
        }

        private void FocusAndSelect(TreeListNode node, bool toggle)
        {
            FocusedNode = node;
            if (toggle) { node.Selected = !node.Selected; return; }
            Selection.Clear();
            Selection.Add(node);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left) return;
            CloseEditor();
            Focus();
            var hit = CalcHitInfo(e.Location);
            if (hit.HitInfoType == HitInfoType.Button) hit.Node.Expanded = !hit.Node.Expanded;
            else if (hit.HitInfoType == HitInfoType.ColumnButton) RaiseColumnButtonClick();
            else if (hit.Node != null && hit.HitInfoType != HitInfoType.RowIndicatorEdge)
            {
                // Only Ctrl toggles a node's selection in this stub; DevExpress also selects a
                // range of nodes when Shift is held with MultiSelect on.
                FocusAndSelect(hit.Node, OptionsSelection.MultiSelect && ModifierKeys == Keys.Control);
                if (hit.Column != null) FocusedColumn = hit.Column;
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (CalcHitInfo(e.Location).HitInfoType == HitInfoType.Cell) ShowEditor();
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
        }

        /// <summary>
        /// Only F2, Up and Down are handled here; DevExpress also answers keys such as Left, Right,
        /// Page Up, Page Down, Home and End for moving focus and for collapsing or expanding nodes.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.F2) ShowEditor();
            var next = e.KeyCode == Keys.Up ? _focusedNode?.PrevVisibleNode : e.KeyCode == Keys.Down ? _focusedNode?.NextVisibleNode : null;
            if (next != null) FocusAndSelect(next, false);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (char.IsControl(e.KeyChar) || ActiveEditor != null) return;
            ShowEditor();
            var box = ActiveEditor?.Inner as TextBox;
            if (box == null) return;
            box.Text = e.KeyChar.ToString();
            box.Select(1, 0);
        }

        #endregion
    }
}
