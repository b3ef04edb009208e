/*
 * Collects stock items from a local source database and writes them, one row at a time, into the
 * a_ware_supplier table of a second database. GetWebDataService reads MidaRen.ini and either hands
 * off to GetDataSoftType1 (softtype 1) or builds a select over wellevo_ware_supplier from SQL
 * fragments kept in the wellevo_sql table. Before that select it may run
 * ModWellevoWare_FoxPro_Access, which turns new, changed and deleted source items into stock and
 * modtime changes. Both paths end in ThreadWriteToWelleVoData, which passes each selected row to
 * WriteWelleVoRecord and then saves the run's timestamp. That one timestamp string is passed to
 * every a_ware_supplier write of a run, and errors go to ExceptionService.log in the program
 * folder.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Data;
using DalneTro;
using ApiPub;
using MyUpdateCommand = DalneTro.MyDataControl.MyUpdateCommand;

namespace xWebData
{
    /// <summary>
    /// Every member that does work is static, so callers never need an instance of this class.
    /// </summary>
    public class WebData
    {
        public WebData()
        {
        }

        /// <summary>
        /// Makes text fit inside a single-quoted SQL literal by doubling each quote, so O'Neil
        /// becomes O''Neil. A null value gives an empty string rather than throwing. The caller
        /// adds the surrounding quotes.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Relies on the order of the TypeCode enum. The range SByte through Decimal holds exactly
        /// the eleven integer, floating-point and decimal codes. Boolean and Char sit below it and
        /// DateTime and String sit above it, so none of those count as numeric.
        /// </summary>
        private static bool IsNumericTypeCode(TypeCode code)
        {
            return code >= TypeCode.SByte && code <= TypeCode.Decimal;
        }

        /// <summary>
        /// Renders a value as an unquoted SQL number. Null and DBNull become the keyword null.
        /// Values that already have a numeric type are printed with Convert.ToString. Anything
        /// else, such as the string "12.5", is parsed with Comm.StrToDouble and printed again, so
        /// quote characters never reach the statement.
        /// </summary>
        private static string SqlNumber(object value)
        {
            if (value == null || value == DBNull.Value)
                return "null";
            if (IsNumericTypeCode(Convert.GetTypeCode(value)))
                return Convert.ToString(value);
            return Comm.StrToDouble(value.ToString()).ToString();
        }

        /// <summary>
        /// Chooses the literal form from the column's type and not from the value's type. For a
        /// numeric column the value goes through SqlNumber, unquoted. For any other column, a null
        /// becomes null and every other value is quoted after SqlText, so a text value of O'Neil
        /// becomes 'O''Neil'.
        /// </summary>
        private static string SqlLiteral(object value, Type columnType)
        {
            if (IsNumericTypeCode(Type.GetTypeCode(columnType)))
                return SqlNumber(value);
            if (value == null || value == DBNull.Value)
                return "null";
            return "'" + SqlText(value.ToString()) + "'";
        }

        /// <summary>
        /// Handles the softtype 1 path. The item select is read from wellevo_sql on the target
        /// connection (DBCWellevoData) but is run against SoftDBC. iStep records how far the method
        /// got so the catch can log it with the failing SQL. The method returns 1 on success and
        /// -12 after any exception.
        /// </summary>
        private static int GetDataSoftType1(string company_name, DBConnect DBCWellevoData, DBConnect SoftDBC,
            int iDebug, string softtype, string ModTime, string DBName)
        {
            TheDoData.WriteDebug(iDebug, "----- GetDataSoftType1 Begin -----");
            MyDataTable SoftMDTWare;
            int iStep = 1;
            string szSql = "";
            try
            {
                TheDoData.WriteDebug(iDebug, "DBCWellevoData：Server=" + DBCWellevoData.Server + ",DB=" + DBCWellevoData.Database);
                // Both connections are opened only when they are not already open. SoftDBC is
                // closed at the end of the success path only, while DBCWellevoData is left open
                // for the caller.
                if (!DBCWellevoData.Opened) DBCWellevoData.Open();
                iStep = 2;
                TheDoData.WriteDebug(iDebug, "SoftDBC：Server=" + SoftDBC.Server + ",DB=" + SoftDBC.Database);
                if (!SoftDBC.Opened) SoftDBC.Open();
                iStep = 3;
                // This run's timestamp uses a two-digit year, e.g. 24-03-05 14:07:09.
                // ThreadWriteToWelleVoData zeroes every item whose modtime differs from this
                // exact string, so the same value must reach every write in the run.
                string strNowTime = System.DateTime.Now.ToString("yy-MM-dd") + " " + System.DateTime.Now.ToString("HH:mm:ss");
                iStep = 4;
                // The select may be split over several wellevo_sql rows named WARE_SELECT…, which
                // are joined in fieldname order. The order is textual, so WARE_SELECT10 sorts
                // before WARE_SELECT2.
                szSql = "select * from wellevo_sql where fieldname like 'WARE_SELECT%' order by fieldname ";
                TheDoData.WriteDebug(iDebug, "szSql=" + szSql);
                SoftMDTWare = MyDataControl.GetRecordSet(DBCWellevoData, szSql, "");
                szSql = "";
                for (int i = 0; i < SoftMDTWare.Data.Rows.Count; i++)
                    szSql += MyDataControl.GetFieldValue(SoftMDTWare, i, "fieldvalue");

                iStep = 5;
                // Each MATCH_ row holds an "old,new" pair used as a plain text replacement. A
                // value with no comma leaves szTmp with one element, so szTmp[1] throws and the
                // catch returns -12. The rules run in the order the rows come back.
                SoftMDTWare = MyDataControl.GetRecordSet(DBCWellevoData, "select * from wellevo_sql where fieldname like 'MATCH_%'", "");
                if (SoftMDTWare.Data.Rows.Count > 0)
                {
                    // Match rules are applied only to the text before the first
                    // "wellevo_ware_supplier". The part from that name onward is kept as is, so a
                    // rule can never rewrite the upload table's own name or columns. When the name
                    // is absent or is at position 0, the whole text is rewritten instead.
                    int iPos = szSql.IndexOf("wellevo_ware_supplier");
                    if (iPos > 0)
                    {
                        string szSqlHead = szSql.Substring(0, szSql.IndexOf("wellevo_ware_supplier"));
                        string szSqlTail = szSql.Remove(0, szSql.IndexOf("wellevo_ware_supplier"));
                        for (int i = 0; i < SoftMDTWare.Data.Rows.Count; i++)
                        {
                            string[] szTmp = MyDataControl.GetFieldValue(SoftMDTWare, i, "fieldvalue").Split(',');
                            szSqlHead = szSqlHead.Replace(szTmp[0], szTmp[1]);
                        }
                        szSql = szSqlHead + szSqlTail;
                    }
                    else
                    {
                        for (int i = 0; i < SoftMDTWare.Data.Rows.Count; i++)
                        {
                            string[] szTmp = MyDataControl.GetFieldValue(SoftMDTWare, i, "fieldvalue").Split(',');
                            szSql = szSql.Replace(szTmp[0], szTmp[1]);
                        }
                    }
                }

                iStep = 6;
                // The optional per-company filter comes from the row named WHERE_ plus
                // company_name. A non-empty value replaces the {WHERE} placeholder as " and
                // <filter>". Otherwise the placeholder is removed, so the select must already be
                // complete without it.
                SoftMDTWare = MyDataControl.GetRecordSet(DBCWellevoData, "select * from wellevo_sql where fieldname like 'WHERE_" + SqlText(company_name) + "'", "");
                if (SoftMDTWare.Data.Rows.Count > 0 && MyDataControl.GetFieldValue(SoftMDTWare, 0, "fieldvalue") != "")
                    szSql = szSql.Replace("{WHERE}", " and " + MyDataControl.GetFieldValue(SoftMDTWare, 0, "fieldvalue"));
                else
                    szSql = szSql.Replace("{WHERE}", "");
                TheDoData.WriteDebug(iDebug, "szSql=" + szSql);
                iStep = 7;
                SoftMDTWare = MyDataControl.GetRecordSet(SoftDBC, szSql, "");
                // For ODBC Access sources, except when Server is "zenrorix", four text columns are
                // decoded again. Each character is turned back into one byte through ISO-8859-1,
                // and the bytes are then read as GB2312. This requires the columns ware_name,
                // ware_unit, car_desc and quality to exist in the result.
                if (SoftDBC.DBDriver == DBDrivers.ODBCAccess)
                    if (SoftDBC.Server != "zenrorix")
                    {
                        for (int i = 0; i < SoftMDTWare.Data.Rows.Count; i++)
                        {
                            string strTmp = MyDataControl.GetFieldValue(SoftMDTWare, i, "ware_name");
                            strTmp = Encoding.GetEncoding("gb2312").GetString(Encoding.GetEncoding("iso-8859-1").GetBytes(strTmp));
                            SoftMDTWare.Data.Rows[i]["ware_name"] = strTmp;

                            strTmp = MyDataControl.GetFieldValue(SoftMDTWare, i, "ware_unit");
                            strTmp = Encoding.GetEncoding("gb2312").GetString(Encoding.GetEncoding("iso-8859-1").GetBytes(strTmp));
                            SoftMDTWare.Data.Rows[i]["ware_unit"] = strTmp;

                            strTmp = MyDataControl.GetFieldValue(SoftMDTWare, i, "car_desc");
                            strTmp = Encoding.GetEncoding("gb2312").GetString(Encoding.GetEncoding("iso-8859-1").GetBytes(strTmp));
                            SoftMDTWare.Data.Rows[i]["car_desc"] = strTmp;

                            strTmp = MyDataControl.GetFieldValue(SoftMDTWare, i, "quality");
                            strTmp = Encoding.GetEncoding("gb2312").GetString(Encoding.GetEncoding("iso-8859-1").GetBytes(strTmp));
                            SoftMDTWare.Data.Rows[i]["quality"] = strTmp;
                        }
                    }

                // The row count goes into the exception log even on success, so the log also
                // serves as a run record.
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true,
                    "产生需要上传数据：" + SoftMDTWare.Data.Rows.Count);
                iStep = 8;
                // Rows are handed over with softtype "1". This makes ThreadWriteToWelleVoData run
                // the zero-stock sweep that follows the per-row writes, and it keeps
                // WriteWelleVoRecord from writing uptime back to the source.
                ThreadWriteToWelleVoData(SoftMDTWare, DBCWellevoData, softtype, strNowTime, DBName);
                SoftDBC.Close();
            }
            catch (Exception oe)
            {
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true,
                    "GetDataSoftType1 Step=" + iStep + " szSql=" + szSql + "\r\n" + oe.Message);
                return -12;
            }
            return 1;
        }

        /// <summary>
        /// Entry point. It returns the result of GetDataSoftType1 when softtype is 1. Otherwise it
        /// returns -11 when copying FoxPro tables from DATABASESOURCE fails, -12 when preparing or
        /// running the select fails, and 1 once the rows have been handed to
        /// ThreadWriteToWelleVoData. A return of 1 does not mean that every row was written.
        /// </summary>
        public static int GetWebDataService(string company_name, DBConnect DBCWellevoData, DBConnect SoftDBC, string DBName)
        {
            iniFie SoftIni = new iniFie();
            string ls_Path = Comm.GetThisPath();
            string ls_IniPathName = ls_Path + "\\MidaRen.ini";
            SoftIni.ls_iniFileFullPath = ls_IniPathName;
            // DEBUG sets the level passed to TheDoData.WriteDebug, and it defaults to 0 when the
            // key is absent. softtype decides the path. ModTime is read here but is used only by
            // being passed on to GetDataSoftType1.
            int iDebug = Comm.StrToInt(SoftIni.Read("WEBDATA", "DEBUG", "0"));

            string softtype = SoftIni.Read("WEBDATA", "softtype", "");
            string ModTime = SoftIni.Read("WEBDATA", "modtime", "");
            if (softtype == "1")
            {
                return GetDataSoftType1(company_name, DBCWellevoData, SoftDBC,
                    iDebug, softtype, ModTime, DBName);
            }

            // This default stamp uses a four-digit year, unlike the softtype 1 path. For SQL
            // Server it is replaced further down with the server's own clock.
            string strNowTime = System.DateTime.Now.ToString("yyyy-MM-dd") + " " + System.DateTime.Now.ToString("HH:mm:ss");
            string szSql = "";
            TheDoData.WriteDebug(iDebug, "GetWebDataService Begin ");
            MyDataTable SoftMDTWare;
            string szExceptionMsg = "";
            try
            {
                if (!DBCWellevoData.Opened) DBCWellevoData.Open();
                if (!SoftDBC.Opened) SoftDBC.Open();

                // FoxPro tables are files. The tables named in WARE_COPY_TABLE (comma-separated)
                // are copied into the program folder, overwriting older copies, so the query runs
                // against local files. SoftDBC must be closed while the files are copied or moved,
                // and it is reopened afterwards.
                if (SoftDBC.DBDriver == DBDrivers.FoxPro)
                {
                    TheDoData.WriteDebug(iDebug, "FoxPro 检查 DATABASESOURCE配置");
                    SoftMDTWare = MyDataControl.GetRecordSet(SoftDBC, "select * from wellevo_sql where fieldname like 'WARE_COPY_TABLE%'");
                    if (SoftMDTWare.Data.Rows.Count > 0)
                    {
                        string szV = MyDataControl.GetFieldValue(SoftMDTWare, 0, "fieldvalue");
                        TheDoData.WriteDebug(iDebug, szV.Trim());
                        string[] lsTable = szV.Split(',');
                        // A non-empty DATABASESOURCE means an earlier run has already moved the
                        // data location into the program folder. Each listed table is then copied
                        // again from that source folder, and any copy error ends the method with
                        // -11.
                        string DATABASESOURCE = SoftIni.Read("DATABASE", "DATABASESOURCE", "");
                        if (DATABASESOURCE != "")
                        {
                            SoftDBC.Close();
                            try
                            {
                                for (int i = 0; i < lsTable.Length; i++)
                                {
                                    // The pattern name.* picks up every file that shares the
                                    // table's base name, so companion files are copied together
                                    // with the table file.
                                    string[] files = System.IO.Directory.GetFiles(DATABASESOURCE, lsTable[i].Trim() + ".*");
                                    for (int j = 0; j < files.Length; j++)
                                        System.IO.File.Copy(files[j], Comm.GetThisPath() + "\\" + Path.GetFileName(files[j]), true);
                                }

                                TheDoData.WriteDebug(iDebug, "复制成功");
                            }
                            catch (Exception se)
                            {
                                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true,
                                    "GetWebDataService " + se.Message);
                                return -11;
                            }
                            SoftDBC.Open();
                        }
                        else
                        {
                            // This branch handles a run where DATABASESOURCE is not yet set. The
                            // listed tables are copied from the current database folder, and the
                            // three wellevo tables are moved (not copied) into the program folder.
                            // The ini then records the old folder as DATABASESOURCE and the
                            // program folder as DATABASE. Later runs take the branch above. Errors
                            // here are caught by the outer catch and give -12, not -11.
                            SoftDBC.Close();

                            for (int i = 0; i < lsTable.Length; i++)
                            {
                                string[] files = System.IO.Directory.GetFiles(SoftDBC.Database, lsTable[i].Trim() + ".*");
                                for (int j = 0; j < files.Length; j++)
                                    System.IO.File.Copy(files[j], Comm.GetThisPath() + "\\" + Path.GetFileName(files[j]), true);
                            }

                            // Move throws when the destination already exists, so each move is
                            // guarded only by a check that the source file exists.
                            if (File.Exists(SoftDBC.Database + "\\wellevo_ware_supplier.dbf"))
                                System.IO.File.Move(SoftDBC.Database + "\\wellevo_ware_supplier.dbf", Comm.GetThisPath() + "\\wellevo_ware_supplier.dbf");

                            if (File.Exists(SoftDBC.Database + "\\wellevo_software.dbf"))
                                System.IO.File.Move(SoftDBC.Database + "\\wellevo_software.dbf", Comm.GetThisPath() + "\\wellevo_software.dbf");

                            if (File.Exists(SoftDBC.Database + "\\wellevo_sql.dbf"))
                                System.IO.File.Move(SoftDBC.Database + "\\wellevo_sql.dbf", Comm.GetThisPath() + "\\wellevo_sql.dbf");

                            SoftIni.Write("DATABASE", "DATABASESOURCE", SoftDBC.Database);
                            SoftIni.Write("DATABASE", "DATABASE", Comm.GetThisPath());
                            // SoftDBC is pointed at the program folder before it is reopened, so
                            // the rest of this method reads the moved wellevo tables there.
                            SoftDBC.Database = Comm.GetThisPath();
                            SoftDBC.Open();
                        }

                    }
                }


                // SQL Server's CONVERT style 120 returns the form yyyy-mm-dd hh:mi:ss. Using the
                // server clock keeps strNowTime consistent with modtime values the server writes
                // itself.
                if (SoftDBC.DBDriver == DBDrivers.MSSqlServer) //获得当前日期
                {
                    szSql = "select convert(varchar,getdate(),120)";
                    SoftMDTWare = MyDataControl.GetRecordSet(SoftDBC, szSql);
                    strNowTime = SoftMDTWare.Data.Rows[0][0].ToString();
                }

                TheDoData.WriteDebug(iDebug, "DB Open OK " + SoftDBC.Database);

                // Only the exact value "Y" sets bNoTrigger. A missing row or any other value
                // leaves it false.
                szSql = "select * from wellevo_sql where fieldname='NO_TRIGGER' ";
                SoftMDTWare = MyDataControl.GetRecordSet(SoftDBC, szSql);
                bool bNoTrigger = false;
                if (SoftMDTWare.Data.Rows.Count > 0 && MyDataControl.GetFieldValue(SoftMDTWare, 0, "fieldvalue") == "Y")
                    bNoTrigger = true;

                // The change, new and delete tracking in ModWellevoWare_FoxPro_Access runs only
                // when triggers are off (NO_TRIGGER = Y) or the driver is FoxPro, Access or MySQL.
                if (bNoTrigger || SoftDBC.DBDriver == DBDrivers.FoxPro || SoftDBC.DBDriver == DBDrivers.MSAccess
                    || SoftDBC.DBDriver == DBDrivers.MySql)
                {
                    // Runs first so that the modtime, stock and cy_shelf changes it makes are
                    // visible to the select built below.
                    ModWellevoWare_FoxPro_Access(company_name, SoftDBC, iDebug);
                }

                // This path reads its select from wellevo_sql on SoftDBC, the source database. The
                // fragments are joined in fieldname order, just as in GetDataSoftType1.
                szSql = "select * from wellevo_sql where fieldname like 'WARE_SELECT%' order by fieldname ";
                SoftMDTWare = MyDataControl.GetRecordSet(SoftDBC, szSql);
                szSql = "";
                for (int i = 0; i < SoftMDTWare.Data.Rows.Count; i++)
                    szSql += MyDataControl.GetFieldValue(SoftMDTWare, i, "fieldvalue");

                // Same MATCH_ rules as in GetDataSoftType1. Each value must contain a comma, and
                // the text from "wellevo_ware_supplier" onward is left unchanged when that name
                // appears after position 0.
                SoftMDTWare = MyDataControl.GetRecordSet(SoftDBC, "select * from wellevo_sql where fieldname like 'MATCH_%'", "");
                if (SoftMDTWare.Data.Rows.Count > 0)
                {
                    int iPos = szSql.IndexOf("wellevo_ware_supplier");
                    if (iPos > 0)
                    {
                        string szSqlHead = szSql.Substring(0, szSql.IndexOf("wellevo_ware_supplier"));
                        string szSqlTail = szSql.Remove(0, szSql.IndexOf("wellevo_ware_supplier"));
                        for (int i = 0; i < SoftMDTWare.Data.Rows.Count; i++)
                        {
                            string[] szTmp = MyDataControl.GetFieldValue(SoftMDTWare, i, "fieldvalue").Split(',');
                            szSqlHead = szSqlHead.Replace(szTmp[0], szTmp[1]);
                        }
                        szSql = szSqlHead + szSqlTail;
                    }
                    else
                    {
                        for (int i = 0; i < SoftMDTWare.Data.Rows.Count; i++)
                        {
                            string[] szTmp = MyDataControl.GetFieldValue(SoftMDTWare, i, "fieldvalue").Split(',');
                            szSql = szSql.Replace(szTmp[0], szTmp[1]);
                        }
                    }
                }

                // This decides whether the upload filter joins the query with "where" or "and". If
                // the only "where" appears before "from wellevo_ware_supplier", it belongs to
                // another clause, so a new where is started. The test is case-sensitive, so
                // "WHERE" is not found.
                if (szSql.IndexOf("where") < 0)
                    szSql += " where ";
                else
                {
                    // Example: in "select a.x from wellevo_ware_supplier where a.y=1", the first
                    // "where" comes after the table name, so " and " is appended. In "select
                    // (select 1 from t where …) from wellevo_ware_supplier", the "where" comes
                    // first, so " where " is appended.
                    if (szSql.IndexOf("where") < szSql.IndexOf("from wellevo_ware_supplier"))
                        szSql += " where ";
                    else
                        szSql += " and ";
                }
                // Picks rows that are on the shelf, have a modtime, and have never been uploaded
                // or were modified after their last upload. WriteWelleVoRecord later sets uptime
                // = modtime, which removes a row from this set.
                szSql += " wellevo_ware_supplier.cy_shelf=1 and wellevo_ware_supplier.modtime<>'' and (wellevo_ware_supplier.uptime<>wellevo_ware_supplier.modtime  or wellevo_ware_supplier.uptime is null)";
                // {WHERE} is replaced after the upload filter has been appended. The filter text
                // therefore goes wherever the placeholder sits in the stored select, not at the
                // end.
                SoftMDTWare = MyDataControl.GetRecordSet(SoftDBC, "select * from wellevo_sql where fieldname like 'WHERE_" + SqlText(company_name) + "'", "");
                if (SoftMDTWare.Data.Rows.Count > 0 && MyDataControl.GetFieldValue(SoftMDTWare, 0, "fieldvalue") != "")
                    szSql = szSql.Replace("{WHERE}", " and " + MyDataControl.GetFieldValue(SoftMDTWare, 0, "fieldvalue"));
                else
                    szSql = szSql.Replace("{WHERE}", "");

                // Rows with positive virtual_stock that have no modtime yet are put on the shelf
                // and given this run's time. Their uptime is still null, so the select below picks
                // them up in this same run.
                if (SoftDBC.DBDriver == DBDrivers.MSSqlServer)
                {
                    MyUpdateCommand wellevoCommand = new MyUpdateCommand(SoftDBC);
                    wellevoCommand.SetCommandText("update wellevo_ware_supplier set cy_shelf=1,modtime='" + strNowTime + "' where (modtime is null or modtime='') and virtual_stock>0");
                    TheDoData.WriteDebug(iDebug, "初始化需要上传数据 " + wellevoCommand.Update().ToString() + "条");
                }
                TheDoData.WriteDebug(iDebug, "检查需要上传数据：" + szSql);
                // The result keeps a reference to SoftDBC in its DBC property. WriteWelleVoRecord
                // uses that connection to write uptime back to each source row.
                SoftMDTWare = MyDataControl.GetRecordSet(SoftDBC, szSql);
            }
            catch (Exception se)
            {
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true,
                    "GetWebDataService " + se.Message + "\r\nszSql=" + szSql);
                return -12;
            }
            // szExceptionMsg is always empty at this point, so the log line holds only the label
            // and the row count.
            Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, szExceptionMsg +
                "检查需要上传数据：" + SoftMDTWare.Data.Rows.Count);
            // Runs outside the try, so an exception thrown from the write loop is not turned into
            // -12.
            ThreadWriteToWelleVoData(SoftMDTWare, DBCWellevoData, softtype, strNowTime, DBName);
            return 1;
        }

        /// <summary>
        /// Writes every row, counts those for which WriteWelleVoRecord returned a positive value,
        /// and logs progress. It then saves strNowTime as WEBDATA/modtime in the ini. For softtype
        /// 1 it also zeroes the stock of items this run did not touch. The method always returns 1.
        /// </summary>
        private static int ThreadWriteToWelleVoData(MyDataTable SoftMDTWare, DBConnect DBCWellevoDataDB, string SoftType, string strNowTime, string DBName)
        {

            int iRows = 0;
            for (int i = 0; i < SoftMDTWare.Data.Rows.Count; i++)
            {
                // Stock above 99999999 is capped in the source table before the row is compared or
                // written. A value of 120000000 is therefore stored as 99999999.
                if (Comm.StrToInt(MyDataControl.GetFieldValue(SoftMDTWare, i, "virtual_stock")) > 99999999)
                    SoftMDTWare.Data.Rows[i]["virtual_stock"] = 99999999;
                if (WriteWelleVoRecord(SoftMDTWare, i, DBCWellevoDataDB, SoftType, strNowTime, DBName) > 0) iRows++;
                // Progress is logged at i = 0, 2000, 4000 and so on. At i = 0 the count reflects
                // only the first row.
                if (i % 2000 == 0)
                    Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "i=" + i.ToString() + "产生" + iRows + "条");
            }

            Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "共产生上传数据：" + iRows + "条");
            try
            {
                iniFie SoftIni = new iniFie();
                string ls_Path = Comm.GetThisPath();
                string ls_IniPathName = ls_Path + "\\MidaRen.ini";
                SoftIni.ls_iniFileFullPath = ls_IniPathName;

                // The timestamp is saved even when some rows failed to write.
                SoftIni.Write("WEBDATA", "modtime", strNowTime);

                if (SoftType == "1")
                {
                    // Any a_ware_supplier item with positive stock whose modtime is not this run's
                    // exact string gets virtual_stock 0, edited 1 and the new modtime. Every item
                    // seen this run, changed or not, already carries that modtime from
                    // WriteWelleVoRecord.
                    string szUpdateVStock0 = "update a_ware_supplier set virtual_stock = 0, edited = 1, modtime = '" + strNowTime + "'";

                    // With DBName "S1" the sweep is limited to local_id values starting with
                    // "S1-", the prefix WriteWelleVoRecord adds. Items from other sources sharing
                    // the table are left alone. With an empty DBName every item is swept.
                    if (DBName == "")
                        szUpdateVStock0 += " where virtual_stock> 0 and (modtime <> '" + strNowTime + "' or modtime is null)";
                    else
                        szUpdateVStock0 += " where local_id like '" + SqlText(DBName) + "-%' and virtual_stock> 0 and (modtime <> '" + strNowTime + "' or modtime is null)";

                    DBCWellevoDataDB.MyUpdateCom.SetCommandText(szUpdateVStock0);

                    iRows = DBCWellevoDataDB.MyUpdateCom.Update();
                    Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "处理零库存共" + iRows + "条");
                }
            }
            catch (Exception se)
            {
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true,
                    "ThreadWriteToWelleVoData " + strNowTime + se.Message);
            }
            return 1;
        }

        /// <summary>
        /// Inserts or updates the a_ware_supplier row for one source row. The return value is 0
        /// when nothing changed, -1 after any exception (logged with the current step), and 1
        /// otherwise. The 1 is returned even when HPMDTWare.Update reports no rows written.
        /// </summary>
        public static int WriteWelleVoRecord(MyDataTable SoftMDTWare, int iIndex,
            DBConnect DBCWellevoData, string SoftType, string strModTime, string DBName)
        {
            string szSql = "";
            string step = "";
            try
            {
                step = "1";
                MyDataTable HPMDTWare;
                // Quotes are removed and the key is trimmed before it is used. With DBName "S1",
                // the source id "100" becomes the key "S1-100", which keeps several source
                // databases apart in one target table.
                string c_local_id = MyDataControl.GetFieldValue(SoftMDTWare, iIndex, "local_id").Replace("'", "").Trim();
                string local_id = c_local_id;
                if (DBName != "")
                    local_id = DBName + "-" + c_local_id;

                szSql = "select * from a_ware_supplier where local_id='" + SqlText(local_id) + "'";
                step = "2";
                // Passing the table name as the last argument makes the result updatable, so a new
                // row added to it is inserted by HPMDTWare.Update.
                HPMDTWare = MyDataControl.GetRecordSet(DBCWellevoData, szSql, "a_ware_supplier");

                DataRow htDR;
                if (HPMDTWare.Data.Rows.Count == 0)
                {
                    // A new item starts with upload_virtual_stock 0 and edited 1. These two values
                    // are set only on insert and are never written for an existing row.
                    htDR = HPMDTWare.Data.NewRow();
                    htDR["local_id"] = local_id;
                    htDR["upload_virtual_stock"] = 0;
                    htDR["edited"] = 1;
                }
                else
                {
                    step = "3";
                    htDR = HPMDTWare.Data.Rows[0];
                    // Text fields are compared as strings and numbers are compared after
                    // StrToDouble, so "5" and "5.0" count as equal. common_code and local_price1
                    // to local_price3 are compared only when the source result has those columns.
                    // If every check matches, the item counts as unchanged.
                    if (htDR["ware_code"].ToString()
                        == MyDataControl.GetFieldValue(SoftMDTWare, iIndex, "ware_code")
                        && htDR["supplier_code"].ToString()
                        == MyDataControl.GetFieldValue(SoftMDTWare, iIndex, "supplier_code")
                        && htDR["ware_name"].ToString()
                        == MyDataControl.GetFieldValue(SoftMDTWare, iIndex, "ware_name")
                        && htDR["car_desc"].ToString()
                        == MyDataControl.GetFieldValue(SoftMDTWare, iIndex, "car_desc")
                        && htDR["brand"].ToString()
                        == MyDataControl.GetFieldValue(SoftMDTWare, iIndex, "brand")
                        && htDR["quality"].ToString()
                        == MyDataControl.GetFieldValue(SoftMDTWare, iIndex, "quality")
                        && htDR["ware_unit"].ToString()
                        == MyDataControl.GetFieldValue(SoftMDTWare, iIndex, "ware_unit")
                        && (!SoftMDTWare.Data.Columns.Contains("common_code") || htDR["common_code"].ToString() == MyDataControl.GetFieldValue(SoftMDTWare, iIndex, "common_code"))
                        && Comm.StrToDouble(htDR["virtual_stock"].ToString()) == Comm.StrToDouble(MyDataControl.GetFieldValue(SoftMDTWare, iIndex, "virtual_stock"))
                        && Comm.StrToDouble(htDR["quote_price"].ToString()) == Comm.StrToDouble(MyDataControl.GetFieldValue(SoftMDTWare, iIndex, "quote_price"))
                        && (!SoftMDTWare.Data.Columns.Contains("local_price1") || Comm.StrToDouble(htDR["local_price1"].ToString()) == Comm.StrToDouble(MyDataControl.GetFieldValue(SoftMDTWare, iIndex, "local_price1")))
                        && (!SoftMDTWare.Data.Columns.Contains("local_price2") || Comm.StrToDouble(htDR["local_price2"].ToString()) == Comm.StrToDouble(MyDataControl.GetFieldValue(SoftMDTWare, iIndex, "local_price2")))
                        && (!SoftMDTWare.Data.Columns.Contains("local_price3") || Comm.StrToDouble(htDR["local_price3"].ToString()) == Comm.StrToDouble(MyDataControl.GetFieldValue(SoftMDTWare, iIndex, "local_price3")))
                        )
                    {
                        // For an unchanged item only modtime is refreshed. This keeps it out of
                        // the zero-stock sweep in ThreadWriteToWelleVoData without flagging it
                        // for upload.
                        DBCWellevoData.MyUpdateCom.SetCommandText("update a_ware_supplier set modtime='" + strModTime + "' where local_id='" + SqlText(local_id) + "'");
                        // The uptime write-back runs only for the default softtype (empty) and
                        // only when the source connection is still open. Setting uptime equal to
                        // modtime drops the row from the upload filter in GetWebDataService.
                        DBCWellevoData.MyUpdateCom.Update();

                        //没修改的更新触发器更新的时间
                        if (SoftType == "" && SoftMDTWare.DBC != null && SoftMDTWare.DBC.Opened)
                        {
                            MyUpdateCommand wellevoCommand = new MyUpdateCommand(SoftMDTWare.DBC);

                            wellevoCommand.SetCommandText("update wellevo_ware_supplier set uptime = modtime,cy_shelf=1 where local_id='" + c_local_id.Replace("'", "''") + "'");
                            wellevoCommand.Update();
                        }
                        return 0;
                    }
                    // Marking the row edited flags it for the target side. The fields are
                    // overwritten below.
                    htDR["edited"] = 1;
                }

                // A new row or a changed existing row always has edited = 1 at this point, so this
                // return is not taken.
                if (htDR["edited"].ToString() != "1")
                    return 0;

                step = "4";
                // supplier_code, brand, quality, quote_price and common_code fall back to "" or 0
                // when the source result lacks the column. ware_name, car_desc, ware_unit,
                // ware_code and virtual_stock are read without a column check.
                htDR["supplier_code"] = SoftMDTWare.Data.Columns.IndexOf("supplier_code") >= 0 ?
                    MyDataControl.GetFieldValue(SoftMDTWare, iIndex, "supplier_code") : "";
                htDR["ware_name"] = MyDataControl.GetFieldValue(SoftMDTWare, iIndex, "ware_name");
                htDR["car_desc"] = MyDataControl.GetFieldValue(SoftMDTWare, iIndex, "car_desc");
                htDR["brand"] = SoftMDTWare.Data.Columns.IndexOf("brand") >= 0 ?
                    MyDataControl.GetFieldValue(SoftMDTWare, iIndex, "brand") : "";
                htDR["quality"] = SoftMDTWare.Data.Columns.IndexOf("quality") >= 0 ?
                    MyDataControl.GetFieldValue(SoftMDTWare, iIndex, "quality") : "";
                // Storing this run's timestamp also protects the row from the softtype 1
                // zero-stock sweep that follows.
                htDR["modtime"] = strModTime;
                htDR["quote_price"] = SoftMDTWare.Data.Columns.IndexOf("quote_price") >= 0 ?
                    Comm.StrToDouble(MyDataControl.GetFieldValue(SoftMDTWare, iIndex, "quote_price")) : 0;
                htDR["ware_unit"] = MyDataControl.GetFieldValue(SoftMDTWare, iIndex, "ware_unit");
                htDR["ware_code"] = MyDataControl.GetFieldValue(SoftMDTWare, iIndex, "ware_code");
                htDR["virtual_stock"] = Comm.StrToDouble(MyDataControl.GetFieldValue(SoftMDTWare, iIndex, "virtual_stock"));
                if (SoftMDTWare.Data.Columns.Contains("local_price1"))
                    htDR["local_price1"] = Comm.StrToDouble(MyDataControl.GetFieldValue(SoftMDTWare, iIndex, "local_price1"));
                if (SoftMDTWare.Data.Columns.Contains("local_price2"))
                    htDR["local_price2"] = Comm.StrToDouble(MyDataControl.GetFieldValue(SoftMDTWare, iIndex, "local_price2"));
                if (SoftMDTWare.Data.Columns.Contains("local_price3"))
                    htDR["local_price3"] = Comm.StrToDouble(MyDataControl.GetFieldValue(SoftMDTWare, iIndex, "local_price3"));
                htDR["common_code"] = SoftMDTWare.Data.Columns.IndexOf("common_code") >= 0 ?
                    MyDataControl.GetFieldValue(SoftMDTWare, iIndex, "common_code") : "";
                // Only a new row needs to be added to the table. An existing row is already part
                // of HPMDTWare and is updated in place.
                if (HPMDTWare.Data.Rows.Count == 0)
                    HPMDTWare.Data.Rows.Add(htDR);

                step = "6";

                if (htDR["edited"].ToString() == "1")
                {
                    // The source row is marked uploaded only when the target write reports at
                    // least one changed row. On failure the row stays in the upload set and is
                    // tried again on the next run.
                    if (HPMDTWare.Update() > 0)
                    {
                        if (SoftType == "" && SoftMDTWare.DBC != null && SoftMDTWare.DBC.Opened)
                        {
                            step = "7";
                            MyUpdateCommand wellevoCommand = new MyUpdateCommand(SoftMDTWare.DBC);
                            wellevoCommand.SetCommandText("update wellevo_ware_supplier set uptime = modtime,cy_shelf=1 where local_id='" + c_local_id.Replace("'", "''") + "'");
                            wellevoCommand.Update();
                        }
                    }
                }
            }
            catch (Exception se)
            {
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true,
                    "WriteWelleVoRecord Step=" + step + se.Message);
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// Copies each row's stock value and modtime from MDTWare into wellevo_ware_supplier
        /// through the connection that MDTWare was read from. MDTWare must hold the stock column,
        /// modtime, and either id (numeric key) or local_id (quoted key). Example: with v_stock 5
        /// and id 12, the statement is "update wellevo_ware_supplier set
        /// v_stock=5,cy_shelf=1,modtime='…' where id=12". iRows is increased in place for the
        /// caller.
        /// </summary>
        static void ModWellevoWare_FoxPro_Access_UpdateWellevoWareSupplier(MyDataTable MDTWare, string Virtual_Stock_Name,
            string strID, ref int iRows)
        {
            string strSql = "";

            MyUpdateCommand WellevoUC = new MyUpdateCommand(MDTWare.DBC);
            for (int i = 0; i < MDTWare.Data.Rows.Count; i++)
            {
                // Writes the stock value and modtime back to wellevo_ware_supplier for each row,
                // with cy_shelf = 1, so the rows match the upload filter. iRows counts only
                // statements that touched a row.
                strSql = "update wellevo_ware_supplier set " + Virtual_Stock_Name + "=" +
                    SqlNumber(MDTWare.Data.Rows[i][Virtual_Stock_Name]) + ",cy_shelf=1,modtime='"
                    + SqlText(MDTWare.Data.Rows[i]["modtime"].ToString()) + "'";
                if (strID == "id")
                    strSql += " where " + strID + "=" + SqlNumber(MDTWare.Data.Rows[i][strID]);
                else
                    strSql += " where local_id='" + MDTWare.Data.Rows[i]["local_id"].ToString().Replace("'", "''") + "'";

                WellevoUC.SetCommandText(strSql);
                if (WellevoUC.Update() > 0)
                    iRows = iRows + 1;
            }
        }

        //更新外包加工费（报价）
        static void UpdateQuotePrice(string id, DataRow DR, DBConnect SoftDBC, string SQL_Get_Quote_Price, string[] WARE_NO_ID_FIND_Field)
        {
            // Does nothing unless both a template and key fields are set. Each quoted placeholder
            // '{$field}' in the template becomes the parameter @field, so category='{$category}'
            // turns into category=@category, with the value bound from DR. The first cell of the
            // first result row is written to wellevo_software for this id, into the column named
            // after the result's first column. Example: a result column quote_price holding 12.5
            // gives "update wellevo_software set quote_price=12.5 where id=7".
            if (SQL_Get_Quote_Price != "" && WARE_NO_ID_FIND_Field != null && WARE_NO_ID_FIND_Field.Length != 0)
            {
                string strSql = SQL_Get_Quote_Price;
                for (int i = 0; i < WARE_NO_ID_FIND_Field.Length; i++)
                {
                    //SQL_Get_Quote_Price= update a_ware_supplier set vcr='a1,a2' where category='{$X1}' and supplier_code='{$X2}' and ware_code='{$X3}' and ware_name='{$X4}' and brand='{$X5}' and quality='{$X6}'
                    strSql = strSql.Replace("'{$" + WARE_NO_ID_FIND_Field[i] + "}'", "@" + WARE_NO_ID_FIND_Field[i]);
                }

                MyDataAdapter SQLMDA = new MyDataAdapter(SoftDBC, strSql);

                string strLog = id;
                // Building the parameters sits outside the try. A key field that DR lacks throws
                // to the caller instead of being logged here.
                for (int i = 0; i < WARE_NO_ID_FIND_Field.Length; i++)
                {
                    strLog += "[" + DR[WARE_NO_ID_FIND_Field[i]].ToString() + "],";
                    SQLMDA.AddParam("@" + WARE_NO_ID_FIND_Field[i], DR[WARE_NO_ID_FIND_Field[i]].ToString());
                }

                try
                {
                    // Errors from the query and from the update are logged with the final SQL and
                    // the parameter values, and are not passed on.
                    MyDataTable MDT = SQLMDA.Open();
                    if (MDT.Data.Rows.Count > 0)
                    {
                        double dValue = Comm.StrToDouble(MDT.Data.Rows[0][0].ToString());
                        MyUpdateCommand UC = new MyUpdateCommand(SoftDBC);
                        strSql = "update wellevo_software set " + MDT.Data.Columns[0].ColumnName + "="
                                + dValue.ToString() + "  where id=" + SqlNumber(id);
                        UC.SetCommandText(strSql);
                        UC.Update();
                    }
                }
                catch (Exception oe)
                {
                    Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true,
                        "Error:UpdateQuotePrice " + oe.Message + "\r\n" + strSql
                        + "\r\n" + strLog);
                }
            }
        }

        //删除结束值后面的0
        public static string GetStringValue(string strValue)
        {
            // Removes NUL characters and line feeds, doubles single quotes and trims. "ab'c\0\0"
            // becomes "ab''c". A null input throws, because Replace is called on it.
            return strValue.Replace("\0", "").Replace("'", "''").Replace("\n", "").Trim();
        }

        /// <summary>
        /// Brings wellevo_ware_supplier, and with WARE_NO_ID = Y also wellevo_software, up to date
        /// with the source system in three phases: new items, changed items, deleted items. Each
        /// phase runs the select stored in wellevo_sql under WARE_STOCK_NEW%, WARE_STOCK_MOD% or
        /// WARE_STOCK_DEL%. iRows is reset before the change and delete phases, so the return value
        /// is the delete phase's count. It is 0 when an exception is logged.
        /// </summary>
        public static int ModWellevoWare_FoxPro_Access(string company_name, DBConnect SoftDBC, int iDebug)
        {
            string strLog = "";
            int iRows = 0;
            string strSql = "";

            string WARE_NO_ID = "N";
            string WARE_NO_ID_FIND = "";
            string[] WARE_NO_ID_FIND_Field = null;
            MyDataTable SoftMDTWare;
            int SOFTWARE_MAXID = 1;
            try
            {
                // One timestamp is used for every insert and update this method makes. It is
                // separate from the run time used for a_ware_supplier.
                string dsNow_time = DataControl.GetNowDate() + " " + DataControl.GetNowTime();

                string szWhere = "";

                // The company filter gets a leading " and " here. The placeholder {WHERE} in each
                // phase's select can then be followed by it or replaced by nothing.
                strSql = "select * from wellevo_sql where fieldname like 'WHERE_" + SqlText(company_name) + "'";
                SoftMDTWare = MyDataControl.GetRecordSet(SoftDBC, strSql);
                if (SoftMDTWare.Data.Rows.Count > 0)
                    szWhere = MyDataControl.GetFieldValue(SoftMDTWare, 0, "fieldvalue").Trim();
                if (szWhere != "")
                    szWhere = " and " + szWhere;

                // WARE_NO_ID = Y switches to a mode in which items are first stored in
                // wellevo_software with ids this method assigns. Only the exact value "Y" turns it
                // on.
                strSql = "select * from wellevo_sql where fieldname like 'WARE_NO_ID'";
                SoftMDTWare = MyDataControl.GetRecordSet(SoftDBC, strSql);
                if (SoftMDTWare.Data.Rows.Count > 0
                    && MyDataControl.GetFieldValue(SoftMDTWare, 0, "fieldvalue").Trim() == "Y")
                {
                    WARE_NO_ID = MyDataControl.GetFieldValue(SoftMDTWare, 0, "fieldvalue").Trim();


                    if (SoftDBC.DBDriver == DBDrivers.FoxPro)
                    {
                        // Under FoxPro, GetWebDataService may have moved wellevo_software.dbf
                        // into the program folder. It is moved back here if it is missing from the
                        // data folder, before the table is queried.
                        if (!File.Exists(SoftDBC.Database + "\\wellevo_software.dbf"))
                        {
                            File.Move(Comm.GetThisPath() + "\\wellevo_software.dbf",
                                SoftDBC.Database + "\\wellevo_software.dbf");
                        }
                    }

                    // The next free id is max(ID)+1. With a largest id of 41, new rows start at
                    // 42. SOFTWARE_MAXID stays at 1 outside Y mode. A value of 1 or less later
                    // counts as a first load.
                    strSql = "select max(ID) as maxid from wellevo_software";
                    SoftMDTWare = MyDataControl.GetRecordSet(SoftDBC, strSql);
                    if (SoftMDTWare.Data.Rows.Count > 0)
                        SOFTWARE_MAXID = Comm.StrToInt(MyDataControl.GetFieldValue(SoftMDTWare, 0, "maxid")) + 1;
                }

                // The comma-separated field names that identify an item without an id. They drive
                // both the duplicate check below and the parameters in UpdateQuotePrice. Names are
                // not trimmed, so "a, b" yields the field " b".
                strSql = "select * from wellevo_sql where fieldname like 'WARE_NO_ID_FIND'";
                SoftMDTWare = MyDataControl.GetRecordSet(SoftDBC, strSql);
                if (SoftMDTWare.Data.Rows.Count > 0)
                {
                    WARE_NO_ID_FIND = MyDataControl.GetFieldValue(SoftMDTWare, 0, "fieldvalue").Trim();
                    WARE_NO_ID_FIND_Field = WARE_NO_ID_FIND.Split(',');
                }

                //获取定制的查报价语句，Odbc access 适用
                strSql = "select * from wellevo_sql where fieldname like 'GET_QUOTE_PRICE'";
                SoftMDTWare = MyDataControl.GetRecordSet(SoftDBC, strSql);
                string SQL_Get_Quote_Price = "";
                if (SoftMDTWare.Data.Rows.Count > 0)
                {
                    SQL_Get_Quote_Price = MyDataControl.GetFieldValue(SoftMDTWare, 0, "fieldvalue");
                }

                //取新增产品
                {
                    // In Y mode each new item goes into wellevo_software. Otherwise it goes
                    // straight into wellevo_ware_supplier.
                    strSql = "select * from wellevo_sql where fieldname like 'WARE_STOCK_NEW%' order by fieldname ";
                    SoftMDTWare = MyDataControl.GetRecordSet(SoftDBC, strSql);
                    strSql = "";
                    for (int i = 0; i < SoftMDTWare.Data.Rows.Count; i++)
                        strSql += MyDataControl.GetFieldValue(SoftMDTWare, i, "fieldvalue");
                    strSql = strSql.Replace("{WHERE}", szWhere);
                    strLog = " Step:取新增数据 szSql=" + strSql;
                    TheDoData.WriteDebug(iDebug, strLog);
                    SoftMDTWare = MyDataControl.GetRecordSet(SoftDBC, strSql);
                    bool bFirstLoad = false;
                    // On a first load the target table is treated as empty, so the duplicate
                    // lookup for each row is skipped.
                    if (SOFTWARE_MAXID <= 1)
                        bFirstLoad = true;

                    strLog = " Step:新增取的 " + SoftMDTWare.Data.Rows.Count + "条 SOFTWARE_MAXID=" + SOFTWARE_MAXID.ToString() + " WARE_NO_ID=" + WARE_NO_ID;
                    TheDoData.WriteDebug(iDebug, strLog);
                    for (int i = 0; i < SoftMDTWare.Data.Rows.Count; i++)
                    {
                        string logString = "";
                        MyDataTable MDT_insert;
                        if (WARE_NO_ID == "Y")
                        {
                            strLog = "  Step1 ";
                            if (!bFirstLoad && WARE_NO_ID_FIND_Field != null && WARE_NO_ID_FIND_Field.Length > 0)
                            {

                                // Builds an equality test for every key field, bound as
                                // parameters. With fields ware_code,brand it gives "select * from
                                // wellevo_software where ware_code=@ware_code and brand=@brand ".
                                // Remove cuts the trailing "and ".
                                strSql = "select * from wellevo_software where ";
                                for (int j = 0; j < WARE_NO_ID_FIND_Field.Length; j++)
                                    strSql = strSql + WARE_NO_ID_FIND_Field[j] + "=@" + WARE_NO_ID_FIND_Field[j] + " and ";
                                strSql = strSql.Remove(strSql.Length - 4);

                                MyDataAdapter softWareAda_insert = new MyDataAdapter(SoftDBC, strSql);
                                logString = "";
                                for (int j = 0; j < WARE_NO_ID_FIND_Field.Length; j++)
                                {
                                    logString = logString + "[" + SoftMDTWare.Data.Rows[i][WARE_NO_ID_FIND_Field[j]].ToString() + "],";
                                    softWareAda_insert.AddParam("@" + WARE_NO_ID_FIND_Field[j], SoftMDTWare.Data.Rows[i][WARE_NO_ID_FIND_Field[j]].ToString());
                                }

                                strLog = "  Step2 szSql=" + strSql + "\r\n    " + logString;
                                MDT_insert = softWareAda_insert.Open();
                                // The item already exists in wellevo_software under these key
                                // fields, so no duplicate is inserted.
                                if (MDT_insert.Data.Rows.Count > 0)//已存在,就不下载了
                                {
                                    TheDoData.WriteDebug(iDebug, "已存在 " + logString);
                                    continue;
                                }

                            }

                            // The "1=0" query returns no rows but brings the table's columns.
                            // Naming the edit table makes the added row insertable.
                            strSql = "select * from wellevo_software where 1=0";
                            strLog = "  Step3 szSql=" + strSql;
                            MDT_insert = MyDataControl.GetRecordSet(SoftDBC, strSql, "wellevo_software");
                        }
                        else
                        {
                            strSql = "select * from wellevo_ware_supplier where 1=0";
                            strLog = "  Step3 szSql=" + strSql;
                            MDT_insert = MyDataControl.GetRecordSet(SoftDBC, strSql, "wellevo_ware_supplier");
                        }
                        TheDoData.WriteDebug(iDebug, strLog);

                        strLog = "  Step4 ";
                        // In Y mode the row takes the next id first. A source column named id is
                        // copied over it in the loop below.
                        DataRow dr_insert = MDT_insert.Data.NewRow();
                        if (WARE_NO_ID == "Y")
                            dr_insert["id"] = SOFTWARE_MAXID;

                        // A NUL in any source column sets it to false and stops the column loop.
                        bool bSaveRecord = true;//有0出现不能保存
                        logString = SOFTWARE_MAXID.ToString();
                        for (int k = 0; k < MDT_insert.Data.Columns.Count; k++)
                        {
                            // Columns are filled by name. modtime gets this method's timestamp,
                            // columns the source also has are copied, and any other column is set
                            // to DBNull, except id in Y mode, which keeps its assigned value.
                            if (MDT_insert.Data.Columns[k].ColumnName == "modtime")
                            {
                                dr_insert[MDT_insert.Data.Columns[k].ColumnName] = dsNow_time;
                            }
                            else if (SoftMDTWare.Data.Columns.IndexOf(MDT_insert.Data.Columns[k].ColumnName) >= 0)
                            {
                                logString = logString + "|" + (SoftMDTWare.Data.Rows[i][MDT_insert.Data.Columns[k].ColumnName] == null ? "" : SoftMDTWare.Data.Rows[i][MDT_insert.Data.Columns[k].ColumnName].ToString());
                                if (SoftMDTWare.Data.Rows[i][MDT_insert.Data.Columns[k].ColumnName].ToString().IndexOf('\0') >= 0)
                                {
                                    bSaveRecord = false;
                                    break;
                                }

                                //避免字段为int,应填了大了
                                if (MDT_insert.Data.Columns[k].DataType == typeof(int)
                                    || MDT_insert.Data.Columns[k].DataType == typeof(double))
                                {
                                    if (Comm.StrToDouble(Comm.ToString(SoftMDTWare.Data.Rows[i][MDT_insert.Data.Columns[k].ColumnName])) > 10000000)
                                        dr_insert[MDT_insert.Data.Columns[k].ColumnName] = "10000";
                                    else
                                        dr_insert[MDT_insert.Data.Columns[k].ColumnName] = SoftMDTWare.Data.Rows[i][MDT_insert.Data.Columns[k].ColumnName];
                                }
                                else
                                {
                                    dr_insert[MDT_insert.Data.Columns[k].ColumnName] = SoftMDTWare.Data.Rows[i][MDT_insert.Data.Columns[k].ColumnName];
                                }
                            }
                            else if (WARE_NO_ID != "Y" ||
                                MDT_insert.Data.Columns[k].ColumnName != "id")
                                dr_insert[MDT_insert.Data.Columns[k].ColumnName] = System.DBNull.Value;
                        }
                        strLog = "  Step6 ";

                        if (bSaveRecord)
                        {
                            strLog = "  Step7 ";

                            MDT_insert.Data.Rows.Add(dr_insert);
                            strLog = "  Step8 iRows=" + iRows + " SOFTWARE_MAXID=" + SOFTWARE_MAXID.ToString() + " edittable=" + MDT_insert.MyEditTableName;
                            TheDoData.WriteDebug(iDebug, "新增" + logString);
                            // The id is advanced only after a successful insert. After a failed
                            // insert the next item reuses the same id. The failure log dumps
                            // Rows[0], which is this row, since the table started empty.
                            if (MDT_insert.Update() > 0)
                            {
                                iRows++;
                                SOFTWARE_MAXID++;


                            }
                            else
                            {
                                strLog = "";
                                for (int j = 0; j < MDT_insert.Data.Columns.Count; j++)
                                    strLog = strLog + MDT_insert.Data.Columns[j].ColumnName + "=" + MDT_insert.Data.Rows[0][MDT_insert.Data.Columns[j].ColumnName].ToString() + " ";
                                TheDoData.WriteDebug(iDebug, strLog);
                            }
                            strLog = "  Step9 iRows=" + iRows + " SOFTWARE_MAXID=" + SOFTWARE_MAXID.ToString();
                        }
                        else
                            TheDoData.WriteDebug(iDebug, "新增失败,存在\\0" + logString);
                    }
                }

                // FoxPro tables use v_stock and a numeric id. Other drivers use virtual_stock and
                // the text key local_id.
                string strCol_Virtual_Stock_Name = "virtual_stock";
                string strCol_ID_Name = "local_id";
                if (SoftDBC.DBDriver == DBDrivers.FoxPro)
                {
                    strCol_Virtual_Stock_Name = "v_stock";
                    strCol_ID_Name = "id";
                }

                //SOFTWARE_MAXID是全新安装的,因而wellevo_ware_supplier与wellevo_software数据记录数是一样的,不需判断与wellevo_ware_supplier是否一致了
                if (WARE_NO_ID == "Y")
                {
                    // Each software row with no wellevo_ware_supplier row gets one, with local_id
                    // set equal to id. Its stock is then pushed through the shared update, which
                    // sets cy_shelf and modtime.
                    strSql = "select * from wellevo_software where not exists (select 1 from wellevo_ware_supplier where wellevo_ware_supplier.id=wellevo_software.id) ";
                    strLog = "  Step:添加wellevo_ware_supplier szSql=" + strSql;
                    SoftMDTWare = MyDataControl.GetRecordSet(SoftDBC, strSql);
                    TheDoData.WriteDebug(iDebug, strLog + SoftMDTWare.Data.Rows.Count.ToString());
                    for (int i = 0; i < SoftMDTWare.Data.Rows.Count; i++)
                    {
                        MyDataTable MDT_WelleVoInsert = MyDataControl.GetRecordSet(SoftDBC, "select * from wellevo_ware_supplier where 1=0", "wellevo_ware_supplier");
                        DataRow dr_insert = MDT_WelleVoInsert.Data.NewRow();
                        for (int j = 0; j < MDT_WelleVoInsert.Data.Columns.Count; j++)
                            if (SoftMDTWare.Data.Columns.IndexOf(MDT_WelleVoInsert.Data.Columns[j].ColumnName) >= 0)
                                dr_insert[MDT_WelleVoInsert.Data.Columns[j].ColumnName]
                                    = SoftMDTWare.Data.Rows[i][MDT_WelleVoInsert.Data.Columns[j].ColumnName];
                            else
                                dr_insert[MDT_WelleVoInsert.Data.Columns[j].ColumnName] = System.DBNull.Value;

                        // The new supplier row takes local_id from id, so both keys name the same
                        // item.
                        dr_insert["local_id"] = dr_insert["id"];
                        MDT_WelleVoInsert.Data.Rows.Add(dr_insert);
                        MDT_WelleVoInsert.Update();
                    }

                    TheDoData.WriteDebug(iDebug, "添加wellevo_ware_supplier 完成 " + SoftMDTWare.Data.Rows.Count.ToString());

                    // Pushes the stock values of the newly linked software rows into
                    // wellevo_ware_supplier. It uses the same rows that were just inserted.
                    ModWellevoWare_FoxPro_Access_UpdateWellevoWareSupplier(SoftMDTWare, strCol_Virtual_Stock_Name, strCol_ID_Name, ref iRows);

                    TheDoData.WriteDebug(iDebug, "产生上传新增产品完成 " + iRows.ToString());
                }

                TheDoData.WriteDebug(iDebug, "新增产品完成 " + iRows.ToString());

                if (WARE_NO_ID == "Y")
                {
                    //已存在的产品修改报价
                    if (SQL_Get_Quote_Price != "")
                    {
                        // With a quote template set, every wellevo_software row has its price
                        // fetched again. An error on one row is logged and the loop goes on with
                        // the next row.
                        strSql = "select * from wellevo_software ";
                        SoftMDTWare = MyDataControl.GetRecordSet(SoftDBC, strSql);
                        TheDoData.WriteDebug(iDebug, "修改价格 " + SoftMDTWare.Data.Rows.Count);
                        for (int i = 0; i < SoftMDTWare.Data.Rows.Count; i++)
                        {
                            try
                            {
                                UpdateQuotePrice(MyDataControl.GetFieldValue(SoftMDTWare, i, "id"),
                                    SoftMDTWare.Data.Rows[i], SoftDBC, SQL_Get_Quote_Price, WARE_NO_ID_FIND_Field);
                            }
                            catch (Exception oe)
                            {
                                TheDoData.WriteDebug(iDebug, " UpdateQuotePrice " + oe.Message + " id=" + MyDataControl.GetFieldValue(SoftMDTWare, i, "id"));
                            }
                        }
                        TheDoData.WriteDebug(iDebug, "修改价格完成");
                    }
                }

                // From here the count covers only the change phase.
                iRows = 0;
                //修改产品
                strSql = "select * from wellevo_sql where fieldname like 'WARE_STOCK_MOD%' order by fieldname ";
                SoftMDTWare = MyDataControl.GetRecordSet(SoftDBC, strSql);
                strSql = "";
                for (int i = 0; i < SoftMDTWare.Data.Rows.Count; i++)
                    strSql += MyDataControl.GetFieldValue(SoftMDTWare, i, "fieldvalue");

                strSql = strSql.Replace("{WHERE}", szWhere);
                strLog = " Step:取修改产品 szSql=" + strSql;
                TheDoData.WriteDebug(iDebug, strLog);

                if (WARE_NO_ID == "Y")
                {
                    // In Y mode the change select must return pairs of columns: a current value
                    // col and a new value n_col. Each pair whose texts differ is written as col =
                    // n_col. Example: ware_name "A" with n_ware_name "B" on id 5 gives "update
                    // wellevo_software set ware_name='B',modtime='…' where id=5".
                    SoftMDTWare = MyDataControl.GetRecordSet(SoftDBC, strSql, "wellevo_software");
                    MyUpdateCommand softwareCommand = new MyUpdateCommand(SoftDBC);
                    for (int i = 0; i < SoftMDTWare.Data.Rows.Count; i++)
                    {
                        //SQLSERVER中ntext,text类型，定义成n_column,>,n_column<是始终不相等的,因而要多判断一个缺少的列才能是修改
                        strSql = "update wellevo_software set ";
                        DataRow dr = SoftMDTWare.Data.Rows[i];
                        bool bNeedUpdate = false;
                        for (int j = 0; j < SoftMDTWare.Data.Columns.Count; j++)
                            if (SoftMDTWare.Data.Columns.IndexOf("n_" + SoftMDTWare.Data.Columns[j].ColumnName) >= 0)
                                if (dr[SoftMDTWare.Data.Columns[j].ColumnName].ToString() != dr["n_" + SoftMDTWare.Data.Columns[j].ColumnName].ToString())
                                {
                                    strSql = strSql + SoftMDTWare.Data.Columns[j].ColumnName
                                    + "=" + SqlLiteral(SoftMDTWare.Data.Rows[i]["n_" + SoftMDTWare.Data.Columns[j].ColumnName], SoftMDTWare.Data.Columns[j].DataType) + ",";
                                    bNeedUpdate = true;
                                }
                        if (bNeedUpdate)
                        {
                            // Removes the trailing comma. modtime is added only when the select
                            // returned that column.
                            strSql = strSql.Remove(strSql.Length - 1, 1);
                            if (SoftMDTWare.Data.Columns.IndexOf("modtime") >= 0)
                                strSql = strSql + ",modtime='" + dsNow_time + "'";
                            strSql = strSql + " where id=" + SqlNumber(SoftMDTWare.Data.Rows[i]["id"]);
                            softwareCommand.SetCommandText(strSql);

                            // Refreshes the price only when the update changed a row. The key
                            // values come from dr's unprefixed columns.
                            if (softwareCommand.Update() > 0)
                                UpdateQuotePrice(SoftMDTWare.Data.Rows[i]["id"].ToString(),
                                    dr, SoftDBC, SQL_Get_Quote_Price, WARE_NO_ID_FIND_Field);
                        }
                    }

                    // In Y mode the change select is replaced by one that finds software rows
                    // whose v_stock differs from the supplier copy. Those rows are then written to
                    // wellevo_ware_supplier. Outside Y mode the stored change select is run as is
                    // and its rows are pushed directly.
                    strSql = "select * from wellevo_software where exists (select 1 from wellevo_ware_supplier where wellevo_ware_supplier.id=wellevo_software.id and wellevo_ware_supplier.v_stock!=wellevo_software.v_stock)";
                }
                SoftMDTWare = MyDataControl.GetRecordSet(SoftDBC, strSql, "wellevo_software");

                strLog = " Step:修改取的 " + SoftMDTWare.Data.Rows.Count + "条 ";
                TheDoData.WriteDebug(iDebug, strLog);
                ModWellevoWare_FoxPro_Access_UpdateWellevoWareSupplier(SoftMDTWare, strCol_Virtual_Stock_Name, strCol_ID_Name, ref iRows);
                TheDoData.WriteDebug(iDebug, "产生上传修改产品完成 " + iRows.ToString());

                // From here the count covers only the delete phase, which becomes the return
                // value.
                iRows = 0;
                //删除产品
                strSql = "select * from wellevo_sql where fieldname like 'WARE_STOCK_DEL%' order by fieldname ";
                SoftMDTWare = MyDataControl.GetRecordSet(SoftDBC, strSql);
                strSql = "";
                for (int i = 0; i < SoftMDTWare.Data.Rows.Count; i++)
                    strSql += MyDataControl.GetFieldValue(SoftMDTWare, i, "fieldvalue");

                strSql = strSql.Replace("{WHERE}", szWhere);
                strLog = " Step:WARE_NO_ID=" + WARE_NO_ID + " 取删除产品 szSql=" + strSql;
                TheDoData.WriteDebug(iDebug, strLog);

                // An empty delete select skips the phase, and the method then returns 0.
                if (strSql != "")
                {
                    SoftMDTWare = MyDataControl.GetRecordSet(SoftDBC, strSql, "wellevo_software");

                    strLog = " Step:删除取的 " + SoftMDTWare.Data.Rows.Count + "条 ";
                    TheDoData.WriteDebug(iDebug, strLog);

                    MyUpdateCommand softwareCommand = new MyUpdateCommand(SoftDBC);
                    if (WARE_NO_ID == "Y")
                    {
                        // In Y mode deleted items are zeroed in wellevo_software first. The
                        // stock-difference query then carries the zero over to
                        // wellevo_ware_supplier through the shared update, which also counts the
                        // rows.
                        for (int i = 0; i < SoftMDTWare.Data.Rows.Count; i++)
                        {
                            strSql = "update wellevo_software set cy_shelf=1,modtime='" + dsNow_time + "'," + strCol_Virtual_Stock_Name + "=0 where " + strCol_ID_Name + "=" + SqlNumber(SoftMDTWare.Data.Rows[i][strCol_ID_Name]);
                            softwareCommand.SetCommandText(strSql);
                            softwareCommand.Update();
                        }

                        strSql = "select * from wellevo_software where exists (select 1 from wellevo_ware_supplier where wellevo_ware_supplier.id=wellevo_software.id and wellevo_ware_supplier.v_stock!=wellevo_software.v_stock)";
                        SoftMDTWare = MyDataControl.GetRecordSet(SoftDBC, strSql);
                        ModWellevoWare_FoxPro_Access_UpdateWellevoWareSupplier(
                            SoftMDTWare, strCol_Virtual_Stock_Name, strCol_ID_Name, ref iRows);

                        TheDoData.WriteDebug(iDebug, "产生上传删除产品完成 " + iRows.ToString());
                    }
                    else
                    {
                        // Outside Y mode each deleted item is zeroed directly in
                        // wellevo_ware_supplier. It is put on the shelf and given a new modtime,
                        // so the upload filter picks up the zero stock.
                        for (int i = 0; i < SoftMDTWare.Data.Rows.Count; i++)
                        {
                            strSql = "update wellevo_ware_supplier set " + strCol_Virtual_Stock_Name + "=0,cy_shelf=1,modtime='" + dsNow_time + "'";
                            if (strCol_ID_Name == "id")
                                strSql += " where " + strCol_ID_Name + "=" + SqlNumber(SoftMDTWare.Data.Rows[i][strCol_ID_Name]);
                            else
                                strSql = strSql + " where local_id='" + SoftMDTWare.Data.Rows[i]["local_id"].ToString().Replace("'", "''") + "'";

                            softwareCommand.SetCommandText(strSql);
                            if (softwareCommand.Update() > 0)
                                iRows++;
                        }
                    }

                    TheDoData.WriteDebug(iDebug, "删除的产品，将库存置零 " + iRows.ToString());
                }
            }
            catch (Exception se)
            {
                // The log holds the last step text and the last SQL. A failure in any phase stops
                // the phases after it.
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "Error:ModWellevoWare_FoxPro_Access " + se.Message + "\r\n "
                    + strLog + "\r\nError:" + strSql + "\r\n");
                return 0;
            }
            return iRows;
        }

    }
}
