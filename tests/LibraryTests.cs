/*
 * Checks the PELDERIX library helpers one xUnit fact at a time: date conversion between Gregorian
 * dates and three-digit-year dates, encryption with an encoded key file, spreading one column of
 * rows across side-by-side columns, text and Excel file input and output, daily log files,
 * DataAccessBase statements and transactions, and BZip2 decompression. Each fact builds its own
 * input, calls one library entry point and compares the result. The database facts share
 * NewDatabase, which creates the table through the Sqlite provider and then reopens the same file
 * under an OleDb connection string. Parameters for those facts come from P.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using PELDERIX.Library.DataAccess;
using PELDERIX.Library.ToolKit;
using PELDERIX.Library.ZipUtils;
using Xunit;

namespace PAY.Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// Combines the fixture name with a Data folder beside the test assembly, so the path does
        /// not depend on Environment.CurrentDirectory, which the log fact changes.
        /// </summary>
        private static string Data(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name);
        }

        private static DbParameter P(string name, object value)
        {
            DbParameter parameter = DbProviderFactories.GetFactory("Mono.Data.Sqlite").CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;
            return parameter;
        }

        [Fact]
        public void DataConvert_RocDayBothWaysAndMonthEnd()
        {
            // The year is the Gregorian year minus 1911, padded to three digits. For example, 2026
            // gives 115, so 13 December 2026 formats as "1151213", and 1999 below gives "088".
            Assert.Equal("1151213", DataConvert.ConvertDateE2C(new DateTime(2026, 12, 13), "yyyMMdd"));
            Assert.Equal("20261213", DataConvert.ConvertDateC2E("115/12/13", "yyyyMMdd"));
            // A literal "31" in the day slot yields the last day of that month. February 2026 ends
            // on the 28th, giving "1150228", while leap year 2024 gives "1130229" for any February
            // day.
            Assert.Equal("1150228", DataConvert.ConvertDateE2C(new DateTime(2026, 2, 5), "yyyMM31"));
            Assert.Equal("1130229", DataConvert.ConvertDateE2C(new DateTime(2024, 2, 29), "yyyMMdd"));
            Assert.Equal("1130229", DataConvert.ConvertDateE2C(new DateTime(2024, 2, 5), "yyyMM31"));
            Assert.Equal("0881231", DataConvert.ConvertDateE2C(new DateTime(1999, 12, 31), "yyyMMdd"));
            // a year-month takes no day from today (which February lacks on the 29th to 31st)
            Assert.Equal("202602", DataConvert.ConvertDateC2E("11502", "yyyyMMdd"));
        }

        /// <summary>
        /// Base64 of the UTF-8 bytes. It is used both to build the encoded key file and to state
        /// the expected return values.
        /// </summary>
        private static string B64(string text)
        {
            return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text));
        }

        [Fact]
        public void EnDecrypt_RoundTripWithEncodedKeyFile()
        {
            // a value between a leading and a trailing salt, read through a path into the parent folder
            string folder = Ui.NewFolder();
            // The key file is Base64 of an XML document. Its secret element holds Base64 of lead +
            // value + trail, and the lead and trail are stored Base64-encoded in their own
            // elements, so GetValue must decode all three and strip both salts.
            File.WriteAllText(Path.Combine(folder, "salted.key"), B64("<K><secret>" + B64("LEADsecretTRAIL") + "</secret><lead>" + B64("LEAD") + "</lead><trail>" + B64("TRAIL") + "</trail></K>"));
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            // The "sub" folder is created first so the path that steps into it and back out with
            // ".." resolves to salted.key.
            EncodedXML salted = new EncodedXML(Path.Combine(folder, "sub", "..", "salted.key"));
            // The omitted flag behaves like true: the stripped value comes back Base64-encoded.
            // Passing false returns the plain text.
            Assert.Equal(B64("secret"), salted.GetValue("secret", "lead", "trail"));
            Assert.Equal("secret", salted.GetValue("secret", "lead", "trail", false));
            Assert.Equal(B64("secret"), salted.GetValue("secret", "lead", "trail", true));

            // Test.key from the Data folder must yield a key of length 8 when GetKey is asked for
            // it undecoded.
            EncodedXML key = new EncodedXML(Data("Test.key"));
            Assert.Equal(8, key.GetKey(false).Length);
            // The round trip uses mixed Chinese and ASCII text. The ciphertext must differ from
            // the input and must decrypt back exactly.
            string secret = EnDecrypt.Encrypt("密碼 abc123");
            Assert.NotEqual("密碼 abc123", secret);
            Assert.Equal("密碼 abc123", EnDecrypt.Decrypt(secret));
        }

        [Fact]
        public void ExDataTable_FillsColumnsThenNextPage()
        {
            DataTable source = new DataTable();
            source.Columns.Add("NO", typeof(int));
            for (int i = 1; i <= 5; i++) source.Rows.Add(i);

            // Tracing 5 rows with the arguments 2, 2: rows 1–2 fill NO, rows 3–4 fill a second
            // column named NO1, and row 5 begins a third output row. That row's unfilled second
            // column holds DBNull.
            DataTable result = ExDataTable.ConvertDataTable(source, 2, 2);
            Assert.Equal(new[] { "NO", "NO1" }, result.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new object[] { 1, 3 }, result.Rows[0].ItemArray);
            Assert.Equal(new object[] { 2, 4 }, result.Rows[1].ItemArray);
            Assert.Equal(new object[] { 5, DBNull.Value }, result.Rows[2].ItemArray);
        }

        [Fact]
        public void Files_WriteRowsThenReadLines()
        {
            DataTable rows = new DataTable();
            rows.Columns.Add("CUSTNO");
            rows.Columns.Add("AMOUNT", typeof(int));
            rows.Rows.Add("C001", 1500);
            rows.Rows.Add("C002", 2000);
            // the library takes Windows paths; MONO_IOMAP maps them here
            string file = Ui.NewFolder() + "\\rows.txt";

            // With a separator, each row's fields are joined into one line, for example
            // "C001,1500". Filesreader then puts each whole line into a single column named by its
            // second argument.
            Assert.True(Files.Fileswriter(file, ",", rows));
            DataTable read = Files.Filesreader(file, "LINE");
            Assert.Equal(new[] { "C001,1500", "C002,2000" }, read.Rows.Cast<DataRow>().Select(r => r["LINE"]));

            // the kept-open writer follows the file each line is meant for
            string first = Ui.NewFolder() + "\\first.txt", second = Ui.NewFolder() + "\\second.txt";
            // The middle call writes to second between two writes to first. If a writer were kept
            // from an earlier call regardless of path, "a2" would land in second and these
            // assertions would fail.
            Files.Fileswriter(first, "a1", false, false);
            Files.Fileswriter(second, "b1", false, true);
            Files.Fileswriter(first, "a2", true, true);
            Assert.Equal(new[] { "a1", "a2" }, File.ReadAllLines(first));
            Assert.Equal(new[] { "b1" }, File.ReadAllLines(second));
        }

        [Fact]
        public void Log_TwoMessagesOfADayInOneFile()
        {
            // The folder is removed so that Single below only sees files written by this fact. Log
            // writes under /tmp/PELDERIXLog.
            if (Directory.Exists("/tmp/PELDERIXLog")) Directory.Delete("/tmp/PELDERIXLog", true);
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;

            Log.LogExp("first message", "E");
            Log.LogExp("second message", "E");
            string file = Directory.GetFiles("/tmp/PELDERIXLog").Single();
            // The name is the level letter, "_", today's yyyyMMdd and "00". Both E messages of the
            // day must share this one file.
            Assert.Equal("E_" + DateTime.Now.ToString("yyyyMMdd") + "00.txt", Path.GetFileName(file));
            string text = File.ReadAllText(file);
            Assert.True(text.IndexOf("first message") < text.IndexOf("second message"));
            // The entry carries a timestamp right after the five-character label. Taking 19
            // characters gives "yyyy/MM/dd HH:mm:ss", which must fall within five minutes of now.
            DateTime logged = DateTime.ParseExact(text.Substring(text.IndexOf("發生時間：") + 5, 19), "yyyy/MM/dd HH:mm:ss", null);
            Assert.True(Math.Abs((DateTime.Now - logged).TotalMinutes) < 5);

            // a warning gets its own file, and messages logged at once all arrive
            Log.LogExp("a warning", "W");
            // Forty LogExp calls run concurrently on the same E file. Each message must appear
            // followed by a comma, which also keeps "parallel 1" from matching inside "parallel
            // 10".
            System.Threading.Tasks.Parallel.For(0, 40, i => Log.LogExp("parallel " + i, "E"));
            // Text up to the first comma of the W file is the message itself, so a warning entry
            // begins with its message.
            Assert.Equal("a warning", File.ReadAllText(Path.Combine("/tmp/PELDERIXLog", "W_" + DateTime.Now.ToString("yyyyMMdd") + "00.txt")).Split(',')[0]);
            text = File.ReadAllText(file);
            Assert.DoesNotContain("a warning", text);
            Assert.All(Enumerable.Range(0, 40), i => Assert.Contains("parallel " + i + ",", text));
        }

        [Fact]
        public void ReaderTXTFile_DelimitedWithHeader()
        {
            string file = Path.Combine(Ui.NewFolder(), "rows.csv");
            File.WriteAllLines(file, new[] { "CUSTNO,AMOUNT", "C001,1500", "C002,2000" });
            DataTable rows = new DataTable();

            // Return value 1 means success. The first line becomes the column names and later
            // lines become string rows, so the amount reads back as "2000", not a number.
            Assert.Equal(1, Files.ReaderTXTFile(file, rows));
            Assert.Equal(new[] { "CUSTNO", "AMOUNT" }, rows.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new object[] { "C002", "2000" }, rows.Rows[1].ItemArray);
        }

        [Fact]
        public void ReaderExcelFile_SheetRowsOrErrorCodeForMissingSheet()
        {
            HSSFWorkbook workbook = new HSSFWorkbook();
            NPOI.SS.UserModel.ISheet sheet = workbook.CreateSheet("Data");
            sheet.CreateRow(0).CreateCell(0).SetCellValue("NAME");
            sheet.GetRow(0).CreateCell(1).SetCellValue("AMOUNT");
            sheet.CreateRow(1).CreateCell(0).SetCellValue("王小明");
            sheet.GetRow(1).CreateCell(1).SetCellValue(1500);
            string file = Path.Combine(Ui.NewFolder(), "book.xls");
            using (FileStream stream = File.Create(file)) workbook.Write(stream);

            DataTable rows = new DataTable();
            // The header row becomes the column names, not a data row. The numeric cell set from
            // 1500 comes back as the double 1500.0, while the text cell stays a string.
            Assert.Equal(1, Files.ReaderExcelFile(file, "Data", rows));
            Assert.Equal(new object[] { "王小明", 1500.0 }, rows.Rows.Cast<DataRow>().Single().ItemArray);
            // a sheet that cannot be read gives the negative error code and keeps the file
            Assert.Equal(unchecked((int)0x80004005), Files.ReaderExcelFile(file, "Nope", true, new DataTable()));
            Assert.True(File.Exists(file));
        }

        /// <summary>
        /// Creates ITEM through the Sqlite provider in a file named TEST.MDB. It then returns a
        /// second DataAccessBase for the same path under the OleDb Jet connection string, and the
        /// caller gets that path through the out parameter.
        /// </summary>
        private static DataAccessBase NewDatabase(out string file)
        {
            file = Path.Combine(Ui.NewFolder(), "TEST.MDB");
            new DataAccessBase("Mono.Data.Sqlite", "Data Source=" + file).RunSQL("CREATE TABLE ITEM (ITEM VARCHAR(4), ITNAME VARCHAR(20))");
            return new DataAccessBase("System.Data.OleDb", "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + file);
        }

        [Fact]
        public void DataAccessBase_UnitCommitsItsStatementsTogether()
        {
            string file;
            DataAccessBase db = NewDatabase(out file);
            db.RunSQL("INSERT INTO ITEM VALUES ('A001', '舊名')");

            // Calls passing false add statements to an open unit, and the call passing true ends
            // it. The delete and the re-insert of A001 must commit together, leaving one row with
            // the new name and an empty ErrorMsg.
            db.Transaction("DELETE FROM [ITEM] WHERE [ITEM]=@ITEM", new[] { P("@ITEM", "A001") }, false, "");
            db.Transaction("INSERT INTO [ITEM] (ITEM, ITNAME) VALUES (@ITEM, @ITNAME)", new[] { P("@ITEM", "A001"), P("@ITNAME", "新名") }, true, "");
            Assert.Equal("", db.ErrorMsg);
            // The second argument names the returned DataTable.
            DataTable items = db.RunSQL("SELECT * FROM [ITEM]", "RptTable1", "");
            Assert.Equal("RptTable1", items.TableName);
            Assert.Equal(new object[] { "A001", "新名" }, items.Rows.Cast<DataRow>().Single().ItemArray);
        }

        [Fact]
        public void DataAccessBase_FailedUnitRollsBackAndKeepsItsMessage()
        {
            string file;
            DataAccessBase db = NewDatabase(out file);
            db.Transaction("INSERT INTO [ITEM] VALUES ('B001', 'b')", null, false, "");
            // NOTABLE does not exist, so this statement fails inside the unit. The closing call
            // must then undo B001 as well, store nothing for C001, and keep the error text in
            // ErrorMsg.
            db.Transaction("INSERT INTO [NOTABLE] VALUES ('x')", null, false, "");
            db.Transaction("INSERT INTO [ITEM] VALUES ('C001', 'c')", null, true, "");
            Assert.NotEqual("", db.ErrorMsg);
            Assert.Empty(db.RunSQL("SELECT * FROM [ITEM]", "T", "").Rows);

            // A new unit starts clean: ErrorMsg is reset to empty and the single insert commits.
            db.Transaction("INSERT INTO [ITEM] VALUES ('D001', 'd')", null, true, "");
            Assert.Equal("", db.ErrorMsg);
            Assert.Single(db.RunSQL("SELECT * FROM [ITEM]", "T", "").Rows);
        }

        [Fact]
        public void DataAccessBase_ScalarNullWhenNoRowAndRunSqlThrows()
        {
            string file;
            DataAccessBase db = NewDatabase(out file);
            object value;
            // This overload returns a scalar through the out parameter. No row matches Z999, so
            // the value is null.
            db.RunSQL("SELECT ITNAME FROM [ITEM] WHERE [ITEM]=@ITEM", "", new[] { P("@ITEM", "Z999") }, out value);
            Assert.Null(value);
            // Transaction reports failures through ErrorMsg, but the single-argument RunSQL is
            // expected to throw when the statement fails, here for an index that was never
            // created.
            Assert.ThrowsAny<Exception>(() => db.RunSQL("DROP INDEX NOINDEX ON [ITEM]"));
        }

        [Fact]
        public void ZipClass_DecompressesBZip2Backup()
        {
            string folder = Ui.NewFolder();
            // Produces 5000 bytes of i*7 truncated to a byte. For example, i = 40 gives 280,
            // stored as 24, so the content varies instead of repeating one value.
            byte[] original = Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray();
            using (MemoryStream source = new MemoryStream(original))
            using (FileStream target = File.Create(Path.Combine(folder, "backup.bz")))
                ICSharpCode.SharpZipLib.BZip2.BZip2.Compress(source, target, true, 9);

            // The target path comes first and the compressed source second. The restored bytes
            // must equal the original exactly.
            new ZipClass().DecompressFile(Path.Combine(folder, "restored"), Path.Combine(folder, "backup.bz"));
            Assert.Equal(original, File.ReadAllBytes(Path.Combine(folder, "restored")));
        }
    }
}
