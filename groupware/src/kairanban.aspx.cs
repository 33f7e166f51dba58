/*
 * Shows the signed-in user two lists of tb_Kairanban1 entries and lets them create new ones.
 * Table3 holds entries the user receives through tb_Kairanban2: unconfirmed ones by default, or
 * confirmed ones when the query string has old. Each Table3 entry links to kairanbansyousai.aspx.
 * Table4 holds entries the user created, each linking to kairanbanedit.aspx with a confirmed/total
 * count. Button1_Click inserts a new entry before kairanban_PreRender runs, so the entry appears
 * in Table4 in the same response.
 */
namespace groupware
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.SqlClient;
	using System.Collections;

	/// <summary>
	///		kairanban の概要の説明です。
	/// </summary>
	public class kairanban : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Table Table2;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected System.Web.UI.WebControls.TextBox TextBox2;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Table Table3;
		protected System.Web.UI.WebControls.Table Table4;
		protected System.Web.UI.WebControls.HyperLink HyperLink1;
		protected System.Web.UI.WebControls.HyperLink HyperLink2;

		public string strDBConnect = "";
		public string strUserID = "";
		public string strUserName = "";

		//セッション使用コード
		private void Page_Load(object sender, System.EventArgs e)
		{
			strDBConnect = new SqlConnectionStringBuilder("server=localhost;database=Groupware") { ["User ID"] = Session["ID"], ["Password"] = Session["Pass"] }.ConnectionString;
			// A cast of a missing session value yields null, which Button1_Click handles for the
			// name.
			strUserID = (string)Session["ID"];
			strUserName = (string)Session["Name"];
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
		///		デザイナ サポートに必要なメソッドです。
		///		このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.kairanban_PreRender);

		}
		#endregion

		private void kairanban_PreRender(object sender, System.EventArgs e)
		{
			using (SqlConnection mySqlConnection = new SqlConnection(strDBConnect))
			{
				mySqlConnection.Open();
				SqlCommand mySqlCommand1 = new SqlCommand("SELECT tb_Kairanban2.ID,tb_Kairanban2.UserID,tb_Kairanban2.UserName,tb_Kairanban2.Kakunin,tb_Kairanban1.UserID,tb_Kairanban1.UserName,tb_Kairanban1.Daimei,tb_Kairanban1.Naiyou,tb_Kairanban1.Sakuseibi FROM tb_Kairanban1,tb_Kairanban2 WHERE tb_Kairanban2.UserID = @UserID AND tb_Kairanban1.ID = tb_Kairanban2.ID AND tb_Kairanban2.Kakunin = '0' ORDER BY tb_Kairanban1.Sakuseibi DESC", mySqlConnection);
				// With old present, confirmed rows (Kakunin 1) replace the unconfirmed ones, and
				// HyperLink2 links back to the default list.
				if (Request.QueryString["old"] != null)
				{
					mySqlCommand1 = new SqlCommand("SELECT tb_Kairanban2.ID,tb_Kairanban2.UserID,tb_Kairanban2.UserName,tb_Kairanban2.Kakunin,tb_Kairanban1.UserID,tb_Kairanban1.UserName,tb_Kairanban1.Daimei,tb_Kairanban1.Naiyou,tb_Kairanban1.Sakuseibi FROM tb_Kairanban1,tb_Kairanban2 WHERE tb_Kairanban2.UserID = @UserID AND tb_Kairanban1.ID = tb_Kairanban2.ID AND tb_Kairanban2.Kakunin = '1' ORDER BY tb_Kairanban1.Sakuseibi DESC", mySqlConnection);
					HyperLink2.Text = "未確認の回覧板";
					HyperLink2.NavigateUrl = "kairanban.aspx";
				}
				// The parameter is added after the choice, so it binds to whichever command was
				// kept.
				mySqlCommand1.Parameters.AddWithValue("@UserID", strUserID);
				SqlDataReader myReader1 = mySqlCommand1.ExecuteReader();
				while (myReader1.Read())
				{
					//回覧板
					TableRow tr = new TableRow();
					
					TableCell tc = new TableCell();
					// Column 0 is the shared ID used as the link id; Daimei is stored as typed, so
					// it is HTML-encoded for the link text.
					tc.Text = "<a href=\"kairanbansyousai.aspx?id=" + myReader1.GetInt32(0).ToString() + "\">" + HttpUtility.HtmlEncode(myReader1.GetString(6)) + "</a>";
					tr.Cells.Add(tc);

					tc = new TableCell();
					// Kakunin 1 shows ○ and 0 shows ×; any other value leaves the cell empty.
					if (myReader1.GetInt32(3) == 1)
						tc.Text = "○";
					if (myReader1.GetInt32(3) == 0)
						tc.Text = "×";
					tc.HorizontalAlign = HorizontalAlign.Right;
					tr.Cells.Add(tc);

					tc = new TableCell();
					tc.Text = myReader1.GetString(5);
					tc.HorizontalAlign = HorizontalAlign.Right;
					tr.Cells.Add(tc);

					tc = new TableCell();
					tc.Text = myReader1.GetDateTime(8).ToString("yyyy/MM/dd HH:mm");
					tc.HorizontalAlign = HorizontalAlign.Right;
					tr.Cells.Add(tc);

					Table3.Rows.Add(tr);
				}
				myReader1.Close();

				//回覧板編集
				ArrayList id = new ArrayList();
				// SELECT * is read by position (0 ID, 3 link text, 5 date), so these reads depend
				// on the table's column order.
				SqlCommand mySqlCommand2 = new SqlCommand("SELECT * FROM tb_Kairanban1 WHERE tb_Kairanban1.UserID = @UserID ORDER BY Sakuseibi DESC", mySqlConnection);
				mySqlCommand2.Parameters.AddWithValue("@UserID", strUserID);
				SqlDataReader myReader2 = mySqlCommand2.ExecuteReader();
				while (myReader2.Read())
				{
					// IDs are kept in the same order as the Table4 rows, so entry i pairs with row
					// i + 1.
					id.Add(myReader2.GetInt32(0).ToString());
					TableRow tr = new TableRow();
					
					TableCell tc = new TableCell();
					tc.Text = "<a href=\"kairanbanedit.aspx?id=" + myReader2.GetInt32(0).ToString() + "\">" + HttpUtility.HtmlEncode(myReader2.GetString(3)) + "</a>";
					tr.Cells.Add(tc);

					tc = new TableCell();
					// This cell is filled in later, after the reader closes, because this
					// connection cannot run a second command while a reader is open.
					tc.Text = "";
					tc.HorizontalAlign = HorizontalAlign.Right;
					tr.Cells.Add(tc);

					tc = new TableCell();
					tc.Text = myReader2.GetDateTime(5).ToString("yyyy/MM/dd HH:mm");
					tc.HorizontalAlign = HorizontalAlign.Right;
					tr.Cells.Add(tc);

					Table4.Rows.Add(tr);
				}
				myReader2.Close();

				// Each created entry costs two COUNT queries: all recipients, then confirmed ones.
				for (int i = 0; i < id.Count; i++)
				{
					int count = 0;
					int count1 = 0;

					SqlCommand mySqlCommand3 = new SqlCommand("SELECT COUNT(*) FROM tb_Kairanban2 WHERE ID = @ID ", mySqlConnection);
					mySqlCommand3.Parameters.AddWithValue("@ID", id[i].ToString());
					SqlDataReader myReader3 = mySqlCommand3.ExecuteReader();
					if (myReader3.Read()) 
						count = myReader3.GetInt32(0);
					myReader3.Close();

					mySqlCommand3 = new SqlCommand("SELECT COUNT(*) FROM tb_Kairanban2 WHERE ID = @ID AND Kakunin = '1' ", mySqlConnection);
					mySqlCommand3.Parameters.AddWithValue("@ID", id[i].ToString());
					myReader3 = mySqlCommand3.ExecuteReader();
					if (myReader3.Read()) 
						count1 = myReader3.GetInt32(0);
					myReader3.Close();

					// The + 1 skips the one row Table4 must already have before this method adds
					// rows. For example, 5 recipients with 3 confirmed shows 3/5.
					Table4.Rows[i + 1].Cells[1].Text = count1.ToString() + "/" + count.ToString();
				}
			}



		}

		/// <summary>
		/// Creates only the entry itself; recipients are added on kairanbanedit.aspx.
		/// </summary>
		private void Button1_Click(object sender, System.EventArgs e)
		{
			using (SqlConnection mySqlConnection = new SqlConnection(strDBConnect))
			{
				mySqlConnection.Open();
				SqlCommand mySqlCommand = new SqlCommand("INSERT tb_Kairanban1 (UserID,UserName,Daimei,Naiyou) VALUES(@UserID,@UserName,@Daimei,@Naiyou) ", mySqlConnection);
				mySqlCommand.Parameters.AddWithValue("@UserID", strUserID);
				// A missing session Name is stored as an empty string instead of null.
				mySqlCommand.Parameters.AddWithValue("@UserName", strUserName == null ? "" : strUserName);
				mySqlCommand.Parameters.AddWithValue("@Daimei", TextBox1.Text);
				// Naiyou is stored already HTML-encoded, with line breaks turned into <br>, and
				// kairanbanedit writes it into its table unchanged.
				mySqlCommand.Parameters.AddWithValue("@Naiyou", HttpUtility.HtmlEncode(TextBox2.Text).Replace("\n", "<br>"));
				mySqlCommand.ExecuteNonQuery();
			}
		}
	}
}
