/*
 * Starts the web site once for every test class in the "servers" collection and stops it after
 * them, with test parallelization turned off for the assembly. The constructor writes a user file
 * for the host and starts the host script on a new database in a unique temp folder. It waits for
 * the host to report listening, creates three users through the UserSakusei form, loads
 * tests/data.sql, and polls login.aspx until it answers. Sql and Click are the helpers the tests
 * use to reach the database and the manager's forms.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Groupware.Tests
{
	[CollectionDefinition("servers")]
	public class ServersCollection : ICollectionFixture<Servers> { }

	// The groupware started as the README starts it, on a fresh database file, with the test users and
	// data; this process logs in to the SQL Server stand-in with its trusted login.
	public class Servers : IDisposable
	{
		public static readonly string Root = FindRoot();
		public const string Trusted = "server=localhost;database=Groupware;Trusted_Connection=Yes";
		readonly string folder = Path.Combine(Path.GetTempPath(), "groupware-tests-" + Guid.NewGuid().ToString("N"));
		readonly Process host;

		public Servers()
		{
			Directory.CreateDirectory(folder);
			string users = Path.Combine(folder, "ntlm_users");
			// The variable is set before the host starts, so the child process inherits it.
			File.WriteAllText(users, "GROUPWARE:" + Environment.UserName + ":Tests0nly\n");
			Environment.SetEnvironmentVariable("NTLM_USER_FILE", users);
			host = Process.Start(new ProcessStartInfo("bash", Path.Combine(Root, "groupware/host/start") + " " + Path.Combine(folder, "groupware.db")) { UseShellExecute = false, RedirectStandardOutput = true });
			try
			{
				var ready = new System.Threading.ManualResetEventSlim();
				// Data is null when the output closes, hence the check before Contains.
				host.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.Contains("listening")) ready.Set(); };
				host.BeginOutputReadLine();
				if (!ready.Wait(60000))
					throw new InvalidOperationException("the SQL Server stand-in did not start");
				using (var form = new GroupwareManager.UserSakusei())
				{
					form.Show();
					ManagerTests.Create(form, "yamada", "pass1", "山田太郎");
					ManagerTests.Create(form, "suzuki", "pass2", "鈴木花子");
					ManagerTests.Create(form, "satou", "pass3", "佐藤次郎");
				}
				Sql(File.ReadAllText(Path.Combine(Root, "tests/data.sql")));
				// The loop makes up to 121 tries 500 ms apart, about a minute. Get returns null
				// while nothing answers, and Read throws on an error status.
				for (int i = 0; ; i++)
				{
					try
					{
						if (new Browser().Get("login.aspx") != null)
							break;
					}
					catch (System.Net.Http.HttpRequestException) { }
					if (i == 120)
						throw new InvalidOperationException("the web site did not start");
					System.Threading.Thread.Sleep(500);
				}
			}
			catch
			{
				// A failed start still kills the host before the error propagates.
				Dispose();
				throw;
			}
		}

		public void Dispose()
		{
			Process.Start("kill", host.Id.ToString()).WaitForExit();
		}

		static string FindRoot()
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			// Climbs from the test binaries to the folder that holds Groupware.slnx.
			while (!File.Exists(Path.Combine(dir, "Groupware.slnx")))
				dir = Path.GetDirectoryName(dir);
			return dir;
		}

		// Runs SQL as the database owner; the first value of the first row, if any.
		public static object Sql(string sql, string connection = Trusted)
		{
			using (var con = new SqlConnection(connection))
			{
				con.Open();
				// ExecuteScalar gives null for no rows and DBNull for a null first value.
				return new SqlCommand(sql, con).ExecuteScalar();
			}
		}

		// Clicks a button of a shown form, answering each message box that it shows; their texts.
		public static List<string> Click(Form form, string button, DialogResult answer = DialogResult.OK)
		{
			var texts = new List<string>();
			// A Windows Forms timer ticks on the UI thread, so it keeps firing while PerformClick
			// waits on a modal box, and it can close that box.
			var timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) =>
			{
				foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToArray())
				{
					texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
					// Setting DialogResult closes the modal box, which returns control to the
					// click.
					box.DialogResult = answer;
				}
			};
			timer.Start();
			((Button)form.Controls[button]).PerformClick();
			timer.Stop();
			return texts;
		}
	}
}
