/*
 * Shows a table of tb_Ikisaki entries (UserName, Zyoutai, Bikou, Keitai) for the group picked in
 * DropDownList1, and lets the signed-in user overwrite the Bikou of any listed user. Page_Load
 * runs first and, on postback, turns the chosen DropDownList1 entry into strGroup. Button1_Click
 * then writes its update. ikisaki_PreRender runs last: it fills the group lists on the first
 * request and rebuilds the table from strGroup. DropDownList1 and DropDownList3 are kept parallel,
 * with group names and group IDs at matching indices.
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

	/// <summary>
	///		ikisaki の概要の説明です。
	/// </summary>
	public class ikisaki : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DropDownList DropDownList1;
		protected System.Web.UI.WebControls.Table Table2;
		protected System.Web.UI.WebControls.DropDownList DropDownList2;
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.HyperLink HyperLink1;
		/// <summary>
		/// Holds the GroupID, or the markers --, mu and zen, at the same index as each
		/// DropDownList1 name.
		/// </summary>
		protected System.Web.UI.WebControls.DropDownList DropDownList3;

		/// <summary>
		/// A new page object is built for every request, so these fields are set again in Page_Load
		/// each time.
		/// </summary>
		public string strDBConnect = "";
		public string strUserID = "";
		public string strUserName = "";
		public string strGroup = "";
		public string strGroupID = "";

		//セッション使用コード
		private void Page_Load(object sender, System.EventArgs e)
		{
			// The session's ID and Pass are used as the SQL login; the builder stores each as one
			// keyword value.
			strDBConnect = new SqlConnectionStringBuilder("server=localhost;database=Groupware") { ["User ID"] = Session["ID"], ["Password"] = Session["Pass"] }.ConnectionString;
			strUserID = (string)Session["ID"];
			strUserName = (string)Session["Name"];
			if (IsPostBack)
			{
				// Choosing a -- separator falls back to the first entry, which is the user's top
				// MainGroup group when the user belongs to any.
				if (DropDownList1.SelectedItem.ToString() == "--")
					DropDownList1.SelectedIndex = 0;
				strGroup = DropDownList1.SelectedItem.ToString();
				// The same index maps a name to its ID. For example, with names A,B,--,C,無所属,--,全員
				// and IDs 1,2,--,3,mu,--,zen, index 3 gives C and 3.
				DropDownList3.SelectedIndex = DropDownList1.SelectedIndex;
				strGroupID = DropDownList3.SelectedValue.ToString();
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
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.ikisaki_PreRender);

		}
		#endregion

		/// <summary>
		/// This runs after any click handler, so an updated Bikou appears in this same response.
		/// </summary>
		private void ikisaki_PreRender(object sender, System.EventArgs e)
		{
			using (SqlConnection mySqlConnection = new SqlConnection(strDBConnect))
			{
				mySqlConnection.Open();

				// The lists are filled only while DropDownList1 has no items; later requests reuse
				// the items already there.
				if (DropDownList1.Items.Count == 0)
				{//ドロップダウンリストの初期化
					SqlCommand mySqlCommand1 = new SqlCommand("SELECT GroupID, GroupName, UserID, UserName FROM tb_Group WHERE UserID = @UserID ORDER BY MainGroup DESC", mySqlConnection);
					mySqlCommand1.Parameters.AddWithValue("@UserID", strUserID);
					SqlDataReader myReader1 = mySqlCommand1.ExecuteReader();
					// The first row, which has the highest MainGroup, becomes the group shown on
					// the first display.
					if (myReader1.Read()) 
					{
						strGroupID = myReader1.GetInt32(0).ToString();
						strGroup = myReader1.GetString(1);
						DropDownList1.Items.Add(myReader1.GetString(1));
						DropDownList3.Items.Add(myReader1.GetInt32(0).ToString());
					}
					while (myReader1.Read()) 
					{
						DropDownList1.Items.Add(myReader1.GetString(1));
						DropDownList3.Items.Add(myReader1.GetInt32(0).ToString());
					}
					myReader1.Close();
					// A separator follows the user's own groups only if there are any.
					if (DropDownList1.Items.Count != 0)
						DropDownList1.Items.Add("--");	//区切り
					if (DropDownList3.Items.Count != 0)
						DropDownList3.Items.Add("--");	//区切り

					// Adds each other GroupID/GroupName pair once, leaving out names the user
					// already belongs to.
					SqlCommand mySqlCommand2 = new SqlCommand("SELECT GroupID,GroupName FROM tb_Group WHERE GroupName NOT IN (SELECT GroupName FROM tb_Group WHERE UserID = @UserID) GROUP BY GroupID,GroupName", mySqlConnection);
					mySqlCommand2.Parameters.AddWithValue("@UserID", strUserID);
					SqlDataReader myReader2 = mySqlCommand2.ExecuteReader();
					while (myReader2.Read()) 
					{
						DropDownList1.Items.Add(myReader2.GetString(1));	//Group名
						DropDownList3.Items.Add(myReader2.GetInt32(0).ToString());
					}
					myReader2.Close();
					// Fixed tail entries, added to both lists so their lengths and indices stay
					// equal.
					DropDownList1.Items.Add("無所属");
					DropDownList1.Items.Add("--");	//区切り
					DropDownList1.Items.Add("全員");
					DropDownList3.Items.Add("mu");
					DropDownList3.Items.Add("--");	//区切り
					DropDownList3.Items.Add("zen");
				}

				SqlCommand mySqlCommand3;
				// 無所属 lists users with no tb_Group row, 全員 lists everyone by UserName, and any
				// other name lists that group's members by Junban.
				if (strGroup == "無所属")
				{
					strGroupID = "mu";
					mySqlCommand3 = new SqlCommand("SELECT tb_Ikisaki.UserID,tb_Ikisaki.UserName,tb_Ikisaki.Zyoutai,tb_Ikisaki.Bikou,tb_User.Keitai FROM tb_Ikisaki,tb_User WHERE tb_Ikisaki.UserID = tb_User.UserID AND tb_Ikisaki.UserID NOT IN (SELECT UserID FROM tb_Group)", mySqlConnection);
				}
				else if (strGroup == "全員")
				{
					strGroupID = "zen";
					mySqlCommand3 = new SqlCommand("SELECT tb_Ikisaki.UserID,tb_Ikisaki.UserName,tb_Ikisaki.Zyoutai,tb_Ikisaki.Bikou,tb_User.Keitai FROM tb_Ikisaki,tb_User WHERE tb_Ikisaki.UserID = tb_User.UserID ORDER BY UserName ", mySqlConnection);
				}
				else
				{
					mySqlCommand3 = new SqlCommand("SELECT tb_Ikisaki.UserID,tb_Ikisaki.UserName,tb_Ikisaki.Zyoutai,tb_Ikisaki.Bikou,tb_User.Keitai FROM tb_Ikisaki,tb_Group,tb_User WHERE tb_Ikisaki.UserID = tb_User.UserID AND tb_Ikisaki.UserID = tb_Group.UserID AND GroupName = @GroupName ORDER BY Junban", mySqlConnection);
					mySqlCommand3.Parameters.AddWithValue("@GroupName", strGroup);
				}
				SqlDataReader myReader3 = mySqlCommand3.ExecuteReader();
				// DropDownList2 is rebuilt from the same rows, so it offers exactly the names
				// shown in the table.
				DropDownList2.Items.Clear();

				while (myReader3.Read())
				{
					TableRow tr = new TableRow();
					// Shades a row when the row count before adding it is even, which gives
					// alternating colours.
					if (Table2.Rows.Count % 2 == 0)
						tr.BackColor = System.Drawing.Color.WhiteSmoke;

					TableCell tc = new TableCell();
					tc.Text = myReader3.GetString(1);
					tc.Width = 100;
					tr.Cells.Add(tc);

					tc = new TableCell();
					tc.Text = myReader3.GetString(2);
					tc.Width = 40;
					tr.Cells.Add(tc);

					tc = new TableCell();
					// Bikou holds text typed into Button1_Click, so it is HTML-encoded here.
					tc.Text = HttpUtility.HtmlEncode(myReader3.GetString(3));
					tc.Width = 360;
					tr.Cells.Add(tc);

					tc = new TableCell();
					tc.Text = myReader3.GetString(4);
					tc.Width = 100;
					tr.Cells.Add(tc);

					Table2.Rows.Add(tr);

					DropDownList2.Items.Add(myReader3.GetString(1));
				}
				myReader3.Close();
			}
		}

		/// <summary>
		/// This runs before PreRender clears DropDownList2, so SelectedItem is still the posted
		/// name. Rows are matched by UserName, so every row with that name gets the new Bikou.
		/// </summary>
		private void Button1_Click(object sender, System.EventArgs e)
		{
			using (SqlConnection mySqlConnection = new SqlConnection(strDBConnect))
			{
				mySqlConnection.Open();
				SqlCommand mySqlCommand = new SqlCommand("UPDATE tb_Ikisaki SET Bikou = @Bikou WHERE UserName = @UserName ", mySqlConnection);
				mySqlCommand.Parameters.AddWithValue("@Bikou", TextBox1.Text);
				mySqlCommand.Parameters.AddWithValue("@UserName", DropDownList2.SelectedItem.ToString());
				mySqlCommand.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// This handler is empty; a group change is picked up by Page_Load on every postback.
		/// </summary>
		private void DropDownList1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

	}
}
