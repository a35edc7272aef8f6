using System.Collections;
using System.Data;
using MyDBTools;

namespace DB.SystemData.DAT
{
    public class SysDataDT
    {
        /// <summary>The menu's row as column name to value (PK_MnuNo, mnuMode), empty when there is no such menu.</summary>
        public static SortedList GetMenuModeDT(string parMnuNo, string parFilter) {
            DBBaseTool.ParameterCollection parArray = new DBBaseTool.ParameterCollection();
            parArray.Add(DBSQLTool.GetSqlParameter("@parMnuNo", parMnuNo, SqlDbType.VarChar));
            DataTable parDT = DBSQLTool.GetDBTable(" Select PK_MnuNo, mnuMode From sysMenu Where PK_MnuNo=@parMnuNo ", parArray);

            SortedList parList = new SortedList();
            if (parDT.Rows.Count > 0)
                foreach (DataColumn dc in parDT.Columns) parList.Add(dc.ColumnName, parDT.Rows[0][dc]);
            return parList;
        }
    }
}
