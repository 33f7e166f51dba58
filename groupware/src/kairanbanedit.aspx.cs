/*
 * Lets the creator of one tb_Kairanban1 entry, chosen by the id query string, manage its
 * recipients in tb_Kairanban2 or delete it. Page_Load reads id and redirects to kairanban.aspx
 * when it is absent. The handlers then add one user, add a whole group, delete the entry or filter
 * the user lists. kairanbanedit_PreRender runs last: it handles a userid removal link, fills the
 * lists once, and shows the entry with its recipients. DropDownList2 and DropDownList3 are
 * parallel, holding display names and account IDs at matching indices, and every method that
 * refills one refills the other.
 */
namespace groupware
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.SqlClient;

	/// <summary>
	///		kairanbanedit の概要の説明です。
	/// </summary>
	public class kairanbanedit : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Table Table2;
		protected System.Web.UI.WebControls.Table Table3;
		protected System.Web.UI.WebControls.DropDownList DropDownList3;
		protected System.Web.UI.WebControls.DropDownList DropDownList2;
		protected System.Web.UI.WebControls.DropDownList DropDownList1;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.DropDownList DropDownList4;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.Button Button2;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.Button Button3;
		protected System.Web.UI.WebControls.HyperLink HyperLink1;
		protected System.Web.UI.WebControls.HyperLink HyperLink2;
		protected System.Web.UI.WebControls.Table Table4;

		public string strDBConnect = "";
		public string strUserID = "";
		public string strUserName = "";
		/// <summary>
		/// The id query value, passed to every query here and placed in the links PreRender builds.
		/// </summary>
		public string strKairanbanID = "";
		public string strGroup = "";
		public string strGroupID = "";

		//セッション使用コード
		private void Page_Load(object sender, System.EventArgs e)
		{
			strDBConnect = new SqlConnectionStringBuilder("server=localhost;database=Groupware") { ["User ID"] = Session["ID"], ["Password"] = Session["Pass"] }.ConnectionString;
			strUserID = (string)Session["ID"];
			strUserName = (string)Session["Name"];
			// Response.Redirect ends the request by default, so nothing after it runs when id is
			// absent.
			if (Request.QueryString["id"] == null)
				Response.Redirect("kairanban.aspx");
			strKairanbanID = Request.QueryString["id"];
		}

		private void kairanbanedit_PreRender(object sender, System.EventArgs e)
		{
			using (SqlConnection mySqlConnection = new SqlConnection(strDBConnect))
			{
				mySqlConnection.Open();

				// A userid value comes from the ● links built below and removes that recipient.
				// The @Owner subquery makes the delete match only when the signed-in user created
				// the entry.
				if (Request.QueryString["userid"] != null)
				{
					SqlCommand mySqlCommand1 = new SqlCommand("DELETE tb_Kairanban2 WHERE ID = @ID AND UserID = @UserID AND ID IN (SELECT ID FROM tb_Kairanban1 WHERE UserID = @Owner) ", mySqlConnection);
					mySqlCommand1.Parameters.AddWithValue("@ID", strKairanbanID);
					mySqlCommand1.Parameters.AddWithValue("@UserID", Request.QueryString["userid"]);
					mySqlCommand1.Parameters.AddWithValue("@Owner", strUserID);
					mySqlCommand1.ExecuteNonQuery();

					// Reloads with only id, so the removal is not repeated and the recipient list
					// is rebuilt.
					Response.Redirect("kairanbanedit.aspx?id=" + strKairanbanID);
				}

				// Fills the lists only while DropDownList1 is empty, so later requests keep the
				// filtered lists set by DropDownList1_SelectedIndexChanged.
				if (DropDownList1.Items.Count == 0)
				{
					// This header means no filter; DropDownList1_SelectedIndexChanged compares
					// against this exact text.
					DropDownList1.Items.Add("グループで絞る");
					SqlCommand mySqlCommand2 = new SqlCommand("SELECT GroupName FROM tb_Group GROUP BY GroupName", mySqlConnection);
					SqlDataReader myReader2 = mySqlCommand2.ExecuteReader();
					while (myReader2.Read()) 
					{
						DropDownList1.Items.Add(myReader2.GetString(0));
						// DropDownList4 gets the same group names without the header, for
						// Button2_Click.
						DropDownList4.Items.Add(myReader2.GetString(0));
					}
					myReader2.Close();

					SqlCommand mySqlCommand3 = new SqlCommand("SELECT UserID,UserName FROM tb_User ORDER BY UserName", mySqlConnection);
					SqlDataReader myReader3 = mySqlCommand3.ExecuteReader();
					while (myReader3.Read()) 
					{
						// Both lists are filled in the same order, so DropDownList2's index picks
						// the matching account in DropDownList3.
						DropDownList2.Items.Add(myReader3.GetString(1));	//表示名
						DropDownList3.Items.Add(myReader3.GetString(0));	//アカウント名
					}
					myReader3.Close();
				}

				// SELECT * is read by position (3 is HTML-encoded, 2 and 4 are written as stored,
				// 5 is the date). Table2 must already contain the rows and cells indexed below. An
				// unknown id leaves Table2 untouched.
				SqlCommand mySqlCommand = new SqlCommand("SELECT * FROM tb_Kairanban1 WHERE ID = @ID ", mySqlConnection);
				mySqlCommand.Parameters.AddWithValue("@ID", strKairanbanID);
				SqlDataReader myReader = mySqlCommand.ExecuteReader();
				if (myReader.Read())
				{
					Table2.Rows[0].Cells[0].Text = HttpUtility.HtmlEncode(myReader.GetString(3));
					Table2.Rows[0].Cells[1].Text = myReader.GetString(2);
					Table2.Rows[1].Cells[0].Text = myReader.GetDateTime(5).ToString("yyyy/MM/dd HH:mm");
					Table2.Rows[2].Cells[0].Text = myReader.GetString(4);
				}
				myReader.Close();

				mySqlCommand = new SqlCommand("SELECT * FROM tb_Kairanban2 WHERE ID = @ID ", mySqlConnection);
				mySqlCommand.Parameters.AddWithValue("@ID", strKairanbanID);
				myReader = mySqlCommand.ExecuteReader();
				while (myReader.Read())
				{
					TableRow tr = new TableRow();
					
					TableCell tc = new TableCell();
					// The ● link sends this row's UserID back as userid, which triggers the
					// removal branch above.
					tc.Text = "<a href=\"kairanbanedit.aspx?id=" + strKairanbanID + "&userid=" + myReader.GetString(1) + "\" style=\"color:SkyBlue;text-decoration:none;\"><font size=1>●</font></a>" + myReader.GetString(2);
					tr.Cells.Add(tc);

					tc = new TableCell();
					// Kakunin 1 shows ○ and 0 shows ×; any other value leaves the cell empty.
					if (myReader.GetInt32(3) == 1)
						tc.Text = "○";
					if (myReader.GetInt32(3) == 0)
						tc.Text = "×";
					tc.HorizontalAlign = HorizontalAlign.Right;
					tr.Cells.Add(tc);

					tc = new TableCell();
					// This column starts as the empty string inserted by Button1_Click and
					// Button2_Click.
					tc.Text = HttpUtility.HtmlEncode(myReader.GetString(4));
					tr.Cells.Add(tc);

					Table3.Rows.Add(tr);
				}
				myReader.Close();
			}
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
			this.DropDownList1.SelectedIndexChanged += new System.EventHandler(this.DropDownList1_SelectedIndexChanged);
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Button2.Click += new System.EventHandler(this.Button2_Click);
			this.Button3.Click += new System.EventHandler(this.Button3_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.kairanbanedit_PreRender);

		}
		#endregion

		/// <summary>
		/// Adds the user selected in DropDownList2 as a recipient. This runs before PreRender, so
		/// the new row shows in the same response.
		/// </summary>
		private void Button1_Click(object sender, System.EventArgs e)
		{
			using (SqlConnection mySqlConnection = new SqlConnection(strDBConnect))
			{
				mySqlConnection.Open();
				SqlCommand mySqlCommand = new SqlCommand("SELECT COUNT(*) FROM tb_Kairanban2 WHERE ID = @ID AND UserID = @UserID ", mySqlConnection);
				mySqlCommand.Parameters.AddWithValue("@ID", strKairanbanID);
				// The account is taken from DropDownList3 at DropDownList2's index, so both lists
				// must stay aligned.
				mySqlCommand.Parameters.AddWithValue("@UserID", DropDownList3.Items[DropDownList2.SelectedIndex].ToString());
				SqlDataReader myReader = mySqlCommand.ExecuteReader();
				// An existing row for this user ends the handler, so this button never adds the
				// same user twice.
				if (myReader.Read())
					if (myReader.GetInt32(0) != 0)
						return;
				myReader.Close();

				// Positional insert: ID, UserID, UserName, Kakunin 0 (unconfirmed) and an empty
				// last column.
				mySqlCommand = new SqlCommand("INSERT tb_Kairanban2 VALUES(@ID,@UserID,@UserName,'0','') ", mySqlConnection);
				mySqlCommand.Parameters.AddWithValue("@ID", strKairanbanID);
				mySqlCommand.Parameters.AddWithValue("@UserID", DropDownList3.Items[DropDownList2.SelectedIndex].ToString());
				mySqlCommand.Parameters.AddWithValue("@UserName", DropDownList2.SelectedItem.Text);
				mySqlCommand.ExecuteNonQuery();
			}
		}

		private void Button2_Click(object sender, System.EventArgs e)
		{
			// With no groups listed, there is nothing to add.
			if (DropDownList4.Items.Count == 0)
				return;
			strGroup = DropDownList4.SelectedItem.ToString();
			using (SqlConnection mySqlConnection = new SqlConnection(strDBConnect))
			{
				mySqlConnection.Open();
				string command = "";
				// Selects members of the group who are not yet recipients, in Junban order.
				SqlCommand mySqlCommand = new SqlCommand("SELECT UserID,UserName FROM tb_Group WHERE GroupName = @GroupName AND UserID NOT IN (SELECT UserID FROM tb_Kairanban2 WHERE ID = @ID) ORDER BY Junban", mySqlConnection);
				mySqlCommand.Parameters.AddWithValue("@GroupName", strGroup);
				mySqlCommand.Parameters.AddWithValue("@ID", strKairanbanID);
				// One command collects every insert, so the whole group is added in a single
				// execution.
				SqlCommand insertCommand = new SqlCommand();
				insertCommand.Parameters.AddWithValue("@ID", strKairanbanID);
				int n = 0;
				// All rows are read and the reader closed before the batch runs, because the
				// connection cannot run another command while the reader is open.
				SqlDataReader myReader = mySqlCommand.ExecuteReader();
				while (myReader.Read()) 
				{
					// Numbered parameters keep each row's values apart, and all statements share
					// @ID. For example, two members give INSERT …@UserID0,@UserName0… followed by
					// INSERT …@UserID1,@UserName1….
					command += "INSERT tb_Kairanban2 VALUES(@ID,@UserID" + n + ",@UserName" + n + ",'0','') ";
					insertCommand.Parameters.AddWithValue("@UserID" + n, myReader.GetString(0));
					insertCommand.Parameters.AddWithValue("@UserName" + n, myReader.GetString(1));
					n++;
				}
				myReader.Close();
				// An empty command means every member is already a recipient, so nothing is sent.
				if (command != "")
				{
					insertCommand.CommandText = command;
					insertCommand.Connection = mySqlConnection;
					insertCommand.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Deletes the entry only if the signed-in user created it; otherwise both deletes match
		/// nothing, and the redirect still happens.
		/// </summary>
		private void Button3_Click(object sender, System.EventArgs e)
		{
			using (SqlConnection mySqlConnection = new SqlConnection(strDBConnect))
			{
				mySqlConnection.Open();
				// Recipient rows are deleted first, because their subquery needs the tb_Kairanban1
				// row that the next statement removes.
				SqlCommand mySqlCommand = new SqlCommand("DELETE tb_Kairanban2 WHERE ID IN (SELECT ID FROM tb_Kairanban1 WHERE ID = @ID AND UserID = @UserID) ", mySqlConnection);
				mySqlCommand.Parameters.AddWithValue("@ID", strKairanbanID);
				mySqlCommand.Parameters.AddWithValue("@UserID", strUserID);
				mySqlCommand.ExecuteNonQuery();

				mySqlCommand = new SqlCommand("DELETE tb_Kairanban1 WHERE ID = @ID AND UserID = @UserID ", mySqlConnection);
				mySqlCommand.Parameters.AddWithValue("@ID", strKairanbanID);
				mySqlCommand.Parameters.AddWithValue("@UserID", strUserID);
				mySqlCommand.ExecuteNonQuery();
			}

			Response.Redirect("kairanban.aspx");
		}

		/// <summary>
		/// Refills DropDownList2 and DropDownList3 together: all users by UserName when the header
		/// is chosen, or else one group's members by Junban.
		/// </summary>
		private void DropDownList1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			using (SqlConnection mySqlConnection = new SqlConnection(strDBConnect))
			{
				mySqlConnection.Open();
				if (DropDownList1.SelectedItem.ToString() == "グループで絞る")
				{
					DropDownList2.Items.Clear();
					DropDownList3.Items.Clear();
					SqlCommand mySqlCommand = new SqlCommand("SELECT UserID,UserName FROM tb_User ORDER BY UserName", mySqlConnection);
					SqlDataReader myReader = mySqlCommand.ExecuteReader();
					while (myReader.Read()) 
					{
						DropDownList2.Items.Add(myReader.GetString(1));
						DropDownList3.Items.Add(myReader.GetString(0));	//アカウント名
					}
					myReader.Close();
				}
				else
				{
					strGroup = DropDownList1.SelectedItem.ToString();
					DropDownList2.Items.Clear();
					DropDownList3.Items.Clear();
					SqlCommand mySqlCommand = new SqlCommand("SELECT UserID,UserName FROM tb_Group WHERE GroupName = @GroupName ORDER BY Junban", mySqlConnection);
					mySqlCommand.Parameters.AddWithValue("@GroupName", strGroup);
					SqlDataReader myReader = mySqlCommand.ExecuteReader();
					while (myReader.Read()) 
					{
						DropDownList2.Items.Add(myReader.GetString(1));
						DropDownList3.Items.Add(myReader.GetString(0));	//アカウント名
					}
					myReader.Close();
				}
			}
		}
	}
}
