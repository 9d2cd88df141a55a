/*
 * Static SQL helpers for the site, where each call opens its own connection from the "connection"
 * string. GetTableData fills a DataSet, and OperatorCommand runs a statement and turns a
 * SqlException into false. binddl and bindRE run a count query and then a page query against an
 * AspNetPager, and bind that page to a GridView or a Repeater. The instance method type only hands
 * over to MenuClass.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using Wuqi.Webdiyer;

/// <summary>
/// 数据访问类：按 web.config 中的 connection 连接串执行查询和命令，并把分页数据绑定到控件
/// </summary>
public class DBClass
{
    private static string connstring = ConfigurationManager.ConnectionStrings["connection"].ToString();

    public DBClass()
    {
    }

    //栏目下拉树，同 MenuClass.type
    public string type(DropDownList list, string pid)
    {
        return new MenuClass().type(list, pid);
    }

    //执行查询，结果放在名为 tableName 的表中；SQL 中的 @参数 由 parameters 给出
    public static DataSet GetTableData(string sql, string tableName, params SqlParameter[] parameters)
    {
        using (SqlConnection con = new SqlConnection(connstring))
        {
            SqlDataAdapter da = new SqlDataAdapter(sql, con);
            // AddRange attaches the caller's SqlParameter objects themselves, not copies.
            da.SelectCommand.Parameters.AddRange(parameters);
            DataSet ds = new DataSet();
            da.Fill(ds, tableName);
            return ds;
        }
    }

    public static DataSet GetTableData(string sql)
    {
        // Table is the name Fill uses by default, so callers can read either Tables[0] or
        // Tables["Table"].
        return GetTableData(sql, "Table");
    }

    //执行命令，失败时返回 false
    public static bool OperatorCommand(string sql)
    {
        try
        {
            using (SqlConnection con = new SqlConnection(connstring))
            {
                SqlCommand cmd = new SqlCommand(sql, con);
                con.Open();
                cmd.ExecuteNonQuery();
                return true;
            }
        }
        catch (SqlException)
        {
            return false;
        }
    }

    //按分页控件的当前页取出一页数据
    private static DataSet GetPageData(string countSql, string sql, string tableName, AspNetPager pager)
    {
        using (SqlConnection con = new SqlConnection(connstring))
        {
            SqlCommand cmd = new SqlCommand(countSql, con);
            con.Open();
            // RecordCount is set before the page is read so the pager knows the page count.
            pager.RecordCount = Convert.ToInt32(cmd.ExecuteScalar());
            SqlDataAdapter da = new SqlDataAdapter(sql, con);
            DataSet ds = new DataSet();
            // The start row is PageSize × (CurrentPageIndex − 1), with pages counted from 1; page
            // 3 with 10 rows per page starts at row 20.
            da.Fill(ds, pager.PageSize * (pager.CurrentPageIndex - 1), pager.PageSize, tableName);
            return ds;
        }
    }

    public static void binddl(string countSql, string sql, string tableName, AspNetPager pager, GridView gridView)
    {
        gridView.DataSource = GetPageData(countSql, sql, tableName, pager).Tables[tableName];
        gridView.DataBind();
    }

    public static void bindRE(string countSql, string sql, string tableName, AspNetPager pager, Repeater repeater)
    {
        repeater.DataSource = GetPageData(countSql, sql, tableName, pager).Tables[tableName];
        repeater.DataBind();
    }
}
