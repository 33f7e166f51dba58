<%@ Page language="c#" Inherits="groupware.mdenwamemo" AutoEventWireup="false" %>
<%@ Register TagPrefix="mobile" Namespace="System.Web.UI.MobileControls" Assembly="MobileControlsStandIn" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8"><title>伝言メモ</title></head>
<body>
<mobile:Form id="Form1" runat="server">
<mobile:TextView id="TextView1" runat="server" />
<a href="mtop.aspx">戻る</a>
</mobile:Form>
</body>
</html>
