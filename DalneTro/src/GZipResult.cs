namespace DalneTro
{
    /// <summary>
    /// Outcome of compressing files into one archive. Fields keep their initializer values (zero,
    /// null, false) until the compressor sets them.
    /// </summary>
    public class GZipResult
    {
        public GZipFileInfo[] Files;

        /// <summary>
        /// 文件的数量
        /// </summary>
        public int FileCount = 0;
        /// <summary>
        /// 临时文件的大小
        /// </summary>
        public long TempFileSize = 0;
        /// <summary>
        /// zip文件的大小
        /// </summary>
        public long ZipFileSize = 0;
        /// <summary>
        /// 压缩率
        /// </summary>
        public int CompressionPercent = 0;
        /// <summary>
        /// 临时文件
        /// </summary>
        public string TempFile = null;
        /// <summary>
        /// zip文件
        /// </summary>
        public string ZipFile = null;
        /// <summary>
        /// 临时文件是否已经删除
        /// </summary>
        public bool TempFileDeleted = false;
        /// <summary>
        /// 是否发生错误
        /// </summary>
        public bool Errors = false;
    }
}
