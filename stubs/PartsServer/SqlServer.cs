// Stand-in, not part of the product: the Cyrerix dealer's SQL Server, for the Cyrerix plug-ins'
// database mode ([Cyrerix] Server=127.0.0.1). PartsServer.exe starts it on 127.0.0.1:1433. It speaks
// just enough TDS 7.2 for Mono's managed SqlClient: PRELOGIN (encryption not supported), LOGIN7
// with SQL authentication against the dealers' database/user/password in cyrerix.json, then a SQL
// batch or an RPC sp_executesql that runs the one procedure those plug-ins call,
// "exec upfit_fittingsinfo ...": one result set, the dealer's stock in the depot given as its sixth
// argument (depid), read from cyrerix.json on each call. Anything else gets an error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace PartsServer
{
    static class SqlServer
    {
        const byte SqlBatch = 1, Rpc = 3, Login7 = 0x10, PreLogin = 0x12;
        const byte NVarChar = 0xE7, FloatN = 0x6D;
        const string Name = "PartsServer";
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        /// <summary>What upfit_fittingsinfo returns; the numbers are floats, the rest text.</summary>
        static readonly string[] Columns = { "pr", "fittingscoding", "fittingsname", "carmodel", "producingarea", "unit", "wareamount", "lowprice", "oemcode" };

        public static void Start(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        static void Serve(TcpClient client)
        {
            Dictionary<string, object> dealer = null;
            try
            {
                using (client)
                using (NetworkStream s = client.GetStream())
                {
                    byte type;
                    for (byte[] m = Receive(s, out type); m != null; m = Receive(s, out type))
                    {
                        // A message of any type not handled below, an attention (cancel) among
                        // them, or a batch before LOGIN7, closes the connection with no reply; SQL
                        // Server answers an attention with a DONE token.
                        if (type == PreLogin)
                            Send(s, new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 10, 0, 0, 0, 0, 0, 2 });
                        else if (type == Login7)
                        {
                            string user;
                            dealer = Login(m, out user);
                            if (dealer == null)
                            {
                                Send(s, new Tokens().Error(18456, 14, "Login failed for user '" + user + "'.").Done(2, 0).ToArray());
                                return;
                            }
                            Send(s, LoginAck());
                        }
                        else if (dealer != null && (type == SqlBatch || type == Rpc))
                            Send(s, Execute(dealer, type == Rpc ? RpcText(m) : Encoding.Unicode.GetString(m, U32(m, 0), m.Length - U32(m, 0))));
                        else
                            return;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        // ---------- packets ----------

        /// <summary>One whole message (its packets joined); null once the client has gone.</summary>
        static byte[] Receive(NetworkStream s, out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            do
            {
                if (!ReadAll(s, header, 8)) return null;
                byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadAll(s, body, body.Length)) return null;
                message.Write(body, 0, body.Length);
                type = header[0];
            } while ((header[1] & 1) == 0);
            return message.ToArray();
        }

        static bool ReadAll(NetworkStream s, byte[] b, int count)
        {
            for (int got = 0, n; got < count; got += n)
                if ((n = s.Read(b, got, count - got)) <= 0) return false;
            return true;
        }

        /// <summary>A reply (packet type 4) in packets of at most 4096 bytes.</summary>
        static void Send(NetworkStream s, byte[] reply)
        {
            byte id = 1;
            for (int at = 0; at < reply.Length || at == 0; id++)
            {
                int n = Math.Min(4088, reply.Length - at);
                bool last = at + n == reply.Length;
                s.Write(new byte[] { 4, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, id, 0 }, 0, 8);
                s.Write(reply, at, n);
                at += n;
                if (last) break;
            }
        }

        static int U16(byte[] m, int at) { return m[at] | m[at + 1] << 8; }

        static int U32(byte[] m, int at) { return U16(m, at) | U16(m, at + 2) << 16; }

        // ---------- login ----------

        /// <summary>The dealer whose database, user and password the LOGIN7 names; else login failed.</summary>
        static Dictionary<string, object> Login(byte[] m, out string user)
        {
            string name = Field(m, 40), database = Field(m, 68);
            user = name;
            byte[] pwd = new byte[U16(m, 46) * 2];
            for (int i = 0; i < pwd.Length; i++)
            {
                int b = m[U16(m, 44) + i] ^ 0xA5;                     // TDS sends the password nibble-swapped, xor 0xA5
                pwd[i] = (byte)(b << 4 | b >> 4);
            }
            string password = Encoding.Unicode.GetString(pwd);
            return Program.Read("cyrerix.json").FirstOrDefault(d => Program.Str(d, "user") == name && Program.Str(d, "password") == password
                && string.Equals(Program.Str(d, "database"), database, StringComparison.OrdinalIgnoreCase));
        }

        static string Field(byte[] m, int at)
        {
            return Encoding.Unicode.GetString(m, U16(m, at), U16(m, at + 2) * 2);
        }

        static byte[] LoginAck()
        {
            Tokens t = new Tokens();
            t.Byte(0xE3).Short(8).Byte(7).Byte(5).Bytes(Collation).Byte(0);     // ENVCHANGE: the collation, which text parameters take
            t.Byte(0xAD).Short(10 + Encoding.Unicode.GetByteCount(Name));
            t.Byte(1).Bytes(0x72, 0x09, 0x00, 0x02).BText(Name).Bytes(10, 0, 0, 0);
            return t.Done(0, 0).ToArray();
        }

        // ---------- statements ----------

        /// <summary>sp_executesql's statement with its @parameters put in as literals; null for any other call.</summary>
        static string RpcText(byte[] m)
        {
            int at = U32(m, 0);
            // Only an RPC naming procedure id 10 (sp_executesql) is read here; any other RPC gives
            // null and so the error in Execute, where SQL Server would run the procedure it names.
            if (U16(m, at) != 0xFFFF || U16(m, at + 2) != 10) return null;
            at += 6;
            List<string> names = new List<string>(), values = new List<string>();
            while (at < m.Length)
            {
                names.Add(Encoding.Unicode.GetString(m, at + 1, m[at] * 2));
                at += 1 + m[at] * 2 + 1;
                // Only NVARCHAR parameters are accepted; one of any other type, or NVARCHAR(MAX),
                // gives null and so an error, where SQL Server takes parameters of every type.
                if (m[at] != NVarChar || U16(m, at + 1) == 0xFFFF) return null;
                int length = U16(m, at + 8);
                values.Add(length == 0xFFFF ? null : Encoding.Unicode.GetString(m, at + 10, length));
                at += 10 + (length == 0xFFFF ? 0 : length);
            }
            return Regex.Replace(values[0], @"@\w+", p => names.IndexOf(p.Value) > 1 ? Quote(values[names.IndexOf(p.Value)]) : p.Value);
        }

        static string Quote(string value)
        {
            return value == null ? "null" : "'" + value.Replace("'", "''") + "'";
        }

        static byte[] Execute(Dictionary<string, object> dealer, string sql)
        {
            Console.WriteLine("SQL " + sql);
            Match exec = Regex.Match(sql ?? "", @"^\s*exec\s+upfit_fittingsinfo\s+(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!exec.Success)
                return new Tokens().Error(2812, 16, "Only upfit_fittingsinfo runs here.").Done(2, 0).ToArray();
            string[] args = Regex.Matches(exec.Groups[1].Value, @"'(?:[^']|'')*'|[^,'\s]+").Cast<Match>()
                .Select(a => a.Value.StartsWith("'") ? a.Value.Substring(1, a.Length - 2).Replace("''", "'") : a.Value).ToArray();
            var rows = ((System.Collections.ArrayList)dealer["stock"]).Cast<Dictionary<string, object>>()
                .Where(w => args.Length > 5 && Program.Str(w, "depid") == args[5]).ToList();

            Tokens t = new Tokens();
            t.Byte(0x81).Short(Columns.Length);                        // COLMETADATA
            foreach (string c in Columns)
            {
                t.Bytes(0, 0, 0, 0, 1, 0);                             // user type, nullable
                if (IsNumber(c)) t.Bytes(FloatN, 8);
                else t.Byte(NVarChar).Short(8000).Bytes(Collation);
                t.BText(c);
            }
            foreach (var w in rows)
            {
                t.Byte(0xD1);                                          // ROW
                foreach (string c in Columns)
                    if (!w.ContainsKey(c) || w[c] == null) t.Bytes(IsNumber(c) ? new byte[] { 0 } : new byte[] { 0xFF, 0xFF });
                    else if (IsNumber(c)) t.Byte(8).Bytes(BitConverter.GetBytes(Convert.ToDouble(w[c])));
                    else t.Short(Encoding.Unicode.GetByteCount(Program.Str(w, c))).Bytes(Encoding.Unicode.GetBytes(Program.Str(w, c)));
            }
            return t.Done(0x10, rows.Count).ToArray();
        }

        static bool IsNumber(string column)
        {
            return column == "wareamount" || column == "lowprice";
        }

        /// <summary>A reply's token stream.</summary>
        class Tokens : MemoryStream
        {
            public Tokens Byte(int b) { WriteByte((byte)b); return this; }
            public Tokens Bytes(params byte[] b) { Write(b, 0, b.Length); return this; }
            public Tokens Short(int n) { return Bytes((byte)n, (byte)(n >> 8)); }
            public Tokens BText(string s) { return Byte(s.Length).Bytes(Encoding.Unicode.GetBytes(s)); }

            public Tokens Error(int number, int severity, string message)
            {
                byte[] text = Encoding.Unicode.GetBytes(message), server = Encoding.Unicode.GetBytes(Name);
                Byte(0xAA).Short(4 + 1 + 1 + 2 + text.Length + 1 + server.Length + 1 + 4).Bytes(BitConverter.GetBytes(number));
                return Byte(1).Byte(severity).Short(message.Length).Bytes(text).BText(Name).Byte(0).Bytes(0, 0, 0, 0);
            }

            /// <summary>DONE: status (0x10 a count, 2 an error) and the row count.</summary>
            public Tokens Done(int status, long count)
            {
                return Byte(0xFD).Short(status).Short(0xC1).Bytes(BitConverter.GetBytes(count));
            }
        }
    }
}
