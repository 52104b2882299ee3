/*
 * Shared prompt texts and two small enums used by the PAY_LIB helpers.
 */
namespace PAY.Library
{
    /// <summary>
    /// 系統共用訊息
    /// </summary>
    public static class MessageBySystem
    {
        public const string SaveSuccess = "存檔成功";
        public const string SaveError = "存檔失敗";
        public const string DeleteSuccess = "刪除成功";
        public const string DeleteError = "刪除失敗";
        public const string FileExist = "檔案已存在，是否要覆蓋?";
        public const string IsSetCOMID = "尚未設定媒體管制號碼，是否要進行公司基本資料設定?";
        public const string RestoreSuccess = "檔案回復成功";
    }

    /// <summary>
    /// 日期格式種類
    /// </summary>
    public enum SystemDateTimeType
    {
        /// <summary>
        /// The only member; GetDateString receives it but formats the same way whatever value is
        /// passed.
        /// </summary>
        ChineseDate
    }

    /// <summary>
    /// 回復檔案種類
    /// </summary>
    public enum DataAccessType
    {
        /// <summary>
        /// CheckDataAccessType picks one of these from a file's extension.
        /// </summary>
        New,
        Old,
        mdb,
        Unknown
    }
}
