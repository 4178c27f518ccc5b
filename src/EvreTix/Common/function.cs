/*
 * Writes a whole HTML message page into the current response and ends the request, or marks the
 * response so it is not cached. Both public message methods go through one private writer and
 * differ only in the title they pass.
 */
using System.Web;

namespace EvreTix.Common
{
    /// <summary>
    /// 页面公用函数
    /// </summary>
    public static class function
    {
        /// <summary>
        /// 显示错误信息并结束页面
        /// </summary>
        public static void WriteErrMsg(string msg)
        {
            WriteMsg("错误信息", msg);
        }

        /// <summary>
        /// 显示提示信息并结束页面
        /// </summary>
        public static void WriteSuccessMsg(string msg)
        {
            WriteMsg("提示信息", msg);
        }

        /// <summary>
        /// Clear drops any output already buffered, so the response holds only this page.
        /// Response.End stops the request by throwing, so statements after a caller's WriteErrMsg
        /// or WriteSuccessMsg call are not reached.
        /// </summary>
        private static void WriteMsg(string title, string msg)
        {
            HttpResponse response = HttpContext.Current.Response;
            response.Clear();
            response.ContentType = "text/html";
            response.Write("<html><head><meta charset=\"utf-8\" /><title>" + title + "</title></head><body><h3>" + title
                + "</h3><p class=\"msg\">" + msg + "</p><p><a href=\"javascript:history.back();\">返回</a></p></body></html>");
            response.End();
        }

        /// <summary>
        /// 页面不缓存
        /// </summary>
        public static void SetPageNoCache()
        {
            // NoCache and SetNoStore keep browsers and proxies from storing the page, and Expires
            // of -1 marks it as already stale.
            HttpResponse response = HttpContext.Current.Response;
            response.Cache.SetCacheability(HttpCacheability.NoCache);
            response.Cache.SetNoStore();
            response.Expires = -1;
        }
    }
}
