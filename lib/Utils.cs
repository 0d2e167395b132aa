using System;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;

namespace ClsUtils
{
    public class Utils
    {
        static readonly string[] thaiMonth = { "มกราคม", "กุมภาพันธ์", "มีนาคม", "เมษายน", "พฤษภาคม", "มิถุนายน",
                                               "กรกฎาคม", "สิงหาคม", "กันยายน", "ตุลาคม", "พฤศจิกายน", "ธันวาคม" };

        public ListItemCollection createDay()
        {
            ListItemCollection item = new ListItemCollection();

            for (int i = 1; i <= 31; i++)
            {
                item.Add(i.ToString());
            }
            return item;
        }

        /// <summary>
        /// Values are the month numbers "1" to "12"; texts are Thai month names when lang is 2, else
        /// English ones.
        /// </summary>
        public ListItemCollection createMonth(int lang)
        {
            ListItemCollection item = new ListItemCollection();

            for (int i = 1; i <= 12; i++)
            {
                item.Add(new ListItem(monthName(lang, i), i.ToString()));
            }
            return item;
        }

        /// <summary>
        /// count years, this year first. Values are Christian years; texts are Buddhist years (value
        /// + 543) when lang is 2.
        /// </summary>
        public ListItemCollection createYear(int lang, int count)
        {
            ListItemCollection item = new ListItemCollection();

            for (int i = 0; i < count; i++)
            {
                int year = DateTime.Now.Year - i;
                item.Add(new ListItem(showYear(lang, year).ToString(), year.ToString()));
            }
            return item;
        }

        /// <summary>
        /// Day, month name and year joined by separator, e.g. "1 มีนาคม 2569" when lang is 2 and
        /// "1 March 2026" otherwise.
        /// </summary>
        public string convertFullDate(int lang, string day, string month, string year, string separator)
        {
            return Convert.ToInt32(day) + separator + monthName(lang, Convert.ToInt32(month)) + separator + showYear(lang, Convert.ToInt32(year));
        }

        /// <summary>
        /// Replaces the response with html alone as an Excel download named fileName, then ends it. The
        /// UTF-8 byte order mark lets Excel read Thai text.
        /// </summary>
        public void exportToExcel(string html, string fileName)
        {
            HttpResponse response = HttpContext.Current.Response;

            response.Clear();
            response.ContentType = "application/vnd.ms-excel";
            response.ContentEncoding = Encoding.UTF8;
            response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
            response.BinaryWrite(Encoding.UTF8.GetPreamble());
            response.Write(html);
            response.End();
        }

        string monthName(int lang, int month)
        {
            if (lang == 2)
                return thaiMonth[month - 1];
            return CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(month);
        }

        int showYear(int lang, int year)
        {
            if (lang == 2)
                return year + 543;
            return year;
        }
    }
}
