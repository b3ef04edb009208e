using System;
using System.Data;
using System.IO;
using System.IO.Compression;

namespace ApiPub
{
    public class ZipHelper
    {
        /// <summary>
        /// Base64文本 → GZip解压 → DataSet的XML（含架构）
        /// </summary>
        public static DataSet GetDatasetByString(string Value)
        {
            DataSet ds = new DataSet();
            // Bad Base64 throws FormatException and non-GZip data throws InvalidDataException.
            // Neither is caught here.
            using (GZipStream zip = new GZipStream(new MemoryStream(Convert.FromBase64String(Value)), CompressionMode.Decompress))
            {
                ds.ReadXml(zip);
            }
            return ds;
        }
    }
}
