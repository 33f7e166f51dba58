<%@ Page language="c#" Inherits="groupware.ikisaki" AutoEventWireup="false" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8"><title>行き先</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="top.aspx">トップ</asp:HyperLink><br>
<asp:DropDownList id="DropDownList1" runat="server" AutoPostBack="True" /> <asp:DropDownList id="DropDownList3" runat="server" Visible="False" /><br>
<asp:Table id="Table2" runat="server" EnableViewState="False" BorderWidth="1" GridLines="Both"><asp:TableRow><asp:TableCell>名前</asp:TableCell><asp:TableCell>状態</asp:TableCell><asp:TableCell>備考</asp:TableCell><asp:TableCell>携帯</asp:TableCell></asp:TableRow></asp:Table>
<asp:DropDownList id="DropDownList2" runat="server" /> 備考 <asp:TextBox id="TextBox1" runat="server" /> <asp:Button id="Button1" runat="server" Text="変更" />
</form>
</body>
</html>
