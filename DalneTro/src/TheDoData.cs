/*
 * Keeps a local Access store of supplier stock in step with a web service. The constructor opens
 * MidaRen.db beside the assembly, copying MidaRen.blk when it is absent, and most methods reread
 * MidaRen.ini on every call. ConnectDataBase builds DBCSoft from the [DATABASE] section and runs
 * UpdateDB, which can download SQL scripts and apply them through RunInitDB. GoLogin fills Token,
 * company_id, Socket_Token and hpsign; UploadData then fills a_ware_supplier through a plugin DLL
 * and posts changed rows through UploadWareFromData. UPLOADWARE chooses mode "2" or "3", and mode
 * "2" reads DBCSoft, so ConnectDataBase has to run before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;
using System.ServiceProcess;
using System.Xml;
using System.Web.Script.Serialization;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Net;
using System.Diagnostics;
using System.Management;
using ApiPub;

namespace DalneTro
{
    /// <summary>
    /// A single instance carries state between calls. GoLogin fills the session fields,
    /// ConnectDataBase fills DBCSoft and SoftType, and UploadData, UploadWareFromData and UpdateDB
    /// read them, so these methods depend on running against the same object.
    /// </summary>
    public class TheDoData
    {
        /// <summary>
        /// Session token taken from a successful GoLogin response and used by Get_hpsign as the
        /// token query parameter; it stays empty until a login succeeds.
        /// </summary>
        public String Token = "";
        /// <summary>
        /// Signature copied into every upload batch by UploadWareFromData. GoLogin fetches it only
        /// while it is empty, and a non-empty value makes GoLogin return 8 instead of -12 when the
        /// login request fails.
        /// </summary>
        public String hpsign = "";
        /// <summary>
        /// Taken from the login response and also written to the ini file in plain form on every
        /// successful login.
        /// </summary>
        public String Socket_Token = "";
        /// <summary>
        /// WebUrl is the base address that each endpoint path is appended to, so it has to end with
        /// a slash; the constructor and GoLogin replace the default with WEBDATA/WEBURL whenever
        /// that key is non-empty.
        /// </summary>
        public String WebUrl, logintime, companyname, password;
        /// <summary>
        /// Account id from the login session, replaced by the parent id when the session has a
        /// non-zero parent_id.
        /// </summary>
        public int company_id;
        public String person, address;
        /// <summary>
        /// Local Access store that the constructor opens; UploadData and ConnectDataBase reopen it
        /// when needed and close it before they return successfully.
        /// </summary>
        public DBConnect DBCWellevoData;
        /// <summary>
        /// Stays null until ConnectDataBase finds a Database or Driver value in the [DATABASE]
        /// section; mode "2" of UploadData reads its driver, so it cannot run first.
        /// </summary>
        public DBConnect DBCSoft;
        public String SoftWareDll;
        /// <summary>
        /// Read by ConnectDataBase; the value "1" makes UpdateDB keep its wellevo_sql version rows
        /// in the local store instead of the vendor database.
        /// </summary>
        public String SoftType;
        public String today;
        public String Message_newest_time;
        public int iTemp;
        /// <summary>
        /// Everything here runs in order: path, ini settings, template copy and open. The template
        /// has to be copied before Open, or a first run would open a file that does not exist.
        /// </summary>
        public TheDoData()
        {
            WebUrl = "http://api.partsnet.example/";
            SoftWareDll = "";
            Message_newest_time = "";
            iTemp = 0;
            DBCWellevoData = new DBConnect(DBDrivers.Access);

            // GetThisPath resolves the folder of the executing assembly, so the store is found
            // beside the DLL whatever the process working directory is.
            string DataFile = GetThisPath() + "\\MidaRen.db";
            DBCWellevoData.Database = DataFile;
            // The Access file password comes from this fixed value, not from the ini file.
            DBCWellevoData.Password = "<ACCESS_DB_PASSWORD>";
            string IniFile = Comm.GetThisPath() + "\\MidaRen.ini";

            iniFie ini = new iniFie();
            ini.ls_iniFileFullPath = IniFile;
            // An empty or missing WEBURL keeps the default address set just above.
            string sValue = ini.Read("WEBDATA", "WEBURL", "");
            if (sValue != "")
            {
                WebUrl = sValue;
            }
            // The ODBC key of the WEBDATA section goes into Server of the Access connection; it is
            // an empty string when the key is absent.
            DBCWellevoData.Server = ini.Read("WEBDATA", "ODBC", "");

            // The blank template is copied only when no store exists yet, so existing data is
            // never overwritten; File.Copy throws if MidaRen.blk is missing too.
            if (!System.IO.File.Exists(DataFile))
            {
                System.IO.File.Copy(GetThisPath() + "\\MidaRen.blk", DataFile);
            }

            string s = ini.Read("WEBDATA", "SoftVersion", "");
            int iDebug = Comm.StrToInt(ini.Read("WEBDATA", "DEBUG", "0"));

            DBCWellevoData.Open();

        }
        /// <summary>
        /// Return codes: -99 when UPLOADWARE is neither "2" nor "3", 3 for mode "3" without
        /// touching any database, -10 when the local store cannot open, -11 or -12 when a vendor
        /// database fails, -4 on an exception and 1 on success. Each failure sets
        /// WEBDATA/UPLOADWARE_ERR to "Y", and entering mode "2" clears it first, so the flag shows
        /// the result of the latest attempt.
        /// </summary>
        public Int32 ConnectDataBase(ref String ReturnMessage)
        {

            string IniFile = Comm.GetThisPath() + "\\MidaRen.ini";

            iniFie ini = new iniFie();
            ini.ls_iniFileFullPath = IniFile;
            int iDebug = Comm.StrToInt(ini.Read("WEBDATA", "DEBUG", "0"));
            string UPLOADWARE = ini.Read("WEBDATA", "UPLOADWARE", "");
            SoftType = ini.Read("WEBDATA", "softtype", "");
            // The mode is checked before any database work, so mode "3" callers get 3 with DBCSoft
            // left as it was.
            if (UPLOADWARE != "2" && UPLOADWARE != "3")
                return -99;
            if (UPLOADWARE == "3")
                return 3;

            // The flag is written only when set, which avoids rewriting the ini file on every
            // call.
            if (ini.Read("WEBDATA", "UPLOADWARE_ERR", "") != "")
                ini.Write("WEBDATA", "UPLOADWARE_ERR", "");

            string sDatabase = ini.Read("DATABASE", "Database", "");
            string TheDriver = ini.Read("DATABASE", "Driver", "");
            // When both Database and Driver are empty, DBCSoft is not configured; on a first call
            // it stays null, the driver test in the try block throws and the catch returns -4.
            if (sDatabase != "" || TheDriver != "")
            {
                WriteDebug(iDebug, "Database=" + sDatabase);
                // The driver is chosen only once per instance: later calls reuse the existing
                // object and its driver even if Driver changed, while server, database, user and
                // password are refreshed each time. Any unrecognised Driver value, including
                // empty, gives SQL Server.
                if (DBCSoft == null)
                {
                    if (TheDriver == "FOXPRO")
                        DBCSoft = new DBConnect(DBDrivers.FoxPro);
                    else if (TheDriver == "ACCESS")
                        DBCSoft = new DBConnect(DBDrivers.Access);
                    else if (TheDriver == "FIREBIRD")
                        DBCSoft = new DBConnect(DBDrivers.InterBase);
                    else if (TheDriver == "MYSQL")
                        DBCSoft = new DBConnect(DBDrivers.MySQL);
                    else if (TheDriver == "SYBASE")
                        DBCSoft = new DBConnect(DBDrivers.Sybase);
                    else
                        DBCSoft = new DBConnect(DBDrivers.SQLServer);
                }
                var sServer = ini.Read("DATABASE", "Server", "");
                var sUser = ini.Read("DATABASE", "User", "");
                var sPassword = ini.Read("DATABASE", "Password", "");
                // The ini file holds the database password DES-encrypted, and it is decrypted with
                // a fixed key before it is assigned.
                sPassword = EncryptAndDecrypt.DecryptDES(sPassword, "KEY_HERE");

                DBCSoft.Server = sServer;
                DBCSoft.Database = sDatabase;
                DBCSoft.User = sUser;
                DBCSoft.Password = sPassword;
            }

            try
            {
                WriteDebug(iDebug, "DBCWellevoData.Open");

                // The local store is reopened here because a previous successful call closed it at
                // the end.
                if (!DBCWellevoData.Opened)
                    DBCWellevoData.Open();
                if (!DBCWellevoData.Opened)
                {
                    ini.Write("WEBDATA", "UPLOADWARE_ERR", "Y");
                    Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "OpenDataBase DBCWellevoData error");
                    return -10;
                }

                WriteDebug(iDebug, "DBCSoft.Open");

                if (DBCSoft.DBDriver == DBDrivers.SQLServer)
                {
                    sDatabase = DBCSoft.Database;
                    // A comma-separated Database value means several SQL Server databases. For
                    // example "ShopA,ShopB" opens ShopA, runs UpdateDB, closes it, then does the
                    // same for ShopB. DBCSoft.Database is left holding the last name, and the
                    // first failure returns at once without visiting the rest. IndexOf > 0 means a
                    // value that starts with a comma is treated as a single name.
                    if (sDatabase.IndexOf(",") > 0)
                    {
                        string[] s = sDatabase.Split(',');
                        for (int i = 0; i < s.Length; i++)
                        {
                            DBCSoft.Database = s[i];
                            DBCSoft.Open();
                            if (!DBCSoft.Opened)
                            {
                                ini.Write("WEBDATA", "UPLOADWARE_ERR", "Y");
                                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true,
                                    "OpenDataBase DBCSoft error" + DBCSoft.DBDriver.ToString() + "," +
                                    DBCSoft.Server + "," + DBCSoft.Database + "," + DBCSoft.User + "\r\n");
                                return -11;
                            }
                            else
                            {
                                // Each database gets its own UpdateDB run, and each is closed
                                // before the next name is set on the same connection object.
                                UpdateDB(DBCSoft, iDebug);
                                DBCSoft.Close();
                            }
                        }
                    }
                    else
                    {
                        DBCSoft.Open();
                        if (!DBCSoft.Opened)
                        {
                            ini.Write("WEBDATA", "UPLOADWARE_ERR", "Y");
                            Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true,
                                "OpenDataBase DBCSoft error" + DBCSoft.DBDriver.ToString() + "," +
                                DBCSoft.Server + "," + DBCSoft.Database + "," + DBCSoft.User + "\r\n");
                            return -12;
                        }
                        else
                            UpdateDB(DBCSoft, iDebug);
                    }
                }
                else
                {
                    // Drivers other than SQL Server go to UpdateDB right after Open; only an
                    // exception from these calls reaches the catch below.
                    DBCSoft.Open();
                    UpdateDB(DBCSoft, iDebug);
                }

                // Both connections are closed on success, which is why UploadData opens the local
                // store again itself.
                DBCWellevoData.Close();
                DBCSoft.Close();

                return 1;
            }
            catch (Exception ee)
            {
                ini.Write("WEBDATA", "UPLOADWARE_ERR", "Y");
                // The log line names the connection settings, or the "[DATABASE]" placeholder when
                // DBCSoft was never created.
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true,
                    "OpenDataBase " + (DBCSoft == null ? "[DATABASE]" : DBCSoft.DBDriver.ToString() + "," + DBCSoft.Server + "," + DBCSoft.Database + "," + DBCSoft.User) + "\r\n" + ee.Message);
                return -4;
            }
        }
        /// <summary>
        /// Log writer with simple rotation. A file over 1024000 bytes is copied to FileName.bk,
        /// overwriting any earlier backup, and then deleted, so the new entry starts a fresh file;
        /// for example a 1,100,000-byte log becomes the .bk and the current line is the first of
        /// the new file. Each entry is the "yyyy-MM-dd HH:mm:ss" timestamp followed directly by
        /// Content, with no separator, and then CRLF.
        /// </summary>
        public static void WriteFile(string FileName, bool Append, string Content)
        {

            if (File.Exists(FileName))
            {
                FileInfo f = new FileInfo(FileName);
                if (f.Length > 1024000)
                {
                    File.Copy(FileName, FileName + ".bk", true);
                    File.Delete(FileName);
                }
            }

            // When Append is false the file is truncated even if it was below the size limit.
            StreamWriter w = new StreamWriter(FileName, Append, Encoding.GetEncoding("utf-8"));
            DateTime d = DateTime.Now;
            string s = d.ToString("yyyy-MM-dd HH:mm:ss");
            w.Write(s + Content + "\r\n");
            w.Close();
        }
        public static String GetThisPath()                  //获取程序的当前路径
        {
            // The result is the folder of the assembly file, not the process working directory.
            return Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        }
        /// <summary>
        /// The result is not a CPU id: it is "MAC|board serial". The MAC comes from the last
        /// IP-enabled adapter that WMI enumerates, because each match overwrites the one before,
        /// and the serial comes from the first Win32_BaseBoard instance. On a WMI error it logs and
        /// returns what it has collected so far, so "|" alone is possible. GoLogin sends this
        /// string as the computer field.
        /// </summary>
        public String GetCPUID()
        {

            string InfoMessage = "";
            string CPUID = "";
            try
            {
                ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                foreach (ManagementObject mo in mc.GetInstances())
                {
                    if ((bool)mo["IPEnabled"] == true)
                    {
                        InfoMessage = mo["MacAddress"].ToString();
                    }
                    // Each adapter object is disposed once it has been read, including those that
                    // are not IP-enabled.
                    mo.Dispose();
                }
                ManagementClass bd = new ManagementClass("Win32_BaseBoard");
                foreach (ManagementBaseObject obj in bd.GetInstances())
                {
                    CPUID = (obj as ManagementObject).Properties["SerialNumber"].Value.ToString();
                    // Only the first baseboard instance is read.
                    break;
                }

            }
            catch (Exception eee)
            {
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, eee.Message);
            }
            return InfoMessage + "|" + CPUID;
        }
        /// <summary>
        /// Reads the signature with plain string searches instead of a JSON deserializer. The
        /// response has to contain code":0 after position 0, and then the text after the first
        /// "hpsign" is used. Skipping 9 characters passes over the key, its closing quote, the
        /// colon and the opening quote, and the value runs to the next quote; for example
        /// {"code":0,"data":{"hpsign":"abc"}} gives "abc". An empty string comes back when any step
        /// fails or the value is empty. The local hpsign hides the field, so the caller has to
        /// store the result.
        /// </summary>
        public String Get_hpsign(string WebUrl, string Token)
        {
            string ErrorMessage = "";
            string hpsign = "";
            String gethpsignString = HTTP.HttpGetWebResponse(WebUrl + "member/info/getHpsign?token=" + Token, 30, "", "utf-8", out ErrorMessage);
            int i = gethpsignString.IndexOf("code\":0");
            if (i > 0)
            {
                i = gethpsignString.IndexOf("hpsign");
                if (i > 0)
                {
                    gethpsignString = gethpsignString.Remove(0, i + 9);
                    i = gethpsignString.IndexOf("\"");
                    if (i > 0)
                    {
                        hpsign = gethpsignString.Substring(0, i);
                    }
                }
            }
            return hpsign;
        }
        /// <summary>
        /// Logs in with the ini credentials and an extended softversion string that describes the
        /// local setup. It returns 1 on success, -1 when the server refuses (ReturnMessage carries
        /// the server text), 8 or -12 on a transport failure depending on hpsign, and -3 on an
        /// exception.
        /// </summary>
        public Int32 GoLogin(ref String ReturnMessage)
        {
            try
            {
                string IniFile = Comm.GetThisPath() + "\\MidaRen.ini";
                iniFie ini = new iniFie();
                ini.ls_iniFileFullPath = IniFile;
                string sValue = ini.Read("WEBDATA", "WEBURL", "");
                if (sValue != "")
                {
                    WebUrl = sValue;
                }
                string sSoftVersion = ini.Read("WEBDATA", "SoftVersion", "");
                string username, userpassword;
                username = ini.Read("WEBDATA", "USER", "");
                userpassword = ini.Read("WEBDATA", "SERVICEPASS", "");
                // The service password uses a different decryption key from the database
                // passwords.
                userpassword = EncryptAndDecrypt.DecryptDES(userpassword, "<PW_KEY>");
                // The configuration fields are appended only when SoftVersion is non-empty;
                // otherwise the plain version is sent.
                if (sSoftVersion != "")
                {

                    String UPLOADWARE = ini.Read("WEBDATA", "UPLOADWARE", "");
                    String UploadPrice = ini.Read("WEBDATA", "UploadPrice", "");
                    // Fields are joined with commas. For example SoftVersion "T:1", UPLOADWARE "2"
                    // and UploadPrice "Y" give "T:1,2,Y" before the mode-specific fields are
                    // added.
                    sSoftVersion += "," + UPLOADWARE + "," + UploadPrice;
                    if (UPLOADWARE == "2")
                    {

                        // Mode "2" reports a default of 5 with a floor of 1, while UploadData
                        // applies a default of 30 and a floor of 15 for the same key, so the
                        // reported value can differ from the interval that is enforced.
                        int iInterval = Comm.StrToInt(ini.Read("WEBDATA", "UploadInterval", "5"));
                        if (iInterval < 1) iInterval = 1;
                        string sDRIVER = ini.Read("DATABASE", "Driver", "");
                        var sServer = ini.Read("DATABASE", "Server", "");
                        var sDatabase = ini.Read("DATABASE", "Database", "");
                        var sUser = ini.Read("DATABASE", "User", "");
                        var sPassword = ini.Read("DATABASE", "Password", "");
                        sPassword = EncryptAndDecrypt.DecryptDES(sPassword, "KEY_HERE");

                        string sDatabaseSource = ini.Read("DATABASE", "DATABASESOURCE", "");
                        // The field order is interval, driver, server, an empty field (the double
                        // comma), database, user, decrypted password and source, for example
                        // ",5,SQLSERVER,srv,,shop,sa,pw,src". The password is sent in decrypted
                        // form inside this login field.
                        sSoftVersion += "," + iInterval.ToString() + "," + sDRIVER + "," + sServer + ",," + sDatabase + "," + sUser + "," + sPassword + "," + sDatabaseSource;

                    }
                    else if (UPLOADWARE == "3")
                    {


                        string UPLOADDLL = ini.Read("WEBDATA", "UPLOADDLL", "");
                        // Mode "3" reports a default interval of 120 with no floor applied here.
                        int iInterval = Comm.StrToInt(ini.Read("WEBDATA", "UploadInterval", "120"));
                        sSoftVersion += "," + iInterval.ToString() + "," + UPLOADDLL;
                        // The plugin family is matched by a lowercase substring of UPLOADDLL, and
                        // the first matching branch wins, so a name containing both "three" and
                        // "cyrerix" takes the first branch.
                        if (UPLOADDLL.ToLower().IndexOf("three") >= 0)
                        {
                            String ThreeServerName = ini.Read("ThreeMain", "ServerName", "");
                            String ThreeServerPort = ini.Read("ThreeMain", "ServerPort", "80");
                            String ThreeCheckInfo = ini.Read("ThreeMain", "CheckInfo", "");
                            String ThreeDBName = ini.Read("ThreeMain", "DBName", "");
                            String ThreeDepot = ini.Read("ThreeMain", "Depot", "");
                            String ThreeCompany = ini.Read("ThreeMain", "Company", "1");
                            String ThreeBrand = ini.Read("ThreeMain", "Brand", "");
                            sSoftVersion += "," + ThreeCheckInfo + "," + ThreeServerName + "," + ThreeServerPort + "," + ThreeDBName + "," + ThreeDepot + "," + ThreeCompany + "," + ThreeBrand;

                        }
                        else if (UPLOADDLL.ToLower().IndexOf("cyrerix") >= 0)
                        {
                            String CyrerixServerName = ini.Read("Cyrerix", "ServerName", "");
                            string webname = ini.Read("Cyrerix", "webname", "");
                            string appkey = ini.Read("Cyrerix", "appkey", "");
                            string apppwd = ini.Read("Cyrerix", "apppwd", "");
                            // A non-empty webname selects the web form: server name, webname,
                            // appkey and apppwd, with no interval. Otherwise the SQL Server form
                            // is sent with the interval and the literal driver "SQLServer".
                            if (webname != "")
                            {
                                sSoftVersion += "," + CyrerixServerName + "," + webname + "," + appkey + "," + apppwd;
                            }
                            else
                            {
                                String CyrerixServer = ini.Read("Cyrerix", "Server", "");
                                String CyrerixDatabase = ini.Read("Cyrerix", "Database", "");
                                String CyrerixUser = ini.Read("Cyrerix", "User", "");
                                String CyrerixPassword = ini.Read("Cyrerix", "Password", "");
                                CyrerixPassword = EncryptAndDecrypt.DecryptDES(CyrerixPassword, "KEY_HERE");
                                String Doyordepid = ini.Read("Cyrerix", "depid", "");
                                String Doyorcheckdep = ini.Read("Cyrerix", "checkdep", "");
                                string CyrerixVersion = ini.Read("Cyrerix", "version", "");
                                // When the keys are absent, the price field defaults to "lowprice"
                                // and the code field to "oemcode".
                                string quote_price = ini.Read("Cyrerix", "quote_price", "lowprice");
                                string ware_code = ini.Read("Cyrerix", "ware_code", "oemcode");
                                sSoftVersion += "," + iInterval.ToString() + ",SQLServer," + CyrerixServer + ",," + CyrerixDatabase + "," + CyrerixUser + "," + CyrerixPassword + "," + Doyordepid + "," + Doyorcheckdep + "," + CyrerixVersion + "," + quote_price + "," + ware_code;
                            }
                        }
                        else if (UPLOADDLL.ToLower().IndexOf("hynet") > 0)
                        {
                            String HynetServer = ini.Read("hynet", "Server", "");
                            String HynetDatabase = ini.Read("hynet", "Database", "");
                            String HynetUser = ini.Read("hynet", "User", "");
                            String HynetPassword = ini.Read("hynet", "Password", "");
                            String HynetPath = ini.Read("hynet", "Path", "");
                            HynetPassword = EncryptAndDecrypt.DecryptDES(HynetPassword, "KEY_HERE");
                            // The hynet form has the same layout as the SQL Server form above,
                            // with the Path value added at the end.
                            sSoftVersion += "," + iInterval.ToString() + ",SQLServer," + HynetServer + ",," + HynetDatabase + "," + HynetUser + "," + HynetPassword + "," + HynetPath;
                        }
                    }
                    String sDATAMATCH = ini.Read("WEBDATA", "DATAMATCH", "");
                    String sDATAWHERE = ini.Read("WEBDATA", "DATAWHERE", "");
                    // DATAMATCH and DATAWHERE are appended as a pair when either one is set, so an
                    // empty partner still takes up its position.
                    if (sDATAMATCH != "" || sDATAWHERE != "")
                    {
                        sSoftVersion += "," + sDATAMATCH + "," + sDATAWHERE;
                    }
                }

                string version;
                String computer;
                // The version sent is the file version of this assembly, not the ini SoftVersion,
                // which travels separately in softversion.
                version = Comm.GetFileVersion(System.Reflection.Assembly.GetExecutingAssembly().Location);
                computer = GetCPUID();

                string ErrorMessage = "";
                DataRec.login_base lj = new DataRec.login_base();

                lj.action = "/account/sso/login";

                lj.password = userpassword;
                lj.source = "6";
                lj.user = username;
                lj.computer = computer;
                lj.version = version;
                lj.softversion = sSoftVersion;   //parm 

                // companyname keeps the login user name, and mode "2" of UploadData passes it as
                // the plugin's first argument.
                companyname = username;
                String Json = JSONHelper.Serialize(lj);

                String loginString = HTTP.Post(WebUrl + "proxy/api/member", 30, Json, true, "utf-8", out ErrorMessage);
                // A transport failure is either an empty response or a non-empty error text.
                if (loginString == "" || ErrorMessage != "")
                {
                    ReturnMessage = "登录失败，请检查网络！\r\n" + ErrorMessage;
                    if (hpsign != "")
                        return 8; //hpsign!=""可以登录 
                    return -12;
                }

                DataRec.login_down ljj = JSONHelper.Deserialize<DataRec.login_down>(loginString);
                // Success is a code that renders as "0"; any other code falls through to return -1
                // with the server message.
                if (Comm.ToString(ljj.code) == "0")
                {
                    password = userpassword;
                    Token = ljj.data.token;
                    // A parent_id of 0 means the session's own id is used. For example id 57 with
                    // parent_id 12 gives company_id 12, and id 57 with parent_id 0 gives 57.
                    if (ljj.data.session.parent_id == 0)
                        company_id = ljj.data.session.id;
                    else
                        company_id = ljj.data.session.parent_id;
                    Socket_Token = ljj.data.socket_token;
                    // The signature is fetched only on the first successful login of this instance
                    // and is saved to the ini file DES-encrypted; an empty result is neither
                    // stored nor written.
                    if (hpsign == "")
                    {
                        hpsign = Get_hpsign(WebUrl, Token);
                        if (hpsign != "")
                            ini.Write("WEBDATA", "hpsign", EncryptAndDecrypt.EncryptDES(hpsign, "<PW_KEY>"));
                    }
                    ini.Write("WEBDATA", "Socket_Token", Socket_Token);
                    ReturnMessage = "登录成功！";
                    return 1;
                }

                ReturnMessage = ljj.message;
                return (-1);

            }
            catch (Exception ee)
            {
                ReturnMessage = "登录失败！" + ee.Message;
                return -3;
            }
        }
        /// <summary>
        /// Writes only when iDebug is positive, so a DEBUG value of 0, negative or non-numeric (if
        /// StrToInt maps it to 0) keeps the log quiet.
        /// </summary>
        public static void WriteDebug(int iDebug, String Content)
        {
            if (iDebug > 0)
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, Content);
        }

        /// <summary>
        /// Runs one upload cycle if the schedule allows it. It returns 0 when skipped or on an
        /// exception, -1 when the plugin method cannot be found, a negative plugin or upload result
        /// on failure, and otherwise the number of rows the server accepted. iMin only forces the
        /// preparation log line when it equals 5.
        /// </summary>
        public int UploadData(int iMin)
        {
            // Progress marker that prefixes the exception log: 0 before the fixed-time check, 1
            // once the fixed time has matched, and 2 after that.
            int iErrStep = 0;

            try
            {
                int RecordNo = 0;
                iniFie ini = new iniFie();
                string IniFile = Comm.GetThisPath() + "\\MidaRen.ini";
                ini.ls_iniFileFullPath = IniFile;
                bool bUploadPrice = false;
                if (ini.Read("WEBDATA", "UploadPrice", "") == "Y")
                    bUploadPrice = true;
                String UploadTime = ini.Read("WEBDATA", "UploadTime", "");

                string UploadOnTime = ini.Read("WEBDATA", "UploadOnTime", "");
                // A valid UploadOnTime such as "08:30" restricts the run to the minute when the
                // clock renders exactly "08:30", at most once per day. A value of the wrong shape,
                // for example without a colon in the third position, is ignored and only the
                // interval checks below apply.
                if (UploadOnTime != "" && UploadOnTime.Length == 5)
                {
                    int iHour = Comm.StrToInt(UploadOnTime.Substring(0, 2));
                    int iMinute = Comm.StrToInt(UploadOnTime.Substring(3, 2));
                    if (UploadOnTime.Substring(2, 1) == ":" && iHour < 24 & iHour >= 0 & iMinute < 60 & iMinute >= 0)
                    {
                        iErrStep = 1;
                        if (String.Compare(UploadOnTime, DateTime.Now.ToString("HH:mm")) != 0) return 0;
                        if (UploadTime.Length > 10)
                        {
                            // UploadTime starts with "yyyy-MM-dd", so its first 10 characters give
                            // the date of the last run; a run already made today blocks further
                            // ones.
                            if (DateTime.Now.ToString("yyyy-MM-dd") == UploadTime.Substring(0, 10)) return 0;
                        }
                        // The time is stamped before the upload begins, so a failure later in the
                        // same minute cannot start a second run that day.
                        ini.Write("WEBDATA", "UploadTime", DateTime.Now.ToString("yyyy-MM-dd") + " " + DateTime.Now.ToString("HH:mm:ss"));
                    }
                }

                string UPLOADWARE = ini.Read("WEBDATA", "UPLOADWARE", "");
                RecordNo = 0;
                int iDebug = Comm.StrToInt(ini.Read("WEBDATA", "DEBUG", "0"));
                // The log line appears when debugging is on or when iMin is 5.
                if (iDebug > 0 || iMin == 5)
                {
                    Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "准备上传检查：上次时间" + UploadTime + " " + UPLOADWARE);
                }
                iErrStep = 2;
                if (UPLOADWARE == "3")
                {
                    int Interval = Comm.StrToInt(ini.Read("WEBDATA", "UploadInterval", "120"));
                    // Mode "3" waits at least 15 minutes between runs, 120 by default.
                    if (Interval < 15) Interval = 15;
                    DateTime currtime = DateTime.Now.AddMinutes(0 - Interval);
                    // sFrom uses the same "yyyy-MM-dd HH:mm:ss" layout as UploadTime, so comparing
                    // the strings orders them by time.
                    String sFrom = currtime.ToString("yyyy-MM-dd") + " " + currtime.ToString("HH:mm:ss");
                    if (UploadTime.Length > 10)
                        if (sFrom.Substring(0, 10) != UploadTime.Substring(0, 10)) UploadTime = "";
                    WriteDebug(iDebug, "Interval=" + Interval.ToString() + " UploadTime=" + UploadTime);
                    if (UploadTime.Length > 10)
                        if (String.Compare(sFrom, UploadTime) < 0)
                            return 0;

                    object dllObject = null;
                    string sDllClassName = ini.Read("WEBDATA", "UPLOADDLL", "");
                    // A plugin name without "service" is turned into its service variant, for
                    // example "yThree.dll" becomes "yThreeservice.dll". The replace is
                    // case-sensitive, so ".DLL" is left unchanged.
                    if (sDllClassName.ToLower().IndexOf("service") < 0)
                    {
                        sDllClassName = sDllClassName.Replace(".dll", "service.dll");
                    }
                    WriteDebug(iDebug, "Dll=" + sDllClassName);
                    // GetDllMethod is expected to fill dllObject with the instance on which the
                    // method is then invoked.
                    System.Reflection.MethodInfo RunMethod = Comm.GetDllMethod(sDllClassName, "GetWebDataService", ref dllObject);
                    if (RunMethod == null)
                    {
                        Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "GetDllMethod:调用接口失败！");
                        return -1;
                    }
                    if (!DBCWellevoData.Opened) DBCWellevoData.Open();
                    Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "开始获取上传数据");
                    // The mode "3" plugin receives only the local store, and its result is read
                    // through ToString and StrToInt.
                    RecordNo = Comm.StrToInt(RunMethod.Invoke(dllObject, new object[] { DBCWellevoData }).ToString());

                }
                else if (UPLOADWARE == "2")
                {
                    int Interval = Comm.StrToInt(ini.Read("WEBDATA", "UploadInterval", "30"));
                    // Mode "2" uses a default of 30 and a floor of 15 minutes, and unlike mode "3"
                    // it does not reset at a date change, so the window carries across midnight.
                    if (Interval < 15) Interval = 15;
                    DateTime currtime = DateTime.Now.AddMinutes(0 - Interval);
                    String sFrom = currtime.ToString("yyyy-MM-dd") + " " + currtime.ToString("HH:mm:ss");
                    WriteDebug(iDebug, "Interval=" + Interval.ToString() + " UploadTime=" + UploadTime);
                    if (UploadTime != "")
                        if (String.Compare(sFrom, UploadTime) < 0)
                            return 0;

                    object dllObject = null;
                    // Mode "2" always loads the fixed plugin yDataService.dll rather than
                    // UPLOADDLL.
                    System.Reflection.MethodInfo RunMethod = Comm.GetDllMethod("yDataService.dll", "GetWebDataService", ref dllObject);
                    if (RunMethod == null)
                    {
                        Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "ThreadWareUploadStock:GetDllMethod:调用接口失败！");
                        return -1;
                    }

                    Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "开始获取上传数据");
                    // DBCSoft has to exist here; without a prior ConnectDataBase the access throws
                    // and the catch returns 0.
                    if (DBCSoft.DBDriver == DBDrivers.SQLServer)
                    {
                        // The database list is reread from the ini file because ConnectDataBase
                        // leaves DBCSoft.Database set to the last entry of the list.
                        string sDatabase = ini.Read("DATABASE", "Database", "");
                        if (sDatabase.IndexOf(",") > 0)
                        {
                            string[] s = sDatabase.Split(',');
                            for (int i = 0; i < s.Length; i++)
                            {
                                DBCSoft.Database = s[i];
                                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "开始获取数据" + s[i]);
                                DBCSoft.Open();
                                // Arguments are the user name, the local store, the vendor
                                // connection and the current database name. RecordNo is
                                // overwritten on each pass, so only the last database's result
                                // reaches the check below.
                                RecordNo = (int)RunMethod.Invoke(dllObject, new object[] { companyname, DBCWellevoData, DBCSoft, DBCSoft.Database });
                                DBCSoft.Close();
                            }
                        }
                        else
                        {
                            // For a single database the empty name is passed, and DBCSoft is
                            // handed over in whatever state it is in; this path does not open it.
                            RecordNo = (int)RunMethod.Invoke(dllObject, new object[] { companyname, DBCWellevoData, DBCSoft, "" });
                        }
                    }
                    else
                    {
                        RecordNo = (int)RunMethod.Invoke(dllObject, new object[] { companyname, DBCWellevoData, DBCSoft, "" });
                    }
                    if (DBCSoft.Opened) DBCSoft.Close();

                }

                // A negative plugin result returns before UploadTime is written, so the interval
                // check does not delay the next attempt.
                if (RecordNo < 0)
                {
                    Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "获取上传数据失败");
                    return RecordNo;
                }

                WriteDebug(iDebug, "UploadWareFromData hpsign=" + hpsign);
                // From here RecordNo counts the rows the server accepted, not the rows the plugin
                // produced.
                RecordNo = UploadWareFromData(WebUrl, DBCWellevoData, Token, company_id, bUploadPrice, iDebug);

                // The time is stamped even when the upload failed, so the next attempt waits a
                // full interval, and UploadCount records 0 for any negative result.
                ini.Write("WEBDATA", "UploadTime", DateTime.Now.ToString("yyyy-MM-dd") + " " + DateTime.Now.ToString("HH:mm:ss"));
                if (RecordNo < 0)
                {
                    ini.Write("WEBDATA", "UploadCount", "0");
                }
                else
                    ini.Write("WEBDATA", "UploadCount", RecordNo.ToString());
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "共上传库存记录" + RecordNo.ToString() + "条");
                DBCWellevoData.Close();


                return RecordNo;

            }
            catch (Exception ee)
            {
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, iErrStep.ToString() + "UploadData：" + ee.Message + ee.StackTrace);
                // Exceptions return 0, the same value as a skipped cycle, so only the log tells
                // them apart.
                return 0;
            }

        }
        /// <summary>
        /// Posts one batch and, once the server accepts it, marks its rows as uploaded. It returns
        /// -12 on a transport failure, -21 when the server code is non-zero (the JSON is logged)
        /// and 1 on success. LocalIDS has to be a non-empty list of quoted ids ending in a comma,
        /// which UploadWareFromData always supplies.
        /// </summary>
        public int WareUploadJson(string WebUrl, DBConnect DBCThread, string upJsonString, string LocalIDS, int iDebug)
        {
            string ErrorMessage;
            string UploadString = HTTP.Post(WebUrl + "ware/modify/upload", 60, upJsonString, true, "utf-8", out ErrorMessage);
            if (UploadString == "" || ErrorMessage != "")
            {
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "msg=" + ErrorMessage);
                return -12;
            }
            DataRec.message_down ma = JSONHelper.Deserialize<DataRec.message_down>(UploadString);
            // The trailing comma is cut off, for example "'A1','B2'," becomes "'A1','B2'" for the
            // IN clause.
            LocalIDS = LocalIDS.Remove(LocalIDS.Length - 1, 1);
            WriteDebug(iDebug, "upload code=" + ma.code.ToString() + " LocalIDS=" + LocalIDS);
            if (ma.code == 0)
            {
                MyDataControl.MyUpdateCommand TheMCU = new MyDataControl.MyUpdateCommand(DBCThread);
                String NowDateTime = DateTime.Now.ToString("yyyy-MM-dd") + " " + DateTime.Now.ToString("HH:mm:ss");
                // Setting upload_virtual_stock to virtual_stock and edited to 0 clears both
                // conditions of the selection query in UploadWareFromData, so these rows are not
                // sent again until they change. Rows are marked only after the server has accepted
                // them.
                TheMCU.SetCommandText("update a_ware_supplier set upload_virtual_stock=virtual_stock,edited=0,uptime='" + NowDateTime + "' where local_id in (" + LocalIDS + ")");
                TheMCU.Update();
            }
            else
            {
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "code=" + ma.code.ToString() + " message=" + ma.message + "\r\n upJson=" + upJsonString);
                return (-21);
            }
            return 1;
        }
        /// <summary>
        /// Sends every changed row in batches of LimitRecord and returns the number accepted. A
        /// batch is flushed at the start of the iteration whose index is a multiple of 10, before
        /// that row is added, and whatever remains is sent after the loop. For example 23 rows go
        /// out as rows 0-9 at i=10, rows 10-19 at i=20 and the last 3 after the loop, returning 23.
        /// The first failing batch returns its negative code, while earlier batches stay marked. No
        /// rows returns 0 without any request.
        /// </summary>
        public int UploadWareFromData(String WebUrl, DBConnect DBCWellevoData, string Token, int company_id, bool bUploadPrice, int iDebug)
        {
            // A row counts as changed when it is flagged as edited or when its stock differs from
            // the last value uploaded.
            String strSql = "select * from a_ware_supplier where edited=1 or virtual_stock<>upload_virtual_stock ";
            MyDataTable MyData = MyDataControl.GetRecordSet(DBCWellevoData, strSql, "");
            Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "开始上传库存记录" + MyData.Data.Rows.Count.ToString() + "条");
            DataRec.a_ware_supplier_up up = new DataRec.a_ware_supplier_up();
            // The same envelope is reused for every batch; each batch only replaces its data list,
            // and the list is cleared only after serializing.
            up.hpsign = this.hpsign;
            List<DataRec.base_a_ware_supplier> wareRecordList = new List<DataRec.base_a_ware_supplier>();
            int LimitRecord = 10;
            int TotalCount = 0;
            int WareCount = 0;
            string updateIDs = "";
            for (int i = 0; i < MyData.Data.Rows.Count; i++)
            {
                // A progress line is logged every 500 rows, including one at row 0.
                if (i % 500 == 0)
                {
                    Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "上传" + i.ToString() + "条");
                }

                if (i % LimitRecord == 0)
                {
                    if (wareRecordList.Count > 0)
                    {
                        up.data = wareRecordList;
                        string upJsonString = JSONHelper.Serialize(up);
                        int res = this.WareUploadJson(WebUrl, DBCWellevoData, upJsonString, updateIDs, iDebug);
                        if (res >= 0) TotalCount += WareCount;
                        else return res;
                        WareCount = 0;
                    }
                    wareRecordList.Clear();
                    updateIDs = "";
                }

                DataRec.base_a_ware_supplier wareRecord = new DataRec.base_a_ware_supplier();
                wareRecord.local_id = MyDataControl.GetFieldValue(MyData, i, "local_id");
                wareRecord.supplier_code = MyDataControl.GetFieldValue(MyData, i, "supplier_code");
                wareRecord.ware_name = MyDataControl.GetFieldValue(MyData, i, "ware_name");
                wareRecord.quality = MyDataControl.GetFieldValue(MyData, i, "quality");
                wareRecord.brand = MyDataControl.GetFieldValue(MyData, i, "brand");
                wareRecord.ware_unit = MyDataControl.GetFieldValue(MyData, i, "ware_unit");
                wareRecord.ware_code = MyDataControl.GetFieldValue(MyData, i, "ware_code");
                wareRecord.car_desc = MyDataControl.GetFieldValue(MyData, i, "car_desc");
                // Stock is sent as an integer; the prices are sent only when UploadPrice is "Y"
                // and are zero otherwise.
                wareRecord.virtual_stock = Comm.StrToInt(MyDataControl.GetFieldValue(MyData, i, "virtual_stock"));
                if (bUploadPrice)
                {
                    wareRecord.quote_price = Comm.StrToDouble(MyDataControl.GetFieldValue(MyData, i, "quote_price"));
                    wareRecord.local_price1 = Comm.StrToDouble(MyDataControl.GetFieldValue(MyData, i, "local_price1"));
                    wareRecord.local_price2 = Comm.StrToDouble(MyDataControl.GetFieldValue(MyData, i, "local_price2"));
                    wareRecord.local_price3 = Comm.StrToDouble(MyDataControl.GetFieldValue(MyData, i, "local_price3"));
                }
                else
                {
                    wareRecord.quote_price = 0;
                    wareRecord.local_price1 = 0;
                    wareRecord.local_price2 = 0;
                    wareRecord.local_price3 = 0;
                }
                // shelf is always set to 1.
                wareRecord.shelf = 1;
                wareRecord.common_code = MyDataControl.GetFieldValue(MyData, i, "common_code");

                // Single quotes are doubled so the id can be embedded in the IN list, for example
                // O'Neil becomes 'O''Neil'.
                updateIDs += "'" + wareRecord.local_id.Replace("'", "''") + "',";
                wareRecordList.Add(wareRecord);
                WareCount++;
            }
            if (wareRecordList.Count > 0)
            {
                up.data = wareRecordList;
                string upJsonString = JSONHelper.Serialize(up);
                int res = this.WareUploadJson(WebUrl, DBCWellevoData, upJsonString, updateIDs, iDebug);
                if (res >= 0) TotalCount += WareCount;
                else
                {
                    Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "上传未完成");
                    return res;
                }
            }

            Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "上传结束");
            return TotalCount;
        }

        /// <summary>
        /// Runs the numbered child statements SQL1, SQL2 and onwards of the named section in order
        /// and stops at the first missing number, so with SQL1 and SQL3 only SQL1 runs. Text of 20
        /// characters or fewer is skipped, but numbering continues. The first failing statement is
        /// logged and returns -1, and the statements before it stay applied. A null node or missing
        /// section returns 1.
        /// </summary>
        private int WriteInitSql(DBConnect TheDBConn, int iDebug, System.Xml.XmlNode XmlDataNode, String NodeName)
        {
            if (XmlDataNode != null)
            {
                String SQL = "";
                XmlNode xmldataNode = XmlDataNode.SelectSingleNode(NodeName);
                if (xmldataNode != null)
                {
                    int i = 1;
                    XmlNode msgnode = xmldataNode.SelectSingleNode("SQL" + i.ToString());
                    while (msgnode != null)
                    {
                        SQL = msgnode.InnerText;
                        if (SQL.Length > 20)
                        {
                            try
                            {
                                TheDBConn.MyUpdateCom.SetCommandText(SQL);
                                TheDBConn.MyUpdateCom.Update();
                                WriteDebug(iDebug, "WriteInitSql OK:" + NodeName + " SQL" + i.ToString());
                            }
                            catch (Exception eee)
                            {
                                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, SQL + " " + eee.Message);
                                return -1;
                            }
                        }
                        i++;
                        msgnode = xmldataNode.SelectSingleNode("SQL" + i.ToString());
                    }
                }
            }
            return 1;
        }
        /// <summary>
        /// Applies the scripts in xLocalData.xml: the INITDB section runs against SoftDBC first and
        /// the INITACDB section against the local store, and a failure in the first skips the
        /// second. It returns -1 when the file is missing or a section fails, -4 when it cannot be
        /// parsed, and 1 otherwise, including when the DATA root is absent.
        /// </summary>
        public int RunInitDB(DBConnect SoftDBC, DBConnect DBCWellevoData, int iDebug)
        {
            XmlDocument XmlDataDocument = null;
            XmlNode xmldataNode = null;
            string strCheckXmlFile = Comm.GetThisPath() + "\\xLocalData.xml";

            if (File.Exists(strCheckXmlFile))
            {

                try
                {

                    XmlDataDocument = new XmlDocument();
                    XmlDataDocument.Load(strCheckXmlFile);
                }
                catch (Exception ex)
                {
                    Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "RunInitDB.XmlGridData " + ex.Message);
                    return -4;
                }
            }
            else
            {
                return -1;
            }

            xmldataNode = XmlDataDocument.SelectSingleNode("DATA");

            if (xmldataNode != null)
            {
                if (WriteInitSql(SoftDBC, iDebug, xmldataNode, "INITDB") < 0)
                    return -1;
                if (WriteInitSql(DBCWellevoData, iDebug, xmldataNode, "INITACDB") < 0)
                    return -1;
            }
            return 1;
        }
        /// <summary>
        /// Matches this installation against the server's type=2 version list and, when the
        /// local-data version differs, downloads and applies new scripts. The key is
        /// "table:version:", for example "ware_tab:5.1:", built from wellevo_sql rows. It returns 1
        /// after the first matching entry, -1 on a script failure or exception, and 0 when nothing
        /// matched or the list could not be fetched.
        /// </summary>
        private int UpdateDB(DBConnect SoftDBC, int iDebug)
        {
            DBConnect DBC = SoftDBC;
            // With SoftType "1" the version rows are read from and written to the local store,
            // while the scripts still go to SoftDBC.
            if (SoftType == "1")
                DBC = DBCWellevoData;
            String strSql = "select * from wellevo_sql where fieldname like 'SOFT_TABLE%' ";
            try
            {

                WriteDebug(iDebug, "UpdateDB Begin " + DBC.Database);
                string strSOFT_TABLE = "";
                MyDataTable myDataTable;
                myDataTable = MyDataControl.GetRecordSet(DBC, strSql, "");
                WriteDebug(iDebug, "UpdateDB select Records=" + myDataTable.Data.Rows.Count.ToString());
                // Without a SOFT_TABLE row, the table name is taken from the stored WARE_SELECT
                // query as the word after the first lowercase "join ". For example "select * from
                // a left join ware_tab w on ..." gives "ware_tab", and a SOFT_TABLE row plus an
                // empty SOFT_VERSION row are then inserted. With neither row present it returns 0.
                if (myDataTable.Data.Rows.Count == 0)
                {
                    strSql = "select * from wellevo_sql where fieldname like 'WARE_SELECT%'";
                    myDataTable = MyDataControl.GetRecordSet(DBC, strSql, "");
                    if (myDataTable.Data.Rows.Count == 0)
                    {
                        return 0;
                    }
                    strSql = MyDataControl.GetFieldValue(myDataTable, 0, "fieldvalue");
                    int start = strSql.IndexOf("join ");
                    if (start > 0)
                    {
                        strSql = strSql.Remove(0, start + 5);

                        start = strSql.IndexOf(" ");
                        if (start > 0)
                        {
                            strSOFT_TABLE = strSql.Substring(0, start);

                            MyDataControl.MyUpdateCommand TheMCU = new MyDataControl.MyUpdateCommand(DBC);
                            TheMCU.SetCommandText("insert into wellevo_sql(fieldname,fieldvalue) values('SOFT_TABLE','" + strSOFT_TABLE.Replace("'", "''") + "')");
                            TheMCU.Update();

                            TheMCU.SetCommandText("insert into wellevo_sql(fieldname,fieldvalue) values('SOFT_VERSION','')");
                            TheMCU.Update();
                        }

                    }
                }
                else
                {
                    strSOFT_TABLE = MyDataControl.GetFieldValue(myDataTable, 0, "fieldvalue").Trim(' ');
                }
                string strSOFT_VERSION = "";
                string strLOCALDATA_VERSION = "";
                strSql = "select * from wellevo_sql where  fieldname like 'SOFT_VERSION%' ";
                myDataTable = MyDataControl.GetRecordSet(DBC, strSql, "");
                if (myDataTable.Data.Rows.Count > 0)
                {
                    strSOFT_VERSION = MyDataControl.GetFieldValue(myDataTable, 0, "fieldvalue").Trim(' ');
                }
                strSql = "select * from wellevo_sql where  fieldname like 'LOCALDATA_VERSION%' ";
                myDataTable = MyDataControl.GetRecordSet(DBC, strSql, "");
                if (myDataTable.Data.Rows.Count > 0)
                {
                    strLOCALDATA_VERSION = MyDataControl.GetFieldValue(myDataTable, 0, "fieldvalue").Trim(' ');
                }
                // The trailing colon keeps the prefix match from stopping in the middle of a
                // version, so "ware_tab:5.1:" does not match "ware_tab:5.10:3".
                String strVersion = strSOFT_TABLE + ":" + strSOFT_VERSION + ":";
                WriteDebug(iDebug, "WebUrl=" + WebUrl);
                WriteDebug(iDebug, "strVersion=" + strVersion);
                WriteDebug(iDebug, "strLocalDataVersion=" + strLOCALDATA_VERSION);
                String ReturnMessage = "";
                string sJson = HTTP.Post(WebUrl + "index/client/versionlist?type=2", 60, "", true, "utf-8", out ReturnMessage);
                if (sJson != "" && ReturnMessage == "")
                {
                    WriteDebug(iDebug, "Check update ");
                    DataRec.softversion_down ml = JSONHelper.Deserialize<DataRec.softversion_down>(sJson);
                    if (ml.error == 0)
                    {
                        for (int i = 0; i < ml.data.Count; i++)
                        {
                            // Entries with status "-1" are skipped.
                            if (ml.data[i].status != "-1")
                            {
                                bool bUpdate = false;
                                // When only one side carries ".dbf", it is removed from that side
                                // before the case-insensitive containment test; for example local
                                // "stock.dbf:3:" matches server "stock:3:7".
                                if (strVersion.ToLower().IndexOf(".dbf") >= 0 && ml.data[i].version.ToLower().IndexOf(".dbf") < 0)
                                {
                                    if (ml.data[i].version.ToLower().IndexOf(strVersion.ToLower().Replace(".dbf", "")) >= 0)
                                    {
                                        bUpdate = true;
                                    }
                                }
                                else if (strVersion.ToLower().IndexOf(".dbf") < 0 && ml.data[i].version.ToLower().IndexOf(".dbf") >= 0)
                                {
                                    if (ml.data[i].version.Replace(".dbf", "").ToLower().IndexOf(strVersion.ToLower()) >= 0)
                                    {
                                        bUpdate = true;
                                    }
                                }
                                else if (ml.data[i].version.ToLower().IndexOf(strVersion.ToLower()) >= 0)
                                {
                                    bUpdate = true;
                                }
                                if (bUpdate)
                                {
                                    // The server's local-data version is the text after the last
                                    // colon, so "stock:3:7" gives "7".
                                    string strWebLocalDataVersion = ml.data[i].version.Substring(ml.data[i].version.LastIndexOf(":") + 1);
                                    WriteDebug(iDebug, "strWebLocalDataVersion" + strWebLocalDataVersion);
                                    if (strLOCALDATA_VERSION != strWebLocalDataVersion)
                                    {
                                        string LocalFile = Comm.GetThisPath() + "\\xLocalData.gzip";
                                        // A failed download skips the scripts, but the code still
                                        // records SoftVersion and returns 1 below.
                                        if (HTTP.DownRemoteFile(ml.data[i].url, 0, LocalFile) > 0)
                                        {
                                            GZip.Decompress(Comm.GetThisPath(), Comm.GetThisPath(), "xLocalData.gzip");
                                            WriteDebug(iDebug, "DB开始升级" + strWebLocalDataVersion);
                                            File.Delete(LocalFile);
                                            // RunInitDB expects the decompressed archive to have
                                            // produced xLocalData.xml; if it did not, RunInitDB
                                            // returns -1 and so does this method. The XML file is
                                            // deleted on both paths.
                                            if (RunInitDB(SoftDBC, DBCWellevoData, iDebug) < 0)
                                            {
                                                File.Delete(Comm.GetThisPath() + "\\xLocalData.xml");
                                                return -1;
                                            }
                                            File.Delete(Comm.GetThisPath() + "\\xLocalData.xml");

                                            Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "DB升级成功！" + ml.data[i].version);

                                            MyDataControl.MyUpdateCommand TheMCU = new MyDataControl.MyUpdateCommand(DBC);
                                            strSql = "update wellevo_sql set fieldvalue='" + strSOFT_TABLE.Replace("'", "''") + "' where fieldname='SOFT_TABLE'";
                                            TheMCU.SetCommandText(strSql);
                                            // Each row is updated first and inserted only when the
                                            // update reports 0 affected rows, so the three version
                                            // rows end up existing exactly once.
                                            if (TheMCU.Update() == 0)
                                            {
                                                TheMCU.SetCommandText("insert into wellevo_sql(fieldname,fieldvalue) values('SOFT_TABLE','" + strSOFT_TABLE.Replace("'", "''") + "')");
                                                TheMCU.Update();
                                            }

                                            strSql = "update wellevo_sql set fieldvalue='" + strSOFT_VERSION.Replace("'", "''") + "' where fieldname='SOFT_VERSION'";
                                            TheMCU.SetCommandText(strSql);
                                            if (TheMCU.Update() == 0)
                                            {
                                                TheMCU.SetCommandText("insert into wellevo_sql(fieldname,fieldvalue) values('SOFT_VERSION','" + strSOFT_VERSION.Replace("'", "''") + "')");
                                                TheMCU.Update();
                                            }

                                            strSql = "update wellevo_sql set fieldvalue='" + strWebLocalDataVersion.Replace("'", "''") + "' where fieldname='LOCALDATA_VERSION'";
                                            TheMCU.SetCommandText(strSql);
                                            if (TheMCU.Update() == 0)
                                            {
                                                TheMCU.SetCommandText("insert into wellevo_sql(fieldname,fieldvalue) values('LOCALDATA_VERSION','" + strWebLocalDataVersion.Replace("'", "''") + "')");
                                                TheMCU.Update();
                                            }

                                        }
                                    }


                                    String IniFile = Comm.GetThisPath() + "\\MidaRen.ini";
                                    iniFie ini = new iniFie();
                                    ini.ls_iniFileFullPath = IniFile;
                                    // SoftVersion in the ini file is set to the matched server
                                    // version whether or not scripts were applied, and the first
                                    // match ends the search.
                                    ini.Write("WEBDATA", "SoftVersion", ml.data[i].version);


                                    return 1;
                                }
                            }
                        }
                    }
                    WriteDebug(iDebug, "Check update End");
                }
                else
                    return 0;
            }
            catch (Exception eee)
            {
                // The log includes the last SQL text held in strSql, which identifies the step
                // that failed.
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "ERROR:UpdateDB " + eee.Message + "\r\n" + strSql);
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Returns 1 only when some listed file that exists locally is out of date and the type=1
        /// list also has an entry whose file name begins with "dalnetro.gzip". Once one entry sets
        /// needUpdate, it stays set for the rest of the loop. A failed fetch returns 0.
        /// </summary>
        private int CheckNeedUpdate(string SoftVersion, int iDebug)
        {
            String ReturnMessage;
            // These are the renamed copies that UpdateRename leaves behind, removed before the
            // check runs.
            string[] fileTemps = System.IO.Directory.GetFiles(Comm.GetThisPath(), "*.tmp.dll"); //检查是否存在临时文件
            for (int i = 0; i < fileTemps.Length; i++)
            {
                if (File.Exists(fileTemps[i]))
                    File.Delete(fileTemps[i]);
            }
            string sJson = HTTP.Post(WebUrl + "index/client/versionlist?type=1", 20, "", true, "utf-8", out ReturnMessage);
            if (sJson == "" || ReturnMessage != "")
            {
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "Update jsonString=" + sJson + "\r\n" + ReturnMessage);
                return 0;
            }
            int needUpdate = 0;
            bool bFileExists = false;
            DataRec.softversion_down ml = JSONHelper.Deserialize<DataRec.softversion_down>(sJson);
            if (ml.error == 0)
            {
                String aFile = "";
                string softType = ""; //插件类型
                if (SoftVersion.IndexOf(":") >= 0)
                {
                    // The plugin type is everything before the last colon, lowercased, so
                    // "Three:2.0" gives "three"; without a colon it stays empty.
                    softType = SoftVersion.Substring(0, SoftVersion.LastIndexOf(":")).ToLower();
                }
                for (int i = 0; i < ml.data.Count; i++)
                {
                    if (ml.data[i].status != "-1")
                    {
                        if (ml.data[i].filename.ToLower().IndexOf("dalnetro.gzip") == 0)
                        {
                            bFileExists = true;
                        }

                        aFile = Comm.GetThisPath() + "\\" + ml.data[i].filename;
                        if (System.IO.File.Exists(aFile))
                        {
                            string version = ml.data[i].version;
                            string softName = "";
                            if (ml.data[i].version.IndexOf("|") >= 0)
                            {
                                version = ml.data[i].version.Substring(0, ml.data[i].version.LastIndexOf("|"));
                                softName = ml.data[i].version.Substring(ml.data[i].version.LastIndexOf("|") + 1).ToLower();
                            }
                            string Lversion = Comm.GetFileVersion(aFile);
                            // Versions are compared as text here, not with System.Version; an
                            // empty local version never triggers an update.
                            if (Lversion != "" && String.Compare(Lversion, version) < 0)
                            {
                                if (File.Exists(aFile + ".bak"))
                                    File.Delete(aFile + ".bak");

                                // The && binds tighter than ||, so an entry without a target name
                                // applies to every installation, and a named entry applies only
                                // when the local plugin type is non-empty and contained in the
                                // name.
                                if (softName == "" || softType != "" && softName.IndexOf(softType) >= 0)
                                    needUpdate = 1;
                            }

                            // For the update-tool entry, the version of
                            // huipartsassistantupdatetool.exe is compared with the local version
                            // found for that entry.
                            if (needUpdate == 0 && ml.data[i].filename.ToLower().IndexOf("midarenupdatetool.exe") == 0)
                            {
                                aFile = Comm.GetThisPath() + "\\huipartsassistantupdatetool.exe";
                                string updateToolVersion = Comm.GetFileVersion(aFile);
                                if (updateToolVersion != "" && String.Compare(updateToolVersion, Lversion) < 0)
                                {
                                    needUpdate = 1;
                                }
                            }
                        }
                    }
                }
            }
            if (needUpdate == 1 & bFileExists == true)
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// Returns the server's Content-Length. When the length is unknown (-1), it reads the whole
        /// body as text and uses its character count. Any exception gives -1, and the reader and
        /// response are closed on every path.
        /// </summary>
        public static long GetRemoteFileLength(String fileurl)
        {
            long filelength = 0;
            HttpWebResponse myHttpWebResponse = null;
            StreamReader myStreamReader = null;
            try
            {


                HttpWebRequest myHttpWebRequest = (HttpWebRequest)WebRequest.Create(fileurl);
                myHttpWebRequest.UserAgent = "netclient";
                myHttpWebResponse = (HttpWebResponse)myHttpWebRequest.GetResponse();
                filelength = myHttpWebResponse.ContentLength;
                if (filelength == -1)
                {
                    myStreamReader = new StreamReader(myHttpWebResponse.GetResponseStream());
                    filelength = myStreamReader.ReadToEnd().Length;
                }
            }
            catch
            {
                filelength = -1;
            }
            finally
            {
                if (myStreamReader != null)
                    myStreamReader.Close();
                if (myHttpWebResponse != null)
                    myHttpWebResponse.Close();
            }
            return filelength;
        }
        /// <summary>
        /// Downloads the inclusive byte range From..To into DownFileName. From 0 creates or
        /// truncates the file, and any other start opens it and seeks to From, so blocks have to
        /// arrive in order. It returns the number of bytes written, which is a partial count when
        /// an exception is logged; FileSize is not read.
        /// </summary>
        private static int DownRangeFile(String FileUrl, String DownFileName, long FileSize, long From, long To)
        {

            int DownSize = 0;
            HttpWebRequest myHttpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(FileUrl));
            myHttpWebRequest.AddRange(From, To);

            // 6000000 ms is 100 minutes for both the request and each read.
            myHttpWebRequest.Timeout = 6000000;
            myHttpWebRequest.ReadWriteTimeout = 6000000;

            FileStream fs;
            if (From == 0)
            {
                //创建文件流
                fs = File.Create(DownFileName);
            }
            else
            {
                fs = File.OpenWrite(DownFileName);
                fs.Position = From;
            }

            try
            {
                //建立读取流
                using (HttpWebResponse myResponse = (HttpWebResponse)myHttpWebRequest.GetResponse())
                {
                    using (Stream netStream = myResponse.GetResponseStream())
                    {
                        // The buffer is sized to this response's length, for example 102400 for a
                        // full block. A length of -1 makes the allocation throw, which the catch
                        // logs, and 0 is returned.
                        int ContentLength = (int)myResponse.ContentLength;
                        int RecvSize = 0;
                        Byte[] read = new Byte[ContentLength];
                        //读取长度
                        while (ContentLength > 0)
                        {
                            // Reads continue until the announced length has been received or the
                            // stream ends early; each chunk is written straight after it is read.
                            int TheTimeSize = netStream.Read(read, 0, ContentLength);
                            if (TheTimeSize == 0)
                                break;

                            ContentLength -= TheTimeSize;
                            RecvSize += TheTimeSize;
                            fs.Write(read, 0, TheTimeSize);
                            DownSize += TheTimeSize;
                        }
                    }
                }
            }
            catch (Exception eee)
            {
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "下载失败：" + eee.Message + " DownSize=" + DownSize.ToString());
            }
            fs.Close();

            return DownSize;
        }
        /// <summary>
        /// Downloads in blocks of 102400 bytes, with the last block shortened. For example 250000
        /// bytes are fetched as 0-102399, 102400-204799 and 204800-249999. pos advances by the
        /// bytes actually received, so a short block is requested again from where it stopped, and
        /// a block of 0 ends the loop. It returns 1 when the whole file arrived, -1 when it stopped
        /// short and 0 when the size is unknown or the lookup failed.
        /// </summary>
        public static int DownRemoteFile(String FileUrl, long offset, String DownFileName)
        {
            long bytes = GetRemoteFileLength(FileUrl);
            if (bytes <= 0) return 0;
            long pos = offset;
            while (pos < bytes)
            {
                long block = 1024 * 100;
                if ((bytes - pos) < 1024 * 100) block = bytes - pos;

                int iDownSize = DownRangeFile(FileUrl, DownFileName, bytes, pos, pos + block - 1);
                if (iDownSize <= 0) break;
                pos += iDownSize;
            }
            Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "下载完成！" + bytes.ToString() + " " + pos.ToString());
            if (bytes == pos)
                return 1;
            else
                return (-1);
        }
        /// <summary>
        /// With bToTmp set, iApiPub.dll and every y*.dll and wellevo*.dll are renamed to .tmp.dll,
        /// and an existing .tmp.dll of the same name is deleted first; otherwise the .tmp part is
        /// removed from the names again. The file lists are taken once at the start, and the method
        /// always returns 0.
        /// </summary>
        private int UpdateRename(bool bToTmp, int iDebug)
        {
            string[] files = System.IO.Directory.GetFiles(Comm.GetThisPath(), "y*.dll");
            string[] files2 = System.IO.Directory.GetFiles(Comm.GetThisPath(), "wellevo*.dll");
            string file, oldFileName;
            if (bToTmp)
            {
                file = Comm.GetThisPath() + "\\iApiPub.dll";
                oldFileName = file.Replace(".dll", ".tmp.dll");

                if (File.Exists(file))
                {
                    if (File.Exists(oldFileName))
                        File.Delete(oldFileName);
                    File.Move(file, oldFileName);
                    WriteDebug(iDebug, oldFileName);
                }
                for (int i = 0; i < files.Length; i++)
                {
                    if (File.Exists(files[i]))
                    {
                        file = files[i];
                        oldFileName = file.Replace(".dll", ".tmp.dll");
                        if (File.Exists(oldFileName))
                            File.Delete(oldFileName);
                        File.Move(file, oldFileName);
                        WriteDebug(iDebug, oldFileName);
                    }
                }
                for (int i = 0; i < files2.Length; i++)
                {
                    if (File.Exists(files2[i]))
                    {
                        file = files2[i];
                        oldFileName = file.Replace(".dll", ".tmp.dll");
                        if (File.Exists(oldFileName))
                            File.Delete(oldFileName);
                        File.Move(file, oldFileName);
                        WriteDebug(iDebug, oldFileName);
                    }
                }
            }
            else
            {
                file = Comm.GetThisPath() + "\\" + "iApiPub.tmp.dll";
                if (File.Exists(file))
                {
                    File.Move(file, file.Replace(".tmp", ""));
                }
                for (int i = 0; i < files.Length; i++)
                {
                    if (File.Exists(files[i]))
                    {
                        File.Move(files[i], files[i].Replace(".tmp", ""));
                    }
                }
                for (int i = 0; i < files2.Length; i++)
                {
                    if (File.Exists(files2[i]))
                    {
                        File.Move(files2[i], files2[i].Replace(".tmp", ""));
                    }
                }
            }
            return 0;
        }
        /// <summary>
        /// Stops or starts the Windows service named DalneTro. A stop waits up to 10 seconds for
        /// Stopped and returns 0, and a start is issued only from Stopped, without waiting, and
        /// returns 1. It returns -1 when the service is not installed or any call throws, which
        /// includes WaitForStatus timing out.
        /// </summary>
        public static int StartDalneTro(bool bStart)
        {
            try
            {
                TimeSpan timeout = new TimeSpan(0, 0, 10);
                String ServiceName = "DalneTro";
                ServiceController[] scs = ServiceController.GetServices();
                for (int i = 0; i < scs.Length; i++)
                {
                    if (scs[i].ServiceName == ServiceName)
                    {
                        if (!bStart)
                        {
                            if (scs[i].Status.Equals(ServiceControllerStatus.Running))
                            {
                                scs[i].Stop();
                                scs[i].WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                            }
                            return 0;
                        }
                        else
                        {
                            if (scs[i].Status.Equals(ServiceControllerStatus.Stopped))
                            {
                                scs[i].Start();
                            }
                            return 1;
                        }
                    }
                }

            }
            catch (Exception)
            {

            }
            return -1;
        }
        /// <summary>
        /// Installs a newer service build from the type=1 list. There has to be exactly one
        /// dalnetro*.exe; its lowercased path with "dalnetro" replaced by "MidaRen" gives the file
        /// whose version is compared. It returns -1 when the list cannot be fetched and 0
        /// otherwise, whether or not anything was installed.
        /// </summary>
        private int UpdateSoft(string SoftVersion, int iDebug)
        {
            string[] files = System.IO.Directory.GetFiles(Comm.GetThisPath(), "dalnetro*.exe");
            if (files.Length != 1)
            {
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "服务程序不存在！dalnetro*.exe");
                return 0;
            }
            string UpdateFile = files[0].ToLower().Replace("dalnetro", "MidaRen");
            String ReturnMessage = "";

            String sJson = HTTP.Post(WebUrl + "index/client/versionlist?type=1", 30, "", true, "utf-8", out ReturnMessage);
            if (sJson == "" || ReturnMessage != "")
            {
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "jsonString=" + sJson + "\r\n" + ReturnMessage);
                return (-1);
            }
            DataRec.softversion_down ml = JSONHelper.Deserialize<DataRec.softversion_down>(sJson);
            if (ml.error == 0)
            {
                String aFile = "";
                string softType = ""; //插件类型
                if (SoftVersion.IndexOf(":") >= 0)
                {
                    // The plugin type is taken from SoftVersion as the part before the last colon,
                    // as in CheckNeedUpdate.
                    softType = SoftVersion.Substring(0, SoftVersion.LastIndexOf(":")).ToLower();
                }
                for (int i = 0; i < ml.data.Count; i++)
                {
                    if (ml.data[i].status != "-1")
                    {
                        String version = ml.data[i].version;
                        String softName = "";
                        if (ml.data[i].version.IndexOf("|") >= 0)
                        {
                            version = ml.data[i].version.Substring(0, ml.data[i].version.LastIndexOf("|"));
                            softName = ml.data[i].version.Substring(ml.data[i].version.LastIndexOf("|") + 1).ToLower();
                        }

                        if (ml.data[i].filename.ToLower().IndexOf("dalnetro.gzip") == 0)
                        {
                            WriteDebug(iDebug, "WebSoftVersion=" + version + " WebSoftTypes=" + softName);

                            string Lversion = Comm.GetFileVersion(UpdateFile);
                            WriteDebug(iDebug, "LocalVersion=" + Lversion + " LocalSoftType=" + softType);
                            if (Lversion != "" && new Version(Lversion) < new Version(version))
                            {
                                // An empty softType is contained in any name, so with no plugin
                                // type every listed build applies.
                                if (softName == "" || softName.IndexOf(softType) >= 0)
                                {
                                    aFile = Comm.GetThisPath() + "\\" + ml.data[i].filename;
                                    if (DownRemoteFile(ml.data[i].url, 0, aFile) > 0)
                                    {
                                        // The archive is deleted after decompressing, and success
                                        // is judged only by whether the compared file exists
                                        // afterwards.
                                        GZip.Decompress(Comm.GetThisPath(), Comm.GetThisPath(), "dalnetro.gzip");

                                        File.Delete(aFile);
                                        if (File.Exists(UpdateFile))
                                        {
                                            Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "升级成功！");
                                        }
                                        else
                                            Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "升级失败！");
                                    }
                                }
                            }
                        }


                    }
                }
            }
            return 0;
        }
    }


}
