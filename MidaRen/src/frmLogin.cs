/*
 * Handles sign-in for the main form: restores saved account settings from MidaRen.ini, posts the
 * credentials and a machine/config description to the web API, and hands the returned token and
 * company id to the main form. The login button drives the flow. It first checks for an already
 * open window titled with the same account, then calls GoLogin, which builds the softversion
 * string from the ini, adds GetCPUID output and deserializes the reply. After that it saves the
 * account and password, fetches hpsign with the new token, and shows fmMain. The form and its
 * static helpers share the ini file under the startup path, and fmMain must be assigned before the
 * form loads. With auto login saved, Load triggers the same click path itself.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;
using CefSharp;
using CefSharp.WinForms;
using System.Management;

using ApiPub;
using static DalneTro.DataRec;

namespace MidaRen
{
    public partial class frmLogin : Form
    {
        /// <summary>
        /// Key given to DecryptDES for database passwords read from the DATABASE section and the
        /// per-DLL ini sections in GoLogin.
        /// </summary>
        private const string DbPasswordDesKey = "DB_DES_KEY_PLACEHOLDER";
        /// <summary>
        /// Key for the remembered login password. It encrypts WEBDATA/PASS on login and decrypts it
        /// on load, so both directions must use the same value or the restored password comes back
        /// wrong.
        /// </summary>
        private const string LoginDesKey = "LOGIN_DES_KEY_PLACEHOLDER";

        /// <summary>
        /// Main form set by the caller before showing this form. Load reads its bLogin flag, and
        /// the login handler writes into its DoData, sets its bLogin and shows it.
        /// </summary>
        public frmMain fmMain;
        public frmLogin()
        {
            InitializeComponent();
            // Uses the same file-version helper that GoLogin sends as the version field.
            this.lblVersion.Text = ApiPub.Comm.GetFileVersion(Application.ExecutablePath);
        }

        /// <summary>
        /// Controls exist by this point, so the Enter handlers attach after the designer has added
        /// them. Only direct children of the form are scanned, which covers both text boxes here.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // 将每个文本框的KeyDown事件都将回车键转换为SelectNextControl
            foreach (var con in this.Controls)
            {
                var tx = con as TextBox;
                if (tx != null)
                {
                    tx.KeyDown += (sender, e_args) =>
                    {
                        if (e_args.KeyCode == Keys.Enter)
                        {
                            // Suppressing the key press stops the default Enter handling. Focus
                            // then moves in tab order with wrapping, so Enter in the account box
                            // (tab 13) goes to the password box (tab 15), and Enter there moves
                            // focus to the login button (tab 16) without pressing it.
                            e_args.SuppressKeyPress = true;
                            e_args.Handled = true;
                            SelectNextControl(tx, true, true, false, true);
                        }
                    };
                }
            }
        }

        #region 调用win32 api函数
        /// <summary>
        /// Used with command 9 (SW_RESTORE) to un-minimize the window that already holds the
        /// account.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);
        [DllImport("user32.dll")]
        public static extern IntPtr SetActiveWindow(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        /// <summary>
        /// With a null class name, FindWindow matches top-level windows by exact title text only.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        #endregion

        //获取本机网卡地址和主板序列号
        public static string GetCPUID()
        {
            //网卡
            string CPUID = "";
            // Despite their names, CPUID ends up holding a MAC address and HardDiskID the
            // baseboard serial number. Both start empty, so a total WMI failure returns just "|".
            string HardDiskID = "";
            // Any WMI exception is logged and swallowed, and whatever was collected before it is
            // still returned.
            try
            {
                // These numbered markers go to exception.log only when p_iDebug is positive and
                // show how far the WMI queries got.
                if (frmMain.p_iDebug > 0) { ApiPub.Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "GetCPUID 1"); }
                ManagementClass m = new ManagementClass("Win32_NetworkAdapterConfiguration");
                if (frmMain.p_iDebug > 0) { ApiPub.Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "GetCPUID 1.1"); }
                ManagementObjectCollection moc = m.GetInstances();
                if (frmMain.p_iDebug > 0) { ApiPub.Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "GetCPUID 1.2"); }
                // Every IP-enabled adapter overwrites CPUID, so the last enabled one in
                // enumeration order wins. With enabled adapters A then B, B's MAC is kept; with
                // none enabled the field stays empty.
                foreach (ManagementObject mo in moc)
                {
                    if ((bool)mo["IPEnabled"])
                    {
                        CPUID = mo["MacAddress"].ToString();
                    }
                    mo.Dispose();
                }

                if (frmMain.p_iDebug > 0) { ApiPub.Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "GetCPUID 2"); }

                //主板
                ManagementClass m_HD = new ManagementClass("Win32_BaseBoard");
                ManagementObjectCollection moc_HD = m_HD.GetInstances();
                if (frmMain.p_iDebug > 0) { ApiPub.Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "GetCPUID 3"); }
                foreach (ManagementObject mo in moc_HD)
                {
                    // Only the first board instance is read. A null SerialNumber makes ToString
                    // throw, which lands in the catch and leaves the board part empty.
                    HardDiskID = mo.Properties["SerialNumber"].Value.ToString();
                    break;
                }
            }
            catch (Exception ex)
            {
                ApiPub.Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "GetCPUID:" + ex.Message);
            }

            // Result has the form "mac|serial" and is sent as the computer field of the login
            // request.
            return CPUID + "|" + HardDiskID;
        }

        /// <summary>
        /// Gets hpsign for a logged-in token (30 s timeout) by scanning the raw response text
        /// rather than parsing JSON, and returns "" on any mismatch.
        /// </summary>
        public static string Get_hpsign(string WebUrl, string Token)
        {
            string error = "";
            string hpsign = "";
            string res = ApiPub.HTTP.HttpGetWebResponse(WebUrl + "member/info/getHpsign?token=" + Token, 30, "", "utf-8", out error);
            // A reply without the "code":0 marker, such as an error reply, skips extraction and
            // yields "".
            int index = res.IndexOf("code\":0");
            if (index > 0)
            {
                index = res.IndexOf("hpsign");
                if (index > 0)
                {
                    // Drops everything through `hpsign":"` (6 + 3 = 9 characters). For
                    // `{"code":0,"data":{"hpsign":"abc"}}` the remainder is `abc"}}`, the next
                    // quote sits at 3, and "abc" is returned. An empty value gives index 0 and
                    // therefore "".
                    res = res.Remove(0, index + 9);
                    index = res.IndexOf("\"");
                    if (index > 0)
                    {
                        hpsign = res.Substring(0, index);
                    }
                }
            }
            return hpsign;
        }
        /// <summary>
        /// Returns 1 on success, -1 when the request fails or returns nothing, -2 when the server
        /// rejects the login (message taken from the reply), and -3 on any exception. Callers treat
        /// every negative value as failure.
        /// </summary>
        public static int GoLogin(TheDoData DoData, String Member, String Password, ref String ReturnMessage)
        {
            try
            {
                if (frmMain.p_iDebug > 0) { ApiPub.Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "GoLogin 1"); }
                String iniFilePath = Application.StartupPath + "\\MidaRen.ini";
                ApiPub.iniFie ini = new ApiPub.iniFie();
                ini.ls_iniFileFullPath = iniFilePath;

                // The softversion string is built only when SoftVersion is set in the ini;
                // otherwise an empty string is sent.
                string strVersion = ini.Read("WEBDATA", "SoftVersion", "");
                if (strVersion != "")
                {
                    string statusUploadware = ini.Read("WEBDATA", "UPLOADWARE", "");
                    string strUploadprice = ini.Read("WEBDATA", "UploadPrice", "");

                    // Fields are comma-joined by position with no escaping, so a comma inside any
                    // ini value shifts every later field.
                    strVersion = strVersion + "," + statusUploadware + "," + strUploadprice;

                    // Mode "2" appends the interval and the DATABASE connection settings. Mode "3"
                    // appends the interval, the DLL name and the settings of the section picked by
                    // that name.
                    if (statusUploadware == "2")
                    {
                        int nSecond = Comm.StrToInt(ini.Read("WEBDATA", "UploadInterval", "5")); 
                        // Interval defaults to 5 and is raised to at least 1. Example: SoftVersion
                        // 1.0, mode 2, no price and interval 0 give
                        // "1.0,2,,1,driver,server,,db,user,pass,source".
                        if (nSecond < 1) { nSecond = 1; }

                        string ls_DataBaseSource = ini.Read("DATABASE", "Driver", "");
                        string ls_strSourceValue = ini.Read("DATABASE", "Server", "");
                        string ls_strDataCatalog = ini.Read("DATABASE", "Database", "");
                        string ls_sSourceUser = ini.Read("DATABASE", "User", "");
                        string ls_sSourcePass = ini.Read("DATABASE", "Password", "");
                        string sPlainPass = ApiPub.EncryptAndDecrypt.DecryptDES(ls_sSourcePass, DbPasswordDesKey);
                        string ls_SSQLSource = ini.Read("DATABASE", "DATABASESOURCE", "");

                        // The double comma leaves an empty field between server and database. The
                        // password field carries the ini value as stored, not the DecryptDES
                        // result.
                        strVersion = strVersion + "," + nSecond + "," + ls_DataBaseSource + "," + ls_strSourceValue + ",," + ls_strDataCatalog + "," + ls_sSourceUser + "," + ls_sSourcePass + "," + ls_SSQLSource;
                    }
                    else if (statusUploadware == "3")
                    {
                        string dllname = ini.Read("WEBDATA", "UPLOADDLL", "");

                        // In mode 3 the interval defaults to 120.
                        int nSecond = Comm.StrToInt(ini.Read("WEBDATA", "UploadInterval", "120"));
                        strVersion = strVersion + "," + nSecond + "," + dllname;
                        // Matching is case-insensitive through ToLower and tested in order, so the
                        // first branch whose substring appears in the DLL name is used.
                        if (dllname.ToLower().IndexOf("three") >= 0)
                        {
                            string zserver = ini.Read("ThreeMain", "ServerName", "");
                            string zserverPort = ini.Read("ThreeMain", "ServerPort", "80");
                            string zcheckinfo = ini.Read("ThreeMain", "CheckInfo", "");
                            string zDataBaseName = ini.Read("ThreeMain", "DBName", "");
                            string zdepot = ini.Read("ThreeMain", "Depot", "");
                            string zcompany = ini.Read("ThreeMain", "Company", "1");
                            string zbrand = ini.Read("ThreeMain", "Brand", "");
                            

                            strVersion = strVersion + "," + zcheckinfo  + "," + zserver + "," + zserverPort + "," + zDataBaseName + "," + zdepot + "," + zcompany + "," + zbrand;
                        }
                        else if (dllname.ToLower().IndexOf("cyrerix") >= 0)
                        {
                            string sDatabaseSource1 = ini.Read("Cyrerix", "ServerName", "");

                            string webname = ini.Read("Cyrerix", "webname", "");
                            string appkey = ini.Read("Cyrerix", "appkey", "");
                            string apppwd = ini.Read("Cyrerix", "apppwd", "");
                            // With webname present the web credentials are sent; otherwise the SQL
                            // Server settings follow a literal "SQLServer" driver field.
                            if (webname != "")
                            {
                                strVersion = strVersion + "," + sDatabaseSource1 + "," + webname + "," + appkey + "," + apppwd;
                            }
                            else
                            {
                                string strSourceValue1 = ini.Read("Cyrerix", "Server", "");            //数据库地址
                                string sDatabase1 = ini.Read("Cyrerix", "Database", "");             //DataBase名
                                string sSourceUser = ini.Read("Cyrerix", "User", "");             //数据库用户
                                string sSourcePass = ini.Read("Cyrerix", "Password", "");         //数据库访问密码

                                string sPlainPass = ApiPub.EncryptAndDecrypt.DecryptDES(sSourcePass, DbPasswordDesKey);

                                string ls_depid = ini.Read("Cyrerix", "depid", "");
                                string sCheckDep = ini.Read("Cyrerix", "checkdep", "");
                                string sVersion = ini.Read("Cyrerix", "version","");
                                string sPriceField = ini.Read("Cyrerix", "quote_price", "lowprice");
                                string sCodeField = ini.Read("Cyrerix", "ware_code", "oemcode");

                                // Same layout as mode 2 (empty field after the server), followed
                                // by department, check flag, version and the price/code field
                                // names, which default to lowprice and oemcode.
                                strVersion = strVersion + "," + nSecond + ",SQLServer," + strSourceValue1 + ",," +
                                    sDatabase1 + "," + sSourceUser + "," + sSourcePass +
                                    "," + ls_depid + "," + sCheckDep + "," + sVersion + "," + sPriceField + "," + sCodeField;
                            }
                        }
                        else if (dllname.ToLower().IndexOf("hynet") > 0)
                        {
                            string sServer = ini.Read("hynet", "Server", "");
                            string sDatabase = ini.Read("hynet", "Database", "");
                            string sUser = ini.Read("hynet", "User", "");
                            string sPass = ini.Read("hynet", "Password", "");
                            string spath = ini.Read("hynet", "Path", "");

                            string sPlainPass = ApiPub.EncryptAndDecrypt.DecryptDES(sPass, DbPasswordDesKey);

                            // The stored password text is appended here as well, followed by the
                            // configured path.
                            strVersion = strVersion + "," + nSecond + ",SQLServer," + sServer + ",," +
                                sDatabase + "," + sUser + "," + sPass + "," + spath;
                        }
                    }
                    
                    string statusDataMatch = ini.Read("WEBDATA", "DATAMATCH", "");
                    string statusDataWhere = ini.Read("WEBDATA", "DATAWHERE", "");
                    // Both values are appended whenever either is set, keeping their two positions
                    // paired.
                    if (statusDataMatch != "" || statusDataWhere != "")
                    {
                        strVersion = strVersion + "," + statusDataMatch + "," + statusDataWhere;
                    }
                }
                if (frmMain.p_iDebug > 0) { ApiPub.Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "GoLogin 2"); }
                string version = Comm.GetFileVersion(System.Windows.Forms.Application.ExecutablePath);
                // GetCPUID never throws and may return partial data.
                String strCPUID = GetCPUID();
                
                string Error = "";
                login_base lb = new login_base();
                lb.action = "/account/sso/login";
                lb.password = Password;
                lb.source = "2";
                lb.user = Member;
                lb.computer = strCPUID;
                lb.version=version;
                lb.softversion = strVersion;
                if (frmMain.p_iDebug > 0) { ApiPub.Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "GoLogin 2.5"); }
                string sReal = JSONHelper.Serialize(lb);
                if (frmMain.p_iDebug > 0) { ApiPub.Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "GoLogin 3"); }
                // Posts the serialized request with a 60 s timeout. An empty body or any error
                // text counts as a network failure, and the error is appended to the message and
                // logged.
                String res = ApiPub.HTTP.Post(DoData.WebUrl + "proxy/api/member", 60, sReal, true, "utf-8", out Error);
                if (res == "" || Error != "")
                {
                    ReturnMessage = "登录失败，请检查网络！"+ Error;
                    Comm.WriteFile(Application.StartupPath + "\\exception.log", true, Error);
                    return -1;
                }
                
                if (frmMain.p_iDebug > 0) { ApiPub.Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "GoLogin 4"); }
                login_down ld = JSONHelper.Deserialize<login_down>(res);

                // Only code 0 counts as success; any other code returns the server's message with
                // -2.
                if (Comm.ToString(ld.code) == "0")
                {
                    DoData.companyname = Member;
                    DoData.password = Password;
                    DoData.Token = ld.data.token;
                    DoData.Socket_Token= ld.data.socket_token;
                    // A parent_id of 0 marks a top-level account that uses its own id; otherwise
                    // the parent's id is used. Session id 42 with parent 7 gives company_id 7.
                    if(ld.data.session.parent_id == 0)
                    {
                        DoData.company_id = ld.data.session.id;
                    }
                    else
                    {
                        DoData.company_id = ld.data.session.parent_id;
                    }
                    
                    // btnLogin_Click searches for exactly this title, which is how a second login
                    // with the same account is detected.
                    DoData.fmMain.Text = "汇配助手-" + DoData.companyname;

                    string sTime1 = Comm.GetTime(ld.data.last_ware_time.ToString());
                    // Keeps the last upload time only if its text sorts after "2000". A year-first
                    // value such as "1970-01-01 08:00:00" sorts lower and clears the key.
                    if (string.Compare(sTime1, "2000") > 0)
                    {
                        ini.Write("WEBDATA", "uploadtimeweb", sTime1);
                    }
                    else
                    {
                        ini.Write("WEBDATA", "uploadtimeweb", "");
                    }

                    
                    return 1;
                }
                else
                {
                    ReturnMessage = ld.message;
                    return -2;
                }
            }
            catch (Exception ex)
            {
                // Deserialization errors and missing data objects also end up here, logged and
                // returned with -3.
                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, ex.Message);
                ReturnMessage = "登录失败！"+ ex.Message;
                return -3;
            }
        }
        /// <summary>
        /// Starts the helper executable next to the program hidden and without waiting, if the file
        /// exists. Returns 1 either way.
        /// </summary>
        private int RunHelp()
        {
            String appName = ApiPub.Comm.GetThisPath() + "\\SharingStockHelp.exe";
            if (File.Exists(appName))
            {
                // UseShellExecute must be false for CreateNoWindow to take effect.
                ProcessStartInfo startInfo = new ProcessStartInfo(appName)
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden
                };
                Process.Start(startInfo);

            }
            return 1;
        }
        private void btnLogin_Click(object sender, EventArgs e)
        {
            // Only the account is required; an empty password is still sent to the server.
            if (txtMemberCode.Text == "")
            {
                MessageBox.Show("请输入汇配账号（手机号）！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (frmMain.p_iDebug > 0) { ApiPub.Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "btnLogin_Click 1"); }

            // Looks for a window whose title is the same prefix plus this account, as set by
            // GoLogin in a running session.
            IntPtr iHandle = FindWindow(null, "汇配助手-" + txtMemberCode.Text);
            if (iHandle != IntPtr.Zero)
            {
                MessageBox.Show("该账号已经登入！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // Restores and raises the existing window, then ends this dialog with No instead
                // of OK so the caller does not treat it as a new login.
                ShowWindowAsync(iHandle, 9);
                SetForegroundWindow(iHandle);

                this.Close();
                this.DialogResult = DialogResult.No;
                return;
            }

            String ReturnMessage = "";
            // fmMain.DoData must already exist. On failure the form stays open with the message so
            // the user can retry.
            if (GoLogin(fmMain.DoData, txtMemberCode.Text, txtPass.Text, ref ReturnMessage) <0)
            {
                MessageBox.Show(ReturnMessage);
                return;
            }
            String iniFilePath = Application.StartupPath + "\\MidaRen.ini";
            ApiPub.iniFie ini = new ApiPub.iniFie();
            ini.ls_iniFileFullPath = iniFilePath;
            // The account is saved every time so Load can prefill it.
            ini.Write("WEBDATA", "USER", txtMemberCode.Text);
            // PASS is rewritten only when remember or auto login is checked. When both are
            // unchecked the earlier value stays, but Load ignores it.
            if (chkRemberPass.Checked || chkAutoLogin.Checked)
            {
                ini.Write("WEBDATA", "PASS", ApiPub.EncryptAndDecrypt.EncryptDES(txtPass.Text, LoginDesKey));
            }
            // SERVICEPASS is written on every login with a different literal key, regardless of
            // the checkboxes.
            ini.Write("WEBDATA", "SERVICEPASS", ApiPub.EncryptAndDecrypt.EncryptDES(txtPass.Text, "<PW_KEY>"));

            // Must run after GoLogin, because it uses the token that GoLogin just stored. An empty
            // result is saved as empty; any other value is encrypted.
            fmMain.DoData.hpsign = Get_hpsign(fmMain.DoData.WebUrl, fmMain.DoData.Token);
            if (fmMain.DoData.hpsign == "")
            {
                ini.Write("WEBDATA", "hpsign", "");
            }
            else
            {
                ini.Write("WEBDATA", "hpsign", ApiPub.EncryptAndDecrypt.EncryptDES(fmMain.DoData.hpsign, "<PW_KEY>"));
            }
            // Setting bLogin stops Load from auto-logging in again if this form is shown later in
            // the session.
            fmMain.bLogin = true;
            this.DialogResult = DialogResult.OK;
            this.Close();
            fmMain.Show();
        }

        /// <summary>
        /// Handles Click for both checkboxes and rewrites both flags each time, so REMBER and AUTO
        /// always match the boxes' already toggled states.
        /// </summary>
        private void chkRemberPass_Click(object sender, EventArgs e)
        {
            String iniFilePath = Application.StartupPath + "\\MidaRen.ini";
            ApiPub.iniFie ini = new ApiPub.iniFie();
            ini.ls_iniFileFullPath = iniFilePath;
            if (chkRemberPass.Checked)
            {
                ini.Write("WEBDATA", "REMBER", "Y");
            }
            else
            {
                ini.Write("WEBDATA", "REMBER", "N");
            }
            if (chkAutoLogin.Checked)
            {
                ini.Write("WEBDATA", "AUTO", "Y");
            }
            else
            {
                ini.Write("WEBDATA", "AUTO", "N");
            }
        }

        private void frmLogin_Load(object sender, EventArgs e)
        {
            String iniFilePath = Application.StartupPath + "\\MidaRen.ini";
            ApiPub.iniFie ini = new ApiPub.iniFie();
            ini.ls_iniFileFullPath = iniFilePath;
            if (frmMain.p_iDebug > 0) { ApiPub.Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "frmLogin_Load "); }
            // The account comes back even when no password was remembered.
            txtMemberCode.Text = ini.Read("WEBDATA", "USER", "");
            if (ini.Read("WEBDATA", "REMBER", "") == "Y")
            {
                chkRemberPass.Checked = true;
            }
            if (ini.Read("WEBDATA", "AUTO", "") == "Y")
            {
                chkAutoLogin.Checked = true;
            }
            if (ini.Read("WEBDATA", "USERFIX", "") == "Y")
            {
                // Setting Checked here raises chkUserFix_CheckedChanged, which writes USERFIX=Y
                // again and disables the box.
                txtMemberCode.Enabled = false;
                chkUserFix.Checked = true;
                chkUserFix.Visible = true;
            }
            
            if (frmMain.p_iDebug > 0) { ApiPub.Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "frmLogin_Load 5"); }
            // The registration prompt appears only when no account was saved.
            if (txtMemberCode.Text == "")
            {
                lblRegRemark.Visible = true;
                linklblRegistry.Visible = true;
            }
            if (chkRemberPass.Checked || chkAutoLogin.Checked)
            {
                string sSavedPass = ini.Read("WEBDATA", "PASS", "");
                txtPass.Text = ApiPub.EncryptAndDecrypt.DecryptDES(sSavedPass, LoginDesKey);
                // Auto login calls the click handler directly with null arguments, which it never
                // reads. A successful login closes this form before the user sees it.
                if (chkAutoLogin.Checked && !fmMain.bLogin)
                {
                    btnLogin_Click(null, null);
                }
            }
            if (frmMain.p_iDebug > 0) { ApiPub.Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "frmLogin_Load End"); }
        }

        /// <summary>
        /// Shared by both links; the sender decides whether the password-retrieval page or the
        /// registration page opens in a modal browser window.
        /// </summary>
        private void linkLblPassword_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ChromiumWebBrowser chrome1 = null;
            if (sender == this.linkLblPassword)
            {
                // A reference comparison, so any sender other than the password link, including
                // the registration link, takes the registration branch.
                chrome1 = new ChromiumWebBrowser("http://www.partsportal.example/register/supplyHtml/retrieve.html");
            }
            else
            {
                chrome1 = new ChromiumWebBrowser("https://www.partsportal.example/user/register");
            }
            
            frmWindowOpenCompanyMessage form = new frmWindowOpenCompanyMessage(null)
            {
                Controls = { chrome1 }
            };
            // The browser fills the dialog and is also handed to it through WebBrowser_Popup.
            chrome1.Dock = DockStyle.Fill;
            form.WebBrowser_Popup = chrome1;
            form.ShowDialog();
        }

        /// <summary>
        /// Nothing runs here. The button's designer DialogResult of Abort closes the form when it
        /// is shown with ShowDialog.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {

        }

        private void frmLogin_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview lets the form see Alt+F before the focused control does. The combination
            // reveals and enables the account-lock checkbox, which is otherwise hidden.
            if ((ModifierKeys & Keys.Alt) == Keys.Alt && (e.KeyCode) == Keys.F)
            {
                this.chkUserFix.Enabled = true;
                this.chkUserFix.Visible = true;
            }
        }

        /// <summary>
        /// Locks or unlocks the account box and stores the choice as USERFIX, which Load reads to
        /// lock it again on the next start.
        /// </summary>
        private void chkUserFix_CheckedChanged(object sender, EventArgs e)
        {
            String iniFilePath = Application.StartupPath + "\\MidaRen.ini";
            ApiPub.iniFie ini = new ApiPub.iniFie();
            ini.ls_iniFileFullPath = iniFilePath;
            if (chkUserFix.Checked)
            {
                txtMemberCode.Enabled = false;
                ini.Write("WEBDATA", "USERFIX", "Y");
            }
            else
            {
                txtMemberCode.Enabled = true;
                ini.Write("WEBDATA", "USERFIX", "N");
            }
        }
    }
}
