using System;
using System.Drawing;
using System.Windows.Forms;
using ApiPub;

namespace MidaRen
{
    /// <summary>
    /// 主窗口：登录后定时取消息，上传库存，进入配件发布设置
    /// </summary>
    public class frmMain : Form
    {
        public static int p_iDebug = 0;
        public TheDoData DoData;
        public bool bLogin = false;
        public Button btnUpload;
        public Timer timerMessage;
        private Button btnSetup;
        private Button btnWebSet;
        private Button btnWebSync;
        private Label lblMessage;
        private ProgressBar PBar;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Matches the GetMessageEnd signature, so the method can post itself to the UI thread with
        /// the same arguments.
        /// </summary>
        private delegate void GetMessageEndCallback(int iCount, int CountAll, int iType, string msg, string msgTime, int msgCount);

        public frmMain()
        {
            InitializeComponent();
            DoData = new TheDoData();
            DoData.fmMain = this;
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            iniFie ini = new iniFie();
            ini.ls_iniFileFullPath = Application.StartupPath + "\\MidaRen.ini";
            // A missing DEBUG key reads as "0". The value is kept here and also copied into
            // DoData.
            p_iDebug = Comm.StrToInt(ini.Read("WEBDATA", "DEBUG", "0"));
            DoData.p_iDebug = p_iDebug;
            DoData.WebUrl = ini.Read("WEBDATA", "WEBURL", DoData.WebUrl);
            DoData.softtype = ini.Read("WEBDATA", "softtype", "");

            //本地库MidaRen.db，与上传服务用的是同一个库，打开方式也相同
            DoData.DBCThread = new DalneTro.TheDoData().DBCWellevoData;
            // The message connection comes from a second DalneTro.TheDoData instance, so it is a
            // separate connection from DBCThread.
            DoData.DBCThreadMessage = new DalneTro.TheDoData().DBCWellevoData;
            DoData.UpdateDB(DoData.DBCThread, p_iDebug);

            frmLogin fLogin = new frmLogin();
            fLogin.fmMain = this;
            fLogin.ShowDialog();
            // bLogin stays false unless the login dialog sets it through fmMain. In that case the
            // form closes before the timer is ever started.
            if (!bLogin)
            {
                Close();
                return;
            }

            // An empty UPLOADWARE means no upload type has been chosen, so setup opens first.
            // btnSetup_Click also calls ShowWebButtons afterwards.
            if (ini.Read("WEBDATA", "UPLOADWARE", "") == "")
            {
                btnSetup_Click(null, null);
            }
            else
            {
                ShowWebButtons();
            }
            // A Tag of "0" is what lets ticks fetch messages. The direct call below fetches once
            // at once instead of waiting the 60-second interval.
            timerMessage.Tag = "0";
            timerMessage.Enabled = true;
            timerMessage_Tick(null, null);
        }

        private void timerMessage_Tick(object sender, EventArgs e)
        {
            // Any Tag other than "0" skips the fetch. btnUpload_Click sets it to "1".
            if (timerMessage.Tag.ToString() != "0")
            {
                return;
            }
            string msg = "";
            DoData.GetMessage(PBar, ref msg);
        }

        /// <summary>
        /// 取消息结束（在取消息的线程里调用）
        /// </summary>
        public void GetMessageEnd(int iCount, int CountAll, int iType, string msg, string msgTime, int msgCount)
        {
            if (InvokeRequired)
            {
                // BeginInvoke queues the update and returns, so the fetching thread does not wait
                // for the UI.
                BeginInvoke(new GetMessageEndCallback(GetMessageEnd), new object[] { iCount, CountAll, iType, msg, msgTime, msgCount });
                return;
            }
            lblMessage.Text = msg;
        }

        private void btnUpload_Click(object sender, EventArgs e)
        {
            iniFie ini = new iniFie();
            ini.ls_iniFileFullPath = Application.StartupPath + "\\MidaRen.ini";
            string UploadWare = ini.Read("WEBDATA", "UPLOADWARE", "");
            string msg = "";
            // Only "1", "2" and "3" are upload types. Any other value opens setup and uploads
            // nothing.
            if (UploadWare != "1" && UploadWare != "2" && UploadWare != "3")
            {
                btnSetup_Click(null, null);
                return;
            }
            // The button is disabled and message polling is paused before the threaded upload
            // starts.
            btnUpload.Enabled = false;
            timerMessage.Tag = "1";
            // "1" is the Excel path. "2" and "3" both go through ThreadUploadData.
            if (UploadWare == "1")
            {
                DoData.ThreadUploadExcel(PBar, ref msg);
            }
            else
            {
                DoData.ThreadUploadData(PBar, ref msg);
            }
        }

        private void btnSetup_Click(object sender, EventArgs e)
        {
            new frmUploadFirstRun(DoData).ShowDialog();
            ShowWebButtons();
        }

        /// <summary>
        /// 网络插件(UPLOADWARE=3)才有接口设置和立即同步
        /// </summary>
        private void ShowWebButtons()
        {
            iniFie ini = new iniFie();
            ini.ls_iniFileFullPath = Application.StartupPath + "\\MidaRen.ini";
            btnWebSet.Visible = btnWebSync.Visible = ini.Read("WEBDATA", "UPLOADWARE", "") == "3";
        }

        /// <summary>
        /// 调用插件的方法，参数同配件发布设置里给插件的
        /// </summary>
        private object RunWebDll(string strMethod)
        {
            iniFie ini = new iniFie();
            ini.ls_iniFileFullPath = Application.StartupPath + "\\MidaRen.ini";
            object objinst = null;
            // UPLOADDLL names the plugin. If the method is not found, a message is shown and null
            // is returned, and btnWebSync_Click reports null as a failure.
            System.Reflection.MethodInfo info = DoData.GetDllMethod(ini.Read("WEBDATA", "UPLOADDLL", ""), strMethod, ref objinst);
            if (info == null)
            {
                MessageBox.Show("调用接口失败！" + strMethod, "信息", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return null;
            }
            DllBase dllB = new DllBase();
            dllB.company_id = DoData.company_id;
            dllB.company_name = DoData.companyname;
            dllB.MainHandle = this.Handle;
            dllB.WebUrl = DoData.WebUrl;
            dllB.Token = DoData.Token;
            dllB.SoftWareDll = ini.Read("WEBDATA", "UPLOADDLL", "");
            dllB.softtype = DoData.softtype;
            dllB.DBC = DoData.DBCThread;
            dllB.p_sTemp1 = ini.Read("WEBDATA", "SoftVersion", "");
            dllB.p_sTemp2 = dllB.SoftWareDll;
            dllB.hpsign = DoData.hpsign;
            // The plugin method is always called with exactly two arguments: the DllBase and the
            // progress bar.
            return info.Invoke(objinst, new object[] { dllB, PBar });
        }

        private void btnWebSet_Click(object sender, EventArgs e)
        {
            RunWebDll("GetWebConnectOption");
        }

        private void btnWebSync_Click(object sender, EventArgs e)
        {
            object iSync = RunWebDll("GetWebData");
            // A null result, or one that reads below zero through StrToInt, counts as a failed
            // sync, and nothing is uploaded.
            if (iSync == null || Comm.StrToInt(iSync.ToString()) < 0)
            {
                lblMessage.Text = "同步失败！" + iSync;
                return;
            }
            // The last argument is false here. The Excel upload path passes true.
            int iCount = TheDoData.UploadWareFromData(PBar, DoData.WebUrl, null, DoData.DBCThread, DoData.Token, DoData.company_id, false);
            lblMessage.Text = iCount < 0 ? "上传失败！" + iCount : "共上传库存记录" + iCount + "条";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblMessage = new System.Windows.Forms.Label();
            this.btnUpload = new System.Windows.Forms.Button();
            this.btnSetup = new System.Windows.Forms.Button();
            this.btnWebSet = new System.Windows.Forms.Button();
            this.btnWebSync = new System.Windows.Forms.Button();
            this.PBar = new System.Windows.Forms.ProgressBar();
            this.timerMessage = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            //
            // lblMessage
            //
            this.lblMessage.Font = new System.Drawing.Font("宋体", 10.5F);
            this.lblMessage.ForeColor = System.Drawing.Color.Red;
            this.lblMessage.Location = new System.Drawing.Point(20, 20);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(485, 24);
            //
            // btnUpload
            //
            this.btnUpload.Location = new System.Drawing.Point(20, 60);
            this.btnUpload.Name = "btnUpload";
            this.btnUpload.Size = new System.Drawing.Size(110, 32);
            this.btnUpload.Text = "上传";
            this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
            //
            // btnSetup
            //
            this.btnSetup.Location = new System.Drawing.Point(145, 60);
            this.btnSetup.Name = "btnSetup";
            this.btnSetup.Size = new System.Drawing.Size(110, 32);
            this.btnSetup.Text = "配件发布设置";
            this.btnSetup.Click += new System.EventHandler(this.btnSetup_Click);
            //
            // btnWebSet
            //
            this.btnWebSet.Location = new System.Drawing.Point(270, 60);
            this.btnWebSet.Name = "btnWebSet";
            this.btnWebSet.Size = new System.Drawing.Size(110, 32);
            this.btnWebSet.Text = "接口设置";
            this.btnWebSet.Visible = false;
            this.btnWebSet.Click += new System.EventHandler(this.btnWebSet_Click);
            //
            // btnWebSync
            //
            this.btnWebSync.Location = new System.Drawing.Point(395, 60);
            this.btnWebSync.Name = "btnWebSync";
            this.btnWebSync.Size = new System.Drawing.Size(110, 32);
            this.btnWebSync.Text = "立即同步";
            this.btnWebSync.Visible = false;
            this.btnWebSync.Click += new System.EventHandler(this.btnWebSync_Click);
            //
            // PBar
            //
            this.PBar.Location = new System.Drawing.Point(20, 110);
            this.PBar.Name = "PBar";
            this.PBar.Size = new System.Drawing.Size(485, 16);
            this.PBar.Visible = false;
            //
            // timerMessage
            //
            this.timerMessage.Interval = 60000;
            this.timerMessage.Tag = "0";
            this.timerMessage.Tick += new System.EventHandler(this.timerMessage_Tick);
            //
            // frmMain
            //
            this.ClientSize = new System.Drawing.Size(525, 145);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnUpload);
            this.Controls.Add(this.btnSetup);
            this.Controls.Add(this.btnWebSet);
            this.Controls.Add(this.btnWebSync);
            this.Controls.Add(this.PBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "汇配助手";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.ResumeLayout(false);
        }
    }
}
