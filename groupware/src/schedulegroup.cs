/*
 * Renders a two-week schedule grid for the signed-in user, the members of a chosen group and
 * optionally a chosen equipment group or single piece of equipment, and lets the user add or
 * delete entries. Page_Load builds the connection string, the 14-day window and the group and
 * equipment selection, and carries out any delete requested by a link. Button1_Click, which runs
 * after Page_Load, inserts a new entry. schedulegroup_PreRender then fills the selection lists on
 * first render, builds one pair of table rows per member and places each member's single entries
 * and multi-day blocks into the day cells. The week offset and the selections travel between
 * requests in the query string of every link the page writes.
 */
using System;
using System.Collections ;
using System.Drawing ;
using System.Web ;
using System.Web.SessionState ;
using System.Web.UI ;
using System.Web.UI.WebControls ;
using System.Web.UI.HtmlControls ;
using System.Data ;
using System.Data.SqlClient ;

namespace groupware
{
	/// <summary>
	/// schedulegroup の概要の説明です。
	/// </summary>
	public class schedulegroup : System.Web.UI.Page
	{
		/// <summary>
		/// Built in Page_Load from the session's ID and password and used by each method that opens
		/// a connection.
		/// </summary>
		public string strDBConnect = "";
		public string strUserID = "";
		public string strUserName = "";
		public string strGroup = "";
		public string strGroupID = "";
		public string strMainGroup="";
		public string strMainGroupID="";
		public string strQueryStringGroup = "";
		public string strSetubiGroup = "";
		/// <summary>
		/// "0" is the default meaning no equipment group; PreRender only reads the setubigroup
		/// query value when it differs from "0", and the navigation links always write this field
		/// back out.
		/// </summary>
		public string strSetubiGroupID = "0";
		public string strSetubi = "";
		/// <summary>
		/// "0" means no single piece of equipment was chosen, matched in the same way as
		/// strSetubiGroupID.
		/// </summary>
		public string strSetubiID = "0";
		public string strRedirect = "";
		/// <summary>
		/// Number of days added to the start of the shown window; it comes from the henni query
		/// value, and the links produced by this page only use multiples of 7.
		/// </summary>
		public int intHenni = 0;

		/// <summary>
		/// Parallel lists: index k holds the ID and display name of the member shown in table rows
		/// 2k+1 and 2k+2. Index 0 is always the signed-in user.
		/// </summary>
		private ArrayList alGroupMemberID = new ArrayList();
		private ArrayList alGroupMemberName = new ArrayList();

		/// <summary>
		/// First day shown (a Sunday when intHenni is a multiple of 7) and last day shown; dtHiduke
		/// is the running date used while the header and day cells are built.
		/// </summary>
		private DateTime dtSaisyo;
		private DateTime dtSaigo;
		private DateTime dtHiduke;

		protected System.Web.UI.WebControls.Table Table2;
		protected System.Web.UI.WebControls.HyperLink HyperLink1;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.HyperLink HyperLink3;
		protected System.Web.UI.WebControls.HyperLink HyperLink2;
		protected System.Web.UI.WebControls.DropDownList DropDownList11;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.TextBox TextBox2;
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected System.Web.UI.WebControls.DropDownList DropDownList7;
		protected System.Web.UI.WebControls.DropDownList DropDownList6;
		protected System.Web.UI.WebControls.DropDownList DropDownList5;
		protected System.Web.UI.WebControls.DropDownList DropDownList4;
		protected System.Web.UI.WebControls.DropDownList DropDownList10;
		protected System.Web.UI.WebControls.DropDownList DropDownList3;
		protected System.Web.UI.WebControls.DropDownList DropDownList2;
		protected System.Web.UI.WebControls.DropDownList DropDownList1;
		protected System.Web.UI.WebControls.DropDownList DropDownList12;
		protected System.Web.UI.WebControls.Button Button2;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.HyperLink HyperLink15;
		protected System.Web.UI.WebControls.DropDownList DropDownList8;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.HyperLink HyperLink4;
		protected System.Web.UI.WebControls.HyperLink HyperLink5;
		protected System.Web.UI.WebControls.HyperLink HyperLink6;
		protected System.Web.UI.WebControls.DropDownList DropDownList9;
		protected System.Web.UI.WebControls.DropDownList DropDownList13;
		protected System.Web.UI.WebControls.DropDownList DropDownList14;

		/// <summary>
		/// Runs on every request before any click handler: it sets up the connection, window and
		/// selections, and handles the del query before rendering.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// The builder puts the session's ID and password into the connection string as
			// separate keys, so this database login is the one the user signed in with.
			strDBConnect = new SqlConnectionStringBuilder("server=localhost;database=Groupware") { ["User ID"] = Session["ID"], ["Password"] = Session["Pass"] }.ConnectionString;
			strUserID = (string)Session["ID"];
			strUserName = (string)Session["Name"];

			// A non-numeric henni value makes int.Parse throw; a missing one leaves the offset at
			// 0, the current week.
			if (Request.QueryString["henni"] != null)
				intHenni=int.Parse(Request.QueryString["henni"].ToString());

			// The lists are cleared and the signed-in user is added first, so that row 1 of the
			// grid always belongs to the user, whatever group is chosen.
			alGroupMemberID.Clear();
			alGroupMemberName.Clear();

			alGroupMemberID.Add(strUserID);
			alGroupMemberName.Add(strUserName);

			// Example: if today is a Wednesday (DayOfWeek 3) and intHenni is 0, dtSaisyo is today
			// minus 3 days, the Sunday of this week, and dtSaigo is today plus 3 plus 7 days, the
			// Saturday of next week, giving 14 days. An intHenni of 7 moves both by one week.
			dtSaisyo = DateTime.Today.AddDays((0 - (int)DateTime.Today.DayOfWeek) + intHenni);
			dtSaigo = DateTime.Today.AddDays((6 - (int)DateTime.Today.DayOfWeek) + 7 +intHenni);
			dtHiduke = dtSaisyo;

			// DropDownList11 (names) and DropDownList13 (IDs) are parallel lists, so copying the
			// selected index across gives the ID that belongs to the chosen name.
			if(IsPostBack){ //初回アクセス時以外は
				// Choosing the "--" separator falls back to item 0, the first of the user's own
				// groups.
				if(DropDownList11.SelectedItem.ToString()=="--")
					DropDownList11.SelectedIndex=0;
				strGroup = DropDownList11.SelectedItem.ToString();
				DropDownList13.SelectedIndex=DropDownList11.SelectedIndex;
				strGroupID = DropDownList13.SelectedValue.ToString();

				// DropDownList8 (names) and DropDownList9 (IDs) are parallel; the "設備" heading and
				// the "--" separator are not real choices, so both leave the equipment fields at
				// their defaults.
				if(DropDownList8.SelectedItem.ToString() != "設備"&&DropDownList8.SelectedItem.ToString() != "--")
				{
					// Items above the single "--" separator in DropDownList8 are equipment groups
					// and items below it are individual pieces of equipment, so the position
					// relative to "--" decides which pair of fields is filled.
					if(DropDownList8.SelectedIndex < DropDownList8.Items.IndexOf(ListItem.FromString("--")))
					{
						strSetubiGroup = DropDownList8.SelectedItem.ToString();
						DropDownList9.SelectedIndex=DropDownList8.SelectedIndex;
						strSetubiGroupID=DropDownList9.SelectedValue.ToString();
					}
					else
					{
						strSetubi = DropDownList8.SelectedItem.ToString();
						DropDownList9.SelectedIndex=DropDownList8.SelectedIndex;
						strSetubiID=DropDownList9.SelectedValue.ToString();
					}			
				}
			}	
			else
				//初回読みこみ時は
				strGroupID = DropDownList13.SelectedValue.ToString();

			using (SqlConnection objSqlConnect = new SqlConnection(strDBConnect))
			{
				objSqlConnect.Open();

				// Delete links written in PreRender carry del, user and key. schedule1 rows are
				// removed by ItemNo, which is one entry. schedule2 rows are removed by StartDate,
				// which takes out every day of a multi-day block at once.
				if(Request.QueryString["del"]!=null){
					string strSQL="";
					// The user ID becomes part of a bracketed table name, so any "]" in it is
					// doubled to keep the name inside the brackets.
					if(Request.QueryString["del"].ToString().Equals("schedule1"))
						strSQL="DELETE [tb_Schedule1_" + Request.QueryString["user"].ToString().Replace("]", "]]") + 
							"] WHERE ItemNo = @key";
					else if(Request.QueryString["del"].ToString().Equals("schedule2"))
						strSQL="DELETE [tb_Schedule2_" + Request.QueryString["user"].ToString().Replace("]", "]]") + 
							"] WHERE StartDate = @key";
					// If del is neither schedule1 nor schedule2, strSQL stays empty and executing
					// the command fails.
					SqlCommand objCommand = new SqlCommand(strSQL, objSqlConnect);
					// For schedule1 the key is the integer ItemNo as text; for schedule2 it is the
					// start date in yyyy/MM/dd form, written by PreRender.
					objCommand.Parameters.Add("@key", SqlDbType.NVarChar).Value = Request.QueryString["key"].ToString();
					objCommand.ExecuteNonQuery();

					// The redirect ends this request and reloads the page with the same week,
					// group and equipment values, so the grid is rebuilt without the deleted
					// entry.
					Response.Redirect("schedulegroup.aspx?henni=" + Request.QueryString["henni"] + "&group=" + Request.QueryString["group"]
	              		+ "&setubigroup=" + Request.QueryString["setubigroup"] + "&setubi=" + Request.QueryString["setubi"]);
				}


			} //end using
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
		/// デザイナ サポートに必要なメソッドです - このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{    
			this.DropDownList11.SelectedIndexChanged += new System.EventHandler(this.DropDownList11_SelectedIndexChanged);
			this.DropDownList8.SelectedIndexChanged += new System.EventHandler(this.DropDownList8_SelectedIndexChanged);
			this.Button2.Click += new System.EventHandler(this.Button2_Click);
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.schedulegroup_PreRender);

		}
		#endregion

		/// <summary>
		/// Builds everything that is shown: member lists, default date choice, header dates,
		/// selection lists on first render, member rows, holiday marks, navigation links, schedule
		/// entries, and repeated headers. It runs after any click handler, so a newly inserted
		/// entry is already in the database when the grid is read.
		/// </summary>
		private void schedulegroup_PreRender(object sender, System.EventArgs e)
		{
			// DropDownList12 (names) and DropDownList14 (IDs) are rebuilt each render as parallel
			// lists of whom an entry can be added for; Button1_Click maps an index in one to the
			// other.
			DropDownList12.Items.Clear();
			DropDownList12.Items.Add(strUserName);
			DropDownList14.Items.Clear();
			DropDownList14.Items.Add(strUserID);

			//クエリストリングが無しの場合は当日の日付を選択した状態に
			int intYear=int.Parse(DateTime.Today.ToString("yyyy"));
			int intMonth=int.Parse(DateTime.Today.ToString("MM"));
			int intDay=int.Parse(DateTime.Today.ToString("dd"));

			// Item 0 of each date list is evidently a placeholder, so the year's item index is
			// year minus 2003, and the month and day map straight to their index. The year is
			// preselected only inside the range checked here.
			if(DropDownList1.SelectedIndex==0 && intYear > 2003 && intYear < 2013){
				DropDownList1.Items[0].Selected = false;
				DropDownList1.Items[intYear-2003].Selected = true;
			}
			if(DropDownList2.SelectedIndex==0){
				DropDownList2.Items[0].Selected = false;
				DropDownList2.Items[intMonth].Selected = true;
			}
			if(DropDownList3.SelectedIndex==0){
				DropDownList3.Items[0].Selected = false;
				DropDownList3.Items[intDay].Selected = true;
			}

			// Header cells 1 to 14 show the month only on the first column and on the 1st of a
			// month, for example "3/30(Sun)" followed by "31(Mon)" and then "4/1(Tue)". Today's
			// cell is framed with gold stars.
			for(int i=1; i<=14; i++)
			{
				Table2.Rows[0].Cells[i].Text="";
				if(dtHiduke.Day==1 || i==1)
					Table2.Rows[0].Cells[i].Text = dtHiduke.Month + "/";
				Table2.Rows[0].Cells[i].Text += dtHiduke.Day + "(" +  dtHiduke.ToString("ddd") + ")";
				if(dtHiduke==DateTime.Today)
					Table2.Rows[0].Cells[i].Text="<font color=gold>★</font>"+Table2.Rows[0].Cells[i].Text+"<font color=gold>★</font>";
				dtHiduke = dtHiduke.AddDays(1);
			}
			using (SqlConnection objSqlConnect = new SqlConnection(strDBConnect))
			{
				objSqlConnect.Open();
				SqlCommand objCommand;
				SqlDataReader objReader;

				// The lists are filled only while DropDownList11 is empty; on later postbacks the
				// items the controls have kept are reused and the query-string selections below
				// are not applied again.
				if(DropDownList11.Items.Count==0)
				{
					// Ordering by MainGroup DESC puts the user's main group first, and the first
					// row read sets the default strGroup and strGroupID.
					objCommand = new SqlCommand("SELECT GroupID,GroupName, UserID, UserName FROM tb_Group WHERE UserID = @user ORDER BY MainGroup DESC"  , objSqlConnect);
					objCommand.Parameters.Add("@user", SqlDbType.NVarChar).Value = strUserID;
					objReader = objCommand.ExecuteReader();
					if(objReader.Read())
					{
						strGroupID=objReader.GetInt32(0).ToString();
						strGroup=objReader.GetString(1);
						DropDownList11.Items.Add(objReader.GetString(1));
						DropDownList13.Items.Add(objReader.GetInt32(0).ToString());
					}
					while(objReader.Read())
					{
						DropDownList11.Items.Add(objReader.GetString(1));
						DropDownList13.Items.Add(objReader.GetInt32(0).ToString());
					}

					objReader.Close();

					// A "--" separator is added only when the user belongs to at least one group,
					// keeping both parallel lists the same length.
					if(DropDownList11.Items.Count!=0)DropDownList11.Items.Add("--");
					if(DropDownList13.Items.Count!=0)DropDownList13.Items.Add("--");

					// Groups the user does not belong to; GROUP BY leaves one row per group, since
					// tb_Group holds one row per member.
					objCommand = new SqlCommand("SELECT GroupID,GroupName FROM tb_Group WHERE GroupName NOT IN (SELECT GroupName FROM tb_Group WHERE UserID = @user) GROUP BY GroupID,GroupName"  , objSqlConnect);
					objCommand.Parameters.Add("@user", SqlDbType.NVarChar).Value = strUserID;
					objReader = objCommand.ExecuteReader();
					while(objReader.Read())
					{
						DropDownList11.Items.Add(objReader.GetString(1));
						DropDownList13.Items.Add(objReader.GetInt32(0).ToString());
					}
					objReader.Close();

					// Each tail item gets an ID in DropDownList13 (mu, --, zen); these keywords
					// are what the group query value carries for these choices.
					DropDownList11.Items.Add("無所属");
					DropDownList11.Items.Add("--");
					DropDownList11.Items.Add("全員");

					DropDownList13.Items.Add("mu");
					DropDownList13.Items.Add("--");
					DropDownList13.Items.Add("zen");

					//設備グループの情報を取得
					DropDownList8.Items.Add("設備");
					DropDownList9.Items.Add("設備");
					
					objCommand = new SqlCommand("SELECT GroupID,GroupName FROM tb_SetubiGroup GROUP BY GroupID,GroupName ORDER BY GroupName"  , objSqlConnect);
					objReader = objCommand.ExecuteReader();
					while(objReader.Read())
					{
						DropDownList8.Items.Add(objReader.GetString(1));
						DropDownList9.Items.Add(objReader.GetInt32(0).ToString());
					}
					objReader.Close();

					DropDownList8.Items.Add("--");
					DropDownList9.Items.Add("--");

					objCommand = new SqlCommand("SELECT SetubiID,SetubiMei FROM tb_SetubiID ORDER BY SetubiMei"  , objSqlConnect);
					objReader = objCommand.ExecuteReader();
					while(objReader.Read())
					{
						DropDownList8.Items.Add(objReader.GetString(1));
						DropDownList9.Items.Add(objReader.GetInt32(0).ToString());
					}
					objReader.Close();

					// The query value is matched against the ID list, then the index is copied to
					// the name list. For these items the value equals the text, so SelectedValue
					// gives the group name.
					if(Request.QueryString["group"] != null && Request.QueryString["group"] != "")
					{
						strGroupID = Request.QueryString["group"];
						DropDownList13.SelectedValue=strGroupID;

						DropDownList11.SelectedIndex=DropDownList13.SelectedIndex;
						strGroup = DropDownList11.SelectedValue.ToString();
					}
					if(Request.QueryString["setubigroup"] != null && Request.QueryString["setubigroup"] != "0")
					{
						strSetubiGroupID = Request.QueryString["setubigroup"];
						DropDownList9.SelectedValue=strSetubiGroupID;

						DropDownList8.SelectedIndex=DropDownList9.SelectedIndex;
						strSetubiGroup = DropDownList8.SelectedValue.ToString();
					}

					// This runs after the equipment-group check, so if both values are present the
					// single piece of equipment ends up selected in DropDownList8 and
					// DropDownList9.
					if(Request.QueryString["setubi"] != null && Request.QueryString["setubi"] != "0")
					{
						strSetubiID = Request.QueryString["setubi"];
						DropDownList9.SelectedValue=strSetubiID;

						DropDownList8.SelectedIndex=DropDownList9.SelectedIndex;
						strSetubi = DropDownList8.SelectedValue.ToString();
					}
				}


				// strGroupID is reset to the keyword so that the navigation and delete links bring
				// the same choice back.
				if(strGroup=="無所属"){
					strGroupID="mu";
					// Users who belong to no group at all, without the signed-in user, who is
					// already at index 0.
					objCommand = new SqlCommand("SELECT UserID, UserName FROM tb_User WHERE UserID != @user AND UserID NOT IN (SELECT UserID FROM tb_Group)"  , objSqlConnect);
				}
				else if(strGroup=="全員"){
					strGroupID="zen";
					objCommand = new SqlCommand("SELECT UserID, UserName FROM tb_User WHERE UserID != @user "  , objSqlConnect);
				}
				else
				{
					// Group members in their Junban order, without the signed-in user, who is
					// already at index 0.
					objCommand = new SqlCommand( "SELECT UserID,UserName FROM tb_Group WHERE GroupName = @group" 
						+ " AND UserID != @user ORDER BY Junban"  , objSqlConnect);
					objCommand.Parameters.Add("@group", SqlDbType.NVarChar).Value = strGroup;
				}
				// @user is used by all three branches, so it is added once after the command is
				// chosen.
				objCommand.Parameters.Add("@user", SqlDbType.NVarChar).Value = strUserID;

				objReader = objCommand.ExecuteReader();
				while(objReader.Read())
				{
					alGroupMemberID.Add(objReader.GetString(0));
					alGroupMemberName.Add(objReader.GetString(1));

					DropDownList12.Items.Add(objReader.GetString(1));
					DropDownList14.Items.Add(objReader.GetString(0));
				}
				objReader.Close();

				// The same index test as in Page_Load chooses between a whole equipment group and
				// a single piece of equipment.
				if(DropDownList8.SelectedItem.ToString() != "設備"&&DropDownList8.SelectedItem.ToString() != "--")
				{
					if(DropDownList8.SelectedIndex < DropDownList8.Items.IndexOf(ListItem.FromString("--")))
					{
						objCommand = new SqlCommand( "SELECT SetubiID,SetubiMei FROM tb_SetubiGroup WHERE GroupName = @setubigroup" 
							+ " ORDER BY Junban"  , objSqlConnect);
						objCommand.Parameters.Add("@setubigroup", SqlDbType.NVarChar).Value = strSetubiGroup;
						objReader = objCommand.ExecuteReader();
						while(objReader.Read())
						{
							// Equipment IDs get a "setubi" prefix, so each one becomes a member ID
							// whose schedule tables are named like a user's.
							alGroupMemberID.Add("setubi"+objReader.GetString(0));
							alGroupMemberName.Add(objReader.GetString(1));

							DropDownList12.Items.Add(objReader.GetString(1));
							DropDownList14.Items.Add("setubi"+objReader.GetString(0));
						}
						objReader.Close();
					}
					else
					{
						alGroupMemberID.Add("setubi" + strSetubiID);
						alGroupMemberName.Add(strSetubi);

						DropDownList12.Items.Add(strSetubi);
						DropDownList14.Items.Add("setubi" + strSetubiID);
					}
				}

				// Each member takes two rows: a row with the name, 14 day cells and the name
				// again, all spanning two rows, and then an empty light-yellow row. Multi-day
				// blocks go into the empty row later.
				for(int k=0; k<alGroupMemberID.Count; k++)
				{
					dtHiduke=dtSaisyo;
					TableRow objRow = new TableRow();  
					TableCell objCell = new TableCell();
					objCell.Height = 40;
					objCell.Width = 90;
					// RowSpan 2 fills both rows by default; the multi-day block code reduces a day
					// cell to one row when something is placed below it.
					objCell.RowSpan = 2;
					objCell.VerticalAlign = VerticalAlign.Top;
					objCell.Text = "<a href=\"schedulemember.aspx?user=" + alGroupMemberID[k].ToString()+ "\">" + alGroupMemberName[k].ToString() + "</a>";
					objRow.Cells.Add(objCell);

					for(int i=1; i<=14; i++)
					{
						objCell = new TableCell();
						objCell.Height = 40;
						objCell.Width = 90;
						objCell.RowSpan = 2;
						objCell.VerticalAlign = VerticalAlign.Top;
						// Columns 1 and 8 are the first days of each week and 7 and 14 the last;
						// with dtSaisyo on a Sunday these are the Sundays and Saturdays.
						if(i==1 || i==8)
						    objCell.BackColor = System.Drawing.Color.MistyRose;

						if(i==7 || i==14)
						    objCell.BackColor = System.Drawing.Color.AliceBlue;

						// Holidays are listed year by year; a matching date gets the rose
						// background and a red label. Years without a block get no holiday marks.
						if(dtHiduke.Year==2004)
						{
							if(dtHiduke==DateTime.Parse("2004/01/01") || dtHiduke==DateTime.Parse("2004/01/12") || dtHiduke==DateTime.Parse("2004/02/11") ||
								dtHiduke==DateTime.Parse("2004/03/20") || dtHiduke==DateTime.Parse("2004/04/29") || dtHiduke==DateTime.Parse("2004/05/03") ||
								dtHiduke==DateTime.Parse("2004/05/04") || dtHiduke==DateTime.Parse("2004/05/05") || dtHiduke==DateTime.Parse("2004/07/19") ||
								dtHiduke==DateTime.Parse("2004/09/20") || dtHiduke==DateTime.Parse("2004/09/23") || dtHiduke==DateTime.Parse("2004/10/11") ||
								dtHiduke==DateTime.Parse("2004/11/03") || dtHiduke==DateTime.Parse("2004/11/23") || dtHiduke==DateTime.Parse("2004/12/23"))
								objCell.BackColor = System.Drawing.Color.MistyRose;

							if(dtHiduke==DateTime.Parse("2004/01/01")) objCell.Text += "<font color=red>元日</font><br>";
							if(dtHiduke==DateTime.Parse("2004/01/12")) objCell.Text += "<font color=red>成人の日</font><br>";
							if(dtHiduke==DateTime.Parse("2004/02/11")) objCell.Text += "<font color=red>建国記念の日</font><br>";
							if(dtHiduke==DateTime.Parse("2004/03/20")) objCell.Text += "<font color=red>春分の日</font><br>";
							if(dtHiduke==DateTime.Parse("2004/04/29")) objCell.Text += "<font color=red>みどりの日</font><br>";
							if(dtHiduke==DateTime.Parse("2004/05/03")) objCell.Text += "<font color=red>憲法記念日</font><br>";
							if(dtHiduke==DateTime.Parse("2004/05/04")) objCell.Text += "<font color=red>国民の休日</font><br>";
							if(dtHiduke==DateTime.Parse("2004/05/05")) objCell.Text += "<font color=red>こどもの日</font><br>";
							if(dtHiduke==DateTime.Parse("2004/07/19")) objCell.Text += "<font color=red>海の日</font><br>";
							if(dtHiduke==DateTime.Parse("2004/09/20")) objCell.Text += "<font color=red>敬老の日</font><br>";
							if(dtHiduke==DateTime.Parse("2004/09/23")) objCell.Text += "<font color=red>秋分の日</font><br>";
							if(dtHiduke==DateTime.Parse("2004/10/11")) objCell.Text += "<font color=red>体育の日</font><br>";
							if(dtHiduke==DateTime.Parse("2004/11/03")) objCell.Text += "<font color=red>文化の日</font><br>";
							if(dtHiduke==DateTime.Parse("2004/11/23")) objCell.Text += "<font color=red>勤労感謝の日</font><br>";
							if(dtHiduke==DateTime.Parse("2004/12/23")) objCell.Text += "<font color=red>天皇誕生日</font><br>";
						}
						else if(dtHiduke.Year==2005)
						{
							if(dtHiduke==DateTime.Parse("2005/01/01") || dtHiduke==DateTime.Parse("2005/01/10") || dtHiduke==DateTime.Parse("2005/02/11") ||
								dtHiduke==DateTime.Parse("2005/03/20") || dtHiduke==DateTime.Parse("2005/03/21") || dtHiduke==DateTime.Parse("2005/04/29") ||
								dtHiduke==DateTime.Parse("2005/05/03") || dtHiduke==DateTime.Parse("2005/05/04") || dtHiduke==DateTime.Parse("2005/05/05") || 
								dtHiduke==DateTime.Parse("2005/07/18") ||
								dtHiduke==DateTime.Parse("2005/09/19") || dtHiduke==DateTime.Parse("2005/09/23") || dtHiduke==DateTime.Parse("2005/10/10") ||
								dtHiduke==DateTime.Parse("2005/11/03") || dtHiduke==DateTime.Parse("2005/11/23") || dtHiduke==DateTime.Parse("2005/12/23"))
								objCell.BackColor = System.Drawing.Color.MistyRose;

							if(dtHiduke==DateTime.Parse("2005/01/01")) objCell.Text += "<font color=red>元日</font><br>";
							if(dtHiduke==DateTime.Parse("2005/01/10")) objCell.Text += "<font color=red>成人の日</font><br>";
							if(dtHiduke==DateTime.Parse("2005/02/11")) objCell.Text += "<font color=red>建国記念の日</font><br>";
							if(dtHiduke==DateTime.Parse("2005/03/20")) objCell.Text += "<font color=red>春分の日</font><br>";
							if(dtHiduke==DateTime.Parse("2005/03/21")) objCell.Text += "<font color=red>振替休日</font><br>";
							if(dtHiduke==DateTime.Parse("2005/04/29")) objCell.Text += "<font color=red>みどりの日</font><br>";
							if(dtHiduke==DateTime.Parse("2005/05/03")) objCell.Text += "<font color=red>憲法記念日</font><br>";
							if(dtHiduke==DateTime.Parse("2005/05/04")) objCell.Text += "<font color=red>国民の休日</font><br>";
							if(dtHiduke==DateTime.Parse("2005/05/05")) objCell.Text += "<font color=red>こどもの日</font><br>";
							if(dtHiduke==DateTime.Parse("2005/07/18")) objCell.Text += "<font color=red>海の日</font><br>";
							if(dtHiduke==DateTime.Parse("2005/09/19")) objCell.Text += "<font color=red>敬老の日</font><br>";
							if(dtHiduke==DateTime.Parse("2005/09/23")) objCell.Text += "<font color=red>秋分の日</font><br>";
							if(dtHiduke==DateTime.Parse("2005/10/10")) objCell.Text += "<font color=red>体育の日</font><br>";
							if(dtHiduke==DateTime.Parse("2005/11/03")) objCell.Text += "<font color=red>文化の日</font><br>";
							if(dtHiduke==DateTime.Parse("2005/11/23")) objCell.Text += "<font color=red>勤労感謝の日</font><br>";
							if(dtHiduke==DateTime.Parse("2005/12/23")) objCell.Text += "<font color=red>天皇誕生日</font><br>";
						}
						else if(dtHiduke.Year==2006)
						{
							if(dtHiduke==DateTime.Parse("2006/01/01") || dtHiduke==DateTime.Parse("2006/01/02") || dtHiduke==DateTime.Parse("2006/01/09") ||
								dtHiduke==DateTime.Parse("2006/02/11") ||
								dtHiduke==DateTime.Parse("2006/03/21") || dtHiduke==DateTime.Parse("2006/04/29") || dtHiduke==DateTime.Parse("2006/05/03") ||
								dtHiduke==DateTime.Parse("2006/05/04") || dtHiduke==DateTime.Parse("2006/05/05") || dtHiduke==DateTime.Parse("2006/07/17") ||
								dtHiduke==DateTime.Parse("2006/09/18") || dtHiduke==DateTime.Parse("2006/09/23") || dtHiduke==DateTime.Parse("2006/10/09") ||
								dtHiduke==DateTime.Parse("2006/11/03") || dtHiduke==DateTime.Parse("2006/11/23") || dtHiduke==DateTime.Parse("2006/12/23"))
								objCell.BackColor = System.Drawing.Color.MistyRose;

							if(dtHiduke==DateTime.Parse("2006/01/01")) objCell.Text += "<font color=red>元日</font><br>";
							if(dtHiduke==DateTime.Parse("2006/01/02")) objCell.Text += "<font color=red>振替休日</font><br>";
							if(dtHiduke==DateTime.Parse("2006/01/09")) objCell.Text += "<font color=red>成人の日</font><br>";
							if(dtHiduke==DateTime.Parse("2006/02/11")) objCell.Text += "<font color=red>建国記念の日</font><br>";
							if(dtHiduke==DateTime.Parse("2006/03/21")) objCell.Text += "<font color=red>春分の日</font><br>";
							if(dtHiduke==DateTime.Parse("2006/04/29")) objCell.Text += "<font color=red>みどりの日</font><br>";
							if(dtHiduke==DateTime.Parse("2006/05/03")) objCell.Text += "<font color=red>憲法記念日</font><br>";
							if(dtHiduke==DateTime.Parse("2006/05/04")) objCell.Text += "<font color=red>国民の休日</font><br>";
							if(dtHiduke==DateTime.Parse("2006/05/05")) objCell.Text += "<font color=red>こどもの日</font><br>";
							if(dtHiduke==DateTime.Parse("2006/07/17")) objCell.Text += "<font color=red>海の日</font><br>";
							if(dtHiduke==DateTime.Parse("2006/09/18")) objCell.Text += "<font color=red>敬老の日</font><br>";
							if(dtHiduke==DateTime.Parse("2006/09/23")) objCell.Text += "<font color=red>秋分の日</font><br>";
							if(dtHiduke==DateTime.Parse("2006/10/09")) objCell.Text += "<font color=red>体育の日</font><br>";
							if(dtHiduke==DateTime.Parse("2006/11/03")) objCell.Text += "<font color=red>文化の日</font><br>";
							if(dtHiduke==DateTime.Parse("2006/11/23")) objCell.Text += "<font color=red>勤労感謝の日</font><br>";
							if(dtHiduke==DateTime.Parse("2006/12/23")) objCell.Text += "<font color=red>天皇誕生日</font><br>";
						}
						else if(dtHiduke.Year==2007)
						{
							if(dtHiduke==DateTime.Parse("2007/01/01") || dtHiduke==DateTime.Parse("2007/01/08") || dtHiduke==DateTime.Parse("2007/02/11") ||
								dtHiduke==DateTime.Parse("2007/02/12") ||
								dtHiduke==DateTime.Parse("2007/03/21") || dtHiduke==DateTime.Parse("2007/04/29") || dtHiduke==DateTime.Parse("2007/04/30") ||
								dtHiduke==DateTime.Parse("2007/05/03") ||dtHiduke==DateTime.Parse("2007/05/04") || dtHiduke==DateTime.Parse("2007/05/05") ||
								dtHiduke==DateTime.Parse("2007/07/16") ||
								dtHiduke==DateTime.Parse("2007/09/17") || dtHiduke==DateTime.Parse("2007/09/23") || dtHiduke==DateTime.Parse("2007/09/24") ||
								dtHiduke==DateTime.Parse("2007/10/08") ||
								dtHiduke==DateTime.Parse("2007/11/03") || dtHiduke==DateTime.Parse("2007/11/23") || dtHiduke==DateTime.Parse("2007/12/23") || 
								dtHiduke==DateTime.Parse("2007/12/24"))
								objCell.BackColor = System.Drawing.Color.MistyRose;

							if(dtHiduke==DateTime.Parse("2007/01/01")) objCell.Text += "<font color=red>元日</font><br>";
							if(dtHiduke==DateTime.Parse("2007/01/08")) objCell.Text += "<font color=red>成人の日</font><br>";
							if(dtHiduke==DateTime.Parse("2007/02/11")) objCell.Text += "<font color=red>建国記念の日</font><br>";
							if(dtHiduke==DateTime.Parse("2007/02/12")) objCell.Text += "<font color=red>振替休日</font><br>";
							if(dtHiduke==DateTime.Parse("2007/03/21")) objCell.Text += "<font color=red>春分の日</font><br>";
							if(dtHiduke==DateTime.Parse("2007/04/29")) objCell.Text += "<font color=red>昭和の日</font><br>";
							if(dtHiduke==DateTime.Parse("2007/04/30")) objCell.Text += "<font color=red>振替休日</font><br>";
							if(dtHiduke==DateTime.Parse("2007/05/03")) objCell.Text += "<font color=red>憲法記念日</font><br>";
							if(dtHiduke==DateTime.Parse("2007/05/04")) objCell.Text += "<font color=red>みどりの日</font><br>";
							if(dtHiduke==DateTime.Parse("2007/05/05")) objCell.Text += "<font color=red>こどもの日</font><br>";
							if(dtHiduke==DateTime.Parse("2007/07/16")) objCell.Text += "<font color=red>海の日</font><br>";
							if(dtHiduke==DateTime.Parse("2007/09/17")) objCell.Text += "<font color=red>敬老の日</font><br>";
							if(dtHiduke==DateTime.Parse("2007/09/23")) objCell.Text += "<font color=red>秋分の日</font><br>";
							if(dtHiduke==DateTime.Parse("2007/09/24")) objCell.Text += "<font color=red>振替休日</font><br>";
							if(dtHiduke==DateTime.Parse("2007/10/08")) objCell.Text += "<font color=red>体育の日</font><br>";
							if(dtHiduke==DateTime.Parse("2007/11/03")) objCell.Text += "<font color=red>文化の日</font><br>";
							if(dtHiduke==DateTime.Parse("2007/11/23")) objCell.Text += "<font color=red>勤労感謝の日</font><br>";
							if(dtHiduke==DateTime.Parse("2007/12/23")) objCell.Text += "<font color=red>天皇誕生日</font><br>";
							if(dtHiduke==DateTime.Parse("2007/12/24")) objCell.Text += "<font color=red>振替休日</font><br>";
						}
						else if(dtHiduke.Year==2008)
						{
							if(dtHiduke==DateTime.Parse("2008/01/01") || dtHiduke==DateTime.Parse("2008/01/14") || dtHiduke==DateTime.Parse("2008/02/11") ||
								dtHiduke==DateTime.Parse("2008/03/20") || dtHiduke==DateTime.Parse("2008/04/29") || dtHiduke==DateTime.Parse("2008/05/03") ||
								dtHiduke==DateTime.Parse("2008/05/04") || dtHiduke==DateTime.Parse("2008/05/05") || dtHiduke==DateTime.Parse("2008/05/06") || dtHiduke==DateTime.Parse("2008/07/21") ||
								dtHiduke==DateTime.Parse("2008/09/15") || dtHiduke==DateTime.Parse("2008/09/23") || dtHiduke==DateTime.Parse("2008/10/13") ||
								dtHiduke==DateTime.Parse("2008/11/03") || dtHiduke==DateTime.Parse("2008/11/23") || dtHiduke==DateTime.Parse("2008/11/24") ||
								dtHiduke==DateTime.Parse("2008/12/23"))
								objCell.BackColor = System.Drawing.Color.MistyRose;

							if(dtHiduke==DateTime.Parse("2008/01/01")) objCell.Text += "<font color=red>元日</font><br>";
							if(dtHiduke==DateTime.Parse("2008/01/14")) objCell.Text += "<font color=red>成人の日</font><br>";
							if(dtHiduke==DateTime.Parse("2008/02/11")) objCell.Text += "<font color=red>建国記念の日</font><br>";
							if(dtHiduke==DateTime.Parse("2008/03/20")) objCell.Text += "<font color=red>春分の日</font><br>";
							if(dtHiduke==DateTime.Parse("2008/04/29")) objCell.Text += "<font color=red>昭和の日</font><br>";
							if(dtHiduke==DateTime.Parse("2008/05/03")) objCell.Text += "<font color=red>憲法記念日</font><br>";
							if(dtHiduke==DateTime.Parse("2008/05/04")) objCell.Text += "<font color=red>みどりの日</font><br>";
							if(dtHiduke==DateTime.Parse("2008/05/05")) objCell.Text += "<font color=red>こどもの日</font><br>";
							if(dtHiduke==DateTime.Parse("2008/05/06")) objCell.Text += "<font color=red>振替休日</font><br>";
							if(dtHiduke==DateTime.Parse("2008/07/21")) objCell.Text += "<font color=red>海の日</font><br>";
							if(dtHiduke==DateTime.Parse("2008/09/15")) objCell.Text += "<font color=red>敬老の日</font><br>";
							if(dtHiduke==DateTime.Parse("2008/09/23")) objCell.Text += "<font color=red>秋分の日</font><br>";
							if(dtHiduke==DateTime.Parse("2008/10/13")) objCell.Text += "<font color=red>体育の日</font><br>";
							if(dtHiduke==DateTime.Parse("2008/11/03")) objCell.Text += "<font color=red>文化の日</font><br>";
							if(dtHiduke==DateTime.Parse("2008/11/23")) objCell.Text += "<font color=red>勤労感謝の日</font><br>";
							if(dtHiduke==DateTime.Parse("2008/11/24")) objCell.Text += "<font color=red>振替休日</font><br>";
							if(dtHiduke==DateTime.Parse("2008/12/23")) objCell.Text += "<font color=red>天皇誕生日</font><br>";
						}
						else if(dtHiduke.Year==2009)
						{
							if(dtHiduke==DateTime.Parse("2009/01/01") || dtHiduke==DateTime.Parse("2009/01/12") || dtHiduke==DateTime.Parse("2009/02/11") ||
								dtHiduke==DateTime.Parse("2009/03/20") || dtHiduke==DateTime.Parse("2009/04/29") || dtHiduke==DateTime.Parse("2009/05/03") ||
								dtHiduke==DateTime.Parse("2009/05/04") || dtHiduke==DateTime.Parse("2009/05/05") || dtHiduke==DateTime.Parse("2009/05/06") || dtHiduke==DateTime.Parse("2009/07/20") ||
								dtHiduke==DateTime.Parse("2009/09/21") ||dtHiduke==DateTime.Parse("2009/09/22") || dtHiduke==DateTime.Parse("2009/09/23") || 
								dtHiduke==DateTime.Parse("2009/10/12") ||
								dtHiduke==DateTime.Parse("2009/11/03") || dtHiduke==DateTime.Parse("2009/11/23") || dtHiduke==DateTime.Parse("2009/12/23"))
								objCell.BackColor = System.Drawing.Color.MistyRose;

							if(dtHiduke==DateTime.Parse("2009/01/01")) objCell.Text += "<font color=red>元日</font><br>";
							if(dtHiduke==DateTime.Parse("2009/01/12")) objCell.Text += "<font color=red>成人の日</font><br>";
							if(dtHiduke==DateTime.Parse("2009/02/11")) objCell.Text += "<font color=red>建国記念の日</font><br>";
							if(dtHiduke==DateTime.Parse("2009/03/20")) objCell.Text += "<font color=red>春分の日</font><br>";
							if(dtHiduke==DateTime.Parse("2009/04/29")) objCell.Text += "<font color=red>昭和の日</font><br>";
							if(dtHiduke==DateTime.Parse("2009/05/03")) objCell.Text += "<font color=red>憲法記念日</font><br>";
							if(dtHiduke==DateTime.Parse("2009/05/04")) objCell.Text += "<font color=red>みどりの日</font><br>";
							if(dtHiduke==DateTime.Parse("2009/05/05")) objCell.Text += "<font color=red>こどもの日</font><br>";
							if(dtHiduke==DateTime.Parse("2009/05/06")) objCell.Text += "<font color=red>振替休日</font><br>";
							if(dtHiduke==DateTime.Parse("2009/07/20")) objCell.Text += "<font color=red>海の日</font><br>";
							if(dtHiduke==DateTime.Parse("2009/09/21")) objCell.Text += "<font color=red>敬老の日</font><br>";
							if(dtHiduke==DateTime.Parse("2009/09/22")) objCell.Text += "<font color=red>国民の休日</font><br>";
							if(dtHiduke==DateTime.Parse("2009/09/23")) objCell.Text += "<font color=red>秋分の日</font><br>";
							if(dtHiduke==DateTime.Parse("2009/10/12")) objCell.Text += "<font color=red>体育の日</font><br>";
							if(dtHiduke==DateTime.Parse("2009/11/03")) objCell.Text += "<font color=red>文化の日</font><br>";
							if(dtHiduke==DateTime.Parse("2009/11/23")) objCell.Text += "<font color=red>勤労感謝の日</font><br>";
							if(dtHiduke==DateTime.Parse("2009/12/23")) objCell.Text += "<font color=red>天皇誕生日</font><br>";
						}					
						else if(dtHiduke.Year==2010)
						{
							if(dtHiduke==DateTime.Parse("2010/01/01") || dtHiduke==DateTime.Parse("2010/01/11") || dtHiduke==DateTime.Parse("2010/02/11") ||
								dtHiduke==DateTime.Parse("2010/03/21") || dtHiduke==DateTime.Parse("2010/03/22") || dtHiduke==DateTime.Parse("2010/04/29") ||
								dtHiduke==DateTime.Parse("2010/05/03") || dtHiduke==DateTime.Parse("2010/05/04") || dtHiduke==DateTime.Parse("2010/05/05") ||
								dtHiduke==DateTime.Parse("2010/07/19") || dtHiduke==DateTime.Parse("2010/09/20") ||
								dtHiduke==DateTime.Parse("2010/09/23") || dtHiduke==DateTime.Parse("2010/10/11") ||
								dtHiduke==DateTime.Parse("2010/11/03") || dtHiduke==DateTime.Parse("2010/11/23") || dtHiduke==DateTime.Parse("2010/12/23"))
								objCell.BackColor = System.Drawing.Color.MistyRose;

							if(dtHiduke==DateTime.Parse("2010/01/01")) objCell.Text += "<font color=red>元日</font><br>";
							if(dtHiduke==DateTime.Parse("2010/01/11")) objCell.Text += "<font color=red>成人の日</font><br>";
							if(dtHiduke==DateTime.Parse("2010/02/11")) objCell.Text += "<font color=red>建国記念の日</font><br>";
							if(dtHiduke==DateTime.Parse("2010/03/21")) objCell.Text += "<font color=red>春分の日</font><br>";
							if(dtHiduke==DateTime.Parse("2010/03/22")) objCell.Text += "<font color=red>振替休日</font><br>";
							if(dtHiduke==DateTime.Parse("2010/04/29")) objCell.Text += "<font color=red>昭和の日</font><br>";							
							if(dtHiduke==DateTime.Parse("2010/05/03")) objCell.Text += "<font color=red>憲法記念日</font><br>";
							if(dtHiduke==DateTime.Parse("2010/05/04")) objCell.Text += "<font color=red>みどりの日</font><br>";
							if(dtHiduke==DateTime.Parse("2010/05/05")) objCell.Text += "<font color=red>こどもの日</font><br>";
							if(dtHiduke==DateTime.Parse("2010/07/19")) objCell.Text += "<font color=red>海の日</font><br>";
							if(dtHiduke==DateTime.Parse("2010/09/20")) objCell.Text += "<font color=red>敬老の日</font><br>";
							if(dtHiduke==DateTime.Parse("2010/09/23")) objCell.Text += "<font color=red>秋分の日</font><br>";
							if(dtHiduke==DateTime.Parse("2010/10/11")) objCell.Text += "<font color=red>体育の日</font><br>";
							if(dtHiduke==DateTime.Parse("2010/11/03")) objCell.Text += "<font color=red>文化の日</font><br>";
							if(dtHiduke==DateTime.Parse("2010/11/23")) objCell.Text += "<font color=red>勤労感謝の日</font><br>";
							if(dtHiduke==DateTime.Parse("2010/12/23")) objCell.Text += "<font color=red>天皇誕生日</font><br>";
						}

						objRow.Cells.Add(objCell);
						dtHiduke=dtHiduke.AddDays(1);
					}
					// The name is repeated at the right end so that it can be seen next to both
					// halves of a wide row.
					objCell = new TableCell();
					objCell.Height = 40;
					objCell.Width = 90;
					objCell.RowSpan = 2;
					objCell.VerticalAlign = VerticalAlign.Top;
					objCell.Text = "<a href=\"schedulemember.aspx?user=" + alGroupMemberID[k].ToString() + "\">" + alGroupMemberName[k].ToString() + "</a>";
					objRow.Cells.Add(objCell);
					Table2.Rows.Add(objRow);

					objRow = new TableRow();  
					objRow.BackColor=Color.LightYellow;
					Table2.Rows.Add(objRow);
				}

				// With henni in the query, the link for the week now shown is left unset, and
				// previous/next move by 7 from the current offset. Without henni the offset is 0,
				// so previous and next are fixed at -7 and 7.
				if(Request.QueryString["henni"] != null)
				{
					if(intHenni != 0)	HyperLink1.NavigateUrl="schedulegroup.aspx?group="+strGroupID+"&setubigroup="+strSetubiGroupID+ "&setubi=" + strSetubiID;
					if(intHenni != -7)	HyperLink4.NavigateUrl="schedulegroup.aspx?henni=-7&group="+strGroupID+"&setubigroup="+strSetubiGroupID+ "&setubi=" + strSetubiID;
					if(intHenni != 7)	HyperLink5.NavigateUrl="schedulegroup.aspx?henni=7&group="+strGroupID+"&setubigroup="+strSetubiGroupID+ "&setubi=" + strSetubiID;
					if(intHenni != 14)	HyperLink6.NavigateUrl="schedulegroup.aspx?henni=14&group="+strGroupID+"&setubigroup="+strSetubiGroupID+ "&setubi=" + strSetubiID;
					HyperLink2.NavigateUrl="schedulegroup.aspx?henni=" + (intHenni - 7) + "&group=" + strGroupID+"&setubigroup="+strSetubiGroupID+ "&setubi=" + strSetubiID;
					HyperLink3.NavigateUrl="schedulegroup.aspx?henni=" + (intHenni + 7) + "&group=" + strGroupID+"&setubigroup="+strSetubiGroupID+ "&setubi=" + strSetubiID;
				}
				else
				{
					HyperLink4.NavigateUrl="schedulegroup.aspx?henni=-7&group="+strGroupID+"&setubigroup="+strSetubiGroupID+ "&setubi=" + strSetubiID;
					HyperLink5.NavigateUrl="schedulegroup.aspx?henni=7&group="+strGroupID+"&setubigroup="+strSetubiGroupID+ "&setubi=" + strSetubiID;
					HyperLink6.NavigateUrl="schedulegroup.aspx?henni=14&group="+strGroupID+"&setubigroup="+strSetubiGroupID+ "&setubi=" + strSetubiID;
					HyperLink2.NavigateUrl="schedulegroup.aspx?henni=-7&group=" + strGroupID + "&setubigroup="+strSetubiGroupID+ "&setubi=" + strSetubiID;
					HyperLink3.NavigateUrl="schedulegroup.aspx?henni=7&group=" + strGroupID+"&setubigroup="+strSetubiGroupID+ "&setubi=" + strSetubiID;
				}

				// Entries are added to the cells built above, and their row is found from the
				// member index: member k's day cells are in row 2k+1 and its block row is 2k+2.
				string strHyoujiLink;
				for(int k=0; k<alGroupMemberID.Count; k++)
				{
					//1単位の予定を取得
					objCommand = new SqlCommand("SELECT * FROM [tb_Schedule1_" + alGroupMemberID[k].ToString().Replace("]", "]]") + "] WHERE StartDateTime >= '" + dtSaisyo.ToString("yyyy/MM/dd") + "' AND StartDateTime < '" + dtSaigo.AddDays(1).ToString("yyyy/MM/dd") + "' ORDER BY StartDateTime", objSqlConnect );
					objReader = objCommand.ExecuteReader();

					while( objReader.Read() )
					{
						// Column 0 is the ItemNo, the key used in the delete link, which returns
						// to the same week and selections.
						strHyoujiLink="<a href=\"schedulegroup.aspx?del=schedule1&user=" + alGroupMemberID[k] + "&key=" + objReader.GetInt32(0) + "&henni=" + intHenni + "&group=" + strGroupID
							+ "&setubigroup=" + strSetubiGroupID + "&setubi=" + strSetubiID + "\" style=\"color:SkyBlue;text-decoration:none;\"><font size=1>●</font></a>";

						string strBikou="";
						// A non-empty detail column becomes an icon whose tooltip holds the
						// HTML-encoded text.
						if(objReader.GetString(5)!="")strBikou="<img src=\"moreinfo.gif\" alt=\""+HttpUtility.HtmlEncode(objReader.GetString(5))+"\">";

						// The start time of the entry is compared with each day's [start, next
						// start) range, so an entry lands in at most one column.
						for(int i=0; i<14; i++)
						{
							if(objReader.GetDateTime(1)>=dtSaisyo.AddDays(i) && objReader.GetDateTime(1)<dtSaisyo.AddDays(i+1))
							{
								Table2.Rows[(k*2)+1].Cells[i+1].Text += strHyoujiLink + objReader.GetString(3);
							
								// When the private flag is "1", other members see only the word
								// 非公開 in place of the title; the signed-in user's own row (k == 0)
								// always shows the title.
								if(objReader.GetString(6)=="1" && k!=0)Table2.Rows[(k*2)+1].Cells[i+1].Text += "非公開";
								else Table2.Rows[(k*2)+1].Cells[i+1].Text += HttpUtility.HtmlEncode(objReader.GetString(4)) + strBikou;
							
								Table2.Rows[(k*2)+1].Cells[i+1].Text +="<br>";
							}
						}	
					}
					objReader.Close();

					//拘束時間の予定を取得
					objCommand = new SqlCommand("SELECT * FROM [tb_Schedule2_" + alGroupMemberID[k].ToString().Replace("]", "]]") + "] WHERE Hiniti >= '" + dtSaisyo.ToString("yyyy/MM/dd") + "' AND Hiniti < '" + dtSaigo.AddDays(1).ToString("yyyy/MM/dd") + "' ORDER BY Hiniti", objSqlConnect );
					objReader = objCommand.ExecuteReader();

					while( objReader.Read() )
					{
						// The key is the start date, so the delete removes the whole block.
						string strHyoujiLink2="<a href=\"schedulegroup.aspx?del=schedule2&user=" + alGroupMemberID[k] + "&key=" + objReader.GetDateTime(1).ToString("yyyy/MM/dd") + "&henni=" + intHenni + "&group=" + strGroupID
							+ "&setubigroup=" + strSetubiGroupID + "&setubi=" + strSetubiID + "\" style=\"color:SkyBlue;text-decoration:none;\"><font size=1>●</font></a>";
						string strBikou2="";
						if(objReader.GetString(3)!="")strBikou2="<img src=\"moreinfo.gif\" alt=\""+HttpUtility.HtmlEncode(objReader.GetString(3))+"\">";
						
						for(int i=0; i<14; i++)
						{
							if(objReader.GetDateTime(0)>=dtSaisyo.AddDays(i) && objReader.GetDateTime(0)<dtSaisyo.AddDays(i+1))
							{
								// A new cell in the block row begins on the block's first day, or
								// in column 1 when the block started before the window; each
								// following day widens the last cell instead. Example: a block
								// over columns 3 to 5 adds one cell at column 3, then raises its
								// ColumnSpan to 2 and then to 3.
								if(objReader.GetDateTime(0).Equals(objReader.GetDateTime(1)) || i==0)
								{
									//始まりの日 or 週のはじめの場合
									Table2.Rows[(k*2)+1].Cells[i+1].RowSpan = 1;
									TableCell objCell2 = new TableCell();
									objCell2.Text = strHyoujiLink2 + HttpUtility.HtmlEncode(objReader.GetString(2)) + strBikou2 + "<br>";
									objCell2.ColumnSpan = 1;
									Table2.Rows[(k*2)+2].Cells.Add(objCell2);
								}
								else
								{
									Table2.Rows[(k*2)+1].Cells[i+1].RowSpan = 1;
									// This extends whichever cell was added last, which relies on
									// the rows coming back ordered by Hiniti with each block's
									// days next to each other.
									Table2.Rows[(k*2)+2].Cells[Table2.Rows[(k*2)+2].Cells.Count-1].ColumnSpan += 1;
								}
							}
						}
					}
					objReader.Close();
				}
			} //end using

			// With many members the header row is copied in so that dates stay visible. Example: 7
			// members give 15 rows, intTesuu is (15-1)/10 = 1, and one copy goes in at index 11,
			// after the first five members' ten rows.
			if(Table2.Rows.Count>=11)
			{
				//不要な上部ヘッダーを複写して、10行ごとに挿入
				int intTesuu=(Table2.Rows.Count-1)/10;

				for(int l=1; l<=intTesuu; l++)
				{
					TableRow objRow = new TableRow();  
					foreach(TableCell objCella in Table2.Rows[0].Cells)
					{
						TableCell objCell = new TableCell();
						objCell.Text = objCella.Text;
						objCell.BackColor = objCella.BackColor;
						objCell.Width = objCella.Width;
						objCell.Height = objCella.Height;
						objRow.Cells.Add(objCell);	
					}
					objRow.HorizontalAlign=HorizontalAlign.Center;
					// Each earlier insert shifts the later rows by one, so index l*11 allows for
					// the headers already added.
					Table2.Rows.AddAt(l*11,objRow);
				}
			}			
		}


		/// <summary>
		/// Adds an entry for the member chosen in DropDownList12. The "単" repeat choice stores a
		/// single entry in tb_Schedule1; a number stores a block of that many days in tb_Schedule2.
		/// It runs before PreRender, so the new entry shows in this same response.
		/// </summary>
		private void Button1_Click(object sender, System.EventArgs e)
		{
			using (SqlConnection objSqlConnect = new SqlConnection(strDBConnect))
			{
				objSqlConnect.Open();
				SqlCommand objCommand;
				SqlDataReader objReader;

				// Year, month and day item values are joined with "/". The block branch parses
				// this with ParseExact "yyyy/MM/dd", so the values there must be zero-padded.
				string strHiniti = DropDownList1.SelectedItem.Value.ToString() + "/" + DropDownList2.SelectedItem.Value.ToString() + "/" + DropDownList3.SelectedItem.Value.ToString();  
				string strFrom = DropDownList4.SelectedItem.Value.ToString() + ":" + DropDownList5.SelectedItem.Value.ToString();
				string strTo = DropDownList6.SelectedItem.Value.ToString() + ":" + DropDownList7.SelectedItem.Value.ToString();
				string strStart = strHiniti;
				string strEnd = strHiniti;
				string strTime = "";

				string strKurikaesi = DropDownList10.SelectedItem.Value.ToString();
				string strDaimei = TextBox1.Text;
				string strSyousai = TextBox2.Text;
				string strHikoukai="0";

				// Without a start hour, strStart and strEnd stay as the bare date and strTime
				// stays empty. With a start but no end, strEnd stays as the bare date.
				if(strKurikaesi.Equals("単"))
				{
					if(DropDownList4.SelectedItem.Value.ToString() != "--")
					{
						//開始時間が設定されていた場合は表示用文字列に時間を表示させる
						strTime=strFrom;						
						strStart = strStart + " " + strFrom + ":00";

						//終了時間も設定されていて、尚且つ始まりより終わりの時間が後なら終了時間を表示用文字列に
						if(DropDownList6.SelectedItem.Value.ToString() != "--")
						{
							strEnd = strEnd + " " + strTo + ":00";
							
							DateTime dtStart=DateTime.Parse(strStart);
							DateTime dtEnd=DateTime.Parse(strEnd);

							// The end is shown only when it comes after the start, for example
							// "09:00-10:30"; otherwise only the start time is stored for display.
							if(dtStart < dtEnd)
							strTime = strTime + "-"+ strTo;
						}
					}
 
					// Both lists were filled in the same order by the previous render, so the
					// index of the chosen name gives the matching member ID in DropDownList14.
					string strSQL="INSERT [tb_Schedule1_" + DropDownList14.Items[DropDownList12.SelectedIndex].ToString().Replace("]", "]]")
						+ "] VALUES(@start,@end,@time,@daimei,@syousai,@hikoukai)";
					//クエリ実行
					objCommand = new SqlCommand(strSQL, objSqlConnect);
					objCommand.Parameters.Add("@start", SqlDbType.NVarChar).Value = strStart;
					objCommand.Parameters.Add("@end", SqlDbType.NVarChar).Value = strEnd;
					objCommand.Parameters.Add("@time", SqlDbType.NVarChar).Value = strTime;
					objCommand.Parameters.Add("@daimei", SqlDbType.NVarChar).Value = strDaimei;
					objCommand.Parameters.Add("@syousai", SqlDbType.NVarChar).Value = strSyousai;
					objCommand.Parameters.Add("@hikoukai", SqlDbType.NVarChar).Value = strHikoukai;
					objCommand.ExecuteNonQuery();
				}
				else
				{
					int intKikan=int.Parse(strKurikaesi);
					// Example: a start day and a count of 3 give an end date 3 days later, and the
					// count below covers the start day and the next two, with the end date
					// excluded.
					string strEndDate =DateTime.Parse(strHiniti).AddDays(intKikan).ToString("yyyy/MM/dd");

					//最初の日の被らない予定を入力
					objCommand = new SqlCommand("SELECT COUNT(*) FROM [tb_Schedule2_" + DropDownList14.Items[DropDownList12.SelectedIndex].ToString().Replace("]", "]]") 
						+ "] WHERE Hiniti >= @hiniti AND Hiniti < @enddate "  , objSqlConnect);
					objCommand.Parameters.Add("@hiniti", SqlDbType.NVarChar).Value = strHiniti;
					objCommand.Parameters.Add("@enddate", SqlDbType.NVarChar).Value = strEndDate;
					objReader = objCommand.ExecuteReader();
					objReader.Read();

					int intBlank=objReader.GetInt32(0);

					objReader.Close();
					
					// The block is written only if none of its days already holds a block;
					// otherwise nothing is stored.
					if(intBlank == 0){
						string strSQL="INSERT [tb_Schedule2_" + DropDownList14.Items[DropDownList12.SelectedIndex].ToString().Replace("]", "]]")
							+ "] VALUES(@hiniti,@hiniti,@daimei,@syousai) ";
						objCommand = new SqlCommand("", objSqlConnect);

						//２日目以降の被らない予定を入力
						for(int i=1; i<intKikan; i++)
						{
							strSQL+="INSERT [tb_Schedule2_" + DropDownList14.Items[DropDownList12.SelectedIndex].ToString().Replace("]", "]]")
								+ "] VALUES(@day" + i + ",@hiniti,@daimei,@syousai) ";
							// Example: with intKikan 3 the loop adds @day1 and @day2 for the next
							// two days, so three rows are inserted in one batch, all with the same
							// start date.
							objCommand.Parameters.Add("@day" + i, SqlDbType.NVarChar).Value = DateTime.ParseExact(strHiniti, "yyyy/MM/dd", null).AddDays(i).ToString("yyyy/MM/dd");
						}
						objCommand.CommandText = strSQL;
						objCommand.Parameters.Add("@hiniti", SqlDbType.NVarChar).Value = strHiniti;
						objCommand.Parameters.Add("@daimei", SqlDbType.NVarChar).Value = strDaimei;
						objCommand.Parameters.Add("@syousai", SqlDbType.NVarChar).Value = strSyousai;
						objCommand.ExecuteNonQuery();
					}
				}
			} //end using
		}

		/// <summary>
		/// Empty on purpose: the new group selection is read in Page_Load on postback and applied
		/// when the grid is built.
		/// </summary>
		private void DropDownList11_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Empty: the equipment selection is also read in Page_Load on postback.
		/// </summary>
		private void DropDownList8_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		private void Button2_Click(object sender, System.EventArgs e)
		{
		}
	}
}
