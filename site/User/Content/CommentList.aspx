<%@ Page Language="C#" Inherits="User_Content_CommentList" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>竞标管理</title></head>
<body>
<form id="form1" runat="server">
    <asp:HiddenField ID="HdnItemID" runat="server" />
    <asp:HiddenField ID="HdnTitle" runat="server" />
    <p>共 <asp:Label ID="Label1" runat="server" /> 条竞标，支持 <asp:Label ID="Label2" runat="server" /> 条，反对 <asp:Label ID="Label3" runat="server" /> 条</p>
    <table border="1" id="bids">
        <tr><th>选择</th><th>竞标人</th><th>观点</th><th>内容</th><th>附件</th><th>时间</th><th>中标</th></tr>
        <asp:Repeater ID="Repeater1" runat="server" OnItemCommand="Repeater1_ItemCommand"><ItemTemplate>
        <tr><td><asp:CheckBox ID="chkSel" runat="server" Enabled='<%# IsHimself(Eval("UserID")) %>' />
                <asp:TextBox ID="txtCommentID" runat="server" Text='<%# Eval("CommentID") %>' style="display:none" /></td>
            <td><%# GetUserName(Eval("UserID").ToString()) %></td><td><%# GetPK(Eval("PK").ToString()) %></td><td><%# Eval("Contents") %></td>
            <td><%# GetFJ(Eval("Files").ToString()) %>
                <asp:Button ID="BtnUpload" runat="server" Text="下载" CommandName="upload" CommandArgument='<%# Eval("Files") %>' Visible='<%# Eval("Files").ToString() != "" %>' /></td>
            <td><%# Eval("CommentTime") %></td><td><%# GetImg(Eval("Status").ToString()) %></td></tr>
        </ItemTemplate></asp:Repeater>
    </table>
    <p><asp:CheckBox ID="CheckBox2" runat="server" Text="全选" AutoPostBack="true" OnCheckedChanged="CheckBox2_CheckedChanged" />
       <asp:Button ID="Button2" runat="server" Text="选为中标" OnClick="Button2_Click" /></p>
    <p>共 <asp:Label ID="Allnum" runat="server" /> 条 <asp:Label ID="Toppage" runat="server" /> <asp:Label ID="Nextpage" runat="server" />
    <asp:Label ID="Downpage" runat="server" /> <asp:Label ID="Endpage" runat="server" />
    第 <asp:Label ID="Nowpage" runat="server" />/<asp:Label ID="PageSize" runat="server" /> 页，每页 <asp:Label ID="pagess" runat="server" /> 条
    转到 <asp:DropDownList ID="DropDownList1" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropDownList1_SelectedIndexChanged" /> 页</p>
</form>
</body>
</html>
