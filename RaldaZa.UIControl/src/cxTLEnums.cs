namespace RaldaZa.UIControl
{
    /// <summary>
    /// 将节点升级或降级。
    /// </summary>
    public enum ChangeNodeLevelMode
    {
        /// <summary>
        /// 升阶。
        /// </summary>
        cnlmInc,

        /// <summary>
        /// 降阶。
        /// </summary>
        cnlmDec
    }

    /// <summary>
    /// Decides how a search string is compared with a field: the whole value, only the first
    /// letters, or any part of it.
    /// </summary>
    internal enum FieldMatchMode
    {
        /// <summary>
        /// 完全匹配
        /// </summary>
        fmmWhole,
        /// <summary>
        /// 首字母匹配
        /// </summary>
        fmmFirstLetter,
        /// <summary>
        /// 片段匹配
        /// </summary>
        fmmPart
    }

    /// <summary>
    /// 节点查找方向。
    /// </summary>
    internal enum FindDirection
    {
        /// <summary>
        /// 向上查找。
        /// </summary>
        fdUp,

        /// <summary>
        /// 向下查找
        /// </summary>
        fdDown
    }

    /// <summary>
    /// 通过本接口，可以让更小的有布局功能的元素向上提升自己的布局功能给外部控件。
    /// </summary>
    public interface ILayoutHelper
    {
        /// <summary>
        /// 恢复布局。
        /// </summary>
        /// <returns></returns>
        bool RestoreLayout();

        /// <summary>
        /// 保存布局。
        /// </summary>
        /// <returns></returns>
        bool SaveLayout();

        /// <summary>
        /// 从指定的布局文件中恢复布局。
        /// </summary>
        /// <returns></returns>
        bool RestoreLayout(string xmlFileName);

        /// <summary>
        /// 从指定的XML中读取布局文件。
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        bool RestoreLayoutFromXml(string xml);

        /// <summary>
        /// 将布局保存到指定的文件中。
        /// </summary>
        /// <returns></returns>
        bool SaveLayout(string file);

        /// <summary>
        /// 读取布局，返回XML。
        /// </summary>
        /// <returns></returns>
        string SaveLayoutToXml();
    }

    /// <summary>
    /// 新增节点的位置。
    /// </summary>
    public enum InsertNodePosition
    {
        /// <summary>
        /// 在指定的节点前面新建节点。
        /// </summary>
        inpBefore,

        /// <summary>
        /// 在指定的节点后面新建节点。
        /// </summary>
        inpAfter,

        /// <summary>
        /// 新建为指定节点的第一个子节点。
        /// </summary>
        inpFirst,

        /// <summary>
        /// 新建为指定节点的最后一个子节点。
        /// </summary>
        inpLast
    }

    /// <summary>
    /// 兄弟节点移动的方式。
    /// </summary>
    public enum SiblingNodeMoveMode
    {
        /// <summary>
        /// 移动到第一个兄弟节点。
        /// </summary>
        snmmFirst,

        /// <summary>
        /// 移动到前一个兄弟节点。
        /// </summary>
        snmmPrev,

        /// <summary>
        /// 移动到后一个兄弟节点。
        /// </summary>
        snmmNext,

        /// <summary>
        /// 移动到最后一个兄弟节点。
        /// </summary>
        snmmLast
    }

    /// <summary>
    /// 树节点状态。
    /// </summary>
    public enum TreeCellState
    {
        /// <summary>
        /// 浏览状态。
        /// </summary>
        [System.ComponentModel.Description("浏览状态")]
        tcsBrowse,

        /// <summary>
        /// 编辑状态。
        /// </summary>
        [System.ComponentModel.Description("编辑状态")]
        tcsEdit
    }
}
