<%@ Page language="c#" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8"><title>Groupware</title></head>
<body>
<a href="schedulemonth.aspx">スケジュール</a><br>
<a href="schedulegroup.aspx">グループスケジュール</a><br>
<a href="ikisaki.aspx">行き先</a><br>
<a href="keiziban.aspx">掲示板</a><br>
<a href="kairanban.aspx">回覧板</a><br>
<a href="workflow.aspx">ワークフロー</a><br>
<a href="address.aspx">アドレス帳</a><br>
<a href="timecard.aspx">タイムカード</a>
</body>
</html>
