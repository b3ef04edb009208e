using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using ApiPub;

namespace DalneTro
{
    /// <summary>
    /// 压缩包里的一个文件
    /// </summary>
    public class GZipFileInfo
    {
        public string RelativePath;
        public long Length;
    }

    /// <summary>
    /// 文件包解压。包是GZip压缩的文件序列，每个文件为一行“相对路径,字节数”加上该文件的全部字节。
    /// </summary>
    public class GZip
    {
        /// <summary>
        /// Unpacks the whole archive to a ".tmp" file beside it, then splits that file by its
        /// headers. Failures are logged and set Errors instead of throwing. Files written before
        /// the failure stay on disk and are still listed in Files.
        /// </summary>
        public static GZipResult Decompress(string lpSourceFolder, string lpDestFolder, string zipFileName)
        {
            GZipResult result = new GZipResult();
            result.ZipFile = Path.Combine(lpSourceFolder, zipFileName);
            result.TempFile = result.ZipFile + ".tmp";
            List<GZipFileInfo> files = new List<GZipFileInfo>();
            try
            {
                using (GZipStream zip = new GZipStream(File.OpenRead(result.ZipFile), CompressionMode.Decompress))
                using (FileStream tmp = File.Create(result.TempFile))
                {
                    zip.CopyTo(tmp);
                }
                result.ZipFileSize = new FileInfo(result.ZipFile).Length;
                using (FileStream tmp = File.OpenRead(result.TempFile))
                {
                    result.TempFileSize = tmp.Length;
                    string header;
                    // ReadLine returns null only at a clean end of data, so a package with no
                    // files gives an empty list.
                    while ((header = ReadLine(tmp)) != null)
                    {
                        GZipFileInfo f = new GZipFileInfo();
                        // The count is taken after the last comma, so a path that contains commas
                        // still splits correctly. A header with no comma makes Substring(0, -1)
                        // throw, which ends in the catch.
                        int comma = header.LastIndexOf(',');
                        f.RelativePath = header.Substring(0, comma).Replace('\\', Path.DirectorySeparatorChar);
                        f.Length = long.Parse(header.Substring(comma + 1));
                        string dest = Path.Combine(lpDestFolder, f.RelativePath);
                        Directory.CreateDirectory(Path.GetDirectoryName(dest));
                        using (FileStream o = File.Create(dest))
                        {
                            byte[] buf = new byte[8192];
                            // Exactly Length bytes are copied, so the stream is left at the start
                            // of the next header. A length of 0 creates an empty file.
                            for (long left = f.Length; left > 0; )
                            {
                                int n = tmp.Read(buf, 0, (int)Math.Min(buf.Length, left));
                                // Data that ends before the declared length stops here instead of
                                // looping with zero-byte reads.
                                if (n <= 0) throw new EndOfStreamException(f.RelativePath);
                                o.Write(buf, 0, n);
                                left -= n;
                            }
                        }
                        files.Add(f);
                    }
                }
                // Example: a 300-byte archive that unpacks to 1200 bytes gives 100 - 30000/1200 =
                // 75. With nothing unpacked, CompressionPercent keeps its default.
                if (result.TempFileSize > 0)
                    result.CompressionPercent = (int)(100 - 100 * result.ZipFileSize / result.TempFileSize);
            }
            catch (Exception ex)
            {
                result.Errors = true;
                Comm.WriteFile(Comm.GetThisPath() + "\\ExceptionService.log", true, "GZip.Decompress " + zipFileName + " " + ex.Message);
            }
            // This runs whether or not the try failed.
            if (File.Exists(result.TempFile))
            {
                File.Delete(result.TempFile);
                result.TempFileDeleted = true;
            }
            result.Files = files.ToArray();
            result.FileCount = files.Count;
            return result;
        }

        /// <summary>
        /// Reads one byte at a time so the position ends right after the '\n'. The byte copy in
        /// Decompress depends on that position, and a buffering reader would read past it.
        /// </summary>
        private static string ReadLine(Stream s)
        {
            List<byte> line = new List<byte>();
            int b;
            while ((b = s.ReadByte()) >= 0 && b != '\n')
                line.Add((byte)b);
            // A last line without '\n' is still returned. Null means nothing at all was left.
            if (b < 0 && line.Count == 0)
                return null;
            return Encoding.UTF8.GetString(line.ToArray()).TrimEnd('\r');
        }
    }
}
