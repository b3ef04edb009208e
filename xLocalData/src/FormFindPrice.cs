/*
 * Shows, read-only, the rows a caller-supplied SQL query returns from WebData.SoftDBC when the
 * form loads. The result columns must be named NO, DATE, VENDORNAME, PRICE, QUANTITY, PARTNO and
 * PARTNAME to fill the fixed grid columns.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ApiPub;
using DalneTro;

namespace xWebData
{
  public class FormFindPrice : Form
  {
    private MyDataTable MDTSPYDMXD;
    private IContainer components;
    private DataGridView dataGridView1;
    private Panel panel1;
    private DataGridViewTextBoxColumn NO;
    private DataGridViewTextBoxColumn DATE;
    private DataGridViewTextBoxColumn VENDORNAME;
    private DataGridViewTextBoxColumn PRICE;
    private DataGridViewTextBoxColumn QUANTITY;
    private DataGridViewTextBoxColumn PARTNO;
    private DataGridViewTextBoxColumn PARTNAME;
    private string SQL = "";
    public FormFindPrice(string szSql)
    {
      this.SQL = szSql;
      this.InitializeComponent();
      // Off so only the designer columns appear; result columns with other names stay hidden.
      this.dataGridView1.AutoGenerateColumns = false;
    }

    private void FormFindPrice_Load(object sender, EventArgs e)
    {
      this.MDTSPYDMXD = MyDataControl.GetRecordSet(WebData.SoftDBC, this.SQL, "");
      this.dataGridView1.DataSource = this.MDTSPYDMXD.Data;
    }

    /// <summary>
    /// Escape works from any child control because KeyPreview is set in InitializeComponent.
    /// </summary>
    private void FormFindPrice_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode != Keys.Escape)
        return;
      this.Close();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      DataGridViewCellStyle headerCellStyle = new DataGridViewCellStyle();
      this.dataGridView1 = new DataGridView();
      this.panel1 = new Panel();
      this.NO = new DataGridViewTextBoxColumn();
      this.DATE = new DataGridViewTextBoxColumn();
      this.VENDORNAME = new DataGridViewTextBoxColumn();
      this.PRICE = new DataGridViewTextBoxColumn();
      this.QUANTITY = new DataGridViewTextBoxColumn();
      this.PARTNO = new DataGridViewTextBoxColumn();
      this.PARTNAME = new DataGridViewTextBoxColumn();
      ((ISupportInitialize) this.dataGridView1).BeginInit();
      this.SuspendLayout();
      this.dataGridView1.AllowUserToAddRows = false;
      this.dataGridView1.AllowUserToDeleteRows = false;
      headerCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
      headerCellStyle.BackColor = SystemColors.Control;
      headerCellStyle.Font = new Font("宋体", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte) 134);
      headerCellStyle.ForeColor = SystemColors.WindowText;
      headerCellStyle.SelectionBackColor = SystemColors.Highlight;
      headerCellStyle.SelectionForeColor = SystemColors.HighlightText;
      headerCellStyle.WrapMode = DataGridViewTriState.True;
      this.dataGridView1.ColumnHeadersDefaultCellStyle = headerCellStyle;
      this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] { this.NO, this.DATE, this.VENDORNAME, this.PRICE, this.QUANTITY, this.PARTNO, this.PARTNAME });
      this.dataGridView1.Dock = DockStyle.Fill;
      this.dataGridView1.Location = new Point(0, 15);
      this.dataGridView1.Name = "dataGridView1";
      this.dataGridView1.ReadOnly = true;
      this.dataGridView1.RowHeadersWidth = 20;
      this.dataGridView1.RowTemplate.Height = 23;
      this.dataGridView1.Size = new Size(818, 335);
      this.dataGridView1.TabIndex = 3;
      this.panel1.Dock = DockStyle.Top;
      this.panel1.Location = new Point(0, 0);
      this.panel1.Name = "panel1";
      this.panel1.Size = new Size(818, 15);
      this.panel1.TabIndex = 2;
      this.NO.DataPropertyName = "NO";
      this.NO.HeaderText = "单号";
      this.NO.Name = "NO";
      this.NO.ReadOnly = true;
      this.DATE.DataPropertyName = "DATE";
      this.DATE.HeaderText = "日期";
      this.DATE.Name = "DATE";
      this.DATE.ReadOnly = true;
      this.DATE.Width = 80;
      this.VENDORNAME.DataPropertyName = "VENDORNAME";
      this.VENDORNAME.HeaderText = "客户";
      this.VENDORNAME.Name = "VENDORNAME";
      this.VENDORNAME.ReadOnly = true;
      this.VENDORNAME.Width = 150;
      this.PRICE.DataPropertyName = "PRICE";
      this.PRICE.HeaderText = "价格";
      this.PRICE.Name = "PRICE";
      this.PRICE.ReadOnly = true;
      this.PRICE.Width = 80;
      this.QUANTITY.DataPropertyName = "QUANTITY";
      this.QUANTITY.HeaderText = "数量";
      this.QUANTITY.Name = "QUANTITY";
      this.QUANTITY.ReadOnly = true;
      this.QUANTITY.Width = 60;
      this.PARTNO.DataPropertyName = "PARTNO";
      this.PARTNO.HeaderText = "配件号";
      this.PARTNO.Name = "PARTNO";
      this.PARTNO.ReadOnly = true;
      this.PARTNO.Width = 120;
      this.PARTNAME.DataPropertyName = "PARTNAME";
      this.PARTNAME.HeaderText = "配件名";
      this.PARTNAME.Name = "PARTNAME";
      this.PARTNAME.ReadOnly = true;
      this.PARTNAME.Width = 150;
      this.AutoScaleDimensions = new SizeF(6f, 12f);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new Size(818, 350);
      this.Controls.Add(this.dataGridView1);
      this.Controls.Add(this.panel1);
      this.KeyPreview = true;
      this.Name = "FormFindPrice";
      this.StartPosition = FormStartPosition.CenterScreen;
      this.Text = "查看历史价格";
      this.Load += new EventHandler(this.FormFindPrice_Load);
      this.KeyDown += new KeyEventHandler(this.FormFindPrice_KeyDown);
      ((ISupportInitialize) this.dataGridView1).EndInit();
      this.ResumeLayout(false);
    }
  }
}
