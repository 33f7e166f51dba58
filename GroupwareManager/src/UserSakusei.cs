/*
 * A modal dialog that creates and deletes groupware users in the SQL Server database reached
 * through strDBConnect, and shows the current users in a list. The constructor fills listBox1 from
 * tb_User, and the create and delete handlers keep that list in step with the database after each
 * change. Creating a user validates the input, then adds a login, a database user, two role
 * memberships, rows in tb_User and tb_Ikisaki, and four per-user tables named after the ID.
 * Deleting runs roughly the reverse, and also removes the user's circular, workflow and
 * bulletin-board rows. GetLicense is separate from these flows: it reads license.txt and stores a
 * digit string in strLicenseNumber.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.IO;

namespace GroupwareManager
{
	/// <summary>
	/// UserSakusei の概要の説明です。
	/// </summary>
	public class UserSakusei : System.Windows.Forms.Form
	{

		/// <summary>
		/// The constructor reads this initial value before any caller can assign the field, so a
		/// new value set after construction only affects the create and delete handlers.
		/// </summary>
		public string strDBConnect = "server=localhost;database=Groupware;Trusted_Connection=Yes";
		/// <summary>
		/// Written only by GetLicense; "0" is the result when no valid key is found.
		/// </summary>
		public string strLicenseNumber = "0";

		private System.Windows.Forms.TextBox textBox3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Label label3;
		/// <summary>
		/// Mirrors the UserID values of tb_User; the duplicate check in button1_Click reads this
		/// list rather than querying the database.
		/// </summary>
		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;

		private System.ComponentModel.Container components = null;

		public UserSakusei()
		{
			//
			// Windows フォーム デザイナー サポートに必要です。
			//
			InitializeComponent();
			//リストを表示
			using (SqlConnection cnn = new SqlConnection(strDBConnect))
			{
				// Any connection failure here throws out of the constructor, so the form is never
				// created.
				cnn.Open();
				string strSQL;	//SQL文
				strSQL = "SELECT * FROM tb_User ORDER BY UserID";//ユーザーを表示
				SqlCommand cmd;
				cmd = new SqlCommand(strSQL, cnn);
				SqlDataReader myReader = cmd.ExecuteReader();
				while (myReader.Read())
				{
					// Column 0 must be a non-null string; its values are what the delete handler
					// later passes as @UserID.
					listBox1.Items.Add(myReader.GetString(0));
				}
				myReader.Close();
			}

		}

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.button3 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // textBox3
            // 
            this.textBox3.Location = new System.Drawing.Point(80, 56);
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new System.Drawing.Size(128, 19);
            this.textBox3.TabIndex = 21;
            this.textBox3.Text = "";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 56);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(56, 16);
            this.label4.TabIndex = 29;
            this.label4.Text = "氏名：";
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(218, 256);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(72, 24);
            this.button3.TabIndex = 24;
            this.button3.Text = "閉じる";
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(218, 128);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(72, 24);
            this.button2.TabIndex = 23;
            this.button2.Text = "削除";
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(216, 56);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(72, 24);
            this.button1.TabIndex = 22;
            this.button1.Text = "作成";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(2, 104);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(88, 16);
            this.label3.TabIndex = 28;
            this.label3.Text = "ユーザー一覧";
            // 
            // listBox1
            // 
            this.listBox1.ItemHeight = 12;
            this.listBox1.Location = new System.Drawing.Point(10, 120);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(200, 160);
            this.listBox1.TabIndex = 27;
            this.listBox1.TabStop = false;
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(82, 32);
            this.textBox2.Name = "textBox2";
            this.textBox2.PasswordChar = '*';
            this.textBox2.Size = new System.Drawing.Size(124, 19);
            this.textBox2.TabIndex = 20;
            this.textBox2.Text = "";
            // 
            // textBox1
            // 
            this.textBox1.ImeMode = System.Windows.Forms.ImeMode.Close;
            this.textBox1.Location = new System.Drawing.Point(82, 8);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(124, 19);
            this.textBox1.TabIndex = 19;
            this.textBox1.Text = "";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(10, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(88, 16);
            this.label2.TabIndex = 26;
            this.label2.Text = "パスワード：";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(10, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 16);
            this.label1.TabIndex = 25;
            this.label1.Text = "ユーザーID：";
            // 
            // UserSakusei
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.ClientSize = new System.Drawing.Size(296, 293);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UserSakusei";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ユーザー作成・削除";
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// Validates the three text boxes in a fixed order, stopping at the first failure with a
		/// message, and only then touches the database.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			//====未入力チェック
			if (textBox1.Text.Equals(""))
			{
				MessageBox.Show("ユーザーIDを指定してください。");
				return;
			}
			if (textBox3.Text.Equals(""))
			{
				MessageBox.Show("氏名を指定してください。");
				return;
			}
			//====文字数チェック
			if (textBox1.Text.Length>30)
			{
				MessageBox.Show("ユーザーIDは30文字以内で指定してください。");
				return;
			}
			// This check also rejects an empty password, since length 0 is below 2.
			if (textBox2.Text.Length <2)
			{
				MessageBox.Show("パスワードは2文字以上で指定してください。");
				return;
			}
			// String.Equals is ordinal and case-sensitive, so ID "abc" with password "ABC" passes.
			if(textBox1.Text.Equals(textBox2.Text) == true)
			{
				MessageBox.Show("ユーザーIDとパスワードは同じにはできません。");
				return;
			}
			//===ユーザー名が記号を使っていないかチェック
			char[] keys;
			// The ID list contains the space, while the name list below does not, so names such as
			// "Taro Yamada" are accepted but IDs with spaces are not.
			keys=new char[]{'(',')','.','[',']',' ','\'','\"','?','!','#','$','%','&','=','~'
							  ,'|','{','}','`','*','+','-','/','<','>',';',':','@','^'};
			if (textBox1.Text.IndexOfAny(keys) != -1)
			{
				MessageBox.Show("ユーザー名にはアルファベット、数字、記号(_)のみ使用可能です。");
				return;
			}
			//===パスワードが記号を使っていないかチェック
			keys=new char[]{'_','(',')','.','[',']',' ','\'','\"','?','!','#','$','%','&','=','~'
							  ,'|','{','}','`','*','+','-','/','<','>',';',':','@','^'};
			// Same characters as the ID list plus '_', so '_' is allowed in an ID but not in a
			// password.
			if (textBox2.Text.IndexOfAny(keys) != -1)
			{
				MessageBox.Show("パスワードにはアルファベット、数字のみ使用可能です。");
				return;
			}

			//===氏名が記号を使っていないかチェック
			keys=new char[]{'(',')','.','[',']','\'','\"','?','!','#','$','%','&','=','~'
							  ,'|','{','}','`','*','+','-','/','<','>',';',':','@','^'};
			// Only the listed ASCII symbols are rejected, so Japanese characters and spaces pass.
			if (textBox3.Text.IndexOfAny(keys) != -1)
			{
				MessageBox.Show("氏名に記号は使用できません。");
				return;
			}

			//====使用禁止ユーザー名
			if (textBox1.Text.StartsWith("db_") == true
				|| textBox1.Text.Equals("agent") == true
				|| textBox1.Text.Equals("guest") == true
				|| textBox1.Text.Equals("sa") == true
				|| textBox1.Text.Equals("public") == true
				|| textBox1.Text.StartsWith("BUILTIN") == true)
			{
				// Reached when the ID starts with "db_" or "BUILTIN", or equals agent, guest, sa
				// or public; matching is case-sensitive, so "SA" is not caught here.
				MessageBox.Show("ユーザー名 "+textBox1.Text+" は使用できません。");
				return;
			}
			//---既存のユーザーと重複していないかチェック
			for (int i = 0; i < listBox1.Items.Count; i++)
			{
				// Case-sensitive comparison against the list loaded when the form opened, so users
				// added elsewhere since then are not seen.
				if (listBox1.Items[i].ToString().Equals(textBox1.Text))
				{
					MessageBox.Show("ユーザー名 "+textBox1.Text+" はすでに使用されています。");
					return;
				}
			}
			using (SqlConnection cnn = new SqlConnection(strDBConnect))
			{
				cnn.Open();
				//ログインを作成
				SqlCommand cmd;
				// Creates the login with 'Groupware' as its default database; a failure here or in
				// the next two steps is swallowed and the next step still runs.
				cmd = new SqlCommand("EXEC sp_addlogin @UserID, @Password, 'Groupware'", cnn);
				cmd.Parameters.AddWithValue("@UserID", textBox1.Text);
				cmd.Parameters.AddWithValue("@Password", textBox2.Text);
				try
				{
					cmd.ExecuteNonQuery();
				}
				catch
				{
				}
				cmd = new SqlCommand("EXEC sp_grantdbaccess @UserID, @UserID", cnn);
				cmd.Parameters.AddWithValue("@UserID", textBox1.Text);
				try
				{
					cmd.ExecuteNonQuery();
				}
				catch
				{
				}
				cmd = new SqlCommand("EXEC sp_addrolemember 'db_datareader', @UserID", cnn);
				cmd.Parameters.AddWithValue("@UserID", textBox1.Text);
				try
				{
					cmd.ExecuteNonQuery();
				}
				catch
				{
				}
				cmd = new SqlCommand("EXEC sp_addrolemember 'db_datawriter', @UserID", cnn);
				cmd.Parameters.AddWithValue("@UserID", textBox1.Text);
				try
				{
					// Only this last role step can stop the creation; returning leaves whatever
					// the earlier steps already created.
					cmd.ExecuteNonQuery();
				}
				catch
				{
					//ユーザー作成に失敗したとき
					MessageBox.Show("ユーザー作成に失敗しました。");
					return;
				}
				//ユーザー情報テーブルを作成・更新
				cmd = new SqlCommand("INSERT tb_User VALUES(@UserID,@Name,'','','','','','','','','','','','','','') ", cnn);
				// Values are positional, so this statement depends on tb_User's column count and
				// order; every column after the name is filled with an empty string.
				cmd.Parameters.AddWithValue("@UserID", textBox1.Text);
				cmd.Parameters.AddWithValue("@Name", textBox3.Text);
				// From here on nothing is caught, so an error throws out of the handler after the
				// login and roles already exist.
				cmd.ExecuteNonQuery();
				// Doubling ']' keeps the ID inside the bracketed table name: "a]b" gives
				// [tb_Todo_a]]b], which names tb_Todo_a]b.
				string strTableUser = textBox1.Text.Replace("]", "]]");
				//スケジュールテーブルを作成
				cmd = new SqlCommand("CREATE TABLE [tb_Schedule1_"+strTableUser+"](ItemNo int IDENTITY, StartDateTime datetime, EndDateTime datetime, Zikan varchar(1000), Daimei varchar(1000), Syousai varchar(2000), Hikoukai varchar(1000)) ", cnn);
				// The delete handler drops tables with these same four prefixes, so a renamed
				// prefix must change in both places.
				cmd.ExecuteNonQuery();
				//行事スケジュールテーブルを作成
				cmd = new SqlCommand("CREATE TABLE [tb_Schedule2_"+strTableUser+"](Hiniti datetime, StartDate datetime, Daimei varchar(1000), Syousai varchar(2000)) ", cnn);
				cmd.ExecuteNonQuery();
				//ToDoテーブルを作成
				cmd = new SqlCommand("CREATE TABLE [tb_Todo_"+strTableUser+"](Daimei varchar(1000),Kigen datetime, ItemNo int IDENTITY) ", cnn);
				cmd.ExecuteNonQuery();
				//タイムカードテーブルを作成
				cmd = new SqlCommand("CREATE TABLE [tb_TimeCard_"+strTableUser+"](Hiniti datetime, Syussya varchar(100), Gaisyutu varchar(100), Modori varchar(100), Taisya varchar(100), Bikou varchar(1000)) ", cnn);
				cmd.ExecuteNonQuery();
				//行き先テーブルを作成・更新
				cmd = new SqlCommand("INSERT tb_Ikisaki VALUES(@UserID,@Name,'','') ", cnn);
				cmd.Parameters.AddWithValue("@UserID", textBox1.Text);
				cmd.Parameters.AddWithValue("@Name", textBox3.Text);
				// Every created user gets a tb_Ikisaki row holding the ID and name, with its other
				// two columns left empty.
				cmd.ExecuteNonQuery();
			}		


			//リストボックスに追加
			listBox1.Items.Add(textBox1.Text);
			//作成後のアクション
			MessageBox.Show("ユーザー "+textBox1.Text+" を作成しました。");
			// The fields are cleared only after a successful creation; any failed check keeps the
			// input for correction.
			textBox1.Text = "";
			textBox2.Text = "";
			textBox3.Text = "";
		}

		/// <summary>
		/// Deletes the selected user after a Yes/No confirmation; nothing happens when no item is
		/// selected.
		/// </summary>
		private void button2_Click(object sender, System.EventArgs e)
		{
			//要素選択チェック
			if ( listBox1.SelectedIndex == -1 )
				return;
			string strDelete;
			// Captured before the dialog, and used both for every SQL parameter and for the final
			// message.
			strDelete = listBox1.SelectedItem.ToString();
			//削除の確認
			DialogResult result;
			result = MessageBox.Show("ユーザーを削除するとそのユーザーのスケジュール・ToDo・タイムカード・回覧板・ワークフロー・掲示板が削除されます。削除しますか？", "ユーザーの削除", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			// With YesNo buttons the result is either Yes or No, so every other path continues to
			// the deletion.
			if (result == DialogResult.No)
				return; 
			//ユーザーの削除
			using (SqlConnection cnn = new SqlConnection(strDBConnect))
			{
				// データベース接続
				cnn.Open();
				//ユーザー削除
				SqlCommand cmd;
				SqlCommand cmd1;
				// The database user is dropped before the login; a failure of sp_dropuser is
				// ignored.
				cmd = new SqlCommand("EXEC sp_dropuser @UserID", cnn);
				cmd.Parameters.AddWithValue("@UserID", strDelete);
				try
				{
					cmd.ExecuteNonQuery();
				}
				catch
				{
				}
				//ログイン削除
				cmd1 = new SqlCommand("EXEC sp_droplogin @UserID", cnn);
				cmd1.Parameters.AddWithValue("@UserID", strDelete);
				try
				{
					cmd1.ExecuteNonQuery();
				}
				catch (Exception e2)
				{
					// A login-drop failure stops here, before any table row or list entry is
					// removed, and the dialog shows the server's message.
					MessageBox.Show(e2.Message.ToString());
					return;
				}
				//ユーザー情報テーブルを更新
				cmd = new SqlCommand("DELETE tb_User WHERE UserID = @UserID ", cnn);
				cmd.Parameters.AddWithValue("@UserID", strDelete);
				// These three row deletions are not caught, so an error throws out of the handler
				// after the login is gone.
				cmd.ExecuteNonQuery();
				//グループを更新(グループに所属しているか、グループの一番上にいたとき)
				cmd = new SqlCommand("DELETE tb_Group WHERE UserID = @UserID ", cnn);
				cmd.Parameters.AddWithValue("@UserID", strDelete);
				cmd.ExecuteNonQuery();
				//行き先テーブルを更新
				cmd = new SqlCommand("DELETE tb_Ikisaki WHERE UserID = @UserID ", cnn);
				cmd.Parameters.AddWithValue("@UserID", strDelete);
				cmd.ExecuteNonQuery();
				// Escaped the same way as at creation, so the DROP statements build the same table
				// names.
				string strTableUser = strDelete.Replace("]", "]]");
				//スケジュールテーブル削除
				cmd = new SqlCommand("DROP TABLE [tb_Schedule1_"+strTableUser+"]", cnn);
				try
				{
					// Errors are ignored, so a table that does not exist does not stop the
					// remaining cleanup.
					cmd.ExecuteNonQuery();
				}
				catch
				{
				}
				//行事スケジュールテーブル削除
				cmd = new SqlCommand("DROP TABLE [tb_Schedule2_"+strTableUser+"]", cnn);
				try
				{
					cmd.ExecuteNonQuery();
				}
				catch
				{
				}
				//ToDoテーブルを削除
				cmd = new SqlCommand("DROP TABLE [tb_Todo_"+strTableUser+"]", cnn);
				try
				{
					cmd.ExecuteNonQuery();
				}
				catch
				{
				}
				//タイムカードテーブルを削除
				cmd = new SqlCommand("DROP TABLE [tb_TimeCard_"+strTableUser+"]", cnn);
				try
				{
					cmd.ExecuteNonQuery();
				}
				catch
				{
				}
				//回覧板の関連テーブルを更新
				cmd = new SqlCommand("DELETE tb_Kairanban2 WHERE ID IN (SELECT ID FROM tb_Kairanban1 WHERE UserID = @UserID) ", cnn);
				// Child rows are removed first because the subquery finds their IDs through the
				// parent rows; deleting the parent rows first would leave the children unmatched.
				cmd.Parameters.AddWithValue("@UserID", strDelete);
				try
				{
					cmd.ExecuteNonQuery();
				}
				catch
				{
				}
				cmd = new SqlCommand("DELETE tb_Kairanban1 WHERE UserID = @UserID ", cnn);
				cmd.Parameters.AddWithValue("@UserID", strDelete);
				try
				{
					cmd.ExecuteNonQuery();
				}
				catch
				{
				}
				//ワークフローの関連テーブルを更新
				cmd = new SqlCommand("DELETE tb_Workflow2 WHERE ID IN (SELECT ID FROM tb_Workflow1 WHERE UserID = @UserID) ", cnn);
				cmd.Parameters.AddWithValue("@UserID", strDelete);
				try
				{
					cmd.ExecuteNonQuery();
				}
				catch
				{
				}
				// Same child-then-parent order as the circular tables above.
				cmd = new SqlCommand("DELETE tb_Workflow1 WHERE UserID = @UserID ", cnn);
				cmd.Parameters.AddWithValue("@UserID", strDelete);
				try
				{
					cmd.ExecuteNonQuery();
				}
				catch
				{
				}
				//掲示の関連テーブルを更新
				cmd = new SqlCommand("DELETE tb_KeizibanRes WHERE ID IN (SELECT ID FROM tb_KeizibanThema WHERE UserID = @UserID) ", cnn);
				// Replies are deleted before their threads for the same reason.
				cmd.Parameters.AddWithValue("@UserID", strDelete);
				try
				{
					cmd.ExecuteNonQuery();
				}
				catch
				{
				}
				cmd = new SqlCommand("DELETE tb_KeizibanThema WHERE UserID = @UserID ", cnn);
				cmd.Parameters.AddWithValue("@UserID", strDelete);
				try
				{
					cmd.ExecuteNonQuery();
				}
				catch
				{
				}
			}		
			//リストから削除
			listBox1.Items.Remove(listBox1.SelectedItem);
			//メッセージ
			MessageBox.Show("ユーザー "+strDelete+" を削除しました。");
		}

		/// <summary>
		/// Only closes the dialog; creation and deletion have already been committed by their own
		/// handlers.
		/// </summary>
		private void button3_Click(object sender, System.EventArgs e)
		{
			//終了
			this.Close();
		}

		//===============================================LICEMSE=ユーザー数チェック
		public void GetLicense()
		{
			// Hold the first five lines of license.txt; any line that is missing stays as "".
			string strLicenseKey1 = "";
			string strLicenseKey2 = "";
			string strLicenseKey3 = "";
			string strLicenseKey4 = "";
			string strLicenseKey5 = "";
			string strLicenseNumber;	//ユーザー数
			// Starts at 1 and is cleared by any key line that fails its check below.
			int wkNum=1;								//暗号化されているかどうか　1:あり、0:なし
			try
			{
				//アプリケーション名取得
				String[] cmds = Environment.GetCommandLineArgs();
				// cmds[0] is the program path; if its name without extension contains '@', the
				// method returns before reading the file and strLicenseNumber keeps its previous
				// value.
				string strAppName = Path.GetFileNameWithoutExtension(cmds[0]);
				if (strAppName.IndexOf("@") > -1)
				{
					return;
				}
				//ライセンスキーファイル読み込み
				if (File.Exists("license.txt") == false)
				{
					//ファイルがないときLicense.txt作成
					StreamWriter sw = new StreamWriter("license.txt");
					// The empty file is created in the current working directory; reading it gives
					// five empty keys and so a result of "0".
					sw.Close();
				}
				StreamReader sr = new StreamReader("license.txt");
				using (sr)
				{
					//１行読み込み
					string line;
					// Each loop reads at most one line because of the break, so the five loops
					// take lines one to five in order.
					while ((line = sr.ReadLine()) != null)
					{
						strLicenseKey1 = line;
						break;
					}
					while ((line = sr.ReadLine()) != null)
					{
						strLicenseKey2 = line;
						break;
					}
					while ((line = sr.ReadLine()) != null)
					{
						strLicenseKey3 = line;
						break;
					}
					while ((line = sr.ReadLine()) != null)
					{
						strLicenseKey4 = line;
						break;
					}
					while ((line = sr.ReadLine()) != null)
					{
						strLicenseKey5 = line;
						break;
					}
				}
			}
			catch (Exception e1)
			{
				// The error is only shown, and checking continues with whatever keys were read
				// before it.
				MessageBox.Show(e1.Message);
			}

			// All five lines must be exactly five characters, or the result is "0".
			if (strLicenseKey1.Length == 5 && strLicenseKey2.Length == 5 && strLicenseKey3.Length == 5 && strLicenseKey4.Length == 5 && strLicenseKey5.Length == 5)
			{
				if ((strLicenseKey1[0]!='1' || strLicenseKey1[4]!='A')
					&& (strLicenseKey1[0]!='2' || strLicenseKey1[4]!='B')
					&& (strLicenseKey1[0]!='3' || strLicenseKey1[4]!='C')
					&& (strLicenseKey1[0]!='4' || strLicenseKey1[4]!='D')
					&& (strLicenseKey1[0]!='5' || strLicenseKey1[4]!='E')
					&& (strLicenseKey1[0]!='6' || strLicenseKey1[4]!='F')
					&& (strLicenseKey1[0]!='7' || strLicenseKey1[4]!='G')
					&& (strLicenseKey1[0]!='8' || strLicenseKey1[4]!='H')
					&& (strLicenseKey1[0]!='9' || strLicenseKey1[4]!='I')
					&& (strLicenseKey1[0]!='0' || strLicenseKey1[4]!='A'))
				{ wkNum = 0; }

				// The remaining lines use positions 1 and 3, then 2 and 3, then 3 and 1, then 4
				// and 0 for the digit and letter.
				if ((strLicenseKey2[1]!='1' || strLicenseKey2[3]!='A')
					&& (strLicenseKey2[1]!='2' || strLicenseKey2[3]!='B')
					&& (strLicenseKey2[1]!='3' || strLicenseKey2[3]!='C')
					&& (strLicenseKey2[1]!='4' || strLicenseKey2[3]!='D')
					&& (strLicenseKey2[1]!='5' || strLicenseKey2[3]!='E')
					&& (strLicenseKey2[1]!='6' || strLicenseKey2[3]!='F')
					&& (strLicenseKey2[1]!='7' || strLicenseKey2[3]!='G')
					&& (strLicenseKey2[1]!='8' || strLicenseKey2[3]!='H')
					&& (strLicenseKey2[1]!='9' || strLicenseKey2[3]!='I')
					&& (strLicenseKey2[1]!='0' || strLicenseKey2[3]!='A'))
				{ wkNum = 0; }

				if ((strLicenseKey3[2]!='1' || strLicenseKey3[3]!='A')
					&& (strLicenseKey3[2]!='2' || strLicenseKey3[3]!='B')
					&& (strLicenseKey3[2]!='3' || strLicenseKey3[3]!='C')
					&& (strLicenseKey3[2]!='4' || strLicenseKey3[3]!='D')
					&& (strLicenseKey3[2]!='5' || strLicenseKey3[3]!='E')
					&& (strLicenseKey3[2]!='6' || strLicenseKey3[3]!='F')
					&& (strLicenseKey3[2]!='7' || strLicenseKey3[3]!='G')
					&& (strLicenseKey3[2]!='8' || strLicenseKey3[3]!='H')
					&& (strLicenseKey3[2]!='9' || strLicenseKey3[3]!='I')
					&& (strLicenseKey3[2]!='0' || strLicenseKey3[3]!='A'))
				{ wkNum = 0; }

				if ((strLicenseKey4[3]!='1' || strLicenseKey4[1]!='A')
					&& (strLicenseKey4[3]!='2' || strLicenseKey4[1]!='B')
					&& (strLicenseKey4[3]!='3' || strLicenseKey4[1]!='C')
					&& (strLicenseKey4[3]!='4' || strLicenseKey4[1]!='D')
					&& (strLicenseKey4[3]!='5' || strLicenseKey4[1]!='E')
					&& (strLicenseKey4[3]!='6' || strLicenseKey4[1]!='F')
					&& (strLicenseKey4[3]!='7' || strLicenseKey4[1]!='G')
					&& (strLicenseKey4[3]!='8' || strLicenseKey4[1]!='H')
					&& (strLicenseKey4[3]!='9' || strLicenseKey4[1]!='I')
					&& (strLicenseKey4[3]!='0' || strLicenseKey4[1]!='A'))
				{ wkNum = 0; }

				if ((strLicenseKey5[4]!='1' || strLicenseKey5[0]!='A')
					&& (strLicenseKey5[4]!='2' || strLicenseKey5[0]!='B')
					&& (strLicenseKey5[4]!='3' || strLicenseKey5[0]!='C')
					&& (strLicenseKey5[4]!='4' || strLicenseKey5[0]!='D')
					&& (strLicenseKey5[4]!='5' || strLicenseKey5[0]!='E')
					&& (strLicenseKey5[4]!='6' || strLicenseKey5[0]!='F')
					&& (strLicenseKey5[4]!='7' || strLicenseKey5[0]!='G')
					&& (strLicenseKey5[4]!='8' || strLicenseKey5[0]!='H')
					&& (strLicenseKey5[4]!='9' || strLicenseKey5[0]!='I')
					&& (strLicenseKey5[4]!='0' || strLicenseKey5[0]!='A'))
				{ wkNum = 0; }

				// A single failing line is enough to give "0", even when the other four lines
				// pass.
				if (wkNum == 0)
				{
					strLicenseNumber = "0";	//暗号化されていないとき
				}
				else
				{
					// The digits are read along the diagonal, one from each line; f is set at the
					// first non-zero digit, so leading zeros are dropped. Digits 0,0,1,2,0 give
					// "120", and five zeros leave an empty string.
					int f = 0;
					strLicenseNumber = "";
					if (strLicenseKey1[0] != '0')
					{
						strLicenseNumber = strLicenseNumber + strLicenseKey1[0];
						f = 1;
					}
					if (strLicenseKey2[1] != '0' || f == 1)
					{
						strLicenseNumber = strLicenseNumber + strLicenseKey2[1];
						f = 1;
					}
					if (strLicenseKey3[2] != '0' || f == 1)
					{
						strLicenseNumber = strLicenseNumber + strLicenseKey3[2];
						f = 1;
					}
					if (strLicenseKey4[3] != '0' || f == 1)
					{
						strLicenseNumber = strLicenseNumber + strLicenseKey4[3];
						f = 1;
					}
					if (strLicenseKey5[4] != '0' || f == 1)
					{
						strLicenseNumber = strLicenseNumber + strLicenseKey5[4];
						f = 1;
					}
				}
			}
			else
			{
				//何も入力されていないとき
				strLicenseNumber = "0";
			}
			// The local variable shadows the field, so this assignment is the only place where the
			// result reaches strLicenseNumber.
			this.strLicenseNumber = strLicenseNumber;
		}
	}
}
