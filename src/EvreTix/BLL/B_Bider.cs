/*
 * Keeps one award row per content item in ZL_Bider. findBider returns that row's ID, or 0 when
 * there is none, so a caller can choose between Add and Update; DeleteByGeneralID clears it.
 */
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    /// <summary>
    /// 中标结果，每条内容一行
    /// </summary>
    public class B_Bider
    {
        /// <summary>
        /// 内容的中标结果ID，没有时为0
        /// </summary>
        public int findBider(int generalId)
        {
            // CLng maps the null scalar of a missing row to 0.
            return DataConverter.CLng(SqlHelper.ExecuteScalar("SELECT ID FROM ZL_Bider WHERE GeneralID=@p0", generalId));
        }

        public void Add(M_Bider model)
        {
            // Check is bracketed because it is an SQL keyword; the values bind to @p0–@p5 in the
            // order listed.
            SqlHelper.ExecuteNonQuery("INSERT INTO ZL_Bider (GeneralID, Type, CID, WidID, [Check], UID) VALUES (@p0,@p1,@p2,@p3,@p4,@p5)",
                model.GeneralID, model.Type, model.CID, model.WidID, model.Check, model.UID);
        }

        public void Update(M_Bider model)
        {
            SqlHelper.ExecuteNonQuery("UPDATE ZL_Bider SET GeneralID=@p0, Type=@p1, CID=@p2, WidID=@p3, [Check]=@p4, UID=@p5 WHERE ID=@p6",
                model.GeneralID, model.Type, model.CID, model.WidID, model.Check, model.UID, model.ID);
        }

        public void DeleteByGeneralID(int generalId)
        {
            // Removes every award row for the content, not just one.
            SqlHelper.ExecuteNonQuery("DELETE FROM ZL_Bider WHERE GeneralID=@p0", generalId);
        }
    }
}
