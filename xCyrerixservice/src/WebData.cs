/*
 * Syncs parts stock into the a_ware_supplier table from one of two sources chosen by MidaRen.ini.
 * GetWebDataService is the public entry. When webname or appkey is empty it hands off to
 * GetDBData, which runs a stored procedure on a second SQL Server once per configured department
 * through GetDeptData. Otherwise it pages through an HTTP POST service via GetPageData, turning
 * each JSON page into a Return_Data. Both paths insert rows missing by local_id and update changed
 * ones with edited=1. Failures are logged to ExceptionService.log and reported as -12.
 */
using System;
using System.IO;
using System.Net;
using System.Data.SqlClient;
using System.Data;
using DalneTro;
using ApiPub;
using xWebData;
using System.Collections.Generic;
using System.Text;
using System.Data.OleDb;
using System.Security.Cryptography;


namespace xWebData
{
    public class WebData
    {
        /// <summary>
        /// One element of the plFit list. The web path reads fittingscoding, fittingsname,
        /// carmodel, brandclassname, producingarea, price, unit and wareamount, calling ToString on
        /// some, so a missing value there throws.
        /// </summary>
        public class plFit_Data
        {
            public object fittingscoding { get; set; }
            public object wareamount { get; set; }
            public object changetime { get; set; }
            public object price { get; set; }
            public object fittingsname { get; set; }
            public object simplename { get; set; }
            public object brandclassname { get; set; }
            public object oemcode { get; set; }
            public object producingarea { get; set; }
            public object unit { get; set; }
            public object checkdep { get; set; }
            public object carseriesname { get; set; }
            public object carmodel { get; set; }
            public object factoryclass { get; set; }
        }

        /// <summary>
        /// Envelope for one page of results. plFit is a field, not a property; GetWebDataService's
        /// paging loop stops when it comes back empty.
        /// </summary>
        public class Return_Data
        {
            public List<plFit_Data> plFit;
            public object count { get; set; }
            public object pageIndex { get; set; }
            public object pageSize { get; set; }
            public object company { get; set; }
            public object taxNumber { get; set; }
            public object checkdep { get; set; }
            public object changetime { get; set; }
            public object endtime { get; set; }
        }

        /// <summary>
        /// Posts strPost as a UTF-8 form body to url and deserializes the whole response text.
        /// Returns null on any exception, on a null response stream, or on a reply that looks like
        /// an error; the caller turns null into -12.
        /// </summary>
        private static Return_Data GetPageData(string url,string strPost)
        {
            string strErr = "";
            string retString = "";

            try
            {
                byte[] bytes = System.Text.Encoding.GetEncoding("utf-8").GetBytes(strPost);
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
                
                webRequest.ContentType = "application/x-www-form-urlencoded";
                webRequest.ContentLength = bytes.Length;
                webRequest.Method = "POST";
                // 60000 ms, i.e. a 60 second limit.
                webRequest.Timeout = 60000;
                webRequest.ContentLength = bytes.Length;


                // The body must be fully written before GetResponse is called, and its length must
                // equal ContentLength set above.
                using (Stream reqstream = webRequest.GetRequestStream())
                {
                    reqstream.Write(bytes, 0, bytes.Length);
                    reqstream.Close();
                }

                HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
                Stream stream = webResponse.GetResponseStream();

                if (stream!=null)
                {
                    var responseReader =  new StreamReader(stream,System.Text.Encoding.GetEncoding("utf-8"));

                    retString = responseReader.ReadToEnd();

                    responseReader.Close();
                    stream.Close();

                    webRequest.Abort();
                    webResponse.Close();

                    // Any reply under 100 characters, or one without the text "count", is logged
                    // verbatim and treated as failure, so a genuine reply that short is rejected
                    // as well.
                    if ((retString.Length < 100)||(retString.IndexOf("count") < 0))
                    {
                        Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, retString);
                        return null;
                    }

                    return JSONHelper.Deserialize<Return_Data>(retString);
                }
                 
            }
            catch (System.Exception e)
            {
                // retString holds the response text only if the exception came after it was read;
                // otherwise the log line starts empty.
                strErr = retString + "\r\n" + e.Message +e.StackTrace;
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "GetWebData：" + strErr);
                return null;
            }
            // Reached only when GetResponseStream returned null.
            return null;        
        }

        //取代理端线下 deptID 数据，写 A_WARE_SUPPLIER
        private static int GetDeptData(DBConnect DBCHuipartsData, string Server, string Database, string User, string Password, string depid, string checkdep
                                    , string Version, string quote_price, string ware_code, string carseries,string strModTime)
        {
            // Counts rows inserted or fully updated. Rows whose stock is unchanged only get their
            // modtime touched and are not counted; any exception returns -12.
            int iRetCount = 0;
            try
            {
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "开始取线上数据" + strModTime);
                string strsql = "";
                MyDataTable Rs;
                string strConnection = "Server=" + Server + ";database=" + Database + ";uid=" + User + ";pwd=" + Password + ";pooling=false";
                string strExecSql = "";

                // Doubling single quotes keeps each value inside its quoted literal in the exec
                // text below; null becomes empty.
                depid = (depid ?? "").Replace("'", "''");
                checkdep = (checkdep ?? "").Replace("'", "''");
                carseries = (carseries ?? "").Replace("'", "''");

                // Version picks the argument list. Versions 2 to 6 pass carseries as the third
                // argument. After the version 2 list, version 3 adds two more empty strings, 4
                // adds five, 5 adds eight and 6 adds seven. Any other value, including empty,
                // passes an empty carseries and one extra empty string.
                if (Version == "2")
                    strExecSql = "exec upfit_fittingsinfo '',0,'" + carseries + "','','','" + depid + "','','','','','','','',0,0,'','','" + checkdep + "','',0,0";
                else if (Version == "3")
                    strExecSql = "exec upfit_fittingsinfo '',0,'" + carseries + "','','','" + depid + "','','','','','','','',0,0,'','','" + checkdep + "','',0,0,'',''";
                else if (Version == "4")
                    strExecSql = "exec upfit_fittingsinfo '',0,'" + carseries + "','','','" + depid + "','','','','','','','',0,0,'','','" + checkdep + "','',0,0,'','','','',''";
                else if(Version=="5")
                    strExecSql = "exec upfit_fittingsinfo '',0,'" + carseries + "','','','" + depid + "','','','','','','','',0,0,'','','" + checkdep + "','',0,0,'','','','','','','',''";
                else if (Version == "6")
                     strExecSql = "exec upfit_fittingsinfo '',0,'" + carseries + "','','','" + depid + "','','','','','','','',0,0,'','','" + checkdep + "','',0,0,'','','','','','',''";
                else
                    strExecSql = "exec upfit_fittingsinfo '',0,'','','','" + depid + "','','','','','','','',0,0,'','','" + checkdep + "','',0,0,''";

                SqlDataAdapter sqlAdapter = new SqlDataAdapter(strExecSql, strConnection);
                DataSet dataSet = new DataSet();
                // The entire result set is loaded into memory before any write. It must contain
                // pr, wareamount, fittingscoding, fittingsname, carmodel, producingarea and unit,
                // plus the columns named by quote_price and ware_code.
                sqlAdapter.Fill(dataSet, "data");
                DataTable dt = dataSet.Tables["data"];

                MyDataControl.MyUpdateCommand myCommand = new MyDataControl.MyUpdateCommand(DBCHuipartsData);

                string strLocalId = "";
                int iEdited = 0;
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "获取" + dt.Rows.Count.ToString() + "条");
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    iEdited = 0;
                    // The procedure's pr column is the key matched against local_id.
                    strLocalId = dt.Rows[i]["pr"].ToString().Replace("'", "''");

                    strsql = "select * from a_ware_supplier where local_id='" + strLocalId + "'";

                    Rs = MyDataControl.GetRecordSet(DBCHuipartsData, strsql, ""); //update

                    if (Rs.Data.Rows.Count > 0)
                    {
                        // Only a stock change triggers a full update. Values are compared as
                        // numbers, so "5" and "5.0" count as equal, and changes to other fields
                        // alone are not written.
                        if (Comm.StrToDouble(dt.Rows[i]["wareamount"].ToString()) != Comm.StrToDouble(MyDataControl.GetFieldValue(Rs, 0, "virtual_stock")))
                        {
                            iEdited = 1;
                            strsql = "update a_ware_supplier set supplier_code=:supplier_code,ware_name=:ware_name,car_desc=:car_desc,brand=:brand,quality=:quality"
                                           + ",modtime=:modtime,quote_price=:quote_price,ware_unit=:ware_unit,ware_code=:ware_code,virtual_stock=:virtual_stock,edited=:edited"
                                           + " where local_id='" + strLocalId + "'";
                        }
                        else
                        {
                            // Stamping modtime marks the row as seen this run, which keeps
                            // GetDBData's final zeroing from resetting it.
                            myCommand.SetCommandText("update a_ware_supplier set modtime='" + strModTime + "' where local_id='" + strLocalId + "'");
                            myCommand.Update();
                            continue;
                        }
                    }
                    else //insert
                    {
                        // A new row is flagged edited unless its stock text is exactly "0";
                        // "0.00", for example, still sets edited=1.
                        if (dt.Rows[i]["wareamount"].ToString() != "0")
                            iEdited = 1;

                        strsql = "insert into a_ware_supplier(local_id,supplier_code,ware_name,car_desc,brand,quality,modtime,quote_price"
                                    + ",ware_unit,ware_code,virtual_stock,edited) values('" + strLocalId
                                    + "',:supplier_code,:ware_name,:car_desc,:brand,:quality,:modtime,:quote_price"
                                    + ",:ware_unit,:ware_code,:virtual_stock,:edited)";
                    }

                    // The same command object is reused for every row. The :name placeholders are
                    // filled by the AddParam calls that follow, and brand is always written empty
                    // on this path.
                    myCommand.SetCommandText(strsql);
                    myCommand.AddParam("supplier_code", dt.Rows[i]["fittingscoding"].ToString());
                    myCommand.AddParam("ware_name", dt.Rows[i]["fittingsname"].ToString());
                    myCommand.AddParam("car_desc", dt.Rows[i]["carmodel"].ToString());
                    myCommand.AddParam("brand", "");
                    myCommand.AddParam("quality", dt.Rows[i]["producingarea"].ToString());
                    myCommand.AddParam("modtime", strModTime);
                    // quote_price and ware_code hold column names taken from the ini file
                    // (defaults lowprice and oemcode), not values.
                    myCommand.AddParam("quote_price", dt.Rows[i][quote_price].ToString());
                    myCommand.AddParam("ware_unit", dt.Rows[i]["unit"].ToString());
                    myCommand.AddParam("ware_code", dt.Rows[i][ware_code].ToString());
                    myCommand.AddParam("virtual_stock", Comm.StrToDouble(dt.Rows[i]["wareamount"].ToString()));
                    myCommand.AddParam("edited", iEdited);
                    myCommand.Update();
                    iRetCount++;
                }
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "变动" + iRetCount.ToString() + "条");
                return iRetCount;
            }
            catch ( Exception e)
            {
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "GetDBData" + e.Message);
                return -12;
            }
        }

        //取代理端线下数据，写 A_WARE_SUPPLIER
        private static int GetDBData(DBConnect DBCHuipartsData)
        {
            // Settings come from MidaRen.ini in the directory returned by Comm.GetThisPath.
            iniFie ini = new iniFie();
            string strFileFullPath = Comm.GetThisPath() + "\\MidaRen.ini";
            ini.ls_iniFileFullPath = strFileFullPath;

            string strdepid = ini.Read("Cyrerix", "depid", "");
            string strcheckdep = ini.Read("Cyrerix", "checkdep", "");
            string strInputServer = ini.Read("Cyrerix", "Server", "");

            // With no server configured nothing is read or changed and 0 is returned.
            if (strInputServer == "")
                return 0;
            string strInputDatabase = ini.Read("Cyrerix", "database", "");
            string strInputUser = ini.Read("Cyrerix", "User", "");

            string strInputPassword = ini.Read("Cyrerix", "Password", "");
            string strInputVersion = ini.Read("Cyrerix", "version", "");
            string strQuote_price = ini.Read("Cyrerix", "quote_price", "lowprice");

            string strWare_code = ini.Read("Cyrerix", "ware_code", "oemcode");
            string strcarseries = ini.Read("Cyrerix", "carseries", "");


            // The password is decrypted only when a version is set; otherwise the stored text is
            // used as is.
            if (strInputVersion != "")
                strInputPassword = EncryptAndDecrypt.DecryptDES(strInputPassword, "KEY_HERE");

            // One timestamp, in yyyy-MM-dd HH:mm:ss form, is shared by every department in this
            // run. The zeroing update below relies on it to spot rows no department returned.
            string strModTime = DateTime.Now.ToString("yyyy-MM-dd") + " " + DateTime.Now.ToString("HH:mm:ss");
            string[] arrdepid, arrcheckdep;
            // depid and checkdep are parallel comma lists paired by position. For example, depid
            // "A,B" with checkdep "X" gives calls (A,X) and (B,""). An empty depid still gives one
            // call with an empty id.
            arrdepid=strdepid.Split(',');
            arrcheckdep=strcheckdep.Split(',');
            int iCount = 0;

            for (int i = 0; i < arrdepid.Length; i++)
            {
                int iRet = GetDeptData(DBCHuipartsData, strInputServer, strInputDatabase, strInputUser, strInputPassword, arrdepid[i], i < arrcheckdep.Length ? arrcheckdep[i] : ""
                            , strInputVersion, strQuote_price, strWare_code, strcarseries, strModTime);
                // The first failing department stops the run. Writes already made by earlier
                // departments remain, and the zeroing step is skipped.
                if (iRet < 0)
                    return iRet;
                iCount += iRet;
            }

            MyDataControl.MyUpdateCommand myCommand = new MyDataControl.MyUpdateCommand(DBCHuipartsData);
            // Any row with nonzero stock whose modtime is not this run's stamp, or is null, gets
            // stock 0 and edited=1. This matches by exact text equality with strModTime.
            myCommand.SetCommandText("update a_ware_supplier set virtual_stock=0,edited=1 where (modtime<>'" + strModTime + "' or modtime is null) and virtual_stock<>0");
            int iZeroed = myCommand.Update();

            Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "共变动 " + iCount.ToString() + "条 不存在置零 " + iZeroed.ToString() + " 条"+strModTime);
            return iCount;
        }

        /// <summary>
        /// Returns the number of rows received over all pages, -12 on failure, or GetDBData's
        /// result when web credentials are missing.
        /// </summary>
        public static int GetWebDataService(DBConnect DBCHuipartsData)
        {

            iniFie ini = new iniFie();
            string strFileFullPath = Comm.GetThisPath() + "\\MidaRen.ini";
            ini.ls_iniFileFullPath = strFileFullPath;
            // A DEBUG value above 0 in the WEBDATA section turns on the extra log lines guarded by
            // iDebug.
            int iDebug = Comm.StrToInt(ini.Read("WEBDATA", "DEBUG", "0"));


            string webname = ini.Read("Cyrerix", "webname", "");
            string appkey = ini.Read("Cyrerix", "appkey", "");
            string apppwd = ini.Read("Cyrerix", "apppwd", "");
            int ireccount = 0;
            if(iDebug>0)
            Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "webname=" + webname + " appkey=" + appkey);
            
            if ((webname == "") || (appkey == ""))
                return GetDBData(DBCHuipartsData);

            string url = "http://service.cyrerix.com/FitService/GetStockChange";
            // Start of the requested change window. The default applies until a successful run
            // writes endtime back at the end.
            string changegettime = ini.Read("Cyrerix", "changetime", "2000-01-01 01:01:01");
            // Fixed once, so every page asks for the same window; it becomes the next run's
            // changetime, making successive windows adjoin.
            string endtime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); //2015-08-16 00:00:00

            // stocktype defaults to 1 and is written as 0 after the first successful run.
            string stocktype = ini.Read("Cyrerix", "stocktype", "1");
            string pagesize = ini.Read("Cyrerix", "pagesize", "300");

            int iPageindex = 1;
            string strLocalId = "";
            try
            {
                if (iDebug > 0)
                    Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "开始取线上数据 pagesize="+pagesize);
                // Every page request reuses this body, with only pageindex appended, starting at
                // 1.
                string strPost = "webname=" + webname + "&appkey=" + appkey + "&apppwd=" + apppwd + "&changetime=" + changegettime +"&endtime=" + endtime + "&pagesize="+pagesize+"&stockType=" + stocktype;
                
                Return_Data rd = GetPageData(url, strPost + "&pageindex=" + iPageindex.ToString());

                    // Written whether or not debug logging is on.
                    Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "changegettime=" + changegettime + " endtime=" + endtime);
                if (rd.plFit.Count == 0)
                {
                    // The password is masked before the request body is logged.
                    Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true,"GetWebData.GetPageData.count=0 " +strPost.Replace("&apppwd=" + apppwd, "&apppwd=***"));
                }
                 
                // Paging ends on an empty page or when GetPageData returns null.
                while ((rd != null) && (rd.plFit.Count > 0))
                {
                    string strsql = "select * from a_ware_supplier where local_id=''";
                    // Used only for its column layout: NewRow builds rows in memory, and they are
                    // read back below through GetFieldValue.
                    MyDataTable Rs = MyDataControl.GetRecordSet(DBCHuipartsData, strsql, "");

                    for (int i = 0; i < rd.plFit.Count; i++)
                    {
                        DataRow newdr = Rs.Data.NewRow();
                        // The key joins code and name with no separator, e.g. "A1" and "Bolt" give
                        // "A1Bolt". ware_code is filled from fittingscoding as well.
                        newdr["local_id"] = rd.plFit[i].fittingscoding.ToString() + rd.plFit[i].fittingsname.ToString();
                        newdr["supplier_code"] = rd.plFit[i].fittingscoding;
                        newdr["ware_name"] = rd.plFit[i].fittingsname;
                        newdr["car_desc"] = rd.plFit[i].carmodel;
                        newdr["brand"] = rd.plFit[i].brandclassname;
                        newdr["quality"] = rd.plFit[i].producingarea;
                        newdr["quote_price"] = rd.plFit[i].price;
                        newdr["ware_unit"] = rd.plFit[i].unit;
                        newdr["ware_code"] = rd.plFit[i].fittingscoding;
                        newdr["virtual_stock"] = rd.plFit[i].wareamount;
                        Rs.Data.Rows.Add(newdr);
                    }

                    strLocalId = "";
                    MyDataTable Rs2;
                    int iEdited = 0;
                    MyDataControl.MyUpdateCommand myCommand = new MyDataControl.MyUpdateCommand(DBCHuipartsData);
                     
                    for (int i = 0; i < Rs.Data.Rows.Count; i++)
                    {
                        iEdited = 0;
                        // Trimmed and quote-doubled so it can sit inside the literal in the
                        // queries below.
                        strLocalId = MyDataControl.GetFieldValue(Rs, i, "local_id").Trim().Replace("'","''");

                        strsql = "select * from a_ware_supplier where local_id='" + strLocalId + "'";

                        Rs2 = MyDataControl.GetRecordSet(DBCHuipartsData, strsql, ""); //update

                        if (Rs2.Data.Rows.Count > 0)
                        {
                            // Fields are compared as strings. Any difference in these eight fields
                            // (ware_code is not among them) triggers a full update with edited=1.
                            // Otherwise the row is skipped and its modtime is left unchanged.
                            if (MyDataControl.GetFieldValue(Rs, i, "virtual_stock") != MyDataControl.GetFieldValue(Rs2, 0, "virtual_stock")
                                || MyDataControl.GetFieldValue(Rs, i, "supplier_code") != MyDataControl.GetFieldValue(Rs2, 0, "supplier_code")
                                || MyDataControl.GetFieldValue(Rs, i, "ware_name") != MyDataControl.GetFieldValue(Rs2, 0, "ware_name")
                                || MyDataControl.GetFieldValue(Rs, i, "car_desc") != MyDataControl.GetFieldValue(Rs2, 0, "car_desc")
                                || MyDataControl.GetFieldValue(Rs, i, "brand") != MyDataControl.GetFieldValue(Rs2, 0, "brand")
                                || MyDataControl.GetFieldValue(Rs, i, "quality") != MyDataControl.GetFieldValue(Rs2, 0, "quality")
                                || MyDataControl.GetFieldValue(Rs, i, "quote_price") != MyDataControl.GetFieldValue(Rs2, 0, "quote_price")
                                || MyDataControl.GetFieldValue(Rs, i, "ware_unit") != MyDataControl.GetFieldValue(Rs2, 0, "ware_unit") 
                                )
                            {
                                iEdited = 1;
                              
                                strsql = "update a_ware_supplier set supplier_code=:supplier_code,ware_name=:ware_name,car_desc=:car_desc,brand=:brand,quality=:quality"
                                               + ",modtime=:modtime,quote_price=:quote_price,ware_unit=:ware_unit,ware_code=:ware_code,virtual_stock=:virtual_stock,edited=:edited"
                                               + " where local_id='" + strLocalId + "'";
                            }
                            else
                                continue;
                        }
                        else //insert
                        {
                            // An insert is flagged edited unless the stock text is exactly "0".
                            if (MyDataControl.GetFieldValue(Rs, i, "virtual_stock") != "0")
                                iEdited = 1;

                            strsql = "insert into a_ware_supplier(local_id,supplier_code,ware_name,car_desc,brand,quality,modtime,quote_price"
                                    + ",ware_unit,ware_code,virtual_stock,edited) values('" + strLocalId
                                    + "',:supplier_code,:ware_name,:car_desc,:brand,:quality,:modtime,:quote_price"
                                    + ",:ware_unit,:ware_code,:virtual_stock,:edited)";
                        }
                           myCommand.SetCommandText(strsql);
                           myCommand.AddParam("supplier_code", MyDataControl.GetFieldValue(Rs, i, "supplier_code"));
                           myCommand.AddParam("ware_name", MyDataControl.GetFieldValue(Rs, i, "ware_name"));
                           myCommand.AddParam("car_desc", MyDataControl.GetFieldValue(Rs, i, "car_desc"));
                           myCommand.AddParam("brand", MyDataControl.GetFieldValue(Rs, i, "brand"));
                           myCommand.AddParam("quality", MyDataControl.GetFieldValue(Rs, i, "quality"));
                           // Each written row gets the current time, unlike the single shared
                           // stamp used on the database path.
                           myCommand.AddParam("modtime", DateTime.Now.ToString("yyyy-MM-dd") + " " + DateTime.Now.ToString("HH:mm:ss"));
                           myCommand.AddParam("quote_price", MyDataControl.GetFieldValue(Rs, i, "quote_price"));
                           myCommand.AddParam("ware_unit", MyDataControl.GetFieldValue(Rs, i, "ware_unit"));

                           myCommand.AddParam("ware_code", MyDataControl.GetFieldValue(Rs, i, "ware_code"));
                           myCommand.AddParam("virtual_stock", MyDataControl.GetFieldValue(Rs, i, "virtual_stock"));
                           myCommand.AddParam("edited", iEdited);
                           myCommand.Update();
                        
                    }
                    // Counts every row on the page, including unchanged rows that were skipped.
                    ireccount += Rs.Data.Rows.Count;
                    iPageindex++;
                    // A null page after earlier pages still returns -12 below, even though those
                    // pages were already written.
                    rd = GetPageData(url, strPost + "&pageindex=" + iPageindex.ToString());
                }
                if (rd == null)
                    return -12;
            }
            catch (System.Exception e)
            {
                string strErr = e.Message+e.StackTrace;
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "GetWebData：" + strErr);
                return -12;
            }
            if (iDebug > 0)
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "数据获取结束,共获取" + ireccount.ToString());

            // Runs only after a complete success. If any run fails, changetime is left unchanged,
            // so the next run asks for the same window again.
            ini.Write("Cyrerix", "stocktype", "0");
            ini.Write("Cyrerix", "changetime", endtime);

            return ireccount; 
        }
    }
}
