/*
 * Shows one record from tb_Kairanban1 and its per-user rows from tb_Kairanban2, and lets the
 * current user confirm their own row with a note. Page_Load builds the connection string from the
 * session login and takes the record id from the query string. It sends the user back to
 * kairanban.aspx when the id is absent. On a postback, Button1_Click runs after Page_Load and
 * before the PreRender handler. Its update is therefore already visible when PreRender runs the
 * two queries that fill Table2 and Table3. Every query runs under the SQL login taken from the
 * session, with that login's rights.
 */
namespace groupware
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.SqlClient;

	public class kairanbansyousai : System.Web.UI.Page
	{
		/// <summary>
		/// Built fresh in Page_Load on every request and used by both the PreRender handler and
		/// Button1_Click.
		/// </summary>
		public string strDBConnect = "";
		public string strUserID = "";
		public string strUserName = "";
		/// <summary>
		/// Raw query-string value, passed as a parameter to both SELECTs and to the UPDATE.
		/// </summary>
		public string strKairanbanID = "";

		protected System.Web.UI.WebControls.HyperLink HyperLink2;
		protected System.Web.UI.WebControls.Table Table4;
		protected System.Web.UI.WebControls.Table Table3;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.HyperLink HyperLink1;
		protected System.Web.UI.WebControls.Table Table2;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.TextBox TextBox1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// The session "ID" and "Pass" become the SQL Server user and password, so the database
			// itself decides whether this user may read these tables.
			strDBConnect = new SqlConnectionStringBuilder("server=localhost;database=Groupware") { ["User ID"] = Session["ID"], ["Password"] = Session["Pass"] }.ConnectionString;
			strUserID = (string)Session["ID"];
			strUserName = (string)Session["Name"];

			// Response.Redirect(string) ends the response, so the assignment below is reached only
			// when "id" is present.
			if(Request.QueryString["id"] == null)
				Response.Redirect("kairanban.aspx");
			strKairanbanID = Request.QueryString["id"];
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
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.kairanbansyousai_PreRender);

		}
		#endregion

		private void kairanbansyousai_PreRender(object sender, System.EventArgs e)
		{
			using(SqlConnection con = new SqlConnection(strDBConnect))
			{
				con.Open();

				// SELECT * is read by ordinal below, so the cell mapping depends on the table's
				// column order.
				SqlCommand com = new SqlCommand("SELECT * FROM tb_Kairanban1 WHERE ID = @ID ", con);
				com.Parameters.Add(new SqlParameter("@ID", strKairanbanID));
				SqlDataReader read = com.ExecuteReader();
				// Only the first matching row is used; with no match, Table2 keeps the text it has
				// in the markup.
				if(read.Read())
				{
					// Column 3 is HTML-encoded, while columns 2 and 4 are written as they are;
					// column 5 is shown in the "yyyy/MM/dd HH:mm" format.
					Table2.Rows[0].Cells[0].Text = HttpUtility.HtmlEncode(read.GetString(3));
					Table2.Rows[0].Cells[1].Text = read.GetString(2);
					Table2.Rows[1].Cells[0].Text = read.GetDateTime(5).ToString("yyyy/MM/dd HH:mm");
					Table2.Rows[2].Cells[0].Text = read.GetString(4);
				}
				read.Close();

				com = new SqlCommand("SELECT * FROM tb_Kairanban2 WHERE ID = @ID ", con);
				com.Parameters.Add(new SqlParameter("@ID", strKairanbanID));
				read = com.ExecuteReader();
				TableRow r;
				TableCell c;
				// Adds one row to Table3 for each tb_Kairanban2 row with this id, after any rows
				// Table3 already has.
				while(read.Read())
				{
					r = new TableRow();

					c = new TableCell();
					c.Text = read.GetString(2);
					r.Cells.Add(c);

					c = new TableCell();
					// Column 3 maps 1 to ○ and 0 to ×; any other value leaves the cell empty.
					if(read.GetInt32(3) == 1)
						c.Text = "○";
					if(read.GetInt32(3) == 0)
						c.Text = "×";
					c.HorizontalAlign = HorizontalAlign.Center;
					r.Cells.Add(c);

					c = new TableCell();
					// The note is stored as typed by Button1_Click, so it is encoded here when
					// shown.
					c.Text = HttpUtility.HtmlEncode(read.GetString(4));
					r.Cells.Add(c);

					Table3.Rows.Add(r);
				}
				read.Close();
			}
		}

		private void Button1_Click(object sender, System.EventArgs e)
		{
			using(SqlConnection con = new SqlConnection(strDBConnect))
			{
				con.Open();

				// The WHERE clause matches both the record id and the session user, so a user can
				// only confirm their own row; if they have no row, nothing is changed.
				SqlCommand com = new SqlCommand("UPDATE tb_Kairanban2 SET Kakunin = '1', Bikou = @Bikou WHERE ID = @ID AND UserID = @UserID ", con);
				com.Parameters.Add(new SqlParameter("@Bikou", TextBox1.Text));
				com.Parameters.Add(new SqlParameter("@ID", strKairanbanID));
				com.Parameters.Add(new SqlParameter("@UserID", strUserID));
				com.ExecuteNonQuery();
			}
		}
	}
}
