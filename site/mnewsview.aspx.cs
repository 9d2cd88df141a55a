using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;

public class _mNewsView : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected Literal Literal1;
    protected Repeater RepeaterNlist;

    public string Ttitle;
    public string title;
    public static int timei = 5;
    public string addtime;
    public string allTitle;
    public string allContent;
    public string allKeyword;
    public string Bigname;
    public string theinfo;

    DBClass p = new DBClass();
    public string newsviewimg;

    public string thecontent;

    protected void Page_Init(object sender, EventArgs e)
    {

        // Row id=1 must exist in basicinfo, because Rows[0] throws on an empty table.
        string sql = "select * from basicinfo where id=1" ;
        DataSet ds = DBClass.GetTableData(sql, "sql");
        allTitle = ds.Tables["sql"].Rows[0]["title"].ToString();
        allContent = ds.Tables["sql"].Rows[0]["discription"].ToString();
        allKeyword = ds.Tables["sql"].Rows[0]["keywords"].ToString();
    }


    
    protected void Page_Load(object sender, EventArgs e)
    {
        this.EnableViewState = false; //如果对于页面不加以保存，则每次访问页面时，页面又开始执行最初的数据加载
        string sql = "select * from Service where id=10 ";
        DataSet ds = DBClass.GetTableData(sql, "sql");
        title = ds.Tables["sql"].Rows[0]["title"].ToString();
        NewsViewbind();
    }
 

    public void NewsViewbind()
    {
        if (Request.QueryString["id"] != null && Request.QueryString["id"] != "")
        {
            // The id is put into the SQL below only after error.shuzi returns true for it.
            if (error.shuzi(Request.QueryString["id"].ToString()) == true)
            {
                string sqll = "select * from news where id=" + Request.QueryString["id"].ToString() + "";
                DataSet dds = DBClass.GetTableData(sqll, "sql");
                // The counter is raised before the news row is checked; a numeric id with no news
                // row updates nothing.
                string sqlh = "update news set pubCount=pubCount+1 where id=" + Request.QueryString["id"].ToString() + "";     //更新点击量 
                DBClass.OperatorCommand(sqlh);
                
                //直接访问该页的时候
                string sql = "select*from news where id="+ Request.QueryString["id"].ToString() +"";
                DataSet ds = DBClass.GetTableData(sql, "sql");
                // When no news row matches, Literal1 and the news fields are left empty.
                if (ds.Tables["sql"].Rows.Count > 0) //判断是否查到数据
                {
                    title = ds.Tables["sql"].Rows[0]["title"].ToString();
                    thecontent = ds.Tables["sql"].Rows[0]["content"].ToString();
                    addtime = ds.Tables["sql"].Rows[0]["addtime"].ToString();
                    if (ds.Tables["sql"].Rows[0]["images"].ToString() != "")
                    {
                        // Stored image paths are relative to the admin folder, and the picture is
                        // shown 360px wide and floated left.
                        newsviewimg = "<img src='admin/" + ds.Tables["sql"].Rows[0]["images"].ToString() + "' style='width:360px;float:left;padding:5px 5px'>";
                    }
                    else
                    {
                        newsviewimg = "";
                    }
                    string conn = ds.Tables["sql"].Rows[0]["content"].ToString().Replace("width=\"", "width:98%\"");
                    // Adds a 98% width style to each image tag whose src ends in ".jpg", taking
                    // the stored content as its input.
                    conn = ds.Tables["sql"].Rows[0]["content"].ToString().Replace(".jpg\"", ".jpg\" style='width:98%;margin-left:2%;'");   
                    Literal1.Text = conn;
                }
            }
            else //如果ID不为空，且ID不是纯数字，则自动重定向到ERROR界面
            {
                // Response.Redirect(string) ends the response, so nothing else runs after it.
                Response.Redirect("error.html");
            }
        }
        else//如果ID为空，就重定向到ERROR界面
        {
            Response.Redirect("error.html");
        }
    }


    public string GetNewContent(string htmlStr)//获取新闻简介不要HTML代码；
    {
        string result = htmlStr;
        // The closing '>' is optional, so a trailing unclosed "<b" is removed as well; for
        // example, "<p>Hi</p>" becomes "Hi".
        Regex regexObj = new Regex(@"<[^>]*[>]?", RegexOptions.IgnoreCase);
        if (regexObj.IsMatch(result))
        {
            result = regexObj.Replace(result, "");
        }
        return result;
    }

    public DataSet bindsmall(int id)
    {
        // Only rows marked first=1 are returned, with the highest id first.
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
