/*
 * Tests the PC login, address book, month, member, group and time-card pages over HTTP. The class
 * also holds the helpers the other page tests share: As logs a new Browser in, Count reads a
 * scalar as an int, and Link finds an href on the current page. Add fills a schedule page's date,
 * time, kind and title lists and posts them, so each test first opens the page whose form it
 * posts. Month tests use fixed months, so their expected counts follow from the calendar.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Groupware.Tests
{
	// The PC pages over HTTP: login, address book, schedules, time card.
	[Collection("servers")]
	public class SchedulePagesTests
	{
		/// <summary>
		/// Each call makes a fresh Browser, so each user gets separate cookies and session.
		/// </summary>
		public static Browser As(string id, string password)
		{
			var b = new Browser();
			b.LogIn(id, password);
			return b;
		}

		public static int Count(string sql) => Convert.ToInt32(Servers.Sql(sql));

		// The href of the first link whose href holds this text.
		public static string Link(Browser b, string part) =>
			System.Net.WebUtility.HtmlDecode(Regex.Matches(b.Html, "href=\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value).First(h => h.Contains(part)));

		// Fills in the entry form of a schedule page and clicks 登録.
		static void Add(Browser b, string date, string from, string to, string kind, string title, params string[] more)
		{
			var d = date.Split('/');
			// Appending ':' lets every time split the same way: "09:00" gives 09 and 00, while
			// "--" gives -- and "", which the post turns into minutes 00.
			var h = (from + ":").Split(':');
			var h2 = (to + ":").Split(':');
			// The extra pairs come last, and Browser.Post applies changes in order, so a pair in
			// more, such as TextBox2, replaces the default.
			b.Post(new[] { "DropDownList1=" + d[0], "DropDownList2=" + d[1], "DropDownList3=" + d[2], "DropDownList4=" + h[0], "DropDownList5=" + (h[1] == "" ? "00" : h[1]),
				"DropDownList6=" + h2[0], "DropDownList7=" + (h2[1] == "" ? "00" : h2[1]), "DropDownList10=" + kind, "TextBox1=" + title, "TextBox2=", "Button1=登録" }.Concat(more).ToArray());
		}

		[Fact]
		public void LoginByFormAndByQueryReachesTop()
		{
			Assert.EndsWith("/top.aspx", As("yamada", "pass1").Url.AbsolutePath);
			var b = new Browser();
			b.Get("login.aspx?1=suzuki&2=pass2");
			Assert.EndsWith("/top.aspx", b.Url.AbsolutePath);
		}

		[Fact]
		public void AWrongPasswordShowsTheServersMessage()
		{
			var b = As("yamada", "wrong");
			Assert.EndsWith("/login.aspx", b.Url.AbsolutePath);
			// Label3 is expected to hold the server's own login-failure message.
			Assert.Contains("Login failed for user 'yamada'.", b.Text("Label3"));
		}

		[Fact]
		public void AddressBookByCompanyAndByKanaRow()
		{
			var b = As("yamada", "pass1");
			b.Get("address.aspx");
			Assert.Equal(new[] { "会社別", "A商事", "B工業" }, b.Options("DropDownList1"));
			Assert.Contains("住所", b.Text("Table2"));
			Assert.Contains("備考3", b.Text("Table2"));
			b.Post("__EVENTTARGET=DropDownList1", "DropDownList1=A商事");
			Assert.Contains("青木一郎", b.Text("Table2"));
			Assert.Contains("Smith", b.Text("Table2"));
			Assert.DoesNotContain("加藤二郎", b.Text("Table2"));
			var names = new[] { "青木一郎", "加藤二郎", "Smith", "ンジャイ" };
			// Each kana row is expected to show exactly one of the four names, and zen to show all
			// of them.
			var rows = new[] { "a", "ka", "hoka", "wa" };
			for (int i = 0; i < rows.Length; i++)
			{
				b.Get("address.aspx?gyou=" + rows[i]);
				Assert.Equal(new[] { names[i] }, names.Where(n => b.Text("Table2").Contains(n)));
			}
			b.Get("address.aspx?gyou=zen");
			Assert.Equal(names, names.Where(n => b.Text("Table2").Contains(n)));
		}

		[Fact]
		public void AddressDeleteFromTheListsLink()
		{
			Servers.Sql("INSERT tb_Address VALUES(9, '削除三郎', 'さくじょさぶろう', 'A商事', '', '', '', '', '', '', '', '', '', '', '', '', '')");
			var b = As("yamada", "pass1");
			b.Get("address.aspx?gyou=sa");
			// Follows the link whose text is the new name, as a user opens the delete page.
			b.Get(Regex.Match(b.Html, "href=\"([^\"]*)\">削除三郎<").Groups[1].Value);
			Assert.Contains("削除三郎", b.Text("Label1"));
			Assert.Contains("A商事", b.Text("Label2"));
			b.Post("Button1=削除");
			Assert.EndsWith("/address.aspx", b.Url.AbsolutePath);
			b.Get("address.aspx?gyou=sa");
			Assert.DoesNotContain("削除三郎", b.Html);
			Assert.Equal(0, Count("SELECT COUNT(*) FROM tb_Address WHERE ID = 9"));
		}

		[Fact]
		public void MonthAddsEachKindOfEntry()
		{
			var b = As("yamada", "pass1");
			b.Get("schedulemonth.aspx?year=2027&month=02");
			// Each kind is one call; the TextBox2 pair holds quotes so they can be checked
			// HTML-encoded in the alt text.
			Add(b, "2027/02/10", "09:00", "10:30", "単", "会議", "TextBox2=資料 \"A案\" 持参");
			Add(b, "2027/02/11", "--", "--", "秘", "面談");
			Add(b, "2027/02/10", "--", "--", "水", "定例");
			Add(b, "2027/02/10", "08:00", "08:30", "月-金", "朝礼");
			Add(b, "2027/02/10", "--", "--", "毎日", "日報");
			Add(b, "2027/02/15", "--", "--", "3", "出張");
			Add(b, "2027/02/16", "--", "--", "2", "重なり");
			Assert.Equal("09:00-10:30", Servers.Sql("SELECT Zikan FROM tb_Schedule1_yamada WHERE Daimei = '会議' AND StartDateTime = '2027/02/10 09:00:00'"));
			// The 秘 kind stores Hikoukai 1.
			Assert.Equal("1", Servers.Sql("SELECT Hikoukai FROM tb_Schedule1_yamada WHERE Daimei = '面談' AND StartDateTime = '2027/02/11'"));
			// each repeated entry ends on its own day, at the end time chosen
			Assert.Equal(4, Count("SELECT COUNT(*) FROM tb_Schedule1_yamada WHERE Daimei = '定例' AND EndDateTime = StartDateTime"));
			Assert.Equal(20, Count("SELECT COUNT(*) FROM tb_Schedule1_yamada WHERE Daimei = '朝礼' AND Zikan = '08:00-08:30' AND EndDateTime = REPLACE(StartDateTime, '08:00', '08:30')"));
			Assert.Equal(28, Count("SELECT COUNT(*) FROM tb_Schedule1_yamada WHERE Daimei = '日報' AND EndDateTime = StartDateTime"));
			// The 3 kind stores three rows sharing the start date 2027/02/15.
			Assert.Equal(3, Count("SELECT COUNT(*) FROM tb_Schedule2_yamada WHERE Daimei = '出張' AND StartDate = '2027/02/15'"));
			// An entry from the 16th, a day 出張 already covers, is expected to store nothing.
			Assert.Equal(0, Count("SELECT COUNT(*) FROM tb_Schedule2_yamada WHERE Daimei = '重なり'"));
			string month = b.Text("Table2");
			Assert.Contains("09:00-10:30会議", month);
			Assert.Contains("alt=\"資料 &quot;A案&quot; 持参\"", b.Html);
			Assert.Contains("面談(秘)", month);
			Assert.Contains("出張", month);
			Assert.Equal(4, Regex.Matches(month, "定例").Count);
		}

		[Fact]
		public void MonthDeletesByItsLinkAndMoves()
		{
			var b = As("suzuki", "pass2");
			b.Get("schedulemonth.aspx?year=2027&month=03");
			// An entry may have a start time and no end time.
			Add(b, "2027/03/03", "13:00", "--", "単", "消す予定");
			Add(b, "2027/03/08", "--", "--", "2", "消す連続");
			// Link follows the first delete link of each kind on the page.
			b.Get(Link(b, "del=schedule1"));
			b.Get(Link(b, "del=schedule2"));
			Assert.Equal(0, Count("SELECT COUNT(*) FROM tb_Schedule1_suzuki WHERE Daimei = '消す予定'"));
			Assert.Equal(0, Count("SELECT COUNT(*) FROM tb_Schedule2_suzuki WHERE Daimei = '消す連続'"));
			Assert.Equal("2027年03月", b.Text("Label1").Trim());
			// The month=04 link moves the label one month forward, then the year=2026 link moves
			// it one year back.
			b.Get(Link(b, "month=04"));
			Assert.Equal("2027年04月", b.Text("Label1").Trim());
			b.Get(Link(b, "year=2026"));
			Assert.Equal("2026年04月", b.Text("Label1").Trim());
			b.Get("schedulemonth.aspx?year=2010&month=01");
			Assert.Contains("元日", b.Text("Table2"));
			Assert.Contains("成人の日", b.Text("Table2"));
			// September 2005 begins on a Thursday, so its third Monday, 敬老の日, is the 19th.
			b.Get("schedulemonth.aspx?year=2005&month=09");
			Assert.Contains("19 敬老の日", b.Text("Table2"));
		}

		[Fact]
		public void MemberMonthOfAUserAndOfAnEquipment()
		{
			var b = As("yamada", "pass1");
			// Viewing another user's month makes Add write into that user's own tables, here
			// tb_Schedule1_suzuki.
			b.Get("schedulemember.aspx?user=suzuki&year=2027&month=05");
			Assert.Contains("鈴木花子", b.Text("Label1"));
			Add(b, "2027/05/06", "10:00", "11:00", "単", "代理登録", "TextBox2=資料 \"A案\"");
			Assert.Equal(1, Count("SELECT COUNT(*) FROM tb_Schedule1_suzuki WHERE Daimei = '代理登録'"));
			Assert.Contains("10:00-11:00代理登録", b.Text("Table2"));
			Assert.Contains("alt=\"資料 &quot;A案&quot;\"", b.Html);
			b.Get(Link(b, "del=schedule1"));
			Assert.Equal(0, Count("SELECT COUNT(*) FROM tb_Schedule1_suzuki WHERE Daimei = '代理登録'"));
			// May 2027 begins on a Saturday. Mondays 3, 10, 17, 24 and 31 give 5 entries, and
			// daily gives 31, each ending at 11:00 on its own day.
			Add(b, "2027/05/06", "10:00", "11:00", "月", "週例");
			Add(b, "2027/05/06", "10:00", "11:00", "毎日", "日例");
			Assert.Equal(5, Count("SELECT COUNT(*) FROM tb_Schedule1_suzuki WHERE Daimei = '週例' AND EndDateTime = REPLACE(StartDateTime, '10:00', '11:00')"));
			Assert.Equal(31, Count("SELECT COUNT(*) FROM tb_Schedule1_suzuki WHERE Daimei = '日例' AND EndDateTime = REPLACE(StartDateTime, '10:00', '11:00')"));

			// An equipment id such as setubi1 uses the same page and the same kind of tables as a
			// user.
			b.Get("schedulemember.aspx?user=setubi1&year=2027&month=05");
			Assert.Contains("会議室A", b.Text("Label1"));
			Add(b, "2027/05/07", "--", "--", "2", "予約");
			Assert.Equal(2, Count("SELECT COUNT(*) FROM tb_Schedule2_setubi1 WHERE Daimei = '予約'"));
			b.Get(Link(b, "del=schedule2"));
			Assert.Equal(0, Count("SELECT COUNT(*) FROM tb_Schedule2_setubi1 WHERE Daimei = '予約'"));
		}

		[Fact]
		public void GroupWeeksOfTheGroupAndItsMembers()
		{
			var b = As("yamada", "pass1");
			b.Get("schedulegroup.aspx");
			Assert.Equal(new[] { "営業部", "--", "開発部", "無所属", "--", "全員" }, b.Options("DropDownList11"));
			Assert.Equal(new[] { "山田太郎", "鈴木花子" }, b.Options("DropDownList12"));

			DateTime day = DateTime.Today.AddDays(1);
			// The DropDownList12 pair picks suzuki as the user the entries are added for.
			Add(b, day.ToString("yyyy/MM/dd"), "15:00", "16:00", "単", "打合せ", "DropDownList12=鈴木花子", "TextBox2=資料 \"A案\"");
			Add(b, day.ToString("yyyy/MM/dd"), "--", "--", "2", "研修", "DropDownList12=鈴木花子");
			Assert.Equal(1, Count("SELECT COUNT(*) FROM tb_Schedule1_suzuki WHERE Daimei = '打合せ' AND Zikan = '15:00-16:00'"));
			Assert.Equal(2, Count("SELECT COUNT(*) FROM tb_Schedule2_suzuki WHERE Daimei = '研修'"));
			Assert.Contains("15:00-16:00打合せ", b.Text("Table2"));
			Assert.Contains("alt=\"資料 &quot;A案&quot;\"", b.Html);
			b.Get(Link(b, "del=schedule1&user=suzuki"));
			Assert.Equal(0, Count("SELECT COUNT(*) FROM tb_Schedule1_suzuki WHERE Daimei = '打合せ'"));

			b.Post("__EVENTTARGET=DropDownList11", "DropDownList11=開発部");
			Assert.Equal(new[] { "山田太郎", "鈴木花子" }, b.Options("DropDownList12"));
			b.Post("__EVENTTARGET=DropDownList11", "DropDownList11=無所属");
			Assert.Contains("佐藤次郎", b.Options("DropDownList12"));
			Assert.DoesNotContain("鈴木花子", b.Options("DropDownList12"));
			// Choosing a kind in DropDownList8 is expected to fill DropDownList12 with equipment
			// of that kind.
			b.Post("__EVENTTARGET=DropDownList8", "DropDownList8=会議室");
			Assert.Contains("会議室A", b.Options("DropDownList12"));
			b.Post("__EVENTTARGET=DropDownList8", "DropDownList8=プロジェクター");
			Assert.Contains("プロジェクター", b.Options("DropDownList12"));

			b.Get(Link(b, "henni=7"));
			// henni=7 moves a week ahead, and the week starts on Sunday. On a Wednesday (DayOfWeek
			// 3), the first day shown is 7 - 3 = 4 days later.
			Assert.Contains(DateTime.Today.AddDays(7 - (int)DateTime.Today.DayOfWeek).Day + "(", b.Text("Table2"));
			b.Get(Link(b, "henni=14"));
			Assert.Contains(DateTime.Today.AddDays(14 - (int)DateTime.Today.DayOfWeek).Day + "(", b.Text("Table2"));
			// The equipment choice is kept across the week links.
			Assert.Contains("プロジェクター", b.Options("DropDownList12"));
		}

		[Fact]
		public void TimeCardSetsADaysRemark()
		{
			var b = As("satou", "pass3");
			b.Get("timecard.aspx?year=2027&month=02");
			// February 2027 starts on a Monday, so the 28th is a Sunday.
			Assert.Contains("28(日)", b.Text("Table2"));
			b.Post("DropDownList3=05", "TextBox1=直行", "Button1=登録");
			b.Post("DropDownList3=05", "TextBox1=直行直帰", "Button1=登録");
			// The second post for the 5th replaced the first remark, and day -- stores nothing, so
			// one row is left.
			b.Post("DropDownList3=--", "TextBox1=どの日でもない", "Button1=登録");
			Assert.Equal(1, Count("SELECT COUNT(*) FROM tb_TimeCard_satou"));
			Assert.Equal("直行直帰", Servers.Sql("SELECT Bikou FROM tb_TimeCard_satou WHERE Hiniti = '2027/02/05'"));
			Assert.Contains("直行直帰", b.Text("Table2"));
			b.Get("timecard.aspx?year=2005&month=09");
			// The 19th of September 2005 and the 6th of May 2008 are each expected to start a
			// MistyRose row.
			Assert.Matches("MistyRose;\">\\s*<td[^>]*>19\\(", b.Html);
			b.Get("timecard.aspx?year=2008&month=05");
			Assert.Matches("MistyRose;\">\\s*<td[^>]*>6\\(", b.Html);
		}
	}
}
