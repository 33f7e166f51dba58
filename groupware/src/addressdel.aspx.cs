/*
 * Shows one tb_Address row, chosen by the id query value, and deletes it when Button1 is clicked.
 * Page_Load runs first on every request: it builds strDBConnect from the session's ID and Pass and
 * keeps the id in strAddressID. Both later steps bind that id as @ID. PreRender fills Label1 and
 * Label2 from the row, while the click deletes the row and redirects to address.aspx.
 */
using System;
using System.Web.UI.WebControls;

using System.Data.SqlClient;

namespace groupware
{
	/// <summary>
	/// addressdel の概要の説明です。
	/// </summary>
	public class addressdel : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.HyperLink HyperLink1;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Button Button1;

		public string strDBConnect = "";
		public string strAddressID = "";

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Connects as the session's own login rather than a fixed account, using the ID and
			// Pass values kept in the session.
			strDBConnect = new SqlConnectionStringBuilder("server=localhost;database=Groupware") { ["User ID"] = Session["ID"], ["Password"] = Session["Pass"] }.ConnectionString ;
			// Without an id there is no row to show, so the browser is sent back to the list.
			if( Request.QueryString["id"] == null )
				Response.Redirect("address.aspx");
			strAddressID = Request.QueryString["id"];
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
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.PreRender += new System.EventHandler(this.addressdel_PreRender);
		}
		#endregion

		private void addressdel_PreRender(object sender, System.EventArgs e)
		{
			using( SqlConnection sqlcon = new SqlConnection( strDBConnect ) )
			{
				sqlcon.Open() ;

				SqlCommand sqlcom = new SqlCommand("SELECT Namae,Syamei FROM tb_Address WHERE ID = @ID "  , sqlcon) ;
				sqlcom.Parameters.Add(new SqlParameter("@ID", strAddressID));

				SqlDataReader sdr = sqlcom.ExecuteReader();
				// If no row has this ID, the labels are left unchanged.
				if(sdr.Read())
				{
					Label1.Text = Server.HtmlEncode(sdr.GetString(0));
					Label2.Text = Server.HtmlEncode(sdr.GetString(1));
				}
				sdr.Close();
			}
		}

		private void Button1_Click(object sender, System.EventArgs e)
		{
			using( SqlConnection sqlcon = new SqlConnection( strDBConnect ) )
			{
				sqlcon.Open() ;

				SqlCommand sqlcom = new SqlCommand("DELETE tb_Address WHERE ID = @ID "  , sqlcon) ;
				sqlcom.Parameters.Add(new SqlParameter("@ID", strAddressID));
				sqlcom.ExecuteNonQuery();
			}
			Response.Redirect("address.aspx");
		}
	}
}
