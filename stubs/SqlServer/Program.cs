// Stand-in for Microsoft SQL Server. It listens on localhost:1433, speaks TDS 7.4 as Mono's SqlClient
// does (pre-login without encryption, SQL logins and integrated logins over SSPI, SQL batches and
// sp_executesql calls) and hands the T-SQL to SQLite (Database.cs).
// Usage: SqlServerStandIn <database file> [<schema file, run when the database file is new>]
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;

static class Program
{
	static void Main(string[] args)
	{
		var db = new Database(args.Length > 0 ? args[0] : "groupware.db", args.Length > 1 ? args[1] : null);
		Listen(IPAddress.Loopback, db);
		try { Listen(IPAddress.IPv6Loopback, db); }
		catch (SocketException) { }
		Console.WriteLine("SQL Server stand-in listening on localhost:1433");
	}

	static void Listen(IPAddress address, Database db)
	{
		var listener = new TcpListener(address, 1433);
		listener.Start();
		new Thread(() => { while (true) { var c = listener.AcceptTcpClient(); new Thread(() => new Session(c, db).Run()).Start(); } }).Start();
	}
}

// One client connection.
class Session
{
	readonly TcpClient client;
	readonly NetworkStream stream;
	readonly Database db;
	int packetSize = 4096;
	byte packetId;
	DbUser user;

	public Session(TcpClient client, Database db)
	{
		this.client = client;
		this.db = db;
		stream = client.GetStream();
	}

	public void Run()
	{
		try
		{
			using (client)
			{
				var (type, data) = Read();
				if (type == 0x12)
				{
					// The pre-login reply says encryption is not supported, so the login and all
					// later traffic are unencrypted, whereas SQL Server normally offers TLS.
					Send(PreLoginReply());
					(type, data) = Read();
				}
				if (type != 0x10 || !Login(data))
					return;
				while (true)
				{
					(type, data) = Read();
					if (data == null)
						return;
					var o = new Tds();
					if (type == 0x01)
					{
						int skip = BitConverter.ToInt32(data, 0);
						bool ok = db.Run(Encoding.Unicode.GetString(data, skip, data.Length - skip), new Dictionary<string, object>(), user, o, false);
						o.Done(0xFD, (ushort)(ok ? 0 : 2), 0);
					}
					else if (type == 0x03)
					{
						var (sql, parameters) = ReadRpc(data);
						bool ok = db.Run(sql, parameters, user, o, true);
						o.W.Write((byte)0x79);
						o.W.Write(ok ? 0 : 1);
						o.Done(0xFE, (ushort)(ok ? 0 : 2), 0);
					}
					else if (type == 0x06)
						o.Done(0xFD, 0x20, 0);
					Send(o.ToArray());
				}
			}
		}
		catch (Exception e)
		{
			Console.Error.WriteLine(e.Message);
		}
	}

	// A whole message: its packets' payloads up to the one with the end-of-message bit.
	(byte, byte[]) Read()
	{
		var message = new MemoryStream();
		byte type, status;
		do
		{
			byte[] header = ReadExact(8);
			if (header == null)
				return (0, null);
			type = header[0];
			status = header[1];
			message.Write(ReadExact((header[2] << 8 | header[3]) - 8));
		} while ((status & 1) == 0);
		return (type, message.ToArray());
	}

	byte[] ReadExact(int n)
	{
		var buffer = new byte[n];
		for (int got = 0, r; got < n; got += r)
			if ((r = stream.Read(buffer, got, n - got)) == 0)
				return null;
		return buffer;
	}

	// A tabular result (type 4), cut into packets of the agreed size.
	void Send(byte[] data)
	{
		int offset = 0;
		do
		{
			int n = Math.Min(packetSize - 8, data.Length - offset);
			bool last = offset + n >= data.Length;
			stream.Write(new byte[] { 4, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, packetId++, 0 });
			stream.Write(data, offset, n);
			offset += n;
		} while (offset < data.Length);
	}

	// VERSION 8.0.2039, ENCRYPTION not supported, INSTOPT ok, MARS off.
	static byte[] PreLoginReply() => new byte[] {
		0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF,
		8, 0, 0x07, 0xF7, 0, 0, 2, 0, 0 };

	bool Login(byte[] d)
	{
		string Field(int at) => Encoding.Unicode.GetString(d, BitConverter.ToUInt16(d, at), BitConverter.ToUInt16(d, at + 2) * 2);
		packetSize = BitConverter.ToInt32(d, 8);
		var o = new Tds();
		string name = Field(40);
		if ((d[25] & 0x80) != 0)
		{
			int length = BitConverter.ToUInt16(d, 80);
			byte[] blob = d.AsSpan(BitConverter.ToUInt16(d, 78), length == 0xFFFF ? BitConverter.ToInt32(d, 90) : length).ToArray();
			using var auth = new NegotiateAuthentication(new NegotiateAuthenticationServerOptions { Package = "Negotiate" });
			while (true)
			{
				byte[] reply = auth.GetOutgoingBlob(blob, out var status);
				if (status != NegotiateAuthenticationStatusCode.ContinueNeeded)
				{
					if (status == NegotiateAuthenticationStatusCode.Completed)
						user = new DbUser(auth.RemoteIdentity.Name, true);
					break;
				}
				var token = new Tds();
				token.W.Write((byte)0xED);
				token.W.Write((ushort)reply.Length);
				token.W.Write(reply);
				Send(token.ToArray());
				blob = Read().Item2;
			}
		}
		else
		{
			byte[] password = d.AsSpan(BitConverter.ToUInt16(d, 44), BitConverter.ToUInt16(d, 46) * 2).ToArray();
			for (int i = 0; i < password.Length; i++)
			{
				int b = password[i] ^ 0xA5;
				password[i] = (byte)(b << 4 | b >> 4);
			}
			user = db.LogIn(name, Encoding.Unicode.GetString(password));
		}
		if (user == null)
		{
			o.Error(18456, 14, "Login failed for user '" + name + "'.");
			o.Done(0xFD, 2, 0);
			Send(o.ToArray());
			return false;
		}
		// The database is always Groupware, whatever database the login asks for.
		o.EnvChange(1, "Groupware", "master");
		o.W.Write(new byte[] { 0xE3, 8, 0, 7, 5, 0x09, 0x04, 0xD0, 0, 0, 0 });
		o.W.Write((byte)0xAD);
		o.W.Write((ushort)(1 + 4 + 1 + 2 * 20 + 4));
		o.W.Write(new byte[] { 1, 0x74, 0, 0, 4 });
		o.BVarChar("Microsoft SQL Server");
		o.W.Write(new byte[] { 8, 0, 0x07, 0xF7 });
		o.EnvChange(4, packetSize.ToString(), packetSize.ToString());
		o.Done(0xFD, 0, 0);
		Send(o.ToArray());
		return true;
	}

	// An sp_executesql call: the statement, the parameters' declarations, then their values.
	static (string, Dictionary<string, object>) ReadRpc(byte[] d)
	{
		// The procedure name is skipped, so every RPC is read as sp_executesql; SQL Server runs
		// the procedure it names.
		int p = BitConverter.ToInt32(d, 0);
		int nameLength = BitConverter.ToUInt16(d, p);
		p += nameLength == 0xFFFF ? 4 : 2 + nameLength * 2;
		p += 2;
		var values = new List<(string, object)>();
		while (p < d.Length)
		{
			string name = Encoding.Unicode.GetString(d, p + 1, d[p] * 2);
			p += 1 + d[p] * 2 + 1;
			byte type = d[p++];
			object value = null;
			if (type == 0x26)
			{
				int length = d[p + 1];
				if (length > 0)
					value = length == 8 ? BitConverter.ToInt64(d, p + 2) : BitConverter.ToInt32(d, p + 2);
				p += 2 + length;
			}
			else if (type == 0xE7 || type == 0xEF)
			{
				int max = BitConverter.ToUInt16(d, p);
				p += 7;
				var text = new MemoryStream();
				if (max == 0xFFFF)
				{
					bool isNull = BitConverter.ToUInt64(d, p) == ulong.MaxValue;
					p += 8;
					for (int chunk; !isNull && (chunk = BitConverter.ToInt32(d, p)) != 0; p += chunk)
						text.Write(d, p += 4, chunk);
					if (!isNull)
						p += 4;
					value = isNull ? null : Encoding.Unicode.GetString(text.ToArray());
				}
				else
				{
					int length = BitConverter.ToUInt16(d, p);
					p += 2;
					if (length != 0xFFFF)
					{
						value = Encoding.Unicode.GetString(d, p, length);
						p += length;
					}
				}
			}
			else
				throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
			values.Add((name, value));
		}
		var parameters = new Dictionary<string, object>();
		for (int i = 2; i < values.Count; i++)
			parameters[values[i].Item1] = values[i].Item2;
		return ((string)values[0].Item2, parameters);
	}
}

// Tokens of a tabular result.
class Tds
{
	readonly MemoryStream buffer = new MemoryStream();
	public readonly BinaryWriter W;

	public Tds() { W = new BinaryWriter(buffer, Encoding.Unicode); }

	public byte[] ToArray() => buffer.ToArray();

	public void BVarChar(string s)
	{
		W.Write((byte)s.Length);
		W.Write(Encoding.Unicode.GetBytes(s));
	}

	public void Done(byte token, ushort status, long count, ushort command = 0)
	{
		W.Write(token);
		W.Write(status);
		W.Write(command);
		W.Write(count);
	}

	public void EnvChange(byte type, string value, string old)
	{
		W.Write((byte)0xE3);
		W.Write((ushort)(3 + 2 * (value.Length + old.Length)));
		W.Write(type);
		BVarChar(value);
		BVarChar(old);
	}

	public void Error(int number, byte severity, string message)
	{
		W.Write((byte)0xAA);
		W.Write((ushort)(4 + 1 + 1 + 2 + 2 * message.Length + 1 + 2 * 9 + 1 + 4));
		W.Write(number);
		W.Write((byte)1);
		W.Write(severity);
		W.Write((ushort)message.Length);
		W.Write(Encoding.Unicode.GetBytes(message));
		BVarChar("localhost");
		W.Write((byte)0);
		W.Write(1);
	}
}
