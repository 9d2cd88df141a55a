/*
 * Admin page for a menu of up to three levels stored in the webmenu table, with add, edit and
 * delete all going through the shared MenuClass helper p. Page_Load checks the login, deletes an
 * entry when asked, fills the parent dropdown, switches to add or edit mode from the query string
 * and binds the top-level repeater. Each nested repeater's ItemDataBound handler queries the
 * children of its row, so the list is built level by level. The button handlers write through p,
 * except on the demo host, and answer with a script alert that usually redirects to the bare list.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data.Sql;
using System.Data.SqlClient;


public partial class admin_product_type : System.Web.UI.Page
    
{
    /// <summary>
    /// One helper per page instance, used by every handler for reads and writes.
    /// </summary>
    MenuClass p = new MenuClass();
    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs before any other work, on postbacks as well.
        AdminCs.CheckLoginState();
        if (!IsPostBack)
        {
            // A non-empty type value deletes that entry before the dropdown and list are built, so
            // the rendered list no longer contains it.
            if (Request["type"] != null && Request.QueryString["type"].ToString() != "")
            {
                //判断是否为演示网站，如果是，则禁止修改数据
                if (Request.Url.ToString().IndexOf("cmsdemo.example") > 0)
                {
                    // The redirect drops the query string, so a reload does not repeat the
                    // request.
                    Response.Write("<script>alert('网站样例，不可以修改数据。');location.href='webmenu.aspx';</script>");
                }
                else
                {
                    p.deletentype(Request.QueryString["type"].ToString());
                }
            }
            //顶级栏目下拉显示
            Literal1.Text = p.type(this.drop, "0");

            // An id value preselects that entry as parent and swaps the list panel for the form
            // panel, giving add mode.
            if (Request["id"] != null)
            {
                Panel1.Visible = false;
                this.drop.SelectedValue = Request["id"].ToString();
                Panel2.Visible = true;
            }
            //编辑状态
            if (Request["ids"] != null)
            {
                // Edit mode shows the same form but swaps Button1 for Button2, so submitting
                // updates instead of inserting.
                Panel1.Visible = false;
                this.drop.SelectedValue = Request["ids"].ToString();
                Panel2.Visible = true;
                this.Button1.Visible = false;
                this.Button2.Visible = true;
                // This runs only on the first load, so values the user types survive the postback
                // into Button2_Click.
                p.updatetype(title, rblShow, rbType, otherpages, otherview, pnOther, p_values, Request["ids"].ToString());
            }

            // Bound only on the first load; writes redirect afterwards, so the list is rebuilt by
            // a fresh request.
            MenuClass();
        }
    }

    //菜单分类初始化
    protected void MenuClass()
    {
        // Parent id 0 marks top-level entries, listed by p_value ascending.
        int pid = 0;
        string sql = "select*from webmenu where parent_id=" + pid + " order by p_value asc";
        DataSet ds = DBClass.GetTableData(sql, "typesql");
        DataView dv = ds.Tables["typesql"].DefaultView;
        reMenuClass.DataSource = dv;
        reMenuClass.DataBind();

    }
    //菜单2级
    protected void reMenuClass_ItemDataBind(object sender, RepeaterItemEventArgs e)
    {
        // Header, footer and separator items have no hidMenuId field, so only data rows are
        // handled.
        if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
        {
            int t_clsid = int.Parse(((HiddenField)e.Item.FindControl("hidMenuId")).Value.ToString());
            string c_id = ((HiddenField)e.Item.FindControl("hidMenuId")).Value.ToString();
            Repeater reSecondClass = (Repeater)e.Item.FindControl("reSecondClass");
            // Ties in p_value are broken by id, giving a stable order among siblings.
            string sql5 = "select*from webmenu where parent_id=" + c_id + " order by p_value asc,id asc";
            DataSet ds5 = DBClass.GetTableData(sql5, "typesql");
            DataView dv5 = ds5.Tables["typesql"].DefaultView;
            reSecondClass.DataSource = dv5;
            reSecondClass.DataBind();
        }
    }
    //菜单3级
    protected void reSecondClass_ItemDataBind(object sender, RepeaterItemEventArgs e)
    {
        if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
        {
            // Same pattern one level deeper; the third level binds no further repeater.
            string c_id = ((HiddenField)e.Item.FindControl("hidSecondId")).Value.ToString();
            Repeater reThreeClass = (Repeater)e.Item.FindControl("reThreeClass");
            string sql5 = "select*from webmenu where parent_id=" + c_id + " order by p_value asc,id asc";
            DataSet ds5 = DBClass.GetTableData(sql5, "typesql");
            DataView dv5 = ds5.Tables["typesql"].DefaultView;
            reThreeClass.DataSource = dv5;
            reThreeClass.DataBind();
        }
    }

    //提交创建分类表
    protected void Button1_Click(object sender, EventArgs e)
    {
        //判断是否为演示网站，如果是，则禁止修改数据
        if (Request.Url.ToString().IndexOf("cmsdemo.example") > 0)
        {
            Response.Write("<script>alert('网站样例，不可以修改数据。');location.href='" + HttpUtility.JavaScriptStringEncode(Request.Url.ToString()) + "';</script>");
        }
        else
        {
            // On success the alert redirects to the bare list; on failure the page stays so the
            // form keeps its input.
            bool bo = p.insertlei(this.title.Text, this.drop.SelectedValue, rblShow.SelectedValue.ToString(), "0", rbType.SelectedValue.ToString(), otherpages.Text.ToString(), otherview.Text.ToString(), p_values.Text.Trim().ToString());
            if (bo)
            {
                Response.Write("<script>alert('添加成功！');location.href='webmenu.aspx'</script>");
            }
            else
            {
                // The failure message echoes the submitted values, JavaScript-encoded so quotes in
                // them cannot end the script string.
                Response.Write("<script>alert('添加失败！" + HttpUtility.JavaScriptStringEncode(this.title.Text + this.drop.SelectedValue + rbType.SelectedValue.ToString() + p_values.Text.Trim()) + "')</script>");
            }

        }
    }
    //提交编辑
    protected void Button2_Click(object sender, EventArgs e)
    {
        //判断是否为演示网站，如果是，则禁止修改数据
        if (Request.Url.ToString().IndexOf("cmsdemo.example") > 0)
        {
            Response.Write("<script>alert('网站样例，不可以修改数据。');location.href='" + HttpUtility.JavaScriptStringEncode(Request.Url.ToString()) + "';</script>");
        }
        else
        {
            // The parent comes from the parent query value, not the dropdown, and defaults to 0
            // (top level) when it is absent.
            string clsid = "0";

            if (Request.QueryString["parent"] != null)
            {
                clsid = Request.QueryString["parent"].ToString();
            }

            // Expects ids in the request, which only the edit mode set up in Page_Load provides.
            bool bo = p.updatetypes(this.title.Text, clsid, rblShow.SelectedValue.ToString(), rbType.SelectedValue.ToString(), otherpages.Text.ToString(), otherview.Text.ToString(), p_values.Text, Request["ids"].ToString());
            if (bo)
            {
                Response.Write("<script>alert('修改成功！');location.href='webmenu.aspx'</script>");
            }
            else
            {
                Response.Write("<script>alert('修改失败！')</script>");
            }
        }
    }
    /// <summary>
    /// Adds a top-level entry from its own fields with parent 0 and show flag 1, but reads
    /// otherview from the main form.
    /// </summary>
    protected void Button5_Click(object sender, EventArgs e)
    {
        //判断是否为演示网站，如果是，则禁止修改数据
        if (Request.Url.ToString().IndexOf("cmsdemo.example") > 0)
        {
            Response.Write("<script>alert('网站样例，不可以修改数据。');location.href='" + HttpUtility.JavaScriptStringEncode(Request.Url.ToString()) + "';</script>");
        }
        else
        {
            //无线菜单
            bool bo = p.insertlei(this.TextBox1.Text, "0", "1", "0", rbMenuType.SelectedValue.ToString(), otherpage.Text.ToString(), otherview.Text.ToString(), p_value.Text.Trim());
            if (bo)
            {
                // Refills the dropdown, although the redirect that follows reloads the page
                // anyway.
                Literal1.Text = p.type(this.drop, "0");
                Response.Write("<script>alert('添加成功！');location.href='webmenu.aspx'</script>");
            }
            else
            {
                Response.Write("<script>alert('添加失败！" + HttpUtility.JavaScriptStringEncode(this.TextBox1.Text + otherpage.Text.ToString() + rbMenuType.SelectedValue.ToString() + p_value.Text.Trim()) + "')</script>");
            }
        }
    }
    //判断是否选择其他页面跳转
    protected void cbOther_CheckedChanged(object sender, EventArgs e)
    {
        if (!cbOther.Checked)
        {
            pnOther.Visible = false;
        }
        else
        {
            pnOther.Visible = true;
        }
        // Entries of type about hide the view field and its label whatever the checkbox state.
        if (this.rbType.SelectedValue == "about")
        {
            otherview.Visible = false;
            viewtxt.Visible = false;
        }
        else
        {
            otherview.Visible = true;
            viewtxt.Visible = true;
        }

    }
}
