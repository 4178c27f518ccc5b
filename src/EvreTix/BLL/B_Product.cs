/*
 * Lists and updates member products in ZL_Commodities, where Istrue holds the review state. The
 * listing always excludes state 5, and setproduct moves a set of products to any state.
 */
using System.Data;
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    /// <summary>
    /// 商品。Istrue：0 待审核，1 已审核，5 回收站
    /// </summary>
    public class B_Product
    {
        /// <summary>
        /// 会员在节点中的商品（回收站以外），新的在前
        /// </summary>
        /// <param name="flag">模型ID，空为全部</param>
        /// <param name="type">0 全部，1 待审核，2 已审核</param>
        public DataTable ProductListUser(int nodeId, string flag, string userName, string keyword, int type)
        {
            // The Istrue<>5 test is always present, so products in the recycle bin never appear,
            // whatever type is.
            string sql = "SELECT * FROM ZL_Commodities WHERE Nodeid=@p0 AND UserName=@p1 AND Proname LIKE @p2 AND Istrue<>5";
            if (DataConverter.CLng(flag) > 0)
            {
                // A non-numeric or empty flag converts to 0 and adds no filter.
                sql += " AND ModelID=" + DataConverter.CLng(flag);
            }
            if (type == 1 || type == 2)
            {
                // type 1 gives Istrue=0 and type 2 gives Istrue=1; any other value lists both.
                sql += " AND Istrue=" + (type - 1);
            }
            return SqlHelper.ExecuteTable(sql + " ORDER BY ID DESC", nodeId, userName, "%" + keyword + "%");
        }

        /// <summary>
        /// 把指定ID（逗号分隔）的商品设为某状态
        /// </summary>
        public void setproduct(int status, string ids)
        {
            // IdList reduces ids to integers; an empty list becomes "0".
            SqlHelper.ExecuteNonQuery("UPDATE ZL_Commodities SET Istrue=@p0 WHERE ID IN (" + SqlHelper.IdList(ids) + ")", status);
        }

        public M_Product GetproductByid(int id)
        {
            return SqlHelper.GetModel<M_Product>("SELECT * FROM ZL_Commodities WHERE ID=@p0", id);
        }

        public void DeleteByID(int id, M_Product product)
        {
            // Deletes the row outright by ID.
            SqlHelper.ExecuteNonQuery("DELETE FROM ZL_Commodities WHERE ID=@p0", id);
        }
    }
}
