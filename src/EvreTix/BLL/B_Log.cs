/*
 * Writes one log entry into ZL_Log from a filled-in log model.
 */
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    public static class B_Log
    {
        public static void Add(M_LogInfo log)
        {
            // Category and Priority are saved as their ToString text, and Timestamp is taken from
            // the model.
            SqlHelper.ExecuteNonQuery("INSERT INTO ZL_Log (Title, ScriptName, Message, Category, Priority, PostString, UserName, UserIP, Timestamp) VALUES (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8)",
                log.Title, log.ScriptName, log.Message, log.Category.ToString(), log.Priority.ToString(), log.PostString, log.UserName, log.UserIP, log.Timestamp);
        }
    }
}
