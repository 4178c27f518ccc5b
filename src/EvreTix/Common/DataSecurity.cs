/*
 * Screens query-string values for SQL-like fragments before a page runs.
 */
using System.Text.RegularExpressions;
using System.Web;

namespace EvreTix.Common
{
    public static class DataSecurity
    {
        /// <summary>
        /// 检查地址栏参数中的非法字符，有则显示错误信息
        /// </summary>
        public static void StartProcessRequest()
        {
            HttpRequest request = HttpContext.Current.Request;
            foreach (string key in request.QueryString.AllKeys)
            {
                string value = request.QueryString[key] ?? "";
                if (Regex.IsMatch(value, @"'|;|--|/\*|\b(exec|insert|select|delete|update|drop)\b", RegexOptions.IgnoreCase))
                {
                    function.WriteErrMsg("参数中含有非法字符！");
                }
            }
        }
    }
}
