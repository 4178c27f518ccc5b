<%@ Application Language="C#" %>
<script runat="server">
    //首次启动时创建数据库
    void Application_Start(object sender, EventArgs e)
    {
        EvreTix.Common.SqlHelper.ExecuteScalar("SELECT 1");
    }
</script>
