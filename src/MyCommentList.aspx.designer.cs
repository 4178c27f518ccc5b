//控件字段，与页面标记中的 ID 对应

public partial class User_Content_MyCommentList
{
    protected global::System.Web.UI.WebControls.Label LblSiteName;
    protected global::System.Web.UI.WebControls.DropDownList DropDownList1;
    protected global::System.Web.UI.WebControls.TextBox TxtSearchTitle;
    protected global::System.Web.UI.WebControls.GridView Egv;
    protected global::System.Web.UI.WebControls.Label Allnum;
    protected global::System.Web.UI.WebControls.Label Toppage;
    protected global::System.Web.UI.WebControls.Label Nextpage;
    protected global::System.Web.UI.WebControls.Label Downpage;
    protected global::System.Web.UI.WebControls.Label Endpage;
    protected global::System.Web.UI.WebControls.Label Nowpage;
    protected global::System.Web.UI.WebControls.Label PageSize;
    protected global::System.Web.UI.WebControls.Label pagess;
    protected global::System.Web.UI.WebControls.DropDownList DropDownList2;
}
