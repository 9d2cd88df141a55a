/*
 * Backs the message form. Every request loads the site-wide title, description and keywords and a
 * service title, and picks the prompt text from the type query value. On submit, the captcha is
 * checked before the message is saved. A matching code is removed from the session, so a
 * resubmission needs a new image first. The page strings sit in static fields, which every request
 * and user of this class shares.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
public class _mMessage : System.Web.UI.Page
{
    protected TextBox TBcontent;
    protected TextBox TBusername;
    protected TextBox TBmobile;
    protected TextBox TBemail;
    protected TextBox TBsafecode;
    protected ImageButton ImageButton1;
    protected ImageButton ImageButton2;
    protected TextBox TBcompany;
    protected uc_mfooter footer;
    protected HtmlForm form1;
   public static string title;
    public static string Ttitle;
    public static string addtime;
    public static int timei = 5;
    DBClass p = new DBClass();
    public static string allTitle;
    public static string allContent;
    public static string allKeyword;
    public string MessageText;
    public string ContentText;
    protected void Page_Init(object sender, EventArgs e)
    {

        // Only the row with id 1 is read, and if basicinfo has no such row, Rows[0] throws and the
        // page fails to load.
        string sql = "select * from basicinfo where id=1";
        DataSet ds = DBClass.GetTableData(sql, "sql");
        allTitle = ds.Tables["sql"].Rows[0]["title"].ToString();
        allContent = ds.Tables["sql"].Rows[0]["discription"].ToString();
        allKeyword = ds.Tables["sql"].Rows[0]["keywords"].ToString();
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        this.EnableViewState = false;
        // Any type value other than "2", or no type at all, shows the suggestion wording.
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
        string sql = "select * from Service where id=10 ";
        DataSet ds = DBClass.GetTableData(sql, "sql");
        title = ds.Tables["sql"].Rows[0]["title"].ToString();
    }
    protected void ImageButton1_Click(object sender, ImageClickEventArgs e)
    {
        // The input is trimmed and upper-cased because the session code holds only capitals and
        // digits, so " ab1c " matches "AB1C". A missing session code always fails, whether the
        // image was never loaded or its code was already used.
        if (Session["CheckCode"] != null && Session["CheckCode"].ToString() == TBsafecode.Text.Trim().ToUpper())
        {
            Session.Remove("CheckCode");
            // Each text value has its single quotes doubled so it stays inside its SQL string
            // literal. The time is the server's local time, formatted as yyyy-MM-dd HH:mm:ss.
            string sql = "insert into Message(Company,UserName,Mobile,Email,MContent,AddTime)values('" + TBcompany.Text.Replace("'", "''") + "','" + TBusername.Text.Replace("'", "''") + "','" + TBmobile.Text.Replace("'", "''") + "','" + this.TBemail.Text.ToString().Replace("'", "''") + "','" + TBcontent.Text.Replace("'", "''") + "','" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "')";
            if (DBClass.OperatorCommand(sql))
            {
                Response.Write("<script>alert('感谢您的建议，我们有您的支持将做的更好！');this.location.href='mindex.html'</script>");
            }
            else
            {
                Response.Write("<script>alert('留言失败，请查正你的信息！');this.location.href='mmessage.html'</script>");
            }
        }
        else
        {
            Response.Write("<script>alert('验证码输入错误！');javascript:history.back(-1);</script>");
        }
    }
    public string GetNewContent(string htmlStr)
    {
        string txt = htmlStr;
        // Removes everything from a '<' up to the next '>', or to the end of the text when no '>'
        // follows, so "a<b>c<d" becomes "ac".
        System.Text.RegularExpressions.Regex tRegEx = new System.Text.RegularExpressions.Regex("<[^>]*[>]?", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        if (tRegEx.IsMatch(txt))
        {
            txt = tRegEx.Replace(txt, "");
        }
        return txt;
    }
    public DataSet bindsmall(int id)
    {
        // The int id is placed directly into the SQL text, and rows come back with the highest id
        // first.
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
