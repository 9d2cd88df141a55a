/*
 * Builds a mobile home page: Page_Init loads the site title, description and keywords, then
 * Page_Load reads one service title and binds one active record and the latest news to repeaters.
 * All of these values go into static fields, so every request shares the last values written.
 * GetNewContent, bindsmall and bindsmalln are helpers that return stripped text or DataSets for a
 * given type.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class _mIndex : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
      protected Repeater RepeaterCompany;
      protected Repeater ReNews;
      protected uc_mfooter footer;
      DBClass p = new DBClass();
      public static int timei = 5;
    #region 页面预加载
    protected void Page_Init(object sender, EventArgs e)
    {
        String SqlText = "select * from basicinfo where id=1";
        DataSet sqlds = DBClass.GetTableData(SqlText, "sql");
        // Reads row 0 directly, so basicinfo must contain id=1 or this throws.
        allTitle = sqlds.Tables["sql"].Rows[0]["title"].ToString();
        allContent = sqlds.Tables["sql"].Rows[0]["discription"].ToString();
        allKeyword = sqlds.Tables["sql"].Rows[0]["keywords"].ToString();
    }
    #endregion
    public static string title, Ttitle, addtime, allTitle, allContent, allKeyword;
    #region 页面载入
    protected void Page_Load(object sender, EventArgs e)
    {
        this.EnableViewState = false;
        String SqlText = "select * from Service where id=10 ";
        DataSet SqlDs = DBClass.GetTableData(SqlText, "sql");
        // Also takes row 0, so Service must contain id=10.
        title = SqlDs.Tables["sql"].Rows[0]["title"].ToString();
        String SqlTexts = "select top 1 * from active where type=1 and id=2 order by id asc";
        DataSet ds = DBClass.GetTableData(SqlTexts, "sql");
        RepeaterCompany.DataSource = ds;
        RepeaterCompany.DataBind();
        Imagebind();
        Newsbind();
    }
    #endregion
    #region 文章新闻绑定
    public void Newsbind() {
        // Takes the six highest ids, newest first.
        string sqltext= "select top 6 * from news  order by id desc";
        DataSet ds = DBClass.GetTableData(sqltext, "sql");
        ReNews.DataSource = ds;
        ReNews.DataBind();
    }
    #endregion

    #region   摘取HTML文本中的文字 ，变为无标签格式
    public string GetNewContent(string htmlStr)
    {
        string content = htmlStr;
        // Removes everything from '<' to the next '>', or to the end of the text when no '>'
        // follows, since the closing bracket is optional. For example, "a<b>c" becomes "ac" and
        // "x<y" becomes "x".
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("<[^>]*[>]?", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        if (regex.IsMatch(content))
        { content = regex.Replace(content, ""); }
        return content;
    }
    #endregion
    #region 图片绑定
    public void Imagebind()
    {

    }
    #endregion
    #region 文章绑定
    public DataSet bindsmall(int id) {
        // Takes only rows with first=1 for the given type, highest id first.
        String univ = "select  * from solution where type=" + id + " and first=1 order by id desc";
        DataSet ds = DBClass.GetTableData(univ, "sql");
        return ds;
    }
    #endregion
   public DataSet bindsmalln(int id) {
        String univ = "select  * from news where type=" + id + " order by id desc";
        DataSet ds = DBClass.GetTableData(univ, "sql");
        return ds;
    }
}
