using System;
using System.Windows.Forms;
using ApiPub;
using DalneTro;

namespace xWebData
{
    /// <summary>
    /// 选择SQL Server上的数据账套
    /// </summary>
    public class FormGetSQLDB : Form
    {
        public string strDB = "";
        private ListBox lstDB;
        private Button btnOk;

        public FormGetSQLDB(DBConnect DBC)
        {
            InitializeComponent();
            // dbid above 4 skips SQL Server's four system databases. ReportServer databases are
            // also left out.
            MyDataTable MDT = MyDataControl.GetRecordSet(DBC, "select name from SysDataBases where dbid>4 and name not like 'ReportServer%' order by name", "");
            for (int i = 0; i < MDT.Data.Rows.Count; i++)
            {
                lstDB.Items.Add(MyDataControl.GetFieldValue(MDT, i, "name"));
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Double-clicking the list also runs this handler. strDB stays empty until a database
            // is selected.
            if (lstDB.SelectedItem == null)
            {
                MessageBox.Show("请选择数据账套！");
                return;
            }
            strDB = lstDB.SelectedItem.ToString();
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.lstDB = new System.Windows.Forms.ListBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // lstDB
            //
            this.lstDB.Location = new System.Drawing.Point(12, 12);
            this.lstDB.Name = "lstDB";
            this.lstDB.Size = new System.Drawing.Size(260, 200);
            this.lstDB.DoubleClick += new System.EventHandler(this.btnOk_Click);
            //
            // btnOk
            //
            this.btnOk.Location = new System.Drawing.Point(197, 222);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 25);
            this.btnOk.Text = "确定";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            //
            // FormGetSQLDB
            //
            this.ClientSize = new System.Drawing.Size(284, 259);
            this.Controls.Add(this.lstDB);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormGetSQLDB";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "选择数据账套";
            this.ResumeLayout(false);
        }
    }
}
