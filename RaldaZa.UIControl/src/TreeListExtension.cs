/*
 * Extension methods for the DevExpress TreeList: walking nodes and their tags, building banded
 * column headers, and inserting nodes at chosen positions. Node walks are depth-first, with each
 * parent before its children, and the action runs on every node of the tree. AddColumn builds on
 * AddBand: each column gets its own band under an optional parent band, takes that band's width
 * and is added to it. Each InsertObject overload first appends the node under the right parent and
 * then moves it with SetNodeIndex, so the index counts among that parent's children.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Data;

namespace RaldaZa.UIControl
{
    /// <summary>表格的扩展方法 续下篇</summary>
    public static class TreeListExtension
    {
        #region 树形表格节点相关方法

        /// <summary>清空节点上绑定的数据对象，主要是Tag数据。</summary>
        /// <param name="tree">目标树形表格。</param>
        public static void ClearNodeTags2(this TreeList tree)
        {
            // A disposed tree is left as it is; otherwise every node's Tag is set to null, which
            // drops the nodes' references to their bound objects.
            if (tree.IsDisposed) return;

            LoopTree(tree, node => node.Tag = null);
        }

        /// <summary>遍历树形表格所有节点。</summary>
        /// <param name="tree">目标树形表格。</param>
        /// <param name="opreateRule">节点遍历后触发的操作方法。</param>
        public static void LoopTree(this TreeList tree, Action<TreeListNode> opreateRule)
        {
            if (tree == null) throw new ArgumentNullException("tree");

            // Top-level nodes are visited in order, each followed by its whole subtree; for root A
            // with children A1 and A2, and root B, the order is A, A1, A2, B.
            foreach (TreeListNode node in tree.Nodes)
            {
                opreateRule(node);
                if (node.Nodes.Count > 0)
                {
                    LoopTreeNodes(node, opreateRule);
                }
            }
        }

        /// <summary>遍历树形表格所有节点。</summary>
        /// <param name="node">开始遍历的节点对象。</param>
        /// <param name="opreateRule">节点遍历后触发的操作方法。</param>
        public static void LoopTreeNodes(this TreeListNode node, Action<TreeListNode> opreateRule)
        {
            if (node == null) throw new ArgumentNullException("node");

            // Recursion depth equals the depth of the tree; the start node is not passed to the
            // action, only its descendants.
            foreach (TreeListNode subNode in node.Nodes)
            {
                opreateRule(subNode);
                LoopTreeNodes(subNode, opreateRule);
            }
        }

        /// <summary>获取树形表格中所有选中节点的指定类型的绑定数据。</summary>
        /// <typeparam name="T">用户数据类型。</typeparam>
        /// <param name="treeList">目标树形表格。</param>
        public static IEnumerable<T> SelectedTagAs<T>(this TreeList treeList)
        {
            List<T> items = new List<T>();
            // Only selected nodes whose Tag is a T are returned, in the order Selection enumerates
            // them, and other nodes are skipped. The result is a new list, so later changes to the
            // selection don't alter it.
            foreach (TreeListNode node in treeList.Selection)
            {
                if (node.Tag != null && node.Tag is T)
                {
                    items.Add((T)node.Tag);
                }
            }
            return items;
        }

        /// <summary>获取树形表格中指定节点的顺序号索引。</summary>
        /// <param name="treeList">目标树形表格。</param>
        /// <param name="node">要定位索引的树形表格节点。</param>
        public static int ObtainNodeIndex(this TreeList treeList, TreeListNode node)
        {
            // Returns -1 for a null node; otherwise returns the node's index as GetNodeIndex
            // reports it.
            int result = -1;
            if (node != null)
            {
                result = treeList.GetNodeIndex(node);
            }

            return result;
        }

        ///<summary>树形表格序列位置转化</summary>
        ///<param name="treeList">目标树形表格。</param>
        ///<param name="node">要定位行的树形表格节点。</param>
        ///<returns>返回序列位置。</returns>
        public static int GetRowIndexByNode(this TreeList treeList, TreeListNode node)
        {
            // Gives the position among the rows now visible, which can differ from ObtainNodeIndex
            // once nodes are nested or collapsed.
            return treeList.GetVisibleIndexByNode(node);
        }

        /// <summary>返回指定类型的绑定数据。</summary>
        /// <typeparam name="T">用户数据类型。</typeparam>
        /// <param name="node">具有绑定用户数据的树形表格节点。</param>
        /// <returns>返回的目标数据。</returns>
        public static T DataAs<T>(this TreeListNode node)
        {
            // A null node, or a Tag of another type, gives default(T), such as null for classes or
            // 0 for int, so a 0 can't be told apart from a missing value.
            T result = default(T);
            if (node != null && node.Tag is T) result = (T)node.Tag;
            return result;
        }

        #endregion

        #region 列和列组管理方法

        /// <summary>添加一个列组到树形表格。</summary>
        /// <param name="treeList">目标树形表格。</param>
        /// <param name="parentBand">父列组。为null，则列组冻结在左侧。</param>
        /// <param name="caption">表头名称。</param>
        /// <param name="category">自定义分类。</param>
        /// <param name="visible">是否直接显示。</param>
        /// <param name="width">列组的宽度。</param>
        /// <returns>返回新的列对象。</returns>
        public static TreeListBand AddBand(this TreeList treeList, TreeListBand parentBand = null, string caption = "", string category = "", bool frozen = false, bool visible = true, int width = 0)
        {
            TreeListBand bandItem = new TreeListBand();
            bandItem.Caption = caption;
            bandItem.CustomizationCaption = category;
            // Only top-level bands are frozen or unfrozen; a nested band keeps its default Fixed
            // value whatever frozen says.
            if (parentBand == null) bandItem.Fixed = frozen ? FixedStyle.Left : FixedStyle.None;
            bandItem.Visible = visible;
            //重写AutoSize方法编译有误，所以用TextRenderer类自行计算，否则方法编译，运行系统都有错误
            bandItem.Width = width == 0 ? TextRenderer.MeasureText(caption, bandItem.AppearanceHeader.Font).Width + 2 : width;
            bandItem.OptionsBand.AllowMove = true;
            bandItem.OptionsBand.AllowSize = true;
            if (parentBand != null)
            {
                // The parent's existing child bands get a fixed width before the new band joins,
                // so the band being added is not fixed itself.
                foreach (TreeListBand itemTemp in parentBand.Bands)
                    itemTemp.OptionsBand.FixedWidth = true;
            }

            bandItem.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            bandItem.AppearanceHeader.TextOptions.Trimming = Trimming.None;
            bandItem.AppearanceHeader.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;

            // The band is attached last, after its options and appearance are set.
            if (parentBand == null)
                treeList.Bands.Add(bandItem);
            else
                parentBand.Bands.Add(bandItem);
            return bandItem;
        }

        /// <summary>添加一个列组到树形表格。</summary>
        /// <param name="treeList">目标树形表格。</param>
        /// <param name="parentBand">父列组。为null，则列组冻结在左侧。</param>
        /// <param name="caption">表头名称。</param>
        /// <param name="category">自定义分类。</param>
        /// <param name="fieldName">数据绑定列名。</param>
        /// <param name="frozen">是否冻结该列。</param>
        /// <param name="horzAlignment">列内容的水平对齐方式。</param>
        /// <param name="precision">列数值精度。</param>
        /// <param name="visible">是否直接显示。</param>
        /// <param name="width">列的宽度。</param>
        /// <returns>返回新的列对象。</returns>
        public static TreeListColumn AddColumn(this TreeList treeList, TreeListBand parentBand = null, string caption = "", string category = "", string fieldName = "", bool frozen = false, string horzAlignment = "默认", int precision = -1, bool visible = true, int width = 0)
        {
            //考虑到设计器不能对嵌套列组成员设置分组标题，所以这里特地做了如下调整
            string categoryTem = string.Empty;
            // An empty category takes the parent band's CustomizationCaption, so nested columns
            // inherit their group's category; with no parent it stays empty.
            if (string.IsNullOrEmpty(category))
            {
                if (parentBand != null) categoryTem = parentBand.CustomizationCaption;
            }
            else categoryTem = category;

            // The band gets the parent's category, not the column's own category argument;
            // caption, frozen, visible and width also go to the band.
            TreeListBand band = AddBand(treeList, parentBand, caption, parentBand == null ? "" : parentBand.CustomizationCaption,
                frozen, visible, width);
            var col = treeList.Columns.Add();
            col.Caption = caption;
            col.Visible = visible;
            // The column width is copied from the band, so a width of 0 also gives the column the
            // caption-based width.
            col.Width = band.Width;
            col.FieldName = fieldName;
            col.CustomizationCaption = categoryTem;
            //关闭排序功能
            col.OptionsColumn.AllowSort = false;

            col.AppearanceCell.TextOptions.Trimming = Trimming.None;
            col.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            // horzAlignment is a string (default 默认) that DevHorzAlignmentConvert turns into a
            // DevExpress alignment.
            col.AppearanceCell.TextOptions.HAlignment = DevHorzAlignmentConvert.StringToHorzAlignment(horzAlignment);

            // Each column gets its own text editor, which is not added to RepositoryItems, so
            // GetEditorType reports it as New and DisconnectExtenseColumnEdit will detach it.
            col.ColumnEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            // A precision below 0 leaves the column unformatted; 0 or more makes it a decimal
            // column and stores the precision in Tag.
            if (precision > -1)
            {
                col.UnboundType = DevExpress.XtraTreeList.Data.UnboundColumnType.Decimal;
                col.Tag = precision;

                string thePattern;
                // Precision 0 gives the pattern "0", and precision 2 gives "0." plus two zeros,
                // "0.00". The pattern is used for the column and for both the display and edit
                // formats of its editor.
                if (precision == 0)
                    thePattern = "0";
                else
                    thePattern = "0." + "0".RepeatString(precision);

                col.Format.FormatType = DevExpress.Utils.FormatType.Numeric;
                col.Format.FormatString = thePattern;
                if (col.ColumnEdit != null)
                {
                    col.ColumnEdit.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
                    col.ColumnEdit.DisplayFormat.FormatString = thePattern;
                    col.ColumnEdit.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
                    col.ColumnEdit.EditFormat.FormatString = thePattern;
                }
            }

            // Adding the column to its band places it under that band's header; the column was
            // already added to treeList.Columns above.
            band.Columns.Add(col);
            return col;
        }

        #endregion

        #region 树形表格对象插入方法

        ///<summary>在给定父节点下追加子节点数据</summary> 
        /// <param name="treeList">目标树形表格。</param> 
        /// <param name="parentNodeId">父节点编号。</param> 
        /// <param name="nodeData">用于节点显示、编辑的用户数据。</param> 
        /// <returns>新创建的树形表格节点。</returns> 
        public static TreeListNode AppendObject(this TreeList treeList, int parentNodeId, object nodeData)
        {
            // Appends the node as the last child of the node with this id, with no reordering,
            // unlike InsertObject.
            return treeList.AppendNode(null, parentNodeId, nodeData);
        }

        /// <summary>在给定父节点下追加子节点数据</summary> 
        /// <param name="treeList">目标树形表格。</param> 
        /// <param name="parentNode">父级树形表格节点。</param> 
        /// <param name="nodeData">用于节点显示、编辑的用户数据。</param> 
        /// <returns>新创建的树形表格节点。</returns> 
        public static TreeListNode AppendObject(this TreeList treeList, TreeListNode parentNode, object nodeData)
        {
            return treeList.AppendNode(null, parentNode, nodeData);
        }

        /// <summary>在给定位置前插入树形表格节点数据。</summary>
        /// <param name="treeList">目标树形表格。</param>
        /// <param name="siblingNodeId">同级树形表格节点编号。</param>
        /// <param name="nodeData">用于节点显示、编辑的用户数据。</param>
        /// <param name="pos">插入位置(枚举)。</param>
        /// <returns>新插入的树形表格节点。</returns>
        public static TreeListNode InsertObject(this TreeList treeList, int siblingNodeId, object nodeData, InsertNodePosition pos = InsertNodePosition.inpBefore)
        {
            TreeListNode node = null;
            // An unknown id makes this method return null without adding anything.
            TreeListNode siblingNode = treeList.FindNodeByID(siblingNodeId);
            if (siblingNode != null)
                node = InsertObject(treeList, siblingNode, nodeData, pos);

            return node;
        }

        /// <summary>在给定位置插入树形表格节点数据。</summary>
        /// <param name="treeList">目标树形表格。</param>
        /// <param name="siblingNode">同级树形表格节点。</param>
        /// <param name="nodeData">用于节点显示、编辑的用户数据。</param>
        /// <param name="pos">插入到某节点的位置。</param>
        /// <returns>新插入的树形表格节点。</returns>
        public static TreeListNode InsertObject(this TreeList treeList, TreeListNode siblingNode, object nodeData, InsertNodePosition pos = InsertNodePosition.inpBefore)
        {
            TreeListNode node = null;
            if (siblingNode != null)
            {
                // The node is first appended as the last child of the sibling's parent, which is
                // the root level when ParentNode is null, and then moved. A null sibling adds
                // nothing and returns null.
                node = treeList.AppendNode(null, siblingNode.ParentNode, nodeData);
                int index;
                // The sibling's index is read after the append, and appending at the end does not
                // shift it. For example, a sibling at index 2 gives 2 for inpBefore, which pushes
                // the sibling to 3, and gives 3 for inpAfter.
                int curIndex = treeList.GetNodeIndex(siblingNode);
                switch (pos)
                {
                    case InsertNodePosition.inpBefore:
                        index = curIndex;
                        break;
                    case InsertNodePosition.inpAfter:
                        index = curIndex + 1;
                        break;
                    case InsertNodePosition.inpFirst:
                        index = 0;
                        break;
                    case InsertNodePosition.inpLast:
                        // inpLast uses the count of the sibling's collection, which already
                        // includes the new node.
                        index = treeList.Nodes.Count;
                        if (siblingNode.ParentNode != null) index = siblingNode.ParentNode.Nodes.Count;
                        break;
                    default:
                        index = curIndex;
                        break;
                }
                treeList.SetNodeIndex(node, index);
            }

            return node;
        }

        /// <summary>在给定位置插入树形表格节点数据。</summary> 
        /// <param name="treeList">目标树形表格。</param> 
        /// <param name="index">新节点在其父节点下的序列号位置。</param> 
        /// <param name="parentNode">父级树形表格节点。</param> 
        /// <param name="nodeData">用于节点显示、编辑的用户数据。</param> 
        /// <returns>新插入的树形表格节点。</returns> 
        public static TreeListNode InsertObject(this TreeList treeList, int index, TreeListNode parentNode, object nodeData)
        {
            TreeListNode node = treeList.AppendNode(null, parentNode, nodeData);
            // index counts among parentNode's children after the new node has been appended; a
            // null parent means the root level.
            treeList.SetNodeIndex(node, index);
            return node;
        }

        /// <summary>在给定位置插入树形表格节点数据。</summary>
        /// <param name="treeList">目标树形表格。</param>
        /// <param name="index">新节点在其父节点下的序列号位置。</param>
        /// <param name="parentNodeId">父级树形表格节点编号。</param>
        /// <param name="nodeData">用于节点显示、编辑的用户数据。</param>
        /// <returns>新插入的树形表格节点。</returns>
        public static TreeListNode InsertObject(this TreeList treeList, int index, int parentNodeId, object nodeData)
        {
            // Works like the previous overload, with the parent looked up by its id.
            TreeListNode node = treeList.AppendNode(null, parentNodeId, nodeData);
            treeList.SetNodeIndex(node, index);
            return node;
        }

        #endregion

        #region 节点其它方法

        /// <summary>判断父级节点是否被选中。</summary>
        /// <param name="node">目标树形表格节点。</param>
        /// <return>父级节点被选中，则返回True，否则返回False。</return>
        public static bool IsParentSelected(this TreeListNode node)
        {
            bool result = false;
            if (node != null)
            {
                TreeListNode parentNode = node.ParentNode;
                if (parentNode != null)
                {
                    // Walks up the ancestors and returns true as soon as any ancestor, not just
                    // the direct parent, is selected; a root or null node gives false.
                    result = parentNode.Selected || IsParentSelected(parentNode);
                }
            }
            return result;
        }

        /// <summary>获取指定节点下的第一个子节点。</summary>
        /// <param name="treeList">目标树形表格。</param>
        /// <param name="parentNode">父级树形表格节点。</param>
        /// <returns>返回树形表格中的第一个节点。</returns>
        public static TreeListNode GetFirstNode(this TreeList treeList, TreeListNode parentNode)
        {
            // A null parent means the first top-level node is returned.
            TreeListNode result = null;
            if (parentNode != null)
                result = parentNode.Nodes.FirstNode;
            else
                result = treeList.Nodes.FirstNode;

            return result;
        }

        #endregion
    }
}
