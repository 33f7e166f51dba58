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

	// The SQL Server stand-in on a fresh database file, reached by this process's trusted login.
	public class Servers : IDisposable
	{
		public static readonly string Root = FindRoot();
		public const string Trusted = "server=localhost;database=Groupware;Trusted_Connection=Yes";
		readonly string folder = Path.Combine(Path.GetTempPath(), "groupware-tests-" + Guid.NewGuid().ToString("N"));
		readonly List<Process> processes = new List<Process>();

		public Servers()
		{
			Directory.CreateDirectory(folder);
			string users = Path.Combine(folder, "ntlm_users");
			File.WriteAllText(users, "GROUPWARE:" + Environment.UserName + ":Tests0nly\n");
			Environment.SetEnvironmentVariable("NTLM_USER_FILE", users);
			string standIn = Directory.GetFiles(Path.Combine(Root, "stubs/SqlServer/bin"), "SqlServerStandIn.dll", SearchOption.AllDirectories).First();
			Start("dotnet", standIn + " " + Path.Combine(folder, "groupware.db") + " " + Path.Combine(Root, "001_groupware/sql/schema.sql"), "listening");
		}

		// Starts a program and waits for the line that says it is ready.
		protected Process Start(string program, string arguments, string ready)
		{
			var process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = folder });
			processes.Add(process);
			string line;
			while ((line = process.StandardOutput.ReadLine()) != null && !line.Contains(ready)) { }
			if (line == null)
				throw new InvalidOperationException(program + " " + arguments + " did not start");
			return process;
		}

		public void Dispose()
		{
			foreach (var process in processes)
				process.Kill();
		}

		static string FindRoot()
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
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
				return new SqlCommand(sql, con).ExecuteScalar();
			}
		}

		// Clicks a button of a shown form, answering each message box that it shows; their texts.
		public static List<string> Click(Form form, string button, DialogResult answer = DialogResult.OK)
		{
			var texts = new List<string>();
			var timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) =>
			{
				foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToArray())
				{
					texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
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
