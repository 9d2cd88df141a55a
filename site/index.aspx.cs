/*
 * Builds the home page by downloading the template's default.html over HTTP from the configured
 * SiteUrl. The result is passed through GetHtml.GetHtmlContent, its file="..." paths are rooted in
 * the template folder, and GetHtml.GetFile processes it last. The final text is left in
 * htmlcontent for the markup. GetPage performs a blocking UTF-8 read. GetContent cuts the text
 * between two fixed markers, and GetNewContent strips tags.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Web.Routing;
using System.Net;
using System.IO;
using System.Text;
using System.Web.Caching;
public partial class _Index : System.Web.UI.Page
{
    public static string title;
    public static string Ttitle;
    public static string addtime;
    public static string allTitle;
    public static string allContent;
    public static string allKeyword;
    public string htmlcontent;
    public static string templatename;
    public static int aboutlength = 0;
    public static int newsid;
    public static int newsnum;
    public static int timei = 5;
    public static string listcontent1;
    public static string listcontent2;
    public static string listcontent3;
    public static string listcontent4;
    public static string fileurl;

    private DBClass p = new DBClass();

    protected void Page_Load(object sender, EventArgs e)
    {
        EnableViewState = false;
        htmlbind();
    }
    public void htmlbind()
    {
        templatename = "template";
        string url = System.Configuration.ConfigurationManager.AppSettings["SiteUrl"];
        string gy = url + "/" + templatename + "/default.html";
        htmlcontent = GetPage(gy);
        GetHtml gh = new GetHtml();
        htmlcontent = gh.GetHtmlContent(htmlcontent);
        // The check uses IndexOf above 0, so a match at position 0 alone is skipped; when found,
        // every file=" is rewritten, for example file="a.css" becomes file="/template/a.css",
        // before GetFile sees it.
        if (htmlcontent.IndexOf("file=\"") > 0)
        {
            htmlcontent = htmlcontent.Replace("file=\"", "file=\"/" + templatename + "/");
        }
        htmlcontent = gh.GetFile(url, htmlcontent);       
    }

    private static string GetContent(string page, string type)
    {
        int star = page.IndexOf("<div id=\"page-content\">", 0);
        int end = 0;
        end = page.IndexOf("<div id=\"js_pc_qr_code\" class=\"qr_code_pc_outer\" ", 0);
        // If end comes before star the length is made positive, e.g. star 100 and end 40 take 60
        // characters from 100; a missing marker gives -1 and Substring can throw.
        int length = end - star;
        if (length < 0)
        {
            length = -length;
        }
        string data = page.Substring(star, length);
        return data;
    }
    /// <summary>
    /// 抓取网页的HTML文本
    /// </summary>
    /// <param name="url">目标网页的url</param>
    /// <returns>抓取的HTML源</returns>
    private static string GetPage(string url)
    {
        HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
        // GetResponse throws a WebException on an error status, so a failed download stops
        // htmlbind and the page.
        HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
        Stream stream = webResponse.GetResponseStream();
        StreamReader reader = new StreamReader(stream, Encoding.GetEncoding("utf-8"));
        string contect;
        try
        {
            contect = reader.ReadToEnd();
        }
        finally
        {
            reader.Close();
            webResponse.Close();
        }
        return contect;
    }
    /// <summary>
    /// 去除HTML代码
    /// </summary>
    /// <param name="htmlStr"></param>
    /// <returns></returns>
    public string GetNewContent(String htmlStr)
    {
        String newContent = htmlStr;
        Regex regex = new Regex("<[^>]*[>]?", RegexOptions.IgnoreCase);
        if (regex.IsMatch(newContent))
        {
            newContent = regex.Replace(newContent, "");
        }
        return newContent;
    }
}
