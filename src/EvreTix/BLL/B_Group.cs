/*
 * Loads member groups and enforces a group's daily posting limit by counting today's content rows
 * under the member's user name.
 */
using System;
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    public class B_Group
    {
        public M_Group GetByID(int groupId)
        {
            return SqlHelper.GetModel<M_Group>("SELECT * FROM ZL_Group WHERE GroupID=@p0", groupId);
        }

        /// <summary>
        /// 会员今天发布的信息数未达到所在组的每日上限时为真
        /// </summary>
        public bool CheckNum(int userId)
        {
            M_UserInfo user = new B_User().SeachByID(userId);
            // DateTime.Today is midnight, bound as "yyyy-MM-dd 00:00:00" text, so this counts rows
            // whose CreateTime text sorts at or after today.
            int today = DataConverter.CLng(SqlHelper.ExecuteScalar(
                "SELECT COUNT(*) FROM ZL_CommonModel WHERE Inputer=@p0 AND CreateTime>=@p1", user.UserName, DateTime.Today));
            // With a limit of 5, four posts today give true and five give false; a limit of 0
            // always gives false.
            return today < GetByID(user.GroupID).CCountPerDay;
        }
    }
}
