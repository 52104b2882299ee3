/*
 * Drives the payment program's screens end to end from its main PAY002 window. Each fact starts
 * the program, opens a child form through its menu item name, sets controls and clicks buttons by
 * name, then checks the last message shown, the database rows and any files written. Dialog
 * answers are enqueued before the click that raises them. Handlers for forms the program opens on
 * its own, such as report previews and the company screen, are registered before the action that
 * opens them. Seed gives several facts shared customers, an item and entries for pay date 1151210.
 * The other helpers read and rewrite NPOI sheets for export and import round trips, and build
 * returned media lines and old-layout backups for the restore screen.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using PELDERIX.Library.DataAccess;
using Xunit;

namespace PAY.Tests
{
    public class PayJobTests
    {
        [Fact]
        public void Pay103_AddOverwriteRenameDelete()
        {
            PAY002 main = Ui.Start();
            PAY103 form = Ui.Open<PAY103>(main, "mnuPAY103");

            // Saving with both fields empty must report both missing fields in one message, joined
            // by "\n".
            Ui.Click(form, "btnSave");
            Assert.Equal("付款項目代號不可為空白\n付款項目名稱不可為空白", Ui.Messages.Last());

            Ui.Set(form, "txtItem_N", "A001");
            Ui.Set(form, "txtItName_N", "薪資");
            Ui.Click(form, "btnSave");
            Assert.Equal("存檔成功", Ui.Messages.Last());
            Ui.Set(form, "txtItem_N", "B002");
            Ui.Set(form, "txtItName_N", "獎金");
            Ui.Click(form, "btnSave");
            // A001 already exists, so saving it again raises a confirmation. The queued OK lets
            // the save overwrite the name, and the list shows "code name" entries in code order.
            Ui.Answers.Enqueue(DialogResult.OK);
            Ui.Set(form, "txtItem_N", "A001");
            Ui.Set(form, "txtItName_N", "月薪");
            Ui.Click(form, "btnSave");
            Assert.Equal(new[] { "A001 月薪", "B002 獎金" }, Ui.Find<ComboBox>(form, "cmbItem_M").Items.Cast<string>());

            // Tab 1 holds the _M controls. Choosing the second entry loads its name into
            // txtItName_M, and the same btnSave stores the changed name.
            Ui.Find<TabControl>(form, "tabControl1").SelectedIndex = 1;
            Ui.Find<ComboBox>(form, "cmbItem_M").SelectedIndex = 1;
            Assert.Equal("獎金", Ui.Find<TextBox>(form, "txtItName_M").Text);
            Ui.Set(form, "txtItName_M", "年終獎金");
            Ui.Click(form, "btnSave");

            // Tab 2 holds the _D controls. Deleting A001 must leave only B002, under its changed
            // name, both in the list and in the DataTable bound to dg1.
            Ui.Find<TabControl>(form, "tabControl1").SelectedIndex = 2;
            Ui.Find<ComboBox>(form, "cmbItem_D").SelectedIndex = 0;
            Ui.Click(form, "btnSave");
            Assert.Equal("刪除成功", Ui.Messages.Last());
            Assert.Equal(new[] { "B002 年終獎金" }, Ui.Find<ComboBox>(form, "cmbItem_D").Items.Cast<string>());
            DataTable grid = (DataTable)Ui.Find<DataGridView>(form, "dg1").DataSource;
            Assert.Equal("年終獎金", grid.Rows.Cast<DataRow>().Single()["ITNAME"]);
            main.Close();
        }
    

        private static ISheet Sheet(string file, string name)
        {
            // HSSFWorkbook reads the whole stream in its constructor, so the sheet stays usable
            // after the using block closes the file.
            using (FileStream stream = File.OpenRead(file)) return new HSSFWorkbook(stream).GetSheet(name);
        }

        private static string Cell(ISheet sheet, int row, int column)
        {
            // DataFormatter returns the cell's displayed text, so numbers read back as, for
            // example, "1500".
            return new DataFormatter().FormatCellValue(sheet.GetRow(row).GetCell(column));
        }

        /// <summary>
        /// Appends a row after the last used one. Every value is written as a string cell,
        /// including amounts and account numbers.
        /// </summary>
        private static void AddRow(ISheet sheet, params string[] values)
        {
            IRow row = sheet.CreateRow(sheet.LastRowNum + 1);
            for (int c = 0; c < values.Length; c++) row.CreateCell(c).SetCellValue(values[c]);
        }

        private static void Save(ISheet sheet, string file)
        {
            // Writes the whole workbook that owns the sheet, replacing any existing file.
            using (FileStream stream = File.Create(file)) sheet.Workbook.Write(stream);
        }

        /// <summary>
        /// The facts treat an enabled timer1 as an import still running. Waiting until it stops
        /// means the summary message and the stored rows are final before any assertion.
        /// </summary>
        private static void RunImport(Form form)
        {
            Ui.Click(form, "btnSave");
            Ui.WaitFor(() => !Ui.Field<Timer>(form, "timer1").Enabled);
        }

        [Fact]
        public void Pay501_ExportThenImportWithAccountChecks()
        {
            PAY002 main = Ui.Start();
            Ui.Sql("INSERT INTO CUSTOMER VALUES ('C001', '王小明', 'A123456789', 'P', '', '0001236', '1234569', '02-1234', '台北市', '11512', 0)");
            PAY501 form = Ui.Open<PAY501>(main, "mnuPAY501");
            string folder = Ui.NewFolder();

            Ui.Find<RadioButton>(form, "rbOutput").Checked = true;
            Ui.Set(form, "txtFileNameO", folder);
            Ui.Click(form, "btnSave");
            // The export file name is CUSTOMER_ plus today's date from
            // GetSystemDateTime(ChineseDate), plus ".xls".
            string export = Path.Combine(folder, "CUSTOMER_" + Library.PAY_LIB.GetSystemDateTime(Library.SystemDateTimeType.ChineseDate) + ".xls");
            ISheet sheet = Sheet(export, "CustomerData");
            // Data begins at sheet row 2. Compared with the inserted row, the telephone moves
            // ahead of the account office and number, and the delete mark 0 is written as "N".
            Assert.Equal(new[] { "C001", "王小明", "A123456789", "P", "", "02-1234", "0001236", "1234569", "台北市", "11512", "N" },
                Enumerable.Range(0, 11).Select(c => Cell(sheet, 2, c).Trim()));

            // Each appended row targets one outcome. C002 should succeed, with "1234567-8" stored
            // as 12345678 and "Y" as a set delete mark. The second C001 repeats a customer number.
            // C003's giro number fails the check. C004 pays by passbook without account fields.
            AddRow(sheet, "C002", "李小華", "B223456789", "G", "1234567-8", "", "", "", "", "11601", "Y");
            AddRow(sheet, "C001", "重複", "", "G", "12345678", "", "", "", "", "", "N");
            AddRow(sheet, "C003", "錯誤", "", "G", "12345670", "", "", "", "", "", "N");
            AddRow(sheet, "C004", "無帳號", "", "P", "", "", "0001236", "", "", "", "N");
            string import = Path.Combine(folder, "import.xls");
            Save(sheet, import);

            Ui.Find<RadioButton>(form, "rbInput").Checked = true;
            Ui.Set(form, "txtFileNameI", import);
            Ui.Answers.Enqueue(DialogResult.Yes);
            RunImport(form);

            string summary = Ui.Messages.Last();
            // The two successes are the exported C001 row and C002. The stored C001 keeps its
            // first row's values, so the duplicate row changed nothing.
            Assert.Contains("成功：2 筆", summary);
            Assert.Contains("客戶編號重複：1 筆\r\nC001", summary);
            Assert.Contains("劃撥帳號檢核錯誤的客戶編號：1 筆\r\nC003", summary);
            Assert.Contains("付款別為存簿但立帳局號或存簿帳號為空白的客戶編號：1 筆\r\nC004", summary);
            DataTable stored = Ui.Query("SELECT CUSTNO, GIRONO, [TIME], DELMARK FROM CUSTOMER ORDER BY CUSTNO");
            Assert.Equal(new object[] { "C001", "", "11512", false }, stored.Rows[0].ItemArray);
            Assert.Equal(new object[] { "C002", "12345678", "11601", true }, stored.Rows[1].ItemArray);
            main.Close();
        }
    

        /// <summary>Four customers (C003 deleted), item A001 and the entries of pay date 1151210.</summary>
        private static void Seed()
        {
            Ui.Sql("INSERT INTO CUSTOMER VALUES ('C001', '王小明', 'A123456789', 'P', '', '0001236', '1234569', '', '台北市', '11512', 0)");
            Ui.Sql("INSERT INTO CUSTOMER VALUES ('C002', '李小華', 'B223456789', 'G', '12345678', '', '', '', '', '11601', 0)");
            Ui.Sql("INSERT INTO CUSTOMER VALUES ('C003', '陳大文', 'C123456789', 'P', '', '0001236', '7654321', '', '', '11506', 1)");
            Ui.Sql("INSERT INTO CUSTOMER VALUES ('C004', '林美玲', 'D223456789', 'G', '87654321', '', '', '', '', '11512', 0)");
            Ui.Sql("INSERT INTO ITEM VALUES ('A001', '薪資')");
            // C003 is marked deleted in both tables, and C004's entry has amount 0. Later facts
            // expect both to be handled apart from the others. A passbook account is the office
            // number followed by the account number, 0001236 + 1234569.
            Ui.Sql("INSERT INTO RECEIPT (RECIDAY, ITEM, CUSTNO, CUSTNAME, IDNO, RECIMNTH, [CASE], ACCTNO, AMOUNT, DELMARK) VALUES " +
                "('1151210', 'A001', 'C001', '王小明', 'A123456789', '11512', 'P', '00012361234569', 1500, 0), " +
                "('1151210', 'A001', 'C002', '李小華', 'B223456789', '11512', 'G', '12345678', 2000, 0), " +
                "('1151210', 'A001', 'C003', '陳大文', 'C123456789', '11512', 'P', '00012367654321', 900, 1), " +
                "('1151210', 'A001', 'C004', '林美玲', 'D223456789', '11512', 'G', '87654321', 0, 0)");
        }

        [Fact]
        public void Pay202_ExportEntriesAndTemplateThenImport()
        {
            PAY002 main = Ui.Start();
            Seed();
            PAY202 form = Ui.Open<PAY202>(main, "mnuPAY202");
            string folder = Ui.NewFolder();
            string today = Library.PAY_LIB.GetSystemDateTime(Library.SystemDateTimeType.ChineseDate);
            string export = Path.Combine(folder, "RECEIPT_" + today + ".xls");

            Ui.Find<RadioButton>(form, "rbOutput").Checked = true;
            Ui.Set(form, "cmbReciDay", "1151210");
            Ui.Set(form, "cmbItem", "A001 薪資");
            Ui.Set(form, "txtFileNameO", folder);
            Ui.Click(form, "btnSave");
            ISheet sheet = Sheet(export, "ReceiptData");
            // Row 1 shows the header values in display form: pay date 1151210 as "115/12/10", the
            // item name, and month 11512 as "115/12". Entries start at row 3 with the "N" mark,
            // and case P is shown by its name.
            Assert.Equal(new[] { "115/12/10", "薪資", "115/12" }, new[] { Cell(sheet, 1, 1), Cell(sheet, 1, 3), Cell(sheet, 1, 5) });
            Assert.Equal(new[] { "N", "C001", "王小明", "存簿", "00012361234569", "1500" }, Enumerable.Range(0, 6).Select(c => Cell(sheet, 3, c)));
            // Row 6 is the last, so rows 3 to 6 hold four entries, including deleted C003. On
            // import, C003 counts as an unknown customer.
            Assert.Equal(6, sheet.LastRowNum);

            // Only C001 stays valid, with its amount raised to 1800. C002's account no longer
            // matches its customer record, C004's amount "1,500" contains a comma, and the
            // appended C999 is not a customer.
            sheet.GetRow(3).GetCell(5).SetCellValue("1800");
            sheet.GetRow(4).GetCell(4).SetCellValue("99999999");
            sheet.GetRow(6).GetCell(5).SetCellValue("1,500");
            AddRow(sheet, "N", "C999", "無此人", "劃撥", "11111111", "100");
            string import = Path.Combine(folder, "import.xls");
            Save(sheet, import);

            // With the pay date cleared, saving again targets the same file name. The queued OK
            // answers the file-exists prompt, and the file is rewritten with the item but only the
            // three active customers C001, C002 and C004.
            Ui.Set(form, "cmbReciDay", "");
            Ui.Answers.Enqueue(DialogResult.OK);
            Ui.Click(form, "btnSave");
            Assert.Equal(Library.MessageBySystem.FileExist, Ui.Messages[Ui.Messages.Count - 2]);
            sheet = Sheet(export, "ReceiptData");
            Assert.Equal("薪資", Cell(sheet, 1, 3));
            Assert.Equal(new[] { "C001", "C002", "C004" }, Enumerable.Range(3, 3).Select(r => Cell(sheet, r, 1)));
            Assert.Equal(5, sheet.LastRowNum);

            Ui.Find<RadioButton>(form, "rbInput").Checked = true;
            Ui.Set(form, "txtFileNameI", import);
            // The import date must not be before today, as the refusal fact below shows. The
            // string answer "11512" becomes the stored RECIMNTH.
            Ui.Find<MonthCalendar>(form, "monthCalendar").SetDate(DateTime.Today);
            Ui.Answers.Enqueue(DialogResult.OK);
            Ui.Answers.Enqueue("11512");
            RunImport(form);

            string summary = Ui.Messages.Last();
            Assert.Contains("成功：1 筆", summary);
            Assert.Contains("無此客戶編號：2 筆\r\nC003、C999", summary);
            Assert.Contains("客戶姓名或付款帳號與客戶基本資料不同的客戶編號：1 筆\r\nC002", summary);
            Assert.Contains("委託代付金額(最大9碼)有錯誤的客戶編號：1 筆\r\nC004", summary);
            // Rows are stored under today's date, not the sheet's 1151210. Only C001 is stored:
            // its IDNO, which the sheet lacks, is filled in, case "存簿" is saved as "P", and the
            // edited amount reads back as the long 1800.
            DataTable stored = Ui.Query("SELECT CUSTNO, IDNO, RECIMNTH, [CASE], ACCTNO, AMOUNT, DELMARK FROM RECEIPT WHERE RECIDAY='" + today + "'");
            Assert.Equal(new object[] { "C001", "A123456789", "11512", "P", "00012361234569", 1800L, false }, stored.Rows.Cast<DataRow>().Single().ItemArray);
            main.Close();
        }
    

        [Fact]
        public void Pay204_MediaFileAfterCompanyIdThenTotalCheck()
        {
            PAY002 main = Ui.Start();
            Seed();
            // a second case code other than 'P' belongs to the same giro type 'J'
            Ui.Sql("INSERT INTO RECEIPT (RECIDAY, ITEM, CUSTNO, CUSTNAME, IDNO, RECIMNTH, [CASE], ACCTNO, AMOUNT, DELMARK) VALUES ('1151210', 'A001', 'C005', '張小英', 'E223456789', '11512', 'X', '11223344', 300, 0)");
            // The company giro number must reach the last field of each media line.
            Ui.Sql("UPDATE COMPANY SET GIRONO='11112222'");
            PAY204 form = Ui.Open<PAY204>(main, "mnuPAY204");
            string folder = Ui.NewFolder();
            Ui.Set(form, "cmbReciDay", "1151210");
            Ui.Set(form, "txtFileName", folder);
            // The first save opens PAY101. The handler checks the giro number shown, enters
            // company ID A12, saves and exits, and that click writes no media file. The second
            // click writes post0002.dat.
            Ui.OnForm["PAY101"] = company =>
            {
                Assert.Equal("11112222", Ui.Find<TextBox>(company, "txtGiroNo").Text);
                Ui.Set(company, "txtComID", "A12");
                Ui.Click(company, "btnSave");
                Ui.Click(company, "btnExit");
            };
            Ui.Answers.Enqueue(DialogResult.OK);
            Ui.Click(form, "btnSave");
            Assert.Equal("A12", Ui.Query("SELECT COMID FROM COMPANY").Rows[0][0]);
            Assert.False(File.Exists(Path.Combine(folder, "post0002.dat")));

            Ui.Answers.Enqueue(DialogResult.OK);
            Ui.Click(form, "btnSave");
            string[] lines = File.ReadAllLines(Path.Combine(folder, "post0002.dat"));
            Assert.All(lines, line => Assert.Equal(120, line.Length));
            // Every line is 120 characters, with the group letter at 108. The file holds a header
            // "1" and then details "2" for group J (C002 and the case X entry), followed by the
            // same for group H (C001). C003, which is deleted, and C004, with amount 0, are left
            // out.
            Assert.Equal(new[] { "1J", "2J", "2J", "1H", "2H" }, lines.Select(line => line.Substring(0, 1) + line.Substring(108, 1)));
            Assert.Equal("1" + new string(' ', 16) + "A121151210" + "1", lines[0].Substring(0, 28));
            // Amounts carry two implied decimals. Group J's 2000 + 300 = 2300 is written as 230000
            // padded to 16 digits, followed by the count 2 padded to 10.
            Assert.Equal("0000000000230000" + "0000000002", lines[0].Substring(53, 26));
            // The H detail line holds the 14-digit account at 27, and 1500 written as 150000 in 14
            // digits. The ID and customer number follow at 62, and the company giro number at 112.
            Assert.Equal("00012361234569" + "00000000150000", lines[4].Substring(27, 28));
            Assert.Equal("99A123456789C001", lines[4].Substring(62, 16));
            Assert.Equal("11112222", lines[4].Substring(112));
            DataTable codes = Ui.Query("SELECT DISTINCT ENCODE FROM RECEIPT WHERE RECIDAY='1151210'");
            // Writing the file gives every entry of the pay date the same 32-character ENCODE
            // value.
            Assert.Equal(32, codes.Rows.Cast<DataRow>().Single()[0].ToString().Length);

            // After writing, a PAY205 window is open with the same folder. Each totals row holds
            // the case name, two count and sum pairs that must agree (2 and 2300 for group J), and
            // a match label.
            PAY205 check = main.MdiChildren.OfType<PAY205>().Single();
            Assert.Equal(folder, Ui.Find<TextBox>(check, "txtFileName").Text);
            Ui.Click(check, "btnSave");
            DataTable totals = (DataTable)Ui.Find<DataGridView>(check, "dg1").DataSource;
            Assert.Equal(new object[] { "劃撥", 2L, 2300L, 2L, 2300L, "相符" }, totals.Rows[0].ItemArray);
            Assert.Equal(new object[] { "存簿", 1L, 1500L, 1L, 1500L, "相符" }, totals.Rows[1].ItemArray);
            main.Close();
        }
    

        private static string[] Printed()
        {
            // The facts take the last file in name order as the newest print. A missing Print
            // folder counts as no prints.
            string folder = Path.Combine(Ui.ProgramDir, "Print");
            return Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(f => f).Select(File.ReadAllText).ToArray() : new string[0];
        }

        /// <summary>Reads the preview's report, prints it from the viewer's print button and closes it.</summary>
        private static void Preview(string form, System.Collections.Generic.List<string> shown)
        {
            // Records the viewer's ReportSource text, or null when there is none, and prints
            // through tsbPrint, so each preview also adds a Print file. Closing the form lets the
            // next preview open a new one.
            Ui.OnForm[form] = preview =>
            {
                CrystalDecisions.Windows.Forms.CrystalReportViewer viewer = Ui.Find<CrystalDecisions.Windows.Forms.CrystalReportViewer>(preview, "crystalReportViewer1");
                shown.Add(viewer.ReportSource == null ? null : viewer.ReportSource.ToString());
                if (viewer.ReportSource != null) viewer.Controls.OfType<ToolStrip>().Single().Items["tsbPrint"].PerformClick();
                preview.Close();
            };
        }

        [Fact]
        public void Pay301_PreviewAndPrintByRangeAndByMonth()
        {
            PAY002 main = Ui.Start();
            Seed();
            int printed = Printed().Length;
            PAY301 form = Ui.Open<PAY301>(main, "mnuPAY301");
            System.Collections.Generic.List<string> shown = new System.Collections.Generic.List<string>();
            Preview("PAY30100", shown);

            Ui.Set(form, "cmbCustNoS", "C001 王小明");
            Ui.Set(form, "cmbCustNoE", "C002 李小華");
            Ui.Click(form, "btnPreview");
            Ui.WaitFor(() => shown.Count == 1);
            // Lines are split on LF with CR trimmed and are tab-separated. A passbook account
            // shows as "office / number", and month 11512 shows as "115/12".
            string[] lines = shown[0].Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
            Assert.Equal("客戶基本資料表", lines[0]);
            Assert.Equal("C001\t王小明\tA123456789\t存簿\t0001236 / 1234569\t115/12\t台北市\t", lines[2]);
            Assert.Equal("C002\t李小華\tB223456789\t劃撥\t12345678\t116/01\t\t", lines[3]);
            Assert.Equal("共 2 筆", lines[4]);
            // The printed file has one extra leading line. The rest must equal the preview text.
            Assert.Equal(shown[0], Printed().Last().Substring(Printed().Last().IndexOf('\n') + 1));

            // Month 11512 gives three customers, and C002, whose month is 11601, must be absent.
            Ui.Find<RadioButton>(form, "rb2").Checked = true;
            Ui.Set(form, "cmbMonth", "11512");
            Ui.Click(form, "btnPreview");
            Ui.WaitFor(() => shown.Count == 2);
            Assert.Contains("共 3 筆", shown[1]);
            Assert.DoesNotContain("C002", shown[1]);

            // Three Print files were added since the start: two from the previews' print buttons
            // and this direct print of the month list.
            Ui.Click(form, "btnPrint");
            Assert.Equal(printed + 3, Printed().Length);
            Assert.EndsWith(shown[1], Printed().Last());
            main.Close();
        }
    

        /// <summary>A returned detail line in the layout PAY204 writes, with the post office's status at 62.</summary>
        private static string Returned(string account, int amount, string status, string custNo, char type)
        {
            // The layout adds up to 120 characters. The account sits at 27 and the amount, padded
            // to 12 digits plus "00", takes 14. Seven spaces bring the status to 62, and eighteen
            // spaces put the type letter at 108, matching the media lines.
            return "2" + new string(' ', 16) + "A12" + "1151210" + account + amount.ToString().PadLeft(12, '0') + "00" + new string(' ', 7)
                + status + "RETURNED".PadRight(10) + custNo.PadRight(16) + new string(' ', 18) + type + "   11112222";
        }

        [Fact]
        public void Pay305_ResultReportsFromReturnedFile()
        {
            PAY002 main = Ui.Start();
            Seed();
            Ui.Sql("UPDATE COMPANY SET COMPNAME='好公司', CHIEF='王主管', STAFF='李經辦'");
            string file = Path.Combine(Ui.NewFolder(), "post0002.dat");
            // After the header line, C001 returns status 00 and goes to the success report. C002
            // and C004 return other statuses and appear in the fail reports. C999 is not a
            // customer.
            File.WriteAllLines(file, new[] {
                "1" + new string(' ', 119),
                Returned("00012361234569", 1500, "00", "C001", 'H'),
                Returned("00000012345678", 2000, "03", "C002", 'J'),
                Returned("00000087654321", 700, "05", "C004", 'J'),
                Returned("00000011111111", 100, "03", "C999", 'J') });
            // PAY305 takes the returned file from the main form's openFileDialog1 as it opens,
            // which PAY30500.FileName confirms.
            Ui.Field<OpenFileDialog>(main, "openFileDialog1").FileName = file;
            PAY305 form = Ui.Open<PAY305>(main, "mnuPAY305");
            Assert.Equal(file, PAY30500.FileName);
            System.Collections.Generic.List<string> shown = new System.Collections.Generic.List<string>();
            Preview("PAY30500", shown);
            Ui.Set(form, "cmbCustNoS", "C001 王小明");
            Ui.Set(form, "cmbCustNoE", "C001 王小明");

            Ui.Click(form, "btnPreview");
            Ui.WaitFor(() => shown.Count == 1);
            Assert.StartsWith("客戶代發成功詳情表", shown[0]);
            // Each passbook part is split before its last digit: 0001236 shows as 000123-6 and
            // 1234569 as 123456-9.
            Assert.Contains("115/12/10\tC001\t王小明\t000123-6 / 123456-9\t1500\tH\t00\tRETURNED", shown[0]);
            Assert.Contains("共 1 筆", shown[0]);

            Ui.Find<RadioButton>(form, "rbAll").Checked = true;
            // The ID number is hidden by default (strIsShowIdNo 0), and the returned note follows
            // the status only once cbIdNo is checked. Giro account 00000012345678 shows as
            // 1234567-8.
            Ui.Find<RadioButton>(form, "rbFail").Checked = true;
            Ui.Click(form, "btnPreview");
            Ui.WaitFor(() => shown.Count == 2);
            Assert.Contains("strIsShowIdNo：0", shown[1]);
            Assert.Contains("115/12/10\tC002\t李小華\t1234567-8\t2000\tJ\t03\n", shown[1]);
            Assert.Contains("C004\t林美玲\t8765432-1\t700\tJ\t05\n", shown[1]);
            Ui.Find<CheckBox>(form, "cbIdNo").Checked = true;
            Ui.Click(form, "btnPreview");
            Ui.WaitFor(() => shown.Count == 3);
            Assert.Contains("\tJ\t03\tRETURNED", shown[2]);

            // The advice notice prints directly. It carries COMPNAME, CHIEF and STAFF from COMPANY
            // and counts the two failed customers.
            Ui.Find<RadioButton>(form, "rbAdvice").Checked = true;
            Ui.Click(form, "btnPrint");
            string notice = Printed().Last();
            Assert.Contains("客戶代發失敗通知單", notice);
            Assert.Contains("strCompName：好公司\nstrChief：王主管\nstrStaff：李經辦", notice);
            Assert.Contains("共 2 筆", notice);
            // the returned file is no longer held open
            File.AppendAllText(file, "");
            main.Close();
        }
    

        /// <summary>An old-layout database (Chinese company columns, CUSNAME, WK, 6-digit dates).</summary>
        private static string OldLayoutDatabase(string folder)
        {
            string file = Path.Combine(folder, "PAYBAK.MDB");
            DataAccessBase db = new DataAccessBase("Mono.Data.Sqlite", "Data Source=" + file);
            // Columns are untyped, and CUSNAME and WK replace CUSTNAME and DELMARK. Dates have six
            // digits, for example 890615, and the password is stored as plain text.
            db.RunSQL("CREATE TABLE COMPANY (公司名稱, 公司負責人, 主管, 經辦, 公司電話, 傳真機號碼, 受託局號, 受託局名, 撥款劃撥帳號, 媒體管制號碼, 公司地址)");
            db.RunSQL("INSERT INTO COMPANY VALUES ('舊公司', '負責人', '舊主管', '舊經辦', '', '', '0001236', '台北局', '11112222', 'B34', '')");
            db.RunSQL("CREATE TABLE CUSTOMER (CUSTNO, CUSNAME, IDNO, [CASE], GIRONO, ACCTOFF, ACCTNO, TELNO, ADDRESS, [TIME], DELMARK)");
            db.RunSQL("INSERT INTO CUSTOMER VALUES ('C001', '王小明', 'A123456789', 'P', '', '0001236', '1234569', '', '', '8906', 0)");
            db.RunSQL("CREATE TABLE RECEIPT (RECIDAY, ITEM, CUSTNO, CUSNAME, IDNO, RECIMNTH, [CASE], ACCTNO, AMOUNT, WK)");
            db.RunSQL("INSERT INTO RECEIPT VALUES ('890615', 'A001', 'C001', '王小明', 'A123456789', '8906', 'P', '00012361234569', 1500, 1)");
            db.RunSQL("CREATE TABLE ITEM (ITEM, ITNAME)");
            db.RunSQL("INSERT INTO ITEM VALUES ('A001', '薪資')");
            db.RunSQL("CREATE TABLE [PASSWORD] (USERID, CODE, [PASSWORD], ISUSE)");
            db.RunSQL("INSERT INTO [PASSWORD] VALUES ('ADMIN', '', 'secret', 'n')");
            return file;
        }

        private static void Restore(PAY002 main, string file)
        {
            PAY503 form = Ui.Open<PAY503>(main, "mnuPAY503");
            Ui.Set(form, "txtFileName", file);
            Ui.Click(form, "btnSave");
            Ui.Click(form, "btnExit");
        }

        private static void AssertConverted()
        {
            // After conversion, the company columns map to COMPNAME, CHIEF, STAFF and COMID. Dates
            // gain a leading zero ("0890615", "08906"), WK 1 becomes DELMARK true, CODE is "N",
            // ISUSE is "Y", and the password decrypts back to "secret".
            Assert.Equal(new object[] { "舊公司", "舊主管", "舊經辦", "B34" }, Ui.Query("SELECT COMPNAME, CHIEF, STAFF, COMID FROM COMPANY").Rows.Cast<DataRow>().Single().ItemArray);
            Assert.Equal(new object[] { "王小明", "08906", false }, Ui.Query("SELECT CUSTNAME, [TIME], DELMARK FROM CUSTOMER").Rows.Cast<DataRow>().Single().ItemArray);
            Assert.Equal(new object[] { "0890615", "08906", "王小明", 1500L, true }, Ui.Query("SELECT RECIDAY, RECIMNTH, CUSTNAME, AMOUNT, DELMARK FROM RECEIPT").Rows.Cast<DataRow>().Single().ItemArray);
            DataRow user = Ui.Query("SELECT CODE, [PASSWORD], ISUSE FROM [PASSWORD]").Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "N", "Y" }, new[] { user["CODE"], user["ISUSE"] });
            Assert.Equal("secret", PELDERIX.Library.ToolKit.EnDecrypt.Decrypt((string)user["PASSWORD"]));
        }

        [Fact]
        public void Pay503_RestoreNewBackup()
        {
            PAY002 main = Ui.Start();
            string backup = Path.Combine(Ui.NewFolder(), "PAY.MDB");
            // Uses a copy of the program's own PAY.MDB as a new-layout backup and compresses it
            // with BZip2. After restoring, the added item must be readable and both indexes IDX_3
            // and IDX_4 must exist.
            File.Copy(Path.Combine(Ui.ProgramDir, "PAY.MDB"), backup);
            new DataAccessBase("Mono.Data.Sqlite", "Data Source=" + backup).RunSQL("INSERT INTO ITEM VALUES ('A001', '薪資')");
            using (FileStream source = File.OpenRead(backup))
            using (FileStream target = File.Create(backup + ".bz"))
                ICSharpCode.SharpZipLib.BZip2.BZip2.Compress(source, target, true, 9);

            Restore(main, backup + ".bz");
            Assert.Equal(Library.MessageBySystem.RestoreSuccess, Ui.Messages.Last());
            Assert.Equal("薪資", Ui.Query("SELECT ITNAME FROM [ITEM] WHERE [ITEM]='A001'").Rows[0][0]);
            Assert.Equal(2, Ui.Query("SELECT name FROM sqlite_master WHERE name IN ('IDX_3', 'IDX_4')").Rows.Count);
            main.Close();
        }

        [Fact]
        public void Pay503_RestoreOldArjBackupConverted()
        {
            PAY002 main = Ui.Start();
            string folder = Ui.NewFolder();
            OldLayoutDatabase(folder);
            // Runs arj from PATH in the folder to pack PAYBAK.MDB. Restoring must unpack, convert,
            // and then remove the unpacked copy from the program's Tmp folder.
            System.Diagnostics.Process arj = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("arj", "a OLD.ARJ PAYBAK.MDB") { WorkingDirectory = folder, UseShellExecute = false });
            arj.WaitForExit();

            Restore(main, Path.Combine(folder, "OLD.ARJ"));
            Assert.Equal(Library.MessageBySystem.RestoreSuccess, Ui.Messages.Last());
            AssertConverted();
            Assert.False(File.Exists(Path.Combine(Ui.ProgramDir, "Tmp", "PAYBAK.MDB")));
            main.Close();
        }

        [Fact]
        public void Pay503_RestoreMdbOfEitherLayout()
        {
            PAY002 main = Ui.Start();
            string folder = Ui.NewFolder();
            string newLayout = Path.Combine(folder, "NEW.MDB");
            File.Copy(Path.Combine(Ui.ProgramDir, "PAY.MDB"), newLayout);
            new DataAccessBase("Mono.Data.Sqlite", "Data Source=" + newLayout).RunSQL("UPDATE COMPANY SET COMPNAME='新公司'");

            // A new-layout .MDB replaces the data directly, while an old-layout one is converted
            // as for the ARJ backup.
            Restore(main, newLayout);
            Assert.Equal("新公司", Ui.Query("SELECT COMPNAME FROM COMPANY").Rows[0][0]);

            Restore(main, OldLayoutDatabase(folder));
            Assert.Equal(Library.MessageBySystem.RestoreSuccess, Ui.Messages.Last());
            AssertConverted();

            // a file that is not there, and an old file lacking a column, leave the database as it was
            Restore(main, Path.Combine(folder, "NONE.MDB"));
            // The message must name the missing file. The old file without WK fails conversion,
            // and AssertConverted then shows the earlier converted data is still in place.
            Assert.Contains("NONE.MDB", Ui.Messages.Last());
            string lacking = OldLayoutDatabase(Ui.NewFolder());
            new DataAccessBase("Mono.Data.Sqlite", "Data Source=" + lacking).RunSQL("ALTER TABLE RECEIPT DROP COLUMN WK");
            Restore(main, lacking);
            Assert.NotEqual(Library.MessageBySystem.RestoreSuccess, Ui.Messages.Last());
            AssertConverted();
            main.Close();
        }
    

        private static string[] Items(Form form, string combo)
        {
            return Ui.Find<ComboBox>(form, combo).Items.Cast<string>().ToArray();
        }

        [Fact]
        public void Pay002_OpensEachScreenOnceWithItsLists()
        {
            PAY002 main = Ui.Start();
            Seed();
            // Each screen's lists come from the seeded data: items as "code name", distinct pay
            // dates, all four customers for PAY301 (deleted C003 included), and months sorted.
            Assert.Equal(new[] { "A001 薪資" }, Items(Ui.Open<PAY103>(main, "mnuPAY103"), "cmbItem_D"));
            PAY202 pay202 = Ui.Open<PAY202>(main, "mnuPAY202");
            Assert.Equal(new[] { "1151210" }, Items(pay202, "cmbReciDay"));
            Assert.Equal(new[] { "A001 薪資" }, Items(pay202, "cmbItem"));
            Assert.Equal(new[] { "1151210" }, Items(Ui.Open<PAY204>(main, "mnuPAY204"), "cmbReciDay"));
            PAY301 pay301 = Ui.Open<PAY301>(main, "mnuPAY301");
            Assert.Equal(4, Items(pay301, "cmbCustNoS").Length);
            Assert.Equal(new[] { "11506", "11512", "11601" }, Items(pay301, "cmbMonth"));
            string file = Path.Combine(Ui.NewFolder(), "post0002.dat");
            File.WriteAllText(file, "");
            Ui.Field<OpenFileDialog>(main, "openFileDialog1").FileName = file;
            // PAY305's customer list leaves out deleted C003, even with an empty returned file.
            Assert.Equal(new[] { "C001 王小明", "C002 李小華", "C004 林美玲" }, Items(Ui.Open<PAY305>(main, "mnuPAY305"), "cmbCustNoS"));
            Ui.Open<PAY501>(main, "mnuPAY501");
            PAY503 pay503 = Ui.Open<PAY503>(main, "mnuPAY503");

            // A second menu click while PAY503 is open adds no window. After closing,
            // PAY002.Win503 is false and the menu opens a new instance, giving seven children in
            // all.
            Ui.Open<PAY503>(main, "mnuPAY503");
            pay503.Close();
            Assert.False(PAY002.Win503);
            Assert.NotSame(pay503, Ui.Open<PAY503>(main, "mnuPAY503"));
            Assert.Equal(7, main.MdiChildren.Length);
            main.Close();
        }

        [Fact]
        public void Pay202_ImportRefusesPastDateAndMissingFile()
        {
            PAY002 main = Ui.Start();
            PAY202 form = Ui.Open<PAY202>(main, "mnuPAY202");
            Ui.Set(form, "txtFileNameI", Path.Combine(Ui.NewFolder(), "import.xls"));
            // A date before today is refused with a single message. With today's date, the missing
            // file is named in the last message and the cursor returns to Default.
            Ui.Find<MonthCalendar>(form, "monthCalendar").SetDate(DateTime.Today.AddDays(-1));
            Ui.Click(form, "btnSave");
            Assert.Equal("您所輸入之日期不可小於系統日。", Ui.Messages.Single());

            Ui.Find<MonthCalendar>(form, "monthCalendar").SetDate(DateTime.Today);
            Ui.Answers.Enqueue(DialogResult.OK);
            Ui.Click(form, "btnSave");
            Assert.Contains("import.xls", Ui.Messages.Last());
            Assert.Equal(Cursors.Default, form.Cursor);
            main.Close();
        }

        [Fact]
        public void Pay301_RangeStartAfterEndRefused()
        {
            PAY002 main = Ui.Start();
            Seed();
            PAY301 form = Ui.Open<PAY301>(main, "mnuPAY301");
            Ui.Set(form, "cmbCustNoS", "C004 林美玲");
            Ui.Set(form, "cmbCustNoE", "C001 王小明");
            // btnPrint checks the range too. The range error is the only message, so nothing
            // prints.
            Ui.Click(form, "btnPrint");
            Assert.Equal("起始客戶編號不可大於終止客戶編號", Ui.Messages.Single());
            main.Close();
        }

        [Fact]
        public void Pay305_NothingMatchedClosesPreview()
        {
            PAY002 main = Ui.Start();
            Seed();
            string file = Path.Combine(Ui.NewFolder(), "post0002.dat");
            // The only returned line is C002's failed one. The preview must show "no matching
            // data" as its sole message, and no PAY30500 form may stay open.
            File.WriteAllLines(file, new[] { Returned("00000012345678", 2000, "03", "C002", 'J') });
            Ui.Field<OpenFileDialog>(main, "openFileDialog1").FileName = file;
            PAY305 form = Ui.Open<PAY305>(main, "mnuPAY305");
            Ui.Find<RadioButton>(form, "rbAll").Checked = true;
            Ui.Click(form, "btnPreview");
            Assert.Equal("無符合條件資料", Ui.Messages.Single());
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is PAY30500);
            main.Close();
        }
    }
}
