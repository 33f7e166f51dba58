/*
 * Builds a mobile top page for the signed-in user. Page_Load reads the session's ID, password and
 * name into fields and builds a SQL Server connection string from them. The PreRender handler then
 * opens one connection, writes today's entries from two per-user schedule tables into the text
 * view, and appends counts in parentheses to three link captions. Load must run before PreRender,
 * because the handler needs the fields it fills.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.MobileControls;
using System.Data.SqlClient;
using System.Drawing.Text;

namespace groupware
{
	public class mtop : System.Web.UI.MobileControls.MobilePage
	{
		public string strDBConnect = "";
		public string strUserID = "";
		public string strUserName = "";
		protected System.Web.UI.MobileControls.Link Link2;
		protected System.Web.UI.MobileControls.Link Link3;
		protected System.Web.UI.MobileControls.Link Link4;
		protected System.Web.UI.MobileControls.Link Link5;
		protected System.Web.UI.MobileControls.Form Form1;
		protected System.Web.UI.MobileControls.TextView TextView1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// The session's ID and Pass become the SQL login, while the server and database stay
			// fixed.
			this.strDBConnect = new SqlConnectionStringBuilder("server=localhost;database=Groupware") { ["User ID"] = this.Session["ID"], ["Password"] = this.Session["Pass"] }.ConnectionString;
			this.strUserID = (String)this.Session["ID"];
			this.strUserName = (String)this.Session["Name"];
		}

		#region Web フォーム デザイナで生成されたコード
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: この呼び出しは、ASP.NET Web フォーム デザイナで必要です。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// デザイナのサポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.mtop_PreRender);
		}
		#endregion

		/// <summary>
		/// Wraps a name in brackets and doubles each closing bracket, so a user ID such as a]b
		/// gives [tb_Todo_a]]b], which stays a single identifier in the SQL text.
		/// </summary>
		private static string QuoteName(string name)
		{
			return "[" + name.Replace("]", "]]") + "]";
		}

		private void mtop_PreRender(object sender, System.EventArgs e)
		{
			using(SqlConnection myConnection = new SqlConnection(this.strDBConnect))
			{
				myConnection.Open();

				SqlCommand myCommand;
				SqlDataReader myReader;
				int iCount = 0;

				// 今日のスケジュール
				myCommand = new SqlCommand("SELECT * FROM " + QuoteName("tb_Schedule1_" + this.strUserID) +
					" WHERE StartDateTime >= '" + DateTime.Today.ToString("yyyy/MM/dd") +
					"' AND StartDateTime < '" + DateTime.Today.AddDays(1).ToString("yyyy/MM/dd") +
					"' ", myConnection);
				// The range runs from today at midnight up to, but not including, tomorrow, with
				// both bounds written as yyyy/MM/dd strings.
				myReader = myCommand.ExecuteReader();
				while(myReader.Read())
				{
					// Columns 3 and 4 are joined with no separator, and column 5 gets its own line
					// only when it is not empty.
					this.TextView1.Text += "・" + HttpUtility.HtmlEncode(myReader.GetString(3))
						+ HttpUtility.HtmlEncode(myReader.GetString(4)) + "<br>";
					if(myReader.GetString(5) != "")
					{
						this.TextView1.Text += HttpUtility.HtmlEncode(myReader.GetString(5)) + "<br>";
					}
				}
				// Each reader is closed before the next command runs, because a connection without
				// multiple active result sets allows only one open reader.
				myReader.Close();
				myCommand = new SqlCommand("SELECT * FROM " + QuoteName("tb_Schedule2_" + this.strUserID) +
					" WHERE Hiniti >= '" + DateTime.Today.ToString("yyyy/MM/dd") +
					"' AND Hiniti < '" + DateTime.Today.AddDays(1).ToString("yyyy/MM/dd") +
					"' ", myConnection);
				myReader = myCommand.ExecuteReader();
				while(myReader.Read())
				{
					this.TextView1.Text += "・" + HttpUtility.HtmlEncode(myReader.GetString(2)) + "<br>";
					if (myReader.GetString(3) != "")
					{
						this.TextView1.Text += HttpUtility.HtmlEncode(myReader.GetString(3)) + "<br>";
					}
				}
				myReader.Close();

				// スケジュール件数
				iCount = 0;
				// The bounds AddDays(1) inclusive to AddDays(8) exclusive cover seven days and
				// leave out today. Counts from both tables are summed, so 2 plus 3 appends (5) to
				// Link2.
				myCommand = new SqlCommand("SELECT COUNT(*) FROM " + QuoteName("tb_Schedule1_" + this.strUserID) +
					" WHERE StartDateTime >= '" + DateTime.Today.AddDays(1).ToString("yyyy/MM/dd") +
					"' AND StartDateTime < '" + DateTime.Today.AddDays(8).ToString("yyyy/MM/dd") +
					"' ", myConnection);
				myReader = myCommand.ExecuteReader();
				while(myReader.Read())
				{
					iCount += myReader.GetInt32(0);
				}
				myReader.Close();
				myCommand = new SqlCommand("SELECT COUNT(*) FROM " + QuoteName("tb_Schedule2_" + this.strUserID) +
					" WHERE Hiniti >= '" + DateTime.Today.AddDays(1).ToString("yyyy/MM/dd") +
					"' AND Hiniti < '" + DateTime.Today.AddDays(8).ToString("yyyy/MM/dd") +
					"' ", myConnection);
				myReader = myCommand.ExecuteReader();
				while(myReader.Read())
				{
					iCount += myReader.GetInt32(0);
				}
				myReader.Close();
				this.Link2.Text += "(" + iCount.ToString() + ")";

				// To Do件数
				myCommand = new SqlCommand("SELECT COUNT(*) FROM " + QuoteName("tb_Todo_" + this.strUserID) + " ", myConnection);
				myReader = myCommand.ExecuteReader();
				while(myReader.Read())
				{
					// COUNT(*) with no GROUP BY returns exactly one row, so the caption gets one
					// number.
					this.Link3.Text += "(" + myReader.GetInt32(0).ToString() + ")";
				}
				myReader.Close();

				// 伝言メモ件数
				myCommand = new SqlCommand("SELECT COUNT(*) FROM tb_DenwaMemo" +
					" WHERE UserID = @UserID ", myConnection);
				// The memo table is shared and filtered by parameter, and a null ID is sent as an
				// empty string so the parameter always has a value.
				myCommand.Parameters.Add(new SqlParameter("@UserID", this.strUserID == null ? "" : this.strUserID));
				myReader = myCommand.ExecuteReader();
				while(myReader.Read())
				{
					this.Link4.Text += "(" + myReader.GetInt32(0).ToString() + ")";
				}
				myReader.Close();
			}
		}
	}
}
