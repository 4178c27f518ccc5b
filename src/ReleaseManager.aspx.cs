/*
 * Shows the logged-in user's own content items for a node in a paged grid, with edit,
 * delete-to-recycle-bin and bid-summary actions. On first load Page_Load resolves the node, type
 * and status and stores them in hidden fields, so postbacks rebuild the same list from those
 * fields rather than the query string. It then walks from the node up through each ancestor and
 * checks the user's group against that node's publishing permission. RepNodeBind runs the query
 * and the paging, and grid and drop-down events call it again. The remaining public methods render
 * labels, flags and links for the markup.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvreTix.Common;
using System.Data;
using EvreTix.Model;
using EvreTix.BLL;
using EvreTix.Components;
using EvreTix.ZLEnum;


public partial class User_Content_ReleaseManager : System.Web.UI.Page
{
    B_Comment cbll = new B_Comment();
    B_Content bll = new B_Content();
    B_Node bNode = new B_Node();
    B_Model bmode = new B_Model();
    B_User buser = new B_User();
    public int NodeID = 0; public string flag; public string KeyWord;
    public M_UserInfo UserInfo;
    private B_Pub bpbll = new B_Pub();
    public string indelete = "true";
    protected B_UserPromotions ups = new B_UserPromotions();
    int pub = 0;
    protected int type = 0;
    protected string title;
    /// <summary>
    /// Holds the last text built by GetRelease, exposed through Release.
    /// </summary>
    private string release;
    public string Release
    {
        get { return release; }
        set { release = value; }
    }

    #region Load事件
    protected void Page_Load(object sender, EventArgs e)
    {
        // title and type are read on every request, postbacks included, because RepNodeBind passes
        // them to the content query; a non-numeric dType makes Convert.ToInt32 throw.
        title = Request.QueryString["title"] != null ? Request.QueryString["title"].ToString() : "";
        type = Request.QueryString["dType"] != null ? Convert.ToInt32(Request.QueryString["dType"]) : 0;
        if (!Page.IsPostBack)
        {
            buser.CheckIsLogin();
            UserInfo = buser.GetLogin();
            if (string.IsNullOrEmpty(Request.QueryString["NodeID"]))
            {
                NodeID = 0;
            }
            else
            {
                NodeID = DataConverter.CLng(Request.QueryString["NodeID"]);
            }
            // A missing or zero NodeID falls back to the node returned by GetFirstNode(0).
            if (NodeID == 0)
            {
                NodeID = bNode.GetFirstNode(0);
            }
            flag = Request.QueryString["type"];
            // The hidden fields carry type, node and status across postbacks, and RepNodeBind
            // reads them instead of the query string.
            HiddenField2.Value = flag;//加载初始值
            HiddenField1.Value = NodeID.ToString();//加载初始值
            if (NodeID != 0)
            {
                HiddenField3.Value = "";
                if (Request.QueryString["status"] != null)
                {
                    HiddenField3.Value = Request.QueryString["status"].ToString();
                }
            }
            RepNodeBind();//加载初始值
        }
        else
        {
            // UserInfo has to be loaded on both paths before GetNodePreate runs, because GetMethod
            // reads its Status and GroupID.
            UserInfo = buser.GetLogin();
            NodeID = DataConverter.CLng(HiddenField1.Value);
        }
        GetNodePreate(NodeID);
    }
    #endregion
    #region 其他函数

    /// <summary>
    /// Checks publishing permission for the node, then recurses to its parent until ParentID is 0
    /// or less, so the user is checked against every ancestor. For example, node 12 under node 4
    /// under node 1 (ParentID 0) checks 12, then 4, then 1.
    /// </summary>
    private void GetNodePreate(int prentid)
    {
        M_Node nodeinfo = bNode.GetNodeXML(prentid);
        GetMethod(nodeinfo);
        if (nodeinfo.ParentID > 0)
        {
            GetNodePreate(nodeinfo.ParentID);
        }
    }

    /// <summary>
    /// Reads a comma-separated group list from the first input element of the node's Purview XML; a
    /// null or empty Purview skips the check. A user with Status 0 passes if their GroupID or -1 is
    /// listed, and any other Status passes only if -2 is listed. An empty list denies everyone
    /// through function.WriteErrMsg.
    /// </summary>
    private void GetMethod(M_Node nodeinfo)
    {
        if ((nodeinfo.Purview != null) && (nodeinfo.Purview != ""))
        {
            string purview = nodeinfo.Purview;
            // Purview holds sibling elements, so it is wrapped in one root to make a well-formed
            // document. An input element must exist, because SelectSingleNode returns null
            // otherwise and InnerText then throws.
            purview = "<Purview>" + purview + "</Purview>";
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(purview);
            string allowManage = doc.SelectSingleNode("//input").InnerText;
            if ((allowManage != null) && (allowManage != ""))
            {
                // The surrounding commas make each id match whole: "3,15" becomes ",3,15,", which
                // contains ",15," but not ",5," for GroupID 5.
                string allowGroup = "," + allowManage + ",";
                int Status = UserInfo.Status;
                if (0 == Status)
                {
                    if ((allowGroup.IndexOf("," + UserInfo.GroupID + ",") == -1) && (allowGroup.IndexOf(",-1,") == -1))
                    {
                        function.WriteErrMsg("很抱歉！您没有权限在该栏目下发布信息！");
                        return;
                    }
                }
                else if (allowGroup.IndexOf(",-2,") == -1)
                {
                    function.WriteErrMsg("很抱歉！您没有权限在该栏目下发布信息！");
                    return;
                }
            }
            else
            {
                function.WriteErrMsg("很抱歉！您没有权限在该栏目下发布信息！");
                return;
            }
        }
    }

    /// <summary>
    /// Applies the same group test to viewing, chosen by the View element. allUser and unknown
    /// values allow everyone, moreUser tests the ViewGroup list and onlyUser tests the ViewSunGroup
    /// list. All five elements read here must exist, or InnerText on a null result throws.
    /// </summary>
    private void GetMethodShow(M_Node nodeinfo)
    {
        if ((nodeinfo.Purview != null) && (nodeinfo.Purview != ""))
        {
            string purview = nodeinfo.Purview;
            purview = "<Purview>" + purview + "</Purview>";
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(purview);
            string View = doc.SelectSingleNode("//View").InnerText;
            string viewgroup = doc.SelectSingleNode("//ViewGroup").InnerText;
            string viewsungroup = doc.SelectSingleNode("//ViewSunGroup").InnerText;
            string manage = doc.SelectSingleNode("//input").InnerText;
            string forum = doc.SelectSingleNode("//forum").InnerText;
            switch (View)
            {
                case "allUser":
                    break;
                case "moreUser":
                    if ((viewgroup != null) && (viewgroup != ""))
                    {
                        string allowGroup = "," + viewgroup + ",";
                        int Status = UserInfo.Status;
                        if (0 == Status)
                        {
                            if ((allowGroup.IndexOf("," + UserInfo.GroupID + ",") == -1) && (allowGroup.IndexOf(",-1,") == -1))
                            {
                                function.WriteErrMsg("很抱歉！您没有权限浏览该栏目下信息！");
                                return;
                            }
                        }
                        else if (allowGroup.IndexOf(",-2,") == -1)
                        {
                            function.WriteErrMsg("很抱歉！您没有权限浏览该栏目下信息！");
                            return;
                        }
                    }
                    else
                    {
                        function.WriteErrMsg("很抱歉！您没有权限浏览该栏目下信息！");
                        return;
                    }
                    break;
                case "onlyUser":
                    if ((viewsungroup != null) && (viewsungroup != ""))
                    {
                        string allowGroup = "," + viewsungroup + ",";
                        int Status = UserInfo.Status;
                        if (0 == Status)
                        {
                            if ((allowGroup.IndexOf("," + UserInfo.GroupID + ",") == -1) && (allowGroup.IndexOf(",-1,") == -1))
                            {
                                function.WriteErrMsg("很抱歉！您没有权限浏览该栏目下信息！");
                                return;
                            }
                        }
                        else if (allowGroup.IndexOf(",-2,") == -1)
                        {
                            function.WriteErrMsg("很抱歉！您没有权限浏览该栏目下信息！");
                            return;
                        }
                    }
                    else
                    {
                        function.WriteErrMsg("很抱歉！您没有权限浏览该栏目下信息！");
                        return;
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Rebuilds the grid twenty items per page from the hidden fields, the page-level title and
    /// type, and the logged-in user name. The requested page comes from the posted DropDownList1
    /// value or else from the CurrentPage query value, and anything at or below 0 is shown as page
    /// 1.
    /// </summary>
    private void RepNodeBind()
    {
        NodeID = DataConverter.CLng(HiddenField1.Value);
        flag = HiddenField2.Value.ToString();
        string UserName = buser.GetLogin().UserName;
        string status = HiddenField3.Value;
        int currpage;
        int selectedpage;
        if (Request.Form["DropDownList1"] != null)
        {
            selectedpage = Convert.ToInt32(Request.Form["DropDownList1"]);
        }
        else
        {
            selectedpage = Convert.ToInt32(Request.QueryString["CurrentPage"]);
        }
        currpage = selectedpage;
        if (currpage <= 0) currpage = 1;
        DataTable dt = bll.ContentListUser(NodeID, flag, UserName, title, type, status);
        PagedDataSource objPds1 = new PagedDataSource();
        objPds1.DataSource = dt.DefaultView;
        objPds1.AllowPaging = true;
        objPds1.PageSize = 20;
        objPds1.CurrentPageIndex = currpage - 1;
        Egv.DataSource = objPds1;
        Egv.DataKeyNames = new string[] { "GeneralID" };
        Egv.DataBind();
        Allnum.Text = dt.DefaultView.Count.ToString();//总信息数
        int allpagenum = objPds1.PageCount;//总页数
        int getcurpagenum = objPds1.CurrentPageIndex;//当前页数
        int prepage = currpage - 1;//上一页
        int nextpage = currpage + 1;//下一页
        int lastpage = allpagenum;//最后一页
        // Trace: 45 items give 3 pages. On page 3, nextpage stays 3 and Downpage is disabled. On
        // page 1, prepage is 0 and Nextpage, which holds the previous-page link, is disabled.
        if (allpagenum <= currpage)
        {
            nextpage = allpagenum;
            Downpage.Enabled = false;
        }
        else
        {
            Downpage.Enabled = true;
        }
        if (prepage <= 0)
        {
            prepage = 0;
            Nextpage.Enabled = false;
        }
        else
        {
            Nextpage.Enabled = true;
        }
        Toppage.Text = "<a href=?Currentpage=0&NodeID=" + NodeID + ">首页</a>";
        Nextpage.Text = "<a href=?Currentpage=" + prepage.ToString() + "&NodeID=" + NodeID + ">上一页</a>";
        Downpage.Text = "<a href=?Currentpage=" + nextpage.ToString() + "&NodeID=" + NodeID + ">下一页</a>";
        Endpage.Text = "<a href=?Currentpage=" + lastpage.ToString() + "&NodeID=" + NodeID + ">尾页</a>";
        Nowpage.Text = currpage.ToString();
        PageSize.Text = allpagenum.ToString();
        pagess.Text = objPds1.PageSize.ToString();
        // Page numbers are added to the drop-down only on first load, so a postback does not add
        // them a second time.
        if (!Page.IsPostBack)
        {
            for (int i = 1; i <= allpagenum; i++)
            {
                DropDownList1.Items.Add(i.ToString());
            }
        }
        DropDownList1.SelectedValue = selectedpage.ToString();
    }
    #endregion


    protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
    {
        RepNodeBind();
    }
    protected void Egv_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        Egv.PageIndex = e.NewPageIndex;
        RepNodeBind();
    }
    /// <summary>
    /// Edit redirects to the editor with the row's GeneralID. Del checks node delete permission for
    /// the user's group, then the promotion record for the query's nodeid, and reports an error
    /// through function.WriteErrMsg if either denies it. It then moves the item to the recycle bin,
    /// logs the action and rebinds the grid.
    /// </summary>
    protected void Lnk_Click(object sender, GridViewCommandEventArgs e)
    {

        if (e.CommandName == "Edit")
        {
            this.Page.Response.Redirect("EditContent.aspx?GeneralID=" + e.CommandArgument.ToString());
        }

        if (e.CommandName == "Del")
        {
            //判断用户有无删除权限
            B_Permission perbll = new B_Permission();
            if (perbll.Get_Node(NodeID, buser.GetLogin().GroupID).Delete == false)
            {
                function.WriteErrMsg("您的权限不能在此节点删除内容!");
            }
            M_UserInfo mu = buser.GetLogin();
            string nodeid = Request.QueryString["nodeid"];
            M_UserPromotions datum = ups.GetSelect(DataConverter.CLng(nodeid), mu.GroupID);
            // An error is reported only when a promotion record exists (pid not 0) and its Deleted
            // flag is not 1.
            if (datum.pid != 0 && datum.Deleted != 1)
            {
                function.WriteErrMsg("您所在会员组无删除权限！");
            }
            string ItemID = e.CommandArgument.ToString();
            // The title is read before SetDel so the log entry can still name the item.
            string Title = bll.GetCommonData(DataConverter.CLng(ItemID)).Title;
            bll.SetDel(DataConverter.CLng(ItemID));
            string UserName = buser.GetLogin().UserName;//记录管理记录
            M_LogInfo log = new M_LogInfo();
            log.Title = UserName + " 删除信息";
            log.ScriptName = Request.Url.ToString();
            log.Message = UserName + "删除以下内容到回收站<br />内容标题：<br />" + Title;
            log.Category = LogCategory.DelData;
            log.Priority = LogPriority.LowPriority;
            log.PostString = "ID:" + ItemID;
            log.UserName = UserName;
            log.UserIP = Request.UserHostAddress;
            log.Timestamp = DateTime.Now;
            B_Log.Add(log);
            RepNodeBind();
        }
    }
    /// <summary>
    /// Maps 0 to pending review, 99 to approved, -1 to returned, and every other value to the
    /// recycle bin label.
    /// </summary>
    public string GetStatus(string status)
    {

        int sta = DataConverter.CLng(status);
        if (sta == 0)
        {
            return "待审核";
        }
        else if (sta == 99)
        {
            return "已审核";
        }
        else if (sta == -1)
        {
            return "退档";
        }
        else
        {
            return "回收站";
        }
    }
    /// <summary>
    /// True for every status except 99 (approved); ChkStatus below returns the same result.
    /// </summary>
    public bool GetIsDe(string status)
    {
        int sta = DataConverter.CLng(status);
        if (sta != 99)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    public bool ChkStatus(string status)
    {
        int sta = DataConverter.CLng(status);
        if (sta == 99)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// When IsCreate is 1, returns the static address built from the site URL plus HtmlLink;
    /// otherwise returns the Content.aspx address for the item id.
    /// </summary>
    public string GetUrl(string infoid)
    {
        int itemid = DataConverter.CLng(infoid);
        M_CommonData cdatum = bll.GetCommonData(itemid);
        return cdatum.IsCreate == 1 ? SiteConfig.SiteInfo.SiteUrl + cdatum.HtmlLink : "/Content.aspx?ItemID=" + itemid;
    }
    /// <summary>
    /// Renders a green check when IsCreate is 1, and a red cross for any other value.
    /// </summary>
    public string GetCteate(string IsCreate)
    {
        int created = DataConverter.CLng(IsCreate);
        if (created != 1)
        {
            return "<font color=red>×</font>";
        }
        else
        {
            return "<font color=green>√</font>";
        }
    }

    protected void Egv_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Only data rows get the hover colours, so header and footer rows keep their style.
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            //鼠标经过时，行背景色变 
            e.Row.Attributes.Add("onmouseover", "this.style.backgroundColor='#def2dd'");
            //鼠标移出时，行背景色变回 
            e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor='#f6fdf6'");
        }
    }

    /// <summary>
    /// Counts all comments matching the content id and title, and separately those the extra
    /// datediff(day, commentTime, getdate())=0 condition keeps, which in SQL Server means comments
    /// dated today. When there are any, it returns a CommentList.aspx link reading, for example, 5
    /// bids, 2 today, click to manage; otherwise it returns a no-bids placeholder. Either text is
    /// also stored in release. A non-numeric generalID makes Convert.ToInt32 throw.
    /// </summary>
    public string GetRelease(string generalID, string title)
    {
        DataTable dt = cbll.SeachComment_ByIDTitle(Convert.ToInt32(generalID), title);
        DataTable dt1 = cbll.SeachComment_ByIDTitle(Convert.ToInt32(generalID), title, " and datediff(day,commentTime,getdate())=0");
        if (dt != null && dt.Rows.Count > 0)
        {
            int active = dt1 != null ? dt1.Rows.Count : 0;
            release = dt.Rows.Count + "条竞标，今天" + active + "条，点此管理》";
            return "<a href='CommentList.aspx?ID=" + generalID + "' >" + release + "</a>";
        }
        release = "<span>暂无竞标信息</span>";

        return release;
    }
}
