<%@ Page language="c#" Inherits="groupware.login" AutoEventWireup="false" %>
<html>
<head><title>ログイン</title></head>
<body>
<form id="Form1" method="post" runat="server">
	<asp:Label id="Label1" runat="server">ユーザーID</asp:Label>
	<asp:TextBox id="TextBox1" runat="server" /><br>
	<asp:Label id="Label2" runat="server">パスワード</asp:Label>
	<asp:TextBox id="TextBox2" runat="server" TextMode="Password" /><br>
	<asp:Button id="Button1" runat="server" Text="ログイン" /><br>
	<asp:Label id="Label3" runat="server" ForeColor="Red" />
</form>
</body>
</html>
