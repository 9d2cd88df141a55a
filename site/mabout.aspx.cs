using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text.RegularExpressions;
using System.Data.SqlClient;

/// <summary>
/// Code-behind for the mobile about page; Page_Init loads site-wide metadata and Page_Load picks
/// the single article placed in Literal1.
/// </summary>
public class _mAbout : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected Literal Literal1;
    public static int timei = 5;
    DBClass p = new DBClass();

    /// <summary>
    /// These fields hold the values of the request being served, for the markup to show.
    /// </summary>
    public string title;
    public string Ttitle;
    public string addtime;
    public string allTitle;
    public string allContent, allKeyword;
    protected void Page_Init(Object sender, EventArgs e)
    {
        string sql = "select * from basicinfo where id=1";

        DataSet ds = DBClass.GetTableData(sql, "sql");

        // Reads only the first row; if basicinfo has no row with id 1 this throws before the page
        // loads.
        allTitle = ds.Tables["sql"].Rows[0]["title"].ToString();
        allContent = ds.Tables["sql"].Rows[0]["discription"].ToString();
        allKeyword = ds.Tables["sql"].Rows[0]["keywords"].ToString();

    }
    protected void Page_Load(object sender, EventArgs e)
    {
        this.EnableViewState = false;
        string sql1 = "select * from Service where id=10 ";
        DataSet ds1 = DBClass.GetTableData(sql1, "sql");

        // Gives a fallback title, but both branches below always overwrite it.
        title = ds1.Tables["sql"].Rows[0]["title"].ToString();

        int activeId;
        // A missing or non-numeric id fails TryParse and falls back to the first type-1 article;
        // an id that matches no row throws at Rows[0].
        if (int.TryParse(Request.QueryString["id"], out activeId))
        {
            string sql = "select * from active where id=" + activeId;
            DataSet ds = DBClass.GetTableData(sql, "sql");
            title = ds.Tables["sql"].Rows[0]["title"].ToString();

            // Content is written into the page as raw HTML with no encoding.
            Literal1.Text = ds.Tables["sql"].Rows[0]["content"].ToString();
        }
        else
        {
            string sql = "select top 1 * from active where type=1 order by id asc";

            DataSet ds = DBClass.GetTableData(sql, "sql");

            title = ds.Tables["sql"].Rows[0]["title"].ToString();

            Literal1.Text = ds.Tables["sql"].Rows[0]["content"].ToString();
        }
    }
    public void Newsbind()
    {

    }
    public void Imagebind()
    {

    }
    /// <summary>
    /// 过滤<HTMLl></HTML>标记
    /// </summary>
    /// <returns></returns>
    public string GetNewContent(string htmlStr)
    {
        string retVal = htmlStr;
        //定义HTML格式替换正则表达式
        Regex regex = new Regex("<[^>]*[>]?", RegexOptions.IgnoreCase);
        // Removes every tag, and also a trailing "<" with no closing ">", because the ">" in the
        // pattern is optional.
        if (regex.IsMatch(retVal))
        {
            retVal = regex.Replace(retVal, "");
        }

        return retVal;
    }
    public DataSet bindsmall(int id)
    {
        string sql = "select  * from solution where type=" + id + " and first=1 order by id desc";

        DataSet ds = DBClass.GetTableData(sql, "sql");
        return ds;
    }
    public DataSet bindsmalln(int id)
    {
        string sql = "select  * from news where type=" + id + " order by id desc";
        DataSet ds = DBClass.GetTableData(sql, "sql");
        return ds;
    }
}
