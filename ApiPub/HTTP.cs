using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using DalneTro;

namespace ApiPub
{
    /// <summary>
    /// HTTP请求：成功返回应答文本；失败返回""，错误信息在ErrorMessage里。超时以秒计。
    /// </summary>
    public class HTTP
    {
        /// <summary>
        /// POST；bJson为true时按JSON提交，否则按表单提交
        /// </summary>
        public static string Post(string Url, int TimeOut, string PostData, bool bJson, string EncodingName, out string ErrorMessage)
        {
            ErrorMessage = "";
            try
            {
                // An unknown encoding name throws here and is reported through ErrorMessage.
                Encoding enc = Encoding.GetEncoding(EncodingName);
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(Url);
                req.Method = "POST";
                // Seconds are converted to milliseconds, so 30 becomes 30000. This limit covers
                // GetRequestStream and GetResponse, not reading the body, which ReadWriteTimeout
                // governs.
                req.Timeout = TimeOut * 1000;
                // The charset label is EncodingName as given, and the body is encoded with that
                // same encoding, so the two agree.
                req.ContentType = (bJson ? "application/json" : "application/x-www-form-urlencoded") + ";charset=" + EncodingName;
                byte[] b = enc.GetBytes(PostData ?? "");
                // This must be set before GetRequestStream and must equal the number of bytes
                // written.
                req.ContentLength = b.Length;
                using (Stream s = req.GetRequestStream())
                {
                    s.Write(b, 0, b.Length);
                }
                return ReadResponse(req, enc);
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                return "";
            }
        }

        /// <summary>
        /// GET；Data为查询串，接在地址后面
        /// </summary>
        public static string HttpGetWebResponse(string Url, int TimeOut, string Data, string EncodingName, out string ErrorMessage)
        {
            ErrorMessage = "";
            try
            {
                if (!string.IsNullOrEmpty(Data))
                    Url += (Url.IndexOf('?') >= 0 ? "&" : "?") + Data;
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(Url);
                req.Timeout = TimeOut * 1000;
                return ReadResponse(req, Encoding.GetEncoding(EncodingName));
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                return "";
            }
        }

        private static string ReadResponse(HttpWebRequest req, Encoding enc)
        {
            // A non-success status makes GetResponse throw WebException, so the body of an error
            // page is never returned.
            using (HttpWebResponse res = (HttpWebResponse)req.GetResponse())
            using (StreamReader r = new StreamReader(res.GetResponseStream(), enc))
            {
                return r.ReadToEnd();
            }
        }

        /// <summary>
        /// 下载文件，大于0为成功
        /// </summary>
        public static int DownRemoteFile(string FileUrl, long offset, string DownFileName)
        {
            return TheDoData.DownRemoteFile(FileUrl, offset, DownFileName);
        }

        /// <summary>
        /// 下载文件并显示进度，小于0为失败
        /// </summary>
        public static int DownRemoteFile(ProgressBar PBar, string FileUrl, long offset, string DownFileName)
        {
            // Maximum 2 with value 1 shows a fixed half-full bar, since the download call reports
            // no progress.
            Comm.SetProcessBarMax(PBar, 2);
            Comm.SetProcessBarValue(PBar, 1);
            Comm.SetProcessBarVisible(PBar, true);
            int ret = TheDoData.DownRemoteFile(FileUrl, offset, DownFileName);
            Comm.SetProcessBarVisible(PBar, false);
            // Any positive result maps to 1 and anything else to -1.
            return ret > 0 ? 1 : -1;
        }
    }
}
