/*
 * Shows one user's time card for a single month as a day-by-day table and saves a remark for one
 * chosen day. Page_Load builds the connection string from the session credentials and picks the
 * year and month from the query string, or from today if none is given. Both Button1_Click and
 * timecard_PreRender read those fields. In the page lifecycle the click handler runs before
 * PreRender, so a remark saved on a postback already appears in the table rendered for that same
 * request. PreRender adds one row per day, colours weekends and listed holidays, then copies the
 * month's records from the user's own table into the cells.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace groupware
{
	/// <summary>
	/// timecard の概要の説明です。
	/// </summary>
	public class timecard : System.Web.UI.Page
	{
		/// <summary>
		/// HyperLink1 to HyperLink12 jump to months 01 to 12 of the shown year. HyperLink13 and
		/// HyperLink14 move one year back or forward and keep the month. PreRender sets all of them
		/// on every request.
		/// </summary>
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
		/// <summary>
		/// Shows the year and month being displayed, as set in PreRender.
		/// </summary>
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.HyperLink HyperLink15;
		protected System.Web.UI.WebControls.HyperLink HyperLink14;
		/// <summary>
		/// Button1, TextBox1 and DropDownList3 form the remark entry. The dropdown picks the day
		/// and the textbox holds the remark. Index 0 of the dropdown means no day is chosen.
		/// </summary>
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected System.Web.UI.WebControls.DropDownList DropDownList3;
		/// <summary>
		/// Gets one row per day of the month in PreRender. The fill step writes day i into
		/// Rows[i+1], so the table must hold exactly one row before the day rows are added.
		/// </summary>
		protected System.Web.UI.WebControls.Table Table2;
		/// <summary>
		/// Both are set again from the session on each request in Page_Load. strUserID is also the
		/// suffix of the per-user table name in every SQL statement.
		/// </summary>
		public string strDBConnect = "";
		public string strUserID = "";

		/// <summary>
		/// Kept as text because PreRender compares strMonth with two-digit strings and builds dates
		/// and URLs by joining strings.
		/// </summary>
		private string strYear = "";
		private string strMonth = "";

		private void Page_Load(object sender, System.EventArgs e)
		{
			// The builder's indexer sets the login name and password from the session on top of
			// the fixed server and database. The session "ID" value is therefore both the database
			// login and the table suffix.
			strDBConnect = new SqlConnectionStringBuilder("server=localhost;database=Groupware") { ["User ID"] = Session["ID"], ["Password"] = Session["Pass"] }.ConnectionString;
			strUserID = (string) Session["ID"];

			// "yyyy" gives a four-digit year and "MM" a zero-padded month, for example "03". This
			// matches the month text that the link checks in PreRender compare against.
			strYear = DateTime.Today.ToString("yyyy");
			strMonth = DateTime.Today.ToString("MM");
			// Query-string values replace the defaults as given, with no parsing here. They are
			// first parsed by int.Parse and DateTime.Parse in PreRender.
			if (Request.QueryString["year"] != null) strYear = Request.QueryString["year"].ToString();
			if (Request.QueryString["month"] != null) strMonth = Request.QueryString["month"].ToString();
		}

		#region Web Form デザイナで生成されたコード 
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN : この呼び出しは、ASP.NET Web フォーム デザイナで必要です。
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
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.timecard_PreRender);
		}
		#endregion

		/// <summary>
		/// Runs after any click handler, so the table shows the data as it stands after a save.
		/// Builds the navigation links, one coloured row per day, and then the data cells.
		/// </summary>
		private void timecard_PreRender(object sender, System.EventArgs e)
		{
			TableRow objTR;
			TableCell objTD;
			DateTime dt,dt2;
			int i;

			// The label reads year, 年, month, 月, using the month text as given, for example "03".
			Label1.Text = strYear + "年" + strMonth + "月";

			// The link for the shown month gets no URL here, so it keeps whatever its markup gives
			// it. Each other month link keeps the current year.
			if (strMonth != "01") HyperLink1.NavigateUrl = "timecard.aspx?year=" + strYear + "&month=01";
			if (strMonth != "02") HyperLink2.NavigateUrl = "timecard.aspx?year=" + strYear + "&month=02";
			if (strMonth != "03") HyperLink3.NavigateUrl = "timecard.aspx?year=" + strYear + "&month=03";
			if (strMonth != "04") HyperLink4.NavigateUrl = "timecard.aspx?year=" + strYear + "&month=04";
			if (strMonth != "05") HyperLink5.NavigateUrl = "timecard.aspx?year=" + strYear + "&month=05";
			if (strMonth != "06") HyperLink6.NavigateUrl = "timecard.aspx?year=" + strYear + "&month=06";
			if (strMonth != "07") HyperLink7.NavigateUrl = "timecard.aspx?year=" + strYear + "&month=07";
			if (strMonth != "08") HyperLink8.NavigateUrl = "timecard.aspx?year=" + strYear + "&month=08";
			if (strMonth != "09") HyperLink9.NavigateUrl = "timecard.aspx?year=" + strYear + "&month=09";
			if (strMonth != "10") HyperLink10.NavigateUrl = "timecard.aspx?year=" + strYear + "&month=10";
			if (strMonth != "11") HyperLink11.NavigateUrl = "timecard.aspx?year=" + strYear + "&month=11";
			if (strMonth != "12") HyperLink12.NavigateUrl = "timecard.aspx?year=" + strYear + "&month=12";

			// For year Y and month 03, HyperLink13 shows Y-1 and links to year=Y-1&month=03, and
			// HyperLink14 does the same for Y+1.
			HyperLink13.Text = (int.Parse(strYear) - 1).ToString();
			HyperLink14.Text = (int.Parse(strYear) + 1).ToString();
			HyperLink13.NavigateUrl = "timecard.aspx?year=" + (int.Parse(strYear) - 1).ToString() + "&month=" + strMonth;
			HyperLink14.NavigateUrl = "timecard.aspx?year=" + (int.Parse(strYear) + 1).ToString() + "&month=" + strMonth;

			// dt stays on the first day of the month and anchors the query range and the day
			// matching. dt2 starts at the same day and moves forward one day per row.
			dt = DateTime.Parse(strYear + "/" + strMonth + "/01");
			dt2 = DateTime.Parse(strYear + "/" + strMonth + "/01");
			// 日付の行を表示
			for (i=0; i<DateTime.DaysInMonth(int.Parse(strYear), int.Parse(strMonth));i++)
			{
				// One row per day. The loop bound is DaysInMonth, so a 30-day month gives rows for
				// days 1 to 30.
				objTR = new TableRow();
				objTR.HorizontalAlign = HorizontalAlign.Center;
				// Saturday rows get AliceBlue and Sunday rows MistyRose. A holiday match below
				// overwrites the colour with MistyRose.
				if (dt2.DayOfWeek == DayOfWeek.Saturday) objTR.BackColor = System.Drawing.Color.AliceBlue;
				if (dt2.DayOfWeek == DayOfWeek.Sunday) objTR.BackColor = System.Drawing.Color.MistyRose;

				// 祝日を判断
				if (dt2.Year == 2004)
				{
					// Holidays come from a fixed list for each year. Dates in years with no block
					// below get only the weekend colouring. Each comparison parses its literal
					// again on every pass of the loop.
					if (dt2 == DateTime.Parse("2004/01/01")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 元旦
					if (dt2 == DateTime.Parse("2004/01/12")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 成人の日
					if (dt2 == DateTime.Parse("2004/02/11")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 建国記念の日
					if (dt2 == DateTime.Parse("2004/03/20")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 春分の日
					if (dt2 == DateTime.Parse("2004/04/29")) objTR.BackColor = System.Drawing.Color.MistyRose;	// みどりの日
					if (dt2 == DateTime.Parse("2004/05/03")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 憲法記念日
					if (dt2 == DateTime.Parse("2004/05/04")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 国民の休日
					if (dt2 == DateTime.Parse("2004/05/05")) objTR.BackColor = System.Drawing.Color.MistyRose;	// こどもの日
					if (dt2 == DateTime.Parse("2004/07/19")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 海の日
					if (dt2 == DateTime.Parse("2004/09/20")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 敬老の日
					if (dt2 == DateTime.Parse("2004/09/23")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 秋分の日
					if (dt2 == DateTime.Parse("2004/10/11")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 体育の日
					if (dt2 == DateTime.Parse("2004/11/03")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 文化の日
					if (dt2 == DateTime.Parse("2004/11/23")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 勤労感謝の日
					if (dt2 == DateTime.Parse("2004/12/23")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 天皇誕生日
				}
				else if (dt2.Year == 2005)
				{
					if (dt2 == DateTime.Parse("2005/01/01")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 元旦
					if (dt2 == DateTime.Parse("2005/01/10")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 成人の日
					if (dt2 == DateTime.Parse("2005/02/11")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 建国記念の日
					if (dt2 == DateTime.Parse("2005/03/20")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 春分の日
					if (dt2 == DateTime.Parse("2005/03/21")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 国民の休日
					if (dt2 == DateTime.Parse("2005/04/29")) objTR.BackColor = System.Drawing.Color.MistyRose;	// みどりの日
					if (dt2 == DateTime.Parse("2005/05/03")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 憲法記念日
					if (dt2 == DateTime.Parse("2005/05/04")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 国民の休日
					if (dt2 == DateTime.Parse("2005/05/05")) objTR.BackColor = System.Drawing.Color.MistyRose;	// こどもの日
					if (dt2 == DateTime.Parse("2005/07/18")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 海の日
					if (dt2 == DateTime.Parse("2005/09/19")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 敬老の日
					if (dt2 == DateTime.Parse("2005/09/23")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 秋分の日
					if (dt2 == DateTime.Parse("2005/10/10")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 体育の日
					if (dt2 == DateTime.Parse("2005/11/03")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 文化の日
					if (dt2 == DateTime.Parse("2005/11/23")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 勤労感謝の日
					if (dt2 == DateTime.Parse("2005/12/23")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 天皇誕生日
				}
				else if (dt2.Year == 2006)
				{
					if (dt2 == DateTime.Parse("2006/01/01")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 元旦
					if (dt2 == DateTime.Parse("2006/01/02")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 国民の休日
					if (dt2 == DateTime.Parse("2006/01/09")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 成人の日
					if (dt2 == DateTime.Parse("2006/02/11")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 建国記念の日
					if (dt2 == DateTime.Parse("2006/03/21")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 春分の日
					if (dt2 == DateTime.Parse("2006/04/29")) objTR.BackColor = System.Drawing.Color.MistyRose;	// みどりの日
					if (dt2 == DateTime.Parse("2006/05/03")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 憲法記念日
					if (dt2 == DateTime.Parse("2006/05/04")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 国民の休日
					if (dt2 == DateTime.Parse("2006/05/05")) objTR.BackColor = System.Drawing.Color.MistyRose;	// こどもの日
					if (dt2 == DateTime.Parse("2006/07/17")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 海の日
					if (dt2 == DateTime.Parse("2006/09/18")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 敬老の日
					if (dt2 == DateTime.Parse("2006/09/23")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 秋分の日
					if (dt2 == DateTime.Parse("2006/10/09")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 体育の日
					if (dt2 == DateTime.Parse("2006/11/03")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 文化の日
					if (dt2 == DateTime.Parse("2006/11/23")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 勤労感謝の日
					if (dt2 == DateTime.Parse("2006/12/23")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 天皇誕生日
				}
				else if (dt2.Year == 2007)
				{
					if (dt2 == DateTime.Parse("2007/01/01")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 元旦
					if (dt2 == DateTime.Parse("2007/01/08")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 成人の日
					if (dt2 == DateTime.Parse("2007/02/11")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 建国記念の日
					if (dt2 == DateTime.Parse("2007/02/12")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 国民の休日
					if (dt2 == DateTime.Parse("2007/03/21")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 春分の日
					if (dt2 == DateTime.Parse("2007/04/29")) objTR.BackColor = System.Drawing.Color.MistyRose;	// みどりの日
					if (dt2 == DateTime.Parse("2007/04/30")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 国民の休日
					if (dt2 == DateTime.Parse("2007/05/03")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 憲法記念日
					if (dt2 == DateTime.Parse("2007/05/04")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 国民の休日
					if (dt2 == DateTime.Parse("2007/05/05")) objTR.BackColor = System.Drawing.Color.MistyRose;	// こどもの日
					if (dt2 == DateTime.Parse("2007/07/16")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 海の日
					if (dt2 == DateTime.Parse("2007/09/17")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 敬老の日
					if (dt2 == DateTime.Parse("2007/09/23")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 秋分の日
					if (dt2 == DateTime.Parse("2007/09/24")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 国民の休日
					if (dt2 == DateTime.Parse("2007/10/08")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 体育の日
					if (dt2 == DateTime.Parse("2007/11/03")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 文化の日
					if (dt2 == DateTime.Parse("2007/11/23")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 勤労感謝の日
					if (dt2 == DateTime.Parse("2007/12/23")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 天皇誕生日
					if (dt2 == DateTime.Parse("2007/12/24")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 国民の休日
				}
				else if (dt2.Year == 2008)
				{
					if (dt2 == DateTime.Parse("2008/01/01")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 元旦
					if (dt2 == DateTime.Parse("2008/01/14")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 成人の日
					if (dt2 == DateTime.Parse("2008/02/11")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 建国記念の日
					if (dt2 == DateTime.Parse("2008/03/20")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 春分の日
					if (dt2 == DateTime.Parse("2008/04/29")) objTR.BackColor = System.Drawing.Color.MistyRose;	// みどりの日
					if (dt2 == DateTime.Parse("2008/05/03")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 憲法記念日
					if (dt2 == DateTime.Parse("2008/05/04")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 国民の休日
					if (dt2 == DateTime.Parse("2008/05/05")) objTR.BackColor = System.Drawing.Color.MistyRose;	// こどもの日
					if (dt2 == DateTime.Parse("2008/05/06")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 振替休日
					if (dt2 == DateTime.Parse("2008/07/21")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 海の日
					if (dt2 == DateTime.Parse("2008/09/15")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 敬老の日
					if (dt2 == DateTime.Parse("2008/09/23")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 秋分の日
					if (dt2 == DateTime.Parse("2008/10/13")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 体育の日
					if (dt2 == DateTime.Parse("2008/11/03")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 文化の日
					if (dt2 == DateTime.Parse("2008/11/23")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 勤労感謝の日
					if (dt2 == DateTime.Parse("2008/11/24")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 国民の休日
					if (dt2 == DateTime.Parse("2008/12/23")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 天皇誕生日
				}
				else if (dt2.Year == 2009)
				{
					if (dt2 == DateTime.Parse("2009/01/01")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 元旦
					if (dt2 == DateTime.Parse("2009/01/12")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 成人の日
					if (dt2 == DateTime.Parse("2009/02/11")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 建国記念の日
					if (dt2 == DateTime.Parse("2009/03/20")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 春分の日
					if (dt2 == DateTime.Parse("2009/04/29")) objTR.BackColor = System.Drawing.Color.MistyRose;	// みどりの日
					if (dt2 == DateTime.Parse("2009/05/03")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 憲法記念日
					if (dt2 == DateTime.Parse("2009/05/04")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 国民の休日
					if (dt2 == DateTime.Parse("2009/05/05")) objTR.BackColor = System.Drawing.Color.MistyRose;	// こどもの日
					if (dt2 == DateTime.Parse("2009/05/06")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 振替休日
					if (dt2 == DateTime.Parse("2009/07/20")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 海の日
					if (dt2 == DateTime.Parse("2009/09/21")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 敬老の日
					if (dt2 == DateTime.Parse("2009/09/22")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 国民の休日
					if (dt2 == DateTime.Parse("2009/09/23")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 秋分の日
					if (dt2 == DateTime.Parse("2009/10/12")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 体育の日
					if (dt2 == DateTime.Parse("2009/11/03")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 文化の日
					if (dt2 == DateTime.Parse("2009/11/23")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 勤労感謝の日
					if (dt2 == DateTime.Parse("2009/12/23")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 天皇誕生日
				}
				else if (dt2.Year == 2010)
				{
					if (dt2 == DateTime.Parse("2010/01/01")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 元旦
					if (dt2 == DateTime.Parse("2010/01/11")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 成人の日
					if (dt2 == DateTime.Parse("2010/02/11")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 建国記念の日
					if (dt2 == DateTime.Parse("2010/03/21")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 春分の日
					if (dt2 == DateTime.Parse("2010/03/22")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 国民の休日
					if (dt2 == DateTime.Parse("2010/04/29")) objTR.BackColor = System.Drawing.Color.MistyRose;	// みどりの日
					if (dt2 == DateTime.Parse("2010/05/03")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 憲法記念日
					if (dt2 == DateTime.Parse("2010/05/04")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 国民の休日
					if (dt2 == DateTime.Parse("2010/05/05")) objTR.BackColor = System.Drawing.Color.MistyRose;	// こどもの日
					if (dt2 == DateTime.Parse("2010/07/19")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 海の日
					if (dt2 == DateTime.Parse("2010/09/20")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 敬老の日
					if (dt2 == DateTime.Parse("2010/09/23")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 秋分の日
					if (dt2 == DateTime.Parse("2010/10/11")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 体育の日
					if (dt2 == DateTime.Parse("2010/11/03")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 文化の日
					if (dt2 == DateTime.Parse("2010/11/23")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 勤労感謝の日
					if (dt2 == DateTime.Parse("2010/12/23")) objTR.BackColor = System.Drawing.Color.MistyRose;	// 天皇誕生日
				}

				// First cell: the day number and the abbreviated weekday name from the current
				// culture. Wrap is off so the text stays on one line.
				objTD = new TableCell();
				objTD.Wrap = false;
				objTD.Text = (i+1).ToString() + "(" + dt2.ToString("ddd") + ")";
				// Only the first row also carries the month, without a leading zero, because
				// int.Parse drops it. Month "03" gives "3/1(" followed by the weekday.
				if (i == 0) objTD.Text = int.Parse(strMonth) + "/" + (i+1).ToString() + "(" + dt2.ToString("ddd") + ")";
				objTR.Cells.Add(objTD);

				// Five empty cells, index 1 to 5, get the record's columns 1 to 5 during the fill
				// step below. Only the last one is left-aligned.
				objTD = new TableCell();
				objTR.Cells.Add(objTD);

				objTD = new TableCell();
				objTR.Cells.Add(objTD);

				objTD = new TableCell();
				objTR.Cells.Add(objTD);

				objTD = new TableCell();
				objTR.Cells.Add(objTD);

				objTD = new TableCell();
				objTD.HorizontalAlign = HorizontalAlign.Left;
				objTR.Cells.Add(objTD);

				Table2.Rows.Add(objTR);

				// Moves to the next day, so the weekday and holiday checks of the next pass see
				// the right date.
				dt2 = dt2.AddDays(1);
			}

			// データを埋め込む
			using (SqlConnection dbConnection = new SqlConnection(strDBConnect))
			{
				dbConnection.Open();

				SqlCommand dbCommand;
				// Selects records from the first of this month up to, but not including, the first
				// of the next month. For month 12, AddMonths(1) moves into January of the next
				// year, so the range stays correct.
				string strSQL = "SELECT * FROM tb_TimeCard_" + strUserID
							+ " WHERE Hiniti >= '" + dt.ToString("yyyy/MM/dd")
							+ "' AND Hiniti < '" + dt.AddMonths(1).ToString("yyyy/MM/dd") +"'"
							+ " ORDER BY Hiniti";
				dbCommand = new SqlCommand(strSQL, dbConnection);
				SqlDataReader dr = dbCommand.ExecuteReader();
				while (dr.Read())
				{
					// Each record is checked against every day of the month. It lands on day i
					// when its date falls in [dt+i, dt+i+1), so a time part on the date still
					// matches. When several records fall on the same day, the last one read wins.
					for (i=0; i<DateTime.DaysInMonth(int.Parse(strYear), int.Parse(strMonth));i++)
					{
						if (dr.GetDateTime(0) >= dt.AddDays(i) && dr.GetDateTime(0) < dt.AddDays(i+1))
						{
							// Columns 1 to 5 are read as strings and HTML-encoded into cells 1 to
							// 5. Column 0 is the date. A NULL in any of these columns makes
							// GetString throw.
							Table2.Rows[i+1].Cells[1].Text = HttpUtility.HtmlEncode(dr.GetString(1));
							Table2.Rows[i+1].Cells[2].Text = HttpUtility.HtmlEncode(dr.GetString(2));
							Table2.Rows[i+1].Cells[3].Text = HttpUtility.HtmlEncode(dr.GetString(3));
							Table2.Rows[i+1].Cells[4].Text = HttpUtility.HtmlEncode(dr.GetString(4));
							Table2.Rows[i+1].Cells[5].Text = HttpUtility.HtmlEncode(dr.GetString(5));
						}
					}
				}

				// The reader is closed before the using block disposes the connection.
				dr.Close();
			}
		}

		/// <summary>
		/// Saves TextBox1 as the remark for the day picked in DropDownList3 of the shown month. It
		/// inserts a new record when that day has none.
		/// </summary>
		private void Button1_Click(object sender, System.EventArgs e)
		{
			// Index 0 means no day was chosen, so nothing is written.
			if (DropDownList3.SelectedIndex == 0) return;

			using (SqlConnection dbConnection = new SqlConnection(strDBConnect))
			{
				dbConnection.Open();

				SqlCommand dbCommand;
				string strSQL;
				// The date text joins year, month and the dropdown value, so each dropdown value
				// must be a day number. For month 03 and value "15" it is Y/03/15.
				string strHiniti = strYear + "/" + strMonth + "/" + DropDownList3.SelectedValue;
				// Looks up whether a record already exists for that exact date.
				strSQL = "SELECT * FROM tb_TimeCard_" + strUserID + " WHERE Hiniti = @Hiniti ";
				dbCommand = new SqlCommand(strSQL, dbConnection);
				dbCommand.Parameters.Add(new SqlParameter("@Hiniti", strHiniti));
				SqlDataReader dr = dbCommand.ExecuteReader();
				if (dr.Read())
				{
					// The reader must be closed before another command runs on this connection.
					// The connection string does not turn on multiple active result sets.
					dr.Close();

					// Only the remark column changes. The other columns of an existing record stay
					// as they are.
					strSQL = "UPDATE tb_TimeCard_" + strUserID + " SET Bikou = @Bikou WHERE Hiniti = @Hiniti ";
					dbCommand = new SqlCommand(strSQL, dbConnection);
					dbCommand.Parameters.Add(new SqlParameter("@Bikou", TextBox1.Text));
					dbCommand.Parameters.Add(new SqlParameter("@Hiniti", strHiniti));
					dbCommand.ExecuteNonQuery();
				}
				else
				{
					dr.Close();

					// The values go in by column position: the date, four empty strings, then the
					// remark. This is the same order that PreRender reads as columns 0 to 5.
					strSQL = "INSERT tb_TimeCard_" + strUserID + " VALUES(@Hiniti,'','','','',@Bikou)";
					dbCommand = new SqlCommand(strSQL, dbConnection);
					dbCommand.Parameters.Add(new SqlParameter("@Hiniti", strHiniti));
					dbCommand.Parameters.Add(new SqlParameter("@Bikou", TextBox1.Text));
					dbCommand.ExecuteNonQuery();
				}
			}
		}
	}
}
