// Stand-in for Microsoft SQL Server: one TDS client connection (PRELOGIN, LOGIN7, SQL batch, RPC sp_executesql).
using System.Net.Sockets;
using System.Text;
using Npgsql;

class TdsSession
{
    readonly TcpClient client; readonly NetworkStream ns;
    int packetSize = 4096; byte packetId;
    NpgsqlConnection pg; Executor ex;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    public TdsSession(TcpClient c) { client = c; ns = c.GetStream(); }

    public void Run()
    {
        try
        {
            while (true)
            {
                var msg = Read(out byte type, out byte status);
                if (msg == null) break;
                var o = new MemoryStream();
                switch (type)
                {
                    case 18: Prelogin(o); break;
                    case 16: if (!Login(msg, o)) { Send(o); return; } break;
                    case 1:
                    case 3:
                        // On a reset-connection request this stub only rolls back an open
                        // transaction, and does so for either bit. SQL Server also resets the
                        // session state, and it keeps the transaction when the skip-transaction
                        // bit is set.
                        if ((status & 0x18) != 0 && ex != null && ex.InTx) ex.RunBatch("rollback", null, out _);
                        if (type == 1) Batch(msg, o); else Rpc(msg, o);
                        break;
                    case 6: Done(o, 0xFD, 0x20, 0, 0); break;
                    default: Done(o, 0xFD, 0, 0, 0); break;
                }
                Send(o);
            }
        }
        catch (Exception e) when (e is IOException or SocketException or ObjectDisposedException) { }
        catch (Exception e) { Console.Error.WriteLine("connection error: " + e); }
        finally { pg?.Dispose(); client.Dispose(); }
    }

    byte[] Read(out byte type, out byte status)
    {
        type = 0; status = 0; var buf = new MemoryStream(); var h = new byte[8]; bool first = true;
        while (true)
        {
            try { ns.ReadExactly(h, 0, 8); } catch (EndOfStreamException) { return null; }
            int len = (h[2] << 8) | h[3];
            if (first) { type = h[0]; status = h[1]; first = false; }
            var d = new byte[Math.Max(0, len - 8)];
            ns.ReadExactly(d, 0, d.Length);
            buf.Write(d);
            if ((h[1] & 1) != 0) return buf.ToArray();
        }
    }

    void Send(MemoryStream o)
    {
        var data = o.ToArray(); int max = packetSize - 8, off = 0;
        if (data.Length == 0) return;
        do
        {
            int n = Math.Min(max, data.Length - off);
            var p = new byte[n + 8];
            p[0] = 4; p[1] = (byte)(off + n >= data.Length ? 1 : 0); p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8); p[6] = ++packetId;
            Array.Copy(data, off, p, 8, n);
            ns.Write(p);
            off += n;
        } while (off < data.Length);
    }

    // ---- login ----
    void Prelogin(MemoryStream o)
    {
        // options: VERSION, ENCRYPTION (NOT_SUP), INSTOPT, MARS; 4 * 5 header bytes + terminator = 21
        o.Write(new byte[] { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF,
                             15, 0, 0x07, 0xD0, 0, 0, 2, 0, 0 });
    }

    bool Login(byte[] m, MemoryStream o)
    {
        // Only the packet size and database are read from LOGIN7. The user name and password are
        // never checked, so any login succeeds here, whereas SQL Server refuses a bad login.
        int req = BitConverter.ToInt32(m, 8);
        int ib = BitConverter.ToUInt16(m, 68), cch = BitConverter.ToUInt16(m, 70);
        string db = (cch > 0 ? Encoding.Unicode.GetString(m, ib, cch * 2) : "master").ToLowerInvariant();
        try
        {
            Program.EnsureDatabase(db);
            pg = new NpgsqlConnection(Program.ConnString(db)); pg.Open();
            ex = new Executor(pg);
        }
        catch (Exception e)
        {
            Error(o, 4060, "Cannot open database \"" + db + "\": " + e.Message, 11);
            Done(o, 0xFD, 2, 0, 0);
            return false;
        }
        int size = req >= 512 && req <= 32767 ? req : 4096;
        Env(o, 1, Us(db), Us("master"));
        var w = new BinaryWriter(o);
        o.WriteByte(0xE3); w.Write((ushort)(3 + Collation.Length)); o.WriteByte(7); o.WriteByte((byte)Collation.Length); o.Write(Collation); o.WriteByte(0);
        Env(o, 2, Us("us_english"), Us(""));
        var prog = Us("Microsoft SQL Server");
        o.WriteByte(0xAD); w.Write((ushort)(1 + 4 + prog.Length + 4)); o.WriteByte(1);
        o.Write(new byte[] { 0x74, 0, 0, 4 }); o.Write(prog); o.Write(new byte[] { 15, 0, 0x07, 0xD0 });
        Env(o, 4, Us(size.ToString()), Us("4096"));
        Done(o, 0xFD, 0, 0, 0);
        Send(o); o.SetLength(0);
        packetSize = size;
        return true;
    }

    // ---- requests ----
    static int SkipHeaders(byte[] m) => m.Length >= 4 ? Math.Min(m.Length, Math.Max(0, BitConverter.ToInt32(m, 0))) : 0;

    void Batch(byte[] m, MemoryStream o)
    {
        int h = SkipHeaders(m);
        string sql = Encoding.Unicode.GetString(m, h, m.Length - h);
        Write(o, ex.RunBatch(sql, null, out var err), err, false);
    }

    void Rpc(byte[] m, MemoryStream o)
    {
        var r = new BinaryReader(new MemoryStream(m, SkipHeaders(m), m.Length - SkipHeaders(m)));
        int nl = r.ReadUInt16(); string proc = nl == 0xFFFF ? "#" + r.ReadUInt16() : Encoding.Unicode.GetString(r.ReadBytes(nl * 2));
        r.ReadUInt16();
        var names = new List<string>(); var vals = new List<object>();
        try
        {
            while (r.BaseStream.Position < r.BaseStream.Length)
            {
                int b = r.ReadByte();
                if (b == 0x80 || b == 0xFF) break;
                names.Add(Encoding.Unicode.GetString(r.ReadBytes(b * 2)));
                r.ReadByte();
                vals.Add(TdsValue.Read(r));
            }
        }
        catch (Exception e) { Write(o, new List<Result>(), new Exception("stand-in cannot read RPC parameters: " + e.Message), true); return; }
        string pl = proc.ToLowerInvariant();
        // Any procedure other than sp_executesql, whether named or called by id 10, gets an error
        // here, whereas SQL Server would run it.
        if (!(pl == "#10" || pl.EndsWith("sp_executesql")) || vals.Count == 0)
        { Write(o, new List<Result>(), new Exception("stand-in supports only sp_executesql, not " + proc), true); return; }
        string sql = Convert.ToString(vals[0]);
        Func<NpgsqlParameter[]> ps = () =>
        {
            var a = new List<NpgsqlParameter>();
            for (int i = 2; i < vals.Count; i++) a.Add(Executor.Param(names[i].TrimStart('@').ToLowerInvariant(), vals[i]));
            return a.ToArray();
        };
        Write(o, ex.RunBatch(sql, ps, out var err), err, true);
    }

    // ---- responses ----
    void Write(MemoryStream o, List<Result> res, Exception err, bool rpc)
    {
        byte done = rpc ? (byte)0xFF : (byte)0xFD;
        long lastStatus = -1;
        foreach (var r in res)
        {
            if (r.Names != null) { ColMeta(o, r); foreach (var row in r.Rows) Row(o, r, row); }
            lastStatus = o.Position + 1;
            Done(o, done, (ushort)(1 | (r.HasCount ? 0x10 : 0)), r.CurCmd, r.Count);
        }
        if (err != null)
        {
            int num = 50000;
            if (err.InnerException is PostgresException pe)
                num = pe.SqlState switch { "23505" => 2627, "42P01" => 208, "42703" => 207, "23502" => 515, "22001" => 8152, _ => 50000 };
            Error(o, num, err.Message, 16);
        }
        if (rpc)
        {
            if (err == null) { o.WriteByte(0x79); o.Write(BitConverter.GetBytes(0)); }
            Done(o, 0xFE, (ushort)(err != null ? 2 : 0), 0, 0);
        }
        else if (err != null || lastStatus < 0) Done(o, 0xFD, (ushort)(err != null ? 2 : 0), 0, 0);
        else { var b = o.GetBuffer(); b[lastStatus] &= 0xFE; }
    }

    static byte[] Us(string s) { var b = Encoding.Unicode.GetBytes(s); var r = new byte[b.Length + 1]; r[0] = (byte)s.Length; b.CopyTo(r, 1); return r; }

    static void Env(MemoryStream o, byte type, byte[] nv, byte[] ov)
    {
        o.WriteByte(0xE3); o.Write(BitConverter.GetBytes((ushort)(1 + nv.Length + ov.Length))); o.WriteByte(type); o.Write(nv); o.Write(ov);
    }

    static void Done(MemoryStream o, byte token, ushort status, ushort cmd, long count)
    {
        o.WriteByte(token); o.Write(BitConverter.GetBytes(status)); o.Write(BitConverter.GetBytes(cmd)); o.Write(BitConverter.GetBytes(count));
    }

    static void Error(MemoryStream o, int number, string msg, byte cls)
    {
        if (msg.Length > 4000) msg = msg.Substring(0, 4000);
        var m = Encoding.Unicode.GetBytes(msg); var srv = Us("standin"); var proc = Us("");
        o.WriteByte(0xAA); o.Write(BitConverter.GetBytes((ushort)(4 + 1 + 1 + 2 + m.Length + srv.Length + proc.Length + 4)));
        o.Write(BitConverter.GetBytes(number)); o.WriteByte(1); o.WriteByte(cls);
        o.Write(BitConverter.GetBytes((ushort)msg.Length)); o.Write(m); o.Write(srv); o.Write(proc); o.Write(BitConverter.GetBytes(1));
    }

    static void ColMeta(MemoryStream o, Result r)
    {
        o.WriteByte(0x81); o.Write(BitConverter.GetBytes((ushort)r.Names.Length));
        for (int i = 0; i < r.Names.Length; i++)
        {
            o.Write(BitConverter.GetBytes(0)); o.Write(BitConverter.GetBytes((ushort)1));
            switch (r.Types[i])
            {
                case CT.Bit: o.Write(new byte[] { 0x68, 1 }); break;
                case CT.I2: o.Write(new byte[] { 0x26, 2 }); break;
                case CT.I4: o.Write(new byte[] { 0x26, 4 }); break;
                case CT.I8: o.Write(new byte[] { 0x26, 8 }); break;
                case CT.F4: o.Write(new byte[] { 0x6D, 4 }); break;
                case CT.F8: o.Write(new byte[] { 0x6D, 8 }); break;
                case CT.Dt: o.Write(new byte[] { 0x6F, 8 }); break;
                case CT.Guid: o.Write(new byte[] { 0x24, 16 }); break;
                case CT.Bin: o.Write(new byte[] { 0xA5, 0xFF, 0xFF }); break;
                case CT.Str: o.Write(new byte[] { 0xE7, 0x40, 0x1F }); o.Write(Collation); break;
                case CT.StrMax: o.Write(new byte[] { 0xE7, 0xFF, 0xFF }); o.Write(Collation); break;
            }
            var n = r.Names[i].Length > 128 ? r.Names[i].Substring(0, 128) : r.Names[i];
            o.Write(Us(n));
        }
    }

    static void Row(MemoryStream o, Result r, object[] row)
    {
        o.WriteByte(0xD1);
        for (int i = 0; i < row.Length; i++)
        {
            object v = row[i]; bool nul = v == null || v is DBNull;
            switch (r.Types[i])
            {
                case CT.Str:
                    if (nul) { o.Write(BitConverter.GetBytes((ushort)0xFFFF)); break; }
                    var sb = Encoding.Unicode.GetBytes(Executor.Str(v)); o.Write(BitConverter.GetBytes((ushort)sb.Length)); o.Write(sb); break;
                case CT.StrMax: case CT.Bin:
                    if (nul) { o.Write(BitConverter.GetBytes(ulong.MaxValue)); break; }
                    var pb = r.Types[i] == CT.Bin ? (byte[])v : Encoding.Unicode.GetBytes(Executor.Str(v));
                    o.Write(BitConverter.GetBytes((ulong)pb.Length));
                    if (pb.Length > 0) { o.Write(BitConverter.GetBytes(pb.Length)); o.Write(pb); }
                    o.Write(BitConverter.GetBytes(0)); break;
                default:
                    if (nul) { o.WriteByte(0); break; }
                    var b = TdsValue.Fixed(r.Types[i], v); o.WriteByte((byte)b.Length); o.Write(b); break;
            }
        }
    }
}
