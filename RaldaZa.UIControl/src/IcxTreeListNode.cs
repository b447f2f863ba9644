namespace RaldaZa.UIControl
{
    /// <summary>
    /// 标记树表自己的节点类型（cxTreeListNode）。
    /// </summary>
    public interface IcxTreeListNode
    {
    }
}
