using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using ApiPub;
using DalneTro;
using Xunit;

namespace Tests
{
    public class ServiceTests
    {
        [Fact]
        public void OnStartMakesTheDatabaseAndTheFirstTickStopsWithoutUploadware()
        {
            // Without UPLOADWARE, the first tick is expected to stop with -99.
            Install.Reset("[WEBDATA]\nODBC=" + Install.Dsn + "\n");

            Service1 service = new Service1();
            Install.Call(service, "OnStart", new object[] { new string[0] });
            try
            {
                Assert.True(File.Exists(Install.File("MidaRen.db")));
                Assert.Contains("服务启动成功！", Install.Log());

                Install.Call(service, "timer1_Tick", new object[] { null, null });
                Assert.Contains("连接资料失败！-99", Install.Log());
            }
            finally
            {
                ((System.Timers.Timer)typeof(Service1).GetField("t", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(service)).Dispose();
            }
        }

        [Fact]
        public void ATickWhileTheLastOneIsStillLoggingInReturnsAtOnce()
        {
            // Port 0 picks a free port. The listener accepts but never answers, so the first
            // tick's login hangs.
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            Install.Reset("[WEBDATA]\nODBC=" + Install.Dsn + "\nWEBURL=http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/\nUPLOADWARE=3\n");
            Service1 service = new Service1();
            service.DoData = new TheDoData();
            Thread first = new Thread(() => Install.Call(service, "timer1_Tick", new object[] { null, null }));
            first.Start();
            // Blocks until the first tick has connected, so the second tick runs while the first
            // is still inside its login.
            TcpClient login = silent.AcceptTcpClient(); // the first tick logs in and gets no answer yet

            Stopwatch second = Stopwatch.StartNew();
            Install.Call(service, "timer1_Tick", new object[] { null, null });
            second.Stop();
            // Closing the socket ends the first tick's login, so Join returns.
            login.Close();
            silent.Stop();
            first.Join();
            Assert.True(second.ElapsedMilliseconds < 5000, "the second tick waited " + second.ElapsedMilliseconds + " ms");
        }
    }
}
