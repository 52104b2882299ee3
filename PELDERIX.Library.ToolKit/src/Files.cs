/*
 * Static file helpers: writing DataTables and lines to text files, reading text and Excel files
 * into DataTables through the Jet OLE DB provider or line by line, checking and creating
 * directories, and saving ASP.NET uploads. The four-argument Fileswriter keeps one StreamWriter
 * open in static fields between calls, so a run of writes to one file stays open until a call
 * passes IsClose true or names another file. Several reading and upload helpers report failure as
 * a code, a message or null instead of throwing.
 */
using System;
using System.Data;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;

using System.Data.OleDb;

using System.Web.UI.WebControls;
using System.Configuration;

namespace PELDERIX.Library.ToolKit
{
    public partial class Files
    {
        /// <summary>
        /// The open writer and its path, shared by every caller of the four-argument Fileswriter;
        /// its Synchronized attribute serializes access to them.
        /// </summary>
        private static StreamWriter ssw;
        private static string sswFullName;

        private Files()
        {
        }



        /// <summary>
        /// 讀取檔案內容。
        /// </summary>
        /// <param name="fullname">檔案全名。</param>
        /// <param name="tablename">資料來源名稱。</param>
        /// <returns>DataTable。</returns>
        public static DataTable Filesreader(string fullname, string tablename)
        {
            try
            {
                // tablename becomes the single column's name; any failure, including a missing
                // file, returns null.
                return CreStreamReader(fullname, tablename);
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// 檔案寫入。
        /// </summary>
        /// <param name="fullname">檔案全名。</param>
        /// <param name="dt">資料來源。</param>
        /// <returns>true，寫入成功；false，寫入失敗。</returns>
        public static bool Fileswriter(string fullname, DataTable dt)
        {
            return Fileswriter(fullname, "", System.Text.Encoding.Default, dt);
        }


        /// <summary>
        /// 檔案寫入。
        /// </summary>
        /// <param name="fullname">檔案全名。</param>
        /// <param name="SplitString">分割字元。</param>
        /// <param name="dt">資料來源。</param>
        /// <returns>true，寫入成功；false，寫入失敗。</returns>
        public static bool Fileswriter(string fullname, string SplitString, DataTable dt)
        {
            return Fileswriter(fullname, SplitString, System.Text.Encoding.Default, dt);
        }


        /// <summary>
        /// 檔案寫入，每筆資料一行，欄位以分割字元連接。
        /// </summary>
        /// <param name="fullname">檔案全名。</param>
        /// <param name="SplitString">分割字元。</param>
        /// <param name="encoding">檔案編碼。</param>
        /// <param name="dt">資料來源。</param>
        /// <returns>true，寫入成功；false，寫入失敗。</returns>
        public static bool Fileswriter(string fullname, string SplitString, Encoding encoding, DataTable dt)
        {
            try
            {
                // With append false the file is overwritten; each row's values are joined by
                // SplitString, so an empty separator runs them together.
                using (StreamWriter sw = new StreamWriter(fullname, false, encoding))
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        sw.WriteLine(string.Join(SplitString, row.ItemArray));
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// 檔案寫入。
        /// </summary>
        /// <param name="fullname">檔案全名。</param>
        /// <param name="str">檔案寫入內容。</param>
        /// <param name="isCreate">是否建立。</param>
        /// <returns>true，寫入成功；false，寫入失敗。</returns>
        public static bool Fileswriter(string fullname, string str, bool isCreate)
        {
            // The second StreamWriter argument is its append flag, so isCreate true appends and
            // false overwrites. This constructor is outside the try, so a failure to open
            // propagates.
            StreamWriter sw = new StreamWriter(fullname, isCreate, System.Text.Encoding.Default);

            try
            {
                sw.WriteLine(str);
                sw.Close();
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 檔案寫入。
        /// </summary>
        /// <param name="FullName">檔案全名。</param>
        /// <param name="Str">檔案寫入內容。</param>
        /// <param name="IsCreate">是否建立。</param>
        /// <param name="IsClose">動作是否結束。</param>
        /// <returns>true，寫入成功；false，寫入失敗。</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static bool Fileswriter(string FullName, string Str, bool IsCreate, bool IsClose)
        {
            //另一個檔案的寫入尚未結束時，先關閉該檔
            if (ssw != null && sswFullName != FullName)
            {
                // Switching to another file closes the previous writer first, so only one file is
                // held open at a time.
                ssw.Close();
                ssw = null;
            }
            if (ssw == null)
            {
                // IsCreate is the append flag and only matters when a new writer is opened; later
                // calls for the same file keep writing through the open writer.
                ssw = new StreamWriter(FullName, IsCreate, System.Text.Encoding.Default);
                sswFullName = FullName;
            }
            try
            {
                ssw.WriteLine(Str);

                // IsClose ends the run; until then the file stays open and buffered lines may not
                // yet be on disk.
                if (IsClose)
                {
                    ssw.Close();
                    ssw = null;
                }

                return true;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        ///<summary>
        ///將字串反轉
        ///</summary>
        ///<param name="input">傳入字串</param>
        ///<returns>反轉後的字串</returns>
        public static String strReverse(String input)
        {
            // Reverses UTF-16 code units; a null input throws NullReferenceException.
            char[] c = input.ToCharArray();

            //反轉陣列
            Array.Reverse(c);

            //傳回字串
            String output = new string(c);

            return output;
        }

        #region // Read file
        /// <summary>
        /// 讀取TXT檔。
        /// </summary>
        /// <param name="fullname">檔案全名(含副檔名)。</param>
        /// <param name="IsDeleteFile">讀取完成後，是否刪除檔案。</param>
        /// <param name="dt">預先定義DataColumn如果來源欄位有空值則請輸入NULL型別。</param>
        /// <returns>檔案總筆數，若為 -1 則表示檔案無法刪除。</returns>
        public static int ReaderTXTFile(string fullname, bool IsDeleteFile, DataTable dt)
        {
            // Result codes: 0 when the file is missing, 1 after a successful read, otherwise an
            // OleDbException error code. The file is deleted only for a positive result, and a
            // failed delete turns the result into -1.
            int rtn = ReaderTXTFile(fullname, dt);

            if (rtn > 0 && IsDeleteFile == true)
            {
                try
                {
                    System.IO.File.Delete(fullname);
                }
                catch (Exception)
                {
                    rtn = -1;
                }
            }

            return rtn;
        }

        /// <summary>
        /// 讀取TXT檔。
        /// </summary>
        /// <param name="fullname">檔案全名(含副檔名)。</param>
        /// <param name="dt">預先定義DataColumn如果來源欄位有空值則請輸入NULL型別。</param>
        /// <returns>檔案總筆數。</returns>
        public static int ReaderTXTFile(string fullname, DataTable dt)
        {
            int ErrorCode = 0;

            if (System.IO.File.Exists(fullname))
            {
                string strConn = "", strSql = "";
                string filePath = System.IO.Path.GetDirectoryName(fullname);
                string fileName = System.IO.Path.GetFileName(fullname);

                //一般text檔，Delimited:分隔符號形式資料檔案(CSV)
                strConn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + filePath + "\\;Extended Properties=\"text;HDR=Yes;FMT=Delimited\";";

                // Removing ] keeps the file name from closing the bracketed table name early.
                strSql = "select * from [" + fileName.Replace("]", "") + "]";

                ErrorCode = ReaderFile(strConn, strSql, dt);

            }
            else
            {
                // This only clears the local parameter; the caller's table keeps whatever it held.
                dt = null;
            }

            return ErrorCode;
        }

        /// <summary>
        /// 讀取Excel檔。
        /// </summary>
        /// <param name="fullname">檔案全名(含副檔名)。</param>
        /// <param name="SheetName">要讀取的Sheet Name。</param>
        /// <param name="IsDeleteFile">讀取完成後，是否刪除檔案。</param>
        /// <param name="dt">預先定義DataColumn如果來源欄位有空值則請輸入NULL型別。</param>
        /// <returns>檔案總筆數，若為 -1 則表示檔案無法刪除。</returns>
        public static int ReaderExcelFile(string fullname, string SheetName, bool IsDeleteFile, DataTable dt)
        {
            int rtn = ReaderExcelFile(fullname, SheetName, dt);

            if (rtn > 0 && IsDeleteFile == true)
            {
                try
                {
                    System.IO.File.Delete(fullname);
                }
                catch (Exception)
                {
                    rtn = -1;
                }
            }

            return rtn;
        }

        /// <summary>
        /// 讀取Excel檔。
        /// </summary>
        /// <param name="fullname">檔案全名(含副檔名)。</param>
        /// <param name="SheetName">要讀取的Sheet Name。</param>
        /// <param name="dt">預先定義DataColumn如果來源欄位有空值則請輸入NULL型別。</param>
        /// <returns>檔案總筆數。</returns>
        public static int ReaderExcelFile(string fullname, string SheetName, DataTable dt)
        {
            int ErrorCode = 0;

            if (System.IO.File.Exists(fullname))
            {
                string strConn = "", strSql = "";

                //2003以下的Excel版本Provider=Microsoft.Jet.OLEDB.4.0処理
                strConn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + fullname + ";Extended Properties=Excel 8.0;";

                // A worksheet is addressed as its name followed by $; a null name becomes empty.
                strSql = "select * from [" + (SheetName ?? "").Replace("]", "") + "$]";

                ErrorCode = ReaderFile(strConn, strSql, dt);

            }
            else
            {
                dt = null;
            }

            return ErrorCode;
        }

        /// <summary>
        /// Fills dt with the query's rows, adding to any rows already there, and returns 1 on
        /// success or the OleDbException's error code; other exceptions propagate after the finally
        /// block has closed everything.
        /// </summary>
        private static int ReaderFile(string ConnectString, string SQL, DataTable dt)
        {
            OleDbConnection Conn = new OleDbConnection(ConnectString);
            OleDbDataAdapter ad = null;
            int ErrorCode = 1;

            try
            {
                Conn.Open();
                ad = new OleDbDataAdapter(SQL, ConnectString);

                ad.Fill(dt);
            }
            catch (OleDbException ex)
            {
                ErrorCode = ex.ErrorCode;
                dt = null;
            }
            finally
            {
                Conn.Close();
                if (ad != null) ad.Dispose();
                Conn.Dispose();
            }

            return ErrorCode;
        }

        /// <summary>
        /// 取得檔案內容，並指定新產生DataTable欄位名稱。(.txt檔)
        /// </summary>
        /// <param name="fullname">檔案全名。</param>
        /// <param name="columnname">自訂產生的DataTable欄位名稱。</param>
        /// <param name="IsDeleteFile">讀取完成後，是否刪除檔案。</param>
        /// <returns>DataTable。</returns>
        public static DataTable CreStreamReader(string fullname, string columnname, bool IsDeleteFile)
        {
            DataTable dtbConn = CreStreamReader(fullname, columnname);

            // Delete happens only when reading returned a table, and delete errors are ignored.
            if (dtbConn != null && IsDeleteFile)
            {
                try
                {
                    System.IO.File.Delete(fullname);
                }
                catch (Exception)
                {
                }
            }

            return dtbConn;

        }

        /// <summary>
        /// 取得檔案內容，並指定新產生DataTable欄位名稱。
        /// </summary>
        /// <param name="fullname">檔案全名。</param>
        /// <param name="columnname">自訂產生的DataTable欄位名稱。</param>
        /// <returns>DataTable。</returns>
        public static DataTable CreStreamReader(string fullname, string columnname)
        {
            DataTable dtbConn;
            // Reversing, cutting at the first backslash and reversing back keeps the text after
            // the last backslash: C:\logs\a.txt gives a.txt, which names the table.
            string filename = strReverse(fullname);
            filename = strReverse(filename.IndexOf("\\") < 0 ? filename : filename.Substring(0, filename.IndexOf("\\")));

            try
            {
                StreamReader sr = new StreamReader(fullname, System.Text.Encoding.Default);
                dtbConn = new DataTable(filename);
                dtbConn.Columns.Add(columnname);

                // Each line, until Peek reports the end, becomes one row in the single column; an
                // empty file gives a table with no rows.
                while (sr.Peek() >= 0)
                {
                    DataRow row = dtbConn.NewRow();
                    row[0] = sr.ReadLine();
                    dtbConn.Rows.Add(row);
                }
                sr.Close();

                return dtbConn;

            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        #endregion

        #region // Xml
        public static string ChkPath(string path)
        {
            // An empty path throws ArgumentOutOfRangeException, since Substring is asked for
            // position -1.
            if (path.Substring(path.Length - 1, 1) != "\\")
            {
                path = path + "\\";

            }

            return path;
        }
        /// <summary>
        /// 依key搜尋XML檔內容
        /// </summary>
        /// <param name="key">已建立XML檔 Key的內容</param>
        /// <returns>回傳 Key字串內容</returns>
        public static string GetXmlSetstr(string key, ref DataSet ds)
        {
            string Xstr = "";
            // Scans the first table for the first row whose column 0 text equals key and returns
            // its column 1 text; no match gives an empty string.
            for (int v = 0; v < ds.Tables[0].Rows.Count; v++)
            {
                if (ds.Tables[0].Rows[v][0].ToString() == key)
                {
                    Xstr = ds.Tables[0].Rows[v][1].ToString();
                    break;
                }
            }

            return Xstr;
        }
        public static bool CreatePath(string pathname)
        {

            return false;
        }
        public static bool ChkPathIsExist(string path)
        {

            return false;
        }
        /// <summary>
        /// 取得磁碟空間大小
        /// </summary>
        /// <param name="volumename">磁碟代號(ex:C, D, ...)</param>
        /// <returns>FreeSize</returns>
        public static long ChkVolumeSize(string volumename)
        {
            // volumename may be a drive letter such as C; the result is the free bytes available
            // to the current user.
            System.IO.DriveInfo driveInfo = new System.IO.DriveInfo(volumename);
            return driveInfo.AvailableFreeSpace;
        }

        /// <summary>
        /// 檢查路徑是否存在
        /// </summary>
        /// <param name="path">路徑</param>
        public static bool ChkDirectoryIsExist(string path)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(path);
            return dirInfo.Exists;
        }

        /// <summary>
        /// 建立目錄
        /// </summary>
        /// <param name="path">路徑</param>
        public static void CreateDirectory(string path)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(path);
            try
            {
                // Create does nothing if the directory already exists and also creates missing
                // parent directories.
                dirInfo.Create();

            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        public static Array GetDirectoryFilesAmount(string path)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(path);
            // Returns the FileInfo array itself, not a count.
            return dirInfo.GetFiles();
        }

        public static long GetFileSize(string fullname)
        {
            try
            {
                System.IO.FileInfo fileinfo = new System.IO.FileInfo(fullname);
                // Length throws FileNotFoundException for a missing file, which is rethrown.
                return fileinfo.Length;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Returns a code: 1 saved, 2 extension not allowed, 3 an exception, or the text null when
        /// no file was posted. The folder comes from the Upload app setting mapped under the
        /// application root, and the file name is appended directly to it.
        /// </summary>
        public static string Upload(FileUpload myFileUpload, bool IsReName, out string savePath, string[] allowExtensions)
        {
            if (myFileUpload.HasFile)
            {
                try
                {
                    savePath = System.Web.HttpContext.Current.Request.MapPath("~/" + System.Configuration.ConfigurationManager.AppSettings["Upload"].ToString());
                    string filename = System.IO.Path.GetFileName(myFileUpload.FileName);

                    if (IsReName == false)
                    {
                        savePath = savePath + filename;
                    }
                    else
                    {
                        // The new name is day, hour, minute, second and four fraction digits plus
                        // the original extension, as in 151430251234.pdf.
                        savePath = savePath + System.DateTime.Now.ToString("ddHHmmssffff") + System.IO.Path.GetExtension(filename);
                    }


                    bool fileOK = false;
                    // The extension is lower-cased and keeps its dot, so the list needs entries
                    // like .pdf in lower case; a null list throws inside the try and gives code 3.
                    String fileExtension = System.IO.Path.GetExtension(myFileUpload.FileName).ToLower();
                    for (int i = 0; i < allowExtensions.Length; i++)
                    {
                        if (fileExtension == allowExtensions[i])
                        {
                            fileOK = true;
                            break;
                        }
                    }

                    // savePath is already set when code 2 is returned, though nothing was saved.
                    if (fileOK)
                    {
                        myFileUpload.SaveAs(savePath);
                        return "1";
                    }
                    else
                    {
                        return "2";
                    }

                }
                catch (Exception)
                {
                    savePath ="";
                    return "3";
                }
            }
            else
            {
                savePath = "";
                return "null";
            }
        }

        /// <summary>
        /// 上傳檔案
        /// </summary>
        /// <param name="myFileUpload">FileUpload</param>
        /// <param name="FileName">上傳後的檔名(含完整路徑及檔名及副檔名)</param>
        /// <param name="allowExtensions">允許的副檔名</param>
        /// <returns>上傳檔案結果(自訂回傳成功否)</returns>
        public static string Upload(FileUpload myFileUpload, string FileName, string[] allowExtensions)
        {
            string strRtn = "";
            bool fileOK = false;

            if (myFileUpload.HasFile)
            {
                try
                {
                    // A missing target folder is created before the extension check.
                    string filepath = System.IO.Path.GetDirectoryName(FileName);
                    if (System.IO.Directory.Exists(filepath) == false)
                    {
                        System.IO.Directory.CreateDirectory(filepath);
                    }

                    //如果 allowExtensions 有內容，則上傳檔必須符合此副檔名
                    if (allowExtensions != null && allowExtensions.Length > 0)
                    {                        
                        string fileExtension = System.IO.Path.GetExtension(myFileUpload.FileName).ToLower();
                        for (int i = 0; i < allowExtensions.Length; i++)
                        {
                            if (fileExtension == allowExtensions[i])
                            {
                                fileOK = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // With a null or empty extension list, any file type is accepted.
                        fileOK = true;
                    }

                    // Success returns an empty string; any other result is a message for display.
                    if (fileOK)
                    {
                        myFileUpload.SaveAs(FileName);
                        strRtn = string.Empty;
                    }
                    else
                    {
                        strRtn = "上傳的檔案不符合上傳類型";
                    }
                }
                catch (Exception ex)
                {
                    strRtn = ex.Message;
                }
            }
            else
            {
                strRtn = "檔案不存在";
            }

            return strRtn;
        }

        /// <summary>
        /// 上傳檔案
        /// </summary>
        /// <param name="myFileUpload">FileUpload</param>
        /// <param name="FileName">上傳後的檔名(含副檔名)</param>
        /// <returns>上傳檔案結果(自訂回傳成功否)</returns>
        public static string Upload(FileUpload myFileUpload, string FileName)
        {
            // Passes no extension list, so any file type is saved.
            return Upload(myFileUpload, FileName, (string[])null);
        }

        public static string Upload(FileUpload myFileUpload, out string savePath, string[] allowExtensions)
        {
            // Always renames the saved file with a timestamp.
            return Upload(myFileUpload, true, out savePath, allowExtensions);

        }

        #endregion XML
    }
}
