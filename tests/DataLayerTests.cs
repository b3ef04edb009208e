using DalneTro;
using Xunit;

namespace Tests
{
    public class DataLayerTests
    {
        [Fact]
        public void FirebirdOpensTheSameDatabaseEveryTime()
        {
            Install.Reset("");
            DBConnect db = new DBConnect(DBDrivers.InterBase) { Server = "db1", Database = "/data/x.fdb" };
            db.Open();
            db.Open();
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(Install.Log(), "DBNAME=db1:/data/x.fdb;").Count);
        }
    }
}
