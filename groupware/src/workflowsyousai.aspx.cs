/*
 * Lets an approver view a workflow request and record an approval or a rejection with a comment.
 * Page_Load sets the session login and the request ID. Button1_Click (approve, status 2) and
 * Button2_Click (reject, status 3) change only the logged-in user's own route row, and only while
 * it is awaiting a decision (status 1). When that change succeeds, the earliest waiting approver
 * by Junban is set to 1. PreRender runs after the buttons and renders the header and route, so a
 * decision shows on the same response.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace groupware
{
	public class workflowsyousai : System.Web.UI.Page
	{
		public string strDBConnect = "";	
		public string strUserID = "";		
		public string strUserName = "";
		public string strSinseisyoID = "";

		/// <summary>
		/// Same setup as the edit page: session credentials go into the connection string, and a
		/// missing id sends the user back to the workflow list.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			strDBConnect = new SqlConnectionStringBuilder("server=localhost;database=Groupware") { ["User ID"] = Session["ID"], ["Password"] = Session["Pass"] }.ConnectionString;
			strUserID = (string)Session["ID"];
			strUserName = (string)Session["Name"];
			if (Request.QueryString["id"] == null) Response.Redirect("workflow.aspx");
			strSinseisyoID = Request.QueryString["id"];
		}

		#region Web フォーム デザイナで生成されたコード
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: この呼び出しは、ASP.NET Web フォーム デザイナで必要です。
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
			this.PreRender += new System.EventHandler(this.workflowsyousai_PreRender);

		}
		#endregion

		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Table Table3;
		protected System.Web.UI.WebControls.Table Table2;
		protected System.Web.UI.WebControls.Table Table4;
		protected System.Web.UI.WebControls.HyperLink HyperLink2;
		protected System.Web.UI.WebControls.HyperLink HyperLink1;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.Button Button2;

		/// <summary>
		/// Read-only view: route names are shown without the remove links that the edit page adds.
		/// </summary>
		private void workflowsyousai_PreRender(object sender, System.EventArgs e)
		{
			using (SqlConnection myconnection = new SqlConnection(strDBConnect))
			{
				myconnection.Open();
				SqlCommand mycommand = new SqlCommand("SELECT * FROM tb_Workflow1 WHERE ID = @ID ", myconnection);
				mycommand.Parameters.AddWithValue("@ID", strSinseisyoID);
				SqlDataReader myreader = mycommand.ExecuteReader();
				if (myreader.Read())
				{
					Table2.Rows[0].Cells[0].Text = HttpUtility.HtmlEncode(myreader.GetString(3));
					Table2.Rows[0].Cells[1].Text = myreader.GetString(2);
					// Columns are read by position from tb_Workflow1; unlike the edit page, the
					// date here includes the year.
					Table2.Rows[1].Cells[0].Text = myreader.GetDateTime(5).ToString("yyyy/MM/dd HH:mm");
					Table2.Rows[2].Cells[0].Text = myreader.GetString(4);
				}			
				myreader.Close();

				mycommand = new SqlCommand("SELECT * FROM tb_Workflow2 WHERE ID = @ID ORDER BY Junban ", myconnection);
				mycommand.Parameters.AddWithValue("@ID", strSinseisyoID);
				myreader = mycommand.ExecuteReader();
				while (myreader.Read())
				{
					TableRow tr = new TableRow();
					TableCell tc = new TableCell();
					tc.Text = myreader.GetString(2);
					tr.Cells.Add(tc);
					tc = new TableCell();
					// Status 0 (waiting) shows blank, 1 "未判定", 2 "承認" and 3 "否認".
					if (myreader.GetInt32(3) == 0) tc.Text = "";
					if (myreader.GetInt32(3) == 1) tc.Text = "未判定";
					if (myreader.GetInt32(3) == 2) tc.Text = "承認";
					if (myreader.GetInt32(3) == 3) tc.Text = "否認";
					tc.HorizontalAlign = HorizontalAlign.Center;
					tr.Cells.Add(tc);
					tc = new TableCell();
					tc.Text = HttpUtility.HtmlEncode(myreader.GetString(4));
					tr.Cells.Add(tc);
					Table3.Rows.Add(tr);
				}
				myreader.Close();
			}
		}

		/// <summary>
		/// Approves: stores the TextBox1 comment in Bikou and passes the request on to the next
		/// approver.
		/// </summary>
		private void Button1_Click(object sender, System.EventArgs e)
		{
			using (SqlConnection myconnection = new SqlConnection(strDBConnect))
			{
				myconnection.Open();
				SqlCommand mycommand;
				SqlDataReader myreader;

				// The Syounin = '1' condition means only the current approver's own row can
				// change, and a decided row cannot be decided again.
				mycommand = new SqlCommand("UPDATE tb_Workflow2 SET Syounin = '2', Bikou = @Bikou WHERE ID = @ID AND UserID = @UserID AND Syounin = '1' ", myconnection);
				mycommand.Parameters.AddWithValue("@Bikou", TextBox1.Text);
				mycommand.Parameters.AddWithValue("@ID", strSinseisyoID);
				mycommand.Parameters.AddWithValue("@UserID", strUserID ?? "");
				// Zero rows means the user is not the current approver, so nobody is promoted;
				// this keeps the route from advancing twice.
				if (mycommand.ExecuteNonQuery() == 0) return;

				string strNext = "";
				// Promotes the lowest-Junban waiting row. Example: A(1), B(0), C(0); once A
				// approves, B becomes 1. With no waiting rows left, the route ends.
				mycommand = new SqlCommand("SELECT UserID FROM tb_Workflow2 WHERE ID = @ID AND Syounin = '0' ORDER BY Junban ", myconnection);
				mycommand.Parameters.AddWithValue("@ID", strSinseisyoID);
				myreader = mycommand.ExecuteReader();
				if (myreader.Read()) strNext = myreader.GetString(0);
				myreader.Close();
				if (strNext != "")
				{
					mycommand = new SqlCommand("UPDATE tb_Workflow2 SET Syounin = '1' WHERE ID = @ID AND UserID = @UserID ", myconnection);
					mycommand.Parameters.AddWithValue("@ID", strSinseisyoID);
					mycommand.Parameters.AddWithValue("@UserID", strNext);
					mycommand.ExecuteNonQuery();
				}
				
			}		
		}

		/// <summary>
		/// Rejects with the comment; the route still advances to the next waiting approver, just as
		/// it does after an approval.
		/// </summary>
		private void Button2_Click(object sender, System.EventArgs e)
		{
			using (SqlConnection myconnection = new SqlConnection(strDBConnect))
			{
				myconnection.Open();
				SqlCommand mycommand;
				SqlDataReader myreader;
				
				// The guard on status 1 and the user's own ID works as in Button1_Click, only
				// writing 3 instead of 2.
				mycommand = new SqlCommand("UPDATE tb_Workflow2 SET Syounin = '3', Bikou = @Bikou WHERE ID = @ID AND UserID = @UserID AND Syounin = '1' ", myconnection);
				mycommand.Parameters.AddWithValue("@Bikou", TextBox1.Text);
				mycommand.Parameters.AddWithValue("@ID", strSinseisyoID);
				mycommand.Parameters.AddWithValue("@UserID", strUserID ?? "");
				if (mycommand.ExecuteNonQuery() == 0) return;

				string strNext = "";
				mycommand = new SqlCommand("SELECT UserID FROM tb_Workflow2 WHERE ID = @ID AND Syounin = '0' ORDER BY Junban ", myconnection);
				mycommand.Parameters.AddWithValue("@ID", strSinseisyoID);
				myreader = mycommand.ExecuteReader();
				if (myreader.Read()) strNext = myreader.GetString(0);
				myreader.Close();
				if (strNext != "")
				{
					mycommand = new SqlCommand("UPDATE tb_Workflow2 SET Syounin = '1' WHERE ID = @ID AND UserID = @UserID ", myconnection);
					mycommand.Parameters.AddWithValue("@ID", strSinseisyoID);
					mycommand.Parameters.AddWithValue("@UserID", strNext);
					mycommand.ExecuteNonQuery();
				}
			}		
		}
	}
}
