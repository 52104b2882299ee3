/*
 * Defines four report types, each passing its title and its declared formula field names to
 * ReportClass; PAY305R02 also hides the IDNO column unless its strIsShowIdNo formula is set.
 */
using CrystalDecisions.CrystalReports.Engine;

namespace PAY
{
    /// <summary>
    /// 客戶基本資料表
    /// </summary>
    public class PAY301R01 : ReportClass
    {
        public PAY301R01() : base("客戶基本資料表") { }
    }

    /// <summary>
    /// 客戶代發成功詳情表
    /// </summary>
    public class PAY305R01 : ReportClass
    {
        public PAY305R01() : base("客戶代發成功詳情表") { }
    }

    /// <summary>
    /// 客戶代發失敗詳情表：strIsShowIdNo 為 '1' 時才印身分證號
    /// </summary>
    public class PAY305R02 : ReportClass
    {
        public PAY305R02() : base("客戶代發失敗詳情表", "strIsShowIdNo") { }

        protected override bool ShowsColumn(string columnName)
        {
            // The formula text keeps its quotes, so IDNO shows only when the text is exactly '1'
            // with single quotes; a bare 1 hides it. The indexer finds the name because the
            // constructor declared it.
            return columnName != "IDNO" || DataDefinition.FormulaFields["strIsShowIdNo"].Text == "'1'";
        }
    }

    /// <summary>
    /// 客戶代發失敗通知單
    /// </summary>
    public class PAY305R03 : ReportClass
    {
        public PAY305R03() : base("客戶代發失敗通知單", "strCompName", "strChief", "strStaff") { }
    }
}
