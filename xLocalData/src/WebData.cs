using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using ApiPub;
using DalneTro;

namespace xWebData
{
    /// <summary>
    /// 配件发布设置：连接本机的汽配管理系统数据库，或设置下载的插件
    /// </summary>
    public class WebData
    {
        /// <summary>
        /// 汽配管理系统的数据库连接
        /// </summary>
        public static DBConnect SoftDBC;

        /// <summary>
        /// 下载的是插件(.dll)时打开插件自己的设置；是数据包(xLocalData.xml)时连接它的数据库并初始化。
        /// 设置完成返回1，取消返回0，失败返回负数。
        /// </summary>
        public static int Form_WareUpload(DllBase DB)
        {
            iniFie ini = new iniFie();
            ini.ls_iniFileFullPath = Application.StartupPath + "\\MidaRen.ini";
            // A null p_sTemp2, or a name not ending in .dll (in any case), takes the data package
            // path below.
            if (DB.p_sTemp2 != null && DB.p_sTemp2.ToLower().EndsWith(".dll"))
            {
                object dllObject = null;
                MethodInfo info = Comm.GetDllMethod(DB.p_sTemp2, "GetWebConnectOption", ref dllObject);
                if (info == null)
                {
                    MessageBox.Show("调用接口失败！GetWebConnectOption", "信息", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return -1;
                }
                // The argument array must match the plugin method's two parameters, and no
                // progress bar is passed. UPLOADWARE is set to 3 however the plugin's dialog was
                // closed.
                info.Invoke(dllObject, new object[] { DB, null });
                ini.Write("WEBDATA", "UPLOADWARE", "3");
                return 1;
            }

            string XmlFile = Application.StartupPath + "\\xLocalData.xml";
            if (!File.Exists(XmlFile))
            {
                return -1;
            }
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(XmlFile);
            // A package without a DATA root makes the next line throw.
            XmlNode XmlDataNode = xmlDoc.SelectSingleNode("DATA");
            //数据包里写明数据库类型，取值同ini的[DATABASE] Driver
            XmlNode DriverNode = XmlDataNode.SelectSingleNode("DRIVER");
            string Driver = DriverNode == null ? "" : DriverNode.InnerText.Trim();

            SoftDBC = new DBConnect(GetDBDriver(Driver));
            if (new FormConnectDB(SoftDBC, DB).ShowDialog() != DialogResult.OK)
            {
                return 0;
            }
            // Written only after the connection dialog returns OK, so cancelling leaves the ini
            // unchanged.
            ini.Write("DATABASE", "Driver", Driver);

            //数据包的INITDB在汽配管理系统库上执行，INITACDB在本地库上执行，同服务升级时一样
            return new DalneTro.TheDoData().RunInitDB(SoftDBC, DB.DBC, 0);
        }

        /// <summary>
        /// Matching is exact and case-sensitive. Empty, missing or unknown values fall back to SQL
        /// Server.
        /// </summary>
        private static DBDrivers GetDBDriver(string Driver)
        {
            if (Driver == "FOXPRO")
                return DBDrivers.VFP9;
            if (Driver == "ACCESS")
                return DBDrivers.Access;
            if (Driver == "FIREBIRD")
                return DBDrivers.Firebird_Interbase;
            if (Driver == "MYSQL")
                return DBDrivers.MYSQL;
            if (Driver == "SYBASE")
                return DBDrivers.Sybase;
            return DBDrivers.SQL;
        }
    }
}
