/*
 * Reads interaction definitions from ZL_Pub, and reads or deletes member rows in each
 * interaction's own table, whose name the caller supplies.
 */
using System.Data;
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    /// <summary>
    /// 互动模块。每个互动绑定一个节点（PubNodeID），会员参与的记录在它的表（PubTableName）中
    /// </summary>
    public class B_Pub
    {
        public DataTable Select_Where(string strWhere, string fields, string order)
        {
            // fields and strWhere are inserted verbatim; strWhere must not be empty, or the SQL
            // ends at WHERE and fails.
            string sql = "SELECT " + fields + " FROM ZL_Pub WHERE " + strWhere;
            if (!string.IsNullOrEmpty(order))
            {
                // order is optional; null or empty means no sorting.
                sql += " ORDER BY " + order;
            }
            return SqlHelper.ExecuteTable(sql);
        }

        public DataTable Select_All()
        {
            return SqlHelper.ExecuteTable("SELECT * FROM ZL_Pub ORDER BY Pubid");
        }

        public M_Pub GetSelect(int pubId)
        {
            return SqlHelper.GetModel<M_Pub>("SELECT * FROM ZL_Pub WHERE Pubid=@p0", pubId);
        }

        /// <summary>
        /// 绑定到节点的互动
        /// </summary>
        public M_Pub GetSelectNode(string nodeId)
        {
            // A non-numeric nodeId becomes 0; if several interactions are bound to the node, only
            // the first row returned is used.
            return SqlHelper.GetModel<M_Pub>("SELECT * FROM ZL_Pub WHERE PubNodeID=@p0", DataConverter.CLng(nodeId));
        }

        public void DeleteModel(string tableName, string strWhere)
        {
            // tableName goes inside brackets, and strWhere must be a complete condition.
            SqlHelper.ExecuteNonQuery("DELETE FROM [" + tableName + "] WHERE " + strWhere);
        }

        /// <summary>
        /// 会员在互动表中的记录
        /// </summary>
        public DataTable GetPubByUserID(int userId, string tableName, string fields)
        {
            // The table must have a PubUserID column; fields is a verbatim column list such as
            // "*".
            return SqlHelper.ExecuteTable("SELECT " + fields + " FROM [" + tableName + "] WHERE PubUserID=@p0", userId);
        }
    }
}
