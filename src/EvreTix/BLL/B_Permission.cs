/*
 * Fetches a group's permission record on a node from ZL_Permission, returning an empty model when
 * no row matches.
 */
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    public class B_Permission
    {
        /// <summary>
        /// 会员组在节点上的权限，没有设置时全无
        /// </summary>
        public M_Permission Get_Node(int nodeId, int groupId)
        {
            return SqlHelper.GetModel<M_Permission>("SELECT * FROM ZL_Permission WHERE NodeID=@p0 AND GroupID=@p1", nodeId, groupId);
        }
    }
}
