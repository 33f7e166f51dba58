/*
 * Mobile page listing every row of the session user's own table, tb_Todo_ plus the user id,
 * ordered by Kigen. Each row shows its text, deadline and days remaining.
 */
namespace groupware
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.MobileControls;
	using System.Data.SqlClient;

	public class mtodo : System.Web.UI.MobileControls.MobilePage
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
			this.PreRender += new System.EventHandler(this.mtodo_PreRender);

		}
		#endregion

		private void mtodo_PreRender(object sender, System.EventArgs e)
		{
			using(SqlConnection con = new SqlConnection(strDBConnect))
			{
				con.Open();

				// "]" is doubled so the user id stays inside one bracketed name. There is no
				// filter, so past deadlines are listed as well.
				SqlCommand com = new SqlCommand("SELECT * FROM [tb_Todo_" + strUserID.Replace("]", "]]") + "] ORDER BY Kigen ", con);
				SqlDataReader read = com.ExecuteReader();
				while(read.Read())
				{
					// Days left is (deadline − today).TotalDays, a double: a deadline at midnight
					// two days ahead shows 2, yesterday shows -1, and a deadline with a time of
					// day shows a fraction such as 2.5. Column 0 is not HTML-encoded.
					TextView1.Text = TextView1.Text + "・" + read.GetString(0) + "<br>" + "締切：" + read.GetDateTime(1).ToString("yyyy/MM/dd(ddd)") + "<br>" + "残り：" + (read.GetDateTime(1) - System.DateTime.Today).TotalDays + "日" + "<br><br>";
				}
				read.Close();
			}
		}
	}
}
