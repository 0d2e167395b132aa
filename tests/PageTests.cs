/*
 * Drives the page through Browser sessions, each post carrying back the form of the page before
 * it. The tests check the shop, group and department lists, the date lists, the report text,
 * paging and the Excel export. Expected dates are built from year, so they move with the clock.
 */
using System;
using Xunit;

/// <summary>
/// What a user does on the page, run against the started page with data.sql loaded.
/// </summary>
public class PageTests
{
    static readonly int year = DateTime.Now.Year - 1;

    /// <summary>
    /// A new session that picks the period type and shop, ticks the group Food and, when tickRice,
    /// its department ข้าว, sets the dates and creates the report.
    /// </summary>
    static Browser Report(string shop, string periodType, bool tickRice, params (string, object)[] dates)
    {
        // The period type is posted first so its date lists are on the form. The shop comes before
        // the group because the shop narrows the groups.
        Browser browser = new Browser();
        browser.Get();
        browser.Post(periodType, ("periodType", periodType));
        browser.Post("ddListShop", ("ddListShop", shop));
        // The first group box is Food in the page's list.
        browser.Post("chkListGroup$0", ("chkListGroup$0", "1"));
        if (tickRice)
            browser.Post("", ("chkListCategory$0", "1"));
        browser.Post("", dates);
        // Browser.Fields leaves submit inputs out, so btnReport is added by hand to press it.
        browser.Post("", ("btnReport", "x"));
        return browser;
    }

    [Fact]
    public void OpeningThePageListsTodayAndWhatTheRoleMaySee()
    {
        Browser browser = new Browser();
        browser.Get();

        Assert.Contains("<span id=\"Label1\">รายงานการขายตามกลุ่มสินค้า</span>", browser.Html);
        Assert.Equal(DateTime.Now.Month.ToString(), browser.Fields()["ddListMonth"]);
        Assert.Equal(DateTime.Now.Year.ToString(), browser.Fields()["ddListYear"]);
        // "-1" stands for all shops, which the report names ทุกร้านค้า.
        Assert.Equal(new[] { "-1", "1", "2" }, browser.Options("ddListShop"));
        Assert.Equal(new[] { "Food", "Drink" }, browser.Items("chkListGroup"));
        Assert.Equal(new[] { "ข้าว", "Noodle", "Coffee" }, browser.Items("chkListCategory"));
    }

    [Fact]
    public void PeriodTypeShowsItsDateLists()
    {
        Browser browser = new Browser();
        browser.Get();

        browser.Post("radioYear", ("periodType", "radioYear"));
        Assert.DoesNotContain("ddListMonth", browser.Html);
        Assert.Contains("name=\"ddListYear\"", browser.Html);

        browser.Post("radioPeriod", ("periodType", "radioPeriod"));
        // The free period adds a day list and the "To" lists, all opening on today's date.
        Assert.Equal(DateTime.Now.Day.ToString(), browser.Fields()["ddListDay"]);
        Assert.Equal(DateTime.Now.Year.ToString(), browser.Fields()["ddListYearTo"]);
    }

    [Fact]
    public void ShopNarrowsTheGroupsAndDepartments()
    {
        Browser browser = new Browser();
        browser.Get();
        browser.Post("ddListShop", ("ddListShop", "2"));

        Assert.Equal(new[] { "Drink" }, browser.Items("chkListGroup"));
        Assert.Equal(new[] { "Coffee" }, browser.Items("chkListCategory"));
    }

    [Fact]
    public void TickedGroupsListTheirDepartments()
    {
        Browser browser = new Browser();
        browser.Get();

        browser.Post("chkListGroup$1", ("chkListGroup$1", "2"));
        Assert.Equal(new[] { "Coffee" }, browser.Items("chkListCategory"));

        // Posting null leaves the box out of the form, which unticks it.
        browser.Post("chkListGroup$1", ("chkListGroup$1", null));
        Assert.Empty(browser.Items("chkListCategory"));
    }

    [Fact]
    public void DepartmentLinksClearAndListAll()
    {
        Browser browser = new Browser();
        browser.Get();

        // Link buttons post back through __EVENTTARGET with no field changed.
        browser.Post("ClearAllProductDept");
        Assert.Empty(browser.Items("chkListCategory"));

        browser.Post("ListAllProductDept");
        Assert.Equal(new[] { "ข้าว", "Noodle", "Coffee" }, browser.Items("chkListCategory"));
    }

    [Fact]
    public void ReportCountsFinishedSalesOfTheTickedDepartments()
    {
        Browser browser = new Browser();
        browser.Get();
        browser.Post("", ("btnReport", "x"));
        Assert.Contains("alert('ไม่มีการเลือกข้อมูลกลุ่มสินค้า');", browser.Html);

        // All shops, December: equal order and comment totals both count, a comment of amount 0
        // counts 1, bills without receipt, voided, deleted and set type -1 lines do not, and Noodle
        // is not ticked.
        browser = Report("-1", "radioMonth", true, ("ddListMonth", 12), ("ddListYear", year));
        // Splitting at the first " Food " drops the title and column headers. Sums: 4 + 21 = 25,
        // 360 + 2,050 = 2,410, 400 + 2,050 = 2,450. With one department ticked, the department,
        // group and grand totals are equal.
        Assert.Equal("ข้าว 27/12/" + year + " 4.00 360.00 40.00 400.00 28/12/" + year + " 21.00 2,050.00 0.00 2,050.00 "
                     + "รวม ข้าว 25.00 2,410.00 40.00 2,450.00 รวม Food 25.00 2,410.00 40.00 2,450.00 "
                     + "รวมทั้งหมด 25.00 2,410.00 40.00 2,450.00",
                     browser.Report().Split(" Food ", 2)[1].Trim());
        // Thai dates carry the Buddhist year, year + 543.
        Assert.Contains("ทุกร้านค้า : 1 ธันวาคม " + (year + 543) + " - 31 ธันวาคม " + (year + 543), browser.Report());

        // Shop 1, the year: shop 2's sale and January's are left out.
        browser = Report("1", "radioYear", true, ("ddListYear", year));
        Assert.Contains("ร้านหนึ่ง : 1 มกราคม " + (year + 543) + " - 31 ธันวาคม " + (year + 543), browser.Report());
        Assert.Contains("รวมทั้งหมด 6.00 510.00 40.00 550.00", browser.Report());
    }

    [Fact]
    public void ExportSendsTheReportAsAnExcelFile()
    {
        Browser browser = Report("-1", "radioMonth", true, ("ddListMonth", 12), ("ddListYear", year));
        // The export is a postback of LinkButton1 from the report page. The response holds only
        // the report HTML, and its file name has a 14-digit stamp.
        browser.Post("LinkButton1");

        Assert.Equal("application/vnd.ms-excel", browser.Response.Content.Headers.ContentType.MediaType);
        Assert.Matches("^NewSaleReportByGroup_\\d{14}\\.xls$", browser.Response.Content.Headers.ContentDisposition.FileName);
        Assert.StartsWith("<h3>", browser.Html);
        Assert.Contains("<td>28/12/" + year + "</td><td align='right'>21.00</td>", browser.Html);
    }

    [Fact]
    public void PageTwoRebuildsTheSameReport()
    {
        // Food's 27 December lines (2 of ข้าว, 25 of Noodle) make two pages; page 2 starts on the 21st line.
        Browser browser = Report("-1", "radioMonth", false, ("ddListMonth", 12), ("ddListYear", year));
        // Page 2 is fetched by a GET that carries only the page number, yet the same session's
        // report comes back. It opens by repeating the Food and Noodle headers before the 21st
        // line.
        Assert.Contains("newSaleReportBuDept.aspx?page=2", browser.Html);
        browser.Get("newSaleReportBuDept.aspx?page=2");
        Assert.StartsWith("รายงานการขายตามกลุ่มสินค้า ทุกร้านค้า : 1 ธันวาคม " + (year + 543) + " - 31 ธันวาคม " + (year + 543)
                          + " วันที่ขาย จำนวน ราคารวม ส่วนลด ราคาสุทธิ Food Noodle 19/12/" + year, browser.Report().Trim());
        // The grand total is on page 2 because the last line is there, and it covers both pages.
        Assert.Contains("รวมทั้งหมด 50.00 2,660.00 40.00 2,700.00", browser.Report());

        // 1 December to 31 January adds Noodle's January line at the end of page 2.
        browser = Report("-1", "radioPeriod", false, ("ddListDay", 1), ("ddListMonth", 12), ("ddListYear", year),
                                                                       ("ddListDayTo", 31), ("ddListMonthTo", 1), ("ddListYearTo", year + 1));
        // The 28 lines still make two pages, since (28 + 19) / 20 = 2, and the January line is
        // last.
        browser.Get("newSaleReportBuDept.aspx?page=2");
        Assert.Contains("Food Noodle 19/12/" + year, browser.Report());
        // Noodle's 25 December line is followed directly by its 5 January line, so dates stay
        // ascending across the year end.
        Assert.Contains("25/12/" + year + " 1.00 10.00 0.00 10.00 05/01/" + (year + 1) + " 23.00 2,300.00 0.00 2,300.00", browser.Report());
    }
}
