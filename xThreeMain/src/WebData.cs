/*
 * Pulls stock data from a remote SOAP service by sending it SQL text, then mirrors that data into
 * the local a_ware_supplier table. GetUrlData posts one query and decodes the returned compressed
 * text into a DataTable. GetWebData reads its settings from the ini file, runs a stock-summary
 * query and upserts one row per part, all stamped with a single modtime. It then zeroes the stock
 * of every row that did not receive that stamp, and runs a second query that fills quote_price.
 * Errors are appended to exception.log; when DB.bThread is false they are also shown in a message
 * box, followed by the settings form.
 */
using ApiPub;
using DalneTro;
using System;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Net;
using System.IO;
using System.Security;

using System.Xml;

namespace xWebData
{
    public class WebData
    {
        /// <summary>
        /// Only opens the settings form modally. DB and PB are accepted but not used.
        /// </summary>
        public static void GetWebConnectOption(ApiPub.DllBase DB, System.Windows.Forms.ProgressBar PB)
        {
            FormConnect f = new FormConnect();
            f.ShowDialog();
            f.Dispose();
        }

        /// <summary>
        /// Appends Content plus CRLF, with rotation: once the file exceeds 10240000 bytes it is
        /// copied over any existing .bk file and deleted, so the next write starts a new file. For
        /// example, a 10.5 MB log becomes log.bk and the new log holds one line. Only one backup is
        /// kept.
        /// </summary>
        public static void WriteFile(string FileName, bool Append, string Content)
        {
            if (File.Exists(FileName) && new FileInfo(FileName).Length > (10240000)) //判断文件是否已经存在以及大小是否大于约 10 Mb
            {
                System.IO.File.Copy(FileName, FileName + ".bk", true); //备份文件
                System.IO.File.Delete(FileName);//删除旧文件
            }
            StreamWriter sw = new StreamWriter(FileName, Append, Encoding.GetEncoding("utf-8"));
            sw.Write(Content + "\r\n");
            sw.Close();
        }

        /// <summary>
        /// Posts szSql to the GetDataCompress SOAP operation and returns the b_part table decoded
        /// from the reply. It returns null when the response stream is null or when any step
        /// throws. Both values are escaped before being placed in the XML body.
        /// </summary>
        private static DataTable GetUrlData(ApiPub.DllBase DB, string url, string strCheckInfoStr, string szSql)
        {
            string soapRequest = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
            soapRequest = soapRequest + "<soap:Envelope xmlns:xsi =\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" "
            + " xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">";
            soapRequest = soapRequest + "<soap:Body>";
            soapRequest = soapRequest + "<GetDataCompress xmlns =\"http://www.cysanex.cn/\">";
            soapRequest = soapRequest + "<checkInfoStr>" + SecurityElement.Escape(strCheckInfoStr) + "</checkInfoStr>";
            soapRequest = soapRequest + "<Sql>" + SecurityElement.Escape(szSql) + "</Sql>";
            // The decoded DataSet is indexed by this same table name in the return statement, so
            // the two must stay in step.
            soapRequest = soapRequest + "<tableName>b_part</tableName>";
            soapRequest = soapRequest + "</GetDataCompress>";
            soapRequest = soapRequest + "</soap:Body>";
            soapRequest = soapRequest + "</soap:Envelope>";
            string strExceptionInfo = "";
            string soap = ""; 
            try
            {
                byte[] data = Encoding.GetEncoding("utf-8").GetBytes(soapRequest);

                HttpWebRequest req;

                req = (HttpWebRequest)System.Net.WebRequest.Create(url);
                req.Headers.Add("SOAPAction", "http://www.cysanex.cn/GetDataCompress");
                req.ContentType = "text/xml;charset=utf-8";
                req.ContentLength = data.Length;
                req.Method = "POST";
                req.ContentLength = data.Length;
                // Sets a 60 second limit on the call; a timeout surfaces as an exception and is
                // handled by the catch block below.
                req.Timeout = 60000;
                using (System.IO.Stream streamout = req.GetRequestStream())
                {
                    streamout.Write(data, 0, data.Length);
                    streamout.Close();
                }
                HttpWebResponse hp = (HttpWebResponse)req.GetResponse();
                System.IO.Stream Answer = hp.GetResponseStream();
                if (Answer != null)
                {
                    StreamReader _Answer = new StreamReader(Answer, Encoding.GetEncoding("utf-8"));
                    soap = _Answer.ReadToEnd();
                    _Answer.Close();
                    Answer.Close();
                    req.Abort();
                    hp.Close();

                    XmlDocument xd = new XmlDocument();
                    // With no resolver, the reply is parsed without fetching external resources.
                    xd.XmlResolver = null;
                    xd.LoadXml(soap);
                    // InnerText joins all text nodes of the envelope. For this reply it is the
                    // compressed payload that ZipHelper turns back into a DataSet.
                    soap = xd.InnerText;

                    return ApiPub.ZipHelper.GetDatasetByString(soap).Tables["b_part"];
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // soap holds the raw reply only if the failure came after reading it; otherwise it
                // is empty and only the message and stack trace are logged.
                strExceptionInfo = soap + "\r\n" + ex.Message + ex.StackTrace;
                ApiPub.Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "GetWebData：" + strExceptionInfo);
                // When bThread is false the run is interactive, so the user sees the error and can
                // correct the settings at once.
                if (DB.bThread == false)
                {
                    MessageBox.Show(strExceptionInfo, "信息", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    FormConnect f = new FormConnect();
                    f.ShowDialog();
                    f.Dispose();
                }
                return null;
            }
        }

        /// <summary>
        /// Only logs an entry and returns 0; DB is not used.
        /// </summary>
        public static int GetWebDataService(ApiPub.DllBase DB)
        {
            ApiPub.Comm.WriteFile(Comm.GetThisPath()+"\\ExceptionService.log", true, "Come in GetWebData：");
            return 0;
        }

        /// <summary>
        /// Return codes are -1 when the server name or key is empty, 0 when the first fetch returns
        /// null or raw-dump mode is on, and -12 on an exception. Otherwise the result is the count
        /// of rows upserted into a_ware_supplier. Price updates are not counted in that result.
        /// </summary>
        public static int GetWebData(ApiPub.DllBase DB, System.Windows.Forms.ProgressBar PBar)
        {
            string iniFileName;
            iniFileName = Comm.GetThisPath() + "\\MidaRen.ini";

            iniFie ini = new iniFie();
            ini.ls_iniFileFullPath = iniFileName;
            string ls_ServerName = ini.Read("ThreeMain", "ServerName", "");
            string ls_ServerPort = ini.Read("ThreeMain", "ServerPort", "80");
            string ls_CheckInfo = ini.Read("ThreeMain", "CheckInfo", "");
            string ls_DBName = ini.Read("ThreeMain", "DBName", "");
            string ls_Depot = ini.Read("ThreeMain", "Depot", "");
            string ls_GetData = ini.Read("ThreeMain", "GetData", "");
            if (ls_ServerName == "" || ls_CheckInfo == "")
            {
                return -1;
            }
            string ls_UploadPrice = ini.Read("ThreeMain", "UploadPrice", "");
            int di_cnt = 0;

            string url = "http://" + ls_ServerName + ":" + ls_ServerPort + "/updatedataSrv/Service.asmx";
            // The service receives key and database name joined with no separator. For example,
            // a;b; plus DB1 gives a;b;DB1.
            string ls_CheckInfoStr = ls_CheckInfo + ls_DBName;

            string ls_Company = ini.Read("ThreeMain", "Company", "1");

            string ls_Brand = ini.Read("ThreeMain", "Brand", "");
            // Only N drops the brand column; any other value, empty included, adds Brand to both
            // the select list and the group by clause.
            if (ls_Brand == "N")
            {
                ls_Brand = "";
            }
            else
            {
                ls_Brand = ",b_part.Brand";
            }

            // The Company value is inserted as is into the IN list, so it may hold several ids,
            // such as 1,2.
            string ls_sql = "select sum(P_STOCK.VQty) as Qty,"
              + "b_part.PartInno,b_part.PartNo,b_part.NameC,b_part.Stype,b_part.Factory,b_part.Unit" + ls_Brand + "  from P_STOCK "
              + " left outer join b_part on p_stock.PARTINNO=b_part.PARTINNO "
              + " inner join b_depot  on b_depot.depotNo=p_stock.depot and b_depot.corpId in (" + ls_Company + ")";
            if (ls_Depot != "")
            {
                // A depot list such as A,B becomes ('A','B'); embedded quotes are doubled before
                // the commas are split.
                ls_sql = ls_sql + " where p_stock.depot in ('" + ls_Depot.Replace("'", "''").Replace(",", "','") + "')";
            }
            ls_sql = ls_sql
              + "  group by "
              + "  b_part.PartInno,b_part.PartNo,b_part.NameC,b_part.Stype,b_part.Factory,b_part.Unit" + ls_Brand;
            if (ls_GetData == "Y")
            {
                // Raw-dump mode replaces the whole query, so the depot, company and brand settings
                // are ignored. The '^^^' column marks where the b_part columns end and the p_stock
                // columns begin.
                ls_sql = @"select top 100  b_part.*,'^^^',p_stock.* from p_stock left outer join b_part on p_stock.PARTINNO=b_part.PARTINNO ";
            }
            string ls_error = "";
            try
            {
                System.Data.DataTable odt;
                odt = GetUrlData(DB, url, ls_CheckInfoStr, ls_sql);
                if (odt == null)
                {
                    return 0;
                }
                ls_sql = "select * from a_ware_supplier where local_id=''";
                // The query selects only rows with an empty local_id, so the result serves mainly
                // as a table with the a_ware_supplier columns to which new rows are added.
                MyDataTable odt_item = MyDataControl.GetRecordSet(DB.DBC, ls_sql, "");
                if (ls_GetData == "Y")
                {

                    string szData = "";
                    for (int i = 0; i < odt.Columns.Count; i++)
                    {
                        szData = szData + odt.Columns[i].ColumnName + "\t";
                    }
                    // Append is false here, so each dump starts a new b_stock.txt with a
                    // tab-separated header line; the data rows below are appended to it.
                    WriteFile(Application.StartupPath + "\\b_stock.txt", false, szData);
                }
                for (int i = 0; i < odt.Rows.Count; i++)
                {
                    if (ls_GetData == "Y")
                    {
                        string szData = "";
                        for (int j = 0; j < odt.Columns.Count; j++)
                        {
                            szData = szData + odt.Rows[i][odt.Columns[j].ColumnName]?.ToString() + "\t";
                        }
                        WriteFile(Application.StartupPath + "\\b_stock.txt", true, szData);
                    }
                    else
                    {
                        DataRow odr = odt_item.Data.NewRow();
                        // PartNo fills both supplier_code and ware_code. quote_price starts at 0
                        // and is set by the second query further down.
                        odr["local_id"] = odt.Rows[i]["PartInno"];
                        odr["supplier_code"] = odt.Rows[i]["PartNo"];
                        odr["ware_name"] = odt.Rows[i]["NameC"];
                        odr["car_desc"] = odt.Rows[i]["Stype"];
                        // ls_Brand is empty only when the Brand setting was N, in which case the
                        // query returned no Brand column to read.
                        if (ls_Brand == "")
                        {
                            odr["brand"] = "";
                        }
                        else
                        {
                            odr["brand"] = odt.Rows[i]["Brand"];
                        }
                        odr["quality"] = odt.Rows[i]["Factory"];
                        odr["quote_price"] = 0;
                        odr["ware_unit"] = odt.Rows[i]["Unit"];
                        odr["ware_code"] = odt.Rows[i]["PartNo"];
                        odr["virtual_stock"] = odt.Rows[i]["Qty"];
                        odt_item.Data.Rows.Add(odr);
                    }
                }
                if (ls_GetData == "Y")
                {
                    // Dump mode stops here, before any database write.
                    return 0;
                }
                ApiPub.Comm.SetProcessBarMax(PBar, odt_item.Data.Rows.Count);
                ApiPub.Comm.SetProcessBarVisible(PBar, true);
                MyDataControl.MyUpdateCommand odc = new MyDataControl.MyUpdateCommand(DB.DBC);
                string per_id = "";
                int di_edited = 0;
                // The timestamp is computed once, so every row written in this run carries the
                // same modtime; the sweep after the loop depends on this.
                string ldt_modtime = System.DateTime.Now.ToString("yyyy-MM-dd") + " " + System.DateTime.Now.ToString("HH:mm:ss");
                for (int i = 0; i < odt_item.Data.Rows.Count; i++)
                {
                    ApiPub.Comm.SetProcessBarValue(PBar, i);
                    di_edited = 0;
                    per_id = MyDataControl.GetFieldValue(odt_item, i, "local_id").Trim();
                    ls_sql = "select * from a_ware_supplier where local_id='" + per_id.Replace("'", "''") + "'";
                    // An existing part is updated and flagged edited=1. A new part is inserted and
                    // flagged edited only when its stock text is not "0", so a new part with zero
                    // stock is stored with edited=0.
                    if (MyDataControl.GetRecordSet(DB.DBC, ls_sql, "").Data.Rows.Count > 0)
                    {
                        di_edited = 1;

                        ls_sql = "update a_ware_supplier set supplier_code=:supplier_code,ware_name=:ware_name,"
                            + "car_desc=:car_desc,brand=:brand,quality=:quality,modtime=:modtime,"
                            + "ware_unit=:ware_unit,ware_code=:ware_code,virtual_stock=:virtual_stock,edited=:edited where local_id='" + per_id.Replace("'", "''") + "'";
                    }
                    else
                    {
                        if (MyDataControl.GetFieldValue(odt_item, i, "virtual_stock") != "0")
                        {
                            di_edited = 1;
                        }
                        ls_sql = "insert into a_ware_supplier(local_id,supplier_code,ware_name,"
                            + "car_desc,brand,quality,modtime,ware_unit,ware_code,virtual_stock,edited) values('"
                            + per_id.Replace("'", "''") + "',:supplier_code,:ware_name,:car_desc,:brand,:quality,:modtime,:ware_unit,:ware_code,:virtual_stock,:edited)";
                    }
                    odc.SetCommandText(ls_sql);
                    odc.AddParam("supplier_code", MyDataControl.GetFieldValue(odt_item, i, "supplier_code"));
                    odc.AddParam("ware_name", MyDataControl.GetFieldValue(odt_item, i, "ware_name"));
                    odc.AddParam("car_desc", MyDataControl.GetFieldValue(odt_item, i, "car_desc"));
                    odc.AddParam("brand", MyDataControl.GetFieldValue(odt_item, i, "brand"));
                    odc.AddParam("quality", MyDataControl.GetFieldValue(odt_item, i, "quality"));
                    odc.AddParam("modtime", ldt_modtime);
                    odc.AddParam("ware_unit", MyDataControl.GetFieldValue(odt_item, i, "ware_unit"));
                    odc.AddParam("ware_code", MyDataControl.GetFieldValue(odt_item, i, "ware_code"));
                    odc.AddParam("virtual_stock", MyDataControl.GetFieldValue(odt_item, i, "virtual_stock"));
                    odc.AddParam("edited", di_edited);
                    odc.Update();
                    di_cnt = di_cnt + 1;
                }
                // Any row not touched in this run, whose part was absent from the reply, or whose
                // modtime is null, gets zero stock and edited=1. This must run after the loop,
                // which stamps every current part with ldt_modtime.
                odc.SetCommandText("update a_ware_supplier set virtual_stock=0,edited=1 where  modtime<>'" + ldt_modtime + "' or modtime is null ");
                odc.Update();

                string ls_wsql = "";
                if (ls_Depot != "")
                {
                    ls_wsql = " and s.depot in ('" + ls_Depot.Replace("'", "''").Replace(",", "','") + "')";
                }
                // For each part, the subquery takes OPrp1 from the stock row with the latest
                // FDate, limited to the chosen depots when a depot list is set.
                ls_sql = @"select distinct P_STOCK.PARTINNO, (select top 1 OPrp1 from P_STOCK s WHERE s.PARTINNO=P_STOCK.PartInno"
                    + ls_wsql
                + @" order by FDate desc  ) as Oprp from P_STOCK ";
                if (ls_Depot != "")
                {
                    ls_sql = ls_sql + " where p_stock.depot in ('" + ls_Depot.Replace("'", "''").Replace(",", "','") + "')";
                }

                //从配置文件中获取取价逻辑
                string ls_quote_price = ini.Read("ThreeMain", "quote_price", "");
                if (ls_quote_price != "")
                {
                    // The configured value replaces the column name OPrp1 in the query text. For
                    // example, setting OPrp2 prices each part from that column instead.
                    ls_sql = ls_sql.Replace("OPrp1", ls_quote_price);
                }
                odt = GetUrlData(DB, url, ls_CheckInfoStr, ls_sql);
                if (odt == null)
                {
                    // The upsert already succeeded, so its count is returned even though the
                    // prices were not fetched.
                    return di_cnt;
                }
                ApiPub.Comm.SetProcessBarValue(PBar, 0);
                ApiPub.Comm.SetProcessBarMax(PBar, odt.Rows.Count);

                for (int i = 0; i < odt.Rows.Count; i++)
                {
                    ApiPub.Comm.SetProcessBarValue(PBar, i);
                    per_id = odt.Rows[i]["PartInno"].ToString().Trim();

                    // The price is converted to a number before being placed in the SQL, and only
                    // rows whose local_id matches the part are changed.
                    ls_sql = "update a_ware_supplier set quote_price=" + Comm.StrToDouble(odt.Rows[i]["Oprp"].ToString()).ToString() + " where local_id='" + per_id.Replace("'", "''") + "'";
                    odc.SetCommandText(ls_sql);
                    odc.Update();
                }
                // The bar is hidden only on this path; a null price reply or an exception leaves
                // it visible.
                ApiPub.Comm.SetProcessBarVisible(PBar, false);

            }
            catch (Exception ex)
            {
                ls_error = ex.Message + ex.StackTrace;
                ApiPub.Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "GetWebData：" + ls_error);
                if (DB.bThread == false)
                {
                    MessageBox.Show(ls_error, "信息", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    FormConnect f = new FormConnect();
                    f.ShowDialog();
                    f.Dispose();
                }
                return -12;
            }
            return di_cnt;
        }
        public WebData()
        {
        }
    }
}
