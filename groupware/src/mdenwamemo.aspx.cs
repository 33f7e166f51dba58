/*
 * Mobile page that writes the session user's rows from tb_DenwaMemo into TextView1 as plain text
 * lines, ordered by MemoID. Page_Load sets the connection string and user id, and the PreRender
 * handler runs the single query.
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

	public class mdenwamemo : System.Web.UI.MobileControls.MobilePage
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
			this.PreRender += new System.EventHandler(this.mdenwamemo_PreRender);

		}
		#endregion

		private void mdenwamemo_PreRender(object sender, System.EventArgs e)
		{
			using(SqlConnection con = new SqlConnection(strDBConnect))
			{
				con.Open();

				// The explicit column list fixes the ordinals used below: 1 UserName2, 2 Aite, 3
				// DenwaBangou, 4 Renraku, 5 Bikou, 6 Nitizi; MemoID is only used for ordering.
				SqlCommand com = new SqlCommand("SELECT MemoID,UserName2,Aite,DenwaBangou,Renraku,Bikou,Nitizi FROM tb_DenwaMemo WHERE UserID = @UserID ORDER BY MemoID", con);
				com.Parameters.Add(new SqlParameter("@UserID", strUserID));
				SqlDataReader read = com.ExecuteReader();
				while(read.Read())
				{
					// Values are appended without HTML encoding, each line ending in <br>, after
					// whatever TextView1 already holds. A NULL in any read column makes GetString
					// throw.
					TextView1.Text += "・" + read.GetString(2) + "<br>";
					TextView1.Text += "連絡：" + read.GetString(4) + "<br>";
					// Columns 3 and 5 are left out when they are empty strings.
					if(read.GetString(3) != "")
						TextView1.Text += read.GetString(3) + "<br>";
					if(read.GetString(5) != "")
						TextView1.Text += read.GetString(5) + "<br>";
					TextView1.Text += "作成者：" + read.GetString(1) + "<br>";
					// "dd日HH:mm" shows only the day of the month and the time, and a blank line
					// separates entries.
					TextView1.Text += "作成日時：" + read.GetDateTime(6).ToString("dd日HH:mm") + "<br><br>";
				}
				read.Close();
			}
		}
	}
}
