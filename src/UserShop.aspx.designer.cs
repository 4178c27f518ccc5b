//控件字段，与页面标记中的 ID 对应

public partial class User_Content_MyFavite_UserShop
{
    protected global::System.Web.UI.WebControls.Label LblSiteName;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl noconten;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl cont;
    protected global::System.Web.UI.WebControls.GridView Egv;
    protected global::System.Web.UI.WebControls.Label Allnum;
    protected global::System.Web.UI.WebControls.Label Toppage;
    protected global::System.Web.UI.WebControls.Label Nextpage;
    protected global::System.Web.UI.WebControls.Label Downpage;
    protected global::System.Web.UI.WebControls.Label Endpage;
    protected global::System.Web.UI.WebControls.Label Nowpage;
    protected global::System.Web.UI.WebControls.Label PageSize;
    protected global::System.Web.UI.WebControls.TextBox txtPage;
    protected global::System.Web.UI.WebControls.DropDownList DropDownList1;
    protected global::System.Web.UI.WebControls.CheckBox CheckBox2;
    protected global::System.Web.UI.WebControls.TextBox TxtSearchTitle;
}
