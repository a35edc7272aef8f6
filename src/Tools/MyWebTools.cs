using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace MyWebTools
{
    public static class WebMsgBox
    {
        /// <summary>Shows parText in an alert when the current page loads.</summary>
        public static void Show(string parText)
        {
            Page objPage = (Page)HttpContext.Current.Handler;
            objPage.ClientScript.RegisterStartupScript(typeof(WebMsgBox), "WebMsgBox" + parText, "alert(" + HttpUtility.JavaScriptStringEncode(parText, true) + ");", true);
        }
    }

    public static class DDLTools
    {
        /// <summary>
        /// Adds the rows of parDT (Code, Name) after the items already there, and the "please select" item
        /// first; parClear empties the list before, parShowCode shows the code before the name.
        /// </summary>
        public static void BindData(ref DropDownList parDDL, ref DataTable parDT, string parSelText, string parSelValue, bool parClear, bool parShowCode)
        {
            if (parClear) parDDL.Items.Clear();
            if (parSelText != null) parDDL.Items.Insert(0, new ListItem(parSelText, parSelValue ?? ""));
            foreach (DataRow dr in parDT.Rows)
                parDDL.Items.Add(new ListItem(parShowCode ? dr["Code"] + " " + dr["Name"] : dr["Name"].ToString(), dr["Code"].ToString()));
        }

        /// <summary>Adds an item at parIndex, at the end when parIndex is -1.</summary>
        public static void AddItem(ref ListItemCollection parItems, string parValue, string parText, int parIndex)
        {
            parItems.Insert(parIndex < 0 ? parItems.Count : parIndex, new ListItem(parText, parValue));
        }
    }

    public static class GridViewTool
    {
        /// <summary>A grid bound to no rows still shows its header.</summary>
        public static void EmptyGridShowHeader(ref GridView parGV)
        {
            if (parGV.Rows.Count > 0) return;
            parGV.ShowHeaderWhenEmpty = true;
            parGV.DataBind();
        }
    }

    public static class ObjCtrlTool
    {
        /// <summary>The control of the current page with that ID, null when there is none.</summary>
        public static Control FindCtrl(string parID)
        {
            return ((Page)HttpContext.Current.Handler).FindControl(parID);
        }

        /// <summary>The value of the control of the current page with that ID.</summary>
        public static object GetCtrlVal(string parID)
        {
            return GetVal(FindCtrl(parID));
        }

        /// <summary>The value of the control of that grid row with that ID.</summary>
        public static object GetCtrlVal(GridViewRow parRow, string parID)
        {
            return GetVal(parRow.FindControl(parID));
        }

        private static object GetVal(Control parCtrl)
        {
            if (parCtrl is ListControl) return ((ListControl)parCtrl).SelectedValue;
            if (parCtrl is CheckBox) return ((CheckBox)parCtrl).Checked;
            if (parCtrl is ITextControl) return ((ITextControl)parCtrl).Text;
            if (parCtrl is HiddenField) return ((HiddenField)parCtrl).Value;
            return "";
        }
    }
}
