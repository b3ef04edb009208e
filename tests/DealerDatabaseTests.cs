using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Xml;
using ApiPub;
using DalneTro;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The service's cycle with the dealer's own database (UPLOADWARE=2, yDataService.dll): a
    /// MariaDB database set up from the package's INITDB, with the dealer table as test data.
    /// </summary>
    [Collection("PartsServer")]
    public class DealerDatabaseTests
    {
        internal const string Dealer = "Driver={MySQL ODBC 8.0 Unicode Driver};Server=127.0.0.1;User=dealer;Password=dealer;Option=3;";
        private readonly PartsServer platform;

        public DealerDatabaseTests(PartsServer platform)
        {
            this.platform = platform;
            platform.Reset();
            // The constructor runs before every test, so each test starts from an empty
            // dealer_test with no rows or triggers left by another test.
            Sql("drop database if exists dealer_test", "create database dealer_test character set utf8mb4");
            XmlDocument package = new XmlDocument();
            package.Load(Path.Combine(platform.Data, "files", "xLocalData", "xLocalData.xml"));
            // The package's INITDB statements run before goods is filled, so whatever they define
            // already exists when the dealer rows arrive.
            Sql(package.SelectNodes("DATA/INITDB/*").Cast<XmlNode>().Select(n => n.InnerText).ToArray());
            Sql("create table goods(code varchar(50) primary key, name varchar(100), unit varchar(10), brand varchar(50), origin varchar(50), cars varchar(100), stock int, price decimal(10,2))",
                "insert into goods values('G1','刹车片','套','博世','德国','卡罗拉',5,88.5),('G2','O''Neil 油封','个','NOK','日本','雅阁',3,12),('G3','雨刮','对','米其林','中国','',0,30)");
        }

        internal static void Sql(params string[] statements)
        {
            // Only the first statement decides the connection string. A batch starting with "drop
            // database" connects without Database=, because dealer_test may not exist yet.
            using (OdbcConnection db = new OdbcConnection(Dealer + (statements[0].StartsWith("drop database") ? "" : "Database=dealer_test;")))
            {
                db.Open();
                foreach (string s in statements)
                    new OdbcCommand(s, db).ExecuteNonQuery();
            }
        }

        private static string Ini(string password)
        {
            // SERVICEPASS and the [DATABASE] Password are stored DES-encrypted under different
            // keys, so a plain value in either place would not log in.
            return "[WEBDATA]\nODBC=" + Install.Dsn + "\nWEBURL=http://127.0.0.1/\nUSER=13800000000\nSERVICEPASS="
                + EncryptAndDecrypt.EncryptDES("123456", "<PW_KEY>") + "\nUPLOADWARE=2\nUploadPrice=Y\n[DATABASE]\nDriver=MYSQL\nServer=127.0.0.1\nDatabase=dealer_test\nUser=dealer\nPassword="
                + EncryptAndDecrypt.EncryptDES(password, "KEY_HERE") + "\n";
        }

        [Fact]
        public void InstallsTheNewerPackageCopiesTheDealerRowsAndUploadsOnlyChanges()
        {
            Install.Reset(Ini("dealer"));
            TheDoData doData = new TheDoData();
            string msg = "";
            Assert.Equal(1, doData.ConnectDataBase(ref msg));
            Assert.Contains("DB升级成功！goods:1:2", Install.Log());
            Assert.Equal(1, doData.GoLogin(ref msg));

            // On the first pass all three dealer rows are uploaded.
            Assert.Equal(3, doData.UploadData(1));
            Assert.Contains("13800000000\tG2\t3\t12", platform.Uploaded());

            Sql("update goods set stock=9 where code='G1'");
            System.Threading.Thread.Sleep(1100); // modtime counts whole seconds
            // UploadTime is cleared before the second UploadData, as Cycle does in the plug-in
            // tests; only G1 is expected then.
            new iniFie { ls_iniFileFullPath = Install.File("MidaRen.ini") }.Write("WEBDATA", "UploadTime", "");
            Assert.Equal(1, doData.UploadData(1));
            Assert.Equal("13800000000\tG1\t9\t88.5", platform.Uploaded().Last());
        }

        private static string Local(string sql)
        {
            using (OdbcConnection db = new OdbcConnection("DSN=" + Install.Dsn))
            {
                db.Open();
                return new OdbcCommand(sql, db).ExecuteScalar().ToString();
            }
        }

        [Fact]
        public void KeepsQuotesAsTheyAreAndUploadsAChangedUnit()
        {
            Install.Reset(Ini("dealer"));
            TheDoData doData = new TheDoData();
            string msg = "";
            Assert.Equal(1, doData.ConnectDataBase(ref msg));
            Assert.Equal(1, doData.GoLogin(ref msg));
            Assert.Equal(3, doData.UploadData(1));
            Assert.Equal("O'Neil 油封", Local("select ware_name from a_ware_supplier where local_id='G2'"));

            // The dealer's trigger marks the row changed whichever column changed; here the unit alone.
            System.Threading.Thread.Sleep(1100); // modtime counts whole seconds
            // modtime is set by hand to the current second, after the sleep, so it is later than
            // the first upload.
            Sql("update goods set unit='盒' where code='G1'", "update wellevo_ware_supplier set modtime=date_format(now(),'%Y-%m-%d %H:%i:%s') where local_id='G1'");
            new iniFie { ls_iniFileFullPath = Install.File("MidaRen.ini") }.Write("WEBDATA", "UploadTime", "");
            Assert.Equal(1, doData.UploadData(1));
            Assert.Equal("盒", Local("select ware_unit from a_ware_supplier where local_id='G1'"));
        }

        [Fact]
        public void AWrongDealerPasswordOrNoDealerDatabaseIsLogged()
        {
            Install.Reset(Ini("wrong"));
            string msg = "";
            Assert.Equal(-4, new TheDoData().ConnectDataBase(ref msg));
            // The logged failure ends with server, database and user; the password is not part of
            // the line.
            Assert.Contains(",127.0.0.1,dealer_test,dealer\r\n", Install.Log());

            // Cutting the ini before [DATABASE] leaves no dealer section at all; this must fail
            // with the same -4.
            Install.Reset(Ini("dealer").Substring(0, Ini("dealer").IndexOf("[DATABASE]")));
            Assert.Equal(-4, new TheDoData().ConnectDataBase(ref msg));
            Assert.Contains("OpenDataBase [DATABASE]", Install.Log());
        }

        [Fact]
        public void APackageWhoseSqlFailsIsNotRecordedAsInstalled()
        {
            // A statement that fails is appended inside INITDB. The package must not count as
            // installed, so once platform.Reset restores the shipped package, the next connect
            // installs it.
            PartsServer.EditData(platform.Data, Path.Combine("files", "xLocalData", "xLocalData.xml"), "</INITDB>", "<SQL8>insert into no_such_table values(1)</SQL8></INITDB>");
            Install.Reset(Ini("dealer"));
            string msg = "";
            new TheDoData().ConnectDataBase(ref msg);
            Assert.Contains("no_such_table", Install.Log());
            Assert.DoesNotContain("DB升级成功！", Install.Log());

            platform.Reset();
            Assert.Equal(1, new TheDoData().ConnectDataBase(ref msg));
            Assert.Contains("DB升级成功！goods:1:2", Install.Log());
        }
    }
}
