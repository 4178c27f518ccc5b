/*
 * Stores member-submitted content in two tables. AddContent first inserts the model's own fields
 * into the table named by data.TableName, then writes the shared ZL_CommonModel row that points at
 * it through ItemID, and returns that row's GeneralID. ContentListUser builds a filtered listing
 * from type and status codes. SetDel moves an item to the recycle bin by setting Status to -2, and
 * PRoContent fetches several items of one node. All statements go through SqlHelper, which binds
 * values as @p0, @p1 and so on, in argument order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    /// <summary>
    /// 内容：公共数据在 ZL_CommonModel，模型字段在模型的表中。Status：0 待审核，99 已审核，-1 退档，-2 回收站
    /// </summary>
    public class B_Content
    {
        /// <summary>
        /// 写入模型表和公共数据，返回内容ID（GeneralID）
        /// </summary>
        /// <param name="fields">FieldName、FieldType、FieldValue 三列</param>
        public int AddContent(DataTable fields, M_CommonData data)
        {
            List<string> names = new List<string>();
            List<string> marks = new List<string>();
            List<object> values = new List<object>();
            foreach (DataRow dr in fields.Rows)
            {
                // The mark is numbered from names.Count before the name is added, so the third
                // field gets @p2, which lines up with values[2].
                marks.Add("@p" + names.Count);
                // Any ] in the field name is removed so that the name cannot close its own
                // brackets.
                names.Add("[" + dr["FieldName"].ToString().Replace("]", "") + "]");
                values.Add(dr["FieldValue"]);
            }
            // With no field rows, the model table still gets a row holding only column defaults,
            // so an ItemID always exists.
            string sql = names.Count > 0
                ? "INSERT INTO [" + data.TableName + "] (" + string.Join(",", names.ToArray()) + ") VALUES (" + string.Join(",", marks.ToArray()) + ")"
                : "INSERT INTO [" + data.TableName + "] DEFAULT VALUES";
            // itemId is the new row's rowid in the model table; it is stored as ItemID below.
            int itemId = SqlHelper.Insert(sql, values.ToArray());
            // The 26 values bind to @p0–@p25 by position; CreateTime is the current local time,
            // which SqlHelper stores as "yyyy-MM-dd HH:mm:ss" text.
            return SqlHelper.Insert("INSERT INTO ZL_CommonModel (NodeID, ModelID, ItemID, TableName, Title, Inputer, Status, EliteLevel, DefaultSkins, InfoID, SpecialID,"
                + " Template, PdfLink, FirstNodeID, ParentTree, IsBid, BidType, BidMoney, ProWeek, Pronum, TagKey, Titlecolor, Subtitle, OrederClass, TopImg, CreateTime)"
                + " VALUES (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8,@p9,@p10,@p11,@p12,@p13,@p14,@p15,@p16,@p17,@p18,@p19,@p20,@p21,@p22,@p23,@p24,@p25)",
                data.NodeID, data.ModelID, itemId, data.TableName, data.Title, data.Inputer, data.Status, data.EliteLevel, data.DefaultSkins, data.InfoID,
                data.SpecialID, data.Template, data.PdfLink, data.FirstNodeID, data.ParentTree, data.IsBid, data.BidType, data.BidMoney, data.ProWeek,
                data.Pronum, data.TagKey, data.Titlecolor, data.Subtitle, data.OrederClass, data.TopImg, DateTime.Now);
        }

        /// <summary>
        /// 会员在节点中的内容，新的在前
        /// </summary>
        /// <param name="flag">模型ID，空为全部</param>
        /// <param name="keyword">标题关键字</param>
        /// <param name="type">0 全部，1 待审核，2 已审核，3 退档</param>
        /// <param name="status">状态值，空为回收站以外的全部</param>
        public DataTable ContentListUser(int nodeId, string flag, string inputer, string keyword, int type, string status)
        {
            string sql = "SELECT * FROM ZL_CommonModel WHERE NodeID=@p0 AND Inputer=@p1 AND Title LIKE @p2";
            // A non-numeric or empty flag converts to 0 and adds no model filter.
            if (DataConverter.CLng(flag) > 0)
            {
                sql += " AND ModelID=" + DataConverter.CLng(flag);
            }
            if (type >= 1 && type <= 3)
            {
                // type picks a status code by position: 1 gives 0, 2 gives 99 and 3 gives -1; any
                // other value adds nothing.
                sql += " AND Status=" + new int[] { 0, 99, -1 }[type - 1];
            }
            // Both filters can apply at once, so type 2 together with status "0" returns no rows;
            // a non-numeric status converts to 0.
            sql += string.IsNullOrEmpty(status) ? " AND Status<>-2" : " AND Status=" + DataConverter.CLng(status);
            // The keyword is wrapped as %keyword%, so an empty keyword matches every title, and
            // any % or _ inside it acts as a wildcard.
            return SqlHelper.ExecuteTable(sql + " ORDER BY GeneralID DESC", nodeId, inputer, "%" + keyword + "%");
        }

        public M_CommonData GetCommonData(int generalId)
        {
            // Returns an empty model when no row matches.
            return SqlHelper.GetModel<M_CommonData>("SELECT * FROM ZL_CommonModel WHERE GeneralID=@p0", generalId);
        }

        /// <summary>
        /// 移到回收站
        /// </summary>
        public void SetDel(int generalId)
        {
            // The rows stay in both tables; only the status changes.
            SqlHelper.ExecuteNonQuery("UPDATE ZL_CommonModel SET Status=-2 WHERE GeneralID=@p0", generalId);
        }

        /// <summary>
        /// 节点中指定ID（逗号分隔）的内容
        /// </summary>
        public DataSet PRoContent(string ids, int nodeId)
        {
            DataSet ds = new DataSet();
            // The returned set holds only this table; non-numeric IDs become 0 through IdList.
            ds.Tables.Add(SqlHelper.ExecuteTable("SELECT * FROM ZL_CommonModel WHERE GeneralID IN (" + SqlHelper.IdList(ids) + ") AND NodeID=@p0 ORDER BY GeneralID DESC", nodeId));
            return ds;
        }
    }
}
