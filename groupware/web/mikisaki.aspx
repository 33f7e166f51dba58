<%@ Page language="c#" Inherits="groupware.mikisaki" AutoEventWireup="false" %>
<%@ Register TagPrefix="mobile" Namespace="System.Web.UI.MobileControls" Assembly="MobileControlsStandIn" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8"><title>行き先</title></head>
<body>
<mobile:Form id="Form1" runat="server">
<mobile:TextView id="TextView1" runat="server" EnableViewState="False" />
<mobile:TextBox id="TextBox1" runat="server" />
<mobile:Command id="Command1" runat="server" Text="変更" />
<a href="mtop.aspx">戻る</a>
</mobile:Form>
</body>
</html>
