using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using MySessionTools;
using MyWebTools;

namespace ToolsFun
{
    public static class StrFun
    {
        /// <summary>The leading integer of the text, 0 when there is none, as C's atoi.</summary>
        public static int atoi(string parText)
        {
            int intValue;
            return int.TryParse(Regex.Match(parText ?? "", @"^\s*[-+]?\d+").Value, out intValue) ? intValue : 0;
        }
    }

    public static class WebDateFun
    {
        /// <summary>The ROC year of the ROC date (the session's default year when it is null), plus parAdd.</summary>
        public static int GetWorkCYear(string parDate, int parAdd)
        {
            return StrFun.atoi(parDate ?? SessionManager.Default_Year) + parAdd;
        }

        /// <summary>"yyyy/MM/dd" of day parDay (at most the month's last day) of the ROC month "yyy/MM".</summary>
        public static string StrToDate(string parMonth, int parDay)
        {
            string[] aMonth = parMonth.Split('/');
            int intYear = StrFun.atoi(aMonth[0]) + 1911, intMonth = StrFun.atoi(aMonth[1]);
            return new DateTime(intYear, intMonth, Math.Min(parDay, DateTime.DaysInMonth(intYear, intMonth))).ToString("yyyy'/'MM'/'dd");
        }
    }

    public static class WebDDListFun
    {
        public static void SetItems(ref DropDownList parDDL, ref DataTable parDT, string parSelText, string parSelValue, bool parClear, bool parShowCode)
        {
            DDLTools.BindData(ref parDDL, ref parDT, parSelText, parSelValue, parClear, parShowCode);
        }

        /// <summary>The index of the item with that value, -1 when there is none.</summary>
        public static int FindIdx(ref ListItemCollection parItems, string parValue, bool parIgnoreCase)
        {
            for (int i = 0; i < parItems.Count; i++)
                if (string.Compare(parItems[i].Value, parValue, parIgnoreCase) == 0) return i;
            return -1;
        }
    }
}
