using System;
using System.Diagnostics;
using System.Windows.Forms;
using ApiPub;
using DalneTro;

namespace MidaRen
{
    /// <summary>
    /// 下载并运行平台上的安装包（如 NET4.0、AccessDatabaseEngine、各数据库的ODBC驱动）
    /// </summary>
    public class frmDownload : Form
    {
        /// <summary>
        /// Base address of the platform. Request paths are appended to it directly, so it must end
        /// with a slash.
        /// </summary>
        private string WebUrl;
        private string Package;
        private Label lblInfo;
        private ProgressBar PBar;

        public frmDownload(string webUrl, string package)
        {
            WebUrl = webUrl;
            Package = package;
            InitializeComponent();
            lblInfo.Text = "需要安装 " + package + "，正在下载……";
        }

        private void frmDownload_Shown(object sender, EventArgs e)
        {
            // Lets the label and progress bar paint before the blocking HTTP call below runs on
            // the UI thread.
            Application.DoEvents();
            string msg;
            string jsonString = HTTP.Post(WebUrl + "index/client/versionlist?type=1", 20, "", true, "utf-8", out msg);
            if (jsonString == "" || msg != "")
            {
                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "Download jsonString=" + jsonString + "\r\n" + msg);
                MessageBox.Show("下载失败！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Close();
                return;
            }
            DataRec.softversion_down sd = JSONHelper.Deserialize<DataRec.softversion_down>(jsonString);
            // A non-zero error stops the scan and falls through to the "no package" message. Only
            // the first entry whose name matches and whose status is not "-1" is used.
            for (int i = 0; sd.error == 0 && i < sd.data.Count; i++)
            {
                if (sd.data[i].status != "-1" && sd.data[i].name == Package)
                {
                    // Saved beside the executable under the server-supplied file name.
                    string LocalFile = Application.StartupPath + "\\" + sd.data[i].filename;
                    // A negative return counts as a failed download.
                    if (HTTP.DownRemoteFile(PBar, sd.data[i].url, 0, LocalFile) < 0)
                    {
                        MessageBox.Show("下载失败！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        try
                        {
                            // Opens the file through its shell association, so the installer runs
                            // in its own process.
                            Process.Start(LocalFile);
                        }
                        catch (Exception ee)
                        {
                            Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "frmDownload " + LocalFile + " " + ee.Message);
                            MessageBox.Show("已下载到 " + LocalFile + "，请手动安装。\r\n" + ee.Message, "信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                    Close();
                    return;
                }
            }
            MessageBox.Show("平台上没有 " + Package + " 安装包！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            Close();
        }

        private void InitializeComponent()
        {
            this.lblInfo = new System.Windows.Forms.Label();
            this.PBar = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            //
            // lblInfo
            //
            this.lblInfo.Location = new System.Drawing.Point(20, 20);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(360, 24);
            //
            // PBar
            //
            this.PBar.Location = new System.Drawing.Point(20, 55);
            this.PBar.Name = "PBar";
            this.PBar.Size = new System.Drawing.Size(360, 16);
            //
            // frmDownload
            //
            this.ClientSize = new System.Drawing.Size(400, 95);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.PBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDownload";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "下载";
            this.Shown += new System.EventHandler(this.frmDownload_Shown);
            this.ResumeLayout(false);
        }
    }
}
