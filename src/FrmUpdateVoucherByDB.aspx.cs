using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using MyWebTools;
using MySessionTools;
using MyExtensionsTools;
using MyDBTools;

namespace UI.TMAccSys.Web
{
    public partial class FrmUpdateVoucherByDB : System.Web.UI.Page
    {
        #region Method

        protected void Page_Load(object sender, EventArgs e)
        {

        }
        #endregion

        #region Method

        /// <summary>
        /// Copies claim numbers and dates from the yearly ledger tables into voucher lines for one
        /// year. Only lines whose acvExchNo is still blank are filled, so existing claim numbers
        /// are never overwritten.
        /// </summary>
        private void BatchUpdateAcvExchNo(int parAcmYear) {
            StringBuilder parStrSql = new StringBuilder();
            // NullIF turns the blank date placeholder into NULL, so unfilled ledger dates are
            // stored as NULL rather than as blank text.
            parStrSql.AppendLine(@"  Update actPayVisa Set acvExchNo= AM.F_MakeCode, acvExchMakeDate=NullIF(AM.F_MakeDate, '    /  /  '), acvExchPassDate=NullIF(AM.F_PassDate, '    /  /  ')");

            parStrSql.AppendLine("    From actPayVisa PV ");
            parStrSql.AppendLine("    Left Join   ");
            parStrSql.AppendLine("     ( ");
            // The year is part of the table name, so it cannot be passed as a parameter. Because
            // parAcmYear is an int, only digits reach the SQL text.
            parStrSql.AppendLine("         Y" + parAcmYear + "_AccMain AM  ");
            parStrSql.AppendLine("              Join Y" + parAcmYear + @"_AccExch AE ON AM.F_VouKind = AE.F_VouKind AND AM.PK_MainNo = AE.PFK_MainNo  ");
            parStrSql.AppendLine("      )   On  (AE.F_AbatedVouKind = 1) AND (AE.F_AbatedMainNo =  PV.FK_VisaNo) And (AE.F_AbatedDetailNo = PV.FK_DetailNo ) ");

            parStrSql.AppendLine(" Where acmYear=@parAcmYear And IsNull(acvExchNo,'')='' ");
            // This check drops lines with no matching ledger row, so the left join works as an
            // inner join.
            parStrSql.AppendLine("      And IsNull(AM.F_MakeCode,'')<>''");

            DBBaseTool.ParameterCollection parArray = new DBBaseTool.ParameterCollection();
            parArray.Add(DBSQLTool.GetSqlParameter("@parAcmYear", parAcmYear, System.Data.SqlDbType.SmallInt));

            DBSQLTool.GetDBExec(parStrSql.ToString(), parArray);
        }


        #endregion

        protected void Button1_Click(object sender, EventArgs e)
        {
            try
            {
                // Uses the session default year, converted to an integer.
                BatchUpdateAcvExchNo(ExtenNum.ToMyInteger(SessionManager.Default_Year));

                MyWebTools.WebMsgBox.Show("更新完畢。");
            }
            catch (System.Exception ex)
            {
                MyWebTools.WebMsgBox.Show(ex.Message);
            }
        }


    }
}
