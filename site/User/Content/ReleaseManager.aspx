<%@ Page Language="C#" Inherits="User_Content_ReleaseManager" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>信息管理</title></head>
<body>
<form id="form1" runat="server">
    <asp:HiddenField ID="HiddenField1" runat="server" />
    <asp:HiddenField ID="HiddenField2" runat="server" />
    <asp:HiddenField ID="HiddenField3" runat="server" />
    <asp:GridView ID="Egv" runat="server" AutoGenerateColumns="false" DataKeyNames="GeneralID" EmptyDataText="没有任何信息"
        OnRowCommand="Lnk_Click" OnRowDataBound="Egv_RowDataBound" OnPageIndexChanging="Egv_PageIndexChanging">
        <Columns>
            <asp:BoundField HeaderText="ID" DataField="GeneralID" />
            <asp:TemplateField HeaderText="标题"><ItemTemplate><a href="<%# GetUrl(Eval("GeneralID").ToString()) %>" target="_blank"><%# Eval("Title") %></a></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="状态"><ItemTemplate><%# GetStatus(Eval("Status").ToString()) %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="已生成"><ItemTemplate><%# GetCteate(Eval("IsCreate").ToString()) %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="竞标"><ItemTemplate><%# GetRelease(Eval("GeneralID").ToString(), Eval("Title").ToString()) %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="操作"><ItemTemplate>
                <asp:Button ID="BtnEdit" runat="server" Text="修改" CommandName="Edit" CommandArgument='<%# Eval("GeneralID") %>' Visible='<%# ChkStatus(Eval("Status").ToString()) %>' />
                <asp:Button ID="BtnDel" runat="server" Text="删除" CommandName="Del" CommandArgument='<%# Eval("GeneralID") %>' Visible='<%# GetIsDe(Eval("Status").ToString()) %>' />
            </ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <p>共 <asp:Label ID="Allnum" runat="server" /> 条 <asp:Label ID="Toppage" runat="server" /> <asp:Label ID="Nextpage" runat="server" />
    <asp:Label ID="Downpage" runat="server" /> <asp:Label ID="Endpage" runat="server" />
    第 <asp:Label ID="Nowpage" runat="server" />/<asp:Label ID="PageSize" runat="server" /> 页，每页 <asp:Label ID="pagess" runat="server" /> 条
    转到 <asp:DropDownList ID="DropDownList1" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropDownList1_SelectedIndexChanged" /> 页</p>
</form>
</body>
</html>
