<%@ Page Language="C#" %>
<%-- 新闻列表：newsadd.aspx 保存后回到这里，列出该栏目（pid）下的新闻 --%>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        AdminCs.CheckLoginState();
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>新闻列表</title></head>
<body>
<form id="form1" runat="server">
    <a href="newsadd.aspx?pid=<%= Server.UrlEncode(Request.QueryString["pid"]) %>">添加新闻</a>
    <asp:GridView ID="GridView1" runat="server" DataSourceID="NewsSource" AutoGenerateColumns="false" DataKeyNames="id">
        <Columns>
            <asp:BoundField DataField="id" HeaderText="ID" />
            <asp:HyperLinkField DataTextField="title" HeaderText="标题" DataNavigateUrlFields="id,parent_id" DataNavigateUrlFormatString="newsadd.aspx?id={0}&pid={1}" />
            <asp:BoundField DataField="addtime" HeaderText="时间" />
        </Columns>
    </asp:GridView>
    <asp:SqlDataSource ID="NewsSource" runat="server" ConnectionString="<%$ ConnectionStrings:connection %>"
        SelectCommand="select id, parent_id, title, addtime from news where parent_id=@pid order by id desc">
        <SelectParameters>
            <asp:QueryStringParameter Name="pid" QueryStringField="pid" Type="Int32" DefaultValue="0" />
        </SelectParameters>
    </asp:SqlDataSource>
</form>
</body>
</html>
