/*
 * Lists the entries the logged-in user has submitted across all publication tables and lets the
 * user delete one of them. A menu=del request first deletes the row with the given ID from the
 * table of the given publication, limited to rows whose PubUserName is the current user. Repeater1
 * is bound to all publication definitions on every request. On first load only, the user's rows
 * from each definition's table are copied into a twelve-column string table and passed to
 * Page_list for ten-row paging. The Get* helpers turn raw column values into labels and links for
 * the page markup.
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

public partial class User_ManagePub : System.Web.UI.Page
{
    B_ModelField fll = new B_ModelField();
    B_User user = new B_User();
    B_Pub pub = new B_Pub();
    B_Node bn = new B_Node();
    B_Model bm = new B_Model();
    private int Pid;
    private int CurrentPageNum;
    private string Name = "";
    private string TableName = "";
    B_Pub pll = new B_Pub();

    /// <summary>
    /// Kept in ViewState so the value survives postbacks, and converted through DataConverter.CLng
    /// on every read.
    /// </summary>
    public int NodeID
    {
        get { return DataConverter.CLng(ViewState["nodeid"]); }
        set { ViewState["nodeid"] = value; }
    }

    public string PubTable
    {
        // Appending an empty string turns a missing ViewState entry into "" instead of null.
        get { return ViewState["table"] + ""; }
        set { ViewState["table"] = value; }
    }

    /// <summary>
    /// Converts the id with DataConverter.CLng, loads that publication definition and returns its
    /// PubName.
    /// </summary>
    public string GetPubInfo(string pubsid)
    {
        M_Pub ModuleInfo;
        int PubSID = DataConverter.CLng(pubsid);
        ModuleInfo = pll.GetSelect(PubSID);
        return ModuleInfo.PubName;
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request.QueryString["menu"] != null && Request.QueryString["menu"].ToString() == "del")
        {
            user.CheckIsLogin();
            M_UserInfo delUser = user.GetLogin();
            int id = DataConverter.CLng(Request.QueryString["id"]);
            string sid = Request.QueryString["pubid"];
            M_Pub pmodel = pll.GetSelect(DataConverter.CLng(sid));
            // The filter ties the delete to the user's own rows: the ID is an integer turned back
            // into text, and each single quote in the user name is doubled so it stays inside the
            // SQL literal, e.g. O'Neil becomes O''Neil.
            pll.DeleteModel(pmodel.PubTableName, "ID='" + id.ToString() + "' and PubUserName='" + (delUser.UserName + "").Replace("'", "''") + "'");
        }
        string pubid = "0";
        if (Request.QueryString["pubID"] != null)
        {
            pubid = Request.QueryString["pubID"];
        }
        // The definition list is rebound on every request, postbacks included, while the entry
        // list below is built only on first load.
        DataTable ModuleInfos = pll.Select_All();
        Repeater1.DataSource = ModuleInfos;
        Repeater1.DataBind();
        LblSiteName.Text = SiteConfig.SiteInfo.SiteName;
        if (!Page.IsPostBack)
        {
            user.CheckIsLogin();
            M_UserInfo mu = user.GetLogin();
            DataTable pubD = null;
            // A pubID of "0", or none at all, means every publication definition; any other value
            // reads only the definition with that id.
            if (pubid != "0")
            {
                M_Pub ModuleInfo;
                int pubsid = DataConverter.CLng(pubid);
                ModuleInfo = pll.GetSelect(pubsid);
                pubD = pub.Select_Where("pubID=" + pubsid + "", "*", "");
            }
            else
            {
                pubD = pub.Select_All();
            }
            // Every value is copied as text, so rows gathered from several publication tables
            // share the one schema that Repeater2 binds against.
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("ID", typeof(string)));
            dt.Columns.Add(new DataColumn("Pubupid", typeof(string)));
            dt.Columns.Add(new DataColumn("PubUserName", typeof(string)));
            dt.Columns.Add(new DataColumn("PubUserID", typeof(string)));
            dt.Columns.Add(new DataColumn("PubContentid", typeof(string)));
            dt.Columns.Add(new DataColumn("Parentid", typeof(string)));
            dt.Columns.Add(new DataColumn("PubIP", typeof(string)));
            dt.Columns.Add(new DataColumn("Pubnum", typeof(string)));
            dt.Columns.Add(new DataColumn("Pubstart", typeof(string)));
            dt.Columns.Add(new DataColumn("PubTitle", typeof(string)));
            dt.Columns.Add(new DataColumn("PubContent", typeof(string)));
            dt.Columns.Add(new DataColumn("PubAddTime", typeof(string)));

            for (int i = 0; i < pubD.Rows.Count; i++)
            {
                // Definitions whose Pubid is not positive are skipped. PubTable is overwritten on
                // each pass, so after the loop it holds the table name of the last definition
                // processed.
                if (DataConverter.CLng(pubD.Rows[i]["Pubid"]) > 0)
                {
                    PubTable = pubD.Rows[i]["PubTableName"].ToString();
                    // Reads only the rows whose PubUserName is the logged-in user, with the same
                    // quote doubling as the delete; a null result adds nothing.
                    DataTable dtT = fll.SelectTableName(PubTable, "PubUserName='" + (mu.UserName + "").Replace("'", "''") + "'");
                    if (dtT != null)
                    {
                        for (int j = 0; j < dtT.Rows.Count; j++)
                        {
                            DataRow dr = dt.NewRow();
                            dr[0] = dtT.Rows[j]["ID"].ToString();
                            dr[1] = dtT.Rows[j]["Pubupid"].ToString();
                            dr[2] = dtT.Rows[j]["PubUserName"].ToString();
                            dr[3] = dtT.Rows[j]["PubUserID"].ToString();
                            dr[4] = dtT.Rows[j]["PubContentid"].ToString();
                            dr[5] = dtT.Rows[j]["Parentid"].ToString();
                            dr[6] = dtT.Rows[j]["PubIP"].ToString();
                            dr[7] = dtT.Rows[j]["Pubnum"].ToString();
                            dr[8] = dtT.Rows[j]["Pubstart"].ToString();
                            dr[9] = dtT.Rows[j]["PubTitle"].ToString();
                            dr[10] = dtT.Rows[j]["PubContent"].ToString();
                            dr[11] = dtT.Rows[j]["PubAddTime"].ToString();
                            dt.Rows.Add(dr);
                        }
                    }
                }

            }
            if (dt != null)
            {
                Page_list(dt, "");
            }

        }

    }


    private void RepNodeBind(DataTable dt)
    {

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
    /// Returns the delete text for every status except 99 (approved), and null for approved entries
    /// so no delete text is shown.
    /// </summary>
    public string GetIsDe(string status)
    {
        int sta = DataConverter.CLng(status);
        if (sta != 99)
        {
            return "删除";
        }
        else
        {
            return null;
        }
    }
    protected string GetLink(string id)
    {
        return "<a href='ShowPubList.aspx?ID=" + id + "'>预览</a>";
    }
    /// <summary>
    /// Pages the table ten rows at a time into Repeater2 and fills the pager labels. The page
    /// number comes from the posted DropDownList1 value, or else from the CurrentPage query value.
    /// Convert.ToInt32 gives 0 for a missing value and throws on non-numeric text. Any number at or
    /// below 0 becomes page 1.
    /// </summary>
    public void Page_list(DataTable Cll, string order)
    {

        string pubid = "0";
        if (Request.QueryString["pubID"] != null)
        {
            pubid = HttpUtility.UrlEncode(Request.QueryString["pubID"]);
        }
        int currpage = 0;
        if (Request.Form["DropDownList1"] != null)
        {
            currpage = Convert.ToInt32(Request.Form["DropDownList1"]);
        }
        else
        {

            currpage = Convert.ToInt32(Request.QueryString["CurrentPage"]);
        }
        if (currpage <= 0) currpage = 1;
        PagedDataSource objPds1 = new PagedDataSource();
        Cll.DefaultView.Sort = order;
        objPds1.DataSource = Cll.DefaultView;
        objPds1.AllowPaging = true;
        objPds1.PageSize = 10;//默认一页10条
        objPds1.CurrentPageIndex = currpage - 1;
        Repeater2.DataSource = objPds1;
        Repeater2.DataBind();
        Allnum.Text = Cll.DefaultView.Count.ToString();//总信息数
        int allpagenum = objPds1.PageCount;//总页数
        int getcurpagenum = objPds1.CurrentPageIndex;//当前页数
        int prepage = currpage - 1;//上一页
        int nextpage = currpage + 1;//下一页
        int lastpage = allpagenum;
        // Trace: 25 rows give 3 pages. On page 3, nextpage stays 3 and Downpage is disabled. On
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
        // The first-page link passes Currentpage=0, which the clamp above turns into page 1.
        Toppage.Text = "<a href=?Currentpage=0&pubID=" + pubid + ">首页</a>";
        Nextpage.Text = "<a href=?Currentpage=" + prepage.ToString() + "&pubID=" + pubid + ">上一页</a>";
        Downpage.Text = "<a href=?Currentpage=" + nextpage.ToString() + "&pubID=" + pubid + ">下一页</a>";
        Endpage.Text = "<a href=?Currentpage=" + lastpage.ToString() + "&pubID=" + pubid + ">尾页</a>";
        Nowpage.Text = currpage.ToString();
        PageSize.Text = allpagenum.ToString();
        pagess.Text = objPds1.PageSize.ToString();


    }
}
