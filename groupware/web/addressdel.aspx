<%@ Page language="c#" Inherits="groupware.addressdel" AutoEventWireup="false" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8"><title>アドレスの削除</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="address.aspx">アドレス帳</asp:HyperLink><br>
<asp:Label id="Label1" runat="server" /> <asp:Label id="Label2" runat="server" /><br>
<asp:Button id="Button1" runat="server" Text="削除" />
</form>
</body>
</html>
