<%@ Page language="c#" Inherits="groupware.mtop" AutoEventWireup="false" %>
<%@ Register TagPrefix="mobile" Namespace="System.Web.UI.MobileControls" Assembly="MobileControlsStandIn" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8"><title>トップ</title></head>
<body>
<mobile:Form id="Form1" runat="server">
<mobile:TextView id="TextView1" runat="server" />
<mobile:Link id="Link2" runat="server" NavigateUrl="mscheduleweek.aspx" Text="週間予定" /><br>
<mobile:Link id="Link3" runat="server" NavigateUrl="mtodo.aspx" Text="ToDo" /><br>
<mobile:Link id="Link4" runat="server" NavigateUrl="mdenwamemo.aspx" Text="伝言メモ" /><br>
<mobile:Link id="Link5" runat="server" NavigateUrl="mikisaki.aspx" Text="行き先" />
</mobile:Form>
</body>
</html>
