/*
 * Reads the optional "type" query value, binds top-level CaseType rows (parent_id 0, sorted by
 * p_value) to Repeater1, and lets the repeater's markup call getCss to mark the matching item with
 * "hover".
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class uc_case_left : System.Web.UI.UserControl
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!string.IsNullOrEmpty(Request.QueryString["type"]))
        {
            selected = Request.QueryString["type"].ToString();
        }

        string strSql = "select  * from CaseType where parent_id=0 order by  p_value asc";
        DataSet dstDownload = DBClass.GetTableData(strSql, "sql");
        Repeater1.DataSource = dstDownload;
        Repeater1.DataBind();
    }
    protected string selected = "";



    protected string getCss(string item)
    {
        // The comparison is exact and case-sensitive. Without a "type" value in the query,
        // selected stays empty, so no item with a non-empty value is marked.
        if (selected == item)
        {
            return "hover";
        }
        return "";
    }
}
