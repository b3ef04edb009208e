/*
 * Lets the user edit two settings kept in MidaRen.ini beside the executable: the company name
 * under QuadeRio and the upload interval under WebData. The constructor loads both into the
 * controls. The OK handler checks the name, writes both keys back and closes the dialog. Closing
 * the dialog any other way saves nothing.
 */
using ApiPub;
using DalneTro;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace xWebData
{
    public class FormConnect : Form
    {
        /// <summary>
        /// Container for designer components; Dispose releases it only when it is not null.
        /// </summary>
        private IContainer components = null;
        private Button btnOk;
        private RadioButton rdoThirty;
        private Label label4;
        private RadioButton rdoTwoHours;
        private RadioButton rdoFourHours;
        private RadioButton rdoEightHours;
        private RadioButton rdoTwelveHours;
        private Label label5;
        private TextBox txtCompany;
     
        public FormConnect()
        {
            InitializeComponent();

            // Same path as in btnOk_Click, so the dialog reads and writes one file.
            string FileName = Application.StartupPath + "\\MidaRen.ini";
            iniFie ini = new iniFie();
            ini.ls_iniFileFullPath = FileName;

            txtCompany.Text = ini.Read("QuadeRio", "CompanyName", "");

            // The five stored values map one to one onto the five radio buttons. A missing key
            // falls back to "120", and any other number, for example 60, also selects the
            // two-hours button.
            int UploadInterval = Comm.StrToInt(ini.Read("WebData", "UploadInterval", "120"));
            switch (UploadInterval)
            {
                case 30:
                    rdoThirty.Checked = true;
                    break;
                case 120:
                    rdoTwoHours.Checked = true;
                    break;
                case 240:
                    rdoFourHours.Checked = true;
                    break;
                case 480:
                    rdoEightHours.Checked = true;
                    break;
                case 720:
                    rdoTwelveHours.Checked = true;
                    break;
                default:
                    rdoTwoHours.Checked = true;
                    break;
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Only an exactly empty name is rejected; a name made of spaces is saved as it is.
            if (txtCompany.Text == "")
            {
                MessageBox.Show("请输入公司名称！",
                    "信息", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            string FileName = Application.StartupPath + "\\MidaRen.ini";
            iniFie ini = new iniFie();
            ini.ls_iniFileFullPath = FileName;

            ini.Write("QuadeRio", "CompanyName", txtCompany.Text);

            // The checks run in button order, and the final else writes 120 when no button is
            // checked, matching the constructor's default.
            if (rdoThirty.Checked == true)
            {
                ini.Write("WebData", "UploadInterval", "30");
            }
            else if (rdoTwoHours.Checked == true)
            {
                ini.Write("WebData", "UploadInterval", "120");
            }
            else if (rdoFourHours.Checked == true)
            {
                ini.Write("WebData", "UploadInterval", "240");
            }
            else if (rdoEightHours.Checked == true)
            {
                ini.Write("WebData", "UploadInterval", "480");
            }
            else if (rdoTwelveHours.Checked == true)
            {
                ini.Write("WebData", "UploadInterval", "720");
            }
            else
            {
                ini.Write("WebData", "UploadInterval", "120");
            }

            this.Close();
        }

       
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The "1" given to txtCompany here is replaced in the constructor by the
        /// stored name, which may be empty.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormConnect));
            this.btnOk = new System.Windows.Forms.Button();
            this.rdoThirty = new System.Windows.Forms.RadioButton();
            this.label4 = new System.Windows.Forms.Label();
            this.rdoTwoHours = new System.Windows.Forms.RadioButton();
            this.rdoFourHours = new System.Windows.Forms.RadioButton();
            this.rdoEightHours = new System.Windows.Forms.RadioButton();
            this.rdoTwelveHours = new System.Windows.Forms.RadioButton();
            this.label5 = new System.Windows.Forms.Label();
            this.txtCompany = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(157, 128);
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
            this.rdoThirty.Location = new System.Drawing.Point(80, 91);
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
            this.label4.Location = new System.Drawing.Point(9, 93);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 12);
            this.label4.TabIndex = 8;
            this.label4.Text = "上传间隔";
            // 
            // rdoTwoHours
            // 
            this.rdoTwoHours.AutoSize = true;
            this.rdoTwoHours.Location = new System.Drawing.Point(157, 91);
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
            this.rdoFourHours.Location = new System.Drawing.Point(222, 93);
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
            this.rdoEightHours.Location = new System.Drawing.Point(287, 93);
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
            this.rdoTwelveHours.Location = new System.Drawing.Point(352, 93);
            this.rdoTwelveHours.Name = "rdoTwelveHours";
            this.rdoTwelveHours.Size = new System.Drawing.Size(71, 16);
            this.rdoTwelveHours.TabIndex = 12;
            this.rdoTwelveHours.TabStop = true;
            this.rdoTwelveHours.Text = "十二小时";
            this.rdoTwelveHours.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(23, 26);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 12);
            this.label5.TabIndex = 13;
            this.label5.Text = "公司名称";
            // 
            // txtCompany
            // 
            this.txtCompany.Location = new System.Drawing.Point(83, 23);
            this.txtCompany.Name = "txtCompany";
            this.txtCompany.Size = new System.Drawing.Size(296, 21);
            this.txtCompany.TabIndex = 16;
            this.txtCompany.Text = "1";
            // 
            // FormConnect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(441, 186);
            this.Controls.Add(this.txtCompany);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.rdoTwelveHours);
            this.Controls.Add(this.rdoEightHours);
            this.Controls.Add(this.rdoFourHours);
            this.Controls.Add(this.rdoTwoHours);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.rdoThirty);
            this.Controls.Add(this.btnOk);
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
    }
}
