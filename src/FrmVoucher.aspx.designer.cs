namespace UI.TMAccSys.Web
{
    public partial class FrmVoucher
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::MyWebControls.MyTextBox ctl_acmDateB;

        protected global::MyWebControls.MyTextBox ctl_acmDateE;

        protected global::MyWebControls.MyDropDownList ctl_acmWorkUnitNo;

        protected global::MyWebControls.MyDropDownList ctl_acvBgtDepCode;

        protected global::MyWebControls.MyDropDownList ctl_acvAccKind;

        protected global::MyWebControls.MyDropDownList ctl_acvBgtSourCode;

        protected global::MyWebControls.MyTextBox ctl_AcmWordNum;

        protected global::MyWebControls.MyTextBox ctl_acpPayName;

        protected global::MyWebControls.MyDropDownList ctl_AcvExchStatus;

        protected global::MyWebControls.MyTextBox ctl_AcvExchNo;

        protected global::MyWebControls.MyTextBox ctl_acpGroupNo;

        protected global::MyWebControls.MyDropDownList ctl_acvPlanCode;

        protected global::MyWebControls.MyTextBox ctl_acvMemo;

        protected global::MyWebControls.MyDropDownList ctl_acvOutlayCode;

        protected global::System.Web.UI.WebControls.Button btnList;

        protected global::System.Web.UI.WebControls.Button btnExport;

        protected global::System.Web.UI.WebControls.Button BtnSave;

        protected global::System.Web.UI.WebControls.Label lbTotalPay;

        protected global::System.Web.UI.WebControls.Label lbTotalOffSet;

        protected global::System.Web.UI.WebControls.Label lbTotalPayBack;

        protected global::System.Web.UI.WebControls.GridView GridView1;

        protected global::MyDataPager.MyDataPager MyDataPager1;

        protected global::System.Web.UI.WebControls.GridView GridView2;
    }
}
