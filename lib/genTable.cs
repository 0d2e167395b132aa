/*
 * Builds the HTML sale report in three steps: rows of rs are summed into buckets per group,
 * department and sale date; the buckets are laid out as an ordered list of lines following rsGroup
 * and rsDept; then one pass over that list writes headers, value rows and totals. Paging decides
 * only which lines are written, while totals are summed over every line, so a subtotal on a later
 * page includes lines from earlier pages.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;

namespace ClsGenTable
{
    public class genTable
    {
        /// <summary>
        /// Sale lines on one page of the displayed report.
        /// </summary>
        const int pageSize = 20;

        /// <summary>
        /// Index c means the same figure in every decimal[] below and matches the order of the
        /// value columns in the table header.
        /// </summary>
        static readonly string[] valueColumn = { "Amount", "TotalPrice", "DiscountPrice", "NetPrice" };

        /// <summary>
        /// The sale report by group and department as HTML, or "" when rs has no rows. Each department
        /// of rsDept is shown under its group of rsGroup, with one line per sale date, rows of rs of the
        /// same department and date added up. rs matches groups and departments by ID, or by code when
        /// isNewTB is true. For display the lines are cut into pages of pageSize and page is shown; an
        /// export holds every line.
        /// </summary>
        public string createNewSaleReportByGroupTable(bool isExport, DataTable rsGroup, DataTable rsDept, DataTable rs, int lang, int page, string paramStart, string paramEnd, string shopName, bool isNewTB)
        {
            if (rs.Rows.Count == 0)
                return "";

            string groupKey = isNewTB ? "ProductGroupCode" : "ProductGroupID";
            string deptKey  = isNewTB ? "ProductDeptCode" : "ProductDeptID";

            // The values of rs summed per group, department and sale date.
            Dictionary<string, SortedDictionary<DateTime, decimal[]>> sales = new Dictionary<string, SortedDictionary<DateTime, decimal[]>>();
            foreach (DataRow r in rs.Rows)
            {
                // Joins the group and department values, so group 1 and department 3 give "1|3".
                // The second loop builds the same key from rsGroup and rsDept to find this bucket.
                string key = r[groupKey] + "|" + r[deptKey];
                DateTime saleDate = Convert.ToDateTime(r["SaleDate"]);

                // Buckets are created on first use. The SortedDictionary keeps each department's
                // dates ascending, so its lines come out oldest first.
                if (!sales.ContainsKey(key))
                    sales[key] = new SortedDictionary<DateTime, decimal[]>();
                if (!sales[key].ContainsKey(saleDate))
                    sales[key][saleDate] = new decimal[valueColumn.Length];
                for (int c = 0; c < valueColumn.Length; c++)
                {
                    // A DBNull value adds nothing, so it counts as 0 in every total.
                    if (r[valueColumn[c]] != DBNull.Value)
                        sales[key][saleDate][c] += Convert.ToDecimal(r[valueColumn[c]]);
                }
            }

            // The report's lines in order, each with its group and department row.
            List<DataRow> lineGroup = new List<DataRow>();
            List<DataRow> lineDept = new List<DataRow>();
            List<KeyValuePair<DateTime, decimal[]>> line = new List<KeyValuePair<DateTime, decimal[]>>();
            // A department is kept only under the group with the same ProductGroupID, compared as
            // text, and only when it has sales. Rows of rs that match no such pair never become
            // lines and are in no total.
            foreach (DataRow g in rsGroup.Rows)
            {
                foreach (DataRow d in rsDept.Rows)
                {
                    string key = g[groupKey] + "|" + d[deptKey];
                    if (d["ProductGroupID"].ToString() != g["ProductGroupID"].ToString() || !sales.ContainsKey(key))
                        continue;
                    foreach (KeyValuePair<DateTime, decimal[]> sale in sales[key])
                    {
                        lineGroup.Add(g);
                        lineDept.Add(d);
                        line.Add(sale);
                    }
                }
            }

            // The page count rounds up, so 27 lines give (27 + 19) / 20 = 2 pages.
            int pages = isExport ? 1 : (line.Count + pageSize - 1) / pageSize;
            int first = isExport ? 0 : (page - 1) * pageSize;
            int last = isExport ? line.Count : Math.Min(first + pageSize, line.Count);

            StringBuilder html = new StringBuilder();
            html.Append("<h3>" + (lang == 2 ? "รายงานการขายตามกลุ่มสินค้า" : "Sale report by Product Group") + "</h3>");
            html.Append("<p>" + shopName + " : " + paramStart + " - " + paramEnd + "</p>");
            html.Append("<table border='1' cellspacing='0' cellpadding='3'>");
            if (lang == 2)
                html.Append("<tr><th>วันที่ขาย</th><th>จำนวน</th><th>ราคารวม</th><th>ส่วนลด</th><th>ราคาสุทธิ</th></tr>");
            else
                html.Append("<tr><th>Sale Date</th><th>Amount</th><th>Total Price</th><th>Discount</th><th>Net Price</th></tr>");

            string total = lang == 2 ? "รวม " : "Total ";
            decimal[] deptSum = new decimal[valueColumn.Length];
            decimal[] groupSum = new decimal[valueColumn.Length];
            decimal[] grandSum = new decimal[valueColumn.Length];

            for (int i = 0; i < line.Count; i++)
            {
                bool shown = i >= first && i < last;

                // Rows are compared by reference. The first shown line always repeats its group
                // and department names, so a page that starts partway through a department is
                // still labelled.
                if (shown && (i == first || lineGroup[i] != lineGroup[i - 1]))
                    html.Append("<tr><td colspan='5'><b>" + lineGroup[i]["ProductGroupName"] + "</b></td></tr>");
                if (shown && (i == first || lineDept[i] != lineDept[i - 1]))
                    html.Append("<tr><td colspan='5'>&nbsp;&nbsp;" + lineDept[i]["ProductDeptName"] + "</td></tr>");

                for (int c = 0; c < valueColumn.Length; c++)
                {
                    deptSum[c] += line[i].Value[c];
                    groupSum[c] += line[i].Value[c];
                    grandSum[c] += line[i].Value[c];
                }
                if (shown)
                    html.Append(valueRow(line[i].Key.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), line[i].Value, ""));

                // A department's sum is reset even when its total row is not shown. The group
                // check comes after it, so the last department closes before its group does.
                if (i == line.Count - 1 || lineDept[i + 1] != lineDept[i])
                {
                    if (shown)
                        html.Append(valueRow(total + lineDept[i]["ProductDeptName"], deptSum, " bgcolor='#EBEBEB'"));
                    deptSum = new decimal[valueColumn.Length];
                }
                if (i == line.Count - 1 || lineGroup[i + 1] != lineGroup[i])
                {
                    if (shown)
                        html.Append(valueRow("<b>" + total + lineGroup[i]["ProductGroupName"] + "</b>", groupSum, " bgcolor='#EBEBEB'"));
                    groupSum = new decimal[valueColumn.Length];
                }
            }

            // The grand total appears only on the page holding the last line. If rs has rows but
            // none of them form a line, no total row is written.
            if (first < last && last == line.Count)
                html.Append(valueRow("<b>" + (lang == 2 ? "รวมทั้งหมด" : "Grand Total") + "</b>", grandSum, " bgcolor='#EBEBEB'"));
            html.Append("</table>");

            if (pages > 1)
            {
                html.Append("<p>");
                for (int p = 1; p <= pages; p++)
                {
                    if (p == page)
                        html.Append(" " + p);
                    else
                        html.Append(" <a href='newSaleReportBuDept.aspx?page=" + p + "'>" + p + "</a>");
                }
                html.Append("</p>");
            }
            return html.ToString();
        }

        /// <summary>
        /// Values are written in invariant format, so 2050 gives "2,050.00". The style text goes
        /// into the tr tag unchanged.
        /// </summary>
        string valueRow(string caption, decimal[] value, string style)
        {
            string row = "<tr" + style + "><td>" + caption + "</td>";
            for (int c = 0; c < value.Length; c++)
            {
                row += "<td align='right'>" + value[c].ToString("#,##0.00", CultureInfo.InvariantCulture) + "</td>";
            }
            return row + "</tr>";
        }
    }
}
