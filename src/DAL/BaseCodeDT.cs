using System;
using System.Data;
using System.Globalization;
using System.Text;
using MyDBTools;

namespace DB.LSBAct.DAT
{
    /// <summary>Plans (codPlanCode) and branch plans (codOutlayCode).</summary>
    public class BaseCodeDT
    {
        // A plan is active at @parDate when it was created by then and was not stopped before.
        private const string ActiveAtDate = " And IsNull(P.plnCreateDate,'')<=@parDate And (IsNull(P.plnStopFlag,'')<>'Y' Or P.plnStopDate>@parDate) ";

        /// <summary>
        /// Plans of the version year parCodeVer (of the unit parDepCode when it is not null), active at
        /// parDate, of level parLevel or deeper; Code is "year" + parJoinCodeFlag + "code".
        /// </summary>
        public static DataTable GetDepPlanDT(string parPlanCode, int parCodeVer, string parDepCode, string parTeamKind, string parDate, string parLevel,
            string parJoinCodeFlag, bool parFullNameFlag, string parGetFlag, string parSelectField, string parFilter, bool parShowStop, bool parOrderByName) {
            StringBuilder parStrSql = new StringBuilder();
            parStrSql.AppendLine(" Select LTRIM(STR(P.codCodeVer))+@parJoinCodeFlag+P.plnPlanCode As Code, ");
            parStrSql.AppendLine(" P.plnPlanCode +' '+'('+Convert(varchar(3) ,P.codCodeVer)+'年度)'+P.plnPlanName As Name ");
            parStrSql.AppendLine(" From codPlanCode P ");
            parStrSql.AppendLine(" Where P.codCodeVer=@parCodeVer And P.plnLevel>=@parLevel " + ActiveAtDate);
            if (parDepCode != null)
                parStrSql.AppendLine(" And P.plnDepCode=@parDepCode ");
            parStrSql.AppendLine(" Order By P.plnPlanCode ");

            DBBaseTool.ParameterCollection parArray = new DBBaseTool.ParameterCollection();
            parArray.Add(DBSQLTool.GetSqlParameter("@parCodeVer", parCodeVer, SqlDbType.SmallInt));
            parArray.Add(DBSQLTool.GetSqlParameter("@parLevel", ToolsFun.StrFun.atoi(parLevel), SqlDbType.Int));
            parArray.Add(DBSQLTool.GetSqlParameter("@parDate", ToDate(parDate), SqlDbType.VarChar));
            parArray.Add(DBSQLTool.GetSqlParameter("@parJoinCodeFlag", parJoinCodeFlag, SqlDbType.VarChar));
            parArray.Add(DBSQLTool.GetSqlParameter("@parDepCode", parDepCode, SqlDbType.VarChar));

            return DBSQLTool.GetDBTable(parStrSql.ToString(), parArray);
        }

        /// <summary>
        /// Branch plans A of the plans whose code is like parPlanCode, of the version year parCodeVer
        /// (0: any), whose plan is active at parDate; parSelectField is the select list.
        /// </summary>
        public static DataTable GetDepPlanOutlayDT(string parSelectField, int parCodeVer, string parDepCode, string parPlanCode, string parOutlayCode, string parDate,
            string parLevel, string parJoinCodeFlag, bool parDistinct, string parTeamKind, string parFilter, string parOrderBy, bool parShowStop) {
            StringBuilder parStrSql = new StringBuilder();
            parStrSql.AppendLine(" Select " + parSelectField);
            parStrSql.AppendLine(" From codOutlayCode A Join codPlanCode P On P.codCodeVer=A.codCodeVer And P.plnPlanCode=A.plnPlanCode ");
            parStrSql.AppendLine(" Where A.plnPlanCode Like @parPlanCode " + ActiveAtDate);
            if (parCodeVer != 0)
                parStrSql.AppendLine(" And A.codCodeVer=@parCodeVer ");
            parStrSql.AppendLine(" Order By 1 ");

            DBBaseTool.ParameterCollection parArray = new DBBaseTool.ParameterCollection();
            parArray.Add(DBSQLTool.GetSqlParameter("@parCodeVer", parCodeVer, SqlDbType.SmallInt));
            parArray.Add(DBSQLTool.GetSqlParameter("@parPlanCode", parPlanCode, SqlDbType.VarChar));
            parArray.Add(DBSQLTool.GetSqlParameter("@parDate", ToDate(parDate), SqlDbType.VarChar));

            return DBSQLTool.GetDBTable(parStrSql.ToString(), parArray);
        }

        /// <summary>"yyyy/MM/dd", the form of plnCreateDate and plnStopDate, of a date such as "2024/6/5".</summary>
        private static string ToDate(string parDate) {
            return DateTime.Parse(parDate, CultureInfo.InvariantCulture).ToString("yyyy'/'MM'/'dd");
        }
    }
}
