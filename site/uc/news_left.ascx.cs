/*
 * Lists top-level news types in a repeater and, through getCss, marks the one whose value equals
 * the query-string type with the "hover" class.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;

public partial class uc_news_left : System.Web.UI.UserControl
{
    /// <summary>
    /// Stays empty without a type parameter, so getCss then returns "hover" only for an empty item.
    /// </summary>
    protected string selected = "";

    protected void Page_Load(object sender, EventArgs e)
    {
       
        if (!String.IsNullOrEmpty(Request.QueryString["type"])) {
            selected = Request.QueryString["type"].ToString();
        }
        string Sql = "select  * from newstype where parent_id=0 order by  p_value asc";

        DataSet ds = DBClass.GetTableData(Sql, "sql");
        Repeater31.DataSource = ds;
        Repeater31.DataBind();
    }


    /// <summary>
    /// Exact, case-sensitive match: "3" matches "3" but not "03".
    /// </summary>
    protected string getCss(string item) {
        if (selected == item) {
            return "hover";
        }
        else return "";
    }
}
