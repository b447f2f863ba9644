/*
 * Holds RepositoryItem editors in a CollectionBase list that accepts no null and no repeated item,
 * and disposes every item it holds when it is cleared.
 */
using System;
using System.Collections;
using System.ComponentModel;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace RaldaZa.UIControl
{
    /// <summary>
    /// 传递数据，实现编辑器与列相互映射。注意与单元格编辑器要统一，只能是相同类型编辑器
    /// </summary>
    public class cxRepositoryItemCollection : CollectionBase
    {
        public cxRepositoryItemCollection() { }
        /// <summary>
        /// 清除操作，重写
        /// </summary>
        protected override void OnClear()
        {
            // CollectionBase calls OnClear before emptying the list, so each item is disposed
            // while it is still reachable. An empty collection skips the loop.
            for (int i = List.Count - 1; i >= 0; i--)
            {
                this[i].Dispose();
            }
        }
        public virtual RepositoryItem this[int index] { get { return List[index] as RepositoryItem; } }

        public virtual int Add(RepositoryItem item)
        {
            if (item == null)
            {
                return -1;
            }
            // Adding an item that is already present returns its existing index, so calling Add(a)
            // twice gives the same index and the count stays at one.
            if (Contains(item))
            {
                return IndexOf(item);
            }
            return List.Add(item);
        }

        public virtual bool Contains(RepositoryItem item)
        {
            return List.Contains(item);
        }

        public virtual int IndexOf(RepositoryItem item)
        {
            return List.IndexOf(item);
        }
    }
}
