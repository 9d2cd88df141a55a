using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.SqlClient;

/// <summary>
/// IRequiresSessionState gives this page read and write access to session state.
/// </summary>
public class melrivia_admin_index : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs before any page content renders, on every request including postbacks.
        Sitemp.AdminCs.CheckLoginState();
       

    }
}
