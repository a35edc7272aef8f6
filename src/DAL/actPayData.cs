/*
 * Reads and writes the claim numbers (acvExchNo) of pay lines in actPayVisa. Two batch updates
 * fill the year's empty claim numbers: the first from the year's AccMain and AccExch tables, the
 * second from another line of the same pay, so running the second after the first also spreads the
 * numbers the first found. GetSelectSql builds the one query that both list readers wrap, the full
 * one and the paged one with its count. UpdateAcvExchNo writes the claims of a pay line, its
 * offset line and its payback line in a transaction the caller owns.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using MyDBTools;

namespace DB.TMAccSys.DAT
{
    /// <summary>Pay lines (actPayVisa) of voucher lines (actVisa) and their claim numbers.</summary>
    public class actPayData
    {
        /// <summary>
        /// Gives each pay line of year parAcmYear the make code and dates of the exchange voucher
        /// whose AccExch row points at that line's voucher line, with F_AbatedVouKind 1.
        /// </summary>
        public static void BatchUpdateAcvExchNo(int parAcmYear) {
            StringBuilder parStrSql = new StringBuilder();
            // NullIF turns the blank date text into NULL, so a missing make or pass date is stored
            // as NULL, not as blanks.
            parStrSql.AppendLine(@"  Update actPayVisa Set acvExchNo= AM.F_MakeCode, acvExchMakeDate=NullIF(AM.F_MakeDate, '    /  /  '), acvExchPassDate=NullIF(AM.F_PassDate, '    /  /  ')");

            parStrSql.AppendLine("    From actPayVisa PV ");
            parStrSql.AppendLine("    Left Join   ");
            parStrSql.AppendLine("     ( ");
            // The table names carry the year, so parAcmYear goes into the SQL text; as an int it
            // adds only digits, for example 113 gives Y113_AccMain.
            parStrSql.AppendLine("         Y" + parAcmYear + "_AccMain AM  ");
            parStrSql.AppendLine("              Join Y" + parAcmYear + @"_AccExch AE ON AM.F_VouKind = AE.F_VouKind AND AM.PK_MainNo = AE.PFK_MainNo  ");
            // Lines with no matching exchange get NULL here; the F_MakeCode filter below drops
            // them, so they are left unchanged.
            parStrSql.AppendLine("      )   On  (AE.F_AbatedVouKind = 1) AND (AE.F_AbatedMainNo =  PV.FK_VisaNo) And (AE.F_AbatedDetailNo = PV.FK_DetailNo ) ");

            // Only lines still without a number are touched, so a second run keeps the numbers
            // already set.
            parStrSql.AppendLine(" Where acmYear=@parAcmYear And IsNull(acvExchNo,'')='' ");
            parStrSql.AppendLine("      And IsNull(AM.F_MakeCode,'')<>''");

            DBBaseTool.ParameterCollection parArray = new DBBaseTool.ParameterCollection();
            parArray.Add(DBSQLTool.GetSqlParameter("@parAcmYear", parAcmYear, System.Data.SqlDbType.SmallInt));

            DBSQLTool.GetDBExec(parStrSql.ToString(), parArray);
        }

        /// <summary>Pay lines of the year without a claim number take those of another line of the same pay.</summary>
        public static void BatchUpdateAllAcvExchNoInPV1(int parAcmYear) {
            StringBuilder parStrSql = new StringBuilder();
            parStrSql.AppendLine(" Update PV Set acvExchNo=PV1.acvExchNo, acvExchMakeDate=PV1.acvExchMakeDate, acvExchPassDate=PV1.acvExchPassDate");
            parStrSql.AppendLine(" From actPayVisa PV ");
            // When several lines of the pay have a number, the query does not set which one a line
            // copies.
            parStrSql.AppendLine(" Join actPayVisa PV1 On PV1.acpPayYear=PV.acpPayYear And PV1.acpPayNo=PV.acpPayNo And IsNull(PV1.acvExchNo,'')<>'' ");
            parStrSql.AppendLine(" Where PV.acmYear=@parAcmYear And IsNull(PV.acvExchNo,'')='' ");

            DBBaseTool.ParameterCollection parArray = new DBBaseTool.ParameterCollection();
            parArray.Add(DBSQLTool.GetSqlParameter("@parAcmYear", parAcmYear, SqlDbType.SmallInt));

            DBSQLTool.GetDBExec(parStrSql.ToString(), parArray);
        }

        /// <summary>The list DS joined to actMain M: a row per pay line PV of a line V; PV1 pays V's payback line.</summary>
        private static string GetSelectSql(string parColumns, string parWhere) {
            // parWhere follows "Where 1=1", so it must be empty or begin with " And", as
            // AutoGenWhereText builds it.
            StringBuilder parStrSql = new StringBuilder();
            parStrSql.AppendLine(" Select " + parColumns + " From ( ");
            parStrSql.AppendLine(" Select V.*, PV.acpPayYear, PV.acpPayNo, PV.acvSubNo, PV.acvExchNo, PV.acvExchMakeDate, P.acpPayName, P.acpGroupNo, ");
            parStrSql.AppendLine(" PV1.acpPayNo As acpPayNo1, PV1.acvSubNo As acvSubNo1, PV1.acvExchNo As acvExchNo1, PV1.acvExchMakeDate As acvExchMakeDate1 ");
            parStrSql.AppendLine(" From actPayVisa PV ");
            parStrSql.AppendLine(" Join actVisa V On V.acmYear=PV.acmYear And V.acmNo=PV.FK_VisaNo And V.acvNo=PV.FK_DetailNo ");
            parStrSql.AppendLine(" Join actPay P On P.acpPayYear=PV.acpPayYear And P.acpPayNo=PV.acpPayNo ");
            // A left join, so lines with no payback line still appear, with the PV1 columns NULL.
            parStrSql.AppendLine(" Left Join actPayVisa PV1 On PV1.acmYear=V.acmYear And PV1.FK_VisaNo=V.acmNo1 And PV1.FK_DetailNo=V.acvNo1 ");
            parStrSql.AppendLine(" ) DS Join actMain M On M.acmYear=DS.acmYear And M.acmNo=DS.acmNo ");
            parStrSql.AppendLine(" Where 1=1 " + parWhere);
            return parStrSql.ToString();
        }

        private const string ListColumns = "DS.*, M.acmDate, M.AcmWordNum";
        /// <summary>
        /// Both readers order by this list, so a page holds the same rows the full list shows at
        /// those places.
        /// </summary>
        private const string ListOrder = "DS.acmYear, DS.acmNo, DS.acvNo, DS.acpPayNo, DS.acvSubNo";

        /// <summary>Every row of the list that matches parWhere.</summary>
        public static DataTable GetSelectDT(string parWhere, string parOrderBy, DBBaseTool.ParameterCollection parParams) {
            return DBSQLTool.GetDBTable(GetSelectSql(ListColumns, parWhere) + " Order By " + ListOrder, parParams);
        }

        /// <summary>Rows parStartRec to parEndRec (1-based, inclusive) of the list, and the count of all matching rows.</summary>
        public static DataTable GetSelectDT(int parStartRec, int parEndRec, string parWhere, string parOrderBy, ref int parRecordCount, DBBaseTool.ParameterCollection parParams) {
            // The count runs with the same parParams before the page query; Run clears them from
            // its command afterwards, so they can be added to the next one.
            parRecordCount = System.Convert.ToInt32(DBSQLTool.GetDBTable(GetSelectSql("Count(*)", parWhere), parParams).Rows[0][0]);

            DBBaseTool.ParameterCollection parArray = new DBBaseTool.ParameterCollection();
            // A new collection keeps @parStartRec and @parEndRec out of the caller's; parParams
            // must not be null here, or AddRange throws.
            parArray.AddRange(parParams);
            parArray.Add(DBSQLTool.GetSqlParameter("@parStartRec", parStartRec, SqlDbType.Int));
            parArray.Add(DBSQLTool.GetSqlParameter("@parEndRec", parEndRec, SqlDbType.Int));

            // ROW_NUMBER can't be filtered in its own select, so the outer query keeps RowNo
            // between the bounds; 21 and 40 give the second page of 20.
            string strSql = " Select * From ( " + GetSelectSql("ROW_NUMBER() Over (Order By " + ListOrder + ") As RowNo, " + ListColumns, parWhere) + " ) T "
                + " Where RowNo Between @parStartRec And @parEndRec Order By RowNo";
            return DBSQLTool.GetDBTable(strSql, parArray);
        }

        /// <summary>
        /// In the caller's transaction: the claim to the pay line and to those of its offset line (acmNo2, acvNo2),
        /// the payback claim to PV1, the pay line of the payback line (acmNo1, acvNo1).
        /// </summary>
        public static void UpdateAcvExchNo(int parAcmYear, int parAcmNo, int parAcvNo, int parAcmNo1, int parAcvNo1, int parAcmNo2, int parAcvNo2,
            int parAcpPayYear, int parAcpPayNo, int parAcvSubNo, int parAcpPayNo1, int parAcvSubNo1,
            string parAcvExchNo, string parAcvExchMakeDate, string parAcvExchNo1, string parAcvExchMakeDate1, SqlConnection parConn, SqlTransaction parTrans) {
            StringBuilder parStrSql = new StringBuilder();
            // The first update sets the pay line, found by its full key, and every pay line of the
            // offset line; the second sets the payback line's pay line.
            parStrSql.AppendLine(" Update actPayVisa Set acvExchNo=@parAcvExchNo, acvExchMakeDate=@parAcvExchMakeDate ");
            parStrSql.AppendLine(" Where (acpPayYear=@parAcpPayYear And acpPayNo=@parAcpPayNo And acvSubNo=@parAcvSubNo And acmYear=@parAcmYear And FK_VisaNo=@parAcmNo And FK_DetailNo=@parAcvNo) ");
            parStrSql.AppendLine(" Or (acmYear=@parAcmYear And FK_VisaNo=@parAcmNo2 And FK_DetailNo=@parAcvNo2); ");
            parStrSql.AppendLine(" Update actPayVisa Set acvExchNo=@parAcvExchNo1, acvExchMakeDate=@parAcvExchMakeDate1 ");
            parStrSql.AppendLine(" Where acpPayNo=@parAcpPayNo1 And acvSubNo=@parAcvSubNo1 And acmYear=@parAcmYear And FK_VisaNo=@parAcmNo1 And FK_DetailNo=@parAcvNo1 ");

            DBBaseTool.ParameterCollection parArray = new DBBaseTool.ParameterCollection();
            // All twelve keys are ints, so one loop adds them as Int parameters.
            Dictionary<string, int> dicKeys = new Dictionary<string, int> {
                { "@parAcmYear", parAcmYear }, { "@parAcmNo", parAcmNo }, { "@parAcvNo", parAcvNo }, { "@parAcmNo1", parAcmNo1 }, { "@parAcvNo1", parAcvNo1 },
                { "@parAcmNo2", parAcmNo2 }, { "@parAcvNo2", parAcvNo2 }, { "@parAcpPayYear", parAcpPayYear }, { "@parAcpPayNo", parAcpPayNo },
                { "@parAcvSubNo", parAcvSubNo }, { "@parAcpPayNo1", parAcpPayNo1 }, { "@parAcvSubNo1", parAcvSubNo1 } };
            foreach (KeyValuePair<string, int> kv in dicKeys)
                parArray.Add(DBSQLTool.GetSqlParameter(kv.Key, kv.Value, SqlDbType.Int));
            // GetSqlParameter turns a null string into DBNull, so passing null clears the number
            // or date.
            parArray.Add(DBSQLTool.GetSqlParameter("@parAcvExchNo", parAcvExchNo, SqlDbType.VarChar));
            parArray.Add(DBSQLTool.GetSqlParameter("@parAcvExchMakeDate", parAcvExchMakeDate, SqlDbType.VarChar));
            parArray.Add(DBSQLTool.GetSqlParameter("@parAcvExchNo1", parAcvExchNo1, SqlDbType.VarChar));
            parArray.Add(DBSQLTool.GetSqlParameter("@parAcvExchMakeDate1", parAcvExchMakeDate1, SqlDbType.VarChar));

            // Uses the caller's connection and transaction; Run does not close a connection it was
            // given, and commit or rollback is left to the caller.
            DBSQLTool.GetDBExec(parStrSql.ToString(), parArray, parConn, parTrans);
        }
    }
}
