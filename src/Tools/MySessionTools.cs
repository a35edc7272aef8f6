using System.Configuration;
using System.Web;

namespace MySessionTools
{
    public static class SessionManager
    {
        /// <summary>The first item of a filter list, which filters nothing.</summary>
        public const string SelItemText = "請選擇";
        public const string SelItemValue = "";

        /// <summary>The session's year (ROC), else the Default_Year setting of Web.config.</summary>
        public static string Default_Year
        {
            get
            {
                object objYear = HttpContext.Current.Session == null ? null : HttpContext.Current.Session["Default_Year"];
                return objYear != null ? objYear.ToString() : ConfigurationManager.AppSettings["Default_Year"];
            }
        }
    }
}
