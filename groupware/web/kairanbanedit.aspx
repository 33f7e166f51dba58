<%@ Page language="c#" Inherits="groupware.kairanbanedit" AutoEventWireup="false" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8"><title>回覧板の編集</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="top.aspx">トップ</asp:HyperLink> <asp:HyperLink id="HyperLink2" runat="server" NavigateUrl="kairanban.aspx">回覧板</asp:HyperLink><br>
<asp:Label id="Label1" runat="server">回覧板</asp:Label>
<asp:Table id="Table2" runat="server" EnableViewState="False" BorderWidth="1" GridLines="Both"><asp:TableRow><asp:TableCell></asp:TableCell><asp:TableCell></asp:TableCell></asp:TableRow><asp:TableRow><asp:TableCell></asp:TableCell></asp:TableRow><asp:TableRow><asp:TableCell></asp:TableCell></asp:TableRow></asp:Table>
<asp:Label id="Label2" runat="server">宛先</asp:Label>
<asp:Table id="Table3" runat="server" EnableViewState="False" BorderWidth="1" GridLines="Both"><asp:TableRow><asp:TableCell>宛先</asp:TableCell><asp:TableCell>確認</asp:TableCell><asp:TableCell>備考</asp:TableCell></asp:TableRow></asp:Table>
<asp:Table id="Table4" runat="server" EnableViewState="False"></asp:Table>
<asp:Label id="Label3" runat="server">宛先の追加</asp:Label>
<asp:DropDownList id="DropDownList1" runat="server" AutoPostBack="True" /> <asp:DropDownList id="DropDownList2" runat="server" /> <asp:DropDownList id="DropDownList3" runat="server" Visible="False" />
<asp:Button id="Button1" runat="server" Text="追加" /><br>
<asp:Label id="Label4" runat="server">グループの追加</asp:Label> <asp:DropDownList id="DropDownList4" runat="server" />
<asp:Button id="Button2" runat="server" Text="追加" /><br>
<asp:Button id="Button3" runat="server" Text="回覧板を削除" />
</form>
</body>
</html>
