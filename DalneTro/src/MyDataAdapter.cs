/*
 * Runs one SELECT against whichever provider DBConnect has open: SQL Server when SqlDbConn is set,
 * otherwise ODBC when OdbcDbConn is set, otherwise OLE DB. The constructor builds the matching
 * adapter, AddParam binds values to that adapter's select command, and Open fills a new DataSet
 * and returns a MyDataTable holding the filled table, the connection and the SQL text. Open tests
 * the connections in the same order as the constructor, so the same provider branch must apply at
 * both times.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Odbc;

namespace DalneTro
{
    public class MyDataAdapter
    {
        private DBConnect DBConn;
        private string SQL;
        private System.Data.DataSet DS;
        private MyDataTable MyRS;
        private System.Data.SqlClient.SqlDataAdapter SqlDA;
        private System.Data.OleDb.OleDbDataAdapter OleDA;
        private System.Data.Odbc.OdbcDataAdapter OdbcDA;
        /// <summary>
        /// Only one of SqlDA, OdbcDA and OleDA is created; the other two stay null, and AddParam
        /// uses that to pick its branch.
        /// </summary>
        public MyDataAdapter(DBConnect inDBConn, string szSql)
        {
            DBConn = inDBConn;
            SQL = szSql;
            if (DBConn.SqlDbConn != null)
            {
                try
                {
                    SqlDA = new SqlDataAdapter("", DBConn.GetSqlConnection());
                    SqlDA.SelectCommand.CommandText = szSql;
                }
                catch (System.Exception ex)
                {
                    // Rethrows as a plain Exception whose message is the whole ToString of the
                    // original, so callers cannot catch by the provider's exception type.
                    throw new Exception(ex.ToString());
                }
            }
            else if (DBConn.OdbcDbConn != null)
            {
                try
                {
                    OdbcDA = new OdbcDataAdapter(szSql, DBConn.GetOdbcConnection());
                }
                catch (System.Exception ex)
                {
                    throw new Exception(ex.ToString());
                }
            }
            else
            {
                try
                {
                    OleDA = new OleDbDataAdapter(szSql, DBConn.GetOleConnection());
                }
                catch (System.Exception ex)
                {
                    throw new Exception(ex.ToString());
                }
            }
        }

        public void AddParam(string ParameterName, object value)
        {
            if (SqlDA != null)
            {
                // A null value is sent as DBNull.Value so the parameter is passed as SQL NULL
                // rather than treated as not supplied.
                if (value == null)
                    SqlDA.SelectCommand.Parameters.AddWithValue(ParameterName, System.DBNull.Value);
                else
                    SqlDA.SelectCommand.Parameters.AddWithValue(ParameterName, value);
                return;
            }
            if (OdbcDA != null)
            {
                // ODBC binds parameters by position, so the value is added under "?" and the order
                // of AddParam calls decides which marker it fills.
                OdbcDA.SelectCommand.CommandText = MyDataControl.ToOdbcPlaceholder(OdbcDA.SelectCommand.CommandText, ParameterName);
                if (value == null)
                    OdbcDA.SelectCommand.Parameters.AddWithValue("?", System.DBNull.Value);
                else
                    OdbcDA.SelectCommand.Parameters.AddWithValue("?", value);
                return;
            }
            // Falls through to OLE DB, which also binds text-command parameters by position, so
            // the call order matters here too.
            if (value == null)
                OleDA.SelectCommand.Parameters.AddWithValue(ParameterName, System.DBNull.Value);
            else
                OleDA.SelectCommand.Parameters.AddWithValue(ParameterName, value);
        }


        public MyDataTable Open()
        {
            // The returned table's edit name is empty; Update builds its SQL from MyEditTableName.
            MyRS = new MyDataTable("");
            MyRS.DBC = DBConn;
            MyRS.SelectCommandText = SQL;
            // Each Open makes a new DataSet and MyDataTable, so tables returned by earlier calls
            // are not refilled.
            string szTableName = "theTable";
            DS = new DataSet();
            if (DBConn.SqlDbConn != null)
            {
                try
                {
                    SqlDA.Fill(DS, szTableName);
                    MyRS.Data = DS.Tables[szTableName];
                }
                catch (System.Exception ex)
                {
                    throw new Exception(ex.ToString());
                }
            }
            else if (DBConn.OdbcDbConn != null)
            {
                try
                {
                    OdbcDA.Fill(DS, szTableName);
                    MyRS.Data = DS.Tables[szTableName];
                }
                catch (System.Exception ex)
                {
                    throw new Exception(ex.ToString());
                }
            }
            else
            {
                try
                {
                    OleDA.Fill(DS, szTableName);
                    MyRS.Data = DS.Tables[szTableName];
                }
                catch (System.Exception ex)
                {
                    throw new Exception(ex.ToString());
                }
            }
            return MyRS;
        }
    }
}
