/*
 * Lists type-8 products, highest ID first, in a repeater and marks the one whose id matches the
 * query string. Page_Load stores that id before binding, and getCss compares each item with it.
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

public class uc_Planar_left : System.Web.UI.UserControl
{
    protected System.Web.UI.WebControls.Repeater Repeater1;

    /// <summary>
    /// Stays empty when no id is given, so no non-empty item is marked.
    /// </summary>
    protected string selected = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!string.IsNullOrEmpty(Request.QueryString["id"]))
        {
            selected = Request.QueryString["id"].ToString();
        }

        string strsql = @"select  * from product where type=8 order by ID desc";

        DataSet dss = DBClass.GetTableData(strsql, "sql");

        Repeater1.DataSource = dss;
        Repeater1.DataBind();
    }

    protected string getCss(string item)
    {
        // With ?id=5, item "5" gets "hover" and item "12" gets "".
        if (selected == item)
        {
            return "hover";
        }
        else
        {
            return "";
        }
    }
}
