// Stand-in for SQL Server, which is not served here. It listens on 127.0.0.1:1433 and speaks
// the part of SQL Server's wire protocol (TDS 7.4) that Mono's System.Data.SqlClient uses for
// this API: PRELOGIN, LOGIN7, SQL batches, sp_executesql with nvarchar and int parameters,
// results and errors. SQLite does the real work, through Microsoft.Data.Sqlite.
// Usage: SqlServer <SQLite file> <schema file>; the schema is run when the file is new.
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

string connectionString = new SqliteConnectionStringBuilder { DataSource = args[0], ForeignKeys = true }.ToString();
if (!File.Exists(args[0]))
{
    using var db = new SqliteConnection(connectionString);
    db.Open();
    using var create = db.CreateCommand();
    create.CommandText = File.ReadAllText(args[1]);
    create.ExecuteNonQuery();
}
var listener = new TcpListener(IPAddress.Loopback, 1433);
listener.Start();
Console.WriteLine("SQL Server stand-in on 127.0.0.1:1433, data in " + args[0]);
while (true)
{
    var client = listener.AcceptTcpClient();
    new Thread(() => Tds.Serve(client, connectionString)) { IsBackground = true }.Start();
}

static class Tds
{
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    public static void Serve(TcpClient client, string connectionString)
    {
        using var stream = client.GetStream();
        using var db = new SqliteConnection(connectionString);
        db.Open();
        try
        {
            while (true)
            {
                byte[] message = ReadMessage(stream, out byte type);
                var reply = new BinaryWriter(new MemoryStream());
                try
                {
                    Reply(db, type, message, reply);
                }
                catch (Exception e)
                {
                    reply = new BinaryWriter(new MemoryStream());
                    Error(reply, ErrorNumber(e), e.Message);
                }
                WriteMessage(stream, ((MemoryStream)reply.BaseStream).ToArray());
            }
        }
        catch (IOException)
        {
            // the client closed the connection
        }
    }

    static void Reply(SqliteConnection db, byte type, byte[] message, BinaryWriter w)
    {
        switch (type)
        {
            case 0x12: // PRELOGIN: VERSION at offset 11 (6 bytes), ENCRYPTION at 17 (1 byte: not supported)
                w.Write(new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 15, 0, 0x07, 0xD0, 0, 0, 0x02 });
                break;
            case 0x10: // LOGIN7
                EnvChange(w, 1, BVarChar("Alunos_Discalculia"), BVarChar("master"));
                EnvChange(w, 7, [5, .. Collation], [0]);
                byte[] program = BVarChar("SQL Server stand-in");
                w.Write((byte)0xAD);
                w.Write((ushort)(1 + 4 + program.Length + 4));
                w.Write((byte)1);
                w.Write(new byte[] { 0x74, 0, 0, 4 });
                w.Write(program);
                w.Write(new byte[] { 15, 0, 0, 0 });
                EnvChange(w, 4, BVarChar("8000"), BVarChar("4096"));
                Done(w, 0, 0, 0);
                break;
            case 0x01: // SQL batch: ALL_HEADERS, then the text
                int headers = BitConverter.ToInt32(message, 0);
                Execute(db, Encoding.Unicode.GetString(message, headers, message.Length - headers), [], w);
                break;
            case 0x03: // RPC
                Rpc(db, message, w);
                break;
            default:
                throw new NotSupportedException($"TDS message type 0x{type:X2}");
        }
    }

    static void Rpc(SqliteConnection db, byte[] message, BinaryWriter w)
    {
        var r = new BinaryReader(new MemoryStream(message));
        r.BaseStream.Position = r.ReadInt32();
        if (r.ReadUInt16() != 0xFFFF || r.ReadUInt16() != 10)
            throw new NotSupportedException("only sp_executesql is served");
        r.ReadUInt16(); // option flags
        var parameters = new List<(string Name, object Value)>();
        while (r.BaseStream.Position < message.Length)
        {
            string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
            r.ReadByte(); // status flags
            parameters.Add((name, ReadValue(r)));
        }
        // @stmt, then @params (the declarations), then the values
        Execute(db, (string)parameters[0].Value, parameters.Skip(2), w);
    }

    static object ReadValue(BinaryReader r)
    {
        byte type = r.ReadByte();
        if (type == 0x26) // INTN
        {
            r.ReadByte();
            return r.ReadByte() switch
            {
                0 => DBNull.Value,
                1 => r.ReadByte(),
                2 => r.ReadInt16(),
                4 => r.ReadInt32(),
                _ => r.ReadInt64()
            };
        }
        if (type == 0xE7) // NVARCHAR
        {
            r.ReadUInt16();
            r.ReadBytes(Collation.Length);
            int length = r.ReadUInt16();
            return length == 0xFFFF ? DBNull.Value : Encoding.Unicode.GetString(r.ReadBytes(length));
        }
        throw new NotSupportedException($"parameter type 0x{type:X2}");
    }

    static void Execute(SqliteConnection db, string sql, IEnumerable<(string Name, object Value)> parameters, BinaryWriter w)
    {
        using var cmd = db.CreateCommand();
        cmd.CommandText = sql;
        foreach (var p in parameters)
            cmd.Parameters.AddWithValue(p.Name, p.Value);
        using var reader = cmd.ExecuteReader();
        if (reader.FieldCount == 0)
        {
            Done(w, 0x10, 0xC3, reader.RecordsAffected);
            return;
        }
        var isInt = new bool[reader.FieldCount];
        w.Write((byte)0x81); // COLMETADATA
        w.Write((ushort)reader.FieldCount);
        for (int i = 0; i < reader.FieldCount; i++)
        {
            isInt[i] = reader.GetDataTypeName(i).Contains("INT", StringComparison.OrdinalIgnoreCase);
            w.Write(0); // user type
            w.Write((ushort)1); // nullable
            if (isInt[i])
                w.Write(new byte[] { 0x26, 4 });
            else
                w.Write([0xE7, 0x40, 0x1F, .. Collation]);
            w.Write(BVarChar(reader.GetName(i)));
        }
        long rows = 0;
        for (; reader.Read(); rows++)
        {
            w.Write((byte)0xD1); // ROW
            for (int i = 0; i < reader.FieldCount; i++)
            {
                if (reader.IsDBNull(i))
                    w.Write(isInt[i] ? new byte[] { 0 } : new byte[] { 0xFF, 0xFF });
                else if (isInt[i])
                {
                    w.Write((byte)4);
                    w.Write(reader.GetInt32(i));
                }
                else
                {
                    byte[] text = Encoding.Unicode.GetBytes(reader.GetString(i));
                    w.Write((ushort)text.Length);
                    w.Write(text);
                }
            }
        }
        Done(w, 0x10, 0xC1, rows);
    }

    // SQL Server's numbers: 2627 a duplicate key, 547 a foreign key conflict
    static int ErrorNumber(Exception e) => (e as SqliteException)?.SqliteExtendedErrorCode switch
    {
        1555 or 2067 => 2627,
        787 => 547,
        _ => 50000
    };

    static void Error(BinaryWriter w, int number, string message)
    {
        byte[] text = Encoding.Unicode.GetBytes(message), server = BVarChar("localhost");
        w.Write((byte)0xAA);
        w.Write((ushort)(4 + 1 + 1 + 2 + text.Length + server.Length + 1 + 4));
        w.Write(number);
        w.Write((byte)1); // state
        w.Write((byte)16); // class
        w.Write((ushort)message.Length);
        w.Write(text);
        w.Write(server);
        w.Write((byte)0); // procedure
        w.Write(1); // line
        Done(w, 0x02, 0, 0);
    }

    static void EnvChange(BinaryWriter w, byte type, byte[] newValue, byte[] oldValue)
    {
        w.Write((byte)0xE3);
        w.Write((ushort)(1 + newValue.Length + oldValue.Length));
        w.Write(type);
        w.Write(newValue);
        w.Write(oldValue);
    }

    static void Done(BinaryWriter w, ushort status, ushort command, long count)
    {
        w.Write((byte)0xFD);
        w.Write(status);
        w.Write(command);
        w.Write(count);
    }

    static byte[] BVarChar(string s) => [(byte)s.Length, .. Encoding.Unicode.GetBytes(s)];

    static byte[] ReadMessage(Stream s, out byte type)
    {
        var body = new MemoryStream();
        var header = new byte[8];
        do
        {
            s.ReadExactly(header);
            var part = new byte[(header[2] << 8 | header[3]) - 8];
            s.ReadExactly(part);
            body.Write(part);
        } while ((header[1] & 0x01) == 0);
        type = header[0];
        return body.ToArray();
    }

    static void WriteMessage(Stream s, byte[] data)
    {
        const int size = 4096 - 8;
        int offset = 0;
        byte packet = 1;
        do
        {
            int n = Math.Min(size, data.Length - offset);
            byte last = (byte)(offset + n == data.Length ? 1 : 0);
            s.Write([0x04, last, (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, packet++, 0]);
            s.Write(data, offset, n);
            offset += n;
        } while (offset < data.Length);
    }
}
