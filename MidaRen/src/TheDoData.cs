/*
 * Keeps the client's session settings and runs its background work against the local database, the
 * web API and the MidaRen.ini configuration. UpdateDB migrates the local a_ware_supplier schema,
 * while CheckNeedUpdate, BeginUpdateDownWebTool, CheckNeedAdminRun and CheckNetframework serve
 * startup checks and tool downloads. ThreadUploadExcel, ThreadUploadData and GetMessage store a
 * progress bar in TheThreadPBar and start a worker thread that fetches the message count or
 * uploads spreadsheet or database rows; the workers report back through fmMain. UploadWareFromData
 * sends changed rows in batches of five through WareUploadJson, which marks each accepted batch so
 * the same rows are not selected again. The Set* helpers let worker threads change controls by
 * marshalling the call onto the form's UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using ApiPub;
using DalneTro;
using System.Web;
using System.Threading;

 
using System.ServiceProcess;
using System.Diagnostics;
using Microsoft.Win32;
using CefSharp;
using CefSharp.WinForms;

namespace MidaRen
{
	/// <summary>
	/// One instance holds session state that is read both by the UI thread and by the worker
	/// threads started from ThreadUploadExcel, ThreadUploadData and GetMessage.
	/// </summary>
	public class TheDoData
	{
		/// <summary>
		/// Base address of the web API; every endpoint path used below is appended directly to it,
		/// so it has to end with a slash.
		/// </summary>
		public string WebUrl = "http://api.wellevo.example/";
        /// <summary>
        /// Session token sent as the token parameter of the getMsgCount request.
        /// </summary>
        public string Token = "";
        public string hpsign = "";

        public string Socket_Token = "";

        /// <summary>
        /// Index 7 of ZoomLevel holds 100, so the starting value 7 points at the 100 entry of the
        /// table below.
        /// </summary>
        public int OldZoomLevel = 7;
        public int NowZoomLevel = 7;
		/// <summary>
		/// Seventeen percentage steps in ascending order, from 25 to 500.
		/// </summary>
		public int[] ZoomLevel = new int[] {25,33,50,67,75,80,90,100,110,125,150,175,200,250,300,400,500 };
		
		public string logintime;
		
		public string companyname;
		public string password;
		/// <summary>
		/// Sent as member_id to getMsgCount; stays 0 until the caller sets it.
		/// </summary>
		public int company_id = 0;
		public string person;
		public string address;
		
		/// <summary>
		/// Connection handed to the external DLL's UpdateSupplierlId by RunTransferData.
		/// </summary>
		public DBConnect DBCThread;
        /// <summary>
        /// Connection the message worker uses to read cya_message.
        /// </summary>
        public DBConnect DBCThreadMessage;
		/// <summary>
		/// Main form whose upload button, message timer and GetMessageEnd method the workers use
		/// from their own threads.
		/// </summary>
		public frmMain fmMain;

        /// <summary>
        /// File name, relative to the startup folder, of the DLL that RunTransferData loads; an
        /// empty value turns the transfer off.
        /// </summary>
        public string SoftWareDll = "";
        public string softtype = "";
        ProgressBar ThePBarMain;

        /// <summary>
        /// Progress bar of the most recently started worker; each starter sets it before calling
        /// Start, and the worker reads it from this shared field.
        /// </summary>
        ProgressBar TheThreadPBar;

        public string today = "";
        public string Message_newest_time = "";

        public bool bOpenUploadForm = false;

        /// <summary>
        /// Values above 0 turn on diagnostic lines in exception.log for the message methods.
        /// </summary>
        public int p_iDebug = 0;

        /// <summary>
        /// These callback shapes match the Set* helpers below, so a helper can pass itself to
        /// Invoke and run again on the UI thread.
        /// </summary>
        private delegate void SetObjectTextCallback(object sender, string value);
        private delegate void SetObjectVisibleCallback(object sender, bool value);
        private delegate void SetEnabledCallback(object sender, bool value);
        private delegate void SetForeColorCallback(object sender, Color value);

        private delegate void SetUpdateEndCallback(object sender, int value);
        private delegate void SetValueCallback(ProgressBar PBar, int value);
        private delegate void SetMaxCallback(ProgressBar PBar, int value);

        private delegate void SetVisibleCallback(ProgressBar PBar, bool value);

        private delegate void DownDataEnd();

        public TheDoData()
        {
            SoftWareDll = "";
            Message_newest_time = "";
            bOpenUploadForm = false;
            p_iDebug = 0;
        }

		

        /// <summary>
        /// Brings the local a_ware_supplier schema and its side tables up to date, one additive
        /// step per missing column. Because each step is keyed on a column being absent, a run on
        /// an up-to-date database only trims find_history and removes area.txt.
        /// </summary>
        public void UpdateDB(DBConnect DBC,int iDebug)
        {
            string strSql = "";
            MyDataControl.MyUpdateCommand UpdateCmd = new MyDataControl.MyUpdateCommand(DBC);
            if (iDebug > 0)
            {
                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "Main.UpdateDB Select");  
            }
            // The where clause only serves to fetch the column list. Every check below tests this
            // one snapshot, which is taken before any change made in this method.
            MyDataTable t1 = MyDataControl.GetRecordSet(DBC, "select * from a_ware_supplier where ware_code=''", "");
            if (iDebug > 0)
            {
                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "Main.UpdateDB Select OK");  
            }
            //ID逐渐转换
            if (t1.Data.Columns.Contains("id")) //ID主键
            {
                UpdateCmd.SetCommandText("drop table a_ware_supplier");
                UpdateCmd.Update();
                strSql = @"create table a_ware_supplier(local_id varchar(255) NOT NULL,ware_code varchar(255),
                                ware_name varchar(255),car_desc varchar(255),brand varchar(255),
                                quality varchar(255),quote_price float,supplier_code varchar(255),
                                ware_unit varchar(100),
                                virtual_stock int,local_price1 float,local_price2 float,local_price3 float,
                                upload_virtual_stock int,
                                edited int,
                                PRIMARY KEY (local_id))
                                ";
                UpdateCmd.SetCommandText(strSql);
                UpdateCmd.Update();
            }
            // uptime and modtime are added in one statement, and the key/value table wellevo_sql
            // is created in the same step, so a database that has uptime is assumed to have both.
            if (!t1.Data.Columns.Contains("uptime"))
            {
                strSql = "alter table a_ware_supplier add" +
                           "  modtime varchar(50)," +
                           " uptime varchar(50) ";
                UpdateCmd.SetCommandText(strSql);
                UpdateCmd.Update();

                strSql = "create table wellevo_sql(fieldname varchar(50) not null,fieldvalue varchar(255) not null,primary key(fieldname))";
                UpdateCmd.SetCommandText(strSql);
                UpdateCmd.Update();
            }

            // Without findhis the history table does not exist yet, so it is created here;
            // otherwise the else branch trims it.
            if (!t1.Data.Columns.Contains("findhis"))
            {
                strSql = "alter table a_ware_supplier add" +
                           "  findhis int ";
                UpdateCmd.SetCommandText(strSql);
                UpdateCmd.Update();

                strSql = "create table find_history(findcode varchar(255) not null,findtime varchar(50),primary key(findcode))";
                UpdateCmd.SetCommandText(strSql);
                UpdateCmd.Update();
            }
            else
            {
                // Ordered newest first, so row index 50 is the 51st most recent search.
                MyDataTable tFind = MyDataControl.GetRecordSet(DBC, "select * from find_history order by findtime desc", "");
                // Keeps the 50 newest searches. With 60 rows, the findtime at index 50 is read and
                // every row at or before that time is deleted, which removes indices 50 to 59 plus
                // any row above index 50 that shares the same timestamp.
                if (tFind.Data.Rows.Count > 50 )
                {
                    string findtime = MyDataControl.GetFieldValue(tFind, 50, "findtime");
                    strSql = "delete from find_history where findtime<='" + (findtime ?? "").Replace("'", "''") + "'";
                    UpdateCmd.SetCommandText(strSql);
                    UpdateCmd.Update();
                }
            }

            // area.txt in the program folder is used once: it is read only when the area column is
            // missing, but deleted at the end of every run.
            string newAreaFile = Comm.GetThisPath() + "\\area.txt";
            if (!t1.Data.Columns.Contains("area") )
            {
                strSql = "create table area(area_id int not null,area_name varchar(100),parent_id int,initial varchar(2),spell varchar(100),is_hot int,index_show int,ilevel int,zip varchar(10),lnk_id int,order_no float,primary key(area_id))";
                UpdateCmd.SetCommandText(strSql);
                UpdateCmd.Update();

                //插入数据
                string line = "";
                // If area.txt is absent, the StreamReader constructor throws
                // FileNotFoundException, and the later steps of this method do not run.
                StreamReader sr = new StreamReader(newAreaFile);
                while ((line = sr.ReadLine()) != null)
                {
                    string[] strtmp = line.Split('\t');
                    // Only lines with exactly ten tab-separated fields are imported; every other
                    // line is skipped without notice.
                    if (strtmp.Length == 10)
                    {
                        // Fields 0 to 9 fill area_id through lnk_id in column order, and field 0
                        // is repeated as order_no, so a line starting with 7 gets area_id 7 and
                        // order_no 7. Text columns (area_name, initial, spell, zip) are quoted
                        // with doubled apostrophes; numeric fields go in exactly as written.
                        strSql = "insert into area values("
                            + strtmp[0] + ",'"
                            + strtmp[1].Replace("'", "''") + "',"
                            + strtmp[2] + ",'"
                            + strtmp[3].Replace("'", "''") + "','"
                            + strtmp[4].Replace("'", "''") + "',"
                            + strtmp[5] + ","
                            + strtmp[6] + ","
                            + strtmp[7] + ",'"
                            + strtmp[8].Replace("'", "''") + "',"
                            + strtmp[9] + ","
                            + strtmp[0] + ")";
                        UpdateCmd.SetCommandText(strSql);
                        UpdateCmd.Update();
                    }
                }
                sr.Close();

                //修改商品表
                strSql = "alter table a_ware_supplier add" +
                           "  area int ";
                UpdateCmd.SetCommandText(strSql);
                UpdateCmd.Update();
            }

            // common_code is the last column upgrade; UploadWareFromData reads it into each
            // uploaded row.
            if (!t1.Data.Columns.Contains("common_code"))
            {
                //修改商品表
                strSql = "alter table a_ware_supplier add" +
                           "  common_code varchar(255) ";
                UpdateCmd.SetCommandText(strSql);
                UpdateCmd.Update();
            }

            if (File.Exists(newAreaFile))
            {
                File.Delete(newAreaFile);
            }
        }

        /// <summary>
        /// Returns 1 when the local update tool, or this program compared with that tool, is out of
        /// date. It returns 0 otherwise, including on network, JSON or version-parsing errors,
        /// which the catch block logs.
        /// </summary>
        public static int CheckNeedUpdate(string weburl, string SoftVersion, int iDebug)
        {
            int ret = 0;
            try
            {
                if (iDebug > 0)
                {
                    Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "CheckNeedUpdate:Begin Post " + weburl);
                }
                string msg;
                // Unlike BeginUpdateDownWebTool, this request adds status=1; entries whose status
                // is "-1" are still skipped in the loop below.
                string jsonString = HTTP.Post(weburl + "index/client/versionlist?type=1&status=1", 20, "", true, "utf-8", out msg);
                if (jsonString == "" || msg != "")
                {
                    Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "CheckNeedUpdate jsonString=" + jsonString + "\r\n" + msg);
                    return 0;
                }

                DataRec.softversion_down sd = JSONHelper.Deserialize<DataRec.softversion_down>(jsonString);
                if (iDebug > 0)
                {
                    Comm.WriteFile(Application.StartupPath + "\\exception.log", true,
                        "softversion_down ok sd.error=" + sd.error.ToString() );
                }
                if (sd.error == 0)
                {
                    string LocalOldFullPath = "";
                    string SoftType = "";
                    // SoftType is the text before the last colon, lower-cased: "Pro:3.1" gives
                    // "pro". Without a colon it stays empty.
                    if (SoftVersion.IndexOf(':') >= 0)
                    {
                        SoftType = SoftVersion.Substring(0, SoftVersion.LastIndexOf(':') ).ToLower();
                    }
                    for (int i = 0; i < sd.data.Count; i++)
                    {
                        if (sd.data[i].status != "-1")
                        {
                            LocalOldFullPath = Application.StartupPath + "\\" + sd.data[i].filename;
                            // Only entries whose file name contains the update tool's name, and
                            // whose file already sits beside the executable, are considered.
                            if (File.Exists(LocalOldFullPath)
                                && sd.data[i].filename.ToLower().IndexOf("midarenupdatetool.exe") >= 0
                                )
                            {
                                string WebVersion = sd.data[i].version;
                                string WebTypes = "";
                                if (sd.data[i].version.IndexOf('|') >= 0)
                                {
                                    WebVersion = sd.data[i].version.Substring(0, sd.data[i].version.LastIndexOf('|'));
                                    WebTypes = sd.data[i].version.Substring(sd.data[i].version.LastIndexOf('|') + 1).ToLower();
                                }
                                string LocalVersion = Comm.GetFileVersion(LocalOldFullPath);
                                // new Version throws on a malformed string; the catch block then
                                // makes the method return 0. An empty local version skips this
                                // comparison.
                                if (LocalVersion != "" && new Version(LocalVersion) < new Version(WebVersion))
                                {
                                    // A leftover .bak copy of the tool is removed whenever the
                                    // server version is newer, even when the type filter below
                                    // then rejects the entry.
                                    if (File.Exists(LocalOldFullPath + ".bak"))
                                    {
                                        File.Delete(LocalOldFullPath + ".bak");
                                    }
                                    // Type filter: with WebTypes "pro,lite" and SoftType "pro",
                                    // the update applies. An empty SoftType never matches a
                                    // non-empty list.
                                    if (WebTypes == "" || (SoftType != "" && WebTypes.IndexOf(SoftType) >= 0))
                                    {
                                        if (iDebug > 0)
                                        {
                                            Comm.WriteFile(Application.StartupPath + "\\exception.log", true,
                                                "WebSoftVersion:" + WebVersion + " WebSoftTypes:" + WebTypes + " LocalVersion:" + LocalVersion + " LocalSoftType:" + SoftType);
                                        }
                                        ret = 1;
                                        return ret;
                                    }
                                }

                                if (ret == 0 && sd.data[i].filename.ToLower().IndexOf("midarenupdatetool.exe") == 0)
                                {
                                    LocalOldFullPath = Application.ExecutablePath;
                                    string myLocalVersion = Comm.GetFileVersion(LocalOldFullPath);
                                    if (myLocalVersion != "" && new Version(myLocalVersion) < new Version(LocalVersion))
                                    {
                                        if (iDebug > 0)
                                        {
                                            Comm.WriteFile(Application.StartupPath + "\\exception.log", true,
                                                "1WebSoftVersion:" + WebVersion + " WebSoftTypes:" + WebTypes + " LocalVersion:" + LocalVersion + " LocalSoftType:" + SoftType);
                                        }
                                        ret = 1;
                                        return ret;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "sd.error=" + sd.error.ToString() + " msg=" + sd.msg);  
                }
            }
            catch (Exception ee)
            {
                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "Except:" + ee.Message);  
            }

            return ret;
        }

        /// <summary>
        /// Downloads webdatatool.exe from the version list into the startup folder and replaces the
        /// existing copy. Returns 0 when the list request fails and -1 when a download fails;
        /// otherwise it returns 1, also when no entry matches or the server reports an error.
        /// </summary>
        public int BeginUpdateDownWebTool(ProgressBar PBar)
        {
            //获取下载地址
            string msg;
            string jsonString = HTTP.Post(WebUrl + "index/client/versionlist?type=1", 20, "", true, "utf-8", out msg);
            if (jsonString == "" || msg != "")
            {
                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "Update jsonString=" + jsonString + "\r\n" + msg);
                return 0;
            }

            DataRec.softversion_down sd = JSONHelper.Deserialize<DataRec.softversion_down>(jsonString);
            if (sd.error == 0)
            {
                for (int i = 0; i < sd.data.Count; i++)
                {
                    if (sd.data[i].status != "-1" )
                    {
                        // Exact, case-insensitive file-name match, unlike the substring test in
                        // CheckNeedUpdate.
                        if (sd.data[i].filename.ToLower() == "webdatatool.exe")
                        {
                            string LocalOldFullPath = Application.StartupPath + "\\" + sd.data[i].filename;
                            // The file is fetched under a .new name, so the current copy is
                            // replaced only after DownRemoteFile reports success. A stale .new
                            // left by an earlier attempt is removed first.
                            if (File.Exists(LocalOldFullPath + ".new"))
                            {
                                File.Delete(LocalOldFullPath + ".new");
                            }

                            if (HTTP.DownRemoteFile(PBar, sd.data[i].url, 0, LocalOldFullPath + ".new") < 0)
                            {
                                MessageBox.Show("下载失败！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return -1;
                            }

                            // Delete comes before Move because File.Move fails when the
                            // destination already exists.
                            if (File.Exists(LocalOldFullPath))
                            {
                                File.Delete(LocalOldFullPath);
                            }
                            File.Move(LocalOldFullPath + ".new", LocalOldFullPath);
                        }
                    }
                }
            }
            return 1;
        }

        private void SetUpdateEndValue(frmMain fmMain, int value)
        {
        }

        //设置进度条
        public static void SetProcessBarValue(ProgressBar PBar, int value)
        {
            if (PBar == null)
            {
                return;
            }
            if (PBar.Maximum <= value)
            {
                return;
            }
            // Invoke is synchronous: the calling worker waits until the UI thread has applied the
            // value.
            if (PBar.FindForm().InvokeRequired == true)
            {
                //调用自己
                SetValueCallback d = new SetValueCallback(SetProcessBarValue);
                PBar.FindForm().Invoke(d, new object[] { PBar, value });
            }
            else
            {
                PBar.Value = value;
            }
        }

        /// <summary>
        /// Same marshalling as SetProcessBarValue, but without a range check.
        /// </summary>
        public static void SetProcessBarMax(ProgressBar PBar, int value)
        {
            if (PBar == null)
            {
                return;
            }
            if (PBar.FindForm().InvokeRequired == true)
            {
                //调用自己
                SetMaxCallback d = new SetMaxCallback(SetProcessBarMax);
                PBar.FindForm().Invoke(d, new object[] { PBar, value });
            }
            else
            {
                PBar.Maximum = value;
            }
        }

        public static void SetProcessBarVisible(ProgressBar PBar, bool value)
        {
            if (PBar == null)
            {
                return;
            }
            if (PBar.FindForm().InvokeRequired == true)
            {
                //调用自己
                SetVisibleCallback d = new SetVisibleCallback(SetProcessBarVisible);
                PBar.FindForm().Invoke(d, new object[] { PBar, value });
            }
            else
            {
                PBar.Visible = value;
            }
        }

        /// <summary>
        /// sender must be a Control, or the cast throws InvalidCastException. The call is
        /// marshalled through the control's form and blocks until the UI thread has applied it; the
        /// three helpers below follow the same pattern.
        /// </summary>
        public void SetObjectText(object sender, string value)
        {
            if (((Control)sender).InvokeRequired == true)
            {
                SetObjectTextCallback d = new SetObjectTextCallback(SetObjectText);
                ((Control)sender).FindForm().Invoke(d, new object[] { sender, value });
            }
            else
            {
                ((Control)sender).Text = value;
            }
        }

        public void SetObjectVisible(object sender, bool value)
        {
            if (((Control)sender).InvokeRequired == true)
            {
                SetObjectVisibleCallback d = new SetObjectVisibleCallback(SetObjectVisible);
                ((Control)sender).FindForm().Invoke(d, new object[] { sender , value });
            }
            else
            {
                ((Control)sender).Visible = value;
            }
        }

        /// <summary>
        /// Workers use this to re-enable btnUpload when they finish.
        /// </summary>
        public void SetObjectEnabled(object sender, bool value)
        {
            if (((Control)sender).InvokeRequired == true)
            {
                SetEnabledCallback d = new SetEnabledCallback(SetObjectEnabled);
                ((Control)sender).FindForm().Invoke(d, new object[] { sender, value });
            }
            else
            {
                ((Control)sender).Enabled = value;
            }
        }

        public void SetObjectForeColor(object sender, Color value)
        {
            if (((Control)sender).InvokeRequired == true)
            {
                SetForeColorCallback d = new SetForeColorCallback(SetObjectForeColor);
                ((Control)sender).FindForm().Invoke(d, new object[] { sender, value });
            }
            else
            {
                ((Control)sender).ForeColor = value;
            }
        }

        
		/// <summary>
		/// Asks the server how many messages are pending for company_id and returns that count. It
		/// returns 0 when there are none, -1 when the request fails (msg then holds the transport
		/// error) and -12 when the server answers with an error code (msg then holds its message).
		/// </summary>
		public int thread_GetMessage(ref string msg,ref string newest_time,ref int msgType)
        {
            if (p_iDebug > 0)
            {
                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "thread_GetMessage.....");  
            }
            string strSql;
            strSql = "select max(id) as mid from cya_message";
            MyDataTable t = MyDataControl.GetRecordSet(DBCThreadMessage, strSql,"");
            int MaxID = Comm.StrToInt(t.Data.Rows[0][0].ToString());
            
            string postData = "member_id=" + this.company_id + "&token=" + Token;  
            string jsonString = HTTP.HttpGetWebResponse(WebUrl+"member/message/getMsgCount", 20, postData, "utf-8", out msg);
            if (jsonString == "" || msg != "")
            {
                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "jsonString=" + jsonString + "\r\n" + msg);  
                return -1;
            }

            DataRec.message_down sd = JSONHelper.Deserialize<DataRec.message_down>(jsonString);
            // After a successful request, newest_time is cleared before the result is examined, so
            // the caller never keeps a value from an earlier call. msgType is set only when
            // messages exist.
            newest_time = "";
            
            if (sd.code == 0)
            {
                if (sd.data.count.ToString() == "0")
                {
                    return 0;
                }
                newest_time = sd.data.newest_time.ToString();
                msgType = Comm.StrToInt(Comm.ToString(sd.data.msgType));
                // For a count of 3, msg becomes the prompt about 3 unhandled messages, and 3 is
                // returned.
                msg = "您有" + sd.data.count.ToString() + "条未处理的消息";
                return Comm.StrToInt(sd.data.count.ToString());
            }
            else
            {
                msg = sd.message;
                return -12;
            }
        }

		/// <summary>
		/// Worker body for ThreadUploadData. It builds a second data object from the DalneTro
		/// namespace, gives it the company name and the decrypted hpsign from MidaRen.ini, connects
		/// and uploads.
		/// </summary>
		private void thread_UploadData()
        {
            DalneTro.TheDoData hData = new DalneTro.TheDoData();
            hData.companyname = companyname;
            iniFie iniFileConfig = new iniFie();
            string sAppIniFile = Application.StartupPath + "\\MidaRen.ini";
            iniFileConfig.ls_iniFileFullPath = sAppIniFile;
            // The stored hpsign is DES-encrypted; an empty value is passed on as empty without
            // being decrypted.
            hData.hpsign = iniFileConfig.Read("WEBDATA", "hpsign", "");
            if (hData.hpsign != "")
            {
                hData.hpsign = EncryptAndDecrypt.DecryptDES(hData.hpsign, "<PW_KEY>");
            }
            string msg = "";
            int iConnect = hData.ConnectDataBase(ref msg);
            // On a failed connection, the button and timer tag are restored just as after an
            // upload, so the UI is not left disabled.
            if (iConnect < 0)
            {
                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "thread_GetMessage.ConnectDataBase<0" + iConnect.ToString() + msg);
                SetObjectEnabled(fmMain.btnUpload, true);
                fmMain.timerMessage.Tag = "0";
                return;
            }
            hData.UploadData(20);
            SetObjectEnabled(fmMain.btnUpload, true);
            fmMain.timerMessage.Tag = "0";
        }

        //上传Excel的商品数据
        private void thread_UploadExcel()
        {
            iniFie iniFileConfig = new iniFie();
            string sAppIniFile = Application.StartupPath + "\\MidaRen.ini";
            iniFileConfig.ls_iniFileFullPath = sAppIniFile;
            string UploadWare = iniFileConfig.Read("WEBDATA", "UPLOADWARE", "");
            if (UploadWare != "1")
            {
                SetObjectEnabled(fmMain.btnUpload, true);
                fmMain.timerMessage.Tag = "0";
                return;
            }

            // A missing UploadPrice setting becomes "Y", which makes UploadWareFromData send
            // prices.
            if (iniFileConfig.Read("WEBDATA", "UploadPrice", "") == "")
            {
                iniFileConfig.Write("WEBDATA", "UploadPrice", "Y");
            }

            int iDebug = Comm.StrToInt(iniFileConfig.Read("WEBDATA", "DEBUG", "0"));
            
            
            int iCount = 0;
            string strFile = iniFileConfig.Read("ExcelData", "ExcelFile", "");
            // ExcelFile may name a file or a folder. A path that names a spreadsheet is cut back
            // to its folder, so "D:\in\wares.xlsx" becomes "D:\in". A value with no separator
            // after its first character skips the whole scan.
            if (strFile.LastIndexOf(Path.DirectorySeparatorChar) > 0)
            {
                if (strFile.ToLower().IndexOf(".xls") > 0 || strFile.ToLower().IndexOf(".xlsx") > 0 || strFile.ToLower().IndexOf(".csv") > 0)
                {
                    strFile = strFile.Substring(0, strFile.LastIndexOf(Path.DirectorySeparatorChar));
                }

                string LastWriteTimeOld = iniFileConfig.Read("ExcelData", "LastWriteTime", "");
                if (iDebug > 0)
                {
                    Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "thread_UploadExcel.Directory:" + strFile);
                }
                if (Directory.Exists(strFile))
                {
                    // Every spreadsheet in the folder is handled, not only the configured file;
                    // strFile is reused to hold the current file.
                    string[] files = System.IO.Directory.GetFiles(strFile);
                    for (int i = 0; i < files.Length; i++)
                    {
                        if (files[i].ToLower().IndexOf(".xls") > 0 || files[i].ToLower().IndexOf(".xlsx") > 0 || files[i].ToLower().IndexOf(".csv") > 0)
                        {
                            strFile = files[i];
                            FileInfo xlsx = new FileInfo(files[i]);
                            string LastWriteTimeNew = xlsx.LastWriteTime.ToString();
                            //如果文件时间不同
                            if (iniFileConfig.Read("ExcelData", "LastWriteTime", "") != LastWriteTimeNew)
                            {
                                string msg = "";
                                if (iDebug > 0)
                                {
                                    Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "thread_UploadExcel.GetExcelData:" + strFile);
                                }
                                DataTable tGrid = frmUploadExcelFirst.GetExcelData(strFile, ref msg);

                                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "开始上传");
                                iCount = frmUploadExcelFirst.UploadWareFromExcel(this, tGrid, TheThreadPBar);
                                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "上传 " + iCount + " 条");

                                // Only a non-negative count records the timestamp and removes the
                                // file; after a failure the file stays for the next run.
                                if (iCount >= 0)
                                {
                                    iniFileConfig.Write("ExcelData", "LastWriteTime", LastWriteTimeNew);
                                    try
                                    {
                                        File.Delete(strFile);
                                    }
                                    catch (Exception ee)
                                    {
                                        Comm.WriteFile(Application.StartupPath + "\\exception.log", true, ee.Message);  
                                    }
                                }
                                else
                                {
                                    Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "UploadWare:iRet=" + iCount.ToString());  
                                }
                            }
                            else
                            {
                                // Unchanged timestamp: the file is treated as already uploaded and
                                // is simply deleted.
                                try
                                {
                                    File.Delete(strFile);
                                }
                                catch (Exception ee)
                                {
                                    Comm.WriteFile(Application.StartupPath + "\\exception.log", true, ee.Message);  
                                }
                            }
                        }
                    }
                }
            }
            // Restores the upload button and the timer tag on every path that reaches the end,
            // including when the folder does not exist.
            SetObjectEnabled(fmMain.btnUpload, true);
            fmMain.timerMessage.Tag = "0";
        }

        /// <summary>
        /// Returns 0 at once without setting msg; the results show up only through what the worker
        /// does to fmMain.
        /// </summary>
        public int ThreadUploadExcel(ProgressBar PBar, ref string msg)
        {
            TheThreadPBar = PBar;
            Thread t = new Thread(new ThreadStart(thread_UploadExcel));
            t.Start();
            return 0;
        }

        /// <summary>
        /// Same pattern as ThreadUploadExcel; the upload worker does not read the stored progress
        /// bar.
        /// </summary>
        public int ThreadUploadData(ProgressBar PBar, ref string msg)
        {
            TheThreadPBar = PBar;
            Thread t = new Thread(new ThreadStart(thread_UploadData));
            t.Start();
            return 0;
        }

        /// <summary>
        /// Worker body for GetMessage. Unless DATABASE/NO_GETMESSAGE is "Y", it fetches the message
        /// count, hides the progress bar and hands the results to fmMain.
        /// </summary>
        private void thread_GetMessage()
        {
            string msg = "";
            int msgCount = 0;
            string msgTime = "";
            iniFie iniFileConfig = new iniFie();
            string sAppIniFile = Application.StartupPath + "\\MidaRen.ini";
            iniFileConfig.ls_iniFileFullPath = sAppIniFile;
            
            int iCount = 0;
            int CountAll = 0;

            if (p_iDebug > 0)
            {
                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "thread_GetMessage()");  
            }
            // With NO_GETMESSAGE set, the worker returns before GetMessageEnd, so the main form
            // receives no result for this run.
            if (iniFileConfig.Read("DATABASE", "NO_GETMESSAGE", "") != "Y")
            {
                iCount = thread_GetMessage(ref msg, ref msgTime, ref msgCount);
            }
            else
            {
                return;
            }
            
            CountAll = iCount;

            // The bar is hidden even when the request failed.
            SetProcessBarVisible(TheThreadPBar, false);

            string UploadExcel = "";

            if (!bOpenUploadForm && CountAll >= 0)
            {
                UploadExcel = iniFileConfig.Read("WEBDATA", "UPLOADWARE", "");
            }

            if (p_iDebug > 0)
            {
                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "thread_GetMessage.GetMessageEnd()"); 
            }
            // Runs on this worker thread, not the UI thread. iCount is passed twice, followed by
            // msg, the newest time and the message type that was read into msgCount.
            fmMain.GetMessageEnd(iCount, CountAll, 0, msg, msgTime, msgCount);
            if (p_iDebug > 0)
            {
                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "thread_GetMessage() END");  
            }
        }

		/// <summary>
		/// Starts the message worker and returns 0 immediately; msg is not touched here.
		/// </summary>
		public int GetMessage(ProgressBar PBar,ref string msg)
        {
            TheThreadPBar = PBar;
            Thread t = new Thread(new ThreadStart(thread_GetMessage));
            t.Start();
            return 0;
        }

        /// <summary>
        /// Loads FileName from the startup folder, creates an instance of its xWebData.WebData type
        /// into obj, and returns the named public method. It returns null for an empty name, a
        /// missing file or no such method; a missing type makes Activator.CreateInstance throw
        /// ArgumentNullException.
        /// </summary>
        public MethodInfo GetDllMethod(string FileName, string strMethod,ref object obj)
        {
            if (FileName == "")
            {
                return null;
            }
            string fullFileName = Application.StartupPath + "\\" + FileName;
            if (!File.Exists(fullFileName))
            {
                return null;
            }

            Type type = Assembly.LoadFile(fullFileName).GetType("xWebData.WebData");
            obj = Activator.CreateInstance(type);
            return type.GetMethod(strMethod);
        }

        /// <summary>
        /// Posts one batch of ware JSON. Returns 1 on success, -11 on a transport failure, or -12
        /// when the server returns a non-zero code, in which case no rows are marked.
        /// </summary>
        public static int WareUploadJson(string WebUrl, DBConnect SoftDBC,  DBConnect DBCThread, string upJsonString, string LocalIDS, string softtype)
        {
            string msg;
            string jsonString = HTTP.Post(WebUrl + "ware/modify/upload", 60, upJsonString, true, "utf-8", out msg);
            if (jsonString == "" || msg != "")
            {
                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "msg=" + msg);
                return -11;
            }

            DataRec.message_down sd = JSONHelper.Deserialize<DataRec.message_down>(jsonString);
            if (sd.code == 0)
            {
                MyDataControl.MyUpdateCommand UpdateCmd = new MyDataControl.MyUpdateCommand(DBCThread);
                string ctime = DateTime.Now.ToString("yyyy-MM-dd") + " " + DateTime.Now.ToString("HH:mm:ss");
                // LocalIDS arrives as "'a','b'," with a trailing comma, which Remove strips to
                // "'a','b'"; an empty string would make Remove throw. Copying virtual_stock into
                // upload_virtual_stock and clearing edited is what keeps these rows out of the
                // next upload selection.
                UpdateCmd.SetCommandText("update a_ware_supplier set upload_virtual_stock=virtual_stock,edited=0,uptime='" + ctime + "' where local_id in (" + LocalIDS.Remove(LocalIDS.Length - 1, 1) + ")");
                UpdateCmd.Update();
                // Only for the default software type, and only when a second connection is
                // supplied, is the source program's own table stamped as well.
                if (softtype == "" && SoftDBC != null )
                {
                    //XYY更新主软件数据
                    MyDataControl.MyUpdateCommand UpdateCmdSoft = new MyDataControl.MyUpdateCommand(SoftDBC);
                    UpdateCmdSoft.SetCommandText("update wellevo_ware_supplier set uptime=modtime where local_id in (" + LocalIDS.Remove(LocalIDS.Length - 1, 1) + ")");
                    UpdateCmdSoft.Update();
                }
            }
            else
            {
                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "code=" + sd.code.ToString() + " message=" + sd.message);
                return -12;
            }
            return 1;
        }

        /// <summary>
        /// 下架所有商品
        /// </summary>
        /// <param name="WebUrl"></param>
        /// <param name="hpsign"></param>
        /// <returns></returns>
        public static int DownAll(string WebUrl, string hpsign)
        {
            // Returns 1 on success, -21 when the request fails and -22 when the server reports an
            // error; hpsign is sent exactly as given.
            string msg;

            string postData =  "hpsign=" + hpsign;
            string jsonString = HTTP.HttpGetWebResponse(WebUrl + "ware/modify/allShelf", 60, postData, "utf-8", out msg);
            if (jsonString == "" || msg != "")
            {
                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "下架失败！msg=" + msg + "\r\n" + jsonString);
                return -21;
            }

            DataRec.message_down sd = JSONHelper.Deserialize<DataRec.message_down>(jsonString);
            if (sd.code != 0)
            {
                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "code=" + sd.code.ToString() + " message=" + sd.message);
                return -22;
            }
            return 1;
        }

        /// <summary>
        /// Uploads every locally changed row in batches of five and returns the number uploaded, or
        /// the first negative code from WareUploadJson. A row is selected while edited is 1 or its
        /// stock differs from the last uploaded stock.
        /// </summary>
        public static int UploadWareFromData(ProgressBar PBar, string WebUrl, DBConnect SoftDBC, DBConnect DBCThread, string Token, int company_id , bool bFromExcel )
        {
            string ProName = Application.StartupPath + "\\MidaRen.ini";
            iniFie iniFileCfg = new iniFie();
            iniFileCfg.ls_iniFileFullPath = ProName;
            bool bUploadPrice = false;
            int iDebug = Comm.StrToInt(iniFileCfg.Read("WEBDATA", "DEBUG", "0"));
            if (iniFileCfg.Read("WEBDATA", "UploadPrice", "") == "Y")
            {
                bUploadPrice = true;
            }
            string softtype = iniFileCfg.Read("WEBDATA", "softtype", "");

            string strSql = "select * from a_ware_supplier where edited=1 or virtual_stock<>upload_virtual_stock ";
            MyDataTable t = MyDataControl.GetRecordSet(DBCThread, strSql,"");
            
            DataRec.a_ware_supplier_up postData = new DataRec.a_ware_supplier_up();
            postData.token = Token;
            postData.member_id = company_id;

            List<DataRec.base_a_ware_supplier> newWareData = new List<DataRec.base_a_ware_supplier>();
            int UploadAllCount = 0;
            int UploadCount = 0;
            string LocalIDS = "";
            // Batch size. With 12 rows, rows 0 to 4 are sent at ii 5, rows 5 to 9 at ii 10, and
            // rows 10 and 11 after the loop; at ii 0 there is nothing to send yet.
            int pCount = 5;
            SetProcessBarMax( PBar , t.Data.Rows.Count );
            SetProcessBarVisible(PBar, true);
            for (int ii = 0; ii < t.Data.Rows.Count; ii++)
            {
                if (ii % pCount == 0)
                {
                    // Serialisation happens before Clear empties the same list that postData.data
                    // refers to, so this order must be kept.
                    if (newWareData.Count > 0)
                    {
                        postData.data = newWareData;

                        string upJsonString = JSONHelper.Serialize(postData);
                        if (iDebug == 1)
                        {
                            // Only a DEBUG value of exactly 1 logs the payload, with the token
                            // masked.
                            Comm.WriteFile(Application.StartupPath + "\\exception.log", true, string.IsNullOrEmpty(Token) ? upJsonString : upJsonString.Replace(Token, "***"));
                        }
                        int iUpload = WareUploadJson(WebUrl, SoftDBC, DBCThread, upJsonString, LocalIDS, softtype);
                        if (iUpload >= 0)
                        {
                            UploadAllCount += UploadCount;
                        }
                        else
                        {
                            // A failed batch ends the method at once: the ini timestamps are not
                            // written and the progress bar stays visible, while earlier batches
                            // remain marked as uploaded.
                            return iUpload;
                        }
                        UploadCount = 0;
                        Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "已经传" + UploadAllCount.ToString() + "条");
                    }
                    newWareData.Clear();
                    LocalIDS = "";
                }
                DataRec.base_a_ware_supplier waredata = new DataRec.base_a_ware_supplier();
                waredata.local_id = MyDataControl.GetFieldValue(t, ii, "local_id");
                waredata.supplier_code = MyDataControl.GetFieldValue(t, ii, "supplier_code");
                waredata.ware_name = MyDataControl.GetFieldValue(t, ii, "ware_name");
                waredata.quality = MyDataControl.GetFieldValue(t, ii, "quality");
                waredata.brand = MyDataControl.GetFieldValue(t, ii, "brand");
                waredata.ware_unit = MyDataControl.GetFieldValue(t, ii, "ware_unit");
                waredata.ware_code = MyDataControl.GetFieldValue(t, ii, "ware_code");
                waredata.car_desc = MyDataControl.GetFieldValue(t, ii, "car_desc");
                waredata.virtual_stock = Comm.StrToInt(MyDataControl.GetFieldValue(t, ii, "virtual_stock"));
                // Unless UploadPrice is "Y", every price is sent as 0.
                if (bUploadPrice)
                {
                    waredata.quote_price = Comm.StrToDouble(MyDataControl.GetFieldValue(t, ii, "quote_price"));
                    waredata.local_price1 = Comm.StrToDouble(MyDataControl.GetFieldValue(t, ii, "local_price1"));
                    waredata.local_price2 = Comm.StrToDouble(MyDataControl.GetFieldValue(t, ii, "local_price2"));
                    waredata.local_price3 = Comm.StrToDouble(MyDataControl.GetFieldValue(t, ii, "local_price3"));
                }
                else
                {
                    waredata.quote_price = 0;
                    waredata.local_price1 = 0;
                    waredata.local_price2 = 0;
                    waredata.local_price3 = 0;
                }
                // Every uploaded row is flagged with shelf 1.
                waredata.shelf = 1;
                waredata.common_code = MyDataControl.GetFieldValue(t, ii, "common_code");
                
                // Apostrophes are doubled because the ids end up inside the SQL in-list built by
                // WareUploadJson.
                LocalIDS += "'" + waredata.local_id.Replace("'", "''") + "',";

                newWareData.Add(waredata);

                UploadCount++;
                // Passing ii keeps the value below Maximum, which SetProcessBarValue requires for
                // the value to show.
                SetProcessBarValue(PBar, ii);
            }
            //有上传记录
            if (newWareData.Count > 0)
            {
                postData.data = newWareData;

                string upJsonString = JSONHelper.Serialize(postData);
                if (iDebug == 1)
                {
                    Comm.WriteFile(Application.StartupPath + "\\exception.log", true, string.IsNullOrEmpty(Token) ? upJsonString : upJsonString.Replace(Token, "***"));
                }
                int iUpload = WareUploadJson(WebUrl, SoftDBC, DBCThread, upJsonString, LocalIDS, softtype);
                if (iUpload >= 0)
                {
                    UploadAllCount += UploadCount;
                }
                else
                {
                    return iUpload;
                }
            }

            // Reached only when every batch succeeded, including when no rows were selected; in
            // that case uploadcount becomes 0.
            iniFileCfg.Write("WebData", "uploadtime", DateTime.Now.ToString("yyyy-MM-dd") + " " + DateTime.Now.ToString("HH:mm:ss"));
            iniFileCfg.Write("WebData", "uploadcount", UploadAllCount.ToString());

            string aNow = DateTime.Now.ToString("yyyy-MM-dd") + " " + DateTime.Now.ToString("HH:mm:ss");
            iniFileCfg.Write("WEBDATA", "AllCheckTime", aNow);

            SetProcessBarValue(PBar, 0);
            SetProcessBarVisible(PBar, false);

            return UploadAllCount;
        }

        /// <summary>
        /// Runs the transfer routine of the external program DLL. For xyy5000.dll it passes a fresh
        /// Access connection to DBC's database; any other DLL gets UpdateSupplierlId with the
        /// DBCThread field and the bar, not with DBC.
        /// </summary>
        public void RunTransferData(DBConnect DBC, ProgressBar PBar)
        {
            if (SoftWareDll == "")
            {
                return;
            }

            object obj = null;
            if (SoftWareDll.ToLower() == "xyy5000.dll")
            {
                MethodInfo mInfo = GetDllMethod(SoftWareDll, "RunTransferData", ref obj);
                // A null method (empty name, missing file or no such method) shows the warning and
                // stops.
                if (mInfo == null)
                {
                    MessageBox.Show("调用接口失败！-1", "信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                DllBase dllB = new DllBase();
                dllB.DBC = new DBConnect( DBDrivers.Access);
                dllB.DBC.Database = DBC.Database;
                object[] parameters = new object[] { dllB };
                mInfo.Invoke(obj, parameters);
            }
            else
            {
                MethodInfo mInfo = GetDllMethod(SoftWareDll, "UpdateSupplierlId", ref obj);
                if (mInfo == null)
                {
                    MessageBox.Show("调用接口失败！-1", "信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                object[] parameters = new object[] { DBCThread, PBar };
                mInfo.Invoke(obj, parameters);
            
            }
        }

        public void WriteDebug(int iDebug,string Content)
        {
            if (iDebug > 0)
            {
                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, Content);  
            }
        }

        /// <summary>
        /// Returns true when MidaRen.ini is missing, when CheckNeedUpdate reports an update, or
        /// when upload mode 2 or 3 is set but its companion service is not running; otherwise it
        /// returns false.
        /// </summary>
        public static bool CheckNeedAdminRun()
        {
            string ProName = Application.StartupPath + "\\MidaRen.ini";
            if (!File.Exists(ProName))
            {
                return true;
            }
            iniFie iniFileCfg = new iniFie();
            iniFileCfg.ls_iniFileFullPath = ProName;
             
            int iDebug = Comm.StrToInt(iniFileCfg.Read("WEBDATA", "DEBUG", "0"));
            string SoftVersion = iniFileCfg.Read("WEBDATA", "SoftVersion", "");

            //数据检测
            if (CheckNeedUpdate(iniFileCfg.Read("WEBDATA", "WEBURL", "http://api.wellevo.example/"), SoftVersion, iDebug) == 1)
            {
                return true;
            }
            
            //自动更新程序是否启动
            string UploadExcel = iniFileCfg.Read("WEBDATA", "UPLOADWARE", "");
            // Any other upload mode needs no service check.
            if (UploadExcel != "2" && UploadExcel != "3")
            {
                return false;
            }

            // The service name comes from the executable name: "MidaRenShop.exe" gives "shop" and
            // the service "DalneTroshop", while the plain program name gives "DalneTro".
            string AloneName = Path.GetFileNameWithoutExtension(Application.ExecutablePath).ToLower().Replace("midaren","");
            string hpDir = Comm.GetThisPath();

	        string ServerPath = hpDir + "\\DalneTro" + AloneName + ".exe";
	        TimeSpan waitForStop = new TimeSpan(0, 0, 10);

            string ServerName = "DalneTro" + AloneName;

            try
            {
                ServiceController[] ls_ScMain = ServiceController.GetServices();
                // Only a running service with exactly that name returns false; a stopped or
                // missing one falls through to true.
                for (int i = 0; i < ls_ScMain.Length; i++)
                {
                    if (ls_ScMain[i].ServiceName == ServerName)
                    {
                        if (ls_ScMain[i].Status.Equals(ServiceControllerStatus.Running))
                        {
                            return false;
                        }
                    }  
                }
            }
            catch (Exception ee)
            {
                // An enumeration failure is logged and shown, then treated like a missing service.
                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "CheckNeedAdminRun Error " + ee.Message);  
                MessageBox.Show(ee.Message);
            }
            return true;
        }

        ///<summary>
        ///读取netframework的版本
        ///</summary>
        private static String GetNetframeworkVersion()
        {
            String netframeworkVersion = "";
            // Reads Version from the 32-bit registry view of the .NET 4 Full setup key; the method
            // returns "" when the key or the value is missing.
            using (RegistryKey rk = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32)
                .OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\"))
            {
                if (rk != null && rk.GetValue("Version")!= null )
                {
                    netframeworkVersion = rk.GetValue("Version").ToString();
                }
            }
            return netframeworkVersion;
        }

        public static bool CheckNetframework(string WebUrl)
        {
            string netVersion = GetNetframeworkVersion();
            // This is a string comparison, not a numeric one: "" and "3.5" sort below "4.0", but
            // "4.8.04084" does not.
            if (String.Compare(netVersion, "4.0") < 0)
            {
                //检测是否是windows xp
                OperatingSystem os = Environment.OSVersion;
                // Windows XP reports version 5.1. The batch file is started from the program
                // folder and polled once a second until it exits.
                if (os.Version.Major == 5 && os.Version.Minor == 1)
                {
                    //windows xp需要系统补丁
                    Process p = Process.Start(Application.StartupPath + "\\xp.bat");
                    while (!p.HasExited)
                    {
                        Thread.Sleep(1000);
                    }
                }
                // Shows the download window modally, so this call blocks until the window closes.
                frmDownload nWin = new frmDownload(WebUrl, "NET4.0");
                nWin.ShowDialog();
            }
             
            // netVersion is not read again after the dialog, so the method returns false whenever
            // the first check failed.
            if (String.Compare(netVersion, "4.0") < 0)
            {
                return false;
            }
            return true;
        }
	}
}
