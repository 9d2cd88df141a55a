using System.Web;

namespace Sitemp
{
    /// <summary>
    /// 后台登录状态：admin/login.aspx 登录成功后在 Session["admin"] 中记下账号
    /// </summary>
    public class AdminCs
    {
        //未登录的访问者转到后台登录页
        public static void CheckLoginState()
        {
            if (HttpContext.Current.Session["admin"] == null)
            {
                HttpContext.Current.Response.Redirect("~/admin/login.aspx");
            }
        }
    }
}

/// <summary>
/// 同 Sitemp.AdminCs，供不带命名空间的页面调用
/// </summary>
public class AdminCs : Sitemp.AdminCs
{
}
