<%@ Page Language="C#" Inherits="User_Content_MyCommentList" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>我的竞标</title></head>
<body>
<form id="form1" runat="server">
    <h3><asp:Label ID="LblSiteName" runat="server" /> - 我的竞标</h3>
    <p><asp:DropDownList ID="DropDownList1" runat="server">
           <asp:ListItem Value="0" Text="按标题" /><asp:ListItem Value="1" Text="按ID" />
       </asp:DropDownList>
       <asp:TextBox ID="TxtSearchTitle" runat="server" /> <asp:Button ID="Btn_Search" runat="server" Text="搜索" OnClick="Btn_Search_Click" /></p>
    <asp:GridView ID="Egv" runat="server" AutoGenerateColumns="false" DataKeyNames="GeneralID" EmptyDataText="没有竞标" OnRowDataBound="Egv_RowDataBound">
        <Columns>
            <asp:TemplateField HeaderText="选择"><ItemTemplate><asp:CheckBox ID="chkSel" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField HeaderText="ID" DataField="GeneralID" />
            <asp:TemplateField HeaderText="标题"><ItemTemplate><a href="<%# GetUrl(Eval("GeneralID").ToString()) %>" target="_blank"><%# GetTitle(Eval("GeneralID").ToString()) %></a></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="时间"><ItemTemplate><%# getTime(Eval("CommentTime")) %></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="状态"><ItemTemplate><%# GetStatus(Eval("Status")) %></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <p><asp:Button ID="btnDeleteAll" runat="server" Text="批量删除" OnClick="btnDeleteAll_Click" /></p>
    <p>共 <asp:Label ID="Allnum" runat="server" /> 条 <asp:Label ID="Toppage" runat="server" /> <asp:Label ID="Nextpage" runat="server" />
    <asp:Label ID="Downpage" runat="server" /> <asp:Label ID="Endpage" runat="server" />
    第 <asp:Label ID="Nowpage" runat="server" />/<asp:Label ID="PageSize" runat="server" /> 页，每页 <asp:Label ID="pagess" runat="server" /> 条
    <asp:DropDownList ID="DropDownList2" runat="server" OnSelectedIndexChanged="DropDownList2_SelectedIndexChanged" /></p>
</form>
</body>
</html>
