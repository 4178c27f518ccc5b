//控件字段，与页面标记中的 ID 对应

public partial class User_Content_Release
{
    protected global::System.Web.UI.WebControls.Repeater Repeater1;
    protected global::System.Web.UI.WebControls.CheckBox CheckBox2;
    protected global::System.Web.UI.WebControls.Literal ModelHtml;
    protected global::System.Web.UI.WebControls.HiddenField HiddenField1;
    protected global::System.Web.UI.WebControls.HiddenField HiddenField2;
    protected global::System.Web.UI.WebControls.HiddenField HiddenField3;
    protected global::System.Web.UI.WebControls.HiddenField HiddenField4;
}
