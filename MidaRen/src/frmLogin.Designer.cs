namespace MidaRen
{
    partial class frmLogin
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLogin));
            this.chkAutoLogin = new System.Windows.Forms.CheckBox();
            this.chkRemberPass = new System.Windows.Forms.CheckBox();
            this.btnOffline = new System.Windows.Forms.Button();
            this.lblRegRemark = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnLogin = new System.Windows.Forms.Button();
            this.txtPass = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtMemberCode = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblVersion = new System.Windows.Forms.Label();
            this.linkLblPassword = new System.Windows.Forms.LinkLabel();
            this.chkUserFix = new System.Windows.Forms.CheckBox();
            this.linklblRegistry = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // chkAutoLogin
            // 
            this.chkAutoLogin.AutoSize = true;
            this.chkAutoLogin.BackColor = System.Drawing.Color.Transparent;
            this.chkAutoLogin.Location = new System.Drawing.Point(251, 177);
            this.chkAutoLogin.Name = "chkAutoLogin";
            this.chkAutoLogin.Size = new System.Drawing.Size(72, 16);
            this.chkAutoLogin.TabIndex = 24;
            this.chkAutoLogin.Text = "自动登录";
            this.chkAutoLogin.UseVisualStyleBackColor = false;
            this.chkAutoLogin.Click += new System.EventHandler(this.chkRemberPass_Click);
            // 
            // chkRemberPass
            // 
            this.chkRemberPass.AutoSize = true;
            this.chkRemberPass.BackColor = System.Drawing.Color.Transparent;
            this.chkRemberPass.Location = new System.Drawing.Point(154, 177);
            this.chkRemberPass.Name = "chkRemberPass";
            this.chkRemberPass.Size = new System.Drawing.Size(72, 16);
            this.chkRemberPass.TabIndex = 23;
            this.chkRemberPass.Text = "记住密码";
            this.chkRemberPass.UseVisualStyleBackColor = false;
            this.chkRemberPass.Click += new System.EventHandler(this.chkRemberPass_Click);
            // 
            // btnOffline
            // 
            this.btnOffline.DialogResult = System.Windows.Forms.DialogResult.Ignore;
            this.btnOffline.Font = new System.Drawing.Font("宋体", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnOffline.Location = new System.Drawing.Point(185, 259);
            this.btnOffline.Name = "btnOffline";
            this.btnOffline.Size = new System.Drawing.Size(75, 23);
            this.btnOffline.TabIndex = 22;
            this.btnOffline.Text = "离线浏览";
            this.btnOffline.UseVisualStyleBackColor = true;
            this.btnOffline.Visible = false;
            // 
            // lblRegRemark
            // 
            this.lblRegRemark.AutoSize = true;
            this.lblRegRemark.BackColor = System.Drawing.Color.Transparent;
            this.lblRegRemark.Location = new System.Drawing.Point(111, 244);
            this.lblRegRemark.Name = "lblRegRemark";
            this.lblRegRemark.Size = new System.Drawing.Size(149, 12);
            this.lblRegRemark.TabIndex = 18;
            this.lblRegRemark.Text = "还不是汇配用户，点击这里";
            this.lblRegRemark.Visible = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(167, 77);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(149, 12);
            this.label3.TabIndex = 19;
            this.label3.Text = "欢迎使用汇配助手，请登录";
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Abort;
            this.btnClose.Font = new System.Drawing.Font("宋体", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnClose.Location = new System.Drawing.Point(241, 209);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 17;
            this.btnClose.Text = "退出";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnLogin
            // 
            this.btnLogin.BackColor = System.Drawing.SystemColors.Control;
            this.btnLogin.Font = new System.Drawing.Font("宋体", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnLogin.Location = new System.Drawing.Point(151, 209);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(75, 23);
            this.btnLogin.TabIndex = 16;
            this.btnLogin.Text = "登入";
            this.btnLogin.UseVisualStyleBackColor = false;
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // txtPass
            // 
            this.txtPass.Location = new System.Drawing.Point(153, 145);
            this.txtPass.Name = "txtPass";
            this.txtPass.PasswordChar = '*';
            this.txtPass.Size = new System.Drawing.Size(164, 21);
            this.txtPass.TabIndex = 15;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(93, 149);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 12);
            this.label2.TabIndex = 14;
            this.label2.Text = "密  码";
            // 
            // txtMemberCode
            // 
            this.txtMemberCode.Location = new System.Drawing.Point(153, 113);
            this.txtMemberCode.Name = "txtMemberCode";
            this.txtMemberCode.Size = new System.Drawing.Size(163, 21);
            this.txtMemberCode.TabIndex = 13;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(63, 119);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(71, 12);
            this.label1.TabIndex = 12;
            this.label1.Text = "帐号/手机号";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::MidaRen.Properties.Resources.wellevo;
            this.pictureBox1.Location = new System.Drawing.Point(9, 24);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(132, 65);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 25;
            this.pictureBox1.TabStop = false;
            // 
            // lblVersion
            // 
            this.lblVersion.AutoSize = true;
            this.lblVersion.Location = new System.Drawing.Point(330, 24);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(65, 12);
            this.lblVersion.TabIndex = 26;
            this.lblVersion.Text = "lblVersion";
            // 
            // linkLblPassword
            // 
            this.linkLblPassword.AutoSize = true;
            this.linkLblPassword.Location = new System.Drawing.Point(325, 154);
            this.linkLblPassword.Name = "linkLblPassword";
            this.linkLblPassword.Size = new System.Drawing.Size(53, 12);
            this.linkLblPassword.TabIndex = 27;
            this.linkLblPassword.TabStop = true;
            this.linkLblPassword.Text = "找回密码";
            this.linkLblPassword.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLblPassword_LinkClicked);
            // 
            // chkUserFix
            // 
            this.chkUserFix.AutoSize = true;
            this.chkUserFix.Enabled = false;
            this.chkUserFix.Location = new System.Drawing.Point(317, 115);
            this.chkUserFix.Name = "chkUserFix";
            this.chkUserFix.Size = new System.Drawing.Size(48, 16);
            this.chkUserFix.TabIndex = 28;
            this.chkUserFix.Text = "固定";
            this.chkUserFix.UseVisualStyleBackColor = true;
            this.chkUserFix.Visible = false;
            this.chkUserFix.CheckedChanged += new System.EventHandler(this.chkUserFix_CheckedChanged);
            // 
            // linklblRegistry
            // 
            this.linklblRegistry.AutoSize = true;
            this.linklblRegistry.Location = new System.Drawing.Point(270, 244);
            this.linklblRegistry.Name = "linklblRegistry";
            this.linklblRegistry.Size = new System.Drawing.Size(53, 12);
            this.linklblRegistry.TabIndex = 29;
            this.linklblRegistry.TabStop = true;
            this.linklblRegistry.Text = "申请注册";
            this.linklblRegistry.Visible = false;
            this.linklblRegistry.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLblPassword_LinkClicked);
            // 
            // frmLogin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(436, 292);
            this.Controls.Add(this.linklblRegistry);
            this.Controls.Add(this.chkUserFix);
            this.Controls.Add(this.linkLblPassword);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.chkAutoLogin);
            this.Controls.Add(this.chkRemberPass);
            this.Controls.Add(this.btnOffline);
            this.Controls.Add(this.lblRegRemark);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnLogin);
            this.Controls.Add(this.txtPass);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtMemberCode);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.Name = "frmLogin";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "汇配助手登录";
            this.Load += new System.EventHandler(this.frmLogin_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmLogin_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox chkAutoLogin;
        private System.Windows.Forms.CheckBox chkRemberPass;
        private System.Windows.Forms.Button btnOffline;
        private System.Windows.Forms.Label lblRegRemark;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnClose;
        public System.Windows.Forms.Button btnLogin;
        public System.Windows.Forms.TextBox txtPass;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.TextBox txtMemberCode;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.LinkLabel linkLblPassword;
        private System.Windows.Forms.CheckBox chkUserFix;
        private System.Windows.Forms.LinkLabel linklblRegistry;
    }
}
