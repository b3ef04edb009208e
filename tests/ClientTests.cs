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
            Assert.Equal(new[] { "QR-1001", "QR-1002" }, platform.Uploaded().Select(l => l.Split('\t')[1]).OrderBy(x => x));
        }
    }

    /// <summary>
    /// The client's code reads and writes its files beside the program that was started, so these
    /// scenarios run in a process of their own, started from bin/ like MidaRen.exe.
    /// </summary>
    public static class ClientProcess
    {
        public static void Run(string scenario)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Install.File("MidaRen.Tests.exe") + "\" " + scenario)
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            };
            using (Process p = Process.Start(start))
            {
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                Assert.True(p.WaitForExit(60000), scenario + " did not end");
                Assert.True(p.ExitCode == 0, output);
            }
        }

        [STAThread]
        public static int Main(string[] args)
        {
            try
            {
                typeof(ClientProcess).GetMethod(args[0], BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
                return 0;
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
                return 1;
            }
        }

        private static void WaitFor(Func<bool> done)
        {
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

            Assert.Equal(-2, frmLogin.GoLogin(main.DoData, "13800000000", "654321", ref msg));
            Assert.Equal("密码错误", msg);

            Assert.Equal(1, frmLogin.GoLogin(main.DoData, "13800000000", "123456", ref msg));
            Assert.Equal("汇配助手-13800000000", main.Text);
            Assert.Equal(1001, main.DoData.company_id);
        }

        /// <summary>The client as it starts: the main window loads and logs in by itself (自动登录).</summary>
        private static frmMain StartLoggedIn()
        {
            string loginKey = (string)typeof(frmLogin).GetField("LoginDesKey", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Install.Reset("[WEBDATA]\nODBC=" + Install.Dsn + "\nWEBURL=http://127.0.0.1/\nUSER=13800000000\nPASS="
                + EncryptAndDecrypt.EncryptDES("123456", loginKey) + "\nREMBER=Y\nAUTO=Y\nUPLOADWARE=3\nUPLOADDLL=xQuadeRio.dll\n"
                + "[QuadeRio]\nServerName=http://127.0.0.1/backends/ERPService.svc/DoService\nCompanyName=演示汽配\n");
            frmMain main = new frmMain();
            main.Show();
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
            Assert.False(main.btnUpload.Enabled);
            WaitFor(() => main.btnUpload.Enabled);
        }
    }
}
