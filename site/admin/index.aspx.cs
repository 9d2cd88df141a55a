using System;
using System.Web;
using System.Web.Profile;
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
    /// <summary>
    /// The cast throws InvalidCastException if the configured profile provider yields a type other
    /// than DefaultProfile.
    /// </summary>
    new protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }

    new protected System.Web.HttpApplication ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance;
        }
    }


    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs before any page content renders, on every request including postbacks.
        Sitemp.AdminCs.CheckLoginState();
       

    }
}
