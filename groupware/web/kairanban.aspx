<%@ Page language="c#" Inherits="groupware.kairanban" AutoEventWireup="false" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8"><title>回覧板</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="top.aspx">トップ</asp:HyperLink> <asp:HyperLink id="HyperLink2" runat="server" NavigateUrl="kairanban.aspx?old=1">確認済みの回覧板</asp:HyperLink><br>
<asp:Label id="Label3" runat="server">届いた回覧板</asp:Label>
<asp:Table id="Table3" runat="server" EnableViewState="False" BorderWidth="1" GridLines="Both"><asp:TableRow><asp:TableCell>題名</asp:TableCell><asp:TableCell>確認</asp:TableCell><asp:TableCell>差出人</asp:TableCell><asp:TableCell>日時</asp:TableCell></asp:TableRow></asp:Table>
<asp:Label id="Label2" runat="server">作成した回覧板</asp:Label>
<asp:Table id="Table4" runat="server" EnableViewState="False" BorderWidth="1" GridLines="Both"><asp:TableRow><asp:TableCell>題名</asp:TableCell><asp:TableCell>確認/宛先</asp:TableCell><asp:TableCell>日時</asp:TableCell></asp:TableRow></asp:Table>
<asp:Table id="Table2" runat="server" EnableViewState="False"></asp:Table>
<asp:Label id="Label1" runat="server">題名</asp:Label> <asp:TextBox id="TextBox1" runat="server" /><br>
内容 <asp:TextBox id="TextBox2" runat="server" TextMode="MultiLine" /> <asp:Button id="Button1" runat="server" Text="作成" />
</form>
</body>
</html>
