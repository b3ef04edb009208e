/*
 * Pulls a company's parts list from a web service page by page and merges it into the local
 * a_ware_supplier table. GetWebData reads the server and company name from MidaRen.ini and calls
 * GetUrlData for page 0, 1, 2 and so on. For each returned item it inserts a row, updates the row
 * when stock changed, or only refreshes its modtime. GetUrlData posts a JSON query, keeps the raw
 * reply in data.txt and deserializes it into the nested Message_Data classes. On errors both
 * methods log to exception.log and, when DB.bThread is false, show a message box and reopen
 * FormConnect so the settings can be edited.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ApiPub;
using DalneTro;

namespace xWebData
{
    public class WebData
    {
        #region 公共区
        //保存配置
        public static void GetWebConnectOption(DllBase DB, ProgressBar PB)
        {
            FormConnect ShowForm = new FormConnect();
            ShowForm.ShowDialog();
        }
        public static void WriteFile(string FileName, bool Append, string Content)
        {
            //创建日志文件
            if (System.IO.File.Exists(FileName) && new System.IO.FileInfo(FileName).Length > 10240000)
            {
                System.IO.File.Copy(FileName, FileName + ".bk", true);
                System.IO.File.Delete(FileName);
            }
            //实例化一个文件流--->与写入文件相关联
            System.IO.StreamWriter sw = new System.IO.StreamWriter(FileName, Append, Encoding.GetEncoding("utf-8"));
            //开始写入
            sw.Write(Content + "\r\n");
            //清空缓冲区
            sw.Close();
        }
        #endregion

        #region 数据区

        //从网站获取数据
        public class AutopartsItem_Data
        {
            /// <summary>
            /// Property names match the JSON field names the deserializer fills. All are Object, so
            /// callers convert with ToString or pass values on as they are, as GetWebData does when
            /// copying them into table columns.
            /// </summary>
            public Object AutopartsId { get; set; }
            public Object AuthCode { get; set; }
            public Object CompanyName { get; set; }
            public Object Region { get; set; }
            public Object QQ { get; set; }
            public Object ComponentId { get; set; }
            public Object ComponentCode { get; set; }
            public Object ComponentName { get; set; }
            public Object Brand { get; set; }
            public Object Origin { get; set; }
            public Object Quantity { get; set; }
            public Object ShowQuantity { get; set; }
            public Object VehicleBrand { get; set; }
            public Object VehicleMode { get; set; }
            public Object Unit { get; set; }
            public Object PriceForQP { get; set; }
            public Object SellPrice { get; set; }
            public Object CostPrice { get; set; }
            public Object AddTime { get; set; }
            public Object UpdateTime { get; set; }
        }

        public class AutopartsListGroup_Data
        {
            /// <summary>
            /// Each list entry wraps one item under an AutopartsItem key.
            /// </summary>
            public AutopartsItem_Data AutopartsItem;
        }

        public class MessageBase_Data
        {
            public Object Code { get; set; }
            public Object RequestID { get; set; }
            public Object TotalCount { get; set; }
            public Object Quantity { get; set; }

            /// <summary>
            /// GetWebData uses TotalCount as the progress maximum and keeps looping while it is
            /// above zero and this list is not empty.
            /// </summary>
            public List<AutopartsListGroup_Data> AutopartsListGroup;
        }

        public class Message_Data
        {
            /// <summary>
            /// Root of the reply: the JSON has one top-level Message object.
            /// </summary>
            public MessageBase_Data Message;
        }

        private static Message_Data GetUrlData(DllBase DB, string url, string szCompanyName, int Page)
        {
            // The request body is built by concatenation as a fixed query with CountPerPage 50;
            // only CompanyName and Page vary. For example, Page 2 yields "Page":2 followed by the
            // QueryType fields.
            string Data = "{\"Message\":{\"Code\": 11007,\"Brand\": \"\",\"CompanyName\":\"" + szCompanyName + "\",";
            Data = Data + "\"ComponentCode\": \"\",\"ComponentName\": \"\",\"CountPerPage\": 50,\"OrderByDescending\": true,\"Origin\": \"\",";
            Data = Data + "\"Page\":" + Page.ToString() + ",";
            Data = Data + "\"QueryType\": 3,\"VehicleMode\": \"\",\"WithCompanyDetail\": true}}";

            string ErrorData = "";
            string ReturnString = "";
            try
            {
                byte[] byteArray = Encoding.GetEncoding("utf-8").GetBytes(Data);
                //创建请求
                HttpWebRequest myReq = (HttpWebRequest)WebRequest.Create(url);
                myReq.ContentType = "text/xml;charset=utf-8";
                myReq.ContentLength = byteArray.Length;
                myReq.Method = "POST";
                myReq.ContentLength = byteArray.Length;
                myReq.Timeout = 60000;
                // This setting is process-wide on ServicePointManager, so it applies to every
                // later connection in the application, not only this request.
                ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                // No keep-alive: each page request opens its own connection.
                myReq.KeepAlive = false;
                //提交
                using (Stream stream = myReq.GetRequestStream())
                {
                    stream.Write(byteArray, 0, byteArray.Length);
                    stream.Close();
                }
                //返回结果
                HttpWebResponse webResponse = (HttpWebResponse)myReq.GetResponse();
                Stream responseStream = webResponse.GetResponseStream();
                if (responseStream != null)
                {
                    StreamReader streamReader = new StreamReader(responseStream, Encoding.GetEncoding("utf-8"));
                    ReturnString = streamReader.ReadToEnd();
                    streamReader.Close();
                    responseStream.Close();
                    myReq.Abort();
                    webResponse.Close();

                    // Overwrites data.txt on each call, so it holds only the last reply.
                    WriteFile(Application.StartupPath + "\\data.txt", false, ReturnString);

                    // A reply without the text TotalCount is treated as an error. It is shown to
                    // an interactive user and null is returned, which ends GetWebData's loop and
                    // makes it return -12.
                    if (ReturnString.IndexOf("TotalCount") < 0)
                    {
                        if (DB.bThread == false) MessageBox.Show(ReturnString, "信息", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                        return null;
                    }
                    else
                    {
                        return JSONHelper.Deserialize<Message_Data>(ReturnString);
                    }
                }
                // Reached only when the response has no stream.
                return null;
            }
            catch (Exception ex)
            {
                // The log entry holds the request body, whatever reply was read before the
                // failure, and the exception details.
                ErrorData = Data + "\r\n" + ReturnString + "\r\n " + ex.Message + ex.StackTrace;
                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "GetWebData：" + ErrorData);
                if (DB.bThread == false)
                {
                    MessageBox.Show(ErrorData, "信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    //展示界面
                    FormConnect ShowForm = new FormConnect();
                    ShowForm.ShowDialog();
                }
                return null;
            }
        }

        //线程获取数据
        public static int GetWebDataService(DllBase DB)
        {
            Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "Come in GetWebData：");
            return 0;
        }

        //获取零件数据
        public static int GetWebData(DllBase DB, ProgressBar PBar)
        {
            string FileName = Comm.GetThisPath() + "\\MidaRen.ini";
            // The server address comes from QuadeRio/ServerName, with a built-in default when the
            // key is missing.
            iniFie ini = new iniFie {ls_iniFileFullPath = FileName};
            string szServerName = ini.Read("QuadeRio", "ServerName",
                "https://parts-service.example/backends/ERPService.svc/DoService");
            string szCompanyName = ini.Read("QuadeRio", "CompanyName", "");
            // An empty name only triggers a warning; the download still runs with an empty
            // CompanyName.
            if (szCompanyName == "")
            {
                MessageBox.Show("公司名称未设置！",
                    "信息", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }

            bool UploadPrice = ini.Read("QuadeRio", "UploadPrice", "") == "Y";

            int lines = 0;
            string sql = "";
            string ls_local_id = "";
            string ErrorInfo = "";
            // Pages are numbered from 0.
            int Page = 0;
            try
            {
                Message_Data urlData = GetUrlData(DB, szServerName, szCompanyName, Page);
                if (urlData != null)
                {
                    // The progress maximum is the first reply's TotalCount. The value shown is
                    // lines, which counts every item handled across all pages.
                    Comm.SetProcessBarMax(PBar, Comm.StrToInt(urlData.Message.TotalCount.ToString()));
                    Comm.SetProcessBarVisible(PBar, true);
                }

                // Stops when a reply is null, reports TotalCount 0 or has no items. Example: if
                // pages bring 50, 50 and 20 items and the next reply has none, 120 items are
                // processed and lines ends at 120.
                while (urlData != null && Comm.StrToInt(urlData.Message.TotalCount.ToString()) > 0 && urlData.Message.AutopartsListGroup != null && urlData.Message.AutopartsListGroup.Count > 0)
                {
                    // Loaded for its column layout, so new rows made from it carry the
                    // a_ware_supplier columns.
                    sql = "select * from a_ware_supplier where local_id=''";
                    MyDataTable urlDataTable = MyDataControl.GetRecordSet(DB.DBC, sql);
                    for (int i = 0; i < urlData.Message.AutopartsListGroup.Count; i++)
                    {
                        DataRow NewRow = urlDataTable.Data.NewRow();
                        // Web fields map onto local columns; ComponentCode fills both
                        // supplier_code and ware_code.
                        NewRow["local_id"] = urlData.Message.AutopartsListGroup[i].AutopartsItem.ComponentId;
                        NewRow["supplier_code"] = urlData.Message.AutopartsListGroup[i].AutopartsItem.ComponentCode;
                        NewRow["ware_name"] = urlData.Message.AutopartsListGroup[i].AutopartsItem.ComponentName;
                        NewRow["car_desc"] = urlData.Message.AutopartsListGroup[i].AutopartsItem.VehicleMode;
                        NewRow["brand"] = urlData.Message.AutopartsListGroup[i].AutopartsItem.Brand;
                        NewRow["quality"] = urlData.Message.AutopartsListGroup[i].AutopartsItem.Origin;
                        NewRow["quote_price"] = urlData.Message.AutopartsListGroup[i].AutopartsItem.PriceForQP;
                        NewRow["ware_unit"] = urlData.Message.AutopartsListGroup[i].AutopartsItem.Unit;
                        NewRow["ware_code"] = urlData.Message.AutopartsListGroup[i].AutopartsItem.ComponentCode;
                        NewRow["virtual_stock"] = urlData.Message.AutopartsListGroup[i].AutopartsItem.Quantity;
                        urlDataTable.Data.Rows.Add(NewRow);
                    }

                    MyDataControl.MyUpdateCommand MyCommand = new MyDataControl.MyUpdateCommand(DB.DBC);
                    int edited = 0;
                    string szNow = DateTime.Now.ToString("yyyy-MM-dd") + " " +
                                   DateTime.Now.ToString("HH:mm:ss");
                    for (int n = 0; n < urlDataTable.Data.Rows.Count; n++)
                    {
                        // The bar is set before lines is incremented, so it shows the number of
                        // items finished so far.
                        Comm.SetProcessBarValue(PBar, lines);
                        lines++;
                        edited = 0;
                        ls_local_id = MyDataControl.GetFieldValue(urlDataTable, n, "local_id").Trim();
                        // Single quotes are doubled because this lookup is built as a literal,
                        // unlike the parameterised commands below.
                        sql = "select * from a_ware_supplier where local_id='" + ls_local_id.Replace("'", "''") + "'";
                        MyDataTable tempDataTable = MyDataControl.GetRecordSet(DB.DBC, sql);
                        if (tempDataTable.Data.Rows.Count > 0)
                        {
                            //库存改变
                            if (Comm.StrToDouble(MyDataControl.GetFieldValue(urlDataTable, n, "virtual_stock")) !=
                                Comm.StrToDouble(MyDataControl.GetFieldValue(tempDataTable, 0, "virtual_stock")))
                            {
                                edited = 1;
                                sql =
                                    "update a_ware_supplier set supplier_code=:supplier_code,ware_name=:ware_name,car_desc=:car_desc,brand=:brand,quality=:quality,modtime=:modtime,quote_price=:quote_price,ware_unit=:ware_unit,ware_code=:ware_code,virtual_stock=:virtual_stock,edited=:edited where local_id=:local_id";
                            }
                            else
                            {
                                // Unchanged stock only refreshes modtime, and the loop continues.
                                // The other fields and the edited flag stay as stored, though the
                                // item still counts in lines.
                                MyCommand.SetCommandText("update a_ware_supplier set modtime=:modtime where local_id=:local_id");
                                MyCommand.AddParam("modtime", szNow);
                                MyCommand.AddParam("local_id", ls_local_id);
                                MyCommand.Update();
                                continue;
                            }
                        }
                        else
                        {
                            // New items are flagged edited unless the stock text is exactly "0";
                            // "0.0" would still be flagged.
                            if (MyDataControl.GetFieldValue(urlDataTable, n, "virtual_stock") != "0")
                            {
                                edited = 1;
                            }

                            sql =
                                "insert into a_ware_supplier(supplier_code,ware_name,car_desc,brand,quality,modtime,quote_price,ware_unit,ware_code,virtual_stock,edited,local_id) values(:supplier_code,:ware_name,:car_desc,:brand,:quality,:modtime,:quote_price,:ware_unit,:ware_code,:virtual_stock,:edited,:local_id)";
                        }

                        // The update and the insert take the same parameter set, with quote_price
                        // and virtual_stock converted to numbers.
                        MyCommand.SetCommandText(sql);
                        MyCommand.AddParam("supplier_code",
                            MyDataControl.GetFieldValue(urlDataTable, n, "supplier_code"));
                        MyCommand.AddParam("ware_name", MyDataControl.GetFieldValue(urlDataTable, n, "ware_name"));
                        MyCommand.AddParam("car_desc", MyDataControl.GetFieldValue(urlDataTable, n, "car_desc"));
                        MyCommand.AddParam("brand", MyDataControl.GetFieldValue(urlDataTable, n, "brand"));
                        MyCommand.AddParam("quality", MyDataControl.GetFieldValue(urlDataTable, n, "quality"));
                        // The time is read again here rather than taken from szNow, so it can
                        // differ from the timestamp used for unchanged rows on the same page.
                        MyCommand.AddParam("modtime", DateTime.Now.ToString("yyyy-MM-dd") + " " +
                                                      DateTime.Now.ToString("HH:mm:ss"));
                        MyCommand.AddParam("quote_price",
                            Comm.StrToDouble(MyDataControl.GetFieldValue(urlDataTable, n, "quote_price")));
                        MyCommand.AddParam("ware_unit", MyDataControl.GetFieldValue(urlDataTable, n, "ware_unit"));
                        MyCommand.AddParam("ware_code", MyDataControl.GetFieldValue(urlDataTable, n, "ware_code"));
                        MyCommand.AddParam("virtual_stock",
                            Comm.StrToDouble(MyDataControl.GetFieldValue(urlDataTable, n, "virtual_stock")));
                        MyCommand.AddParam("edited", edited);
                        MyCommand.AddParam("local_id", ls_local_id);
                        MyCommand.Update();
                    }

                    // Fetch the next page. A null result here ends the loop and causes -12 even
                    // though earlier pages were written.
                    Page++;
                    urlData = GetUrlData(DB, szServerName, szCompanyName, Page);
                }

                Comm.SetProcessBarVisible(PBar, false);
                // A null reply at any point, including the first, yields -12; otherwise the number
                // of items processed is returned.
                if (urlData == null)
                    return -12;
            }
            catch (Exception ex)
            {
                // Any exception stops processing at the current item. After logging, an
                // interactive caller also sees the message and the settings dialog, and -12 is
                // returned.
                ErrorInfo = ex.Message + ex.StackTrace;
                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "GetWebData：" + ErrorInfo);
                if (DB.bThread == false)
                {
                    MessageBox.Show(ErrorInfo, "信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    //展示界面
                    FormConnect ShowForm = new FormConnect();
                    ShowForm.ShowDialog();
                }
                return -12;
            }

            return lines;
        }

        #endregion
    }
}
