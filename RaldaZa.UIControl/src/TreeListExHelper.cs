/*
 * Keeps extra data (a precision name) for each column of a tree list, keyed by column name and
 * created the first time it is requested. FindOrCreate and the indexer add a ColumnExtAttr when
 * none exists, while GetExtAttr only looks one up and returns null when it is absent. VarCount
 * counts the entries created so far, not the tree's columns.
 */
using System.Collections.Generic;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;

namespace RaldaZa.UIControl
{
    /// <summary> 表格列对应的辅助属性列表（列信息，方便以后拓展）</summary>
    public class TreeListExHelper
    {
        TreeList _treeList;

        /// <summary>变量列名和信息的映射字典</summary>
        Dictionary<string, ColumnExtAttr> Columns { get; set; }
        /// <summary>当前列集合长度</summary>
        public int VarCount
        {
            get
            {
                return Columns.Count;
            }
        }

        private TreeListExHelper()
        {
            Columns = new Dictionary<string, ColumnExtAttr>();
        }

        public TreeListExHelper(TreeList grid)
            : this()
        {
            _treeList = grid;
        }

        /// <summary> 根据列名（NameCn）查找并返回ColumnExtAttr</summary>
        public ColumnExtAttr GetExtAttr(string columnName)
        {
            ColumnExtAttr attr;
            // A missing name leaves attr null; a null name makes TryGetValue throw
            // ArgumentNullException.
            Columns.TryGetValue(columnName, out attr);
            return attr;
        }

        /// <summary> 查找列名为columnName的ColumnExtAttr，如果找不到则创建新的并返回。</summary>
        public ColumnExtAttr FindOrCreate(string columnName)
        {
            // A null or empty name returns null instead of adding an entry, so callers of the
            // indexer must handle null.
            if (string.IsNullOrEmpty(columnName)) return null;

            ColumnExtAttr attr = GetExtAttr(columnName);
            if (attr == null)
            {
                attr = new ColumnExtAttr();
                attr.Name = columnName;
                // The key and Name are the same string, so the entry can be found again by its
                // Name.
                Columns.Add(attr.Name, attr);
            }
            return attr;
        }

        /// <summary> 查找或者创建变量信息对象（key==NameCn）</summary>
        public ColumnExtAttr this[string name]
        {
            get
            {
                return FindOrCreate(name);
            }
        }
    }

    /// <summary> 表格列的扩展属性（预定义追加数据）</summary>
    /// <remarks>用法：类似于ComboSelectorItem，绑定在列的Tag内，以便后续使用。
    ///如：给表格列添加精度辅助数据 targerTree.Columns["strCleanNum"].Tag = new ColumnExtAttr(){ PrecisionName="12,0" } ;
    ///调用：if (element.Column.Tag != null ) precision = element.Column.Tag.AsInt();</remarks>
    public class ColumnExtAttr
    {
        #region 扩展属性（Custom Propery）

        /// <summary>获取或设置精度名称</summary>
        public string PrecisionName { get; set; }

        /// <summary>表头</summary>
        public string Name { get; set; }

        #endregion
    }
}
