using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

/// <summary>
/// Uses the started viewer as a browser does: GET a page, post it back with its form fields and
/// the cookies. Redirects are not followed by themselves.
/// </summary>
class Browser
{
    public static readonly string Root = AppRequest.Root;
    public static readonly string Data = Environment.GetEnvironmentVariable("TCMSV2_DATA");
    public static readonly string Web = Environment.GetEnvironmentVariable("TCMSV2_WEB");

    const string Attrs = "(?:[^>\"]|\"[^\"]*\")*";

    readonly CookieContainer cookies = new CookieContainer();

    /// <summary>
    /// The request environment is set up before the first HTTP request reads any configuration,
    /// so the settings of the whole test run come from AppRequest's web.config.
    /// </summary>
    static Browser()
    {
        AppRequest.Start();
    }
    public string Url, Html, Location;
    public int Status;

    public Browser Get(string path)
    {
        return Send(new Uri(new Uri(Root), path).ToString(), null);
    }

    /// <summary>
    /// GET, following redirects.
    /// </summary>
    public Browser Open(string path)
    {
        Get(path);
        for (int i = 0; i < 5 && Location != null; i++) Get(Location);
        return this;
    }

    /// <summary>
    /// Posts the page back: its fields, then the given ID (or name) and value pairs over them.
    /// </summary>
    public Browser Post(params string[] pairs)
    {
        if (Url == null) throw new InvalidOperationException("No page to post back; last answer " + Status + ": " + Html);
        Dictionary<string, string> fields = Fields();
        for (int i = 0; i < pairs.Length; i += 2)
        {
            fields[Name(pairs[i])] = pairs[i + 1];
        }
        string body = string.Join("&", fields.Select(f => HttpUtility.UrlEncode(f.Key) + "=" + HttpUtility.UrlEncode(f.Value)));
        return Send(Url, body);
    }

    /// <summary>
    /// Posts back as an AutoPostBack control does.
    /// </summary>
    public Browser PostBack(string id, string value)
    {
        return Post("__EVENTTARGET", Name(id), id, value);
    }

    /// <summary>
    /// The form name of the control whose ID is given, or the text itself when none has it.
    /// </summary>
    public string Name(string id)
    {
        foreach (Match m in Regex.Matches(Html ?? "", "name=\"([^\"]+)\""))
        {
            string name = m.Groups[1].Value;
            if (name == id || name.EndsWith("$" + id)) return name;
        }
        return id;
    }

    /// <summary>
    /// The value attribute of the input whose ID ends with the given one.
    /// </summary>
    public string Value(string id)
    {
        Match m = Regex.Match(Html, "<input" + Attrs + "id=\"([^\"]*_)?" + id + "\"" + Attrs + ">");
        Match v = Regex.Match(m.Value, "value=\"([^\"]*)\"");
        return m.Success ? HttpUtility.HtmlDecode(v.Groups[1].Value) : null;
    }

    /// <summary>
    /// The text of the element whose ID ends with the given one.
    /// </summary>
    public string Text(string id)
    {
        Match m = Regex.Match(Html, "<(\\w+)[^>]*id=\"([^\"]*_)?" + id + "\"[^>]*>(.*?)</\\1>", RegexOptions.Singleline);
        return m.Success ? HttpUtility.HtmlDecode(m.Groups[3].Value).Trim() : null;
    }

    /// <summary>
    /// The page without its hidden fields, as a reader sees it.
    /// </summary>
    public string Shown()
    {
        return Regex.Replace(Html, "<input type=\"hidden\"" + Attrs + ">", "");
    }

    /// <summary>
    /// Follows the post-back link whose text or argument (such as Page$2) is given, as a click on it does.
    /// </summary>
    public Browser Click(string text)
    {
        foreach (Match m in Regex.Matches(Html, "<a [^>]*__doPostBack\\(&#39;([^&]*)&#39;,&#39;([^&]*)&#39;\\)[^>]*>(.*?)</a>"))
        {
            if (HttpUtility.HtmlDecode(m.Groups[3].Value) == text || m.Groups[2].Value == text)
                return Post("__EVENTTARGET", m.Groups[1].Value, "__EVENTARGUMENT", m.Groups[2].Value);
        }
        throw new InvalidOperationException("No link " + text);
    }

    /// <summary>
    /// The grid's data rows (those with a mouse-over), each as its cells' markup.
    /// </summary>
    public List<string[]> Rows()
    {
        return Regex.Matches(Html, "<tr onmouseover=.*?</tr>", RegexOptions.Singleline).Cast<Match>()
            .Select(r => Regex.Matches(r.Value, "<td[^>]*>.*?</td>", RegexOptions.Singleline).Cast<Match>().Select(c => c.Value).ToArray())
            .ToList();
    }

    /// <summary>
    /// The grid's column headers as shown; hidden columns have none.
    /// </summary>
    public List<string> Headers()
    {
        return Regex.Matches(Html, "<th[^>]*>(.*?)</th>", RegexOptions.Singleline).Cast<Match>().Select(m => Cell(m.Groups[1].Value)).ToList();
    }

    /// <summary>
    /// The value of the option chosen in the list whose ID ends with the given one.
    /// </summary>
    public string Selected(string id)
    {
        Match list = Regex.Match(Html, "<select[^>]*id=\"([^\"]*_)?" + id + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline);
        Match option = Regex.Match(list.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
        return option.Success ? HttpUtility.HtmlDecode(option.Groups[1].Value) : null;
    }

    /// <summary>
    /// The text a reader sees in a cell's markup.
    /// </summary>
    public static string Cell(string markup)
    {
        return HttpUtility.HtmlDecode(Regex.Replace(markup, "<[^>]*>", "")).Replace('\u00a0', ' ').Trim();
    }

    Dictionary<string, string> Fields()
    {
        Dictionary<string, string> fields = new Dictionary<string, string>();
        foreach (Match m in Regex.Matches(Html, "<input" + Attrs + ">"))
        {
            string type = Attr(m.Value, "type"), name = Attr(m.Value, "name");
            if (name == null || type == "submit" || type == "image" || type == "button") continue;
            if (type == "checkbox" && !m.Value.Contains("checked")) continue;
            fields[name] = Attr(m.Value, "value") ?? (type == "checkbox" ? "on" : "");
        }
        foreach (Match m in Regex.Matches(Html, "<select[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
        {
            MatchCollection options = Regex.Matches(m.Groups[2].Value, "<option([^>]*)>");
            Match chosen = options.Cast<Match>().FirstOrDefault(o => o.Value.Contains("selected")) ?? options.Cast<Match>().FirstOrDefault();
            if (chosen != null) fields[m.Groups[1].Value] = Attr(chosen.Value, "value");
        }
        return fields;
    }

    static string Attr(string tag, string name)
    {
        Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
        return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : null;
    }

    Browser Send(string url, string body)
    {
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
        request.CookieContainer = cookies;
        request.AllowAutoRedirect = false;
        request.Timeout = request.ReadWriteTimeout = 180000;
        if (body != null)
        {
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            using (Stream stream = request.GetRequestStream()) stream.Write(bytes, 0, bytes.Length);
        }
        HttpWebResponse response;
        try
        {
            response = (HttpWebResponse)request.GetResponse();
        }
        catch (WebException ex) when (ex.Response != null)
        {
            response = (HttpWebResponse)ex.Response;
        }
        using (response)
        using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
        {
            Status = (int)response.StatusCode;
            string location = response.Headers["Location"];
            Location = location == null ? null : new Uri(new Uri(url), location).ToString();
            string html = reader.ReadToEnd();
            if (Status == 200)
            {
                Url = response.ResponseUri.ToString();
                Html = html;
            }
            else if (Location == null)
            {
                Html = html;
            }
        }
        return this;
    }
}
