// Stand-in, not part of the product: one small HTTP server on 127.0.0.1 that plays the parts
// platform (WebUrl: login, hpsign, ware upload, version list and its files) and the dealers' web
// services the plug-ins read (Cyrerix FitService, QuadeRio ERPService, ThreeMain Service.asmx);
// it starts the Cyrerix dealer's SQL Server stand-in (SqlServer.cs) on 127.0.0.1:1433 beside it.
// Its data lives in the folder given on the command line (see data/ beside this file); the data
// files are read again on every request, so a changed stock is served at once. What it is sent
// is kept in that folder too: wares.json (the wares each account holds) and upload.log.
//
//   mono PartsServer.exe <data folder> [port, default 80]
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Script.Serialization;
using System.Xml;

namespace PartsServer
{
    public class Program
    {
        static string Data;
        static int Port;
        static readonly Dictionary<string, string> Tokens = new Dictionary<string, string>();
        static readonly JavaScriptSerializer Json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };

        public static void Main(string[] args)
        {
            Data = Path.GetFullPath(args[0]);
            Port = args.Length > 1 ? int.Parse(args[1]) : 80;
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            // The Cyrerix plug-ins call their host by name; the setup script points it here.
            foreach (string host in new[] { "service.cyrerix.com", "service.supplier.example" })
                try
                {
                    if (Dns.GetHostAddresses(host).Contains(IPAddress.Loopback))
                        listener.Prefixes.Add("http://" + host + ":" + Port + "/");
                }
                catch (Exception) { }
            SqlServer.Start(1433);
            listener.Start();
            Console.WriteLine("PartsServer on port " + Port + ", data " + Data);
            while (true)
            {
                HttpListenerContext c = listener.GetContext();
                try
                {
                    Handle(c);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    // A client that closed the connection early (the client reads only the length of a file) gets no answer.
                    try { Reply(c, 500, "text/plain", ex.Message); } catch (Exception) { }
                }
            }
        }

        static void Handle(HttpListenerContext c)
        {
            string path = c.Request.Url.AbsolutePath;
            string body = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
            Console.WriteLine(c.Request.HttpMethod + " " + c.Request.Url);
            if (path.EndsWith("/proxy/api/member")) Login(c, body);
            else if (path.EndsWith("/member/info/getHpsign")) Hpsign(c);
            else if (path.EndsWith("/member/message/getMsgCount")) MessageCount(c);
            else if (path.EndsWith("/ware/modify/upload")) Upload(c, body);
            else if (path.EndsWith("/ware/modify/allShelf")) AllShelf(c);
            else if (path.EndsWith("/index/client/versionlist")) VersionList(c);
            else if (path.StartsWith("/files/")) SendFile(c, FileBytes(Path.GetFileName(path)));
            else if (path.EndsWith("/FitService/GetStockChange")) Cyrerix(c, HttpUtility.ParseQueryString(body));
            else if (path.EndsWith("/ERPService.svc/DoService")) QuadeRio(c, body);
            else if (path.EndsWith("/updatedataSrv/Service.asmx")) ThreeMain(c, body);
            else Reply(c, 404, "text/plain", "not found");
        }

        // ---------- the platform ----------

        internal static List<Dictionary<string, object>> Read(string file)
        {
            string f = Path.Combine(Data, file);
            if (!File.Exists(f)) return new List<Dictionary<string, object>>();
            return Json.Deserialize<List<Dictionary<string, object>>>(File.ReadAllText(f));
        }

        internal static string Str(Dictionary<string, object> d, string key)
        {
            object v;
            return d != null && d.TryGetValue(key, out v) && v != null ? Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture) : "";
        }

        static void Login(HttpListenerContext c, string body)
        {
            Dictionary<string, object> req = Json.Deserialize<Dictionary<string, object>>(body);
            Dictionary<string, object> acc = Read("accounts.json").FirstOrDefault(a => Str(a, "user") == Str(req, "user"));
            if (acc == null || Str(acc, "password") != Str(req, "password"))
            {
                Reply(c, new { code = 1001, message = acc == null ? "账号不存在" : "密码错误" });
                return;
            }
            string token = Guid.NewGuid().ToString("N");
            lock (Tokens) Tokens[token] = Str(acc, "user");
            Reply(c, new
            {
                code = 0,
                message = "",
                company_id = acc["id"],
                today = DateTime.Now.ToString("yyyy-MM-dd"),
                data = new
                {
                    session_id = Guid.NewGuid().ToString("N"),
                    token = token,
                    socket_token = Guid.NewGuid().ToString("N"),
                    last_ware_time = acc.ContainsKey("last_ware_time") ? acc["last_ware_time"] : 0,
                    session = new { id = acc["id"], username = acc["user"], email = "", mobile = acc["user"], parent_id = acc["parent_id"], member_type = 1 }
                }
            });
        }

        static Dictionary<string, object> AccountOf(string token, string hpsign)
        {
            string user = null;
            lock (Tokens) if (token != null) Tokens.TryGetValue(token, out user);
            return Read("accounts.json").FirstOrDefault(a => (user != null && Str(a, "user") == user) || (!string.IsNullOrEmpty(hpsign) && Str(a, "hpsign") == hpsign));
        }

        static void Hpsign(HttpListenerContext c)
        {
            Dictionary<string, object> acc = AccountOf(c.Request.QueryString["token"], null);
            if (acc == null)
                Reply(c, new { code = 1002, message = "token无效" });
            else
                Reply(c, new { code = 0, message = "", data = new { hpsign = acc["hpsign"] } });
        }

        static void MessageCount(HttpListenerContext c)
        {
            Dictionary<string, object> acc = AccountOf(c.Request.QueryString["token"], null);
            if (acc == null || Str(acc, "id") != c.Request.QueryString["member_id"])
                Reply(c, new { code = 1002, message = "token无效" });
            else
                Reply(c, new { code = 0, message = "", data = new { count = acc["messages"], newest_time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), msgType = 1 } });
        }

        static void Upload(HttpListenerContext c, string body)
        {
            Dictionary<string, object> req = Json.Deserialize<Dictionary<string, object>>(body);
            var wares = ((System.Collections.ArrayList)req["data"]).Cast<Dictionary<string, object>>().ToList();
            Wares(c, AccountOf(Str(req, "token"), Str(req, "hpsign")), (mine, log) =>
            {
                foreach (var w in wares)
                {
                    mine[Str(w, "local_id")] = w;
                    log.Append(Str(w, "local_id") + "\t" + Str(w, "virtual_stock") + "\t" + Str(w, "quote_price") + "\n");
                }
                return wares.Count;
            });
        }

        /// <summary>Takes all wares of the account off the shelf.</summary>
        static void AllShelf(HttpListenerContext c)
        {
            Wares(c, AccountOf(null, c.Request.QueryString["hpsign"]), (mine, log) =>
            {
                foreach (Dictionary<string, object> w in mine.Values)
                    w["shelf"] = 0;
                log.Append("*\tallShelf\t\n");
                return mine.Count;
            });
        }

        /// <summary>
        /// Changes the wares an account holds (wares.json) and logs one line a change in upload.log,
        /// each led by the account.
        /// </summary>
        static void Wares(HttpListenerContext c, Dictionary<string, object> acc, Func<Dictionary<string, object>, StringBuilder, int> change)
        {
            if (acc == null)
            {
                Reply(c, new { code = 1003, message = "hpsign无效，请重新登录" });
                return;
            }
            string user = Str(acc, "user");
            lock (Tokens)
            {
                string f = Path.Combine(Data, "wares.json");
                var all = File.Exists(f) ? Json.Deserialize<Dictionary<string, Dictionary<string, object>>>(File.ReadAllText(f))
                    : new Dictionary<string, Dictionary<string, object>>();
                if (!all.ContainsKey(user)) all[user] = new Dictionary<string, object>();
                StringBuilder log = new StringBuilder();
                int count = change(all[user], log);
                File.WriteAllText(f, Json.Serialize(all));
                File.AppendAllText(Path.Combine(Data, "upload.log"), string.Concat(log.ToString().Split('\n').Where(l => l != "").Select(l => user + "\t" + l + "\n")));
                Reply(c, new { code = 0, message = "", data = new { count = count, newest_time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") } });
            }
        }

        static void VersionList(HttpListenerContext c)
        {
            string type = c.Request.QueryString["type"], name = c.Request.QueryString["name"] ?? "";
            var list = Read("versionlist.json")
                .Where(v => Str(v, "type") == type && Str(v, "name").Contains(name) && FileBytes(Str(v, "filename")) != null)
                .Select(v => new
                {
                    id = Str(v, "id"), name = Str(v, "name"), version = Str(v, "version"), filename = Str(v, "filename"),
                    url = "http://127.0.0.1:" + Port + "/files/" + Str(v, "filename"), type = type, status = Str(v, "status"),
                    input_time = "", update_time = ""
                }).ToList();
            Reply(c, new { error = 0, msg = "", data = list });
        }

        /// <summary>
        /// A file of files/; a package "x.gzip" may also stand there as the folder "x", which is
        /// packed the way GZip.Decompress reads it: each file as a line "path,length" and its bytes.
        /// </summary>
        static byte[] FileBytes(string name)
        {
            string file = Path.Combine(Data, "files", name), folder = Path.ChangeExtension(file, null);
            if (File.Exists(file)) return File.ReadAllBytes(file);
            // The client plug-ins are served as the build made them, from beside this program.
            string plugin = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
            if (name.EndsWith(".dll") && File.Exists(plugin)) return File.ReadAllBytes(plugin);
            if (!name.EndsWith(".gzip") || !Directory.Exists(folder)) return null;
            MemoryStream packed = new MemoryStream();
            using (GZipStream z = new GZipStream(packed, CompressionMode.Compress))
                foreach (string f in Directory.GetFiles(folder))
                {
                    byte[] b = File.ReadAllBytes(f), head = Encoding.UTF8.GetBytes(Path.GetFileName(f) + "," + b.Length + "\n");
                    z.Write(head, 0, head.Length);
                    z.Write(b, 0, b.Length);
                }
            return packed.ToArray();
        }

        static void SendFile(HttpListenerContext c, byte[] all)
        {
            if (all == null)
            {
                Reply(c, 404, "text/plain", "not found");
                return;
            }
            long from = 0, to = all.Length - 1;
            Match m = Regex.Match(c.Request.Headers["Range"] ?? "", @"bytes=(\d+)-(\d*)");
            if (m.Success)
            {
                from = long.Parse(m.Groups[1].Value);
                if (m.Groups[2].Value != "") to = Math.Min(to, long.Parse(m.Groups[2].Value));
                c.Response.StatusCode = 206;
                c.Response.AddHeader("Content-Range", "bytes " + from + "-" + to + "/" + all.Length);
            }
            c.Response.ContentType = "application/octet-stream";
            c.Response.ContentLength64 = to - from + 1;
            c.Response.OutputStream.Write(all, (int)from, (int)(to - from + 1));
            c.Response.Close();
        }

        // ---------- the dealers' services ----------

        static void Cyrerix(HttpListenerContext c, System.Collections.Specialized.NameValueCollection f)
        {
            var dealer = Read("cyrerix.json").FirstOrDefault(d => Str(d, "webname") == f["webname"] && Str(d, "appkey") == f["appkey"] && Str(d, "apppwd") == f["apppwd"]);
            if (dealer == null)
            {
                Reply(c, new { error = 1, msg = "appkey或密码错误" });
                return;
            }
            string from = f["changetime"] ?? "", to = f["endtime"] ?? "9999";
            int size = int.Parse(f["pagesize"]), index = int.Parse(f["pageindex"]);
            var changed = ((System.Collections.ArrayList)dealer["stock"]).Cast<Dictionary<string, object>>()
                .Where(s => string.CompareOrdinal(Str(s, "changetime"), from) > 0 && string.CompareOrdinal(Str(s, "changetime"), to) <= 0).ToList();
            Reply(c, new
            {
                count = changed.Count, pageIndex = index, pageSize = size, company = Str(dealer, "company"), taxNumber = "",
                checkdep = "", changetime = from, endtime = to,
                plFit = changed.Skip((index - 1) * size).Take(size).ToList()
            });
        }

        static void QuadeRio(HttpListenerContext c, string body)
        {
            var msg = (Dictionary<string, object>)Json.Deserialize<Dictionary<string, object>>(body)["Message"];
            int page = Convert.ToInt32(msg["Page"]), per = 50;
            var items = Read("quaderio.json").Where(i => Str(i, "CompanyName") == Str(msg, "CompanyName")).ToList();
            var onPage = items.Skip(page * per).Take(per).Select(i => new { AutopartsItem = i }).ToList();
            Reply(c, new
            {
                Message = new
                {
                    Code = msg["Code"], RequestID = Guid.NewGuid().ToString("N"),
                    TotalCount = onPage.Count > 0 ? items.Count : 0, Quantity = onPage.Count, AutopartsListGroup = onPage
                }
            });
        }

        static string ThreeMainDatabase { get { return Path.Combine(Data, "threemain.db"); } }

        /// <summary>The dealer's stock tables, made from threemain.sql when the copy is missing.</summary>
        static void MakeThreeMainDatabase()
        {
            if (File.Exists(ThreeMainDatabase) || !File.Exists(Path.Combine(Data, "threemain.sql"))) return;
            using (OdbcConnection db = OpenThreeMain())
                foreach (string sql in File.ReadAllText(Path.Combine(Data, "threemain.sql")).Split(';').Where(s => s.Trim() != ""))
                    new OdbcCommand(sql, db).ExecuteNonQuery();
        }

        static OdbcConnection OpenThreeMain()
        {
            OdbcConnection db = new OdbcConnection("Driver=SQLite3;Database=" + ThreeMainDatabase);
            db.Open();
            return db;
        }

        /// <summary>SQL Server's "select top N ..." becomes SQLite's "select ... limit N".</summary>
        static string TopToLimit(string sql)
        {
            Regex top = new Regex(@"select\s+top\s+(\d+)\s+", RegexOptions.IgnoreCase);
            for (Match m = top.Match(sql); m.Success; m = top.Match(sql))
            {
                // That select ends at the parenthesis that encloses it, or with the statement.
                int depth = 0, start = m.Index + m.Length, end = start;
                for (; end < sql.Length && !(sql[end] == ')' && depth == 0); end++)
                    depth += sql[end] == '(' ? 1 : sql[end] == ')' ? -1 : 0;
                sql = sql.Substring(0, m.Index) + "select " + sql.Substring(start, end - start) + " limit " + m.Groups[1].Value + sql.Substring(end);
            }
            return sql;
        }

        static void ThreeMain(HttpListenerContext c, string body)
        {
            XmlDocument req = new XmlDocument();
            req.LoadXml(body);
            string check = req.GetElementsByTagName("checkInfoStr")[0].InnerText;
            string sql = req.GetElementsByTagName("Sql")[0].InnerText;
            string table = req.GetElementsByTagName("tableName")[0].InnerText;
            string expected = Read("threemain.json").Select(d => Str(d, "CheckInfo") + Str(d, "DBName")).FirstOrDefault();
            if (check != expected)
            {
                Reply(c, 500, "text/xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><soap:Fault><faultcode>soap:Client</faultcode><faultstring>checkInfoStr错误</faultstring></soap:Fault></soap:Body></soap:Envelope>");
                return;
            }
            DataSet ds = new DataSet("NewDataSet");
            MakeThreeMainDatabase();
            using (OdbcConnection db = OpenThreeMain())
                new OdbcDataAdapter(TopToLimit(sql), db).Fill(ds, table);
            MemoryStream zipped = new MemoryStream();
            using (GZipStream z = new GZipStream(zipped, CompressionMode.Compress))
            {
                byte[] xml = Encoding.UTF8.GetBytes(ds.GetXml());
                z.Write(xml, 0, xml.Length);
            }
            string ns = req.GetElementsByTagName("GetDataCompress")[0].NamespaceURI;
            Reply(c, 200, "text/xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><GetDataCompressResponse xmlns=\""
                + ns + "\"><GetDataCompressResult>" + Convert.ToBase64String(zipped.ToArray()) + "</GetDataCompressResult></GetDataCompressResponse></soap:Body></soap:Envelope>");
        }

        // ---------- replies ----------

        static void Reply(HttpListenerContext c, object json)
        {
            Reply(c, 200, "application/json;charset=utf-8", Json.Serialize(json));
        }

        static void Reply(HttpListenerContext c, int status, string type, string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            c.Response.StatusCode = status;
            c.Response.ContentType = type;
            c.Response.ContentLength64 = b.Length;
            c.Response.OutputStream.Write(b, 0, b.Length);
            c.Response.Close();
        }
    }
}
