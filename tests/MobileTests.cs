using System;
using Xunit;

namespace Groupware.Tests
{
	// The mobile pages over HTTP, as satou, whose schedule no other test touches.
	[Collection("servers")]
	public class MobileTests
	{
		static Browser LogIn()
		{
			var b = new Browser();
			b.Get("mlogin.aspx");
			// The mobile login form posts Command1 where the PC login posts Button1.
			b.Post("TextBox1=satou", "TextBox2=pass3", "Command1=ログイン");
			return b;
		}

		static string Day(int days) => DateTime.Today.AddDays(days).ToString("yyyy/MM/dd");

		[Fact]
		public void LoginByFormAndByQueryReachesTopAndAWrongPasswordIsShown()
		{
			Assert.EndsWith("/mtop.aspx", LogIn().Url.AbsolutePath);
			var b = new Browser();
			// Login also works from the query values 1 and 2, without posting the form.
			b.Get("mlogin.aspx?1=satou&2=pass3");
			Assert.EndsWith("/mtop.aspx", b.Url.AbsolutePath);
			b.Get("mlogin.aspx");
			b.Post("TextBox1=satou", "TextBox2=wrong", "Command1=ログイン");
			Assert.Contains("Login failed for user 'satou'.", b.Text("Label3"));
		}

		[Fact]
		public void TopAndWeekShowTheEntriesAndCounts()
		{
			Servers.Sql("INSERT tb_Schedule1_satou VALUES('" + Day(0) + " 09:00:00','" + Day(0) + "','09:00','朝会','本社','0') "
				+ "INSERT tb_Schedule1_satou VALUES('" + Day(1) + "','" + Day(1) + "','','週次会議','','0') "
				+ "INSERT tb_Schedule1_satou VALUES('" + Day(7) + "','" + Day(7) + "','','七日後','','0') "
				+ "INSERT tb_Schedule1_satou VALUES('" + Day(8) + "','" + Day(8) + "','','八日後','','0') "
				+ "INSERT tb_Schedule2_satou VALUES('" + Day(0) + "','" + Day(0) + "','外勤','') "
				+ "INSERT tb_Schedule2_satou VALUES('" + Day(2) + "','" + Day(2) + "','展示会','幕張') "
				+ "INSERT tb_Todo_satou VALUES('見積書','" + Day(3) + "') "
				+ "INSERT tb_DenwaMemo VALUES(1,'satou','鈴木花子','A商事 青木様','03-1111-1111','折り返し電話','','" + Day(0) + " 10:15:00')");
			var b = LogIn();
			Assert.Contains("・09:00朝会", b.Html);
			Assert.Contains("本社", b.Html);
			Assert.Contains("・外勤", b.Html);
			Assert.DoesNotContain("週次会議", b.Html);
			// Only days +1 to +7 count toward the week: 週次会議 (+1), 展示会 (+2) and 七日後 (+7) make 3.
			// Today's entries and 八日後 (+8) fall outside.
			Assert.Contains("週間予定(3)", b.Text("Link2"));
			Assert.Contains("ToDo(" + SchedulePagesTests.Count("SELECT COUNT(*) FROM tb_Todo_satou") + ")", b.Text("Link3"));
			Assert.Contains("伝言メモ(" + SchedulePagesTests.Count("SELECT COUNT(*) FROM tb_DenwaMemo WHERE UserID = 'satou'") + ")", b.Text("Link4"));
			// Link returns the whole href, so these check that the links are bare page names.
			Assert.Equal("mscheduleweek.aspx", SchedulePagesTests.Link(b, "mscheduleweek"));
			Assert.Equal("mikisaki.aspx", SchedulePagesTests.Link(b, "mikisaki"));

			b.Get("mscheduleweek.aspx");
			Assert.Contains(DateTime.Today.AddDays(1).ToString("MM/dd"), b.Html);
			foreach (string entry in new[] { "週次会議", "七日後", "展示会", "幕張" })
				Assert.Contains(entry, b.Html);
			foreach (string entry in new[] { "朝会", "外勤", "八日後" })
				Assert.DoesNotContain(entry, b.Html);
		}

		[Fact]
		public void ToDoByDeadlineWithTheDaysLeft()
		{
			Servers.Sql("INSERT tb_Todo_satou VALUES('後の仕事','" + Day(10) + "') INSERT tb_Todo_satou VALUES('先の仕事','" + Day(2) + "')");
			var b = LogIn();
			b.Get("mtodo.aspx");
			// Entries are expected in order of deadline, the nearer one first.
			Assert.True(b.Html.IndexOf("先の仕事") < b.Html.IndexOf("後の仕事"));
			// ja-JP formatting gives the weekday in Japanese, and 残り shows 2日 for a deadline two
			// days ahead.
			Assert.Contains("・先の仕事<br>締切：" + DateTime.Today.AddDays(2).ToString("yyyy/MM/dd(ddd)", new System.Globalization.CultureInfo("ja-JP")) + "<br>残り：2日", b.Html);
			Assert.Contains("残り：10日", b.Html);
		}

		[Fact]
		public void PhoneMemosLeftForTheUser()
		{
			Servers.Sql("INSERT tb_DenwaMemo VALUES(2,'satou','山田太郎','B工業 加藤様','','会議の件','至急','" + Day(0) + " 11:30:00') "
				+ "INSERT tb_DenwaMemo VALUES(3,'yamada','鈴木花子','他の人あて','','','','" + Day(0) + " 12:00:00')");
			var b = LogIn();
			b.Get("mdenwamemo.aspx");
			// Only memos whose UserID is satou are shown, with the creation time given as day of
			// month and hour:minute.
			Assert.Contains("・B工業 加藤様<br>連絡：会議の件<br>至急<br>作成者：山田太郎<br>作成日時：" + DateTime.Today.ToString("dd") + "日11:30", b.Html);
			Assert.DoesNotContain("他の人あて", b.Html);
		}

		[Fact]
		public void WhereaboutsRemarkIsShownAndChanged()
		{
			var b = LogIn();
			b.Get("mikisaki.aspx");
			b.Post("TextBox1=直帰します", "Command1=変更");
			Assert.Equal("直帰します", Servers.Sql("SELECT Bikou FROM tb_Ikisaki WHERE UserID = 'satou'"));
			b.Get("mikisaki.aspx");
			Assert.Contains("直帰します<br>", b.Html);
			b.Post("TextBox1=会議中", "Command1=変更");
			// After the second change the page shows only the new remark.
			Assert.Contains("会議中<br>", b.Html);
			Assert.DoesNotContain("直帰します", b.Html);
		}
	}
}
