/*
 * Lists board topics from tb_KeizibanThema, each linking to keizibanres.aspx, with its reply count
 * and latest reply from tb_KeizibanRes; Button1 adds a topic. By default the page shows the 30
 * newest topics by Sakuseibi, and with an "old" query key it shows all the rest. The PreRender
 * handler first builds one row per topic while collecting the ids, and closes that reader. It then
 * runs two queries per id to fill the remaining cells. Because the new-topic click runs before
 * PreRender, a topic added in a postback appears in the same response.
 */
namespace groupware
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.SqlClient;
	using System.Collections;

	public class keiziban : System.Web.UI.Page
	{
		public string strDBConnect = "";
		public string strUserID = "";
		public string strUserName = "";

		protected System.Web.UI.WebControls.Table Table2;
		protected System.Web.UI.WebControls.HyperLink HyperLink1;
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.HyperLink HyperLink2;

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
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.keiziban_PreRender);

		}
		#endregion

		private void keiziban_PreRender(object sender, System.EventArgs e)
		{
			using(SqlConnection con = new SqlConnection(strDBConnect))
			{
				con.Open();

				// With 30 topics or fewer there is nothing beyond the default page, so the link to
				// the older list is hidden; this also holds in "old" mode.
				SqlCommand com = new SqlCommand("SELECT COUNT(*) FROM tb_KeizibanThema", con);
				SqlDataReader read = com.ExecuteReader();
				if(read.Read() && read.GetInt32(0) <= 30)
					HyperLink2.Visible = false;
				read.Close();

				ArrayList al = new ArrayList();
				// Default list; replaced below whenever the "old" key is present, whatever its
				// value.
				com = new SqlCommand("SELECT TOP 30 * FROM tb_KeizibanThema ORDER BY Sakuseibi DESC", con);
				if(Request.QueryString["old"] != null)
				{
					// Excludes exactly the 30 ids the default page shows and orders the rest
					// newest first; the link is turned into a way back to the default list.
					com = new SqlCommand("SELECT * FROM tb_KeizibanThema WHERE ID NOT IN (SELECT TOP 30 ID FROM tb_KeizibanThema ORDER BY Sakuseibi DESC) ORDER BY Sakuseibi DESC", con);
					HyperLink2.Text = "新しいテーマ";
					HyperLink2.NavigateUrl = "keiziban.aspx";
				}
				read = com.ExecuteReader();
				TableRow r;
				TableCell c;
				while(read.Read())
				{
					// Topic ids are kept in row order, so al[i] belongs to Table2.Rows[i + 1],
					// assuming Table2 starts with one header row.
					al.Add(read.GetInt32(0).ToString());
					r = new TableRow();
					// Rows.Count is read before the add: with one header row, the first topic row
					// sees 1 and stays plain, and the second sees 2 and gets WhiteSmoke.
					if(Table2.Rows.Count % 2 == 0) r.BackColor = Color.WhiteSmoke;

					c = new TableCell();
					// The id is an int and can go straight into the href, while the topic text
					// from column 3 is HTML-encoded.
					c.Text = "<a href=\"keizibanres.aspx?id=" + read.GetInt32(0).ToString() + "\">" + HttpUtility.HtmlEncode(read.GetString(3)) + "</a>";
					r.Cells.Add(c);

					// Cells 1 to 3 start empty and are filled in the loop below with the latest
					// poster, the latest time and the reply count.
					c = new TableCell();
					c.HorizontalAlign = HorizontalAlign.Center;
					r.Cells.Add(c);

					c = new TableCell();
					c.HorizontalAlign = HorizontalAlign.Center;
					r.Cells.Add(c);

					c = new TableCell();
					c.HorizontalAlign = HorizontalAlign.Right;
					r.Cells.Add(c);

					Table2.Rows.Add(r);
				}
				read.Close();

				// Each topic costs two more queries on the same connection, each reader closed
				// before the next opens.
				for(int i = 0; i < al.Count; i++)
				{
					com = new SqlCommand("SELECT COUNT(*) FROM tb_KeizibanRes WHERE ID = @ID ", con);
					com.Parameters.Add(new SqlParameter("@ID", al[i].ToString()));
					read = com.ExecuteReader();
					if(read.Read())
						Table2.Rows[i + 1].Cells[3].Text = read.GetInt32(0).ToString();
					read.Close();

					// Newest first, so the single Read gives the most recent reply.
					com = new SqlCommand("SELECT UserName,Nitizi FROM tb_KeizibanRes WHERE ID = @ID ORDER BY Nitizi DESC", con);
					com.Parameters.Add(new SqlParameter("@ID", al[i].ToString()));
					read = com.ExecuteReader();
					if(read.Read())
					{
						Table2.Rows[i + 1].Cells[1].Text = read.GetString(0);
						// "(ddd)" gives the abbreviated weekday name of the current culture.
						Table2.Rows[i + 1].Cells[2].Text = read.GetDateTime(1).ToString("yyyy/MM/dd(ddd) HH:mm");
					}
					else
					{
						// Shown for topics with no replies; the count cell has already been set to
						// 0 by the COUNT query.
						Table2.Rows[i + 1].Cells[1].Text = "なし";
						Table2.Rows[i + 1].Cells[2].Text = "なし";
					}
					read.Close();
				}
			}
		}

		private void Button1_Click(object sender, System.EventArgs e)
		{
			// Only an empty string is rejected, so a title of spaces is still inserted.
			if(TextBox1.Text == "")
				return;

			using(SqlConnection con = new SqlConnection(strDBConnect))
			{
				con.Open();

				// Sakuseibi is not given, so its value comes from the database side.
				SqlCommand com = new SqlCommand("INSERT tb_KeizibanThema (UserID,UserName,Daimei) VALUES(@UserID,@UserName,@Daimei) ", con);
				// Null session values become "" because a SqlParameter whose Value is null is
				// treated as not supplied.
				com.Parameters.Add(new SqlParameter("@UserID", strUserID == null ? "" : strUserID));
				com.Parameters.Add(new SqlParameter("@UserName", strUserName == null ? "" : strUserName));
				com.Parameters.Add(new SqlParameter("@Daimei", TextBox1.Text));
				com.ExecuteNonQuery();
			}
		}
	}
}
