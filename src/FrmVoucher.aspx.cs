/*
 * Voucher query page. Users filter rows read through actPayData, list them page by page with
 * totals, edit exchange numbers and their dates on checked rows, and export the matches as an
 * Excel file. GetWhereTxt builds one WHERE text and parameter set from the controls. LoadGridData
 * uses it for the grid and the export, and GetTotalData uses it for the totals, so all three
 * filter alike. On first load, LoadPlanData and LoadOulData fill the plan and branch-plan lists,
 * and GetLastPlanCodeSQL writes the SQL for the extra items that GetPreviousPlan appends. A save
 * runs every checked row's update inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using System.Web.UI.HtmlControls;    
using DB.TMAccSys.DAT;
using MyWebTools;
using MySessionTools;
using MyExtensionsTools;
using MyDBTools;
using MyDateTools;
using DB.BasicData.DAT;
using DB.SystemData.DAT;
using DB.LSBAct.DAT;

namespace UI.TMAccSys.Web
{
    public partial class FrmVoucher : MyCoreTools.MyBasePage
    {
        /// <summary>
        /// Default year as an integer, read by LoadPlanData and LoadOulData. Page_Load sets it
        /// again on every request because a new page instance serves each one.
        /// </summary>
        int intDefYear = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            intDefYear = ExtenNum.ToMyInteger(SessionManager.Default_Year);

            if (!IsPostBack)
            {
                // The default range runs from 1 January of the default year to the date
                // GetChtWorkSysDate returns for that year.
                ctl_acmDateB.Text = SessionManager.Default_Year + "/01/01";
                ctl_acmDateE.Text = DateTool.GetChtWorkSysDate(ExtenNum.ToMyInteger(SessionManager.Default_Year), true);

                DataTable parDT = null;
                DropDownList parDDL = null;

                //明細分類帳編號
                parDT = BasicDataDT.GetDepDT();
                parDDL = ctl_acvBgtDepCode;
                DDLTools.BindData(ref parDDL, ref parDT, SessionManager.SelItemText, SessionManager.SelItemValue, false, true);

                //主管機關
                parDDL = ctl_acmWorkUnitNo;
                // Reuses the department table loaded above, so this list offers the same items as
                // ctl_acvBgtDepCode.
                DDLTools.BindData(ref parDDL, ref parDT, SessionManager.SelItemText, SessionManager.SelItemValue, false, true);

                //會計科目
                parDT = BasicDataDT.GetAccKindDT();
                parDDL = ctl_acvAccKind;
                DDLTools.BindData(ref parDDL, ref parDT, SessionManager.SelItemText, SessionManager.SelItemValue, false, true);

                //經費來源
                parDT = BasicDataDT.GetBgtSourceDT(null, SessionManager.Default_Year, null, null, 1, null, null, null, null);
                parDDL = ctl_acvBgtSourCode;
                DDLTools.BindData(ref parDDL, ref parDT, SessionManager.SelItemText, SessionManager.SelItemValue, false, true);

                //業務計劃
                LoadPlanData();
                // Must follow LoadPlanData because LoadOulData reads the selected value of the
                // plan list that LoadPlanData fills. Null means no branch item is preselected.
                LoadOulData(null);


                try
                {
                    // Exchange numbers for the default year are recalculated in bulk on every
                    // first load, before any query. A failure only shows its message, and the page
                    // still renders with its lists filled.
                    actPayData.BatchUpdateAcvExchNo(ExtenNum.ToMyInteger(SessionManager.Default_Year));
                    actPayData.BatchUpdateAllAcvExchNoInPV1(ExtenNum.ToMyInteger(SessionManager.Default_Year));
                }
                catch (System.Exception ex)
                {
                    MyWebTools.WebMsgBox.Show(ex.Message);
                }
            }
        }

        protected void btnList_Click(object sender, EventArgs e)
        {
            BindGrid1Data();

            // Keeps the grid's header row visible when the query returns no rows.
            GridViewTool.EmptyGridShowHeader(ref GridView1);
        }

        #region 請款憑證 1
        //繫結資料到GridView
        private void BindGrid1Data()
        {
            DataTable parDT = LoadGridData(false);

            GridView1.DataSource = parDT;
            GridView1.DataBind();

            // Totals cover every row that matches the filter, not only the shown page, because
            // GetTotalData queries without a row range.
            GetTotalData();
        }

        //帶出統計資料
        private void GetTotalData()
        {
            string parWhere = null;
            DataTable parDT = null;
            DBBaseTool.ParameterCollection parParams = new DBBaseTool.ParameterCollection();

            GetWhereTxt(ref parWhere, ref parParams);

            parDT = actPayData.GetSelectDT(parWhere, null, parParams);
            // DataTable.Compute sums each column over all returned rows, and ToMyNumberFormat
            // formats the result from its string form.
            this.lbTotalPay.Text = ExtenNum.ToMyNumberFormat(parDT.Compute("Sum(acvMoney)", "").ToString());
            this.lbTotalOffSet.Text = ExtenNum.ToMyNumberFormat(parDT.Compute("Sum(acvOffSetMoney)", "").ToString());
            this.lbTotalPayBack.Text = ExtenNum.ToMyNumberFormat(parDT.Compute("Sum(acvAdjustMoney)", "").ToString());
        }

        //取得查詢條件
        private void GetWhereTxt(ref string parWhereTxt, ref DBBaseTool.ParameterCollection parParams) {
            // Set when the plan code carries its year. The branch-plan block below then does not
            // add @parAcvOutlayYear a second time, even though it appends the same year condition,
            // so the plan's year is the one bound.
            bool blnIsFullCode = false;

            //filter
            MyAutoDataCollection.AutoGenWhereText.GetWhereText(ref parWhereTxt, ref parParams);

            //業務計劃
            string planCode = ObjCtrlTool.GetCtrlVal("ctl_acvPlanCode").ToString();
            if (!string.IsNullOrEmpty(planCode))
            {
                parWhereTxt += @" And acvPlanCode =@parAcvPlanCode";

                // Plan values can come as 'year:code'. For example, '113:A01' binds year 113 as
                // smallint and code 'A01'. A value without ':' filters on the code alone.
                if (planCode.IndexOf(":") >= 0)
                {
                    parWhereTxt += @" And acvOutlayYear =@parAcvOutlayYear";
                    parParams.Add(DBSQLTool.GetSqlParameter("@parAcvOutlayYear", planCode.Split(':')[0], SqlDbType.SmallInt));

                    parParams.Add(DBSQLTool.GetSqlParameter("@parAcvPlanCode", planCode.Split(':')[1], SqlDbType.VarChar));
                    blnIsFullCode = true;
                }
                else
                    parParams.Add(DBSQLTool.GetSqlParameter("@parAcvPlanCode", planCode, SqlDbType.VarChar));
            }

            //業務計劃-分支計劃
            string oulCode = ObjCtrlTool.GetCtrlVal("ctl_acvOutlayCode").ToString();
            if (!string.IsNullOrEmpty(oulCode))
            {
                parWhereTxt += @" And acvOutlayCode =@parAcvOutlayCode";

                // Same 'year:code' split for the branch plan. When both lists carry a year, both
                // conditions use the one parameter already bound from the plan.
                if (oulCode.IndexOf(":") >= 0)
                {
                    parWhereTxt += @" And acvOutlayYear =@parAcvOutlayYear";
                    if (!blnIsFullCode)
                        parParams.Add(DBSQLTool.GetSqlParameter("@parAcvOutlayYear", oulCode.Split(':')[0], SqlDbType.SmallInt));
                    parParams.Add(DBSQLTool.GetSqlParameter("@parAcvOutlayCode", oulCode.Split(':')[1], SqlDbType.VarChar));
                }
                else
                    parParams.Add(DBSQLTool.GetSqlParameter("@parAcvOutlayCode", oulCode, SqlDbType.VarChar));
            }

            //請款書號
            string acvExchNo = ObjCtrlTool.GetCtrlVal("ctl_AcvExchNo").ToString().Trim();
            // The trimmed number matches either acvExchNo or acvExchNo1.
            if (!string.IsNullOrEmpty(acvExchNo))
            {
                parWhereTxt += @" And (acvExchNo=@parAcvExchNo Or acvExchNo1=@parAcvExchNo)";
                parParams.Add(DBSQLTool.GetSqlParameter("@parAcvExchNo", acvExchNo, SqlDbType.VarChar));
            }

            //請款書狀態
            string acvExchStatus = ObjCtrlTool.GetCtrlVal("ctl_AcvExchStatus").ToString();
            if (!string.IsNullOrEmpty(acvExchStatus))
            {
                // Status '0' keeps two kinds of rows. One kind has acvExchNo equal to '' while
                // acvMoney or acvOffSetMoney is nonzero; with both amounts zero, acvExchNo must
                // instead equal the trimmed DS.acmYear. The other kind has acvExchNo1 equal to ''
                // while acvAdjustMoney is positive; otherwise acvExchNo1 must equal DS.acmYear.
                if (acvExchStatus == "0")
                {
                    parWhereTxt += @"  
                                 And  (
		                                IsNull(acvExchNo,'')= convert(varchar(10), (Case When IsNull(acvMoney,0)<>0 Or IsNull(acvOffSetMoney,0)<>0 Then '' Else IsNull(LTrim(DS.acmYear),0) End))
		                                Or IsNull(acvExchNo1,'') = convert(varchar(10), (Case When IsNull(acvAdjustMoney,0)>0 Then '' Else IsNull(LTrim(DS.acmYear),0) End))
                                      )";
                }
                else
                {
                    // Any other status keeps rows with a non-empty acvExchNo and a nonzero
                    // acvMoney or acvOffSetMoney, or rows with a non-empty acvExchNo1 and a
                    // positive acvAdjustMoney. When the amounts are zero, the Case yields the
                    // column itself, so the inequality is false.
                    parWhereTxt += @"
                                 And  (
		                                IsNull(acvExchNo,'') <> convert(varchar(10), (Case When IsNull(acvMoney,0)<>0 Or IsNull(acvOffSetMoney,0)<>0 Then '' Else IsNull(acvExchNo,'') End) )
		                                Or IsNull(acvExchNo1,'') <> convert(varchar(10), (Case When IsNull(acvAdjustMoney,0)>0 Then '' Else IsNull(acvExchNo1,'')  End))
                                      )";
                }
            }

            // The MenuID query string value decides whether rows with acmKidNum 'TCase' or
            // 'TOther' are hidden. Without a MenuID, no condition is added.
            string thisMenuID = Request.QueryString["MenuID"];
            if (thisMenuID != null) //撿查這個功能有沒有 TFlag=1
            {
                SortedList parThisMenuMode = SysDataDT.GetMenuModeDT(thisMenuID, null);
                // Only a menu row with a non-empty PK_MnuNo is examined.
                if (!string.IsNullOrEmpty(parThisMenuMode["PK_MnuNo"] + ""))
                {
                    // mnuMode holds "key=value" pairs joined by '&'. A menu without a pair whose
                    // text contains "TFlag" reads as TFlag 0.
                    string[] strMenuModes = parThisMenuMode["mnuMode"].ToString().Split('&');
                    string strTFlag = strMenuModes.Where(x => x.Contains("TFlag")).FirstOrDefault() ?? "";
                    string strTFlagValue = "0";
                    if (strTFlag.Length > 0)
                        strTFlagValue = strTFlag.Split('=')[1];

                    // For mnuMode 'A=1&TFlag=1' the value is '1', so the condition is added. A
                    // null acmKidNum becomes 'Case', so those rows stay.
                    if (strTFlagValue == "1")
                        parWhereTxt += " AND IsNull(M.acmKidNum,'Case') NOT IN ('TCase','TOther') ";
                }
            }
        }

        //查詢資料
        private DataTable LoadGridData(bool isExport)
        {
            string parWhere = null;
            DataTable parDT = null;
            DBBaseTool.ParameterCollection parParams = new DBBaseTool.ParameterCollection();

            GetWhereTxt(ref parWhere, ref parParams);

            int intStartRec = 0, intEndRec = 0, intRecordCount = 0;

            // Pager pages start at 1. PageSize 20 and CurrentPage 3 give rows 41 to 60, both ends
            // inclusive.
            intStartRec = MyDataPager1.PageSize * (MyDataPager1.CurrentPage - 1) + 1;
            intEndRec = MyDataPager1.PageSize * MyDataPager1.CurrentPage;

            // Export ignores the row range and returns every matching row. In that case
            // intRecordCount stays 0, so the pager's DataQty is set to 0. The paged call fills the
            // count by ref.
            if (isExport)
                parDT = actPayData.GetSelectDT(parWhere, null, parParams);
            else
                parDT = actPayData.GetSelectDT(intStartRec, intEndRec, parWhere, null, ref intRecordCount, parParams);

            MyDataPager1.DataQty = intRecordCount;

            return parDT;
        }

        //換頁
        public void MyDataPager1_PageChanged(object sender, EventArgs e)
        {
            // Rebinds at the pager's new CurrentPage, which reruns the filter and the totals.
            BindGrid1Data();
        }

        //預算科目
        private void GetPreviousPlan()
        {
            DataTable myDT = null;
            SqlConnection objConn = null;
            SqlTransaction objTrans = null;

            string strSQL = null;
            // Mode '2' takes branch items from every department; other modes limit them to the
            // selected ledger department. GetFlag 2 with ':' yields Code values of the form
            // 'year:planCode'.
            if (objParamBox.Get_Mode == "2")
                strSQL = GetLastPlanCodeSQL(0, null, null, null, null, null, 0, null, null, null, 2, false, ":");
            else
                strSQL = GetLastPlanCodeSQL(0, ctl_acvBgtDepCode.SelectedValue, null, null, null, null, 0, null, null, null, 2, false, ":");

            myDT = DBSQLTool.GetDBTable(strSQL, null, ref objConn, ref objTrans);
            // Each row's first two columns, Code and Name, go to AddItem with position -1 on
            // ctl_acvOutlayCode. Nothing in this method clears the list first.
            for (int i = 0; i <= myDT.Rows.Count - 1; i++)
            {
                ListItemCollection myColl = ctl_acvOutlayCode.Items;
                DDLTools.AddItem(ref myColl, myDT.Rows[i][0].ToString(), myDT.Rows[i][1].ToString(), -1);
            }
        }

        /*
         ----------------------------------
         Function:---------最後一次業務計畫
         ----------------------------------
         */
        private string GetLastPlanCodeSQL(
            int     WorkYear        ,
            string  DepCode         ,
            string  TeamKind        ,
            string  OutlayCode      ,
            string  LevelStr        ,
            string  DateStr         ,
            int     oulYear         , 
            string  Code            ,
            string  SelectField     , 
            string  Filter          ,
            int     GetFlag         ,
            bool    FullNameFlag    ,
            string  JoinCodeFlag    
            )
        //----------------------------------
        //GetFlag :  0 :非僅有才顯示,1 :僅有才顯示,2 :兩者都顯示
        //----------------------------------
        {
            //組成SQL內容-----------
            string SelectStr = null;
            //-----------------------
            if (SelectField != null && SelectField.StartsWith(",") == false)
            {
                // A SelectField that does not start with ',' replaces the whole select list. One
                // that starts with ',' is appended after the default Code and Name columns.
                SelectStr = " Select " + SelectField ;
            }
            else
            {
                if (JoinCodeFlag != "")
                {
                    // A non-empty JoinCodeFlag prefixes Code with codCodeVer and the flag. For
                    // example, codCodeVer 113, flag ':' and plan 'A01' give '113:A01'.
                    SelectStr = "SELECT DISTINCT LTRIM(STR(A.codCodeVer))+'" + JoinCodeFlag + "'+";
                }
                else
                {
                    SelectStr = "SELECT DISTINCT ";
                }

                if (FullNameFlag)
                {
                    // FullNameFlag prefixes the name with the parent plan's name from alias C when
                    // a parent exists.
                    SelectStr = SelectStr + "A.plnPlanCode as Code,A.plnPlanCode +' '+'('+ Convert(varchar(3) ,A.codCodeVer)+'年度)'+CASE WHEN C.plnPlanCode IS NULL THEN A.plnPlanName WHEN C.plnPlanCode IS NOT NULL THEN C.plnPlanName + '－' + A.plnPlanName END As Name ";
                }
                else
                {
                    SelectStr = SelectStr + "A.plnPlanCode as Code,A.plnPlanCode +' '+'('+Convert(varchar(3) ,A.codCodeVer)+'年度)'+A.plnPlanName as Name";
                }

                if (SelectField != null)
                {
                    SelectStr = SelectStr + SelectField;
                }
            }

            //-----------------------
            SelectStr = SelectStr + " FROM actVisa W JOIN actMain M ON M.acmYear=W.acmYear and M.acmNo=W.acmNo And W.acmYear>W.acvOutlayYear JOIN codPlanCode A ON (W.acvOutlayYear=0 or W.acvOutlayYear=A.codCodeVer) AND (W.acvPlanCode='' or  W.acvPlanCode Like A.plnPlanCode+'%')";

            if (GetFlag > 0)
            {
                // Alias B holds child plans of A: same version, and a code that extends A's by at
                // least one character. GetFlag 1 and 2 use B below. A given LevelStr is also added
                // to this join's ON clause.
                SelectStr = SelectStr + " LEFT OUTER JOIN codPlanCode B ON A.codCodeVer=B.codCodeVer AND B.plnPlanCode LIKE A.plnPlanCode + '_%'";
                if (LevelStr != null)
                {
                     // A level that atoi reads as nonzero becomes '>= n'. Any other text is copied
                     // as is, so it must carry its own operator.
                     if (ToolsFun.StrFun.atoi(LevelStr) != 0)
                         SelectStr = SelectStr + " AND A.plnLevel >=" + ToolsFun.StrFun.atoi(LevelStr) + " ";
                     else
                         SelectStr = SelectStr + " AND A.plnLevel " + LevelStr + " ";
                }
            }
            if (FullNameFlag)
            {
                // Alias C is A's direct parent: a plan whose code A starts with and whose level is
                // one lower.
                SelectStr = SelectStr + " LEFT OUTER JOIN codPlanCode C ON A.codCodeVer=C.codCodeVer AND A.plnPlanCode LIKE C.plnPlanCode + '_%' AND A.plnLevel = C.plnLevel + 1";
            }

            //組成WHERE內容--------------
            string WhereStr = null;
            if (JoinCodeFlag != "")
            {
                int iCodeVer = 0;
                if (Code != null && Code.IndexOf(JoinCodeFlag) >= 0)
                {
                    iCodeVer = ToolsFun.StrFun.atoi(Code) ;
                }
                else if (OutlayCode != null && OutlayCode.IndexOf(JoinCodeFlag) >= 0)
                {
                    iCodeVer = ToolsFun.StrFun.atoi(OutlayCode) ;
                }
                if (iCodeVer != 0)
                {
                    oulYear = iCodeVer ;
                }
            }
            //-----------------------
            if (WorkYear == 0)
            {
                // With WorkYear 0, the year comes from GetWorkCYear on DateStr. Every query is
                // limited to vouchers of that acmYear.
                WorkYear = ToolsFun.WebDateFun.GetWorkCYear(DateStr , 0);
            }
            WhereStr = " W.acmYear=" + WorkYear;
            if (DateStr != null)
            {
                string beginDate, endDate;
                // DateStr holds one date or two dates joined by ','. StrToDate gets 1 for the
                // start bound and 31 for the end bound. Plans must be created by the end and
                // either not flagged 'Y' as stopped or stopped after the start.
                if (DateStr.IndexOf(",") >= 0)
                {
                    string[] aDateStr = DateStr.Split(',');
                    beginDate = ToolsFun.WebDateFun.StrToDate(aDateStr[0],1);
                    endDate = ToolsFun.WebDateFun.StrToDate(aDateStr[1],31);
                }
                else
                {
                    beginDate = ToolsFun.WebDateFun.StrToDate(DateStr,1);
                    endDate = ToolsFun.WebDateFun.StrToDate(DateStr,31);
                }
                WhereStr = WhereStr + "  AND (ISNULL( A.plnCreateDate,'')<='" + endDate + "' AND ( ISNULL(A.plnStopFlag,'')<>'Y' OR A.plnStopDate>'" + beginDate + "') ";
            }
            if (Code != null)
            {
                // A code holding JoinCodeFlag is matched on its part after the flag, so '113:A01'
                // becomes Like 'A01'. Single quotes are doubled before the text enters the SQL.
                if (JoinCodeFlag != null && Code != null && Code.IndexOf(JoinCodeFlag) >= 0)
                {
                    WhereStr = WhereStr + " AND A.plnPlanCode Like '" + Code.Split(new string[] { JoinCodeFlag }, StringSplitOptions.None)[1].Replace("'", "''") + "' ";
                }
                else
                {
                    WhereStr = WhereStr + " AND A.plnPlanCode Like '" + Code.Replace("'", "''") + "' ";
                }
            }
            if (LevelStr != null)
            {
                LevelStr = LevelStr.Trim();
                if (ToolsFun.StrFun.atoi(LevelStr) != 0)
                {
                    WhereStr = WhereStr + " AND A.plnLevel >=" + ToolsFun.StrFun.atoi(LevelStr) + " ";
                }
                else
                {
                    WhereStr = WhereStr + " AND A.plnLevel " + LevelStr + " ";
                }
            }

            if (DepCode != null)
            {
                // The department must match M.acmBgtUnitNo, or acmWorkUnitNo when that is null or
                // empty.
                WhereStr = WhereStr + " AND (IsNull(NullIF(M.acmBgtUnitNo,''),acmWorkUnitNo)='" + DepCode.Replace("'", "''") + "')";
            }
            if (OutlayCode != null)
            {
                // Rows with an empty W.acvOutlayCode pass this condition whatever code is given.
                if (JoinCodeFlag != null && OutlayCode != null && OutlayCode.IndexOf(JoinCodeFlag) >= 0)
                {
                    WhereStr = WhereStr + " AND (W.acvOutlayCode='' OR W.acvOutlayCode Like '" + OutlayCode.Split(new string[] { JoinCodeFlag }, StringSplitOptions.None)[1].Replace("'", "''") + "')";
                }
                else
                {
                    WhereStr = WhereStr + " AND (W.acvOutlayCode='' OR W.acvOutlayCode Like '" + OutlayCode.Replace("'", "''") + "')";
                }
            }
            if (Filter != null)
            {
                // Filter text is appended unchanged.
                WhereStr = WhereStr + " AND " + Filter;
            }

            //組成SQL內容-----------
            string strSQL = null;
            //-----------------------
            if (WhereStr != null)
            {
                strSQL = SelectStr + " WHERE (" + WhereStr + ")";
            }else{
                strSQL = SelectStr + " WHERE 1=1 ";
            }

            // GetFlag 2 adds the same conditions rewritten for B, after an Or placed outside the
            // parenthesized WHERE. For example, ' AND A.plnLevel >=2' becomes ' AND B.plnLevel
            // >=2'. Only ' A.' preceded by a space is rewritten.
            if (GetFlag == 2)
            {
                strSQL = strSQL + " Or " + WhereStr.Replace(" A.", " B.") + " ";
            }
            else if(GetFlag == 1) 
            {
                // GetFlag 1 keeps plans without children in B. With FullNameFlag, it also keeps
                // plans that have a parent in C.
                if (FullNameFlag)
                {
                    strSQL = strSQL + " AND (C.plnPlanCode IS NOT NULL OR B.plnPlanCode IS NULL)";
                }
                else
                {
                    strSQL = strSQL + " AND B.plnPlanCode IS NULL";
                }	
            }
            //-----------------------
            return strSQL;
        }


        /// <summary>
        /// 取得業務計劃
        /// </summary>
        private void LoadPlanData()
        {
            // Month and day are not zero-padded. For example, intDefYear 112 on 7 May gives
            // '2023/5/7'.
            string nowDate = (intDefYear + 1911).ToString() + "/" + System.DateTime.Today.Month + "/" + System.DateTime.Today.Day;

            DataTable parDT;

            // Mode '2' loads plans for all departments. Other modes pass the selected ledger
            // department, so ctl_acvBgtDepCode must already be bound.
            if (objParamBox.Get_Mode == "2")
                parDT = BaseCodeDT.GetDepPlanDT(null, intDefYear, null, null, nowDate, "1", ":", false, "2", null, null, false, false);
            else
                parDT = BaseCodeDT.GetDepPlanDT(null, intDefYear, ctl_acvBgtDepCode.SelectedValue, null, nowDate, "1", ":", false, "2", null, null, false, false);

            // The plan list is looked up by ID and bound only if found. GetPreviousPlan then
            // appends its items to the branch-plan list.
            DropDownList cwPlanCode = (DropDownList)ObjCtrlTool.FindCtrl("ctl_acvPlanCode");
            if (cwPlanCode != null) DDLTools.BindData(ref cwPlanCode, ref parDT, SessionManager.SelItemText, SessionManager.SelItemValue, false, false);

            //業務計劃-分支計劃
            GetPreviousPlan();
        }

        //取得分支科目
        private void LoadOulData(string parOulCode)
        {
            DataTable parDT;
            // The date is the last day of the current month in the shifted year, with the month
            // zero-padded. For example, intDefYear 112 in February gives '2023/02/28'.
            string strNowDate = (intDefYear + 1911) + "/" + System.DateTime.Today.Month.ToString("00")
                + "/" + System.DateTime.DaysInMonth(intDefYear + 1911, System.DateTime.Today.Month);
            int intPlanYear = 0;
            string strPlancode = "";

            // Plan value 'B' clears the branch list. 'A' holds no ':', so it queries with year 0
            // and an empty plan code, without a wildcard. Any other value is split on ':' and its
            // code matched as a prefix through a trailing '%'; an empty value gives year 0 and the
            // pattern '%'.
            switch (ctl_acvPlanCode.SelectedValue)
            {
                case "B":
                    ctl_acvOutlayCode.Items.Clear();
                    LoadPreviousOul();
                    break;

                case "A":
                    if (ctl_acvPlanCode.SelectedValue != "")
                    {
                        string[] aPlanCode = null;
                        aPlanCode = ctl_acvPlanCode.SelectedValue.Split(':');
                        if (aPlanCode.Length == 2)
                        {
                            // A value without ':' leaves intPlanYear at 0 and strPlancode empty.
                            int.TryParse(aPlanCode[0], out intPlanYear);
                            strPlancode = aPlanCode[1];
                        }
                    }
                    // The Code column joins codCodeVer and oulOutlayCode with ':', the same
                    // 'year:code' form that GetWhereTxt splits.
                    parDT = BaseCodeDT.GetDepPlanOutlayDT(" DISTINCT  LTRIM(STR(A.codCodeVer))+':'+A.oulOutlayCode as Code, A.oulOutlayCode+ '   '+ A.oulOutlayName as Name ",
                        intPlanYear, null, strPlancode,
                        null, strNowDate, null,
                        ":", true, null, null, null, true);
                    DropDownList cwOutlayCode = ctl_acvOutlayCode;
                    ToolsFun.WebDDListFun.SetItems(ref cwOutlayCode, ref parDT,
                        SessionManager.SelItemText, null, false, false);

                    // A given parOulCode is selected by its 'year:code' value, such as '112:B03'.
                    // intDefYear supplies the year when the plan carried none.
                    if (parOulCode != null)
                    {
                        ListItemCollection myColl = ctl_acvOutlayCode.Items;
                        ctl_acvOutlayCode.SelectedIndex = ToolsFun.WebDDListFun.FindIdx(ref myColl,
                            intPlanYear == 0 ? intDefYear.ToString() + ":" + parOulCode : intPlanYear.ToString() + ":" + parOulCode, false);
                    }
                    break;

                default:
                    if (ctl_acvPlanCode.SelectedValue != "")
                    {
                        string[] aPlanCode = null;
                        aPlanCode = ctl_acvPlanCode.SelectedValue.Split(':');
                        if (aPlanCode.Length == 2)
                        {
                            int.TryParse(aPlanCode[0], out intPlanYear);
                            strPlancode = aPlanCode[1];
                        }
                    }
                    parDT = BaseCodeDT.GetDepPlanOutlayDT(" DISTINCT  LTRIM(STR(A.codCodeVer))+':'+A.oulOutlayCode as Code, A.oulOutlayCode+ '   '+ A.oulOutlayName as Name ",
                        intPlanYear, null, strPlancode + "%",
                        null, strNowDate, null,
                        ":", true, null, null, null, true);
                    DropDownList cwOutlayCode2 = ctl_acvOutlayCode;
                    ToolsFun.WebDDListFun.SetItems(ref cwOutlayCode2,ref parDT,
                        SessionManager.SelItemText, null, false, false);

                    if (parOulCode != null)
                    {
                        ListItemCollection myColl = ctl_acvOutlayCode.Items;
                        ctl_acvOutlayCode.SelectedIndex = ToolsFun.WebDDListFun.FindIdx(ref myColl, 
                            intPlanYear == 0 ? intDefYear.ToString() + ":" + parOulCode : intPlanYear.ToString() + ":" + parOulCode, false);
                    }

                    LoadPreviousOul();
                    break;
            }
        }

        private void LoadPreviousOul()
        {
        }

        #endregion

        protected void BtnSave_Click(object sender, EventArgs e)
        {
            SqlConnection parMyConn = null;
            SqlTransaction parMyTrans = null;
            bool parSelected = false;

            // All checked rows share this connection and transaction, so they are saved together
            // or not at all.
            DBSQLTool.CheckConnection(ref parMyConn, ref parMyTrans);

            try
            {
                foreach (GridViewRow gr in GridView1.Rows)
                {
                    //取得選取的資料
                    parSelected = ExtenBoolean.ToMyBoolean(ObjCtrlTool.GetCtrlVal(gr, "CBdgSelect").ToString());
                    // Unchecked rows are skipped. Checked rows supply acmYear, three acmNo/acvNo
                    // pairs, acpPayYear, two acpPayNo/acvSubNo pairs and both exchange numbers
                    // with their dates, each read from the row's controls.
                    if (parSelected)
                    {
                        int intAcmYear = ExtenNum.ToMyInteger(ObjCtrlTool.GetCtrlVal(gr, "ctl_acmYear").ToString());
                        int intAcmNo = ExtenNum.ToMyInteger(ObjCtrlTool.GetCtrlVal(gr, "ctl_acmNo").ToString());
                        int intAcvNo = ExtenNum.ToMyInteger(ObjCtrlTool.GetCtrlVal(gr, "ctl_acvNo").ToString());
                        int intAcmNo1 = ExtenNum.ToMyInteger(ObjCtrlTool.GetCtrlVal(gr, "ctl_acmNo1").ToString());
                        int intAcvNo1 = ExtenNum.ToMyInteger(ObjCtrlTool.GetCtrlVal(gr, "ctl_acvNo1").ToString());
                        int intAcmNo2 = ExtenNum.ToMyInteger(ObjCtrlTool.GetCtrlVal(gr, "ctl_acmNo2").ToString());
                        int intAcvNo2 = ExtenNum.ToMyInteger(ObjCtrlTool.GetCtrlVal(gr, "ctl_acvNo2").ToString());

                        int intAcpPayYear = ExtenNum.ToMyInteger(ObjCtrlTool.GetCtrlVal(gr, "ctl_acpPayYear").ToString());
                        int intAcpPayNo = ExtenNum.ToMyInteger(ObjCtrlTool.GetCtrlVal(gr, "ctl_acpPayNo").ToString());
                        int intAcvSubNo = ExtenNum.ToMyInteger(ObjCtrlTool.GetCtrlVal(gr, "ctl_acvSubNo").ToString());

                        int intAcpPayNo1 = ExtenNum.ToMyInteger(ObjCtrlTool.GetCtrlVal(gr, "ctl_acpPayNo1").ToString());
                        int intAcvSubNo1 = ExtenNum.ToMyInteger(ObjCtrlTool.GetCtrlVal(gr, "ctl_acvSubNo1").ToString());

                        string strAcvExchNo = ObjCtrlTool.GetCtrlVal(gr, "ctl_AcvExchNo").ToString();
                        string strAcvExchMakeDate = ObjCtrlTool.GetCtrlVal(gr, "ctl_AcvExchMakeDate").ToString();
                        string strAcvExchNo1 = ObjCtrlTool.GetCtrlVal(gr, "ctl_AcvExchNo1").ToString();
                        string strAcvExchMakeDate1 = ObjCtrlTool.GetCtrlVal(gr, "ctl_AcvExchMakeDate1").ToString();

                        actPayData.UpdateAcvExchNo(intAcmYear, intAcmNo, intAcvNo, intAcmNo1, intAcvNo1, intAcmNo2, intAcvNo2, intAcpPayYear, intAcpPayNo, intAcvSubNo, intAcpPayNo1, intAcvSubNo1, strAcvExchNo, strAcvExchMakeDate, strAcvExchNo1, strAcvExchMakeDate1, parMyConn, parMyTrans);
                    }
                }

                // Commits only after every checked row is updated. With no row checked, it commits
                // a transaction with no updates.
                parMyTrans.Commit();
                MyWebTools.WebMsgBox.Show("存檔完成。");
            }
            catch (Exception ex) 
            {
                // Any failure rolls back every row already updated in this click.
                parMyTrans.Rollback();
                WebMsgBox.Show(ex.Message);
            }
            finally
            {
                // Runs on success and failure alike, releasing the connection and transaction.
                DBSQLTool.CloseCn(ref parMyConn, ref parMyTrans);
            }
        }

        protected void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                // Export fills the second grid with every matching row, not only the current page.
                GridView2.DataSource = LoadGridData(true);
                GridView2.DataBind();

                Response.Clear();
                Response.Buffer = true;
                // The meta tag tells the spreadsheet program to read the HTML body as UTF-8.
                Response.Write("<meta http-equiv=Content-Type content=text/html;charset=utf-8>");
                // A timestamp down to seven fraction digits keeps file names distinct between
                // exports.
                Response.AddHeader("content-disposition", "attachment;filename=Voucher_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-fffffff") + ".xls");
                Response.ContentType = "application/vnd.ms-excel";

                StringWriter sw = new StringWriter();
                HtmlTextWriter htw = new HtmlTextWriter(sw);

                // Renders the grid to HTML text, which becomes the body of the downloaded file.
                GridView2.RenderControl(htw);
                Response.Output.Write(sw.ToString());
                Response.Flush();
            }
            catch (Exception ex)
            {
                // On failure, the exception text is written into the response in place of the
                // grid.
                Response.Write(ex.ToString());
            }
            // Ends the response so the page's own markup is not appended. It sits outside the try,
            // so the ThreadAbortException it raises is not caught and written into the file.
            Response.End();
        }

        /// <summary>
        /// Left empty so that GridView2.RenderControl can render outside the page's server form
        /// without ASP.NET throwing.
        /// </summary>
        public override void VerifyRenderingInServerForm(Control control)
        {
        }

    }
}
