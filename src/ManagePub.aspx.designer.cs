//控件字段，与页面标记中的 ID 对应

public partial class User_ManagePub
{
    protected global::System.Web.UI.WebControls.Label LblSiteName;
    protected global::System.Web.UI.WebControls.Repeater Repeater1;
    protected global::System.Web.UI.WebControls.Repeater Repeater2;
    protected global::System.Web.UI.WebControls.Label Allnum;
    protected global::System.Web.UI.WebControls.Label Toppage;
    protected global::System.Web.UI.WebControls.Label Nextpage;
    protected global::System.Web.UI.WebControls.Label Downpage;
    protected global::System.Web.UI.WebControls.Label Endpage;
    protected global::System.Web.UI.WebControls.Label Nowpage;
    protected global::System.Web.UI.WebControls.Label PageSize;
    protected global::System.Web.UI.WebControls.Label pagess;
}
