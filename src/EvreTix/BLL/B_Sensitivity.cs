/*
 * Masks enabled sensitive words in text with asterisks.
 */
using System.Data;
using EvreTix.Common;

namespace EvreTix.BLL
{
    public class B_Sensitivity
    {
        /// <summary>
        /// 把启用的敏感词替换为同样长的 *
        /// </summary>
        public string ProcessSen(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            // The word list is read from the database on every call, and the words are replaced in
            // row order.
            foreach (DataRow dr in SqlHelper.ExecuteTable("SELECT keyname FROM ZL_Sensitivity WHERE istrue=1").Rows)
            {
                string word = dr["keyname"].ToString();
                // Empty words are skipped because string.Replace throws on an empty search string.
                if (word != "")
                {
                    // Matching is case-sensitive; "abc" becomes "***", so the text keeps its
                    // length.
                    text = text.Replace(word, new string('*', word.Length));
                }
            }
            return text;
        }
    }
}
