using System.ComponentModel;
using System.Threading;
using System.IO;
using System.Runtime.Serialization.Json;

using Microsoft.Win32;

using System.Diagnostics;
using System.ServiceProcess;
using ApiPub;
 
namespace DalneTro
{
    /// <summary>
    /// Aliases share the value of the name they point to, so a test such as DBDriver ==
    /// DBDrivers.SQLServer also matches MSSqlServer and SQL, and ToString on such a value may
    /// return any of the aliased names.
    /// </summary>
    public enum DBDrivers
    {
        SQLServer = 1,
        Access = 2,
        InterBase = 3,
        FoxPro = 4,
        MySQL = 5,
        Sybase = 6,
        POSTGRE = 7,
        dBase = 8,
        MSSqlServer = SQLServer,
        SQL = SQLServer,
        MSAccess = Access,
        ODBCAccess = Access,
        MySql = MySQL,
        MYSQL = MySQL,
        VFP9 = FoxPro,
        Firebird_Interbase = InterBase
    }


    public class Service1 : ServiceBase
    {
        private bool bIsUploading = false;

        private int iHttpReturn = 0;

        public TheDoData DoData;

        private bool bLogin = false;

        private bool bConnectDB = false;

        private System.Timers.Timer t = null;

        private System.ComponentModel.IContainer components = null;

        public Service1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Tick counter. Starting at -20 with a 30-second timer, ticks return early for about ten
        /// minutes before anything else runs. An empty UploadTime in the ini sets it to 0 and
        /// forces an immediate connect and login.
        /// </summary>
        int iMin = -20;
        protected override void OnStart(string[] args)
        {
            iMin = -20;

            DoData = new TheDoData();

            t = new System.Timers.Timer();
            t.Interval = 30000; //30秒一次
            t.Elapsed += new System.Timers.ElapsedEventHandler(timer1_Tick);
            t.AutoReset = true;
            t.Enabled = true;

            Comm.WriteFile(Comm.GetThisPath() + "\\" + "ExceptionService.log", true, "服务启动成功！" + iMin);

        }

       

        private int RunHelp()
        {
            string sHelpFile = Comm.GetThisPath() + "\\SharingStockHelp.exe";

            if (System.IO.File.Exists(sHelpFile)==true)
            {
                System.Diagnostics.Process p = new System.Diagnostics.Process();
				p.StartInfo.FileName = sHelpFile;
				p.StartInfo.Verb = "Open";
				p.StartInfo.CreateNoWindow = true;
				p.Start();
            }
            return 1;
        }

        private int BeginDatabase()
        {
            string strMsg="";
            iHttpReturn = DoData.ConnectDataBase(ref strMsg); 

            if (iHttpReturn < 0)
            {
                Comm.WriteFile(Comm.GetThisPath() + "\\" + "ExceptionService.log", true, "连接资料失败！" + iHttpReturn);
                return iHttpReturn;
            }
            Comm.WriteFile(Comm.GetThisPath() + "\\" + "ExceptionService.log", true, "连接资料库成功！ " + iHttpReturn);
            return iHttpReturn;
        }

        
        protected override void OnStop()
        {
            if (t != null)
                t.Dispose();
        }


        private void timer1_Tick(object sender, System.Timers.ElapsedEventArgs e)
        {
            // -99 comes from ConnectDataBase when UPLOADWARE is neither 2 nor 3. Once it is set,
            // every later tick does nothing until the service restarts.
            if (iHttpReturn == -99)
            {
                return;
            }

            // System.Timers.Timer raises Elapsed on pool threads even while an earlier tick is
            // still running, so overlapping ticks return at once.
            if (bIsUploading)
            {
                return;
            }
            bIsUploading = true;
            try
            {

                iniFie lp_iniFile = new iniFie();
                string ini = Comm.GetThisPath() + "\\" + "MidaRen.ini";
                lp_iniFile.ls_iniFileFullPath = ini;

               // While UploadTime stays empty the counter is reset on every tick, so login repeats
               // every 30 seconds.
               if (lp_iniFile.Read("WEBDATA", "UploadTime", "") == "")
                {
                    iMin = 0;
                }
                DoData.hpsign = lp_iniFile.Read("WEBDATA", "hpsign", "");

                if (DoData.hpsign != "")
                {
                    DoData.hpsign = EncryptAndDecrypt.DecryptDES(DoData.hpsign, "<PW_KEY>");
                }
             
            
                if (iMin == 0)
                {
                    if (bConnectDB == false)
                    {
                        // Retried on each login tick until it succeeds once. Returning here leaves
                        // iMin at 0, so the next tick tries again, and the finally block still
                        // clears the flag.
                        if (BeginDatabase() < 0)
                        {
                            Comm.WriteFile(Comm.GetThisPath() + "\\" + "ExceptionService.log", true, "BeginDatabase<0 " + iHttpReturn);
                            return;
                        }
                        bConnectDB = true;
                    }

                    string strInfor = "";
                    iHttpReturn = DoData.GoLogin(ref strInfor);
                    Comm.WriteFile(Comm.GetThisPath() + "\\" + "ExceptionService.log", true, "登录 " + strInfor  + iHttpReturn);
                
                    iMin = 1;
                }
                iMin= iMin + 1;
                if (iMin<0)
                {
                    return;
                }

                // After login the values passed to UploadData run 2..10 and then 1..10 repeatedly.
                // UploadData logs its check when the value is 5, which is about every five
                // minutes.
                if (iMin > 10)
                {
                    iMin = 1;
                }

                 if (DoData.hpsign == "")
                {
                    Comm.WriteFile(Comm.GetThisPath() + "\\" + "ExceptionService.log", true, "没有取得hpsign，无法上传！");
                    return;
                }
                iHttpReturn = DoData.UploadData(iMin);
            }
            finally
            {
                bIsUploading = false;
            }
            
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
           components = new System.ComponentModel.Container();
           this.ServiceName = "Service1";
        }
        #endregion
    }
}
