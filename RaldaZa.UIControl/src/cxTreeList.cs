/*
 * Extends the DevExpress TreeList so that cell values come from callbacks supplied by the caller,
 * painting is customised, and mouse, wheel and keyboard behaviour is reworked. Cell reads go
 * through GetNodeValue and RaiseCustomColumnDisplayText to OnGetNodeValue, and through
 * OnGetDisplayPrecision for numbers. Edits go through SetNodeValue to OnSetNodeValue after
 * OnFormatNodeValue has normalised decimal input. Band and node helpers walk the band tree or a
 * node's sibling collection to toggle visibility or edit state, or to reposition nodes. The wheel
 * handler steps the focus between LockFocusedNodeChanged and UnlockFocusedNodeChanged. A lazily
 * created Graphics and a lazily created timer are shared across calls and released in Dispose.
 */
namespace RaldaZa.UIControl
{
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraTreeList;
    using DevExpress.XtraTreeList.Columns;
    using DevExpress.XtraTreeList.Nodes;
    using DevExpress.XtraTreeList.ViewInfo;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using System.Timers;
    using System.Windows.Forms;

    /// <summary>
    /// Designer attributes place the control in the toolbox under its own tab and ask about docking
    /// when it is dropped on a form.
    /// </summary>
    [Description("星海树表控件."), Docking(DockingBehavior.Ask), ToolboxItem(true), ToolboxTabName("星海控件")]
    public class cxTreeList : TreeList
    {
        /// <summary>
        /// Backing flag for AllowAutoBestFitRows. RaiseCalcNodeHeight reads it directly to decide
        /// whether memo text is measured at all.
        /// </summary>
        private bool _AllowAutoBestFitRows;
        public bool AllowColumnsMove;
        public bool AllowColumnsResize;
        /// <summary>
        /// The find dialog is created on the first FindText call and reused afterwards, so the same
        /// instance keeps its last location between searches.
        /// </summary>
        private FindForm _FindTextForm;
        /// <summary>
        /// Nesting count for LockFocusedNodeChanged and UnlockFocusedNodeChanged. Any non-zero
        /// value makes IsDoFocusedNodeChangedLocked true, so each lock needs exactly one matching
        /// unlock.
        /// </summary>
        private int _focusedNodeChangedCounter;
        /// <summary>
        /// Node type that CreateNode instantiates. It stays null until it is set or first read, and
        /// at that point LeafType falls back to cxTreeListNode.
        /// </summary>
        private System.Type _LeafType;
        /// <summary>
        /// Set by a left press on the row indicator edge and cleared on mouse up. While it is set,
        /// OnMouseMove does not swap in the custom row-indicator cursor, so a row-height drag keeps
        /// its resize cursor.
        /// </summary>
        private bool _lMouseDownOnRowIndicatorEdge;
        /// <summary>
        /// Receives the node and the column's precision name and returns the number of decimal
        /// places to display. A negative return turns precision formatting off for that cell.
        /// </summary>
        [Description("节点的显示精度事件")]
        public Func<TreeListNode, string, int> OnGetDisplayPrecision;
        /// <summary>
        /// Optional colour for the indicator text. Without it, the appearance's fore brush is used.
        /// </summary>
        [Browsable(false), Description("得到固定列绘制的颜色")]
        public Func<TreeListNode, Color> OnGetIndicatorDrawedColor;
        /// <summary>
        /// Optional source of the indicator text. When it is null, the 1-based row number is drawn
        /// instead.
        /// </summary>
        [Browsable(false), Description("得到固定列绘制的文本")]
        public Func<TreeListNode, string> OnGetIndicatorDrawedString;
        /// <summary>
        /// Per-band bag of named extra values. Nothing in this class assigns it, so it stays null
        /// until a caller provides one.
        /// </summary>
        [NonSerialized, Browsable(false), Description("扩展属性")]
        public Dictionary<TreeListBand, Dictionary<string, object>> CustomTreeListBandExtAtt;
        private bool _CustomDrawTreeLine;
        private bool _CustomNodeIndicator;
        /// <summary>
        /// Graphics used only for measuring text in RaiseCalcNodeHeight. FixCreateTempGraphics
        /// creates it once and Dispose releases it.
        /// </summary>
        private Graphics _tempGraphics;
        public string XmlLayout;
        /// <summary>
        /// Number of visible rows moved per wheel notch. It starts at 5, matching the DefaultValue
        /// on VertScrollLineStep, so the designer does not serialise the default.
        /// </summary>
        private int _vertScrollLineStep = 5;

        /// <summary>
        /// Raised by DoFocusedNodeChanged with the control, the previously focused node and the
        /// newly focused node.
        /// </summary>
        [Description("节点的焦点改变事件")]
        public event Action<object, TreeListNode, TreeListNode> OnFocusedNodeChanged;

        /// <summary>
        /// Also raised for the synthetic wheel events that RaiseMouseWheelCoreEvent builds, so
        /// subscribers cannot tell a simulated notch from a real one.
        /// </summary>
        [Description("鼠标滚轮事件，只会在智能输入中被用到。")]
        public event EventHandler<MouseWheelEventArgs> OnMouseWheelScroll;

        /// <summary>
        /// Raised from GetColumnEditForEditing each time an editor is requested. It carries the
        /// focused node, the column and the column's combo editor when it has one.
        /// </summary>
        [Description("获取组合框下拉框项目的事件")]
        public event EventHandler<QueryCellOptionsValueEventArgs> OnQueryCellOptionsValue;

        /// <summary>
        /// Defaults are applied in a fixed order: column options, cursor flags, corner caption,
        /// grid line colours, the row highlight colours (only if no highlight colour was set), and
        /// then sizes and navigation.
        /// </summary>
        public cxTreeList()
        {
            this.AllowColumnsMove = true;
            this.AllowColumnsResize = true;
            this.CustomCursorOfRowIndicator = false;
            this.CustomCursorOfColumnButton = false;
            this.FixedColCaption = "序号";
            base.Appearance.HorzLine.BackColor = Color.Silver;
            base.Appearance.VertLine.BackColor = Color.Silver;
            // The column header menu is switched off only at run time, so it stays available in
            // the designer.
            if (!this.IsDesignMode)
            {
                base.OptionsMenu.EnableColumnMenu = false;
            }
            // The highlight colours are applied only when the back colours of all three row
            // appearances have all four ARGB components zero, which is how an unset Color reads. A
            // single colour set beforehand keeps all three as they are.
            if ((base.Appearance.HideSelectionRow.BackColor.A == 0) && (base.Appearance.HideSelectionRow.BackColor.R == 0) && (base.Appearance.HideSelectionRow.BackColor.G == 0) && (base.Appearance.HideSelectionRow.BackColor.B == 0)
                && (base.Appearance.SelectedRow.BackColor.A == 0) && (base.Appearance.SelectedRow.BackColor.R == 0) && (base.Appearance.SelectedRow.BackColor.G == 0) && (base.Appearance.SelectedRow.BackColor.B == 0)
                && (base.Appearance.FocusedRow.BackColor.A == 0) && (base.Appearance.FocusedRow.BackColor.R == 0) && (base.Appearance.FocusedRow.BackColor.G == 0) && (base.Appearance.FocusedRow.BackColor.B == 0))
            {
                // The same fixed highlight with black text is applied to hidden-selection,
                // selected and focused rows, so a selected row looks the same whether or not the
                // control has focus.
                base.Appearance.HideSelectionRow.BackColor = Color.FromArgb(0xd9, 0xe9, 0xfc);
                base.Appearance.HideSelectionRow.ForeColor = Color.Black;
                base.Appearance.SelectedRow.BackColor = Color.FromArgb(0xd9, 0xe9, 0xfc);
                base.Appearance.SelectedRow.ForeColor = Color.Black;
                base.Appearance.FocusedRow.BackColor = Color.FromArgb(0xd9, 0xe9, 0xfc);
                base.Appearance.FocusedRow.ForeColor = Color.Black;
            }
            // Row height, band panel row height and indicator width share 18 pixels.
            // RaiseCalcNodeHeight can still make rows taller when AllowAutoBestFitRows is on.
            base.RowHeight = 18;
            this.BandPanelRowHeight = 18;
            this.IndicatorWidth = 18;
            // With FixedNodeCellLine on, the indent, image and indicator painters each draw a
            // bottom line in every row.
            this.FixedNodeCellLine = true;
            base.OptionsView.ShowFirstLines = false;
            // Enter moves across columns and wraps to the next row at the end of a row.
            // RaiseEditorKeyDown replaces this with a row move when EnterMovesNextRow is set.
            base.OptionsNavigation.EnterMovesNextColumn = true;
            base.OptionsNavigation.AutoMoveRowFocus = true;
        }

        /// <summary>
        /// Turning this on switches off the control's own automatic node height and row resizing,
        /// so row height comes only from RaiseCalcNodeHeight. Turning it off again restores neither
        /// option.
        /// </summary>
        [Description("是否允许自动调整行高")]
        public bool AllowAutoBestFitRows
        {
            get
            {
                return this._AllowAutoBestFitRows;
            }
            set
            {
                this._AllowAutoBestFitRows = value;
                if (this._AllowAutoBestFitRows)
                {
                    base.OptionsBehavior.AutoNodeHeight = false;
                    base.OptionsBehavior.ResizeNodes = false;
                }
            }
        }

        /// <summary>
        /// When true, a left click on a column or band header toggles its editability in
        /// OnMouseDown. A blue header marks the read-only state.
        /// </summary>
        [Description("通过单击列标题改变整列的编辑状态")]
        public bool ChangeEditStateOnColHeaderClick
        {
            get;
            set;
        }

        [Browsable(false)]
        public object DataSourcePlus
        {
            get;
            set;
        }

        /// <summary>
        /// Read through GetDecimalsColumns, which a subclass in this assembly can override. A null
        /// or empty value turns off the decimal-point normalisation in OnFormatNodeValue.
        /// </summary>
        [Description("数字列名列表,如果是,则会做一些处理")]
        public string DecimalsColumns
        {
            get;
            set;
        }

        /// <summary>
        /// Drawn in the empty corner band and used as the column button caption. A null or empty
        /// value leaves both to the default painting.
        /// </summary>
        [Description("左上角的按钮的标题")]
        public string FixedColCaption
        {
            get;
            set;
        }

        /// <summary>
        /// Read by GetColumnEditForEditing to hide a combo's first button when the combo has no
        /// items.
        /// </summary>
        [Description("如果列表是空的,则不显示下拉列表")]
        public bool HideButtonWhenEmptyItems
        {
            get;
            set;
        }

        [Description("锁定自动按组条件控制列显示")]
        public bool KeepAutoControlColumnVisible
        {
            get;
            set;
        }

        [Description("列布局的名称")]
        public string LayoutName
        {
            get;
            set;
        }

        /// <summary>
        /// When true, Enter in an editor moves focus one row down and stops at the last row,
        /// instead of moving to the next column.
        /// </summary>
        [Description("回车跳到下一列")]
        public bool EnterMovesNextRow
        {
            get;
            set;
        }

        /// <summary>
        /// The type must derive from TreeListNode and have a constructor taking the node id and the
        /// owning collection, because CreateNode builds nodes by reflection with exactly those two
        /// arguments.
        /// </summary>
        [Browsable(false)]
        public System.Type LeafType
        {
            get
            {
                return this._LeafType ?? (this._LeafType = typeof(cxTreeListNode));
            }
            set
            {
                this._LeafType = value;
            }
        }

        [Description("自定义鼠标双击事件")]
        public EventHandler OnCustomDoubleClick
        {
            get;
            set;
        }

        /// <summary>
        /// When set, it supplies every cell value at run time. GetNodeValue asks for the edit state
        /// and RaiseCustomColumnDisplayText asks for the browse state.
        /// </summary>
        [Browsable(false), Description("取值事件")]
        public EventHandler<GetNodeValueEventArgs> OnGetNodeValue
        {
            get;
            set;
        }

        /// <summary>
        /// Receives each edited value at run time after OnFormatNodeValue has adjusted it.
        /// </summary>
        [Browsable(false), Description("设置值事件")]
        public EventHandler<SetNodeValueEventArgs> OnSetNodeValue
        {
            get;
            set;
        }

        /// <summary>
        /// True while any LockFocusedNodeChanged call still lacks its matching unlock. It is
        /// virtual, so a subclass can override it.
        /// </summary>
        protected virtual bool IsDoFocusedNodeChangedLocked
        {
            get
            {
                return this._focusedNodeChangedCounter != 0;
            }
        }

        /// <summary>
        /// Walks the band tree from the given band. Only leaf bands change, and in each leaf only
        /// the first column gets AllowEdit, so any further columns keep their state. The band
        /// header then turns black when editable or blue when read-only, and OnMouseDown reads that
        /// colour to toggle the band.
        /// </summary>
        public void ChangeBandEditable(TreeListBand band, bool editable)
        {
            // The delegate variable is declared before it is assigned so that the anonymous method
            // can call itself for child bands.
            Action<TreeListBand, bool> changeColumnEditState = null;
            changeColumnEditState = delegate (TreeListBand bandTarget, bool allowEdit) {
                if (bandTarget.Bands.Count == 0)
                {
                    if (bandTarget.Columns.Count >= 1)
                    {
                        TreeListColumn column = bandTarget.Columns[0];
                        column.OptionsColumn.AllowEdit = allowEdit;
                    }
                }
                else
                {
                    foreach (TreeListBand childBand in bandTarget.Bands)
                    {
                        changeColumnEditState(childBand, allowEdit);
                    }
                }
            };
            changeColumnEditState(band, editable);
            band.AppearanceHeader.ForeColor = editable ? Color.Black : Color.Blue;
        }

        /// <summary>
        /// Sets Visible on every band, at any depth, whose comma-separated CustomizationCaption
        /// contains the given caption. Each part is trimmed and compared without case, so a caption
        /// "A, b" matches "B". Bands with no matching part keep their state.
        /// </summary>
        public void ChangeBandsVisible(string customizationCaption, bool isVisible)
        {
            Action<TreeListBandCollection> forEach = null;
            forEach = delegate (TreeListBandCollection bands) {
                foreach (TreeListBand band in bands)
                {
                    if (!string.IsNullOrEmpty(band.CustomizationCaption))
                    {
                        foreach (string str in band.CustomizationCaption.Split(new char[] { ',' }))
                        {
                            if (str.Trim().ToUpper() == customizationCaption.ToUpper())
                            {
                                band.Visible = isVisible;
                            }
                        }
                    }
                    if (forEach != null)
                    {
                        // Child bands are visited whether or not the parent matched, so the
                        // children of a hidden band are still updated.
                        forEach(band.Bands);
                    }
                }
            };
            forEach(base.Bands);
        }

        /// <summary>
        /// Each filter is read at run time through its Name and Value members, which must bind to a
        /// string and a bool. Any exception, such as a member that does not bind, a value of the
        /// wrong type or a repeated Name, is swallowed. Bands already changed at that point stay
        /// changed.
        /// </summary>
        public void ChangeBandsVisible(params object[] filters)
        {
            try
            {
                Dictionary<string, bool> dicFilters = new Dictionary<string, bool>();
                foreach (object filter in filters)
                {
                    dynamic item = filter;
                    dicFilters.Add(item.Name, item.Value);
                }
                Action<TreeListBandCollection> forEach = null;
                forEach = delegate (TreeListBandCollection bands) {
                    foreach (TreeListBand band in bands)
                    {
                        if (!string.IsNullOrEmpty(band.CustomizationCaption))
                        {
                            // All matching captions of a band are combined: the first caption's
                            // match sets the value and later matches OR into it. For example,
                            // captions "A,B" with A false and B true make the band visible.
                            bool found = false;
                            bool visible = false;
                            string[] captions = band.CustomizationCaption.Split(new char[] { ',' });
                            for (int i = 0; i < captions.Length; i++)
                            {
                                foreach (KeyValuePair<string, bool> pair in dicFilters)
                                {
                                    if (captions[i].Trim().ToUpper() == pair.Key.Trim().ToUpper())
                                    {
                                        found = true;
                                        if (i == 0)
                                        {
                                            visible = pair.Value;
                                        }
                                        else
                                        {
                                            visible |= pair.Value;
                                        }
                                        break;
                                    }
                                }
                            }
                            // Bands whose captions match no filter keep their current visibility.
                            if (found)
                            {
                                band.Visible = visible;
                            }
                        }
                        if (forEach != null)
                        {
                            forEach(band.Bands);
                        }
                    }
                };
                forEach(base.Bands);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Uses the same matching rules as the overload that takes objects, but with typed pairs
        /// and without exception handling. A repeated key makes Dictionary.Add throw
        /// ArgumentException before any band is changed.
        /// </summary>
        public void ChangeBandsVisible(IEnumerable<KeyValuePair<string, bool>> filters)
        {
            Dictionary<string, bool> dicFilters = new Dictionary<string, bool>(filters.Count());
            foreach (KeyValuePair<string, bool> pair in filters)
            {
                dicFilters.Add(pair.Key, pair.Value);
            }
            Action<TreeListBandCollection> forEach = null;
            forEach = delegate (TreeListBandCollection bands) {
                foreach (TreeListBand band in bands)
                {
                    if (!string.IsNullOrEmpty(band.CustomizationCaption))
                    {
                        bool found = false;
                        bool visible = false;
                        string[] captions = band.CustomizationCaption.Split(new char[] { ',' });
                        for (int i = 0; i < captions.Length; i++)
                        {
                            foreach (KeyValuePair<string, bool> pair in dicFilters)
                            {
                                if (captions[i].Trim().ToUpper() == pair.Key.Trim().ToUpper())
                                {
                                    found = true;
                                    if (i == 0)
                                    {
                                        visible = pair.Value;
                                    }
                                    else
                                    {
                                        visible |= pair.Value;
                                    }
                                    break;
                                }
                            }
                        }
                        if (found)
                        {
                            band.Visible = visible;
                        }
                    }
                    if (forEach != null)
                    {
                        forEach(band.Bands);
                    }
                }
            };
            forEach(base.Bands);
        }

        /// <summary>
        /// The condition returns null to leave a band untouched, false to hide it and true to show
        /// it. A band shown this way that has children is visible only if at least one child ends
        /// up visible. For example, a parent returning true with two children returning false is
        /// hidden.
        /// </summary>
        public void ChangeBandsVisible(Func<TreeListBand, bool?> condition)
        {
            Func<TreeListBandCollection, bool> setBandsVisible = null;
            // Returns whether any band in the collection is visible afterwards, and the caller
            // uses that as the parent's visibility. Children of bands that are hidden or left
            // untouched are not visited.
            setBandsVisible = delegate (TreeListBandCollection bands) {
                bool anyVisible = false;
                foreach (TreeListBand band in bands)
                {
                    bool? result = condition(band);
                    if (!result.HasValue)
                    {
                        if (band.Visible)
                        {
                            anyVisible = true;
                        }
                    }
                    else if (result.Value)
                    {
                        if (band.Bands.Count <= 0)
                        {
                            band.Visible = true;
                            anyVisible = true;
                        }
                        else
                        {
                            band.Visible = setBandsVisible(band.Bands);
                            if (band.Visible)
                            {
                                anyVisible = true;
                            }
                        }
                    }
                    else
                    {
                        band.Visible = false;
                    }
                }
                return anyVisible;
            };
            setBandsVisible(base.Bands);
        }

        /// <summary>
        /// Matches the first column's FieldName against the given name, ignoring case, and recurses
        /// into child bands. A band whose first column has no field name is skipped with continue,
        /// and that also skips its child bands.
        /// </summary>
        public void ChangeBandsVisibleByName(string filename, bool isVisible)
        {
            Action<TreeListBandCollection> forEach = null;
            forEach = delegate (TreeListBandCollection bands) {
                foreach (TreeListBand band in bands)
                {
                    if (band.Columns.Count > 0)
                    {
                        if (string.IsNullOrEmpty(band.Columns[0].FieldName))
                        {
                            continue;
                        }
                        if (band.Columns[0].FieldName.ToUpper() == filename.ToUpper())
                        {
                            band.Visible = isVisible;
                        }
                    }
                    if (forEach != null)
                    {
                        forEach(band.Bands);
                    }
                }
            };
            forEach(base.Bands);
        }

        /// <summary>
        /// cnlmInc moves the node under its previous sibling, one level deeper; a node with no
        /// previous sibling stays where it is. cnlmDec lifts a non-root node into its grandparent's
        /// children, just after its former parent. Returns true only when a move happened.
        /// </summary>
        public bool ChangeNodeLevel(TreeListNode node, ChangeNodeLevelMode changeMode)
        {
            bool moved = false;
            if (node != null)
            {
                TreeListNode movedNode = node;
                switch (changeMode)
                {
                    case ChangeNodeLevelMode.cnlmInc:
                        {
                            TreeListNode prevNode = movedNode.PrevNode;
                            if (prevNode != null)
                            {
                                // MoveNode's result is returned as it is, so a refused move
                                // reports false.
                                moved = base.MoveNode(movedNode, prevNode);
                            }
                            break;
                        }
                    case ChangeNodeLevelMode.cnlmDec:
                        // Root nodes, at level 0, cannot go up a level, so nothing moves for them.
                        if (movedNode.Level > 0)
                        {
                            TreeListNode parentNode = movedNode.ParentNode;
                            TreeListNode targetNode = parentNode.ParentNode;
                            // The parent's index is read before the move, so index + 1 puts the
                            // node right after its old parent. For example, a parent at index 2
                            // sends the node to index 3.
                            int index = this.ObtainNodeIndex(parentNode);
                            int nodeIndex = index + 1;
                            // The index is set only after a successful move, and it then places
                            // the node among its new siblings.
                            if (base.MoveNode(movedNode, targetNode))
                            {
                                base.SetNodeIndex(movedNode, nodeIndex);
                                moved = true;
                            }
                        }
                        break;
                }
            }
            return moved;
        }

        public void DeselectAll()
        {
            base.Selection.Clear();
        }

        /// <summary>
        /// Raises OnFocusedNodeChanged directly. RaiseFocusedNodeChanged calls it after the base
        /// notification, and callers may also invoke it themselves.
        /// </summary>
        public void DoFocusedNodeChanged(TreeListNode srcNode, TreeListNode destNode)
        {
            if (this.OnFocusedNodeChanged != null)
            {
                this.OnFocusedNodeChanged(this, srcNode, destNode);
            }
        }

        /// <summary>
        /// Expands every collapsed ancestor from the parent up to the root, so that the node gets a
        /// row. This method does no scrolling itself.
        /// </summary>
        public void EnsureNodeVisible(TreeListNode node)
        {
            if (node != null)
            {
                for (TreeListNode parent = node.ParentNode; parent != null; parent = parent.ParentNode)
                {
                    if (!parent.Expanded)
                    {
                        parent.Expanded = true;
                    }
                }
            }
        }

        /// <summary>
        /// Shows the find dialog modally. The first time it is centred on screen and bound to this
        /// tree; later calls switch it to manual placement, so it reopens at its last location.
        /// </summary>
        public void FindText()
        {
            if (this._FindTextForm == null)
            {
                this._FindTextForm = new FindForm
                {
                    StartPosition = FormStartPosition.CenterScreen,
                    TreeView = this
                };
            }
            else
            {
                this._FindTextForm.StartPosition = FormStartPosition.Manual;
            }
            this._FindTextForm.ShowDialog();
        }

        public TreeListNode GetNodeByRowIndex(int index)
        {
            return base.GetNodeByVisibleIndex(index);
        }

        /// <summary>
        /// ignoreChildren drops any node that has a selected ancestor at any depth, so a selected
        /// subtree is returned only by its top node. reverse applies only together with sort.
        /// Without sort, the order is that of Selection.
        /// </summary>
        public virtual List<TreeListNode> GetSelectedNodes(bool ignoreChildren = false, bool sort = false, bool reverse = false)
        {
            List<TreeListNode> list = new List<TreeListNode>();
            if (sort)
            {
                // The keys are row indexes from GetRowIndexByNode, and SortedList.Add throws
                // ArgumentException if two nodes report the same index.
                SortedList<int, TreeListNode> sortedNodes = new SortedList<int, TreeListNode>();
                foreach (TreeListNode node in base.Selection)
                {
                    if (!ignoreChildren)
                    {
                        sortedNodes.Add(this.GetRowIndexByNode(node), node);
                    }
                    else if (!this.IsParentInSelection(node))
                    {
                        sortedNodes.Add(this.GetRowIndexByNode(node), node);
                    }
                }
                foreach (TreeListNode item in sortedNodes.Values)
                {
                    list.Add(item);
                }
                if (reverse)
                {
                    list.Reverse();
                }
            }
            else
            {
                foreach (TreeListNode selectedNode in base.Selection)
                {
                    if (!ignoreChildren)
                    {
                        list.Add(selectedNode);
                    }
                    else if (!this.IsParentInSelection(selectedNode))
                    {
                        list.Add(selectedNode);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Ignores null and hidden nodes. Otherwise it expands the ancestors, focuses the node and
        /// makes it the only selected node.
        /// </summary>
        public void LocateNode(TreeListNode node)
        {
            if ((node != null) && node.Visible)
            {
                this.EnsureNodeVisible(node);
                this.MoveFocusTo(node);
                base.Selection.Clear();
                node.Selected = true;
            }
        }

        /// <summary>
        /// Repositions a node within its own siblings: first, previous, next or last. Positions
        /// come from ObtainNodeIndex and ObtainSiblingNodesCount, and a move that would not change
        /// the position returns false. For example, with 4 siblings and the node at 1, snmmLast
        /// targets 3 and snmmPrev targets 0.
        /// </summary>
        public bool MoveNodeTo(TreeListNode movedNode, SiblingNodeMoveMode moveMode)
        {
            bool moved = false;
            if (movedNode != null)
            {
                bool canMove = false;
                int index = -1;
                int firstIndex = 0;
                int currentIndex = this.ObtainNodeIndex(movedNode);
                switch (moveMode)
                {
                    case SiblingNodeMoveMode.snmmFirst:
                        // A node already at index 0 cannot move toward the front, so snmmFirst and
                        // snmmPrev leave it alone.
                        if (currentIndex > firstIndex)
                        {
                            canMove = true;
                            index = 0;
                        }
                        break;

                    case SiblingNodeMoveMode.snmmPrev:
                        if (currentIndex > firstIndex)
                        {
                            canMove = true;
                            index = currentIndex - 1;
                        }
                        break;

                    case SiblingNodeMoveMode.snmmNext:
                        {
                            // A node already at the last index cannot move further back, so
                            // snmmNext and snmmLast leave it alone. A single sibling gives a last
                            // index of 0, so it never moves.
                            int lastIndex = this.ObtainSiblingNodesCount(movedNode) - 1;
                            if (currentIndex < lastIndex)
                            {
                                canMove = true;
                                index = currentIndex + 1;
                            }
                            break;
                        }
                    case SiblingNodeMoveMode.snmmLast:
                        {
                            int lastIndex = this.ObtainSiblingNodesCount(movedNode) - 1;
                            if (currentIndex < lastIndex)
                            {
                                canMove = true;
                                index = lastIndex;
                            }
                            break;
                        }
                    default:
                        break;
                }
                if (canMove)
                {
                    base.SetNodeIndex(movedNode, index);
                    moved = true;
                }
            }
            return moved;
        }

        /// <summary>
        /// A root node's siblings are the tree's own Nodes collection. Null input gives null.
        /// </summary>
        public TreeListNodes ObtainSiblingNodes(TreeListNode node)
        {
            TreeListNodes nodes = null;
            if (node != null)
            {
                if (node.ParentNode == null)
                {
                    return base.Nodes;
                }
                return node.ParentNode.Nodes;
            }
            return nodes;
        }

        /// <summary>
        /// Null input, or a null sibling collection, gives 0.
        /// </summary>
        public int ObtainSiblingNodesCount(TreeListNode node)
        {
            int count = 0;
            if (node != null)
            {
                TreeListNodes nodes = this.ObtainSiblingNodes(node);
                if (nodes != null)
                {
                    count = nodes.Count;
                }
            }
            return count;
        }

        /// <summary>
        /// Simulates one wheel notch at the current cursor position, converted to client
        /// coordinates by subtracting the control's screen origin. A delta of 120 is one standard
        /// notch and is positive for upward rotation. It calls OnMouseWheelCore directly, so
        /// subscribers and focus stepping behave as they do for a real wheel.
        /// </summary>
        public void RaiseMouseWheelCoreEvent(bool isRotatedUp)
        {
            Point point = base.PointToScreen(new Point(0, 0));
            int x = Cursor.Position.X - point.X;
            int y = Cursor.Position.Y - point.Y;
            int delta = isRotatedUp ? 120 : -120;
            MouseEventArgs e = new MouseEventArgs(MouseButtons.None, 0, x, y, delta);
            this.OnMouseWheelCore(e);
        }

        /// <summary>
        /// The selection is cleared first, so afterwards it holds exactly the nodes of the whole
        /// tree.
        /// </summary>
        public void SelectAll()
        {
            base.Selection.Clear();
            this.SelectItems(base.Nodes, true);
        }

        /// <summary>
        /// Virtual hook for the decimal column list. Being internal, it can only be overridden from
        /// this assembly.
        /// </summary>
        internal virtual string GetDecimalsColumns()
        {
            return this.DecimalsColumns;
        }

        /// <summary>
        /// Builds each node by reflection from LeafType with the arguments (nodeId, owner); tag is
        /// not passed. Any failure, such as a type without that constructor or one that does not
        /// derive from TreeListNode, returns null instead of throwing.
        /// </summary>
        protected override TreeListNode CreateNode(int nodeId, TreeListNodes owner, object tag)
        {
            try
            {
                return (TreeListNode)Activator.CreateInstance(this.LeafType, new object[] { nodeId, owner });
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// When disposing, releases the measuring Graphics and the select-all timer before the base
        /// disposes the control. The fields are set to null, so a second call skips them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this._tempGraphics != null)
                {
                    this._tempGraphics.Dispose();
                    this._tempGraphics = null;
                }
                // The timer is stopped before it is disposed, so it raises no further Elapsed
                // events.
                if (this._timer_editorselectall != null)
                {
                    this._timer_editorselectall.Stop();
                    this._timer_editorselectall.Dispose();
                    this._timer_editorselectall = null;
                }
                this.ClearNodeTags2();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// At run time with a handler, the handler's Val is the cell value in edit state, even when
        /// Val is null. The base value is used only without a handler or in design mode. A columnId
        /// that is not a TreeListColumn reaches the handler as null.
        /// </summary>
        protected override object GetNodeValue(TreeListNode node, object columnId)
        {
            if (!this.IsDesignMode && (this.OnGetNodeValue != null))
            {
                GetNodeValueEventArgs e = new GetNodeValueEventArgs(node, columnId as TreeListColumn, TreeCellState.tcsEdit);
                this.OnGetNodeValue(this, e);
                return e.Val;
            }
            return base.GetNodeValue(node, columnId);
        }

        /// <summary>
        /// Walks up recursively and returns true at the first selected ancestor. Root nodes and
        /// null give false.
        /// </summary>
        protected bool IsParentInSelection(TreeListNode node)
        {
            bool inSelection = false;
            if (node != null)
            {
                TreeListNode parentNode = node.ParentNode;
                if (parentNode != null)
                {
                    if (parentNode.Selected)
                    {
                        inSelection = true;
                    }
                    else
                    {
                        inSelection = this.IsParentInSelection(parentNode);
                    }
                }
            }
            return inSelection;
        }

        /// <summary>
        /// Base handling runs first. At run time, this method then reacts to left clicks on the
        /// indicator edge, the band button and column or band headers, and to right clicks on
        /// cells.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (!this.IsDesignMode && ((e.Button == MouseButtons.Left) || (e.Button == MouseButtons.Right)))
            {
                TreeListHitInfo info = base.CalcHitInfo(e.Location);
                if (info != null)
                {
                    switch (e.Button)
                    {
                        case MouseButtons.Left:
                            switch (info.HitInfoType)
                            {
                                case HitInfoType.RowIndicatorEdge:
                                    // The flag is kept until OnMouseUp, so OnMouseMove does not
                                    // replace the resize cursor during the drag.
                                    this._lMouseDownOnRowIndicatorEdge = true;
                                    break;

                                case HitInfoType.BandButton:
                                    if (base.OptionsSelection.MultiSelect)
                                    {
                                        this.SelectAll();
                                    }
                                    break;

                                case HitInfoType.Column:
                                    if ((info.Column != null) && this.ChangeEditStateOnColHeaderClick)
                                    {
                                        Action<TreeListColumn, bool> changeColumnEditState = (col, allowEdit) => col.OptionsColumn.AllowEdit = allowEdit;
                                        // The header fore colour is the only record of the
                                        // column's state: blue means AllowEdit was turned off
                                        // here. Each click therefore flips between blue and
                                        // read-only, and black and editable.
                                        if (info.Column.AppearanceHeader.ForeColor != Color.Blue)
                                        {
                                            info.Column.AppearanceHeader.ForeColor = Color.Blue;
                                            changeColumnEditState(info.Column, false);
                                        }
                                        else
                                        {
                                            info.Column.AppearanceHeader.ForeColor = Color.Black;
                                            changeColumnEditState(info.Column, true);
                                        }
                                    }
                                    break;

                                case HitInfoType.Band:
                                    if ((info.Band != null) && this.ChangeEditStateOnColHeaderClick)
                                    {
                                        // A blue band header means the band is currently
                                        // read-only, so passing "is blue" as the new editable
                                        // state unlocks it, and any other colour locks it.
                                        this.ChangeBandEditable(info.Band, info.Band.AppearanceHeader.ForeColor == Color.Blue);
                                    }
                                    break;
                            }
                            break;

                        case MouseButtons.Right:
                            {
                                HitInfoType hitInfoType = info.HitInfoType;
                                // Right clicks anywhere other than on a node's cell end here and
                                // leave focus and selection alone.
                                if ((hitInfoType != HitInfoType.Cell) || (info.Node == null))
                                {
                                    return;
                                }
                                // Right-clicking an unselected node replaces the selection with
                                // that node. Right-clicking a node that is already selected keeps
                                // the multi-selection and only moves focus. Right-clicking the
                                // focused node changes nothing.
                                if (info.Node != this.FocusedNode)
                                {
                                    if (!info.Node.Selected)
                                    {
                                        this.DeselectAll();
                                    }
                                    this.FocusedNode = info.Node;
                                    this.FocusedNode.Selected = true;
                                }
                                return;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the cursor by hit zone: the custom row-indicator cursor, the custom
        /// column-button cursor when multi-select is on, or the vertical resize cursor on the
        /// indicator edge when rows can be resized. Each custom cursor is applied only when its
        /// resource is non-null.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!this.IsDesignMode)
            {
                TreeListHitInfo info = base.CalcHitInfo(e.Location);
                if (info != null)
                {
                    switch (info.HitInfoType)
                    {
                        case HitInfoType.RowIndicator:
                            if (this.CustomCursorOfRowIndicator)
                            {
                                if (!this._lMouseDownOnRowIndicatorEdge && ((DraleViaResUtils.Cursor8010 != null) && (base.Cursor != DraleViaResUtils.Cursor8010)))
                                {
                                    base.Cursor = DraleViaResUtils.Cursor8010;
                                }
                                return;
                            }
                            // With the row-indicator option off, a column-button cursor left over
                            // from the button zone is reset here.
                            if (base.Cursor == DraleViaResUtils.Cursor8014)
                            {
                                base.Cursor = Cursors.Default;
                            }
                            return;

                        case HitInfoType.ColumnButton:
                            if (!this.CustomCursorOfColumnButton || !base.OptionsSelection.MultiSelect)
                            {
                                if (base.Cursor == DraleViaResUtils.Cursor8010)
                                {
                                    base.Cursor = Cursors.Default;
                                }
                            }
                            else if ((DraleViaResUtils.Cursor8014 != null) && (base.Cursor != DraleViaResUtils.Cursor8014))
                            {
                                base.Cursor = DraleViaResUtils.Cursor8014;
                            }
                            return;

                        case HitInfoType.BandButton:
                            if (!this.CustomCursorOfColumnButton || !base.OptionsSelection.MultiSelect)
                            {
                                if (base.Cursor == DraleViaResUtils.Cursor8010)
                                {
                                    base.Cursor = Cursors.Default;
                                }
                            }
                            else if ((DraleViaResUtils.Cursor8014 != null) && (base.Cursor != DraleViaResUtils.Cursor8014))
                            {
                                base.Cursor = DraleViaResUtils.Cursor8014;
                            }
                            return;

                        case HitInfoType.RowIndicatorEdge:
                            if (!base.OptionsBehavior.AutoNodeHeight && base.OptionsBehavior.ResizeNodes)
                            {
                                base.Cursor = Cursors.SizeNS;
                            }
                            return;
                    }
                    // Any other zone resets a custom or resize cursor that this handler may have
                    // set, so the cursor does not stay changed after leaving its zone.
                    if (((this.CustomCursorOfRowIndicator && (DraleViaResUtils.Cursor8010 != null)) && (base.Cursor == DraleViaResUtils.Cursor8010)) || ((this.CustomCursorOfColumnButton && (DraleViaResUtils.Cursor8014 != null)) && (base.Cursor == DraleViaResUtils.Cursor8014)) || (!base.OptionsBehavior.AutoNodeHeight && (base.Cursor == Cursors.SizeNS)))
                    {
                        base.Cursor = Cursors.Default;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the edge flag after the base handling, which ends any row-height drag.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!this.IsDesignMode && this._lMouseDownOnRowIndicatorEdge)
            {
                this._lMouseDownOnRowIndicatorEdge = false;
            }
        }

        /// <summary>
        /// Wheel handling replaces the base scroll: the wheel moves the focused node by up to
        /// VertScrollLineStep visible rows and scrolls the view so the focused row keeps its screen
        /// offset.
        /// </summary>
        protected override void OnMouseWheelCore(MouseEventArgs e)
        {
            // Subscribers to OnMouseWheelScroll see the wheel first and can set Cancel to stop all
            // movement below.
            MouseWheelEventArgs args = new MouseWheelEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta, false);
            if (this.OnMouseWheelScroll != null)
            {
                this.OnMouseWheelScroll(this, args);
            }
            if (!args.Cancel)
            {
                // When an editor was open, the wheel only closes it and moves one row, so a user
                // editing a cell does not jump several rows at once.
                bool editorClosed = false;
                if (base.ActiveEditor != null)
                {
                    this.CloseEditor();
                    editorClosed = true;
                }
                // With no focused node, the wheel does nothing beyond closing an open editor.
                TreeListNode focusedNode = base.FocusedNode;
                TreeListNode targetNode = null;
                if (focusedNode != null)
                {
                    // Focus-change notifications are held back while stepping; the counter must be
                    // decremented in the finally block or IsDoFocusedNodeChangedLocked stays true.
                    this.LockFocusedNodeChanged();
                    try
                    {
                        TreeListNode nextNode;
                        // With a step of 0 or less the loop does not run and the target is the
                        // focused node itself, so nothing moves.
                        int steps = editorClosed ? 1 : this._vertScrollLineStep;
                        TreeListNode currentNode = focusedNode;
                        for (int i = 0; i < steps; i++)
                        {
                            if (e.Delta > 0)
                            {
                                nextNode = currentNode.PrevVisibleNode;
                            }
                            else
                            {
                                nextNode = currentNode.NextVisibleNode;
                            }
                            // Stepping stops early at the first or last visible node, so a wheel
                            // turn near an end moves fewer rows than the step.
                            if (nextNode == null)
                            {
                                break;
                            }
                            currentNode = nextNode;
                        }
                        targetNode = currentNode;
                        // The offset is the focused row's distance from the top row; for example a
                        // focused row 10 with top row 4 gives 6, and after moving to row 15 the
                        // top becomes 9.
                        int offset = this.FocusedRowIndex - base.TopVisibleNodeIndex;
                        // When the focused row is already the top row (offset 0) the top index is
                        // left to the control.
                        if (offset > 0)
                        {
                            int topIndex = base.GetVisibleIndexByNode(targetNode) - offset;
                            // Near the start the computed top index can go negative, so it is
                            // clamped to the first row.
                            if (topIndex < 0)
                            {
                                topIndex = 0;
                            }
                            base.TopVisibleNodeIndex = topIndex;
                        }
                    }
                    finally
                    {
                        this.UnlockFocusedNodeChanged();
                        // The focus is set after unlocking so that the change raises the usual
                        // focus-changed notifications exactly once.
                        if ((targetNode != null) && (targetNode != base.FocusedNode))
                        {
                            base.FocusedNode = targetNode;
                            // After a wheel move exactly one node is selected, the newly focused
                            // one.
                            this.DeselectAll();
                            base.FocusedNode.Selected = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Auto row height only grows rows for visible memo columns; other editors keep the height
        /// given by the control.
        /// </summary>
        protected override void RaiseCalcNodeHeight(TreeListNode node, ref int nodeHeight)
        {
            if (this._AllowAutoBestFitRows)
            {
                this.FixCreateTempGraphics();
                int height = nodeHeight;
                // Rows are given at least 21 pixels in height before any measuring.
                if (height < 21)
                {
                    height = 21;
                }
                for (int i = 0; i < base.Columns.Count; i++)
                {
                    TreeListColumn column = base.Columns[i];
                    if ((column != null) && column.Visible)
                    {
                        // Columns with a visible index of 1000 or more are skipped along with
                        // hidden ones.
                        if ((column.VisibleIndex < 0) || (column.VisibleIndex >= 1000))
                        {
                            continue;
                        }
                        if (!(column.ColumnEdit is RepositoryItemMemoEdit))
                        {
                            continue;
                        }
                        // The display text, not the raw value, is measured, so the column's
                        // formatting affects the row height.
                        string displayText = node.GetDisplayText(column);
                        if (string.IsNullOrEmpty(displayText))
                        {
                            continue;
                        }
                        // Texts longer than 10000 characters are not measured, which keeps one
                        // huge cell from stalling the layout.
                        if (displayText.Length > 10000)
                        {
                            continue;
                        }
                        try
                        {
                            // Text is measured at the column width with a reused Graphics, so
                            // wrapped lines add height; a failed measurement leaves the height
                            // unchanged.
                            Size size = this._tempGraphics.MeasureString(displayText, base.Appearance.Row.Font, column.Width, StringFormat.GenericTypographic).ToSize();
                            // Five pixels of padding are added to the measured text height; a
                            // 32-pixel text gives a 37-pixel row.
                            int textHeight = size.Height + 5;
                            if (textHeight > height)
                            {
                                height = textHeight;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                // With the option on, the result is at least 21 and otherwise the tallest measured
                // memo text plus padding. With the option off, nodeHeight is returned unchanged.
                nodeHeight = height;
            }
        }

        /// <summary>
        /// The base handling is not called. At run time, a click on the column button selects the
        /// whole tree when multi-select is on and does nothing otherwise; in design mode it does
        /// nothing.
        /// </summary>
        protected override void RaiseColumnButtonClick()
        {
            if (!this.IsDesignMode)
            {
                if (base.OptionsSelection.MultiSelect)
                {
                    this.SelectAll();
                }
            }
        }

        /// <summary>
        /// Display text comes from the precision callback first and from OnGetNodeValue second; the
        /// base text is kept when neither one applies.
        /// </summary>
        protected override string RaiseCustomColumnDisplayText(CustomColumnDisplayTextEventArgs e)
        {
            // The base text is computed first and kept unless one of the paths below replaces it.
            string text = base.RaiseCustomColumnDisplayText(e);
            if (!this.IsDesignMode)
            {
                bool formatted = false;
                if ((this.OnGetDisplayPrecision != null) && (e.Value != null))
                {
                    // Parsing uses the current culture. For example, the value 2.5 gives "2.5",
                    // which parses, while a text such as "abc" skips to the OnGetNodeValue path.
                    string valueText = e.Value.ToString();
                    double number;
                    // Precision formatting only applies to values whose string form parses as a
                    // double.
                    if (double.TryParse(valueText, out number))
                    {
                        // The precision name comes from the extended attributes registered for the
                        // column's Name. Columns without such attributes, or with an empty
                        // precision name, show the base text or the OnGetNodeValue text.
                        TreeListExHelper exHelper = TreeListExUtils.GetExHelper(this);
                        if (exHelper != null)
                        {
                            ColumnExtAttr extAttr = exHelper.GetExtAttr(e.Column.Name);
                            if ((extAttr != null) && !string.IsNullOrEmpty(extAttr.PrecisionName))
                            {
                                int precision = this.OnGetDisplayPrecision(e.Node, extAttr.PrecisionName);
                                // A negative precision means no precision formatting, so the value
                                // falls through to the OnGetNodeValue path.
                                if (precision >= 0)
                                {
                                    // The format string has one zero per decimal place; a
                                    // precision of 3 gives "0.000", so 2.5 is shown as "2.500",
                                    // and a precision of 0 gives "0", which rounds to a whole
                                    // number.
                                    string format = (precision == 0) ? "0" : ("0." + "0".RepeatString(precision));
                                    // ToString with a custom format uses the current culture, so
                                    // the decimal separator follows the user's settings.
                                    text = number.ToString(format);
                                    formatted = true;
                                }
                            }
                        }
                    }
                }
                // Runs whenever precision formatting did not apply, including non-numeric values,
                // missing precision names and negative precision.
                if (!formatted && (this.OnGetNodeValue != null))
                {
                    // Browse state is passed here, unlike the edit state used by GetNodeValue, so
                    // handlers can return a different value for display.
                    GetNodeValueEventArgs valueArgs = new GetNodeValueEventArgs(e.Node, e.Column, TreeCellState.tcsBrowse);
                    this.OnGetNodeValue(this, valueArgs);
                    if (valueArgs.Val != null)
                    {
                        // The handler's value is formatted with the column's own format settings.
                        // A null Val keeps the text computed earlier.
                        text = e.Column.Format.GetDisplayText(valueArgs.Val);
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// Only calls the base, so behaviour matches TreeList.
        /// </summary>
        protected override void RaiseFocusedColumnChanged(int newVisibleIndex, int oldVisibleIndex)
        {
            base.RaiseFocusedColumnChanged(newVisibleIndex, oldVisibleIndex);
        }

        /// <summary>
        /// Column errors are cleared on every focus change, even when notifications are locked
        /// during wheel stepping.
        /// </summary>
        protected override void RaiseFocusedNodeChanged(TreeListNode oldNode, TreeListNode newNode)
        {
            this.ClearColumnErrors();
            // The base lock flag, not the counter used by LockFocusedNodeChanged, decides whether
            // focus notifications go out.
            if (!base.IsFocusedNodeChangedLocked)
            {
                base.RaiseFocusedNodeChanged(oldNode, newNode);
                // OnFocusedNodeChanged is not raised during initialization or when focus moves to
                // no node.
                if (!base.IsIniting && (newNode != null))
                {
                    this.DoFocusedNodeChanged(oldNode, newNode);
                }
            }
        }

        /// <summary>
        /// With includeChilds, every level of descendants is added to the selection by recursion,
        /// including nodes under collapsed parents.
        /// </summary>
        protected virtual void SelectItems(TreeListNodes nodes, bool includeChilds = true)
        {
            // Without includeChilds, only the nodes of the given collection are added, not their
            // children.
            if (!includeChilds)
            {
                base.Selection.Add((IEnumerable)nodes);
            }
            else
            {
                Action<IEnumerable> selAction = null;
                selAction = listNodes =>
                {
                    base.Selection.Add(listNodes);
                    foreach (TreeListNode node in listNodes)
                    {
                        // Recursion goes into the children of every node, so recursion depth grows
                        // with tree depth.
                        selAction(node.Nodes);
                    }
                };
                selAction(nodes);
            }
        }

        /// <summary>
        /// At run time values go only to OnSetNodeValue, and with no handler an edit is dropped;
        /// the base storage is used only in design mode.
        /// </summary>
        protected override void SetNodeValue(TreeListNode node, object columnId, object val, bool initEdit)
        {
            if (!this.IsDesignMode)
            {
                if (this.OnSetNodeValue != null)
                {
                    // Decimal-column values have the full-width period replaced before they are
                    // passed on to the handler.
                    this.OnFormatNodeValue(columnId as TreeListColumn, ref val);
                    // A columnId that is not a TreeListColumn reaches both calls as null, and
                    // OnFormatNodeValue then leaves the value unchanged.
                    this.OnSetNodeValue(this, new SetNodeValueEventArgs(node, columnId as TreeListColumn, val));
                }
            }
            else
            {
                base.SetNodeValue(node, columnId, val, initEdit);
            }
        }

        /// <summary>
        /// Each call must be paired with UnlockFocusedNodeChanged. Calls may nest, and every nested
        /// lock needs its own unlock.
        /// </summary>
        private void LockFocusedNodeChanged()
        {
            this._focusedNodeChangedCounter++;
        }

        /// <summary>
        /// Skips null and the node that is already focused, so no redundant focus change is raised.
        /// </summary>
        private void MoveFocusTo(TreeListNode destinationNode)
        {
            if ((destinationNode != null) && (destinationNode != base.FocusedNode))
            {
                base.FocusedNode = destinationNode;
            }
        }

        /// <summary>
        /// DecimalsColumns is matched with a substring test, so a field name that appears anywhere
        /// inside the list string counts as a decimal column.
        /// </summary>
        private void OnFormatNodeValue(TreeListColumn treeListColumn, ref object val)
        {
            if ((treeListColumn != null) && (val != null))
            {
                string decimalsColumns = this.GetDecimalsColumns();
                if (!string.IsNullOrEmpty(decimalsColumns) && decimalsColumns.Contains(treeListColumn.FieldName))
                {
                    // Only values whose text contains the full-width period are replaced, and
                    // those become strings. Other values keep their type: a decimal stays a
                    // decimal, while "3。5" becomes "3.5".
                    string str = val.ToString();
                    if (str.Contains("。"))
                    {
                        str = str.Replace("。", ".");
                        val = str;
                    }
                }
            }
        }

        /// <summary>
        /// Undoes one LockFocusedNodeChanged call.
        /// </summary>
        private void UnlockFocusedNodeChanged()
        {
            this._focusedNodeChangedCounter--;
        }

        /// <summary>
        /// Selecting all text is delayed by 150 ms on a timer thread, and the action is marshalled
        /// back with Invoke because the editor can only be touched on the UI thread.
        /// </summary>
        private void TryDelayActiveEditorSelectAll()
        {
            // Nothing is scheduled while the control is disposing or already disposed.
            if (!this.Disposing && !base.IsDisposed)
            {
                Action act = delegate
                {
                    // The editor is checked again when the timer fires, because it may have closed
                    // during the delay.
                    if (base.ActiveEditor != null && base.ActiveEditor.CanFocus)
                    {
                        base.ActiveEditor.Focus();
                        base.ActiveEditor.SelectAll();
                    }
                };

                if (_timer_editorselectall == null)
                {
                    // The timer is created on the first request and reused for every later one.
                    // Dispose stops and releases it.
                    _timer_editorselectall = new System.Timers.Timer();
                    _timer_editorselectall.Enabled = false;
                    _timer_editorselectall.Elapsed += delegate(object sender, ElapsedEventArgs args)
                    {
                        // The timer is disabled first so each shown editor triggers a single
                        // select-all; while it is still pending, further requests are folded into
                        // that one.
                        _timer_editorselectall.Enabled = false;
                        // Invoke blocks the timer thread until the action has run on the UI
                        // thread.
                        this.Invoke(act);
                    };
                    _timer_editorselectall.Interval = 150;
                }

                if (!_timer_editorselectall.Enabled)
                {
                    _timer_editorselectall.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Shared centred format for the corner caption and the expand-button sign. Character
        /// trimming cuts text that does not fit the bounds.
        /// </summary>
        private readonly StringFormat _fixedBandStringFormat = new StringFormat
        {
            Alignment = StringAlignment.Center,
            LineAlignment = StringAlignment.Center,
            Trimming = StringTrimming.Character
        };

        private System.Timers.Timer _timer_editorselectall = null;

        /// <summary>
        /// After the base shown-editor handling, schedules the delayed select-all when the
        /// AutoSelectAllInEditor option asks for it.
        /// </summary>
        protected override void RaiseShownEditor()
        {
            base.RaiseShownEditor();

            if (this.OptionsBehavior.AutoSelectAllInEditor && this.ActiveEditor != null)
            {
                this.TryDelayActiveEditorSelectAll();
            }
        }

        /// <summary>
        /// Enter either moves to the next row or, when it moves to the next column, makes the next
        /// read-only or non-editable column unfocusable for the duration of the base key handling.
        /// </summary>
        protected override void RaiseEditorKeyDown(KeyEventArgs e)
        {
            // Columns whose AllowFocus is switched off here are collected so the finally block can
            // switch it back on even if the base handling throws.
            List<TreeListColumn> list = null;
            try
            {
                if (e.KeyData == Keys.Return)
                {
                    if (this.EnterMovesNextRow)
                    {
                        // For example, focus on row 4 of 10 moves to row 5, while on the last row
                        // Enter leaves the row unchanged here.
                        int index = this.FocusedRowIndex + 1;
                        if (index < this.RowCount)
                        {
                            this.FocusedRowIndex = index;
                        }
                    }
                    else
                    {
                        // For example, with five visible columns, focus on the third examines the
                        // fourth, and focus on the fifth wraps to the first.
                        int index = this.FocusedCellIndex + 1;
                        // Past the last visible column the search wraps back to the first column.
                        if (index > (this.VisibleColumns.Count - 1))
                        {
                            index = 0;
                        }
                        list = new List<TreeListColumn>();
                        for (int j = index; j < this.VisibleColumns.Count; j++)
                        {
                            // Only the column at index is examined, whatever the value of j, so at
                            // most the one column right after the focused cell is skipped.
                            TreeListColumn nextColumn = this.VisibleColumns[index];
                            // A column is blocked only if it can take focus now but is not
                            // editable or is read-only. Its AllowFocus is off just for the base
                            // call that follows.
                            if (nextColumn.OptionsColumn.AllowFocus && (!nextColumn.OptionsColumn.AllowEdit || nextColumn.ReadOnly))
                            {
                                nextColumn.OptionsColumn.AllowFocus = false;
                                list.Add(nextColumn);
                                break;
                            }
                        }
                    }
                }
                // The base key handling runs for every key. For Enter, it runs while the blocked
                // column cannot take focus.
                base.RaiseEditorKeyDown(e);
            }
            finally
            {
                if ((list != null) && list.Any())
                {
                    foreach (TreeListColumn column in list)
                    {
                        column.OptionsColumn.AllowFocus = true;
                    }
                }
            }
        }

        private StringFormat _fixedBandStringFormat1 = new StringFormat
        {
            Alignment = StringAlignment.Center,
            LineAlignment = StringAlignment.Near,
            Trimming = StringTrimming.None
        };
        /// <summary>
        /// Handlers of OnQueryCellOptionsValue can fill the combo items or supply a different
        /// combo; the one returned by the handler becomes the editor used.
        /// </summary>
        protected override RepositoryItem GetColumnEditForEditing(TreeListColumn column, RepositoryItem editor)
        {
            // The base choice of editor is the default result and is returned unchanged when there
            // is no handler.
            RepositoryItem columnEditForEditing = base.GetColumnEditForEditing(column, editor);
            if (this.OnQueryCellOptionsValue != null)
            {
                // editor is the column's repository item. When it is not a combo, the handler
                // receives a null combo and can still supply its own.
                RepositoryItemComboBox comboEditor = editor as RepositoryItemComboBox;
                try
                {
                    if (comboEditor != null)
                    {
                        // BeginInit and EndInit are paired on the original combo so that item
                        // changes from the handler are applied as one batch.
                        comboEditor.BeginInit();
                    }
                    RepositoryItemComboBox comboBoxEdit = comboEditor;
                    QueryCellOptionsValueEventArgs e = new QueryCellOptionsValueEventArgs(base.FocusedNode, column, comboBoxEdit);
                    this.OnQueryCellOptionsValue(this, e);
                    if (e.CellEditor != null)
                    {
                        columnEditForEditing = e.CellEditor;
                        comboBoxEdit = e.CellEditor;
                    }
                    if (comboBoxEdit != null)
                    {
                        // With HideButtonWhenEmptyItems, a combo that has no items gets its first
                        // button hidden; the first button is assumed to exist.
                        if (this.HideButtonWhenEmptyItems && (comboBoxEdit.Items.Count == 0))
                        {
                            comboBoxEdit.Buttons[0].Visible = false;
                        }
                        else
                        {
                            // Otherwise the first button is made visible again, which undoes an
                            // earlier hide on a reused combo.
                            comboBoxEdit.Buttons[0].Visible = true;
                        }
                    }
                }
                finally
                {
                    if (comboEditor != null)
                    {
                        // EndInit runs in finally, so a throwing handler still ends the batch on
                        // the original combo. A replacement combo returned by the handler is not
                        // wrapped in BeginInit and EndInit.
                        comboEditor.EndInit();
                    }
                }
            }
            return columnEditForEditing;
        }


        /// <summary>
        /// Indicator text is the caller's string when OnGetIndicatorDrawedString is set, and
        /// otherwise the 1-based row number; with no text the default painting is used.
        /// </summary>
        private void DoCustomDrawNodeIndicator(CustomDrawNodeIndicatorEventArgs e)
        {
            if (this.FixedNodeCellLine || (base.OptionsView.ShowHorzLines && !base.OptionsView.ShowVertLines))
            {
                this.FixedDrawNodeCellBottomLine(e);
            }
            string text = null;
                // Text is produced only with AllowCustomDrawIndicatorText. Otherwise nothing is
                // drawn here and e.Handled stays false.
                if (this.AllowCustomDrawIndicatorText)
                {
                    if (this.OnGetIndicatorDrawedString != null)
                    {
                        text = this.OnGetIndicatorDrawedString(e.Node);
                    }
                    else
                    {
                        int rowNumber = this.GetRowIndexByNode(e.Node) + 1;
                        text = rowNumber.ToString();
                    }
                }
                if (!string.IsNullOrEmpty(text))
                {
                    // The default indicator is painted first and the text is drawn over it.
                    e.Painter.DrawObject(e.ObjectArgs);
                }
                if (!string.IsNullOrEmpty(text))
                {
                    Rectangle rect = Rectangle.Inflate(e.Bounds, -2, 0);
                    // Shrinking by 2 pixels on each side and then shifting 4 pixels right nudges
                    // the text to the right of the indicator arrow.
                    rect.Offset(4, 0);
                    using (StringFormat format = new StringFormat())
                    {
                        format.Alignment = StringAlignment.Center;
                        format.LineAlignment = StringAlignment.Center;
                        // A new brush is created for the callback's colour and disposed after
                        // drawing. Without the callback the appearance brush is used, and the
                        // using block has nothing to dispose.
                        using (Brush colorBrush = this.OnGetIndicatorDrawedColor == null ? null : new SolidBrush(this.OnGetIndicatorDrawedColor(e.Node)))
                        {
                            e.Painter.DrawCaption(e.ObjectArgs, text, e.Appearance.Font, colorBrush ?? e.Appearance.GetForeBrush(e.Cache), rect, format);
                        }
                    }
                    // Marking the event handled keeps the default indicator painting from running
                    // over the text.
                    e.Handled = true;
                }
        }
        /// <summary>
        /// Tree lines are drawn per ancestor level: a full vertical line where that ancestor has a
        /// following sibling, and a half line down to the connector for the node's own last-child
        /// level.
        /// </summary>
        private void DoCustomDrawNodeLine(CustomDrawNodeIndentEventArgs e)
        {
            if (e.Node != null)
            {
                float x1;
                float x2;
                float y1;
                float y2;
                // For example, with TreeLevelWidth 18 and a level-2 node, vertical lines sit at
                // Left+9 and Left+27, and the horizontal connector runs from Left+27 to Right-8.
                float halfHeight = (float) (0.5 * e.Bounds.Height);
                int level = e.Node.Level;
                float treeLevelWidth = base.TreeLevelWidth;
                float halfLevelWidth = (float) (0.5 * base.TreeLevelWidth);
                // Pens.Black is a shared system pen, so it is never disposed here.
                Pen black = Pens.Black;
                if (level > 0)
                {
                    TreeListNode node = e.Node;
                    for (int i = level - 1; i >= 0; i--)
                    {
                        x1 = (e.Bounds.Left + (i * treeLevelWidth)) + halfLevelWidth;
                        x2 = x1;
                        // node walks up one level per step, so the check at level i tells whether
                        // the ancestor at that depth has a next sibling.
                        if (node.NextNode == null)
                        {
                            if (i == (level - 1))
                            {
                                y1 = e.Bounds.Top;
                                y2 = e.Bounds.Top + halfHeight;
                                e.Graphics.DrawLine(black, x1, y1, x2, y2);
                            }
                        }
                        else
                        {
                            y1 = e.Bounds.Top;
                            y2 = e.Bounds.Bottom;
                            e.Graphics.DrawLine(black, x1, y1, x2, y2);
                        }
                        node = node.ParentNode;
                        if (node == null)
                        {
                            break;
                        }
                    }
                    if (level > 0)
                    {
                        x1 = (e.Bounds.Left + ((level - 1) * treeLevelWidth)) + halfLevelWidth;
                        y1 = e.Bounds.Top + (e.Bounds.Height / 2);
                        x2 = e.Bounds.Right - 8;
                        y2 = y1;
                        e.Graphics.DrawLine(black, x1, y1, x2, y2);
                        // An expanded parent also gets a line from its centre down to the bottom,
                        // which joins the lines of its first child.
                        if (e.Node.HasChildren && e.Node.Expanded)
                        {
                            // x1 moves one level width to the right, to where the children's
                            // vertical lines sit.
                            x1 = x1 + treeLevelWidth;
                            x2 = x1;
                            y2 = e.Bounds.Bottom;
                            e.Graphics.DrawLine(black, x1, y1, x2, y2);
                        }
                    }
                }
                else if ((e.Node.Level == 0) && (e.Node.HasChildren && e.Node.Expanded))
                {
                    x1 = e.Bounds.Left + halfLevelWidth;
                    y1 = e.Bounds.Top + (e.Bounds.Height / 2);
                    x2 = x1;
                    y2 = e.Bounds.Bottom;
                    e.Graphics.DrawLine(black, x1, y1, x2, y2);
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// The measuring Graphics is created once and kept until Dispose, which releases it.
        /// </summary>
        private void FixCreateTempGraphics()
        {
            if (this._tempGraphics == null)
            {
                this._tempGraphics = base.CreateGraphics();
            }
        }

        /// <summary>
        /// The line is drawn on the last pixel row of the cell so that it lines up with the rows
        /// under it.
        /// </summary>
        private void FixedDrawNodeCellBottomLine(CustomDrawEventArgs e)
        {
            // The pen colour follows the painted horizontal grid line colour, and the pen comes
            // from the paint cache, so it is not disposed here.
            Pen pen = e.Cache.GetPen(base.ViewInfo.PaintAppearance.HorzLine.BackColor);
            e.Graphics.DrawLine(pen, new Point(e.Bounds.X, (e.Bounds.Y + e.Bounds.Height) - 1), new Point(e.Bounds.X + e.Bounds.Width, (e.Bounds.Y + e.Bounds.Height) - 1));
        }

        [Description("允许自画列头")]
        public bool AllowCustomDrawColumnHeader
        {
            get;
            set;
        }

        [Description("允许自画固定列中的箭头图标")]
        public bool AllowCustomDrawIndicatorImage
        {
            get;
            set;
        }

        /// <summary>
        /// Read by DoCustomDrawNodeIndicator. Setting CustomNodeIndicator also switches it on or
        /// off.
        /// </summary>
        [Description("允许自画固定列中的文本，即排序的序号。")]
        public bool AllowCustomDrawIndicatorText
        {
            get;
            set;
        }

        [Browsable(false), Description("自定义的颜色列表。")]
        public cxVirtualColorDictionary CustomColorDictionary
        {
            get;
            set;
        }

        /// <summary>
        /// Enables the custom cursor over the column and band buttons; it is used only when
        /// multi-select is on.
        /// </summary>
        [Description("左上角的按钮")]
        public bool CustomCursorOfColumnButton
        {
            get;
            set;
        }

        /// <summary>
        /// Enables the custom cursor over the row indicator. It is held back while a row-height
        /// drag is under way.
        /// </summary>
        [Description("自定义表格 中固定列 的光标")]
        public bool CustomCursorOfRowIndicator
        {
            get;
            set;
        }

        /// <summary>
        /// Turning this on forces the 50 percent tree line style, and RaiseCustomDrawNodeIndent
        /// then draws the lines itself. Turning it off leaves the style as it is.
        /// </summary>
        [Browsable(true), Description("自定绘制树节点")]
        public bool CustomDrawTreeLine
        {
            get
            {
                return this._CustomDrawTreeLine;
            }
            set
            {
                this._CustomDrawTreeLine = value;
                if (this._CustomDrawTreeLine && (base.TreeLineStyle != LineStyle.Percent50))
                {
                    base.TreeLineStyle = LineStyle.Percent50;
                }
            }
        }

        /// <summary>
        /// Turning this on enables indicator text but leaves the image option as it was. Turning it
        /// off clears both options.
        /// </summary>
        [Description("自定义画行固定列的箭头与文字")]
        public bool CustomNodeIndicator
        {
            get
            {
                return this._CustomNodeIndicator;
            }
            set
            {
                this._CustomNodeIndicator = value;
                if (this._CustomNodeIndicator)
                {
                    this.AllowCustomDrawIndicatorText = true;
                }
                else
                {
                    this.AllowCustomDrawIndicatorImage = false;
                    this.AllowCustomDrawIndicatorText = false;
                }
            }
        }

        /// <summary>
        /// Draws a horizontal line at the bottom of the indicator, indent and image areas. The
        /// constructor turns it on by default.
        /// </summary>
        [Browsable(true), Description("修正节点单元格下方没有线条问题")]
        public bool FixedNodeCellLine
        {
            get;
            set;
        }

        /// <summary>
        /// The empty corner band is drawn with FixedColCaption; when the band is 20 pixels wide or
        /// less, a caption longer than one character is replaced by "#" so it fits.
        /// </summary>
        protected override void RaiseCustomDrawBandHeader(CustomDrawBandHeaderEventArgs e)
        {
            // Only the band slot with no band object and of the fixed type is painted here. Other
            // band headers are not handled by this override.
            if (e.Band == null)
            {
                BandInfo bandInfo = e.BandInfo;
                if ((bandInfo != null) && (bandInfo.Type == ColumnInfo.ColumnInfoType.FixedBand))
                {
                    string fixedColCaption = this.FixedColCaption;
                    if (!string.IsNullOrEmpty(fixedColCaption))
                    {
                        // For example, a 2-character caption in an 18-pixel band becomes "#",
                        // while a 1-character caption is drawn as it is.
                        if ((e.Bounds.Width <= 20) && (fixedColCaption.Length > 1))
                        {
                            fixedColCaption = "#";
                        }
                        e.Painter.DrawObject(e.ObjectArgs);
                        e.Graphics.DrawString(fixedColCaption, e.Appearance.Font, Brushes.Black, e.Bounds, this._fixedBandStringFormat);
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Centres the column button caption and uses FixedColCaption when it is set. Every other
        /// header passes through untouched.
        /// </summary>
        protected override void RaiseCustomDrawColumnHeader(CustomDrawColumnHeaderEventArgs e)
        {
            if ((e.Column == null) && (e.ColumnType == HitInfoType.ColumnButton))
            {
                e.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
                if (!string.IsNullOrEmpty(this.FixedColCaption))
                {
                    e.Caption = this.FixedColCaption;
                }
            }
        }

        /// <summary>
        /// The expand button is made square by centring the shorter side inside the larger bounds,
        /// grown by 2 pixels vertically, and then gets a gradient, a flat border and a +/- sign.
        /// </summary>
        protected override void RaiseCustomDrawNodeButton(CustomDrawNodeButtonEventArgs e)
        {
            // For example, 11x9 bounds become 11x13 after inflating, then 11x11 shifted down 1
            // pixel, so the square ends 1 pixel above the original top.
            Rectangle rect = Rectangle.Inflate(e.Bounds, 0, 2);
            if (rect.Width > rect.Height)
            {
                int offsetX = (rect.Width - rect.Height) / 2;
                rect.X += offsetX;
                rect.Width = rect.Height;
            }
            else if (rect.Width < rect.Height)
            {
                int offsetY = (rect.Height - rect.Width) / 2;
                rect.Y += offsetY;
                rect.Height = rect.Width;
            }
            using (Brush brush = new LinearGradientBrush(rect, Color.WhiteSmoke, Color.White, LinearGradientMode.ForwardDiagonal))
            {
                e.Graphics.FillRectangle(brush, rect);
            }
            ControlPaint.DrawBorder3D(e.Graphics, rect, Border3DStyle.Flat);
            string s = e.Expanded ? "-" : "+";
            // The font is created and disposed on every button paint.
            using (Font font = new Font("Verdana", 8f, FontStyle.Bold))
            {
                e.Graphics.DrawString(s, font, Brushes.Black, rect, this._fixedBandStringFormat);
            }
            e.Handled = true;
        }

        /// <summary>
        /// The bottom line is drawn before the base node-image painting, so the image painting can
        /// draw over it.
        /// </summary>
        protected override void RaiseCustomDrawNodeImages(CustomDrawNodeImagesEventArgs e)
        {
            if (this.FixedNodeCellLine || (base.OptionsView.ShowHorzLines && !base.OptionsView.ShowVertLines))
            {
                this.FixedDrawNodeCellBottomLine(e);
            }
            base.RaiseCustomDrawNodeImages(e);
        }

        /// <summary>
        /// The base method is not called here, so this override alone decides what is painted in
        /// the indent area.
        /// </summary>
        protected override void RaiseCustomDrawNodeIndent(CustomDrawNodeIndentEventArgs e)
        {
            if (this.CustomDrawTreeLine)
            {
                this.DoCustomDrawNodeLine(e);
            }
            if (this.FixedNodeCellLine || (base.OptionsView.ShowHorzLines && !base.OptionsView.ShowVertLines))
            {
                this.FixedDrawNodeCellBottomLine(e);
            }
        }

        /// <summary>
        /// The bottom line is drawn before the custom indicator, and the base handler runs after
        /// both.
        /// </summary>
        protected override void RaiseCustomDrawNodeIndicator(CustomDrawNodeIndicatorEventArgs e)
        {
            if (this.FixedNodeCellLine)
            {
                this.FixedDrawNodeCellBottomLine(e);
            }
            if (this.CustomNodeIndicator)
            {
                this.DoCustomDrawNodeIndicator(e);
            }
            base.RaiseCustomDrawNodeIndicator(e);
        }

        /// <summary>
        /// Number of visible rows one wheel notch moves the focus; it drops to one row while an
        /// editor is being closed.
        /// </summary>
        [Browsable(true), Description("垂直移动步长，默认是5"), Category("行为"), DefaultValue(5)]
        public int VertScrollLineStep
        {
            get
            {
                return this._vertScrollLineStep;
            }
            set
            {
                this._vertScrollLineStep = value;
            }
        }
    }
}
