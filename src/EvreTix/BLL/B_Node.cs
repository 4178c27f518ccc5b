/*
 * Reads content nodes from ZL_Node and builds the member's node tree for a TreeView, with each
 * node linking to ReleaseManager.aspx in the main_right frame.
 */
using System.Data;
using System.Web.UI.WebControls;
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    public class B_Node
    {
        public M_Node GetNodeXML(int nodeId)
        {
            return SqlHelper.GetModel<M_Node>("SELECT * FROM ZL_Node WHERE NodeID=@p0", nodeId);
        }

        /// <summary>
        /// 父节点下的第一个节点，没有时为0
        /// </summary>
        public int GetFirstNode(int parentId)
        {
            // LIMIT 1 takes the first child by OrderID, then NodeID; CLng maps the null scalar
            // returned when there are no children to 0.
            return DataConverter.CLng(SqlHelper.ExecuteScalar("SELECT NodeID FROM ZL_Node WHERE ParentID=@p0 ORDER BY OrderID, NodeID LIMIT 1", parentId));
        }

        /// <summary>
        /// 把父节点下的节点加入树，往下共 depth 层；每个节点在 main_right 中打开 ReleaseManager.aspx
        /// </summary>
        public void InitTreeNodeUser(TreeNodeCollection nodes, int parentId, int depth)
        {
            // A depth of 1 adds only direct children; a depth of 0 or less adds nothing.
            if (depth <= 0)
            {
                return;
            }
            // One query runs per visited node, so depth 2 under a parent with 3 children runs 1 +
            // 3 queries.
            DataTable dt = SqlHelper.ExecuteTable("SELECT NodeID, NodeName FROM ZL_Node WHERE ParentID=@p0 ORDER BY OrderID, NodeID", parentId);
            foreach (DataRow dr in dt.Rows)
            {
                TreeNode node = new TreeNode();
                node.Value = dr["NodeID"].ToString();
                node.Text = dr["NodeName"].ToString();
                node.NavigateUrl = "ReleaseManager.aspx?NodeID=" + node.Value;
                node.Target = "main_right";
                nodes.Add(node);
                // Recurses into the new node's own child collection, so the tree follows the
                // ParentID links.
                InitTreeNodeUser(node.ChildNodes, DataConverter.CLng(node.Value), depth - 1);
            }
        }
    }
}
