/*
 * Lists the logged-in user's content items under one node in a grid, with add buttons for each of
 * the node's content models and soft delete with a log entry. On the first request, Page_Load
 * resolves the node and stores the node ID, the list type and the status filter in hidden fields.
 * RepNodeBind later reads those fields to query B_Content.ContentListUser, so a postback needs no
 * query string. On every request GetNodePreate walks from the node up through its ancestors and
 * checks each one's input permission. Render then uses the GeneralID data keys set by RepNodeBind
 * to give each data row a double-click link.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EvreTix.Components;
using EvreTix.Common;
using EvreTix.Model;
using EvreTix.BLL;
namespace EvreTix.WebSite.User.Content
{
    public partial class MyContentpage : System.Web.UI.Page
    {
        /// <summary>
        /// Supplies the listing, title lookups and SetDel, the call both delete handlers use to
        /// move items to the recycle bin.
        /// </summary>
        private EvreTix.BLL.B_Content bll = new EvreTix.BLL.B_Content();
        private EvreTix.BLL.B_Node bNode = new EvreTix.BLL.B_Node();
        private EvreTix.BLL.B_Model bmode = new EvreTix.BLL.B_Model();
        B_User buser = new B_User();
        protected B_UserPromotions ups = new B_UserPromotions();
        /// <summary>
        /// Comes from the query string on the first request and from HiddenField1 on postbacks;
        /// RepNodeBind reads it again from the hidden field.
        /// </summary>
        public int NodeID = 0;
        /// <summary>
        /// Query value "type", carried in HiddenField2 so RepNodeBind can pass it to
        /// ContentListUser on any request.
        /// </summary>
        public string flag;
        public string indelete = "true";
        public string KeyWord;
        /// <summary>
        /// Set on every request before GetNodePreate, because GetMethod reads its Status and
        /// GroupID.
        /// </summary>
        public M_UserInfo UserInfo;
        /// <summary>
        /// Holds the node's Pubid only when it is above 0; otherwise it stays 0.
        /// </summary>
        private int pub;
        EvreTix.BLL.B_Pub bpbll = new EvreTix.BLL.B_Pub();

        /// <summary>
        /// Render runs after the event handlers, so the attributes fit the final bind. Rows in edit
        /// state are tested first because they are also DataRow rows; without that branch they
        /// would get the double-click link as well.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            foreach (GridViewRow row in Egv.Rows)
            {
                if (row.RowState == DataControlRowState.Edit)
                {
                    row.Attributes.Remove("ondblclick");
                    row.Attributes.Remove("style");
                    row.Attributes["title"] = "编辑行";
                }
                else if (row.RowType == DataControlRowType.DataRow)
                {
                    // The index into DataKeys equals the row index and depends on DataKeyNames
                    // being set to GeneralID in RepNodeBind.
                    row.Attributes["ondblclick"] = string.Format("javascript:location.href='ShowPubList.aspx?ID={0}'", Egv.DataKeys[row.RowIndex].Value.ToString());
                    row.Attributes["style"] = "cursor:pointer";
                    row.Attributes["title"] = "双击查看";
                }
            }
            base.Render(writer);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                buser.CheckIsLogin();
                UserInfo = buser.GetLogin();
                // A missing NodeID becomes 0, and 0 then falls back to bNode.GetFirstNode(0).
                if (string.IsNullOrEmpty(Request.QueryString["NodeID"]))
                {
                    NodeID = 0;
                }
                else
                {
                    NodeID = DataConverter.CLng(Request.QueryString["NodeID"]);
                }
                if (NodeID == 0)
                    NodeID = bNode.GetFirstNode(0);
                flag = Request.QueryString["type"];
                // Page fields are rebuilt on each request, so these hidden fields carry the type
                // and the node across postbacks.
                HiddenField2.Value = flag;
                HiddenField1.Value = NodeID.ToString();
                if (NodeID != 0)
                {
                    B_Permission Per = new B_Permission();
                    // Nodes whose NodeListType is 2 go to Myproduct.aspx instead;
                    // Response.Redirect(string) ends the current response.
                    if (bNode.GetNodeXML(NodeID).NodeListType == 2)
                    {
                        Response.Redirect("Myproduct.aspx?NodeID=" + NodeID);
                    }

                    M_Node NodeXML = bNode.GetNodeXML(NodeID);
                    string model = NodeXML.ContentModel;
                    // ContentModel is a comma-separated list of model IDs. Only models with a
                    // non-empty ItemName get an add button to AddContent.aspx, and those with
                    // Islotsize also get a batch button to Release.aspx. For "3,5" with model 5
                    // batch-enabled, this gives the buttons add0 (model 3), add1 (model 5) and
                    // addall1 (model 5).
                    string[] models = model.Split(',');
                    string str = "";
                    for (int i = 0; i < models.Length; i++)
                    {
                        if (bmode.GetModelById(DataConverter.CLng(models[i])).ItemName != null && bmode.GetModelById(DataConverter.CLng(models[i])).ItemName != "")
                        {
                            str += "<input id=\"add" + i + "\" name=\"btn" + i + "\" class=\"i_bottom\" type=\"button\" value=\"添加" + bmode.GetModelById(DataConverter.CLng(models[i])).ItemName + "\" onclick=\"javascript:window.location.href='AddContent.aspx?ModelID=" + models[i] + "&NodeID=" + NodeID + "';\" />&nbsp;&nbsp;";
                            if (bmode.GetModelById(DataConverter.CLng(models[i])).Islotsize)
                            {

                                str += "<input id=\"addall" + i + "\" name=\"btn" + i + "\" class=\"i_bottom\"  type=\"button\" value=\"批量添加" + bmode.GetModelById(DataConverter.CLng(models[i])).ItemName + "\" onclick=\"javascript:window.location.href='Release.aspx?ModelID=" + models[i] + "&NodeID=" + NodeID + "';\" />&nbsp;&nbsp;";
                            }
                        }
                    }

                    lblAddContent.Text = str;

                    // The node ID is passed to GetSelectNode as a string.
                    EvreTix.Model.M_Pub PubInfo = bpbll.GetSelectNode(NodeID + "");
                    if (PubInfo.Pubid > 0)
                    {
                        pub = PubInfo.Pubid;
                    }
                    // The status filter is reset to empty and then taken from the query string if
                    // one is present; RepNodeBind passes it on as sernodeid.
                    HiddenField3.Value = "";
                    if (Request.QueryString["status"] != null)
                        HiddenField3.Value = Request.QueryString["status"].ToString();
                }
                else
                {
                    lblAddContent.Text = "";
                }
                // Binding happens here only on the first request; on postbacks the handlers rebind
                // after they change the data.
                RepNodeBind();
            }
            else
            {
                UserInfo = buser.GetLogin();
                // On a postback the node comes back from HiddenField1, because the query-string
                // branch above is skipped.
                NodeID = DataConverter.CLng(HiddenField1.Value);
            }
            // Runs on first requests and postbacks alike, so every action on the page is checked
            // against the node chain.
            GetNodePreate(NodeID);
        }
        /// <summary>
        /// Checks the given node and then recurses through ParentID while it is above 0. For
        /// example, node 12 with parent 4, whose parent is 0, checks 12 and then 4.
        /// </summary>
        private void GetNodePreate(int prentid)
        {
            M_Node nodeinfo = bNode.GetNodeXML(prentid);
            GetMethod(nodeinfo);
            if (nodeinfo.ParentID > 0)
                GetNodePreate(nodeinfo.ParentID);
        }

        /// <summary>
        /// Purview is wrapped in a root element because LoadXml needs a single root. It must
        /// contain an input element, since SelectSingleNode's result is read directly. Users with
        /// Status 0 pass if their GroupID or -1 is in the list; other users pass only if -2 is
        /// listed. An empty Purview skips the check, and an empty input list always gives the
        /// error. The list is padded with commas so a group cannot match inside a longer number:
        /// with input "3,17", GroupID 7 searches ",3,17," for ",7," and fails.
        /// </summary>
        private void GetMethod(M_Node nodeinfo)
        {


            if (nodeinfo.Purview != null && nodeinfo.Purview != "")
            {
                string purview = nodeinfo.Purview;
                purview = "<Purview>" + purview + "</Purview>";
                System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
                xmldoc.LoadXml(purview);
                string input = xmldoc.SelectSingleNode("//input").InnerText;
                if (input != null && input != "")
                {

                    string[] idlist = ("," + input + ",").Split(',');

                    if (UserInfo.Status == 0)
                    {
                        if (("," + input + ",").IndexOf("," + UserInfo.GroupID.ToString() + ",") == -1 && ("," + input + ",").IndexOf(",-1,") == -1)
                        {
                            function.WriteErrMsg("很抱歉！您没有权限在该栏目下发布信息！");
                        }
                    }
                    else
                    {
                        if (("," + input + ",").IndexOf(",-2,") == -1)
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
        /// Uses the same comma-list test on the View setting. "allUser" passes, "moreUser" checks
        /// ViewGroup, "onlyUser" checks ViewSunGroup, and any other value passes with no check. The
        /// XML must contain View, ViewGroup, ViewSunGroup, input and forum elements, because each
        /// one is read directly.
        /// </summary>
        private void GetMethodShow(EvreTix.Model.M_Node nodeinfo)
        {


            if (nodeinfo.Purview != null && nodeinfo.Purview != "")
            {
                string purview = nodeinfo.Purview;
                purview = "<Purview>" + purview + "</Purview>";
                System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
                xmldoc.LoadXml(purview);
                string View = xmldoc.SelectSingleNode("//View").InnerText;
                string ViewGroup = xmldoc.SelectSingleNode("//ViewGroup").InnerText;
                string ViewSunGroup = xmldoc.SelectSingleNode("//ViewSunGroup").InnerText;
                string input = xmldoc.SelectSingleNode("//input").InnerText;
                string forum = xmldoc.SelectSingleNode("//forum").InnerText;

                switch (View)
                {
                    case "allUser":
                        break;
                    case "moreUser":

                        if (ViewGroup != null && ViewGroup != "")
                        {
                            string[] idlist = ("," + ViewGroup + ",").Split(',');


                            if (UserInfo.Status == 0)
                            {
                                if (("," + ViewGroup + ",").IndexOf("," + UserInfo.GroupID.ToString() + ",") == -1 && ("," + ViewGroup + ",").IndexOf(",-1,") == -1)
                                {
                                    function.WriteErrMsg("很抱歉！您没有权限浏览该栏目下信息！");
                                }
                            }
                            else
                            {
                                if (("," + ViewGroup + ",").IndexOf(",-2,") == -1)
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
                        if (ViewSunGroup != null && ViewSunGroup != "")
                        {
                            string[] idlistsub = ("," + ViewSunGroup + ",").Split(',');


                            if (UserInfo.Status == 0)
                            {
                                if (("," + ViewSunGroup + ",").IndexOf("," + UserInfo.GroupID.ToString() + ",") == -1 && ("," + ViewSunGroup + ",").IndexOf(",-1,") == -1)
                                {
                                    function.WriteErrMsg("很抱歉！您没有权限浏览该栏目下信息！");
                                }
                            }
                            else
                            {
                                if (("," + ViewSunGroup + ",").IndexOf(",-2,") == -1)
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


        #region 初始化数据源
        /// <summary>
        /// Reads all inputs from hidden fields and controls rather than the query string, so the
        /// same call works on first requests, paging, search and deletes.
        /// </summary>
        private void RepNodeBind()
        {
            NodeID = DataConverter.CLng(HiddenField1.Value);
            flag = HiddenField2.Value.ToString();
            string UserName = buser.GetLogin().UserName;
            int selecttype = DataConverter.CLng(DropDownList1.SelectedValue);
            string SearchTitle = TxtSearchTitle.Text.Trim();
            string sernodeid = HiddenField3.Value;
            Egv.DataSource = bll.ContentListUser(NodeID, flag, UserName, SearchTitle, selecttype, sernodeid);
            // GeneralID keys feed Render's double-click link and the bulk delete loop.
            Egv.DataKeyNames = new string[] { "GeneralID" };
            Egv.DataBind();
        }

        protected void Egv_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // The new index is set before rebinding so that DataBind shows that page.
            Egv.PageIndex = e.NewPageIndex;
            RepNodeBind();
        }
        #endregion



        protected void CheckBox2_CheckedChanged(object sender, EventArgs e)
        {
            // Sets every row's chkSel to CheckBox2's state.
            for (int i = 0; i <= Egv.Rows.Count - 1; i++)
            {
                CheckBox chkSel = (CheckBox)Egv.Rows[i].FindControl("chkSel");
                if (CheckBox2.Checked == true)
                {
                    chkSel.Checked = true;
                }
                else
                {
                    chkSel.Checked = false;
                }
            }
        }
        protected void btnDeleteAll_Click(object sender, EventArgs e)
        {
            B_Permission bper = new B_Permission();

            // Checks the node permission for the user's group, then the promotion record for the
            // query value "nodeid". ASP.NET query-string lookup ignores case, so this key matches
            // "NodeID".
            if (!bper.Get_Node(NodeID, buser.GetLogin().GroupID).Delete)
            {
                function.WriteErrMsg("您的权限不能在此节点删除内容!");
            }

            M_UserInfo userInfo = buser.GetLogin();

            string nodeid = Request.QueryString["nodeid"];
            M_UserPromotions UserProm = ups.GetSelect(DataConverter.CLng(nodeid), userInfo.GroupID);
            // A matching promotion record (pid not 0) whose Deleted value is not 1 produces the
            // error.
            if (UserProm.pid != 0 && UserProm.Deleted != 1)
            {
                function.WriteErrMsg("您所在会员组无删除权限！");
            }

            string title = "";
            string iD = "";
            for (int i = 0; i <= Egv.Rows.Count - 1; i++)
            {
                CheckBox chkSel = (CheckBox)Egv.Rows[i].FindControl("chkSel");
                if (chkSel.Checked)
                {
                    // The row index also indexes DataKeys, which holds GeneralID values.
                    int ItemID = Convert.ToInt32(Egv.DataKeys[i].Value);
                    title = title + bll.GetCommonData(ItemID).Title + "<br />";
                    // Builds a comma list of the deleted IDs; deleting rows 5 and 9 gives "5,9"
                    // and PostString "ID:5,9".
                    if (string.IsNullOrEmpty(iD))
                    {
                        iD = ItemID.ToString();
                    }
                    else
                    {
                        iD = iD + "," + ItemID.ToString();
                    }

                    bll.SetDel(ItemID);
                }
            }

            // A log entry is written only when at least one row was checked.
            if (!string.IsNullOrEmpty(iD))
            {
                string UserName = buser.GetLogin().UserName;
                M_LogInfo ModelLog = new M_LogInfo();
                ModelLog.Title = UserName + " 删除信息";
                ModelLog.ScriptName = Request.Url.ToString();
                ModelLog.Message = UserName + "删除以下内容到回收站<br />内容标题：<br />" + title;
                ModelLog.Category = EvreTix.ZLEnum.LogCategory.Content;
                ModelLog.Priority = EvreTix.ZLEnum.LogPriority.Ordinary;
                ModelLog.PostString = "ID:" + iD;
                ModelLog.UserName = UserName;
                ModelLog.UserIP = Request.UserHostAddress;
                ModelLog.Timestamp = System.DateTime.Now;
                B_Log.Add(ModelLog);
            }
            RepNodeBind();

        }
        /// <summary>
        /// "Edit" redirects to the editor with the row's GeneralID. "Del" applies the same two
        /// permission checks as the bulk delete to a single item, then soft-deletes it, logs it and
        /// rebinds.
        /// </summary>
        protected void Lnk_Click(object sender, GridViewCommandEventArgs e)
        {

            if (e.CommandName == "Edit")
            {
                this.Page.Response.Redirect("EditContent.aspx?GeneralID=" + e.CommandArgument.ToString());
            }
            if (e.CommandName == "Del")
            {
                B_Permission bper = new B_Permission();

                if (!bper.Get_Node(NodeID, buser.GetLogin().GroupID).Delete)
                {
                    function.WriteErrMsg("您的权限不能在此节点删除内容!");
                }
                M_UserInfo userInfo = buser.GetLogin();


                string nodeid = Request.QueryString["nodeid"];
                M_UserPromotions UserProm = ups.GetSelect(DataConverter.CLng(nodeid), userInfo.GroupID);
                if (UserProm.pid != 0 && UserProm.Deleted != 1)
                {
                    function.WriteErrMsg("您所在会员组无删除权限！");
                }
                string ItemID = e.CommandArgument.ToString();
                string title = bll.GetCommonData(DataConverter.CLng(ItemID)).Title;
                bll.SetDel(DataConverter.CLng(ItemID));
                string UserName = buser.GetLogin().UserName;
                M_LogInfo ModelLog = new M_LogInfo();
                ModelLog.Title = UserName + " 删除信息";
                ModelLog.ScriptName = Request.Url.ToString();
                ModelLog.Message = UserName + "删除以下内容到回收站<br />内容标题：<br />" + title;
                ModelLog.Category = EvreTix.ZLEnum.LogCategory.Content;
                ModelLog.Priority = EvreTix.ZLEnum.LogPriority.Ordinary;
                ModelLog.PostString = "ID:" + ItemID;
                ModelLog.UserName = UserName;
                ModelLog.UserIP = Request.UserHostAddress;
                ModelLog.Timestamp = System.DateTime.Now;
                B_Log.Add(ModelLog);
                RepNodeBind();
            }





        }




        //状态
        public string GetStatus(string status)
        {
            // Maps 0, 99 and -1 to their own labels, and every other value, such as -2 or 5, to
            // the recycle-bin label.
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
        /// Returns true for every status except 99; ChkStatus below gives the same result.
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

        public string GetUrl(string infoid)
        {
            int id = DataConverter.CLng(infoid);
            M_CommonData cinfo = bll.GetCommonData(id);

            // Items with IsCreate 1 link to their static HtmlLink under the site URL; all others
            // link to the dynamic Content.aspx page.
            if (cinfo.IsCreate == 1)
            {
                return SiteConfig.SiteInfo.SiteUrl + cinfo.HtmlLink;
            }
            else
            {
                return "/Content.aspx?ItemID=" + id;
            }
        }
        public string GetCteate(string IsCreate)
        {
            // Only a value of 1 shows the green check; anything else, including a value that
            // cannot be read, shows the red cross.
            int creat = DataConverter.CLng(IsCreate);
            if (creat != 1)
            {
                return "<font color=red>×</font>";

            }
            else
            {
                return "<font color=green>√</font>";
            }
        }


        //搜索
        protected void Btn_Search_Click(object sender, EventArgs e)
        {
            // An empty search box leaves the grid as it was instead of rebinding.
            if (!string.IsNullOrEmpty(TxtSearchTitle.Text.Trim()))
            {

                RepNodeBind();
            }
        }
        protected void Egv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Adds hover colours to data rows only, leaving header and pager rows plain.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                e.Row.Attributes.Add("onmouseover", "this.style.backgroundColor='#def2dd'");
                e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor='#f6fdf6'");
            }
        }
    }
}
