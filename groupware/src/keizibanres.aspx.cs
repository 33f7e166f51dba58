/*
 * Shows one board topic and its replies, lets the user post a reply, and lets the topic's creator
 * delete it. Page_Load takes the topic id from the query string and goes back to keiziban.aspx
 * when it is missing. The PreRender handler fills Table2 with the title and then three rows per
 * reply. Button1_Click runs before PreRender, so a new reply shows in the same response.
 * Button2_Click removes the topic and its replies and then redirects to the list, so this page is
 * not rendered afterwards.
 */
namespace groupware
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.SqlClient;

	public class keizibanres : System.Web.UI.Page
	{
		public string strDBConnect = "";
		public string strUserID = "";
		public string strUserName = "";
		public string strThemaID = "";
		/// <summary>
		/// Scratch row and cell; the PreRender handler replaces both with new instances before each
		/// use.
		/// </summary>
		private TableRow r = new TableRow();
		private TableCell c = new TableCell();

		protected System.Web.UI.WebControls.Table Table2;
		protected System.Web.UI.WebControls.HyperLink HyperLink1;
		protected System.Web.UI.WebControls.HyperLink Hyperlink2;
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.Button Button2;

		private void Page_Load(object sender, System.EventArgs e)
		{
			strDBConnect = new SqlConnectionStringBuilder("server=localhost;database=Groupware") { ["User ID"] = Session["ID"], ["Password"] = Session["Pass"] }.ConnectionString;
			strUserID = (string)Session["ID"];
			strUserName = (string)Session["Name"];

			if(Request.QueryString["id"] == null)
				Response.Redirect("keiziban.aspx");
			strThemaID = Request.QueryString["id"];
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
			this.Button2.Click += new System.EventHandler(this.Button2_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.keizibanres_PreRender);

		}
		#endregion

		private void keizibanres_PreRender(object sender, System.EventArgs e)
		{
			using(SqlConnection con = new SqlConnection(strDBConnect))
			{
				con.Open();

				SqlCommand com = new SqlCommand("SELECT * FROM tb_KeizibanThema WHERE ID = @ID ", con);
				com.Parameters.Add(new SqlParameter("@ID", strThemaID));
				SqlDataReader read = com.ExecuteReader();
				if(read.Read())
				{
					Table2.Rows[0].Cells[0].Text = HttpUtility.HtmlEncode(read.GetString(3));
					// This is the only line that makes Button2 visible: column 1 of the topic must
					// equal the session user. Button2_Click also checks the owner in SQL.
					if(strUserID == read.GetString(1))
						Button2.Visible = true;
				}
				read.Close();

				// Running reply number shown in the first cell, starting at 1.
				int i = 1;
				com = new SqlCommand("SELECT * FROM tb_KeizibanRes WHERE ID = @ID ORDER BY Nitizi", con);
				com.Parameters.Add(new SqlParameter("@ID", strThemaID));
				read = com.ExecuteReader();
				// Each reply adds three rows: a header with number, poster and time, a body row,
				// and a 10-high spacer. The widths sum to 700 in both content rows (20+150+530 and
				// 20+680), so the columns line up.
				while(read.Read())
				{
					r = new TableRow();
					c = new TableCell();
					c.Text = i.ToString();
					c.Width = 20;
					r.Cells.Add(c);
					c = new TableCell();
					c.Text = read.GetString(2);
					c.Width = 150;
					r.Cells.Add(c);
					c = new TableCell();
					c.Text = read.GetDateTime(4).ToString("yyyy/MM/dd(ddd) HH:mm:ss");
					c.Width = 530;
					r.Cells.Add(c);
					Table2.Rows.Add(r);
					
					r = new TableRow();
					c = new TableCell();
					c.Width = 20;
					r.Cells.Add(c);
					c = new TableCell();
					c.Width = 680;
					// Not encoded here because Button1_Click stores the body already HTML-encoded
					// with line breaks turned into <br>; encoding again would show those tags as
					// text.
					c.Text = read.GetString(3);
					// The body spans the poster and time columns of the header row.
					c.ColumnSpan = 2;
					r.Cells.Add(c);
					Table2.Rows.Add(r);

					r = new TableRow();
					c = new TableCell();
					c.Height = 10;
					r.Cells.Add(c);
					Table2.Rows.Add(r);
					
					i++;
				}
				read.Close();
			}
		}

		private void Button1_Click(object sender, System.EventArgs e)
		{
			using(SqlConnection con = new SqlConnection(strDBConnect))
			{
				con.Open();

				SqlCommand com = new SqlCommand("INSERT tb_KeizibanRes (ID,UserID,UserName,Naiyou) VALUES(@ID,@UserID,@UserName,@Naiyou) ", con);
				com.Parameters.Add(new SqlParameter("@ID", strThemaID));
				com.Parameters.Add(new SqlParameter("@UserID", strUserID == null ? "" : strUserID));
				com.Parameters.Add(new SqlParameter("@UserName", strUserName == null ? "" : strUserName));
				// Encoding runs before the replace, so the inserted <br> tags stay live:
				// "a<b\r\nc" is stored as "a&lt;b\r<br>c", where the leftover \r is just
				// whitespace in HTML. There is no empty-text check, so an empty reply is inserted.
				com.Parameters.Add(new SqlParameter("@Naiyou", HttpUtility.HtmlEncode(TextBox1.Text).Replace("\n","<br>")));
				com.ExecuteNonQuery();
			}
		}

		private void Button2_Click(object sender, System.EventArgs e)
		{
			using(SqlConnection con = new SqlConnection(strDBConnect))
			{
				con.Open();

				// Replies go first, and only if the subquery finds this topic owned by the session
				// user; deleting the topic first would empty that subquery. For anyone else, both
				// deletes affect no rows.
				SqlCommand com = new SqlCommand("DELETE tb_KeizibanRes WHERE ID IN (SELECT ID FROM tb_KeizibanThema WHERE ID = @ID AND UserID = @UserID) ", con);
				com.Parameters.Add(new SqlParameter("@ID", strThemaID));
				com.Parameters.Add(new SqlParameter("@UserID", strUserID));
				com.ExecuteNonQuery();
				com = new SqlCommand("DELETE tb_KeizibanThema WHERE ID = @ID AND UserID = @UserID ", con);
				com.Parameters.Add(new SqlParameter("@ID", strThemaID));
				com.Parameters.Add(new SqlParameter("@UserID", strUserID));
				com.ExecuteNonQuery();
			}
			Response.Redirect("keiziban.aspx");
		}
	}
}
