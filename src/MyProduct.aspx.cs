/*
 * Lists the logged-in user's products for one content node in the Egv grid, and lets the user add,
 * edit, search and delete them. On first load it finds the node from the query string, or falls
 * back to the first node. It then checks publish rights on that node and every ancestor, builds
 * one add button per content model of the node, and binds the grid. Node ID and type filter are
 * kept in hidden fields, so that paging, search and delete postbacks rebind with the same filter.
 * The public helpers turn raw status, HTML-generation and ID values into display text and URLs.
 */
using System;
using System.Xml;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EvreTix.Common;
using EvreTix.BLL;
using EvreTix.Model;
using EvreTix.Components;
using EvreTix.ZLEnum;
public partial class User_Content_MyProduct : System.Web.UI.Page
{
    B_Content bll = new B_Content();
    B_Product proll = new B_Product();
    B_Node bNode = new B_Node();
    B_Model bmode = new B_Model();
    B_User buser = new B_User();
    protected B_UserPromotions ups = new B_UserPromotions();
    public int NodeID;
    public string flag;
    public string KeyWord;
    /// <summary>
    /// Assigned only in the first-load branch of Page_Load, so on postbacks it stays null and
    /// GetMethod and GetMethodShow can only use it during the first request.
    /// </summary>
    public M_UserInfo UserInfo;
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            // The login check runs before GetLogin, so UserInfo and the permission checks that
            // read it refer to a logged-in user.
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
            // An absent NodeID becomes 0, and 0 is replaced by bNode.GetFirstNode(0); if that also
            // gives 0, no permission walk runs and lblAddContent is left empty.
            if (NodeID == 0)
            {
                NodeID = bNode.GetFirstNode(0);
            }
            flag = Request.QueryString["type"];
            // RepNodeBind reads node and type back from these hidden fields rather than from the
            // query string, which is what keeps the filter across postbacks.
            HiddenField2.Value = flag;
            HiddenField1.Value = NodeID.ToString();
            if (NodeID != 0)
            {
                // Runs before the buttons are built, so a denial on the node or any ancestor is
                // raised first.
                GetNodePreate(NodeID);
                M_Node nodeinfo = bNode.GetNodeXML(NodeID);
                string modelid = nodeinfo.ContentModel;
                // ContentModel is a comma-separated list of model IDs: for "2,5" each ID gets an
                // add button to AddContent.aspx, and models whose Islotsize is true also get a
                // batch button to Release.aspx, each carrying ModelID and NodeID.
                string[] tIDs = modelid.Split(',');
                string tIDString = "";
                for (int i = 0; i < tIDs.Length; i++)
                {
                    tIDString += "<input name=\"btn" + i + "\" class=\"i_bottom\" type=\"button\" value=\"添加" + bmode.GetModelById(DataConverter.CLng(tIDs[i])).ItemName + "\" onclick=\"javascript:window.location.href='AddContent.aspx?ModelID=" + tIDs[i] + "&NodeID=" + NodeID + "';\" />&nbsp;&nbsp;";
                    if (bmode.GetModelById(DataConverter.CLng(tIDs[i])).Islotsize)
                    {
                        tIDString += "<input name=\"btn" + i + "\" class=\"i_bottom\"  type=\"button\" value=\"批量添加" + bmode.GetModelById(DataConverter.CLng(tIDs[i])).ItemName + "\" onclick=\"javascript:window.location.href='Release.aspx?ModelID=" + tIDs[i] + "&NodeID=" + NodeID + "';\" />&nbsp;&nbsp;";
                    }
                }
                lblAddContent.Text = tIDString;
            }
            else
            {
                lblAddContent.Text = "";
            }
            RepNodeBind();

        }
        else
        {
            // On postback the node comes from the hidden field, so the delete handlers check
            // permissions against the node shown on first load.
            NodeID = DataConverter.CLng(HiddenField1.Value);
        }
    }
    /// <summary>
    /// Walks from the given node up through ParentID until a node with ParentID 0 or less, calling
    /// GetMethod on each; for node 12 with parent 4 whose parent is 0, it checks 12, then 4.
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
    private void GetMethod(M_Node nodeinfo)
    {
        // An empty Purview means this level sets no restriction; otherwise the fragment is wrapped
        // in a Purview root so it parses as one document, and an input element must exist or
        // node.InnerText throws.
        if (nodeinfo.Purview != null && nodeinfo.Purview != "")
        {
            //有单独的发布权限设置,判断该会员是否有发布的权限
            string str = nodeinfo.Purview;
            str = "<Purview>" + str + "</Purview>";
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(str);
            XmlNode node = xmlDoc.SelectSingleNode("//input");
            string input = node.InnerText;
            if (input != null && input != "")
            {
                // Surrounding commas make IndexOf match whole IDs only: in ",3,15," the search
                // ",5," fails, where a bare "5" would match inside 15.
                string strinput = "," + input + ",";
                int userstatus = UserInfo.Status;
                // A user with Status 0 passes if their GroupID or -1 is listed; any other status
                // passes only if -2 is listed, and an empty list denies everyone.
                if (userstatus == 0)
                {
                    //判断是否有对应的权限
                    if (strinput.IndexOf("," + UserInfo.GroupID.ToString() + ",") == -1 && strinput.IndexOf(",-1,") == -1)
                    {
                        function.WriteErrMsg("很抱歉！您没有权限在该栏目下发布信息！");
                    }
                }
                else
                {
                    if (strinput.IndexOf(",-2,") == -1)
                    {
                        function.WriteErrMsg("很抱歉！您没有权限在该栏目下发布信息！");
                    }
                }
            }
            else
            {
                function.WriteErrMsg("很抱歉！您没有权限在该栏目下发布信息！");
            }
        }
    }

    /// <summary>
    /// Same Purview parsing as GetMethod, but for viewing: ViewGroup, ViewSunGroup, input and forum
    /// are all read before the switch, so each must be present. The View value then selects the
    /// check: allUser and unknown values pass, moreUser tests ViewGroup, and onlyUser tests
    /// ViewSunGroup, with the same Status, -1 and -2 rules.
    /// </summary>
    private void GetMethodShow(M_Node nodeinfo)
    {
        if (nodeinfo.Purview != null && nodeinfo.Purview != "")
        {
            //有单独的发布权限设置,判断该会员是否有发布的权限
            string str = nodeinfo.Purview;
            str = "<Purview>" + str + "</Purview>";
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(str);
            XmlNode node = xmlDoc.SelectSingleNode("//View");
            string viewgroup = xmlDoc.SelectSingleNode("//ViewGroup").InnerText;
            string sungroup = xmlDoc.SelectSingleNode("//ViewSunGroup").InnerText;
            string input = xmlDoc.SelectSingleNode("//input").InnerText;
            string forum = xmlDoc.SelectSingleNode("//forum").InnerText;
            string viewid = node.InnerText;
            string inputstr, sungroupstr;
            switch (viewid)
            {
                case "allUser":
                    break;
                case "moreUser":
                    if (viewgroup != null && viewgroup != "")
                    {
                        inputstr = "," + viewgroup + ",";
                        int userstatus = UserInfo.Status;
                        if (userstatus == 0)
                        {
                            //判断是否有对应的权限
                            if (inputstr.IndexOf("," + UserInfo.GroupID.ToString() + ",") == -1 && inputstr.IndexOf(",-1,") == -1)
                            {
                                function.WriteErrMsg("很抱歉！您没有权限浏览该栏目下信息！");
                            }
                        }
                        else
                        {
                            if (inputstr.IndexOf(",-2,") == -1)
                            {
                                function.WriteErrMsg("很抱歉！您没有权限浏览该栏目下信息！");
                            }
                        }
                    }
                    else
                    {
                        function.WriteErrMsg("很抱歉！您没有权限浏览该栏目下信息！");
                    }
                    break;
                case "onlyUser":
                    //判断附属会员组
                    if (sungroup != null && sungroup != "")
                    {
                        sungroupstr = "," + sungroup + ",";
                        int userstatus = UserInfo.Status;
                        if (userstatus == 0)
                        {
                            //判断是否有对应的权限
                            if (sungroupstr.IndexOf("," + UserInfo.GroupID.ToString() + ",") == -1 && sungroupstr.IndexOf(",-1,") == -1)
                            {
                                function.WriteErrMsg("很抱歉！您没有权限浏览该栏目下信息！");
                            }
                        }
                        else
                        {
                            if (sungroupstr.IndexOf(",-2,") == -1)
                            {
                                function.WriteErrMsg("很抱歉！您没有权限浏览该栏目下信息！");
                            }
                        }
                    }
                    else
                    {
                        function.WriteErrMsg("很抱歉！您没有权限浏览该栏目下信息！");
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Filters by the hidden-field node and type, the current user name, and the raw posted
    /// DropDownList1 and TxtSearchTitle values; DataKeyNames set to ID lets the delete handler read
    /// each row's ID from DataKeys.
    /// </summary>
    private void RepNodeBind()
    {

        NodeID = DataConverter.CLng(HiddenField1.Value);
        flag = HiddenField2.Value;
        string loginName = buser.GetLogin().UserName;
        int type = DataConverter.CLng(Request.Form["DropDownList1"]);
        // This local shadows the KeyWord field, which is therefore not set here.
        string KeyWord = Request.Form["TxtSearchTitle"];
        Egv.DataSource = proll.ProductListUser(NodeID, flag, loginName, KeyWord, type);
        Egv.DataKeyNames = new string[] { "ID" };
        Egv.DataBind();

    }


    protected void Egv_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // The page index must be set before rebinding, or the grid redraws the old page.
        Egv.PageIndex = e.NewPageIndex;
        RepNodeBind();
    }
    protected void CheckBox2_CheckedChanged(object sender, EventArgs e)
    {

        // Copies the select-all checkbox state to each row's chkSel on the current grid page only.
        for (int i = 0; i <= Egv.Rows.Count - 1; i++)
        {
            CheckBox CheckBox1 = (CheckBox)Egv.Rows[i].FindControl("chkSel");
            if (CheckBox2.Checked)
            {
                CheckBox1.Checked = true;
            }
            else
            {
                CheckBox1.Checked = false;
            }
        }

    }
    protected void btnDeleteAll_Click(object sender, EventArgs e)
    {
        //检查权限
        B_Permission permission = new B_Permission();
        // Two separate checks: the node permission of the user's group, then the group's
        // promotions record, where an existing record (pid not 0) must have Deleted equal to 1;
        // pid 8 with Deleted 0 gives the no-delete message.
        if (!permission.Get_Node(NodeID, buser.GetLogin().GroupID).Delete)
        {
            function.WriteErrMsg("您的权限不能在此节点删除内容!");
        }

        M_UserInfo info = buser.GetLogin();
        M_UserPromotions M_UserPromotionsinfo = ups.GetSelect(NodeID, info.GroupID);
        if (M_UserPromotionsinfo.pid != 0 && M_UserPromotionsinfo.Deleted != 1)
        {
            function.WriteErrMsg("您所在会员组无删除权限！");
        }

      
        string cContent = "";
        string ids = "";
        // Collects checked rows' keys into a comma-separated list and their titles for the log;
        // checking rows with IDs 10 and 14 gives "10,14".
        for (int i = 0; i <= Egv.Rows.Count - 1; i++)
        {
            CheckBox CheckBox1 = (CheckBox)Egv.Rows[i].FindControl("chkSel");
            if (CheckBox1.Checked == true)
            {
                int cid = Convert.ToInt32(Egv.DataKeys[i].Value);
                cContent = cContent + bll.GetCommonData(cid).Title + "<br />";
                if (string.IsNullOrEmpty(ids))
                {
                    ids = cid.ToString();
                }
                else
                {
                    ids = ids + "," + cid.ToString();
                }
            }
        }
        // Passes code 5 and the ID list to setproduct; the log entry is written only when at least
        // one row was selected.
        proll.setproduct(5, ids);
        if (!string.IsNullOrEmpty(ids))
        {

            //删除日志
            string LoginName = buser.GetLogin().UserName;
            M_LogInfo mll = new M_LogInfo();
            mll.Title = LoginName + " 删除信息";
            mll.ScriptName = Request.Url.ToString();
            mll.Message = LoginName + "删除以下内容到回收站<br />内容标题：<br />" + cContent;
            mll.Category = LogCategory.user;
            mll.Priority = LogPriority.middle;
            mll.PostString = "ID:" + ids;
            mll.UserName = LoginName;
            mll.UserIP = Request.UserHostAddress;
            mll.Timestamp = DateTime.Now;
            B_Log.Add(mll);
        }
        RepNodeBind();
    }
    protected void Lnk_Click(object sender, GridViewCommandEventArgs e)
    {

        // Edit loads the product to get its own node and model, so the redirect uses the product's
        // node rather than the page's NodeID.
        if (e.CommandName == "Edit")
        {
            M_Product proinfo = proll.GetproductByid(DataConverter.CLng(e.CommandArgument.ToString()));
            int modelid = proinfo.ModelID;
            int nodeid = proinfo.Nodeid;
            Response.Redirect("AddProduct.aspx?menu=edit&NodeID=" + nodeid + "&ModelID=" + modelid + "&ID=" + e.CommandArgument.ToString());
        }

        // Deletion repeats the same two permission checks as btnDeleteAll_Click, then deletes,
        // logs the product name and rebinds.
        if (e.CommandName == "Del")
        {
            //检查权限
            B_Permission permission = new B_Permission();
            if (!permission.Get_Node(NodeID, buser.GetLogin().GroupID).Delete)
            {
                function.WriteErrMsg("您的权限不能在此节点删除内容!");
            }

            M_UserInfo info = buser.GetLogin();
            M_UserPromotions M_UserPromotionsinfo = ups.GetSelect(NodeID, info.GroupID);
            if (M_UserPromotionsinfo.pid != 0 && M_UserPromotionsinfo.Deleted != 1)
            {
                function.WriteErrMsg("您所在会员组无删除权限！");
            }

            string iid = e.CommandArgument.ToString();
            M_Product proinfo = proll.GetproductByid(DataConverter.CLng(iid));
            string title = proinfo.Proname;
            proll.DeleteByID( DataConverter.CLng(iid),proinfo);
            string LoginName = buser.GetLogin().UserName;
            M_LogInfo mll = new M_LogInfo();
            mll.Title = LoginName + " 删除信息";
            mll.ScriptName = Request.Url.ToString();
            mll.Message = LoginName + "删除以下商品到回收站<br />内容标题：<br />" + title;
            mll.Category = LogCategory.user;
            mll.Priority = LogPriority.middle;
            mll.PostString = "ID:" + iid;
            mll.UserName = LoginName;
            mll.UserIP = Request.UserHostAddress;
            mll.Timestamp = DateTime.Now;
            B_Log.Add(mll);
            RepNodeBind();
        }
    }
    /// <summary>
    /// 0 gives pending review, 1 gives reviewed, and any other value, 99 included, gives recycle
    /// bin.
    /// </summary>
    public string GetStatus(string status)
    {
        int st = DataConverter.CLng(status);
        if (st == 0)
        {
            return "待审核";
        }
        else if (st == 1)
        {
            return "已审核";
        }
        else
        {
            return "回收站";
        }
    }
    /// <summary>
    /// Returns false only for 99, so every other status, unparsed input included, yields true.
    /// </summary>
    public bool ChkStatus(string status)
    {
        int st = DataConverter.CLng(status);
        if (st == 99)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// MakeHtml 1 gives a static page, site URL plus ID plus ".html" (ID 42 gives SiteUrl +
    /// "42.html"); any other value links to Shop.aspx with ItemID. Each call loads the product.
    /// </summary>
    public string GetUrl(string infoid)
    {
        int iid = DataConverter.CLng(infoid);
        M_Product proinfo = proll.GetproductByid(iid);
        if (proinfo.MakeHtml == 1)
            {
                return SiteConfig.SiteInfo.SiteUrl + proinfo.ID + ".html";
            }
            else
            {
                return "/Shop.aspx?ItemID=" + iid;
            }
    }

    /// <summary>
    /// Only the value 1 shows the green check; anything else shows the red cross.
    /// </summary>
    public string GetCteate(string IsCreate)
    {
        int isct = DataConverter.CLng(IsCreate);
        if (isct != 1)
        {
            return "<font color=red>×</font>";
        }
        else
        {
            return "<font color=green>√</font>";
        }
    }
    protected void Btn_Search_Click(object sender, EventArgs e)
    {
        // A blank or whitespace-only title leaves the grid unchanged instead of clearing the
        // filter.
        if (!string.IsNullOrEmpty(TxtSearchTitle.Text.Trim()))
        {
            RepNodeBind();
        }
    }
}
