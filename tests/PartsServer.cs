using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The stand-in platform and dealer services (stubs/PartsServer), started as README starts it,
    /// on port 80 with a copy of its data folder that each test lays anew.
    /// </summary>
    public class PartsServer : IDisposable
    {
        /// <summary>
        /// Each fixture instance gets its own temp folder, named with a fresh Guid.
        /// </summary>
        public readonly string Data = Path.Combine(Path.GetTempPath(), "PartsServer-" + Guid.NewGuid().ToString("N"));
        private readonly Process server;

        public PartsServer()
        {
            // The data must be in place before the process starts, because the folder is passed as
            // an argument.
            Reset();
            server = Process.Start(new ProcessStartInfo("mono", "\"" + Install.File("PartsServer.exe") + "\" \"" + Data + "\" 80") { UseShellExecute = false });
            // Waits up to 100 × 100 ms, about 10 s, for port 80 to accept a connection, then gives
            // up.
            for (int i = 0; i < 100; i++)
            {
                try { new TcpClient("127.0.0.1", 80).Close(); return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new Exception("PartsServer did not start");
        }

        /// <summary>The shipped data again; nothing uploaded yet.</summary>
        public void Reset()
        {
            if (Directory.Exists(Data)) Directory.Delete(Data, true);
            Directory.CreateDirectory(Data);
            string shipped = Path.GetFullPath(Install.File(Path.Combine("..", "stubs", "PartsServer", "data")));
            foreach (string f in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
                if (!f.EndsWith(".db") && !f.EndsWith(".log") && !f.EndsWith("wares.json"))
                {
                    // The +1 drops the separator after the shipped folder, leaving a relative path
                    // under Data.
                    string to = Path.Combine(Data, f.Substring(shipped.Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(to));
                    File.Copy(f, to);
                }
        }

        /// <summary>One line a ware the platform received: account, local_id, stock, price.</summary>
        public string[] Uploaded()
        {
            string log = Path.Combine(Data, "upload.log");
            return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
        }

        /// <summary>A change in the dealer data a stand-in serves from a data file.</summary>
        public static void EditData(string data, string file, string from, string to)
        {
            string f = Path.Combine(data, file);
            // Replace changes every occurrence. If `from` is not in the file, nothing changes and
            // no error is raised.
            File.WriteAllText(f, File.ReadAllText(f).Replace(from, to));
        }

        /// <summary>A change in the ThreeMain dealer's stock tables.</summary>
        public static void ThreeMainSql(string data, string sql)
        {
            using (System.Data.Odbc.OdbcConnection db = new System.Data.Odbc.OdbcConnection("Driver=SQLite3;Database=" + Path.Combine(data, "threemain.db")))
            {
                db.Open();
                new System.Data.Odbc.OdbcCommand(sql, db).ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            // The process is waited out before its data folder is deleted.
            server.Kill();
            server.WaitForExit();
            Directory.Delete(Data, true);
        }
    }

    /// <summary>
    /// One server is shared by every class in this collection. xUnit never runs those classes in
    /// parallel, and each test calls Reset.
    /// </summary>
    [CollectionDefinition("PartsServer")]
    public class PartsServerCollection : ICollectionFixture<PartsServer> { }
}
