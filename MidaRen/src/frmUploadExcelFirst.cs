/*
 * Lets the user map spreadsheet columns onto a fixed set of platform part fields, and writes those
 * parts into the local a_ware_supplier table before publishing them. The settings live in
 * MidaRen.ini next to the executable: which column feeds each field, header mode, cover or append
 * mode and the upload-price flag. The form loads a sheet with GetExcelData, shows it in dgv_Excel,
 * and fills a floating combo box with its column names for editing the mapping grid. The static
 * UploadWareFromExcel path runs ExcelWriteDB, then optionally DownAll, then the platform upload.
 * Every step of that path looks up columns through the saved ini mapping, so the mapping must be
 * saved before it runs.
 */
using System;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using Microsoft.VisualBasic.FileIO;
using System.Xml;
using ApiPub;
using DalneTro;

namespace MidaRen
{
    public partial class frmUploadExcelFirst : Form
    {
        /// <summary>
        /// Holds the sheet most recently loaded by btnOpen_Click. It feeds both the Excel grid and
        /// the combo box choices, and is null until a load succeeds.
        /// </summary>
        private DataTable DTLocalData;
        /// <summary>
        /// A single combo box placed over the current mapping cell, acting as its editor. The
        /// mapping grid itself is read-only.
        /// </summary>
        private ComboBox cmb_Temp = new ComboBox();
        private TheDoData DoData;
        /// <summary>
        /// Static and shared by every static method: GetExcelData opens it for the schema lookup,
        /// and CloseExcelConn or the catch block closes it.
        /// </summary>
        private static OleDbConnection Conn;
 
        /// <summary>
        /// Each entry is "label,fieldname". The label before the comma is both the grid text and
        /// the ini key under ExcelData. The English field name after it is what the lookup helpers
        /// search for by substring, so the first entry containing the searched name wins.
        /// </summary>
        static string[] WellevoData ={
                                      "OE码/厂家码,ware_code",
                                      "产品名称,ware_name",
                                      "车型描述,car_desc",
                                      "品牌,brand",
                                      "产地/品质,quality",
                                      "价格,quote_price",
                                      "自有编码,supplier_code",
                                      "最小销售单位,ware_unit",
                                      "库存数,virtual_stock",
                                      "优惠价,local_price1",
                                      "批发价,local_price2",
                                      "特优价,local_price3"
                                  }; 
        /// <summary>
        /// Order matters. InitializeComponent wires the CheckedChanged handlers, so setting
        /// chkPrice and chkNoHDR here also rewrites the same values back to the ini file.
        /// </summary>
        public frmUploadExcelFirst(TheDoData doData)
        {
            InitializeComponent();
            this.DoData = doData;
            this.BindData();
            // Unset or unexpected ini values leave the designer defaults: cover mode, header row
            // expected, price upload off.
            iniFie ci = new iniFie();
            string iniFileFullPath = Application.StartupPath + "\\MidaRen.ini";
            ci.ls_iniFileFullPath = iniFileFullPath;

            if (ci.Read("WEBDATA", "UploadPrice", "") == "Y")
            {
                chkPrice.Checked = true;
            }

            if (ci.Read("ExcelData", "HDR", "") == "N")
            {
                chkNoHDR.Checked = true;
            }

            if (ci.Read("ExcelData", "UploadModel", "") == "Append")
            {
                rdoAppend.Checked = true;
            }

            txtExcelFile.Text = ci.Read("ExcelData", "ExcelFile","");

            // With no saved path, the default is a folder named 汇配数据上传 beside the startup folder.
            // For example, C:\App\bin becomes C:\App\汇配数据上传, and the folder is created if absent.
            if (txtExcelFile.Text == "")
            {
                string path = Application.StartupPath;

                if (path != "")
                    path = path.Substring(0, path.LastIndexOf(Path.DirectorySeparatorChar)) + Path.DirectorySeparatorChar + "汇配数据上传";
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }

                txtExcelFile.Text =  path;
            }

            // The stored path is blanked while the form is open. frmUploadExcelFirst_FormClosed
            // writes the current text back when the form closes.
            ci.Write("ExcelData", "ExcelFile", "");
        }

        /// <summary>
        /// Builds the combo box choices: one row per loaded sheet column, with the column name as
        /// both value and display text. A final empty row lets the user clear a mapping.
        /// </summary>
        private void BindComboBoxData()
        {
            //创建一个DataTable 用于保存显示的数据
            DataTable dc = new DataTable();
            //添加两列
            dc.Columns.Add("Value");
            dc.Columns.Add("Name");
            DataRow dr;
            //每个Excel列创建一条数据
            for (int i = 0; i < DTLocalData.Columns.Count; i++)
            {
                dr = dc.NewRow();
                dr[0] = DTLocalData.Columns[i].ColumnName;
                dr[1] = DTLocalData.Columns[i].ColumnName;
                dc.Rows.Add(dr);
            }
                // This blank choice is added after all real columns, so selecting it writes an
                // empty string into the mapping cell.
                dr = dc.NewRow();
                dr[0] = "";
                dr[1] = "";
                dc.Rows.Add(dr);
            // Parenting the combo box to the grid makes the cell rectangles from
            // GetCellDisplayRectangle usable directly as its position.
            this.dgv_FieldRelation.Controls.Add(this.cmb_Temp);
            //设置值数据指定为Value列
            cmb_Temp.ValueMember = "Value";
            //设置显示的数据指定为Name列
            cmb_Temp.DisplayMember = "Name";
            //设置下拉列表数据
            cmb_Temp.DataSource = dc;
            cmb_Temp.DropDownStyle = ComboBoxStyle.DropDownList;
            // It stays hidden until a cell in column 1 becomes current. The visibility check in
            // cmb_Temp_SelectedIndexChanged relies on this, so binding the DataSource does not
            // overwrite any cell.
            cmb_Temp.Visible = false;
            cmb_Temp.SelectedIndexChanged += new EventHandler(cmb_Temp_SelectedIndexChanged);

        }

        /// <summary>
        /// Builds the two-column mapping table: platform label and saved Excel column. Brackets
        /// added by btnSaveOption are stripped, so a stored "[Brand]" shows as Brand, and a missing
        /// key shows empty.
        /// </summary>
        private void BindData()
        {
            iniFie iniFile = new iniFie();
            string iniFileFullPath = Application.StartupPath + "\\MidaRen.ini";
            iniFile.ls_iniFileFullPath = iniFileFullPath;

            DataTable dt = new DataTable();
            dt.Columns.Add("汇配平台字段");
            dt.Columns.Add("Excel字段");
            for (int i = 0; i < WellevoData.Length; i++)
            {
                // Takes the text before the first comma, e.g. "品牌" from "品牌,brand". That label is
                // the ini key.
                string strdat = WellevoData[i].Substring(0,WellevoData[i].IndexOf(","));
                DataRow dr = dt.NewRow();
                dr[0] = strdat;
                dr[1] = iniFile.Read("ExcelData",strdat, "").Replace("[", "").Replace("]", "");
                dt.Rows.Add(dr);
            }
            dgv_FieldRelation.DataSource = dt;
        }

        /// <summary>
        /// Copies the chosen column name into the current mapping cell. This programmatic write
        /// goes through even though the grid is ReadOnly, which only blocks typing.
        /// </summary>
        private void cmb_Temp_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.cmb_Temp.Visible)
            {
                this.dgv_FieldRelation.CurrentCell.Value = ((ComboBox)sender).SelectedValue;
            }
        }

        public static  XmlDocument XmlGridData = null;
        public static XmlNode XmlDataNode = null;
        //打开XML文档
        private static bool LoadXmlDocument()
        {
            string strFile = "xLocalData.xml";
            //判断文件是否存在
            bool fileIsExisted = System.IO.File.Exists(strFile);
            if (!fileIsExisted)
                return false;
            XmlGridData = new XmlDocument();
            // Setting XmlResolver to null stops the loader from resolving external resources
            // referenced by the document.
            XmlGridData.XmlResolver = null;
            XmlGridData.Load(strFile);

            return true;
        }

        /// <summary>
        /// Requires XmlGridData to be loaded first. Returns -3 when a DATA node exists without
        /// FIELDS, and 1 otherwise, including when DATA is missing.
        /// </summary>
        private static int GetXML()
        {
            XmlDataNode = XmlGridData.SelectSingleNode("DATA");
            if (XmlDataNode != null)
            {
                XmlNode xnode = XmlDataNode.SelectSingleNode("FIELDS");
                if (xnode == null)
                    return -3;  //没结构无法生成表
                int iIndex = 1;
                XmlNode xchild = xnode.SelectSingleNode("FIELD" + iIndex);
                while (xchild != null)
                {
                    string strFieldName = xchild.InnerText;
                    iIndex++;
                    xchild = xnode.SelectSingleNode("FIELD" + iIndex);
                }
            }
            return 1;
        }
 
      
    
        /// <summary>
        /// Returns one row's cell for a platform field, or "" when the field has no saved column or
        /// the sheet lacks that column. Trace: "brand" matches "品牌,brand", key 品牌 holds "[Brand]",
        /// so the value comes from column Brand. Values are cut to 255 characters.
        /// </summary>
        private static string Wellevo_GetValue(DataTable DTExcel, int iRowIndex,string[] WellevoData, string HuipartFieldName)
        {
       
            iniFie iniFile = new iniFie();
            string iniFileFullPath = Application.StartupPath + "\\MidaRen.ini";
            iniFile.ls_iniFileFullPath = iniFileFullPath;

                // The ini file is re-read for every call, and ExcelWriteDB calls this many times
                // per row.
                for (int i = 0; i < WellevoData.Length; i++)
                {
                    if (WellevoData[i].IndexOf(HuipartFieldName) >= 0)
                    {
                        string strdat = WellevoData[i].Substring(0, WellevoData[i].IndexOf(","));
                        strdat = iniFile.Read("ExcelData", strdat, "");
                        strdat = strdat.Replace("[", "").Replace("]", "");
                        if (strdat == "" || !DTExcel.Columns.Contains(strdat))
                            return "";
                        string dat = DTExcel.Rows[iRowIndex][strdat].ToString();
                        //最大长度限制
                        if (dat.Length > 255)
                            dat = dat.Substring(0, 255);
                        if (strdat != "" && DTExcel.Columns.Contains(strdat))
                           return dat;
                        else
                           return "";
                    }
                }
            
            return "";
        }

        /// <summary>
        /// Reports whether a platform field is both mapped in the ini file and present as a column
        /// in the given table. UploadWareFromExcel and ExcelWriteDB use it to choose between paths.
        /// </summary>
        private static bool Wellevo_MatchField(DataTable DTExcel , string[] WellevoData, string HuipartFieldName)
        {

            iniFie iniFile = new iniFie();
            string iniFileFullPath = Application.StartupPath + "\\MidaRen.ini";
            iniFile.ls_iniFileFullPath = iniFileFullPath;


                for (int i = 0; i < WellevoData.Length; i++)
                {
                    if (WellevoData[i].IndexOf(HuipartFieldName) >= 0)
                    {
                        string strdat = WellevoData[i].Substring(0, WellevoData[i].IndexOf(","));
                        strdat = iniFile.Read("ExcelData", strdat, "");
                        strdat = strdat.Replace("[", "").Replace("]", "");
                        //读取字段对应
    
                        if (strdat != "" && DTExcel.Columns.Contains(strdat))
                            return true;
                    }
                }
          

            return false;
        }   

        /// <summary>
        /// 入库操作
        /// </summary>
        /// <param name="MDTWare">由Excel表中获取的配件数据表</param>
        /// <param name="PBar">进度条控件</param>
        /// <returns></returns>
        public static int ExcelWriteDB(TheDoData doData, DataTable MDTWare, System.Windows.Forms.ProgressBar PBar,ref bool bCover)
        {
            // Starts at 1 and only becomes -1 in the catch. Rows already written before a failure
            // stay written, because each row is saved on its own.
            int iret = 1;
            try
            {
                 iniFie iniFile = new iniFie();
                string iniFileFullPath = Application.StartupPath + "\\MidaRen.ini";
                iniFile.ls_iniFileFullPath = iniFileFullPath;
                // bCover is reset before reading the mode, so the caller sees true only when the
                // ini mode is COVER, compared case-insensitively.
                bCover = false;
                if (iniFile.Read("ExcelData", "UploadModel", "").ToUpper() == "COVER")
                {
                    //覆盖上传，执行库存清零操作
                    bCover = true;
                    MyDataControl.MyUpdateCommand com = new MyDataControl.MyUpdateCommand(doData.DBCThread);
                    // Cover mode first zeroes stock and flags every existing row as edited. Parts
                    // missing from this sheet are left with zero stock.
                    com.SetCommandText("update a_ware_supplier set virtual_stock=0,edited=1");
                    com.Update();
                }      

                    // This check decides the key scheme for the whole sheet, not row by row.
                    bool bHaveSupplier_Code = Wellevo_MatchField(MDTWare, WellevoData, "supplier_code");
                MyDataTable MDTTemp;
            
                string strsql;
                string localid;
                string supplier_code;
                string ware_code;

                TheDoData.SetProcessBarMax(PBar,MDTWare.Rows.Count);
                TheDoData.SetProcessBarVisible(PBar, true);

                //读取字段对应
                for (int i = 0; i < MDTWare.Rows.Count; i++)
                {
               
                    // With a supplier code column, rows with an empty code are skipped. Both codes
                    // are cut to 50 characters, and ware_code falls back to supplier_code when
                    // empty.
                    if (bHaveSupplier_Code)
                    {
                        supplier_code = Wellevo_GetValue(MDTWare, i, WellevoData, "supplier_code");
                        if (supplier_code == "")
                            continue;
                        if (supplier_code.Length > 50)
                            supplier_code = supplier_code.Substring(0, 50);
                        ware_code = Wellevo_GetValue(MDTWare, i, WellevoData, "ware_code");
                        if (ware_code == "")
                            ware_code = supplier_code;
                        if (ware_code.Length > 50)
                            ware_code = ware_code.Substring(0, 50);
                        // The key joins the codes, brand and quality with no separator. For
                        // example, supplier S9, ware A1, brand B and quality Q give local_id
                        // "S9A1BQ".
                        localid = supplier_code + ware_code + Wellevo_GetValue(MDTWare, i, WellevoData, "brand") + Wellevo_GetValue(MDTWare, i, WellevoData, "quality");
                    }
                    else
                    {
                         // Without a supplier code column, rows with an empty ware code or one
                         // longer than 50 characters are skipped rather than cut. The code is then
                         // used twice, so ware A1, brand B and quality Q give "A1A1BQ".
                         ware_code = Wellevo_GetValue(MDTWare, i, WellevoData, "ware_code");
                         if (ware_code == "" || ware_code.Length >50)
                         continue;
                         supplier_code = ware_code;
                         localid = supplier_code + ware_code + Wellevo_GetValue(MDTWare, i, WellevoData, "brand") + Wellevo_GetValue(MDTWare, i, WellevoData, "quality");

                    }

                    // Single quotes in the key are doubled so the value stays inside the string
                    // literal.
                    strsql = "select * from a_ware_supplier where local_id='" + localid.Replace("'" ,"''")+ "'";
                    MDTTemp = MyDataControl.GetRecordSet(doData.DBCThread, strsql, "a_ware_supplier");

                    DataRow dr;
                    // A new part starts with zero uploaded stock and is flagged edited, so the
                    // platform upload picks it up.
                    if (MDTTemp.Data.Rows.Count == 0)
                    {
                        dr = MDTTemp.Data.NewRow();
                        dr["local_id"] = localid;
                        dr["upload_virtual_stock"] = 0;
                        dr["edited"] = 1;
                    }
                    else
                    {
                        dr = MDTTemp.Data.Rows[0];
                        // In append mode an existing part is flagged only when name, car
                        // description, brand, quality or one of the four prices differs. Prices
                        // are compared as doubles, and stock and unit are not compared. Cover mode
                        // already flagged every row in the bulk update.
                        if (!bCover)
                        {
                            //检查价格是否有变化 增加edited=1标记
                            if (dr["ware_name"].ToString() != Wellevo_GetValue(MDTWare, i, WellevoData, "ware_name")
                               || dr["car_desc"].ToString() != Wellevo_GetValue(MDTWare, i, WellevoData, "car_desc")
                               || dr["brand"].ToString() != Wellevo_GetValue(MDTWare, i, WellevoData, "brand")
                               || dr["quality"].ToString() != Wellevo_GetValue(MDTWare, i, WellevoData, "quality")

                               || Comm.StrToDouble(dr["quote_price"].ToString()) != Comm.StrToDouble(Wellevo_GetValue(MDTWare, i, WellevoData, "quote_price"))
                               || Comm.StrToDouble(dr["local_price1"].ToString()) != Comm.StrToDouble(Wellevo_GetValue(MDTWare, i, WellevoData, "local_price1"))
                               || Comm.StrToDouble(dr["local_price2"].ToString()) != Comm.StrToDouble(Wellevo_GetValue(MDTWare, i, WellevoData, "local_price2"))
                               || Comm.StrToDouble(dr["local_price3"].ToString()) != Comm.StrToDouble(Wellevo_GetValue(MDTWare, i, WellevoData, "local_price3"))

                                )
                                dr["edited"] = 1;
                        }
                    }

                    // Every mapped field is overwritten for both new and existing rows. An
                    // unmapped field is written as "", or as whatever Comm.StrToDouble returns for
                    // "".
                    dr["supplier_code"] = supplier_code;
                    dr["ware_name"] = Wellevo_GetValue(MDTWare, i, WellevoData, "ware_name");
                    dr["car_desc"] = Wellevo_GetValue(MDTWare, i, WellevoData, "car_desc");
                    dr["brand"] = Wellevo_GetValue(MDTWare, i, WellevoData, "brand");
                    dr["quality"] = Wellevo_GetValue(MDTWare, i, WellevoData, "quality");
                    dr["quote_price"] = Comm.StrToDouble(Wellevo_GetValue(MDTWare, i, WellevoData, "quote_price"));
                    dr["ware_unit"] = Wellevo_GetValue(MDTWare, i, WellevoData, "ware_unit");
                    dr["ware_code"] = ware_code ;
                    dr["virtual_stock"] = Comm.StrToDouble(Wellevo_GetValue(MDTWare, i, WellevoData, "virtual_stock"));
                    dr["local_price1"] = Comm.StrToDouble(Wellevo_GetValue(MDTWare, i, WellevoData, "local_price1"));
                    dr["local_price2"] = Comm.StrToDouble(Wellevo_GetValue(MDTWare, i, WellevoData, "local_price2"));
                    dr["local_price3"] = Comm.StrToDouble(Wellevo_GetValue(MDTWare, i, WellevoData, "local_price3"));

                    // The new row is not yet in the table, so the count is still 0 here. That is
                    // how this check tells an insert from an update.
                    if (MDTTemp.Data.Rows.Count == 0)
                    {
                        MDTTemp.Data.Rows.Add(dr);
                    }

                    // Saves one row per iteration, so each part is committed separately.
                    MDTTemp.Update();

                    TheDoData.SetProcessBarValue(PBar, i);
                }

        
                 
            }
            catch (Exception e)
            {
                // Any failure is logged. Remaining rows are skipped, and the method returns -1.
                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "UploadExcelFirst.WriteDB " + e.Message);
                iret = -1;
            }

            // The progress bar is reset and hidden on success and on failure alike.
            TheDoData.SetProcessBarValue(PBar, 0);
            TheDoData.SetProcessBarVisible(PBar, false);

            return iret;
        }

        /// <summary>
        /// 上传数据
        /// </summary>
        /// <param name="MDTWare">配件数据表</param>
        /// <returns></returns>
        public static int UploadWareFromExcel(TheDoData doData, DataTable MDTWare, System.Windows.Forms.ProgressBar PBar)
        {
            if (MDTWare == null)
                return -1;

            if (Wellevo_MatchField(MDTWare, WellevoData, "ware_name") == false)
            {
                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, "ware_name没有匹配！");
                return -2;
            }

            bool bCover =false;
            // A failed write publishes nothing. Otherwise bCover decides whether the full download
            // runs before publishing.
            if (ExcelWriteDB(doData, MDTWare, PBar, ref bCover) < 0)
                return -3;

            if (bCover)
            {
                // DownAll is called only in cover mode, after the local write and before the
                // platform upload.
                TheDoData.DownAll(doData.WebUrl,doData.hpsign);
            }

            return TheDoData.UploadWareFromData(PBar,doData.WebUrl, null, doData.DBCThread, doData.Token, doData.company_id, true);
        }

        /// <summary>
        /// Parses a comma-separated file with TextFieldParser, which handles quoted fields. The
        /// first row fixes the column count: later rows with extra fields lose them, and short rows
        /// leave the remaining cells empty.
        /// </summary>
        public static DataTable ReadCSV(string fileName,bool bHDR,Encoding Enc)
        {
            DataTable dt = new DataTable();//定义一个DataTable对象

            TextFieldParser parser = new TextFieldParser(fileName, Enc);
            //指定分隔符
            parser.SetDelimiters(",");//逗号分隔
            bool bFirstRow = true;
            int colNum = 0;
            while (!parser.EndOfData)
            {
                string[] fieldStr = parser.ReadFields();
                if (bFirstRow)
                {
                    //匹配头信息 表头或F1,F2,F3...
                    if (!bHDR)
                    {
                        colNum = fieldStr.Length;
                        for (int i = 0; i < colNum; i++)
                        {
                            dt.Columns.Add(("F" + (i + 1).ToString()));
                        } 
                        DataRow dr = dt.NewRow();
                        for (int i = 0; i < colNum; i++)
                        {
                            if (fieldStr.Length > i)
                                dr[i] = fieldStr[i];
                        }
                        dt.Rows.Add(dr);
                        
                    }
                    else
                    {
                        colNum = fieldStr.Length;
                        for (int i = 0; i < colNum; i++)
                        {
                            // With a header, the first row's texts become column names, so two
                            // equal header texts make the DataTable reject the second one.
                            dt.Columns.Add(fieldStr[i]);
                        }
                    }
                    bFirstRow = false;
                }
                else
                {
                    DataRow dr = dt.NewRow();
                    for (int i = 0; i < colNum; i++)
                    {
                        if (fieldStr.Length > i)
                            dr[i] = fieldStr[i];
                    }
                    dt.Rows.Add(dr);
                }

            }
            parser.Close();
            return dt;
        }
      
        /// <summary>
        /// 获取Excel数据
        /// </summary>
        /// <param name="ExcelFile"></param>
        /// <param name="strMessage"></param>
        /// <returns></returns>
        public static DataTable GetExcelData(string ExcelFile, ref string strMessage)
        {
            bool bHDR = false;

                iniFie ci = new iniFie();
                string iniFileFullPath = Application.StartupPath + "\\MidaRen.ini";
                ci.ls_iniFileFullPath = iniFileFullPath;

                if (ci.Read("ExcelData", "HDR", "") == "N")
                {
                    bHDR = false;
                }
                else
                {
                    bHDR = true;
                }

            strMessage = "";

            try
            {
                // A path counts as CSV when ".CSV" occurs anywhere after its first character,
                // compared case-insensitively.
                if (ExcelFile.ToUpper().IndexOf(".CSV") > 0)
                {
                   // Encoding comes from the ini key Encoding: "UTF8" or "UNICODE" (UTF-16), and
                   // anything else uses Encoding.Default.
                   Encoding Enc = Encoding.Default;
                    string strEncoding = ci.Read("ExcelData", "Encoding","");
                    if (strEncoding == "UTF8")
                        Enc = Encoding.UTF8;
                    else if (strEncoding == "UNICODE")
                        Enc = Encoding.Unicode;

                
                    return ReadCSV(ExcelFile, bHDR, Enc); 
                }

                string is_Excel;

                if (!bHDR)
                {
                   // IMEX=1 puts the provider in import mode. HDR picks whether the first sheet
                   // row supplies column names.
                   is_Excel = "Provider=Microsoft.Ace.OLEDB.12.0;Data Source=" + ExcelFile + ";Extended Properties='Excel 12.0;HDR=No;IMEX=1'";
                }
                else
                {
                is_Excel = "Provider=Microsoft.Ace.OLEDB.12.0;Data Source=" + ExcelFile + ";Extended Properties='Excel 12.0;HDR=Yes;IMEX=1'"; 
                }


                //创建Connection对象
                Conn = new OleDbConnection(is_Excel);
                Conn.Open();

                //获取工作簿名称
                string is_TableName = Conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null).Rows[0][2].ToString().Trim();
                string is_SQL = "select * from [" + is_TableName + "]";

                //创建Adapter对象
                DataSet ids_Excel = null;
                // The adapter receives the connection string, not Conn, so it opens and closes its
                // own connection. Conn is used only for the schema lookup above.
                OleDbDataAdapter oda_Excel = new OleDbDataAdapter(is_SQL, is_Excel);
                ids_Excel = new DataSet();
                oda_Excel.Fill(ids_Excel, "table1");
                DataTable dtExcel = ids_Excel.Tables["table1"];

                //关闭Connection对象
                CloseExcelConn();
                return dtExcel;

            }
            catch (System.Exception e)
            {
                //写系统日志并提示错误
                Comm.WriteFile(Application.StartupPath + "\\exception.log", true, e.Message);
                strMessage = e.Message;
                if (Conn != null)
                    Conn.Close();
                return null;
            }
        }


        /// <summary>  

        /// 关闭Excel连接

        /// </summary>  

        public static void CloseExcelConn()
        {
            Conn.Close();
        }

        /// <summary>
        /// Loads the file named in the text box. A null result shows the error and returns early,
        /// leaving the previous sheet and combo box in place.
        /// </summary>
        private void btnOpen_Click(object sender, EventArgs e)
        {
            string path = txtExcelFile.Text;

            string strMessage = "";
            DTLocalData = GetExcelData(path,ref strMessage);

            if (DTLocalData == null)
            {
                // An error message naming the provider starts a download of the database engine
                // through frmDownload. The user must reopen the file afterwards.
                if (strMessage.IndexOf("Microsoft.Ace.OLEDB.12.0") > 0)
                {
                    MessageBox.Show(strMessage+" 开始下载补丁，结束后重新打开。");
                    frmDownload frm = new frmDownload(DoData.WebUrl,"AccessDatabaseEngine");
                    frm.ShowDialog();
                }
                else
                   MessageBox.Show(strMessage);

                return;
            }

            dgv_Excel.DataSource = DTLocalData;

            // The combo box needs DTLocalData, so it is built only after a successful load.
            BindComboBoxData();
            btnUpload.Enabled = true;
        }

        /// <summary>
        /// The return code of the upload is discarded.
        /// </summary>
        private void btnUpload_Click(object sender, EventArgs e)
        {
            UploadWareFromExcel(DoData, DTLocalData,PBar);
        }

        /// <summary>
        /// Scrolling or resizing columns would leave the floating combo box over the wrong spot, so
        /// it is hidden. Selecting the cell again shows it.
        /// </summary>
        private void dgv_FieldRelation_Scroll(object sender, ScrollEventArgs e)
        {
            this.cmb_Temp.Visible = false;
        }

        private void dgv_FieldRelation_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            this.cmb_Temp.Visible = false;
        }

        private void dgv_FieldRelation_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            for (int i =0;i<dgv_FieldRelation.Rows.Count ;i++)
            {
            }
        }

        /// <summary>
        /// Moves the combo box over the cell when the current cell is in the mapping column (index
        /// 1) and hides it otherwise. Any exception here, such as a null cell value, is swallowed.
        /// </summary>
        private void dgv_FieldRelation_CurrentCellChanged(object sender, EventArgs e)
        {
            if (dgv_FieldRelation.CurrentCell == null)
            {
                return;
            }
            try
            {
                //获取行号
                if (dgv_FieldRelation.CurrentCell.ColumnIndex == 1)
                {
                    Rectangle rect = dgv_FieldRelation.GetCellDisplayRectangle(dgv_FieldRelation.CurrentCell.ColumnIndex, dgv_FieldRelation.CurrentCell.RowIndex, false);
                    // Text is set before Visible, so a resulting SelectedIndexChanged writes the
                    // cell's own value back rather than a stale choice.
                    cmb_Temp.Text = dgv_FieldRelation.CurrentCell.Value.ToString();
                    cmb_Temp.Left = rect.Left;
                    cmb_Temp.Top = rect.Top;
                    cmb_Temp.Width = rect.Width;
                    cmb_Temp.Height = rect.Height;
                    cmb_Temp.Visible = true;
                }
                else
                {
                    cmb_Temp.Visible = false;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Accepts any path that contains, ignoring case, the 汇配数据上传 folder beside the startup
        /// folder. Otherwise it warns, resets the text box to that folder, creates the folder if
        /// needed and returns false.
        /// </summary>
        private bool CheckDir(string strDir)
        {
            string strxlsdir = Application.StartupPath;

            if (strxlsdir != "")
                strxlsdir = strxlsdir.Substring(0, strxlsdir.LastIndexOf(Path.DirectorySeparatorChar)) + Path.DirectorySeparatorChar + "汇配数据上传";

            if (strDir.ToLower().IndexOf(strxlsdir.ToLower()) < 0)
            {
                MessageBox.Show("必须选择汇配助手【汇配数据上传】路径下的文件。","提醒",MessageBoxButtons.OK);
                txtExcelFile.Text = strxlsdir;

                if (!System.IO.Directory.Exists(strxlsdir))
                {
                    System.IO.Directory.CreateDirectory(strxlsdir);
                }

                return false;
            }

            return true;
        }


        /// <summary>
        /// Saves only after CheckDir accepts the path. Each mapping is written under its label key
        /// wrapped in brackets, which BindData and the lookup helpers strip again.
        /// </summary>
        private void btnSaveOption_Click(object sender, EventArgs e)
        {
            if (!CheckDir(this.txtExcelFile.Text))
            {
                return;
            }

            iniFie ci = new iniFie();
            string iniFileFullPath = Application.StartupPath + "\\MidaRen.ini";
            ci.ls_iniFileFullPath = iniFileFullPath;

            if (rdoAppend.Checked)
            {
                ci.Write("ExcelData", "UploadModel", "Append");
            }
            else
            { 
                ci.Write("ExcelData", "UploadModel", "Cover");
            }

            for (int i = 0; i < dgv_FieldRelation.Rows.Count; i++)
            {
                // An empty mapping is saved as "[]", which reads back as unmapped.
                ci.Write("ExcelData", dgv_FieldRelation.Rows[i].Cells[0].Value.ToString(), "[" + dgv_FieldRelation.Rows[i].Cells[1].Value.ToString() + "]");
            }

            if (MessageBox.Show("保存设置完成，关闭该窗口后，系统会自动上传该路径下的Excel数据，设置完成？", "讯息", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                this.Close();
            }
        }

        private void btnOpenExcel_Click(object sender, EventArgs e)
        {
            //获取打开路径    
            string path = this.txtExcelFile.Text;

            // A path containing ".xls" is cut to its folder. Any other path is used as is, and one
            // that is not an existing directory, such as a .csv file, falls back to the startup
            // folder.
            if (path != "" && path.ToLower().IndexOf(".xls") > 0)
            {
                path = path.Substring(0, path.LastIndexOf(Path.DirectorySeparatorChar));
            }
            if (!System.IO.Directory.Exists(path))
            {
                path = Application.StartupPath;
            }

            this.openFileDialog1.InitialDirectory = path;

            if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // A file outside the required folder is rejected and the text box is reset by
                // CheckDir.
                if (!CheckDir(this.openFileDialog1.FileName))
                {
                    return;
                }
                this.txtExcelFile.Text = this.openFileDialog1.FileName;
            }
        }

        /// <summary>
        /// Restores the ExcelFile key that the constructor blanked, using whatever the text box
        /// holds at close.
        /// </summary>
        private void frmUploadExcelFirst_FormClosed(object sender, FormClosedEventArgs e)
        {
             iniFie ci = new iniFie();
            string iniFileFullPath = Application.StartupPath + "\\MidaRen.ini";
            ci.ls_iniFileFullPath = iniFileFullPath;

            ci.Write("ExcelData", "ExcelFile", this.txtExcelFile.Text);
        }

        private void dgv_Excel_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {

            // The rectangle spans the row header minus 4 pixels, so the number does not touch the
            // header edge.
            Rectangle rectangle = new Rectangle(e.RowBounds.Location.X,
            e.RowBounds.Location.Y,
            dgv_Excel.RowHeadersWidth - 4,
            e.RowBounds.Height);

            // Draws the 1-based row number right-aligned in the row header, e.g. "1" for row index
            // 0.
            TextRenderer.DrawText(e.Graphics,
            (e.RowIndex + 1).ToString(),
            dgv_Excel.RowHeadersDefaultCellStyle.Font,
            rectangle,
            dgv_Excel.RowHeadersDefaultCellStyle.ForeColor,
            TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
        }

        /// <summary>
        /// Writes the price flag to the ini file at once, with no Save needed. The constructor's
        /// restore also passes through here.
        /// </summary>
        private void chkPrice_CheckedChanged(object sender, EventArgs e)
        {
            string UploadPrice = "N";
            if (chkPrice.Checked)
            {
                UploadPrice = "Y";
            }

            iniFie ci = new iniFie();
            string iniFileFullPath = Application.StartupPath + "\\MidaRen.ini";
            ci.ls_iniFileFullPath = iniFileFullPath;
            ci.Write("WEBDATA", "UploadPrice", UploadPrice);
        }



        /// <summary>
        /// Ctrl+Alt+P runs the same reset as btnClear, confirmation included. KeyPreview on the
        /// form lets it see the keys before any focused control.
        /// </summary>
        private void frmUploadExcelFirst_KeyDown(object sender, KeyEventArgs e)
        {
            if ((Control.ModifierKeys & Keys.Alt) == Keys.Alt)
            {
                if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                {
                    if (e.KeyCode == Keys.P)
                    {
                        btnClear_Click(null, null);
                    }
                }
            }
        }

        /// <summary>
        /// After confirmation, deletes every row of a_ware_supplier and blanks the database and
        /// upload ini keys, then closes the form.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("将清空原来的对接信息，确定重新对接？", "讯息", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                DoData.DBCThread.MyUpdateCom.SetCommandText("delete from a_ware_supplier");
                DoData.DBCThread.MyUpdateCom.Update();

                string iniFileFullPath = Application.StartupPath + "\\MidaRen.ini";
                iniFie ci = new iniFie();
                ci.ls_iniFileFullPath = iniFileFullPath;

                ci.Write("DATABASE", "Driver", "");
                ci.Write("DATABASE", "DATABASESOURCE", "");
                ci.Write("WEBDATA", "UPLOADWARE", "");
                ci.Write("WEBDATA", "softtype", "");

                MessageBox.Show("对接信息已清除，重新对接！");
                this.Close();
            }
        }

        /// <summary>
        /// Saved at once. GetExcelData reads HDR on each load, so the sheet must be reopened for
        /// the change to apply.
        /// </summary>
        private void chkHDR_CheckedChanged(object sender, EventArgs e)
        {
             string iniFileFullPath = Application.StartupPath + "\\MidaRen.ini";
                iniFie ci = new iniFie();
                ci.ls_iniFileFullPath = iniFileFullPath;


                if (chkNoHDR.Checked)
                {
                    ci.Write("ExcelData", "HDR", "N");
                }
                else
                {
                    ci.Write("ExcelData", "HDR", "Y");
                }
        }

    }
}
