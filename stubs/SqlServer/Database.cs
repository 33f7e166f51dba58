// Stand-in for Microsoft SQL Server: the database. The T-SQL that the groupware sends is put into
// SQLite's words and run there; logins, database users and their roles are kept in the same file.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

record DbUser(string Name, bool Owner);

class SqlError : Exception
{
	public readonly int Number;
	public SqlError(int number, string message) : base(message) { Number = number; }
}

class Database
{
	static readonly Regex Token = new Regex(@"\s+|--[^\n]*|/\*.*?\*/|N?'(?:[^']|'')*'|\[(?:[^\]]|\]\])*\]|@\w+|\w+|!=|<>|<=|>=|.", RegexOptions.Singleline);
	static readonly string[] Starts = { "SELECT", "INSERT", "UPDATE", "DELETE", "CREATE", "DROP", "EXEC", "EXECUTE" };
	readonly SqliteConnection con;

	public Database(string path, string schema)
	{
		bool fresh = !File.Exists(path);
		con = new SqliteConnection("Data Source=" + path);
		con.Open();
		Execute("CREATE TABLE IF NOT EXISTS sys_logins(name TEXT PRIMARY KEY COLLATE NOCASE, password TEXT)");
		Execute("CREATE TABLE IF NOT EXISTS sys_users(name TEXT PRIMARY KEY COLLATE NOCASE, login TEXT COLLATE NOCASE)");
		Execute("CREATE TABLE IF NOT EXISTS sys_rolemembers(role TEXT, member TEXT COLLATE NOCASE, PRIMARY KEY(role, member))");
		if (fresh && schema != null && !Run(File.ReadAllText(schema), new Dictionary<string, object>(), new DbUser("dbo", true), new Tds(), false))
			throw new InvalidOperationException("the schema failed: " + schema);
	}

	// The database user of a SQL login with this password, or null.
	public DbUser LogIn(string login, string password)
	{
		lock (con)
		{
			string name = (string)Execute("SELECT u.name FROM sys_logins l, sys_users u WHERE u.login = l.name AND l.name = @a AND l.password = @b", login, Hash(password));
			return name == null ? null : new DbUser(name, false);
		}
	}

	// Runs a batch statement by statement into o; false after the first error, which o then holds.
	public bool Run(string sql, Dictionary<string, object> parameters, DbUser user, Tds o, bool inProc)
	{
		byte done = (byte)(inProc ? 0xFF : 0xFD);
		lock (con)
		{
			foreach (var statement in Statements(sql))
			{
				string kind = statement[0].ToUpperInvariant();
				try
				{
					// Only the fixed roles db_datareader and db_datawriter and the owner flag
					// grant anything here; unlike SQL Server, no per-object GRANT or DENY is
					// checked, and every statement other than SELECT, INSERT, UPDATE or DELETE
					// needs the owner.
					if (!user.Owner && !Roles(user.Name).Contains(kind == "SELECT" ? "db_datareader" : kind is "INSERT" or "UPDATE" or "DELETE" ? "db_datawriter" : "dbo"))
						throw new SqlError(229, "The " + kind + " permission was denied in database 'Groupware'.");
					if (kind.StartsWith("EXEC"))
					{
						Procedure(statement[1], Arguments(statement, parameters));
						o.Done(done, 1, 0);
						continue;
					}
					using var cmd = new SqliteCommand(Translate(statement), con);
					foreach (var p in parameters)
						cmd.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);
					if (kind == "SELECT")
					{
						using var reader = cmd.ExecuteReader();
						o.W.Write(Result(reader, done));
					}
					else
					{
						int count = cmd.ExecuteNonQuery();
						o.Done(done, (ushort)(kind is "CREATE" or "DROP" ? 1 : 0x11), count);
					}
				}
				catch (Exception e)
				{
					var error = e as SqlError ?? Translated(e.Message);
					Console.Error.WriteLine(error.Message);
					o.Error(error.Number, 16, error.Message);
					return false;
				}
			}
		}
		return true;
	}

	static SqlError Translated(string message)
	{
		var m = Regex.Match(message, @"no such table: ([^\s']+)|table ""?([^\s'""]+)""? already exists");
		if (m.Groups[1].Success)
			return new SqlError(208, "Invalid object name '" + m.Groups[1].Value + "'.");
		if (m.Groups[2].Success)
			return new SqlError(2714, "There is already an object named '" + m.Groups[2].Value + "' in the database.");
		// Any other SQLite failure, such as a constraint violation, becomes error 50000 carrying
		// SQLite's own message, whereas SQL Server reports its own number for each kind of error.
		return new SqlError(50000, message);
	}

	// The statements of a batch, each as its tokens: a new one starts at ';' or at a statement's
	// first word outside parentheses.
	static List<List<string>> Statements(string sql)
	{
		var all = new List<List<string>>();
		var current = new List<string>();
		int depth = 0;
		foreach (Match m in Token.Matches(sql))
		{
			string t = m.Value;
			if (t.Trim() == "" || t.StartsWith("--") || t.StartsWith("/*"))
				continue;
			if (t == ";" || depth == 0 && current.Count > 0 && Starts.Contains(t.ToUpperInvariant()))
			{
				if (current.Count > 0)
					all.Add(current);
				current = new List<string>();
				if (t == ";")
					continue;
			}
			depth += t == "(" ? 1 : t == ")" ? -1 : 0;
			current.Add(t);
		}
		if (current.Count > 0)
			all.Add(current);
		return all;
	}

	// T-SQL into SQLite: INSERT INTO, DELETE FROM, TOP n as LIMIT n, GETDATE(), int IDENTITY, the column
	// list that leaves out an identity column where INSERT ... VALUES has none, and ORDER BY's names.
	string Translate(List<string> t)
	{
		var o = new List<string>();
		var limits = new Stack<string>();
		limits.Push(null);
		for (int i = 0; i < t.Count; i++)
		{
			string w = t[i], u = w.ToUpperInvariant(), next = i + 1 < t.Count ? t[i + 1].ToUpperInvariant() : "";
			if (w == "(")
				limits.Push(null);
			else if (w == ")" && limits.Pop() is string limit)
				o.Add("LIMIT " + limit);
			if (u == "TOP")
			{
				limits.Pop();
				limits.Push(t[++i]);
			}
			else if (u == "GETDATE")
			{
				// GETDATE becomes local time as text; the two skipped tokens are the empty
				// parentheses that follow it.
				o.Add("(strftime('%Y/%m/%d %H:%M:%f', 'now', 'localtime'))");
				i += 2;
			}
			else if (u == "IDENTITY")
				o[o.Count - 1] = "INTEGER PRIMARY KEY AUTOINCREMENT";
			else if (u == "INSERT")
			{
				i += next == "INTO" ? 2 : 1;
				o.Add("INSERT INTO " + t[i]);
				if (i + 1 < t.Count && t[i + 1].ToUpperInvariant() == "VALUES")
					o.Add(InsertColumns(t[i]));
			}
			else if (u == "DELETE" && next != "FROM")
				o.Add("DELETE FROM");
			else if (i > 1 && t[i - 2].ToUpperInvariant() == "ORDER" && Qualifier(t, w) is string table)
				o.Add(table + "." + w);
			else
				o.Add(w.StartsWith("N'") ? w.Substring(1) : w);
		}
		if (limits.Pop() is string last)
			o.Add("LIMIT " + last);
		return string.Join(" ", o);
	}

	// SQL Server sorts by a column of the select list named without its table, as in
	// "SELECT t.UserName ... ORDER BY UserName", where SQLite finds the name ambiguous.
	static string Qualifier(List<string> t, string column)
	{
		for (int i = 2; i < t.Count; i++)
			if (t[i - 1] == "." && t[i].Equals(column, StringComparison.OrdinalIgnoreCase))
				return t[i - 2];
		return null;
	}

	string InsertColumns(string table)
	{
		using var cmd = new SqliteCommand("SELECT name, type, pk FROM pragma_table_info(@t)", con);
		cmd.Parameters.AddWithValue("@t", table.StartsWith("[") ? table[1..^1].Replace("]]", "]") : table);
		var columns = new List<string>();
		bool identity = false;
		using (var r = cmd.ExecuteReader())
			while (r.Read())
				if (r.GetInt32(2) == 1 && r.GetString(1).ToUpperInvariant() == "INTEGER")
					identity = true;
				else
					columns.Add("[" + r.GetString(0) + "]");
		return identity ? "(" + string.Join(",", columns) + ")" : "";
	}

	// COLMETADATA, the rows and DONE: int and COUNT(*) as int, datetime as datetime, the rest as nvarchar.
	static byte[] Result(SqliteDataReader reader, byte done)
	{
		var rows = new List<object[]>();
		var types = new char[reader.FieldCount];
		while (reader.Read())
		{
			if (rows.Count == 0)
				Types(reader, types);
			var row = new object[reader.FieldCount];
			reader.GetValues(row);
			rows.Add(row);
		}
		if (rows.Count == 0)
			Types(reader, types);
		var o = new Tds();
		o.W.Write((byte)0x81);
		o.W.Write((ushort)types.Length);
		for (int i = 0; i < types.Length; i++)
		{
			o.W.Write(0);
			o.W.Write((ushort)1);
			if (types[i] == 's')
				o.W.Write(new byte[] { 0xE7, 0x40, 0x1F, 0x09, 0x04, 0xD0, 0, 0 });
			else
				o.W.Write(types[i] == 'i' ? new byte[] { 0x26, 4 } : new byte[] { 0x6F, 8 });
			o.BVarChar(reader.GetName(i));
		}
		foreach (var row in rows)
		{
			o.W.Write((byte)0xD1);
			for (int i = 0; i < types.Length; i++)
			{
				object v = row[i];
				if (v is DBNull)
					o.W.Write(types[i] == 's' ? new byte[] { 0xFF, 0xFF } : new byte[] { 0 });
				else if (types[i] == 'i')
				{
					o.W.Write((byte)4);
					o.W.Write(Convert.ToInt32(v));
				}
				else if (types[i] == 'd')
				{
					var time = DateTime.Parse(Convert.ToString(v, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
					long ticks = (long)Math.Round((time - new DateTime(1900, 1, 1)).TotalMilliseconds * 0.3);
					o.W.Write((byte)8);
					o.W.Write((int)(ticks / 25920000));
					o.W.Write((uint)(ticks % 25920000));
				}
				else
				{
					string s = Convert.ToString(v, CultureInfo.InvariantCulture);
					// Every text column is declared as nvarchar(4000), so longer values are cut to
					// 4000 characters; SQL Server sends the column's real type and the whole
					// value.
					byte[] text = Encoding.Unicode.GetBytes(s.Length > 4000 ? s[..4000] : s);
					o.W.Write((ushort)text.Length);
					o.W.Write(text);
				}
			}
		}
		o.Done(done, 0x11, rows.Count, 0xC1);
		return o.ToArray();
	}

	static void Types(SqliteDataReader reader, char[] types)
	{
		for (int i = 0; i < types.Length; i++)
		{
			string type = "";
			try { type = reader.GetDataTypeName(i).ToLowerInvariant(); }
			catch (InvalidOperationException) { }
			types[i] = type.StartsWith("int") ? 'i' : type == "datetime" ? 'd' : 's';
		}
	}

	// EXEC's arguments: @parameters and 'strings'.
	static List<string> Arguments(List<string> statement, Dictionary<string, object> parameters)
	{
		var arguments = new List<string>();
		foreach (string t in statement.Skip(2))
			if (t.StartsWith("@"))
				arguments.Add(Convert.ToString(parameters.GetValueOrDefault(t)));
			else if (t.EndsWith("'"))
				arguments.Add(t.Substring(t.IndexOf('\'') + 1, t.Length - t.IndexOf('\'') - 2).Replace("''", "'"));
		return arguments;
	}

	// The system procedures that GroupwareManager calls, with SQL Server's errors.
	void Procedure(string name, List<string> a)
	{
		bool Exists(string table, string key) => Execute("SELECT name FROM " + table + " WHERE name = @a", key) != null;
		// Only these five system procedures exist; any other name, including a user-defined
		// procedure, gives error 2812, unlike SQL Server.
		switch (name.ToLowerInvariant())
		{
			case "sp_addlogin":
				if (Exists("sys_logins", a[0]))
					throw new SqlError(15025, "The server principal '" + a[0] + "' already exists.");
				Execute("INSERT INTO sys_logins VALUES(@a, @b)", a[0], Hash(a[1]));
				break;
			case "sp_grantdbaccess":
				if (!Exists("sys_logins", a[0]))
					throw new SqlError(15007, "'" + a[0] + "' is not a valid login or you do not have permission.");
				string user = a.Count > 1 ? a[1] : a[0];
				if (Exists("sys_users", user))
					throw new SqlError(15023, "User, group, or role '" + user + "' already exists in the current database.");
				Execute("INSERT INTO sys_users VALUES(@a, @b)", user, a[0]);
				break;
			case "sp_addrolemember":
				// db_datareader and db_datawriter are the only roles; SQL Server also has db_owner
				// and the other fixed roles, as well as user-defined ones.
				if (a[0] != "db_datareader" && a[0] != "db_datawriter")
					throw new SqlError(15014, "The role '" + a[0] + "' does not exist in the current database.");
				if (!Exists("sys_users", a[1]))
					throw new SqlError(15410, "User or role '" + a[1] + "' does not exist in this database.");
				Execute("INSERT OR IGNORE INTO sys_rolemembers VALUES(@a, @b)", a[0], a[1]);
				break;
			case "sp_dropuser":
				if (!Exists("sys_users", a[0]))
					throw new SqlError(15008, "User '" + a[0] + "' does not exist in the current database.");
				Execute("DELETE FROM sys_rolemembers WHERE member = @a", a[0]);
				Execute("DELETE FROM sys_users WHERE name = @a", a[0]);
				break;
			case "sp_droplogin":
				if (!Exists("sys_logins", a[0]))
					throw new SqlError(15007, "'" + a[0] + "' is not a valid login or you do not have permission.");
				Execute("DELETE FROM sys_logins WHERE name = @a", a[0]);
				break;
			default:
				throw new SqlError(2812, "Could not find stored procedure '" + name + "'.");
		}
	}

	List<string> Roles(string user)
	{
		var roles = new List<string>();
		using var cmd = new SqliteCommand("SELECT role FROM sys_rolemembers WHERE member = @a", con);
		cmd.Parameters.AddWithValue("@a", user);
		using var r = cmd.ExecuteReader();
		while (r.Read())
			roles.Add(r.GetString(0));
		return roles;
	}

	// Runs SQLite's own SQL with @a and @b; the first value of the first row, if any.
	object Execute(string sql, string a = null, string b = null)
	{
		using var cmd = new SqliteCommand(sql, con);
		cmd.Parameters.AddWithValue("@a", (object)a ?? DBNull.Value);
		cmd.Parameters.AddWithValue("@b", (object)b ?? DBNull.Value);
		return cmd.ExecuteScalar();
	}

	static string Hash(string password) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password)));
}
