/*
 * Holds the rows a select returned and writes their changes back to one table. Update reads the
 * table's key and columns with a zero-row schema query, builds one INSERT, UPDATE and DELETE text
 * from them, then for each changed row sets the matching text on DBC.MyUpdateCom, binds that row's
 * values and runs it. New values are bound as @column and original values as @old_column, read
 * through MyDataControl helpers. Data and DBC must be set before Update, as MyDataAdapter.Open
 * does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace DalneTro
{
    public class MyDataTable
    {
        /// <summary>
        /// Name of the table Update writes to; it is joined straight into the SQL text.
        /// </summary>
        public string MyEditTableName;
        public DataTable Data;
        public DBConnect DBC;
        public string SelectCommandText = "";
        public MyDataTable(string EditTableName)
        {
            this.MyEditTableName = EditTableName;
        }
        public MyDataTable(string[] EditTableName)
        {

        }
        #region 更新SQL语句
        private string GetInsertSql(string TableName, System.Data.DataColumn[] PrimaryKey, DataColumnCollection UpdateColumn)
        {
            // Column names are joined in collection order, so the column list and the values list
            // line up by position. Read-only columns (identity, computed) are left out, as in
            // GetUpdateSql.
            string retSql = "insert into " + TableName + "(";
            string strValue = " values" + "(";
            for (int i = 0; i < UpdateColumn.Count; i++)
            {
                if (!UpdateColumn[i].ReadOnly)
                {
                    retSql = retSql + UpdateColumn[i].ColumnName + ",";
                    strValue = strValue + "@" + UpdateColumn[i].ColumnName + ",";
                }
            }
            //移去最后一个逗号
            retSql = retSql.Remove(retSql.Length - 1, 1);
            retSql += ")";
            strValue = strValue.Remove(strValue.Length - 1, 1);
            strValue = strValue + ")";
            return retSql + strValue;
        }
        private void SetInsertValue(MyDataControl.MyUpdateCommand MyUC, DataColumnCollection UpdateColumn, int iRow)
        {
            for (int i = 0; i < UpdateColumn.Count; i++)
            {
                if (!UpdateColumn[i].ReadOnly)
                {
                    object ObjValue = MyDataControl.GetObjFieldValue(this, iRow, UpdateColumn[i].ColumnName);
                    MyUC.AddParam("@" + UpdateColumn[i].ColumnName, ObjValue);
                }
            }
        }
        private string GetUpdateSql(string TableName, System.Data.DataColumn[] PrimaryKey, DataColumnCollection UpdateColumn)
        {
            string retSql = "update " + " " + TableName + " set ";
            for (int i = 0; i < UpdateColumn.Count; i++)
            {
                bool bPrimaryKey = false;
                for (int j = 0; j < PrimaryKey.Length; j++)
                {
                    // Key columns are matched by exact, case-sensitive column name.
                    if (UpdateColumn[i].ColumnName == PrimaryKey[j].ColumnName)
                    {
                        bPrimaryKey = true;
                    }
                }
                if (bPrimaryKey == false && !UpdateColumn[i].ReadOnly)
                {
                    retSql = retSql + UpdateColumn[i].ColumnName + "=@" + UpdateColumn[i].ColumnName + ",";
                }
            }
            // Drops the trailing comma left after the last SET pair.
            retSql = retSql.Remove(retSql.Length - 1, 1);
            string strAnd = " where ";
            if (PrimaryKey.Length != 0)
            {
                for (int i = 0; i < PrimaryKey.Length; i++)
                {
                    retSql = retSql + strAnd + PrimaryKey[i].ColumnName + "=@old_" + PrimaryKey[i].ColumnName;
                    strAnd = " and ";
                }
            }
            else
            {
                for (int i = 0; i < UpdateColumn.Count; i++)
                {
                    retSql = retSql + strAnd + UpdateColumn[i].ColumnName + "=@old_" + UpdateColumn[i].ColumnName;
                    strAnd = " and ";
                }
            }
            return retSql;
        }
        private void SetUpdateValue(MyDataControl.MyUpdateCommand MyUC, System.Data.DataColumn[] PrimaryKey, System.Data.DataColumnCollection UpdateColumn, int iRow)
        {
            for (int i = 0; i < UpdateColumn.Count; i++)
            {
                bool bPrimaryKey = false;
                for (int j = 0; j < PrimaryKey.Length; j++)
                {
                    if (UpdateColumn[i].ColumnName == PrimaryKey[j].ColumnName)
                    {
                        bPrimaryKey = true;
                    }
                }
                if (bPrimaryKey == false && !UpdateColumn[i].ReadOnly)
                {
                    object ObjValue = MyDataControl.GetObjFieldValue(this, iRow, UpdateColumn[i].ColumnName);
                    MyUC.AddParam("@" + UpdateColumn[i].ColumnName, ObjValue);
                }
            }
            if (PrimaryKey.Length != 0)
            {
                for (int i = 0; i < PrimaryKey.Length; i++)
                {
                    object ObjValue = MyDataControl.GetOriginalFieldValue(this, iRow, PrimaryKey[i].ColumnName);
                    MyUC.AddParam("@old_" + PrimaryKey[i].ColumnName, ObjValue);
                }
            }
            else
            {
                for (int i = 0; i < UpdateColumn.Count; i++)
                {
                    object ObjValue = MyDataControl.GetOriginalFieldValue(this, iRow, UpdateColumn[i].ColumnName);
                    MyUC.AddParam("@old_" + UpdateColumn[i].ColumnName, ObjValue);
                }
            }
        }
        private string GetDeleteSql(string TableName, System.Data.DataColumn[] PrimaryKey, DataColumnCollection UpdateColumn)
        {
            string retSql = "delete from " + TableName;
            string strAnd = " where ";
            if (PrimaryKey.Length != 0)
            {
                for (int i = 0; i < PrimaryKey.Length; i++)
                {
                    retSql = retSql + strAnd + PrimaryKey[i].ColumnName + "=@old_" + PrimaryKey[i].ColumnName;
                    strAnd = " and ";
                }
            }
            else
            {
                for (int i = 0; i < UpdateColumn.Count; i++)
                {
                    retSql = retSql + strAnd + UpdateColumn[i].ColumnName + "=@old_" + UpdateColumn[i].ColumnName;
                    strAnd = " and ";
                }
            }
            return retSql;
        }

        private void SetDeleteValue(MyDataControl.MyUpdateCommand MyUC, System.Data.DataColumn[] PrimaryKey, System.Data.DataColumnCollection UpdateColumn, int iRow)
        {
            if (PrimaryKey.Length != 0)
            {
                for (int i = 0; i < PrimaryKey.Length; i++)
                {
                    object ObjValue = MyDataControl.GetOriginalFieldValue(this, iRow, PrimaryKey[i].ColumnName);
                    MyUC.AddParam("@old_" + PrimaryKey[i].ColumnName, ObjValue);
                }
            }
            else
            {
                for (int i = 0; i < UpdateColumn.Count; i++)
                {
                    object ObjValue = MyDataControl.GetOriginalFieldValue(this, iRow, UpdateColumn[i].ColumnName);
                    MyUC.AddParam("@old_" + UpdateColumn[i].ColumnName, ObjValue);
                }
            }
        }

        /// <summary>
        /// Runs "select * from T where 1=0" with AddWithKey, which returns no rows but loads column
        /// and key schema. Returns the key columns and replaces AllColumns with the table's
        /// columns.
        /// </summary>
        private System.Data.DataColumn[] GetPrimaryKey(string TableName, ref DataColumnCollection AllColumns)
        {
            System.Data.DataSet SchemaSet = new DataSet();
            if (DBC.SqlDbConn != null)
            {
                TheDoData.WriteDebug(1, "SQL");
                System.Data.SqlClient.SqlDataAdapter sqlDa = new System.Data.SqlClient.SqlDataAdapter("", DBC.GetSqlConnection());
                sqlDa.SelectCommand.CommandText = "select * from " + TableName + " where 1=0 ";
                sqlDa.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                sqlDa.Fill(SchemaSet, TableName);
            }
            else if (DBC.OdbcDbConn != null)
            {
                System.Data.Odbc.OdbcDataAdapter OdbcDa = new System.Data.Odbc.OdbcDataAdapter("", DBC.GetOdbcConnection());
                OdbcDa.SelectCommand.CommandText = "select * from " + TableName + " where 1=0 ";
                OdbcDa.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                OdbcDa.Fill(SchemaSet, TableName);
            }
            else
            {
                System.Data.OleDb.OleDbDataAdapter OleDa = new System.Data.OleDb.OleDbDataAdapter("", DBC.GetOleConnection());
                OleDa.SelectCommand.CommandText = "select * from " + TableName + " where 1=0 ";
                OleDa.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                OleDa.Fill(SchemaSet, TableName);
            }


            System.Data.DataColumn[] ret = SchemaSet.Tables[TableName].PrimaryKey;
            AllColumns = SchemaSet.Tables[TableName].Columns;
            // Walks backward because removing a column shifts the later indices; columns absent
            // from Data are dropped so the SQL names only columns the loaded rows have.
            for (int i = AllColumns.Count - 1; i >= 0; i--)
            {
                if (Data.Columns.IndexOf(AllColumns[i].ColumnName) < 0)
                {
                    AllColumns.Remove(AllColumns[i]);
                }
            }
            return ret;
        }
        #endregion
        #region 更新修改(执行Insert/update/delete)
        /// <summary>
        /// 执行Insert/update/delete
        /// </summary>
        /// <returns></returns>
        public int Update()
        {
            // Returns the summed row counts reported by each statement; an empty table returns 0
            // without querying the schema.
            if (this.Data.Rows.Count == 0) return 0;
            if (this.Data.Rows[0].RowState == DataRowState.Unchanged)
            {
                Data.Rows[0].BeginEdit();
                Data.Rows[0].EndEdit();
            }
            int RetRows = 0;
            DataColumnCollection UpdateColumn = null;
            // UpdateColumn is filled through the ref argument; the three SQL texts are built once
            // and reused for every row.
            System.Data.DataColumn[] PrimaryKey = GetPrimaryKey(MyEditTableName, ref UpdateColumn);
            string InsertSql = GetInsertSql(MyEditTableName, PrimaryKey, UpdateColumn);
            string UpdateSql = GetUpdateSql(MyEditTableName, PrimaryKey, UpdateColumn);
            string DeleteSql = GetDeleteSql(MyEditTableName, PrimaryKey, UpdateColumn);
            // Walks from the end because AcceptChanges on a Deleted row removes it from Rows,
            // which would shift the indices not yet visited.
            for (int i = Data.Rows.Count - 1; i >= 0; i--)
            {
                if (this.Data.Rows[i].RowState != DataRowState.Unchanged)
                {
                    int thisRows = 0;
                    if (Data.Rows[i].RowState == DataRowState.Added)
                    {
                        // For each row the command text is set first, then the values are bound,
                        // then the command runs.
                        DBC.MyUpdateCom.SetCommandText(InsertSql);
                        SetInsertValue(DBC.MyUpdateCom, UpdateColumn, i);
                        thisRows = DBC.MyUpdateCom.Update();
                    }
                    else if (Data.Rows[i].RowState == DataRowState.Deleted)
                    {
                        DBC.MyUpdateCom.SetCommandText(DeleteSql);
                        SetDeleteValue(DBC.MyUpdateCom, PrimaryKey, UpdateColumn, i);
                        thisRows = DBC.MyUpdateCom.Update();
                    }
                    else if (Data.Rows[i].RowState == DataRowState.Modified)
                    {
                        DBC.MyUpdateCom.SetCommandText(UpdateSql);
                        SetUpdateValue(DBC.MyUpdateCom, PrimaryKey, UpdateColumn, i);
                        thisRows = DBC.MyUpdateCom.Update();
                    }
                    // AcceptChanges turns Added and Modified rows into Unchanged and removes
                    // Deleted rows, so a second Update does not send them again.
                    Data.Rows[i].AcceptChanges();//乐观锁 
                    RetRows = RetRows + thisRows;
                }
            }
            return RetRows;
        }
        #endregion
    }
}
