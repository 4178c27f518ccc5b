/*
 * Reads a model's field definitions from ZL_ModelField and turns them into the member form for
 * adding content. Each field becomes one table row with an input named txt_ plus the field name,
 * and file and picture fields get an extra input when their settings ask for one. SelectTableName
 * runs a caller-supplied condition against a named table.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    public class B_ModelField
    {
        /// <summary>
        /// 模型自己的字段（不含标题等系统字段）
        /// </summary>
        public DataSet GetModelFieldList(int modelId)
        {
            DataSet ds = new DataSet();
            // Sys=0 leaves out the system fields; rows come in OrderID order, then by FieldID.
            ds.Tables.Add(SqlHelper.ExecuteTable("SELECT FieldName, FieldAlias, FieldType, Content, IsNotNull FROM ZL_ModelField WHERE ModelID=@p0 AND Sys=0 ORDER BY OrderID, FieldID", modelId));
            return ds;
        }

        /// <summary>
        /// 可批量添加的字段
        /// </summary>
        public IList<M_ModelField> GetIslotsizeField(int modelId)
        {
            return SqlHelper.GetList<M_ModelField>("SELECT * FROM ZL_ModelField WHERE ModelID=@p0 AND Islotsize=1 ORDER BY OrderID, FieldID", modelId);
        }

        /// <summary>
        /// 会员添加内容的表单：每个字段一行，输入框名为 txt_字段名
        /// </summary>
        public string GetInputHtmlUser(int modelId, int nodeId)
        {
            StringBuilder html = new StringBuilder();
            foreach (DataRow dr in GetModelFieldList(modelId).Tables[0].Rows)
            {
                string name = dr["FieldName"].ToString();
                string alias = HttpUtility.HtmlEncode(dr["FieldAlias"].ToString());
                // IsNotNull is read through CBool, so "1" or "true" marks a field as required; the
                // red star is added after encoding, so it stays HTML.
                if (DataConverter.CBool(dr["IsNotNull"].ToString()))
                {
                    alias += "<span style=\"color:Red\">*</span>";
                }
                string type = dr["FieldType"].ToString();
                // Multi-line text and HTML fields get a textarea; every other type gets a one-line
                // text box.
                string input = type == "MultipleTextType" || type == "MultipleHtmlType"
                    ? "<textarea name=\"txt_" + name + "\" rows=\"6\" cols=\"60\"></textarea>"
                    : "<input type=\"text\" name=\"txt_" + name + "\" />";
                html.Append("<tr><td>" + alias + "</td><td>" + input + "</td></tr>");
                if (type == "FileType" || type == "MultiPicType")
                {
                    //附加字段：文件大小或缩略图
                    string[] attribute = dr["Content"].ToString().Split(',');
                    // Content must hold at least two comma-separated key=value pairs, or the
                    // indexing throws; the second value names the extra field.
                    string extra = attribute[1].Split('=')[1];
                    // For example, Content "a=1,b=Thumb" on a MultiPicType field adds an input
                    // named txt_Thumb, labelled with the alias plus 缩略图; with "a=0", or an empty
                    // second value, nothing is added.
                    if (DataConverter.CBool(attribute[0].Split('=')[1]) && extra != "")
                    {
                        string label = type == "FileType" ? "文件大小" : "缩略图";
                        html.Append("<tr><td>" + alias + label + "</td><td><input type=\"text\" name=\"txt_" + extra + "\" /></td></tr>");
                    }
                }
            }
            return html.ToString();
        }

        public DataTable SelectTableName(string tableName, string strWhere)
        {
            // strWhere must be a complete condition with no leading "and".
            return SqlHelper.ExecuteTable("SELECT * FROM [" + tableName + "] WHERE " + strWhere);
        }
    }
}
