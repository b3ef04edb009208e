using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ApiPub;
using MidaRen;
using Xunit;

namespace Tests
{
    /// <summary>The desktop client: login, the main window's message count and its upload.</summary>
    [Collection("PartsServer")]
    public class ClientTests
    {
        private readonly PartsServer platform;

        /// <summary>
        /// xUnit builds a new instance for each test, so Reset runs before every test and
        /// Uploaded() is read after that one scenario alone.
        /// </summary>
        public ClientTests(PartsServer platform)
        {
            this.platform = platform;
            platform.Reset();
        }

        [Fact]
        public void GoLoginSignsInAndNamesTheMainWindowAfterTheAccount()
        {
            ClientProcess.Run("GoLogin");
        }

        [Fact]
        public void TheMainWindowShowsTheUnreadMessageCount()
        {
            ClientProcess.Run("MessageCount");
        }

        [Fact]
        public void UploadFromTheMainWindowSendsTheStockAndEnablesTheButtonAgain()
        {
            ClientProcess.Run("Upload");
            // The second tab-separated field of an upload line is the part code; the codes are
            // sorted so the order of sending does not matter.
            Assert.Equal(new[] { "QR-1001", "QR-1002" }, platform.Uploaded().Select(l => l.Split('\t')[1]).OrderBy(x => x));
        }

        /// <summary>The main window's 立即同步 with a web plug-in, once, and again after one change.</summary>
        [Theory]
        [InlineData("xCyrerix.dll", "CY002机油滤清器\t30", "CY002机油滤清器\t25")]
        [InlineData("xQuadeRio.dll", "QR-1001\t8", "QR-1001\t6")]
        [InlineData("xThreeMain.dll", "TM002\t20", "TM002\t17")]
        public void SyncNowFillsTheLocalDatabaseFromThePlugInAndUploads(string dll, string first, string changed)
        {
            ClientProcess.Run("WebSync", dll, platform.Data);
            // Drops the first field, so each line starts with code and quantity. The test matches
            // first + "\t" so that "QR-1001\t8" does not match a line starting "QR-1001\t80".
            string[] sent = platform.Uploaded().Select(l => l.Substring(l.IndexOf('\t') + 1)).ToArray();
            Assert.True(Array.FindIndex(sent, l => l.StartsWith(first + "\t")) >= 0, string.Join("|", sent));
            // The line before the change must come before the line after it; if the changed line
            // is missing, FindIndex gives -1 and this fails.
            Assert.True(Array.FindIndex(sent, l => l.StartsWith(first + "\t")) < Array.FindIndex(sent, l => l.StartsWith(changed + "\t")), string.Join("|", sent));
        }

        [Fact]
        public void ThreeMainSyncNowCountsTheCompanysDepotsAndPricesFromTheConfiguredDepot()
        {
            ClientProcess.Run("ThreeMainDepotSync", platform.Data);
            string[] tm001 = platform.Uploaded().Where(l => l.Contains("\tTM001\t")).ToArray();
            // One TM001 line for each of the scenario's three syncs, and each keeps quantity 7 and
            // price 280, though depot B holds 9 at 999.
            Assert.Equal(3, tm001.Length);
            Assert.All(tm001, l => Assert.EndsWith("\tTM001\t7\t280", l));
        }

        [Fact]
        public void CyrerixSettingsForTheDealersDatabaseThenSyncNowReadsEachDepot()
        {
            ClientProcess.Run("CyrerixDatabaseSync");
            // One line for each configured depot, 01 and 02.
            Assert.Equal(new[] { "E0101\t6\t35", "E0201\t4\t36.5" }, platform.Uploaded().Select(l => l.Substring(l.IndexOf('\t') + 1)).OrderBy(x => x));
        }

        [Fact]
        public void CyrerixSyncNowThatTheServiceRefusesKeepsTheStock()
        {
            ClientProcess.Run("CyrerixWebSyncRefused");
            // Fields 1 and 2 are code and quantity. Exactly two lines means the refused second
            // sync uploaded nothing, not even zero stock.
            Assert.Equal(new[] { "CY001刹车片\t12", "CY002机油滤清器\t30" }, platform.Uploaded().Select(l => string.Join("\t", l.Split('\t'), 1, 2)).OrderBy(x => x));
        }

        [Fact]
        public void CyrerixSyncNowThatTheDatabaseRefusesKeepsTheStock()
        {
            ClientProcess.Run("CyrerixDatabaseSyncRefused");
            Assert.Equal(new[] { "E0101\t6\t35", "E0201\t4\t36.5" }, platform.Uploaded().Select(l => l.Substring(l.IndexOf('\t') + 1)).OrderBy(x => x));
        }

        [Fact]
        public void ACsvIsMappedWrittenAndUploadedAndCoverTakesTheRestOffShelf()
        {
            ClientProcess.Run("ExcelUpload");
            // In order: the first file whole; Append sends only A200, whose stock went from 3 to
            // 9; the failed imports send nothing; then Cover sends its all-shelf marker and every
            // part, A300, absent from the file, with stock 0.
            Assert.Equal(new[]
            {
                "A100A100博世\t5\t88", "A200A200曼牌\t3\t0", "A300A300NGK\t7\t20",
                "A200A200曼牌\t9\t0",
                "*\tallShelf\t", "A100A100博世\t5\t88", "A200A200曼牌\t9\t0", "A300A300NGK\t0\t20"
            }, platform.Uploaded().Select(l => l.Substring(l.IndexOf('\t') + 1)));
        }

        [Fact]
        public void CsvFilesUploadedFromTheMainWindowOneAfterTheOtherBothReachThePlatform()
        {
            ClientProcess.Run("ExcelUploadTwice");
            Assert.Equal(new[] { "A100A100博世\t5\t88", "B200B200曼牌\t3\t12" }, platform.Uploaded().Select(l => l.Substring(l.IndexOf('\t') + 1)));
        }

        [Fact]
        public void TheUpdateCheckComparesVersionsAsNumbers()
        {
            ClientProcess.Run("UpdateCheck", platform.Data);
        }

        [Fact]
        public void APackageOverTenMegabytesDownloadsWhole()
        {
            ClientProcess.Run("PackageDownload", platform.Data);
        }

        [Fact]
        public void TheMappingDropDownListsTheColumnsOfTheFileOpenedOnce()
        {
            ClientProcess.Run("ExcelMapping");
        }

        [Fact]
        public void ChoosingTheDealerSoftwareSetsUpItsDatabaseForTheService()
        {
            DealerDatabaseTests.Sql("drop database if exists dealer_test", "create database dealer_test character set utf8mb4");
            ClientProcess.Run("DatabaseSetup");
            using (System.Data.Odbc.OdbcConnection db = new System.Data.Odbc.OdbcConnection(DealerDatabaseTests.Dealer + "Database=dealer_test;"))
            {
                db.Open();
                // The dealer software chosen in DatabaseSetup leaves two WARE_SELECT rows in
                // wellevo_sql.
                Assert.Equal(2L, Convert.ToInt64(new System.Data.Odbc.OdbcCommand("select count(*) from wellevo_sql where fieldname like 'WARE_SELECT%'", db).ExecuteScalar()));
            }
        }
    }

    /// <summary>
    /// The client's code reads and writes its files beside the program that was started, so these
    /// scenarios run in a process of their own, started from bin/ like MidaRen.exe.
    /// </summary>
    public static class ClientProcess
    {
        public static void Run(string scenario, params string[] args)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Install.File("MidaRen.Tests.exe") + "\" " + scenario
                + string.Concat(args.Select(a => " \"" + a + "\"")))
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            };
            using (Process p = Process.Start(start))
            {
                // A scenario that leaves a modal dialog open never ends; after 60 seconds it is
                // killed and the test fails.
                if (!p.WaitForExit(60000))
                {
                    p.Kill();
                    Assert.True(false, scenario + " did not end (a dialog left open?)");
                }
                // On failure the scenario's output, where Main writes the exception, becomes the
                // assertion message.
                Assert.True(p.ExitCode == 0, p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd());
            }
        }

        [STAThread]
        public static int Main(string[] args)
        {
            int exitCode = 0;
            try
            {
                // The scenario is the private static method of that name, and its arguments are
                // the remaining command-line strings. An assertion that fails inside it arrives as
                // a TargetInvocationException.
                typeof(ClientProcess).GetMethod(args[0], BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args.Skip(1).ToArray());
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
                exitCode = 1;
            }
            // A message check may still wait for the main window, which pumps no more: end it with the scenario.
            Environment.Exit(exitCode);
            return exitCode;
        }

        private static void WaitFor(Func<bool> done)
        {
            // Pumps the message queue so the UI thread's work (timers, callbacks, re-enabled
            // buttons) goes on while the test waits; it gives up after 20 seconds, and the last
            // check then fails.
            for (Stopwatch w = Stopwatch.StartNew(); !done() && w.ElapsedMilliseconds < 20000; )
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(done());
        }

        private static void GoLogin()
        {
            Install.Reset("[WEBDATA]\nODBC=" + Install.Dsn + "\n");
            frmMain main = new frmMain();
            main.DoData.WebUrl = "http://127.0.0.1/";
            string msg = "";

            // A wrong password gives -2 and the server's message in msg.
            Assert.Equal(-2, frmLogin.GoLogin(main.DoData, "13800000000", "654321", ref msg));
            Assert.Equal("密码错误", msg);

            Assert.Equal(1, frmLogin.GoLogin(main.DoData, "13800000000", "123456", ref msg));
            Assert.Equal("汇配助手-13800000000", main.Text);
            Assert.Equal(1001, main.DoData.company_id);
        }

        /// <summary>The client as it starts: the main window loads and logs in by itself (自动登录).</summary>
        private static frmMain StartLoggedIn(string publishing = "UPLOADWARE=3\nUPLOADDLL=xQuadeRio.dll\n"
            + "[QuadeRio]\nServerName=http://127.0.0.1/backends/ERPService.svc/DoService\nCompanyName=演示汽配\n")
        {
            // The saved PASS must be encrypted with the client's own private key, or the automatic
            // login cannot read it.
            string loginKey = (string)typeof(frmLogin).GetField("LoginDesKey", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Install.Reset("[WEBDATA]\nODBC=" + Install.Dsn + "\nWEBURL=http://127.0.0.1/\nUSER=13800000000\nPASS="
                + EncryptAndDecrypt.EncryptDES("123456", loginKey) + "\nREMBER=Y\nAUTO=Y\n" + publishing);
            frmMain main = new frmMain();
            main.Show();
            // The automatic login has already finished when Show returns.
            Assert.True(main.bLogin);
            return main;
        }

        private static void MessageCount()
        {
            Control label = StartLoggedIn().Controls["lblMessage"];
            WaitFor(() => label.Text == "您有3条未处理的消息");
        }

        private static void Upload()
        {
            frmMain main = StartLoggedIn();
            main.btnUpload.PerformClick();
            // The button stays disabled while the upload runs; being enabled again marks its end.
            Assert.False(main.btnUpload.Enabled);
            WaitFor(() => main.btnUpload.Enabled);
        }

        private static iniFie Ini()
        {
            return new iniFie { ls_iniFileFullPath = Install.File("MidaRen.ini") };
        }

        private static int UploadCsv(frmMain main, string csv)
        {
            string file = Install.File("parts.csv"), msg = "";
            // The header names are the ones CsvPublishing maps ([编码], [名称] and so on).
            System.IO.File.WriteAllText(file, "编码,名称,品牌,库存,价格\n" + csv);
            return frmUploadExcelFirst.UploadWareFromExcel(main.DoData, frmUploadExcelFirst.GetExcelData(file, ref msg), null);
        }

        /// <summary>Publishing from CSV files, with the mapping the set-up saves.</summary>
        private const string CsvPublishing = "UPLOADWARE=1\nUploadPrice=Y\n[ExcelData]\nEncoding=UTF8\nUploadModel=Append\n"
            + "OE码/厂家码=[编码]\n产品名称=[名称]\n品牌=[品牌]\n库存数=[库存]\n价格=[价格]\n";

        private static void ExcelUpload()
        {
            frmMain main = StartLoggedIn(CsvPublishing);
            Assert.Equal(3, UploadCsv(main, "A100,刹车片,博世,5,88\nA200,机油格,曼牌,3,\nA300,火花塞,NGK,7,20\n"));
            // 1: since the first file, only A200's stock has changed.
            Assert.Equal(1, UploadCsv(main, "A100,刹车片,博世,5,88\nA200,机油格,曼牌,9,\nA300,火花塞,NGK,7,20\n"));

            Ini().Write("ExcelData", "UploadModel", "Cover");
            // 3 though the file has two rows: A300, absent from it, is taken off shelf as well.
            Assert.Equal(3, UploadCsv(main, "A100,刹车片,博世,5,88\nA200,机油格,曼牌,9,\n"));
            // A row that cannot be stored stops the import: nothing is taken off shelf or uploaded.
            Assert.True(UploadCsv(main, "A100,刹车片,博世,3000000000,88\nA200,机油格,曼牌,9,\n") < 0);

            Ini().Write("ExcelData", "产品名称", "[]");
            // With 产品名称 mapped to nothing, the upload is refused with -2.
            Assert.Equal(-2, UploadCsv(main, "A100,刹车片,博世,6,88\n"));

            // A header named twice is an error of that file, not of the program.
            System.IO.File.WriteAllText(Install.File("parts.csv"), "编码,名称,价格,价格\nA100,刹车片,80,88\n");
            string msg = "";
            Assert.Null(frmUploadExcelFirst.GetExcelData(Install.File("parts.csv"), ref msg));
        }

        /// <summary>上传 with UPLOADWARE=1 twice, a new file in the upload folder each time.</summary>
        private static void ExcelUploadTwice()
        {
            string folder = Install.File("汇配数据上传");
            System.IO.Directory.CreateDirectory(folder);
            string file = System.IO.Path.Combine(folder, "parts.csv");
            frmMain main = StartLoggedIn(CsvPublishing + "ExcelFile=" + file + "\n");
            string[] rows = { "A100,刹车片,博世,5,88", "B200,机油格,曼牌,3,12" };
            for (int i = 0; i < rows.Length; i++)
            {
                System.IO.File.WriteAllText(file, "编码,名称,品牌,库存,价格\n" + rows[i] + "\n");
                // The client skips a file whose write time it has uploaded, and compares it to the second.
                System.IO.File.SetLastWriteTime(file, new DateTime(2026, 1, 1 + i));
                // Waits for each upload to end before writing the next file, so the second upload
                // never overlaps the first.
                main.btnUpload.PerformClick();
                WaitFor(() => main.btnUpload.Enabled);
            }
        }

        private static void ExcelMapping()
        {
            frmMain main = StartLoggedIn("UPLOADWARE=1\nUploadPrice=N\n");
            string file = Install.File("mapping.csv");
            System.IO.File.WriteAllText(file, "编码,名称,品牌,库存,价格\nA100,刹车片,博世,5,88\n");
            frmUploadExcelFirst excel = new frmUploadExcelFirst(main.DoData);
            excel.Show();
            Assert.False(((CheckBox)Find(excel, "chkPrice")).Checked);
            Assert.Equal("N", Ini().Read("WEBDATA", "UploadPrice", ""));
            Find(excel, "txtExcelFile").Text = file;
            ((Button)Find(excel, "btnOpen")).PerformClick();
            DataGridView mapping = (DataGridView)Find(excel, "dgv_FieldRelation");
            // Entering column 1 of the first mapping row shows the grid's drop-down; the empty
            // last item stands for no column.
            mapping.CurrentCell = mapping.Rows[0].Cells[1];
            ComboBox columns = mapping.Controls.OfType<ComboBox>().Single(c => c.Visible);
            Assert.Equal(new[] { "编码", "名称", "品牌", "库存", "价格", "" }, columns.Items.Cast<System.Data.DataRowView>().Select(r => r["Name"].ToString()));
        }

        private static void UpdateCheck(string data)
        {
            System.IO.File.WriteAllText(System.IO.Path.Combine(data, "files", "MidaRenUpdateTool.exe"), "");
            PartsServer.EditData(data, "versionlist.json", "[\n", "[\n  {\"id\": \"108\", \"type\": \"1\", \"name\": \"更新工具\", \"version\": \"0.10.0.0\", \"filename\": \"MidaRenUpdateTool.exe\", \"status\": \"1\"},\n");
            string tool = Install.File("MidaRenUpdateTool.exe");
            new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(new System.CodeDom.Compiler.CompilerParameters { GenerateExecutable = true, OutputAssembly = tool },
                "[assembly: System.Reflection.AssemblyFileVersion(\"0.9.0.0\")] class Tool { static void Main() { } }");
            try
            {
                Assert.Equal(1, TheDoData.CheckNeedUpdate("http://127.0.0.1/", "", 0));
            }
            finally
            {
                System.IO.File.Delete(tool);
            }
        }

        private static void PackageDownload(string data)
        {
            // 11000000 bytes is more than 10 MB (10485760 bytes).
            System.IO.File.WriteAllBytes(System.IO.Path.Combine(data, "files", "big.gzip"), new byte[11000000]);
            string local = Install.File("big.gzip");
            try
            {
                Assert.Equal(11000000L, frmUploadFirstRun.DownFile(new ProgressBar(), "http://127.0.0.1/files/big.gzip", 0, local));
                Assert.Equal(11000000L, new System.IO.FileInfo(local).Length);
            }
            finally
            {
                System.IO.File.Delete(local);
            }
        }

        private static Control Find(Form form, string name)
        {
            return form.Controls.Find(name, true)[0];
        }

        private static void DatabaseSetup()
        {
            frmMain main = StartLoggedIn("UPLOADWARE=1\n");
            // Cleared so the asserts below show what each OK of the set-up writes.
            Ini().Write("WEBDATA", "UPLOADWARE", "");
            // The user's part in the dialogs: the dealer database's connection, and OK to messages.
            var messages = new System.Collections.Generic.List<string>();
            // A Forms timer ticks on the UI thread, and so also while a modal dialog runs its own
            // loop; it plays the user in the dialogs that PerformClick opens.
            System.Windows.Forms.Timer user = new System.Windows.Forms.Timer { Interval = 100 };
            user.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
                    if (f.GetType().Name == "FormConnectDB")
                    {
                        Find(f, "txtServer").Text = "127.0.0.1";
                        Find(f, "txtDB").Text = "dealer_test";
                        Find(f, "txtUser").Text = "dealer";
                        Find(f, "txtPassword").Text = "dealer";
                        ((Button)Find(f, "btnConnectDB")).PerformClick();
                    }
                    else if (f.GetType().Name == "MessageBoxForm")
                    {
                        messages.Add(f.Text);
                        f.Close();
                    }
            };
            user.Start();

            frmUploadFirstRun setup = new frmUploadFirstRun(main.DoData);
            setup.Show();
            ((RadioButton)Find(setup, "rdoExcel")).PerformClick();
            ((RadioButton)Find(setup, "rdoSoft")).PerformClick();
            ((Button)Find(setup, "btnOk")).PerformClick();
            // OK with dealer software picked but none chosen only shows one message and saves
            // nothing.
            Assert.Equal(new[] { "选择" }, messages);
            Assert.Equal("", Ini().Read("WEBDATA", "UPLOADWARE", ""));

            Find(setup, "txtSoft").Text = "汽配通";
            ((Button)Find(setup, "btnFind")).PerformClick();
            ((ComboBox)Find(setup, "cbSoftWare")).SelectedIndex = 0;
            ((Button)Find(setup, "btnOk")).PerformClick();
            // The second OK, with a software chosen, adds no message.
            Assert.Equal(new[] { "选择" }, messages);
            Assert.Equal("2", Ini().Read("WEBDATA", "UPLOADWARE", ""));
            Assert.Equal("goods:1:2", Ini().Read("WEBDATA", "SoftVersion", ""));
            Assert.Equal("MYSQL|127.0.0.1|dealer_test|dealer|dealer", string.Join("|", Ini().Read("DATABASE", "Driver", ""),
                Ini().Read("DATABASE", "Server", ""), Ini().Read("DATABASE", "Database", ""), Ini().Read("DATABASE", "User", ""),
                EncryptAndDecrypt.DecryptDES(Ini().Read("DATABASE", "Password", ""), "KEY_HERE")));
        }

        private static void CyrerixDatabaseSync()
        {
            frmMain main = StartLoggedIn("UPLOADWARE=3\nUploadPrice=Y\nUPLOADDLL=xCyrerix.dll\n");
            // The user's part in 接口设置: the database settings, then 保存.
            System.Windows.Forms.Timer user = new System.Windows.Forms.Timer { Interval = 100 };
            user.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Name == "FormConnect").ToList())
                {
                    // Stopped first, so the dialog is filled and saved only once.
                    user.Stop();
                    foreach (string[] v in new[] { new[] { "Server", "127.0.0.1" }, new[] { "database", "cyrerix_east" }, new[] { "User", "east" },
                        new[] { "Password", "east-pass-1" }, new[] { "version", "2" }, new[] { "depid", "01,02" }, new[] { "checkdep", "1,1" } })
                        Find(f, "txt" + v[0]).Text = v[1];
                    ((Button)Find(f, "btnOk")).PerformClick();
                }
            };
            user.Start();
            ((Button)main.Controls["btnWebSet"]).PerformClick();

            ((Button)main.Controls["btnWebSync"]).PerformClick();
            Assert.Equal("共上传库存记录2条", main.Controls["lblMessage"].Text);
        }

        private static void CyrerixWebSyncRefused()
        {
            frmMain main = StartLoggedIn("UPLOADWARE=3\nUploadPrice=Y\nUPLOADDLL=xCyrerix.dll\n[Cyrerix]\nwebname=demo\nappkey=key-1\napppwd=pwd-1\n");
            ((Button)main.Controls["btnWebSync"]).PerformClick();
            // The first sync must show no message box: nothing closes one yet, so it would block
            // here until the process is killed.
            Assert.Equal("共上传库存记录2条", main.Controls["lblMessage"].Text);
            // The user's part: OK to the service's answer.
            System.Windows.Forms.Timer user = new System.Windows.Forms.Timer { Interval = 100 };
            user.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToList())
                    f.Close();
            };
            user.Start();

            Ini().Write("Cyrerix", "apppwd", "wrong");
            ((Button)main.Controls["btnWebSync"]).PerformClick();
            Assert.Equal("同步失败！-12", main.Controls["lblMessage"].Text);
        }

        private static void CyrerixDatabaseSyncRefused()
        {
            frmMain main = StartLoggedIn("UPLOADWARE=3\nUploadPrice=Y\nUPLOADDLL=xCyrerix.dll\n[Cyrerix]\nServer=127.0.0.1\ndatabase=cyrerix_east\nUser=east\nPassword="
                + EncryptAndDecrypt.EncryptDES("east-pass-1", "KEY_HERE") + "\nversion=2\ndepid=01,02\ncheckdep=1,1\n");
            ((Button)main.Controls["btnWebSync"]).PerformClick();
            Assert.Equal("共上传库存记录2条", main.Controls["lblMessage"].Text);

            // Encrypted as before, so only the password differs from the sync that worked.
            Ini().Write("Cyrerix", "Password", EncryptAndDecrypt.EncryptDES("wrong", "KEY_HERE"));
            ((Button)main.Controls["btnWebSync"]).PerformClick();
            Assert.Equal("同步失败！-12", main.Controls["lblMessage"].Text);
        }

        private static void ThreeMainDepotSync(string data)
        {
            frmMain main = StartLoggedIn("UPLOADWARE=3\nUploadPrice=Y\nUPLOADDLL=xThreeMain.dll\n"
                + "[ThreeMain]\nServerName=127.0.0.1\nServerPort=80\nCheckInfo=tm-check-1\nDBName=ERP01\nCompany=1\n");
            Button sync = (Button)main.Controls["btnWebSync"];
            sync.PerformClick();
            // Depot B is another company's: neither its stock nor its price is this dealer's.
            PartsServer.ThreeMainSql(data, "insert into b_depot values('B', 2)");
            PartsServer.ThreeMainSql(data, "insert into P_STOCK values('TM001', 'B', 9, 999, '2026-01-01')");
            sync.PerformClick();
            Ini().Write("ThreeMain", "Depot", "A");
            PartsServer.ThreeMainSql(data, "update P_STOCK set FDate='2026-01-09' where depot='B'");
            sync.PerformClick();
        }

        private static void WebSync(string dll, string data)
        {
            // Each plug-in's settings, pointed at the local server.
            string section = dll == "xCyrerix.dll" ? "[Cyrerix]\nwebname=demo\nappkey=key-1\napppwd=pwd-1\n"
                : dll == "xQuadeRio.dll" ? "[QuadeRio]\nServerName=http://127.0.0.1/backends/ERPService.svc/DoService\nCompanyName=演示汽配\n"
                : "[ThreeMain]\nServerName=127.0.0.1\nServerPort=80\nCheckInfo=tm-check-1\nDBName=ERP01\nCompany=1\n";
            frmMain main = StartLoggedIn("UPLOADWARE=3\nUploadPrice=Y\nUPLOADDLL=" + dll + "\n" + section);
            Button sync = (Button)main.Controls["btnWebSync"];
            // The sync button is shown only with a plug-in configured (UPLOADWARE=3).
            Assert.True(sync.Visible);
            sync.PerformClick();

            // Changes the one value that the test's "changed" line expects, between the two syncs.
            if (dll == "xCyrerix.dll")
                PartsServer.EditData(data, "cyrerix.json", "\"wareamount\": 30,", "\"wareamount\": 25,");
            else if (dll == "xQuadeRio.dll")
                PartsServer.EditData(data, "quaderio.json", "\"Quantity\": 8,", "\"Quantity\": 6,");
            else
                PartsServer.ThreeMainSql(data, "update P_STOCK set VQty=17 where PARTINNO='TM002'");
            sync.PerformClick();
        }
    }
}
