//控件字段，与页面标记中的 ID 对应

public partial class User_Pub
{
    protected global::System.Web.UI.WebControls.Label LblSiteName;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.DropDownList DropDownList1;
    protected global::System.Web.UI.WebControls.TextBox TxtSearchTitle;
    protected global::System.Web.UI.WebControls.GridView Egv;
}
