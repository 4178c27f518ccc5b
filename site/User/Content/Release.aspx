<%@ Page Language="C#" Inherits="User_Content_Release" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>批量添加</title>
<script type="text/javascript">
    //批量表格：加一行、减最后一行（至少留一行），HiddenField1 记行数；图片悬停
    function addRow() {
        var body = document.getElementById("maintr"), n = body.rows.length;
        var tr = body.rows[n - 1].cloneNode(true), inputs = tr.getElementsByTagName("input");
        tr.cells[0].innerHTML = n + 1;
        for (var i = 0; i < inputs.length; i++) {
            inputs[i].id = inputs[i].name = inputs[i].name.replace(/^txt_\d+_/, "txt_" + n + "_");
            inputs[i].value = "";
        }
        body.appendChild(tr);
        document.getElementById("HiddenField1").value = n + 1;
    }
    function delRow() {
        var body = document.getElementById("maintr");
        if (body.rows.length > 1) {
            body.deleteRow(body.rows.length - 1);
            document.getElementById("HiddenField1").value = body.rows.length;
        }
    }
    function OverImg(img) { img.style.opacity = "0.6"; img.style.cursor = "pointer"; }
    function OutImg(img) { img.style.opacity = ""; img.style.cursor = ""; }
</script>
</head>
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
