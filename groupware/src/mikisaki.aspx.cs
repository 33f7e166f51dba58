/*
 * Mobile page that shows and edits the session user's Bikou in tb_Ikisaki. The PreRender handler
 * appends every matching Bikou to TextView1, and Command1 overwrites it with the text in TextBox1.
 * The click runs before PreRender, so the new value is shown in the same response.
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

	public class mikisaki : System.Web.UI.MobileControls.MobilePage
	{
		public string strDBConnect = "";
		public string strUserID = "";
		public string strUserName = "";

		protected System.Web.UI.MobileControls.TextView TextView1;
		protected System.Web.UI.MobileControls.TextBox TextBox1;
		protected System.Web.UI.MobileControls.Command Command1;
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
			this.Command1.Click += new System.EventHandler(this.Command1_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.mikisaki_PreRender);

		}
		#endregion

		private void mikisaki_PreRender(object sender, System.EventArgs e)
		{
			using(SqlConnection con = new SqlConnection(strDBConnect))
			{
				con.Open();

				// More than one row per user would all be listed, one per line.
				SqlCommand com = new SqlCommand("SELECT Bikou FROM tb_Ikisaki WHERE UserID = @UserID ", con);
				com.Parameters.Add(new SqlParameter("@UserID", strUserID));
				SqlDataReader read = com.ExecuteReader();
				while(read.Read())
				{
					// HTML-encoded because Command1_Click stores the text as typed.
					TextView1.Text = TextView1.Text + HttpUtility.HtmlEncode(read.GetString(0)) + "<br>";
				}
				read.Close();
			}
		}

		private void Command1_Click(object sender, System.EventArgs e)
		{
			using(SqlConnection con = new SqlConnection(strDBConnect))
			{
				con.Open();

				// UPDATE only changes existing rows: if the user has no tb_Ikisaki row, nothing is
				// written. If the user has several, all of them get the same text.
				SqlCommand com = new SqlCommand("UPDATE tb_Ikisaki SET Bikou = @Bikou WHERE UserID = @UserID ", con);
				com.Parameters.Add(new SqlParameter("@Bikou", TextBox1.Text));
				com.Parameters.Add(new SqlParameter("@UserID", strUserID));
				com.ExecuteNonQuery();
			}
		}
	}
}
