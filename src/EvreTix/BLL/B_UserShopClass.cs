/*
 * Reads the shop categories in ZL_UserShopClass that belong to one member name and group.
 */
using System.Data;
using EvreTix.Common;

namespace EvreTix.BLL
{
    public class B_UserShopClass
    {
        /// <summary>
        /// 会员店铺的分类
        /// </summary>
        public DataTable SelectByUserName(string userName, int groupId)
        {
            return SqlHelper.ExecuteTable("SELECT * FROM ZL_UserShopClass WHERE UserName=@p0 AND GroupID=@p1", userName, groupId);
        }
    }
}
