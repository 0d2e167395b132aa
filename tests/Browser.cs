using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

/// <summary>
/// One browser session on the page: its cookie, and the form of the last page it got, posted back
/// with the fields a browser sends.
/// </summary>
class Browser
{
    readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() })
    {
        BaseAddress = new Uri("http://127.0.0.1:" + (Environment.GetEnvironmentVariable("PORT") ?? "8080") + "/"),
        Timeout = TimeSpan.FromMinutes(2)
    };

    public HttpResponseMessage Response;
    public string Html = "";

    public void Get(string path = "newSaleReportBuDept.aspx")
    {
        Read(client.GetAsync(path).Result);
    }

    /// <summary>
    /// Posts the form as the last page shows it, with __EVENTTARGET set to target and the changed
    /// fields set, or left out where their value is null.
    /// </summary>
    public void Post(string target, params (string name, object value)[] change)
    {
        Dictionary<string, string> form = Fields();
        form["__EVENTTARGET"] = target;
        foreach ((string name, object value) in change)
        {
            if (value == null)
                form.Remove(name);
            else
                form[name] = value.ToString();
        }
        Read(client.PostAsync("newSaleReportBuDept.aspx", new FormUrlEncodedContent(form)).Result);
    }

    /// <summary>
    /// The fields a browser posts: hidden and text inputs, ticked boxes, and each list's selected
    /// option (the first when none is).
    /// </summary>
    public Dictionary<string, string> Fields()
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        foreach (Match input in Regex.Matches(Html, "<input [^>]*>"))
        {
            string type = Attribute(input.Value, "type");
            if (type == "submit" || ((type == "checkbox" || type == "radio") && !input.Value.Contains("checked=")))
                continue;
            form[Attribute(input.Value, "name")] = WebUtility.HtmlDecode(Attribute(input.Value, "value") ?? "");
        }
        foreach (Match select in Regex.Matches(Html, "<select name=\"([^\"]+)\".*?</select>", RegexOptions.Singleline))
        {
            Match option = Regex.Match(select.Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
            if (!option.Success)
                option = Regex.Match(select.Value, "<option value=\"([^\"]*)\"");
            if (option.Success)
                form[select.Groups[1].Value] = option.Groups[1].Value;
        }
        return form;
    }

    public string[] Options(string name)
    {
        Match select = Regex.Match(Html, "<select name=\"" + name + "\".*?</select>", RegexOptions.Singleline);
        return Regex.Matches(select.Value, "value=\"([^\"]*)\"").Select(m => m.Groups[1].Value).ToArray();
    }

    /// <summary>
    /// The labels of a checkbox list.
    /// </summary>
    public string[] Items(string id)
    {
        return Regex.Matches(Html, "<label for=\"" + id + "_\\d+\">([^<]*)</label>").Select(m => m.Groups[1].Value).ToArray();
    }

    /// <summary>
    /// The text of the report, without tags and with white space folded, e.g. "27/12/2025 4.00 360.00".
    /// </summary>
    public string Report()
    {
        string report = Regex.Match(Html, "<div id=\"showReport\">(.*?)</div>", RegexOptions.Singleline).Groups[1].Value;
        return Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(report, "<[^>]+>", " ")), "\\s+", " ");
    }

    void Read(HttpResponseMessage response)
    {
        Response = response;
        Html = response.Content.ReadAsStringAsync().Result;
    }

    static string Attribute(string tag, string name)
    {
        Match m = Regex.Match(tag, " " + name + "=\"([^\"]*)\"");
        return m.Success ? m.Groups[1].Value : null;
    }
}
