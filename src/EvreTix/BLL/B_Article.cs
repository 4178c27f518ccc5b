/*
 * Reads and deletes a member's bids, which are ZL_Comment rows, and looks up content titles in
 * ZL_CommonModel.
 */
using System.Data;
using EvreTix.Common;

namespace EvreTix.BLL
{
    /// <summary>
    /// 会员竞标过的文章
    /// </summary>
    public class B_Article
    {
        /// <summary>
        /// 会员的竞标，c 为所竞标的内容，CreateTime 为竞标时间
        /// </summary>
        /// <param name="strWhere">附加条件（以 and 开头）及排序</param>
        public DataTable GetAll(int userId, string strWhere)
        {
            // strWhere follows the UserID test directly, so it must start with " and" or " order
            // by"; CommentTime is returned a second time as CreateTime.
            return SqlHelper.ExecuteTable("SELECT m.CommentID, m.GeneralID, c.Title, m.Status, m.CommentTime, m.CommentTime AS CreateTime FROM ZL_Comment m"
                + " JOIN ZL_CommonModel c ON c.GeneralID=m.GeneralID WHERE m.UserID=@p0 " + strWhere, userId);
        }

        /// <summary>
        /// 删除登录会员对该内容的竞标
        /// </summary>
        public void Delete(int generalId)
        {
            // The user ID comes from the Forms ticket through GetLogin, so only the current
            // member's bids on this content are removed.
            SqlHelper.ExecuteNonQuery("DELETE FROM ZL_Comment WHERE GeneralID=@p0 AND UserID=@p1", generalId, new B_User().GetLogin().UserID);
        }

        public string GetTitle(int generalId, string tableName)
        {
            // Appending "" turns the null scalar of a missing row into an empty string.
            return SqlHelper.ExecuteScalar("SELECT Title FROM ZL_CommonModel WHERE GeneralID=@p0 AND TableName=@p1", generalId, tableName) + "";
        }
    }
}
