/*
 * Lets the user set and test the connection held in a caller-supplied DBConnect, with starting
 * values read from MidaRen.ini in the startup folder. The constructor shows or hides fields and
 * fills them according to DBC.DBDriver. The select and driver buttons help fill the fields. The
 * connect button copies the fields into DBC, opens it and, on success, sets DialogResult OK and
 * saves the settings.
 */
using ApiPub;
using DalneTro;
using MidaRen;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace xWebData
{
	public class FormConnectDB : Form
	{
		/// <summary>
		/// Shared with the caller: btnConnectDB_Click writes the entered settings into this same
		/// object.
		/// </summary>
		private DBConnect DBC;

		private IContainer components;

		private TextBox txtServer;

		private TextBox txtDB;

		private TextBox txtUser;

		private TextBox txtPassword;

		private Label lblServer;

		private Label label2;

		private Label lblUser;

		private Label lblPassword;

		private Button btnConnectDB;

		private Button btnDBDir;

		private FolderBrowserDialog folderBrowserDialog1;

		private OpenFileDialog openFileDialog1;

		private Label lblInterBase;

		private Button btnDriver;

		/// <summary>
		/// Base address from DllBase, passed to every frmDownload dialog.
		/// </summary>
		private string WebUrl = "";

		public FormConnectDB(DBConnect inDBC, DllBase DllB)
		{
			this.InitializeComponent();
			this.WebUrl = DllB.WebUrl;
			this.DBC = inDBC;
			string iniFileFullPath = Application.StartupPath + "\\MidaRen.ini";
			iniFie mIni = new iniFie();
			mIni.ls_iniFileFullPath = iniFileFullPath;
			// File-based drivers take a folder or file path as the database, so the server and
			// user fields are hidden; the path comes from DATABASESOURCE, falling back to
			// DBC.Database when that key is empty.
			if (this.DBC.DBDriver == DBDrivers.VFP9 || this.DBC.DBDriver == DBDrivers.dBase)
			{
				this.btnDBDir.Visible = true;
				this.lblServer.Visible = false;
				this.txtServer.Visible = false;
				this.lblUser.Visible = false;
				this.txtUser.Visible = false;
				this.txtDB.Text = mIni.Read("DATABASE", "DATABASESOURCE", "");
				if (this.txtDB.Text == "")
				{
					this.txtDB.Text = this.DBC.Database;
				}
				this.txtPassword.Text = this.DBC.Password;
				if (this.DBC.DBDriver == DBDrivers.VFP9)
				{
					this.lblPassword.Visible = false;
					this.txtPassword.Visible = false;
					// If the VFP ODBC DLL is missing from the system directory, a download dialog
					// opens modally before the form appears.
					if (!File.Exists(Environment.SystemDirectory + "\\vfpodbc.dll"))
					{
						new frmDownload(this.WebUrl, "VFPODBC").ShowDialog();
					}
				}
				else
				{
					this.btnDriver.Visible = false;
				}
			}
			else
			{
				// Firebird/InterBase takes server and database from DBC, not the ini file, fixes
				// the user name and supplies a default password when DBC has none.
				if (this.DBC.DBDriver == DBDrivers.Firebird_Interbase)
				{
					this.btnDBDir.Visible = true;
					this.txtServer.Text = this.DBC.Server;
					this.txtDB.Text = this.DBC.Database;
					this.txtUser.Text = "SYSDBA";
					if (this.DBC.Password == "")
					{
						this.txtPassword.Text = "masterkey";
					}
					else
					{
						this.txtPassword.Text = this.DBC.Password;
					}
				}
				else
				{
					if (this.DBC.DBDriver == DBDrivers.MYSQL)
					{
						this.txtServer.Text = mIni.Read("DATABASE", "Server", "");
						if (this.txtServer.Text == "")
						{
							this.txtServer.Text = "127.0.0.1:3306";
						}
						this.txtDB.Text = mIni.Read("DATABASE", "Database", "");
						this.txtUser.Text = mIni.Read("DATABASE", "User", "");
						if (this.txtUser.Text == "")
						{
							this.txtUser.Text = "root";
						}
						this.txtPassword.Text = EncryptAndDecrypt.DecryptDES(mIni.Read("DATABASE", "Password", ""), "KEY_HERE");
					}
					else
					{
						if (this.DBC.DBDriver == DBDrivers.POSTGRE)
						{
							this.txtServer.Text = mIni.Read("DATABASE", "Server", "");
							this.txtDB.Text = mIni.Read("DATABASE", "Database", "");
							this.txtUser.Text = mIni.Read("DATABASE", "User", "");
							this.txtPassword.Text = EncryptAndDecrypt.DecryptDES(mIni.Read("DATABASE", "Password", ""), "KEY_HERE");
						}
						else
						{
							// Any other driver reads all four values from the ini file.
							this.btnDriver.Visible = false;
							this.txtServer.Text = mIni.Read("DATABASE", "Server", "");
							this.txtDB.Text = mIni.Read("DATABASE", "Database", "");
							this.txtUser.Text = mIni.Read("DATABASE", "User", "");
							this.txtPassword.Text = EncryptAndDecrypt.DecryptDES(mIni.Read("DATABASE", "Password", ""), "KEY_HERE");
							// With no saved database, a separate SQL connection probes the server;
							// if the default server fails, "(local)" is tried and shown, and a
							// second failure returns early with the database field empty.
							if (this.txtDB.Text == "")
							{
								DBConnect myConn = new DBConnect(DBDrivers.SQL);
								try
								{
									myConn.Open();
								}
								catch (Exception)
								{
									this.txtServer.Text = "(local)";
									myConn.Server = this.txtServer.Text;
									try
									{
										myConn.Open();
									}
									catch (Exception)
									{
										MessageBox.Show("连接数据库失败，请确定该机是主机并且以管理员身份执行程序！");
										return;
									}
								}
								// Lists databases with dbid above 4, excluding ReportServer ones,
								// with their data file paths.
								MyDataTable MDT = MyDataControl.GetRecordSet(myConn, "select name,'' as moddate,filename,'0' as filesize from SysDataBases where dbid>4 and name not like 'ReportServer%'", "");
								myConn.Close();
								string strDB = "";
								long dbLength = 0L;
								// Keeps the largest existing file written within 30 days; e.g. 5
								// MB written 3 days ago beats 50 MB written 40 days ago. If none
								// qualify the field stays empty.
								for (int i = 0; i < MDT.Data.Rows.Count; i++)
								{
									if (File.Exists(MyDataControl.GetFieldValue(MDT, i, "filename")))
									{
										FileInfo fileInfo = new FileInfo(MyDataControl.GetFieldValue(MDT, i, "filename"));
										if (Math.Abs((fileInfo.LastWriteTime - DateTime.Now).Days) < 30 && dbLength < fileInfo.Length)
										{
											strDB = MyDataControl.GetFieldValue(MDT, i, "name");
											dbLength = fileInfo.Length;
										}
									}
								}
								this.txtDB.Text = strDB;
							}
						}
					}
				}
			}
		}

		private void btnConnectDB_Click(object sender, EventArgs e)
		{
			this.DBC.Server = this.txtServer.Text;
			this.DBC.User = this.txtUser.Text;
			this.DBC.Password = this.txtPassword.Text;
			string iniFileFullPath = Application.StartupPath + "\\MidaRen.ini";
			iniFie mIni = new iniFie();
			mIni.ls_iniFileFullPath = iniFileFullPath;
			// With DATABASESOURCE empty the field becomes DBC.Database; otherwise it is saved back
			// to DATABASESOURCE and DBC.Database is left unchanged.
			if (mIni.Read("DATABASE", "DATABASESOURCE", "") == "")
			{
				this.DBC.Database = this.txtDB.Text;
				mIni.Write("DATABASE", "Database", this.txtDB.Text);
			}
			else
			{
				mIni.Write("DATABASE", "DATABASESOURCE", this.txtDB.Text);
			}
			// IndexOf > 0 ignores a comma in first position; for "A,B" each name is opened and
			// closed in turn, leaving DBC.Database as "B" for the open below.
			if (this.DBC.DBDriver == DBDrivers.SQL && this.DBC.Database.IndexOf(",") > 0)
			{
				string[] databases = this.DBC.Database.Split(new char[]
				{
					','
				});
				for (int i = 0; i < databases.Length; i++)
				{
					this.DBC.Database = databases[i];
					this.DBC.Open();
					this.DBC.Close();
				}
			}
			try
			{
				// Server, user and encrypted password are saved only after Open succeeds, while
				// the database key above is written whatever the outcome.
				this.DBC.Open();
				base.DialogResult = DialogResult.OK;
				mIni.Write("DATABASE", "Server", this.DBC.Server);
				mIni.Write("DATABASE", "User", this.DBC.User);
				mIni.Write("DATABASE", "Password", EncryptAndDecrypt.EncryptDES(this.DBC.Password, "KEY_HERE"));
			}
			catch (Exception ex)
			{
				MessageBox.Show("连接本地数据库失败！" + ex.Message);
			}
		}

		/// <summary>
		/// VFP9 browses for a folder, dBase and Firebird/InterBase for a file, and SQL lists
		/// databases on the typed server through FormGetSQLDB; cancelling leaves txtDB unchanged.
		/// </summary>
		private void btnDBDir_Click(object sender, EventArgs e)
		{
			if (this.DBC.DBDriver == DBDrivers.VFP9)
			{
				if (this.folderBrowserDialog1.ShowDialog() == DialogResult.OK)
				{
					this.txtDB.Text = this.folderBrowserDialog1.SelectedPath;
				}
			}
			else
			{
				if (this.DBC.DBDriver == DBDrivers.dBase || this.DBC.DBDriver == DBDrivers.Firebird_Interbase)
				{
					if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
					{
						this.txtDB.Text = this.openFileDialog1.FileName;
					}
				}
				else
				{
					if (this.DBC.DBDriver == DBDrivers.SQL)
					{
						DBConnect myConn = new DBConnect(DBDrivers.SQL);
						myConn.Server = this.txtServer.Text;
						try
						{
							myConn.Open();
						}
						catch (Exception)
						{
							MessageBox.Show("连接数据库失败，请确定该机是主机！");
							return;
						}
						// The connection is closed and the dialog disposed whether or not a
						// database was chosen.
						FormGetSQLDB SQLDB = new FormGetSQLDB(myConn);
						if (SQLDB.ShowDialog() == DialogResult.OK)
						{
							this.txtDB.Text = SQLDB.strDB;
						}
						myConn.Close();
						SQLDB.Dispose();
					}
				}
			}
		}

		private void btnDriver_Click(object sender, EventArgs e)
		{
			if (this.DBC.DBDriver == DBDrivers.VFP9)
			{
				new frmDownload(this.WebUrl, "VFPODBC").ShowDialog();
			}
			else
			{
				if (this.DBC.DBDriver == DBDrivers.Firebird_Interbase)
				{
					// Exactly "INT" selects the InterBase package, any other non-empty text
					// Firebird, and an empty field shows a hint instead.
					if (this.txtServer.Text == "INT")
					{
						new frmDownload(this.WebUrl, "INTRBASEODBC").ShowDialog();
					}
					else
					{
						if (this.txtServer.Text != "")
						{
							new frmDownload(this.WebUrl, "FIREBIRDODBC").ShowDialog();
						}
						else
						{
							MessageBox.Show("Server输入：INT或127.0.0.1，INT是Interbase,另一个是Firebird。");
						}
					}
				}
				else
				{
					if (this.DBC.DBDriver == DBDrivers.MYSQL)
					{
						new frmDownload(this.WebUrl, "MYSQLVC").ShowDialog();
						// MySQL opens two download dialogs, one after the other.
						new frmDownload(this.WebUrl, "MYSQLODBC").ShowDialog();
					}
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// txtUser starts as "sa", which survives only for VFP9 and dBase, whose constructor branch
		/// never sets it.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtServer = new TextBox();
			this.txtDB = new TextBox();
			this.txtUser = new TextBox();
			this.txtPassword = new TextBox();
			this.lblServer = new Label();
			this.label2 = new Label();
			this.lblUser = new Label();
			this.lblPassword = new Label();
			this.btnConnectDB = new Button();
			this.btnDBDir = new Button();
			this.folderBrowserDialog1 = new FolderBrowserDialog();
			this.openFileDialog1 = new OpenFileDialog();
			this.lblInterBase = new Label();
			this.btnDriver = new Button();
			base.SuspendLayout();
			this.txtServer.Location = new Point(122, 33);
			this.txtServer.Name = "txtServer";
			this.txtServer.Size = new Size(143, 21);
			this.txtServer.TabIndex = 0;
			this.txtDB.Location = new Point(122, 69);
			this.txtDB.Name = "txtDB";
			this.txtDB.Size = new Size(143, 21);
			this.txtDB.TabIndex = 1;
			this.txtUser.Location = new Point(122, 110);
			this.txtUser.Name = "txtUser";
			this.txtUser.Size = new Size(143, 21);
			this.txtUser.TabIndex = 2;
			this.txtUser.Text = "sa";
			this.txtPassword.Location = new Point(122, 148);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new Size(143, 21);
			this.txtPassword.TabIndex = 3;
			this.lblServer.AutoSize = true;
			this.lblServer.Location = new Point(65, 39);
			this.lblServer.Name = "lblServer";
			this.lblServer.Size = new Size(41, 12);
			this.lblServer.TabIndex = 4;
			this.lblServer.Text = "服务器";
			this.label2.AutoSize = true;
			this.label2.Location = new Point(53, 73);
			this.label2.Name = "label2";
			this.label2.Size = new Size(53, 12);
			this.label2.TabIndex = 5;
			this.label2.Text = "数据账套";
			this.lblUser.AutoSize = true;
			this.lblUser.Location = new Point(77, 116);
			this.lblUser.Name = "lblUser";
			this.lblUser.Size = new Size(29, 12);
			this.lblUser.TabIndex = 6;
			this.lblUser.Text = "账户";
			this.lblPassword.AutoSize = true;
			this.lblPassword.Location = new Point(77, 154);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new Size(29, 12);
			this.lblPassword.TabIndex = 7;
			this.lblPassword.Text = "密码";
			this.btnConnectDB.Location = new Point(122, 188);
			this.btnConnectDB.Name = "btnConnectDB";
			this.btnConnectDB.Size = new Size(75, 23);
			this.btnConnectDB.TabIndex = 8;
			this.btnConnectDB.Text = "连接数据库";
			this.btnConnectDB.UseVisualStyleBackColor = true;
			this.btnConnectDB.Click += new EventHandler(this.btnConnectDB_Click);
			this.btnDBDir.ImageAlign = ContentAlignment.MiddleLeft;
			this.btnDBDir.Location = new Point(269, 68);
			this.btnDBDir.Name = "btnDBDir";
			this.btnDBDir.Size = new Size(40, 23);
			this.btnDBDir.TabIndex = 9;
			this.btnDBDir.Text = "选择";
			this.btnDBDir.UseVisualStyleBackColor = true;
			this.btnDBDir.Click += new EventHandler(this.btnDBDir_Click);
			this.folderBrowserDialog1.ShowNewFolderButton = false;
			this.openFileDialog1.FileName = "openFileDialog1";
			this.lblInterBase.AutoSize = true;
			this.lblInterBase.ForeColor = Color.Red;
			this.lblInterBase.Location = new Point(120, 9);
			this.lblInterBase.Name = "lblInterBase";
			this.lblInterBase.Size = new Size(125, 12);
			this.lblInterBase.TabIndex = 10;
			this.lblInterBase.Text = "InterBase 服务器为空";
			this.lblInterBase.Visible = false;
			this.btnDriver.Location = new Point(12, 188);
			this.btnDriver.Name = "btnDriver";
			this.btnDriver.Size = new Size(75, 23);
			this.btnDriver.TabIndex = 11;
			this.btnDriver.Text = "安装驱动";
			this.btnDriver.UseVisualStyleBackColor = true;
			this.btnDriver.Click += new EventHandler(this.btnDriver_Click);
			base.AutoScaleDimensions = new SizeF(6f, 12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(337, 232);
			base.Controls.Add(this.btnDriver);
			base.Controls.Add(this.lblInterBase);
			base.Controls.Add(this.btnDBDir);
			base.Controls.Add(this.btnConnectDB);
			base.Controls.Add(this.lblPassword);
			base.Controls.Add(this.lblUser);
			base.Controls.Add(this.label2);
			base.Controls.Add(this.lblServer);
			base.Controls.Add(this.txtPassword);
			base.Controls.Add(this.txtUser);
			base.Controls.Add(this.txtDB);
			base.Controls.Add(this.txtServer);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.Name = "FormConnectDB";
			base.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "连接数据库";
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
