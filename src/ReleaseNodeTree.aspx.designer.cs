//控件字段，与页面标记中的 ID 对应

public partial class User_Content_ReleaseNodeTree
{
    protected global::System.Web.UI.WebControls.TreeView tvNav;
}
