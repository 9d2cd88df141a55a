using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class uc_headbar : System.Web.UI.UserControl
{
    /// <summary>
    /// Public field set by the hosting page for the current visitor.
    /// </summary>
    public string topusername;
    protected void Page_Init(object sender, EventArgs e)
    {
 
        // Page_Init runs before Page_Load, so the site record query is issued before any load-time
        // code on the page.
        string sql = "select * from basicinfo where id=1";
        DBClass.GetTableData(sql, "sql");

    }
    protected void Page_Load(object sender, EventArgs e)
    {
     
    }
}
