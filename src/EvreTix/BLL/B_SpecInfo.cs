namespace EvreTix.BLL
{
    /// <summary>
    /// 专题信息。AddContent 页只创建它，不调用任何成员
    /// </summary>
    public class B_SpecInfo
    {
    }
}
