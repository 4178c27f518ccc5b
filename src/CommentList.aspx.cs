/*
 * Shows a paged list of the comments on one content item chosen by the ID query string, with
 * counts, and lets the user check comments and record them as the item's bid result. On the first
 * request Page_Load stores the item ID and title in hidden fields and ViewState, then RepBind
 * queries the comments and Bind pages them 20 per page into Repeater1 and builds navigation links.
 * Button2_Click gathers the checked comment IDs with GetIds, updates those comments, rebuilds the
 * bid record in UpdateBid and rebinds. The public helpers turn single row values into display
 * text.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EvreTix.BLL;
using EvreTix.Common;
using EvreTix.Model;
using EvreTix.Components;
using System.Text;

//评议
public class User_Content_CommentList : System.Web.UI.Page
{
    protected Label Label1;
    protected Label Label2;
    protected Label Label3;
    protected Repeater Repeater1;
    protected Label Allnum;
    protected Label Toppage;
    protected Label Nextpage;
    protected Label Downpage;
    protected Label Endpage;
    protected Label Nowpage;
    protected Label PageSize;
    protected Label pagess;
    protected DropDownList DropDownList1;
    protected HiddenField HdnItemID;
    protected HiddenField HdnTitle;
    protected CheckBox CheckBox2;
    protected Button Button2;
    protected HtmlForm form1;
    /// <summary>
    /// Set only on the first request; on postbacks a new page instance leaves it 0, so later code
    /// reads the item from HdnItemID or ViewState instead.
    /// </summary>
    private int m_ItemID;
    private int m_PageID;
    private string m_Title;
    protected bool istrue;
    /// <summary>
    /// Logged-in user, loaded lazily; IsHimself compares row user IDs against it.
    /// </summary>
    private M_UserInfo muser;
    private B_Bider biderBll = new B_Bider();
    private B_Content bll = new B_Content();
    private B_Comment bcomment = new B_Comment();
    private B_User buser = new B_User();
    private B_Permission pll = new B_Permission();
    private M_UserInfo UserInfo = new M_UserInfo();
    protected B_Sensitivity sll = new B_Sensitivity();
    protected B_Node bnode = new B_Node();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            buser.CheckIsLogin();
            UserInfo = buser.GetLogin();
            // A missing or empty ID gives item 0.
            m_ItemID = string.IsNullOrEmpty(Request.QueryString["ID"]) ? 0 : DataConverter.CLng(Request.QueryString["ID"]);
            // Bind's link URLs and the drop-down redirect read the ID from ViewState, because
            // m_ItemID is not kept across postbacks.
            ViewState["m_ItemID"] = m_ItemID;
            HdnItemID.Value = m_ItemID.ToString();
            m_Title = bll.GetCommonData(m_ItemID).Title;
            // The title is kept in a hidden field so RepBind can run the same query on a postback.
            HdnTitle.Value = m_Title;
            RepBind();
        }
        // Runs on postbacks too, so muser is set whenever the page handles an event.
        if (muser == null) { muser = buser.GetLogin(); }
    }
    private void RepBind()
    {
        // Reads the hidden fields rather than m_ItemID, so the rebind after Button2_Click still
        // gets the right item.
        int itemID = Convert.ToInt32(HdnItemID.Value);
        string title = HdnTitle.Value;
        DataTable otherDataT = bcomment.SeachComment_ByIDTitle(itemID, title);
        Label1.Text = otherDataT.Rows.Count.ToString();
        // Label2 and Label3 hold the counts for the true and false values of the pk flag.
        Label2.Text = bcomment.GetComment_CountIDTitlePK(itemID, title, true).ToString();
        Label3.Text = bcomment.GetComment_CountIDTitlePK(itemID, title, false).ToString();
        if (otherDataT != null)
        {
            Bind(otherDataT);
        }
    }
    protected void CheckBox2_CheckedChanged(object sender, EventArgs e)
    {
        // Select-all: a row box ends up checked only when the master box is checked and that row
        // box is visible and enabled; every other row box is cleared.
        for (int i = 0; i <= Repeater1.Items.Count - 1; i++)
        {
            CheckBox check = (CheckBox)Repeater1.Items[i].FindControl("chkSel");
            if (CheckBox2.Checked && (check.Visible) && (check.Enabled))
            {
                check.Checked = true;
            }
            else
            {
                check.Checked = false;
            }
        }
    }
    /// <summary>
    /// 拿到被选中的评论当中指定的textBox的字符串数据
    /// </summary>
    /// <param name="name">text的ID号</param>
    /// <returns></returns>
    private string GetIds(string name)
    {
        // Builds " id1,id2 ": a leading space, each checked row's text followed by a comma, then
        // the last character dropped and a space added. Rows 5 and 8 checked give " 5,8," then "
        // 5,8" then " 5,8 ". With none checked, " " loses its only character and becomes " ",
        // which Button2_Click treats as empty.
        string strIDs = " ";
        TextBox text=null;
        string strIDs1 = " ";    //获取没有被选中的评论的文本txt
        for (int i = 0; i <= Repeater1.Items.Count - 1; i++)
        {
            text = (TextBox)Repeater1.Items[i].FindControl(name);
            CheckBox check = (CheckBox)Repeater1.Items[i].FindControl("chkSel");
            if (check.Checked)
            {
                strIDs += text.Text;
                strIDs += ",";
            }
            else { strIDs1 += text.Text; }
        }
        strIDs = strIDs.Substring(0, strIDs.Length - 1);
        strIDs += " ";

        return strIDs;
    }
    /// <summary>
    /// Same format as GetIds, but over every row's txtID box whatever its check state.
    /// </summary>
    private string GetAllIds()
    {
        string strIDs = " ";
        TextBox text=null;
        for (int i = 0; i <= Repeater1.Items.Count - 1; i++)
        {
            text = (TextBox)Repeater1.Items[i].FindControl("txtID");
            CheckBox check = (CheckBox)Repeater1.Items[i].FindControl("chkSel");
            strIDs += text.Text;
            strIDs += ",";
        }
        strIDs = strIDs.Substring(0, strIDs.Length - 1);
        strIDs += " ";
        return strIDs;
    }

    private void Bind(DataTable dt)
    {
        int currentPage;
        int requestPage;
        // The posted drop-down value wins; otherwise the page number comes from the query string,
        // where a missing value converts to 0. QueryString lookup ignores case, so the Currentpage
        // links match this key.
        if (Request.Form["DropDownList1"] != null)
        {
            requestPage = Convert.ToInt32(Request.Form["DropDownList1"]);
        }
        else
        {
            requestPage = Convert.ToInt32(Request.QueryString["CurrentPage"]);
        }
        currentPage = requestPage;
        // Zero or negative becomes page 1, so the first-page link with Currentpage=0 shows page 1.
        if (currentPage <= 0) currentPage = 1;
        PagedDataSource objPds = new PagedDataSource();
        objPds.DataSource = dt.DefaultView;
        objPds.AllowPaging = true;
        objPds.PageSize = 20;
        objPds.CurrentPageIndex = currentPage - 1;  //pds里的页标是从0开始的 
        this.Repeater1.DataSource = objPds;
        this.Repeater1.DataBind();
        this.Allnum.Text = dt.DefaultView.Count.ToString();
        int totalPageCount = objPds.PageCount;      //总页数
        int currIndex = objPds.CurrentPageIndex;
        // Previous, next and last page numbers. With 45 rows there are 3 pages: on page 3 the next
        // link is clamped to 3 and Downpage is disabled; on page 1 the previous link is 0 and
        // Nextpage is disabled. Nextpage carries the previous-page link and Downpage the next-page
        // link.
        int theDown = currentPage - 1, theNext = currentPage + 1, theEnd = totalPageCount;
        if (totalPageCount <= currentPage)
        {
            theNext = totalPageCount;
            Downpage.Enabled = false;
        }
        else
        {
            Downpage.Enabled = true;
        }
        if (theDown <= 0)
        {
            theDown = 0;
            Nextpage.Enabled = false;
        }
        else
        {
            Nextpage.Enabled = true;
        }
        this.Toppage.Text = "<a href=?Currentpage=0" + "&ID=" + ViewState["m_ItemID"] + ">首页</a>";
        this.Nextpage.Text = "<a href=?Currentpage=" + theDown.ToString() + "&ID=" + ViewState["m_ItemID"] + ">上一页</a>";
        this.Downpage.Text = "<a href=?Currentpage=" + theNext.ToString() + "&ID=" + ViewState["m_ItemID"] + ">下一页</a>";
        this.Endpage.Text = "<a href=?Currentpage=" + theEnd.ToString() + "&ID=" + ViewState["m_ItemID"] + ">尾页</a>";
        this.Nowpage.Text = currentPage.ToString();
        this.PageSize.Text = totalPageCount.ToString();
        this.pagess.Text = objPds.PageSize.ToString();
        if (!this.Page.IsPostBack)
        {
            // Page numbers are added only on the first request; view state keeps the items on
            // postbacks, so they are not added twice.
            for (int i = 1; i <= totalPageCount; i++)
            {
                this.DropDownList1.Items.Add(i.ToString());
            }
        }
        // Uses the raw requested number, not the clamped currentPage.
        this.DropDownList1.SelectedValue = requestPage.ToString();
    }
    public string GetUserName(string uid)
    {
        try
        {
            // Any failure in the lookup or conversion yields an empty name.
            return buser.SeachByID(DataConverter.CLng(uid)).UserName;
        }
        catch
        {
            return "";
        }
    }
    public string GetPK(string pk)
    {
        // A true pk value gives the support text; anything else gives the oppose text.
        if (DataConverter.CBool(pk))
        {
            return "我支持";
        }
        return "我反对";
    }
    public string GetFJ(string files)
    {
        //根据路径生成目标URL
        if ((files != null) && (files != ""))
        {
            // The stored relative path is joined to the configured site URL; a null or empty path
            // gives no link.
            return "<a href='" + SiteConfig.SiteInfo.SiteUrl + "/" + files + "' target='_blank' >附件下载</a>";
        }
        return "";
    }
    // 下载按钮
    protected void Repeater1_ItemCommand(object sender, RepeaterCommandEventArgs e)
    {
        string downFilePath = e.CommandArgument.ToString();
        if (e.CommandName == "upload")
        {
            // The file name sent to the browser is the part after the last slash; a path with no
            // slash sends nothing.
            int index = downFilePath.LastIndexOf("/");
            if (index != -1)
            {
                string savePath = Server.MapPath("/" + downFilePath);
                string fileName = downFilePath.Substring(index + 1);
                Response.ContentType = "application/octet-stream";
                Response.AddHeader("Content-Disposition", "attachment;filename=" + fileName);
                Response.TransmitFile(savePath);
                // Ends the response so that no page markup follows the file bytes.
                Response.End();
            }

        }
    }
    protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Redirects as a GET so Bind reads the chosen page from the query string.
        Response.Redirect("CommentList.aspx?Currentpage=" + DropDownList1.SelectedValue + "&ID=" + ViewState["m_ItemID"]);
    }

    //如果中标则显示图片
    public string GetImg(string status)
    {
        // Status "10" is the same winning status that UpdateBid queries for.
        if (status == "10")
        {
            return "<img src='../../App_Themes/UserThem/images/bid.jpg' alt='中标' />";
        }
        else
        {
            return "";
        }
    }
    //过滤'重复的评分人'
    public string getUserID(string[] arrs)
    {
        // On the first pair of equal values at different positions, copies the array without
        // element i and recurses; once no duplicates remain, joins the values with "|". Later
        // copies are the ones kept: ["3","5","3",""] drops index 0 and gives "5|3|". A trailing
        // empty element from Split survives, so the result ends in "|". A null array gives "".
        string result = "";
        if (arrs != null)
        {
            for (int i = 0; i < arrs.Length; i++)
            {
                for (int j = 0; j < arrs.Length; j++)
                {
                    //发现重复的
                    if ((i != j) && (arrs[i] == arrs[j]))
                    {
                        string[] news = new string[arrs.Length - 1];
                        //将i前面的用户存储
                        for (int k = 0; k < news.Length; k++)
                        {
                            if (k < i)
                            {
                                news[k] = arrs[k];
                            }
                            else
                            {
                                news[k] = arrs[k + 1];
                            }
                        }
                        return getUserID(news);
                    }
                }
            }
            for (int i = 0; i < arrs.Length; i++)
            {
                result = result + arrs[i].ToString() + "|";
            }
            result = result.Substring(0, result.Length - 1);
        }
        return result;
    }
    protected void Button2_Click(object sender, EventArgs e)
    {
        // Only-space output from GetIds means no row was checked.
        string ids = GetIds("txtCommentID");
        if (ids.Trim().Length == 0)
        {
            return;
        }
        // Comments are updated first so UpdateBid's status-10 query sees them, then the list is
        // rebound to show the change.
        bcomment.UpdateByCIDs(ids);
        UpdateBid();
        RepBind();
    }
    /// <summary>
    /// 判断选中的评分用户是不是自己
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public bool IsHimself(object obj)
    {
        // Returns false only when obj equals the logged-in user's ID; a null obj or no login
        // returns true.
        bool fa = true;
        if (muser == null) { muser = buser.GetLogin(); }
        if ((obj != null) && (muser!=null) && (Convert.ToInt32(obj) == muser.UserID))
        {
            fa = false;
        }
        return fa;
    }

    /// <summary>
    /// 中标模块团队插入获取前台供应商名称
    /// </summary>
    public void UpdateBid()
    {
        // This local B_Bider hides the page's B_Content field of the same name for the rest of the
        // method.
        B_Bider bll = new B_Bider();
        M_Bider model = new M_Bider();
        model.GeneralID =DataConverter.CLng(HdnItemID.Value);
        //能插入中标的评论
        StringBuilder commentUser = new StringBuilder();
        // Comments on this item whose status is 10.
        DataTable dt = bcomment.SeachCommentByGeneralID(model.GeneralID,10);
        if (dt!=null && dt.Rows.Count > 0)
        {
            string uid = "";
            if (dt.Rows.Count > 1)
            {
                // Several winners start as type 2. User IDs 7 and 7 give "7|7|", split to
                // ["7","7",""], deduplicated to "7|"; a single pipe resets the type to 1 and the
                // trimmed uid is "7". IDs 7 and 9 keep two pipes, stay type 2 and give "7|9".
                model.Type = 2;   //代表涉嫌围标
                //选出多个中标的
                foreach (DataRow dr in dt.Rows)
                {
                    commentUser.Append(dr["userID"].ToString() + "|");
                }
                string[] arrs = commentUser.ToString().Split('|');
                uid = getUserID(arrs);
                if (uid.LastIndexOf('|') == uid.IndexOf('|'))
                {
                    model.Type = 1;
                }
                uid = uid.Substring(0, uid.Length - 1);
                model.CID = uid;
                model.WidID = uid;
            }
            else
            {
                model.Type = 1;   //代表正常中标
                model.CID = dt.Rows[0]["userID"].ToString();
                model.WidID = model.CID;
            }
            model.Check = 0;

            B_Content contentBll = new B_Content();
            // UID is the user whose name matches the content's Inputer; it stays 0 when the
            // content or that user is not found.
            M_CommonData common = contentBll.GetCommonData(model.GeneralID);
            if (common != null)
            {
                string userName = common.Inputer;
                B_User userBll = new B_User();
                DataTable userDT = userBll.GetUserName(userName);
                if (userDT != null && userDT.Rows.Count > 0)
                {
                    model.UID = Convert.ToInt32(userDT.Rows[0]["userId"]);
                }
                else
                {
                    model.UID = 0;
                }
            }
            else
            {
                model.UID = 0;
            }
            //如果存在则修改
            int id = bll.findBider(model.GeneralID);// 返回中标数据
            //判断添加类型是update还是add
            if (id > 0)
            {
                model.ID = id;
                bll.Update(model);
                return;
            }
            
            bll.Add(model);
            return;

        }
        //如果需要中标的评论id插入不进数据库，移除原有的中标文章
        bll.DeleteByGeneralID(model.GeneralID);
    }
}
