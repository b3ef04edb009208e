using System;
using System.Windows.Forms;
using ApiPub;

namespace xCyrerix
{
    /// <summary>
    /// Cyrerix接口设置：网站接口（webname/appkey/apppwd）或直连数据库
    /// </summary>
    public class FormConnect : Form
    {
        //[Cyrerix]的设置项：键名、显示名、默认值
        private static readonly string[,] CyrerixKeys =
        {
            { "webname", "网站账号", "" }, { "appkey", "appkey", "" }, { "apppwd", "apppwd", "" },
            { "ServerName", "接口服务器", "" }, { "Server", "数据库服务器", "" }, { "database", "数据库", "" },
            { "User", "数据库账户", "" }, { "Password", "数据库密码", "" }, { "version", "版本", "" },
            { "depid", "部门编号", "" }, { "checkdep", "审核部门", "" }, { "quote_price", "报价字段", "lowprice" },
            { "ware_code", "编码字段", "oemcode" }, { "carseries", "车系", "" }
        };
        private TextBox[] txtValues;
        private Button btnOk;

        /// <summary>
        /// Loads each [Cyrerix] key from MidaRen.ini into its text box. Row i of CyrerixKeys pairs
        /// with txtValues[i], so the table order is the form order.
        /// </summary>
        public FormConnect(DllBase DB)
        {
            InitializeComponent();
            iniFie ini = new iniFie();
            ini.ls_iniFileFullPath = Application.StartupPath + "\\MidaRen.ini";
            for (int i = 0; i < txtValues.Length; i++)
            {
                txtValues[i].Text = ini.Read("Cyrerix", CyrerixKeys[i, 0], CyrerixKeys[i, 2]);
            }
            //有版本号时密码是加密保存的
            if (ini.Read("Cyrerix", "version", "") != "")
            {
                // The password is stored DES-encrypted only when version is non-empty. btnOk_Click
                // encrypts again under the same test.
                TextBoxFor("Password").Text = EncryptAndDecrypt.DecryptDES(TextBoxFor("Password").Text, "KEY_HERE");
            }
        }

        private TextBox TextBoxFor(string Key)
        {
            // Works only because InitializeComponent names each box "txt" plus its key. For a key
            // not in CyrerixKeys this returns null.
            return (TextBox)Controls["txt" + Key];
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // At least one source is required: with no webname the sync falls back to the
            // database, and with no Server it does nothing.
            if (TextBoxFor("webname").Text == "" && TextBoxFor("Server").Text == "")
            {
                MessageBox.Show("请输入网站账号或数据库服务器！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            iniFie ini = new iniFie();
            ini.ls_iniFileFullPath = Application.StartupPath + "\\MidaRen.ini";
            for (int i = 0; i < txtValues.Length; i++)
            {
                ini.Write("Cyrerix", CyrerixKeys[i, 0], txtValues[i].Text);
            }
            if (TextBoxFor("version").Text != "")
            {
                // Overwrites the plain password that the loop above just wrote. The test reads the
                // version box, not the file.
                ini.Write("Cyrerix", "Password", EncryptAndDecrypt.EncryptDES(TextBoxFor("Password").Text, "KEY_HERE"));
            }
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.txtValues = new TextBox[CyrerixKeys.GetLength(0)];
            for (int i = 0; i < txtValues.Length; i++)
            {
                Label lbl = new Label();
                lbl.Location = new System.Drawing.Point(20, 23 + i * 28);
                lbl.Size = new System.Drawing.Size(90, 20);
                lbl.Text = CyrerixKeys[i, 1];
                this.Controls.Add(lbl);
                this.txtValues[i] = new TextBox();
                this.txtValues[i].Location = new System.Drawing.Point(115, 20 + i * 28);
                this.txtValues[i].Name = "txt" + CyrerixKeys[i, 0];
                this.txtValues[i].Size = new System.Drawing.Size(220, 21);
                this.Controls.Add(this.txtValues[i]);
            }
            this.txtValues[7].PasswordChar = '*';
            //
            // btnOk
            //
            this.btnOk = new System.Windows.Forms.Button();
            this.btnOk.Location = new System.Drawing.Point(260, 25 + txtValues.Length * 28);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 25);
            this.btnOk.Text = "保存";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            this.Controls.Add(this.btnOk);
            //
            // FormConnect
            //
            this.ClientSize = new System.Drawing.Size(360, 65 + txtValues.Length * 28);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormConnect";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Cyrerix接口设置";
            this.ResumeLayout(false);
        }
    }
}
