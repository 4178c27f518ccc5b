<%@ Page Language="C#" Inherits="EvreTix.WebSite.User.Content.AddContentpage" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>添加内容</title></head>
<body>
<form id="form1" runat="server">
    <h3><asp:Label ID="Label1" runat="server" /></h3>
    <p>栏目：<asp:Label ID="Label2" runat="server" /></p>
    <asp:HiddenField ID="HdnNode" runat="server" />
    <asp:HiddenField ID="HdnModel" runat="server" />
    <table width="100%">
        <tr><td width="100px">标题<span style="color:Red">*</span></td><td><asp:TextBox ID="txtTitle" runat="server" Width="400" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtTitle" ErrorMessage="标题不能为空" EnableClientScript="false" /></td></tr>
        <tr><td>关键字</td><td><asp:TextBox ID="TxtTagKey" runat="server" Width="400" />（多个用逗号分隔）</td></tr>
        <tr><td>图片地址</td><td><asp:TextBox ID="FilePicPath" runat="server" Width="400" /></td></tr>
    </table>
    <asp:Literal ID="ModelHtml" runat="server" />
    <p><asp:Button ID="EBtnSubmit" runat="server" Text="添加" OnClick="EBtnSubmit_Click" /></p>
</form>
</body>
</html>
