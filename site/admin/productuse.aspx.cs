using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Wuqi.Webdiyer;

public partial class admin_productuse : System.Web.UI.Page
{
    DBClass p = new DBClass();
    public string pid = "0";
    protected void Page_Load(object sender, EventArgs e)
    {
        // An absent, empty or non-numeric pid leaves pid at "0". Only a parsed integer ever
        // reaches the SQL built from it.
        if (Request.QueryString["pid"] != null && Request.QueryString["pid"].ToString() != "")
        {
            int pidValue;
            if (int.TryParse(Request.QueryString["pid"].ToString(), out pidValue))
            {
                this.pid = pidValue.ToString();
            }

        }
        AdminCs.CheckLoginState();
        if (!IsPostBack)
        {
            selectbook();
            p.type(DropDownList1,pid);
            // The current URL, with its pid, is kept in the session.
            Session["url"] = Request.RawUrl.ToString();
            // This is inserted after p.type fills the list, so the "0" placeholder always comes
            // first.
            DropDownList1.Items.Insert(0, new ListItem("请选择", "0"));
        }
    }
    protected void GridView1_SelectedIndexChanging(object sender, GridViewSelectEventArgs e)
    {
        Response.Redirect("productadd.aspx?id=" + GridView1.DataKeys[e.NewSelectedIndex].Value + "&pid=" + pid);
    }
    protected void GridView1_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        string sql = "delete from product where id=" + GridView1.DataKeys[e.RowIndex].Value.ToString();
        DBClass.OperatorCommand(sql);
        // The grid is rebound from the section list after a delete, so any search that was active
        // is dropped.
        ViewState.Remove("search");
        selectbook();
    }
    protected void AspNetPager1_PageChanging(object src, PageChangingEventArgs e)
    {
        AspNetPager1.CurrentPageIndex = e.NewPageIndex;
        // Once 搜索 has run, the pager keeps that search (resch); until then it pages the section
        if (ViewState["search"] != null)
            resch();
        else
            selectbook();
    }
    public void selectbook()
    {
        string sql = "select * from  product where parent_id=" + pid + "  order by addtime  desc,id desc";
        string sql1 = "select count(*) from product where parent_id=" + pid + " ";
        DBClass.binddl(sql1, sql, "product",AspNetPager1, GridView1);
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        ViewState["search"] = "1";
        resch();
    }
    /// <summary>
    /// Any value that does not parse as an integer counts as "0", meaning no category, so a bad
    /// dropdown value never reaches the SQL.
    /// </summary>
    private string SelectedTypeId()
    {
        int typeId;
        return int.TryParse(DropDownList1.SelectedValue, out typeId) ? typeId.ToString() : "0";
    }
    public void resch()
    {
        string selectedType = SelectedTypeId();
        string sql = "";
        string sql1 = "";
        string type = "";
        if (TextBox1.Text.Trim() != "")
        {
            // Single quotes are doubled so the keyword can sit inside a quoted LIKE pattern.
            string keyword = TextBox1.Text.Trim().Replace("'", "''");
            sql = "select * from product where  ";
            sql1 = "select count(*) from product where  ";
            if (selectedType != "0")
            {
                type = " type=" + selectedType + " or ";
                // This covers only two levels below the chosen category, its subcategories and
                // their children. Deeper descendants are not included.
                string sqlerji = "select id from webmenu where parent_id=" + selectedType;
                DataSet dserji = DBClass.GetTableData(sqlerji, "sql");
                for (int i1 = 0; i1 < dserji.Tables["sql"].Rows.Count; i1++)
                {
                    type = type + "type=" + dserji.Tables["sql"].Rows[i1]["id"] + " or ";

                    string sqlsanji = "select id from webmenu where parent_id=" + dserji.Tables["sql"].Rows[i1]["id"];
                    DataSet dssanji = DBClass.GetTableData(sqlsanji, "sql");
                    for (int i2 = 0; i2 < dssanji.Tables["sql"].Rows.Count; i2++)
                    {
                        type = type + "type=" + dssanji.Tables["sql"].Rows[i2]["id"] + " or ";
                    }
                }
                // Each id was appended with a trailing " or ", so cutting at the last "or" leaves
                // a clause that ends in a space. For example, " type=5 or type=9 or " becomes "
                // type=5 or type=9 ".
                type = type.Substring(0, type.LastIndexOf("or"));
            }
            if (type != "")
            {
                // The type clause is wrapped in a subquery so that its ORs stay grouped apart from
                // the keyword test that follows the "and".
                sql += "  id in  (select  id from product where" + type + ") and ";
                sql1 += "   id in  (select  id from product where" + type + ") and ";
            }
            // Search results are sorted by id, while the section list is sorted by addtime and
            // then id, both descending.
            sql = sql + "(number  like '%" + keyword + "%' or title like '%" + keyword + "%') order by id";
            sql1 = sql1 + "(number  like '%" + keyword + "%' or title like '%" + keyword + "%') ";
            DBClass.binddl(sql1, sql, "sql",AspNetPager1, GridView1);
        }
        else
        {

            if (selectedType != "0")
            {
                type = " type=" + selectedType + " or ";
                string sqlerji = "select id from webmenu where parent_id=" + selectedType;
                DataSet dserji = DBClass.GetTableData(sqlerji, "sql");
                for (int i1 = 0; i1 < dserji.Tables["sql"].Rows.Count; i1++)
                {
                    type = type + "type=" + dserji.Tables["sql"].Rows[i1]["id"] + " or ";

                    string sqlsanji = "select id from webmenu where parent_id=" + dserji.Tables["sql"].Rows[i1]["id"];
                    DataSet dssanji = DBClass.GetTableData(sqlsanji, "sql");
                    for (int i2 = 0; i2 < dssanji.Tables["sql"].Rows.Count; i2++)
                    {
                        type = type + "type=" + dssanji.Tables["sql"].Rows[i2]["id"] + " or ";
                    }
                }
                type = type.Substring(0, type.LastIndexOf("or"));
            }

            
            sql = "select * from product where ";
            sql1 = "select count(*) from product where ";
            
            if (type != "")
            {
                sql += type;
                sql1 += type;
            }
            // With no category chosen the where clause stays empty, so the list falls back to the
            // normal section view instead of running an incomplete statement.
            if (!sql.Contains("type"))
            {
                this.selectbook();
            }
            else
                DBClass.binddl(sql1, sql, "sql", AspNetPager1, GridView1);
        }        
    }
    public string types(string id)
    {
        return Class1.OperatorCommandStr("select title from webmenu where id=" + id);
    }

}
