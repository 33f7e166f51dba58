<%@ Page language="c#" Inherits="groupware.keiziban" AutoEventWireup="false" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8"><title>掲示板</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="top.aspx">トップ</asp:HyperLink> <asp:HyperLink id="HyperLink2" runat="server" NavigateUrl="keiziban.aspx?old=1">過去のテーマ</asp:HyperLink><br>
<asp:Table id="Table2" runat="server" EnableViewState="False" BorderWidth="1" GridLines="Both"><asp:TableRow><asp:TableCell>テーマ</asp:TableCell><asp:TableCell>最終投稿者</asp:TableCell><asp:TableCell>最終投稿日時</asp:TableCell><asp:TableCell>投稿数</asp:TableCell></asp:TableRow></asp:Table>
新しいテーマ <asp:TextBox id="TextBox1" runat="server" /> <asp:Button id="Button1" runat="server" Text="作成" />
</form>
</body>
</html>
