<%@ Page language="c#" Inherits="groupware.kairanbansyousai" AutoEventWireup="false" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8"><title>回覧板</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="top.aspx">トップ</asp:HyperLink> <asp:HyperLink id="HyperLink2" runat="server" NavigateUrl="kairanban.aspx">回覧板</asp:HyperLink><br>
<asp:Table id="Table2" runat="server" EnableViewState="False" BorderWidth="1" GridLines="Both"><asp:TableRow><asp:TableCell></asp:TableCell><asp:TableCell></asp:TableCell></asp:TableRow><asp:TableRow><asp:TableCell></asp:TableCell></asp:TableRow><asp:TableRow><asp:TableCell></asp:TableCell></asp:TableRow></asp:Table>
<asp:Table id="Table3" runat="server" EnableViewState="False" BorderWidth="1" GridLines="Both"><asp:TableRow><asp:TableCell>宛先</asp:TableCell><asp:TableCell>確認</asp:TableCell><asp:TableCell>備考</asp:TableCell></asp:TableRow></asp:Table>
<asp:Table id="Table4" runat="server" EnableViewState="False"></asp:Table>
<asp:Label id="Label1" runat="server">備考</asp:Label> <asp:TextBox id="TextBox1" runat="server" />
<asp:Button id="Button1" runat="server" Text="確認" />
</form>
</body>
</html>
