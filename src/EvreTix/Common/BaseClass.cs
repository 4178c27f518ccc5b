/*
 * String helpers for stripping tags from input and taking the left or right part of a string.
 */
using System.Text.RegularExpressions;

namespace EvreTix.Common
{
    public static class BaseClass
    {
        /// <summary>
        /// 去掉输入中的HTML标签（防脚本注入）
        /// </summary>
        public static string CheckInjection(string input)
        {
            // Removes each "<...>" run and then trims: "a<b>c</b> " gives "ac", a lone "<" stays,
            // and null gives "".
            return Regex.Replace(input ?? "", "<[^>]*>", "").Trim();
        }

        public static string Left(string input, int length)
        {
            // length must not be negative, and null input throws; Left("abcdef", 3) is "abc".
            return input.Length <= length ? input : input.Substring(0, length);
        }

        public static string Right(string input, int length)
        {
            // Right("abcdef", 2) is "ef"; a length at or beyond the string's length returns the
            // whole string.
            return input.Length <= length ? input : input.Substring(input.Length - length);
        }
    }
}
