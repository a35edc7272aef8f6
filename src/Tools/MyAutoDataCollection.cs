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
                // A list's Text is its selected value.
                IFilterControl objFilter = objCtrl as IFilterControl;
                string strValue = objFilter == null ? null : ((ITextControl)objCtrl).Text.Trim();
                if (objFilter != null && !string.IsNullOrEmpty(objFilter.DBField) && !string.IsNullOrEmpty(strValue))
                {
                    string strCompare = objFilter.Compare ?? "=";
                    if (strCompare == "Like") strValue = "%" + strValue + "%";
                    parWhereTxt += " And " + objFilter.DBField + " " + strCompare + " @" + objCtrl.ID;
                    parParams.Add(DBSQLTool.GetSqlParameter("@" + objCtrl.ID, strValue, SqlDbType.NVarChar));
                }
                AddControls(objCtrl, ref parWhereTxt, parParams);
            }
        }
    }
}
