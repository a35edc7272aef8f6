using System.Web;
using System.Web.UI;

namespace MyCoreTools
{
    /// <summary>
    /// Base of the program's pages: objParamBox reads the page's query string parameters.
    /// </summary>
    public class MyBasePage : Page
    {
        protected ParamBox objParamBox = new ParamBox();
    }

    public class ParamBox
    {
        /// <summary>The query string's Mode, "" when absent.</summary>
        public string Get_Mode
        {
            get { return HttpContext.Current.Request.QueryString["Mode"] ?? ""; }
        }
    }
}
