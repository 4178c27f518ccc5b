<%@ Page Language="C#" Inherits="User_Content_IRelease" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>信息发布中心</title></head>
<body>
    <h2><asp:Label ID="LblSiteName" runat="server" /> - 信息发布中心</h2>
    <iframe src="ReleaseNodeTree.aspx" name="main_left" width="220" height="600"></iframe>
    <iframe src="ReleaseManager.aspx" name="main_right" width="900" height="600"></iframe>
</body>
</html>
