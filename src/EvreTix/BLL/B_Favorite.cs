/*
 * Lists and deletes a member's saved favorites in ZL_Favorite.
 */
using System.Data;
using EvreTix.Common;

namespace EvreTix.BLL
{
    public class B_Favorite
    {
        /// <summary>
        /// 会员的收藏，新的在前
        /// </summary>
        /// <param name="type">模型ID，0 为全部</param>
        /// <param name="nodeId">节点ID，0 为全部</param>
        public DataTable GetFavByTidAndUid(int userId, int type, string keyword, int nodeId)
        {
            // A value of 0 for @p1 or @p2 makes that test true and turns the filter off; the
            // keyword is matched as %keyword%.
            return SqlHelper.ExecuteTable("SELECT * FROM ZL_Favorite WHERE UserID=@p0 AND (@p1=0 OR ModelID=@p1) AND (@p2=0 OR NodeID=@p2)"
                + " AND Title LIKE @p3 ORDER BY FavoriteID DESC", userId, type, nodeId, "%" + keyword + "%");
        }

        public void DelFavorite(int favoriteId)
        {
            SqlHelper.ExecuteNonQuery("DELETE FROM ZL_Favorite WHERE FavoriteID=@p0", favoriteId);
        }
    }
}
