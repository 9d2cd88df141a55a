/*
 * Serves an admin page for stored visitor messages, choosing its mode from the query string on the
 * first load after a login check. With rid, it flips the message's Review flag and redirects back
 * to the list. With ids, it shows one message in Panel1 with an editable reply box, and
 * Button1_Click later saves that reply. Otherwise it shows a paged list through bind, which
 * AspNetPager1_PageChanging and GridView1_RowDeleting call again after they change the page or
 * delete a row.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;


public partial class melrivia_admin_messages : System.Web.UI.Page
{
    public string pageid;
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            AdminCs.CheckLoginState();
            // A successful redirect ends this branch, but a failed update falls through to the ids
            // check and then to the list.
            if (Request.QueryString["rid"] != null)
            {
                pageid = Request.QueryString["rid"].ToString();
                long rid;
                // A value that does not parse leaves rid at 0, so the update targets id 0.
                long.TryParse(Request.QueryString["rid"].ToString(), out rid);
                string sele;
                // rs is the current state, so rs=1 writes Review=0 and any other value, or none,
                // writes Review=1.
                if (Request.QueryString["rs"] == "1")
                {
                    sele = "update Message set Review=0 where id=" + rid;
                }
                else
                {
                    sele = "update Message set Review=1 where id=" + rid;
                }
                if (DBClass.OperatorCommand(sele) == true)
                {
                    Response.Redirect("Message.aspx");
                }
                else
                {
                    Response.Write("<script>alert('修改失败！')</script>");
                }
            }
            if (Request.QueryString["ids"] != null)
            {
                long ids;
                long.TryParse(Request.QueryString["ids"].ToString(), out ids);
                // An unparsable ids also becomes 0, which matches no row, so the panel opens with
                // empty fields.
                string strSql = "select*from message where id=" + ids;
                DataSet rsl = DBClass.GetTableData(strSql, "sql");

                if (rsl.Tables["sql"].Rows.Count > 0)
                {

                    Label2.Text = HttpUtility.HtmlEncode(rsl.Tables["sql"].Rows[0]["UserName"].ToString());
                    Label3.Text = HttpUtility.HtmlEncode(rsl.Tables["sql"].Rows[0]["Mobile"].ToString());
                    Label4.Text = HttpUtility.HtmlEncode(rsl.Tables["sql"].Rows[0]["Email"].ToString());
                    Label5.Text = HttpUtility.HtmlEncode(rsl.Tables["sql"].Rows[0]["Company"].ToString());
                    Literal1.Text = HttpUtility.HtmlEncode(rsl.Tables["sql"].Rows[0]["MContent"].ToString());
                    Label6.Text = HttpUtility.HtmlEncode(rsl.Tables["sql"].Rows[0]["AddTime"].ToString());
                    // The stored reply is put in the editable box so the admin can revise it
                    // before Button1_Click writes it back.
                    txtReview.Text = rsl.Tables["sql"].Rows[0]["MReply"].ToString();


                }
                // The detail view hides the list and pager, so only Panel1 is shown.
                Panel1.Visible = true;
                GridView1.Visible = false;
                AspNetPager1.Visible = false;


            }
            else
            {
                bind();
            }
        }
    }



    protected void GridView1_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        // When the request URL contains the demo host string, the handler refuses to delete, shows
        // the alert and reloads the same URL.
        if (Request.Url.ToString().IndexOf("sample-site.example") > 0)
        {
            Response.Write("<script>alert('网站样例，不可以修改数据。');location.href='" + HttpUtility.JavaScriptStringEncode(Request.Url.ToString()) + "';</script>");
            return;
        }
        // The row's data key supplies the id of the message to delete.
        string sql = "delete from message where id=" + GridView1.DataKeys[e.RowIndex].Value;
        DBClass.OperatorCommand(sql);
        bind();
    }



    public void bind()
    {
        string strSql = "select * from message  order by  id desc";
        string strCount = "select count(*) from message   ";
        // binddl receives both the count query and the row query, so the pager can size its pages
        // and the grid can show the current page, newest id first.
        DBClass.binddl(strCount, strSql, "sql", AspNetPager1, GridView1);

        if (GridView1.Rows.Count == 0)
        {
            Label1.Visible = true;
        }
    }

    protected void AspNetPager1_PageChanging(Object src, Wuqi.Webdiyer.PageChangingEventArgs e)
    {
        // The new index must be set before bind so the query fetches that page.
        AspNetPager1.CurrentPageIndex = e.NewPageIndex;
       
        bind();
    }



    protected void Button1_Click(object sender, EventArgs e)
    {
        if (Request.Url.ToString().IndexOf("sample-site.example") > 0)
        {
            Response.Write("<script>alert('网站样例，不可以修改数据。');location.href='" + HttpUtility.JavaScriptStringEncode(Request.Url.ToString()) + "';</script>");
            return;
        }
        if (txtReview.Text.ToString() != "")
        {
            long ids;
            // On postback the ids value still comes from the URL that opened the detail view.
            long.TryParse(Request.QueryString["ids"].ToString(), out ids);
            // Single quotes are doubled so the reply stays inside the SQL literal; for example,
            // O'Neil becomes O''Neil.
            string strSql = "update Message set MReply='" + txtReview.Text.ToString().Replace("'", "''") + "' where id=" + ids;
            if (DBClass.OperatorCommand(strSql) == true)
            {
                Response.Write("<script language=javascript>{alert('回复成功!');history.back();}</script>");
            }
            else
            {
                Response.Write("<script>alert('回复失败，请查正你的信息！');this.location.href='Message.aspx'</script>");
            }

        }
        else
        {
            Response.Write("<script>alert('验证码输入错误！');javascript:history.back(-1);</script>");
        }
    }
}
