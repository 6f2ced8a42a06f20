// SQL Server's stand-in for development and tests, not SQL Server: a small TDS 7.4 server on
// 127.0.0.1 that speaks just enough of the protocol for System.Data.SqlClient and runs each
// statement on SQLite through Microsoft.Data.Sqlite.
// Usage: SqlServer PORT [SCRIPT.sql ...]   (the scripts are run once at start, e.g. the schema)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace SqlServer
{
    public static class Program
    {
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        static readonly DateTime Epoch = new DateTime(1900, 1, 1);
        static string database;

        public static void Main(string[] args)
        {
            int port = Start(int.Parse(args[0]), args[1..]);
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1," + port);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Runs the scripts on a new database, then serves; port 0 takes a free one.</summary>
        public static int Start(int port, params string[] scripts)
        {
            database = Path.Combine(Path.GetTempPath(), "sqlserver-stand-in-" + Guid.NewGuid() + ".db");
            using (SqliteConnection db = Open())
                foreach (string script in scripts)
                {
                    string sql = Regex.Replace(File.ReadAllText(script), @"INT\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)", "INTEGER", RegexOptions.IgnoreCase);
                    new SqliteCommand(sql, db).ExecuteNonQuery();
                }
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() => { while (true) { TcpClient client = listener.AcceptTcpClient(); new Thread(() => Serve(client)) { IsBackground = true }.Start(); } }) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        static SqliteConnection Open()
        {
            SqliteConnection db = new SqliteConnection("Data Source=" + database + ";Default Timeout=30");
            db.Open();
            db.CreateFunction("GETDATE", () => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            db.CreateFunction("SCOPE_IDENTITY", () => raw.sqlite3_last_insert_rowid(db.Handle));
            return db;
        }

        static void Serve(TcpClient client)
        {
            using (client)
            using (SqliteConnection db = Open())
            {
                NetworkStream net = client.GetStream();
                try
                {
                    while (true)
                    {
                        byte type;
                        BinaryReader req = new BinaryReader(new MemoryStream(ReadRequest(net, out type)), Encoding.Unicode);
                        MemoryStream reply = new MemoryStream();
                        BinaryWriter w = new BinaryWriter(reply, Encoding.Unicode);
                        if (type == 0x12)
                            w.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 16, 0, 0, 0, 0, 0, 2 });
                        else if (type == 0x10)
                            Login(w);
                        else if (type == 0x01 || type == 0x03)
                            Run(db, req, type, w);
                        Send(net, reply.ToArray());
                    }
                }
                catch (EndOfStreamException) { }
                catch (IOException) { }
            }
        }

        static byte[] ReadRequest(NetworkStream net, out byte type)
        {
            MemoryStream body = new MemoryStream();
            byte[] header = new byte[8];
            do
            {
                net.ReadExactly(header);
                byte[] part = new byte[(header[2] << 8 | header[3]) - 8];
                net.ReadExactly(part);
                body.Write(part);
            } while ((header[1] & 1) == 0);
            type = header[0];
            return body.ToArray();
        }

        static void Send(NetworkStream net, byte[] data)
        {
            int offset = 0;
            do
            {
                int n = Math.Min(4088, data.Length - offset);
                bool last = offset + n == data.Length;
                net.Write(new byte[] { 4, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, 1, 0 });
                net.Write(data, offset, n);
                offset += n;
            } while (offset < data.Length);
        }

        static void Login(BinaryWriter w)
        {
            w.Write((byte)0xE3); w.Write((ushort)8); w.Write((byte)7); w.Write((byte)5); w.Write(Collation); w.Write((byte)0);
            byte[] name = Encoding.Unicode.GetBytes("stand-in");
            w.Write((byte)0xAD); w.Write((ushort)(10 + name.Length)); w.Write((byte)1);
            w.Write(new byte[] { 0x74, 0, 0, 4 }); w.Write((byte)(name.Length / 2)); w.Write(name); w.Write(new byte[] { 1, 0, 0, 0 });
            Done(w, 0, 0, 0);
        }

        static void Done(BinaryWriter w, int status, int curcmd, long count)
        {
            w.Write((byte)0xFD); w.Write((ushort)status); w.Write((ushort)curcmd); w.Write(count);
        }

        static void Run(SqliteConnection db, BinaryReader req, byte type, BinaryWriter w)
        {
            req.BaseStream.Position = req.ReadInt32();
            string sql;
            List<(string, object)> values = new List<(string, object)>();
            if (type == 0x01)
                sql = Encoding.Unicode.GetString(req.ReadBytes((int)(req.BaseStream.Length - req.BaseStream.Position)));
            else
            {
                req.ReadBytes(6);
                sql = (string)ReadParameter(req, out _);
                ReadParameter(req, out _);
                while (req.BaseStream.Position < req.BaseStream.Length)
                {
                    object value = ReadParameter(req, out string name);
                    values.Add((name, value));
                }
            }
            List<string> statements = Split(sql);
            for (int i = 0; i < statements.Count; i++)
            {
                int more = i < statements.Count - 1 ? 1 : 0;
                try
                {
                    SqliteCommand cmd = new SqliteCommand(statements[i], db);
                    foreach ((string name, object value) in values)
                        cmd.Parameters.AddWithValue(name, value);
                    int before = raw.sqlite3_total_changes(db.Handle);
                    using SqliteDataReader r = cmd.ExecuteReader();
                    if (r.FieldCount == 0)
                        Done(w, 0x10 | more, 0, raw.sqlite3_total_changes(db.Handle) - before);
                    else
                        Rows(r, w, more);
                }
                catch (Exception ex)
                {
                    byte[] msg = Encoding.Unicode.GetBytes(ex.Message);
                    w.Write((byte)0xAA); w.Write((ushort)(14 + msg.Length));
                    w.Write(50000); w.Write((byte)1); w.Write((byte)16);
                    w.Write((ushort)(msg.Length / 2)); w.Write(msg); w.Write((byte)0); w.Write((byte)0); w.Write(1);
                    Done(w, 2, 0, 0);
                    return;
                }
            }
        }

        static object ReadParameter(BinaryReader req, out string name)
        {
            name = Encoding.Unicode.GetString(req.ReadBytes(req.ReadByte() * 2));
            req.ReadByte();
            byte type = req.ReadByte();
            if (type == 0xE7)
            {
                ushort max = req.ReadUInt16();
                req.ReadBytes(5);
                if (max != 0xFFFF)
                {
                    ushort n = req.ReadUInt16();
                    return n == 0xFFFF ? DBNull.Value : Encoding.Unicode.GetString(req.ReadBytes(n));
                }
                if (req.ReadInt64() == -1)
                    return DBNull.Value;
                MemoryStream text = new MemoryStream();
                for (int chunk = req.ReadInt32(); chunk > 0; chunk = req.ReadInt32())
                    text.Write(req.ReadBytes(chunk));
                return Encoding.Unicode.GetString(text.ToArray());
            }
            req.ReadByte();
            byte length = req.ReadByte();
            if (length == 0)
                return DBNull.Value;
            switch (type)
            {
                case 0x26: return length == 8 ? req.ReadInt64() : req.ReadInt32();
                case 0x68: return req.ReadByte() != 0;
                case 0x6D: return length == 8 ? req.ReadDouble() : req.ReadSingle();
                case 0x6F: return Epoch.AddDays(req.ReadInt32()).AddMilliseconds(req.ReadUInt32() * 10 / 3.0);
                default: throw new NotSupportedException("parameter type " + type);
            }
        }

        /// <summary>Splits a batch at the semicolons that stand outside quotes.</summary>
        static List<string> Split(string sql)
        {
            List<string> statements = new List<string>();
            bool quoted = false;
            int start = 0;
            for (int i = 0; i <= sql.Length; i++)
            {
                if (i < sql.Length && sql[i] == '\'')
                    quoted = !quoted;
                if (i == sql.Length || (sql[i] == ';' && !quoted))
                {
                    if (sql[start..i].Trim().Length > 0)
                        statements.Add(sql[start..i]);
                    start = i + 1;
                }
            }
            return statements;
        }

        static void Rows(SqliteDataReader r, BinaryWriter w, int more)
        {
            string[] types = null;
            List<object[]> rows = new List<object[]>();
            while (r.Read())
            {
                types ??= Types(r);
                object[] row = new object[r.FieldCount];
                r.GetValues(row);
                rows.Add(row);
            }
            types ??= Types(r);
            w.Write((byte)0x81); w.Write((ushort)r.FieldCount);
            for (int i = 0; i < r.FieldCount; i++)
            {
                w.Write(0); w.Write((ushort)1);
                switch (types[i])
                {
                    case "INT": w.Write(new byte[] { 0x26, 4 }); break;
                    case "BIT": w.Write(new byte[] { 0x68, 1 }); break;
                    case "FLOAT": w.Write(new byte[] { 0x6D, 8 }); break;
                    case "DATETIME": w.Write(new byte[] { 0x6F, 8 }); break;
                    default: w.Write((byte)0xE7); w.Write((ushort)8000); w.Write(Collation); break;
                }
                string name = r.GetName(i);
                w.Write((byte)name.Length); w.Write(Encoding.Unicode.GetBytes(name));
            }
            foreach (object[] row in rows)
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < row.Length; i++)
                    Value(w, types[i], row[i]);
            }
            Done(w, 0x10 | more, 0xC1, rows.Count);
        }

        static string[] Types(SqliteDataReader r)
        {
            string[] types = new string[r.FieldCount];
            for (int i = 0; i < types.Length; i++)
            {
                string t = r.GetDataTypeName(i).ToUpperInvariant();
                types[i] = t.StartsWith("INT") ? "INT" : t == "BIT" ? "BIT" : t is "FLOAT" or "REAL" || t.StartsWith("DECIMAL") ? "FLOAT" : t == "DATETIME" ? "DATETIME" : "NVARCHAR";
            }
            return types;
        }

        static void Value(BinaryWriter w, string type, object value)
        {
            bool isNull = value is DBNull;
            switch (type)
            {
                case "INT": w.Write((byte)(isNull ? 0 : 4)); if (!isNull) w.Write(Convert.ToInt32(value)); break;
                case "BIT": w.Write((byte)(isNull ? 0 : 1)); if (!isNull) w.Write((byte)(Convert.ToInt64(value) != 0 ? 1 : 0)); break;
                case "FLOAT": w.Write((byte)(isNull ? 0 : 8)); if (!isNull) w.Write(Convert.ToDouble(value, CultureInfo.InvariantCulture)); break;
                case "DATETIME":
                    w.Write((byte)(isNull ? 0 : 8));
                    if (isNull) break;
                    DateTime d = DateTime.Parse(value.ToString(), CultureInfo.InvariantCulture);
                    w.Write((d.Date - Epoch).Days); w.Write((uint)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3));
                    break;
                default:
                    if (isNull) { w.Write((ushort)0xFFFF); break; }
                    byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                    w.Write((ushort)text.Length); w.Write(text);
                    break;
            }
        }
    }
}
