namespace EvreTix.BLL
{
    /// <summary>
    /// 内容字段。AddContent 页只创建它，不调用任何成员
    /// </summary>
    public class B_ContentField
    {
    }
}
