using System;
using System.Windows.Forms;
using ApiPub;

namespace MidaRen
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            iniFie ini = new iniFie();
            ini.ls_iniFileFullPath = Application.StartupPath + "\\MidaRen.ini";
            // Startup stops here if .NET 4.0 is missing. The URL comes from MidaRen.ini and falls
            // back to the built-in WebUrl.
            if (!TheDoData.CheckNetframework(ini.Read("WEBDATA", "WEBURL", new TheDoData().WebUrl)))
            {
                return;
            }
            Application.Run(new frmMain());
        }
    }
}
