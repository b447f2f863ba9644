using System;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace RaldaZa.UIControl
{
    /// <summary>
    /// 派生鼠标滚轮触发事件，可在此处用户自定义输入控件
    /// </summary>
    public class MouseWheelEventArgs : MouseEventArgs
    {
        /// <summary>
        /// Delta is passed to MouseEventArgs as the wheel delta; Cancel starts with the caller's
        /// value and handlers may change it.
        /// </summary>
        public MouseWheelEventArgs(MouseButtons button, int clicks, int x, int y, int delta, bool cancel)
            : base(button, clicks, x, y, delta)
        {
            Cancel = cancel;
        }
        /// <summary>
        /// 是否采用父控件级联滚动标志
        /// <remarks>true : 采用级联滚动; false : 不采用级联滚动</remarks>
        /// </summary>
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// Shared base for node events; Node and Column are fixed at construction and either may be
    /// null.
    /// </summary>
    public class CxNodeBaseEventArgs : EventArgs
    {
        /// <summary>
        /// 其对应的 TreeList Node
        /// </summary>
        public TreeListNode Node { get; private set; }
        /// <summary>
        /// 节点当前列
        /// </summary>
        public TreeListColumn Column { get; private set; }

        public CxNodeBaseEventArgs(TreeListNode node, TreeListColumn column)
        {
            Node = node;
            Column = column;
        }

        /// <summary>
        /// 返回节点绑定的对象
        /// </summary>
        /// <typeparam name="TDest">目标类型</typeparam>
        /// <returns>返回转换后的类型</returns>
        public TDest NodeTagAs<TDest>() where TDest : class { return Node == null ? default(TDest) : Node.Tag as TDest; }
    }

    /// <summary>
    /// This is an event argument class for the QueryCellOptionsValue event.
    /// </summary>
    public class QueryCellOptionsValueEventArgs : CxNodeBaseEventArgs
    {
        /// <summary>
        /// 初始化QueryCellOptionsValueEventArgs类的新实例
        /// </summary>
        /// <param name="node"><see cref="TreeListNode"/>对象</param>
        /// <param name="column"><see cref="TreeListColumn"/>对象</param>
        /// <param name="cellEditor"><see cref="RepositoryItemComboBox"/>编辑器</param>
        public QueryCellOptionsValueEventArgs(TreeListNode node, TreeListColumn column, RepositoryItemComboBox cellEditor) : base(node, column)
        {
            CellEditor = cellEditor;
        }
        /// <summary>
        /// 表示单元格编辑器(必需为 RepositoryItemComboBox)
        /// </summary>
        public RepositoryItemComboBox CellEditor { set; get; }
    }

    /// <summary>
    /// This is an event argument class for the GetNodeAndColumnValue event.
    /// </summary>
    public class GetNodeValueEventArgs : CxNodeBaseEventArgs
    {
        /// <summary>
        /// 针对Note、Column、Node的赋值操作
        /// </summary>
        /// <param name="node">当前操作的节点</param>
        /// <param name="column">当前操作所在的列</param>
        /// <param name="cellState">当前节点的状态信息</param>
        public GetNodeValueEventArgs(TreeListNode node, TreeListColumn column, TreeCellState cellState)
            : base(node, column)
        {
            // Val is not set here and starts as null until a handler assigns it.
            CellState = cellState;
        }

        /// <summary>
        /// 节点编辑时的Note、Column。直接赋值：新值
        /// </summary>
        public TreeCellState CellState { get; set; }
        /// <summary>
        /// 当前节点值
        /// </summary>
        public object Val { get; set; }
    }

    /// <summary>
    /// 单元格改变值之后触发的事件参数
    /// </summary>
    public class SetNodeValueEventArgs : CxNodeBaseEventArgs
    {
        /// <summary>
        /// 针对Node更改后的属性值
        /// </summary>
        /// <param name="node">被更改的节点</param>
        /// <param name="column">被更改的列</param>
        /// <param name="val">节点改变后的值</param>
        public SetNodeValueEventArgs(TreeListNode node, TreeListColumn column, object val)
            : base(node, column)
        {
            // Val carries the value after the change and handlers may overwrite it.
            Val = val;
        }

        /// <summary>
        /// 节点改变后的值
        /// </summary>
        public object Val { get; set; }
    }
}
