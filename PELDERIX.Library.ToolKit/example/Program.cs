/*
 * Exercises the toolkit from seven command-line arguments. It converts a date to yyyMMdd form and
 * back, and encrypts and decrypts text after loading a key file. It reads a CSV file into a table,
 * reshapes it into two columns, then writes the result and reads it back. Finally it reads an
 * Excel sheet and logs a message.
 */
using System;
using System.Data;
using PELDERIX.Library.ToolKit;

namespace PELDERIX.Library.Example
{
    /// <summary>
    /// 範例：日期、加解密、讀取文字檔與 Excel 檔、DataTable 扭曲、檔案寫入讀取、記錄訊息
    /// 用法：Example 日期(yyyy-MM-dd) 文字 金鑰檔 文字檔(.csv) Excel檔(.xls) 工作表 訊息
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            // Returns 1 with the usage line when fewer than seven arguments are given; any extra
            // arguments are ignored.
            if (args.Length < 7)
            {
                Console.WriteLine("用法：Example 日期(yyyy-MM-dd) 文字 金鑰檔 文字檔(.csv) Excel檔(.xls) 工作表 訊息");
                return 1;
            }

            string rocDate = DataConvert.ConvertDateE2C(DateTime.Parse(args[0]), "yyyMMdd");
            Console.WriteLine("民國日期：" + rocDate + "，西元：" + DataConvert.ConvertDateC2E(rocDate, "yyyyMMdd"));

            // The instance is discarded; it is only constructed from the key file before EnDecrypt
            // is called.
            new EncodedXML(args[2]);
            string secret = EnDecrypt.Encrypt(args[1]);
            Console.WriteLine("加密：" + secret + "，解密：" + EnDecrypt.Decrypt(secret));

            DataTable rows = new DataTable();
            Files.ReaderTXTFile(System.IO.Path.GetFullPath(args[3]), rows);
            Console.WriteLine("文字檔：" + rows.Rows.Count + " 筆");
            // The third argument is half the row count rounded up: 5 rows give 3, and 4 give 2.
            DataTable pages = ExDataTable.ConvertDataTable(rows, 2, (rows.Rows.Count + 1) / 2);
            // The path is relative to the current working directory, not the program folder. The
            // file is then reread and the loop prints each row's LINE value.
            Files.Fileswriter(".\\reshaped.txt", ",", pages);
            foreach (DataRow line in Files.Filesreader(".\\reshaped.txt", "LINE").Rows)
                Console.WriteLine("  " + line["LINE"]);

            DataTable sheet = new DataTable();
            Files.ReaderExcelFile(args[4], args[5], sheet);
            Console.WriteLine("Excel：" + sheet.Rows.Count + " 筆");
            foreach (DataRow row in sheet.Rows)
                Console.WriteLine("  " + string.Join(",", row.ItemArray));

            Log.LogExp(args[6], "I");
            Console.WriteLine("已記錄訊息");
            return 0;
        }
    }
}
