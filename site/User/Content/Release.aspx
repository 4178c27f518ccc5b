<%@ Page Language="C#" Inherits="User_Content_Release" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>批量添加</title></head>
<body>
<form id="form1" runat="server">
    <asp:HiddenField ID="HiddenField1" runat="server" />
    <asp:HiddenField ID="HiddenField2" runat="server" />
    <asp:HiddenField ID="HiddenField3" runat="server" />
    <asp:HiddenField ID="HiddenField4" runat="server" />
    <table border="1" id="fields">
        <tr><th>选择</th><th>字段</th><th>批量</th></tr>
        <asp:Repeater ID="Repeater1" runat="server"><ItemTemplate>
        <tr><td><asp:CheckBox ID="CheckBox1" runat="server" /></td><td><%# Eval("FieldAlias") %></td><td><%# GetIslotsize(Eval("Islotsize").ToString()) %></td></tr>
        </ItemTemplate></asp:Repeater>
    </table>
    <p><asp:CheckBox ID="CheckBox2" runat="server" Text="全选" AutoPostBack="true" OnCheckedChanged="CheckBox2_CheckedChanged" /></p>
    <table border="1" id="rows"><asp:Literal ID="ModelHtml" runat="server" /></table>
    <p><asp:Button ID="Button1" runat="server" Text="批量添加" OnClick="Button1_Click" /></p>
</form>
</body>
</html>
