using System;
using System.Dynamic;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace RaldaZa.UIControl
{
    /// <summary>
    /// 绘制节点cell时，触发
    /// </summary>
    public class CustomNodeCellStyleEventArgs : EventArgs
    {
        /// <summary>
        /// initializes the CustomNodeCellStyleEventArgs class with the specified parameters.
        /// </summary>
        /// <param name="appearance">AppearanceObject </param>
        /// <param name="column">TreeListColumn </param>
        /// <param name="node">TreeListNode </param>
        public CustomNodeCellStyleEventArgs(AppearanceObject appearance,TreeListColumn column,TreeListNode node)
        {
            // All three values are stored as passed with no null check, and handlers may replace
            // them through the public setters.
            Appearance = appearance;
            Column = column;
            Node = node;
        }
        /// <summary>
        /// gets the appearance settings that will be used to paint the current cell's element. 
        /// </summary>
        public AppearanceObject Appearance { get; set; } 
        /// <summary>
        /// 获取当期单元格的列
        /// </summary>
        public TreeListColumn Column { get; set; }
        /// <summary>
        /// The node that owns the cell being styled.
        /// </summary>
        public TreeListNode Node { get; set; }
    }
}
