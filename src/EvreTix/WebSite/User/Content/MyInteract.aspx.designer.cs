//控件字段，与页面标记中的 ID 对应

namespace EvreTix.WebSite.User.Content
{
    public partial class MyContentpage
    {
        protected global::System.Web.UI.WebControls.Label lblAddContent;
        protected global::System.Web.UI.WebControls.HiddenField HiddenField1;
        protected global::System.Web.UI.WebControls.HiddenField HiddenField2;
        protected global::System.Web.UI.WebControls.HiddenField HiddenField3;
        protected global::System.Web.UI.WebControls.DropDownList DropDownList1;
        protected global::System.Web.UI.WebControls.TextBox TxtSearchTitle;
        protected global::System.Web.UI.WebControls.GridView Egv;
        protected global::System.Web.UI.WebControls.CheckBox CheckBox2;
    }
}
