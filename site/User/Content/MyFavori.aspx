<%@ Page Language="C#" Inherits="EvreTix.WebSite.User.Content.MyFavori" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>我的收藏夹</title></head>
<body>
<form id="form1" runat="server">
    <h3><asp:Label ID="LblSiteName" runat="server" /> - 我的收藏夹</h3>
    <p><asp:TextBox ID="TxtSearchTitle" runat="server" /> <asp:Button ID="Button1" runat="server" Text="搜索" OnClick="Button1_Click" /></p>
    <div id="noconten" runat="server">您还没有收藏任何内容。</div>
    <div id="cont" runat="server">
    <asp:GridView ID="Egv" runat="server" AutoGenerateColumns="false" DataKeyNames="FavoriteID" OnRowCommand="Lnk_Click">
        <Columns>
            <asp:TemplateField HeaderText="选择"><ItemTemplate><asp:CheckBox ID="chkSel" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="标题"><ItemTemplate><a href="/Content.aspx?ItemID=<%# Eval("InfoID") %>" target="_blank"><%# Eval("Title") %></a></ItemTemplate></asp:TemplateField>
            <asp:BoundField HeaderText="收藏时间" DataField="FavoriteTime" />
            <asp:TemplateField HeaderText="操作"><ItemTemplate>
                <asp:Button ID="BtnDel" runat="server" Text="删除" CommandName="Del" CommandArgument='<%# Eval("FavoriteID") %>' />
            </ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <p><asp:CheckBox ID="CheckBox2" runat="server" Text="全选" AutoPostBack="true" OnCheckedChanged="CheckBox2_CheckedChanged" />
       <asp:Button ID="Button2" runat="server" Text="批量删除" OnClick="btnDeleteAll_Click" /></p>
    <p>共 <asp:Label ID="Allnum" runat="server" /> 条 <asp:Label ID="Toppage" runat="server" /> <asp:Label ID="Nextpage" runat="server" />
    <asp:Label ID="Downpage" runat="server" /> <asp:Label ID="Endpage" runat="server" />
    第 <asp:Label ID="Nowpage" runat="server" />/<asp:Label ID="PageSize" runat="server" /> 页，
    每页 <asp:TextBox ID="txtPage" runat="server" Width="30" AutoPostBack="true" OnTextChanged="txtPage_TextChanged" /> 条，
    转到 <asp:DropDownList ID="DropDownList1" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropDownList1_SelectedIndexChanged" /> 页</p>
    </div>
</form>
</body>
</html>
