/*
 * Parses the XML the WeChat server posts and keeps its root element and MsgType. The New… methods
 * copy the text of named child elements of a node into small message objects. An absent element
 * comes back as an empty string, never null, so callers compare results without null checks.
 */
using System.Xml;

/// <summary>
/// 解析微信服务器 post 过来的 xml：MsgType 为消息类型，Xn 为根节点
/// </summary>
public class DealXml
{
    public string MsgType { get; set; }
    public XmlNode Xn { get; set; }

    public DealXml(string postStr)
    {
        XmlDocument doc = new XmlDocument();
        // Empty or malformed text makes LoadXml throw an XmlException out of the constructor.
        doc.LoadXml(postStr);
        Xn = doc.DocumentElement;
        MsgType = Get(Xn, "MsgType");
    }

    //取子节点的文本，没有该节点时为空串
    private static string Get(XmlNode xn, string name)
    {
        // A bare name selects only a direct child of xn, and the first one when there are several.
        XmlNode n = xn.SelectSingleNode(name);
        return n == null ? "" : n.InnerText;
    }

    //文本消息
    public TextType NewTextType(XmlNode xn)
    {
        TextType t = new TextType();
        t.Content = Get(xn, "Content");
        t.FromUserName = Get(xn, "FromUserName");
        t.ToUserName = Get(xn, "ToUserName");
        return t;
    }

    //图片消息
    public PicType NewPicType(XmlNode xn)
    {
        PicType t = new PicType();
        t.FromUserName = Get(xn, "FromUserName");
        t.ToUserName = Get(xn, "ToUserName");
        return t;
    }

    //地理位置消息：Location_X 纬度，Location_Y 经度
    public LocationType NewLocationType(XmlNode xn)
    {
        LocationType t = new LocationType();
        t.Location_X = Get(xn, "Location_X");
        t.Location_Y = Get(xn, "Location_Y");
        t.FromUserName = Get(xn, "FromUserName");
        t.ToUserName = Get(xn, "ToUserName");
        return t;
    }

    //链接消息
    public LinkType NewLinkType(XmlNode xn)
    {
        // LinkType has no members, so nothing is read from xn.
        return new LinkType();
    }

    //事件推送（关注、菜单点击）
    public EventType NewEnentType(XmlNode xn)
    {
        // Event holds values such as CLICK or subscribe, and EventKey holds the key of the clicked
        // menu entry.
        EventType t = new EventType();
        t.Event = Get(xn, "Event");
        t.EventKey = Get(xn, "EventKey");
        t.FromUserName = Get(xn, "FromUserName");
        t.ToUserName = Get(xn, "ToUserName");
        return t;
    }
}

/// <summary>
/// 文本消息：内容和收发双方
/// </summary>
public class TextType
{
    public string Content { get; set; }
    public string FromUserName { get; set; }
    public string ToUserName { get; set; }
}

/// <summary>
/// 图片消息的收发双方
/// </summary>
public class PicType
{
    public string FromUserName { get; set; }
    public string ToUserName { get; set; }
}

/// <summary>
/// 地理位置消息：坐标和收发双方
/// </summary>
public class LocationType
{
    public string Location_X { get; set; }
    public string Location_Y { get; set; }
    public string FromUserName { get; set; }
    public string ToUserName { get; set; }
}

/// <summary>
/// 链接消息
/// </summary>
public class LinkType
{
}
