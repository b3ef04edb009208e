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
        private Label lblMessage;
        private ProgressBar PBar;
        private System.ComponentModel.IContainer components;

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
            p_iDebug = Comm.StrToInt(ini.Read("WEBDATA", "DEBUG", "0"));
            DoData.p_iDebug = p_iDebug;
            DoData.WebUrl = ini.Read("WEBDATA", "WEBURL", DoData.WebUrl);
            DoData.softtype = ini.Read("WEBDATA", "softtype", "");

            //本地库MidaRen.db，与上传服务用的是同一个库，打开方式也相同
            DoData.DBCThread = new DalneTro.TheDoData().DBCWellevoData;
            DoData.DBCThreadMessage = new DalneTro.TheDoData().DBCWellevoData;
            DoData.UpdateDB(DoData.DBCThread, p_iDebug);

            frmLogin fLogin = new frmLogin();
            fLogin.fmMain = this;
            fLogin.ShowDialog();
            if (!bLogin)
            {
                Close();
                return;
            }

            if (ini.Read("WEBDATA", "UPLOADWARE", "") == "")
            {
                btnSetup_Click(null, null);
            }
            timerMessage.Tag = "0";
            timerMessage.Enabled = true;
            timerMessage_Tick(null, null);
        }

        private void timerMessage_Tick(object sender, EventArgs e)
        {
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
            if (UploadWare != "1" && UploadWare != "2" && UploadWare != "3")
            {
                btnSetup_Click(null, null);
                return;
            }
            btnUpload.Enabled = false;
            timerMessage.Tag = "1";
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
            this.lblMessage.Size = new System.Drawing.Size(360, 24);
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
            // PBar
            //
            this.PBar.Location = new System.Drawing.Point(20, 110);
            this.PBar.Name = "PBar";
            this.PBar.Size = new System.Drawing.Size(360, 16);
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
            this.ClientSize = new System.Drawing.Size(400, 145);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnUpload);
            this.Controls.Add(this.btnSetup);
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
