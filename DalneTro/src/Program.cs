using System.Configuration.Install;
using System.Runtime.Remoting.Messaging;
using System.ServiceProcess;

namespace DalneTro
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        static void Main(string[] args)
        {
            ServiceBase[] ServicesToRun;

            ServicesToRun = new ServiceBase[]{
			   new Service1()  
	   };
            ServiceBase.Run(ServicesToRun); // 启动服务  
        }
    }

}
