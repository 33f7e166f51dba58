/*
 * Mobile version of the login page: the entered ID and password are tested as SQL Server
 * credentials by opening a connection. On success the name from tb_User goes into the session and
 * the user is sent to mtop.aspx. On failure Label3 shows the exception message. Query-string keys
 * "1" and "2" trigger the same steps from Page_Load. That path uses Response.Redirect, while the
 * Command1 path uses RedirectToMobilePage.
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

	public class mlogin : System.Web.UI.MobileControls.MobilePage
	{
		protected System.Web.UI.MobileControls.Label Label1;
		protected System.Web.UI.MobileControls.TextBox TextBox1;
		protected System.Web.UI.MobileControls.Label Label2;
		protected System.Web.UI.MobileControls.TextBox TextBox2;
		protected System.Web.UI.MobileControls.Command Command1;
		protected System.Web.UI.MobileControls.Label Label3;
		protected System.Web.UI.MobileControls.Form Form1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Both keys are required; if either is missing, the form is shown instead.
			if(Request.QueryString["1"] != null && Request.QueryString["2"] != null)
			{
				Session["ID"] = Request.QueryString["1"].ToString();
				// The credentials stay in the session even if the connection attempt below fails.
				Session["Pass"] = Request.QueryString["2"].ToString();
				string strDBConnect = new SqlConnectionStringBuilder("server=localhost;database=Groupware") { ["User ID"] = Session["ID"], ["Password"] = Session["Pass"] }.ConnectionString;

				try
				{
					using(SqlConnection con = new SqlConnection(strDBConnect))
					{
						con.Open();
						SqlCommand com = new SqlCommand("SELECT UserName FROM tb_User WHERE UserID = @UserID ", con);
						com.Parameters.Add(new SqlParameter("@UserID", Request.QueryString["1"].ToString()));
						SqlDataReader read = com.ExecuteReader();
						// With no tb_User row, Session["Name"] keeps its previous value and the
						// login still proceeds.
						if(read.Read())
							Session["Name"] = read.GetString(0);
						read.Close();

						Label3.Text = "";
						// The ThreadAbortException from Response.Redirect passes through the catch
						// and is raised again, so the redirect still completes.
						Response.Redirect("mtop.aspx");
					}
				}
				catch(Exception ex)
				{
					Label3.Text = ex.Message.ToString();
				}
			}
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

		}
		#endregion

		private void Command1_Click(object sender, System.EventArgs e)
		{
			Session["ID"] = TextBox1.Text;
			Session["Pass"] = TextBox2.Text;
			// Same credential test as Page_Load, using the form fields instead of the query
			// string.
			string strDBConnect = new SqlConnectionStringBuilder("server=localhost;database=Groupware") { ["User ID"] = Session["ID"], ["Password"] = Session["Pass"] }.ConnectionString;

			try
			{
				using(SqlConnection con = new SqlConnection(strDBConnect))
				{
					con.Open();
					SqlCommand com = new SqlCommand("SELECT UserName FROM tb_User WHERE UserID = @UserID ", con);
					com.Parameters.Add(new SqlParameter("@UserID", TextBox1.Text));
					SqlDataReader read = com.ExecuteReader();
					if(read.Read())
						Session["Name"] = read.GetString(0);
					read.Close();

					Label3.Text = "";
					// The MobilePage redirect, used here instead of Response.Redirect.
					RedirectToMobilePage("mtop.aspx");
				}
			}
			catch(Exception ex)
			{
				// Typically the SQL Server login failure message.
				Label3.Text = ex.Message.ToString();
			}
		}
	}
}
