// Stand-in for the accounting system's SQL Server, for tests and the example only: no real SQL
// Server can run on these machines. It listens on 127.0.0.1:1433 (or the port given as first
// argument) and speaks the part of TDS 7.4 that System.Data.SqlClient uses against it: pre-login
// (answered without encryption), LOGIN7 (any user and password; the catalog names the database)
// and SQL batches. Each batch runs on MariaDB, in the database of the same name, and comes back as
// rows whose columns are all NVARCHAR text, with the count of rows affected, or as the error that
// MariaDB gave. The MariaDB server is read from VELVIRIO_STANDIN_MARIADB (a MySql.Data connection
// string without database), by default the velvirio user on 127.0.0.1:3306.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using MySql.Data.MySqlClient;

class Program
{
    const byte PreLogin = 0x12, Login7 = 0x10, SqlBatch = 0x01, Attention = 0x06, Tabular = 0x04;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // Latin1_General_CI_AS
    static string mariaDb;

    static void Main(string[] args)
    {
        mariaDb = Environment.GetEnvironmentVariable("VELVIRIO_STANDIN_MARIADB")
            ?? "Server=127.0.0.1;Port=3306;Uid=velvirio;Pwd=velvirio;SslMode=Disabled;AllowPublicKeyRetrieval=true";
        int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            Task.Run(() => Serve(client));
        }
    }

    static void Serve(TcpClient client)
    {
        using (client)
        using (NetworkStream net = client.GetStream())
        {
            MySqlConnection db = null;
            try
            {
                while (true)
                {
                    byte type;
                    byte[] data = ReadMessage(net, out type);
                    if (data == null) break;
                    if (type == PreLogin) Send(net, PreLoginAnswer());
                    else if (type == Login7)
                    {
                        string catalog = LoginCatalog(data);
                        db = new MySqlConnection(mariaDb + ";Database=" + catalog);
                        db.Open();
                        Send(net, LoginAnswer(catalog));
                    }
                    else if (type == SqlBatch) Send(net, RunBatch(db, BatchText(data)));
                    else if (type == Attention) Send(net, Done(0x0020, 0));
                }
            }
            catch (IOException) { }
            catch (Exception e) { Console.Error.WriteLine(e); }
            finally { db?.Dispose(); }
        }
    }

    // A message is one or more packets: an 8-byte header (type, status with 0x01 at the end,
    // big-endian length including the header), then the payload.
    static byte[] ReadMessage(Stream s, out byte type)
    {
        var payload = new MemoryStream();
        type = 0;
        while (true)
        {
            byte[] header = ReadExactly(s, 8);
            if (header == null) return null;
            type = header[0];
            int length = (header[2] << 8) | header[3];
            byte[] body = ReadExactly(s, length - 8);
            if (body == null) return null;
            payload.Write(body, 0, body.Length);
            if ((header[1] & 0x01) != 0) return payload.ToArray();
        }
    }

    static byte[] ReadExactly(Stream s, int count)
    {
        byte[] buffer = new byte[count];
        int read = 0;
        while (read < count)
        {
            int n = s.Read(buffer, read, count - read);
            if (n == 0) return null;
            read += n;
        }
        return buffer;
    }

    static void Send(Stream s, byte[] payload)
    {
        const int max = 4096 - 8;
        int offset = 0;
        byte packetId = 1;
        do
        {
            int size = Math.Min(max, payload.Length - offset);
            bool last = offset + size == payload.Length;
            byte[] packet = new byte[size + 8];
            packet[0] = Tabular;
            packet[1] = (byte)(last ? 0x01 : 0x00);
            packet[2] = (byte)((size + 8) >> 8);
            packet[3] = (byte)(size + 8);
            packet[6] = packetId++;
            Buffer.BlockCopy(payload, offset, packet, 8, size);
            s.Write(packet, 0, packet.Length);
            offset += size;
        } while (offset < payload.Length);
        s.Flush();
    }

    static byte[] PreLoginAnswer()
    {
        // Options VERSION (6 bytes), ENCRYPTION (1: not supported), INSTOPT (1), THREADID (0), MARS (1).
        var options = new (byte token, byte[] value)[]
        {
            (0x00, new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }), (0x01, new byte[] { 0x02 }), (0x02, new byte[] { 0 }),
            (0x03, new byte[0]), (0x04, new byte[] { 0 })
        };
        var table = new MemoryStream();
        var values = new MemoryStream();
        int offset = options.Length * 5 + 1;
        foreach (var (token, value) in options)
        {
            table.WriteByte(token);
            table.WriteByte((byte)((offset + values.Length) >> 8)); table.WriteByte((byte)(offset + values.Length));
            table.WriteByte((byte)(value.Length >> 8)); table.WriteByte((byte)value.Length);
            values.Write(value, 0, value.Length);
        }
        table.WriteByte(0xFF);
        values.WriteTo(table);
        return table.ToArray();
    }

    // LOGIN7 keeps (offset, length in characters) pairs after a 36-byte fixed part; the database
    // name is the ninth pair, at byte 68.
    static string LoginCatalog(byte[] login)
    {
        int offset = BitConverter.ToUInt16(login, 68), length = BitConverter.ToUInt16(login, 70);
        return Encoding.Unicode.GetString(login, offset, length * 2);
    }

    static byte[] LoginAnswer(string catalog)
    {
        var w = new Tokens();
        w.EnvChange(1, Encoding.Unicode.GetBytes(catalog), Encoding.Unicode.GetBytes("master"), true);
        w.EnvChange(7, Collation, new byte[0], false);
        // LOGINACK: interface, TDS 7.4, program name, program version.
        var ack = new Tokens();
        ack.Byte(1); ack.Raw(new byte[] { 0x74, 0x00, 0x00, 0x04 }); ack.BVarChar("Microsoft SQL Server"); ack.Raw(new byte[] { 15, 0, 0x07, 0xD0 });
        w.Byte(0xAD); w.UShort(ack.Length); w.Raw(ack.ToArray());
        w.Raw(Done(0, 0));
        return w.ToArray();
    }

    // SQL_BATCH starts with ALL_HEADERS (a 4-byte total length), then the UCS-2 text.
    static string BatchText(byte[] batch)
    {
        int headers = BitConverter.ToInt32(batch, 0);
        return Encoding.Unicode.GetString(batch, headers, batch.Length - headers);
    }

    static byte[] RunBatch(MySqlConnection db, string sql)
    {
        var w = new Tokens();
        try
        {
            using (var cmd = new MySqlCommand(sql, db))
            using (MySqlDataReader reader = cmd.ExecuteReader())
            {
                do
                {
                    if (reader.FieldCount == 0) continue;
                    w.Byte(0x81); w.UShort(reader.FieldCount);
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        w.Raw(new byte[] { 0, 0, 0, 0 }); w.UShort(0x0001); // user type, nullable
                        w.Byte(0xE7); w.UShort(8000); w.Raw(Collation);    // NVARCHAR(4000)
                        w.BVarChar(reader.GetName(i));
                    }
                    long rows = 0;
                    while (reader.Read())
                    {
                        w.Byte(0xD1);
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            if (reader.IsDBNull(i)) { w.UShort(0xFFFF); continue; }
                            byte[] text = Encoding.Unicode.GetBytes(Text(reader.GetValue(i)));
                            w.UShort(text.Length); w.Raw(text);
                        }
                        rows++;
                    }
                    w.Raw(Done(0x0011, rows, 0xC1)); // more results may follow, count valid
                } while (reader.NextResult());
                reader.Close();
                int affected = reader.RecordsAffected;
                w.Raw(affected >= 0 ? Done(0x0010, affected) : Done(0, 0));
            }
        }
        catch (MySqlException e)
        {
            var error = new Tokens();
            error.Int(50000 + e.Number); error.Byte(1); error.Byte(16);
            error.UShort(e.Message.Length); error.Raw(Encoding.Unicode.GetBytes(e.Message));
            error.BVarChar("velvirio-standin"); error.BVarChar(""); error.Int(1);
            w.Byte(0xAA); w.UShort(error.Length); w.Raw(error.ToArray());
            w.Raw(Done(0x0002, 0));
        }
        return w.ToArray();
    }

    static string Text(object value) =>
        value is DateTime d ? d.ToString("yyyy-MM-dd HH:mm:ss") : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);

    // DONE: status, current command (0xC1 for a SELECT, whose count is not rows affected), count.
    static byte[] Done(ushort status, long count, ushort command = 0)
    {
        var w = new Tokens();
        w.Byte(0xFD); w.UShort(status); w.UShort(command); w.Raw(BitConverter.GetBytes(count));
        return w.ToArray();
    }

    class Tokens
    {
        readonly MemoryStream m = new MemoryStream();
        public int Length => (int)m.Length;
        public byte[] ToArray() => m.ToArray();
        public void Byte(byte b) => m.WriteByte(b);
        public void Raw(byte[] b) => m.Write(b, 0, b.Length);
        public void UShort(int v) => Raw(BitConverter.GetBytes((ushort)v));
        public void Int(int v) => Raw(BitConverter.GetBytes(v));
        public void BVarChar(string s) { Byte((byte)s.Length); Raw(Encoding.Unicode.GetBytes(s)); }

        // ENVCHANGE: type, then new and old values, each prefixed with its length (in characters
        // for text, in bytes otherwise).
        public void EnvChange(byte type, byte[] nuevo, byte[] anterior, bool texto)
        {
            int div = texto ? 2 : 1;
            Byte(0xE3); UShort(1 + 1 + nuevo.Length + 1 + anterior.Length);
            Byte(type); Byte((byte)(nuevo.Length / div)); Raw(nuevo); Byte((byte)(anterior.Length / div)); Raw(anterior);
        }
    }
}
