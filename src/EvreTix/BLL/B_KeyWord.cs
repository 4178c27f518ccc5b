/*
 * Manages keyword records in ZL_KeyWord. IsExist and GetKeyByName look a keyword up by its text,
 * which lets a caller decide between Add and Update, and Update rewrites every column of the row
 * chosen by KeyWordID.
 */
using System.Data;
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    public class B_KeyWord
    {
        public bool IsExist(string keyword)
        {
            // ExecuteScalar returns null only when no row matches, so any matching row counts as
            // existing.
            return SqlHelper.ExecuteScalar("SELECT KeyWordID FROM ZL_KeyWord WHERE KeywordText=@p0", keyword) != null;
        }

        public M_KeyWord GetKeyByName(string keyword)
        {
            // Returns an empty model when the text is not found.
            return SqlHelper.GetModel<M_KeyWord>("SELECT * FROM ZL_KeyWord WHERE KeywordText=@p0", keyword);
        }

        public void Add(M_KeyWord info)
        {
            SqlHelper.ExecuteNonQuery("INSERT INTO ZL_KeyWord (KeywordText, KeywordType, LastUseTime, Hits, Priority, QuoteTimes, ArrGeneralID) VALUES (@p0,@p1,@p2,@p3,@p4,@p5,@p6)",
                info.KeywordText, info.KeywordType, info.LastUseTime, info.Hits, info.Priority, info.QuoteTimes, info.ArrGeneralID);
        }

        public void Update(M_KeyWord info)
        {
            // All seven columns are overwritten, so unchanged values must be loaded first, for
            // example through GetKeyByName.
            SqlHelper.ExecuteNonQuery("UPDATE ZL_KeyWord SET KeywordText=@p0, KeywordType=@p1, LastUseTime=@p2, Hits=@p3, Priority=@p4, QuoteTimes=@p5, ArrGeneralID=@p6 WHERE KeyWordID=@p7",
                info.KeywordText, info.KeywordType, info.LastUseTime, info.Hits, info.Priority, info.QuoteTimes, info.ArrGeneralID, info.KeyWordID);
        }

        public DataTable GetKeyWordAll()
        {
            return SqlHelper.ExecuteTable("SELECT * FROM ZL_KeyWord ORDER BY KeyWordID");
        }
    }
}
