<%@ Page Language="C#" Inherits="User_Content_MyProduct" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>我的商品</title></head>
<body>
<form id="form1" runat="server">
    <p><asp:Label ID="lblAddContent" runat="server" /></p>
    <asp:HiddenField ID="HiddenField1" runat="server" />
    <asp:HiddenField ID="HiddenField2" runat="server" />
    <p><asp:DropDownList ID="DropDownList1" runat="server">
           <asp:ListItem Value="0" Text="全部" /><asp:ListItem Value="1" Text="待审核" /><asp:ListItem Value="2" Text="已审核" />
       </asp:DropDownList>
       <asp:TextBox ID="TxtSearchTitle" runat="server" /> <asp:Button ID="Btn_Search" runat="server" Text="搜索" OnClick="Btn_Search_Click" /></p>
    <asp:GridView ID="Egv" runat="server" AutoGenerateColumns="false" DataKeyNames="ID" AllowPaging="true" PageSize="20" EmptyDataText="没有任何商品"
        OnRowCommand="Lnk_Click" OnPageIndexChanging="Egv_PageIndexChanging">
        <Columns>
            <asp:TemplateField HeaderText="选择"><ItemTemplate><asp:CheckBox ID="chkSel" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField HeaderText="ID" DataField="ID" />
            <asp:TemplateField HeaderText="标题"><ItemTemplate><a href="<%# GetUrl(Eval("ID").ToString()) %>" target="_blank"><%# Eval("Proname") %></a></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="状态"><ItemTemplate><%# GetStatus(Eval("Istrue").ToString()) %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="已生成"><ItemTemplate><%# GetCteate(Eval("MakeHtml").ToString()) %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="操作"><ItemTemplate>
                <asp:Button ID="BtnEdit" runat="server" Text="修改" CommandName="Edit" CommandArgument='<%# Eval("ID") %>' />
                <asp:Button ID="BtnDel" runat="server" Text="删除" CommandName="Del" CommandArgument='<%# Eval("ID") %>' Visible='<%# ChkStatus(Eval("Istrue").ToString()) %>' />
            </ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <p><asp:CheckBox ID="CheckBox2" runat="server" Text="全选" AutoPostBack="true" OnCheckedChanged="CheckBox2_CheckedChanged" />
       <asp:Button ID="btnDeleteAll" runat="server" Text="批量删除" OnClick="btnDeleteAll_Click" /></p>
</form>
</body>
</html>
