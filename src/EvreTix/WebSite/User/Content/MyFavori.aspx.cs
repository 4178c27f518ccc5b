/*
 * Lists the logged-in user's favorites, filtered by type, NodeID and keyword, in a grid with
 * hand-built paging, and lets the user delete them one at a time or by checkbox. Page_Load does
 * its work only on the first request: it requires login, stores the empty keyword in ViewState and
 * binds. The search, delete, page-size and page-dropdown handlers change state and then call
 * RepNodeBind again. RepNodeBind re-reads the query string, the form fields and ViewState on each
 * call to work out the page and page size. It reads ViewState["KeyWord"] without a null check, so
 * Page_Load or Button1_Click must have set it first.
 */
namespace EvreTix.WebSite.User.Content
{
    using System;
    using System.Data;
    using System.Linq;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using EvreTix.Common;
    using EvreTix.Components;
    using EvreTix.BLL;

    public partial class MyFavori : System.Web.UI.Page
    {
        B_Content bll = new B_Content();
        B_User buser = new B_User();
        B_Favorite bfav = new B_Favorite();
        /// <summary>
        /// Search keyword; it is copied into ViewState because this field starts empty again on
        /// every request.
        /// </summary>
        public string KeyWord = "";
        public Model.M_UserInfo UserInfo;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                buser.CheckIsLogin();
                this.LblSiteName.Text = SiteConfig.SiteInfo.SiteName;
                int type = DataConverter.CLng(Request.QueryString["type"]);
                int NodeID = 0;
                // A missing or empty NodeID means 0; RepNodeBind repeats this parsing because it
                // re-reads the query string on each postback.
                if (string.IsNullOrEmpty(Request.QueryString["NodeID"]))
                {
                    NodeID = 0;
                }
                else
                {
                    NodeID = DataConverter.CLng(Request.QueryString["NodeID"]);
                }
                ViewState["KeyWord"] = KeyWord;
                B_Permission bp = new B_Permission();
                if (bp.Get_Node(NodeID, this.buser.GetLogin().GroupID).View == false)
                {
                    function.WriteSuccessMsg("您的权限不能浏览此节点内容");
                }
                this.RepNodeBind();

            }


        }
        /// <summary>
        /// Works out the page number, loads the favorites into a PagedDataSource, then builds the
        /// first, previous, next and last links and the page dropdown.
        /// </summary>
        private void RepNodeBind()
        {
            int CurrentPage;

            int page = 0;
            // The posted DropDownList1 value wins over the CurrentPage query value, and a one-shot
            // ViewState["page"] overrides both; it is removed so that only this bind sees it.
            if (Request.Form["DropDownList1"] != null)
            {
                page = Convert.ToInt32(Request.Form["DropDownList1"]);

            }
            else
            {
                page = Convert.ToInt32(Request.QueryString["CurrentPage"]);
            }
            if (ViewState["page"] != null)
            {
                page = DataConverter.CLng(ViewState["page"]);
                ViewState.Remove("page");
            }
            CurrentPage = page;
            // Zero, negative or missing page numbers become page 1, so the first-page link's
            // Currentpage=0 lands on page 1.
            if (CurrentPage <= 0)
            {
                CurrentPage = 1;
            }
            UserInfo = buser.GetLogin();
            int type = DataConverter.CLng(Request.QueryString["type"]);
            int NodeID = 0;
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
            PagedDataSource pds = new PagedDataSource();
            if (dt != null && dt.Rows.Count > 0)
            {
                noconten.Visible = false;
                cont.Visible = true;
                pds.DataSource = dt.DefaultView;
                pds.AllowPaging = true;
                // The page size comes from txtPage, and a positive posted value overrides the
                // query value; if neither is positive, the PagedDataSource default stays.
                if (DataConverter.CLng(Request.QueryString["txtPage"]) > 0)
                {
                    pds.PageSize = DataConverter.CLng(Request.QueryString["txtPage"]);
                }
                if (DataConverter.CLng(Request.Form["txtPage"]) > 0)
                {
                    pds.PageSize = DataConverter.CLng(Request.Form["txtPage"]);
                }
                pds.CurrentPageIndex = CurrentPage - 1;
                // When one page holds all rows, paging is reset to page 1 whatever was asked for;
                // e.g. 8 rows, size 10 and a request for page 3 show page 1.
                if (dt != null && pds.PageSize >= dt.Rows.Count)
                {
                    pds.CurrentPageIndex = 0;
                    CurrentPage = 1;
                }

                this.Egv.DataSource = pds;
                this.Egv.DataBind();
                this.Allnum.Text = dt.Rows.Count.ToString();
                int PageCount = pds.PageCount;
                int CurrentPageIndex = pds.CurrentPageIndex;
                // Example: 25 rows, size 10, CurrentPage 3 give PageCount 3, Page_Pre 2 and
                // Page_Down 4; since PageCount <= CurrentPage, Page_Down becomes 3 and the next
                // link is disabled.
                int Page_Pre = CurrentPage - 1;
                int Page_Down = CurrentPage + 1;
                int Page_End = PageCount;
                if (PageCount <= CurrentPage)
                {    //当当前页大于总页数时设置为最后一页
                    Page_Down = PageCount;
                    Downpage.Enabled = false;
                }
                else
                {
                    Downpage.Enabled = true;
                }
                // Nextpage carries the previous-page link, and it is disabled on page 1.
                if (Page_Pre <= 0)
                {
                    Page_Pre = 0;
                    Nextpage.Enabled = false;
                }
                else
                {
                    Nextpage.Enabled = true;
                }
                // The links repeat type, NodeID and txtPage so that a GET keeps the filter and
                // page size; Currentpage is read back as CurrentPage because query string lookup
                // ignores case.
                Toppage.Text = "<a href=?Currentpage=0" + "&txtPage=" + pds.PageSize + "&type=" + type + "&NodeID=" + NodeID + ">首页</a>";
                if (Nextpage.Enabled)
                {
                    Nextpage.Text = "<a href=?Currentpage=" + Page_Pre.ToString() + "&type=" + type + "&NodeID=" + NodeID + "&txtPage=" + pds.PageSize + ">" + "上一页</a>";
                }
                else
                {
                    Nextpage.Text = "上一页";
                }
                if (Downpage.Enabled)
                {
                    Downpage.Text = "<a href=?Currentpage=" + Page_Down.ToString() + "&type=" + type + "&NodeID=" + NodeID + "&txtPage=" + pds.PageSize + ">" + "下一页</a>";
                }
                else
                {
                    Downpage.Text = "下一页";
                }
                Endpage.Text = "<a href=?Currentpage=" + Page_End.ToString() + "&type=" + type + "&NodeID=" + NodeID + "&txtPage=" + pds.PageSize + ">" + "尾页</a>";
                this.Nowpage.Text = CurrentPage.ToString();
                this.PageSize.Text = PageCount.ToString();
                this.txtPage.Text = pds.PageSize.ToString();
                // The dropdown is refilled with 1..PageCount, and the entry equal to the shown
                // page is selected; if none matches, for example when the requested page is past
                // PageCount, no entry is set.
                DropDownList1.Items.Clear();
                for (int i = 1; i <= PageCount; i++)
                {
                    DropDownList1.Items.Add(i.ToString());
                }
                for (int j = 0; j < DropDownList1.Items.Count; j++)
                {
                    if (DropDownList1.Items[j].Value == this.Nowpage.Text)
                    {
                        DropDownList1.SelectedValue = this.Nowpage.Text;
                        return;
                    }
                }

            }
            else
            {
                // With no rows, the empty-state panel replaces the list.
                this.noconten.Visible = true;
                this.cont.Visible = false;
            }
        }

        /// <summary>
        /// Sets each grid row's chkSel to the state of CheckBox2.
        /// </summary>
        protected void CheckBox2_CheckedChanged(object sender, EventArgs e)
        {
            for (int i = 0; i <= Egv.Rows.Count - 1; i++)
            {
                CheckBox chk = (CheckBox)Egv.Rows[i].FindControl("chkSel");

                if (CheckBox2.Checked == true)
                    chk.Checked = true;
                else
                    chk.Checked = false;


            }
        }
        /// <summary>
        /// Deletes each checked row's favorite by its DataKeys entry, which matches Rows by index,
        /// then rebinds so the list and page count show the deletions.
        /// </summary>
        protected void btnDeleteAll_Click(object sender, EventArgs e)
        {
            for (int i = 0; i <= Egv.Rows.Count - 1; i++)
            {
                CheckBox chk = (CheckBox)Egv.Rows[i].FindControl("chkSel");

                if (chk.Checked == true)
                {
                    int id = Convert.ToInt32(Egv.DataKeys[i].Value);

                    bfav.DelFavorite(id);
                }
            }
            this.RepNodeBind();
        }
        /// <summary>
        /// Handles the row Del command; the command argument is the favorite id.
        /// </summary>
        protected void Lnk_Click(object sender, GridViewCommandEventArgs e)
        {
            if (this.Page.IsValid && e.CommandName == "Del")
            {
                string id = e.CommandArgument.ToString();
                bfav.DelFavorite(DataConverter.CLng(id));
                this.RepNodeBind();
            }
        }
        /// <summary>
        /// A blank or whitespace-only search is ignored and the previous keyword stays; otherwise
        /// the untrimmed text goes into ViewState for later binds.
        /// </summary>
        protected void Button1_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.TxtSearchTitle.Text.Trim()))
            {
                KeyWord = this.TxtSearchTitle.Text;
                ViewState["KeyWord"] = KeyWord;
                RepNodeBind();
            }
        }
        /// <summary>
        /// A new page size changes the page count, so ViewState["page"] forces the next bind to
        /// page 1.
        /// </summary>
        protected void txtPage_TextChanged(object sender, EventArgs e)
        {
            ViewState["page"] = "1";
            RepNodeBind();
        }
        /// <summary>
        /// RepNodeBind picks up the posted dropdown value from Request.Form.
        /// </summary>
        protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
        {
            RepNodeBind();
        }
    }
}
