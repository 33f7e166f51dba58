/*
 * Drives the PC pages for whereabouts, the bulletin board, circulars and workflow through Browser
 * sessions logged in as the seeded users. Each test checks both the rendered tables and the
 * database rows behind them. As, Count and Link come from SchedulePagesTests, and Servers.Sql
 * seeds or reads rows as the database owner. Being in the "servers" collection, these tests share
 * one running site and database with the other page tests, so rows one test leaves stay visible to
 * the rest.
 */
using System;
using System.Linq;
using Xunit;
using static Groupware.Tests.SchedulePagesTests;

namespace Groupware.Tests
{
	// The PC pages over HTTP by which users reach each other: whereabouts, bulletin board, circulars, workflow.
	[Collection("servers")]
	public class CommunicationPagesTests
	{
		[Fact]
		public void WhereaboutsOfTheGroupNoGroupAndEveryoneAndARemark()
		{
			// Seeds a phone number so the whereabouts table can be checked for it.
			Servers.Sql("UPDATE tb_User SET Keitai = '090-1111-2222' WHERE UserID = 'suzuki'");
			var b = As("yamada", "pass1");
			b.Get("ikisaki.aspx");
			Assert.Contains("090-1111-2222", b.Text("Table2"));
			Assert.Equal(new[] { "山田太郎", "鈴木花子" }, b.Options("DropDownList2"));
			// Naming DropDownList1 as __EVENTTARGET makes the post read as that list's change
			// rather than a button click, so the page rebuilds DropDownList2 for the chosen group.
			b.Post("__EVENTTARGET=DropDownList1", "DropDownList1=無所属");
			Assert.Contains("佐藤次郎", b.Options("DropDownList2"));
			Assert.DoesNotContain("鈴木花子", b.Options("DropDownList2"));
			b.Post("__EVENTTARGET=DropDownList1", "DropDownList1=全員");
			var names = new[] { "佐藤次郎", "山田太郎", "鈴木花子" };
			// Filtering the list by names.Contains keeps the list's own order, so this checks both
			// that all three users appear and the order they appear in.
			Assert.Equal(names, b.Options("DropDownList2").Where(names.Contains));
			b.Post("DropDownList2=鈴木花子", "TextBox1=外出中 15時戻り", "Button1=変更");
			// Servers.Sql returns the first column of the first row, here the stored remark.
			Assert.Equal("外出中 15時戻り", Servers.Sql("SELECT Bikou FROM tb_Ikisaki WHERE UserID = 'suzuki'"));
			Assert.Contains("外出中 15時戻り", b.Text("Table2"));
		}

		[Fact]
		public void BoardListsTheNewest30ThemesAndTheOlderOnes()
		{
			// Thirty themes dated 2020/01/01 00:00:01 to 00:00:30, plus the one created below,
			// make 31, so a list of the newest 30 leaves out only 古いテーマ01.
			for (int i = 1; i <= 30; i++)
				Servers.Sql("INSERT tb_KeizibanThema (UserID,UserName,Daimei,Sakuseibi) VALUES('satou','佐藤次郎','古いテーマ" + i.ToString("00") + "','2020/01/01 00:00:" + i.ToString("00") + "')");
			var b = As("yamada", "pass1");
			b.Get("keiziban.aspx");
			// A blank title is posted first; the count below expects it to create no theme.
			b.Post("TextBox1=", "Button1=作成");
			b.Post("TextBox1=新しいテーマ", "Button1=作成");
			Assert.Equal(0, Count("SELECT COUNT(*) FROM tb_KeizibanThema WHERE Daimei = ''"));
			Assert.Contains("新しいテーマ", b.Text("Table2"));
			Assert.Contains("なし", b.Text("Table2"));
			b.Get("keiziban.aspx");
			Assert.DoesNotContain("古いテーマ01", b.Text("Table2"));
			Assert.Contains("過去のテーマ", b.Html);
			// With old=1 the page is expected to list 古いテーマ01 but not the new theme.
			b.Get("keiziban.aspx?old=1");
			Assert.Contains("古いテーマ01", b.Text("Table2"));
			Assert.DoesNotContain("新しいテーマ", b.Text("Table2"));
		}

		[Fact]
		public void BoardPostsAndOnlyTheAuthorDeletesTheTheme()
		{
			var author = As("suzuki", "pass2");
			author.Get("keiziban.aspx");
			author.Post("TextBox1=質問です", "Button1=作成");
			// Count converts any scalar to int, so it also returns the new theme's MAX(ID).
			int id = Count("SELECT MAX(ID) FROM tb_KeizibanThema WHERE Daimei = '質問です'");
			var other = As("yamada", "pass1");
			other.Get("keizibanres.aspx?id=" + id);
			// A user other than the author gets no delete button on the theme page.
			Assert.DoesNotContain("Button2", other.Html);
			other.Post("TextBox1=一つ目", "Button1=投稿");
			other.Post("TextBox1=二つ目", "Button1=投稿");
			string posts = other.Text("Table2");
			Assert.Contains("質問です", posts);
			Assert.True(posts.IndexOf("一つ目") < posts.IndexOf("二つ目"));
			other.Get("keiziban.aspx");
			Assert.Contains("質問です 山田太郎", other.Text("Table2"));

			author.Get("keizibanres.aspx?id=" + id);
			// The author's delete is expected to remove the theme and its posts and return to
			// keiziban.aspx.
			author.Post("Button2=テーマを削除");
			Assert.EndsWith("/keiziban.aspx", author.Url.AbsolutePath);
			Assert.Equal(0, Count("SELECT COUNT(*) FROM tb_KeizibanThema WHERE ID = " + id));
			Assert.Equal(0, Count("SELECT COUNT(*) FROM tb_KeizibanRes WHERE ID = " + id));
		}

		[Fact]
		public void CircularIsSentEditedConfirmedAndDeleted()
		{
			var sender = As("yamada", "pass1");
			sender.Get("kairanban.aspx");
			sender.Post("TextBox1=忘年会", "TextBox2=参加してください", "Button1=作成");
			int id = Count("SELECT MAX(ID) FROM tb_Kairanban1 WHERE Daimei = '忘年会'");
			Assert.Contains("忘年会", sender.Text("Table4"));

			sender.Get("kairanbanedit.aspx?id=" + id);
			// Adding the same user twice must still leave a single recipient row.
			sender.Post("DropDownList2=佐藤次郎", "Button1=追加");
			sender.Post("DropDownList2=佐藤次郎", "Button1=追加");
			Assert.Equal(1, Count("SELECT COUNT(*) FROM tb_Kairanban2 WHERE ID = " + id));
			// Adding the group 営業部 is expected to raise the recipients from 1 to 3.
			sender.Post("DropDownList4=営業部", "Button2=追加");
			Assert.Equal(3, Count("SELECT COUNT(*) FROM tb_Kairanban2 WHERE ID = " + id));
			sender.Post("__EVENTTARGET=DropDownList1", "DropDownList1=開発部");
			Assert.Equal(new[] { "鈴木花子" }, sender.Options("DropDownList2"));
			// Following the link whose href holds userid=yamada removes yamada, leaving satou and
			// suzuki.
			sender.Get(Link(sender, "userid=yamada"));
			Assert.Equal(new[] { "satou", "suzuki" }, new[] { "satou", "suzuki", "yamada" }.Where(u => Count("SELECT COUNT(*) FROM tb_Kairanban2 WHERE ID = " + id + " AND UserID = '" + u + "'") == 1));

			var reader = As("satou", "pass3");
			reader.Get("kairanban.aspx");
			Assert.Contains("忘年会", reader.Text("Table3"));
			reader.Get("kairanbansyousai.aspx?id=" + id);
			Assert.Contains("参加してください", reader.Text("Table2"));
			Assert.Contains("鈴木花子", reader.Text("Table3"));
			reader.Post("TextBox1=参加します", "Button1=確認");
			// Confirming marks the reader's row with ○ followed by the comment.
			Assert.Contains("○ 参加します", reader.Text("Table3"));
			reader.Get("kairanban.aspx");
			// Once confirmed, the circular leaves the reader's current list and appears under
			// old=1.
			Assert.DoesNotContain("忘年会", reader.Text("Table3"));
			reader.Get("kairanban.aspx?old=1");
			Assert.Contains("忘年会", reader.Text("Table3"));
			sender.Get("kairanban.aspx");
			// The sender sees 1/2: one of the two recipients has confirmed.
			Assert.Contains("1/2", sender.Text("Table4"));

			sender.Get("kairanbanedit.aspx?id=" + id);
			sender.Post("Button3=回覧板を削除");
			// Summing the counts of both tables checks that every row for this id is gone.
			Assert.Equal(0, Count("SELECT COUNT(*) FROM tb_Kairanban1 WHERE ID = " + id) + Count("SELECT COUNT(*) FROM tb_Kairanban2 WHERE ID = " + id));
		}

		/// <summary>
		/// Convert.ToString gives "" both for a missing row (ExecuteScalar's null) and for a
		/// database null, so "" means the approver has no stored state.
		/// </summary>
		static string State(int id, string user) => Convert.ToString(Servers.Sql("SELECT Syounin FROM tb_Workflow2 WHERE ID = " + id + " AND UserID = '" + user + "'"));

		// A new application of yamada's with these approvers, in order; its ID.
		static int Apply(Browser b, string title, params string[] approvers)
		{
			b.Get("workflow.aspx");
			b.Post("TextBox1=" + title, "TextBox2=購入申請", "Button1=申請");
			int id = Count("SELECT MAX(ID) FROM tb_Workflow1 WHERE Daimei = '" + title + "'");
			b.Get("workflowedit.aspx?id=" + id);
			// Each approver is posted in turn, so the order given is the order they are added.
			foreach (string name in approvers)
				b.Post("DropDownList2=" + name, "Button1=追加");
			return id;
		}

		[Fact]
		public void WorkflowApproversAreAddedRemovedAndPassedOn()
		{
			var b = As("yamada", "pass1");
			int id = Apply(b, "備品購入", "鈴木花子", "佐藤次郎", "山田太郎");
			// After three approvers are added, only the first holds 1 and the rest hold 0.
			Assert.Equal(new[] { "1", "0", "0" }, new[] { State(id, "suzuki"), State(id, "satou"), State(id, "yamada") });
			// Removing suzuki passes the 1 on to satou, the next in order, and suzuki's state
			// becomes "".
			b.Get(Link(b, "userid=suzuki"));
			Assert.Equal("1", State(id, "satou"));
			Assert.Equal("", State(id, "suzuki"));
			b.Post("__EVENTTARGET=DropDownList1", "DropDownList1=開発部");
			Assert.Equal(new[] { "鈴木花子" }, b.Options("DropDownList2"));
			b.Post("Button3=申請書を削除");
			Assert.Equal(0, Count("SELECT COUNT(*) FROM tb_Workflow1 WHERE ID = " + id) + Count("SELECT COUNT(*) FROM tb_Workflow2 WHERE ID = " + id));
		}

		[Fact]
		public void WorkflowIsApprovedOrRejectedInTurn()
		{
			var applicant = As("yamada", "pass1");
			int id = Apply(applicant, "出張申請", "鈴木花子", "佐藤次郎", "山田太郎");
			var first = As("suzuki", "pass2");
			first.Get("workflow.aspx");
			Assert.Contains("出張申請", first.Text("Table3"));
			first.Get("workflowsyousai.aspx?id=" + id);
			first.Post("TextBox1=了解", "Button1=承認");
			// Approval moves suzuki to 2 and hands the 1 to satou, the next approver.
			Assert.Equal(new[] { "2", "1", "0" }, new[] { State(id, "suzuki"), State(id, "satou"), State(id, "yamada") });
			first.Get("workflow.aspx?old=1");
			Assert.Contains("出張申請 承認", first.Text("Table3"));
			// approving again from the judged list passes nothing on
			first.Get("workflowsyousai.aspx?id=" + id);
			first.Post("TextBox1=了解", "Button1=承認");
			Assert.Equal(new[] { "2", "1", "0" }, new[] { State(id, "suzuki"), State(id, "satou"), State(id, "yamada") });
			applicant.Get("workflow.aspx");
			// The applicant's list shows 1/3, one of the three approvers having approved.
			Assert.Contains("1/3", applicant.Text("Table4"));

			var second = As("satou", "pass3");
			second.Get("workflowsyousai.aspx?id=" + id);
			second.Post("TextBox1=予算超過", "Button2=否認");
			// Rejection stores 3 for satou, and the applicant's list then shows 否認.
			Assert.Equal("3", State(id, "satou"));
			Assert.Contains("予算超過", second.Text("Table3"));
			applicant.Get("workflow.aspx");
			Assert.Contains("出張申請 否認", applicant.Text("Table4"));
		}
	}
}
