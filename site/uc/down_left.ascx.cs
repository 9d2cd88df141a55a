/*
 * Binds a repeater to the top-level rows of the downtype table, sorted by p_value, and gives
 * `getCss`, which returns "hover" for the item matching the "type" query value.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class uc_down_left : System.Web.UI.UserControl
{
	protected Repeater Repeater1;

	protected void Page_Load(object sender, EventArgs e)
	{

		if (!string.IsNullOrEmpty(Request.QueryString["type"]))
		{
			selected = Request.QueryString["type"].ToString();
		}

		string sql = "select  * from downtype where parent_id=0 order by  p_value asc";

		DataSet ds = DBClass.GetTableData(sql, "sql");
		Repeater1.DataSource = ds;
		Repeater1.DataBind();

	}

	/// <summary>
	/// The match is an exact, case-sensitive string comparison, so "Abc" does not match "abc".
	/// </summary>
	protected string getCss(string item)
	{
		if (selected == item)
		{
			return "hover";
		}
		else
		{
			return "";
		}
	}

	protected string selected = "";
}
