// Stand-in, not part of the product: CefSharp's ChromiumWebBrowser (a Chromium renderer, which does
// not run under Mono) as a plain control that shows the address it was given.
using System.Drawing;
using System.Windows.Forms;

namespace CefSharp
{
}

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Label
    {
        public ChromiumWebBrowser(string address)
        {
            // Only shows the address as text, whereas CefSharp loads and renders the page.
            Text = address;
            TextAlign = ContentAlignment.MiddleCenter;
            BackColor = Color.White;
        }
    }
}
