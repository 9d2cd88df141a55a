/*
 * Code-behind for a web user control that holds one public string field and does no work when it
 * loads.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class uc_weather : System.Web.UI.UserControl
{
    /// <summary>
    /// Nothing in this class reads or sets this field.
    /// </summary>
    public string topusername;

    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
