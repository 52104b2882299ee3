/*
 * Pins down the static PAY_LIB helpers with literal inputs: account and giro check digits,
 * seven-digit dates with slashes and month checks, media file version by line length, splitting of
 * "code name" entries, backup kind by file extension, and a batch check code that must follow the
 * row contents.
 */
using System.Data;
using System.Windows.Forms;
using PAY.Library;
using Xunit;

namespace PAY.Tests
{
    public class PayLibTests
    {
        [Fact]
        public void CheckDigits_OfficeAccountAndGiro()
        {
            // Changing only the last digit of a valid number makes it fail, and a six-digit input
            // is rejected, so length is checked as well as the check digit.
            Assert.True(PAY_LIB.CheckAcctNo("0001236"));
            Assert.False(PAY_LIB.CheckAcctNo("0001237"));
            Assert.True(PAY_LIB.CheckAcctNo("0000080"));
            Assert.True(PAY_LIB.CheckAcctNo("0000001"));
            Assert.False(PAY_LIB.CheckAcctNo("000123"));
            // Giro numbers have eight characters, and a letter in the last place fails just as a
            // wrong check digit does.
            Assert.True(PAY_LIB.CheckGiroNo("12345678"));
            Assert.False(PAY_LIB.CheckGiroNo("12345670"));
            Assert.False(PAY_LIB.CheckGiroNo("1234567A"));
        }

        [Fact]
        public void RocDateFormatAndMonthCheck()
        {
            // Slashes go after the third and fifth characters of a seven-character input, and only
            // after the third for five characters.
            Assert.Equal("115/12/13", PAY_LIB.SetDateFormat("1151213"));
            Assert.Equal("115/12", PAY_LIB.SetDateFormat("11512"));
            Assert.Equal("", PAY_LIB.SetDateFormat(""));
            // The input must be exactly five digits, and its last two must form a month from 01 to
            // 12.
            Assert.True(PAY_LIB.CheckMonth("11512"));
            Assert.False(PAY_LIB.CheckMonth("11513"));
            Assert.False(PAY_LIB.CheckMonth("11500"));
            Assert.False(PAY_LIB.CheckMonth("1151"));
            Assert.False(PAY_LIB.CheckMonth("1a512"));
        }

        [Fact]
        public void MediaDetailVersionByLineLength()
        {
            // Only the length decides: 120 characters gives 3.0 and 119 gives 2.0.
            Assert.Equal("3.0", PAY_LIB.GetMediaDetailFileVer(new string(' ', 120)));
            Assert.Equal("2.0", PAY_LIB.GetMediaDetailFileVer(new string(' ', 119)));
        }

        [Fact]
        public void ComboEntriesSplitIntoCodeAndName()
        {
            Assert.Equal(new[] { "", "" }, PAY_LIB.GetItemNameValue(""));
            // Splitting happens at the first space only, so a name that contains a space stays
            // whole.
            Assert.Equal(new[] { "C001", "王 小明" }, PAY_LIB.GetCustomerNameValue("C001 王 小明"));
            ComboBox items = new ComboBox();
            items.Items.AddRange(new object[] { "A001 薪資", "B002 獎金" });
            // The lookup matches on the name part and returns that item's code, or empty when no
            // item matches.
            Assert.Equal("B002", PAY_LIB.GetComboboxTextNo(items, "獎金"));
            Assert.Equal("", PAY_LIB.GetComboboxTextNo(items, "加班費"));
        }

        [Fact]
        public void RestoreKindByExtension()
        {
            // The kind depends on the extension alone and its case does not matter; ".zip" is not
            // a known kind.
            Assert.Equal(DataAccessType.New, PAY_LIB.CheckDataAccessType("/backup/PAY0101.bz"));
            Assert.Equal(DataAccessType.Old, PAY_LIB.CheckDataAccessType("/backup/PAY0101.ARJ"));
            Assert.Equal(DataAccessType.mdb, PAY_LIB.CheckDataAccessType("/backup/PAY.MDB"));
            Assert.Equal(DataAccessType.Unknown, PAY_LIB.CheckDataAccessType("/backup/PAY.zip"));
        }

        [Fact]
        public void BatchCheckCodeFollowsTheRows()
        {
            DataTable rows = new DataTable();
            rows.Columns.Add("CUSTNO");
            rows.Columns.Add("AMOUNT", typeof(long));
            rows.Rows.Add("C001", 1500L);
            string code = PAY_LIB.GetEncode(rows);
            // A copy of the table gives the same code, so the code comes from the contents and not
            // from the table instance, while raising one amount by 1 changes it.
            Assert.Equal(code, PAY_LIB.GetEncode(rows.Copy()));
            rows.Rows[0]["AMOUNT"] = 1501L;
            Assert.NotEqual(code, PAY_LIB.GetEncode(rows));
        }
    }
}
