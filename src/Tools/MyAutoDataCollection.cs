using System.Data;
using System.Web;
using System.Web.UI;
using MyDBTools;
using MyWebControls;

namespace MyAutoDataCollection
{
    public static class AutoGenWhereText
    {
        /// <summary>
        /// Adds " And DBField Compare @ID" for each filled filter control of the current page whose
        /// markup sets DBField; Compare "Like" matches a part of the column.
        /// </summary>
        public static void GetWhereText(ref string parWhereTxt, ref DBBaseTool.ParameterCollection parParams)
        {
            AddControls((Page)HttpContext.Current.Handler, ref parWhereTxt, parParams);
        }

        private static void AddControls(Control parParent, ref string parWhereTxt, DBBaseTool.ParameterCollection parParams)
        {
            foreach (Control objCtrl in parParent.Controls)
            {
                MyTextBox objText = objCtrl as MyTextBox;
                MyDropDownList objList = objCtrl as MyDropDownList;
                string strField = objText != null ? objText.DBField : objList != null ? objList.DBField : null;
                string strValue = objText != null ? objText.Text.Trim() : objList != null ? objList.SelectedValue : null;
                if (!string.IsNullOrEmpty(strField) && !string.IsNullOrEmpty(strValue))
                {
                    string strCompare = (objText != null ? objText.Compare : objList.Compare) ?? "=";
                    if (strCompare == "Like") strValue = "%" + strValue + "%";
                    parWhereTxt += " And " + strField + " " + strCompare + " @" + objCtrl.ID;
                    parParams.Add(DBSQLTool.GetSqlParameter("@" + objCtrl.ID, strValue, SqlDbType.NVarChar));
                }
                AddControls(objCtrl, ref parWhereTxt, parParams);
            }
        }
    }
}
