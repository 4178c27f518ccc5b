<%@ Page Language="C#" Inherits="User_Content_ReleaseNodeTree" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>栏目</title></head>
<body>
<form id="form1" runat="server">
    <asp:TreeView ID="tvNav" runat="server" />
</form>
</body>
</html>
