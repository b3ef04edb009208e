/*
 * Runs SQL through whichever of three ADO.NET providers a DBConnect carries: SqlDbConn is checked
 * first, then OdbcDbConn, and OLE DB is used otherwise. The nested MyUpdateCommand is used in a
 * set order. SetCommandText builds the provider command, then Add, AddParam or ReplaceParam fill
 * in values, and Update runs it once and disposes it. GetRecordSet fills a MyDataTable for reads,
 * and the static field helpers read its Data table by row index and column name. Failures in
 * Update and GetRecordSet are appended to ExceptionService.log under Comm.GetThisPath() and
 * rethrown as a new Exception whose message is the original exception's full text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Odbc;
using ApiPub;

namespace DalneTro
{
    public class MyDataControl
    {
        /// <summary>
        /// Only one of the three command fields is ever set, by SetCommandText. Every other method
        /// picks its branch by testing SqlDbCmd, then OdbcDbCmd, and otherwise uses OleDbCmd, so
        /// SetCommandText must run before any of them.
        /// </summary>
        public class MyUpdateCommand
        {
            private System.Data.SqlClient.SqlCommand SqlDbCmd;
            private System.Data.OleDb.OleDbCommand OleDbCmd;
            public System.Data.Odbc.OdbcCommand OdbcDbCmd;
            private DBConnect DBC;
            public MyUpdateCommand(DBConnect DBConn)
            {
                // Only the connection is kept here; no command exists until SetCommandText is
                // called.
                DBC = DBConn;
                if (DBC.SqlDbConn != null) { }
                else if (DBC.OdbcDbConn != null) { }
                else { }
            }
            /// <summary>
            /// 设置语句
            /// </summary>
            /// <param name="CmdText"></param>
            public void SetCommandText(string CmdText)
            {
                // A second call builds a fresh command for the same provider, so any parameters
                // added to the earlier one are dropped.
                if (DBC.SqlDbConn != null)
                    SqlDbCmd = new SqlCommand(CmdText, DBC.GetSqlConnection());
                else if (DBC.OdbcDbConn != null)
                    OdbcDbCmd = new System.Data.Odbc.OdbcCommand(CmdText, DBC.GetOdbcConnection());
                else
                    OleDbCmd = new OleDbCommand(CmdText, DBC.GetOleConnection());
            }
            /// <summary>
            /// Only an ODBC command is changed; for SQL Server and OLE DB this does nothing. The
            /// value is inlined as a quoted literal with each single quote doubled, and null
            /// becomes an empty literal, so O'Neil is written as 'O''Neil'. Every occurrence of the
            /// name is replaced, including the start of a longer name that begins with it.
            /// </summary>
            public void ReplaceParam(string ParameterName, string value)
            { 
                 if (OdbcDbCmd != null)
                {
                    OdbcDbCmd.CommandText = OdbcDbCmd.CommandText.Replace(ParameterName, "'" + (value ?? "").Replace("'", "''") + "'");
                }
            }
            /// <summary>
            /// 增加参数
            /// </summary>
            /// <param name="ParameterName"></param>
            /// <param name="value"></param>
            /// <param name="DataType"></param>
            public void Add(string ParameterName, object value, string DataType)
            {
                if (SqlDbCmd != null)
                {
                    SqlDbCmd.Parameters.Add(new System.Data.SqlClient.SqlParameter(ParameterName, value));
                }
                else if (OdbcDbCmd != null)
                {
                    // ODBC binds ? by position. The name becomes ? only where a comma or close
                    // parenthesis follows it, as in a VALUES list, so calls must follow the order
                    // in which the names appear in the text.
                    OdbcDbCmd.CommandText = OdbcDbCmd.CommandText.Replace(ParameterName + ",", "?,");
                    OdbcDbCmd.CommandText = OdbcDbCmd.CommandText.Replace(ParameterName + ")", "?)");
                    // With DataType "text" the value is bound unchanged as OdbcType.Text; any
                    // other DataType passes the value through Comm.ToString and binds it under the
                    // name "?".
                    if (DataType == "text")
                    {
                        var OdbcPa = new System.Data.Odbc.OdbcParameter(ParameterName, System.Data.Odbc.OdbcType.Text);
                        OdbcPa.Value = value;
                        OdbcDbCmd.Parameters.Add(OdbcPa);
                    }
                    else
                    {
                        OdbcDbCmd.Parameters.AddWithValue("?", Comm.ToString(value));
                    }
                }
                else
                {
                    OleDbCmd.Parameters.Add(new System.Data.OleDb.OleDbParameter(ParameterName, value));
                }
            }
            /// <summary>
            /// In every provider a null value is bound as DBNull.Value. Unlike Add, the ODBC branch
            /// goes through ToOdbcPlaceholder, which also catches names followed by whitespace, a
            /// semicolon or the end of the text.
            /// </summary>
            public void AddParam(string ParameterName, object value)
            {
                if (SqlDbCmd != null)
                {
                    if (value == null)
                        SqlDbCmd.Parameters.AddWithValue(ParameterName, System.DBNull.Value);
                    else
                        SqlDbCmd.Parameters.AddWithValue(ParameterName, value);
                    return;
                }
                if (OdbcDbCmd != null)
                {
                    // A name given without its marker stands for ":name" in the text.
                    if (ParameterName[0] != '@' && ParameterName[0] != ':')
                        ParameterName = ":" + ParameterName;
                    // Each call appends one positional parameter, so AddParam must be called in
                    // the order the names occur in the command text.
                    OdbcDbCmd.CommandText = ToOdbcPlaceholder(OdbcDbCmd.CommandText, ParameterName);
                    if (value == null)
                        OdbcDbCmd.Parameters.AddWithValue("?", System.DBNull.Value);
                    else
                        OdbcDbCmd.Parameters.AddWithValue("?", value);
                    return;
                }
                if (value == null)
                    OleDbCmd.Parameters.AddWithValue(ParameterName, System.DBNull.Value);
                else
                    OleDbCmd.Parameters.AddWithValue(ParameterName, value);
            }

            /// <summary>
            /// Returns the affected-row count from ExecuteNonQuery. The command is disposed after a
            /// successful run, so it can run only once per SetCommandText.
            /// </summary>
            public int Update()
            {
                int i = 0;
                string errPa = "";
                try
                {
                    if (SqlDbCmd != null)
                    {
                        i = SqlDbCmd.ExecuteNonQuery();
                        SqlDbCmd.Dispose();
                    }
                    else if (OdbcDbCmd != null)
                    {
                        i = OdbcDbCmd.ExecuteNonQuery();
                        OdbcDbCmd.Dispose();
                    }
                    else
                    {
                        i = OleDbCmd.ExecuteNonQuery();
                        OleDbCmd.Dispose();
                    }
                }
                catch (System.Exception ex)
                {
                    // The log entry holds the command text, then one name=value line per
                    // parameter. In the SQL Server branch a null value is logged by its index
                    // rather than its name, for example 2=null.
                    if (SqlDbCmd != null)
                    {
                        errPa = SqlDbCmd.CommandText + "\r\n";
                        for (int cc = 0; cc < SqlDbCmd.Parameters.Count; cc++)
                        {
                            if (SqlDbCmd.Parameters[cc].Value == null)
                                errPa = errPa + cc.ToString() + "=null\r\n";
                            else
                                errPa = errPa + SqlDbCmd.Parameters[cc].ParameterName + "=" + (SqlDbCmd.Parameters[cc].Value == null ? "null" : SqlDbCmd.Parameters[cc].Value.ToString()) + "\r\n";
                        }
                    }
                    else if (OdbcDbCmd != null)
                    {
                        errPa = OdbcDbCmd.CommandText + "\r\n";
                        for (int cc = 0; cc < OdbcDbCmd.Parameters.Count; cc++)
                        {
                            if (OdbcDbCmd.Parameters[cc].Value == null || OdbcDbCmd.Parameters[cc].Value == System.DBNull.Value)
                                errPa = errPa + OdbcDbCmd.Parameters[cc].ParameterName + "=null\r\n";
                            else
                                errPa = errPa + OdbcDbCmd.Parameters[cc].ParameterName + "=" + OdbcDbCmd.Parameters[cc].Value.ToString() + "\r\n";
                        }
                    }
                    else
                    {
                        errPa = OleDbCmd.CommandText + "\r\n";
                        for (int cc = 0; cc < OleDbCmd.Parameters.Count; cc++)
                        {
                            if (OleDbCmd.Parameters[cc].Value == null)
                                errPa = errPa + OleDbCmd.Parameters[cc].ParameterName + "=null\r\n";
                            else
                                errPa = errPa + OleDbCmd.Parameters[cc].ParameterName + "=" + OleDbCmd.Parameters[cc].Value.ToString() + "\r\n";
                        }
                    }
                    Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, ex.ToString() + "\r\n" + errPa);
                    // The new exception carries ex.ToString() as its message, so callers get the
                    // original type and stack trace only as text.
                    throw new Exception(ex.ToString());
                }
                return i;
            }
            /// <summary>
            /// Disposes whichever command SetCommandText created. Like Update, it takes the OLE DB
            /// branch when neither other field is set, so SetCommandText must have run first.
            /// </summary>
            public void Dispose()
            {
                if (SqlDbCmd != null)
                {
                    SqlDbCmd.Dispose();
                }
                else if (OdbcDbCmd != null)
                {
                    OdbcDbCmd.Dispose();
                }
                else
                {
                    OleDbCmd.Dispose();
                }
            }
        }



        private DBConnect DBC;
        public MyDataControl(DBConnect DBConn)
        {
            DBC = DBConn;
        }
        /// <summary>
        /// The SQL text is edited for ODBC: the name followed by a comma, a close parenthesis, a
        /// space, a line break, a tab, a semicolon or the end of text becomes "?". A name that is
        /// the prefix of another name would also rewrite that longer name, and a name longer than
        /// the text makes Substring throw.
        /// </summary>
        public static string ToOdbcPlaceholder(string CommandText, string ParameterName)
        {
            // Example: with name ":a", the text "INSERT INTO t VALUES(:a,:b)" becomes "INSERT INTO
            // t VALUES(?,:b)".
            foreach (string end in new[] { ",", ")", " ", "\r", "\n", "\t", ";" })
                CommandText = CommandText.Replace(ParameterName + end, "?" + end);
            // A name at the very end of the text has no terminator after it, so the loop above
            // misses it. This step handles it: "WHERE id=:id" becomes "WHERE id=?".
            if (CommandText.Substring(CommandText.Length - ParameterName.Length) == ParameterName)
                CommandText = CommandText.Remove(CommandText.Length - ParameterName.Length) + "?";
            return CommandText;
        }
        public static MyDataTable GetRecordSet(DBConnect DBC, string szSql)
        {
            // An empty edit table name means the filled DataTable is named theTable.
            return GetRecordSet(DBC, szSql, "");
        }
        public static MyDataTable GetRecordSet(DBConnect DBC, string szSql, string EditTable)
        {
            string szTableName;
            System.Data.DataSet DS;
            MyDataTable reTable = null;

            // szTableName only names the DataTable inside the DataSet. MyDataTable itself receives
            // the raw EditTable, which may be empty.
            if (EditTable == "")
                szTableName = "theTable";
            else
                szTableName = EditTable;
            reTable = new MyDataTable(EditTable);
            reTable.DBC = DBC;
            if (DBC.SqlDbConn != null)
            {
                try
                {
                    // The connection is opened only if DBC reports it closed, and nothing here
                    // closes it afterwards.
                    if (!DBC.Opened)
                    {
                        DBC.Open();
                    }
                    System.Data.SqlClient.SqlDataAdapter SqlDA;
                    SqlDA = new System.Data.SqlClient.SqlDataAdapter("", DBC.GetSqlConnection());
                    DS = new DataSet();
                    SqlDA.SelectCommand.CommandText = szSql;
                    // Only this SQL Server branch records SelectCommandText on the result.
                    reTable.SelectCommandText = szSql;
                    SqlDA.Fill(DS, szTableName);
                    reTable.Data = DS.Tables[szTableName];
                }
                catch (System.Exception ex)
                {
                    Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "Sql:" + ex.ToString());
                    throw new System.Exception(ex.ToString());
                }
            }
            else if (DBC.OdbcDbConn != null)
            {
                try
                {
                    if (!DBC.Opened)
                    {
                        DBC.Open();
                    }
                    if (DBC.DBDriver == DBDrivers.FoxPro)
                    {
                        System.Data.Odbc.OdbcCommand myOdbcCommand = new System.Data.Odbc.OdbcCommand(szSql, DBC.GetOdbcConnection());
                        System.Data.Odbc.OdbcDataReader theReader = myOdbcCommand.ExecuteReader();
                        System.Data.DataTable dataTable = new System.Data.DataTable();
                        System.Data.Odbc.OdbcDataAdapter myOdbcDataAdapter = new System.Data.Odbc.OdbcDataAdapter(szSql, DBC.GetOdbcConnection());
                        // FillSchema with SchemaType.Mapped supplies the columns and their types
                        // without loading rows. The open reader then supplies the rows, copied
                        // column by column by ordinal.
                        myOdbcDataAdapter.FillSchema(dataTable, SchemaType.Mapped);
                        while (theReader.Read())
                        {
                            DataRow dataRow = dataTable.NewRow();
                            // If any column of a row cannot be assigned, the whole row is skipped
                            // and reading continues, so the table can hold fewer rows than the
                            // query returned.
                            try
                            {
                                for (int i = 0; i < dataTable.Columns.Count; i++)
                                {
                                    dataRow[i] = theReader[i];
                                }
                            }
                            catch (System.Exception) { continue; }
                            dataTable.Rows.Add(dataRow);
                        }
                        theReader.Close();
                        myOdbcCommand.Dispose();
                        reTable.Data = dataTable;
                    }
                    else
                    {
                        DS = new DataSet();
                        System.Data.Odbc.OdbcDataAdapter OdbcDa = new System.Data.Odbc.OdbcDataAdapter(szSql, DBC.GetOdbcConnection());
                        OdbcDa.SelectCommand.CommandText = szSql;
                        // Fill with a source table name puts the first result set under that name,
                        // which is then read back by the same name.
                        OdbcDa.Fill(DS, szTableName);
                        reTable.Data = DS.Tables[szTableName];
                    }

                }
                catch (System.Exception ex)
                {
                    Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "ODBC:" + ex.ToString());
                    throw new System.Exception(ex.ToString());
                }
            }
            else
            {
                try
                {
                    if (!DBC.Opened)
                    {
                        DBC.Open();
                    }
                    System.Data.OleDb.OleDbDataAdapter OleDa;
                    OleDa = new System.Data.OleDb.OleDbDataAdapter("", DBC.GetOleConnection());
                    DS = new DataSet();
                    OleDa.SelectCommand.CommandText = szSql;
                    OleDa.Fill(DS, szTableName);
                    reTable.Data = DS.Tables[szTableName];
                }
                catch (System.Exception ex)
                {
                    Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "OLE:" + ex.ToString());
                    throw new System.Exception(ex.ToString());
                }
            }
            return reTable;
        }

        #region 数据集合函数
        /// <summary>
        /// 原始数据集的值
        /// </summary>
        /// <param name="FieldName"></param> 字段名称
        /// <returns></returns>
        public static object GetOriginalFieldValue(MyDataTable MDT, int iDataRow, string FieldName)
        {
            // Only the upper bound is checked. An index past the end returns null, while a
            // negative index reaches the Rows indexer and throws. Rows added after the fill have
            // no Original version, and the indexer throws for them.
            if (iDataRow < MDT.Data.Rows.Count)
            {
                return MDT.Data.Rows[iDataRow][FieldName, DataRowVersion.Original];
            }
            return null;
        }
        /// <summary>
        /// 当前数据集的值
        /// </summary>
        /// <param name="FieldName"></param> 字段名称
        /// <returns></returns>
        public static object GetObjFieldValue(MyDataTable MDT, int iDataRow, string FieldName)
        {
            if (iDataRow < MDT.Data.Rows.Count)
            {
                // Columns[FieldName] gives null for an unknown name, so reading .Ordinal throws. A
                // database NULL comes back as DBNull.Value, not null.
                return MDT.Data.Rows[iDataRow][MDT.Data.Columns[FieldName].Ordinal];
            }
            return null;
        }
        /// <summary>
        /// 当前数据集的值
        /// </summary>
        /// <param name="FieldName"></param> 字段名称
        /// <returns></returns>
        public static string GetFieldValue(MyDataTable MDT, int iDataRow, string FieldName)
        {
            if (iDataRow < MDT.Data.Rows.Count)
            {
                // DBNull.Value converts to an empty string, so a NULL field and a row past the end
                // both give "".
                return MDT.Data.Rows[iDataRow][MDT.Data.Columns[FieldName].Ordinal].ToString();
            }
            return "";
        }
        #endregion
    }
}
