/*
 * Shows one user's schedules as a month calendar and lets that user add or delete entries.
 * Page_Load builds the connection string from session credentials and takes the year and month
 * from the query string or today. When a delete link was clicked, it also removes the rows and
 * redirects. On a postback, Button1_Click runs after Page_Load and before the PreRender handler,
 * so a new entry is written before the calendar is drawn and shows in the same response. PreRender
 * builds the weeks as pairs of table rows and marks weekends, listed holidays and today. It then
 * fills in single entries from one per-user table and multi-day entries as bars from a second
 * per-user table.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Drawing;
using System.Data.SqlClient;

namespace groupware
	{
	/// <summary>
	/// schedulemonth の概要の説明です。
	/// </summary>
	public class schedulemonth : System.Web.UI.Page
		{
		/// <summary>
		/// Calendar grid that PreRender fills. Each week adds a day row and then a bar row. Entries
		/// are placed by reading day rows at index 2*week+1, so exactly one row must already be in
		/// the table before PreRender appends its rows.
		/// </summary>
		protected System.Web.UI.WebControls.Table Table2;
		/// <summary>
		/// HyperLink1 to HyperLink12 jump to each month of the shown year, and HyperLink13 and
		/// HyperLink14 step one year back and forward. PreRender sets all of their targets.
		/// </summary>
		protected System.Web.UI.WebControls.HyperLink HyperLink1;
		protected System.Web.UI.WebControls.HyperLink HyperLink2;
		protected System.Web.UI.WebControls.HyperLink HyperLink3;
		protected System.Web.UI.WebControls.HyperLink HyperLink4;
		protected System.Web.UI.WebControls.HyperLink HyperLink5;
		protected System.Web.UI.WebControls.HyperLink HyperLink6;
		protected System.Web.UI.WebControls.HyperLink HyperLink7;
		protected System.Web.UI.WebControls.HyperLink HyperLink8;
		protected System.Web.UI.WebControls.HyperLink HyperLink9;
		protected System.Web.UI.WebControls.HyperLink HyperLink10;
		protected System.Web.UI.WebControls.HyperLink HyperLink11;
		protected System.Web.UI.WebControls.HyperLink HyperLink12;
		protected System.Web.UI.WebControls.HyperLink HyperLink14;
		protected System.Web.UI.WebControls.HyperLink HyperLink13;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.TextBox TextBox2;
		protected System.Web.UI.WebControls.TextBox TextBox1;
		/// <summary>
		/// DropDownList4 and DropDownList5 give the start hour and minute, and DropDownList6 and
		/// DropDownList7 the end hour and minute. An hour value of "--" means no time was chosen,
		/// and then the matching minute list is ignored.
		/// </summary>
		protected System.Web.UI.WebControls.DropDownList DropDownList7;
		protected System.Web.UI.WebControls.DropDownList DropDownList6;
		protected System.Web.UI.WebControls.DropDownList DropDownList5;
		protected System.Web.UI.WebControls.DropDownList DropDownList4;
		/// <summary>
		/// Entry type list. Its Text picks the branch in Button1_Click: 単 or 秘 for one entry, a
		/// weekday letter for weekly, 月-金 for weekdays, 毎日 for daily, and text starting with 連 for
		/// a multi-day run. For 連 types, its Value is the number of days.
		/// </summary>
		protected System.Web.UI.WebControls.DropDownList DropDownList10;
		protected System.Web.UI.WebControls.DropDownList DropDownList3;
		protected System.Web.UI.WebControls.DropDownList DropDownList2;
		/// <summary>
		/// DropDownList1, DropDownList2 and DropDownList3 are the year, month and day of a new
		/// entry. PreRender moves them to today whenever item 0 is selected.
		/// </summary>
		protected System.Web.UI.WebControls.DropDownList DropDownList1;
		protected System.Web.UI.WebControls.Button Button2;
		/// <summary>
		/// Label1 shows the displayed year and month as built in PreRender.
		/// </summary>
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.HyperLink HyperLink15;
		/// <summary>
		/// Rebuilt on every request in Page_Load, which runs before the click handler and
		/// PreRender, so both can use it.
		/// </summary>
		public string strDBConnect="";
		/// <summary>
		/// Session user ID. Besides logging in, it is appended to every table name, so each user
		/// reads and writes their own tb_Schedule1_ and tb_Schedule2_ tables.
		/// </summary>
		public string strUserID="";
		/// <summary>
		/// Displayed year and month. The defaults are today's four-digit year and two-digit month.
		/// Query values replace them unchanged, so month=3 stays "3": no month link is then left
		/// untouched, and the heading reads 3月.
		/// </summary>
		String strYear="";
		String strMonth="";

		/// <summary>
		/// Sets the fields that the later handlers read. It also carries out a delete request
		/// before any drawing happens.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
			{
			// 設定をセットする
			strDBConnect = new SqlConnectionStringBuilder("server=localhost;database=Groupware") { ["User ID"] = Session["ID"], ["Password"] = Session["Pass"] }.ConnectionString;
			strUserID = (String)Session["ID"];
			strYear = System.DateTime.Today.ToString("yyyy");
			strMonth = System.DateTime.Today.ToString("MM");
			// A year or month given in the query string overrides today's value. The calendar
			// links and delete links always send both.
			if(Request.QueryString["year"] != null)
				strYear = Request.QueryString["year"].ToString();
			if(Request.QueryString["month"] != null)
				strMonth = Request.QueryString["month"].ToString();
			// The connection is opened on every request, but it is used only when a delete was
			// requested.
			using(SqlConnection cnn = new SqlConnection(strDBConnect))
				{
				cnn.Open();
				// The del and key values come from the ● links that PreRender writes into each
				// entry.
				if(Request.QueryString["del"] != null)
					{
					String sql = "";
					// For single entries, the key is the entry's ItemNo, which PreRender reads
					// from column 0, so exactly one row is removed.
					if(Request.QueryString["del"].ToString().Equals("schedule1"))
						{
						sql = "DELETE tb_Schedule1_"+strUserID
							+" WHERE ItemNo = @Key";
						}
					else if(Request.QueryString["del"].ToString().Equals("schedule2"))
						{
						// For multi-day entries, every day row stores the same start date.
						// Deleting by StartDate removes the whole run, so three rows starting
						// 2004/05/03 all go with one click.
						sql = "DELETE tb_Schedule2_"+strUserID
							+" WHERE StartDate = @Key";
						}
					SqlCommand cmd1 = new SqlCommand(sql, cnn);
					// The @Key parameter is added only when key is present in the query.
					if(Request.QueryString["key"] != null)
						cmd1.Parameters.Add(new SqlParameter("@Key", Request.QueryString["key"].ToString()));
					cmd1.ExecuteNonQuery();
					// Redirects back to the same month without del and key, so reloading the
					// resulting page does not send the delete again. Response.Redirect also ends
					// the current response.
					Response.Redirect("schedulemonth.aspx?year="+strYear+"&month="+strMonth);
					}
				}
			}

		#region Web フォーム デザイナで生成されたコード
		/// <summary>
		/// InitializeComponent wires the Load, PreRender and button handlers before base.OnInit.
		/// That way the handlers are attached before the page raises those events.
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
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
			{
			this.Button2.Click += new System.EventHandler(this.Button2_Click);
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.schedulemonth_PreRender);
		
	}
		#endregion

		/// <summary>
		/// Runs after Page_Load and any button click. It resets the date pickers and draws the
		/// month given by strYear and strMonth. It then overlays entries from both per-user tables.
		/// </summary>
		private void schedulemonth_PreRender(object sender, System.EventArgs e)
			{
			// Today's year, month and day as integers, used only to preselect the date pickers.
			int currentyear = int.Parse(System.DateTime.Today.ToString("yyyy"));
			int currentmonth = int.Parse(System.DateTime.Today.ToString("MM"));
			int currentday = int.Parse(System.DateTime.Today.ToString("dd"));
			// Year item index is year minus 2003, so 2004 sits at item 1 and 2005 at item 2. The
			// range check confines this jump to 2004 through 2012.
			if(DropDownList1.SelectedIndex == 0  && currentyear>2003 && currentyear<2013)
				{
				// Item 0 is cleared before another item is selected, because a DropDownList with
				// two selected items throws when it renders.
				DropDownList1.Items[0].Selected = false;
				DropDownList1.Items[currentyear - 2003].Selected = true;//ドロップダウンリストのインデックス合わせ
				}
			// Month m sits at item m, so March is selected as item 3.
			if(DropDownList2.SelectedIndex == 0)
				{
				DropDownList2.Items[0].Selected = false;
				DropDownList2.Items[currentmonth].Selected = true;//ドロップダウンリストのインデックス合わせ
				}
			// Day d sits at item d, in the same way as the month list.
			if(DropDownList3.SelectedIndex == 0)
				{
				DropDownList3.Items[0].Selected = false;
				DropDownList3.Items[currentday].Selected = true;//ドロップダウンリストのインデックス合わせ
				}
			// Heading built from the raw strings, for example 2004年01月.
			Label1.Text = strYear+"年"+strMonth+"月";
			// Each link gets a target for its month of the shown year, except the link for the
			// current month, which is skipped. The check compares two-digit strings, so it matches
			// only when strMonth has a leading zero.
			if(!strMonth.Equals("01"))HyperLink1.NavigateUrl = "schedulemonth.aspx?year="+strYear+"&month=01";
			if(!strMonth.Equals("02"))HyperLink2.NavigateUrl = "schedulemonth.aspx?year="+strYear+"&month=02";
			if(!strMonth.Equals("03"))HyperLink3.NavigateUrl = "schedulemonth.aspx?year="+strYear+"&month=03";
			if(!strMonth.Equals("04"))HyperLink4.NavigateUrl = "schedulemonth.aspx?year="+strYear+"&month=04";
			if(!strMonth.Equals("05"))HyperLink5.NavigateUrl = "schedulemonth.aspx?year="+strYear+"&month=05";
			if(!strMonth.Equals("06"))HyperLink6.NavigateUrl = "schedulemonth.aspx?year="+strYear+"&month=06";
			if(!strMonth.Equals("07"))HyperLink7.NavigateUrl = "schedulemonth.aspx?year="+strYear+"&month=07";
			if(!strMonth.Equals("08"))HyperLink8.NavigateUrl = "schedulemonth.aspx?year="+strYear+"&month=08";
			if(!strMonth.Equals("09"))HyperLink9.NavigateUrl = "schedulemonth.aspx?year="+strYear+"&month=09";
			if(!strMonth.Equals("10"))HyperLink10.NavigateUrl = "schedulemonth.aspx?year="+strYear+"&month=10";
			if(!strMonth.Equals("11"))HyperLink11.NavigateUrl = "schedulemonth.aspx?year="+strYear+"&month=11";
			if(!strMonth.Equals("12"))HyperLink12.NavigateUrl = "schedulemonth.aspx?year="+strYear+"&month=12";
			// The previous and next year keep the current month. int.Parse throws if the year in
			// the query string is not numeric.
			HyperLink13.Text = (int.Parse(strYear)-1).ToString();
			HyperLink14.Text = (int.Parse(strYear)+1).ToString();
			HyperLink13.NavigateUrl = "schedulemonth.aspx?year="+(int.Parse(strYear)-1).ToString()+"&month="+strMonth;
			HyperLink14.NavigateUrl = "schedulemonth.aspx?year="+(int.Parse(strYear)+1).ToString()+"&month="+strMonth;
			// First and last day of the shown month. DaysInMonth gives 29 for February 2004, so
			// lastdate becomes 2004/02/29.
			DateTime firstdate = DateTime.Parse(strYear+"/"+strMonth+"/01");
			DateTime lastdate = DateTime.Parse(strYear+"/"+strMonth+"/"+System.DateTime.DaysInMonth(firstdate.Year,firstdate.Month).ToString());
			// DayOfWeek counts Sunday as 0, so the grid starts on the Sunday on or before day 1
			// and ends on the Saturday on or after the last day. For January 2004, Thursday the
			// 1st gives a start of 2003/12/28, and Saturday the 31st stays as the end.
			DateTime firstcalender = firstdate.AddDays(-(int)firstdate.DayOfWeek);
			DateTime lastcalender = lastdate.AddDays(6-(int)lastdate.DayOfWeek);
			// The span is always a whole number of weeks. From 2003/12/28 to 2004/02/01 is 35
			// days, which gives 5 weeks.
			TimeSpan calenderdays = lastcalender.AddDays(1)-firstcalender;
			int weeks = calenderdays.Days/7;
			// todaycell moves forward one day per cell across the whole grid, including days from
			// the neighbouring months.
			DateTime todaycell = firstcalender;
			for(int week=0;week<weeks;week++)
				{
				TableRow row = new TableRow();
				for(int dayofweek=0;dayofweek<7;dayofweek++)
					{
					TableCell cell = new TableCell();
					// RowSpan 2 lets a day cell cover the bar row below it. A multi-day entry on
					// that day later sets RowSpan to 1 so that its bar can take that space.
					cell.Height = 70;
					cell.Width = 90;
					cell.RowSpan = 2;
					cell.VerticalAlign = VerticalAlign.Top;
					// Adds a month prefix to the first grid cell and to every 1st of a month.
					// January 2004 therefore shows 12/28 in its first cell and 1/1 on the 1st.
					if(todaycell.Day == 1 || (week == 0 && dayofweek == 0))
						cell.Text = todaycell.Month+"/";
					cell.Text += todaycell.Day.ToString();
					// todaycell is always at midnight, as is Today, so the stars appear only on
					// today's date.
					if(todaycell == System.DateTime.Today)
						{
						cell.Text = "<font color=gold>★</font>" + cell.Text + "<font color=gold>★</font>";//今日
						}
					// The line break ends the date label. Holiday names and single entries are
					// appended after it.
					cell.Text += "<br>";
					// Sundays and Saturdays get their own colours. Holidays and out-of-month days
					// may overwrite these colours further down.
					if(dayofweek==0)
						cell.BackColor = Color.MistyRose;//日曜日
					if(dayofweek==6)
						cell.BackColor = Color.AliceBlue;//土曜日

					
					// Holidays are marked only for 2004 through 2010; other years get no holiday
					// colour or names. Each year block colours the listed dates and then appends
					// the red name for each date.
					if(todaycell.Year == 2004)
						{
						if(todaycell == DateTime.Parse("2004/01/01") 
							|| todaycell == DateTime.Parse("2004/01/12") 
							|| todaycell == DateTime.Parse("2004/02/11") 
							|| todaycell == DateTime.Parse("2004/03/20") 
							|| todaycell == DateTime.Parse("2004/04/29") 
							|| todaycell == DateTime.Parse("2004/05/03") 
							|| todaycell == DateTime.Parse("2004/05/04") 
							|| todaycell == DateTime.Parse("2004/05/05") 
							|| todaycell == DateTime.Parse("2004/07/19") 
							|| todaycell == DateTime.Parse("2004/09/20") 
							|| todaycell == DateTime.Parse("2004/09/23") 
							|| todaycell == DateTime.Parse("2004/10/11") 
							|| todaycell == DateTime.Parse("2004/11/03") 
							|| todaycell == DateTime.Parse("2004/11/23") 
							|| todaycell == DateTime.Parse("2004/12/23") 
							)//祝日
							cell.BackColor = Color.MistyRose;//祝日
						// Names are matched separately from the colour list, so any date added to
						// a year needs an entry in both places.
						if(todaycell == DateTime.Parse("2004/01/01"))
							cell.Text += "<font color=red>元日</font><br>";
						if(todaycell == DateTime.Parse("2004/01/12"))
							cell.Text += "<font color=red>成人の日</font><br>";
						if(todaycell == DateTime.Parse("2004/02/11"))
							cell.Text += "<font color=red>建国記念の日</font><br>";
						if(todaycell == DateTime.Parse("2004/03/20"))
							cell.Text += "<font color=red>春分の日</font><br>";
						if(todaycell == DateTime.Parse("2004/04/29"))
							cell.Text += "<font color=red>みどりの日</font><br>";
						if(todaycell == DateTime.Parse("2004/05/03"))
							cell.Text += "<font color=red>憲法記念日</font><br>";
						if(todaycell == DateTime.Parse("2004/05/04"))
							cell.Text += "<font color=red>国民の休日</font><br>";
						if(todaycell == DateTime.Parse("2004/05/05"))
							cell.Text += "<font color=red>こどもの日</font><br>";
						if(todaycell == DateTime.Parse("2004/07/19"))
							cell.Text += "<font color=red>海の日</font><br>";
						if(todaycell == DateTime.Parse("2004/09/20"))
							cell.Text += "<font color=red>敬老の日</font><br>";
						if(todaycell == DateTime.Parse("2004/09/23"))
							cell.Text += "<font color=red>秋分の日</font><br>";
						if(todaycell == DateTime.Parse("2004/10/11"))
							cell.Text += "<font color=red>体育の日</font><br>";
						if(todaycell == DateTime.Parse("2004/11/03"))
							cell.Text += "<font color=red>文化の日</font><br>";
						if(todaycell == DateTime.Parse("2004/11/23"))
							cell.Text += "<font color=red>勤労感謝の日</font><br>";
						if(todaycell == DateTime.Parse("2004/12/23"))
							cell.Text += "<font color=red>天皇誕生日</font><br>";
						}

					
					else if(todaycell.Year == 2005)
						{
						// Same pattern for 2005. Both 03/20 and 03/21 are coloured, and each gets
						// its own name.
						if(todaycell == DateTime.Parse("2005/01/01") 
							|| todaycell == DateTime.Parse("2005/01/10") 
							|| todaycell == DateTime.Parse("2005/02/11") 
							|| todaycell == DateTime.Parse("2005/03/20") 
							|| todaycell == DateTime.Parse("2005/03/21") 
							|| todaycell == DateTime.Parse("2005/04/29") 
							|| todaycell == DateTime.Parse("2005/05/03") 
							|| todaycell == DateTime.Parse("2005/05/04") 
							|| todaycell == DateTime.Parse("2005/05/05") 
							|| todaycell == DateTime.Parse("2005/07/18") 
							|| todaycell == DateTime.Parse("2005/09/19") 
							|| todaycell == DateTime.Parse("2005/09/23") 
							|| todaycell == DateTime.Parse("2005/10/10") 
							|| todaycell == DateTime.Parse("2005/11/03") 
							|| todaycell == DateTime.Parse("2005/11/23") 
							|| todaycell == DateTime.Parse("2005/12/23") 
							)//祝日
							cell.BackColor = Color.MistyRose;//祝日
						if(todaycell == DateTime.Parse("2005/01/01"))
							cell.Text += "<font color=red>元日</font><br>";
						if(todaycell == DateTime.Parse("2005/01/10"))
							cell.Text += "<font color=red>成人の日</font><br>";
						if(todaycell == DateTime.Parse("2005/02/11"))
							cell.Text += "<font color=red>建国記念の日</font><br>";
						if(todaycell == DateTime.Parse("2005/03/20"))
							cell.Text += "<font color=red>春分の日</font><br>";
						if(todaycell == DateTime.Parse("2005/03/21"))
							cell.Text += "<font color=red>振替休日</font><br>";
						if(todaycell == DateTime.Parse("2005/04/29"))
							cell.Text += "<font color=red>みどりの日</font><br>";
						if(todaycell == DateTime.Parse("2005/05/03"))
							cell.Text += "<font color=red>憲法記念日</font><br>";
						if(todaycell == DateTime.Parse("2005/05/04"))
							cell.Text += "<font color=red>国民の休日</font><br>";
						if(todaycell == DateTime.Parse("2005/05/05"))
							cell.Text += "<font color=red>こどもの日</font><br>";
						if(todaycell == DateTime.Parse("2005/07/18"))
							cell.Text += "<font color=red>海の日</font><br>";
						if(todaycell == DateTime.Parse("2005/09/19"))
							cell.Text += "<font color=red>敬老の日</font><br>";
						if(todaycell == DateTime.Parse("2005/09/23"))
							cell.Text += "<font color=red>秋分の日</font><br>";
						if(todaycell == DateTime.Parse("2005/10/10"))
							cell.Text += "<font color=red>体育の日</font><br>";
						if(todaycell == DateTime.Parse("2005/11/03"))
							cell.Text += "<font color=red>文化の日</font><br>";
						if(todaycell == DateTime.Parse("2005/11/23"))
							cell.Text += "<font color=red>勤労感謝の日</font><br>";
						if(todaycell == DateTime.Parse("2005/12/23"))
							cell.Text += "<font color=red>天皇誕生日</font><br>";
						}

					
					else if(todaycell.Year == 2006)
						{
						// Same pattern for 2006, where 01/02 is listed in addition to 01/01.
						if(todaycell == DateTime.Parse("2006/01/01") 
							|| todaycell == DateTime.Parse("2006/01/02") 
							|| todaycell == DateTime.Parse("2006/01/09") 
							|| todaycell == DateTime.Parse("2006/02/11") 
							|| todaycell == DateTime.Parse("2006/03/21") 
							|| todaycell == DateTime.Parse("2006/04/29") 
							|| todaycell == DateTime.Parse("2006/05/03") 
							|| todaycell == DateTime.Parse("2006/05/04") 
							|| todaycell == DateTime.Parse("2006/05/05") 
							|| todaycell == DateTime.Parse("2006/07/17") 
							|| todaycell == DateTime.Parse("2006/09/18") 
							|| todaycell == DateTime.Parse("2006/09/23") 
							|| todaycell == DateTime.Parse("2006/10/09") 
							|| todaycell == DateTime.Parse("2006/11/03") 
							|| todaycell == DateTime.Parse("2006/11/23") 
							|| todaycell == DateTime.Parse("2006/12/23") 
							)//祝日
							cell.BackColor = Color.MistyRose;//祝日
						if(todaycell == DateTime.Parse("2006/01/01"))
							cell.Text += "<font color=red>元日</font><br>";
						if(todaycell == DateTime.Parse("2006/01/02"))
							cell.Text += "<font color=red>振替休日</font><br>";
						if(todaycell == DateTime.Parse("2006/01/09"))
							cell.Text += "<font color=red>成人の日</font><br>";
						if(todaycell == DateTime.Parse("2006/02/11"))
							cell.Text += "<font color=red>建国記念の日</font><br>";
						if(todaycell == DateTime.Parse("2006/03/21"))
							cell.Text += "<font color=red>春分の日</font><br>";
						if(todaycell == DateTime.Parse("2006/04/29"))
							cell.Text += "<font color=red>みどりの日</font><br>";
						if(todaycell == DateTime.Parse("2006/05/03"))
							cell.Text += "<font color=red>憲法記念日</font><br>";
						if(todaycell == DateTime.Parse("2006/05/04"))
							cell.Text += "<font color=red>国民の休日</font><br>";
						if(todaycell == DateTime.Parse("2006/05/05"))
							cell.Text += "<font color=red>こどもの日</font><br>";
						if(todaycell == DateTime.Parse("2006/07/17"))
							cell.Text += "<font color=red>海の日</font><br>";
						if(todaycell == DateTime.Parse("2006/09/18"))
							cell.Text += "<font color=red>敬老の日</font><br>";
						if(todaycell == DateTime.Parse("2006/09/23"))
							cell.Text += "<font color=red>秋分の日</font><br>";
						if(todaycell == DateTime.Parse("2006/10/09"))
							cell.Text += "<font color=red>体育の日</font><br>";
						if(todaycell == DateTime.Parse("2006/11/03"))
							cell.Text += "<font color=red>文化の日</font><br>";
						if(todaycell == DateTime.Parse("2006/11/23"))
							cell.Text += "<font color=red>勤労感謝の日</font><br>";
						if(todaycell == DateTime.Parse("2006/12/23"))
							cell.Text += "<font color=red>天皇誕生日</font><br>";
						}

					
					else if(todaycell.Year == 2007)
						{
						// The 2007 block lists 19 dates, including several extra days that follow
						// a holiday.
						if(todaycell == DateTime.Parse("2007/01/01") 
							|| todaycell == DateTime.Parse("2007/01/08") 
							|| todaycell == DateTime.Parse("2007/02/11") 
							|| todaycell == DateTime.Parse("2007/02/12") 
							|| todaycell == DateTime.Parse("2007/03/21") 
							|| todaycell == DateTime.Parse("2007/04/29") 
							|| todaycell == DateTime.Parse("2007/04/30") 
							|| todaycell == DateTime.Parse("2007/05/03") 
							|| todaycell == DateTime.Parse("2007/05/04") 
							|| todaycell == DateTime.Parse("2007/05/05") 
							|| todaycell == DateTime.Parse("2007/07/16") 
							|| todaycell == DateTime.Parse("2007/09/17") 
							|| todaycell == DateTime.Parse("2007/09/23") 
							|| todaycell == DateTime.Parse("2007/09/24") 
							|| todaycell == DateTime.Parse("2007/10/08") 
							|| todaycell == DateTime.Parse("2007/11/03") 
							|| todaycell == DateTime.Parse("2007/11/23") 
							|| todaycell == DateTime.Parse("2007/12/23") 
							|| todaycell == DateTime.Parse("2007/12/24") 
							)//祝日
							cell.BackColor = Color.MistyRose;//祝日
						if(todaycell == DateTime.Parse("2007/01/01"))
							cell.Text += "<font color=red>元日</font><br>";
						if(todaycell == DateTime.Parse("2007/01/08"))
							cell.Text += "<font color=red>成人の日</font><br>";
						if(todaycell == DateTime.Parse("2007/02/11"))
							cell.Text += "<font color=red>建国記念の日</font><br>";
						if(todaycell == DateTime.Parse("2007/02/12"))
							cell.Text += "<font color=red>振替休日</font><br>";
						if(todaycell == DateTime.Parse("2007/03/21"))
							cell.Text += "<font color=red>春分の日</font><br>";
						if(todaycell == DateTime.Parse("2007/04/29"))
							cell.Text += "<font color=red>昭和の日</font><br>";
						if(todaycell == DateTime.Parse("2007/04/30"))
							cell.Text += "<font color=red>振替休日</font><br>";
						if(todaycell == DateTime.Parse("2007/05/03"))
							cell.Text += "<font color=red>憲法記念日</font><br>";
						if(todaycell == DateTime.Parse("2007/05/04"))
							cell.Text += "<font color=red>みどりの日</font><br>";
						if(todaycell == DateTime.Parse("2007/05/05"))
							cell.Text += "<font color=red>こどもの日</font><br>";
						if(todaycell == DateTime.Parse("2007/07/16"))
							cell.Text += "<font color=red>海の日</font><br>";
						if(todaycell == DateTime.Parse("2007/09/17"))
							cell.Text += "<font color=red>敬老の日</font><br>";
						if(todaycell == DateTime.Parse("2007/09/23"))
							cell.Text += "<font color=red>秋分の日</font><br>";
						if(todaycell == DateTime.Parse("2007/09/24"))
							cell.Text += "<font color=red>振替休日</font><br>";
						if(todaycell == DateTime.Parse("2007/10/08"))
							cell.Text += "<font color=red>体育の日</font><br>";
						if(todaycell == DateTime.Parse("2007/11/03"))
							cell.Text += "<font color=red>文化の日</font><br>";
						if(todaycell == DateTime.Parse("2007/11/23"))
							cell.Text += "<font color=red>勤労感謝の日</font><br>";
						if(todaycell == DateTime.Parse("2007/12/23"))
							cell.Text += "<font color=red>天皇誕生日</font><br>";
						if(todaycell == DateTime.Parse("2007/12/24"))
							cell.Text += "<font color=red>振替休日</font><br>";
						}


					else if(todaycell.Year == 2008)
						{
						// Same pattern for 2008.
						if(todaycell == DateTime.Parse("2008/01/01") 
							|| todaycell == DateTime.Parse("2008/01/14") 
							|| todaycell == DateTime.Parse("2008/02/11") 
							|| todaycell == DateTime.Parse("2008/03/20") 
							|| todaycell == DateTime.Parse("2008/04/29") 
							|| todaycell == DateTime.Parse("2008/05/03") 
							|| todaycell == DateTime.Parse("2008/05/04") 
							|| todaycell == DateTime.Parse("2008/05/05") 
							|| todaycell == DateTime.Parse("2008/05/06") 
							|| todaycell == DateTime.Parse("2008/07/21") 
							|| todaycell == DateTime.Parse("2008/09/15") 
							|| todaycell == DateTime.Parse("2008/09/23") 
							|| todaycell == DateTime.Parse("2008/10/13") 
							|| todaycell == DateTime.Parse("2008/11/03") 
							|| todaycell == DateTime.Parse("2008/11/23") 
							|| todaycell == DateTime.Parse("2008/11/24") 
							|| todaycell == DateTime.Parse("2008/12/23") 
							)//祝日
							cell.BackColor = Color.MistyRose;//祝日
						if(todaycell == DateTime.Parse("2008/01/01"))
							cell.Text += "<font color=red>元日</font><br>";
						if(todaycell == DateTime.Parse("2008/01/14"))
							cell.Text += "<font color=red>成人の日</font><br>";
						if(todaycell == DateTime.Parse("2008/02/11"))
							cell.Text += "<font color=red>建国記念の日</font><br>";
						if(todaycell == DateTime.Parse("2008/03/20"))
							cell.Text += "<font color=red>春分の日</font><br>";
						if(todaycell == DateTime.Parse("2008/04/29"))
							cell.Text += "<font color=red>昭和の日</font><br>";
						if(todaycell == DateTime.Parse("2008/05/03"))
							cell.Text += "<font color=red>憲法記念日</font><br>";
						if(todaycell == DateTime.Parse("2008/05/04"))
							cell.Text += "<font color=red>みどりの日</font><br>";
						if(todaycell == DateTime.Parse("2008/05/05"))
							cell.Text += "<font color=red>こどもの日</font><br>";
						if(todaycell == DateTime.Parse("2008/05/06"))
							cell.Text += "<font color=red>振替休日</font><br>";
						if(todaycell == DateTime.Parse("2008/07/21"))
							cell.Text += "<font color=red>海の日</font><br>";
						if(todaycell == DateTime.Parse("2008/09/15"))
							cell.Text += "<font color=red>敬老の日</font><br>";
						if(todaycell == DateTime.Parse("2008/09/23"))
							cell.Text += "<font color=red>秋分の日</font><br>";
						if(todaycell == DateTime.Parse("2008/10/13"))
							cell.Text += "<font color=red>体育の日</font><br>";
						if(todaycell == DateTime.Parse("2008/11/03"))
							cell.Text += "<font color=red>文化の日</font><br>";
						if(todaycell == DateTime.Parse("2008/11/23"))
							cell.Text += "<font color=red>勤労感謝の日</font><br>";
						if(todaycell == DateTime.Parse("2008/11/24"))
							cell.Text += "<font color=red>振替休日</font><br>";
						if(todaycell == DateTime.Parse("2008/12/23"))
							cell.Text += "<font color=red>天皇誕生日</font><br>";
						}

					
					else if(todaycell.Year == 2009)
						{
						// Same pattern for 2009, where 09/21, 09/22 and 09/23 are three days in a
						// row.
						if(todaycell == DateTime.Parse("2009/01/01") 
							|| todaycell == DateTime.Parse("2009/01/12") 
							|| todaycell == DateTime.Parse("2009/02/11") 
							|| todaycell == DateTime.Parse("2009/03/20") 
							|| todaycell == DateTime.Parse("2009/04/29") 
							|| todaycell == DateTime.Parse("2009/05/03") 
							|| todaycell == DateTime.Parse("2009/05/04") 
							|| todaycell == DateTime.Parse("2009/05/05") 
							|| todaycell == DateTime.Parse("2009/05/06") 
							|| todaycell == DateTime.Parse("2009/07/20") 
							|| todaycell == DateTime.Parse("2009/09/21") 
							|| todaycell == DateTime.Parse("2009/09/22") 
							|| todaycell == DateTime.Parse("2009/09/23") 
							|| todaycell == DateTime.Parse("2009/10/12") 
							|| todaycell == DateTime.Parse("2009/11/03") 
							|| todaycell == DateTime.Parse("2009/11/23") 
							|| todaycell == DateTime.Parse("2009/12/23") 
							)//祝日
							cell.BackColor = Color.MistyRose;//祝日
						if(todaycell == DateTime.Parse("2009/01/01"))
							cell.Text += "<font color=red>元日</font><br>";
						if(todaycell == DateTime.Parse("2009/01/12"))
							cell.Text += "<font color=red>成人の日</font><br>";
						if(todaycell == DateTime.Parse("2009/02/11"))
							cell.Text += "<font color=red>建国記念の日</font><br>";
						if(todaycell == DateTime.Parse("2009/03/20"))
							cell.Text += "<font color=red>春分の日</font><br>";
						if(todaycell == DateTime.Parse("2009/04/29"))
							cell.Text += "<font color=red>昭和の日</font><br>";
						if(todaycell == DateTime.Parse("2009/05/03"))
							cell.Text += "<font color=red>憲法記念日</font><br>";
						if(todaycell == DateTime.Parse("2009/05/04"))
							cell.Text += "<font color=red>みどりの日</font><br>";
						if(todaycell == DateTime.Parse("2009/05/05"))
							cell.Text += "<font color=red>こどもの日</font><br>";
						if(todaycell == DateTime.Parse("2009/05/06"))
							cell.Text += "<font color=red>振替休日</font><br>";
						if(todaycell == DateTime.Parse("2009/07/20"))
							cell.Text += "<font color=red>海の日</font><br>";
						if(todaycell == DateTime.Parse("2009/09/21"))
							cell.Text += "<font color=red>敬老の日</font><br>";
						if(todaycell == DateTime.Parse("2009/09/22"))
							cell.Text += "<font color=red>国民の休日</font><br>";
						if(todaycell == DateTime.Parse("2009/09/23"))
							cell.Text += "<font color=red>秋分の日</font><br>";
						if(todaycell == DateTime.Parse("2009/10/12"))
							cell.Text += "<font color=red>体育の日</font><br>";
						if(todaycell == DateTime.Parse("2009/11/03"))
							cell.Text += "<font color=red>文化の日</font><br>";
						if(todaycell == DateTime.Parse("2009/11/23"))
							cell.Text += "<font color=red>勤労感謝の日</font><br>";
						if(todaycell == DateTime.Parse("2009/12/23"))
							cell.Text += "<font color=red>天皇誕生日</font><br>";
						}

					
					else if(todaycell.Year == 2010)
						{
						// Same pattern for 2010. This is the last year with holiday data.
						if(todaycell == DateTime.Parse("2010/01/01") 
							|| todaycell == DateTime.Parse("2010/01/11") 
							|| todaycell == DateTime.Parse("2010/02/11") 
							|| todaycell == DateTime.Parse("2010/03/21") 
							|| todaycell == DateTime.Parse("2010/03/22") 
							|| todaycell == DateTime.Parse("2010/04/29") 
							|| todaycell == DateTime.Parse("2010/05/03") 
							|| todaycell == DateTime.Parse("2010/05/04") 
							|| todaycell == DateTime.Parse("2010/05/05") 
							|| todaycell == DateTime.Parse("2010/07/19") 
							|| todaycell == DateTime.Parse("2010/09/20") 
							|| todaycell == DateTime.Parse("2010/09/23") 
							|| todaycell == DateTime.Parse("2010/10/11") 
							|| todaycell == DateTime.Parse("2010/11/03") 
							|| todaycell == DateTime.Parse("2010/11/23") 
							|| todaycell == DateTime.Parse("2010/12/23") 
							)//祝日
							cell.BackColor = Color.MistyRose;//祝日
						if(todaycell == DateTime.Parse("2010/01/01"))
							cell.Text += "<font color=red>元日</font><br>";
						if(todaycell == DateTime.Parse("2010/01/11"))
							cell.Text += "<font color=red>成人の日</font><br>";
						if(todaycell == DateTime.Parse("2010/02/11"))
							cell.Text += "<font color=red>建国記念の日</font><br>";
						if(todaycell == DateTime.Parse("2010/03/21"))
							cell.Text += "<font color=red>春分の日</font><br>";
						if(todaycell == DateTime.Parse("2010/03/22"))
							cell.Text += "<font color=red>振替休日</font><br>";
						if(todaycell == DateTime.Parse("2010/04/29"))
							cell.Text += "<font color=red>昭和の日</font><br>";
						if(todaycell == DateTime.Parse("2010/05/03"))
							cell.Text += "<font color=red>憲法記念日</font><br>";
						if(todaycell == DateTime.Parse("2010/05/04"))
							cell.Text += "<font color=red>みどりの日</font><br>";
						if(todaycell == DateTime.Parse("2010/05/05"))
							cell.Text += "<font color=red>こどもの日</font><br>";
						if(todaycell == DateTime.Parse("2010/07/19"))
							cell.Text += "<font color=red>海の日</font><br>";
						if(todaycell == DateTime.Parse("2010/09/20"))
							cell.Text += "<font color=red>敬老の日</font><br>";
						if(todaycell == DateTime.Parse("2010/09/23"))
							cell.Text += "<font color=red>秋分の日</font><br>";
						if(todaycell == DateTime.Parse("2010/10/11"))
							cell.Text += "<font color=red>体育の日</font><br>";
						if(todaycell == DateTime.Parse("2010/11/03"))
							cell.Text += "<font color=red>文化の日</font><br>";
						if(todaycell == DateTime.Parse("2010/11/23"))
							cell.Text += "<font color=red>勤労感謝の日</font><br>";
						if(todaycell == DateTime.Parse("2010/12/23"))
							cell.Text += "<font color=red>天皇誕生日</font><br>";
						}

					// Applied last, so days from the neighbouring months are greyed even if they
					// fall on a weekend or a listed holiday.
					if(todaycell.Month != firstdate.Month)
						cell.BackColor = Color.WhiteSmoke;//今月以外
					row.Cells.Add(cell);
					// Moves to the next day before the next cell is built.
					todaycell = todaycell.AddDays(1);
					}
				// The day row goes in first, followed by an empty LightYellow row. Multi-day bars
				// are appended to that second row in day order.
				Table2.Rows.Add(row);
				row = new TableRow();
				row.BackColor = Color.LightYellow;

				Table2.Rows.Add(row);
				}
			// A fresh connection is used to read both entry tables for the whole visible grid.
			using(SqlConnection cnn = new SqlConnection(strDBConnect))
				{
				cnn.Open();
				//スケジュール(単発)
				String sql = "SELECT * FROM tb_Schedule1_"+strUserID
					+" WHERE StartDateTime >= '" 
					+ firstcalender.ToString("yyyy/MM/dd") 
					+ "' AND StartDateTime < '" 
					+ lastcalender.AddDays(1).ToString("yyyy/MM/dd") 
					+ "' ORDER BY StartDateTime";
				// The range runs from firstcalender up to, but not including, the day after
				// lastcalender. Entries on the visible days of neighbouring months are included
				// too.
				SqlCommand cmd1 = new SqlCommand(sql, cnn);
				// This reader must be closed before the second query runs on the same connection,
				// because a connection allows only one open reader by default.
				SqlDataReader dr1 = cmd1.ExecuteReader();
				while(dr1.Read())
					{
					//削除用ボタン
					string del = "<a href=\"schedulemonth.aspx?del=schedule1&key="+dr1.GetInt32(0).ToString()+"&year="+strYear+"&month="+strMonth+"\" style=\"color:SkyBlue;text-decoration:none;\"><font size=1>●</font></a>";
					//別ウィンドウ用ボタン
					string info = "";
					// A non-empty note in column 5 adds an icon whose HTML-encoded alt text holds
					// the note.
					if(!dr1.GetString(5).Equals(""))
						info = "<img src=\"moreinfo.gif\" alt=\""+HttpUtility.HtmlEncode(dr1.GetString(5))+"\">";

					// Scans the grid days for the one containing the entry's start in column 1.
					// For example, 2004/01/06 10:00 in a grid starting 2003/12/28 matches i=9.
					for(int i=0;i<calenderdays.Days;i++)
						{
						if(dr1.GetDateTime(1) >= firstcalender.AddDays(i) 
							&& dr1.GetDateTime(1) < firstcalender.AddDays(i+1))
							{
							// With i=9, rowid is 9/7*2+1, which is 3 (the second week's day row),
							// and cellid is 9%7, which is 2 (Tuesday).
							int rowid = i/7*2+1;
							int cellid = i%7;
							// Appends the delete link, the display time from column 3 and the
							// encoded content from column 4. Columns 1 to 6 follow the INSERT
							// order used in Button1_Click: start, end, time, content, note,
							// secret.
							Table2.Rows[rowid].Cells[cellid].Text += del + dr1.GetString(3) + HttpUtility.HtmlEncode(dr1.GetString(4));
							// A secret flag of "1", set for 秘 entries, adds the (秘) marker after
							// the content.
							if(dr1.GetString(6)=="1")
								Table2.Rows[rowid].Cells[cellid].Text += "(秘)";
							Table2.Rows[rowid].Cells[cellid].Text += info + "<br>";
							}
						}//EndForeach
					}//EndWhile
				// Closing here frees the connection for the multi-day query.
				dr1.Close();
				//スケジュール(繰返)
				sql = "SELECT * FROM tb_Schedule2_"+strUserID
					+" WHERE Hiniti >= '" 
					+ firstcalender.ToString("yyyy/MM/dd") 
					+ "' AND Hiniti < '" 
					+ lastcalender.AddDays(1).ToString("yyyy/MM/dd") 
					+ "' ORDER BY Hiniti";
				// Column 0 holds each row's own day (Hiniti), and rows are ordered by it, so the
				// days of a run arrive in calendar order. The span extension below relies on that
				// order.
				cmd1 = new SqlCommand(sql, cnn);
				dr1 = cmd1.ExecuteReader();
				while(dr1.Read())
					{
					//削除用ボタン
					string del = "<a href=\"schedulemonth.aspx?del=schedule2&key="+dr1.GetDateTime(1).ToString("yyyy/MM/dd")+"&year="+strYear+"&month="+strMonth+"\" style=\"color:SkyBlue;text-decoration:none;\"><font size=1>●</font></a>";
					//別ウィンドウ用ボタン
					string info = "";
					// For this table, the note is in column 3 and the content is in column 2.
					if(!dr1.GetString(3).Equals(""))
						info = "<img src=\"moreinfo.gif\" alt=\""+HttpUtility.HtmlEncode(dr1.GetString(3))+"\">";

					// Finds the grid day of the row's own date (column 0) in the same way as for
					// single entries.
					for(int i=0;i<calenderdays.Days;i++)
						{
						if(dr1.GetDateTime(0) >= firstcalender.AddDays(i) 
							&& dr1.GetDateTime(0) < firstcalender.AddDays(i+1))
							{
							int rowid = i/7*2+1;
							int cellid = i%7;
							// A new bar cell starts on the run's first day, where Hiniti equals
							// the start date, or on a Sunday because a bar cannot cross into the
							// next week's row. For a 3-day run starting Saturday 2004/01/03, week
							// 0 gets a cell on 01/03. Week 1 gets a new cell on 01/04, which 01/05
							// then widens to span 2.
							if(dr1.GetDateTime(0).Equals(dr1.GetDateTime(1)) || cellid == 0)
								{
								// The day cell stops covering the bar row, so the new cell has
								// room below that day.
								Table2.Rows[rowid].Cells[cellid].RowSpan = 1;
								TableCell tcell = new TableCell();
								tcell.Text = del + HttpUtility.HtmlEncode(dr1.GetString(2)) + info + "<br>";
								tcell.ColumnSpan = 1;
								Table2.Rows[rowid+1].Cells.Add(tcell);
								}
							else
								{
								Table2.Rows[rowid].Cells[cellid].RowSpan = 1;
								// On later days of a run, the most recently appended bar cell is
								// widened by one column instead of adding a cell. This works only
								// because rows arrive in Hiniti order.
								Table2.Rows[rowid+1].Cells[Table2.Rows[rowid+1].Cells.Count-1].ColumnSpan++;
								}
							}
						}//EndForeach
					}//EndWhile
				// Both readers are closed before the connection is disposed.
				dr1.Close();
				}
			}


		/// <summary>
		/// Writes a new entry when Button1 is clicked. This runs before PreRender, so the calendar
		/// drawn in the same response already includes it.
		/// </summary>
		private void Button1_Click(object sender, System.EventArgs e)
			{
			//スケジュールを書き込む
			using(SqlConnection cnn = new SqlConnection(strDBConnect))
				{
				// d is the chosen date, st and ed are the start and end text for single entries,
				// and time is the display text. The recurring types instead start from date, edt
				// and backup, all set to the 1st of the chosen month, so the chosen day is ignored
				// for them.
				cnn.Open();
				//開始日時
				String d = DropDownList1.SelectedItem.Value.ToString()+"/"
					+DropDownList2.SelectedItem.Value.ToString()+"/"
					+DropDownList3.SelectedItem.Value.ToString();
				//開始時間
				String t = DropDownList4.SelectedItem.Value.ToString()
					+":"
					+DropDownList5.SelectedItem.Value.ToString();
				//終了時間
				String t2 = DropDownList6.SelectedItem.Value.ToString()
					+":"
					+DropDownList7.SelectedItem.Value.ToString();
				//開始日時
				String st = d;
				//終了日時
				String ed = d;
				//表示する時間
				String time = "";
				//単発、週、月、平日、毎日、他
				String type = DropDownList10.SelectedItem.Text;
				//内容
				String content = TextBox1.Text;
				//備考
				String note = TextBox2.Text;
				//非公開(デフォルトは0)
				String secret = "0";
				//SQL文
				String sql = "";
				//期間終わり
				DateTime edt = DateTime.Parse(DropDownList1.SelectedItem.Value.ToString()+"/"
					+DropDownList2.SelectedItem.Value.ToString()+"/01");
				//バックアップ用
				DateTime backup = DateTime.Parse(DropDownList1.SelectedItem.Value.ToString()+"/"
					+DropDownList2.SelectedItem.Value.ToString()+"/01");
				//DB書込み対象となるdate型
				DateTime date = DateTime.Parse(DropDownList1.SelectedItem.Value.ToString()+"/"
					+DropDownList2.SelectedItem.Value.ToString()+"/01");
				//開始時間指定があれば内部表現を変更
				if(!DropDownList4.SelectedItem.Value.ToString().Equals("--"))
					{
					// The display time becomes the start time, for example 09:00, and st gains
					// seconds, becoming "2004/01/06 09:00:00".
					time = t;
					st = st + " " + t+":00";
					// date, backup and edt all carry the start time on the 1st of the month.
					// Subtracting them later therefore gives whole days.
					date = DateTime.Parse(DropDownList1.SelectedItem.Value.ToString()+"/"
						+DropDownList2.SelectedItem.Value.ToString()+"/01"
						+" "+t+":00");
					backup = DateTime.Parse(DropDownList1.SelectedItem.Value.ToString()+"/"
						+DropDownList2.SelectedItem.Value.ToString()+"/01"
						+" "+t+":00");
					edt = DateTime.Parse(DropDownList1.SelectedItem.Value.ToString()+"/"
						+DropDownList2.SelectedItem.Value.ToString()+"/01"
						+" "+t+":00");
					//終了時間指定があれば内部表現を変更
					if(!DropDownList6.SelectedItem.Value.ToString().Equals("--"))
						{
						// With an end time, ed and edt take that time. Without one, edt keeps the
						// start time and ed stays a bare date.
						ed = ed + " " + t2+":00";
						edt = DateTime.Parse(DropDownList1.SelectedItem.Value.ToString()+"/"
							+DropDownList2.SelectedItem.Value.ToString()+"/01"
							+" "+t2+":00");
						// The display time shows a range only when the end is later than the
						// start. 09:00 to 10:30 gives "09:00-10:30", while an end of 08:00 leaves
						// "09:00", even though ed still stores 08:00.
						DateTime startdatetime = DateTime.Parse(d + " " + t+":00");
						DateTime eddatetime = DateTime.Parse(d + " " + t2+":00");
						if(startdatetime < eddatetime)
							time += "-"+t2;//timeで終了時刻も表す
						}
					}
				// 秘 behaves like 単 but stores a secret flag of "1". PreRender then shows the (秘)
				// marker for it.
				if(type.Equals("単") || type.Equals("秘"))
					{
					//「秘」なら非公開にする
					if(type.Equals("秘"))
						secret = "1";
					//スケジュール(単発)にデータを登録
					sql = "INSERT tb_Schedule1_"+strUserID
						+" VALUES('"+st+"','"+ed+"','"+time+"',@Content,@Note,'"+secret+"')";
					// Creates a single row whose date and time text is written into the statement,
					// while content and note are passed as parameters.
					SqlCommand cmd1 = new SqlCommand(sql, cnn);
					cmd1.Parameters.Add(new SqlParameter("@Content", content));
					cmd1.Parameters.Add(new SqlParameter("@Note", note));
					cmd1.ExecuteNonQuery();
					}
				else if(type.Equals("月") || type.Equals("火") || type.Equals("水") || type.Equals("木") || type.Equals("金") || type.Equals("土") || type.Equals("日"))
					{
					//月の指定該当日に飛ぶ
					if(type.Equals("月")) date = date.AddDays((1 - (int)date.DayOfWeek + 7) % 7);//月に移動
					// (target - current + 7) % 7 moves forward 0 to 6 days to the chosen weekday.
					// From Thursday 2004/01/01 (4), 月 (1) gives (1-4+7)%7 = 4, landing on
					// 2004/01/05. Equals is exact, so 月-金 never enters this branch.
					if(type.Equals("火")) date = date.AddDays((2 - (int)date.DayOfWeek + 7) % 7);//火に移動
					if(type.Equals("水")) date = date.AddDays((3 - (int)date.DayOfWeek + 7) % 7);//水に移動
					if(type.Equals("木")) date = date.AddDays((4 - (int)date.DayOfWeek + 7) % 7);//木に移動
					if(type.Equals("金")) date = date.AddDays((5 - (int)date.DayOfWeek + 7) % 7);//金に移動
					if(type.Equals("土")) date = date.AddDays((6 - (int)date.DayOfWeek + 7) % 7);//土に移動
					if(type.Equals("日")) date = date.AddDays((-(int)date.DayOfWeek + 7) % 7);//日に移動
					// The end moves by the same number of days, so it stays on the same day as the
					// start.
					edt = edt.AddDays((date - backup).Days);//終了日時も同じ日に移動
					//月末まで週ごとにスケジュールをセットする
					while(date.Month == backup.Month)
						{
						// All weeks are collected into one batch of INSERT statements, and the
						// loop stops once the month changes. Mondays in January 2004 give four
						// statements, for the 5th, 12th, 19th and 26th.
						sql = sql + "INSERT tb_Schedule1_"+strUserID
							+" VALUES('"+date.ToString("yyyy/MM/dd HH:mm:ss")
							+"','"+edt.ToString("yyyy/MM/dd HH:mm:ss")
							+"','"+time+"'"
							+",@Content"
							+",@Note"
							+",'"+secret+"') "
							;
						// Start and end advance together by one week.
						date = date.AddDays(7);
						edt = edt.AddDays(7);
						}
					// The whole batch runs as one command. The same @Content and @Note values fill
					// every INSERT in it.
					SqlCommand cmd1 = new SqlCommand(sql, cnn);
					cmd1.Parameters.Add(new SqlParameter("@Content", content));
					cmd1.Parameters.Add(new SqlParameter("@Note", note));
					cmd1.ExecuteNonQuery();
					}
				else if(type.Equals("月-金"))
					{
					//月末まで平日ごとにスケジュールをセットする
					while(date.Month == backup.Month)
						{
						// Saturdays and Sundays are skipped, but date and edt still advance one
						// day each pass. About 21 to 23 rows result per month.
						if(date.DayOfWeek != DayOfWeek.Sunday && date.DayOfWeek != DayOfWeek.Saturday)
							{
							// Builds the same statement as the weekly branch, once for each
							// weekday.
							sql = sql + "INSERT tb_Schedule1_"+strUserID
								+" VALUES('"+date.ToString("yyyy/MM/dd HH:mm:ss")
								+"','"+edt.ToString("yyyy/MM/dd HH:mm:ss")
								+"','"+time+"'"
								+",@Content"
								+",@Note"
								+",'"+secret+"') "
								;
							}
						// Both the start and the end move forward together.
						date = date.AddDays(1);
						edt = edt.AddDays(1);
						}
					// The batch of weekday statements runs as one command.
					SqlCommand cmd1 = new SqlCommand(sql, cnn);
					cmd1.Parameters.Add(new SqlParameter("@Content", content));
					cmd1.Parameters.Add(new SqlParameter("@Note", note));
					cmd1.ExecuteNonQuery();
					}
				else if(type.Equals("毎日"))
					{
					//月末まで毎日スケジュールをセットする
					while(date.Month == backup.Month)
						{
						// Adds one statement per day of the month, which gives 31 for January.
						sql = sql + "INSERT tb_Schedule1_"+strUserID
							+" VALUES('"+date.ToString("yyyy/MM/dd HH:mm:ss")
							+"','"+edt.ToString("yyyy/MM/dd HH:mm:ss")
							+"','"+time+"'"
							+",@Content"
							+",@Note"
							+",'"+secret+"') "
							;
						// Both the start and the end move forward together.
						date = date.AddDays(1);
						edt = edt.AddDays(1);
						}
					// The daily batch runs as one command with the same two parameters.
					SqlCommand cmd1 = new SqlCommand(sql, cnn);
					cmd1.Parameters.Add(new SqlParameter("@Content", content));
					cmd1.Parameters.Add(new SqlParameter("@Note", note));
					cmd1.ExecuteNonQuery();
					}
				else if(type.StartsWith("連"))
					{
					//重複を回避する
					int days = int.Parse(DropDownList10.SelectedItem.Value.ToString());
					// The day count comes from the list value, and ed4 is the exclusive end. For d
					// 2004/05/03 and 3 days, ed4 is 2004/05/06.
					String ed4 = (DateTime.Parse(d).AddDays(days)).ToString("yyyy/MM/dd");
					// Counts multi-day rows whose day falls anywhere in the new run's range.
					sql = "SELECT COUNT(*) FROM tb_Schedule2_"+strUserID
						+" WHERE Hiniti >= '" 
						+ d 
						+ "' AND Hiniti < '" 
						+ ed4 
						+ "' ";

					SqlCommand cmd1 = new SqlCommand(sql, cnn);
					SqlDataReader dr1 = cmd1.ExecuteReader();
					// COUNT(*) always returns exactly one row, so a single Read is enough.
					dr1.Read();
					int count = dr1.GetInt32(0);
					dr1.Close();
					// The run is written only if no existing row overlaps it. Otherwise nothing is
					// stored, and the page shows no message.
					if(count == 0)
						{
						//単独でスケジュールをセットする
						sql = "INSERT tb_Schedule2_"+strUserID
							+" VALUES('"+d+"','"+d+"',@Content,@Note) ";
						// The first row is (d, d). The loop adds days 1 to days-1, each storing
						// its own date plus the shared start d, which the delete link and the bar
						// drawing rely on. For 3 days, the rows are 05/03, 05/04 and 05/05.
						for(int i=1;i<days;i++)
							{
							// ParseExact needs d in exactly the form yyyy/MM/dd, so the month and
							// day list values must be two digits.
							sql = sql + "INSERT tb_Schedule2_"+strUserID
								+" VALUES('"+(DateTime.ParseExact(d,"yyyy/MM/dd",null).AddDays(i)).ToString("yyyy/MM/dd")
								+"','"+d+"',@Content,@Note) ";
							}
						// All rows of the run are inserted by one command with the shared content
						// and note parameters.
						cmd1 = new SqlCommand(sql, cnn);
						cmd1.Parameters.Add(new SqlParameter("@Content", content));
						cmd1.Parameters.Add(new SqlParameter("@Note", note));
						cmd1.ExecuteNonQuery();
						}
					}
				}//EndUsing
			}

		private void Button2_Click(object sender, System.EventArgs e)
			{

			}
		}
	}
