/*
 * Builds the page's HTML from a template fetched over HTTP from the SiteUrl setting. The template
 * is nlist.html, or the page named by the sid query value when that page resolves inside the
 * template folder. The fetched text goes through GetHtml twice, and file attributes are prefixed
 * with the template folder between the two passes. Page_Init loads site title, description and
 * keywords into static fields. Other helpers strip tags, cut a page region, and query solution and
 * news rows by type.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Text.RegularExpressions;
using System.Net;
using System.Text;
using System.IO;


public partial class _News : System.Web.UI.Page
{
    DBClass p = new DBClass();
    protected string selected = "";
    /// <summary>
    /// Static fields are shared by every request and thread; each Page_Init overwrites the three
    /// site-wide values.
    /// </summary>
    public static string title, Ttitle, addtime, allTitle, allContent, allKeyword,NewsType;
    public string templatename, topcontent, footcontent, htmlcontent, listcontent1, listcontent2, listcontent3, listcontent4;
    public static  int aboutlength;
    public static int newsid, newsnum;
    public static int timei = 5;
    public static string fileurl;
    protected void Page_Init(object sender, EventArgs e)
    {
        string sqlindex = "select * from basicinfo where id=1";
        DataSet ds = DBClass.GetTableData(sqlindex, "sql");
        // Requires a basicinfo row with id 1; with no rows, Rows[0] throws.
        allTitle = ds.Tables["sql"].Rows[0]["title"].ToString();
        allContent = ds.Tables["sql"].Rows[0]["discription"].ToString();
        allKeyword = ds.Tables["sql"].Rows[0]["keywords"].ToString();
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        this.EnableViewState = false;
        htmlbind();
    }
    public void htmlbind()
    {
        templatename = "template";
        string bsurl = System.Configuration.ConfigurationManager.AppSettings["SiteUrl"];
        string url = bsurl + "/" + templatename + "/nlist.html";
        // For sid=about the candidate becomes SiteUrl/template/about.html; an empty or absent sid
        // keeps nlist.html.
        if (Request.QueryString["sid"] != null && Request.QueryString["sid"].ToString() != "")
        {
            string sidurl = bsurl + "/" + templatename + "/" + Request.QueryString["sid"].ToString() + ".html";
            // If the candidate fails the folder check, the request silently falls back to
            // nlist.html.
            if (IsInFolder(bsurl + "/" + templatename + "/", sidurl))
            {
                url = sidurl;
            }
        }

        htmlcontent = GetPage(url);
        GetHtml gh;
        gh = new GetHtml();
        htmlcontent = gh.GetHtmlContent(htmlcontent);
        // When the rewrite runs, every file=" gains the prefix, e.g. file="a.css" becomes
        // file="/template/a.css"; a match only at index 0 does not trigger it.
        if (htmlcontent.IndexOf("file=\"") > 0)
        {
            htmlcontent = (htmlcontent.Replace("file=\"", "file=\"/" + templatename + "/"));
        }
        htmlcontent= gh.GetFile(bsurl,htmlcontent);     
    }
    private static bool IsInFolder(string folderurl, string url)
    {
        Uri folder, target;
        if (!Uri.TryCreate(folderurl, UriKind.Absolute, out folder) || !Uri.TryCreate(url, UriKind.Absolute, out target))
        {
            return false;
        }
        // The decoded path lets encoded forms such as %2e%2e or %5c be caught by the checks below.
        string path = Uri.UnescapeDataString(target.AbsolutePath);
        // Same scheme, host and port, path under the folder, no "..", no backslash, and no query
        // or fragment.
        return string.Equals(folder.GetLeftPart(UriPartial.Authority), target.GetLeftPart(UriPartial.Authority), StringComparison.OrdinalIgnoreCase)
            && target.AbsolutePath.StartsWith(folder.AbsolutePath, StringComparison.OrdinalIgnoreCase)
            && path.IndexOf("..", StringComparison.Ordinal) < 0
            && path.IndexOf('\\') < 0
            && string.IsNullOrEmpty(target.Query)
            && string.IsNullOrEmpty(target.Fragment);
    }
    private static string GetContent(string page, string type)
    {
        // If the start marker is absent, start is -1 and Substring throws.
        int start = page.IndexOf("<div id=\"page-content\">", 0);
        int end = 0;
        end = page.IndexOf("<div id=\"js_pc_qr_code\" class=\"qr_code_pc_outer\" ", 0);
        // If the end marker comes before the start, the absolute difference is used as the length.
        int len = end - start;
        if (len < 0)
        {
            len = -len;
        }
        string neededpage = page.Substring(start, len);
        return neededpage;

    }
    static string GetPage(string url)
    {
        HttpWebRequest pageRequest = (HttpWebRequest)WebRequest.Create(url);
        // GetResponse throws WebException on a failed request or an error status, so no page is
        // returned.
        HttpWebResponse pageResponse = (HttpWebResponse)pageRequest.GetResponse();
        Stream pageStream = pageResponse.GetResponseStream();
        StreamReader pageReader = new StreamReader(pageStream, System.Text.Encoding.GetEncoding("utf-8"));
        string neededpage;
        try
        {
            neededpage = pageReader.ReadToEnd();
        }
        finally
        {
            // Closing in finally releases the connection even when reading fails.
            pageReader.Close();
            pageResponse.Close();
        }
        return neededpage;
    }
    public void Urlbind()
    {
        templatename = "template";
        GetHtml km = new GetHtml();
        // topcontent is read before the second GetUrl call reuses the same instance.
        km.GetUrl(templatename, "top.html");
        topcontent = km.htmlcotent;
        km.GetUrl(templatename, "foot.html");
        footcontent = km.htmlcotent;
    }
    protected string getCss(string item)
    {
        // selected is never changed here, so only an empty item yields "hover".
        if (selected == item)
        {
            return "hover";
        }
        return "";
    }
    public string GetNewContent(string htmlStr)
    {
        string newstr = htmlStr;
        // The optional > also strips an unclosed tag to the end: "a<b>c" gives "ac", "x<y" gives
        // "x".
        Regex regex = new Regex(@"<[^>]*[>]?", RegexOptions.IgnoreCase);
        if (regex.IsMatch(newstr))
        {
            newstr = regex.Replace(newstr, "");
        }

        return newstr;
    }
    public DataSet bindsmall(int id)
    {
        // Returns solution rows of that type flagged first=1, highest id first.
        string sqlindex = "select  * from solution where type=" + id + " and first=1 order by id desc";
        DataSet ds = DBClass.GetTableData(sqlindex, "sql");
        return ds;
    }
    public DataSet bindsmalln(int id)
    {
        string sqlindex = "select  * from news where type=" + id + " order by id desc";
        DataSet ds = DBClass.GetTableData(sqlindex, "sql");
        return ds;
    }
}
