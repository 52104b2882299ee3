/*
 * Writes messages and exceptions to rotating text log files whose folder, size limit and rotation
 * period come from an XML settings file. LogExp checks the LogEnable app setting and hands the
 * entry to Writer, which reloads the settings, checks free disk space, finds the newest file of
 * the same message type, and either appends to it or starts a file with the next serial, or with
 * serial 00 for a new period. File names take the form type_period plus serial .txt, built by
 * GetNewLogFileName and read back by GetCreateDate.
 */
using System;
using System.Data;

using System.Configuration;
using System.IO;
using System.Runtime.CompilerServices;

using PELDERIX.Library.ToolKit;

namespace PELDERIX.Library.ToolKit
{
    public class Log : IDisposable
    {
        /// <summary>
        /// Settings cache shared by all calls; Writer clears and reloads it each time under its
        /// Synchronized lock.
        /// </summary>
        private static DataSet Ds;

        /// <summary>
        /// 紀錄訊息
        /// </summary>
        /// <param name="MsgStr">訊息</param>
        /// <param name="MsgType">檢查用(E=Error, W=Warning)</param>
        public static void LogExp(string MsgStr, string MsgType)
        {
            // A missing LogEnable counts as false; a value other than true or false throws
            // FormatException.
            if (System.Convert.ToBoolean(ConfigurationManager.AppSettings["LogEnable"]))
            {
                Writer(MsgStr, MsgType);
            }
        }

        /// <summary>
        /// 紀錄錯誤訊息
        /// </summary>
        /// <param name="Ex">例外</param>
        /// <param name="MsgType">檢查用(E=Error, W=Warning)</param>
        public static void LogExp(Exception Ex, string MsgType)
        {
            if (System.Convert.ToBoolean(ConfigurationManager.AppSettings["LogEnable"]))
            {
                Writer(Ex, MsgType);
            }
        }

        /// <summary>
        /// 記錄Log訊息
        /// </summary>
        /// <param name="MsgStr">訊息內容</param>
        /// <param name="LogFileName">檔案名稱(包含路徑)</param>
        /// <param name="IsCreate">是否要將原檔案強迫覆蓋(true=強制覆寫;false=是指爲追加)</param>
        /// <param name="IsClose">是否關掉檔案(true == 關閉檔案; false = 等待結束Key值問題)</param>
        public static void LogExp(string MsgStr, string LogFileName,bool IsCreate, bool IsClose)
        {
            // Goes straight to the shared open-writer Fileswriter without checking LogEnable;
            // IsCreate is the append flag.
            Files.Fileswriter(LogFileName, MsgStr, IsCreate, IsClose);
        }
        /// <summary>
        /// 實際寫入記錄log位置
        /// </summary>
        /// <param name="Obj">訊息</param>
        /// <param name="MsgType">檢查用(E=Error, W=Warning)</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private static void Writer(object Obj, string MsgType)
        {
            #region 正常訊息和錯誤訊息

            if (Ds == null)
            {
                Ds = new DataSet();
                // ProFileName names the XML file; the first row of its PELDERIX_Library_Toolkit
                // table supplies the settings read below.
                Ds.ReadXml(ConfigurationManager.AppSettings["ProFileName"].ToString());
            }
            else
            {
                Ds.Clear();
                Ds.ReadXml(ConfigurationManager.AppSettings["ProFileName"].ToString());
            }
            #endregion

            #region 使用[PELDERIX_Library_Toolkit]內容

            string ErrorLogPath = Ds.Tables["PELDERIX_Library_Toolkit"].Rows[0]["ErrorLogPath"].ToString();
            string FileSize = Ds.Tables["PELDERIX_Library_Toolkit"].Rows[0]["FileSize"].ToString();
            string FileResetFeq = Ds.Tables["PELDERIX_Library_Toolkit"].Rows[0]["FileResetFeq"].ToString();
            bool FileAppendOrNot = System.Convert.ToBoolean(Ds.Tables["PELDERIX_Library_Toolkit"].Rows[0]["FileAppendOrNot"]);
            bool FileDelOrNot = System.Convert.ToBoolean(Ds.Tables["PELDERIX_Library_Toolkit"].Rows[0]["FileDelOrNot"]);


            #endregion



            string CreateDate = "";
            string FileName = "";

            // Free space is checked on the drive named by the first character of ErrorLogPath, so
            // the path must start with a drive letter.
            string DriveName = ErrorLogPath.Substring(0, 1);
            string ChgDateSerNum = string.Format("{0:00}",0);
            string LastFileName = ""; //最後建立檔之檔名
            // FileSize is in megabytes: 5 gives 5 × 1024 × 1024 = 5,242,880 bytes, used both as
            // the rotation size and as the free space required.
            long LimitSize = System.Convert.ToInt64(FileSize) * 1024 * 1024; //系統 LogFile 限制截止大小


            string strLog = "";

            //如果來源是字串則直接儲存，否則取Exception的class名稱、Message與StackTrace
            if (Obj.GetType().ToString() == "System.String")
            {
                strLog = (string)Obj + ",　發生時間：" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "";
            }
            else
            {
                // Exceptions are logged as type name, message and stack trace, comma-separated,
                // with single quotes doubled.
                strLog = ((Exception)Obj).GetType().Name.Replace("'", "''") + "," + ((Exception)Obj).Message.Replace("'", "''") + "," + (((Exception)Obj).StackTrace ?? "").Replace("'", "''") + ",　發生時間：" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "";
            }


            // When the drive has less free space than LimitSize, the entry is dropped without
            // notice.
            if (ChkAvailableFreeSpace(DriveName, LimitSize) == true)
            {
                //如沒有此目錄就建立
                if (Files.ChkDirectoryIsExist(ErrorLogPath) == false)
                {
                    // ErrorLogPath is joined to file names without a separator, so it must end
                    // with one; a newly created folder starts with serial 00.
                    Files.CreateDirectory(ErrorLogPath);

                    //檔名
                    FileName = GetNewLogFileName(FileResetFeq, MsgType, ChgDateSerNum);

                    // FileAppendOrNot is the append flag of the three-argument Fileswriter, and
                    // each write opens and closes the file.
                    Files.Fileswriter(ErrorLogPath + FileName, strLog , FileAppendOrNot);
                    Files.Fileswriter(ErrorLogPath + FileName, "<-------------------------------->", FileAppendOrNot);
                }
                else
                {
                    // Only files starting with the message type and an underscore count; sorting
                    // by last write time puts the most recently written one last.
                    Array FileArray = new DirectoryInfo(ErrorLogPath).GetFiles(MsgType + "_*"); //只取同一訊息類別的檔案
                    if (FileArray != null && FileArray.GetLength(0) > 0)
                    {
                        Array.Sort(FileArray, new CompareFileInfo());//將檔案依時間來排序
                        int FileNumIndex = FileArray.GetLength(0);

                        LastFileName = ((FileInfo)FileArray.GetValue(FileNumIndex - 1)).Name; //取得最後建立檔之檔名
                        CreateDate = GetCreateDate(LastFileName, FileResetFeq,out ChgDateSerNum);
                        // The serial is read from the newest file, incremented and padded to two
                        // digits: a D file named E_ plus eight date digits and 05 gives serial 06.
                        ChgDateSerNum = System.Convert.ToString(System.Convert.ToInt16(ChgDateSerNum) + 1);

                        switch (ChgDateSerNum.Length)
                        {
                            case 0:
                                ChgDateSerNum = "00";
                                break;
                            case 1:
                                ChgDateSerNum = "0" + ChgDateSerNum;
                                break;
                        }

                        //檔案命名時，在日期後面加流水號(ex: Dyyyymmdd XX.txt)
                        FileName = GetNewLogFileName(FileResetFeq, MsgType, ChgDateSerNum);


                        // Reading the new name back gives the current period, compared with the
                        // newest file's period.
                        string NewCreateDate = GetCreateDate(FileName, FileResetFeq, out ChgDateSerNum);

                        //日期相同
                        if (NewCreateDate == CreateDate)
                        {
                            //檔案沒超過限制大小
                            if (((FileInfo)FileArray.GetValue(FileNumIndex - 1)).Length < (LimitSize))
                            {
                                // Same period and the newest file is under the limit: append
                                // there.
                                Files.Fileswriter(ErrorLogPath + LastFileName, strLog, FileAppendOrNot);
                                Files.Fileswriter(ErrorLogPath + LastFileName, "<-------------------------------->", FileAppendOrNot);
                            }
                            else //檔案超過限制大小
                            {
                                //開新的檔案
                                Files.Fileswriter(ErrorLogPath + FileName, strLog , FileAppendOrNot);
                                Files.Fileswriter(ErrorLogPath + FileName, "<-------------------------------->", FileAppendOrNot);
                            }
                        }
                        else //日期不同
                        {
                            //開新檔案
                            ChgDateSerNum = "00";

                            // A new period restarts the serial at 00.
                            FileName = GetNewLogFileName(FileResetFeq, MsgType, ChgDateSerNum);
                            Files.Fileswriter(ErrorLogPath + FileName, strLog, FileAppendOrNot);
                            Files.Fileswriter(ErrorLogPath + FileName, "<-------------------------------->", FileAppendOrNot);
                        }
                    }
                    else //沒有任何檔案，先產生檔案
                    {
                        // A folder with no files of this type starts with serial 00.
                        FileName = GetNewLogFileName(FileResetFeq, MsgType, ChgDateSerNum);

                        Files.Fileswriter(ErrorLogPath + FileName, strLog, FileAppendOrNot);
                        Files.Fileswriter(ErrorLogPath + FileName, "<-------------------------------->", FileAppendOrNot);
                    }
                }
            }
        }

        private static bool ChkAvailableFreeSpace(string drivename, long freespace)
        {
            // True when the drive's free space is at least freespace bytes.
            if (Files.ChkVolumeSize(drivename) < freespace)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Reads the period and serial after the first underscore, so MsgType must not contain one.
        /// D takes 8 date digits, M 6 and Y 4, each followed by a 2-digit serial; any other type
        /// gives an empty date and serial 00.
        /// </summary>
        private static string GetCreateDate(string FileName,string ChangeType, out string SerNum)
        {
            string f_Date = "";
            SerNum = "00";
            switch (ChangeType)
            {
                case "D":
                    f_Date = FileName.Substring(FileName.IndexOf("_") + 1, 8);
                    SerNum = FileName.Substring(FileName.IndexOf("_") + 1, 10);
                    break;
                case "M":
                    f_Date = FileName.Substring(FileName.IndexOf("_") + 1, 6);
                    SerNum = FileName.Substring(FileName.IndexOf("_") + 1, 8);
                    break;
                case "Y":
                    f_Date = FileName.Substring(FileName.IndexOf("_") + 1, 4);
                    SerNum = FileName.Substring(FileName.IndexOf("_") + 1, 6);
                    break;
            }
            SerNum = SerNum.Substring(SerNum.Length - 2);

            return f_Date;
        }

        private static string GetNewLogFileName(string ChangeType, string MsgType,string SerNum)
        {
            string rtFN = "";
            switch (ChangeType)
            {
                case "D":
                    // Names use the current time, such as E_ plus yyyyMMdd plus 03 plus .txt for
                    // type E, rotation D and serial 03; an empty or unknown rotation type gives an
                    // empty name.
                    rtFN = MsgType + "_" + DateTime.Now.ToString("yyyyMMdd") + SerNum + ".txt";
                    break;
                case "M":
                    rtFN = MsgType + "_" + DateTime.Now.ToString("yyyyMM") + SerNum + ".txt";
                    break;
                case "Y":
                    rtFN = MsgType + "_" + DateTime.Now.ToString("yyyy") + SerNum + ".txt";
                    break;
                case "":  //set end use same file name
                    rtFN = "";
                    break;
            }
            return rtFN;
        }

        #region IDisposable 成員

        public void Dispose()
        {
        }

        #endregion
    }
}
