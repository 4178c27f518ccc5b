//控件字段，与页面标记中的 ID 对应

public partial class User_Content_ReleaseManager
{
    protected global::System.Web.UI.WebControls.HiddenField HiddenField1;
    protected global::System.Web.UI.WebControls.HiddenField HiddenField2;
    protected global::System.Web.UI.WebControls.HiddenField HiddenField3;
    protected global::System.Web.UI.WebControls.GridView Egv;
    protected global::System.Web.UI.WebControls.Label Allnum;
    protected global::System.Web.UI.WebControls.Label Toppage;
    protected global::System.Web.UI.WebControls.Label Nextpage;
    protected global::System.Web.UI.WebControls.Label Downpage;
    protected global::System.Web.UI.WebControls.Label Endpage;
    protected global::System.Web.UI.WebControls.Label Nowpage;
    protected global::System.Web.UI.WebControls.Label PageSize;
    protected global::System.Web.UI.WebControls.Label pagess;
    protected global::System.Web.UI.WebControls.DropDownList DropDownList1;
}
