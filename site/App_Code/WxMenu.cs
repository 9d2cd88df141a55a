/*
 * Builds the fixed JSON text that defines a three-column menu, and declares two plain string
 * holders. The holders EventType and news only store values; nothing in this file reads or fills
 * them. GetMenu appends fragments to one string in order. Each fragment's braces, brackets and
 * commas must match those of its neighbours for the result to stay valid JSON.
 */
using System.Web;

/// <summary>
/// Four string properties, each a bare wrapper over a private field with no checks, so any value,
/// null included, is kept as given.
/// </summary>
public class EventType
{
    private string Event1;

    public string Event
    {
        set { Event1 = value; }
        get { return Event1; }
    }

    private string EventKey1;

    public string EventKey
    {
        set { EventKey1 = value; }
        get { return EventKey1; }
    }

    private string ToUserName1;

    public string ToUserName
    {
        set { ToUserName1 = value; }
        get { return ToUserName1; }
    }

    private string FromUserName1;

    public string FromUserName
    {
        set { FromUserName1 = value; }
        get { return FromUserName1; }
    }

    public EventType()
	{

    }
}
/// <summary>
/// Same bare field-and-property pattern for a title, description, picture address and link.
/// </summary>
public class news
{
    private string Title1;

    public string Title
    {
        set { Title1 = value; }
        get { return Title1; }
    }

    private string Description1;

    public string Description
    {
        set { Description1 = value; }
        get { return Description1; }
    }

    private string PicUrl1;

    public string PicUrl
    {
        set { PicUrl1 = value; }
        get { return PicUrl1; }
    }

    private string Url1;

    public string Url
    {
        set { Url1 = value; }
        get { return Url1; }
    }
    public news()
    {

    }
}

public class WxMenu
{
	public WxMenu()
	{
    }

    //1.订阅后点击菜单
    public static string GetMenu()
    {
        string Menu = "";

       // Shared by two view entries, the first and the last.
       string sSiteNew= "http://m.transit-portal.example/news_m.html";

        Menu += "{\n";
        Menu += "\"button\":[\n";

        Menu += "{\n";
        Menu += "\"name\":\"最新速递\",\n";
        Menu += "\"sub_button\":[\n";
        Menu += "{\n";
        Menu += "\"type\":\"click\",\n";
        Menu += "\"name\":\"最新活动\",\n";
        Menu += "\"key\":\"aboutus\"\n";
        Menu += "},\n";

        Menu += "{\n";
        Menu += "\"type\":\"click\",\n";
        Menu += "\"name\":\"新资讯\",\n";
        Menu += "\"key\":\"image\"\n";
        Menu += "},\n";

        Menu += "{\n";
        Menu += "\"type\":\"view\",\n";
        Menu += "\"name\":\"失物招领\",\n";
        Menu += "\"url\":\"" + sSiteNew + "\"\n";
        // The last item of each array ends with "}]" instead of "},", so adding an item after it
        // means changing this closing as well.
        Menu += "}]\n";
        Menu += "},\n";

        Menu += "{\n";
        Menu += "\"name\":\"" + "我要查询" + "\",\n";
        Menu += "\"sub_button\":[\n";
     
        Menu += "{\n";
        Menu += "\"type\":\"click\",\n";
        Menu += "\"name\":\"线路查询\",\n";
        // Four click entries share the key contactus and two share aboutus, so a click's key alone
        // does not tell which of those entries was pressed.
        Menu += "\"key\":\"contactus\"\n";
        Menu += "},\n";

        Menu += "{\n";
        Menu += "\"type\":\"click\",\n";
        Menu += "\"name\":\"票价查询\",\n";
        Menu += "\"key\":\"contactus\"\n";
        Menu += "},\n";

        Menu += "{\n";
        Menu += "\"type\":\"click\",\n";
        Menu += "\"name\":\"一键拨打\",\n";
        Menu += "\"key\":\"contactus\"\n";
        Menu += "},\n";

        Menu += "{\n";
        Menu += "\"type\":\"view\",\n";
        Menu += "\"name\":\"我要投诉\",\n";
        Menu += "\"url\":\"" + "http://m.transit-portal.example/message_m.aspx" + "\"\n";
        Menu += "}]\n";
        Menu += "},\n";

        Menu += "{\n";
        Menu += "\"name\":\"我的巴士\",\n";
        Menu += "\"sub_button\":[\n";

        Menu += "{\n";
        Menu += "\"type\":\"click\",\n";
        Menu += "\"name\":\"关于我们\",\n";
        Menu += "\"key\":\"aboutus\"\n";
        Menu += "},\n";

        Menu += "{\n";
        Menu += "\"type\":\"click\",\n";
        Menu += "\"name\":\"巴士风采\",\n";
        Menu += "\"key\":\"contactus\"\n";
        Menu += "},\n";


        Menu += "{\n";
        Menu += "\"type\":\"view\",\n";
        Menu += "\"name\":\"" + "官网访问" + "\",\n";
        Menu += "\"url\":\"" + "http://m.transit-portal.example" + "\"\n";
        Menu += "},\n";


        Menu += "{\n";
        Menu += "\"type\":\"view\",\n";
        Menu += "\"name\":\"人才招聘\",\n";
        Menu += "\"url\":\"" + sSiteNew + "\"\n";
        Menu += "}]\n";
        // Closes the button array; the next line closes the root object.
        Menu += "}]\n";

        Menu += "}\n";

        return Menu;
    }
}
