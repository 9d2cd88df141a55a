// Stand-in for Microsoft SQL Server: TDS value encoding (RPC parameters in, fixed-size column values out).
using System.Text;

static class TdsValue
{
    static readonly DateTime Base1900 = new(1900, 1, 1);

    static object Int(byte[] b) => b.Length switch { 1 => (object)b[0], 2 => BitConverter.ToInt16(b), 4 => BitConverter.ToInt32(b), _ => BitConverter.ToInt64(b) };

    static DateTime DateTime8(byte[] b) => Base1900.AddDays(BitConverter.ToInt32(b, 0)).AddTicks(BitConverter.ToUInt32(b, 4) * 10000000L / 300);
    static DateTime DateTime4(byte[] b) => Base1900.AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2));
    static decimal Money(byte[] b) => b.Length == 4 ? BitConverter.ToInt32(b) / 10000m : (((long)BitConverter.ToInt32(b, 0) << 32) | BitConverter.ToUInt32(b, 4)) / 10000m;

    static long UInt(byte[] b, int off, int n) { long v = 0; for (int i = n - 1; i >= 0; i--) v = (v << 8) | b[off + i]; return v; }
    static DateTime Date3(byte[] b, int off) => DateTime.MinValue.AddDays(UInt(b, off, 3));
    static TimeSpan Time(byte[] b, int n, int scale) { long v = UInt(b, 0, n); for (int i = scale; i < 7; i++) v *= 10; return TimeSpan.FromTicks(v); }
    static int TimeLen(int scale) => scale <= 2 ? 3 : scale <= 4 ? 4 : 5;

    static byte[] PlpBytes(BinaryReader r)
    {
        ulong total = r.ReadUInt64();
        if (total == ulong.MaxValue) return null;
        var ms = new MemoryStream();
        for (uint n; (n = r.ReadUInt32()) != 0;) ms.Write(r.ReadBytes((int)n));
        return ms.ToArray();
    }

    // Reads TYPE_INFO and the value of one RPC parameter.
    public static object Read(BinaryReader r)
    {
        byte t = r.ReadByte();
        switch (t)
        {
            case 0x30: return r.ReadByte();
            case 0x32: return r.ReadByte() != 0;
            case 0x34: return r.ReadInt16();
            case 0x38: return r.ReadInt32();
            case 0x7F: return r.ReadInt64();
            case 0x3B: return r.ReadSingle();
            case 0x3E: return r.ReadDouble();
            case 0x3D: return DateTime8(r.ReadBytes(8));
            case 0x3A: return DateTime4(r.ReadBytes(4));
            case 0x3C: return Money(r.ReadBytes(8));
            case 0x7A: return Money(r.ReadBytes(4));
        }
        if (t is 0x26 or 0x68 or 0x6D or 0x6F or 0x6E or 0x24)
        {
            r.ReadByte(); int n = r.ReadByte(); if (n == 0) return DBNull.Value;
            var b = r.ReadBytes(n);
            return t switch
            {
                0x26 => Int(b), 0x68 => b[0] != 0, 0x6D => n == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b),
                0x6F => n == 4 ? DateTime4(b) : DateTime8(b), 0x6E => Money(b), _ => new Guid(b)
            };
        }
        if (t is 0x6A or 0x6C)
        {
            r.ReadByte(); r.ReadByte(); int scale = r.ReadByte();
            int n = r.ReadByte(); if (n == 0) return DBNull.Value;
            bool pos = r.ReadByte() == 1; var m = r.ReadBytes(n - 1); var mm = new byte[16]; Array.Copy(m, mm, Math.Min(16, m.Length));
            var d = new decimal(BitConverter.ToInt32(mm, 0), BitConverter.ToInt32(mm, 4), BitConverter.ToInt32(mm, 8), !pos, (byte)scale);
            return d;
        }
        if (t is 0x28 or 0x29 or 0x2A or 0x2B)
        {
            int scale = t == 0x28 ? 0 : r.ReadByte();
            int n = r.ReadByte(); if (n == 0) return DBNull.Value;
            var b = r.ReadBytes(n);
            if (t == 0x28) return Date3(b, 0);
            int tl = TimeLen(scale);
            if (t == 0x29) return Time(b, tl, scale);
            var dt = Date3(b, tl).Add(Time(b, tl, scale));
            return t == 0x2A ? dt : new DateTimeOffset(dt, TimeSpan.Zero).ToOffset(TimeSpan.FromMinutes(BitConverter.ToInt16(b, tl + 3)));
        }
        if (t is 0xE7 or 0xEF or 0xA7 or 0xAF or 0xA5 or 0xAD)
        {
            int max = r.ReadUInt16();
            bool text = t is 0xE7 or 0xEF or 0xA7 or 0xAF, uni = t is 0xE7 or 0xEF;
            // The collation bytes are skipped, and non-Unicode text is always decoded as Latin-1
            // below. SQL Server decodes it with the code page of the collation sent.
            if (text) r.ReadBytes(5);
            byte[] b;
            if (max == 0xFFFF) b = PlpBytes(r);
            else { int n = r.ReadUInt16(); b = n == 0xFFFF ? null : r.ReadBytes(n); }
            if (b == null) return DBNull.Value;
            return !text ? b : uni ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b);
        }
        if (t is 0x63 or 0x23 or 0x22)
        {
            r.ReadInt32(); if (t != 0x22) r.ReadBytes(5);
            int n = r.ReadInt32(); if (n < 0) return DBNull.Value;
            var b = r.ReadBytes(n);
            return t == 0x22 ? b : t == 0x63 ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b);
        }
        // Parameter types not listed above end here with an error, including xml and table-valued
        // parameters, which SQL Server accepts.
        throw new NotSupportedException("TDS type 0x" + t.ToString("X2"));
    }

    // Bytes of a non-null fixed-size column value (INTN, BITN, FLTN, DATETIMN, GUID).
    public static byte[] Fixed(CT t, object v)
    {
        switch (t)
        {
            case CT.Bit: return new[] { Convert.ToBoolean(v) ? (byte)1 : (byte)0 };
            case CT.I2: return BitConverter.GetBytes(Convert.ToInt16(v));
            case CT.I4: return BitConverter.GetBytes(Convert.ToInt32(v));
            case CT.I8: return BitConverter.GetBytes(Convert.ToInt64(v));
            case CT.F4: return BitConverter.GetBytes(Convert.ToSingle(v));
            case CT.F8: return BitConverter.GetBytes(Convert.ToDouble(v));
            case CT.Guid: return ((Guid)v).ToByteArray();
        }
        DateTime d = v switch
        {
            DateOnly o => o.ToDateTime(TimeOnly.MinValue),
            DateTimeOffset o => o.LocalDateTime,
            DateTime x when x.Kind == DateTimeKind.Utc => x.ToLocalTime(),
            _ => (DateTime)v
        };
        if (d < new DateTime(1753, 1, 1)) d = new DateTime(1753, 1, 1);
        long days = (long)(d.Date - Base1900).TotalDays;
        long ticks = (long)Math.Round(d.TimeOfDay.Ticks * 300.0 / 10000000);
        if (ticks >= 25920000) { days++; ticks = 0; }
        var r = new byte[8];
        BitConverter.GetBytes((int)days).CopyTo(r, 0); BitConverter.GetBytes((uint)ticks).CopyTo(r, 4);
        return r;
    }
}
