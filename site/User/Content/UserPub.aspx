<%@ Page Language="C#" Inherits="User_Pub" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>互动信息</title></head>
<body>
<form id="form1" runat="server">
    <h3><asp:Label ID="LblSiteName" runat="server" /> - 互动信息</h3>
    <p><asp:Label ID="Label1" runat="server" /></p>
    <p><asp:LinkButton ID="LinkButton1" runat="server" Text="我发布的" OnClick="LinkButton1_Click" />
       <asp:LinkButton ID="LinkButton4" runat="server" Text="我参与的" OnClick="LinkButton4_Click" /></p>
    <p><asp:DropDownList ID="DropDownList1" runat="server">
           <asp:ListItem Value="0" Text="全部" /><asp:ListItem Value="1" Text="待审核" /><asp:ListItem Value="2" Text="已审核" /><asp:ListItem Value="3" Text="退档" />
       </asp:DropDownList>
       <asp:TextBox ID="TxtSearchTitle" runat="server" /> <asp:Button ID="Btn_Search" runat="server" Text="搜索" OnClick="Btn_Search_Click" /></p>
    <asp:GridView ID="Egv" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="20" EmptyDataText="没有任何信息"
        OnRowCommand="Lnk_Click" OnPageIndexChanging="Egv_PageIndexChanging">
        <Columns>
            <asp:BoundField HeaderText="ID" DataField="GeneralID" />
            <asp:TemplateField HeaderText="标题"><ItemTemplate><a href="<%# GetUrl(Eval("GeneralID").ToString()) %>" target="_blank"><%# Eval("Title") %></a></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="状态"><ItemTemplate><%# GetStatus(Eval("Status").ToString()) %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="操作"><ItemTemplate>
                <%# GetLink(Eval("GeneralID").ToString()) %>
                <asp:Button ID="BtnEdit" runat="server" Text="修改" CommandName="Edit" CommandArgument='<%# Eval("GeneralID") %>' Visible='<%# GetVisible(Eval("GeneralID").ToString()) %>' />
                <asp:Button ID="BtnDel" runat="server" Text='<%# GetIsDe(Eval("Status").ToString()) %>' CommandName="Del" CommandArgument='<%# Eval("GeneralID") %>' Visible='<%# GetIsDe(Eval("Status").ToString()) != null %>' />
            </ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
</form>
</body>
</html>
