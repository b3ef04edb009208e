using System.IO;
using System.Reflection;
using System.ServiceProcess;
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
    }
}
