using System;
using DalneTro;

namespace ApiPub
{
    /// <summary>
    /// 主程序传给插件的参数
    /// </summary>
    public class DllBase
    {
        public int company_id;
        public string company_name;
        /// <summary>
        /// MainHandle stays IntPtr.Zero unless the host sets it. The other fields likewise keep
        /// null, 0 or false.
        /// </summary>
        public IntPtr MainHandle;
        public string WebUrl;
        public string Token;
        public string SoftWareDll;
        public string softtype;
        public DBConnect DBC;
        public string p_sTemp1;
        public string p_sTemp2;
        public string hpsign;
        public bool bThread;
    }
}
