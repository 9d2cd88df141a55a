using System.Net;
using System.Text;
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using AngleSharp.Html.Parser;

namespace Tests;

/// <summary>One page as the browser got it: address, status, HTML and its parsed document.</summary>
public class WebPage
{
    public Uri Url;
    public HttpStatusCode Status;
    public string Html;
    public IDocument Doc;

    public IHtmlFormElement Form => Doc.QuerySelector("form") as IHtmlFormElement;
    public string Text(string selector) => Doc.QuerySelector(selector)?.TextContent.Trim();
}

/// <summary>
/// Drives the running program over HTTP as a browser does: keeps cookies, follows redirects, and
/// posts a page's form back with its hidden fields and the values the user has filled in.
/// </summary>
public class Browser
{
    public const string Site = "http://127.0.0.1:8080";
    public readonly CookieContainer Cookies = new CookieContainer();
    readonly HttpClient client;

    public Browser(string host = null)
    {
        client = new HttpClient(new HttpClientHandler { CookieContainer = Cookies, AllowAutoRedirect = true });
        client.Timeout = TimeSpan.FromSeconds(120);
        if (host != null) client.DefaultRequestHeaders.Host = host;
    }

    /// <summary>Form fields from name, value pairs: F("a", "1", "b", "2").</summary>
    public static Dictionary<string, string> F(params string[] kv)
    {
        var d = new Dictionary<string, string>();
        for (int i = 0; i < kv.Length; i += 2) d[kv[i]] = kv[i + 1];
        return d;
    }

    public string Cookie(string name) => Cookies.GetCookies(new Uri(Site))[name]?.Value;

    public WebPage Get(string path) => Send(new HttpRequestMessage(HttpMethod.Get, Resolve(null, path)));

    /// <summary>The body of a GET as bytes (a picture).</summary>
    public byte[] GetBytes(string path)
    {
        using var resp = client.Send(new HttpRequestMessage(HttpMethod.Get, Resolve(null, path)));
        return resp.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
    }

    public WebPage PostRaw(string path, string body, string contentType = "text/xml")
    {
        var req = new HttpRequestMessage(HttpMethod.Post, Resolve(null, path));
        req.Content = new StringContent(body, Encoding.UTF8, contentType);
        return Send(req);
    }

    /// <summary>
    /// Posts the page's form (the first, or the one holding the given field) back: its inputs as
    /// they stand, overridden by <paramref name="fields"/>; a field mapped to null is left out
    /// (an unchecked box). Name the pressed submit button among the fields. A file goes in
    /// <paramref name="files"/> as field name to (file name, bytes).
    /// </summary>
    public WebPage Submit(WebPage page, IDictionary<string, string> fields = null,
        IDictionary<string, (string name, byte[] data)> files = null)
    {
        var form = page.Form;
        var values = new List<KeyValuePair<string, string>>();
        var set = fields ?? new Dictionary<string, string>();
        foreach (var el in form.Elements)
        {
            string name = el.GetAttribute("name");
            if (string.IsNullOrEmpty(name) || set.ContainsKey(name) || (files != null && files.ContainsKey(name))) continue;
            switch (el)
            {
                case IHtmlInputElement input:
                    string type = (input.Type ?? "text").ToLowerInvariant();
                    if (type is "submit" or "image" or "button" or "file" or "reset") continue;
                    if ((type is "checkbox" or "radio") && !input.IsChecked) continue;
                    values.Add(new(name, string.IsNullOrEmpty(input.Value) && type is "checkbox" or "radio" ? "on" : input.Value ?? ""));
                    break;
                case IHtmlSelectElement select:
                    var opt = select.Options.FirstOrDefault(o => o.IsSelected) ?? select.Options.FirstOrDefault();
                    if (opt != null) values.Add(new(name, opt.Value));
                    break;
                case IHtmlTextAreaElement area:
                    values.Add(new(name, area.Value));
                    break;
            }
        }
        foreach (var kv in set)
            if (kv.Value != null) values.Add(new(kv.Key, kv.Value));

        string action = form.GetAttribute("action");
        var req = new HttpRequestMessage(HttpMethod.Post, Resolve(page.Url, string.IsNullOrEmpty(action) ? page.Url.PathAndQuery : action));
        if (files == null)
        {
            req.Content = new FormUrlEncodedContent(values);
        }
        else
        {
            var multi = new MultipartFormDataContent();
            foreach (var kv in values) multi.Add(new StringContent(kv.Value, Encoding.UTF8), kv.Key);
            foreach (var kv in files) multi.Add(new ByteArrayContent(kv.Value.data), kv.Key, kv.Value.name);
            req.Content = multi;
        }
        return Send(req);
    }

    /// <summary>What a javascript:__doPostBack('target','argument') link does.</summary>
    public WebPage PostBack(WebPage page, string target, string argument = "", IDictionary<string, string> fields = null)
    {
        var all = new Dictionary<string, string>(fields ?? new Dictionary<string, string>())
        {
            ["__EVENTTARGET"] = target,
            ["__EVENTARGUMENT"] = argument,
        };
        return Submit(page, all);
    }

    Uri Resolve(Uri baseUrl, string path) => new Uri(baseUrl ?? new Uri(Site + "/"), path);

    WebPage Send(HttpRequestMessage req)
    {
        using var resp = client.Send(req);
        string html = resp.Content.ReadAsStringAsync().GetAwaiter().GetResult();
        return new WebPage
        {
            Url = resp.RequestMessage.RequestUri,
            Status = resp.StatusCode,
            Html = html,
            Doc = new HtmlParser().ParseDocument(html),
        };
    }
}
