using System;
using System.Linq;
using ApiPub;
using DalneTro;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The service's cycle with a web plug-in (UPLOADWARE=3), as Service1's timer joins it:
    /// TheDoData → ConnectDataBase → GoLogin → UploadData → the plug-in → ware/modify/upload.
    /// </summary>
    [Collection("PartsServer")]
    public class ServiceUploadTests
    {
        private readonly PartsServer platform;

        public ServiceUploadTests(PartsServer platform)
        {
            this.platform = platform;
            platform.Reset();
        }

        private static string Ini(string password, string dll, string section)
        {
            // The section argument is appended after [WEBDATA] as the plug-in's own settings;
            // UPLOADDLL names the plug-in.
            return "[WEBDATA]\nODBC=" + Install.Dsn + "\nWEBURL=http://127.0.0.1/\nUSER=13800000000\nSERVICEPASS="
                + EncryptAndDecrypt.EncryptDES(password, "<PW_KEY>") + "\nUPLOADWARE=3\nUPLOADDLL=" + dll + "\nUploadPrice=Y\nSoftVersion=1\n" + section;
        }

        /// <summary>One service cycle; the upload count it logs.</summary>
        private static int Cycle(TheDoData doData)
        {
            string msg = "";
            // With UPLOADWARE=3, ConnectDataBase is expected to return 3, not 1.
            Assert.Equal(3, doData.ConnectDataBase(ref msg));
            Assert.Equal(1, doData.GoLogin(ref msg));
            // UploadTime is cleared on every cycle so that UploadData(1) uploads now.
            new iniFie { ls_iniFileFullPath = Install.File("MidaRen.ini") }.Write("WEBDATA", "UploadTime", "");
            return doData.UploadData(1);
        }

        private void UploadsAllThenTheChangedWareAlone(string ini, Action changeOneStock, string changed)
        {
            Install.Reset(ini);
            TheDoData doData = new TheDoData();

            // First cycle sends both wares. The second sends only the changed one, so the platform
            // log grows from 2 lines to 3.
            Assert.Equal(2, Cycle(doData));
            Assert.Equal(2, platform.Uploaded().Length);
            Assert.Contains("共上传库存记录2条", Install.Log());

            changeOneStock();
            Assert.Equal(1, Cycle(doData));
            // The trailing tab stops a longer value from matching, e.g. "TM002\t17" against
            // "TM002\t170".
            Assert.StartsWith("13800000000\t" + changed + "\t", platform.Uploaded().Last());
            Assert.Equal(3, platform.Uploaded().Length);
        }

        [Fact]
        public void CyrerixWebModeUploadsOnlyWhatChangedSinceChangetime()
        {
            UploadsAllThenTheChangedWareAlone(
                Ini("123456", "xCyrerix.dll", "[Cyrerix]\nwebname=demo\nappkey=key-1\napppwd=pwd-1\n"),
                () =>
                {
                    // Keeps the new changetime at least one second after the first cycle, since it
                    // is written to whole seconds.
                    System.Threading.Thread.Sleep(1100);
                    // The search text must match the json exactly, otherwise nothing is edited and
                    // the second cycle uploads 0.
                    PartsServer.EditData(platform.Data, "cyrerix.json", "\"wareamount\": 30, \"price\": 22, \"changetime\": \"2026-01-05 10:00:00\"",
                        "\"wareamount\": 25, \"price\": 22, \"changetime\": \"" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\"");
                },
                "CY002机油滤清器\t25");
        }

        /// <summary>Cyrerix without webname reads the dealer's SQL Server (the stand-in on 1433), a depot at a time.</summary>
        private static string CyrerixDatabase(string password)
        {
            // This Password is encrypted under the [DATABASE] key, not the SERVICEPASS one. depid
            // lists two depots, each with its own checkdep entry.
            return "[Cyrerix]\nServer=127.0.0.1\ndatabase=cyrerix_east\nUser=east\nPassword=" + EncryptAndDecrypt.EncryptDES(password, "KEY_HERE")
                + "\nversion=2\ndepid=01,02\ncheckdep=1,1\n";
        }

        [Fact]
        public void CyrerixDatabaseModeUploadsEachDepotsStockThenTheChange()
        {
            UploadsAllThenTheChangedWareAlone(Ini("123456", "xCyrerix.dll", CyrerixDatabase("east-pass-1")),
                () => PartsServer.EditData(platform.Data, "cyrerix.json", "\"wareamount\": 4,", "\"wareamount\": 2,"),
                "E0201\t2");
            // A ware from depot 01, uploaded on the first cycle with stock 6 and price 35.
            Assert.Contains("13800000000\tE0101\t6\t35", platform.Uploaded());
        }

        [Fact]
        public void CyrerixDatabaseModeWithAWrongPasswordLogsAndUploadsNothing()
        {
            Install.Reset(Ini("123456", "xCyrerix.dll", CyrerixDatabase("wrong")));
            // A refused source login is reported as -12, and nothing reaches the platform.
            Assert.Equal(-12, Cycle(new TheDoData()));
            Assert.Contains("GetDBDataLogin failed for user 'east'.", Install.Log());
            Assert.Empty(platform.Uploaded());
        }

        /// <summary>A good cycle, then one whose source fails: -12, and no ware is zeroed or sent again.</summary>
        private void KeepsTheStockWhenTheSourceFails(string ini, string section, string key, string value)
        {
            Install.Reset(ini);
            TheDoData doData = new TheDoData();
            Assert.Equal(2, Cycle(doData));

            System.Threading.Thread.Sleep(1100); // modtime counts whole seconds
            new iniFie { ls_iniFileFullPath = Install.File("MidaRen.ini") }.Write(section, key, value);
            // After a good cycle the failing source must not zero any ware, so the platform still
            // holds just the first 2 lines.
            Assert.Equal(-12, Cycle(doData));
            Assert.Equal(2, platform.Uploaded().Length);
        }

        [Fact]
        public void CyrerixDatabaseModeKeepsTheStockWhenTheDatabaseRefusesTheLogin()
        {
            KeepsTheStockWhenTheSourceFails(Ini("123456", "xCyrerix.dll", CyrerixDatabase("east-pass-1")),
                "Cyrerix", "Password", EncryptAndDecrypt.EncryptDES("wrong", "KEY_HERE"));
        }

        [Fact]
        public void QuadeRioKeepsTheStockWhenItsServiceIsUnreachable()
        {
            KeepsTheStockWhenTheSourceFails(Ini("123456", "xQuadeRio.dll", "[QuadeRio]\nServerName=http://127.0.0.1/backends/ERPService.svc/DoService\nCompanyName=演示汽配\n"),
                "QuadeRio", "ServerName", "http://127.0.0.1:1/backends/ERPService.svc/DoService");
        }

        [Fact]
        public void QuadeRioPagesTheCompanysCatalogue()
        {
            UploadsAllThenTheChangedWareAlone(
                Ini("123456", "xQuadeRio.dll", "[QuadeRio]\nServerName=http://127.0.0.1/backends/ERPService.svc/DoService\nCompanyName=演示汽配\n"),
                () => PartsServer.EditData(platform.Data, "quaderio.json", "\"Quantity\": 8,", "\"Quantity\": 6,"),
                "QR-1001\t6");
        }

        [Fact]
        public void ThreeMainSumsTheDepotStockAndTakesTheLatestPrice()
        {
            UploadsAllThenTheChangedWareAlone(
                Ini("123456", "xThreeMain.dll", "[ThreeMain]\nServerName=127.0.0.1\nServerPort=80\nCheckInfo=tm-check-1\nDBName=ERP01\nCompany=1\n"),
                () => PartsServer.ThreeMainSql(platform.Data, "update P_STOCK set VQty=17 where PARTINNO='TM002'"),
                "TM002\t17");
            // TM001's stock summed over depots is 7, at its latest price of 280.
            Assert.Contains("13800000000\tTM001\t7\t280", platform.Uploaded());
        }

        private static string ThreeMain(string depot)
        {
            return Ini("123456", "xThreeMain.dll", "[ThreeMain]\nServerName=127.0.0.1\nServerPort=80\nCheckInfo=tm-check-1\nDBName=ERP01\nCompany=1\n" + depot);
        }

        [Fact]
        public void ThreeMainLeavesOutTheStockOfAnotherCompanysDepot()
        {
            UploadsAllThenTheChangedWareAlone(ThreeMain(""),
                () =>
                {
                    // Depot B belongs to company 2. Its TM001 row must not change company 1's
                    // stock, so only TM002 is uploaded again.
                    PartsServer.ThreeMainSql(platform.Data, "insert into b_depot values('B', 2)");
                    PartsServer.ThreeMainSql(platform.Data, "insert into P_STOCK values('TM001', 'B', 9, 280, '2026-01-01')");
                    PartsServer.ThreeMainSql(platform.Data, "update P_STOCK set VQty=17 where PARTINNO='TM002'");
                },
                "TM002\t17");
        }

        [Fact]
        public void ThreeMainTakesTheLatestPriceOfTheConfiguredDepot()
        {
            UploadsAllThenTheChangedWareAlone(ThreeMain("Depot=A\n"),
                () =>
                {
                    // A newer, higher price in depot B. With Depot=A, TM001's price must stay as
                    // it was, so TM001 is not uploaded again.
                    PartsServer.ThreeMainSql(platform.Data, "insert into P_STOCK values('TM001', 'B', 9, 999, '2026-01-09')");
                    PartsServer.ThreeMainSql(platform.Data, "update P_STOCK set VQty=17 where PARTINNO='TM002'");
                },
                "TM002\t17");
        }

        [Fact]
        public void AWrongPasswordIsRefusedWithThePlatformsMessage()
        {
            // The platform's refusal comes back as -1, with its own message in msg.
            Install.Reset(Ini("654321", "xQuadeRio.dll", ""));
            string msg = "";
            Assert.Equal(-1, new TheDoData().GoLogin(ref msg));
            Assert.Equal("密码错误", msg);
        }
    }
}
