using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class uc_toplogin : System.Web.UI.UserControl
{
    public string topusername;

    protected void Page_Init(object sender, EventArgs e)
    {
        string strSQL = "select * from basicinfo where id=1";
        DBClass.GetTableData(strSQL, "sql");
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Show the login area by default, so a visitor without both session keys always sees it.
        panelName.Visible = false;
        panelLogin.Visible = true;
        // Both UserName and UserID must be present before the name panel can replace the login
        // area.
        if (Session["UserName"] != null && Session["UserID"] != null)
        {
            if (Session["UserName"].ToString() != "")
            {
                panelName.Visible = true;
                panelLogin.Visible = false;
                topusername = Session["UserName"].ToString();
            }
            else
            {
                // A signed-in session with an empty name still gets the login area.
                panelName.Visible = false;
                panelLogin.Visible = true;
            }
        }
    }
}
