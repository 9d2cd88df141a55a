using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class uc_mfooter : System.Web.UI.UserControl
{
    /// <summary>
    /// These fields are static, so one copy is shared by every instance of the control, and each
    /// Page_Init overwrites the site values for all readers.
    /// </summary>
    public static string title;//栏目标题
    public static string Ttitle;//该新闻所属栏目名称
    public static string addtime;//发布时间
    public static string allTitle;//网站标题
    public static string allContent;//网站描述
    public static string allKeyword;//网站关键字

    /// <summary>
    /// 页面初始化，给必要的变量进行初始化赋值操作
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Init(object sender, EventArgs e)
    {
        string sql = "select * from basicinfo where id=" + 1;
        DataSet ds = DBClass.GetTableData(sql, "sql");
        // Rows[0] throws if no basicinfo row has id 1.
        allTitle = ds.Tables["sql"].Rows[0]["title"].ToString();
        allContent = ds.Tables["sql"].Rows[0]["discription"].ToString();
        allKeyword = ds.Tables["sql"].Rows[0]["keywords"].ToString();

       
        string keyword = ds.Tables["sql"].Rows[0]["keywords"].ToString();


        string[] s = keyword.Split('，');

    }
    protected void Page_Load(object sender, EventArgs e)
    {

       
        
        bind();
    }
    /// <summary>
    /// 绑定首页的各个数据
    /// </summary>
    public void bind()
    {

    }


    /// <summary>
    /// 获取当前系统时间
    /// </summary>
    /// <returns>返回当前年份前后各4年的年份范围</returns>
    public static string GetCopyDate()
    {
        // Each year is parsed from DateTime.Now, so the result is the year minus 4 and the year
        // plus 4 joined by a hyphen.
        string yearBefore = Convert.ToString(Convert.ToInt32(DateTime.Now.ToString("yyyy")) - 4);
        int yearAfter = Convert.ToInt32(DateTime.Now.ToString("yyyy")) + 4;

        return yearBefore + "-" + yearAfter;
    }






}
