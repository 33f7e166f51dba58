<%@ Page language="c#" Inherits="groupware.mlogin" AutoEventWireup="false" %>
<%@ Register TagPrefix="mobile" Namespace="System.Web.UI.MobileControls" Assembly="MobileControlsStandIn" %>
<html>
<body>
<mobile:Form id="Form1" runat="server">
	<mobile:Label id="Label1" runat="server">ユーザーID</mobile:Label>
	<mobile:TextBox id="TextBox1" runat="server" />
	<mobile:Label id="Label2" runat="server">パスワード</mobile:Label>
	<mobile:TextBox id="TextBox2" runat="server" TextMode="Password" />
	<mobile:Command id="Command1" runat="server" Text="ログイン" />
	<mobile:Label id="Label3" runat="server" />
</mobile:Form>
</body>
</html>
