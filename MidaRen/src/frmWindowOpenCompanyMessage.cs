using System.Windows.Forms;
using CefSharp.WinForms;

namespace MidaRen
{
    /// <summary>
    /// 弹出的网页窗口
    /// </summary>
    public class frmWindowOpenCompanyMessage : Form
    {
        public ChromiumWebBrowser WebBrowser_Popup;

        public frmWindowOpenCompanyMessage(object sender)
        {
            // This is the client area. Borders and the title bar add to the outer size.
            this.ClientSize = new System.Drawing.Size(1000, 680);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "汇配助手";
        }
    }
}
