/*
 * Lists the content the logged-in user has published under a publishing node and offers filtering,
 * editing, deletion and preview links. The node ID from the query string and the node's publish
 * table name are kept in ViewState so that postback handlers can use them. The first load builds
 * one publish link per content model of the node and fills the grid through LinkButton1_Click,
 * which the search, delete and paging handlers also call to refresh. Deletion needs the node's
 * Delete permission and is limited to the user's own items, and each delete is logged.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EvreTix.BLL;
using EvreTix.Model;
using EvreTix.Common;
using EvreTix.Components;

public partial class User_Pub : System.Web.UI.Page
{
    #region 属性
    /// <summary>
    /// 发布节点ID
    /// </summary>
    public int NodeID
    {
        // Kept in ViewState so that handlers on later postbacks use the node set on the first
        // load.
        get { return DataConverter.CLng(ViewState["nodeid"]); }
        set { ViewState["nodeid"] = value; }
    }
    /// <summary>
    /// 当前发布库表名称
    /// </summary>
    public string PubTable
    {
        // Appending an empty string turns a missing value into an empty string rather than null.
        get { return ViewState["table"] + ""; }
        set { ViewState["table"] = value; }
    }
    B_Content bll = new B_Content();
    B_User user = new B_User();
    B_Pub pub = new B_Pub();
    B_Node bn = new B_Node();
    B_Model bm = new B_Model();
    string Name = "";
    string TableName = "";
    #endregion
    protected void Page_Load(object sender, EventArgs e)
    {
        this.LblSiteName.Text = SiteConfig.SiteInfo.SiteName;
        if (!Page.IsPostBack)
        {
            user.CheckIsLogin();
            string nodeid = Request.QueryString["NodeID"];
            if (!string.IsNullOrEmpty(nodeid))//刷新当前发布节点
            {
                NodeID = DataConverter.CLng(nodeid);
                M_Pub m_Pub = pub.GetSelectNode(NodeID + "");
                // Pubid > 0 means the node has a publish configuration; otherwise the grid is
                // bound empty.
                if (m_Pub.Pubid > 0)
                {
                    PubTable = m_Pub.PubTableName;
                    M_Node m_Node = bn.GetNodeXML(NodeID);
                    if (!string.IsNullOrEmpty(m_Node.ContentModel))
                    {
                        // ContentModel holds comma-separated model IDs, and each one yields an
                        // AddContent link labelled with that model's ItemName.
                        string[] NodeArr = m_Node.ContentModel.Split(',');
                        for (int i = 0; i < NodeArr.Length; i++)
                        {
                            Label1.Text += "<a href='AddContent.aspx?ModelID=" + NodeArr[i] + "&NodeID=" + NodeID + "'>发布" + bm.GetModelById(DataConverter.CLng(NodeArr[i])).ItemName + "互动</a>&nbsp;&nbsp;";
                        }
                    }
                    LinkButton1_Click(null, null);//绑定对应的发布数据
                }
                else
                {
                    this.RepNodeBind(null);
                }
            }
            else
            {
                RepNodeBind(null);
            }
        }
    }
    /// <summary>
    /// A null table binds an empty grid; GeneralID is set as the data key on every bind.
    /// </summary>
    private void RepNodeBind(DataTable dt)
    {
        Egv.DataSource = dt;
        Egv.DataKeyNames = new string[] { "GeneralID" };
        Egv.DataBind();
    }
    protected void Btn_Search_Click(object sender, EventArgs e)
    {
        // Blank keywords are ignored; LinkButton1_Click reads the search box itself.
        if (!string.IsNullOrEmpty(TxtSearchTitle.Text.Trim()))
        {
            this.LinkButton1_Click(null, null);
        }
    }
    protected void Lnk_Click(object sender, GridViewCommandEventArgs e)
    {
        if (e.CommandName == "Edit")
        {
            this.Page.Response.Redirect("EditContent.aspx?GeneralID=" + e.CommandArgument.ToString());
        }
        // Deletion passes two checks in order: Delete permission on the node for the user's group,
        // then that the item's Inputer is the current user name.
        if (e.CommandName == "Del")
        {
            B_Permission bp = new B_Permission();
            if (bp.Get_Node(NodeID, this.user.GetLogin().GroupID).Delete == false)
            {
                function.WriteErrMsg("您的权限不能在此节点删除内容!");
                return;
            }
            string GeneralID = e.CommandArgument.ToString();
            M_CommonData mcommon = this.bll.GetCommonData(DataConverter.CLng(GeneralID));
            if (mcommon.Inputer != this.user.GetLogin().UserName)
            {
                function.WriteErrMsg("您只能删除自己发布的内容!");
                return;
            }
            // The title is read before SetDel so that the log entry can record it along with the
            // GeneralID.
            string title = mcommon.Title;
            this.bll.SetDel(DataConverter.CLng(GeneralID));

            //---------------记录日志
            string UserName = this.user.GetLogin().UserName;
            M_LogInfo info = new M_LogInfo();
            info.Title = UserName + " 删除信息";
            info.ScriptName = Request.Url.ToString();
            info.Message = UserName + "删除以下内容到回收站<br />内容标题：<br />" + title;
            info.Category = EvreTix.ZLEnum.LogCategory.Content;
            info.Priority = EvreTix.ZLEnum.LogPriority.Normal;
            info.PostString = "ID:" + GeneralID;
            info.UserName = UserName;
            info.UserIP = Request.UserHostAddress;
            info.Timestamp = System.DateTime.Now;
            B_Log.Add(info);
            //-------------------------------
            this.LinkButton1_Click(null, null);

        }
    }
    /// <summary>
    /// Returns the static page under the site URL when IsCreate is 1, otherwise the dynamic
    /// Content.aspx link.
    /// </summary>
    public string GetUrl(string infoid)
    {
        int itemid = DataConverter.CLng(infoid);
        M_CommonData mcommon = this.bll.GetCommonData(itemid);
        if (mcommon.IsCreate == 1)
        {
            return SiteConfig.SiteInfo.SiteUrl + mcommon.HtmlLink;

        }
        else
        {
            return "/Content.aspx?ItemID=" + itemid;
        }
    }
    protected void Egv_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // Paging re-queries through LinkButton1_Click, so the next page comes from that filtered
        // list, even after LinkButton4_Click has replaced the grid.
        this.Egv.PageIndex = e.NewPageIndex;
        this.LinkButton1_Click(null, null);
    }
    /// <summary>
    /// Maps status codes: 0 pending, 99 approved, -1 returned, and any other value recycle bin.
    /// </summary>
    public string GetStatus(string status)
    {
        int ipass = DataConverter.CLng(status);
        if (ipass == 0)
        {
            return "待审核";
        }
        else if (ipass == 99)
        {
            return "已审核";
        }
        else if (ipass == -1)
        {
            return "退档";
        }
        else
        {
            return "回收站";
        }
    }
    public string GetIsDe(string status)
    {
        // Gives the delete label for every status except 99; approved rows get null.
        int ipass = DataConverter.CLng(status);
        if (ipass != 99)
        {
            return "删除";
        }
        else { return null; }
    }
    /// <summary>
    /// Filters by NodeID, the current user as inputer, the trimmed search text and the status
    /// chosen in DropDownList1; it does nothing when the node has no publish configuration.
    /// </summary>
    protected void LinkButton1_Click(object sender, EventArgs e)
    {
        M_Pub m_Pub = pub.GetSelectNode(NodeID + "");
        if (m_Pub.Pubid > 0)
        {
            string Inputer = user.GetLogin().UserName;
            int ipass = DataConverter.CLng(this.DropDownList1.SelectedValue);
            string KeyWord = this.TxtSearchTitle.Text.Trim();
            DataTable dt = bll.ContentListUser(NodeID, "", Inputer, KeyWord, ipass, "");
            this.RepNodeBind(dt);
        }
    }
    protected void LinkButton4_Click(object sender, EventArgs e)
    {
        // Collects the distinct PubContentid values the user has in PubTable, joins them with
        // StringHelper.AppendString and loads those contents for the node; with no rows the grid
        // is bound empty.
        DataTable dtPub = pub.GetPubByUserID(user.GetLogin().UserID, PubTable, "distinct PubContentid as pcid");
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        if (dtPub != null && dtPub.Rows.Count > 0)
        {
            for (int i = 0; i < dtPub.Rows.Count; i++)
            {
                StringHelper.AppendString(sb, dtPub.Rows[i]["pcid"].ToString());
            }
            DataTable dt = bll.PRoContent(sb.ToString(), NodeID).Tables[0];
            this.RepNodeBind(dt);
        }
        else { RepNodeBind(null); }
    }
    /// <summary>
    /// 是否显示编辑按钮
    /// </summary>
    /// <param name="gid"></param>
    /// <returns></returns>
    protected bool GetVisible(string gid)
    {
        // The edit button shows only when the item's Inputer equals the logged-in user name.
        if (this.bll.GetCommonData(DataConverter.CLng(gid)).Inputer == this.user.GetLogin().UserName)
        {
            return true;
        }
        return false;
    }
    protected string GetLink(string id)
    {
        // Builds the preview link to ShowPubList.aspx for the given ID.
        return "<a href='ShowPubList.aspx?ID=" + id + "'>预览</a>";
    }
}
