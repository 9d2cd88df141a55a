/*
 * Binds every type-6 product, highest ID first, to Repeater1, and getCss returns the "hover" CSS
 * class for the item equal to the "id" query string.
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

public class uc_net_left : System.Web.UI.UserControl
{
    protected Repeater Repeater1;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!string.IsNullOrEmpty(Request.QueryString["id"]))
        {
            selected = Request.QueryString["id"].ToString();
        }
        string strcmd = "select  * from product where type=6 order by ID desc";
        System.Data.DataSet ds2 = DBClass.GetTableData(strcmd, "sql");

        Repeater1.DataSource = ds2;
        Repeater1.DataBind();
    }
    protected string getCss(string item)
    {
        // The comparison is exact and case-sensitive. With no id in the query, selected stays
        // empty, so only an empty item matches.
        if (selected == item)
        { return "hover"; }

        return "";
    }
    protected string selected = "";
}
