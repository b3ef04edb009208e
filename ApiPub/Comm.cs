using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace ApiPub
{
    /// <summary>
    /// 公共函数：日志、路径、类型转换、插件加载、进度条
    /// </summary>
    public class Comm
    {
        /// <summary>
        /// Control.Invoke needs a delegate type. These match the setter signatures, so each setter
        /// can post itself to the UI thread.
        /// </summary>
        private delegate void SetValueCallback(ProgressBar PBar, int value);
        private delegate void SetVisibleCallback(ProgressBar PBar, bool value);

        /// <summary>
        /// 写日志，超过1M时改名为.bk
        /// </summary>
        public static void WriteFile(string FileName, bool Append, string Content)
        {
            // This only serializes writers inside this process. Another process appending to the
            // same file is not held off.
            lock (typeof(Comm))
            {
                // Above 1,024,000 bytes the log becomes the single .bk copy, overwriting any
                // earlier one, and writing restarts in a new file.
                if (File.Exists(FileName) && new FileInfo(FileName).Length > 1024000)
                {
                    File.Copy(FileName, FileName + ".bk", true);
                    File.Delete(FileName);
                }
                // Written as UTF-8 without a byte-order mark. With Append false, the file is
                // replaced by this one line.
                using (StreamWriter w = new StreamWriter(FileName, Append, new UTF8Encoding(false)))
                {
                    w.Write(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + Content + "\r\n");
                }
            }
        }

        /// <summary>
        /// 程序所在目录（不带最后的分隔符）
        /// </summary>
        public static string GetThisPath()
        {
            // This is the directory of the assembly that holds Comm, which need not be the entry
            // executable's directory.
            return Path.GetDirectoryName(typeof(Comm).Assembly.Location);
        }

        public static int StrToInt(string value)
        {
            int i;
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                return i;
            // Fallback for text that int rejects. "12.7" gives 12, "-3.9" gives -3 and "1e3" gives
            // 1000. Text that is not a number gives 0.
            return (int)StrToDouble(value);
        }

        public static double StrToDouble(string value)
        {
            double d;
            // Parsing uses the invariant culture, so "1.5" parses but "1,5" does not and gives 0.
            // Null also gives 0.
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return d;
            return 0;
        }

        public static string ToString(object value)
        {
            if (value == null || value == DBNull.Value)
                return "";
            return value.ToString();
        }

        /// <summary>
        /// 文件版本号，文件不存在或没有版本时返回""
        /// </summary>
        public static string GetFileVersion(string FileName)
        {
            if (!File.Exists(FileName))
                return "";
            return FileVersionInfo.GetVersionInfo(FileName).FileVersion ?? "";
        }

        /// <summary>
        /// 把Unix时间戳（秒）转成 yyyy-MM-dd HH:mm:ss，其它内容原样返回
        /// </summary>
        public static string GetTime(string UnixTime)
        {
            long l;
            if (!long.TryParse(UnixTime, out l))
                return UnixTime;
            // Seconds since 1970 UTC, shown in local time, so "86400" is one day after the epoch.
            // A value beyond DateTime's range throws.
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(l).ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 从程序目录加载插件，取得 xWebData.WebData 的方法
        /// </summary>
        public static MethodInfo GetDllMethod(string FileName, string strMethod, ref object obj)
        {
            // A null FileName passes this check, and Path.Combine then throws
            // ArgumentNullException.
            if (FileName == "")
            {
                return null;
            }
            string fullFileName = Path.Combine(GetThisPath(), FileName);
            if (!File.Exists(fullFileName))
            {
                return null;
            }

            // The type name is fixed. If the assembly lacks that type, type is null and
            // CreateInstance throws ArgumentNullException.
            Type type = Assembly.LoadFile(fullFileName).GetType("xWebData.WebData");
            // obj is assigned before the method lookup, so it holds a new instance even when no
            // method is found.
            obj = Activator.CreateInstance(type);
            // Returns null when no public method has that name. An overloaded name throws
            // AmbiguousMatchException.
            return type.GetMethod(strMethod);
        }

        //设置进度条
        public static void SetProcessBarValue(ProgressBar PBar, int value)
        {
            // A value at or above Maximum is ignored, so the bar never shows full. With Maximum 2,
            // only 0 and 1 are ever set.
            if (PBar == null || PBar.Maximum <= value)
            {
                return;
            }
            if (PBar.InvokeRequired)
                PBar.Invoke(new SetValueCallback(SetProcessBarValue), new object[] { PBar, value });
            else
                PBar.Value = value;
        }

        public static void SetProcessBarMax(ProgressBar PBar, int value)
        {
            if (PBar == null)
            {
                return;
            }
            // Reuses SetValueCallback because its (ProgressBar, int) signature matches.
            if (PBar.InvokeRequired)
                PBar.Invoke(new SetValueCallback(SetProcessBarMax), new object[] { PBar, value });
            else
                PBar.Maximum = value;
        }

        public static void SetProcessBarVisible(ProgressBar PBar, bool value)
        {
            if (PBar == null)
            {
                return;
            }
            if (PBar.InvokeRequired)
                PBar.Invoke(new SetVisibleCallback(SetProcessBarVisible), new object[] { PBar, value });
            else
                PBar.Visible = value;
        }
    }
}
