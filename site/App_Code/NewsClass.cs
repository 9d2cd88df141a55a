using System.Web.UI.WebControls;

/// <summary>
/// 新闻后台类
/// </summary>
public class NewsClass
{
    //栏目下拉树，同 MenuClass.type
    public string type(DropDownList list, string pid)
    {
        return new MenuClass().type(list, pid);
    }
}
