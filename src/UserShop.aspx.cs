/*
 * Shows the logged-in user's favorites for the `type` and `NodeID` given in the query string,
 * filtered by a keyword kept in ViewState, and pages them with a PagedDataSource plus hand-built
 * first/previous/next/last links and a page dropdown. Page_Load checks login and node view
 * permission on the first request, stores the keyword and binds. Each postback handler (select
 * all, delete checked, delete one row, search, page size, dropdown) changes state and calls
 * RepNodeBind again. RepNodeBind reads ViewState["KeyWord"] unguarded, so the first load must set
 * it before any handler binds.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using EvreTix.BLL;
using EvreTix.Common;
using EvreTix.Components;
using EvreTix.Model;

public partial class User_Content_MyFavite_UserShop : System.Web.UI.Page
{
    B_Content bll = new B_Content();
    B_User buser = new B_User();
    B_Favorite bfav = new B_Favorite();
    public string KeyWord = "";
    public M_UserInfo UserInfo;
    protected void Page_Load(object sender, System.EventArgs e)
    {
        if (!IsPostBack)
        {
            buser.CheckIsLogin();
            LblSiteName.Text = SiteConfig.SiteInfo.SiteName;

            int type = DataConverter.CLng(Request.QueryString["type"]);
            int NodeID;
            if (string.IsNullOrEmpty(Request.QueryString["NodeID"]))
            {
                NodeID = 0;
            }
            else
            {
                NodeID = DataConverter.CLng(Request.QueryString["NodeID"]);
            }
            // Starts the keyword as empty. RepNodeBind calls ToString on this entry, so it has to
            // exist before the first bind.
            ViewState["KeyWord"] = KeyWord;
            B_Permission per = new B_Permission();
            if (!per.Get_Node(NodeID, buser.GetLogin().GroupID).View)
            {
                EvreTix.Common.function.WriteSuccessMsg("您的权限不能浏览此节点内容");
            }
            RepNodeBind();
        }
    }
    private void RepNodeBind()
    {
        int CurrentPage;
        int requestedPage = 0;
        // Picks the requested page in this order: the posted dropdown value, otherwise the
        // CurrentPage query value. Convert.ToInt32 returns 0 for a missing value, and 0 or less
        // becomes page 1 below.
        if (Request.Form["DropDownList1"] != null)
        {
            requestedPage = System.Convert.ToInt32(Request.Form["DropDownList1"]);
        }
        else
        {
            requestedPage = System.Convert.ToInt32(Request.QueryString["CurrentPage"]);
        }
        // A page number parked in ViewState by a handler overrides both sources. It is removed so
        // that it applies to this bind only.
        if (ViewState["page"] != null)
        {
            requestedPage = DataConverter.CLng(ViewState["page"]);
            ViewState.Remove("page");
        }
        CurrentPage = requestedPage;
        if (CurrentPage <= 0)
        {
            CurrentPage = 1;
        }
        UserInfo = buser.GetLogin();
        int type = DataConverter.CLng(Request.QueryString["type"]);
        int NodeID;

        if (string.IsNullOrEmpty(Request.QueryString["NodeID"]))
        {
            NodeID = 0;
        }
        else
        {
            NodeID = DataConverter.CLng(Request.QueryString["NodeID"]);
        }

        KeyWord = ViewState["KeyWord"].ToString();

        DataTable dt = bfav.GetFavByTidAndUid(UserInfo.UserID, type, KeyWord, NodeID);
        PagedDataSource pdsdg = new PagedDataSource();
        if (dt != null && dt.Rows.Count > 0)
        {
            noconten.Visible = false;
            cont.Visible = true;
            pdsdg.DataSource = dt.DefaultView;
            pdsdg.AllowPaging = true;
            // Sets the page size from txtPage, with a posted value overriding the query value. If
            // neither is positive, PagedDataSource keeps its default size of 10.
            if (DataConverter.CLng(Request.QueryString["txtPage"]) > 0)
            {
                pdsdg.PageSize = DataConverter.CLng(Request.QueryString["txtPage"]);
            }
            if (DataConverter.CLng(Request.Form["txtPage"]) > 0)
            {
                pdsdg.PageSize = DataConverter.CLng(Request.Form["txtPage"]);
            }
            pdsdg.CurrentPageIndex = CurrentPage - 1;
            // Forces the first page when every row fits on one page. For example, with 8 rows, a
            // size of 10 and a requested page 3, the first page is shown and labelled 1.
            if (dt != null && pdsdg.PageSize >= dt.Rows.Count)
            {
                pdsdg.CurrentPageIndex = 0;
                CurrentPage = 1;
            }
            Egv.DataSource = pdsdg;
            Egv.DataBind();
            Allnum.Text = dt.Rows.Count.ToString();
            int pageCount = pdsdg.PageCount;
            int PrevPage = CurrentPage - 1;
            int NextPage = CurrentPage + 1;
            int PageLast = pageCount;
            // For 25 rows at size 10, pageCount is 3. On page 3, NextPage stays 3 and Downpage is
            // disabled.
            if (pageCount <= CurrentPage)
            {
                NextPage = pageCount;
                Downpage.Enabled = false;
            }
            else
            {
                Downpage.Enabled = true;
            }
            // Nextpage holds the previous-page link and Downpage holds the next-page link. Each is
            // rendered as plain text when disabled.
            if (PrevPage <= 0)
            {
                PrevPage = 0;
                Nextpage.Enabled = false;
            }
            else
            {
                Nextpage.Enabled = true;
            }

            // The first-page link passes Currentpage=0, which the page check above turns into page
            // 1.
            Toppage.Text = "<a href=?Currentpage=0&txtPage=" + pdsdg.PageSize + "&type=" + type + "&NodeID=" + NodeID + ">首页</a>";

            if (Nextpage.Enabled == true)
            {
                Nextpage.Text = "<a href=?Currentpage=" + PrevPage.ToString() + "&type=" + type + "&NodeID=" + NodeID + "&txtPage=" + pdsdg.PageSize + ">上一页</a>";
            }
            else
            {
                Nextpage.Text = "上一页";
            }

            if (Downpage.Enabled == true)
            {
                Downpage.Text = "<a href=?Currentpage=" + NextPage.ToString() + "&type=" + type + "&NodeID=" + NodeID + "&txtPage=" + pdsdg.PageSize + ">下一页</a>";
            }
            else
            {
                Downpage.Text = "下一页";
            }
            Endpage.Text = "<a href=?Currentpage=" + PageLast.ToString() + "&type=" + type + "&NodeID=" + NodeID + "&txtPage=" + pdsdg.PageSize + ">尾页</a>";
            Nowpage.Text = CurrentPage.ToString();
            PageSize.Text = pageCount.ToString();
            txtPage.Text = pdsdg.PageSize.ToString();

            // Rebuilds the dropdown with 1 to pageCount on every bind, then selects the entry that
            // matches the page shown.
            DropDownList1.Items.Clear();
            for (int i = 1; i <= pageCount; i++)
            {
                this.DropDownList1.Items.Add(i.ToString());
            }
            for (int j = 0; j < DropDownList1.Items.Count; j++)
            {
                if (DropDownList1.Items[j].Value == Nowpage.Text)
                {
                    this.DropDownList1.SelectedValue = Nowpage.Text;
                    break;
                }
            }
        }
        else
        {
            noconten.Visible = true;
            cont.Visible = false;
            return;
        }
    }
    /// <summary>
    /// Copies the header checkbox state into every row's chkSel checkbox.
    /// </summary>
    protected void CheckBox2_CheckedChanged(object sender, EventArgs e)
    {
        for (int i = 0; i <= Egv.Rows.Count - 1; i++)
        {
            CheckBox Chk = (CheckBox)Egv.Rows[i].FindControl("chkSel");
            if (CheckBox2.Checked == true)
            {
                Chk.Checked = true;
            }
            else
            {
                Chk.Checked = false;
            }
        }
    }
    protected void btnDeleteAll_Click(object sender, EventArgs e)
    {
        // Deletes each checked row by the data key at the same row index, then rebinds once after
        // the loop so the indexes stay aligned with the rows being deleted.
        for (int i = 0; i <= Egv.Rows.Count - 1; i++)
        {
            CheckBox Chk = (CheckBox)Egv.Rows[i].FindControl("chkSel");
            if (Chk.Checked)
            {
                int id = System.Convert.ToInt32(Egv.DataKeys[i].Value);
                bfav.DelFavorite(id);
            }
        }
        RepNodeBind();
    }
    protected void Lnk_Click(object sender, GridViewCommandEventArgs e)
    {
        if (Page.IsValid)
        {
            if (e.CommandName == "Del")
            {
                // The command argument carries the favorite id, which is parsed with CLng before
                // deletion.
                string sid = e.CommandArgument.ToString();
                bfav.DelFavorite(DataConverter.CLng(sid));
                RepNodeBind();
            }
        }
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        // A blank or whitespace-only search is ignored and leaves the previous keyword in force. A
        // non-blank entry is stored untrimmed.
        if (!string.IsNullOrEmpty(this.TxtSearchTitle.Text.Trim()))
        {
            KeyWord = this.TxtSearchTitle.Text;
            ViewState["KeyWord"] = KeyWord;
            RepNodeBind();
        }
    }
    protected void txtPage_TextChanged(object sender, EventArgs e)
    {
        // A new page size sends the user back to page 1 through the one-shot ViewState entry.
        ViewState["page"] = "1";
        RepNodeBind();
    }

    protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
    {
        RepNodeBind();
    }

    /// <summary>
    /// Builds a 60×45 thumbnail tag from a stored path, lowercased, when the path contains .gif,
    /// .jpg or .png anywhere. For example, "Pics/A.JPG" gives src=/pics/a.jpg. Any other value,
    /// including null or empty, ends with the /User/Images placeholder, because the else branch
    /// below replaces the first assignment.
    /// </summary>
    public string getproimg(string type)
    {
        string res = "";
        if (string.IsNullOrEmpty(type))
        {
            res = "<img src='/UploadFiles/nopic.gif' border=0 width=60 height=45>";
        }
        if (!string.IsNullOrEmpty(type))
        {
            type = type.ToLower();
        }
        if (!string.IsNullOrEmpty(type))
        {
            if (type.IndexOf(".gif") > -1 || type.IndexOf(".jpg") > -1 || type.IndexOf(".png") > -1)
            {
                res = "<img src=/" + type + " border=0 width=60 height=45>";
            }
            else
            {
                res = "<img src=/User/Images/nopic.gif border=0 width=60 height=45>";
            }
        }
        else
        {
            res = "<img src=/User/Images/nopic.gif border=0 width=60 height=45>";
        }
        return res;
    }
}
