/*
 * Converts loosely typed values, such as database cells and query-string text, to numbers and
 * booleans, giving 0 or false for anything that does not parse.
 */
using System;
using System.Globalization;

namespace EvreTix.Common
{
    /// <summary>
    /// 数据类型转换
    /// </summary>
    public static class DataConverter
    {
        /// <summary>
        /// 转为整数，不是数字时为0
        /// </summary>
        public static int CLng(object input)
        {
            // The cast truncates toward zero: "3.9" gives 3 and "-2.7" gives -2, while true gives
            // 0 because "True" is not a number.
            return (int)CDouble(input);
        }

        /// <summary>
        /// "1"、"true"、"yes" 为真
        /// </summary>
        public static bool CBool(string input)
        {
            string s = (input ?? "").Trim().ToLower();
            // Input is trimmed and lower-cased first, so "Yes " and "TRUE" are true, while "2" and
            // "on" are false.
            return s == "1" || s == "true" || s == "yes";
        }

        /// <summary>
        /// 转为浮点数，不是数字时为0
        /// </summary>
        public static double CDouble(object input)
        {
            double result;
            // Parses with invariant culture and Float style: "1e3" gives 1000, but "1,5" contains
            // a thousands separator, which this style does not allow, so it gives 0.
            if (input == null || input == DBNull.Value || !double.TryParse(input.ToString().Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                return 0;
            }
            return result;
        }
    }
}
