/*
 * Shows a signed-in admin the template-tag snippet for one menu entry, chosen by the entry's type.
 * Page_Load checks the login state and, on first load with an id in the query string, calls
 * WebClass. WebClass looks up the entry and sets the public codetext field to an HTML-escaped
 * snippet for the page to show.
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
using System.Data.SqlClient;

public partial class admin_menucode : System.Web.UI.Page
{
   

    protected void Page_Load(object sender, EventArgs e)
    {
        // The login check runs before any query-string handling, on postbacks as well as first
        // loads.
        AdminCs.CheckLoginState();
       
        // WebClass runs only on the first load, not on postbacks, and only when the id value is
        // present and non-empty.
        if (!IsPostBack && Request["id"] != null && Request.QueryString["id"].ToString() != "")
        {
            WebClass(Request.QueryString["id"].ToString());
        }
        
    }


   

   
  
    MenuClass p = new MenuClass();
    /// <summary>
    /// Stays null when the id is not an integer or the type is not about, product or news.
    /// </summary>
    public string codetext;
    protected void WebClass(string id)
    {
        int numericId;
        // A non-integer id returns early, leaving codetext unset.
        if (!int.TryParse(id, out numericId))
        {
            return;
        }
        // The id is rebuilt from the parsed integer, so "007" becomes "7" and only those digits
        // are put into the SQL text and the pid attributes.
        id = numericId.ToString();
        string sql = "select*from webmenu where id=" + id + " order by p_value asc";
        DataSet cs = DBClass.GetTableData(sql, "typesql");

        DataView dv = cs.Tables["typesql"].DefaultView;
        // Expects the query to return at least one row; the first row's type column picks the
        // snippet.
        string str = cs.Tables["typesql"].Rows[0]["type"].ToString();
        switch (str)
        {

            // The snippets below are HTML-escaped with &lt; and &gt; so the page shows the
            // template tags as text rather than rendering them. Only list tags carry pid; the
            // content tags take none.
            case "about":
                codetext = "length为显示文本字数，可根据具体需要更改<hr>&lt;aboutcontent pid=\"" + id + "\" length=\"300\"&gt;<br>{content}<br>&lt;/aboutcontent&gt;";
                break;
            case "product":
                codetext = "<p style='border:0px;border-bottom:1px solid #e8e9f7;padding-bottom:3px;margin-bottom:5px;color:#004c8c;font-family:@微软雅黑;font-weight:600;'>产品列表页：num为显示的数量，可根据具体需要更改</p>&lt;productlist num=\"9\" pid=\"" + id + "\"&gt;<br> &lt;a href=\"{url}\" title=\"{title}\"&gt;<br>&lt;img src=\"{imgurl}\"  alt=\"{title}\" /&gt;&lt;p&gt;{title}&lt;/p&gt;<br>&lt;/a&gt;&lt;/productlist&gt;";
                codetext += "<br><p style='border:0px;border-bottom:1px solid #e8e9f7;padding-bottom:3px;margin-top:12px;margin-bottom:1px;color:#004c8c;font-family:@微软雅黑;'>产品详情页代码</p> &lt;productcontent &gt;<br> &lt;img src=\"{imgurl}\"/&gt;<br> &lt;h1&gt;{title}&lt;/h1&gt;<br> &lt;p&gt;{info}&lt;/p&gt; <br>&lt;p&gt;{content}&lt;/p&gt;<br> &lt;/productcontent&gt;";
                break;
            case "news":
                codetext = "<p style='border:0px;border-bottom:1px solid #e8e9f7;padding-bottom:3px;margin-bottom:5px;color:#004c8c;font-family:@微软雅黑;font-weight:600;'>新闻列表页：num为显示的数量，可根据具体需要更改</p>&lt;newslist pid=\"" + id + "\" num=\"6\"&gt;<br>&lt;!--imgurl可选参数(带图片的新闻),content可选参数(带描述)--&gt;<br>&lt;img src=\"{imgurl}\" &gt;<br> &lt;p&gt; {content}&lt;/p&gt;<br>&lt;a title=\"{title}\" href=\"{url}\"&gt;{title}&lt;/a&gt;<br>&lt;/newslist&gt;";
                codetext += "<br><p style='border:0px;border-bottom:1px solid #e8e9f7;padding-bottom:3px;margin-top:12px;margin-bottom:1px;color:#004c8c;font-family:@微软雅黑;'>新闻内容页代码</p>&lt;newscontent &gt;<br> &lt;h1&gt;{title}&lt;/h1&gt;<br> &lt;p&gt;{info}&lt;/p&gt;<br> {content}<br> &lt;/newscontent&gt";

                break;

            default:
                break;

        }



    }
}
