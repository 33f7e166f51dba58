/*
 * Renders an address-book page from SQL Server, logging in with the ID and password held in the
 * session. It lists tb_Address rows in Table2, filtered either by the kana row that Furigana
 * starts with (taken from the gyou query string) or by the company chosen in DropDownList1.
 * Page_Load only gathers session values and, on postback, the chosen company into strSyamei. All
 * database work happens afterwards in address_PreRender, which relies on that value already being
 * set. Each listed name links to addressdel.aspx with the row's integer key, and a header row is
 * inserted last, its trailing captions read from tb_AddressSettei.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Data.SqlClient;

namespace groupware
{
	/// <summary>
	/// address の概要の説明です。
	/// </summary>
	public class address : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DropDownList DropDownList1;
		protected System.Web.UI.WebControls.Table Table2;
		protected System.Web.UI.WebControls.HyperLink HyperLink2;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.HyperLink HyperLink3;
		protected System.Web.UI.WebControls.HyperLink HyperLink4;
		protected System.Web.UI.WebControls.HyperLink HyperLink5;
		protected System.Web.UI.WebControls.HyperLink HyperLink6;
		protected System.Web.UI.WebControls.HyperLink HyperLink7;
		protected System.Web.UI.WebControls.HyperLink HyperLink8;
		protected System.Web.UI.WebControls.HyperLink HyperLink9;
		protected System.Web.UI.WebControls.HyperLink HyperLink10;
		protected System.Web.UI.WebControls.HyperLink HyperLink11;
		protected System.Web.UI.WebControls.HyperLink HyperLink12;
		protected System.Web.UI.WebControls.HyperLink HyperLink13;
		protected System.Web.UI.WebControls.HyperLink HyperLink14;

		protected System.Web.UI.WebControls.HyperLink HyperLink1;
		/// <summary>
		/// Filled in Page_Load and read when address_PreRender opens its connection, so it is empty
		/// until the page has loaded.
		/// </summary>
		public string strDBConnect = "";
		public string strUserID = "";
		public string strUserName = "";

		/// <summary>
		/// Company used to filter the listing; the value "会社別" means no company filter, and the
		/// kana-row mode driven by gyou is used instead.
		/// </summary>
		public string strSyamei = "";
		ArrayList alGroupMemberID = new ArrayList();
		ArrayList alGroupMemberName = new ArrayList();
		/// <summary>
		/// Scratch row and cell shared by every table-building step; each step assigns a fresh
		/// instance before filling it, so rows already added are not altered.
		/// </summary>
		TableRow r = new TableRow();
		TableCell c = new TableCell();

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Session ID and Pass become the SQL login; setting them through the builder's indexer
			// lets it quote the values rather than pasting them into the string.
			strDBConnect = new SqlConnectionStringBuilder("server=localhost;database=Groupware") { ["User ID"] = Session["ID"], ["Password"] = Session["Pass"] }.ConnectionString ;
			strUserID = (string) Session["ID"] ;
			strUserName = (string) Session["Name"] ;
			if( IsPostBack )
			{
				// ListItem.ToString returns the item's text, so strSyamei holds the company name
				// shown, or "会社別" for the first entry.
				strSyamei = DropDownList1.SelectedItem.ToString();
			}
			
		}

		#region Web フォーム デザイナで生成されたコード
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN : この呼び出しは、ASP.NET Web フォーム デザイナで必要です。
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
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.address_PreRender);
		}
		#endregion

		private void address_PreRender(object sender, System.EventArgs e)
		{
			using( SqlConnection sqlcon = new SqlConnection( strDBConnect ) )
			{
				sqlcon.Open() ;

				int i = 0;

				SqlCommand sqlcom = new SqlCommand( "" , sqlcon ) ;

				SqlDataReader sdr ;

				// An empty list means the choices have not been built yet; when the list already
				// has items, this step is skipped and strSyamei keeps the value set in Page_Load.
				if( DropDownList1.Items.Count == 0 )
				{
					DropDownList1.Items.Add("会社別");
					// On this first build nothing has been selected, so the page starts in
					// kana-row mode.
					strSyamei = "会社別";

					// GROUP BY yields one entry per distinct company, in sorted order, after the
					// "会社別" entry.
					sqlcom = new SqlCommand("SELECT Syamei FROM tb_Address GROUP BY Syamei ORDER BY Syamei "  , sqlcon) ;
					
					sdr = sqlcom.ExecuteReader();
					while(sdr.Read())
					{
						DropDownList1.Items.Add(sdr.GetString(0));
					}
				
					sdr.Close();
				}

				if( strSyamei == "会社別" )
				{
					// Each gyou value selects rows whose Furigana begins with a hiragana of that
					// kana row, e.g. gyou=ka matches a reading starting with こ; "zen" takes every
					// row.
					if( Request.QueryString["gyou"] == "zen" )
					{
						sqlcom = new SqlCommand("SELECT * FROM tb_Address"  , sqlcon) ;
					}
					else if( Request.QueryString["gyou"] == "a" )
					{
						sqlcom = new SqlCommand("SELECT * FROM tb_Address WHERE Furigana LIKE 'あ%' OR Furigana LIKE 'い%' OR Furigana LIKE 'う%' OR Furigana LIKE 'え%' OR Furigana LIKE 'お%' "  , sqlcon) ;
					}
					else if( Request.QueryString["gyou"] == "ka" )
					{
						sqlcom = new SqlCommand("SELECT * FROM tb_Address WHERE Furigana LIKE 'か%' OR Furigana LIKE 'き%' OR Furigana LIKE 'く%' OR Furigana LIKE 'け%' OR Furigana LIKE 'こ%' "  , sqlcon) ;
					}
					else if( Request.QueryString["gyou"] == "sa" )
					{
						sqlcom = new SqlCommand("SELECT * FROM tb_Address WHERE Furigana LIKE 'さ%' OR Furigana LIKE 'し%' OR Furigana LIKE 'す%' OR Furigana LIKE 'せ%' OR Furigana LIKE 'そ%' "  , sqlcon) ;
					}
					else if( Request.QueryString["gyou"] == "ta" )
					{
						sqlcom = new SqlCommand("SELECT * FROM tb_Address WHERE Furigana LIKE 'た%' OR Furigana LIKE 'ち%' OR Furigana LIKE 'つ%' OR Furigana LIKE 'て%' OR Furigana LIKE 'と%' "  , sqlcon) ;
					}
					else if( Request.QueryString["gyou"] == "na" )
					{
						sqlcom = new SqlCommand("SELECT * FROM tb_Address WHERE Furigana LIKE 'な%' OR Furigana LIKE 'に%' OR Furigana LIKE 'ぬ%' OR Furigana LIKE 'ね%' OR Furigana LIKE 'の%' "  , sqlcon) ;
					}
					else if( Request.QueryString["gyou"] == "ha" )
					{
						sqlcom = new SqlCommand("SELECT * FROM tb_Address WHERE Furigana LIKE 'は%' OR Furigana LIKE 'ひ%' OR Furigana LIKE 'ふ%' OR Furigana LIKE 'へ%' OR Furigana LIKE 'ほ%' "  , sqlcon) ;
					}
					else if( Request.QueryString["gyou"] == "ma" )
					{
						sqlcom = new SqlCommand("SELECT * FROM tb_Address WHERE Furigana LIKE 'ま%' OR Furigana LIKE 'み%' OR Furigana LIKE 'む%' OR Furigana LIKE 'め%' OR Furigana LIKE 'も%' "  , sqlcon) ;
					}
					else if( Request.QueryString["gyou"] == "ya" )
					{
						// The ya row lists only three kana.
						sqlcom = new SqlCommand("SELECT * FROM tb_Address WHERE Furigana LIKE 'や%' OR Furigana LIKE 'ゆ%' OR Furigana LIKE 'よ%' "  , sqlcon) ;
					}
					else if( Request.QueryString["gyou"] == "ra" )
					{
						sqlcom = new SqlCommand("SELECT * FROM tb_Address WHERE Furigana LIKE 'ら%' OR Furigana LIKE 'り%' OR Furigana LIKE 'る%' OR Furigana LIKE 'れ%' OR Furigana LIKE 'ろ%' "  , sqlcon) ;
					}
					else if( Request.QueryString["gyou"] == "wa" )
					{
						sqlcom = new SqlCommand("SELECT * FROM tb_Address WHERE Furigana LIKE 'わ%' OR Furigana LIKE 'ゐ%' OR Furigana LIKE 'ゑ%' OR Furigana LIKE 'を%' OR Furigana LIKE 'ん%' "  , sqlcon) ;
					}
					else if( Request.QueryString["gyou"] == "hoka" )
					{
						// Rows whose Furigana starts with none of the kana above; under SQL rules
						// a NULL Furigana fails NOT LIKE as well, so such rows appear in no group.
						sqlcom = new SqlCommand("SELECT * FROM tb_Address WHERE Furigana NOT LIKE 'あ%' AND Furigana NOT LIKE 'い%' AND Furigana NOT LIKE 'う%' AND Furigana NOT LIKE 'え%' AND Furigana NOT LIKE 'お%' AND Furigana NOT LIKE 'か%' AND Furigana NOT LIKE 'き%' AND Furigana NOT LIKE 'く%' AND Furigana NOT LIKE 'け%' AND Furigana NOT LIKE 'こ%' AND Furigana NOT LIKE 'さ%' AND Furigana NOT LIKE 'し%' AND Furigana NOT LIKE 'す%' AND Furigana NOT LIKE 'せ%' AND Furigana NOT LIKE 'そ%' AND Furigana NOT LIKE 'た%' AND Furigana NOT LIKE 'ち%' AND Furigana NOT LIKE 'つ%' AND Furigana NOT LIKE 'て%' AND Furigana NOT LIKE 'と%' AND Furigana NOT LIKE 'な%' AND Furigana NOT LIKE 'に%' AND Furigana NOT LIKE 'ぬ%' AND Furigana NOT LIKE 'ね%' AND Furigana NOT LIKE 'の%' AND Furigana NOT LIKE 'は%' AND Furigana NOT LIKE 'ひ%' AND Furigana NOT LIKE 'ふ%' AND Furigana NOT LIKE 'へ%' AND Furigana NOT LIKE 'ほ%' AND Furigana NOT LIKE 'ま%' AND Furigana NOT LIKE 'み%' AND Furigana NOT LIKE 'む%' AND Furigana NOT LIKE 'め%' AND Furigana NOT LIKE 'も%' AND Furigana NOT LIKE 'や%' AND Furigana NOT LIKE 'ゆ%' AND Furigana NOT LIKE 'よ%' AND Furigana NOT LIKE 'ら%' AND Furigana NOT LIKE 'り%' AND Furigana NOT LIKE 'る%' AND Furigana NOT LIKE 'れ%' AND Furigana NOT LIKE 'ろ%' AND Furigana NOT LIKE 'わ%' AND Furigana NOT LIKE 'ゐ%' AND Furigana NOT LIKE 'ゑ%' AND Furigana NOT LIKE 'を%' AND Furigana NOT LIKE 'ん%' "  , sqlcon) ;
					}

					// Without gyou no address rows are listed; the page shows only the header and
					// the links.
					if( Request.QueryString["gyou"] != null )
					{
						sdr = sqlcom.ExecuteReader();
						while(sdr.Read())
						{
							r = new TableRow();

							// Counts rows already in Table2 before the header is inserted, so
							// every second data row is shaded.
							if( Table2.Rows.Count % 2 == 1 )
							r.BackColor = System.Drawing.Color.WhiteSmoke;

							c = new TableCell();
							// Column 0 is read as an int for the delete link and column 1 is the
							// encoded display name.
							c.Text = "<a href=\"addressdel.aspx?id=" + sdr.GetInt32(0).ToString() + "\">" + Server.HtmlEncode(sdr.GetString(1)) + "</a>";
							r.Cells.Add(c);

							// Copies columns 2 through 16, giving 15 more cells per row; GetString
							// throws if any of them is NULL or not a string.
							for( i = 2 ; i < 17 ; i++ )
							{
								c = new TableCell();
								c.Text = Server.HtmlEncode(sdr.GetString(i));
								r.Cells.Add(c);
							}

							Table2.Rows.Add(r);
						}
					
						sdr.Close();
					}
				}
				else
				{
					// The company name goes in as a parameter, not into the SQL text.
					sqlcom = new SqlCommand("SELECT * FROM tb_Address WHERE Syamei = @Syamei "  , sqlcon) ;
					sqlcom.Parameters.Add(new SqlParameter("@Syamei", strSyamei));

					sdr = sqlcom.ExecuteReader();
					while(sdr.Read())
					{
						r = new TableRow();

						if( Table2.Rows.Count % 2 == 1 )
							r.BackColor = System.Drawing.Color.WhiteSmoke;

						c = new TableCell();
						c.Text = "<a href=\"addressdel.aspx?id=" + sdr.GetInt32(0).ToString() + "\">" + Server.HtmlEncode(sdr.GetString(1)) + "</a>";
						r.Cells.Add(c);

						for( i = 2 ; i < 17 ; i++ )
						{
							c = new TableCell();
							c.Text = Server.HtmlEncode(sdr.GetString(i));
							r.Cells.Add(c);
						}

						Table2.Rows.Add(r);
					}
				
					sdr.Close();
				}

				// A link gets its URL unless its kana row is the one being shown in kana-row mode;
				// for gyou=ka with "会社別", HyperLink4 keeps whatever URL it already had.
				if( (Request.QueryString["gyou"] != "a") || (strSyamei != "会社別")  )
				{
					HyperLink3.NavigateUrl = "address.aspx?gyou=a";
				}
				if( (Request.QueryString["gyou"] != "ka") || (strSyamei != "会社別")  )
				{
					HyperLink4.NavigateUrl = "address.aspx?gyou=ka";
				}
				if( (Request.QueryString["gyou"] != "sa") || (strSyamei != "会社別")  )
				{
					HyperLink5.NavigateUrl = "address.aspx?gyou=sa";
				}
				if( (Request.QueryString["gyou"] != "ta") || (strSyamei != "会社別")  )
				{
					HyperLink6.NavigateUrl = "address.aspx?gyou=ta";
				}
				if( (Request.QueryString["gyou"] != "na") || (strSyamei != "会社別")  )
				{
					HyperLink7.NavigateUrl = "address.aspx?gyou=na";
				}
				if( (Request.QueryString["gyou"] != "ha") || (strSyamei != "会社別")  )
				{
					HyperLink8.NavigateUrl = "address.aspx?gyou=ha";
				}
				if( (Request.QueryString["gyou"] != "ma") || (strSyamei != "会社別")  )
				{
					HyperLink9.NavigateUrl = "address.aspx?gyou=ma";
				}
				if( (Request.QueryString["gyou"] != "ya") || (strSyamei != "会社別")  )
				{
					HyperLink10.NavigateUrl = "address.aspx?gyou=ya";
				}
				if( (Request.QueryString["gyou"] != "ra") || (strSyamei != "会社別")  )
				{
					HyperLink11.NavigateUrl = "address.aspx?gyou=ra";
				}
				if( (Request.QueryString["gyou"] != "wa") || (strSyamei != "会社別")  )
				{
					HyperLink12.NavigateUrl = "address.aspx?gyou=wa";
				}
				if( (Request.QueryString["gyou"] != "hoka") || (strSyamei != "会社別")  )
				{
					HyperLink13.NavigateUrl = "address.aspx?gyou=hoka";
				}
				if( (Request.QueryString["gyou"] != "zen") || (strSyamei != "会社別")  )
				{
					HyperLink14.NavigateUrl = "address.aspx?gyou=zen";
				}

				// Header row: six fixed captions, then one caption per tb_AddressSettei row.
				r = new TableRow();
				c = new TableCell();
				c.Text = "名前";
				r.Cells.Add(c);
				c = new TableCell();
				c.Text = "ふりがな";
				r.Cells.Add(c);
				c = new TableCell();
				c.Text = "社名";
				r.Cells.Add(c);
				c = new TableCell();
				c.Text = "部署";
				r.Cells.Add(c);
				c = new TableCell();
				c.Text = "電話";
				r.Cells.Add(c);
				c = new TableCell();
				c.Text = "メール";
				r.Cells.Add(c);

				// Bangou sets the left-to-right order of the extra captions.
				sqlcom = new SqlCommand("SELECT Retumei FROM tb_AddressSettei ORDER BY Bangou "  , sqlcon) ;

				sdr = sqlcom.ExecuteReader();

				while(sdr.Read())
				{
					c = new TableCell();
					c.Text = Server.HtmlEncode(sdr.GetString(0));
					r.Cells.Add(c);
				}

				sdr.Close();

				r.BackColor = System.Drawing.Color.Gainsboro;
				r.HorizontalAlign				= HorizontalAlign.Center;
				// Inserted at index 0 after the data rows, so the header sits on top and was not
				// counted by the shading rule.
				Table2.Rows.AddAt(0,r);
			}
		}
	}
}
