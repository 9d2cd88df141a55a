/*
 * Admin helpers for the webmenu table. type fills a DropDownList with an indented tree of all rows
 * and selects one of them. The writers send @p0… parameters through Exec and Command, and
 * updatetype loads one row into edit controls. Bad numbers and SQL errors come back as false.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;

/// <summary>
/// 栏目（webmenu）后台类：栏目下拉树、添加、修改、读出、删除
/// </summary>
public class MenuClass
{
    private static string connstring = ConfigurationManager.ConnectionStrings["connection"].ToString();

    //带参数的命令，参数依次为 @p0、@p1...
    private static SqlCommand Command(string sql, SqlConnection con, params object[] values)
    {
        SqlCommand cmd = new SqlCommand(sql, con);
        for (int i = 0; i < values.Length; i++)
        {
            // Names follow argument position, the first value being @p0 and the eighth @p7, so the
            // placeholders in the SQL must appear in the same order as the values.
            cmd.Parameters.AddWithValue("@p" + i, values[i]);
        }
        return cmd;
    }

    //执行命令，失败时返回 false
    private static bool Exec(string sql, params object[] values)
    {
        try
        {
            using (SqlConnection con = new SqlConnection(connstring))
            {
                con.Open();
                // True only when a row was affected, so an update or delete whose id matches
                // nothing returns false.
                return Command(sql, con, values).ExecuteNonQuery() > 0;
            }
        }
        catch (SqlException)
        {
            return false;
        }
    }

    //栏目下拉树：按上下级列出全部栏目，选中 pid；返回同样的文字树
    public string type(DropDownList list, string pid)
    {
        // One query loads every menu row ordered by p_value, then id. The tree is built in memory
        // from it, so siblings keep that order.
        DataTable dt = DBClass.GetTableData("select * from webmenu order by p_value asc,id asc", "sql").Tables["sql"];
        list.Items.Clear();
        string str = additem(list, dt, "0", "");
        // An unknown pid leaves the list's default selection.
        ListItem item = list.Items.FindByValue(pid);
        if (item != null)
        {
            list.ClearSelection();
            item.Selected = true;
        }
        return str;
    }

    private string additem(DropDownList list, DataTable dt, string parent, string pre)
    {
        string str = "";
        // The children of parent are the rows whose parent_id equals it, with "0" as the top
        // level. Each level adds one ├, so a top-level item shows as its title, its child as
        // ├title and a grandchild as ├├title.
        foreach (DataRow r in dt.Select("parent_id=" + parent))
        {
            list.Items.Add(new ListItem(pre + r["title"], r["id"].ToString()));
            str += pre + HttpUtility.HtmlEncode(r["title"].ToString()) + "<br />";
            str += additem(list, dt, r["id"].ToString(), pre + "├");
        }
        return str;
    }

    //添加栏目；level 两处调用都传 "0"，webmenu 无对应列
    public bool insertlei(string title, string parent, string show, string level, string type, string otherpage, string otherview, string p_value)
    {
        try
        {
            // A non-numeric parent, show or p_value makes int.Parse throw a FormatException, which
            // is reported below as false.
            return Exec("insert into webmenu (title,parent_id,show,type,otherpage,otherview,p_value) values (@p0,@p1,@p2,@p3,@p4,@p5,@p6)", title, int.Parse(parent), int.Parse(show), type, otherpage, otherview, int.Parse(p_value));
        }
        catch (FormatException)
        {
            return false;
        }
    }

    //修改栏目
    public bool updatetypes(string title, string parent, string show, string type, string otherpage, string otherview, string p_value, string id)
    {
        try
        {
            return Exec("update webmenu set title=@p0,parent_id=@p1,show=@p2,type=@p3,otherpage=@p4,otherview=@p5,p_value=@p6 where id=@p7", title, int.Parse(parent), int.Parse(show), type, otherpage, otherview, int.Parse(p_value), int.Parse(id));
        }
        catch (FormatException)
        {
            return false;
        }
    }

    //把栏目读入编辑表单，设了跳转页面时显示 pnOther
    public void updatetype(TextBox title, RadioButtonList rblShow, RadioButtonList rbType, TextBox otherpages, TextBox otherview, Panel pnOther, TextBox p_values, string id)
    {
        DataTable dt = new DataTable();
        using (SqlConnection con = new SqlConnection(connstring))
        {
            // The adapter opens and closes the connection for Fill; a non-numeric id throws here
            // and is not caught.
            new SqlDataAdapter(Command("select * from webmenu where id=@p0", con, int.Parse(id))).Fill(dt);
        }
        if (dt.Rows.Count > 0)
        {
            DataRow r = dt.Rows[0];
            title.Text = r["title"].ToString();
            // SelectedValue throws when the stored value is not among the list's items.
            rblShow.SelectedValue = r["show"].ToString();
            rbType.SelectedValue = r["type"].ToString();
            otherpages.Text = r["otherpage"].ToString();
            otherview.Text = r["otherview"].ToString();
            pnOther.Visible = otherpages.Text != "";
            p_values.Text = r["p_value"].ToString();
        }
    }

    //删除栏目
    public void deletentype(string id)
    {
        int n;
        // A non-numeric id is ignored without error, and the result of the delete is not returned.
        if (int.TryParse(id, out n))
        {
            Exec("delete from webmenu where id=@p0", n);
        }
    }
}
