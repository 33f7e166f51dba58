/*
 * Shows one workflow request and its approver route, and lets the request's owner add approvers,
 * remove approvers or delete the whole request. Page_Load reads the session login and the request
 * ID from the query string. The control events then change tb_Workflow2 (route rows) or
 * tb_Workflow1 (request header). workflowedit_PreRender runs after them, so the tables it builds
 * already show those changes. Route status values are 0 waiting, 1 awaiting decision, 2 approved
 * and 3 rejected, and moving to the next approver means setting the lowest-Junban waiting row to
 * 1.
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
	public class workflowedit : System.Web.UI.Page
	{
		/// <summary>
		/// Rebuilt on every request in Page_Load from the session's login ID and password; each
		/// handler opens and disposes its own connection with it.
		/// </summary>
		public string strDBConnect = "";	
		public string strUserID = "";		
		public string strUserName = "";
		/// <summary>
		/// Request ID taken from the id query string; every query on tb_Workflow1 and tb_Workflow2
		/// in this page filters by it.
		/// </summary>
		public string strSinseisyoID = "";
		public string strGroup = "";
		public string strGroupID = "";

		/// <summary>
		/// Runs before the control events and PreRender, so the fields set here are ready for all
		/// of them.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// The builder puts the session credentials into the connection string as values, so a
			// password containing ';' or '=' cannot add other connection settings.
			strDBConnect = new SqlConnectionStringBuilder("server=localhost;database=Groupware") { ["User ID"] = Session["ID"], ["Password"] = Session["Pass"] }.ConnectionString;
			strUserID = (string)Session["ID"];
			strUserName = (string)Session["Name"];
			// Without an id there is no request to show, so the user is sent back to the workflow
			// list.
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
			this.DropDownList1.SelectedIndexChanged += new System.EventHandler(this.DropDownList1_SelectedIndexChanged);
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Button3.Click += new System.EventHandler(this.Button3_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.workflowedit_PreRender);

		}
		#endregion

		protected System.Web.UI.WebControls.Button Button3;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.DropDownList DropDownList3;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.DropDownList DropDownList2;
		protected System.Web.UI.WebControls.DropDownList DropDownList1;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Table Table3;
		protected System.Web.UI.WebControls.Table Table2;
		protected System.Web.UI.WebControls.Table Table4;
		protected System.Web.UI.WebControls.HyperLink HyperLink2;
		protected System.Web.UI.WebControls.HyperLink HyperLink1;

		/// <summary>
		/// Handles the remove link first, then fills the user pickers and renders the request
		/// header (Table2) and its route (Table3).
		/// </summary>
		private void workflowedit_PreRender(object sender, System.EventArgs e)
		{
			using (SqlConnection myconnection = new SqlConnection(strDBConnect))
			{
				myconnection.Open();
				SqlCommand mycommand;
				SqlDataReader myreader;
			
				// A userid in the query string comes from the dot link rendered in Table3 and asks
				// to remove that approver from the route.
				if (Request.QueryString["userid"] != null)
				{
					int intSyounin = 0;
					string strNext = "";
					// The owner subquery limits this to requests whose tb_Workflow1 UserID is the
					// logged-in user; for anyone else no row matches and intSyounin stays 0.
					mycommand = new SqlCommand("SELECT Syounin FROM tb_Workflow2 WHERE ID = @ID AND UserID = @UserID AND ID IN (SELECT ID FROM tb_Workflow1 WHERE UserID = @Owner) ", myconnection);
					mycommand.Parameters.AddWithValue("@ID", strSinseisyoID);
					mycommand.Parameters.AddWithValue("@UserID", Request.QueryString["userid"]);
					mycommand.Parameters.AddWithValue("@Owner", strUserID ?? "");
					myreader = mycommand.ExecuteReader();
					if (myreader.Read()) intSyounin = myreader.GetInt32(0);
					myreader.Close();
					// Approvers who already approved (2) or rejected (3) stay in the route;
					// waiting (0), current (1) and not-found rows go on to the DELETE, which uses
					// the same owner filter.
					switch (intSyounin)
					{
						case 2:
							break;
						case 3:
							break;
						default:
							mycommand = new SqlCommand("DELETE tb_Workflow2 WHERE ID = @ID AND UserID = @UserID AND ID IN (SELECT ID FROM tb_Workflow1 WHERE UserID = @Owner) ", myconnection);
							mycommand.Parameters.AddWithValue("@ID", strSinseisyoID);
							mycommand.Parameters.AddWithValue("@UserID", Request.QueryString["userid"]);
							mycommand.Parameters.AddWithValue("@Owner", strUserID ?? "");
							mycommand.ExecuteNonQuery();
							// Removing the current approver would leave nobody at status 1, so the
							// next waiting approver is promoted. Example: route A(2), B(1), C(0),
							// D(0); removing B sets C to 1.
							if (intSyounin == 1)
							{
								// Rows are ordered by Junban, so the first row read is the
								// earliest waiting approver; if none is waiting, strNext stays
								// empty and nothing is promoted.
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
							break;
					}
					// Redirecting without userid shows the updated route and keeps a page refresh
					// from repeating the removal.
					Response.Redirect("workflowedit.aspx?id=" + strSinseisyoID);
				}
				
				// The lists keep their items across postbacks, so they are filled from the
				// database only while empty, on the first request.
				if (DropDownList1.Items.Count == 0)
				{
					DropDownList1.Items.Add("グループで絞る");
				
					// GROUP BY yields each group name once, although tb_Group has one row per
					// member.
					mycommand = new SqlCommand("SELECT GroupName FROM tb_Group GROUP BY GroupName", myconnection);
					myreader = mycommand.ExecuteReader();
					while(myreader.Read())
						DropDownList1.Items.Add(myreader.GetString(0));	
					myreader.Close();
				
					// DropDownList2 shows names and DropDownList3 holds the matching user IDs at
					// the same index; Button1_Click relies on this pairing.
					mycommand = new SqlCommand("SELECT UserID,UserName FROM tb_User ORDER BY UserName", myconnection);
					myreader = mycommand.ExecuteReader();
					while(myreader.Read())
					{
						DropDownList2.Items.Add(myreader.GetString(1));
						DropDownList3.Items.Add(myreader.GetString(0));				
					}
					myreader.Close();
				}

				// Columns are read by position, so this depends on the column order of
				// tb_Workflow1: 3 is HTML-encoded, while 2 and 4 are written as they are.
				mycommand = new SqlCommand("SELECT * FROM tb_Workflow1 WHERE ID = @ID ", myconnection);
				mycommand.Parameters.AddWithValue("@ID", strSinseisyoID);
				myreader = mycommand.ExecuteReader();
				if (myreader.Read())
				{
					Table2.Rows[0].Cells[0].Text = HttpUtility.HtmlEncode(myreader.GetString(3));
					Table2.Rows[0].Cells[1].Text = myreader.GetString(2);
					Table2.Rows[1].Cells[0].Text = myreader.GetDateTime(5).ToString("MM/dd HH:mm");
					Table2.Rows[2].Cells[0].Text = myreader.GetString(4);
				}			
				myreader.Close();

				mycommand = new SqlCommand("SELECT * FROM tb_Workflow2 WHERE ID = @ID ORDER BY Junban", myconnection);
				mycommand.Parameters.AddWithValue("@ID", strSinseisyoID);
				myreader = mycommand.ExecuteReader();
				while (myreader.Read())
				{
					TableRow tr = new TableRow();
					TableCell tc = new TableCell();
					// Column 1 is the approver's UserID; the dot links back to this page with
					// userid, which triggers the removal branch above.
					tc.Text = "<a href=\"workflowedit.aspx?id=" + strSinseisyoID + "&userid=" + myreader.GetString(1) + "\" style=\"color:SkyBlue;text-decoration:none;\"><font size=1>●</font></a>" + myreader.GetString(2);
					tr.Cells.Add(tc);
					tc = new TableCell();
					// Status 0 (waiting) shows blank, 1 shows "未判定", 2 "承認" and 3 "否認"; any other
					// value leaves the cell empty.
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
		/// Adds the user selected in DropDownList2 to the end of the route; PreRender then shows
		/// the new row.
		/// </summary>
		private void Button1_Click(object sender, System.EventArgs e)
		{
			using (SqlConnection myconnection = new SqlConnection(strDBConnect))
			{
				myconnection.Open();
				SqlCommand mycommand;
				SqlDataReader myreader;

				mycommand = new SqlCommand("SELECT COUNT(*) FROM tb_Workflow2 WHERE ID = @ID AND UserID = @UserID ", myconnection);
				mycommand.Parameters.AddWithValue("@ID", strSinseisyoID);
				// The ID comes from DropDownList3 at DropDownList2's index, because the two lists
				// are filled in parallel.
				mycommand.Parameters.AddWithValue("@UserID", DropDownList3.Items[DropDownList2.SelectedIndex].ToString());
				myreader = mycommand.ExecuteReader();
				// A user already in the route is not added again; the handler returns before
				// inserting.
				if (myreader.Read() && myreader.GetInt32(0) != 0) return;
				myreader.Close();

				int intSyounin = 0;
				mycommand = new SqlCommand("SELECT COUNT(*) FROM tb_Workflow2 WHERE ID = @ID AND Syounin = '1' ", myconnection);
				mycommand.Parameters.AddWithValue("@ID", strSinseisyoID);
				myreader = mycommand.ExecuteReader();
				if (myreader.Read()) intSyounin = myreader.GetInt32(0);
				myreader.Close();

				// The new approver becomes current (1) only if nobody is awaiting a decision.
				// Example: an empty route gives the first added user status 1, and the second user
				// added gets 0 and waits.
				if (intSyounin == 0)
					mycommand = new SqlCommand("INSERT tb_Workflow2 (ID,UserID,UserName,Syounin,Bikou) VALUES(@ID,@UserID,@UserName,'1','') ", myconnection);
				else
					mycommand = new SqlCommand("INSERT tb_Workflow2 (ID,UserID,UserName,Syounin,Bikou) VALUES(@ID,@UserID,@UserName,'0','') ", myconnection);
				mycommand.Parameters.AddWithValue("@ID", strSinseisyoID);
				mycommand.Parameters.AddWithValue("@UserID", DropDownList3.Items[DropDownList2.SelectedIndex].ToString());
				mycommand.Parameters.AddWithValue("@UserName", DropDownList2.SelectedItem.Text);
				mycommand.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Deletes the whole request, but only if the logged-in user owns it, then returns to the
		/// workflow list in either case.
		/// </summary>
		private void Button3_Click(object sender, System.EventArgs e)
		{
			using(SqlConnection myconnection = new SqlConnection(strDBConnect))
			{
				myconnection.Open();
				// Route rows are deleted first because their subquery needs the tb_Workflow1 row
				// to confirm ownership; deleting the header first would leave the route rows in
				// place.
				SqlCommand mycommand = new SqlCommand("DELETE tb_Workflow2 WHERE ID IN (SELECT ID FROM tb_Workflow1 WHERE ID = @ID AND UserID = @UserID) ", myconnection);
				mycommand.Parameters.AddWithValue("@ID", strSinseisyoID);
				mycommand.Parameters.AddWithValue("@UserID", strUserID ?? "");
				mycommand.ExecuteNonQuery();
				mycommand = new SqlCommand("DELETE tb_Workflow1 WHERE ID = @ID AND UserID = @UserID ", myconnection);
				mycommand.Parameters.AddWithValue("@ID", strSinseisyoID);
				mycommand.Parameters.AddWithValue("@UserID", strUserID ?? "");
				mycommand.ExecuteNonQuery();
			}		
			Response.Redirect("workflow.aspx");
		}

		/// <summary>
		/// Refills the paired name and ID lists for the group chosen in DropDownList1.
		/// </summary>
		private void DropDownList1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			using (SqlConnection myconnection = new SqlConnection(strDBConnect))
			{
				myconnection.Open();
				SqlCommand mycommand;
				SqlDataReader myreader;
				// The first item "グループで絞る" is a placeholder label; choosing it restores the full
				// user list sorted by name.
				if (DropDownList1.SelectedItem.ToString() == "グループで絞る")
				{
					DropDownList2.Items.Clear();
					DropDownList3.Items.Clear();
					mycommand = new SqlCommand("SELECT UserID,UserName FROM tb_User ORDER BY UserName", myconnection);
					myreader = mycommand.ExecuteReader();
					while(myreader.Read())
					{
						DropDownList2.Items.Add(myreader.GetString(1));
						DropDownList3.Items.Add(myreader.GetString(0));
					}
					myreader.Close();
				}
				else
				{
					strGroup = DropDownList1.SelectedItem.ToString();
					DropDownList2.Items.Clear();
					DropDownList3.Items.Clear();
					// Group members are listed in the group's own Junban order rather than by
					// name.
					mycommand = new SqlCommand("SELECT UserID,UserName FROM tb_Group WHERE GroupName = @GroupName ORDER BY Junban", myconnection);
					mycommand.Parameters.AddWithValue("@GroupName", strGroup);
					myreader = mycommand.ExecuteReader();
					while(myreader.Read())
					{
						DropDownList2.Items.Add(myreader.GetString(1));
						DropDownList3.Items.Add(myreader.GetString(0));
					}					
					myreader.Close();
				}
			}
		}
	}
}
