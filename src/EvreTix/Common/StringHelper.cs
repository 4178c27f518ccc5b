/*
 * Builds a comma-separated list in a StringBuilder, writing the separator only between items.
 */
using System.Text;

namespace EvreTix.Common
{
    public static class StringHelper
    {
        /// <summary>
        /// 以逗号分隔追加字符串
        /// </summary>
        public static void AppendString(StringBuilder sb, string append)
        {
            // An empty builder gets no leading comma, so appending "a" and then "b" gives "a,b".
            if (sb.Length > 0)
            {
                sb.Append(",");
            }
            sb.Append(append);
        }
    }
}
