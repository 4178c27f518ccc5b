/*
 * Shows the logged-in user's favorites in a paged GridView with its own paging links, filtered by
 * model (the "type" query value), node and a title keyword. Page_Load checks login and view
 * permission, then binds through RepNodeBind. Search, delete, page-size and page-list events all
 * call RepNodeBind again. It takes the page number from the posted drop-down, the query string or
 * a one-time ViewState value, and the keyword from ViewState. When there are no rows, the noconten
 * block is shown instead of the grid.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EvreTix.BLL;
using EvreTix.Common;
using EvreTix.Components;
using EvreTix.Model;
using EvreTix.ZLEnum;

public class User_Content_MyFavite_Shop : System.Web.UI.Page
{
    protected Label LblSiteName;
    protected HtmlGenericControl noconten;
    protected GridView Egv;
    protected Label Allnum;
    protected Label Toppage;
    protected Label Nextpage;
    protected Label Downpage;
    protected Label Endpage;
    protected Label Nowpage;
    protected Label PageSize;
    protected TextBox txtPage;
    protected DropDownList DropDownList1;
    protected CheckBox CheckBox2;
    protected Button Button2;
    protected TextBox TxtSearchTitle;
    protected Button Button1;
    protected HtmlGenericControl cont;

    B_Content bll = new B_Content();
    B_User buser = new B_User();
    B_Favorite bfav = new B_Favorite();
    /// <summary>
    /// The keyword is carried between postbacks in ViewState["KeyWord"]. RepNodeBind calls ToString
    /// on that entry, so Page_Load must set it before the first bind.
    /// </summary>
    public string KeyWord = "";
    public M_UserInfo UserInfo;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
            {
            //判断用户是否已经登录
            buser.CheckIsLogin();
            //标题
            LblSiteName.Text = SiteConfig.SiteInfo.SiteName;
            int ModelID = DataConverter.CLng(Request.QueryString["type"]);
            int NodeID;
            if (String.IsNullOrEmpty(Request.QueryString["NodeID"]))
            {
                NodeID = 0;
            }
            else
            {
                NodeID = DataConverter.CLng(Request.QueryString["NodeID"]);
            }


            ViewState["KeyWord"] = KeyWord;

            B_Permission bper = new B_Permission();
            // View permission is looked up for the node and the user's group. NodeID 0 is used
            // when none is given.
            M_Permission mper = bper.Get_Node(NodeID, buser.GetLogin().GroupID);
            if (mper.View == false)
            {
                function.WriteSuccessMsg("您的权限不能浏览此节点内容");
            }
            RepNodeBind();

        }
    }
    private void RepNodeBind()
    {
        //获取页码参数
        int currentpage;
        int pageNo;
        // The posted drop-down value takes priority over the CurrentPage query value.
        // Convert.ToInt32 turns a missing value into 0, which later becomes page 1.
        if (Request.Form["DropDownList1"] != null)
        {
            pageNo = System.Convert.ToInt32(Request.Form["DropDownList1"]);
        }
        else
        {
            pageNo = System.Convert.ToInt32(Request.QueryString["CurrentPage"]);

        }

        // A page value placed in ViewState, as txtPage_TextChanged does, overrides both sources
        // once and is then removed.
        if (ViewState["page"] != null)
        {
            pageNo = DataConverter.CLng(ViewState["page"]);
            ViewState.Remove("page");
        }
        currentpage = pageNo;
        if (currentpage <= 0)
            currentpage = 1;

        UserInfo = buser.GetLogin();

        int ModelID = DataConverter.CLng(Request.QueryString["type"]);

        int NodeID;
        if (String.IsNullOrEmpty(Request.QueryString["NodeID"]))
        {
            NodeID = 0;
        }
        else
        {
            NodeID = DataConverter.CLng(Request.QueryString["NodeID"]);
        }

        KeyWord = ViewState["KeyWord"].ToString();

        DataTable dt_Content = bfav.GetFavByTidAndUid(UserInfo.UserID, ModelID, KeyWord, NodeID);
        PagedDataSource ObjPds = new PagedDataSource();
        if (dt_Content != null && dt_Content.Rows.Count > 0)
        {
            noconten.Visible = false;
            cont.Visible = true;

            ObjPds.DataSource = dt_Content.DefaultView;
            ObjPds.AllowPaging = true;
            // A posted page size overrides one from the query string. If neither is positive,
            // PagedDataSource keeps its default of 10.
            if (DataConverter.CLng(Request.QueryString["txtPage"]) > 0)
            {
                ObjPds.PageSize = DataConverter.CLng(Request.QueryString["txtPage"]);
            }
            if (DataConverter.CLng(Request.Form["txtPage"]) > 0)
            {
                ObjPds.PageSize = DataConverter.CLng(Request.Form["txtPage"]);
            }
            ObjPds.CurrentPageIndex = currentpage - 1;
            // When all rows fit on one page, the index is forced to the first page whatever page
            // was requested.
            if (dt_Content != null && ObjPds.PageSize >= dt_Content.Rows.Count)
            {
                ObjPds.CurrentPageIndex = 0;
                currentpage = 1;
            }
            Egv.DataSource = ObjPds;
            Egv.DataBind();
            Allnum.Text = dt_Content.Rows.Count.ToString();
            int pagecount = ObjPds.PageCount;  //总共多少页
            int curpage = ObjPds.CurrentPageIndex;
            // Nextpage holds the 上一页 link and Downpage the 下一页 link. With 25 rows, a page size of
            // 10 and page 3, pagecount is 3, downpage is clamped to 3 with Downpage disabled, and
            // uppage is 2.
            int uppage = currentpage - 1;
            int downpage = currentpage + 1;
            int endpage = pagecount;
            if (pagecount <= currentpage)
            {
                downpage = pagecount;
                Downpage.Enabled = false;
            }
            else
            {
                Downpage.Enabled = true;
            }
            if (uppage <= 0)
            {
                uppage = 0;
                Nextpage.Enabled = false;
            }
            else
            {
                Nextpage.Enabled = true;
            }
            // The first-page link passes Currentpage=0, which RepNodeBind raises to page 1.
            // QueryString lookups ignore case, so "Currentpage" matches "CurrentPage".
            Toppage.Text = "<a href=?Currentpage=0&txtPage=" + ObjPds.PageSize + "&type=" + ModelID + "&NodeID=" + NodeID + ">首页</a>";

            if (Nextpage.Enabled == true)
            {
                Nextpage.Text =
                    "<a href=?Currentpage=" + uppage + "&type=" + ModelID + "&NodeID=" + NodeID + "&txtPage=" + ObjPds.PageSize + ">上一页</a>";

            }
            else
                Nextpage.Text = "上一页";
            if (Downpage.Enabled == true)
            {
                Downpage.Text =
                    "<a href=?Currentpage=" + downpage + "&type=" + ModelID + "&NodeID=" + NodeID + "&txtPage=" + ObjPds.PageSize + ">下一页</a>";

            }
            else
                Downpage.Text = "下一页";
            Endpage.Text =
                    "<a href=?Currentpage=" + endpage + "&type=" + ModelID + "&NodeID=" + NodeID + "&txtPage=" + ObjPds.PageSize + ">尾页</a>";
            Nowpage.Text = currentpage.ToString();
            PageSize.Text = pagecount.ToString();
            txtPage.Text = ObjPds.PageSize.ToString();
            // The page list is rebuilt as 1 through pagecount, and the current page is selected.
            DropDownList1.Items.Clear();
            for (int j = 1; j <= pagecount; j++)
            {
                DropDownList1.Items.Add(j.ToString());
            }
            for (int k = 0; k < DropDownList1.Items.Count; k++)
            {
                if (DropDownList1.Items[k].Value == Nowpage.Text)
                {
                    DropDownList1.SelectedValue = Nowpage.Text;
                    break;
                }
            }
        }
        else
        {
            noconten.Visible = true;
            cont.Visible = false;
        }
    }
    protected void CheckBox2_CheckedChanged(object sender, EventArgs e)
    {
        // Sets every row's chkSel box to match CheckBox2.
        for (int i = 0; i <= Egv.Rows.Count - 1; i++)
        {
            CheckBox che = (CheckBox)Egv.Rows[i].FindControl("chkSel");
            if (CheckBox2.Checked)
            {
                che.Checked = true;
            }
            else
            {
                che.Checked = false;
            }
        }
    }
    protected void btnDeleteAll_Click(object sender, EventArgs e)
    {
        for (int i = 0; i <= Egv.Rows.Count - 1; i++)
        {

            CheckBox che = (CheckBox)Egv.Rows[i].FindControl("chkSel");
            if (che.Checked)
            {


                // DataKeys is indexed by the same row position as Egv.Rows, so the key belongs to
                // the checked row.
                int favid = System.Convert.ToInt32(Egv.DataKeys[i].Value);

                bfav.DelFavorite(favid);

            }

        }

        // Rebinding after the deletions drops the removed favorites and recomputes the paging.
        RepNodeBind();
    }
    protected void Lnk_Click(object sender, GridViewCommandEventArgs e)
    {
        if (Page.IsValid)
        {
            if (e.CommandName == "Del")
            {

                // CommandArgument carries the favorite ID for the row's Del command.
                string favid = e.CommandArgument.ToString();
                bfav.DelFavorite(DataConverter.CLng(favid));
                RepNodeBind();
            }
        }
    }

    protected void Button1_Click(object sender, EventArgs e)
    {
        // A blank search leaves the previous keyword in ViewState.
        if (!String.IsNullOrEmpty(TxtSearchTitle.Text.Trim()))
        {
            KeyWord = TxtSearchTitle.Text;
            ViewState["KeyWord"] = KeyWord;
            RepNodeBind();
        }
    }

    protected void txtPage_TextChanged(object sender, EventArgs e)
    {
        // Changing the page size restarts at page 1 through the one-time ViewState value.
        ViewState["page"] = "1";
        RepNodeBind();
    }

    protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
    {
        RepNodeBind();
    }
    //根据图片路径生成缩略图HTML
    public string getproimg(string type)
    {
        string proimg = "";
        if (string.IsNullOrEmpty(type))
        {
            proimg = "<img src='/UploadFiles/nopic.gif' border=0 width=60 height=45>";
        }
        if (!string.IsNullOrEmpty(type))
        {
            type = type.ToLower();
        }
        // A path containing .gif, .jpg or .png is lowercased and used as a root-relative image, so
        // "Pic/A.JPG" gives src=/pic/a.jpg. Any other value, including an empty one, yields the
        // /User/Images/nopic.gif tag.
        if (!string.IsNullOrEmpty(type) && (type.IndexOf(".gif") > -1 || type.IndexOf(".jpg") > -1 || type.IndexOf(".png") > -1))
        {
            proimg = "<img src=/" + type + " border=0 width=60 height=45>";
        }
        else
        {
            proimg = "<img src=/User/Images/nopic.gif border=0 width=60 height=45>";
        }

        return proimg;
    }
}
