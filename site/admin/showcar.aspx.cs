/*
 * Admin page that lists webmenu rows whose parent_id comes from the pid query string, ten per
 * page, sorted by p_value. The login check runs on every request, before any binding. Delete, edit
 * and paging handlers change state first, then rebuild the grid with the same count and row
 * queries.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using Wuqi.Webdiyer;

public class admin_showcar : System.Web.UI.Page
{
    protected GridView GridView1;
    protected AspNetPager AspNetPager1;
    protected HtmlForm Form1;

    protected void Page_Load(object sender, EventArgs e)
    {
       AdminCs.CheckLoginState();
         // Binding only on first load; postbacks rebind inside the handler that changed something.
         if (!IsPostBack)
         {
             bind();
         }
    }

    protected void GridView1_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
            // The row id comes from the grid's DataKeys at the clicked row index.
            string delsql = "delete from webmenu where id=" + GridView1.DataKeys[e.RowIndex].Value;
            DBClass.OperatorCommand(delsql);
            bind();
    }

    protected void GridView1_RowEditing(object sender, GridViewEditEventArgs e)
    {
        GridView1.EditIndex = e.NewEditIndex;
        bind();
    }

    public void bind()
    {
        int pid;
        // A missing or non-numeric pid leaves pid at 0, so "?pid=abc" lists rows with parent_id 0.
        int.TryParse(Request.QueryString["pid"], out pid);
        string sql = "select * from  webmenu  where parent_id=" + pid + "  order by  p_value asc";
        string sqlcount = "select count(*) from webmenu where parent_id=" + pid;
        AspNetPager1.PageSize = 10; 
        DBClass.binddl(sqlcount, sql, "sql",AspNetPager1, GridView1);
    }

    protected void AspNetPager1_PageChanging(object src,PageChangingEventArgs e)
    {
        // The new page index is set before rebinding so the binder fetches that page.
        AspNetPager1.CurrentPageIndex = e.NewPageIndex;
        int pid;
        int.TryParse(Request.QueryString["pid"], out pid);
        string sql = "select * from webmenu where parent_id=" + pid + "  order by p_value asc";
        string sqlcount = "select count(*) from webmenu where parent_id=" + pid + "         ";
        AspNetPager1.PageSize = 10;
        DBClass.binddl(sqlcount, sql, "sql", AspNetPager1,GridView1);
    }
}
