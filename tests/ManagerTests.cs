using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GroupwareManager;
using Xunit;

namespace Groupware.Tests
{
	// GroupwareManager's window against the SQL Server stand-in.
	[Collection("servers")]
	public class ManagerTests
	{
		static UserSakusei Open()
		{
			var form = new UserSakusei();
			// The form is shown so its controls are live for clicks and so closing can be checked.
			form.Show();
			return form;
		}

		static ListBox List(Form form) => (ListBox)form.Controls["listBox1"];

		// Fills in the three fields and clicks 作成; the messages shown.
		public static System.Collections.Generic.List<string> Create(UserSakusei form, string id, string password, string name)
		{
			form.Controls["textBox1"].Text = id;
			form.Controls["textBox2"].Text = password;
			form.Controls["textBox3"].Text = name;
			return Servers.Click(form, "button1");
		}

		/// <summary>
		/// Connecting as the user shows whether a SQL Server login exists for it.
		/// </summary>
		static string Login(string id, string password) => "server=localhost;database=Groupware;User ID=" + id + ";Password=" + password;

		[Fact]
		public void OpeningListsTheUsersByID()
		{
			// b is inserted before a, so any order in the list comes from sorting.
			Servers.Sql("INSERT tb_User VALUES('list_b','B','','','','','','','','','','','','','','') INSERT tb_User VALUES('list_a','A','','','','','','','','','','','','','','')");
			using (var form = Open())
			{
				var items = List(form).Items;
				// list_a must come right before list_b.
				Assert.True(items.IndexOf("list_a") >= 0 && items.IndexOf("list_a") + 1 == items.IndexOf("list_b"));
			}
		}

		[Fact]
		public void CreateMakesTheLoginTheUserAndTheTables()
		{
			using (var form = Open())
			{
				Assert.Equal(new[] { "ユーザー create1 を作成しました。" }, Create(form, "create1", "pass1", "作成 太郎"));
				Assert.Contains("create1", List(form).Items.Cast<object>());
				// The fields are cleared after a success.
				Assert.Equal("", form.Controls["textBox1"].Text);
			}
			string user = Login("create1", "pass1");
			Assert.Equal("作成 太郎", Servers.Sql("SELECT UserName FROM tb_User WHERE UserID = 'create1'", user));
			Assert.Equal("作成 太郎", Servers.Sql("SELECT UserName FROM tb_Ikisaki WHERE UserID = 'create1'", user));
			// Writing to each per-user table as the new user proves the tables exist and that the
			// user may write to them.
			Servers.Sql("INSERT tb_Todo_create1 VALUES('todo','2026/12/24') INSERT tb_TimeCard_create1 VALUES('2026/12/01','','','','','') "
				+ "INSERT tb_Schedule1_create1 VALUES('2026/12/01','2026/12/01','','a','','0') INSERT tb_Schedule2_create1 VALUES('2026/12/01','2026/12/01','a','')", user);
			// The user may not drop them.
			Assert.Throws<SqlException>(() => Servers.Sql("DROP TABLE tb_Todo_create1", user));
		}

		[Theory]
		[InlineData("", "pass1", "名前", "ユーザーIDを指定してください。")]
		[InlineData("refused", "pass1", "", "氏名を指定してください。")]
		[InlineData("a234567890123456789012345678901", "pass1", "名前", "ユーザーIDは30文字以内で指定してください。")]
		[InlineData("refused", "p", "名前", "パスワードは2文字以上で指定してください。")]
		[InlineData("refused", "refused", "名前", "ユーザーIDとパスワードは同じにはできません。")]
		[InlineData("ref-used", "pass1", "名前", "ユーザー名にはアルファベット、数字、記号(_)のみ使用可能です。")]
		[InlineData("refused", "pass_1", "名前", "パスワードにはアルファベット、数字のみ使用可能です。")]
		[InlineData("refused", "pass1", "名前(1)", "氏名に記号は使用できません。")]
		[InlineData("db_refused", "pass1", "名前", "ユーザー名 db_refused は使用できません。")]
		[InlineData("sa", "pass1", "名前", "ユーザー名 sa は使用できません。")]
		public void RefusedInputShowsItsMessageAndCreatesNothing(string id, string password, string name, string message)
		{
			using (var form = Open())
				Assert.Equal(new[] { message }, Create(form, id, password, name));
			Assert.Equal(0, Servers.Sql("SELECT COUNT(*) FROM tb_User WHERE UserID = '" + id + "'"));
			// No login was made, so connecting fails.
			Assert.Throws<SqlException>(() => Servers.Sql("SELECT 1", Login(id, password)));
		}

		[Fact]
		public void ATakenIDIsRefused()
		{
			using (var form = Open())
			{
				Create(form, "taken1", "pass1", "一人目");
				Assert.Equal(new[] { "ユーザー名 taken1 はすでに使用されています。" }, Create(form, "taken1", "pass2", "二人目"));
			}
			Assert.Equal(1, Servers.Sql("SELECT COUNT(*) FROM tb_User WHERE UserID = 'taken1'"));
		}

		[Fact]
		public void DeleteAfterYesRemovesAllOfTheUser()
		{
			using (var form = Open())
			{
				Create(form, "delete1", "pass1", "削除");
				// Rows in other tables check that the delete reaches them too.
				Servers.Sql("INSERT tb_Group VALUES(1,'g','delete1','削除',1,1) INSERT tb_KeizibanThema (UserID,UserName,Daimei) VALUES('delete1','削除','t')");
				List(form).SelectedItem = "delete1";
				// No shows only the question and deletes nothing. After Yes, the report follows
				// the question at index 1.
				Assert.Single(Servers.Click(form, "button2", DialogResult.No));
				Assert.Equal(1, Servers.Sql("SELECT COUNT(*) FROM tb_User WHERE UserID = 'delete1'"));

				var texts = Servers.Click(form, "button2", DialogResult.Yes);
				Assert.Equal("ユーザー delete1 を削除しました。", texts[1]);
				Assert.DoesNotContain("delete1", List(form).Items.Cast<object>());
			}
			Assert.Throws<SqlException>(() => Servers.Sql("SELECT 1", Login("delete1", "pass1")));
			Assert.Equal(0, Servers.Sql("SELECT COUNT(*) FROM tb_User WHERE UserID = 'delete1'"));
			Assert.Equal(0, Servers.Sql("SELECT COUNT(*) FROM tb_Group WHERE UserID = 'delete1'"));
			Assert.Equal(0, Servers.Sql("SELECT COUNT(*) FROM tb_Ikisaki WHERE UserID = 'delete1'"));
			Assert.Equal(0, Servers.Sql("SELECT COUNT(*) FROM tb_KeizibanThema WHERE UserID = 'delete1'"));
			// The user's own tables are dropped.
			Assert.Throws<SqlException>(() => Servers.Sql("SELECT COUNT(*) FROM tb_Schedule1_delete1"));
		}

		[Fact]
		public void CloseClosesTheWindow()
		{
			using (var form = Open())
			{
				Servers.Click(form, "button3");
				// Either closing or hiding passes.
				Assert.True(form.IsDisposed || !form.Visible);
			}
		}

		[Fact]
		public void GetLicenseRefusesAMissingFileAndAKeyThatIsNotOne()
		{
			// A fresh directory is made current. The license.txt written below is relative to it.
			string dir = Path.Combine(Path.GetTempPath(), "license-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			string before = Environment.CurrentDirectory;
			Environment.CurrentDirectory = dir;
			try
			{
				using (var form = new UserSakusei())
				{
					// Setting "x" first means the "0" can only come from GetLicense.
					form.strLicenseNumber = "x";
					form.GetLicense();
					Assert.Equal("0", form.strLicenseNumber);
					File.WriteAllText("license.txt", "12345\n12345\n12345\n12345\n12345\n");
					form.strLicenseNumber = "x";
					form.GetLicense();
					Assert.Equal("0", form.strLicenseNumber);
				}
			}
			finally
			{
				// The current directory belongs to the whole process, so it is put back.
				Environment.CurrentDirectory = before;
			}
		}
	}
}
