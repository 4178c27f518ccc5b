/*
 * Appends a row to ZL_UserExpHis recording a change in a member's experience points.
 */
using System;
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    public static class B_History
    {
        /// <summary>
        /// 记录会员经验值的变化
        /// </summary>
        public static void AddExpHis(M_UserExpHis his)
        {
            // HisTime is read from the clock when the row is inserted, not taken from the model.
            SqlHelper.ExecuteNonQuery("INSERT INTO ZL_UserExpHis (UserID, Operator, detail, score, OperatorIP, HisTime) VALUES (@p0,@p1,@p2,@p3,@p4,@p5)",
                his.UserID, his.Operator, his.detail, his.score, his.OperatorIP, DateTime.Now);
        }
    }
}
