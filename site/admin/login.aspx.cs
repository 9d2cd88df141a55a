/*
 * Checks the admin username and password against the admin table; on a match it stores the trimmed
 * username in Session["admin"] and redirects to the admin index.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Web.UI;

/// <summary>
/// 后台登录：账号密码与 admin 表核对，通过后记入 Session["admin"] 并进入后台首页
/// </summary>
public partial class admin_login : System.Web.UI.Page
{
    protected void Button1_Click(object sender, EventArgs e)
    {
        using (SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["connection"].ToString()))
        {
            // Only the username is trimmed; the password must match exactly as typed.
            SqlCommand cmd = new SqlCommand("select count(*) from admin where username=@name and password=@pwd", con);
            cmd.Parameters.AddWithValue("@name", username.Text.Trim());
            cmd.Parameters.AddWithValue("@pwd", password.Text);
            con.Open();
            if (Convert.ToInt32(cmd.ExecuteScalar()) > 0)
            {
                Session["admin"] = username.Text.Trim();
                // Redirect ends the response here, so the alert below is only written when no row
                // matched.
                Response.Redirect("index.aspx");
            }
        }
        Response.Write("<script>alert('用户名或密码错误！')</script>");
    }
}
