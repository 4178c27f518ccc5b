/*
 * Builds the publishing navigation tree on first load. A root node named after the site opens
 * ReleaseManager.aspx in the main_right frame, and InitTreeNodeUser fills its children for the
 * type taken from query value t. An interactive-information branch then lists each pub with
 * comments open, linking to ViewPub.aspx.
 */
using System;
using System.Data;


using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using EvreTix.Common;
using EvreTix.BLL;
using EvreTix.Model;
using EvreTix.Components;
public partial class User_Content_ReleaseNodeTree : System.Web.UI.Page
{

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            int Tid = DataConverter.CLng(Request.QueryString["t"]);
            if (Tid == 0)
            {
                // A missing or zero t falls back to type 7.
                Tid = 7;
            }
            B_Node bnode = new B_Node();

            TreeNode rootNode = new TreeNode();//根节点
            rootNode.Value = "0";
            rootNode.Text = SiteConfig.SiteInfo.SiteName;
            rootNode.NavigateUrl = "ReleaseManager.aspx";
            rootNode.Target = "main_right";
            rootNode.ImageUrl = "";
            rootNode.ToolTip = "根节点";
            tvNav.Nodes.Add(rootNode);
            bnode.InitTreeNodeUser(rootNode.ChildNodes, 0, Tid);
            //添加互动信息管理
            TreeNode pubrootNode = new TreeNode();//根节点
            B_Pub bpub = new B_Pub();
            TreeNode pubNode = new TreeNode();
            string PubId = "";
            // The branch header is attached only when rows exist, and the loop adds nothing for
            // zero rows, so no empty branch appears; every pub leaf has Value "0".
            DataTable pubdt = bpub.Select_Where(" PubOpenComment=1", "*", "");
            if (pubdt != null)
            {
                if (pubdt.Rows.Count > 0)
                {
                    pubrootNode.Value = "0";
                    pubrootNode.Text = "互动信息管理";
                    pubrootNode.NavigateUrl = "javascript:void(0);";
                    pubrootNode.Target = "";
                    pubrootNode.ImageUrl = "";
                    pubrootNode.ToolTip = "互动信息管理";
                    rootNode.ChildNodes.Add(pubrootNode);
                }
                for (int i = 0; i < pubdt.Rows.Count; i++)
                {
                    pubNode = new TreeNode();
                    pubNode.Value = "0";
                    pubNode.Text = pubdt.Rows[i]["PubName"].ToString();
                    PubId = pubdt.Rows[i]["Pubid"].ToString();
                    pubNode.NavigateUrl = "../pages/ViewPub.aspx?Pubid=" + PubId;
                    pubNode.Target = "main_right";
                    pubNode.ImageUrl = "";
                    pubNode.ToolTip = pubdt.Rows[i]["PubName"].ToString();
                    pubrootNode.ChildNodes.Add(pubNode);
                }
            }
            // Depth 1 shows the root's direct children, and selecting the root expands it instead
            // of navigating.
            tvNav.ExpandDepth = 1;
            rootNode.SelectAction = TreeNodeSelectAction.Expand;
        }
    }

}
