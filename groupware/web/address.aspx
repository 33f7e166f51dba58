<%@ Page language="c#" Inherits="groupware.address" AutoEventWireup="false" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8"><title>アドレス帳</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="top.aspx">トップ</asp:HyperLink> <asp:HyperLink id="HyperLink2" runat="server" NavigateUrl="address.aspx?gyou=zen">全件</asp:HyperLink> <asp:Label id="Label1" runat="server" /><br>
<asp:DropDownList id="DropDownList1" runat="server" AutoPostBack="True" />
<asp:HyperLink id="HyperLink3" runat="server">あ</asp:HyperLink> <asp:HyperLink id="HyperLink4" runat="server">か</asp:HyperLink> <asp:HyperLink id="HyperLink5" runat="server">さ</asp:HyperLink> <asp:HyperLink id="HyperLink6" runat="server">た</asp:HyperLink> <asp:HyperLink id="HyperLink7" runat="server">な</asp:HyperLink> <asp:HyperLink id="HyperLink8" runat="server">は</asp:HyperLink> <asp:HyperLink id="HyperLink9" runat="server">ま</asp:HyperLink> <asp:HyperLink id="HyperLink10" runat="server">や</asp:HyperLink> <asp:HyperLink id="HyperLink11" runat="server">ら</asp:HyperLink> <asp:HyperLink id="HyperLink12" runat="server">わ</asp:HyperLink> <asp:HyperLink id="HyperLink13" runat="server">他</asp:HyperLink> <asp:HyperLink id="HyperLink14" runat="server">全</asp:HyperLink><br>
<asp:Table id="Table2" runat="server" EnableViewState="False" BorderWidth="1" GridLines="Both"></asp:Table>
</form>
</body>
</html>
