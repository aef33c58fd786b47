// Stand-in for SQL Server: a small server on loopback that speaks the part of TDS 7.4 that
// System.Data.SqlClient uses (PRELOGIN without encryption, LOGIN7 taking any login, SQL batches,
// RPC sp_executesql, attention) and hands each statement, with its parameters, to SQLite.
// Usage: SqlServer <database file> [port, 1433 by default] [file.sql ...]
// A missing database file is created from DTDB.sql; the .sql files named are run at start.
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

// Accepts loopback clients on one thread each, reassembles TDS messages, and answers the login
// with fixed acknowledgement tokens. Every batch or sp_executesql call runs on one shared SQLite
// connection under a lock, and the results go back as TDS tokens.
Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
var varchar = Encoding.GetEncoding(1252);
byte[] collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
var epoch = new DateTime(1900, 1, 1); // day 0 of TDS datetime
var isNew = !File.Exists(args[0]);
var db = new SqliteConnection("Data Source=" + args[0]);
db.Open();
foreach (var file in (isNew ? new[] { Path.Combine(AppContext.BaseDirectory, "DTDB.sql") } : []).Concat(args.Skip(2)))
{
	using var command = new SqliteCommand(File.ReadAllText(file), db);
	command.ExecuteNonQuery();
}
var port = args.Length > 1 ? int.Parse(args[1]) : 1433;
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"SQL Server stand-in on 127.0.0.1:{port}, database {args[0]}");
while (true)
{
	var client = listener.AcceptTcpClient();
	new Thread(() => Serve(client)).Start();
}

void Serve(TcpClient client)
{
	using var stream = client.GetStream();
	try
	{
		while (true)
		{
			var (type, data) = Receive(stream);
			Send(stream, type switch
			{
				0x12 => [0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 15, 0, 0x07, 0xD0, 0, 0, 2], // VERSION, ENCRYPT_NOT_SUP
				0x10 => LoginAck(),
				0x01 => Execute(Encoding.Unicode.GetString(data[BitConverter.ToInt32(data)..]), [], false), // after ALL_HEADERS
				0x03 => Rpc(data),
				0x06 => Reply(w => Done(w, 0xFD, 0x20, 0)),
				_ => throw new NotSupportedException($"TDS packet type {type}"),
			});
		}
	}
	catch (Exception e)
	{
		if (e is not EndOfStreamException)
			Console.Error.WriteLine(e.Message);
	}
}

(byte, byte[]) Receive(Stream stream)
{
	var message = new MemoryStream();
	var header = new byte[8];
	do
	{
		stream.ReadExactly(header);
		var body = new byte[(header[2] << 8 | header[3]) - 8];
		stream.ReadExactly(body);
		message.Write(body);
	} while ((header[1] & 1) == 0);
	return (header[0], message.ToArray());
}

void Send(Stream stream, byte[] data)
{
	const int size = 4096 - 8;
	byte id = 1;
	for (var offset = 0; offset == 0 || offset < data.Length; offset += size)
	{
		var length = Math.Min(size, data.Length - offset);
		var last = offset + length == data.Length;
		stream.Write([4, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, id++, 0]);
		stream.Write(data, offset, length);
	}
}

byte[] Reply(Action<BinaryWriter> write)
{
	var buffer = new MemoryStream();
	write(new BinaryWriter(buffer));
	return buffer.ToArray();
}

void Token(BinaryWriter w, byte token, Action<BinaryWriter> write)
{
	var body = Reply(write);
	w.Write(token);
	w.Write((ushort)body.Length);
	w.Write(body);
}

void BVarChar(BinaryWriter w, string text)
{
	w.Write((byte)text.Length);
	w.Write(Encoding.Unicode.GetBytes(text));
}

void Done(BinaryWriter w, byte token, ushort status, long count, ushort command = 0)
{
	w.Write(token);
	w.Write(status);
	w.Write(command);
	w.Write(count);
}

byte[] LoginAck() => Reply(w =>
{
	Token(w, 0xE3, e => { e.Write((byte)1); BVarChar(e, "DTDB"); BVarChar(e, "master"); });
	Token(w, 0xE3, e => { e.Write((byte)7); e.Write((byte)collation.Length); e.Write(collation); e.Write((byte)0); });
	Token(w, 0xAD, e => { e.Write((byte)1); e.Write(new byte[] { 0x74, 0, 0, 4 }); BVarChar(e, "Microsoft SQL Server"); e.Write(new byte[] { 15, 0, 0x07, 0xD0 }); });
	Token(w, 0xE3, e => { e.Write((byte)4); BVarChar(e, "4096"); BVarChar(e, "4096"); });
	Done(w, 0xFD, 0, 0);
});

byte[] Rpc(byte[] data)
{
	var p = BitConverter.ToInt32(data);
	// A stored procedure other than sp_executesql gets an error reply here, where SQL Server would
	// run it.
	if (BitConverter.ToUInt16(data, p) != 0xFFFF || BitConverter.ToUInt16(data, p + 2) != 10)
		return Error("Only sp_executesql is served.", true);
	p += 6;
	var values = new List<(string, object)>();
	while (p < data.Length)
	{
		var name = Encoding.Unicode.GetString(data, p + 1, data[p] * 2);
		p += data[p] * 2 + 2;
		object value = DBNull.Value;
		// Only string and datetime parameters are read, and any other type ends the call with an
		// error, unlike SQL Server.
		switch (data[p++])
		{
			case 0xE7: case 0xEF: case 0xA7: case 0xAF: // nvarchar, nchar, varchar, char
				var encoding = data[p - 1] > 0xE0 ? Encoding.Unicode : varchar;
				int length = BitConverter.ToUInt16(data, p + 7);
				p += 9;
				if (length == 0xFFFF)
					break;
				value = encoding.GetString(data, p, length);
				p += length;
				break;
			case 0x6F: // datetime
				length = data[p + 1];
				p += 2;
				if (length == 8)
					value = epoch.AddDays(BitConverter.ToInt32(data, p)).AddTicks(BitConverter.ToUInt32(data, p + 4) * 100000L / 3);
				p += length;
				break;
			default:
				return Error($"Parameter type 0x{data[p - 1]:X2} is not served.", true);
		}
		values.Add((name, value));
	}
	return Execute((string)values[0].Item2, values.Skip(2), true);
}

byte[] Execute(string sql, IEnumerable<(string, object)> parameters, bool rpc)
{
	lock (db)
	{
		try
		{
			using var command = new SqliteCommand(sql, db);
			foreach (var (name, value) in parameters)
				command.Parameters.AddWithValue(name, value);
			using var reader = command.ExecuteReader();
			return Reply(w =>
			{
				do
				{
					if (reader.FieldCount > 0)
						Rows(w, reader, rpc);
				} while (reader.NextResult());
				Done(w, (byte)(rpc ? 0xFE : 0xFD), (ushort)(reader.RecordsAffected < 0 ? 0 : 0x10), Math.Max(reader.RecordsAffected, 0));
			});
		}
		catch (SqliteException e)
		{
			return Error(e.Message, rpc);
		}
	}
}

void Rows(BinaryWriter w, SqliteDataReader reader, bool rpc)
{
	var columns = reader.FieldCount;
	var dates = Enumerable.Range(0, columns).Select(i => reader.GetDataTypeName(i).Contains("date", StringComparison.OrdinalIgnoreCase)).ToArray();
	var rows = new List<object[]>();
	while (reader.Read())
	{
		rows.Add(new object[columns]);
		reader.GetValues(rows[^1]);
	}
	var kinds = new char[columns];
	w.Write((byte)0x81);
	w.Write((ushort)columns);
	for (var i = 0; i < columns; i++)
	{
		var first = rows.Select(row => row[i]).FirstOrDefault(value => value is not DBNull);
		// A column's type comes from its first non-null SQLite value, not from a declared SQL
		// Server type.
		kinds[i] = dates[i] ? 'd' : first is long ? 'i' : first is double ? 'f' : 's';
		w.Write(0); // user type
		w.Write((ushort)1); // nullable
		if (kinds[i] == 's')
		{
			w.Write((byte)0xE7);
			w.Write((ushort)8000);
			w.Write(collation);
		}
		else
			w.Write(new byte[] { kinds[i] == 'd' ? (byte)0x6F : kinds[i] == 'i' ? (byte)0x26 : (byte)0x6D, 8 });
		BVarChar(w, reader.GetName(i));
	}
	foreach (var row in rows)
	{
		w.Write((byte)0xD1);
		for (var i = 0; i < columns; i++)
		{
			if (row[i] is DBNull)
				w.Write(kinds[i] == 's' ? [0xFF, 0xFF] : new byte[1]);
			else if (kinds[i] == 's')
			{
				var text = Encoding.Unicode.GetBytes(Convert.ToString(row[i], System.Globalization.CultureInfo.InvariantCulture));
				w.Write((ushort)text.Length);
				w.Write(text);
			}
			else
			{
				w.Write((byte)8);
				if (kinds[i] == 'd')
				{
					var time = Convert.ToDateTime(row[i], System.Globalization.CultureInfo.InvariantCulture);
					w.Write((time.Date - epoch).Days);
					w.Write((uint)(time.TimeOfDay.Ticks * 3 / 100000));
				}
				else if (kinds[i] == 'i')
					w.Write((long)row[i]);
				else
					w.Write((double)row[i]);
			}
		}
	}
	Done(w, (byte)(rpc ? 0xFF : 0xFD), 0x11, rows.Count, 0xC1); // DONE_MORE | DONE_COUNT, SELECT
}

byte[] Error(string message, bool rpc) => Reply(w =>
{
	Token(w, 0xAA, e =>
	{
		// Every error carries number 50000 and SQLite's message text, where SQL Server would send
		// its own error number and message.
		e.Write(50000);
		e.Write((byte)1);
		e.Write((byte)16);
		e.Write((ushort)message.Length);
		e.Write(Encoding.Unicode.GetBytes(message));
		BVarChar(e, Environment.MachineName);
		BVarChar(e, "");
		e.Write(1);
	});
	Done(w, (byte)(rpc ? 0xFE : 0xFD), 0x02, 0);
});
