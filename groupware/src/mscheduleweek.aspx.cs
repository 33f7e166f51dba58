/*
 * Writes a week of the session user's schedule as text into TextView1. For each of the 7 days
 * after today it adds a date heading and the entries from two per-user tables, tb_Schedule1_ and
 * tb_Schedule2_ followed by the user id. Each day runs two queries on one connection, closing each
 * reader before the next opens. The day range is put into the SQL text as date strings.
 */
namespace groupware
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.MobileControls;
	using System.Data.SqlClient;

	public partial class mscheduleweek : System.Web.UI.MobileControls.MobilePage
	{
		public string strDBConnect = "";
		public string strUserID = "";
		public string strUserName = "";

		protected System.Web.UI.MobileControls.TextView TextView1;
		protected System.Web.UI.MobileControls.Form Form1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			strDBConnect = new SqlConnectionStringBuilder("server=localhost;database=Groupware") { ["User ID"] = Session["ID"], ["Password"] = Session["Pass"] }.ConnectionString;
			strUserID = (string)Session["ID"];
			strUserName = (string)Session["Name"];
		}

		#region Web フォーム デザイナ generated code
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
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.mscheduleweek_PreRender);

		}
		#endregion

		private void mscheduleweek_PreRender(object sender, System.EventArgs e)
		{
			using(SqlConnection con = new SqlConnection(strDBConnect))
			{
				con.Open();

				SqlCommand com;
				SqlDataReader read;

				// 明日から7日先までのスケジュール
				for(int i = 1; i <= 7; i++)
				{
					// i = 1 gives tomorrow and i = 7 the seventh day after today; today itself is
					// not shown.
					DateTime dtDay = DateTime.Today.AddDays(i);
					TextView1.Text += dtDay.ToString("MM/dd(ddd)") + "<br>";

					// The user id becomes part of a bracketed table name with "]" doubled, so
					// "a]b" gives [tb_Schedule1_a]]b] and stays one identifier. A null user id
					// makes Replace throw.
					com = new SqlCommand("SELECT * FROM [tb_Schedule1_" + strUserID.Replace("]", "]]") +
						"] WHERE StartDateTime >= '" + dtDay.ToString("yyyy/MM/dd") +
						"' AND StartDateTime < '" + dtDay.AddDays(1).ToString("yyyy/MM/dd") +
						"' ORDER BY StartDateTime", con);
					read = com.ExecuteReader();
					while(read.Read())
					{
						// Columns 3 and 4 are joined with no separator; column 5 gets its own line
						// only when non-empty.
						TextView1.Text += "・" + HttpUtility.HtmlEncode(read.GetString(3))
							+ HttpUtility.HtmlEncode(read.GetString(4)) + "<br>";
						if(read.GetString(5) != "")
							TextView1.Text += HttpUtility.HtmlEncode(read.GetString(5)) + "<br>";
					}
					read.Close();

					// The second table is filtered on Hiniti and has no ORDER BY, so the order
					// within a day is left to the server.
					com = new SqlCommand("SELECT * FROM [tb_Schedule2_" + strUserID.Replace("]", "]]") +
						"] WHERE Hiniti >= '" + dtDay.ToString("yyyy/MM/dd") +
						"' AND Hiniti < '" + dtDay.AddDays(1).ToString("yyyy/MM/dd") +
						"' ", con);
					read = com.ExecuteReader();
					while(read.Read())
					{
						// Column 2 is always shown; column 3 only when non-empty.
						TextView1.Text += "・" + HttpUtility.HtmlEncode(read.GetString(2)) + "<br>";
						if(read.GetString(3) != "")
							TextView1.Text += HttpUtility.HtmlEncode(read.GetString(3)) + "<br>";
					}
					read.Close();
				}
			}
		}
	}
}
