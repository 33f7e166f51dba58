<%@ Page language="c#" Inherits="groupware.keizibanres" AutoEventWireup="false" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8"><title>掲示板</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="top.aspx">トップ</asp:HyperLink> <asp:HyperLink id="Hyperlink2" runat="server" NavigateUrl="keiziban.aspx">テーマ一覧</asp:HyperLink><br>
<asp:Table id="Table2" runat="server" EnableViewState="False" BorderWidth="0"><asp:TableRow><asp:TableCell></asp:TableCell></asp:TableRow></asp:Table>
<asp:TextBox id="TextBox1" runat="server" TextMode="MultiLine" /> <asp:Button id="Button1" runat="server" Text="投稿" />
<asp:Button id="Button2" runat="server" Text="テーマを削除" Visible="False" />
</form>
</body>
</html>
