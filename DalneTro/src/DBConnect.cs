using System;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Runtime.Serialization.Json;
using Microsoft.Win32;
using ApiPub;

namespace DalneTro
{
    /// <summary>
    /// Wraps a single database connection. Open fills only one of SqlDbConn, OleDbConn or
    /// OdbcDbConn, chosen by DBDriver and the form of Server.
    /// </summary>
    public class DBConnect
    {
        public DBDrivers DBDriver;
        /// <summary>
        /// Set only after a successful open. Close resets it.
        /// </summary>
        public bool Opened = false;
        public string Server = "";
        public string Database = "";
        public string User = "";
        public string Password = "";
        /// <summary>
        /// Holds the last connection string built, password in clear. Log output goes through
        /// GetLogConnection.
        /// </summary>
        private string DBConnection = "";
        public SqlConnection SqlDbConn;
        public OleDbConnection OleDbConn;
        public OdbcConnection OdbcDbConn;
        /// <summary>
        /// 用于执行更新操作
        /// </summary>
        public MyDataControl.MyUpdateCommand MyUpdateCom;

        /// <summary>
        /// No connection is made here. Set Server, Database, User and Password, then call Open.
        /// </summary>
        public DBConnect(DBDrivers iDBDriver)
        {
            DBDriver = iDBDriver;
        }

        public OdbcConnection GetOdbcConnection()
        {
            return OdbcDbConn;
        }

        public SqlConnection GetSqlConnection()
        {
            return SqlDbConn;
        }

        public OleDbConnection GetOleConnection()
        {
            return OleDbConn;
        }

        /// <summary>
        /// String.Replace throws on an empty search string, so an empty password returns the text
        /// unmasked. Every occurrence of the password text is masked, even where it appears in
        /// another value.
        /// </summary>
        private string GetLogConnection()
        {
            if (string.IsNullOrEmpty(Password) || DBConnection == null)
            {
                return DBConnection;
            }
            // Password "ab" also turns "Database=lab" into "Database=l******".
            return DBConnection.Replace(Password, "******");
        }

        /// <summary>
        /// Check Opened for success. Most branches log a failure and still return true, but the
        /// Access DSN, MySQL and Sybase branches rethrow it.
        /// </summary>
        public bool Open()
        {
            if (DBDriver == DBDrivers.SQLServer)
            {
                // The loopback address goes through OLE DB with Windows authentication. User and
                // Password are ignored, and no data source is named.
                if (Server == "127.0.0.1")
                {
                    DBConnection = "Provider=SQLOLEDB;Integrated Security=SSPI;Persist Security Info=False;"
                        + "Initial Catalog=" + Database;
                    try
                    {
                        OleDbConn = new OleDbConnection(DBConnection);
                        OleDbConn.Open();
                        Opened = true;
                    }
                    catch (Exception e)
                    {
                        Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, e.ToString() + "\r\n"
                                + GetLogConnection());
                    }
                }
                else if (Server.IndexOf(".") == 0)
                {
                    if (User == "")
                    {
                        // A blank User switches to Windows authentication, and Password is not
                        // sent.
                        DBConnection = "Driver={SQL Server};Server=" + Server + ";Database=" + Database + ";Trusted_Connection=yes;";
                    }
                    else
                    {
                        DBConnection = "Driver={SQL Server};Server=" + Server + ";Database=" + Database + ";uid=" + User + ";pwd=" + Password
                            + ";pooling=false";
                    }
                    try
                    {
                        OdbcDbConn = new System.Data.Odbc.OdbcConnection(DBConnection);
                        OdbcDbConn.Open();
                        Opened = true;
                    }
                    catch (Exception e)
                    {
                        Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, e.ToString() + "\r\n"
                                + GetLogConnection());
                    }
                }
                else
                {
                    //SQL Server
                    if (Server == "" || Server.IndexOf(@"\") == 0)
                    {
                        // && binds tighter than ||. Integrated security is used when User is
                        // blank, or when it is "sa" with an empty password.
                        if (User == "" || (User == "sa")
                            && Password == "")
                        {
                            DBConnection = "Data Source=." + Server + ";Initial Catalog=" + Database
                                    + ";Integrated Security=True";
                        }
                        else
                        {
                            // pooling=false makes each Open a new physical connection and each
                            // Close a real disconnect.
                            DBConnection = "Server=." + Server + ";database=" + Database + ";uid=" + User + ";pwd=" + Password
                                + ";pooling=false";
                        }
                    }
                    else
                    {
                        // Any other server always uses a SQL login, even when User is blank.
                        DBConnection = "Server=" + Server + ";database=" + Database + ";uid=" + User + ";pwd=" + Password
                            + ";pooling=false";
                    }
                    try
                    {
                        SqlDbConn = new SqlConnection(DBConnection);
                        SqlDbConn.Open();
                        Opened = true;
                    }
                    catch (Exception e)
                    {
                        Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, e.ToString() + "\r\n"
                                + GetLogConnection());
                    }
                }
            }
            else if (DBDriver == DBDrivers.InterBase)
            {
                if ((Server == "" && Database.IndexOf("127.0.0.1:") >= 0) || Server == "INT")
                {
                    DBConnection = "Driver={Data Direct ODBC for InterBase};DB=" + Database + ";UID=" + User + ";PWD=" + Password;
                }
                else
                {
                    // Server and Database are joined by a colon, e.g. "db1" and "C:\d\x.fdb" give
                    // "db1:C:\d\x.fdb".
                    DBConnection = "Driver={Firebird/InterBase(r) driver};Client=fbclient.dll;DBNAME="
                        + (Server != "" ? Server + ":" : "") + Database + ";UID=" + User + ";PWD=" + Password;
                }
                // This is built outside the try, so a malformed connection string throws out of
                // Open instead of being logged. The FoxPro and Jet branches do the same.
                OdbcDbConn = new OdbcConnection(DBConnection);
                try
                {
                    OdbcDbConn.Open();
                    Opened = true;
                }
                catch (System.Exception e)
                {
                    Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, e.ToString() + "\r\n"
                            + GetLogConnection());
                }
            }
            else if (DBDriver == DBDrivers.FoxPro)
            {
                // No credentials are sent. SourceDB is the only caller-supplied part.
                DBConnection = "PWD=;SourceType=DBF;UID=;Collate=Machine;Deleted=Yes;BackgroundFetch=Yes;Exclusive=No;charset=utf8;Driver=Microsoft Visual FoxPro Driver;Null=Yes;SourceDB=" + Database;
                OdbcDbConn = new OdbcConnection(DBConnection);
                try
                {
                    OdbcDbConn.Open();
                    Opened = true;
                }
                catch (Exception e)
                {
                    Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, e.ToString() + "\r\n"
                            + GetLogConnection());
                }
            }
            else if (DBDriver == DBDrivers.Access)
            {
                // An empty Server means Database is a Jet file path. Otherwise Server is taken as
                // an ODBC DSN name.
                if (Server == "")
                {
                    DBConnection = "Provider=Microsoft.Jet.OleDb.4.0; Data Source="
                        + Database + ";jet oledb:database password=" + Password + ";";
                    OleDbConn = new OleDbConnection(DBConnection);
                    try
                    {
                        OleDbConn.Open();
                        Opened = true;
                    }
                    catch (Exception e)
                    {
                        Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, e.ToString() + "\r\n"
                                + GetLogConnection());
                    }
                }
                else
                {
                    // The user name is fixed in the string, so User is not used here.
                    DBConnection = "dsn=" + Server + ";UID=wellevo;PWD=" + Password + ";";
                    try
                    {
                        OdbcDbConn = new OdbcConnection(DBConnection);
                        OdbcDbConn.Open();
                        Opened = true;
                    }
                    catch (Exception e)
                    {
                        // The new exception keeps only the original text, not its type or inner
                        // exception. Opened stays false and MyUpdateCom is not created.
                        throw new System.Exception(e.ToString());
                    }
                }
            }
            else if (DBDriver == DBDrivers.MySQL)
            {
                // 实测MySQL Odbc驱动驱动列表里有下面的驱动名
                // 驱动名直接引用驱动列表里的值，如果改为用','代替空格或其它字符，连接会失败
                //MySQL Connector/ODBC 5.1
                //MySQL ODBC 5.1 Driver
                //MySQL ODBC 5.3 Unicode Driver
                //MySQL ODBC 5.3 ANSI Driver
                //MySQL ODBC 8.0 Unicode Driver
                DBConnection = "Driver={MySQL ODBC 8.0 Unicode Driver};Server=" + Server
                    + ";Database=" + Database
                    + ";User=" + User + "; Password=" + Password + ";Option=3;";
                try
                {
                    OdbcDbConn = new OdbcConnection(DBConnection);
                    OdbcDbConn.Open();
                    Opened = true;
                }
                catch (Exception e)
                {
                    throw new System.Exception(e.ToString());
                }
            }
            else if (DBDriver == DBDrivers.Sybase)
            {
                // Server is an ODBC DSN name here, not a host.
                DBConnection = "DSN=" + Server + ";Database=" + Database + ";UID=" + User + "; PWD=" + Password
                    + ";Charset=UTF8;";
                try
                {
                    OdbcDbConn = new OdbcConnection(DBConnection);
                    OdbcDbConn.Open();
                    Opened = true;
                }
                catch (Exception e)
                {
                    throw new System.Exception(DBConnection + "\r\n" + e.ToString());
                }
            }
            else if (DBDriver == DBDrivers.POSTGRE || DBDriver == DBDrivers.dBase)
            {
                if (DBDriver == DBDrivers.POSTGRE)
                    DBConnection = "Driver={PostgreSQL Unicode};Server=" + Server + ";Database=" + Database
                        + ";Uid=" + User + ";Pwd=" + Password + ";";
                else
                    DBConnection = "Driver={Microsoft dBase Driver (*.dbf)};DriverID=277;Dbq=" + Database + ";";
                try
                {
                    OdbcDbConn = new OdbcConnection(DBConnection);
                    OdbcDbConn.Open();
                    Opened = true;
                }
                catch (Exception e)
                {
                    throw new System.Exception(e.ToString());
                }
            }
            // Created even when opening failed, so its presence does not mean the connection is
            // usable.
            MyUpdateCom = new MyDataControl.MyUpdateCommand(this);
            // Also reached when DBDriver matches no branch, in which case no connection exists at
            // all.
            return true;
        }

        /// <summary>
        /// Only the first non-null connection, in the order SQL, ODBC, OLE DB, is closed.
        /// </summary>
        public void Close()
        {
            // Requires that Open created a connection. If none of the three was set, OleDbConn is
            // null here.
            if (SqlDbConn != null)
            {
                SqlDbConn.Close();
            }
            else if (OdbcDbConn != null)
            {
                OdbcDbConn.Close();
            }
            else
            {
                OleDbConn.Close();
            }
            Opened = false;
        }

        /// <summary>
        /// Maps null to DBNull.Value for use as a command parameter value.
        /// </summary>
        public object GetNullValue(object value)
        {
            if (value != null)
            {
                return value;
            }
            return DBNull.Value;
        }

        /// <summary>
        /// Only an OLE DB connection is searched. With a SQL or ODBC connection the result is
        /// always false. Names must match exactly, including case.
        /// </summary>
        public bool ExistTable(string TableName)
        {
            // Requires an OLE DB connection from Open, because OleDbConn is used without a null
            // check.
            if (SqlDbConn == null && OdbcDbConn == null)
            {
                OleDbConn.GetSchema();
                foreach (DataRow row in OleDbConn.GetSchema("Tables").Rows)
                {
                    if (row["TABLE_NAME"].ToString() == TableName)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Reads through SqlConnection only, so the DBConnect must have been opened by the SqlClient
    /// branch.
    /// </summary>
    public class MyDataReader
    {
        protected DBConnect DBC;
        private SqlCommand SqlCommand;
        private SqlDataReader SqlReader;
        public string SelectSql;
        public int FieldCount;
        private int PageSize = 0;
        private int PageIndex = -1;

        public MyDataReader(DBConnect inDBC)
        {
            DBC = inDBC;
        }

        public void ExecuteReader()
        {
            SqlCommand = DBC.GetSqlConnection().CreateCommand();
            SqlCommand.CommandText = SelectSql;
            // None of these connection strings enables MARS, so SqlClient allows one open reader
            // per connection. Close this reader before running another command on the same
            // DBConnect.
            SqlReader = SqlCommand.ExecuteReader();
            FieldCount = SqlReader.FieldCount;
        }

        /// <summary>
        /// Pages are 1-based. Page 3 with size 20 skips 40 rows, then Read yields up to 20. A page
        /// index of 0 or less disables paging.
        /// </summary>
        public void ExecuteReader(int inPageIndex, int inPageSize)
        {
            SqlCommand = DBC.GetSqlConnection().CreateCommand();
            SqlCommand.CommandText = SelectSql;
            SqlReader = SqlCommand.ExecuteReader();
            FieldCount = SqlReader.FieldCount;

            // Page 1 gives PageIndex 0 and skips nothing. A page size of 0 makes Read return false
            // at once.
            PageIndex = inPageIndex - 1;
            PageSize = inPageSize;
            // Skipping happens client-side on the full result. A short result ends the loop early,
            // and Read then returns false.
            for (int i = PageIndex * PageSize; i > 0; i--)
            {
                if (!SqlReader.Read())
                {
                    break;
                }
            }
        }

        /// <summary>
        /// PageSize serves as the count of rows left in the page. Once it reaches zero, Read
        /// returns false without touching the reader.
        /// </summary>
        public bool Read()
        {
            if (PageIndex >= 0)
            {
                if (PageSize == 0)
                {
                    return false;
                }
                PageSize--;
            }
            return SqlReader.Read();
        }

        public object GetValue(string FieldName)
        {
            // An unknown name throws IndexOutOfRangeException. A SQL NULL comes back as
            // DBNull.Value.
            return SqlReader[FieldName];
        }

        public object GetValue(int i)
        {
            return SqlReader[i];
        }

        public object GetName(int index)
        {
            // index is zero-based and must be below FieldCount.
            return SqlReader.GetName(index);
        }

        /// <summary>
        /// Cancel comes first so that Close does not read through the remaining unread rows.
        /// </summary>
        public void Close()
        {
            SqlCommand.Cancel();
            SqlReader.Close();
        }
    }

}
