<%@ Page Language="C#" Inherits="User_Left" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>会员菜单</title></head>
<body>
    <ul>
        <li><a href="Content/IRelease.aspx" target="_top">信息发布</a></li>
        <li><a href="Content/MyCommentList.aspx" target="main_right">我的竞标</a></li>
        <li><a href="Content/MyFavite_Shop.aspx" target="main_right">我的收藏</a></li>
        <li><a href="ManagePub.aspx" target="main_right">我的互动</a></li>
        <li><asp:Literal ID="lt_src" runat="server" /></li>
    </ul>
</body>
</html>
