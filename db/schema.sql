-- Tables of the voucher claim-number module (T-SQL that SQLite also takes).
-- Dates of actMain, actPayVisa and the ledger are ROC text (yyy/MM/dd); plan dates are yyyy/MM/dd.
Create Table codDep (depCode varchar(10), depName nvarchar(50));
Create Table codAccKind (akdCode varchar(10), akdName nvarchar(50));
Create Table codBgtSource (codCodeVer smallint, bgsCode varchar(10), bgsName nvarchar(50), bgsLevel int);
Create Table codPlanCode (codCodeVer smallint, plnPlanCode varchar(20), plnPlanName nvarchar(50), plnLevel int, plnDepCode varchar(10),
  plnCreateDate varchar(10), plnStopFlag char(1), plnStopDate varchar(10));
Create Table codOutlayCode (codCodeVer smallint, plnPlanCode varchar(20), oulOutlayCode varchar(20), oulOutlayName nvarchar(50));
Create Table sysMenu (PK_MnuNo varchar(10), mnuMode varchar(100));
Create Table actMain (acmYear smallint, acmNo int, acmDate varchar(9), AcmWordNum varchar(20), acmWorkUnitNo varchar(10), acmBgtUnitNo varchar(10),
  acmKidNum varchar(10));
-- (acmNo1, acvNo1) is the line's payback line, (acmNo2, acvNo2) its offset line, 0 when none.
Create Table actVisa (acmYear smallint, acmNo int, acvNo int, acvBgtDepCode varchar(10), acvAccKind varchar(10), acvBgtSourCode varchar(10),
  acvPlanCode varchar(20), acvOutlayYear smallint, acvOutlayCode varchar(20), acvMemo nvarchar(100), acvMoney float, acvOffSetMoney float,
  acvAdjustMoney float, acmNo1 int, acvNo1 int, acmNo2 int, acvNo2 int);
Create Table actPay (acpPayYear smallint, acpPayNo int, acpPayName nvarchar(50), acpGroupNo varchar(10));
-- A pay line pays voucher line (acmYear, FK_VisaNo, FK_DetailNo). SQL Server refuses a claim number longer than
-- varchar(10); the check says so to SQLite too.
Create Table actPayVisa (acpPayYear smallint, acpPayNo int, acvSubNo int, acmYear smallint, FK_VisaNo int, FK_DetailNo int,
  acvExchNo varchar(10) Check (acvExchNo Not Like '___________%'), acvExchMakeDate varchar(10), acvExchPassDate varchar(10));
-- The ledger of 113.
Create Table Y113_AccMain (F_VouKind int, PK_MainNo int, F_MakeCode varchar(10), F_MakeDate varchar(10), F_PassDate varchar(10));
Create Table Y113_AccExch (F_VouKind int, PFK_MainNo int, F_AbatedVouKind int, F_AbatedMainNo int, F_AbatedDetailNo int);
