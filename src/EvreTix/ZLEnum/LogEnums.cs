/*
 * Names the log categories and priorities. The tests find a category's name stored in the log, not
 * its number.
 */
namespace EvreTix.ZLEnum
{
    /// <summary>
    /// 日志类别
    /// </summary>
    public enum LogCategory
    {
        Content,
        Manger,
        DelData,
        user,
        用户操作
    }

    /// <summary>
    /// 日志优先级
    /// </summary>
    public enum LogPriority
    {
        Normal,
        LowPriority,
        middle,
        Ordinary
    }
}
