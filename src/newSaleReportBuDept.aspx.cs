/*
 * Builds a sales report per product group and department for a chosen shop and period, reading a
 * MySQL database and either rendering HTML into the page or sending it as an Excel download. On
 * first load Page_Load fills the day, month, year, shop, group and department lists; when the
 * query string carries page, it puts back the last choices from Session and reruns the report.
 * btnClick is the one path to a report: it turns the controls into a date range, a shop ID and
 * quoted ID lists, saves them to Session, loads the matching group and department rows, queries
 * the sales and hands everything to createSaleReportByGroupTable. The connection is opened in
 * Page_Load, used by every query helper and closed in Page_Unload, so the helpers only work inside
 * a request after Page_Load has opened it.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class Reports_newSaleReportBuDept : System.Web.UI.Page
{
    /// <summary>
    /// Replaced by the connection from db.EstablishConnection in Page_Load; every query helper
    /// below passes it to db.List, and Page_Unload closes it.
    /// </summary>
    MySql.Data.MySqlClient.MySqlConnection conn = new MySql.Data.MySqlClient.MySqlConnection();
    POSMySQL.POSControl.CDBUtil db = new POSMySQL.POSControl.CDBUtil();
    ClsGenTable.genTable generate = new ClsGenTable.genTable();
    ClsUtils.Utils util = new ClsUtils.Utils();
    /// <summary>
    /// Used only for the shop list, through GetProductLevelAccess in createDDListShop.
    /// </summary>
    BackOfficeClass.Configuration.CCategory getInfo = new BackOfficeClass.Configuration.CCategory();

    /// <summary>
    /// Alert script built by btnClick when no group is checked, then registered with the page as a
    /// client script block.
    /// </summary>
    public string script = "";
    public string columnHeaderColor = "#507093";
    public string summaryColor = "#EBEBEB";

    /// <summary>
    /// Role that decides which shops appear in ddListShop; Page_Load sets it from Session before
    /// any list is built, defaulting to 1 when no role is stored.
    /// </summary>
    public int staffRoleId;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Cleared on every request so only this request's error shows; the export link stays
        // hidden unless createSaleReportByGroupTable produces HTML.
        lbError.Text = "";
        LinkButton1.Visible = false;

        // Language 2 selects the Thai texts in setTheme and the Thai alert and shop name in
        // btnClick; any other value gives English.
        if (Session["LangID"] == null)
        {
            Session["LangID"] = 2;
        }

        if (Session["StaffRole"] == null)
            staffRoleId = 1;
        else
            staffRoleId = Convert.ToInt32(Session["StaffRole"]);
        // Any exception during load, including a missing Session key read with ToString, is caught
        // below and its message and stack trace are written to lbError instead of ending the
        // request.
        try
        {
            int langId = Convert.ToInt32(Session["LangID"]);

            setTheme(langId);
            // Opened before both branches because createDDListShop, the check list builders and
            // btnClick all query through conn.
            conn = db.EstablishConnection();

            if (!IsPostBack)
            {
                createDDListDay();
                createDDListMonth(langId);
                createDDListYear(langId);

                createDDListShop();

                // Passing -1 loads the groups of all shops, which in turn loads the departments of
                // those groups and sets Session ListAllGroup.
                createChkListProductGroup("-1");

                // Puts back the period mode last used by btnClick (Session PagePeriodType), with
                // month mode as the default when none is stored. Each mode shows only the date
                // lists it needs: month shows month and year, year shows year, period shows both
                // date rows.
                if (Session["PagePeriodType"] == null)
                {
                    radioMonth.Checked = true;
                    ddListDay.Visible       = false;
                    ddListMonth.Visible     = true;
                    ddListYear.Visible      = true;
                    toPeriod.Visible        = false;
                }
                else
                {
                    if (Session["PagePeriodType"].ToString() == "month")
                    {
                        radioMonth.Checked      = true;
                        ddListDay.Visible       = false;
                        ddListMonth.Visible     = true;
                        ddListYear.Visible      = true;
                        toPeriod.Visible        = false;
                    }
                    else if (Session["PagePeriodType"].ToString() == "year")
                    {
                        radioYear.Checked       = true;
                        ddListDay.Visible       = false;
                        ddListMonth.Visible     = false;
                        ddListYear.Visible      = true;
                        toPeriod.Visible        = false;
                    }
                    else if (Session["PagePeriodType"].ToString() == "period")
                    {
                        radioPeriod.Checked     = true;
                        ddListDay.Visible       = true;
                        ddListMonth.Visible     = true;
                        ddListYear.Visible      = true;
                        toPeriod.Visible        = true;
                    }
                }

                // A page number in the query string means a report was already built in this
                // session: the shop, period, group and department choices saved by btnClick are
                // put back into the controls before btnClick reruns with that page. Each Session
                // key read here must already be set, or ToString on null throws and the catch
                // shows the error.
                if (Request.QueryString.Get("page") != null)
                {
                    int page        = Convert.ToInt32(Request.QueryString.Get("page"));
                    string shopId   = Session["shopID"].ToString();

                    // Session holds these lists as quoted values joined by commas, so splitting on
                    // commas gives items like '12' with the quotes still on.
                    string[] groupId = Session["productGroupID"].ToString().Split(',');
                    string[] deptId = Session["productDeptID"].ToString().Split(',');

                    bool isExport = false;
                    
                    ddListShop.SelectedValue                            = shopId;

                    // Only the controls the stored mode uses are restored; in year mode the day
                    // and month lists keep today's values.
                    if (Session["periodType"].ToString() == "month")
                    {
                        radioMonth.Checked              = true;
                        ddListMonth.SelectedValue       = Session["month"].ToString();
                        ddListYear.SelectedValue        = Session["year"].ToString();
                    }
                    else if (Session["periodType"].ToString() == "year")
                    {
                        radioYear.Checked               = true;
                        ddListYear.SelectedValue        = Session["year"].ToString();
                    }
                    else if (Session["periodType"].ToString() == "period")
                    {
                        radioPeriod.Checked             = true;
                        ddListDay.SelectedValue         = Session["day"].ToString();
                        ddListMonth.SelectedValue       = Session["month"].ToString();
                        ddListYear.SelectedValue        = Session["year"].ToString();
                        ddListDayTo.SelectedValue       = Session["dayTo"].ToString();
                        ddListMonthTo.SelectedValue     = Session["monthTo"].ToString();
                        ddListYearTo.SelectedValue      = Session["yearTo"].ToString();
                    }

                    if (Session["productGroupID"].ToString() != "")
                    {
                        if (groupId[0] == "-1")
                        {
                            for (int i = 0; i < chkListGroup.Items.Count; i++)
                            {
                                chkListGroup.Items[i].Selected = true;
                            }
                        }
                        else
                        {
                            for (int j = 0; j < groupId.Length; j++)
                            {
                                for (int i = 0; i < chkListGroup.Items.Count; i++)
                                {
                                    // Substring drops the first and last character, the quotes
                                    // added in btnClick, so the item '12' becomes 12 before it is
                                    // compared with each check box value.
                                    if (groupId[j].Substring(1, groupId[j].Length - 2) == chkListGroup.Items[i].Value)
                                        chkListGroup.Items[i].Selected = true;
                                }
                            }
                        }
                    }

                    if (Session["productDeptID"].ToString() != "")
                    {
                        if (deptId[0] == "-1")
                        {
                            for (int i = 0; i < chkListCategory.Items.Count; i++)
                            {
                                chkListCategory.Items[i].Selected = true;
                            }
                        }
                        else
                        {
                            for (int j = 0; j < deptId.Length; j++)
                            {
                                for (int i = 0; i < chkListCategory.Items.Count; i++)
                                {
                                    // Same unquoting as for groups, matched against the department
                                    // check boxes built on this load.
                                    if (deptId[j].Substring(1, deptId[j].Length - 2) == chkListCategory.Items[i].Value)
                                        chkListCategory.Items[i].Selected = true;
                                }
                            }
                        }
                    }

                    // Reruns as an on-screen render, not an export, for the requested page.
                    btnClick(isExport, page);
                }
            }
            else
            {
                string eT = "";
                // __EVENTTARGET is read by hand. This lets client script
                // raise the custom targets "ListAllProductDept" and "ClearAllProductDept", which
                // have no server control behind them.
                if (string.IsNullOrEmpty(Request[postEventSourceID]))
                    eT = string.Empty;
                else
                    eT = Request[postEventSourceID];

                // Lists the departments of every group of the current shop, using the comma list
                // that createChkListProductGroup stored; an empty list means the shop has no
                // groups, so the department list is emptied.
                if (eT == "ListAllProductDept")
                {
                    if (Session["ListAllGroup"].ToString() != "")
                        createChkListProductDept(Session["ListAllGroup"].ToString());
                    else
                        chkListCategory.Items.Clear();
                }
                else if (eT == "ClearAllProductDept")
                {
                    // Empties the department check list and leaves the group selection as it is.
                    chkListCategory.Items.Clear();
                }
            }
        }
        catch (Exception x)
        {
            lbError.Text = x.Message + " : " + x.StackTrace;
        }
    }

    /// <summary>
    /// Closes the connection opened in Page_Load at the end of every request.
    /// </summary>
    protected void Page_Unload(object sender, EventArgs e)
    {
        conn.Close();
    }

    /// <summary>
    /// Sets the labels and button text: lang 2 gives the Thai texts, any other value the English
    /// ones.
    /// </summary>
    protected void setTheme(int lang)
    {
        if (lang == 2)
        {
            Label1.Text = "รายงานการขายตามกลุ่มสินค้า";
            Label2.Text = "ในช่วง :";
            radioMonth.Text = "เดือน";
            radioYear.Text = "ปี";
            radioPeriod.Text = "ช่วงเวลา";
            Label3.Text = "ระบุร้านค้า :";
            Label4.Text = "ระบุกลุ่มสินค้า";
            Label5.Text = "ระบุหมวดสินค้า";
            btnReport.Text = "เรียกดู";
        }
        else
        {
            Label1.Text = "Sale report by Product Group";
            Label2.Text = "Period Type :";
            radioMonth.Text = "Month";
            radioYear.Text = "Year";
            radioPeriod.Text = "Period";
            Label3.Text = "Shop :";
            Label4.Text = "Product Group";
            Label5.Text = "Product Dept";
            btnReport.Text = "Create Report";
        }
    }
    
    #region combobox
    /// <summary>
    /// Fills the from and to day lists from two separate calls, so the two lists hold separate
    /// ListItem objects and choosing a day in one does not change the other; both start on today's
    /// day.
    /// </summary>
    protected void createDDListDay()
    {
        ListItemCollection item = util.createDay();
        ListItemCollection item2 = util.createDay();

        for (int i = 0; i < item.Count; i++)
        {
            ddListDay.Items.Add(item[i]);
        }

        for (int i = 0; i < item2.Count; i++)
        {
            ddListDayTo.Items.Add(item2[i]);
        }

        ddListDay.SelectedValue = DateTime.Now.Day.ToString();
        ddListDayTo.SelectedValue = DateTime.Now.Day.ToString();
    }

    /// <summary>
    /// Same pattern for months, with names in the given language; both lists are set to the current
    /// month number as text, such as 3.
    /// </summary>
    protected void createDDListMonth(int lang)
    {
        ListItemCollection item = util.createMonth(lang);
        ListItemCollection item2 = util.createMonth(lang);

        for (int i = 0; i < item.Count; i++)
        {
            ddListMonth.Items.Add(item[i]);
        }

        for (int i = 0; i < item2.Count; i++)
        {
            ddListMonthTo.Items.Add(item2[i]);
        }

        ddListMonth.SelectedValue = DateTime.Now.Month.ToString();
        ddListMonthTo.SelectedValue = DateTime.Now.Month.ToString();
    }

    /// <summary>
    /// Same pattern for years, passing the language and 5 to util.createYear; both lists start on
    /// the current year.
    /// </summary>
    protected void createDDListYear(int lang)
    {
        ListItemCollection item = util.createYear(lang, 5);
        ListItemCollection item2 = util.createYear(lang, 5);

        for (int i = 0; i < item.Count; i++)
        {
            ddListYear.Items.Add(item[i]);
        }

        for (int i = 0; i < item2.Count; i++)
        {
            ddListYearTo.Items.Add(item2[i]);
        }

        ddListYear.SelectedValue = DateTime.Now.Year.ToString();
        ddListYearTo.SelectedValue = DateTime.Now.Year.ToString();
    }

    /// <summary>
    /// Lists the shops the current role may see, then puts All Shop with value -1 at the top; the
    /// insert comes after DataBind, which would otherwise replace the list's items.
    /// </summary>
    protected void createDDListShop()
    {
        DataTable dt = getInfo.GetProductLevelAccess(-999, staffRoleId, conn);

        ddListShop.DataSource = dt;
        ddListShop.DataTextField = "ProductLevelName";
        ddListShop.DataValueField = "ProductLevelID";
        ddListShop.DataBind();

        ddListShop.Items.Insert(0, "All Shop");
        ddListShop.Items[0].Value = "-1";
    }

    /// <summary>
    /// Loads the undeleted groups of one shop, or of all shops when shopId is -1, into the group
    /// check list. It then joins their IDs with commas, rows 3, 7 and 9 giving 3,7,9, and stores
    /// that in Session ListAllGroup for the ListAllProductDept postback and btnClick before loading
    /// the departments of those groups. With no groups it stores an empty string and empties the
    /// department list.
    /// </summary>
    protected void createChkListProductGroup(string shopId)
    {
        string groupId = "";
        string sql = "SELECT * FROM productgroup WHERE deleted = 0";

        if (shopId != "-1")
            sql += " and ProductLevelID in(" + shopId + ")";
       
        DataTable dt = db.List(sql, conn);

        this.chkListGroup.DataSource = dt;
        this.chkListGroup.DataTextField = "ProductGroupName";
        this.chkListGroup.DataValueField = "ProductGroupID";
        this.chkListGroup.DataBind();

        // q counts rows so that a comma goes before every ID but the first.
        int q = 0;
        for (int i = 0; i < dt.Rows.Count; i++)
        {
            q++;
            if (q != 1)
                groupId += ",";
            groupId += dt.Rows[i]["ProductGroupID"].ToString();
        }
        if (groupId != "")
        {
            Session["ListAllGroup"] = groupId;
            createChkListProductDept(groupId);
        }
        else
        {
            Session["ListAllGroup"] = groupId;
            chkListCategory.Items.Clear();
        }
    }

    /// <summary>
    /// Loads undeleted departments into the department check list, filtered to the given
    /// comma-separated group IDs unless groupId is -1, and stores their IDs joined by commas in
    /// Session ListAllDept. Callers pass either bare IDs from createChkListProductGroup or quoted
    /// ones from chkListGroup_SelectedIndexChanged; both fit inside the IN list.
    /// </summary>
    protected void createChkListProductDept(string groupId)
    {
        string deptId = "";
        string sql = "SELECT * FROM productdept WHERE deleted = 0";

        if (groupId != "-1")
            sql += " and ProductGroupID in(" + groupId + ")";
        
        DataTable dt = db.List(sql, conn);

        this.chkListCategory.DataSource = dt;
        this.chkListCategory.DataTextField = "ProductDeptName";
        this.chkListCategory.DataValueField = "ProductDeptID";
        this.chkListCategory.DataBind();

        int q = 0;
        for (int i = 0; i < dt.Rows.Count; i++)
        {
            q++;
            if (q != 1)
                deptId += ",";
            deptId += dt.Rows[i]["ProductDeptID"].ToString();
        }

        Session["ListAllDept"] = deptId;
    }
    #endregion

    /// <summary>
    /// The report button always starts at page 1 and renders on screen.
    /// </summary>
    protected void btnReport_Click(object sender, EventArgs e)
    {
        int page = 1;
        bool isExport = false;
        btnClick(isExport, page);
    }

    /// <summary>
    /// Builds the report from the current controls. The period, shop and selections are saved to
    /// Session first, because the date texts passed to the table are read back from Session and
    /// Page_Load reads the same keys to restore a paged view.
    /// </summary>
    protected void btnClick(bool isExport, int page)
    {
        showReport.InnerHtml = "";

        string startDay = "";
        string startMonth = "";
        string startYear = "";

        string endDay = "";
        string endMonth = "";
        string endYear = "";

        string periodType = "";

        string startDate = "";
        string endDate = "";

        string shopId = "";
        string groupId = "";
        string deptId = "";

        int langId = Convert.ToInt32(Session["LangID"]);
        bool isNewTB = false;

        // A shop value that is not an integer is treated as -1, all shops, so only a number or -1
        // goes on to the queries.
        shopId = ddListShop.SelectedValue;
        int shopNumber;
        if (!int.TryParse(shopId, out shopNumber))
            shopId = "-1";
        Session["shopID"] = shopId;

        // Month mode spans day 1 to the last day of the month: month 2 of a leap year gives
        // DaysInMonth 29, so the range ends on yyyy-02-29. Dates are written yyyy-MM-dd, with
        // {0:0000} and {0:00} padding, so month 3 becomes 03.
        if (radioMonth.Checked)
        {
            periodType = "month";

            startMonth = ddListMonth.SelectedValue;
            startYear = ddListYear.SelectedValue;

            Session["periodType"] = "month";
            Session["day"] = "1";
            Session["month"] = startMonth;
            Session["year"] = startYear;
            // Stored as an int, unlike the other keys; later reads go through ToString, so the
            // type does not change the result.
            Session["dayTo"] = DateTime.DaysInMonth(Convert.ToInt32(startYear), Convert.ToInt32(startMonth));
            Session["monthTo"] = startMonth;
            Session["yearTo"] = startYear;

            startDate = string.Format("{0:0000}", Convert.ToInt32(startYear)) + "-" +
                        string.Format("{0:00}", Convert.ToInt32(startMonth)) + "-" +
                        "01";

            endDate = string.Format("{0:0000}", Convert.ToInt32(startYear)) + "-" +
                      string.Format("{0:00}", Convert.ToInt32(startMonth)) + "-" +
                      DateTime.DaysInMonth(Convert.ToInt32(startYear), Convert.ToInt32(startMonth));
        }
        else if (radioYear.Checked)
        {
            // Year mode always spans 1 January to 31 December of the chosen year.
            periodType = "year";

            startYear = ddListYear.SelectedValue;

            Session["periodType"] = "year";
            Session["day"] = "1";
            Session["month"] = "1";
            Session["year"] = startYear;
            Session["dayTo"] = "31";
            Session["monthTo"] = "12";
            Session["yearTo"] = startYear;

            startDate = string.Format("{0:0000}", Convert.ToInt32(startYear)) + "-01-01";
            endDate = string.Format("{0:0000}", Convert.ToInt32(startYear)) + "-12-31";
        }
        else if (radioPeriod.Checked)
        {
            // Period mode takes both date rows as chosen; the start is not checked against the
            // end.
            periodType = "period";

            startDay = ddListDay.SelectedValue;
            startMonth = ddListMonth.SelectedValue;
            startYear = ddListYear.SelectedValue;

            endDay = ddListDayTo.SelectedValue;
            endMonth = ddListMonthTo.SelectedValue;
            endYear = ddListYearTo.SelectedValue;

            Session["periodType"] = "period";
            Session["day"] = ddListDay.SelectedValue;
            Session["month"] = ddListMonth.SelectedValue;
            Session["year"] = ddListYear.SelectedValue;
            Session["dayTo"] = ddListDayTo.SelectedValue;
            Session["monthTo"] = ddListMonthTo.SelectedValue;
            Session["yearTo"] = ddListYearTo.SelectedValue;

            startDate = string.Format("{0:0000}", Convert.ToInt32(startYear)) + "-" +
                        string.Format("{0:00}", Convert.ToInt32(startMonth)) + "-" +
                        string.Format("{0:00}", Convert.ToInt32(startDay));

            endDate = string.Format("{0:0000}", Convert.ToInt32(endYear)) + "-" +
                      string.Format("{0:00}", Convert.ToInt32(endMonth)) + "-" +
                      string.Format("{0:00}", Convert.ToInt32(endDay));
        }

        // Saved under its own key so a first load without the page query string can still restore
        // the mode.
        Session["PagePeriodType"] = periodType;

        // Each checked group value is escaped for MySQL, wrapped in single quotes and joined with
        // commas, so checking groups 4 and 9 gives '4','9'. This string is both stored in Session
        // and placed in the IN lists of the group and department queries.
        int x = 0;
        for (int i = 0; i < chkListGroup.Items.Count; i++)
        {
            if (chkListGroup.Items[i].Selected)
            {
                x++;
                if (x != 1)
                    groupId += ",";
                groupId += "'" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(chkListGroup.Items[i].Value) + "'";
            }
        }

        Session["productGroupID"] = groupId;

        // The same quoting for the checked departments; an empty string means no department is
        // checked.
        x = 0;
        for (int i = 0; i < chkListCategory.Items.Count; i++)
        {
            if (chkListCategory.Items[i].Selected)
            {
                x++;
                if (x != 1)
                    deptId += ",";
                deptId += "'" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(chkListCategory.Items[i].Value) + "'";
            }
        }

        Session["productDeptID"] = deptId;

        DataTable dtProductLevel = new DataTable();
        DataTable dtProductGroup = new DataTable();
        DataTable dtProductDept  = new DataTable();
        DataTable items          = new DataTable();

        string shopName          = "";

        // A specific shop takes its name from the first productlevel row with that ID; -1 uses the
        // All Shop text in the page language.
        if (shopId != "-1")
        {
            dtProductLevel      = getProductLevelData(shopId);
            shopName += dtProductLevel.Rows[0]["ProductLevelName"].ToString();
        }
        else
        {
            if (langId == 2)
                shopName += "ทุกร้านค้า";
            else
                shopName += "All Shop";
        }

        // With groups but no departments checked, the report covers every undeleted department of
        // the checked groups; with both checked, exactly the checked departments; with no group
        // checked, an alert is shown and no report is built, whatever departments are checked.
        if (groupId != "" && deptId == "")
        {
            dtProductGroup  = getProductGroupData(groupId);
            if (groupId == "-1")
            {
                dtProductDept   = getProductDeptDataFromGroup(Session["ListAllGroup"].ToString());
            }
            else
            {
                dtProductDept   = getProductDeptDataFromGroup(groupId);
            }
        }
        else if (groupId != "" && deptId != "")
        {
            dtProductGroup  = getProductGroupData(groupId);
            dtProductDept   = getProductDeptData(deptId);
        }
        else
        {
            if (langId == 2)
                script = string.Format("alert('{0}');", "ไม่มีการเลือกข้อมูลกลุ่มสินค้า");
            else
                script = string.Format("alert('{0}');", "Please select product group.");
            // Registered under the key Alert, so a second registration with the same type and key
            // in one request is ignored.
            this.Page.ClientScript.RegisterClientScriptBlock(this.Page.GetType(), "Alert", script, true);
            return;
        }

        // isNewTB stays false for every report built here.
        isNewTB     = false;

        // The department rows decide which departments the sales query keeps; an empty table adds
        // no department filter.
        items   = getSaleReportByGroupData(startDate, endDate, shopId, dtProductDept);

        // The start and end texts come from the Session values set above, so in month and year
        // mode they show the full span from day 1 to the last day.
        createSaleReportByGroupTable(isExport, dtProductGroup, dtProductDept, items, langId, page,
                                         util.convertFullDate(langId, Session["day"].ToString(),
                                                                         Session["month"].ToString(),
                                                                         Session["year"].ToString(), " "),
                                         util.convertFullDate(langId, Session["dayTo"].ToString(),
                                                                         Session["monthTo"].ToString(),
                                                                         Session["yearTo"].ToString(), " "),
                                         shopName, isNewTB);

    }

    protected void ddListShop_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Changing the shop reloads the groups of the chosen shop ("-1": all shops), and then
        // reloads their departments.
        createChkListProductGroup(ddListShop.SelectedValue);
    }

    protected void chkListCategory_SelectedIndexChanged(object sender, EventArgs e)
    {
        string deptId = "";
        int x = 0;

        for (int i = 0; i < chkListCategory.Items.Count; i++)
        {
            if (chkListCategory.Items[i].Selected)
            {
                x++;
                if (x != 1)
                    deptId += ",";
                deptId += "'" + chkListCategory.Items[i].Value + "'";
            }
        }
    }

    /// <summary>
    /// Rebuilds the department check list from the groups checked right now, using the same quoted,
    /// escaped ID list as btnClick; with no group checked the list is emptied. Department choices
    /// made earlier are lost, since the list is rebound.
    /// </summary>
    protected void chkListGroup_SelectedIndexChanged(object sender, EventArgs e)
    {
        string groupId = "";
        int x = 0;

        for (int i = 0; i < chkListGroup.Items.Count; i++)
        {
            if (chkListGroup.Items[i].Selected)
            {
                x++;
                if (x != 1)
                    groupId += ",";
                groupId += "'" + MySql.Data.MySqlClient.MySqlHelper.EscapeString(chkListGroup.Items[i].Value) + "'";
            }
        }

        if(groupId == "")
        {
            chkListCategory.Items.Clear();
        }
        else
        {
            createChkListProductDept(groupId);
        }
    }

    /// <summary>
    /// The export link reruns the report from page 1 with isExport true, so the HTML goes to the
    /// Excel download instead of the page.
    /// </summary>
    protected void LinkButton1_Click(object sender, EventArgs e)
    {
        int page = 1;
        bool isExport = true;
        btnClick(isExport, page);
    }

    /// <summary>
    /// Shows month and year only and hides the end-date row, matching the month case in Page_Load.
    /// </summary>
    protected void radioMonth_CheckedChanged(object sender, EventArgs e)
    {
        ddListDay.Visible = false;
        ddListMonth.Visible = true;
        ddListYear.Visible = true;
        toPeriod.Visible = false;
    }

    /// <summary>
    /// Year mode needs only the year list.
    /// </summary>
    protected void radioYear_CheckedChanged(object sender, EventArgs e)
    {
        ddListDay.Visible = false;
        ddListMonth.Visible = false;
        ddListYear.Visible = true;
        toPeriod.Visible = false;
    }

    /// <summary>
    /// Period mode shows both the start date and the end-date row.
    /// </summary>
    protected void radioPeriod_CheckedChanged(object sender, EventArgs e)
    {
        ddListDay.Visible = true;
        ddListMonth.Visible = true;
        ddListYear.Visible = true;
        toPeriod.Visible = true;
    }

    /// <summary>
    /// Asks generate for the report HTML for one page. Any non-empty result shows the export link;
    /// with isExport false the HTML fills showReport, otherwise it is written out as an .xls file
    /// named with the current time in ddMMyyyyHHmmss form, formatted with the invariant culture so
    /// the digits do not depend on the server's culture.
    /// </summary>
    protected void createSaleReportByGroupTable(bool isExport, DataTable rsGroup, DataTable rsDept, DataTable rs, int lang, int page, string paramStart, string paramEnd, string shopName, bool isNewTB)
    {

        string html = generate.createNewSaleReportByGroupTable(isExport, rsGroup, rsDept, rs, lang, page, paramStart, paramEnd, shopName, isNewTB);

        if (html != "")
            LinkButton1.Visible = true;

        if (!isExport)
        {
            showReport.InnerHtml = html;
        }
        else
        {
            util.exportToExcel(html, "NewSaleReportByGroup_" + DateTime.Now.ToString("ddMMyyyyHHmmss", System.Globalization.CultureInfo.InvariantCulture) + ".xls");
        }
    }

    /// <summary>
    /// Returns undeleted shops; -1 returns all, and any other value is placed as it is into the IN
    /// list, so it may hold one ID or several joined by commas.
    /// </summary>
    protected DataTable getProductLevelData(string shopId)
    {
        string sql          = "SELECT * FROM productlevel WHERE deleted=0";

        if (shopId != "-1")
            sql += "\r\n AND ProductLevelID IN(" + shopId + ")";

        return db.List(sql, conn);
    }

    /// <summary>
    /// Same pattern for groups; btnClick passes the quoted list it built, such as '4','9'.
    /// </summary>
    protected DataTable getProductGroupData(string groupId)
    {
        string sql          = "SELECT * FROM productgroup WHERE deleted=0";

        if (groupId != "-1")
            sql += "\r\n AND ProductGroupID IN(" + groupId + ")";

        return db.List(sql, conn);
    }

    /// <summary>
    /// Same pattern for departments, matched on ProductDeptID.
    /// </summary>
    protected DataTable getProductDeptData(string deptId)
    {
        string sql          = "SELECT * FROM productdept WHERE deleted = 0";

        if (deptId != "-1")
            sql += "\r\n AND ProductDeptID IN(" + deptId + ")";

        return db.List(sql, conn);
    }

    /// <summary>
    /// Departments of the given groups; unlike the helpers above, the value that adds no filter is
    /// the empty string, not -1.
    /// </summary>
    protected DataTable getProductDeptDataFromGroup(string groupId)
    {
        string sql = "SELECT * FROM productdept WHERE deleted = 0";

        if (groupId != "")
            sql += "\r\n AND ProductGroupID IN(" + groupId + ")";
        
        return db.List(sql, conn);
    }

    /// <summary>
    /// Sums sales per group, department and sale date for the range and shop, in two halves joined
    /// by UNION ALL: ordered items from orderdetail, and comment lines from ordercommentdetail
    /// whose CommentID is looked up as a product. Both halves count only undeleted transactions,
    /// and the outer query sorts by department name, then sale date.
    /// </summary>
    protected DataTable getSaleReportByGroupData(string startDate, string endDate, string shopId, DataTable rsDept)
    {
        string sql          = "";
        string whereDept    = "";
        int ii              = 0;

        sql = "SELECT * FROM";
        sql += "\r\n (";
        // TotalPrice sums SalePrice, NetPrice sums TotalRetailPrice and DiscountPrice is their
        // difference: a line with TotalRetailPrice 100 and SalePrice 90 adds 90, 100 and 10.
        sql += "\r\n SELECT pd.ProductGroupID,pd.ProductDeptID,pd.ProductDeptName,ot.SaleDate,ot.ShopID,SUM(od.Amount) AS Amount,SUM(odd.SalePrice) AS TotalPrice,(SUM(odd.TotalRetailPrice-odd.SalePrice)) AS DiscountPrice,SUM(odd.TotalRetailPrice) AS NetPrice";
        sql += "\r\n FROM ordertransaction AS ot";
        // Order lines whose ProductSetType is -1, -3, 14 or 16 are left out.
        sql += "\r\n JOIN orderdetail AS od ON(ot.TransactionID=od.TransactionID AND ot.ComputerID=od.ComputerID AND od.ProductSetType NOT IN(-1,-3,14,16))";
        sql += "\r\n JOIN orderdiscountdetail AS odd ON(od.OrderDetailID=odd.OrderDetailID AND od.TransactionID=odd.TransactionID AND od.ComputerID=odd.ComputerID AND od.ProductID=odd.FoodID)";
        sql += "\r\n LEFT JOIN products AS p ON(od.ProductID=p.ProductID)";
        // The inner join on productdept drops lines whose product is missing or has no matching
        // department, even after the LEFT JOIN on products.
        sql += "\r\n JOIN productdept AS pd ON(p.ProductDeptID=pd.ProductDeptID)";
        sql += "\r\n WHERE 1=1";
        sql += "\r\n AND ot.Deleted = 0";
        // Only transactions with a receipt and status 2 are counted, in this half and the comment
        // half below.
        sql += "\r\n AND ot.ReceiptID > 0";
        sql += "\r\n AND ot.TransactionStatusID = 2";

        // Both bounds are inclusive and compared as yyyy-MM-dd text, the form btnClick builds.
        if (startDate != "")
            sql += "\r\n AND ot.SaleDate >= '" + startDate + "'";

        if (endDate != "")
            sql += "\r\n AND ot.SaleDate <= '" + endDate + "'";

        if (shopId != "-1")
            sql += "\r\n AND ot.ShopID = " + shopId;

        // The department IN list comes from the ProductDeptID column of rsDept; with no rows no
        // department filter is added.
        if (rsDept.Rows.Count > 0)
        {
            for (int i = 0; i < rsDept.Rows.Count; ++i)
            {
                ii++;
                if (ii != 1)
                    whereDept += ",";
                whereDept += rsDept.Rows[i]["ProductDeptID"].ToString();
            }
            sql += "\r\n AND p.ProductDeptID IN(" + whereDept + ")";
        }

        sql += "\r\n GROUP BY pd.ProductGroupID,pd.ProductDeptID,pd.ProductDeptName,ot.SaleDate";
        // UNION ALL keeps rows that are identical across both halves, so both count.
        sql += "\r\n UNION ALL";
        // A comment line with Amount 0 counts as 1, so three comment lines with amounts 0, 2 and 0
        // add up to 4.
        sql += "\r\n SELECT pd.ProductGroupID,pd.ProductDeptID,pd.ProductDeptName,ot.SaleDate,ot.ShopID,SUM(CASE WHEN ocd.Amount=0 THEN 1 ELSE ocd.Amount END) AS Amount,SUM(odd.SalePrice) AS TotalPrice,(SUM(odd.TotalRetailPrice-odd.SalePrice)) AS DiscountPrice,SUM(odd.TotalRetailPrice) AS NetPrice";
        sql += "\r\n FROM ordertransaction AS ot";
        sql += "\r\n LEFT JOIN ordercommentdetail AS ocd ON(ot.TransactionID=ocd.TransactionID AND ot.ComputerID=ocd.ComputerID)";
        sql += "\r\n LEFT JOIN orderdiscountdetail AS odd ON(ocd.OrderDetailID=odd.OrderDetailID AND ocd.TransactionID=odd.TransactionID AND ocd.ComputerID=odd.ComputerID AND ocd.CommentID=odd.FoodID)";
        sql += "\r\n LEFT JOIN products AS p ON(ocd.CommentID=p.ProductID)";
        sql += "\r\n JOIN productdept AS pd ON(p.ProductDeptID=pd.ProductDeptID)";
        sql += "\r\n WHERE 1=1";
        sql += "\r\n AND ot.Deleted = 0";
        sql += "\r\n AND ot.ReceiptID > 0";
        sql += "\r\n AND ot.TransactionStatusID = 2";

        if (startDate != "")
            sql += "\r\n AND ot.SaleDate >= '" + startDate + "'";

        if (endDate != "")
            sql += "\r\n AND ot.SaleDate <= '" + endDate + "'";

        if (shopId != "-1")
            sql += "\r\n AND ot.ShopID = " + shopId;

        // Reset so the second half builds its own department list from the same rows instead of
        // appending to the first.
        whereDept       = "";
        ii              = 0;

        if (rsDept.Rows.Count > 0)
        {
            for (int i = 0; i < rsDept.Rows.Count; ++i)
            {
                ii++;
                if (ii != 1)
                    whereDept += ",";
                whereDept += rsDept.Rows[i]["ProductDeptID"].ToString();
            }
            sql += "\r\n AND p.ProductDeptID IN(" + whereDept + ")";
        }

        sql += "\r\n GROUP BY pd.ProductGroupID,pd.ProductDeptID,pd.ProductDeptName,ot.SaleDate";
        sql += "\r\n ) AS temp";
        sql += "\r\n ORDER BY temp.ProductDeptName ASC,temp.SaleDate ASC";

        return db.List(sql, conn);
    }

    /// <summary>
    /// Same kind of report read from summary_productreport, matching departments by ProductDeptCode
    /// instead of ID and adding the product price valid on the sale date. rsDept must carry a
    /// ProductDeptCode column, and each code is quoted in the IN list; with no rows, no department
    /// filter is added.
    /// </summary>
    protected DataTable getNewSaleReportByGroupData(string startDate, string endDate, string shopId, DataTable rsDept)
    {
        string sql              = "";
        string whereDept        = "";
        int ii                  = 0;

        sql = "SELECT s.ProductGroupCode,s.ProductDeptCode,s.ProductDeptName,s.SaleDate,s.ShopID,";
        sql += "\r\n pp.ProductPrice,";
        sql += "\r\n SUM(s.Amount) AS Amount,SUM(s.SalePrice) AS TotalPrice,(SUM(s.TotalRetailPrice-s.SalePrice)) AS DiscountPrice,SUM(s.TotalRetailPrice) AS NetPrice";
        sql += "\r\n FROM summary_productreport AS s";
        // The price row is the one whose FromDate to ToDate range covers the sale date; a sale
        // with no such row gets a null ProductPrice.
        sql += "\r\n LEFT JOIN productprice AS pp ON(pp.ProductID = s.ProductID AND pp.FromDate <= s.SaleDate AND pp.ToDate >= s.SaleDate)";
        sql += "\r\n WHERE 1=1";
        sql += "\r\n AND s.ProductSetType NOT IN(-1,-3,14,16)";
        sql += "\r\n AND s.TransactionStatusID = 2";

        if (startDate != "")
            sql += "\r\n AND s.SaleDate >= '" + startDate + "'";

        if (endDate != "")
            sql += "\r\n AND s.SaleDate <= '" + endDate + "'";

        if (shopId != "-1")
            sql += "\r\n AND s.ShopID = " + shopId;

        if (rsDept.Rows.Count > 0)
        {
            for (int i = 0; i < rsDept.Rows.Count; ++i)
            {
                ii++;
                if (ii != 1)
                    whereDept += ",";
                whereDept += "'" + rsDept.Rows[i]["ProductDeptCode"].ToString() + "'";
            }
            sql += "\r\n AND s.ProductDeptCode IN(" + whereDept + ")";
        }

        // Grouped per group code, department code and name and sale date, then sorted by
        // department name and date.
        sql += "\r\n GROUP BY s.ProductGroupCode,s.ProductDeptCode,s.ProductDeptName,s.SaleDate";
        sql += "\r\n ORDER BY s.ProductDeptName ASC,s.SaleDate ASC";

        return db.List(sql, conn);
    }
}
