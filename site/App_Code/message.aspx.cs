/*
 * Runs the front-end guestbook page. Page_Init copies the site title, description and keywords
 * from basicinfo row 1 into static fields, which every request shares. Page_Load picks the prompt
 * wording from the query string, then binds the eight newest news rows and the type-1 active rows.
 * ImageButton1_Click checks the captcha held in session, inserts the message with quotes doubled,
 * and answers with an alert script that navigates away. The remaining helpers strip tags and
 * return solution or news rows for the markup to bind.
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
using System.Web.UI.Adapters;

public partial class _Message : System.Web.UI.Page
{
    DBClass p = new DBClass();
    public static string title;
    public static string Ttitle;
    public static string addtime;
    public static int timei = 5;
    public static string allTitle, allContent, allKeyword;

    protected void Page_Init(object sender, EventArgs e)
    {
        string sqlGet = "select * from basicinfo where id=1" ;
        DataSet ds = DBClass.GetTableData(sqlGet, "sql");
        // Reads Rows[0] directly, so a missing basicinfo row with id 1 throws before Page_Load
        // runs.
        allTitle = ds.Tables["sql"].Rows[0]["title"].ToString();
        allContent = ds.Tables["sql"].Rows[0]["discription"].ToString();
        allKeyword = ds.Tables["sql"].Rows[0]["keywords"].ToString();


    }
    public string MessageText, ContentText;
    protected void Page_Load(object sender, EventArgs e)
    {

        EnableViewState = false;

        // Only the exact value "2" selects the route-request wording; a missing or any other type
        // gets the suggestion wording.
        if (Request.QueryString["type"] != null && Request.QueryString["type"].ToString() == "2")
        {
            MessageText = " 请乘客提出自己的出行需求，包括出发时间、地点以及到达时间、地点，<br />以便后台根据乘客需求信息确定拟开行线路。";
            ContentText = "路线推荐";
        }
        else
        {
            MessageText = "欢迎您提出宝贵的意见建议。";
            ContentText = "建议内容";
        }

        // 获取最新新闻
        string sqlnews = "select top 8 * from news  order by id desc";
        DataSet dsnews = DBClass.GetTableData(sqlnews, "sql");
        ReNews.DataSource = dsnews;
        ReNews.DataBind();

        leftbind();
    }

    public void leftbind()
    {


        string sqlCat = "select  * from active where type=1 order by OrderID asc";
        DataSet dsCat = DBClass.GetTableData(sqlCat, "sql");
        RepeaterAleft.DataSource = dsCat;
        RepeaterAleft.DataBind();


    }

    public string GetNewContent(string htmlStr)
    {
        string str = htmlStr;
        // The trailing '>' is optional, so "a<b>c<d" becomes "ac", dropping the unclosed "<d" too.
        Regex r = new Regex("<[^>]*[>]?", RegexOptions.IgnoreCase);
        if (r.IsMatch(str))
        {
            str = r.Replace(str, "");
        }
        return str;
    }

    private static string SqlText(string value)
    {
        // "O'Neil" becomes "O''Neil", so the value stays inside its SQL string literal; null is
        // returned unchanged.
        return value == null ? value : value.Replace("'", "''");
    }

    protected void ImageButton1_Click(object sender, ImageClickEventArgs e)
    {
        object checkCode = Session["CheckCode"];
        // An expired or missing session code fails the check; the input is uppercased, so it
        // matches only a code stored in upper case.
        if (checkCode != null && checkCode.ToString() == TBsafecode.Text.Trim().ToUpper())
        {
            // The code is removed before the insert, so one captcha allows a single attempt even
            // if the insert fails.
            Session.Remove("CheckCode");
            // AddTime is sent as text with second precision, for example "2000-01-02 13:05:09".
            string TJsql = "insert into Message(Company,UserName,Mobile,Email,MContent,AddTime)values('" + SqlText(TBcompany.Text) + "','" + SqlText(TBusername.Text) + "','" + SqlText(TBmobile.Text) + "','" + SqlText(TBemail.Text.ToString()) + "','" + SqlText(TBcontent.Text) + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "')";
            if (DBClass.OperatorCommand(TJsql))
            {
                Response.Write("<script>alert('感谢您的留言，我们有您的支持将做的更好！');this.location.href='index.html'</script>");
            }
            else
            {
                Response.Write("<script>alert('留言失败，请查正你的信息！');this.location.href='Message.html'</script>");
            }
        }
        else
        {
            Response.Write("<script>alert('验证码输入错误！');javascript:history.back(-1);</script>");
        }
    }

    public DataSet bindsmall(int id)
    {
        // The id is an int, so only digits (and a minus sign) can reach the SQL text.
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

    protected void searh_btn_Click(object sender, ImageClickEventArgs e)
    {
        // UrlEncode keeps spaces, '&' and '=' in the search text from breaking the txt parameter.
        Response.Redirect("Search.aspx?txt=" + HttpUtility.UrlEncode(key.Text));
     
    }
}
