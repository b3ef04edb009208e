/*
 * Copies part stock and price data from a remote SOAP service into the local a_ware_supplier
 * table. GetWebDataService reads its settings from MidaRen.ini beside the program and builds SQL
 * text for the remote side to run. GetUrlData posts that SQL with a check string and turns the
 * compressed reply into a DataTable through ZipHelper. Each remote row is then inserted or updated
 * by local_id, and every row touched in the run is stamped with one shared modtime. Rows left with
 * an older modtime get their stock set to zero. A second remote query then fills quote_price, and
 * progress and errors are appended to ExceptionService.log.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using DalneTro;
using ApiPub;


namespace xWebData
{
    /// <summary>
    /// Has only static members and keeps no state between calls.
    /// </summary>
    public  class WebData
    {
        /// <summary>
        /// 取数据
        /// </summary>
        /// <param name="url">服务地址</param>
        /// <param name="checkInfoStr">检核信息</param>
        /// <param name="szSql">语句</param>
        /// <returns></returns>
        private static DataTable GetUrlData(string url, string checkInfoStr, string szSql)
        {
            // The tableName element is fixed at b_part, which is why the result is read from the
            // b_part table even for the price query.
            string strXml = @"<?xml version=""1.0"" encoding=""utf-8""?><soap:Envelope xmlns:xsi =""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:soap=""http://schemas.xmlsoap.org/soap/envelope/""><soap:Body><GetDataCompress xmlns =""http://www.vendorsoft.example/""><checkInfoStr>" + checkInfoStr + @"</checkInfoStr><Sql>" + szSql + @"</Sql><tableName>b_part</tableName></GetDataCompress></soap:Body></soap:Envelope>";

            string errorInfo = "";
            // Declared outside the try so that the catch can log whatever response text was read
            // before a parse or decode failure.
            string reTemp = "";
            try
            {
                // ContentLength must count bytes, not characters, so it comes from the UTF-8 byte
                // array; a Chinese character takes three bytes.
                byte[] data = new UTF8Encoding().GetBytes(strXml);
                //创建Web访问对象
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Headers.Add("SOAPAction", "http://www.vendorsoft.example/GetDataCompress");
                req.ContentType = "text/xml;charset=utf-8";
                req.ContentLength = data.Length;

                req.Method = "POST";
                req.ContentLength = data.Length;
                // 60000 ms, that is 60 seconds.
                req.Timeout = 60000;
                // The body has to be fully written and the stream closed before GetResponse is
                // called.
                using (Stream newStream = req.GetRequestStream())
                {
                    //写入Byte类型的流
                    newStream.Write(data, 0, data.Length);
                    newStream.Close();
                }
                //接收返回的页面
                HttpWebResponse myHttpWebResponse = (HttpWebResponse)req.GetResponse();
                Stream resStream = myHttpWebResponse.GetResponseStream();
                if (resStream != null)
                {
                    StreamReader readerPost = new StreamReader(resStream, Encoding.GetEncoding("utf-8"));

                    reTemp = readerPost.ReadToEnd();
                    readerPost.Close();
                    resStream.Close();
                    req.Abort();
                    myHttpWebResponse.Close();

                    XmlDocument xDoc = new XmlDocument();
                    xDoc.LoadXml(reTemp);
                    // InnerText joins every text node of the SOAP reply, so this relies on the
                    // compressed result being the only text in the envelope.
                    reTemp = xDoc.InnerText;
                   
                    // Tables["b_part"] gives null when the decoded DataSet has no table of that
                    // name.
                    return ZipHelper.GetDatasetByString(reTemp).Tables["b_part"];
                }

                return null;
            }
            catch (Exception theException)
            {
                // Failure is only logged. Callers get null here, the same as when the response
                // stream is null.
                errorInfo = reTemp + "\r\n" + theException.Message + theException.StackTrace;
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true,"GetWebData："+ errorInfo);
                return null;
            }
        }

        /// <summary>
        /// Returns -1 when ServerName or CheckInfo is not configured, 0 when the stock fetch
        /// returns null, -12 on any exception, and otherwise the number of rows inserted or
        /// changed.
        /// </summary>
        public static int GetWebDataService(DBConnect DBCHuipartsData)
        {
            string path = Comm.GetThisPath() + "\\MidaRen.ini";
            iniFie ini = new iniFie();
            ini.ls_iniFileFullPath = path;
            // Any DEBUG value above 0 turns on the extra progress lines in the log.
            int debug = Comm.StrToInt(ini.Read("WEBDATA", "DEBUG", "0"));

            string ServerName = ini.Read("ThreeMain", "ServerName", "");
            string ServerPort = ini.Read("ThreeMain", "ServerPort", "80");
            string CheckInfo = ini.Read("ThreeMain", "CheckInfo", "");
            string DBName = ini.Read("ThreeMain", "DBName", ""); 

            if (debug > 0)
            {
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true,ServerName);
            }
            
            // Stops before any network or database work.
            if (ServerName == "" || CheckInfo == "")
            {
                return -1;
            }

       
            int count = 0;
            string url = "http://" + ServerName + ":" + ServerPort + "/updatedataSrv/Service.asmx";
            // DBName is appended straight after CheckInfo, with no separator.
            string checkInfoStr = CheckInfo + DBName;

            // Company goes unquoted into "in (...)", so a list such as "1,2" selects several
            // corporations.
            string Company = ini.Read("ThreeMain", "Company", "1");
            string Depot = ini.Read("ThreeMain", "Depot", "");
            string Brand = ini.Read("ThreeMain", "Brand", "");
            // Only "N" drops the brand column. Any other value, including the empty default, adds
            // ",b_part.Brand" to both the select list and the group by. The Brand == "" test in
            // the copy loop depends on this.
            if (Brand == "N")
            {
                Brand = "";
            }
            else
            {
                Brand = ",b_part.Brand";
          

            }

            string szSql = "select sum(P_STOCK.VQty) as Qty,b_part.PartInno,b_part.PartNo,b_part.NameC,b_part.Stype,b_part.Factory,b_part.Unit"+ Brand + "  from P_STOCK " +
                            "    left outer join b_part on p_stock.PARTINNO=b_part.PARTINNO " +
                            " inner join b_depot  on b_depot.depotNo=p_stock.depot and b_depot.corpId in (" + Company + ")" ;
            // A comma list becomes a quoted SQL list, so "A,B" gives in ('A','B').
            if(Depot!="")
            { 
                szSql = szSql  + " where p_stock.depot in ('" + Depot.Replace(",","','") + "')";
            }
             // Grouping on every part column sums VQty across the chosen depots, giving one row
             // per part.
             szSql =szSql+ " group by b_part.PartInno,b_part.PartNo,b_part.NameC,b_part.Stype,b_part.Factory,b_part.Unit" + Brand;

            string errorInfo = "";
            try
            {
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "开始取线上数据");
                DataTable dt = GetUrlData(url, checkInfoStr, szSql);
                if (dt == null)
                {
                    // A failed fetch also ends here with 0, not with an error code.
                    return 0;
                }
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "取线上数据" + dt.Rows.Count.ToString() + " 条");

                szSql = "select * from a_ware_supplier where local_id=''";
                // The result has a_ware_supplier's columns. The remote rows are appended to it
                // below and then written one by one.
                MyDataTable supp = MyDataControl.GetRecordSet(DBCHuipartsData, szSql, "");
                if (debug > 0)
                {
                    Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "开始保存数据");
                }
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = supp.Data.NewRow();
                    dr["local_id"] = dt.Rows[i]["PartInno"];//内码
                    // PartNo fills both supplier_code and ware_code. The quote_price of 0 is never
                    // written from here, because prices are set by the price pass.
                    dr["supplier_code"] = dt.Rows[i]["PartNo"];//配件编码
                    dr["ware_name"] = dt.Rows[i]["NameC"];//配件名称
                    dr["car_desc"] = dt.Rows[i]["Stype"];//车型
                    if (Brand == "")
                    {
                        dr["brand"] ="";
                    }
                    else
                    {
                        dr["brand"] = dt.Rows[i]["Brand"];//品牌
                    }
                    dr["quality"] = dt.Rows[i]["Factory"];//产地
                    dr["quote_price"] = 0;//报价
                    dr["ware_unit"] = dt.Rows[i]["Unit"];//单位
                    dr["ware_code"] = dt.Rows[i]["PartNo"];//简码
                    dr["virtual_stock"] = dt.Rows[i]["Qty"];//库存
                    supp.Data.Rows.Add(dr);
                }

                MyDataControl.MyUpdateCommand upd = new MyDataControl.MyUpdateCommand(DBCHuipartsData);
                string key = "";
                int edited = 0;
                // One timestamp is used for the whole run. The zeroing statement later finds
                // untouched rows by exact inequality with this string, so it must not be
                // recomputed inside the loop.
                string modtime = DateTime.Now.ToString("yyyy-MM-dd") + " " + DateTime.Now.ToString("HH:mm:ss");

                for (int i = 0; i < supp.Data.Rows.Count; i++)
                {
                    edited = 0;
                    // Quotes are doubled because the key is placed inside SQL string literals
                    // rather than passed as a parameter.
                    key = MyDataControl.GetFieldValue(supp, i, "local_id").Trim().Replace("'", "''");
                    szSql = "select * from a_ware_supplier where local_id='" + key + "'";
                    MyDataTable old = MyDataControl.GetRecordSet(DBCHuipartsData, szSql, "");
                    if (old.Data.Rows.Count > 0)
                    {
                        // Stock is compared as a number, so "5" and "5.0" match. The text fields
                        // are compared exactly. ware_code is not compared, but it holds the same
                        // PartNo as supplier_code.
                        if (Comm.StrToDouble(MyDataControl.GetFieldValue(supp, i, "virtual_stock")) !=
                            Comm.StrToDouble(MyDataControl.GetFieldValue(old, 0, "virtual_stock")) ||
                            MyDataControl.GetFieldValue(supp, i, "supplier_code") !=
                            MyDataControl.GetFieldValue(old, 0, "supplier_code") ||
                            MyDataControl.GetFieldValue(supp, i, "ware_name") !=
                            MyDataControl.GetFieldValue(old, 0, "ware_name") ||
                            MyDataControl.GetFieldValue(supp, i, "car_desc") !=
                            MyDataControl.GetFieldValue(old, 0, "car_desc") ||
                            MyDataControl.GetFieldValue(supp, i, "brand") !=
                            MyDataControl.GetFieldValue(old, 0, "brand") ||
                            MyDataControl.GetFieldValue(supp, i, "quality") !=
                            MyDataControl.GetFieldValue(old, 0, "quality") ||
                            MyDataControl.GetFieldValue(supp, i, "ware_unit") !=
                            MyDataControl.GetFieldValue(old, 0, "ware_unit"))
                        {

                            edited = 1;
                            szSql = "update a_ware_supplier set supplier_code=:supplier_code,ware_name=:ware_name,"
                                    +
                                    "car_desc=:car_desc,brand=:brand,quality=:quality,modtime=:modtime,ware_unit=:ware_unit,"
                                    +
                                    "ware_code=:ware_code,virtual_stock=:virtual_stock,edited=:edited where local_id='" +
                                    key + "'";

                        }
                        else
                        {
                            // An unchanged row only gets its modtime refreshed, so the zeroing
                            // step skips it. It is not counted.
                            upd.SetCommandText("update a_ware_supplier set modtime='" + modtime + "' where local_id='" + key + "'");
                            upd.Update();
                            continue;
                        }
                    }
                    else
                    {
                        // The stock is compared as text, so only a value reading exactly "0"
                        // leaves a new row unflagged.
                        if (MyDataControl.GetFieldValue(supp, i, "virtual_stock") != "0")
                        {
                            edited = 1;
                        }
                        szSql =
                            "insert into a_ware_supplier(local_id,supplier_code,ware_name,car_desc,brand,quality,modtime,ware_unit,ware_code,virtual_stock,edited) "
                            +
                            "values('" + key + "',:supplier_code,:ware_name,:car_desc,:brand,:quality,:modtime,:ware_unit,:ware_code,:virtual_stock,:edited)";
                    }
                    // Insert and update share one parameter set. local_id is carried in the SQL
                    // text through key.
                    upd.SetCommandText(szSql);
                    upd.AddParam("supplier_code", MyDataControl.GetFieldValue(supp, i, "supplier_code"));
                    upd.AddParam("ware_name", MyDataControl.GetFieldValue(supp, i, "ware_name"));
                    upd.AddParam("car_desc", MyDataControl.GetFieldValue(supp, i, "car_desc"));
                    upd.AddParam("brand", MyDataControl.GetFieldValue(supp, i, "brand"));
                    upd.AddParam("quality", MyDataControl.GetFieldValue(supp, i, "quality"));
                    upd.AddParam("modtime", modtime);
                    upd.AddParam("ware_unit", MyDataControl.GetFieldValue(supp, i, "ware_unit"));
                    upd.AddParam("ware_code", MyDataControl.GetFieldValue(supp, i, "ware_code"));
                    upd.AddParam("virtual_stock", Comm.StrToDouble(MyDataControl.GetFieldValue(supp, i, "virtual_stock")));
                    upd.AddParam("edited", edited);
                    upd.Update();
                    // Counts inserts and changed updates only.
                    count++;
                }

                // Rows the remote data did not include this run still carry an older or null
                // modtime. Those with non-zero stock are set to 0 and flagged edited.
                upd.SetCommandText("update a_ware_supplier set virtual_stock=0,edited=1 where (modtime<>'" + modtime + "' or modtime is null) and virtual_stock<>0");
                    
                    
                int iZeroed = upd.Update();
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "共变动 " + count.ToString() + "条 不存在置零 " + iZeroed.ToString() + " 条"+modtime);
                if (debug > 0)
                {
                    Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "开始取价格数据");
                }
                string sqlDepot="";
                if (Depot !="")
                { 
                      sqlDepot=" and s.depot in ('" + Depot.Replace(",", "','") + "')";
                }
                // Takes the latest OPrp1 by FDate for each part within the chosen depots. A part
                // held in several stock rows may come back several times with the same price.
                szSql ="select P_STOCK.PARTINNO,(select top 1 OPrp1 from P_STOCK s where s.PARTINNO=P_STOCK.PartInno "+ sqlDepot +" order by FDate desc) as Oprp from P_STOCK  ";
                            
                if (Depot !="")
                {
                    szSql = szSql + " where p_stock.depot in ('" + Depot.Replace(",","','") + "')"; 
                }

               string quote_price = ini.Read("ThreeMain", "quote_price", "");

               // A configured quote_price names a different price column, which replaces OPrp1 in
               // the query text.
               if(quote_price != "")
               {
                   szSql = szSql.Replace("OPrp1",quote_price);
               }

                DataTable dtprice = GetUrlData(url, checkInfoStr, szSql);
                if (dtprice == null)
                {
                    // A failed price fetch still returns the stock count, because the stock
                    // changes are already saved.
                    return count;
                }
                if (debug > 0)
                {
                    Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "开始保存价格数据");
                }
                for (int i = 0; i < dtprice.Rows.Count; i++)
                {
                    key = dtprice.Rows[i]["PartInno"].ToString().Trim().Replace("'", "''");

                    // The price is written into the SQL as number text. A row is changed, and
                    // flagged edited, only when its quote_price is null or different.
                    szSql =
                        "update a_ware_supplier set edited=1,quote_price=" +
                        Comm.StrToDouble(dtprice.Rows[i]["Oprp"].ToString()) + " where local_id='" + key + "' and (quote_price is null or quote_price<>" +
                        Comm.StrToDouble(dtprice.Rows[i]["Oprp"].ToString()) + ")";
                    upd.SetCommandText(szSql);
                    upd.Update();
                }

            }
            catch (Exception theException)
            {
                errorInfo = theException.Message + theException.StackTrace;
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "GetWebData：" + errorInfo);
                // Database writes made before the exception are kept.
                return -12;
            }
            if (debug > 0)
            {
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "数据获取结束,共获取"+count.ToString());
            }
            return count;
        }
    }
}
