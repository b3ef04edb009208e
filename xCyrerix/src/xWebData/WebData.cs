/*
 * Pulls supplier part stock into the local a_ware_supplier table through DB.DBC, from either a
 * paged HTTP JSON feed or an external SQL Server stored procedure. GetWebData is the public entry
 * and reads MidaRen.ini. When webname or appkey is empty it hands off to GetDBData, which runs
 * GetDeptData once per configured department id; otherwise it fetches pages with GetPageData and
 * inserts or updates each part row. Both paths clear stock that was not delivered in the current
 * run: the web path zeroes every row before importing, and the database path zeroes rows whose
 * modtime differs from the run's timestamp afterwards. Failures are appended to exception.log in
 * the startup folder and reported as -12.
 */
using ApiPub;
using DalneTro;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using xCyrerix;

namespace xWebData
{

    /// <summary>
    /// Static helpers only; the two nested classes are the shapes the JSON response is deserialized
    /// into.
    /// </summary>
    public class WebData
    {

        /// <summary>
        /// Every field is typed object, so values keep whatever type the deserializer produces;
        /// GetWebData calls ToString on fittingscoding and fittingsname, so a missing value in
        /// either one throws.
        /// </summary>
        public class plFit_Data         //配件信息细分结构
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
        /// One page of the feed: plFit holds that page's parts and count is the total, which
        /// GetWebData uses as the progress bar maximum.
        /// </summary>
        public class Return_Data                        //返回JSON数据结构
        {
            /// <summary>
            /// GetWebData reads Count on this list for every page, and an empty list ends the
            /// import loop.
            /// </summary>
            public List<plFit_Data> plFit;
            public object count { get; set; }
            public object pageIndex { get; set; }
            public object pageSize { get; set; }
            public object company  { get; set; }
            public object taxNumber  { get; set; }
            public object checkdep { get; set; }
            public object changetime { get; set; }
            public object endtime  { get; set; }
        }

        /// <summary>
        /// Only shows the FormConnect dialog modally for DB and returns once it is closed.
        /// </summary>
        public static void GetWebConnectOption(ApiPub.DllBase DB,       //接口连接设置
                                                System.Windows.Forms.ProgressBar PB)
        {
            FormConnect fc = new FormConnect(DB);
            fc.ShowDialog();
        }


        //取得供应商数据
        //strPost值有效的有stockType=1,changetime=,endtime=,pageIndex=1,pageSize=300
        // stockType 改变类型		static 1		String 不可空 	返回库存变动部分           //最好第一次设置为库存变动
        // pageIndex 第几页			static 1		String 不可空 	从1开始
        // pageSize 每页显示条数	static 50		String 不可空 	每次取100
        // changetime 时间段开始 2012-06-15		String 可空 		1.开始时间和结束时间为空则默认按当前时间查询 
        //                                           2.开始时间和结束时间其中有一个为空则返回Status -3 参数错误 
        //                                           3.格式为yyyy-MM-dd HH:mm:ss
        // endtime changetime时间段结束  2012-06-15  String 可空            1.开始时间和结束时间为空则默认按当前时间查询 
        //                                           2.开始时间和结束时间其中有一个为空则返回Status -3 参数错误 
        //                                           3.格式为yyyy-MM-dd HH:mm:ss
        // webname, appkey, apppwd 配置文件里有
        private static Return_Data GetPageData(ApiPub.DllBase DB,
                                                         string url, string strPost)
        {
            string strErr = "";
            string retString = "";
            try
            {
                // The body is encoded as UTF-8 bytes first so that ContentLength is a byte count,
                // not a character count; a single Chinese character in a value takes 3 bytes.
                byte[] bData = System.Text.Encoding.GetEncoding("utf-8").GetBytes(strPost);
                HttpWebRequest req = HttpWebRequest.Create(url) as System.Net.HttpWebRequest;
                req.ContentType = "application/x-www-form-urlencoded";
                req.ContentLength = bData.Length;
                req.Method = "POST";
                // Timeout is in milliseconds, so 60 000 gives each request one minute.
                req.Timeout = 60 * 1000;
                req.ContentLength = bData.Length;

                // The body must be fully written before GetResponse is called; HttpWebRequest
                // sends the POST only once the request stream is closed.
                using (Stream stream = req.GetRequestStream())
                {
                    stream.Write(bData, 0, bData.Length);
                    stream.Close();
                }

                // HttpWebRequest throws a WebException for error HTTP statuses, so those end up in
                // the catch block below, not in the length check.
                HttpWebResponse response = (HttpWebResponse)req.GetResponse();
                Stream streamReceive = response.GetResponseStream();

                // A null stream skips everything below and falls through to the final return null.
                if (streamReceive != null)
                {
                    StreamReader myStreamReader = new StreamReader(streamReceive, System.Text.Encoding.GetEncoding("utf-8"));
                    retString = myStreamReader.ReadToEnd();
                    myStreamReader.Close();
                    streamReceive.Close();

                    req.Abort();
                    response.Close();

                    // A body shorter than 100 characters or without the text "count" is taken as
                    // an error message from the server; for example a 40-character status reply is
                    // shown to the user, and null is returned without deserializing.
                    if (retString.Length < 100 || retString.IndexOf("count") < 0)  //少于100字节是不可能的
                    {                                                             //做成JSON对象就更不可能少这么多了
                        // DB.bThread suppresses every message box and dialog here, so background
                        // runs only log or return null.
                        if (!DB.bThread)
                        {
                            MessageBox.Show(retString, "信息", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                        return null;
                    }
                    else
                    {
                        // The whole body is deserialized in one step, so plFit and count come from
                        // the same page.
                        return ApiPub.JSONHelper.Deserialize<WebData.Return_Data>(retString);
                    }
                }
            }
            catch (Exception e)
            {
                // retString holds whatever body was read before the failure, so the log keeps the
                // server reply together with the exception.
                strErr = retString + "\r\n" + e.Message + e.StackTrace;
                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "GetWebData：" + strErr);
                if (!DB.bThread)
                {
                    MessageBox.Show(strErr, "信息", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    // In interactive mode the connection settings dialog is reopened so the user
                    // can correct them; the request is not retried and null is still returned.
                    FormConnect fc = new FormConnect(DB);
                    fc.ShowDialog();
                }
                return null;
            }
            // Reached only when the response stream was null.
            return null;
        }

        /// <summary>
        /// Imports one department: runs upfit_fittingsinfo on the external server, then inserts or
        /// updates each returned row in a_ware_supplier. Returns the number of rows, or -12 on any
        /// exception.
        /// </summary>
        private static int GetDeptData(ApiPub.DllBase DB,
                                                ProgressBar PBar,                                   //进度条
                                                string Server, string Database,                     //数据库SERVER
                                                string User, string Password,                       //数据库密码
                                                string depid,
                                                string checkdep,
                                                string Version,
                                                string quote_price,
                                                string ware_code,
                                                string carseries,
                                                string strModTime)
        {
            try
            {
                string sql = "";
                // pooling=false makes the adapter open a new physical connection instead of
                // reusing a pooled one.
                string Connection = "Server=" + Server + ";database=" + Database + ";uid=" + User +
                                     ";pwd=" + Password + ";pooling=false";                              //MSSQLSERVER连接

                string dblproc = "";
                // The Version setting decides how many trailing empty-string arguments follow the
                // final 0,0. The values "2" to "6" each send a different count, and any other
                // value, including empty, sends '' in place of @carseries.
                if (Version == "2")
                {
                    dblproc="exec upfit_fittingsinfo '',0," +
                        "@carseries," +
                        "'','',@depid,'','','','','"+
                        "','','',0,0,'','',@checkdep,'',0,0";
                }
                else if (Version == "3")
                {
                    dblproc = "exec upfit_fittingsinfo '',0," +
                        "@carseries," +
                        "'','',@depid,'','','','','" +
                        "','','',0,0,'','',@checkdep,'',0,0,'',''";
                }
                else if (Version == "4")
                {
                    dblproc = "exec upfit_fittingsinfo '',0," +
                        "@carseries," +
                        "'','',@depid,'','','','','" +
                        "','','',0,0,'','',@checkdep,'',0,0,'','','','',''";
                }
                else if (Version == "5")
                {
                    dblproc = "exec upfit_fittingsinfo '',0," +
                        "@carseries," +
                        "'','',@depid,'','','','','" +
                        "','','',0,0,'','',@checkdep,'',0,0,'','','','','','','',''";
                }
                else if (Version == "6")
                {
                    dblproc = "exec upfit_fittingsinfo '',0," +
                        "@carseries," +
                        "'','',@depid,'','','','','" +
                        "','','',0,0,'','',@checkdep,'',0,0,'','','','','','',''";
                }
                else{
                    dblproc = "exec upfit_fittingsinfo '',0," +
                        "'',"+
                        "'','',@depid,'','','','','" +
                        "','','',0,0,'','',@checkdep,'',0,0,''";
                }

                SqlDataAdapter sqlAdapter = new SqlDataAdapter(dblproc, Connection);
                // A null argument becomes "", so each parameter always has a value.
                sqlAdapter.SelectCommand.Parameters.AddWithValue("@carseries", carseries ?? "");
                sqlAdapter.SelectCommand.Parameters.AddWithValue("@depid", depid ?? "");
                sqlAdapter.SelectCommand.Parameters.AddWithValue("@checkdep", checkdep ?? "");
                DataSet ds = new DataSet();
                // Fill opens and closes the connection itself and loads every row into the table
                // named "data" before the loop starts.
                sqlAdapter.Fill(ds, "data");
                DataTable dt = ds.Tables["data"];

                // The progress bar maximum is the row count of this department only, so it
                // restarts for each department GetDBData passes in.
                Comm.SetProcessBarMax(PBar, dt.Rows.Count);
                Comm.SetProcessBarVisible(PBar, true);

                MyDataControl.MyUpdateCommand UDC = new MyDataControl.MyUpdateCommand(DB.DBC);
                string strSupID = "";
                int edited = 0;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    Comm.SetProcessBarValue(PBar, i);
                    edited = 0;
                    // The "pr" column becomes local_id. Single quotes are doubled because the id
                    // is concatenated into an SQL literal, so O'Ring becomes O''Ring.
                    strSupID = dt.Rows[i]["pr"].ToString().Replace("'", "''");
                    sql = "select * from a_ware_supplier where local_id='" + strSupID + "'";
                    // The existence check picks update or insert; the rest of the statement gets
                    // its values from the named parameters.
                    if (MyDataControl.GetRecordSet(DB.DBC, sql, "").Data.Rows.Count > 0)
                    {
                        // On this path an existing row is always flagged edited, even if its stock
                        // did not change.
                        edited = 1; // update
                        sql = "update a_ware_supplier set supplier_code=:supplier_code,ware_name=:ware_name,car_desc=:car_desc,brand=:brand,quality=:quality,modtime=:modtime,quote_price=:quote_price,ware_unit=:ware_unit,ware_code=:ware_code,virtual_stock=:virtual_stock,edited=:edited where local_id='" + strSupID + "'";
                    }
                    else
                    {
                        // A new row is flagged only when wareamount's text is not exactly "0", so
                        // "0" gives edited 0 while "0.00" gives edited 1.
                        if (dt.Rows[i]["wareamount"].ToString() != "0")
                        {
                            edited = 1;
                        }
                        sql = "insert into a_ware_supplier(local_id,supplier_code,ware_name,car_desc,brand,quality,modtime,quote_price,ware_unit,ware_code,virtual_stock,edited) values('" +
                            strSupID + "',:supplier_code,:ware_name,:car_desc,:brand,:quality,:modtime,:quote_price,:ware_unit,:ware_code,:virtual_stock,:edited)";
                    }                    
                    UDC.SetCommandText(sql);
                    UDC.AddParam("supplier_code", dt.Rows[i]["fittingscoding"].ToString());
                    UDC.AddParam("ware_name", dt.Rows[i]["fittingsname"].ToString());
                    UDC.AddParam("car_desc", dt.Rows[i]["carmodel"].ToString());
                    // This path never fills brand.
                    UDC.AddParam("brand", "");
                    UDC.AddParam("quality", dt.Rows[i]["producingarea"].ToString());
                    // Every row in the run gets the same strModTime, and GetDBData later zeroes
                    // rows whose modtime does not match it.
                    UDC.AddParam("modtime", strModTime);
                    // quote_price and ware_code are column names taken from the ini (defaults
                    // lowprice and oemcode). A name that is not in the result makes the DataRow
                    // indexer throw, and the department returns -12.
                    UDC.AddParam("quote_price", dt.Rows[i][quote_price].ToString());
                    UDC.AddParam("ware_unit", dt.Rows[i]["unit"].ToString());
                    UDC.AddParam("ware_code", dt.Rows[i][ware_code].ToString());
                    UDC.AddParam("virtual_stock", dt.Rows[i]["wareamount"].ToString());
                    UDC.AddParam("edited", edited);
                    UDC.Update();
                }
                Comm.SetProcessBarVisible(PBar, false);
                // Counts every row the procedure returned, whether it was inserted or updated.
                return dt.Rows.Count;
            }
            catch (Exception e)
            {
                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "GetDBData" +
                    e.Message);
                // -12 is the shared failure code; GetDBData stops at the first negative result.
                return -12;
            }
        }

        //从数据库更新配件数据
        private static int GetDBData(ApiPub.DllBase DB,                          //数据
                                    ProgressBar PBar)                          //进度条
        {
            // Database fallback: reads the SQL Server settings from the [Cyrerix] section, imports
            // each department, then clears stock for rows this run did not touch.
            string IniFilePath = Application.StartupPath +
                                    "\\MidaRen.ini";                    //配置文件

            iniFie Ini = new iniFie();
            Ini.ls_iniFileFullPath = IniFilePath;

            string depid = Ini.Read("Cyrerix", "depid", "");
            string checkdep = Ini.Read("Cyrerix", "checkdep", "");
            string Server = Ini.Read("Cyrerix", "Server", "");
            // With no Server configured, nothing is imported or zeroed and 0 is returned.
            if (Server == "")
            {
                return 0;
            }
            string Database = Ini.Read("Cyrerix", "database", "");
            string User = Ini.Read("Cyrerix", "User", "");
            string Password = Ini.Read("Cyrerix", "Password", "");
            string Version = Ini.Read("Cyrerix", "version", "");
            string quote_price = Ini.Read("Cyrerix", "quote_price", "lowprice");
            string ware_code = Ini.Read("Cyrerix", "ware_code", "oemcode");

            string carseries = Ini.Read("Cyrerix", "carseries", ""); //车系
            // The password is DES-decrypted only when a version is set; otherwise the ini value is
            // used as written.
            if (Version != "")
            {
                Password = EncryptAndDecrypt.DecryptDES(Password, "KEY_HERE");
            }
            // One timestamp for the whole run, passed to every department and used again by the
            // final zeroing statement.
            string strModTime = DateTime.Now.ToString("yyyy-MM-dd") + " " +
                                            DateTime.Now.ToString("HH:mm:ss");
            // The two comma lists are paired by position. depid "A,B,C" with checkdep "X,Y" gives
            // (A,X), (B,Y), (C,""). An empty depid splits into one empty string, so one call is
            // still made.
            string[] depids = depid.Split(',');
            string[] checkdeps = checkdep.Split(',');
            int ret = 0;
            for (int i = 0; i < depids.Length;i++ )
            {
                int iRet = GetDeptData(DB, PBar, Server, Database, User, Password, depids[i], i < checkdeps.Length ? checkdeps[i] : "", Version, quote_price, ware_code,carseries,strModTime);
                // The first failing department stops the loop: rows written for earlier
                // departments stay, and the zeroing below is skipped.
                if (iRet < 0)
                    return iRet;
                ret += iRet;
            }

            MyDataControl.MyUpdateCommand UDC = new MyDataControl.MyUpdateCommand(DB.DBC);
            // Rows whose modtime is not this run's exact string, or is null, were not returned by
            // any department. If their stock is nonzero it is set to 0 and they are flagged
            // edited.
            UDC.SetCommandText("update a_ware_supplier set virtual_stock=0,edited=1 where   (modtime<>'" + strModTime +
                "' or modtime is null) and virtual_stock<>0");
            UDC.Update();

            return ret;
        }

        //取得供应商数据
        //strPost值有效的有stockType=1,changetime=,endtime=,pageIndex=1,pageSize=300
        // stockType 改变类型		static 1		String 不可空 	返回库存变动部分           //最好第一次设置为库存变动
        // pageIndex 第几页			static 1		String 不可空 	从1开始
        // pageSize 每页显示条数	static 50		String 不可空 	每次取100
        // changetime 时间段开始 2012-06-15		String 可空 		1.开始时间和结束时间为空则默认按当前时间查询 
        //                                           2.开始时间和结束时间其中有一个为空则返回Status -3 参数错误 
        //                                           3.格式为yyyy-MM-dd HH:mm:ss
        // endtime changetime时间段结束  2012-06-15  String 可空            1.开始时间和结束时间为空则默认按当前时间查询 
        //                                           2.开始时间和结束时间其中有一个为空则返回Status -3 参数错误 
        //                                           3.格式为yyyy-MM-dd HH:mm:ss
        public static int GetWebData(ApiPub.DllBase DB,                          //数据
                                    ProgressBar PBar)                          //进度条
        {
            // Web import: fetches pages from the supplier service and inserts or updates them, or
            // delegates to GetDBData when no web credentials are set.
            string IniFilePath = Application.StartupPath + "\\MidaRen.ini";   //配置文件

            iniFie Ini = new iniFie();
            Ini.ls_iniFileFullPath = IniFilePath;

            const string url = "http://service.supplier.example/FitService/GetStockChange";

            string webname = Ini.Read("Cyrerix", "webname", "");
            string appkey = Ini.Read("Cyrerix", "appkey", "");
            string apppwd = Ini.Read("Cyrerix", "apppwd", "");
            int ReturnCount = 0;
            // apppwd may be empty; only webname and appkey decide whether the web path is used.
            if (webname == "" || appkey == "")
            {
                return GetDBData(DB, PBar);
            }
            string strEndTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string strChangeTime = Ini.Read("Cyrerix", "changetime", "2000-01-01 01:01:01");
            string strType = Ini.Read("Cyrerix", "stocktype", "1");
            int Pageindex = 1;
            string pagesize = Ini.Read("Cyrerix", "pagesize", "300");

            // The ini values read just above are replaced here, so every request sends stockType=1
            // and an empty changetime, whatever the file holds.
            strType = "1";
            strChangeTime = "";
            // pageindex is left off so the same base string serves every page; page 2, for
            // example, sends the base string followed by &pageindex=2.
            string strPost = "webname="+webname+"&appkey=" + appkey + "&apppwd=" + apppwd +
                "&changetime=" + strChangeTime +
                 "&endtime=" + strEndTime +
                 "&pagesize=" + pagesize +
                 "&stockType=" + strType;

            // The first page is fetched before anything is zeroed, so a failure here returns -12
            // and leaves the table unchanged.
            Return_Data rd = GetPageData(DB,url, strPost + "&pageindex=" + Pageindex); //取服务器数据

            if(rd!=null)
                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "取得"+rd.plFit.Count);
            else
            {
                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "rd=null");
                return -12;
            }

            MyDataControl.MyUpdateCommand UDC = new MyDataControl.MyUpdateCommand(DB.DBC);
            // Every row is zeroed and flagged edited before the import, so any part missing from
            // the feed ends with stock 0. If a later page fails, rows that were not yet
            // re-imported also stay at 0.
            UDC.SetCommandText("update a_ware_supplier set virtual_stock=0,edited=1"); //设置成0,只导入有数的，有变动的
            UDC.Update();                            //所有配件先置成0，这样效率较高

            // Stops on an empty page, which is normal completion, or on a null page, which is a
            // failure.
            while (rd!=null && rd.plFit.Count > 0)
            {
                // The maximum comes from the server's total, and the value is ReturnCount + i, so
                // the bar advances across pages.
                Comm.SetProcessBarMax(PBar, Comm.StrToInt(rd.count.ToString()));
                Comm.SetProcessBarVisible(PBar, true);

                MyDataTable tdest;
                // Used to get a table with a_ware_supplier's columns, into which the page's parts
                // are copied as new rows.
                string sql = "select * from a_ware_supplier where local_id=''";
                tdest = MyDataControl.GetRecordSet(DB.DBC, sql, "");

                DataRow dr;
                for (int i = 0; i < rd.plFit.Count; i++)
                {
                    dr = tdest.Data.NewRow();              //由JSON拿数据
                    // The key is the code and the name joined with no separator: "A12" and
                    // "Filter" give "A12Filter".
                    dr["local_id"] = rd.plFit[i].fittingscoding.ToString() +
                        rd.plFit[i].fittingsname.ToString();
                    dr["supplier_code"] = rd.plFit[i].fittingscoding;
                    dr["ware_name"] = rd.plFit[i].fittingsname;
                    dr["car_desc"] = rd.plFit[i].carmodel;
                    dr["brand"] = rd.plFit[i].brandclassname;
                    dr["quality"] = rd.plFit[i].producingarea;
                    dr["quote_price"] = rd.plFit[i].price;
                    dr["ware_unit"] = rd.plFit[i].unit;
                    // Here ware_code is the supplier code, not a configurable column as on the
                    // database path.
                    dr["ware_code"] = rd.plFit[i].fittingscoding;
                    dr["virtual_stock"] = rd.plFit[i].wareamount;
                    tdest.Data.Rows.Add(dr);
                }

                MyDataControl.MyUpdateCommand dest = new MyDataControl.MyUpdateCommand(DB.DBC);//更新目标数据表
                string local_id = "";
                int edited = 0;

                for (int i = 0; i < tdest.Data.Rows.Count; i++)          //一条条更新
                {
                    Comm.SetProcessBarValue(PBar, ReturnCount + i);
                    edited = 0;
                    local_id = MyDataControl.GetFieldValue(tdest, i, "local_id").Trim().Replace("'", "''");
                    sql = "select * from a_ware_supplier where local_id='" + local_id + "'";
                    MyDataTable tsour;
                    tsour = MyDataControl.GetRecordSet(DB.DBC, sql, "");
                    if (tsour.Data.Rows.Count > 0)
                    {                                 //数据库里存在 
                        // Stocks are compared as field text, and the stored value was zeroed
                        // above, so an incoming "0" is skipped while "5" updates the row. A second
                        // copy of a part in the same page is compared with the value just written
                        // for the first copy.
                        if (MyDataControl.GetFieldValue(tdest, i, "virtual_stock") ==
                            MyDataControl.GetFieldValue(tsour, 0, "virtual_stock"))
                            continue;
                        edited = 1;                                                 //置于已改变状态
                        sql = "update a_ware_supplier set supplier_code=:supplier_code,ware_name=:ware_name,car_desc=:car_desc,brand=:brand,quality=:quality,modtime=:modtime,quote_price=:quote_price,ware_unit=:ware_unit,ware_code=:ware_code,virtual_stock=:virtual_stock,edited=:edited where local_id='" + local_id + "'";
                    }
                    else
                    {
                        // A new part is flagged edited only when its stock text is not "0".
                        if (MyDataControl.GetFieldValue(tdest, i, "virtual_stock") != "0")
                        {
                            edited = 1;                    //置于已改变状态
                        }
                        sql = "insert into a_ware_supplier(local_id,supplier_code,ware_name,car_desc,brand,quality,modtime,quote_price,ware_unit,ware_code,virtual_stock,edited) values('" + local_id + "',:supplier_code,:ware_name,:car_desc,:brand,:quality,:modtime,:quote_price,:ware_unit,:ware_code,:virtual_stock,:edited)";
                    }

                    dest.SetCommandText(sql);
                    dest.AddParam("supplier_code", MyDataControl.GetFieldValue(tdest, i, "supplier_code"));
                    dest.AddParam("ware_name", MyDataControl.GetFieldValue(tdest, i, "ware_name"));
                    dest.AddParam("car_desc", MyDataControl.GetFieldValue(tdest, i, "car_desc"));
                    dest.AddParam("brand", MyDataControl.GetFieldValue(tdest, i, "brand"));
                    dest.AddParam("quality", MyDataControl.GetFieldValue(tdest, i, "quality"));
                    // The timestamp is taken for each row at write time, unlike the single run
                    // timestamp on the database path.
                    dest.AddParam("modtime", DateTime.Now.ToString("yyyy-MM-dd") + " " + DateTime.Now.ToString("HH:mm:ss"));
                    dest.AddParam("quote_price", MyDataControl.GetFieldValue(tdest, i, "quote_price"));
                    dest.AddParam("ware_unit", MyDataControl.GetFieldValue(tdest, i, "ware_unit"));
                    dest.AddParam("ware_code", MyDataControl.GetFieldValue(tdest, i, "ware_code"));
                    dest.AddParam("virtual_stock", MyDataControl.GetFieldValue(tdest, i, "virtual_stock"));
                    dest.AddParam("edited", edited);
                    dest.Update();                            //修改目标库
                }
                // Counts every row on the page, including the ones skipped for unchanged stock.
                ReturnCount += tdest.Data.Rows.Count;              //计数
                Pageindex++;
                rd = GetPageData(DB, url, strPost + "&pageindex=" + Pageindex); //取服务器数据
            }

            Comm.SetProcessBarVisible(PBar, false);                   // 关闭进度条
            // A null page means a fetch failed partway through; the ini is left unchanged and -12
            // is returned.
            if (rd == null)
                return -12;
            // Written only after all pages are imported: stocktype becomes 0 and changetime
            // becomes this run's end time.
            Ini.Write("Cyrerix", "stocktype", "0");                     //修改配置文件
            Ini.Write("Cyrerix", "changetime", strEndTime);                
            return ReturnCount;                                //返回更新数量
        }

    }//WebData
}//xWebData
