/*
 * Binds type 1 products, newest first, to Repeater1 and flags the item matching the id query value
 * for hover styling.
 */
using System;
using System.Data;

public partial class uc_sms_left : System.Web.UI.UserControl
{
	protected string selected = "";
	protected void Page_Load(object sender, EventArgs e)
	{
		if (!string.IsNullOrEmpty(Request.QueryString["id"]))
		{
			selected = Request.QueryString["id"].ToString();
		}
		//loaden van varp
		string SQLVarp = "select  * from product where type=1 order by ID desc";
		DataSet Varp = DBClass.GetTableData(SQLVarp, "sql");
		Repeater1.DataSource = Varp;
		Repeater1.DataBind();
    }
    protected string getCss(string item)
    {
        // With no id in the query, selected stays empty and only an empty item matches.
        if (selected == item)
        {
            return "hover";
        }
        else
            return "";
    }
}
