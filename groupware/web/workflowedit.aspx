<%@ Page language="c#" Inherits="groupware.workflowedit" AutoEventWireup="false" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8"><title>申請書の編集</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:HyperLink id="HyperLink1" runat="server" NavigateUrl="top.aspx">トップ</asp:HyperLink> <asp:HyperLink id="HyperLink2" runat="server" NavigateUrl="workflow.aspx">ワークフロー</asp:HyperLink><br>
<asp:Table id="Table2" runat="server" EnableViewState="False" BorderWidth="1" GridLines="Both"><asp:TableRow><asp:TableCell></asp:TableCell><asp:TableCell></asp:TableCell></asp:TableRow><asp:TableRow><asp:TableCell></asp:TableCell></asp:TableRow><asp:TableRow><asp:TableCell></asp:TableCell></asp:TableRow></asp:Table>
承認者
<asp:Table id="Table3" runat="server" EnableViewState="False" BorderWidth="1" GridLines="Both"><asp:TableRow><asp:TableCell>承認者</asp:TableCell><asp:TableCell>状態</asp:TableCell><asp:TableCell>備考</asp:TableCell></asp:TableRow></asp:Table>
<asp:Table id="Table4" runat="server" EnableViewState="False"></asp:Table>
<asp:Label id="Label3" runat="server">承認者の追加</asp:Label>
<asp:DropDownList id="DropDownList1" runat="server" AutoPostBack="True" /> <asp:DropDownList id="DropDownList2" runat="server" /> <asp:DropDownList id="DropDownList3" runat="server" Visible="False" />
<asp:Button id="Button1" runat="server" Text="追加" /><br>
<asp:Label id="Label4" runat="server" />
<asp:Button id="Button3" runat="server" Text="申請書を削除" />
</form>
</body>
</html>
