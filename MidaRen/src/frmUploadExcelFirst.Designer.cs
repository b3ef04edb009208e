namespace MidaRen
{
    partial class frmUploadExcelFirst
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmUploadExcelFirst));
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkNoHDR = new System.Windows.Forms.CheckBox();
            this.btnClear = new System.Windows.Forms.Button();
            this.chkPrice = new System.Windows.Forms.CheckBox();
            this.PBar = new System.Windows.Forms.ProgressBar();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rdoAppend = new System.Windows.Forms.RadioButton();
            this.rdoCover = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btnOpenExcel = new System.Windows.Forms.Button();
            this.txtExcelFile = new System.Windows.Forms.TextBox();
            this.btnSaveOption = new System.Windows.Forms.Button();
            this.btnUpload = new System.Windows.Forms.Button();
            this.btnOpen = new System.Windows.Forms.Button();
            this.dgv_FieldRelation = new System.Windows.Forms.DataGridView();
            this.dgv_Excel = new System.Windows.Forms.DataGridView();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_FieldRelation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_Excel)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.chkNoHDR);
            this.panel1.Controls.Add(this.btnClear);
            this.panel1.Controls.Add(this.chkPrice);
            this.panel1.Controls.Add(this.PBar);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.btnOpenExcel);
            this.panel1.Controls.Add(this.txtExcelFile);
            this.panel1.Controls.Add(this.btnSaveOption);
            this.panel1.Controls.Add(this.btnUpload);
            this.panel1.Controls.Add(this.btnOpen);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1213, 67);
            this.panel1.TabIndex = 0;
            // 
            // chkNoHDR
            // 
            this.chkNoHDR.AutoSize = true;
            this.chkNoHDR.Location = new System.Drawing.Point(512, 17);
            this.chkNoHDR.Name = "chkNoHDR";
            this.chkNoHDR.Size = new System.Drawing.Size(60, 16);
            this.chkNoHDR.TabIndex = 20;
            this.chkNoHDR.Text = "无表头";
            this.chkNoHDR.UseVisualStyleBackColor = true;
            this.chkNoHDR.CheckedChanged += new System.EventHandler(this.chkHDR_CheckedChanged);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(1013, 15);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(75, 23);
            this.btnClear.TabIndex = 19;
            this.btnClear.Text = "取消对接";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // chkPrice
            // 
            this.chkPrice.AutoSize = true;
            this.chkPrice.Location = new System.Drawing.Point(854, 19);
            this.chkPrice.Name = "chkPrice";
            this.chkPrice.Size = new System.Drawing.Size(72, 16);
            this.chkPrice.TabIndex = 18;
            this.chkPrice.Text = "上传价格";
            this.chkPrice.UseVisualStyleBackColor = true;
            this.chkPrice.CheckedChanged += new System.EventHandler(this.chkPrice_CheckedChanged);
            // 
            // PBar
            // 
            this.PBar.Location = new System.Drawing.Point(932, 44);
            this.PBar.Name = "PBar";
            this.PBar.Size = new System.Drawing.Size(98, 2);
            this.PBar.TabIndex = 9;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rdoAppend);
            this.groupBox1.Controls.Add(this.rdoCover);
            this.groupBox1.Location = new System.Drawing.Point(679, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(171, 38);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            // 
            // rdoAppend
            // 
            this.rdoAppend.AutoSize = true;
            this.rdoAppend.Location = new System.Drawing.Point(89, 14);
            this.rdoAppend.Name = "rdoAppend";
            this.rdoAppend.Size = new System.Drawing.Size(71, 16);
            this.rdoAppend.TabIndex = 9;
            this.rdoAppend.Text = "新增上传";
            this.rdoAppend.UseVisualStyleBackColor = true;
            // 
            // rdoCover
            // 
            this.rdoCover.AutoSize = true;
            this.rdoCover.Checked = true;
            this.rdoCover.Location = new System.Drawing.Point(6, 14);
            this.rdoCover.Name = "rdoCover";
            this.rdoCover.Size = new System.Drawing.Size(71, 16);
            this.rdoCover.TabIndex = 8;
            this.rdoCover.TabStop = true;
            this.rdoCover.Text = "覆盖上传";
            this.rdoCover.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.Red;
            this.label2.Location = new System.Drawing.Point(102, 44);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(587, 12);
            this.label2.TabIndex = 6;
            this.label2.Text = "配置保存后，退出该配置画面，以后只需导出配件的Excel文件放到该路径下即可发布，发布后自动删除该文件";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(83, 12);
            this.label1.TabIndex = 5;
            this.label1.Text = "Excel路径文件";
            // 
            // btnOpenExcel
            // 
            this.btnOpenExcel.Image = global::MidaRen.Properties.Resources.PartsSearch;
            this.btnOpenExcel.Location = new System.Drawing.Point(474, 14);
            this.btnOpenExcel.Name = "btnOpenExcel";
            this.btnOpenExcel.Size = new System.Drawing.Size(24, 23);
            this.btnOpenExcel.TabIndex = 4;
            this.btnOpenExcel.Text = "...";
            this.btnOpenExcel.UseVisualStyleBackColor = true;
            this.btnOpenExcel.Click += new System.EventHandler(this.btnOpenExcel_Click);
            // 
            // txtExcelFile
            // 
            this.txtExcelFile.Location = new System.Drawing.Point(100, 14);
            this.txtExcelFile.Name = "txtExcelFile";
            this.txtExcelFile.Size = new System.Drawing.Size(372, 21);
            this.txtExcelFile.TabIndex = 3;
            // 
            // btnSaveOption
            // 
            this.btnSaveOption.Location = new System.Drawing.Point(932, 15);
            this.btnSaveOption.Name = "btnSaveOption";
            this.btnSaveOption.Size = new System.Drawing.Size(75, 23);
            this.btnSaveOption.TabIndex = 2;
            this.btnSaveOption.Text = "保存设置";
            this.btnSaveOption.UseVisualStyleBackColor = true;
            this.btnSaveOption.Click += new System.EventHandler(this.btnSaveOption_Click);
            // 
            // btnUpload
            // 
            this.btnUpload.Enabled = false;
            this.btnUpload.Location = new System.Drawing.Point(1104, 16);
            this.btnUpload.Name = "btnUpload";
            this.btnUpload.Size = new System.Drawing.Size(75, 23);
            this.btnUpload.TabIndex = 1;
            this.btnUpload.Text = "上传数据";
            this.btnUpload.UseVisualStyleBackColor = true;
            this.btnUpload.Visible = false;
            this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
            // 
            // btnOpen
            // 
            this.btnOpen.Location = new System.Drawing.Point(575, 13);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(98, 23);
            this.btnOpen.TabIndex = 0;
            this.btnOpen.Text = "打开Excel数据";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // dgv_FieldRelation
            // 
            this.dgv_FieldRelation.AllowUserToAddRows = false;
            this.dgv_FieldRelation.AllowUserToDeleteRows = false;
            this.dgv_FieldRelation.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_FieldRelation.Dock = System.Windows.Forms.DockStyle.Left;
            this.dgv_FieldRelation.Location = new System.Drawing.Point(0, 67);
            this.dgv_FieldRelation.Name = "dgv_FieldRelation";
            this.dgv_FieldRelation.ReadOnly = true;
            this.dgv_FieldRelation.RowHeadersWidth = 26;
            this.dgv_FieldRelation.RowTemplate.Height = 23;
            this.dgv_FieldRelation.Size = new System.Drawing.Size(262, 609);
            this.dgv_FieldRelation.TabIndex = 1;
            this.dgv_FieldRelation.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.dgv_FieldRelation_ColumnWidthChanged);
            this.dgv_FieldRelation.CurrentCellChanged += new System.EventHandler(this.dgv_FieldRelation_CurrentCellChanged);
            this.dgv_FieldRelation.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.dgv_FieldRelation_DataBindingComplete);
            this.dgv_FieldRelation.Scroll += new System.Windows.Forms.ScrollEventHandler(this.dgv_FieldRelation_Scroll);
            // 
            // dgv_Excel
            // 
            this.dgv_Excel.AllowUserToAddRows = false;
            this.dgv_Excel.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_Excel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgv_Excel.Location = new System.Drawing.Point(277, 67);
            this.dgv_Excel.Name = "dgv_Excel";
            this.dgv_Excel.RowHeadersWidth = 58;
            this.dgv_Excel.RowTemplate.Height = 23;
            this.dgv_Excel.Size = new System.Drawing.Size(936, 609);
            this.dgv_Excel.TabIndex = 2;
            this.dgv_Excel.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.dgv_Excel_RowPostPaint);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "Excel文件|*.xlsx;*.xls;*.csv|所有文件|*.*";
            // 
            // panel2
            // 
            this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel2.Location = new System.Drawing.Point(262, 67);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(15, 609);
            this.panel2.TabIndex = 3;
            // 
            // frmUploadExcelFirst
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1213, 676);
            this.Controls.Add(this.dgv_Excel);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.dgv_FieldRelation);
            this.Controls.Add(this.panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "frmUploadExcelFirst";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "配件通过Excel发布配置";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmUploadExcelFirst_FormClosed);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmUploadExcelFirst_KeyDown);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_FieldRelation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_Excel)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.DataGridView dgv_FieldRelation;
        private System.Windows.Forms.Button btnOpen;
        private System.Windows.Forms.Button btnUpload;
        private System.Windows.Forms.DataGridView dgv_Excel;
        private System.Windows.Forms.Button btnSaveOption;
        private System.Windows.Forms.TextBox txtExcelFile;
        private System.Windows.Forms.Button btnOpenExcel;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rdoCover;
        private System.Windows.Forms.RadioButton rdoAppend;
        private System.Windows.Forms.ProgressBar PBar;
        private System.Windows.Forms.CheckBox chkPrice;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.CheckBox chkNoHDR;
    }
}
