/*
 * Drives the voucher web pages through a Browser helper and checks filters, paging, totals,
 * saving, export and the ledger update against fixed seed rows. Each test opens a page, posts a
 * button click together with form values as (field, value) pairs, and then reads back the option
 * lists, the memo column, row fields or total spans. The helpers List, Claim and Memos wrap the
 * usual open, list and read steps. Tests that save go through the page again and list afresh to
 * prove what was written.
 */
using Xunit;

// Each test runs on the seed data of db/seed.sql (memos L01..L10 name its voucher lines); tests that save
// write only the lines of pay group G9, which the other tests do not read.
public class VoucherTests
{
    /// <summary>
    /// Mode=2 is the mode in which the plan list covers every unit; the last test shows another
    /// mode leaving it empty.
    /// </summary>
    const string Voucher = "FrmVoucher.aspx?Mode=2";

    /// <summary>
    /// Opens the page, then posts the list button with the given filters, so each call starts from
    /// a fresh page with no earlier filter state.
    /// </summary>
    static async Task<Browser> List(string path, params (string, string)[] filters)
    {
        var page = await Browser.Open(path);
        await page.Click("btnList", filters);
        return page;
    }

    /// <summary>
    /// Finds the row whose memo matches and reads the value of that row's claim-number input.
    /// </summary>
    static string Claim(Browser page, string memo) => page.Value(page.Row(memo, "ctl_AcvExchNo"));

    /// <summary>
    /// Returns only the memo column of the listed rows, which is enough to compare which rows a
    /// filter kept and in what order.
    /// </summary>
    static async Task<List<string>> Memos(params (string, string)[] filters) => (await List(Voucher, filters)).Memos;

    [Fact]
    public async Task Open_BindsFiltersDefaultsDatesAndSyncsClaimNumbers()
    {
        var page = await Browser.Open(Voucher);
        Assert.Null(page.Alert);
        Assert.Equal("113/01/01", page.Value("ctl_acmDateB"));
        Assert.Equal("113/12/31", page.Value("ctl_acmDateE"));
        Assert.Equal(["", "D1", "D2"], page.Options("ctl_acmWorkUnitNo"));
        Assert.Equal(["", "D1", "D2"], page.Options("ctl_acvBgtDepCode"));
        Assert.Equal(["", "K1", "K2"], page.Options("ctl_acvAccKind"));
        Assert.Equal(["", "S1", "S2"], page.Options("ctl_acvBgtSourCode"));
        Assert.Equal(["", "113:P1", "113:P11", "113:P2"], page.Options("ctl_acvPlanCode"));
        // The plans that lines of 113 carry over from 112, then the branch plans active in 113.
        Assert.Equal(["", "112:P1", "112:P1A", "113:P11A", "113:P1A", "113:P2A"], page.Options("ctl_acvOutlayCode"));

        // Rows of G1 are listed in memo order, and L06 sits among them even though it appears on
        // the second page of the unfiltered list.
        await page.Click("btnList", ("ctl_acpGroupNo", "G1"));
        Assert.Equal(["L01", "L02", "L03", "L06"], page.Memos);
        Assert.Equal("C001", Claim(page, "L01"));
        Assert.Equal("E201", Claim(page, "L03"));
        Assert.Equal("C001", Claim(page, "L02"));
    }

    [Fact]
    public async Task List_ShowsMatchingRowsAndTotals()
    {
        var page = await List(Voucher, ("ctl_acvBgtDepCode", "D2"));
        Assert.Equal(["L04", "L05"], page.Memos);
        // The three spans are pay, offset and payback totals, compared as displayed strings with
        // thousands separators.
        Assert.Equal(("4,500", "100", "0"), (page.Span("lbTotalPay"), page.Span("lbTotalOffSet"), page.Span("lbTotalPayBack")));
    }

    [Fact]
    public async Task Pager_ShowsTheNextPage()
    {
        // Ten seed rows with five per page give L01 to L05 on the first page.
        var page = await List(Voucher);
        Assert.Equal(["L01", "L02", "L03", "L04", "L05"], page.Memos);
        // The pager is driven by a raw postback whose event argument is the page number, here 2.
        await page.Post(("__EVENTTARGET", "MyDataPager1"), ("__EVENTARGUMENT", "2"));
        Assert.Equal(["L06", "L07", "L08", "L09", "L10"], page.Memos);
        // The totals stay those of every matching row.
        Assert.Equal("10,800", page.Span("lbTotalPay"));
    }

    [Fact]
    public async Task Save_WritesTheCheckedRowsAndTheirOffsetLines()
    {
        var page = await List(Voucher, ("ctl_acpGroupNo", "G9"));
        // L07 and L08 are checked, but L09 is not, so its typed S009 should be ignored.
        await page.Click("BtnSave",
            (page.Row("L07", "CBdgSelect"), "on"), (page.Row("L07", "ctl_AcvExchNo"), "S007"), (page.Row("L07", "ctl_AcvExchMakeDate"), "113/07/01"),
            (page.Row("L08", "CBdgSelect"), "on"), (page.Row("L08", "ctl_AcvExchNo"), "S008"),
            (page.Row("L09", "ctl_AcvExchNo"), "S009"));
        Assert.Equal("存檔完成。", page.Alert);

        page = await List(Voucher, ("ctl_acpGroupNo", "G9"));
        Assert.Equal("S007", Claim(page, "L07"));
        Assert.Equal("113/07/01", page.Value(page.Row("L07", "ctl_AcvExchMakeDate")));
        Assert.Equal("S008", Claim(page, "L08"));
        // L09 stays blank because an unchecked row is not written.
        Assert.Equal("", Claim(page, "L09"));
        // L10 takes L07's number S007, the offset line written along with L07.
        Assert.Equal("S007", Claim(page, "L10"));
    }

    [Fact]
    public async Task Save_RollsBackEveryRowWhenOneFails()
    {
        var page = await List(Voucher, ("ctl_acpGroupNo", "G9"));
        // L10's claim number is too long for the column's check, so the save fails after L09 is
        // already in the same batch.
        await page.Click("BtnSave",
            (page.Row("L09", "CBdgSelect"), "on"), (page.Row("L09", "ctl_AcvExchNo"), "S009"),
            (page.Row("L10", "CBdgSelect"), "on"), (page.Row("L10", "ctl_AcvExchNo"), "LONGER-THAN-10"));
        Assert.Contains("CHECK constraint failed", page.Alert);

        page = await List(Voucher, ("ctl_acpGroupNo", "G9"));
        // L09 stays blank, so its write did not survive the failed batch.
        Assert.Equal("", Claim(page, "L09"));
    }

    [Fact]
    public async Task Export_DownloadsEveryMatchingRowAsXls()
    {
        var page = await Browser.Open(Voucher);
        await page.Click("btnExport");
        Assert.Equal("application/vnd.ms-excel", page.Response.Content.Headers.ContentType?.MediaType);
        Assert.Equal("attachment", page.Response.Content.Headers.ContentDisposition?.DispositionType);
        Assert.Matches(@"^Voucher_.*\.xls$", page.Response.Content.Headers.ContentDisposition?.FileName);
        // All ten rows arrive in one file, so the export ignores the five-row paging.
        Assert.Equal(Enumerable.Range(1, 10).Select(i => $"L{i:00}"), page.Memos);
        // The body is a bare table, without the page's form around it.
        Assert.DoesNotContain("<form", page.Html);
    }

    [Fact]
    public async Task UpdateByDB_FillsBlankClaimNumbersFromTheLedger()
    {
        var page = await Browser.Open("FrmUpdateVoucherByDB.aspx");
        await page.Click("Button1");
        Assert.Equal("更新完畢。", page.Alert);

        page = await List(Voucher, ("ctl_acpGroupNo", "G1"));
        // L03's claim number and make date come from the ledger, while L01's existing C001 is left
        // as it was.
        Assert.Equal("E201", Claim(page, "L03"));
        Assert.Equal("113/02/20", page.Value(page.Row("L03", "ctl_AcvExchMakeDate")));
        Assert.Equal("C001", Claim(page, "L01"));
    }

    [Fact]
    public async Task PlanAndBranchFilters_WithYear()
    {
        Assert.Equal(["L01", "L07", "L08", "L09", "L10"], await Memos(("ctl_acvPlanCode", "113:P1")));
        // Unlike the combined case below, this branch filter alone keeps L03 under its own year
        // 112.
        Assert.Equal(["L03"], await Memos(("ctl_acvOutlayCode", "112:P1A")));
        // The plan's year applies to the branch plan too.
        Assert.Equal(["L01", "L07", "L08", "L09", "L10"], await Memos(("ctl_acvPlanCode", "113:P1"), ("ctl_acvOutlayCode", "112:P1A")));
    }

    [Fact]
    public async Task ClaimStatus_MissingOrPresent()
    {
        // Status 0 keeps the D2 row without a claim number and status 1 keeps the row with one.
        Assert.Equal(["L05"], await Memos(("ctl_acvBgtDepCode", "D2"), ("ctl_AcvExchStatus", "0")));
        Assert.Equal(["L04"], await Memos(("ctl_acvBgtDepCode", "D2"), ("ctl_AcvExchStatus", "1")));
        // L06 pays back money (acvAdjustMoney) and has no payback claim number.
        Assert.Equal(["L06"], await Memos(("ctl_acpGroupNo", "G1"), ("ctl_AcvExchStatus", "0")));
    }

    [Fact]
    public async Task ClaimNumber_MatchesEitherColumn()
    {
        // R005 is L06's claim number and the payback claim number of L02.
        Assert.Equal(["L02", "L06"], await Memos(("ctl_AcvExchNo", " R005 ")));
    }

    [Fact]
    public async Task MenuWithTFlag_HidesTCaseAndTOtherButKeepsNullKind()
    {
        // Under M01, L04 drops out of D2 and L03 drops out of G1, while both rows stay under M02
        // and M03.
        Assert.Equal(["L05"], (await List("FrmVoucher.aspx?MenuID=M01&Mode=2", ("ctl_acvBgtDepCode", "D2"))).Memos);
        Assert.Equal(["L01", "L02", "L06"], (await List("FrmVoucher.aspx?MenuID=M01&Mode=2", ("ctl_acpGroupNo", "G1"))).Memos);
        Assert.Equal(["L04", "L05"], (await List("FrmVoucher.aspx?MenuID=M02&Mode=2", ("ctl_acvBgtDepCode", "D2"))).Memos);
        // A menu without a TFlag pair reads as TFlag 0.
        Assert.Equal(["L04", "L05"], (await List("FrmVoucher.aspx?MenuID=M03&Mode=2", ("ctl_acvBgtDepCode", "D2"))).Memos);
    }

    [Fact]
    public async Task AutoFilters_DateRangeAndPartOfPayeeName()
    {
        // Both bounds include their rows: L03 and L04 fall between 113/02/15 and 113/03/20.
        Assert.Equal(["L03", "L04"], await Memos(("ctl_acmDateB", "113/02/15"), ("ctl_acmDateE", "113/03/20")));
        Assert.Equal(["L04"], await Memos(("ctl_acpPayName", "美玲")));
    }

    [Fact]
    public async Task NoMatch_KeepsGridHeaderAndEmptyTotals()
    {
        var page = await List(Voucher, ("ctl_AcmWordNum", "W999"));
        Assert.Empty(page.Memos);
        // The grid header still renders with no rows, and the totals show an empty string rather
        // than zero.
        Assert.Contains("<th scope=\"col\">摘要</th>", page.Html);
        Assert.Equal("", page.Span("lbTotalPay"));
    }

    [Fact]
    public async Task ModeOtherThan2_ListsOnlyPlansOfTheSelectedUnit()
    {
        // Mode=2 lists the plans of all units (Open_...); no unit is selected on the first load.
        Assert.Equal([""], (await Browser.Open("FrmVoucher.aspx?Mode=1")).Options("ctl_acvPlanCode"));
    }
}
