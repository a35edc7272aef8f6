namespace UI.TMAccSys.Web
{
    public partial class FrmUpdateVoucherByDB
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Button Button1;
    }
}
