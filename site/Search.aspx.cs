/*
 * Builds the search results page: Page_Init loads the site-wide title, description and keywords,
 * then Page_Load reads the keyword from the query string and binds matching news and products to
 * two repeaters. Both queries pass through search, which turns the keyword into a LIKE parameter.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;

/// <summary>
/// 搜索结果页：message.aspx 的搜索框转到这里，列出标题含关键字 txt 的新闻和产品
/// </summary>
public partial class _Search : System.Web.UI.Page
{
    protected string allTitle, allContent, allKeyword, txt;

    /// <summary>
    /// Precondition: basicinfo must hold a row with id=1, or Rows[0] throws.
    /// </summary>
    protected void Page_Init(object sender, EventArgs e)
    {
        string sqlGet = "select * from basicinfo where id=1";
        DataSet ds = DBClass.GetTableData(sqlGet, "sql");
        allTitle = ds.Tables["sql"].Rows[0]["title"].ToString();
        allContent = ds.Tables["sql"].Rows[0]["discription"].ToString();
        allKeyword = ds.Tables["sql"].Rows[0]["keywords"].ToString();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        EnableViewState = false;
        // A missing txt becomes "", so the pattern is "%%" and every news and product row is
        // listed.
        txt = Request.QueryString["txt"] ?? "";

        ReNews.DataSource = search("select id, parent_id, title, addtime from news where title like @txt order by id desc");
        ReNews.DataBind();
        ReProduct.DataSource = search("select id, parent_id, title from product where title like @txt order by id desc");
        ReProduct.DataBind();
    }

    //关键字作为参数 @txt 传入
    private DataSet search(string sql)
    {
        // Wrapping in % gives a substring match; "abc" becomes "%abc%".
        return DBClass.GetTableData(sql, "sql", new SqlParameter("@txt", "%" + txt + "%"));
    }
}
