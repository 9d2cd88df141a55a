/*
 * Builds the footer's content. At init it reads the basicinfo row with id 1, stores its title,
 * description and keywords in static fields, and renders keyword links into a label. At load it
 * binds up to five ProductType rows with parent_id 0 to a repeater. A static helper builds a year
 * range around the current year.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;
using System.Web.Security;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class uc_footer : System.Web.UI.UserControl
{
    protected Repeater RepeaterTPF;
    protected Label lblkeybottom;

    #region
    protected void Page_Init(object sender, EventArgs e)
    {

       
        string sql = "select * from basicinfo where id=1";//显示标题描述关键字

      


        DataSet DSD = DBClass.GetTableData(sql, "sql");
        // These fields are static, so all instances and requests share them, and each Page_Init
        // overwrites them.
        allTitle = DSD.Tables["sql"].Rows[0]["title"].ToString();
        allContent = DSD.Tables["sql"].Rows[0]["discription"].ToString();
        allKeyword = DSD.Tables["sql"].Rows[0]["keywords"].ToString();

        string Keyword = DSD.Tables["sql"].Rows[0]["keywords"].ToString();
        // Splits only on the full-width comma '，', so ASCII commas do not separate keywords.
        string[] myKey1 = Keyword.Split('，');

        lblkeybottom.Text = "";
        // Needs at least three pieces. The loop then starts at index 1, so the first keyword is
        // skipped: "a，b，c" yields links for b and c only.
        if (myKey1.Length > 0 && myKey1.Length > 2)
        {
            for (int i = 1; i <= 3 && i < myKey1.Length; i++)
            {
                lblkeybottom.Text = lblkeybottom.Text + "<a href='index.aspx?txt=" + myKey1[i] + "' target='_bank' style='margin-left:6px; font-size:14px; color:White;'>" + myKey1[i] + "</a>&nbsp;";
            }
        }
           
    }
    #endregion


    protected void Page_Load(object sender, EventArgs e)
    {
        // Rows with parent_id 0, lowest ids first.
        string sql = "select top 5 * from ProductType where parent_id=0 order by id asc";
        DataSet ds = DBClass.GetTableData(sql, "sql");
        RepeaterTPF.DataSource = ds;
        RepeaterTPF.DataBind();
        
    }



    public void bind() { }





    public static string title;

    public static string Ttitle;
    public static string addtime;
    
     //页面标题 描述 关键字
     public static string allTitle;
     public static string allContent;
     public static string allKeyword;
    ////动态显示版号，通过对当前时间进行转化获得
    public static string GetCopyDate()
    {
        // The result is the current year minus four, a dash, then the current year plus four.
        string yearBefore = Convert.ToString(Convert.ToInt32(DateTime.Now.ToString("yyyy")) - 4);

        int yearAfter = Convert.ToInt32(DateTime.Now.ToString("yyyy")) + 4;
        return yearBefore + "-" + yearAfter;
    }
}
