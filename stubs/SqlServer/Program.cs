// Stand-in for SQL Server (not SQL Server): just enough TDS for Mono's System.Data.SqlClient. Each batch runs on
// a SQLite file after the T-SQL idioms of the project's SQL are rewritten; every result is what SQLite computed.
// At each start it makes a fresh database from schema.sql and seed.sql.
// Usage: SqlServer <port> <folder of schema.sql and seed.sql>
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
int port = int.Parse(args[0]);
string file = Path.Combine(Path.GetTempPath(), $"tmaccsys-{port}.sqlite");
File.Delete(file);
string connectionString = $"Data Source={file}";
using (var db = new SqliteConnection(connectionString))
{
    db.Open();
    var cmd = db.CreateCommand();
    cmd.CommandText = TSql.Rewrite(File.ReadAllText(Path.Combine(args[1], "schema.sql")) + File.ReadAllText(Path.Combine(args[1], "seed.sql")));
    cmd.ExecuteNonQuery();
}
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"SQL Server stand-in on 127.0.0.1:{port}, database {file}");
while (true)
{
    var client = listener.AcceptTcpClient();
    new Thread(() => new Session(client, connectionString).Run()).Start();
}

/// <summary>Rewrites the T-SQL idioms of the project's SQL into SQLite's.</summary>
static class TSql
{
    static readonly string[] Keywords = { "join", "left", "right", "inner", "outer", "full", "cross", "on", "where", "and", "or" };
    const RegexOptions Ci = RegexOptions.IgnoreCase | RegexOptions.Singleline;

    public static string Rewrite(string sql)
    {
        sql = Regex.Replace(sql, @"(?<![\w'])N'", "'");
        sql = ConvertToCast(sql);
        sql = Regex.Replace(sql, @"\bIsNull\s*\(", "ifnull(", Ci);
        // '+' beside a string literal or a parameter joins strings.
        string[] parts = Regex.Split(sql, "('(?:[^']|'')*')");
        for (int i = 0; i < parts.Length; i += 2)
            parts[i] = Regex.Replace(parts[i], @"^\s*\+|\+\s*$|(?<=@\w+\s*)\+|\+(?=\s*@)", " || ");
        return UpdateFrom(string.Concat(parts));
    }

    /// <summary>convert(varchar(n), x) becomes cast(x as text).</summary>
    static string ConvertToCast(string sql)
    {
        var m = Regex.Match(sql, @"\bconvert\s*\(\s*n?varchar\s*\(\s*\d+\s*\)\s*,", Ci);
        if (!m.Success) return sql;
        int start = m.Index + m.Length, end = CloseParen(sql, start);
        return ConvertToCast(sql[..m.Index] + "cast(" + sql[start..end] + " as text)" + sql[(end + 1)..]);
    }

    /// <summary>
    /// "Update X Set c = e, .. From F Where W", X the table or its alias in F, becomes an UPDATE of the rows of
    /// the table that F and W match, each taking the values of its own row of F.
    /// </summary>
    static string UpdateFrom(string sql)
    {
        var m = Regex.Match(sql, @"^\s*Update\s+(\w+)\s+Set\s+(.+?)\s+From\s+(.+?)\s+Where\s+(.+)$", Ci);
        if (!m.Success) return sql;
        string x = m.Groups[1].Value, from = m.Groups[3].Value, where = m.Groups[4].Value, table = x, alias = x;
        foreach (Match t in Regex.Matches(from, @"(\w+)\s+(?:As\s+)?(\w+)", Ci))
        {
            string a = t.Groups[1].Value, b = t.Groups[2].Value;
            if (Keywords.Contains(a.ToLowerInvariant()) || Keywords.Contains(b.ToLowerInvariant())) continue;
            if (a.Equals(x, StringComparison.OrdinalIgnoreCase)) { alias = b; break; }
            if (b.Equals(x, StringComparison.OrdinalIgnoreCase)) { table = a; break; }
        }
        var sets = SplitTop(m.Groups[2].Value).Select(s => (col: s[..s.IndexOf('=')].Trim().Split('.').Last(), expr: s[(s.IndexOf('=') + 1)..])).ToList();
        return $"UPDATE {table} AS __t SET ({string.Join(", ", sets.Select(s => s.col))}) = (SELECT {string.Join(", ", sets.Select(s => s.expr))} "
            + $"FROM {from} WHERE ({where}) AND {alias}.rowid = __t.rowid) WHERE __t.rowid IN (SELECT {alias}.rowid FROM {from} WHERE {where})";
    }

    /// <summary>
    /// Each index of s from start that stands outside the string literals, with its parenthesis depth
    /// (that of the text around a '(' or ')').
    /// </summary>
    static IEnumerable<(int Index, int Depth)> Outside(string s, int start)
    {
        int depth = 0;
        for (int i = start; i < s.Length; i++)
        {
            if (s[i] == '\'') { i = s.IndexOf('\'', i + 1); continue; }
            if (s[i] == ')') depth--;
            yield return (i, depth);
            if (s[i] == '(') depth++;
        }
    }

    /// <summary>The index of the ')' that closes the parenthesis open before start.</summary>
    static int CloseParen(string s, int start) => Outside(s, start).First(p => s[p.Index] == ')' && p.Depth < 0).Index;

    /// <summary>The parts of s between the commas that stand outside parentheses and literals.</summary>
    static IEnumerable<string> SplitTop(string s)
    {
        int start = 0;
        foreach (var (i, depth) in Outside(s, 0))
            if (s[i] == ',' && depth == 0) { yield return s[start..i]; start = i + 1; }
        yield return s[start..];
    }
}

/// <summary>One client connection: TDS messages in, replies out, SQL on its own SQLite connection.</summary>
class Session(TcpClient client, string connectionString)
{
    // Chinese_Taiwan (LCID 0x0404, code page 950), so that VarChar parameters keep Chinese text.
    static readonly byte[] Collation = { 0x04, 0x04, 0xD0, 0x00, 0x00 };
    static readonly Encoding VarCharEncoding = Encoding.GetEncoding(950);
    readonly Stream stream = client.GetStream();
    readonly SqliteConnection db = new(connectionString);

    public void Run()
    {
        using (client)
        using (db)
        {
            db.Open();
            db.CreateFunction("str", (double? x) => x == null ? null : Math.Round(x.Value, MidpointRounding.AwayFromZero).ToString(CultureInfo.InvariantCulture).PadLeft(10));
            try
            {
                while (true) Handle();
            }
            catch (IOException) { }
        }
    }

    void Handle()
    {
        var (type, body) = Receive();
        var o = new Out();
        try
        {
            var r = new In(body, type is 0x01 or 0x03 or 0x0E ? BitConverter.ToInt32(body, 0) : 0);
            switch (type)
            {
                case 0x12: // pre-login: VERSION, ENCRYPT = not supported
                    o.B(0x00, 0x00, 0x0B, 0x00, 0x06, 0x01, 0x00, 0x11, 0x00, 0x01, 0xFF, 0x0F, 0x00, 0x07, 0xD0, 0x00, 0x00, 0x02);
                    break;
                case 0x10: // login: collation, LOGINACK (TDS 7.4), DONE
                    o.Env(7, Collation, []);
                    string name = "SqlServer stand-in";
                    o.B(0xAD); o.U16(10 + 2 * name.Length); o.B(0x01, 0x74, 0x00, 0x00, 0x04); o.BVarChar(name); o.B(0x0F, 0x00, 0x07, 0xD0);
                    o.Done(0, 0);
                    break;
                case 0x01: // SQL batch
                    Query(o, Encoding.Unicode.GetString(body, r.Pos, body.Length - r.Pos), []);
                    break;
                case 0x03: // RPC: sp_executesql
                    var values = Parameters(r);
                    Query(o, (string)values[0].Value, values.Skip(2).ToDictionary(p => p.Name, p => p.Value, StringComparer.OrdinalIgnoreCase));
                    break;
                case 0x0E: // transaction manager
                    switch (r.U16())
                    {
                        case 5: Transaction(o, "BEGIN", 8); break;
                        case 7: Transaction(o, "COMMIT", 9); break;
                        case 8: Transaction(o, "ROLLBACK", 10); break;
                        default: throw new NotSupportedException("transaction request");
                    }
                    break;
                default:
                    throw new NotSupportedException($"message type 0x{type:X2}");
            }
        }
        catch (Exception e) when (e is not IOException)
        {
            o.SetLength(0);
            o.Error(e.Message);
            o.Done(0x02, 0);
        }
        Send(o.ToArray());
    }

    void Transaction(Out o, string sql, byte envType)
    {
        using (var cmd = db.CreateCommand()) { cmd.CommandText = sql; cmd.ExecuteNonQuery(); }
        byte[] id = BitConverter.GetBytes(1L);
        if (envType == 8) o.Env(8, id, []); else o.Env(envType, [], id);
        o.Done(0, 0);
    }

    void Query(Out o, string sql, Dictionary<string, object> parameters)
    {
        using var cmd = db.CreateCommand();
        cmd.CommandText = TSql.Rewrite(sql);
        foreach (string name in Regex.Matches(cmd.CommandText, @"@\w+").Select(m => m.Value).Distinct())
            if (parameters.TryGetValue(name, out var value)) cmd.Parameters.AddWithValue(name, value);
        using var reader = cmd.ExecuteReader();
        do
            if (reader.FieldCount > 0) ResultSet(o, reader);
        while (reader.NextResult());
        bool changes = Regex.IsMatch(sql, @"^\s*(insert|update|delete)\b", RegexOptions.IgnoreCase);
        o.Done(changes ? 0x10 : 0, changes ? reader.RecordsAffected : 0);
    }

    /// <summary>COLMETADATA and ROWs: integers as INTN 8, floats as FLTN 8, everything else as NVARCHAR.</summary>
    static void ResultSet(Out o, SqliteDataReader reader)
    {
        int n = reader.FieldCount;
        var rows = new List<object[]>();
        while (reader.Read()) { var row = new object[n]; reader.GetValues(row); rows.Add(row); }
        var kinds = new char[n];
        o.B(0x81); o.U16(n);
        for (int i = 0; i < n; i++)
        {
            var values = rows.Select(r => r[i]).Where(v => v is not DBNull).ToList();
            string declared = reader.GetDataTypeName(i).ToUpperInvariant();
            kinds[i] = values.Count == 0 ? (declared.Contains("INT") ? 'I' : declared is "FLOAT" or "REAL" ? 'F' : 'S')
                : values.Any(v => v is string) ? 'S' : values.Any(v => v is double) ? 'F' : 'I';
            o.U32(0); o.U16(0x01); // nullable
            if (kinds[i] == 'I') o.B(0x26, 8);
            else if (kinds[i] == 'F') o.B(0x6D, 8);
            else { o.B(0xE7); o.U16(8000); o.B(Collation); }
            o.BVarChar(reader.GetName(i));
        }
        foreach (var row in rows)
        {
            o.B(0xD1);
            for (int i = 0; i < n; i++)
                if (row[i] is DBNull) { if (kinds[i] == 'S') o.U16(0xFFFF); else o.B(0); }
                else if (kinds[i] == 'I') { o.B(8); o.B(BitConverter.GetBytes(Convert.ToInt64(row[i]))); }
                else if (kinds[i] == 'F') { o.B(8); o.B(BitConverter.GetBytes(Convert.ToDouble(row[i]))); }
                else { byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(row[i], CultureInfo.InvariantCulture)); o.U16(text.Length); o.B(text); }
        }
        o.Done(0x01, 0);
    }

    /// <summary>The parameters of an sp_executesql call: the SQL, the declarations, then the values.</summary>
    static List<(string Name, object Value)> Parameters(In r)
    {
        if (r.U16() != 0xFFFF) throw new NotSupportedException("RPC by name");
        r.U16(); r.U16(); // procedure id, option flags
        var list = new List<(string, object)>();
        while (r.Pos < r.Body.Length)
        {
            string name = Encoding.Unicode.GetString(r.Take(r.U8() * 2));
            r.U8(); // status
            byte type = r.U8();
            if (type == 0x26) // INTN: max length, length, value
            {
                r.U8();
                int length = r.U8();
                list.Add((name, length switch { 0 => DBNull.Value, 1 => (long)r.U8(), 2 => (long)(short)r.U16(), 4 => (long)r.I32(), _ => BitConverter.ToInt64(r.Take(8)) }));
            }
            else if (type is 0xE7 or 0xA7) // NVARCHAR, VARCHAR: max length, collation, length, value
            {
                r.Take(7);
                int length = r.U16();
                list.Add((name, length == 0xFFFF ? DBNull.Value : (type == 0xE7 ? Encoding.Unicode : VarCharEncoding).GetString(r.Take(length))));
            }
            else throw new NotSupportedException($"parameter type 0x{type:X2}");
        }
        return list;
    }

    (byte Type, byte[] Body) Receive()
    {
        var body = new MemoryStream();
        byte[] header;
        do
        {
            header = ReadExactly(8);
            body.Write(ReadExactly((header[2] << 8 | header[3]) - 8));
        } while ((header[1] & 0x01) == 0);
        return (header[0], body.ToArray());
    }

    byte[] ReadExactly(int n)
    {
        var buffer = new byte[n];
        stream.ReadExactly(buffer); // EndOfStreamException, an IOException, ends the session
        return buffer;
    }

    /// <summary>Replies in packets of type 4; the last has status 1.</summary>
    void Send(byte[] data)
    {
        int pos = 0;
        byte packet = 1;
        do
        {
            int n = Math.Min(4088, data.Length - pos);
            byte last = (byte)(pos + n == data.Length ? 1 : 0);
            stream.Write([0x04, last, (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, packet++, 0]);
            stream.Write(data, pos, n);
            pos += n;
        } while (pos < data.Length);
    }
}

class In(byte[] body, int pos)
{
    public byte[] Body = body;
    public int Pos = pos;
    public byte U8() => Body[Pos++];
    public int U16() { Pos += 2; return Body[Pos - 2] | Body[Pos - 1] << 8; }
    public int I32() => BitConverter.ToInt32(Take(4));
    public byte[] Take(int n) { Pos += n; return Body[(Pos - n)..Pos]; }
}

class Out : MemoryStream
{
    public void B(params byte[] bytes) => Write(bytes);
    public void U16(int v) => B((byte)v, (byte)(v >> 8));
    public void U32(long v) { U16((int)v); U16((int)(v >> 16)); }
    public void BVarChar(string s) { B((byte)s.Length); B(Encoding.Unicode.GetBytes(s)); }
    public void Done(int status, long count) { B(0xFD); U16(status); U16(0); B(BitConverter.GetBytes(count)); }
    public void Env(byte type, byte[] newValue, byte[] oldValue)
    {
        B(0xE3); U16(3 + newValue.Length + oldValue.Length);
        B(type, (byte)newValue.Length); B(newValue); B((byte)oldValue.Length); B(oldValue);
    }
    /// <summary>ERROR token of class 16: SqlClient throws SqlException with the message.</summary>
    public void Error(string message)
    {
        const string server = "SqlServer";
        B(0xAA); U16(4 + 1 + 1 + 2 + 2 * message.Length + 1 + 2 * server.Length + 1 + 4);
        U32(50000); B(1, 16); U16(message.Length); B(Encoding.Unicode.GetBytes(message)); BVarChar(server); B(0); U32(1);
    }
}
