/*
 * Lets the user pick how parts data will be published on first run: through the Excel upload form,
 * or by syncing from a parts-management package chosen from a server-supplied list (a third,
 * web-based option stays hidden until revealed). A search posts to the server's versionlist
 * endpoint and fills the combo box with items whose value packs filename, download URL and version
 * separated by commas. On confirm, the chosen file is downloaded into the startup folder with the
 * progress bar, a gzip archive is decompressed, and then Form_WareUpload is fetched from
 * xLocalData.dll through DoData and invoked with a DllBase carrying the session fields. The chosen
 * mode and version are then written to MidaRen.ini and the form closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;

using System.Net;
using System.Collections.Generic;
using System.Reflection;
using System.Web;

using ApiPub;
using DalneTro;
using static DalneTro.DataRec;

namespace MidaRen
{
	/// <summary>
	/// First-run dialog; DoData must be supplied through the constructor because the search, the
	/// DLL lookup and the DllBase values all read from it.
	/// </summary>
	public class frmUploadFirstRun : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.RadioButton rdoExcel;
		private System.Windows.Forms.RadioButton rdoSoft;
		private System.Windows.Forms.Button btnOk;
        /// <summary>
        /// 连接数据库数据模块
        /// </summary>
        private TheDoData DoData;
        private ComboBox cbSoftWare;
        private ProgressBar PBar;
        private TextBox txtSoft;
        private Button btnFind;
        private RadioButton rdoWeb;
        private Label label2;
        private soft_list softlist;
        private Panel pnlWeb;

		public frmUploadFirstRun(TheDoData doData)
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
            this.DoData = doData;
		}

        public class soft_list {
            public List<soft_data_base> data;
        }

        public class soft_data_base {
            public Object SoftName { get; set; }
            public Object SoftKey { get; set; }
        }
        #region 下载文件
        /// <summary>
        /// 远程文件长度(字节)
        /// </summary>
        /// <param name="fileurl"></param>
        /// <returns></returns>
        public static long GetRemoteFileLength(string fileurl)
        {
            // Issues a full GET with user agent "netclient". ContentLength is -1 when the server
            // sends no length, and then the whole body is read as text and its character count is
            // used instead. Any exception shows a message box and yields 0, so callers treat a
            // result of 0 or less as failure.
            long fileSize = 0;
            HttpWebResponse response = null;
            StreamReader reader = null;
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(fileurl);
                req.UserAgent = "netclient";
                response = (HttpWebResponse)req.GetResponse();
                fileSize = response.ContentLength;
                //由于该方法获得的有时并不是真实的大小 而是-1，所以为了获得真实的长度用下面方法来获取  
                if (fileSize == -1)
                {
                    reader = new StreamReader(response.GetResponseStream());
                    fileSize = reader.ReadToEnd().Length;
                }
            }
            catch (Exception ex) {
                MessageBox.Show("获取文件长度失败！" + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                fileSize = 0;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }

                if (response != null)
                {
                    response.Close();
                }
            }
            return fileSize;

        }
        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="PBar">进度条</param>
        /// <param name="FileUrl">文件远程地址</param>
        /// <param name="FileSize">文件大小</param>
        /// <param name="DownFileName">下载到本地的文件路径</param>
        /// <returns>0失败，否则返回下载的字节数</returns>
        public static long DownFile(ProgressBar PBar,string FileUrl,Int64 FileSize,string DownFileName)
        {
            // The file is requested twice: once here to measure it and again below for the body. A
            // result of 0 or less is returned unchanged so the caller reports failure.
            long intSize = GetRemoteFileLength(FileUrl);
            if (intSize <= 0)
                return intSize;
            // Maximum is an int, so the measured length is cast to size the bar.
            PBar.Maximum = (int)intSize;
            PBar.Value = 0;
            long fileSize = 0;
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(new Uri(FileUrl));
            // Requests the body from byte 0 onward.
            req.AddRange(0);
            fileSize = 0;
            using (Stream stream = req.GetResponse().GetResponseStream())
            {
                using (FileStream fs = File.Create(DownFileName))
                {
                    byte[] b = new byte[1024*100];  
                    int intRead = 1;
                    while (intRead > 0)
                    {
                        // The buffer holds 100 KB but each call reads at most 10 KB. A 25,000-byte
                        // file might come as 10,240, 10,240 and 4,520 bytes, and then a read of 0
                        // ends the loop.
                        intRead = stream.Read(b, 0, 1024*10);
                        fs.Write(b, 0, intRead);
                        // Math.Min stops Value from passing Maximum if more bytes arrive than were
                        // measured.
                        PBar.Value = Math.Min(PBar.Maximum, PBar.Value + intRead);
                        fileSize += intRead;
                    }
                }
            }
            // The return value is the number of bytes written, not the measured length.
            PBar.Value = 0;
            return fileSize;
        }
        #endregion

        #region 获取可用的配件系统软件
        /// <summary>
        /// 获取可用的配件系统软件
        /// </summary>
        /// <param name="SoftName"></param>
        private void FindSoft(string SoftName) {
            // Type "2" lists desktop packages; "3" is sent when the hidden web option is checked.
            string s_type = "2";
            if (this.rdoWeb.Checked) { s_type = "3"; }
            if (SoftName != "") {
                // The name is URL-encoded as UTF-8; an empty name is sent as an empty query value.
                SoftName = HttpUtility.UrlEncode(SoftName, Encoding.UTF8);
            }
            string errmsg;
            DataTable dtSoftWare = new DataTable();
            dtSoftWare.Columns.Add(new DataColumn("name"));
            dtSoftWare.Columns.Add(new DataColumn("url"));
            string jsonString = HTTP.Post(this.DoData.WebUrl + "index/client/versionlist?type=" + s_type + "&name="+ SoftName, 30, "", true, "utf-8", out errmsg);
            // On an empty reply or an error, the reply and message are appended to exception.log
            // in the startup folder, and the combo box keeps its old contents.
            if (jsonString == "" || errmsg != "") {
                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "jsonString=" + jsonString + "\r\n" + errmsg);
                MessageBox.Show("连接失败，请关闭重新设置。" + errmsg, "信息", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            softversion_down sv = JSONHelper.Deserialize<softversion_down>(jsonString);
            if (sv.error == 0) {
                for (int i = 0; i < sv.data.Count; i++) {
                    // Entries with status "-1" are left out of the list.
                    if (sv.data[i].status != "-1") {
                        DataRow newdr = dtSoftWare.NewRow();
                        newdr["name"] = sv.data[i].name;
                        // btnOk_Click splits this value on commas and reads index 0 as filename, 1
                        // as URL and 2 as version, e.g. "name.gzip,URL,5".
                        newdr["url"] = sv.data[i].filename + "," + sv.data[i].url + "," + sv.data[i].version;
                        dtSoftWare.Rows.Add(newdr);
                    }
                }
            } else {
                MessageBox.Show(sv.msg, "信息", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            // The new table replaces any earlier binding, so a server error message leaves an
            // empty list.
            this.cbSoftWare.DataSource = dtSoftWare;
            this.cbSoftWare.ValueMember = "url";
            this.cbSoftWare.DisplayMember = "name";
        }
        #endregion
        //显示窗体正在使用的配件系统初始化
        private void btnOk_Click(object sender, System.EventArgs e)
        {
            // Mode code written to the ini: "1" Excel, "2" gzip or an existing xLocalData.xml, "3"
            // a file handled by the DLL.
            string s_WareType = "1";
            string s_dllname = "";
            string s_version = "";
            if (this.rdoExcel.Checked)
            {
                // The Excel path hides this form, runs the Excel form modally, then falls through
                // to the ini writes with an empty version.
                this.Hide();
                frmUploadExcelFirst frmExcel = new frmUploadExcelFirst(this.DoData);
                frmExcel.ShowDialog();
            }
            else
            {
                string s_xLocalData = Application.StartupPath + "\\xLocalData.xml";
                s_WareType = "2";
                // If xLocalData.xml is already present, nothing is downloaded, and version and
                // filename stay empty for the DLL call and the ini.
                if (!File.Exists(s_xLocalData))
                {
                    //下载对应的数据文件
                    if (this.cbSoftWare.SelectedItem == null) {
                        MessageBox.Show("请选择使用的汽配管理系统！", "选择", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    string[] strData = cbSoftWare.SelectedValue.ToString().Split(',');
                    s_version = strData[2];
                    s_dllname = strData[0];
                    // IndexOf > 0 matches ".gzip" anywhere in the filename after its first
                    // character.
                    if (strData[0].IndexOf(".gzip") > 0)
                    {
                        s_xLocalData = Application.StartupPath + "\\xLocalData.gzip";
                        if (!File.Exists(s_xLocalData))
                        {
                            PBar.Visible = true;
                            // Whatever the server filename, the archive is saved as
                            // xLocalData.gzip so the decompress step below can find it.
                            long lngsize = DownFile(this.PBar, strData[1], 0, s_xLocalData);
                            PBar.Visible = false;
                            if (lngsize <= 0) {
                                MessageBox.Show("下载配置文件失败！","选择", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                return;
                            }
                        }
                        // Decompresses in the startup folder, and then the archive is deleted.
                        GZip.Decompress(Application.StartupPath, Application.StartupPath, "xLocalData.gzip");
                        
                        File.Delete(s_xLocalData);
                        s_WareType = "2";
                        
                    }else
                    {
                        //下载到本地
                        s_xLocalData = Application.StartupPath + "\\" + strData[0];
                        // The path is built from the server-supplied filename, so it is resolved
                        // and must lie inside the startup folder before anything is written.
                        if (!IsInStartupFolder(s_xLocalData))
                        {
                            MessageBox.Show("下载配置文件失败！", "选择", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                        if (!File.Exists(s_xLocalData))
                        {
                            PBar.Visible = true;
                            long lngsize = DownFile(this.PBar, strData[1], 0, s_xLocalData);
                            PBar.Visible = false;
                            if (lngsize <= 0)
                            {
                                MessageBox.Show("下载配置文件失败！", "选择", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                return;
                            }
                        }
                        //这是需要启动DLL程序操作来初始化
                        s_WareType = "3";
                    }
                }
                
                //发布对应的DLL初始化
                this.DoData.SoftWareDll = "xLocalData.dll";
                object objinst = null;
                //从DLL文件中得到指定名称的方法
                MethodInfo info = this.DoData.GetDllMethod("xLocalData.dll", "Form_WareUpload", ref objinst);
                // GetDllMethod returns null when the method cannot be obtained, and the form then
                // stays open.
                if (info == null)
                {
                    MessageBox.Show("调用接口失败！WareUpload", "信息", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                //创建实例，设置窗体显示用的信息
                ApiPub.DllBase dllB = new DllBase();
                // The DllBase copies session values from DoData; p_sTemp1 carries the version and
                // p_sTemp2 the filename from the selected item.
                dllB.company_id = this.DoData.company_id;
                dllB.company_name = this.DoData.companyname;
                dllB.MainHandle = this.Handle;
                dllB.WebUrl = this.DoData.WebUrl;
                dllB.Token = this.DoData.Token;
                dllB.SoftWareDll = this.DoData.SoftWareDll;
                dllB.softtype = this.DoData.softtype;
                dllB.DBC = this.DoData.DBCThread;
                dllB.p_sTemp1 = s_version;
                dllB.p_sTemp2 = s_dllname;
                dllB.hpsign = this.DoData.hpsign;
                // The method's return value is converted with ToString and Comm.StrToInt; only a
                // positive result counts as success.
                int intRe = Comm.StrToInt(info.Invoke(objinst, new object[] { dllB }).ToString());
                //删除目录下的文件
                s_xLocalData = Application.StartupPath + "\\xLocalData.xml";
                // xLocalData.xml is deleted after the call whatever the result, so the next
                // attempt downloads again.
                File.Delete(s_xLocalData);
                if (intRe > 0)
                {
                    this.Hide();
                }
                else {
                    // A result of zero or less leaves the form open and the ini unchanged.
                    return;
                }
            }
            //配置文件要修改，将该版本数据作为不允许发布的数据标识
            iniFie ini = new iniFie();
            string inipathfilename = Application.StartupPath + "\\MidaRen.ini";
            ini.ls_iniFileFullPath = inipathfilename;
            //要修改已发布的配件版本码从而不能重复发布
            ini.Write("WEBDATA", "SoftVersion", s_version);
            // Modes 1 and 2 are stored under UPLOADWARE, while mode 3 stores the filename under
            // UPLOADDLL instead.
            if (s_WareType != "3")
                ini.Write("WEBDATA", "UPLOADWARE", s_WareType);
            if(s_WareType == "3")
                ini.Write("WEBDATA", "UPLOADDLL", s_dllname);
            //隐藏的对话框在Mono下不会结束ShowDialog，设置完成后关闭
            this.Close();
        }

        /// <summary>
        /// Appending a separator to the base folder stops a sibling such as "app2" from matching a
        /// base of "app". Paths that GetFullPath rejects return false.
        /// </summary>
        private static bool IsInStartupFolder(string path)
        {
            try
            {
                string baseDir = Path.GetFullPath(Application.StartupPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                return Path.GetFullPath(path).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void frmUploadFirstRun_Load(object sender, EventArgs e)
        {            
            // Removes the two items preset in the designer, so the list only ever comes from a
            // search.
            this.cbSoftWare.Items.Clear();
        }

        /// <summary>
        /// Shared by rdoSoft and rdoWeb: the search controls are enabled whenever Excel is not
        /// selected, and disabled when Excel becomes checked and the other option turns off.
        /// </summary>
        private void rdoSoft_CheckedChanged(object sender, EventArgs e)
        {
            if(!rdoExcel.Checked)
            {
                this.cbSoftWare.Enabled = true;
                this.txtSoft.Enabled = true;
                this.btnFind.Enabled = true;
                return;
            }
            this.cbSoftWare.Enabled = false;
            this.txtSoft.Enabled = false;
            this.btnFind.Enabled = false;
        }


        private void btnFind_Click(object sender, EventArgs e)
        {
            // Empty search text is refused only for the package option; with the web option an
            // empty name is sent.
            if (this.rdoSoft.Checked && this.txtSoft.Text == "") {
                MessageBox.Show("请至少输入一个字再查找！");
                return;
            }
            FindSoft(this.txtSoft.Text);
        }

        private void pnlWeb_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking the blank panel is the only code shown that reveals the web option.
            this.rdoWeb.Visible = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; rdoSoft starts checked while the search controls start disabled, and
        /// PBar starts hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.rdoExcel = new System.Windows.Forms.RadioButton();
            this.rdoSoft = new System.Windows.Forms.RadioButton();
            this.btnOk = new System.Windows.Forms.Button();
            this.cbSoftWare = new System.Windows.Forms.ComboBox();
            this.PBar = new System.Windows.Forms.ProgressBar();
            this.txtSoft = new System.Windows.Forms.TextBox();
            this.btnFind = new System.Windows.Forms.Button();
            this.rdoWeb = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.pnlWeb = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(21, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(137, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "请选择默认配件发布方式";
            // 
            // rdoExcel
            // 
            this.rdoExcel.AutoSize = true;
            this.rdoExcel.Location = new System.Drawing.Point(33, 66);
            this.rdoExcel.Name = "rdoExcel";
            this.rdoExcel.Size = new System.Drawing.Size(125, 16);
            this.rdoExcel.TabIndex = 1;
            this.rdoExcel.TabStop = true;
            this.rdoExcel.Text = "Excel文件上传发布";
            this.rdoExcel.UseVisualStyleBackColor = true;
            // 
            // rdoSoft
            // 
            this.rdoSoft.AutoSize = true;
            this.rdoSoft.Checked = true;
            this.rdoSoft.Location = new System.Drawing.Point(33, 99);
            this.rdoSoft.Name = "rdoSoft";
            this.rdoSoft.Size = new System.Drawing.Size(215, 16);
            this.rdoSoft.TabIndex = 2;
            this.rdoSoft.TabStop = true;
            this.rdoSoft.Text = "汽配管理系统库存同步(本机是主机)";
            this.rdoSoft.UseVisualStyleBackColor = true;
            this.rdoSoft.CheckedChanged += new System.EventHandler(this.rdoSoft_CheckedChanged);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(102, 221);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "确认";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // cbSoftWare
            // 
            this.cbSoftWare.Enabled = false;
            this.cbSoftWare.FormattingEnabled = true;
            this.cbSoftWare.Items.AddRange(new object[] {
            "远弋软件5000版",
            "远弋软件3000版"});
            this.cbSoftWare.Location = new System.Drawing.Point(23, 189);
            this.cbSoftWare.Name = "cbSoftWare";
            this.cbSoftWare.Size = new System.Drawing.Size(292, 20);
            this.cbSoftWare.TabIndex = 4;
            // 
            // PBar
            // 
            this.PBar.Location = new System.Drawing.Point(35, 213);
            this.PBar.Name = "PBar";
            this.PBar.Size = new System.Drawing.Size(150, 2);
            this.PBar.TabIndex = 6;
            this.PBar.Visible = false;
            // 
            // txtSoft
            // 
            this.txtSoft.Enabled = false;
            this.txtSoft.Location = new System.Drawing.Point(102, 162);
            this.txtSoft.Name = "txtSoft";
            this.txtSoft.Size = new System.Drawing.Size(103, 21);
            this.txtSoft.TabIndex = 7;
            // 
            // btnFind
            // 
            this.btnFind.Enabled = false;
            this.btnFind.Location = new System.Drawing.Point(213, 160);
            this.btnFind.Name = "btnFind";
            this.btnFind.Size = new System.Drawing.Size(63, 23);
            this.btnFind.TabIndex = 8;
            this.btnFind.Text = "查找";
            this.btnFind.UseVisualStyleBackColor = true;
            this.btnFind.Click += new System.EventHandler(this.btnFind_Click);
            // 
            // rdoWeb
            // 
            this.rdoWeb.AutoSize = true;
            this.rdoWeb.Location = new System.Drawing.Point(33, 130);
            this.rdoWeb.Name = "rdoWeb";
            this.rdoWeb.Size = new System.Drawing.Size(167, 16);
            this.rdoWeb.TabIndex = 9;
            this.rdoWeb.TabStop = true;
            this.rdoWeb.Text = "云端汽配销售管理系统发布";
            this.rdoWeb.UseVisualStyleBackColor = true;
            this.rdoWeb.Visible = false;
            this.rdoWeb.CheckedChanged += new System.EventHandler(this.rdoSoft_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(36, 166);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 10;
            this.label2.Text = "软件名称";
            // 
            // pnlWeb
            // 
            this.pnlWeb.Location = new System.Drawing.Point(206, 125);
            this.pnlWeb.Name = "pnlWeb";
            this.pnlWeb.Size = new System.Drawing.Size(70, 29);
            this.pnlWeb.TabIndex = 11;
            this.pnlWeb.DoubleClick += new System.EventHandler(this.pnlWeb_DoubleClick);
            // 
            // frmUploadFirstRun
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(339, 263);
            this.Controls.Add(this.pnlWeb);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.rdoWeb);
            this.Controls.Add(this.btnFind);
            this.Controls.Add(this.txtSoft);
            this.Controls.Add(this.PBar);
            this.Controls.Add(this.cbSoftWare);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.rdoSoft);
            this.Controls.Add(this.rdoExcel);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmUploadFirstRun";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "配件发布";
            this.Load += new System.EventHandler(this.frmUploadFirstRun_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
	}
}
