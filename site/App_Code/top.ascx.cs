using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

/// <summary>
/// Page header control that shows the signed-in user's name and fills three menus from the
/// database.
/// </summary>
public class uc_top : System.Web.UI.UserControl
{
    protected Repeater reAType_top;
    protected Repeater reSType_top;
    protected Repeater reCaseType_top;
    public string topusername;
    protected void Page_Init(object sender, EventArgs e)
    {
        string strSql = "select * from basicinfo where id=1";
        DBClass.GetTableData(strSql, "sql");
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // UserID must be present and UserName non-empty; otherwise topusername stays null.
        if (Session["UserName"] != null && Session["UserID"] != null && Session["UserName"].ToString() != "")
        {
            topusername = Session["UserName"].ToString();

        }
         // The menus are rebound on every request, postbacks included.
         STypebind();
    }

    public void STypebind()
    {
        // Rows with type 1 fill reAType_top and rows with type 2 fill reSType_top, each ordered by
        // OrderID.
        string strSql = "select  * from active where type=1 order by OrderID asc";
        DataSet dsAty_top = DBClass.GetTableData(strSql, "sql");
        reAType_top.DataSource = dsAty_top;
        reAType_top.DataBind();
        string strSql1 = "select  * from active where type=2 order by OrderID asc";
        DataSet dsAty_top1 = DBClass.GetTableData(strSql1, "sql");
        reSType_top.DataSource = dsAty_top1;
        reSType_top.DataBind();
        // Only top-level categories (parent_id 0) with p_value below 50, ordered by id.
        string strSql2 = "select  * from CaseType where parent_id=0 and p_value<50 order by id asc";
        DataSet dsAty_top2 = DBClass.GetTableData(strSql2, "sql");
        reCaseType_top.DataSource = dsAty_top2;
        reCaseType_top.DataBind();
    }
}
