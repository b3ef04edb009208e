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
            // Both Open calls must log the same DBNAME=server:path string; the match count of 2
            // fails if the second Open builds a different one.
            db.Open();
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(Install.Log(), "DBNAME=db1:/data/x.fdb;").Count);
        }

        [Fact]
        public void StatementsOverSeveralLinesBindTheirParameters()
        {
            Install.Reset("[WEBDATA]\nODBC=" + Install.Dsn + "\n");
            DBConnect db = new TheDoData().DBCWellevoData;
            MyDataControl.MyUpdateCommand insert = new MyDataControl.MyUpdateCommand(db);
            insert.SetCommandText("insert into a_ware_supplier(local_id, ware_name, virtual_stock) values('G1', '刹车片', 5)");
            insert.Update();

            MyDataControl.MyUpdateCommand update = new MyDataControl.MyUpdateCommand(db);
            // The parameter sits on the line after the first, so a statement split by newlines
            // must still bind it; exactly one row has to change.
            update.SetCommandText("update a_ware_supplier set virtual_stock=@stock\nwhere local_id=@id");
            update.AddParam("@stock", 9);
            update.AddParam("@id", "G1");
            Assert.Equal(1, update.Update());

            // Three lines here, with parameters on the second and third.
            MyDataAdapter select = new MyDataAdapter(db, "select virtual_stock from a_ware_supplier\nwhere local_id=@id\nand ware_name=@name");
            select.AddParam("@id", "G1");
            select.AddParam("@name", "刹车片");
            Assert.Equal("9", MyDataControl.GetFieldValue(select.Open(), 0, "virtual_stock"));
        }
    }
}
