using System.IO;
using ICSharpCode.SharpZipLib.BZip2;

namespace PELDERIX.Library.ZipUtils
{
    /// <summary>
    /// 壓縮檔處理
    /// </summary>
    public class ZipClass
    {
        /// <summary>
        /// 將 BZip2 壓縮檔解壓縮至目的檔
        /// </summary>
        /// <param name="destFile">目的檔(含路徑)</param>
        /// <param name="srcFile">壓縮檔(含路徑)</param>
        public void DecompressFile(string destFile, string srcFile)
        {
            using (FileStream src = File.OpenRead(srcFile))
            using (FileStream dest = File.Create(destFile))
            {
                BZip2.Decompress(src, dest, false);
            }
        }
    }
}
