/*
 * Shows the logged-in user's article records from B_Article.GetAll in a grid with 20 rows per
 * page, with search by title or by GeneralID and bulk delete. RepNodeBind does all the binding. It
 * takes the page number from the posted DropDownList2 or from the CurrentPage query value, then
 * rebuilds the first, previous, next and last links and the page list. Page_Load sets UserInfo on
 * every request, because RepNodeBind filters by UserInfo.UserID.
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
using EvreTix.BLL;
using EvreTix.Common;
using EvreTix.Model;

public partial class User_Content_MyCommentList : System.Web.UI.Page
{
    EvreTix.BLL.B_Article bll = new EvreTix.BLL.B_Article();
    B_User buser = new B_User();
    public M_UserInfo UserInfo;   
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!this.Page.IsPostBack)
        {
            this.LblSiteName.Text = SiteConfig.SiteInfo.SiteName;
            buser.CheckIsLogin();
            UserInfo = buser.GetLogin();
            RepNodeBind();

        }
        else
        { 
            UserInfo = buser.GetLogin();
        
        }
        

    }


    #region 获取页面数据
    private void RepNodeBind()
    {
         // DropDownList1 chooses the search mode: index 0 searches titles, any other index
         // searches by GeneralID.
         int selecttype = Convert.ToInt32(this.DropDownList1.SelectedValue);
        string SearchTitle = this.TxtSearchTitle.Text.Trim();

        //当前页
        int requestedPage;

        // A posted page choice takes precedence over the query value. Convert.ToInt32 turns a
        // missing query value into 0, which the check below raises to page 1.
        if (Request.Form["DropDownList2"] != null)
            requestedPage = Convert.ToInt32(Request.Form["DropDownList2"]);
        else
            requestedPage = Convert.ToInt32(Request.QueryString["CurrentPage"]);
        int currentPage = requestedPage;
        if (currentPage <= 0)
            currentPage = 1;

        DataTable dt = null;     
        if(!string.IsNullOrEmpty(this.TxtSearchTitle.Text))
        {
             if(this.DropDownList1.SelectedIndex==0)
             {
                  // Single quotes are doubled so the search text stays inside the quoted LIKE
                  // literal; any search jumps back to page 1.
                  dt = bll.GetAll(UserInfo.UserID, " and c.title like '%" + this.TxtSearchTitle.Text.Replace("'", "''") + "%'  order by CreateTime desc");
                   currentPage=1;
             }
             else
             {
                 dt = bll.GetAll(UserInfo.UserID, " and c.GenerAlID=" + DataConverter.CLng(this.TxtSearchTitle.Text) + "   order by CreateTime desc");
                 currentPage = 1;
             }

        }
        else
        {
            dt = bll.GetAll(UserInfo.UserID, "order by CreateTime desc");
       
        }
        
        // An empty table stands in for a null result, so binding and the row count still work.
        if (dt == null)
        {
            dt = new DataTable();
        }

        PagedDataSource ObjPage = new PagedDataSource();
        ObjPage.DataSource = dt.DefaultView;
        ObjPage.AllowPaging = true;
        ObjPage.PageSize = 20;
        // PagedDataSource counts pages from 0, while currentPage counts from 1.
        ObjPage.CurrentPageIndex = currentPage - 1;
        Egv.DataSource = ObjPage;
        Egv.DataKeyNames = new string[] { "GeneralID" };

        Egv.DataBind();
        this.Allnum.Text = dt.DefaultView.Count.ToString();                 //记录数目
  
        int pagecount = ObjPage.PageCount;                                   //总页数
        int pagenumber = ObjPage.CurrentPageIndex;                          //当前页码
        int uppage = currentPage - 1;
        int nextpage = currentPage + 1;
        // For example, 45 rows give PageCount 3. On page 3 the next link stays at 3 and Downpage
        // is disabled; on page 1 uppage becomes 0 and Nextpage, which carries the previous-page
        // link, is disabled.
        if (pagecount <= currentPage)
        {
            nextpage = pagecount;
            this.Downpage.Enabled = false;
        }
        else
        {
            this.Downpage.Enabled = true;
        }

        if (uppage <= 0)
        {
            uppage = 0;
            this.Nextpage.Enabled = false;
        }
        else
        {
            this.Nextpage.Enabled = true;
        }
        // The first-page link uses Currentpage=0, which the rule above turns into page 1.
        this.Toppage.Text = "<a href=?Currentpage=0&ID=" + this.ViewState["m_ItemID"] + ">首页</a>";
        this.Nextpage.Text = "<a href=?Currentpage=" + uppage.ToString() + "&ID=" + this.ViewState["m_ItemID"] + ">上一页</a>";
        this.Downpage.Text = "<a href=?Currentpage=" + nextpage.ToString() + "&ID=" + this.ViewState["m_ItemID"] + ">下一页</a>";
        this.Endpage.Text = "<a href=?Currentpage=" + pagecount.ToString() + "&ID=" + this.ViewState["m_ItemID"] + ">尾页</a>";
        this.Nowpage.Text = currentPage.ToString();                             //当前页码
        this.PageSize.Text = pagecount.ToString();                              //总页数
        this.pagess.Text = ObjPage.PageSize.ToString();                         //页大小


        //DropDownList2的页码选择
        DropDownList2.Items.Clear();
        // The list gets one item per page, numbered from 1. A requested page within range is
        // selected at index requestedPage - 1, so page 3 of 5 selects index 2.
        for (int i = 1; i <= pagecount; i++)
        {
            this.DropDownList2.Items.Add(i.ToString());
        }
        if (requestedPage <= this.DropDownList2.Items.Count)
        {
            this.DropDownList2.SelectedIndex = requestedPage - 1;
        }
        else
            this.DropDownList2.SelectedIndex = 0;
    }

    #endregion
    /// <summary>
    /// 批量删除
    /// </summary>
    protected void btnDeleteAll_Click(object sender, EventArgs e)
    {
        // Deletes every checked row by its GeneralID data key through B_Article.Delete, then
        // rebinds.
        for (int i = 0; i <= Egv.Rows.Count - 1; i++)
        {
            CheckBox chkSel = (CheckBox)Egv.Rows[i].FindControl("chkSel");
            if (chkSel.Checked)
            {
                int ItemID = Convert.ToInt32(Egv.DataKeys[i].Value);
                bll.Delete(ItemID);
            }
        }
        RepNodeBind();
    }


    #region  数据处理
      
		
	/// <summary>
    /// 处理时间
    /// </summary>
    public string getTime(object obj)
    {
        // A null value gives an empty string; any other value is formatted as a year-month-day
        // date.
        if (obj != null)
        {
            return Convert.ToDateTime(obj).ToString("yyyy-MM-dd");
        }
        return "";
    }



    /// <summary>
    ///获得文档的链接  
	/// </summary>
    public string GetUrl(string infoid)
    {
        int id = DataConverter.CLng(infoid);
        return "/Content.aspx?ItemID=" + id;
    }

	
	 /// <summary>
    /// 状态
    /// </summary>
    public string GetStatus(object obj)
    {
        // Only a status of 10 gives the winning label; every other value gives the other label.
        int sta = Convert.ToInt16(obj);
        if (sta != 10)
        {
            return "未中标";
        }
        else
        {
            return "中标";
        }
    }
    /// <summary>
    ///获得文档名
    /// </summary>
    public string GetTitle(string id)
    {
        int generalID = Convert.ToInt32(id);
        // Looks up the title of the given GeneralID in the ZL_C_Article table.
        return bll.GetTitle(generalID, "ZL_C_Article");
    }
    public string getString(string paramName)
    {
        // Returns an empty string when the form field is missing or empty.
        if (Request.Form[paramName] != null && Request.Form[paramName].Length > 0)
            return Request.Form[paramName].ToString();
        return "";
    }
    #endregion



    protected void Btn_Search_Click(object sender, EventArgs e)
    {
        // Unlike the content list page, this search rebinds even when the search box is empty,
        // which restores the unfiltered list.
        RepNodeBind();
    }
    protected void DropDownList2_SelectedIndexChanged(object sender, EventArgs e)
    {
        
    }
    protected void Egv_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Adds hover colours to data rows only.
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            e.Row.Attributes.Add("onmouseover", "this.style.backgroundColor='#def2dd'");
            e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor='#f6fdf6'");

        }
    }





}
