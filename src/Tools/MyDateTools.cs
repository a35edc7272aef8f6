using System;

namespace MyDateTools
{
    public static class DateTool
    {
        /// <summary>
        /// The ROC date "yyy/MM/dd" (parSlash false: "yyyMMdd") of today when parYear is the current
        /// ROC year, else of December 31 of parYear.
        /// </summary>
        public static string GetChtWorkSysDate(int parYear, bool parSlash)
        {
            DateTime dtDate = DateTime.Today.Year - 1911 == parYear ? DateTime.Today : new DateTime(parYear + 1911, 12, 31);
            string strSep = parSlash ? "/" : "";
            return (dtDate.Year - 1911).ToString("000") + strSep + dtDate.Month.ToString("00") + strSep + dtDate.Day.ToString("00");
        }
    }
}
