/*
 * Extends a tree list so that a fixed number of trailing root rows can serve as blank placeholder
 * rows. Throughout the class, a node whose Tag is null is treated as blank. The methods here skip
 * such nodes when they count, insert, focus, move, select or delete. Root counts and insert
 * positions all come from RootNodesCount, which is Nodes.Count minus BlankRowCount. This only
 * matches the real rows while the blank rows stay at the end of the root list. Blank rows are
 * skipped during deletion only while a Plus delete method is running, because those methods set a
 * shared flag for the length of the call.
 */
using RaldaZa.UIControl.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace RaldaZa.UIControl
{
    /// <summary>
    /// 实际的 TreeListNode ,该类型可以管理数据
    /// </summary>
    public class cxTreeListNode : TreeListNode, IcxTreeListNode
    {
        public cxTreeListNode(int id, TreeListNodes owner)
            : base(id, owner)
        {
        }
    }

    public class cxTreeListPlus : cxTreeList
    {
        /// <summary>
        /// This is true only during DeleteSelectedNodesPlus or DeleteNodePlus. It is reset in a
        /// finally block, so an exception cannot leave blank rows protected from later deletes.
        /// </summary>
        bool _AllowIgnoreBlankRow = false;

        /// <summary>
        /// 空白行的数量
        /// </summary>
        [Description("空白行的数量")]
        public int BlankRowCount { get; set; }

        /// <summary>
        /// 根节点的数量，扣除掉了空行的情况下。
        /// </summary>
        [Browsable(false), Description("根节点的数量，扣除掉了空行的情况下。")]
        public virtual int RootNodesCount { get { return Nodes.Count - BlankRowCount; } }

        bool IsNodeTagNull(object tag)
        {
            return tag == null;
        }

        /// <summary>
        /// 根节点是否存在
        /// </summary>
        [Browsable(false), Description("根节点是否存在")]
        public bool HasRootNodes
        {
            get { return RootNodesCount > 0; }
        }

        /// <summary>
        /// 当前行,与grid的差别在于 对Null(空)处理
        /// </summary>
        [Browsable(false)]
        public TreeListNode FocusedNodePlus
        {
            get
            {
                TreeListNode nd = null;
                // With no real root rows the result is null, even if a blank row has focus.
                if (HasRootNodes)
                {
                    nd = FocusedNode;
                    if (nd != null && IsNodeTagNull(nd.Tag))
                    {
                        // A focused blank row is replaced by the last real root row, so callers
                        // never get a placeholder as the current row.
                        nd = GetLastNodePlus(null);
                    }
                }

                return nd;
            }
        }

        public virtual TreeListNode AppendObjectPlus(TreeListNode parentNode, object nodeData)
        {
            if (parentNode == null)
            {
                // Inserting at RootNodesCount places the new root before the blank rows. For
                // example, with 5 roots of which 2 are blank, the index is 3, so the blank rows
                // move to positions 4 and 5 and stay last.
                int index = RootNodesCount;
                return this.InsertObject(index, null, nodeData);
            }
            else
                return AppendNode(null, parentNode, nodeData);
        }

        public void ForceLoadFooterBlankRows()
        {
            // Each call appends BlankRowCount more rows with null data at the end of the root
            // list.
            for (int I = 0; I < BlankRowCount; I++)
                this.AppendObject(null, null);
        }

        ///  <summary>
        ///  释放选择的行。
        ///  </summary>
        public void DeleteSelectedNodesPlus()
        {

            _AllowIgnoreBlankRow = true;
            try
            {
                base.DeleteSelectedNodes();
            }
            finally
            {
                _AllowIgnoreBlankRow = false;
            }
        }

        ///  <summary>
        ///  释放选择的行。
        ///  </summary>
        public void DeleteNodePlus(TreeListNode node)
        {
            _AllowIgnoreBlankRow = true;
            try
            {
                base.DeleteNode(node);
            }
            finally
            {
                _AllowIgnoreBlankRow = false;
            }
        }

        protected override void DeleteNodeCore(TreeListNode node, bool deleteChildren)
        {
            bool doDelete = true;
            if (_AllowIgnoreBlankRow)
            {
                // Only null-Tag nodes are kept, and only while the flag is set. The base
                // DeleteNode or DeleteSelectedNodes called directly still removes blank rows.
                if (node.Tag == null)
                    doDelete = false;
            }

            if (doDelete)
                base.DeleteNodeCore(node, deleteChildren);
        }

        /// <summary>
        /// 获取当前父节点的最后一个节点。
        /// </summary>
        /// <param name="parentNode">父结点对应的对象</param>
        /// <returns>当前父结点下面的最后一个子结点。 不包括空的节点。</returns>
        public TreeListNode GetLastNodePlus(TreeListNode parentNode)
        {
            TreeListNode resultNode = null;
            if (parentNode != null)
                resultNode = parentNode.Nodes.LastNode;
            else
            {
                if (HasRootNodes)
                {
                    // The last real root sits just before the blank rows. For example, with 4
                    // roots and 1 blank, the index is 2. The range check keeps the indexer from
                    // being called with an index outside the list.
                    int pInx = RootNodesCount - 1;
                    if (pInx >= 0 && pInx < Nodes.Count)
                        resultNode = Nodes[pInx];
                }
            }

            return resultNode;
        }

        /// <summary>
        /// 获取节点数量。 不包括空的节点。
        /// </summary>
        /// <param name="parentNode">父结点对应的行，为Null时代表节点的公共行</param>
        /// <returns>返回节点数量。 不包括空的节点。</returns>
        public int GetNodesCountPlus(TreeListNode parentNode)
        {
            // Blank rows are subtracted only at the root level.
            return parentNode != null ? parentNode.Nodes.Count : RootNodesCount;
        }

        /// <summary>
        /// 移动产品节点
        /// </summary>
        /// <param name="movedNode"></param>
        /// <param name="moveMode"></param>
        /// <returns></returns>
        public bool MoveNodeToPlus(TreeListNode movedNode, SiblingNodeMoveMode moveMode)
        {
            bool Result = false;
            // Blank rows and null nodes are never moved, and the method returns false for them.
            if (movedNode != null && movedNode.Tag != null)
            {
                bool bNeedMove = false;
                int nNewIndex = -1;
                int nPreIndex;
                int nMinIndex = 0;
                nPreIndex = this.ObtainNodeIndex(movedNode);
                switch (moveMode)
                {
                    case SiblingNodeMoveMode.snmmFirst:
                        if (nPreIndex > nMinIndex)
                        {
                            bNeedMove = true;
                            nNewIndex = 0;
                        }
                        break;
                    case SiblingNodeMoveMode.snmmPrev:
                        if (nPreIndex > nMinIndex)
                        {
                            bNeedMove = true;
                            nNewIndex = nPreIndex - 1;
                        }
                        break;
                    case SiblingNodeMoveMode.snmmNext:
                        {
                            // The upper bound is taken from the count without blank rows, so a
                            // real root row cannot be moved into or past the blank rows. For
                            // example, with 3 real roots and 2 blank rows, nMax is 2.
                            int nMax = GetNodesCountPlus(movedNode.ParentNode) - 1;
                            if (nPreIndex < nMax)
                            {
                                bNeedMove = true;
                                nNewIndex = nPreIndex + 1;
                            }
                        }
                        break;
                    case SiblingNodeMoveMode.snmmLast:
                        {
                            int nMax = GetNodesCountPlus(movedNode.ParentNode) - 1;
                            if (nPreIndex < nMax)
                            {
                                bNeedMove = true;
                                nNewIndex = nMax;
                            }
                        }
                        break;
                    default:
                        break;
                }
                if (bNeedMove)
                {
                    SetNodeIndex(movedNode, nNewIndex);
                    Result = true;
                    // Moving down scrolls the moved node itself into view. Other moves at root
                    // level scroll to the row three places above it, or to the node itself when it
                    // sits near the top, so a few rows above it stay visible.
                    if (moveMode == SiblingNodeMoveMode.snmmNext)
                    {
                        MakeNodeVisible(movedNode);
                    }
                    else
                    {
                        if (movedNode.ParentNode == null)
                        {
                            if ((GetNodeIndex(movedNode) - 3) < 0)
                            {
                                MakeNodeVisible(movedNode);
                            }
                            else
                            {
                                if (Nodes[GetNodeIndex(movedNode) - 3] != null)
                                {
                                    MakeNodeVisible(Nodes[GetNodeIndex(movedNode) - 3]);
                                }
                            }
                        }
                        else
                        {
                            // A child that moves to the first position brings its parent into
                            // view, so the parent row can be seen above it.
                            if (GetNodeIndex(movedNode) == 0)
                            {
                                MakeNodeVisible(movedNode.ParentNode);
                            }
                            else
                            {
                                MakeNodeVisible(movedNode);
                            }
                        }
                    }
                }
            }

            return Result;
        }

        protected override void SelectItems(TreeListNodes nodes, bool includeChilds = true)
        {
            foreach (TreeListNode nd in nodes)
            {
                // Blank rows at root level are left unselected, while rows at deeper levels are
                // selected whatever their Tag.
                switch (nd.Level)
                {
                    case 0:
                        {
                            if (nd.Tag != null)
                                nd.Selected = true;
                        }
                        break;
                    default:
                        nd.Selected = true;
                        break;
                }

                if (includeChilds)
                    SelectItems(nd.Nodes, true);
            }
        }

        /// <summary>
        /// 获取所有选中的节点。
        /// </summary>
        /// <param name="ignoreChildren">true 忽略父结点被选中时的子节点；False 返回父节点和可能被选中的子节点。</param>
        /// <param name="sort">true 被选中的根节点（一般为产品）是否按照显示的顺序来排列</param>
        /// <param name="reverse">表示是否对排序的获取到的数据进行翻转处理</param>
        /// <returns>被选中的节点集合</returns>
        public override List<TreeListNode> GetSelectedNodes(bool ignoreChildren = false, bool sort = false, bool reverse = false)
        {
            List<TreeListNode> lstNode = new List<TreeListNode>();

            if (sort)
            {
                // Keying the nodes by row index puts them in display order. SortedList.Add throws
                // if two nodes report the same row index.
                SortedList<int, TreeListNode> lstNode1 = new SortedList<int, TreeListNode>();
                foreach (TreeListNode nd in Selection)
                {
                    if (nd.Tag == null)
                    {
                        continue;
                    }
                    else if (!ignoreChildren)
                        lstNode1.Add(this.GetRowIndexByNode(nd), nd);
                    else
                    {
                        // When ignoreChildren is set, a node is dropped if IsParentInSelection
                        // reports its parent as already selected, so only the top selected nodes
                        // are returned.
                        if (!IsParentInSelection(nd))
                            lstNode1.Add(this.GetRowIndexByNode(nd), nd);
                    }
                }
                foreach (TreeListNode item in lstNode1.Values)
                {
                    lstNode.Add(item);
                }
                if (reverse)
                    lstNode.Reverse();
            }
            else
            {
                // Without sorting, nodes keep the order in which Selection lists them, and the
                // reverse argument is not applied.
                foreach (TreeListNode nd in Selection)
                {
                    if (nd.Tag == null)
                    {
                        continue;
                    }
                    else if (!ignoreChildren)
                        lstNode.Add(nd);
                    else
                    {
                        if (!IsParentInSelection(nd))
                            lstNode.Add(nd);
                    }
                }
            }

            return lstNode;
        }
    }
}
