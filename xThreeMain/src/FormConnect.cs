/*
 * Edits the connection and upload settings kept in an ini file beside the executable. The
 * constructor loads each stored value into the form's controls, and the OK handler writes them
 * back and closes the form. Server, port, key, database, company and depot live in the ThreeMain
 * section, and the upload interval lives in the WebData section. GetWebData reads ThreeMain keys
 * of the same names from a file of the same name, so whatever is saved here drives its next run.
 */
using ApiPub;
using DalneTro;
using System;
using System.Windows.Forms;

namespace xWebData
{
    public partial class FormConnect : Form
    {
        public FormConnect()
        {
            InitializeComponent();
            string iniFileName;
            iniFileName = Application.StartupPath + "\\MidaRen.ini";

            iniFie ini = new iniFie();
            ini.ls_iniFileFullPath = iniFileName;
            // A missing key falls back to empty text, except the port (56168) and the company (1);
            // GetWebData falls back to port 80 when the port key is absent.
            txtServerName.Text = ini.Read("ThreeMain", "ServerName", "");
            txtServerPort.Text = ini.Read("ThreeMain", "ServerPort", "56168");
            txtCheckInfo.Text = ini.Read("ThreeMain", "CheckInfo", "");
            txtDBName.Text = ini.Read("ThreeMain", "DBName", "");
            txtCompany.Text = ini.Read("ThreeMain", "Company", "1");
            txtDepot.Text = ini.Read("ThreeMain", "Depot", "");
            // The stored interval maps to one radio button per value: 30, 120, 240, 480 or 720.
            // Any other number selects two hours, so saving without touching the buttons rewrites
            // it as 120.
            switch (ApiPub.Comm.StrToInt(ini.Read("WebData", "UploadInterval", "120")))
            {
                case 30:
                    rdoThirty.Checked = true;
                    break;
                case 120:
                    rdoTwoHours.Checked = true;
                    break;
                case 240:
                    rdoFourHours.Checked = true;
                    break;
                case 480:
                    rdoEightHours.Checked = true;
                    break;
                case 720:
                    rdoTwelveHours.Checked = true;
                    break;
                default:
                    rdoTwoHours.Checked = true;
                    break;
            }

        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            string iniFileName;
            iniFileName = Application.StartupPath + "\\MidaRen.ini";

            iniFie ini = new iniFie();
            ini.ls_iniFileFullPath = iniFileName;
            // Text is stored exactly as typed, with no checks. An empty server name or key makes
            // GetWebData return -1 without contacting the server.
            ini.Write("ThreeMain", "ServerName", txtServerName.Text);
            ini.Write("ThreeMain", "ServerPort", txtServerPort.Text);
            ini.Write("ThreeMain", "CheckInfo", txtCheckInfo.Text);
            ini.Write("ThreeMain", "DBName", txtDBName.Text);
            ini.Write("ThreeMain", "Company", txtCompany.Text);
            ini.Write("ThreeMain", "Company", txtCompany.Text);

            ini.Write("ThreeMain", "Depot", txtDepot.Text);

            // Uses the same mapping as the constructor. The final branch writes 120 if no button
            // is checked.
            if (rdoThirty.Checked == true)
            {
                ini.Write("WebData", "UploadInterval", "30");
            }
            else if (rdoTwoHours.Checked == true)
            {
                ini.Write("WebData", "UploadInterval", "120");
            }
            else if (rdoFourHours.Checked == true)
            {
                ini.Write("WebData", "UploadInterval", "240");
            }
            else if (rdoEightHours.Checked == true)
            {
                ini.Write("WebData", "UploadInterval", "480");
            }
            else if (rdoTwelveHours.Checked == true)
            {
                ini.Write("WebData", "UploadInterval", "720");
            }
            else
            {
                ini.Write("WebData", "UploadInterval", "120");
            }


            this.Close();
        }
    }
}
