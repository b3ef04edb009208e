/*
 * Pulls a company's parts catalogue page by page from a remote JSON service and mirrors it into
 * the a_ware_supplier table. GetWebDataService reads the endpoint and company name from
 * MidaRen.ini, then calls GetUrlData for page 0, 1, 2 and so on, and each reply is deserialized
 * into the nested Message_Data classes. Every item on a page is inserted, updated or only
 * re-stamped, all with one timestamp taken at the start of the run. After the last page, rows that
 * lack that timestamp and still hold stock are zeroed, so items the service no longer lists drop
 * to zero stock.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;
using DalneTro;
using ApiPub;

namespace xWebData
{
    /// <summary>
    /// Groups the reply shapes and the two static methods; it holds no fields, and each sync run
    /// keeps its state in locals.
    /// </summary>
    public class WebData
    {
        /// <summary>
        /// Root of a deserialized reply; the JSON carries everything under one "Message" object.
        /// </summary>
        public class Message_Data
        {    
            public Message_Data()
            {
            }  
           public MessageBase_Data Message;
        }

        /// <summary>
        /// Body of a reply. Members are typed object so the deserializer can take numbers or
        /// strings; the sync reads TotalCount through ToString and Comm.StrToInt.
        /// </summary>
        public class MessageBase_Data
        {
            public MessageBase_Data()
            {
            }
           public object Code { get; set; }
            public object RequestID { get; set; }
            public object TotalCount { get; set; }
            public object Quantity { get; set; }
            /// <summary>
            /// One entry per item on the page; the request asks for 50 per page.
            /// </summary>
            public  List<AutopartsListGroup_Data> AutopartsListGroup;
          }
           
        /// <summary>
        /// Wrapper matching the JSON nesting, where each list element holds its item under an
        /// AutopartsItem key.
        /// </summary>
        public class AutopartsListGroup_Data
        {
            public AutopartsListGroup_Data()
            {
            }
            public AutopartsItem_Data AutopartsItem;  
        }

        /// <summary>
        /// One catalogue item as the service sends it; the sync copies ComponentId, ComponentCode,
        /// ComponentName, VehicleMode, Brand, Origin, PriceForQP, Unit and Quantity into table
        /// columns.
        /// </summary>
        public class AutopartsItem_Data
        {
            public AutopartsItem_Data()
            {
            }

            public object AutopartsId { get; set; }

            public object AuthCode { get; set; }

            public object CompanyName { get; set; }

            public object Region { get; set; }

            public object QQ { get; set; }

            /// <summary>
            /// Becomes local_id, the key that matches an item with its existing table row.
            /// </summary>
            public object ComponentId { get; set; }

            public object ComponentCode { get; set; }

            public object ComponentName { get; set; }

            public object Brand { get; set; }

            public object Origin { get; set; }

            public object Quantity { get; set; }

            public object ShowQuantity { get; set; }

            public object VehicleBrand { get; set; }

            public object VehicleMode { get; set; }

            public object Unit { get; set; }

            public object PriceForQP { get; set; }

            public object SellPrice { get; set; }

            public object CostPrice { get; set; }

            public object AddTime { get; set; }

            public object UpdateTime { get; set; }
        }

      

        
        /// <summary>
        /// Fetches one page for one company and returns the parsed reply, or null on any exception,
        /// on a null response stream, or when the reply text lacks TotalCount. Page numbers start
        /// at 0 as passed by the caller.
        /// </summary>
        private static Message_Data GetUrlData(string url,string szCompanyName, int  Page)
        {
            // The body is built by concatenation with fixed values for Code, CountPerPage,
            // QueryType and the empty filters; only the company name and page vary, e.g. Page 2
            // gives "\"Page\":2," between the Origin and QueryType fields.
            string szSendMsg = "{\"Message\":{\"Code\": 11007,\"Brand\": \"\",\"CompanyName\":\"" + szCompanyName + "\",";
            string szMsg = "\"ComponentCode\": \"\",\"ComponentName\": \"\",\"CountPerPage\": 50,\"OrderByDescending\": true,\"Origin\": \"\",";
            szSendMsg = szSendMsg + szMsg + "\"Page\":" + Page.ToString() +",";
            szMsg = "\"QueryType\": 3,\"VehicleMode\": \"\",\"WithCompanyDetail\": true}}";
            szSendMsg = szSendMsg +  szMsg;
            string szErrMsg = "";
            string szRetMsg = "";
             try
            {
                // ContentLength is set from the UTF-8 byte count rather than the string length, so
                // multi-byte characters in a company name are counted correctly.
                byte[] byteArray = System.Text.Encoding.GetEncoding("utf-8").GetBytes(szSendMsg);
                HttpWebRequest myHttpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                myHttpWebRequest.ContentType = "text/xml;charset=utf-8";
                myHttpWebRequest.ContentLength = byteArray.Length;
                myHttpWebRequest.Method = "POST";
                myHttpWebRequest.ContentLength = byteArray.Length;
                // The timeout applies to getting the request stream and the response; when it
                // expires an exception is raised, which the catch turns into null.
                myHttpWebRequest.Timeout = 60000;//获取超时时间为60秒
                using (Stream requestStream = myHttpWebRequest.GetRequestStream())
                {
                    requestStream.Write(byteArray, 0, byteArray.Length);
                    requestStream.Close();
                }
                // execute the request and get response
                HttpWebResponse myHttpWebResponse = (HttpWebResponse)myHttpWebRequest.GetResponse();
             
                Stream responseStream = myHttpWebResponse.GetResponseStream();
              
                if (responseStream != null)
                {
                    StreamReader reader = new StreamReader(responseStream, Encoding.GetEncoding("utf-8"));
                    // get response
                    szRetMsg = reader.ReadToEnd();
                    // close response stream
                    reader.Close();
                    responseStream.Close();
                    myHttpWebRequest.Abort();
                    myHttpWebResponse.Close();
                    // The raw reply is written to data.txt before it is checked or parsed.
                    Comm.WriteFile(Comm.GetThisPath() + "\\data.txt", false, szRetMsg);
                    // A reply without TotalCount is treated as a failed page: the caller stops
                    // paging on the null and ends the run with -12.
                    if (szRetMsg.IndexOf("TotalCount") < 0)
                    {
                        return null;
                    }
                    return JSONHelper.Deserialize<Message_Data>(szRetMsg);
                }
                return null;
            }
            catch (System.Exception ex)
            {
                // The log entry joins the request body, whatever reply text had been read, and the
                // exception message and stack trace.
                szErrMsg = szSendMsg + "\r\n" + szRetMsg + "\r\n" + ex.Message + ex.StackTrace;
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "GetWebData：" + szErrMsg);
                return null;
            }
        }
        /// <summary>
        /// Mirrors the online catalogue of the configured company into a_ware_supplier. It returns
        /// -1 when no company name is set, -12 on any exception or failed page, and otherwise the
        /// number of rows inserted or updated with new content.
        /// </summary>
        public static int GetWebDataService(DBConnect DBCHuipartsData)
        {
            // Settings come from MidaRen.ini in the folder given by Comm.GetThisPath: section
            // QuadeRio holds ServerName, with a built-in default URL, and CompanyName, and
            // WEBDATA/DEBUG above zero adds start and end log lines.
            string inifile = Comm.GetThisPath() + "\\MidaRen.ini";
            iniFie iFile = new iniFie();
            iFile.ls_iniFileFullPath = inifile;
            string szUrl = iFile.Read("QuadeRio", "ServerName", "https://preadmin.partsplatform.example/backends/ERPService.svc/DoService");
            string szCompanyName = iFile.Read("QuadeRio", "CompanyName", "");
            int iDebug = Comm.StrToInt(iFile.Read("WEBDATA", "DEBUG", "0"));
            if (szCompanyName == "")
            {
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "公司名称未设置！");
                return -1;
            }
            bool bUploadPrice = iFile.Read("QuadeRio", "UploadPrice", "") == "Y";
            // Counts only inserts and content updates; rows that are only re-stamped and rows
            // zeroed by the final sweep are not included.
            int ret = 0;//表示同步的数据条数
       
            string strSQL = "";
            string szExceptMsg = "";
            int Page = 0;
            int i, iZeroed;
            
            Message_Data datMsg;
            MyDataControl.MyUpdateCommand cmd;

            try
            {
                if (iDebug > 0)
                {
                    Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "开始取线上数据");
                }                       
                string EditTime;

                // Taken once and written into modtime of every row touched in this run; the final
                // sweep tells seen rows from unseen ones by comparing modtime with this exact
                // string, to the second.
                EditTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // One command object is reused for every statement in the run.
                cmd = new MyDataControl.MyUpdateCommand(DBCHuipartsData);
                
                datMsg = GetUrlData(szUrl, szCompanyName, Page);
            // Paging stops when a fetch fails, when the reply lacks TotalCount, when TotalCount
            // is zero or unparsable, or when a page lists no items. A failed page ends the run
            // with -12 before the sweep, so no item on a page that was never read is zeroed.
            while ( datMsg != null&& Comm.StrToInt(datMsg.Message.TotalCount.ToString())>0 && datMsg.Message.AutopartsListGroup != null && datMsg.Message.AutopartsListGroup.Count > 0)
            {    
                // Selecting by empty local_id yields a table with a_ware_supplier's columns; the
                // page's items are appended as new rows, and the loop below processes every row of
                // this table.
                strSQL = "select * from a_ware_supplier where local_id=''";
                MyDataTable mdt = MyDataControl.GetRecordSet(DBCHuipartsData, strSQL, "");
                for (i = 0; i < datMsg.Message.AutopartsListGroup.Count; i++)
                {
                    DataRow dr;
                    dr = mdt.Data.NewRow();
                    // ComponentCode fills both supplier_code and ware_code.
                    dr["local_id"] = datMsg.Message.AutopartsListGroup[i].AutopartsItem.ComponentId;
                    dr["supplier_code"] = datMsg.Message.AutopartsListGroup[i].AutopartsItem.ComponentCode;
                    dr["ware_name"] = datMsg.Message.AutopartsListGroup[i].AutopartsItem.ComponentName;
                    dr["car_desc"] = datMsg.Message.AutopartsListGroup[i].AutopartsItem.VehicleMode;
                    dr["brand"] = datMsg.Message.AutopartsListGroup[i].AutopartsItem.Brand;
                    dr["quality"] = datMsg.Message.AutopartsListGroup[i].AutopartsItem.Origin;
                    dr["quote_price"] = datMsg.Message.AutopartsListGroup[i].AutopartsItem.PriceForQP;
                    dr["ware_unit"] = datMsg.Message.AutopartsListGroup[i].AutopartsItem.Unit;
                    dr["ware_code"] = datMsg.Message.AutopartsListGroup[i].AutopartsItem.ComponentCode;
                    dr["virtual_stock"] = datMsg.Message.AutopartsListGroup[i].AutopartsItem.Quantity;
                    mdt.Data.Rows.Add(dr);
                }
                string szLocalId;
                string szLocalIdSql;
                int edited;

                szLocalId = "";
                edited = 0;
                for (i = 0; i < mdt.Data.Rows.Count; i++)
                {
                    edited = 0;
                    // local_id is trimmed before matching, and single quotes are doubled because
                    // the id goes inside a quoted SQL literal, e.g. O'B becomes O''B.
                    szLocalId = MyDataControl.GetFieldValue(mdt, i, "local_id").Trim();
                    szLocalIdSql = szLocalId.Replace("'", "''");
                    strSQL = "select * from a_ware_supplier where local_id='" + szLocalIdSql + "'";
                    MyDataTable mdt1 = MyDataControl.GetRecordSet(DBCHuipartsData, strSQL, "");
                    if (mdt1.Data.Rows.Count > 0)
                    {
                        // Stock and price compare as numbers, so "5" and "5.00" count as equal;
                        // the text columns compare exactly. ware_code is not compared, though the
                        // update writes it.
                        if ((Comm.StrToDouble(MyDataControl.GetFieldValue(mdt, i, "virtual_stock")) != Comm.StrToDouble(MyDataControl.GetFieldValue(mdt1, 0, "virtual_stock"))) ||
                                          (MyDataControl.GetFieldValue(mdt, i, "supplier_code") != MyDataControl.GetFieldValue(mdt1, 0, "supplier_code")) ||
                                          (MyDataControl.GetFieldValue(mdt, i, "ware_name") != MyDataControl.GetFieldValue(mdt1, 0, "ware_name")) ||
                                          (MyDataControl.GetFieldValue(mdt, i, "car_desc") != MyDataControl.GetFieldValue(mdt1, 0, "car_desc")) ||
                                          (MyDataControl.GetFieldValue(mdt, i, "brand") != MyDataControl.GetFieldValue(mdt1, 0, "brand")) ||
                                          (MyDataControl.GetFieldValue(mdt, i, "quality") != MyDataControl.GetFieldValue(mdt1, 0, "quality")) ||
                                          (MyDataControl.GetFieldValue(mdt, i, "ware_unit") != MyDataControl.GetFieldValue(mdt1, 0, "ware_unit")) ||
                                          (Comm.StrToDouble(MyDataControl.GetFieldValue(mdt, i, "quote_price")) != Comm.StrToDouble(MyDataControl.GetFieldValue(mdt1, 0, "quote_price"))))
                        {
                            edited = 1;
                            strSQL = "update a_ware_supplier set supplier_code=:supplier_code,ware_name=:ware_name,car_desc=:car_desc,brand=:brand,quality=:quality,modtime=:modtime,quote_price=:quote_price,ware_unit=:ware_unit,ware_code=:ware_code,virtual_stock=:virtual_stock,edited=:edited where local_id='" + szLocalIdSql + "'";
                        }
                        else
                        {
                          
                            // Unchanged rows only get modtime set to EditTime, which keeps them
                            // out of the final sweep; continue skips the shared parameter block
                            // and leaves ret unchanged.
                            cmd.SetCommandText("update a_ware_supplier set modtime='" + EditTime + "' where local_id='" + szLocalIdSql + "'");
                            cmd.Update();
                            continue;
                        }
                    }
                    else
                    {
                        // A new row is flagged edited only when its stock text is not exactly "0",
                        // so "0" gives edited 0 while "0.00" gives edited 1.
                        if(MyDataControl.GetFieldValue(mdt, i, "virtual_stock")!="0")
                        {
                            edited=1;
                        }
                        strSQL = "insert into a_ware_supplier(local_id,supplier_code,ware_name,car_desc,brand,quality,modtime,quote_price,ware_unit,ware_code,virtual_stock,edited) values('" + szLocalIdSql + "',:supplier_code,:ware_name,:car_desc,:brand,:quality,:modtime,:quote_price,:ware_unit,:ware_code,:virtual_stock,:edited)";
                    }
                  
                    // Update and insert share this parameter block; local_id sits in the SQL text,
                    // the rest are bound, with quote_price and virtual_stock converted to doubles
                    // by Comm.StrToDouble.
                    cmd.SetCommandText(strSQL);
                    cmd.AddParam("supplier_code", MyDataControl.GetFieldValue(mdt, i, "supplier_code")) ;
                    cmd.AddParam("ware_name", MyDataControl.GetFieldValue(mdt, i, "ware_name"));
                    cmd.AddParam("car_desc", MyDataControl.GetFieldValue(mdt, i, "car_desc"));
                    cmd.AddParam("brand", MyDataControl.GetFieldValue(mdt, i, "brand"));
                    cmd.AddParam("quality", MyDataControl.GetFieldValue(mdt, i, "quality"));
                    cmd.AddParam("modtime", EditTime);
                    cmd.AddParam("quote_price",Comm.StrToDouble(MyDataControl.GetFieldValue(mdt, i, "quote_price")));
                    cmd.AddParam("ware_unit",MyDataControl.GetFieldValue(mdt, i, "ware_unit"));
                    cmd.AddParam("ware_code", MyDataControl.GetFieldValue(mdt, i, "ware_code"));
                    cmd.AddParam("virtual_stock",Comm.StrToDouble(MyDataControl.GetFieldValue(mdt, i, "virtual_stock")));
                    cmd.AddParam("edited", edited);
                    cmd.Update();
                    ret++;
                }
                    // The next page is requested only after every row of the current page has been
                    // written, so earlier pages stay written if a later fetch fails.
                    Page++;
                datMsg = GetUrlData(szUrl, szCompanyName, Page);
            }
            // Returning here also skips the summary line and the debug end line.
            if (datMsg == null)
                return -12;
            // A row whose modtime differs from this run's EditTime, or is null, appeared on no
            // page read in this run; its stock becomes 0 and it is flagged edited. Rows already at
            // zero are left alone, so repeated runs don't re-flag them. If the first page reports
            // TotalCount 0, no row is stamped and every row with stock is zeroed.
            cmd.SetCommandText("update a_ware_supplier set virtual_stock=0,edited=1 where  (modtime<>'"+ EditTime+"' or modtime is null) and virtual_stock<>0");
            // Holds the value Update returns, logged below as the zeroed count; it is not added to
            // ret.
            iZeroed=cmd.Update();
            Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "共变动 " + ret.ToString() + "条 不存在置零 "+ iZeroed.ToString()+ " 条"+EditTime);
        }
        catch (Exception ex)
        {
                // Any exception in the run is logged and returns -12; rows written before it stay
                // as they are.
                szExceptMsg = ex.Message + ex.StackTrace;
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true,  "GetWebData：" + szExceptMsg);
                return -12;
            }

            // Reached only on the success path, so the debug end line marks a completed run.
            if (iDebug > 0)
            {
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "数据获取结束,共获取" + ret.ToString());
            }
            return ret;
        }
    }
}
