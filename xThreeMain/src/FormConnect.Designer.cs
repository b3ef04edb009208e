namespace xWebData
{
    partial class FormConnect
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormConnect));
            this.txtServerName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtDBName = new System.Windows.Forms.TextBox();
            this.txtServerPort = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.rdoThirty = new System.Windows.Forms.RadioButton();
            this.label4 = new System.Windows.Forms.Label();
            this.rdoTwoHours = new System.Windows.Forms.RadioButton();
            this.rdoFourHours = new System.Windows.Forms.RadioButton();
            this.rdoEightHours = new System.Windows.Forms.RadioButton();
            this.rdoTwelveHours = new System.Windows.Forms.RadioButton();
            this.txtCheckInfo = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtCompany = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.txtDepot = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtServerName
            // 
            this.txtServerName.Location = new System.Drawing.Point(85, 50);
            this.txtServerName.Name = "txtServerName";
            this.txtServerName.Size = new System.Drawing.Size(266, 21);
            this.txtServerName.TabIndex = 0;
            this.txtServerName.Text = "server.example";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(14, 53);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "服务器名";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(14, 82);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "数据库名";
            // 
            // txtDBName
            // 
            this.txtDBName.Location = new System.Drawing.Point(85, 79);
            this.txtDBName.Name = "txtDBName";
            this.txtDBName.Size = new System.Drawing.Size(136, 21);
            this.txtDBName.TabIndex = 3;
            this.txtDBName.Text = "DEMO_DB_0001";
            // 
            // txtServerPort
            // 
            this.txtServerPort.Location = new System.Drawing.Point(85, 111);
            this.txtServerPort.Name = "txtServerPort";
            this.txtServerPort.Size = new System.Drawing.Size(136, 21);
            this.txtServerPort.TabIndex = 5;
            this.txtServerPort.Text = "56168";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(38, 114);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(29, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "端口";
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(160, 244);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 6;
            this.btnOk.Text = "确认";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // rdoThirty
            // 
            this.rdoThirty.AutoSize = true;
            this.rdoThirty.Location = new System.Drawing.Point(83, 207);
            this.rdoThirty.Name = "rdoThirty";
            this.rdoThirty.Size = new System.Drawing.Size(71, 16);
            this.rdoThirty.TabIndex = 7;
            this.rdoThirty.TabStop = true;
            this.rdoThirty.Text = "三十分钟";
            this.rdoThirty.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 209);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 12);
            this.label4.TabIndex = 8;
            this.label4.Text = "上传间隔";
            // 
            // rdoTwoHours
            // 
            this.rdoTwoHours.AutoSize = true;
            this.rdoTwoHours.Location = new System.Drawing.Point(160, 207);
            this.rdoTwoHours.Name = "rdoTwoHours";
            this.rdoTwoHours.Size = new System.Drawing.Size(59, 16);
            this.rdoTwoHours.TabIndex = 9;
            this.rdoTwoHours.TabStop = true;
            this.rdoTwoHours.Text = "两小时";
            this.rdoTwoHours.UseVisualStyleBackColor = true;
            // 
            // rdoFourHours
            // 
            this.rdoFourHours.AutoSize = true;
            this.rdoFourHours.Location = new System.Drawing.Point(225, 209);
            this.rdoFourHours.Name = "rdoFourHours";
            this.rdoFourHours.Size = new System.Drawing.Size(59, 16);
            this.rdoFourHours.TabIndex = 10;
            this.rdoFourHours.TabStop = true;
            this.rdoFourHours.Text = "四小时";
            this.rdoFourHours.UseVisualStyleBackColor = true;
            // 
            // rdoEightHours
            // 
            this.rdoEightHours.AutoSize = true;
            this.rdoEightHours.Location = new System.Drawing.Point(290, 209);
            this.rdoEightHours.Name = "rdoEightHours";
            this.rdoEightHours.Size = new System.Drawing.Size(59, 16);
            this.rdoEightHours.TabIndex = 11;
            this.rdoEightHours.TabStop = true;
            this.rdoEightHours.Text = "八小时";
            this.rdoEightHours.UseVisualStyleBackColor = true;
            // 
            // rdoTwelveHours
            // 
            this.rdoTwelveHours.AutoSize = true;
            this.rdoTwelveHours.Location = new System.Drawing.Point(355, 209);
            this.rdoTwelveHours.Name = "rdoTwelveHours";
            this.rdoTwelveHours.Size = new System.Drawing.Size(71, 16);
            this.rdoTwelveHours.TabIndex = 12;
            this.rdoTwelveHours.TabStop = true;
            this.rdoTwelveHours.Text = "十二小时";
            this.rdoTwelveHours.UseVisualStyleBackColor = true;
            // 
            // txtCheckInfo
            // 
            this.txtCheckInfo.Location = new System.Drawing.Point(85, 23);
            this.txtCheckInfo.Name = "txtCheckInfo";
            this.txtCheckInfo.Size = new System.Drawing.Size(266, 21);
            this.txtCheckInfo.TabIndex = 14;
            this.txtCheckInfo.Text = "1;YOUR_CHECK_KEY;";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(38, 26);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(29, 12);
            this.label5.TabIndex = 13;
            this.label5.Text = "密钥";
            // 
            // txtCompany
            // 
            this.txtCompany.Location = new System.Drawing.Point(85, 140);
            this.txtCompany.Name = "txtCompany";
            this.txtCompany.Size = new System.Drawing.Size(136, 21);
            this.txtCompany.TabIndex = 16;
            this.txtCompany.Text = "1";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(38, 143);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(29, 12);
            this.label6.TabIndex = 15;
            this.label6.Text = "门店";
            // 
            // txtDepot
            // 
            this.txtDepot.Location = new System.Drawing.Point(85, 169);
            this.txtDepot.Name = "txtDepot";
            this.txtDepot.Size = new System.Drawing.Size(136, 21);
            this.txtDepot.TabIndex = 18;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(38, 172);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(29, 12);
            this.label7.TabIndex = 17;
            this.label7.Text = "仓库";
            // 
            // FormConnect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(444, 294);
            this.Controls.Add(this.txtDepot);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.txtCompany);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.txtCheckInfo);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.rdoTwelveHours);
            this.Controls.Add(this.rdoEightHours);
            this.Controls.Add(this.rdoFourHours);
            this.Controls.Add(this.rdoTwoHours);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.rdoThirty);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.txtServerPort);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtDBName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtServerName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormConnect";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "配置";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TextBox txtServerName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtDBName;
        private System.Windows.Forms.TextBox txtServerPort;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.RadioButton rdoThirty;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.RadioButton rdoTwoHours;
        private System.Windows.Forms.RadioButton rdoFourHours;
        private System.Windows.Forms.RadioButton rdoEightHours;
        private System.Windows.Forms.RadioButton rdoTwelveHours;
        private System.Windows.Forms.TextBox txtCheckInfo;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtCompany;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtDepot;
        private System.Windows.Forms.Label label7;
    }
}
