/*
 * Page with one button that recalculates exchange numbers in bulk, through
 * actPayData.BatchUpdateAcvExchNo, for the session's default year.
 */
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

        private void BatchUpdateAcvExchNo(int parAcmYear) {
            DB.TMAccSys.DAT.actPayData.BatchUpdateAcvExchNo(parAcmYear);
        }


        #endregion

        protected void Button1_Click(object sender, EventArgs e)
        {
            try
            {
                // Default_Year is converted with ToMyInteger before the call. Any exception from
                // the update is shown as its message in place of the completion notice.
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
