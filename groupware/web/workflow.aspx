<%@ Page language="c#" Inherits="groupware.workflow" AutoEventWireup="false" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8"><title>ワークフロー</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="top.aspx">トップ</asp:HyperLink> <asp:HyperLink id="HyperLink2" runat="server" NavigateUrl="workflow.aspx?old=1">判定済みの申請書</asp:HyperLink><br>
<asp:Label id="Label3" runat="server">判定待ちの申請書</asp:Label>
<asp:Table id="Table3" runat="server" EnableViewState="False" BorderWidth="1" GridLines="Both"><asp:TableRow><asp:TableCell>題名</asp:TableCell><asp:TableCell>状態</asp:TableCell><asp:TableCell>申請者</asp:TableCell><asp:TableCell>日時</asp:TableCell></asp:TableRow></asp:Table>
申請した申請書
<asp:Table id="Table4" runat="server" EnableViewState="False" BorderWidth="1" GridLines="Both"><asp:TableRow><asp:TableCell>題名</asp:TableCell><asp:TableCell>状態</asp:TableCell><asp:TableCell>日時</asp:TableCell></asp:TableRow></asp:Table>
<asp:Table id="Table2" runat="server" EnableViewState="False"></asp:Table>
<asp:Label id="Label1" runat="server">題名</asp:Label> <asp:TextBox id="TextBox1" runat="server" /><br>
<asp:Label id="Label2" runat="server">内容</asp:Label> <asp:TextBox id="TextBox2" runat="server" TextMode="MultiLine" />
<asp:Button id="Button1" runat="server" Text="申請" />
</form>
</body>
</html>
