/*
 * Binds the reWebMenu repeater, on every page load, to the WebMenu rows whose parent_id is 0,
 * sorted by ascending id.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class admin_left : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected Repeater reWebMenu;
    protected HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        // There is no IsPostBack check, so the menu is re-queried and rebound on postbacks too.
        WebMenubind();
    }

    /// <summary>
    /// 绑定菜单
    /// </summary>
    public void WebMenubind()
    { 
         string sql1= "select  * from WebMenu where parent_id=0 order by id asc"; 
         DataSet dscat1 = DBClass.GetTableData(sql1);            
         // A whole DataSet is given as the source, so the repeater binds to its first table.
         reWebMenu.DataSource = dscat1;
         reWebMenu.DataBind();
    }
}
