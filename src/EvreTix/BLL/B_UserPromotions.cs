/*
 * Loads a group's add and delete settings on a node from ZL_UserPromotions; when none exist, the
 * returned model is empty.
 */
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    public class B_UserPromotions
    {
        /// <summary>
        /// 会员组在节点上的添加、删除设置，没有时 pid 为0
        /// </summary>
        public M_UserPromotions GetSelect(int nodeId, int groupId)
        {
            return SqlHelper.GetModel<M_UserPromotions>("SELECT * FROM ZL_UserPromotions WHERE NodeID=@p0 AND GroupID=@p1", nodeId, groupId);
        }
    }
}
