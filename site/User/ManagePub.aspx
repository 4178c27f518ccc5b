<%@ Page Language="C#" Inherits="User_ManagePub" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>我的互动</title></head>
<body>
<form id="form1" runat="server">
    <h3><asp:Label ID="LblSiteName" runat="server" /> - 我的互动</h3>
    <p><a href="ManagePub.aspx">全部</a>
    <asp:Repeater ID="Repeater1" runat="server"><ItemTemplate>
        | <a href="ManagePub.aspx?pubID=<%# Eval("Pubid") %>"><%# Eval("PubName") %></a>
    </ItemTemplate></asp:Repeater></p>
    <table border="1" id="records">
        <tr><th>ID</th><th>互动</th><th>标题</th><th>内容</th><th>时间</th><th>操作</th></tr>
        <asp:Repeater ID="Repeater2" runat="server"><ItemTemplate>
        <tr><td><%# Eval("ID") %></td><td><%# GetPubInfo(Eval("Pubupid").ToString()) %></td><td><%# Eval("PubTitle") %></td>
            <td><%# Eval("PubContent") %></td><td><%# Eval("PubAddTime") %></td>
            <td><a href="ManagePub.aspx?menu=del&id=<%# Eval("ID") %>&pubid=<%# Eval("Pubupid") %>">删除</a></td></tr>
        </ItemTemplate></asp:Repeater>
    </table>
    <p>共 <asp:Label ID="Allnum" runat="server" /> 条 <asp:Label ID="Toppage" runat="server" /> <asp:Label ID="Nextpage" runat="server" />
    <asp:Label ID="Downpage" runat="server" /> <asp:Label ID="Endpage" runat="server" />
    第 <asp:Label ID="Nowpage" runat="server" />/<asp:Label ID="PageSize" runat="server" /> 页，每页 <asp:Label ID="pagess" runat="server" /> 条</p>
</form>
</body>
</html>
