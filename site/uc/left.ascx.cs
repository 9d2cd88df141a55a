/*
 * Fills a nested repeater inside each outer repeater item with up to three products whose type
 * equals the text of that item's label "L", ordered by ascending id. The two handlers do the same
 * lookup for different inner repeaters by different data-access routes.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public class uc_left : System.Web.UI.UserControl
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
    protected void RepeaterTP2_DataBinding(object sender, RepeaterItemEventArgs e)
    {
        SqlConnection conn = new SqlConnection();
        conn.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings["connection"].ToString();

        Repeater txt = (Repeater)e.Item.FindControl("RepeaterTP2_1");
        Label lab = (Label)e.Item.FindControl("L");

        string sql = "select top 3 * from Product where type=@type order by id asc";

        SqlDataAdapter sqlda = new SqlDataAdapter(sql, conn);
        // The label text is passed as a parameter, so quotes in it need no escaping.
        sqlda.SelectCommand.Parameters.AddWithValue("@type", lab.Text);
        DataSet ds = new DataSet();

        sqlda.Fill(ds, "producttype");

        txt.DataSource = ds;
        txt.DataBind();
    }
    protected void RepeaterTP_DataBinding(object sender, RepeaterItemEventArgs e)
    {
        Repeater RepeaterTP = (Repeater)e.Item.FindControl("RepeaterTP_1");
        Label lab = (Label)e.Item.FindControl("L");

        // Doubling single quotes keeps a type such as O'Neil inside the SQL literal.
        string sql = "select top 3 * from Product where type='" + lab.Text.Replace("'", "''") + "' order by id asc";
        DataSet ds = DBClass.GetTableData(sql, "sql");

        RepeaterTP.DataSource = ds;

        RepeaterTP.DataBind();
    }
}
