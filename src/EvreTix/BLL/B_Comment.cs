/*
 * Queries and updates the bid (comment) rows of one content item in ZL_Comment. UpdateByCIDs marks
 * chosen bids as awarded with Status 10, and SeachCommentByGeneralID reads rows back by status.
 */
using System.Data;
using EvreTix.Common;

namespace EvreTix.BLL
{
    /// <summary>
    /// 竞标（评论）：Title 为所评内容的标题，PK 1 支持 0 反对，Status 10 为中标
    /// </summary>
    public class B_Comment
    {
        public DataTable SeachComment_ByIDTitle(int generalId, string title)
        {
            // Passes an empty extra condition, so all matching comments come back, newest first.
            return SeachComment_ByIDTitle(generalId, title, "");
        }

        /// <param name="strWhere">附加条件，以 and 开头</param>
        public DataTable SeachComment_ByIDTitle(int generalId, string title, string strWhere)
        {
            // strWhere sits before ORDER BY, so it must not carry its own ordering.
            return SqlHelper.ExecuteTable("SELECT * FROM ZL_Comment WHERE GeneralID=@p0 AND Title=@p1 " + strWhere + " ORDER BY CommentID DESC", generalId, title);
        }

        public int GetComment_CountIDTitlePK(int generalId, string title, bool pk)
        {
            // pk is stored as 1 or 0, so true counts supporting bids and false counts opposing
            // ones.
            return DataConverter.CLng(SqlHelper.ExecuteScalar("SELECT COUNT(*) FROM ZL_Comment WHERE GeneralID=@p0 AND Title=@p1 AND PK=@p2", generalId, title, pk ? 1 : 0));
        }

        /// <summary>
        /// 把选中的评论（逗号分隔的ID）设为中标
        /// </summary>
        public void UpdateByCIDs(string ids)
        {
            // IdList reduces the list to integers: "4,x,9" becomes "4,0,9", and an empty list
            // becomes "0".
            SqlHelper.ExecuteNonQuery("UPDATE ZL_Comment SET Status=10 WHERE CommentID IN (" + SqlHelper.IdList(ids) + ")");
        }

        public DataTable SeachCommentByGeneralID(int generalId, int status)
        {
            // Sorted oldest first, unlike the title search above.
            return SqlHelper.ExecuteTable("SELECT * FROM ZL_Comment WHERE GeneralID=@p0 AND Status=@p1 ORDER BY CommentID", generalId, status);
        }
    }
}
