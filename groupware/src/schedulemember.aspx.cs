/*
 * Renders a month calendar of one user's or facility's schedule, and lets the page add and delete
 * entries in per-id SQL Server tables. Page_Load builds the connection string from the session's
 * credentials and reads the target id, year and month from the query string. When a del parameter
 * is present, it deletes an entry and redirects back. On a Button1 postback, Button1_Click runs
 * after Page_Load and inserts one or many rows from the form's dropdowns and text boxes.
 * schedulemember_PreRender then builds the grid in Table2, two table rows per week, and fills it
 * from tb_Schedule1_<id> (timed entries, in the date row) and tb_Schedule2_<id> (multi-day runs,
 * in the band row below); every per-id table name is built with QuoteName.
 */
using System;
using System.Drawing;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Mail;
using System.Data.SqlClient;

namespace  groupware
{

	public class schedulemember : System.Web.UI.Page
	{
		/// <summary>
		/// Designer-bound controls, used by the handlers as follows. DropDownList1–3 give year,
		/// month and day; 4–5 the start hour and minute; 6–7 the end hour and minute;
		/// DropDownList10 the repeat mode. TextBox1 holds the entry text and TextBox2 its note.
		/// Table2 receives the calendar, Label1 the heading, and HyperLink1–14 the month and year
		/// navigation.
		/// </summary>
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.TextBox TextBox2;
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected System.Web.UI.WebControls.DropDownList DropDownList7;
		protected System.Web.UI.WebControls.DropDownList DropDownList6;
		protected System.Web.UI.WebControls.DropDownList DropDownList5;
		protected System.Web.UI.WebControls.DropDownList DropDownList4;
		protected System.Web.UI.WebControls.DropDownList DropDownList10;
		protected System.Web.UI.WebControls.DropDownList DropDownList3;
		protected System.Web.UI.WebControls.DropDownList DropDownList2;
		protected System.Web.UI.WebControls.DropDownList DropDownList1;
		protected System.Web.UI.WebControls.Table Table2;
		protected System.Web.UI.WebControls.HyperLink HyperLink14;
		protected System.Web.UI.WebControls.HyperLink HyperLink12;
		protected System.Web.UI.WebControls.HyperLink HyperLink11;
		protected System.Web.UI.WebControls.HyperLink HyperLink10;
		protected System.Web.UI.WebControls.HyperLink HyperLink9;
		protected System.Web.UI.WebControls.HyperLink HyperLink8;
		protected System.Web.UI.WebControls.HyperLink HyperLink7;
		protected System.Web.UI.WebControls.HyperLink HyperLink6;
		protected System.Web.UI.WebControls.HyperLink HyperLink5;
		protected System.Web.UI.WebControls.HyperLink HyperLink4;
		protected System.Web.UI.WebControls.HyperLink HyperLink3;
		protected System.Web.UI.WebControls.HyperLink HyperLink2;
		protected System.Web.UI.WebControls.HyperLink HyperLink1;
		protected System.Web.UI.WebControls.HyperLink HyperLink13;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.HyperLink HyperLink15;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Button Button2;
		protected System.Web.UI.WebControls.HyperLink HyperLink16;

		/// <summary>
		/// Built in Page_Load and reused by PreRender and Button1_Click; it is empty until
		/// Page_Load has run.
		/// </summary>
		public string strDBConnect = "";
		public string strUserID = "";
		/// <summary>
		/// Id whose calendar is shown and edited, taken from the user query parameter and empty
		/// when that parameter is absent. It is appended to table names and carried on every link
		/// the page builds. An id starting with setubi is looked up as a facility.
		/// </summary>
		public string strHyouziUserID = "";
		/// <summary>
		/// Holds the last name returned by the lookup in PreRender; it stays empty when the id
		/// matches no row.
		/// </summary>
		public string strHyouziUserName = "";

		/// <summary>
		/// Four-digit year and two-digit month of the displayed page, as text. They default to
		/// today's values and are replaced verbatim by the year and month query parameters;
		/// PreRender parses the year, so a non-numeric year throws a FormatException there.
		/// </summary>
		public string strYear = "";
		public string strMonth = "";

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Uses the session's ID and Pass as the SQL Server login, so that login's database
			// rights apply to every query on this page. The builder sets them as separate keys
			// instead of pasting them into the connection text.
			strDBConnect = new SqlConnectionStringBuilder("server=localhost;database=Groupware") { ["User ID"] = Session["ID"], ["Password"] = Session["Pass"] }.ConnectionString;
			strUserID = (String)Session["ID"];
			if(Request.QueryString["user"] != null)
				strHyouziUserID = Request.QueryString["user"].ToString();

			// Formats yyyy and MM give text such as 2008 and 05, the same two-digit form the month
			// links compare against.
			strYear = DateTime.Today.ToString("yyyy");
			strMonth = DateTime.Today.ToString("MM");
			if(Request.QueryString["year"] != null)
				strYear = Request.QueryString["year"].ToString();
			if(Request.QueryString["month"] != null)
				strMonth = Request.QueryString["month"].ToString();

			// The connection is opened on every request, but it is used here only when a del
			// parameter asks for a deletion.
			using(SqlConnection cn = new SqlConnection(strDBConnect))
			{
				cn.Open();

				// データベースから予定を削除する
				if(Request.QueryString["del"] != null)
				{
					String strSQL = "";

					// The del value picks the table and key column. schedule1 deletes the single
					// timed entry whose ItemNo is key. schedule2 deletes every row of a run whose
					// StartDate equals key, so all days of a multi-day entry disappear together.
					if(Request.QueryString["del"].ToString().Equals("schedule1"))
						strSQL = "DELETE " + QuoteName("tb_Schedule1_" + strHyouziUserID) + " WHERE ItemNo = @key";
					else if(Request.QueryString["del"].ToString().Equals("schedule2"))
						strSQL = "DELETE " + QuoteName("tb_Schedule2_" + strHyouziUserID) + " WHERE StartDate = @key";

					SqlCommand cmd = new SqlCommand(strSQL, cn);
					// key is bound as a parameter in the shape the delete links in PreRender write
					// it: an ItemNo number for schedule1, a yyyy/MM/dd start date for schedule2.
					cmd.Parameters.AddWithValue("@key", Request.QueryString["key"].ToString());
					cmd.ExecuteNonQuery();

					// Response.Redirect ends the current request, so no calendar is rendered from
					// it. The target URL keeps user, year and month but carries no del or key, so
					// reloading the resulting page deletes nothing.
					Response.Redirect("schedulemember.aspx?year=" + strYear + "&month=" + strMonth + "&user=" + strHyouziUserID);
					
				}
			}
		}
		/// <summary>
		/// Runs after Page_Load and any click handler, so rows that Button1_Click inserted on this
		/// postback already appear in the grid. It sets the form defaults and navigation links,
		/// builds the empty grid, then reads both schedule tables and writes their rows into cells
		/// by day offset.
		/// </summary>
		void schedulemember_PreRender(object sender, System.EventArgs e)
		{

			// The parts of today's date are used only to preselect the dropdowns; the grid itself
			// follows strYear and strMonth.
			int curYear = int.Parse(DateTime.Today.ToString("yyyy"));
			int curMonth = int.Parse(DateTime.Today.ToString("MM"));
			int curDay = int.Parse(DateTime.Today.ToString("dd"));

			// 年の初期値を選択
			if(DropDownList1.SelectedIndex == 0 && curYear > 2003 && curYear < 2013)
			{
				// Item 0 is deselected first because a DropDownList refuses to render with two
				// selected items. Index curYear - 2003 treats item 1 as 2004, so 2008 selects item
				// 5; outside 2004–2012, item 0 stays selected. The SelectedIndex == 0 test leaves
				// a year the user picked on a postback untouched.
				DropDownList1.Items[0].Selected = false;
				DropDownList1.Items[curYear - 2003].Selected = true;
			}

			// 月の初期値を選択
			if(DropDownList2.SelectedIndex == 0)
			{
				DropDownList2.Items[0].Selected = false;
				// The item index equals the month number, with item 0 as the leading entry, so May
				// selects item 5.
				DropDownList2.Items[curMonth].Selected = true;
			}

			// 日の初期値を選択
			if(DropDownList3.SelectedIndex == 0)
			{
				DropDownList3.Items[0].Selected = false;
				// The item index equals the day of the month, so on the 31st an item 31 must exist
				// or the indexer throws.
				DropDownList3.Items[curDay].Selected = true;
			}

			//週日（年月表示ラベル）編集 Label
			Label1.Text = strYear + "年" + strMonth + "月";


			//週日編集 Table Cell 
			//年月度セルを移動をするためのリンクコントロールを生成
			if(strMonth != "01")
				HyperLink1.NavigateUrl = "schedulemember.aspx?user=" + strHyouziUserID + "&year=" + strYear + "&month=01";
			// Each link points at its month in the same year for the same id, and the displayed
			// month's link gets no URL. The test compares exact text, so a month query value of 5
			// rather than 05 gives all twelve links a URL.
			if(strMonth != "02")
				HyperLink2.NavigateUrl = "schedulemember.aspx?user=" + strHyouziUserID + "&year=" + strYear + "&month=02";
			if(strMonth != "03")
				HyperLink3.NavigateUrl = "schedulemember.aspx?user=" + strHyouziUserID + "&year=" + strYear + "&month=03";
			if(strMonth != "04")
				HyperLink4.NavigateUrl = "schedulemember.aspx?user=" + strHyouziUserID + "&year=" + strYear + "&month=04";
			if(strMonth != "05")
				HyperLink5.NavigateUrl = "schedulemember.aspx?user=" + strHyouziUserID + "&year=" + strYear + "&month=05";
			if(strMonth != "06")
				HyperLink6.NavigateUrl = "schedulemember.aspx?user=" + strHyouziUserID + "&year=" + strYear + "&month=06";
			if(strMonth != "07")
				HyperLink7.NavigateUrl = "schedulemember.aspx?user=" + strHyouziUserID + "&year=" + strYear + "&month=07";
			if(strMonth != "08")
				HyperLink8.NavigateUrl = "schedulemember.aspx?user=" + strHyouziUserID + "&year=" + strYear + "&month=08";
			if(strMonth != "09")
				HyperLink9.NavigateUrl = "schedulemember.aspx?user=" + strHyouziUserID + "&year=" + strYear + "&month=09";
			if(strMonth != "10")
				HyperLink10.NavigateUrl = "schedulemember.aspx?user=" + strHyouziUserID + "&year=" + strYear + "&month=10";
			if(strMonth != "11")
				HyperLink11.NavigateUrl = "schedulemember.aspx?user=" + strHyouziUserID + "&year=" + strYear + "&month=11";
			if(strMonth != "12")
				HyperLink12.NavigateUrl = "schedulemember.aspx?user=" + strHyouziUserID + "&year=" + strYear + "&month=12";
			HyperLink13.Text = (int.Parse(strYear) - 1).ToString();
			HyperLink14.Text = (int.Parse(strYear) + 1).ToString();
			// The previous-year and next-year links keep the current month; for strYear 2008 they
			// are labelled 2007 and 2009.
			HyperLink13.NavigateUrl = "schedulemember.aspx?user=" + strHyouziUserID + "&year=" + (int.Parse(strYear) - 1).ToString() + "&month=" + strMonth;
			HyperLink14.NavigateUrl = "schedulemember.aspx?user=" + strHyouziUserID + "&year=" + (int.Parse(strYear) + 1).ToString() + "&month=" + strMonth;

			//年月度セルに背景色をつける処理
			//初期化
			String strMonthFirstDay = strYear + "/" + strMonth + "/01";
			// DaysInMonth gives the last day, so February 2008 yields 2008/02/29. Both bounds are
			// then parsed back into DateTime values with no time part.
			String strMonthLastDay = strYear + "/" + strMonth + "/" + DateTime.DaysInMonth(DateTime.Parse(strMonthFirstDay).Year, DateTime.Parse(strMonthFirstDay).Month).ToString();
			DateTime dtMonthFirstDay = DateTime.Parse(strMonthFirstDay);
			DateTime dtMonthLastDay = DateTime.Parse(strMonthLastDay);

			//この年月が含まれる週の最初の日
			DateTime dtFirstDay = dtMonthFirstDay.AddDays(0 - (int)dtMonthFirstDay.DayOfWeek);
			//この年月の含まれる週の最後の日
			DateTime dtLastDay = dtMonthLastDay.AddDays(6 - (int)dtMonthLastDay.DayOfWeek);

			//月カレンダー表示行数を計算
			TimeSpan ts = dtLastDay.AddDays(1) - dtFirstDay;
			// The grid starts on the Sunday on or before the 1st and ends on the Saturday on or
			// after the last day, because DayOfWeek counts Sunday as 0. For a 31-day month
			// starting on a Wednesday, the start is 3 days earlier and the end 1 day later. ts
			// then covers 35 days and nLineCount is 5; ts.Days is always a multiple of 7.
			int nLineCount = ts.Days / 7;
			
			//最初の日付を保存
			DateTime dtCellDay = dtFirstDay;

			//カレンダー作成ループ開始
			
			//カレンダー行ループ開始
			for(int i = 0; i < nLineCount; i++)
			{
				// This is the date row of the week: seven cells, one per day from Sunday.
				TableRow tr = new TableRow();
			
				//カレンダー列ループ開始
				for(int j = 0; j < 7; j++)
				{
					// Every cell gets the same fixed size and top alignment, whatever it later
					// holds.
					TableCell tc = new TableCell();

					tc.Height = Unit.Pixel(70);
					tc.Width = Unit.Pixel(90);
					tc.RowSpan = 2;	// 予定なしの場合は、予定追加の空白行に日付を表示するため、行を結合する。
					tc.VerticalAlign = VerticalAlign.Top;

					//表示する年月日
					if(dtCellDay.Day == 1 || (i == 0 && j == 0))
						tc.Text = dtCellDay.Month + "/";
					// The month prefix appears only on the 1st and on the top-left cell. A May
					// starting on a Wednesday shows 4/28, 29, 30, then 5/1.
					tc.Text += dtCellDay.Day.ToString();
					// dtCellDay carries no time part, so it equals DateTime.Today only on today's
					// date, which gets gold stars on both sides.
					if(dtCellDay == DateTime.Today)
						tc.Text = "<font color=gold>★</font>" + tc.Text + "<font color=gold>★</font>";
					tc.Text += "<br>";
					
					// Column 0 is Sunday and column 6 is Saturday, because every row starts at a
					// Sunday.
					if(j == 0)
						tc.BackColor = System.Drawing.Color.MistyRose;
					if(j == 6)
						tc.BackColor = System.Drawing.Color.AliceBlue;

					// Holidays are listed per year only for 2004 through 2010; cells in other
					// years get weekend colours only. In each year block, the first test colours
					// the cell, and the per-date tests append the red holiday name under the date.
					if(dtCellDay.Year == 2004)
					{
						if(dtCellDay == DateTime.Parse("2004/01/01") || dtCellDay == DateTime.Parse("2004/01/12") || dtCellDay == DateTime.Parse("2004/02/11")
						|| dtCellDay == DateTime.Parse("2004/03/20") || dtCellDay == DateTime.Parse("2004/04/29") || dtCellDay == DateTime.Parse("2004/05/03")
						|| dtCellDay == DateTime.Parse("2004/05/04") || dtCellDay == DateTime.Parse("2004/05/05") || dtCellDay == DateTime.Parse("2004/07/19")
						|| dtCellDay == DateTime.Parse("2004/09/20") || dtCellDay == DateTime.Parse("2004/09/23") || dtCellDay == DateTime.Parse("2004/10/11")
						|| dtCellDay == DateTime.Parse("2004/11/03") || dtCellDay == DateTime.Parse("2004/11/23") || dtCellDay == DateTime.Parse("2004/12/23"))
							tc.BackColor = System.Drawing.Color.MistyRose;

						if(dtCellDay == DateTime.Parse("2004/01/01"))
							tc.Text += "<font color=red>元日</font><br>";
						if(dtCellDay == DateTime.Parse("2004/01/12"))
							tc.Text += "<font color=red>成人の日</font><br>";
						if(dtCellDay == DateTime.Parse("2004/02/11"))
							tc.Text += "<font color=red>建国記念の日</font><br>";
						if(dtCellDay == DateTime.Parse("2004/03/20"))
							tc.Text += "<font color=red>春分の日</font><br>";
						if(dtCellDay == DateTime.Parse("2004/04/29"))
							tc.Text += "<font color=red>みどりの日</font><br>";
						if(dtCellDay == DateTime.Parse("2004/05/03"))
							tc.Text += "<font color=red>憲法記念日</font><br>";
						if(dtCellDay == DateTime.Parse("2004/05/04"))
							tc.Text += "<font color=red>国民の休日</font><br>";
						if(dtCellDay == DateTime.Parse("2004/05/05"))
							tc.Text += "<font color=red>こどもの日</font><br>";
						if(dtCellDay == DateTime.Parse("2004/07/19"))
							tc.Text += "<font color=red>海の日</font><br>";
						if(dtCellDay == DateTime.Parse("2004/09/20"))
							tc.Text += "<font color=red>敬老の日</font><br>";
						if(dtCellDay == DateTime.Parse("2004/09/23"))
							tc.Text += "<font color=red>秋分の日</font><br>";
						if(dtCellDay == DateTime.Parse("2004/10/11"))
							tc.Text += "<font color=red>体育の日</font><br>";
						if(dtCellDay == DateTime.Parse("2004/11/03"))
							tc.Text += "<font color=red>文化の日</font><br>";
						if(dtCellDay == DateTime.Parse("2004/11/23"))
							tc.Text += "<font color=red>勤労感謝の日</font><br>";
						if(dtCellDay == DateTime.Parse("2004/12/23"))
							tc.Text += "<font color=red>天皇誕生日</font><br>";
					}
					else if(dtCellDay.Year == 2005)
					{
						if(dtCellDay == DateTime.Parse("2005/01/01") || dtCellDay == DateTime.Parse("2005/01/10") || dtCellDay == DateTime.Parse("2005/02/11")
						|| dtCellDay == DateTime.Parse("2005/03/20") || dtCellDay == DateTime.Parse("2005/03/21") || dtCellDay == DateTime.Parse("2005/04/29")
						|| dtCellDay == DateTime.Parse("2005/05/03") || dtCellDay == DateTime.Parse("2005/05/04") || dtCellDay == DateTime.Parse("2005/05/05")
						|| dtCellDay == DateTime.Parse("2005/07/18") || dtCellDay == DateTime.Parse("2005/09/19") || dtCellDay == DateTime.Parse("2005/09/23")
						|| dtCellDay == DateTime.Parse("2005/10/10") || dtCellDay == DateTime.Parse("2005/11/03") || dtCellDay == DateTime.Parse("2005/11/23")
						|| dtCellDay == DateTime.Parse("2005/12/23"))
							tc.BackColor = System.Drawing.Color.MistyRose;
						
						if(dtCellDay == DateTime.Parse("2005/01/01"))
							tc.Text += "<font color=red>元日</font><br>";
						if(dtCellDay == DateTime.Parse("2005/01/10"))
							tc.Text += "<font color=red>成人の日</font><br>";
						if(dtCellDay == DateTime.Parse("2005/02/11"))
							tc.Text += "<font color=red>建国記念の日</font><br>";
						if(dtCellDay == DateTime.Parse("2005/03/20"))
							tc.Text += "<font color=red>春分の日</font><br>";
						if(dtCellDay == DateTime.Parse("2005/03/21"))
							tc.Text += "<font color=red>振替休日</font><br>";
						if(dtCellDay == DateTime.Parse("2005/04/29"))
							tc.Text += "<font color=red>みどりの日</font><br>";
						if(dtCellDay == DateTime.Parse("2005/05/03"))
							tc.Text += "<font color=red>憲法記念日</font><br>";
						if(dtCellDay == DateTime.Parse("2005/05/04"))
							tc.Text += "<font color=red>国民の休日</font><br>";
						if(dtCellDay == DateTime.Parse("2005/05/05"))
							tc.Text += "<font color=red>こどもの日</font><br>";
						if(dtCellDay == DateTime.Parse("2005/07/18"))
							tc.Text += "<font color=red>海の日</font><br>";
						if(dtCellDay == DateTime.Parse("2005/09/19"))
							tc.Text += "<font color=red>敬老の日</font><br>";
						if(dtCellDay == DateTime.Parse("2005/09/23"))
							tc.Text += "<font color=red>秋分の日</font><br>";
						if(dtCellDay == DateTime.Parse("2005/10/10"))
							tc.Text += "<font color=red>体育の日</font><br>";
						if(dtCellDay == DateTime.Parse("2005/11/03"))
							tc.Text += "<font color=red>文化の日</font><br>";
						if(dtCellDay == DateTime.Parse("2005/11/23"))
							tc.Text += "<font color=red>勤労感謝の日</font><br>";
						if(dtCellDay == DateTime.Parse("2005/12/23"))
							tc.Text += "<font color=red>天皇誕生日</font><br>";
					}
					else if(dtCellDay.Year == 2006)
					{
						if(dtCellDay == DateTime.Parse("2006/01/01") || dtCellDay == DateTime.Parse("2006/01/02") || dtCellDay == DateTime.Parse("2006/01/09")
						|| dtCellDay == DateTime.Parse("2006/02/11") || dtCellDay == DateTime.Parse("2006/03/21") || dtCellDay == DateTime.Parse("2006/04/29")
						|| dtCellDay == DateTime.Parse("2006/05/03") || dtCellDay == DateTime.Parse("2006/05/04") || dtCellDay == DateTime.Parse("2006/05/05")
						|| dtCellDay == DateTime.Parse("2006/07/17") || dtCellDay == DateTime.Parse("2006/09/18") || dtCellDay == DateTime.Parse("2006/09/23")
						|| dtCellDay == DateTime.Parse("2006/10/09") || dtCellDay == DateTime.Parse("2006/11/03") || dtCellDay == DateTime.Parse("2006/11/23")
						|| dtCellDay == DateTime.Parse("2006/12/23"))
							tc.BackColor = System.Drawing.Color.MistyRose;
						
						if(dtCellDay == DateTime.Parse("2006/01/01"))
							tc.Text += "<font color=red>元日</font><br>";
						if(dtCellDay == DateTime.Parse("2006/01/02"))
							tc.Text += "<font color=red>振替休日</font><br>";
						if(dtCellDay == DateTime.Parse("2006/01/09"))
							tc.Text += "<font color=red>成人の日</font><br>";
						if(dtCellDay == DateTime.Parse("2006/02/11"))
							tc.Text += "<font color=red>建国記念の日</font><br>";
						if(dtCellDay == DateTime.Parse("2006/03/21"))
							tc.Text += "<font color=red>春分の日</font><br>";
						if(dtCellDay == DateTime.Parse("2006/04/29"))
							tc.Text += "<font color=red>みどりの日</font><br>";
						if(dtCellDay == DateTime.Parse("2006/05/03"))
							tc.Text += "<font color=red>憲法記念日</font><br>";
						if(dtCellDay == DateTime.Parse("2006/05/04"))
							tc.Text += "<font color=red>国民の休日</font><br>";
						if(dtCellDay == DateTime.Parse("2006/05/05"))
							tc.Text += "<font color=red>こどもの日</font><br>";
						if(dtCellDay == DateTime.Parse("2006/07/17"))
							tc.Text += "<font color=red>海の日</font><br>";
						if(dtCellDay == DateTime.Parse("2006/09/18"))
							tc.Text += "<font color=red>敬老の日</font><br>";
						if(dtCellDay == DateTime.Parse("2006/09/23"))
							tc.Text += "<font color=red>秋分の日</font><br>";
						if(dtCellDay == DateTime.Parse("2006/10/09"))
							tc.Text += "<font color=red>体育の日</font><br>";
						if(dtCellDay == DateTime.Parse("2006/11/03"))
							tc.Text += "<font color=red>文化の日</font><br>";
						if(dtCellDay == DateTime.Parse("2006/11/23"))
							tc.Text += "<font color=red>勤労感謝の日</font><br>";
						if(dtCellDay == DateTime.Parse("2006/12/23"))
							tc.Text += "<font color=red>天皇誕生日</font><br>";
					}
					else if(dtCellDay.Year == 2007)
					{
						if(dtCellDay == DateTime.Parse("2007/01/01") || dtCellDay == DateTime.Parse("2007/01/08") || dtCellDay == DateTime.Parse("2007/02/11")
						|| dtCellDay == DateTime.Parse("2007/02/12") || dtCellDay == DateTime.Parse("2007/03/21") || dtCellDay == DateTime.Parse("2007/04/29")
						|| dtCellDay == DateTime.Parse("2007/04/30") || dtCellDay == DateTime.Parse("2007/05/03") || dtCellDay == DateTime.Parse("2007/05/04")
						|| dtCellDay == DateTime.Parse("2007/05/05") || dtCellDay == DateTime.Parse("2007/07/16") || dtCellDay == DateTime.Parse("2007/09/17")
						|| dtCellDay == DateTime.Parse("2007/09/23") || dtCellDay == DateTime.Parse("2007/09/24") || dtCellDay == DateTime.Parse("2007/10/08")
						|| dtCellDay == DateTime.Parse("2007/11/03") || dtCellDay == DateTime.Parse("2007/11/23") || dtCellDay == DateTime.Parse("2007/12/23")
						|| dtCellDay == DateTime.Parse("2007/12/24"))
							tc.BackColor = System.Drawing.Color.MistyRose;

						if(dtCellDay == DateTime.Parse("2007/01/01"))
							tc.Text += "<font color=red>元日</font><br>";
						if(dtCellDay == DateTime.Parse("2007/01/08"))
							tc.Text += "<font color=red>成人の日</font><br>";
						if(dtCellDay == DateTime.Parse("2007/02/11"))
							tc.Text += "<font color=red>建国記念の日</font><br>";
						if(dtCellDay == DateTime.Parse("2007/02/12"))
							tc.Text += "<font color=red>振替休日</font><br>";
						if(dtCellDay == DateTime.Parse("2007/03/21"))
							tc.Text += "<font color=red>春分の日</font><br>";
						if(dtCellDay == DateTime.Parse("2007/04/29"))
							tc.Text += "<font color=red>昭和の日</font><br>";
						if(dtCellDay == DateTime.Parse("2007/04/30"))
							tc.Text += "<font color=red>振替休日</font><br>";
						if(dtCellDay == DateTime.Parse("2007/05/03"))
							tc.Text += "<font color=red>憲法記念日</font><br>";
						if(dtCellDay == DateTime.Parse("2007/05/04"))
							tc.Text += "<font color=red>みどりの日</font><br>";
						if(dtCellDay == DateTime.Parse("2007/05/05"))
							tc.Text += "<font color=red>こどもの日</font><br>";
						if(dtCellDay == DateTime.Parse("2007/07/16"))
							tc.Text += "<font color=red>海の日</font><br>";
						if(dtCellDay == DateTime.Parse("2007/09/17"))
							tc.Text += "<font color=red>敬老の日</font><br>";
						if(dtCellDay == DateTime.Parse("2007/09/23"))
							tc.Text += "<font color=red>秋分の日</font><br>";
						if(dtCellDay == DateTime.Parse("2007/09/24"))
							tc.Text += "<font color=red>振替休日</font><br>";
						if(dtCellDay == DateTime.Parse("2007/10/08"))
							tc.Text += "<font color=red>体育の日</font><br>";
						if(dtCellDay == DateTime.Parse("2007/11/03"))
							tc.Text += "<font color=red>文化の日</font><br>";
						if(dtCellDay == DateTime.Parse("2007/11/23"))
							tc.Text += "<font color=red>勤労感謝の日</font><br>";
						if(dtCellDay == DateTime.Parse("2007/12/23"))
							tc.Text += "<font color=red>天皇誕生日</font><br>";
						if(dtCellDay == DateTime.Parse("2007/12/24"))
							tc.Text += "<font color=red>振替休日</font><br>";
					}
					else if(dtCellDay.Year == 2008)
					{
						if(dtCellDay == DateTime.Parse("2008/01/01") || dtCellDay == DateTime.Parse("2008/01/14") || dtCellDay == DateTime.Parse("2008/02/11")
						|| dtCellDay == DateTime.Parse("2008/03/20") || dtCellDay == DateTime.Parse("2008/04/29") || dtCellDay == DateTime.Parse("2008/05/03")
						|| dtCellDay == DateTime.Parse("2008/05/04") || dtCellDay == DateTime.Parse("2008/05/05") || dtCellDay == DateTime.Parse("2008/05/06")
						|| dtCellDay == DateTime.Parse("2008/07/21") || dtCellDay == DateTime.Parse("2008/09/15") || dtCellDay == DateTime.Parse("2008/09/23")
						|| dtCellDay == DateTime.Parse("2008/10/13") || dtCellDay == DateTime.Parse("2008/11/03") || dtCellDay == DateTime.Parse("2008/11/23")
						|| dtCellDay == DateTime.Parse("2008/11/24") || dtCellDay == DateTime.Parse("2008/12/23"))
							tc.BackColor = System.Drawing.Color.MistyRose;

						if(dtCellDay == DateTime.Parse("2008/01/01"))
							tc.Text += "<font color=red>元日</font><br>";
						if(dtCellDay == DateTime.Parse("2008/01/14"))
							tc.Text += "<font color=red>成人の日</font><br>";
						if(dtCellDay == DateTime.Parse("2008/02/11"))
							tc.Text += "<font color=red>建国記念の日</font><br>";
						if(dtCellDay == DateTime.Parse("2008/03/20"))
							tc.Text += "<font color=red>春分の日</font><br>";
						if(dtCellDay == DateTime.Parse("2008/04/29"))
							tc.Text += "<font color=red>昭和の日</font><br>";
						if(dtCellDay == DateTime.Parse("2008/05/03"))
							tc.Text += "<font color=red>憲法記念日</font><br>";
						if(dtCellDay == DateTime.Parse("2008/05/04"))
							tc.Text += "<font color=red>みどりの日</font><br>";
						if(dtCellDay == DateTime.Parse("2008/05/05"))
							tc.Text += "<font color=red>こどもの日</font><br>";
						if(dtCellDay == DateTime.Parse("2008/05/06"))
							tc.Text += "<font color=red>振替休日</font><br>";
						if(dtCellDay == DateTime.Parse("2008/07/21"))
							tc.Text += "<font color=red>海の日</font><br>";
						if(dtCellDay == DateTime.Parse("2008/09/15"))
							tc.Text += "<font color=red>敬老の日</font><br>";
						if(dtCellDay == DateTime.Parse("2008/09/23"))
							tc.Text += "<font color=red>秋分の日</font><br>";
						if(dtCellDay == DateTime.Parse("2008/10/13"))
							tc.Text += "<font color=red>体育の日</font><br>";
						if(dtCellDay == DateTime.Parse("2008/11/03"))
							tc.Text += "<font color=red>文化の日</font><br>";
						if(dtCellDay == DateTime.Parse("2008/11/23"))
							tc.Text += "<font color=red>勤労感謝の日</font><br>";
						if(dtCellDay == DateTime.Parse("2008/11/24"))
							tc.Text += "<font color=red>振替休日</font><br>";
						if(dtCellDay == DateTime.Parse("2008/12/23"))
							tc.Text += "<font color=red>天皇誕生日</font><br>";
					}
					else if(dtCellDay.Year == 2009)
					{
						if(dtCellDay == DateTime.Parse("2009/01/01") || dtCellDay == DateTime.Parse("2009/01/12") || dtCellDay == DateTime.Parse("2009/02/11")
						|| dtCellDay == DateTime.Parse("2009/03/20") || dtCellDay == DateTime.Parse("2009/04/29") || dtCellDay == DateTime.Parse("2009/05/03")
						|| dtCellDay == DateTime.Parse("2009/05/04") || dtCellDay == DateTime.Parse("2009/05/05") || dtCellDay == DateTime.Parse("2009/05/06")
						|| dtCellDay == DateTime.Parse("2009/07/20") || dtCellDay == DateTime.Parse("2009/09/21") || dtCellDay == DateTime.Parse("2009/09/22")
						|| dtCellDay == DateTime.Parse("2009/09/23") || dtCellDay == DateTime.Parse("2009/10/12") || dtCellDay == DateTime.Parse("2009/11/03")
						|| dtCellDay == DateTime.Parse("2009/11/23") || dtCellDay == DateTime.Parse("2009/12/23"))
							tc.BackColor = System.Drawing.Color.MistyRose;

						if(dtCellDay == DateTime.Parse("2009/01/01"))
							tc.Text += "<font color=red>元日</font><br>";
						if(dtCellDay == DateTime.Parse("2009/01/12"))
							tc.Text += "<font color=red>成人の日</font><br>";
						if(dtCellDay == DateTime.Parse("2009/02/11"))
							tc.Text += "<font color=red>建国記念の日</font><br>";
						if(dtCellDay == DateTime.Parse("2009/03/20"))
							tc.Text += "<font color=red>春分の日</font><br>";
						if(dtCellDay == DateTime.Parse("2009/04/29"))
							tc.Text += "<font color=red>昭和の日</font><br>";
						if(dtCellDay == DateTime.Parse("2009/05/03"))
							tc.Text += "<font color=red>憲法記念日</font><br>";
						if(dtCellDay == DateTime.Parse("2009/05/04"))
							tc.Text += "<font color=red>みどりの日</font><br>";
						if(dtCellDay == DateTime.Parse("2009/05/05"))
							tc.Text += "<font color=red>こどもの日</font><br>";
						if(dtCellDay == DateTime.Parse("2009/05/06"))
							tc.Text += "<font color=red>振替休日</font><br>";
						if(dtCellDay == DateTime.Parse("2009/07/20"))
							tc.Text += "<font color=red>海の日</font><br>";
						if(dtCellDay == DateTime.Parse("2009/09/21"))
							tc.Text += "<font color=red>敬老の日</font><br>";
						if(dtCellDay == DateTime.Parse("2009/09/22"))
							tc.Text += "<font color=red>国民の休日</font><br>";
						if(dtCellDay == DateTime.Parse("2009/09/23"))
							tc.Text += "<font color=red>秋分の日</font><br>";
						if(dtCellDay == DateTime.Parse("2009/10/12"))
							tc.Text += "<font color=red>体育の日</font><br>";
						if(dtCellDay == DateTime.Parse("2009/11/03"))
							tc.Text += "<font color=red>文化の日</font><br>";
						if(dtCellDay == DateTime.Parse("2009/11/23"))
							tc.Text += "<font color=red>勤労感謝の日</font><br>";
						if(dtCellDay == DateTime.Parse("2009/12/23"))
							tc.Text += "<font color=red>天皇誕生日</font><br>";
					}
					else if(dtCellDay.Year == 2010)
					{
						// 2010 is the last year with a holiday list; from 2011 on, no date is
						// coloured or labelled as a holiday.
						if(dtCellDay == DateTime.Parse("2010/01/01") || dtCellDay == DateTime.Parse("2010/01/11") || dtCellDay == DateTime.Parse("2010/02/11")
						|| dtCellDay == DateTime.Parse("2010/03/21") || dtCellDay == DateTime.Parse("2010/03/22") || dtCellDay == DateTime.Parse("2010/04/29")
						|| dtCellDay == DateTime.Parse("2010/05/03") || dtCellDay == DateTime.Parse("2010/05/04") || dtCellDay == DateTime.Parse("2010/05/05")
						|| dtCellDay == DateTime.Parse("2010/07/19") || dtCellDay == DateTime.Parse("2010/09/20") || dtCellDay == DateTime.Parse("2010/09/23")
						|| dtCellDay == DateTime.Parse("2010/10/11") || dtCellDay == DateTime.Parse("2010/11/03") || dtCellDay == DateTime.Parse("2010/11/23")
						|| dtCellDay == DateTime.Parse("2010/12/23"))
							tc.BackColor = System.Drawing.Color.MistyRose;

						if(dtCellDay == DateTime.Parse("2010/01/01"))
							tc.Text += "<font color=red>元日</font><br>";
						if(dtCellDay == DateTime.Parse("2010/01/11"))
							tc.Text += "<font color=red>成人の日</font><br>";
						if(dtCellDay == DateTime.Parse("2010/02/11"))
							tc.Text += "<font color=red>建国記念の日</font><br>";
						if(dtCellDay == DateTime.Parse("2010/03/21"))
							tc.Text += "<font color=red>春分の日</font><br>";
						if(dtCellDay == DateTime.Parse("2010/03/22"))
							tc.Text += "<font color=red>振替休日</font><br>";
						if(dtCellDay == DateTime.Parse("2010/04/29"))
							tc.Text += "<font color=red>昭和の日</font><br>";
						if(dtCellDay == DateTime.Parse("2010/05/03"))
							tc.Text += "<font color=red>憲法記念日</font><br>";
						if(dtCellDay == DateTime.Parse("2010/05/04"))
							tc.Text += "<font color=red>みどりの日</font><br>";
						if(dtCellDay == DateTime.Parse("2010/05/05"))
							tc.Text += "<font color=red>こどもの日</font><br>";
						if(dtCellDay == DateTime.Parse("2010/07/19"))
							tc.Text += "<font color=red>海の日</font><br>";
						if(dtCellDay == DateTime.Parse("2010/09/20"))
							tc.Text += "<font color=red>敬老の日</font><br>";
						if(dtCellDay == DateTime.Parse("2010/09/23"))
							tc.Text += "<font color=red>秋分の日</font><br>";
						if(dtCellDay == DateTime.Parse("2010/10/11"))
							tc.Text += "<font color=red>体育の日</font><br>";
						if(dtCellDay == DateTime.Parse("2010/11/03"))
							tc.Text += "<font color=red>文化の日</font><br>";
						if(dtCellDay == DateTime.Parse("2010/11/23"))
							tc.Text += "<font color=red>勤労感謝の日</font><br>";
						if(dtCellDay == DateTime.Parse("2010/12/23"))
							tc.Text += "<font color=red>天皇誕生日</font><br>";
					}

					// 今月以外の月の場合
					if(dtCellDay.Month != dtMonthFirstDay.Month)
						tc.BackColor = System.Drawing.Color.WhiteSmoke;

					// The WhiteSmoke test for out-of-month days runs after the weekend and holiday
					// colours, so it overrides them. Cells are then appended in column order.
					tr.Cells.Add(tc);
					// Advancing one day per cell keeps dtCellDay equal to dtFirstDay plus the
					// cell's offset, the same offset j the schedule loops use.
					dtCellDay = dtCellDay.AddDays(1);//日付をインクリメント
				}
				// Rows go in as date row, then band. The schedule loops address week w's date row
				// as index 2w+1 and its band as 2w+2, which matches this order with one row in
				// Table2 ahead of the generated ones.
				Table2.Rows.Add(tr);

				// The band row starts with no cells. While every date cell above spans two rows it
				// shows nothing, and cells are added only where untimed entries fall.
				tr = new TableRow();
				tr.BackColor = Color.LightYellow;
				Table2.Rows.Add(tr);
			}
			//カレンダー列ループ終了
			//カレンダー行ループ終了
			//カレンダー作成終了
								
			// データベースから予定を読み出してセットする

			SqlCommand cmd;
			SqlDataReader dr;

			using(SqlConnection cn = new SqlConnection(strDBConnect))
			{
				cn.Open();

				// Ids starting with setubi are looked up in tb_SetubiID after removing those six
				// characters, so setubi12 queries SetubiID 12; other ids are looked up in tb_User.
				if(strHyouziUserID.StartsWith("setubi"))
				{
					cmd = new SqlCommand("SELECT SetubiMei FROM tb_SetubiID WHERE SetubiID = @id ", cn);
					cmd.Parameters.AddWithValue("@id", strHyouziUserID.Remove(0, 6));
				}
				else
				{
					cmd = new SqlCommand("SELECT UserName FROM tb_User WHERE UserID = @id ", cn);
					cmd.Parameters.AddWithValue("@id", strHyouziUserID);
				}
				dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					strHyouziUserName = dr.GetString(0);
					// Each matching row appends its name to the heading after a Japanese comma;
					// with no match, the heading shows only the year and month.
					Label1.Text += "、" + dr.GetString(0);
				}
				dr.Close();
				
				// スケジュール（時間表示あり）を取り出す
				cmd = new SqlCommand("SELECT * FROM " + QuoteName("tb_Schedule1_" + strHyouziUserID) + " WHERE StartDateTime >= '" + dtFirstDay.ToString("yyyy/MM/dd") + "' AND StartDateTime < '" + dtLastDay.AddDays(1).ToString("yyyy/MM/dd") + "' ORDER BY StartDateTime", cn);
				// Timed entries are read for the whole grid, from dtFirstDay up to the day after
				// dtLastDay, so neighbouring-month days in the first and last rows also show
				// theirs. As read here and written by Button1_Click, column 0 is the integer key
				// used for deletion, 1 the start, 3 the time text, 4 the content, 5 the note and 6
				// the private flag.
				dr = cmd.ExecuteReader();

				while (dr.Read())
				{
					
					//削除用リンク
					String strDel = "<a href=\"schedulemember.aspx?del=schedule1&user=" + strHyouziUserID + "&key=" 
						+ dr.GetInt32(0).ToString() + "&year=" + strYear + "&month=" + strMonth
						+ "\" style=\"color:SkyBlue;text-decoration:none;\"><font size=1>●</font></a>";

					// 備考アイコンの準備
					// 詳細情報あるならアイコン表示とツールチップにテキストセットする
					String strBikouInfo = "";
					// Each entry is prefixed by a small ● link that reloads this page with
					// del=schedule1 and its key, which Page_Load handles. A non-empty note adds an
					// icon whose alt text is the HTML-encoded note.
					if(dr.GetString(5) != "")
						strBikouInfo = "<img src=\"moreinfo.gif\" alt=\"" + HttpUtility.HtmlEncode(dr.GetString(5)) + "\">";

					// スケジュールを適切なセルに挿入していく
					for(int j = 0; j < ts.Days; j++)
					{
						// The scan tests every grid day and places the entry on the day whose
						// [day, next day) range holds its start. For example, a 14:30 start on the
						// tenth grid day matches offset 9 only.
						if(dr.GetDateTime(1) >= dtFirstDay.AddDays(j) && dr.GetDateTime(1) < dtFirstDay.AddDays(j + 1))
						{
							// Offset j maps to week j/7 and column j%7. Offset 9 is week 1, column
							// 2, written into row 3, the date row of that week.
							int i = j / 7 * 2 + 1;
							int k = j % 7;
							Table2.Rows[i].Cells[k].Text += strDel + dr.GetString(3);
							// A flag of 1 shows 非公開 in place of the content and note; the time
							// text and delete link are still shown.
							if(dr.GetString(6) == "1")
								Table2.Rows[i].Cells[k].Text += "非公開";
							else
								Table2.Rows[i].Cells[k].Text += HttpUtility.HtmlEncode(dr.GetString(4)) + strBikouInfo;
							// Entries are appended in StartDateTime order, one per line, under the
							// date and any holiday name.
							Table2.Rows[i].Cells[k].Text += "<br>";
						}
					}
				}
				dr.Close();

				// 時間表示なしのスケジュールを取り出す
				cmd = new SqlCommand("SELECT * FROM " + QuoteName("tb_Schedule2_" + strHyouziUserID) + " WHERE Hiniti >= '" + dtFirstDay.ToString("yyyy/MM/dd") + "' AND Hiniti < '" + dtLastDay.AddDays(1).ToString("yyyy/MM/dd") + "' ORDER BY Hiniti" , cn);
				// Untimed entries are stored one row per day and read over the same grid range.
				// Column 0 is the day, 1 the first day of its run, 2 the content and 3 the note,
				// as the 連 branch of Button1_Click writes them.
				dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					// 削除用リンク
					String strDel = "<a href=\"schedulemember.aspx?del=schedule2&user=" + strHyouziUserID + "&key=" 
						+ dr.GetDateTime(1).ToString("yyyy/MM/dd") + "&year=" + strYear + "&month=" + strMonth
						+ "\" style=\"color:SkyBlue;text-decoration:none;\"><font size=1>●</font></a>";

					String strBikouInfo = "";
					// The delete link keys on the run's first day, so clicking it on any day of a
					// run removes the whole run.
					if(dr.GetString(3) != "")
						strBikouInfo = "<img src=\"moreinfo.gif\" alt=\"" + HttpUtility.HtmlEncode(dr.GetString(3)) + "\">";

					for(int j = 0; j < ts.Days; j++)
					{
						if(dr.GetDateTime(0) >= dtFirstDay.AddDays(j) && dr.GetDateTime(0) < dtFirstDay.AddDays(j + 1))
						{
							// Same mapping as for timed entries: i is the week's date row and i +
							// 1 its band row.
							int i = j / 7 * 2 + 1;
							int k = j % 7;
							if(dr.GetDateTime(0).Equals(dr.GetDateTime(1)) || k == 0)	// 予定入力の期間が一日、もしくは週の初日の場合、予定表示欄は初日のみ
							{
								// Cutting the date cell's RowSpan to 1 uncovers its column in the
								// band, so the cell added to row i + 1 falls under that day;
								// columns whose date cell still spans two rows stay covered. A run
								// gets its own cell, holding the link, content and note icon, on
								// its first day and again on each Sunday it reaches.
								Table2.Rows[i].Cells[k].RowSpan = 1;
								TableCell tcAdd = new TableCell();
								tcAdd.Text = strDel + HttpUtility.HtmlEncode(dr.GetString(2)) + strBikouInfo + "<br>";
								tcAdd.ColumnSpan = 1;
								Table2.Rows[i + 1].Cells.Add(tcAdd);
							}
							else
							{
								Table2.Rows[i].Cells[k].RowSpan = 1;
								// Later days of a run widen the band's last cell by one column. A
								// run from Friday to Sunday shows as a two-column bar over Friday
								// and Saturday, then a new one-column cell on Sunday. This depends
								// on the entries arriving in day order, which ORDER BY Hiniti
								// gives.
								Table2.Rows[i + 1].Cells[Table2.Rows[i + 1].Cells.Count - 1].ColumnSpan += 1;
							}
						}
					}
				}
				dr.Close();
			}
		}
		#region Web フォーム デザイナで生成されたコード 
		/// <summary>
		/// InitializeComponent attaches the Load, PreRender and both Click handlers before
		/// base.OnInit runs, so they are in place for the rest of the page cycle.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: この呼び出しは、ASP.NET Web フォーム デザイナで必要です。
			//
			InitializeComponent();
			base.OnInit(e);
		}	
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.Button2.Click += new System.EventHandler(this.Button2_Click);
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(schedulemember_PreRender);
		}
		#endregion


		/// <summary>
		/// Handles Button1 on postback, after Page_Load has set strDBConnect and strHyouziUserID
		/// and before PreRender draws the grid. It turns the dropdown date and times into start and
		/// end values. It then inserts according to the repeat mode in DropDownList10's text: one
		/// row, one weekday each week, every weekday, every day, or a run of days.
		/// </summary>
		private void Button1_Click(object sender, System.EventArgs e)
		{

			// データベースを編集する

			using(SqlConnection cn = new SqlConnection(strDBConnect))
			{
				cn.Open();

				SqlCommand cmd;
				SqlDataReader dr;

				// 予定登録の共通項目
				
				// 時間表示のある予定（TB_Schedule1_キャビネット名）の読み取り項目
				String strQueryDate = DropDownList1.SelectedItem.Value.ToString() + "/" 
					+ DropDownList2.SelectedItem.Value.ToString() + "/" 
					+ DropDownList3.SelectedItem.Value.ToString();
				// Times are hour:minute text from the dropdowns; an hour of -- means no time was
				// given.
				String strQueryTime = DropDownList4.SelectedItem.Value.ToString() + ":" + DropDownList5.SelectedItem.Value.ToString();
				String strQueryEndTime = DropDownList6.SelectedItem.Value.ToString() + ":" + DropDownList7.SelectedItem.Value.ToString();
				
				// 時間表示のある予定（TB_Schedule1_）の書込み
				String strStartDateTime = strQueryDate;
				String strEndDateTime = strQueryDate;
				String strZikan = "";
				
				// The mode is matched on the item's text, while the 連 branch reads the same item's
				// value as a day count.
				String strKurikaesi = DropDownList10.SelectedItem.Text;
				// Single quotes are doubled because content and note are written inside quoted SQL
				// literals below.
				String strNaiyou = TextBox1.Text.Replace("'", "''");
				String strBikou = TextBox2.Text.Replace("'", "''");
				// Every row this handler writes is public; PreRender hides the content only when
				// this column is 1.
				String strKokai = "0";

				// SQL文（共通）
				String strSQL = "";
				
				
				//時間処理用時間記録ーー入力日の読み取り用はじめ
				DateTime dtQueryDate = DateTime.Parse(DropDownList1.SelectedItem.Value.ToString() + "/" 
					+ DropDownList2.SelectedItem.Value.ToString() + "/01");
				//時間処理用時間記録ーー入力日の読み取り用おわり
				
				//時間処理用時間記録ーー終了終了日
				DateTime dtQueryDateBF = DateTime.Parse(DropDownList1.SelectedItem.Value.ToString() + "/" 
					+ DropDownList2.SelectedItem.Value.ToString() + "/01");
				//時間処理用時間記録ーー終了終了日
				
				
				//時間処理用時間記録ーー繰り返し終了日はじめ
				DateTime dtQueryDateEND = DateTime.Parse(DropDownList1.SelectedItem.Value.ToString() + "/" 
					+ DropDownList2.SelectedItem.Value.ToString() + "/01");
				//時間処理用時間記録ーー繰り返し終了日おわり

				// 時間表示のある予定か否かで、登録する日時情報、SQL文を変える
				if(DropDownList4.SelectedItem.Value.ToString() != "--")
				{
					//時間処理用時間記録ーー開始は開始入力時間はじめ
					dtQueryDate = DateTime.Parse(DropDownList1.SelectedItem.Value.ToString()
							+ "/" + DropDownList2.SelectedItem.Value.ToString()
							+ "/01 " + strQueryTime + ":00"); 

					// All three date-times start on the 1st of the chosen month, not the chosen
					// day, with the start time added when given. dtQueryDate walks through the
					// month, dtQueryDateBF stays fixed as the month reference for the loops, and
					// dtQueryDateEND tracks the matching end.
					dtQueryDateBF = DateTime.Parse(DropDownList1.SelectedItem.Value.ToString()
							+ "/" + DropDownList2.SelectedItem.Value.ToString()
							+ "/01 " + strQueryTime + ":00"); 

					dtQueryDateEND = DateTime.Parse(DropDownList1.SelectedItem.Value.ToString()
							+ "/" + DropDownList2.SelectedItem.Value.ToString()
							+ "/01 " + strQueryTime + ":00");
					//時間処理用時間記録ーー開始は開始入力時間おわり

					strZikan = strQueryTime;
					// For the single mode, start and end keep the chosen day; without a start time
					// they remain date-only text such as 2008/05/03.
					strStartDateTime += " " + strQueryTime + ":00";
					if(DropDownList6.SelectedItem.Value.ToString() != "--")
					{
						strEndDateTime += " " + strQueryEndTime + ":00";
						//時間処理用時間記録ーー終了日設定はじめ
						dtQueryDateEND = DateTime.Parse(DropDownList1.SelectedItem.Value.ToString()
							+ "/" + DropDownList2.SelectedItem.Value.ToString()
							+ "/01 " + strQueryEndTime + ":00");
						//時間処理用時間記録ーー終了日設定おわり

						DateTime dtStart = DateTime.Parse(strStartDateTime);
						DateTime dtEnd = DateTime.Parse(strEndDateTime);
						// The time label gets -end only when the end is later than the start: a
						// start of 9:00 with an end of 10:30 gives 9:00-10:30, while an end at or
						// before the start keeps just 9:00. Without an end hour, the end stays the
						// chosen date at midnight.
						if(dtStart < dtEnd)
							strZikan += "-" + strQueryEndTime;
					}
				}

				// Single mode writes one row for the chosen day and times.
				if(strKurikaesi.Equals("単"))
				{
					strSQL = "INSERT " + QuoteName("tb_Schedule1_" + strHyouziUserID) + " VALUES('" + strStartDateTime + "','" + strEndDateTime + "','" 
						+ strZikan + "','" + strNaiyou + "','" + strBikou + "','" + strKokai + "')";
					
					cmd = new SqlCommand(strSQL, cn);
					cmd.ExecuteNonQuery();
				}
				else if(strKurikaesi.Equals("月") || strKurikaesi.Equals("火") || strKurikaesi.Equals("水")
					|| strKurikaesi.Equals("木") || strKurikaesi.Equals("金") || strKurikaesi.Equals("土") || strKurikaesi.Equals("日"))
				{
					// 予定の開始日を予定の指定曜日に調整する
					if(strKurikaesi.Equals("月"))
						dtQueryDate = dtQueryDate.AddDays((1 - (int)dtQueryDate.DayOfWeek + 7) % 7);
					if(strKurikaesi.Equals("火"))
						dtQueryDate = dtQueryDate.AddDays((2 - (int)dtQueryDate.DayOfWeek + 7) % 7);
					if(strKurikaesi.Equals("水"))
						dtQueryDate = dtQueryDate.AddDays((3 - (int)dtQueryDate.DayOfWeek + 7) % 7);
					if(strKurikaesi.Equals("木"))
						dtQueryDate = dtQueryDate.AddDays((4 - (int)dtQueryDate.DayOfWeek + 7) % 7);
					if(strKurikaesi.Equals("金"))
						dtQueryDate = dtQueryDate.AddDays((5 - (int)dtQueryDate.DayOfWeek + 7) % 7);
					if(strKurikaesi.Equals("土"))
						dtQueryDate = dtQueryDate.AddDays((6 - (int)dtQueryDate.DayOfWeek + 7) % 7);
					if(strKurikaesi.Equals("日"))
						dtQueryDate = dtQueryDate.AddDays((0 - (int)dtQueryDate.DayOfWeek + 7) % 7);
					// Each weekday branch moves the 1st forward by (target - DayOfWeek + 7) % 7
					// days, or 0 when it already matches. For a month starting on a Wednesday (3),
					// Monday (1) gives (1-3+7)%7 = 5, the 6th. The end moves by the same number of
					// whole days, so each row keeps its time span.
					dtQueryDateEND = dtQueryDateEND.AddDays((dtQueryDate - dtQueryDateBF).Days);

					strStartDateTime = dtQueryDate.ToString("yyyy/MM/dd HH:mm:ss");
					strEndDateTime = dtQueryDateEND.ToString("yyyy/MM/dd HH:mm:ss");

					// One INSERT per week is appended to a single batch until the date leaves the
					// chosen month, so every matching weekday from the first one on gets a row.
					// The chosen day dropdown plays no part in this mode.
					while(dtQueryDate.Month == dtQueryDateBF.Month)	// 予定入力年月の始日曜日から月後半へ入力していく
					{
						strSQL = strSQL + "INSERT " + QuoteName("tb_Schedule1_" + strHyouziUserID) + " VALUES('" + strStartDateTime + "','" + strEndDateTime + "','" 
							+ strZikan + "','" + strNaiyou + "','" + strBikou + "','" + strKokai + "') ";
						dtQueryDate = dtQueryDate.AddDays(7);
						dtQueryDateEND = dtQueryDateEND.AddDays(7);
						strStartDateTime = dtQueryDate.ToString("yyyy/MM/dd HH:mm:ss");
						strEndDateTime = dtQueryDateEND.ToString("yyyy/MM/dd HH:mm:ss");

					}

					// The whole batch of inserts runs in one ExecuteNonQuery call.
					cmd = new SqlCommand(strSQL, cn);
					cmd.ExecuteNonQuery();
				}
				else if(strKurikaesi.Equals("月-金"))
				{
					// The loop runs from the 1st to the month's last day; Saturdays and Sundays
					// are skipped but still advance both dates by one day.
					while(dtQueryDate.Month == dtQueryDateBF.Month)	// 予定入力年月の始日から月後半へ入力していく
					{
						// 月-金であるならば、土日は登録しない
						if(dtQueryDate.DayOfWeek != DayOfWeek.Sunday && dtQueryDate.DayOfWeek != DayOfWeek.Saturday)
						{
							strStartDateTime = dtQueryDate.ToString("yyyy/MM/dd HH:mm:ss");
							strEndDateTime = dtQueryDateEND.ToString("yyyy/MM/dd HH:mm:ss");

							strSQL = strSQL + "INSERT " + QuoteName("tb_Schedule1_" + strHyouziUserID) + " VALUES('" + strStartDateTime + "','" + strEndDateTime + "','" 
								+ strZikan + "','" + strNaiyou + "','" + strBikou + "','" + strKokai + "') ";
						}
						dtQueryDate = dtQueryDate.AddDays(1);
						dtQueryDateEND = dtQueryDateEND.AddDays(1);
					}

					cmd = new SqlCommand(strSQL, cn);
					cmd.ExecuteNonQuery();
				}
				else if(strKurikaesi.Equals("毎日"))
				{
					// Every day of the chosen month from the 1st gets a row, for example 30 rows
					// for June.
					while(dtQueryDate.Month == dtQueryDateBF.Month)	// 予定入力年月の始日から月後半へ入力していく
					{
						strStartDateTime = dtQueryDate.ToString("yyyy/MM/dd HH:mm:ss");
						strEndDateTime = dtQueryDateEND.ToString("yyyy/MM/dd HH:mm:ss");

						strSQL = strSQL + "INSERT " + QuoteName("tb_Schedule1_" + strHyouziUserID) + " VALUES('" + strStartDateTime + "','" + strEndDateTime + "','" 
							+ strZikan + "','" + strNaiyou + "','" + strBikou + "','" + strKokai + "') ";
						dtQueryDate = dtQueryDate.AddDays(1);
						dtQueryDateEND = dtQueryDateEND.AddDays(1);
					}

					cmd = new SqlCommand(strSQL, cn);
					cmd.ExecuteNonQuery();
				}
				else if(strKurikaesi.StartsWith("連"))
				{
					// 「連」を含む文字列を連続で登録できる。連続登録の期日を指定して、期間内に予定がなければ
					// その期間内のスケジュールを連続登録する
					int nKikan = int.Parse(DropDownList10.SelectedItem.Value.ToString());
					// The dropdown value is the run length in days, and strKi is the first day
					// after the run. A 3-day run from 2008/05/03 gives 2008/05/06, so the check
					// below covers 05/03 through 05/05.
					String strKi = DateTime.Parse(strQueryDate).AddDays(nKikan).ToString("yyyy/MM/dd");

					cmd = new SqlCommand("SELECT COUNT(*) FROM " + QuoteName("tb_Schedule2_" + strHyouziUserID) + " WHERE Hiniti >= '" + strQueryDate 
						+ "' AND Hiniti < '" + strKi + "' ", cn);
					dr = cmd.ExecuteReader();
					dr.Read();
					// COUNT(*) returns exactly one row, so Read is followed directly by GetInt32.
					int nCount = dr.GetInt32(0);
					dr.Close();

					// Any existing untimed entry in the range blocks the whole run; the handler
					// then writes nothing and reports nothing.
					if(nCount == 0)
					{
						// 連続登録の期間の全日に対して、スケジュール登録を行う
						strSQL = "INSERT " + QuoteName("tb_Schedule2_" + strHyouziUserID) + " VALUES('" + strQueryDate + "','" + strQueryDate + "','" 
							+ strNaiyou + "','" + strBikou + "') ";
						// Day 0 is written above, and i from 1 to nKikan - 1 adds the rest. Each
						// row stores the run's first day as its start, so PreRender can join the
						// days into one bar and Page_Load can delete them together. ParseExact
						// needs strQueryDate with a four-digit year and two-digit month and day,
						// or it throws.
						for(int i = 1; i < nKikan; i++)
						{
							strSQL = strSQL + "INSERT " + QuoteName("tb_Schedule2_" + strHyouziUserID) + " VALUES('" 
								+ DateTime.ParseExact(strQueryDate, "yyyy/MM/dd", null).AddDays(i).ToString("yyyy/MM/dd") + "','" 
								+ strQueryDate + "','" + strNaiyou + "','" + strBikou + "') ";
						}
						cmd = new SqlCommand(strSQL, cn);
						cmd.ExecuteNonQuery();
					}
				}
			}

		}

		private void Button2_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Wraps a name in square brackets and doubles any ] inside, so a]b becomes [a]]b] and the
		/// whole text is read as one identifier.
		/// </summary>
		private static string QuoteName(string name)
		{
			return "[" + name.Replace("]", "]]") + "]";
		}
	}
}
