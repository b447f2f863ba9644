/*
 * Releases editors and bands that a TreeList owns. DisconnectExtenseColumnEdit detaches column
 * editors that are not shared through RepositoryItems, such as the text editors AddColumn creates,
 * and leaves repository editors in place. DisposeBands disposes every band at every nesting level.
 */
using System;
using System.Linq;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraEditors.Repository;

namespace RaldaZa.UIControl
{
    /// <summary>表格的扩展方法 续上篇</summary>
    public static class TreeListExtensions
    {
        /// <summary>遍历表格所有列（不包括列组），断开列的扩展编辑器</summary>
        public static void DisconnectExtenseColumnEdit(this TreeList treeList)
        {
            // BeginUpdate holds off redrawing while editors are removed, and the finally block
            // runs EndUpdate even if a Disconnect throws.
            treeList.BeginUpdate();
            try
            {
                for (int i = 0; i < treeList.VisibleColumns.Count; i++)
                {
                    if (treeList.VisibleColumns[i].ColumnEdit != null)
                    {
                        TreeListColumn col = treeList.VisibleColumns[i];
                        if (col.ColumnEdit != null && !treeList.RepositoryItems.Contains(col.ColumnEdit))
                        {
                            col.ColumnEdit.Disconnect(col);
                            col.ColumnEdit = null;
                        }
                    }
                }
                // The second pass covers all columns, including hidden ones; visible columns
                // already cleared above now have no editor and are skipped.
                for (int i = 0; i < treeList.Columns.Count; i++)
                {
                    if (treeList.Columns[i].ColumnEdit != null)
                    {
                        TreeListColumn col = treeList.Columns[i];
                        if (col.ColumnEdit != null && !treeList.RepositoryItems.Contains(col.ColumnEdit))
                        {
                            col.ColumnEdit.Disconnect(col);
                            col.ColumnEdit = null;
                        }
                    }
                }
            }

            finally
            {
                treeList.EndUpdate();
            }
        }

        // 列表销毁
        public static void DisposeBands(this TreeList treeList)
        {
            // The variable is declared null first so the lambda can call itself for nested bands.
            Action<TreeListBandCollection> disposeBandCollection = null;
            disposeBandCollection = (bands) =>
            {///删除必须借用临时节点变量
                // Goes from the last band to the first, disposing each band's children before the
                // band itself, and then empties the collection.
                for (int i = bands.Count - 1; i >= 0; i--)
                {
                    disposeBandCollection(bands[i].Bands);
                    bands[i].Dispose();
                }
                bands.Clear();
            };
            disposeBandCollection(treeList.Bands);
        }
    }
}
