/*
 * Builds a news listing page. Page_Init loads the site-wide title, description and keywords from
 * basicinfo row 1, and Page_Load reads the title of Service row 10 before calling Newsbind.
 * Newsbind builds matching list and count queries from the optional "type" query-string value and
 * passes both to DBClass.bindRE along with the pager and repeater. Paging events store the new
 * page index and rebind, and the helpers strip tags or fetch rows by type.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

public partial class _mNews : System.Web.UI.Page
{
    DBClass p = new DBClass();
    public static string title;
    public static string Ttitle;
    public static string addtime;
    public static string allTitle;
    public static string allContent;
    public static string allKeyword;
    public static int timei=5;
    protected void Page_Init(object sender, EventArgs e)
    {
        string strSql = "select * from basicinfo where id=1";
        DataSet ds = DBClass.GetTableData(strSql,"sql");
        allTitle = ds.Tables["sql"].Rows[0]["title"].ToString();
        allContent = ds.Tables["sql"].Rows[0]["discription"].ToString();
        allKeyword = ds.Tables["sql"].Rows[0]["keywords"].ToString();


    }
    protected void Page_Load(object sender, EventArgs e)
    {
        this.EnableViewState = false;
        
        string strSql = "select * from Service where id=10 ";
        DataSet ds = DBClass.GetTableData(strSql, "sql");

        title = ds.Tables["sql"].Rows[0]["title"].ToString();

        Newsbind();

    }
    public void Newsbind()
    {
        string strSql = "";
        string type = Request.QueryString["type"];
        int typeId = 0;
        if (type != null && type != "")
        {
            // A non-numeric type leaves typeId at 0, so the list filters on type 0 instead of
            // showing all news.
            int.TryParse(type, out typeId);
            strSql = "select * from news where type=" + typeId + " order by id desc";
        }
        else
        {
            strSql = "select *  from news  order by addtime desc";
        }
        string countSql;
        // The count query uses the same filter as the list query, so the pager total matches the
        // rows listed.
        if (type != null && type != "")
        {
            countSql = "select  count(*) from news where  type=" + typeId;
            DBClass.bindRE(countSql, strSql, "sql", AspNetPager1, RepeaterNlist);
        }
        else
        {
            countSql = "select  count(*) from news";
            DBClass.bindRE(countSql, strSql, "sql", AspNetPager1, RepeaterNlist);
        }
    }

    protected void AspNetPager1_PageChanging(object src, Wuqi.Webdiyer.PageChangingEventArgs e)
    {
        // The requested page index is stored on the pager before Newsbind runs again.
        AspNetPager1.CurrentPageIndex = e.NewPageIndex;
        Newsbind();

        if (Request.QueryString["type"] != null && Request.QueryString["type"] != "")
        {
            string type = Request.QueryString["type"].ToString();
            // With type 3, the pattern becomes "mnews3_{0}.html", so page links keep the category
            // in the URL.
            AspNetPager1.UrlRewritePattern = string.IsNullOrEmpty(type) ? "./mnews_{0}.html" : "mnews" + type + "_{0}.html";
        }

    }
    public string GetNewContent(string htmlStr) //表示目标表达式中的‘*’被重复0次、1次或多次
    {
        string NewContent = htmlStr;
        // Each match runs from '<' through the next '>', or to the end of the string if no '>'
        // follows. For example, "a<b>c" becomes "ac" and "x<y" becomes "x".
        Regex htmlRegex = new Regex("<[^>]*[>]?", RegexOptions.IgnoreCase);
        if (htmlRegex.IsMatch(NewContent))
        {
            NewContent = htmlRegex.Replace(NewContent, "");
        }
        return NewContent;
    }

    public DataSet bindsmall(int id)
    {
        // Only solution rows of the given type with first=1 are returned, highest id first.
        string strsql = "select  * from solution where type=" + id + " and first=1 order by id desc";

        DataSet ds = DBClass.GetTableData(strsql, "sql");

        return ds;
    }

    public DataSet bindsmalln(int id)
    {
        string strsql = "select  * from news where type=" + id+ " order by id desc";

        DataSet ds = DBClass.GetTableData(strsql, "sql");

        return ds;
    }
   
}
