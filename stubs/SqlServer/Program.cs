// SQL Server's stand-in for development and tests, not SQL Server: a small TDS 7.4 server on
// 127.0.0.1 that speaks just enough of the protocol for System.Data.SqlClient and runs each
// command on SQLite through Microsoft.Data.Sqlite.
// Usage: SqlServer PORT [SCRIPT.sql ...]   (the scripts, e.g. the schema, run once at start)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace SqlServer;

public static class Program
{
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static readonly DateTime Epoch = new DateTime(1900, 1, 1);
    static string database;

    public static void Main(string[] args)
    {
        Console.WriteLine("SQL Server stand-in listening on 127.0.0.1," + Start(int.Parse(args[0]), args[1..]));
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Runs the scripts on a new database, then serves; port 0 takes a free one.</summary>
    public static int Start(int port, params string[] scripts)
    {
        database = Path.Combine(Path.GetTempPath(), "sqlserver-stand-in-" + Guid.NewGuid() + ".db");
        using (SqliteConnection db = Open())
            foreach (string script in scripts)
                new SqliteCommand(File.ReadAllText(script).Replace("INT IDENTITY(1,1)", "INTEGER"), db).ExecuteNonQuery();
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(() => { while (true) { TcpClient client = listener.AcceptTcpClient(); new Thread(() => Serve(client)) { IsBackground = true }.Start(); } }) { IsBackground = true }.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    static SqliteConnection Open()
    {
        SqliteConnection db = new SqliteConnection("Data Source=" + database + ";Default Timeout=30");
        db.Open();
        // GETDATE here returns local time as text in a fixed format, where SQL Server returns a
        // datetime value.
        db.CreateFunction("GETDATE", () => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
        // SCOPE_IDENTITY here gives SQLite's last inserted rowid on this connection, from any
        // earlier command or batch. SQL Server limits it to the current scope and gives NULL when
        // that scope inserted nothing.
        db.CreateFunction("SCOPE_IDENTITY", () => raw.sqlite3_last_insert_rowid(db.Handle));
        return db;
    }

    static void Serve(TcpClient client)
    {
        using SqliteConnection db = Open();
        using NetworkStream net = client.GetStream();
        byte[] header = new byte[8];
        try
        {
            while (true)
            {
                MemoryStream body = new MemoryStream();
                do
                {
                    net.ReadExactly(header);
                    byte[] part = new byte[(header[2] << 8 | header[3]) - 8];
                    net.ReadExactly(part);
                    body.Write(part);
                } while ((header[1] & 1) == 0);
                body.Position = 0;
                MemoryStream reply = new MemoryStream();
                BinaryWriter w = new BinaryWriter(reply);
                if (header[0] == 0x12)
                    w.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 16, 0, 0, 0, 0, 0, 2 });
                else if (header[0] == 0x10)
                    Login(w);
                else
                    Run(db, new BinaryReader(body), header[0], w);
                byte[] data = reply.ToArray();
                for (int offset = 0, n; offset < data.Length; offset += n)
                {
                    n = Math.Min(4088, data.Length - offset);
                    net.Write(new byte[] { 4, (byte)(offset + n == data.Length ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, 1, 0 });
                    net.Write(data, offset, n);
                }
            }
        }
        catch (IOException) { }
    }

    /// <summary>
    /// Any login is accepted here, because the request's user name and password are never read; SQL
    /// Server rejects wrong credentials.
    /// </summary>
    static void Login(BinaryWriter w)
    {
        w.Write(new byte[] { 0xE3, 8, 0, 7, 5 }); w.Write(Collation); w.Write((byte)0);
        byte[] name = Encoding.Unicode.GetBytes("stand-in");
        w.Write((byte)0xAD); w.Write((ushort)(10 + name.Length));
        w.Write(new byte[] { 1, 0x74, 0, 0, 4, (byte)(name.Length / 2) }); w.Write(name); w.Write(new byte[] { 1, 0, 0, 0 });
        Done(w, 0, 0, 0);
    }

    static void Done(BinaryWriter w, int status, int curcmd, long count)
    {
        w.Write((byte)0xFD); w.Write((ushort)status); w.Write((ushort)curcmd); w.Write(count);
    }

    /// <summary>
    /// A SQL batch (0x01) is text; an RPC (0x03) is sp_executesql: the statement, its
    /// declaration, then the values. Each result set is sent, then a DONE with the rows changed.
    /// </summary>
    static void Run(SqliteConnection db, BinaryReader req, byte type, BinaryWriter w)
    {
        req.BaseStream.Position = req.ReadInt32();
        SqliteCommand cmd = new SqliteCommand("", db);
        if (type == 0x01)
            cmd.CommandText = Encoding.Unicode.GetString(req.ReadBytes((int)(req.BaseStream.Length - req.BaseStream.Position)));
        else
        {
            req.ReadBytes(6);
            cmd.CommandText = (string)ReadParameter(req, out _);
            ReadParameter(req, out _);
            while (req.BaseStream.Position < req.BaseStream.Length)
            {
                object value = ReadParameter(req, out string name);
                cmd.Parameters.AddWithValue(name, value);
            }
        }
        try
        {
            int before = raw.sqlite3_total_changes(db.Handle);
            using (SqliteDataReader r = cmd.ExecuteReader())
                do
                    if (r.FieldCount > 0)
                        Rows(r, w);
                while (r.NextResult());
            Done(w, 0x10, 0, raw.sqlite3_total_changes(db.Handle) - before);
        }
        catch (Exception ex)
        {
            byte[] msg = Encoding.Unicode.GetBytes(ex.Message);
            // Every failure goes out as error 50000, severity 16, with SQLite's message, not SQL
            // Server's own error number and text.
            w.Write((byte)0xAA); w.Write((ushort)(14 + msg.Length)); w.Write(50000); w.Write(new byte[] { 1, 16 });
            w.Write((ushort)(msg.Length / 2)); w.Write(msg); w.Write(new byte[] { 0, 0, 1, 0, 0, 0 });
            Done(w, 2, 0, 0);
        }
    }

    static object ReadParameter(BinaryReader req, out string name)
    {
        name = Encoding.Unicode.GetString(req.ReadBytes(req.ReadByte() * 2));
        req.ReadByte();
        byte type = req.ReadByte();
        if (type == 0xE7)
        {
            req.ReadBytes(7);
            ushort n = req.ReadUInt16();
            return n == 0xFFFF ? DBNull.Value : Encoding.Unicode.GetString(req.ReadBytes(n));
        }
        req.ReadByte();
        byte length = req.ReadByte();
        if (length == 0)
            return DBNull.Value;
        switch (type)
        {
            case 0x26: return req.ReadInt32();
            case 0x68: return req.ReadByte() != 0;
            case 0x6D: return length == 8 ? req.ReadDouble() : req.ReadSingle();
            case 0x6F: return Epoch.AddDays(req.ReadInt32()).AddMilliseconds(req.ReadUInt32() * 10 / 3.0);
            default: throw new NotSupportedException("parameter type " + type);
        }
    }

    /// <summary>Column types come from the declared type, or from the first row's values.</summary>
    static void Rows(SqliteDataReader r, BinaryWriter w)
    {
        byte[] types = null;
        List<object[]> rows = new List<object[]>();
        while (true)
        {
            bool more = r.Read();
            if (types == null)
            {
                types = new byte[r.FieldCount];
                for (int i = 0; i < types.Length; i++)
                {
                    string t = r.GetDataTypeName(i).ToUpperInvariant();
                    types[i] = t.StartsWith("INT") ? (byte)0x26 : t == "BIT" ? (byte)0x68 : t is "FLOAT" or "REAL" or "DECIMAL" ? (byte)0x6D : t == "DATETIME" ? (byte)0x6F : (byte)0xE7;
                }
            }
            if (!more)
                break;
            object[] row = new object[r.FieldCount];
            r.GetValues(row);
            rows.Add(row);
        }
        w.Write((byte)0x81); w.Write((ushort)types.Length);
        for (int i = 0; i < types.Length; i++)
        {
            w.Write(0); w.Write((ushort)1); w.Write(types[i]);
            if (types[i] == 0xE7) { w.Write((ushort)8000); w.Write(Collation); }
            else w.Write(Size(types[i]));
            string name = r.GetName(i);
            w.Write((byte)name.Length); w.Write(Encoding.Unicode.GetBytes(name));
        }
        foreach (object[] row in rows)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < row.Length; i++)
                Value(w, types[i], row[i]);
        }
        Done(w, 0x11, 0xC1, rows.Count);
    }

    static byte Size(byte type)
    {
        return (byte)(type == 0x26 ? 4 : type == 0x68 ? 1 : 8);
    }

    static void Value(BinaryWriter w, byte type, object value)
    {
        if (value is DBNull)
            w.Write(type == 0xE7 ? new byte[] { 0xFF, 0xFF } : new byte[] { 0 });
        else if (type == 0xE7)
        {
            byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
            w.Write((ushort)text.Length); w.Write(text);
        }
        else
        {
            w.Write(Size(type));
            if (type == 0x26) w.Write(Convert.ToInt32(value));
            else if (type == 0x68) w.Write(Convert.ToInt64(value) != 0);
            else if (type == 0x6D) w.Write(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            else
            {
                DateTime d = DateTime.Parse((string)value, CultureInfo.InvariantCulture);
                w.Write((d.Date - Epoch).Days); w.Write((uint)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3));
            }
        }
    }
}
