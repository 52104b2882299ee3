/*
 * Converts dates between the Gregorian calendar and the Minguo calendar, whose year is the
 * Gregorian year minus 1911, by rewriting .NET format strings. The DateTime overload of
 * ConvertDateE2C does the formatting, the string overload first normalises its text to yyyy/MM/dd,
 * and the one-argument overload reads its format from configuration. ConvertDateC2E runs the other
 * way, filling a missing day with 01 and marking it with # so the format can drop the day or show
 * the month's last day.
 */
using System;
using System.Configuration;

namespace PELDERIX.Library.ToolKit
{
    public class DataConvert
    {
        #region ConvertDateE2C (ConvertChineseYear_Month_Day)
        /// <summary>
        /// 日期 西元 轉中國曆 yyyMMdd
        /// </summary>
        public static string ConvertDateE2C(DateTime InputDate, string FormatString)
        {
            DateTime dt;
            string RtnString = "";

            // A literal 31 in the format asks for the month's last day, found as the first of the
            // month plus one month minus one day: 2024-02-10 with yyy/MM/31 gives dt 2024-02-29
            // and format yyy/MM/dd.
            if (FormatString.IndexOf("31") >= 0)
            {
                DateTime d = new DateTime(InputDate.Year, InputDate.Month, 1);
                d = d.AddMonths(1);
                dt = d.AddDays(-1);
                FormatString = FormatString.Replace("31", "dd");
            }
            else
            {
                dt = InputDate;
            }

            // The Minguo year is spliced into the format as literal digits padded to three, so
            // ToString prints it unchanged: 2024 gives 113, so yyy/MM/dd prints 113/02/29.
            FormatString = FormatString.Replace("yyy", (dt.Year - 1911).ToString("000"));

            RtnString = dt.ToString(FormatString);

            return RtnString;
        }

        public static string ConvertDateE2C(string InputDate, string FormatString)
        {
            // A ten-character input such as 2024-02-10 is cut at fixed positions to 20240210,
            // whatever its separators are.
            if (InputDate.Length == 10)
            {
                InputDate = string.Format("{0}{1}{2}", InputDate.Substring(0, 4), InputDate.Substring(5, 2), InputDate.Substring(8, 2));
            }

            string RtnString = "";
            // Only eight digits go on; they are rebuilt as yyyy/MM/dd for TryParse, and any other
            // length or an unparsable date returns an empty string.
            if (InputDate.Length == 8)
            {
                InputDate = string.Format("{0}/{1}/{2}", InputDate.Substring(0, 4), InputDate.Substring(4, 2), InputDate.Substring(6, 2));
                DateTime outDT;

                if (DateTime.TryParse(InputDate, out outDT))
                {
                    RtnString = ConvertDateE2C(outDT, FormatString);
                }
            }
            return RtnString;

        }

        public static string ConvertDateE2C(DateTime InputDate)
        {
            string _FormatString = "";
            // The CDateString app setting supplies the format, with yyyMMdd when the setting is
            // absent.
            if (ConfigurationManager.AppSettings["CDateString"] != null)
            {
                _FormatString = ConfigurationManager.AppSettings["CDateString"].ToString();
            }
            else
            {
                _FormatString = "yyyMMdd";
            }  
            return ConvertDateE2C(InputDate, _FormatString);
        }
        #endregion ConvertDateE2C

        #region ConvertDateC2E (ConvertChineseYear_Month_Day)
        /// <summary>
        /// 日期 中國 轉成 西元
        /// </summary>
        /// <param name="InputDate">日期起始值</param>
        /// <param name="FormatString">yyMMdd(西元，要轉換的日期格式)</param>
        public static string ConvertDateC2E(string InputDate, string FormatString)
        {
            InputDate = InputDate.Replace("/", "");
            int ChineseDateLength = InputDate.Trim().Length;  //日期字串中文日期格式
            string RtnString = "";
            // The length picks the layout: 3 gives no result; 4 is MMdd in the current year when
            // the first two digits are below 13, otherwise yyMM; 5 is yyyMM; 6 or 7 is yyyMMdd,
            // left-padded to 7. A trailing # marks that the day was not given and 01 was used.
            // Non-digit text makes int.Parse throw.
            switch (ChineseDateLength)
            {
                case 3:
                    break;
                case 4:
                    int tempInt = int.Parse(InputDate.Substring(0, 2));
                    if (tempInt < 13)
                    {
                        RtnString = DateTime.Today.Year.ToString("0000") + "/" + InputDate.Substring(0, 2) + "/" + InputDate.Substring(2, 2);
                    }
                    else
                    {
                        RtnString = (tempInt + 1911).ToString("0000") + "/" + InputDate.Substring(2, 2) + "/01#";
                    }
                    break;
                case 5:
                    RtnString = (int.Parse(InputDate.Substring(0, 3)) + 1911).ToString() + "/" + InputDate.Substring(3, 2) + "/01#";
                    break;
                case 6:
                case 7:
                    InputDate = InputDate.PadLeft(7, '0');
                    // 1130229 gives 2024/02/29; 990101 pads to 0990101 and gives 2010/01/01.
                    RtnString = (int.Parse(InputDate.Substring(0, 3)) + 1911).ToString() + "/" + InputDate.Substring(3, 2) + "/" + InputDate.Substring(5, 2);
                    break;
            }

            if (RtnString.Length > 0)
            {
                DateTime outDT;

                if (DateTime.TryParse(RtnString.Replace("#", ""), out outDT))
                {
                    FormatString = FormatString.Length > 0 ? FormatString : "yyyy/MM/dd"; //預設yyyy/MM/dd
                    // Only when the day was filled in: yyyyMMdd loses its dd, so 11302 prints
                    // 202402, and a 31 in the format becomes the month's last day, so yyyyMM31
                    // prints 20240229.
                    if ((RtnString.LastIndexOf("#") >= 0) && (FormatString == "yyyyMMdd" || FormatString.LastIndexOf("31") >= 0))
                    {
                        FormatString = FormatString.Replace("dd", "");
                        if (FormatString.LastIndexOf("31") >= 0)
                        {
                            DateTime dt = DateTime.Parse(RtnString.Replace("#", ""));
                            DateTime d = new DateTime(dt.Year, dt.Month, 1);
                            d = d.AddMonths(1);
                            d = d.AddDays(-1);
                            FormatString = FormatString.Replace("31", d.Day.ToString("00"));
                        }
                    }
                    DateTime d1 = DateTime.Parse(RtnString.Replace("#", ""));
                    RtnString = d1.ToString(FormatString);
                }
                else
                {
                    RtnString = "";
                }
            }

            return RtnString;
        }


        #endregion ConvertDateC2E
    }
}
