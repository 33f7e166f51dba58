/*
 * Lists and creates workflow applications for the user held in the session. Page_Load builds the
 * connection string and reads the user from the session. The click handler and the pre-render
 * handler both depend on that. Before rendering, the page fills Table3 with applications where the
 * user is an approver. It fills Table4 with the user's own applications and a status computed from
 * all of their approver rows. A click runs before PreRender, so an application added by Button1
 * already shows in Table4 on the same postback.
 */
namespace groupware
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.SqlClient;

	public class workflow : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Table Table4;
		protected System.Web.UI.WebControls.Table Table3;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.TextBox TextBox2;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Table Table2;

		protected System.Web.UI.WebControls.HyperLink HyperLink1;
		protected System.Web.UI.WebControls.HyperLink HyperLink2;

		public string strDBConnect = "";
		public string strUserID = "";
		public string strUserName = "";

		private void Page_Load(object sender, System.EventArgs e)
		{
			// The database login is the session user's own ID and password, so every query on this
			// page runs under that user's rights.
			strDBConnect = new SqlConnectionStringBuilder("server=localhost;database=Groupware") { ["User ID"] = Session["ID"], ["Password"] = Session["Pass"] }.ConnectionString;

			// These casts give null when the session lacks the key. Each query parameter falls
			// back to an empty string in that case.
			strUserID = (string)Session["ID"];
			strUserName = (string)Session["Name"];
		}


		#region Web Form の開発で生成されたコード
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: この呼び出しは ASP.NET Web Form Designer で必要です。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Designer サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.workflow_PreRender);

		}
		#endregion

		private void workflow_PreRender(object sender, System.EventArgs e)
		{
			using(SqlConnection cnct = new SqlConnection(strDBConnect))
            {
				cnct.Open();

				//----------------当該ユーザが一次判定者に含まれている申請書の一覧------------------
				SqlCommand cmd = new SqlCommand("SELECT tb_Workflow2.ID,tb_Workflow2.UserID,tb_Workflow2.UserName,tb_Workflow2.Syounin,tb_Workflow1.UserID,tb_Workflow1.UserName,tb_Workflow1.Daimei,tb_Workflow1.Naiyou,tb_Workflow1.Sakuseibi " +
                    "FROM tb_Workflow1,tb_Workflow2 " +
                    "WHERE tb_Workflow2.UserID = @UserID AND tb_Workflow1.ID = tb_Workflow2.ID AND tb_Workflow2.Syounin = '1' " +
                    "ORDER BY tb_Workflow1.Sakuseibi DESC", cnct);

				// If the "old" key is present in the query string, with any value, the list shows
				// entries this user has already decided instead of pending ones. The link is then
				// turned into a way back to the pending list.
				if(Request.QueryString["old"] != null)
                {
					cmd = new SqlCommand("SELECT tb_Workflow2.ID,tb_Workflow2.UserID,tb_Workflow2.UserName,tb_Workflow2.Syounin,tb_Workflow1.UserID,tb_Workflow1.UserName,tb_Workflow1.Daimei,tb_Workflow1.Naiyou,tb_Workflow1.Sakuseibi " +
						"FROM tb_Workflow1,tb_Workflow2 " +
						"WHERE tb_Workflow2.UserID = @UserID AND tb_Workflow1.ID = tb_Workflow2.ID AND tb_Workflow2.Syounin != '0' AND tb_Workflow2.Syounin != '1' " +
						"ORDER BY tb_Workflow1.Sakuseibi DESC", cnct);

					HyperLink2.Text = "未判定の申請書";
					HyperLink2.NavigateUrl = "workflow.aspx";
				}
				// The parameter is added only after the command is chosen, so it lands on
				// whichever of the two queries will run.
				cmd.Parameters.AddWithValue("@UserID", strUserID ?? "");

				SqlDataReader rd = cmd.ExecuteReader();
				while(rd.Read())
                {
					TableRow tr = new TableRow();

					TableCell tc = new TableCell();
					// Column indexes follow the SELECT list: 0 is the application ID, 3 is this
					// approver's Syounin and 6 is Daimei. Index 5 is the applicant's name from
					// tb_Workflow1 and 8 is Sakuseibi.
					tc.Text = "<a href=\"workflowsyousai.aspx?id=" + rd.GetInt32(0).ToString() + "\">" + HttpUtility.HtmlEncode(rd.GetString(6)) + "</a>";
					tr.Cells.Add(tc);

					tc = new TableCell();
					// Codes 1, 2 and 3 map to pending, approved and rejected. Any other value
					// leaves the cell empty.
					if(rd.GetInt32(3) == 1) tc.Text = "未判定";
					if(rd.GetInt32(3) == 2) tc.Text = "承認";
					if(rd.GetInt32(3) == 3) tc.Text = "否認";
					tc.HorizontalAlign = HorizontalAlign.Center;
					tr.Cells.Add(tc);

					tc = new TableCell();
					tc.Text = HttpUtility.HtmlEncode(rd.GetString(5));
					tc.HorizontalAlign = HorizontalAlign.Center;
					tr.Cells.Add(tc);

					tc = new TableCell();
					tc.Text = rd.GetDateTime(8).ToString("yyyy/MM/dd HH:mm");
					tc.HorizontalAlign = HorizontalAlign.Center;
					tr.Cells.Add(tc);

					Table3.Rows.Add(tr);
				}
				rd.Close();

				//----------------------申請書の一覧---------------------
				System.Collections.ArrayList allid = new System.Collections.ArrayList();

				// SELECT * ties the indexes 0, 3 and 5 used below to the column order of
				// tb_Workflow1.
				cmd = new SqlCommand("SELECT * FROM tb_Workflow1 WHERE UserID = @UserID ORDER BY Sakuseibi DESC", cnct);
				cmd.Parameters.AddWithValue("@UserID", strUserID ?? "");
				rd = cmd.ExecuteReader();
				while(rd.Read())
				{
					// IDs are kept so the status counts can run after this reader is closed. The
					// connection cannot serve another command while a reader is still open on it.
					allid.Add(rd.GetInt32(0).ToString());

					TableRow tr = new TableRow();

					TableCell tc = new TableCell();
					tc.Text = "<a href=\"workflowedit.aspx?id=" + rd.GetInt32(0).ToString() + "\">" + HttpUtility.HtmlEncode(rd.GetString(3)) + "</a>";
					tr.Cells.Add(tc);

					tc = new TableCell();
					// This is a placeholder that the loop below overwrites with the computed
					// status.
					tc.Text = "";
					tc.HorizontalAlign = HorizontalAlign.Center;
					tr.Cells.Add(tc);

					tc = new TableCell();
					tc.Text = rd.GetDateTime(5).ToString("yyyy/MM/dd HH:mm");
					tc.HorizontalAlign = HorizontalAlign.Center;
					tr.Cells.Add(tc);


					Table4.Rows.Add(tr);
				}
				rd.Close();

				// For each application the loop counts all approver rows, the approvals (2) and
				// the rejections (3).
				for(int i = 0; i < allid.Count; i++)
                {
					int int_c = 0,int_s2=0,int_s3=0;

					cmd = new SqlCommand("SELECT COUNT(*) FROM tb_Workflow2 WHERE ID = @ID ", cnct);
					cmd.Parameters.AddWithValue("@ID", allid[i].ToString());
					rd = cmd.ExecuteReader();
					if(rd.Read()) int_c = rd.GetInt32(0);
					rd.Close();

					cmd = new SqlCommand("SELECT COUNT(*) FROM tb_Workflow2 WHERE ID = @ID AND Syounin = '2' ", cnct);
					cmd.Parameters.AddWithValue("@ID", allid[i].ToString());
					rd = cmd.ExecuteReader();
					if(rd.Read()) int_s2 = rd.GetInt32(0);
					rd.Close();

					cmd = new SqlCommand("SELECT COUNT(*) FROM tb_Workflow2 WHERE ID = @ID AND Syounin = '3' ", cnct);
					cmd.Parameters.AddWithValue("@ID", allid[i].ToString());
					rd = cmd.ExecuteReader();
					if(rd.Read()) int_s3 = rd.GetInt32(0);
					rd.Close();

					// Rows[i+1] skips a header row already in Table4 and relies on allid matching
					// the row order. For example, a single rejection gives 否認. With 3 of 3
					// approved it gives 承認, with 2 of 3 it gives "2/3", and with no approver rows
					// it gives "0/0".
					if(int_s3 >= 1) Table4.Rows[i+1].Cells[1].Text = "否認";
					else if(int_c == int_s2 && int_c != 0) Table4.Rows[i+1].Cells[1].Text = "承認";
					else Table4.Rows[i+1].Cells[1].Text = int_s2.ToString() + "/" + int_c.ToString();


  

				}
			}
		}


		private void Button1_Click(object sender, System.EventArgs e)
		{
			using(SqlConnection cnct = new SqlConnection(strDBConnect))
			{
				cnct.Open();

				SqlCommand cmd = new SqlCommand("INSERT tb_Workflow1 (" +
					"UserID,UserName,Daimei,Naiyou" +
					") VALUES(" +
					"@UserID,@UserName,@Daimei,@Naiyou" +
					") " , cnct);
				cmd.Parameters.AddWithValue("@UserID", strUserID ?? "");
				cmd.Parameters.AddWithValue("@UserName", strUserName ?? "");
				cmd.Parameters.AddWithValue("@Daimei", TextBox1.Text);
				// The body is stored already HTML-encoded, with line breaks as <br>. The title is
				// stored raw and is encoded only when it is displayed.
				cmd.Parameters.AddWithValue("@Naiyou", HttpUtility.HtmlEncode(TextBox2.Text).Replace("\n","<br>"));
				cmd.ExecuteNonQuery();
			}
		}
	}
}
