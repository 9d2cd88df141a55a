/*
 * Exercises the WeChat endpoint by building requests as WeChat does. Signed makes a query whose
 * signature is the SHA-1 of the sorted token, timestamp and nonce, and Send wraps a message in
 * WeChat's XML envelope, posts it and parses the reply. Text and Click build the common message
 * kinds, while Content and Item pull out the reply text or one article's four fields. Tests seed
 * site tables where needed, then compare reply text, article counts and links with the seeded
 * rows.
 */
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Xunit;

namespace Tests;

/// <summary>The WeChat endpoint wxservice.aspx, signed as WeChat signs (its token is YOUR_TOKEN).</summary>
public class WeChatTests
{
    /// <summary>
    /// Base address the endpoint puts in front of picture and page links in its replies.
    /// </summary>
    const string Home = "http://cs.transit-portal.example";
    /// <summary>
    /// Every reply must swap these two, addressed to Me and sent from Account, as Send checks.
    /// </summary>
    const string Me = "oUser97", Account = "gh_97";

    static string Signed(string timestamp, string nonce, string token = "YOUR_TOKEN")
    {
        // The check sorts token, timestamp and nonce ordinally, joins them, hashes them with SHA-1
        // and writes the hash as lowercase hex; a different order or case gives a signature the
        // endpoint rejects.
        var parts = new[] { token, timestamp, nonce };
        Array.Sort(parts, StringComparer.Ordinal);
        string sig = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(string.Concat(parts)))).ToLowerInvariant();
        return $"/wxservice.aspx?signature={sig}&timestamp={timestamp}&nonce={nonce}";
    }

    // Posts one message from Me to Account; the reply's xml, or null when there is none.
    static XElement Send(string type, string fields, string path = null)
    {
        string body = $"<xml><ToUserName><![CDATA[{Account}]]></ToUserName><FromUserName><![CDATA[{Me}]]></FromUserName>" +
            $"<CreateTime>1700000000</CreateTime><MsgType><![CDATA[{type}]]></MsgType>{fields}</xml>";
        string html = new Browser().PostRaw(path ?? Signed("1700000000", "97531"), body).Html;
        // A body without an xml element counts as no reply, as for an unsigned post.
        if (!html.Contains("<xml>")) return null;
        var x = XElement.Parse(html);  // the whole body is the reply, as a WeChat server reads it
        Assert.Equal(Me, (string)x.Element("ToUserName"));
        Assert.Equal(Account, (string)x.Element("FromUserName"));
        return x;
    }

    static XElement Text(string content) => Send("text", $"<Content><![CDATA[{content}]]></Content><MsgId>1</MsgId>");
    static XElement Click(string key) => Send("event", $"<Event><![CDATA[CLICK]]></Event><EventKey><![CDATA[{key}]]></EventKey>");
    static string Content(XElement x) => (string)x.Element("Content");
    static string[] Item(XElement x, int i = 0)
    {
        var it = x.Element("Articles").Elements("item").ElementAt(i);
        // Values are trimmed so whitespace around the CDATA contents does not affect the
        // comparisons.
        return new[] { "Title", "Description", "PicUrl", "Url" }.Select(n => ((string)it.Element(n)).Trim()).ToArray();
    }

    [Fact]
    public void ServerCheckEchoesOnlyAGoodSignature_AndAnUnsignedPostGetsNoReply()
    {
        var b = new Browser();
        // A correct signature makes the endpoint echo echostr verbatim; one built with another
        // token must not.
        Assert.Equal("echo97", b.Get(Signed("1700000097", "42") + "&echostr=echo97").Html);
        Assert.DoesNotContain("echo97", b.Get(Signed("1700000097", "42", "OTHER_TOKEN") + "&echostr=echo97").Html);
        // A post without the signature query gets no XML reply.
        Assert.Null(Send("text", "<Content><![CDATA[H]]></Content>", "/wxservice.aspx"));
    }

    [Fact]
    public void EveryRequestPushesThePageMenuWithTheTokenItGot()
    {
        // Even an unsigned request makes the endpoint fetch a token and push its menu to the local
        // mock API; the test reads that menu back with a token from the same mock.
        new Browser().Get("/wxservice.aspx");
        using var http = new HttpClient();
        // For a body such as {"access_token":"abc",...}, splitting on quotes puts the first string
        // value, abc, at index 3.
        string token = http.GetStringAsync("http://127.0.0.1:8090/cgi-bin/token").Result.Split('"')[3];
        string menu = http.GetStringAsync("http://127.0.0.1:8090/cgi-bin/menu/get?access_token=" + token).Result;
        Assert.Contains("\"key\":\"service9\"", menu);
        Assert.Contains("mmessage2.html", menu);
    }

    [Fact]
    public void TextCommandsAnswerHelpFaresAndRoutes()
    {
        Assert.Equal("请输入你选择的操作:", Content(Text("h")));
        // Each of these codes is answered as a fare lookup: one article whose picture and link are
        // the uploaded fare image.
        foreach (var fare in new[] { "812", "L3", "8" })
        {
            var x = Text(fare);
            Assert.Equal("1", (string)x.Element("ArticleCount"));
            Assert.Equal(new[] { "这是" + fare + "的票价信息。", "这是" + fare + "的票价信息，点击放大显示！",
                Home + "/UpLoads/" + fare + ".jpg", Home + "/UpLoads/" + fare + ".jpg" }, Item(x));
        }
        // Text of the form start@end becomes a route article, with both names percent-encoded as
        // lowercase UTF-8 in the map link; with no start, the link goes to the location page with
        // an empty sid.
        Assert.Equal(new[] { "这是从火车站到汽车站的乘车方案,点击查看具体信息。", "这是从火车站到汽车站的乘车方案点击查看具体信息。",
            Home + "/images/linepic.gif", Home + "/mmapview.aspx?sid=%e7%81%ab%e8%bd%a6%e7%ab%99&eid=%e6%b1%bd%e8%bd%a6%e7%ab%99" }, Item(Text("火车站@汽车站")));
        Assert.Equal(new[] { "这是你到汽车站的乘车方案,点击查看具体信息。", "这是你到汽车站的乘车方案点击查看具体信息。",
            Home + "/images/linepic.gif", Home + "/mmaplocation.aspx?sid=&eid=%e6%b1%bd%e8%bd%a6%e7%ab%99" }, Item(Text("@汽车站")));
    }

    [Fact]
    public void OtherTextGetsTheKeywordReply_LowerCaseTextTheChatReply()
    {
        // Only the two seeded keywords exist. An exact match returns the reply alone, text that is
        // part of a keyword or contains one gets the reply plus the automatic-reply note, and no
        // match gets the not-found text.
        Db.Exec(Db.Site, "delete from autosend");
        Db.Exec(Db.Site, "insert into autosend (username, moneys) values ('退票办法', '凭票到窗口办理'), ('失物', '请到站务室认领')");
        const string auto = "（以上为自动回复内容，稍后客服会回复你）";
        Assert.Equal("凭票到窗口办理", Content(Text("退票办法")));
        Assert.Equal("凭票到窗口办理" + auto, Content(Text("退票")));
        Assert.Equal("请到站务室认领" + auto, Content(Text("我的失物在哪里")));
        Assert.Equal("暂无此信息。(暂后客服人员会回复你）", Content(Text("860")));
        // Lowercase text goes to the chat reply, which echoes the message instead of giving the
        // not-found text.
        string chat = Content(Text("l3 where is the bus"));
        Assert.Contains("l3 where is the bus", chat);
        Assert.DoesNotContain("暂无此信息", chat);
    }

    [Fact]
    public void ImageAndLocationMessagesAreAnswered()
    {
        var pic = Send("image", "<PicUrl><![CDATA[http://pic.example/1.jpg]]></PicUrl><MediaId>9</MediaId>");
        Assert.Equal("3", (string)pic.Element("ArticleCount"));
        Assert.Equal("这是图文消息2的标题", Item(pic, 2)[0]);
        // Location_X is reported as latitude and Location_Y as longitude.
        var loc = Send("location", "<Location_X>23.134521</Location_X><Location_Y>113.358803</Location_Y><Scale>20</Scale>");
        Assert.Equal("我收到了你发送的位置信息了，您在\n经度：113.358803\n纬度：23.134521", Content(loc));
    }

    [Fact]
    public void MenuClicksAndSubscribeShowTheSeededArticles()
    {
        // These welcome settings supply the subscribe reply's title, description and picture.
        Db.Exec(Db.Site, "update basicinfo set wxWelcome=@p0, wxWelcomeTitle=@p1, wxWelcomePic=@p2 where id=1",
            "欢迎乘坐示例客运 97", "你好，乘客 97", "UpImg/wx97.jpg");
        var ids = new[] { 2, 5, 6, 7, 8, 9, 10, 19 };
        Db.Exec(Db.Site, "delete from active where id = any(@p0)", ids);
        foreach (int id in ids)
            Db.Exec(Db.Site, "insert into active (id, title, content, type) values (@p0, @p1, @p2, 0)", id, "A" + id,
                id == 6 ? "<b>" + new string('长', 130) + "</b>" : $"<p>第{id}篇 <i>article</i></p>");
        Db.Exec(Db.Site, "delete from news where id between 97000001 and 97000006");
        for (int i = 1; i <= 6; i++)
            Db.Exec(Db.Site, "insert into news (id, title, type, images, content) values (@p0, @p1, 3, @p2, @p3)",
                97000000 + i, "新闻" + i, $"UpImg/n{i}.jpg", $"<p>正文{i}</p>");

        string pic = Home + "/admin/UpImg/wx97.jpg";
        var keys = new (string key, int id, string title, string pic, string url)[] {
            ("aboutus", 2, "示例客运", pic, "/mabout.html"), ("contactus", 5, "联系我们-示例客运", pic, "/mabout5.html"),
            ("joinus", 19, "人才招聘-示例客运", pic, "/mabout19.html"),
            ("service6", 6, "旅游包车-示例客运", Home + "/images/bb_1.jpg", "/mservice6.html"),
            ("service7", 7, "城市公交-示例客运", Home + "/images/bb_2.jpg", "/mservice7.html"),
            ("service8", 8, "汽车租赁-示例客运", Home + "/images/bb_3.jpg", "/mservice8.html"),
            ("service9", 9, "出租车-示例客运", Home + "/images/bb_4.jpg", "/mservice9.html"),
            ("busline", 10, "条线查询-示例客运", Home + "/images/buslinepic.jpg", "/mservice10.html") };
        foreach (var k in keys)
            Assert.Equal(new[] { k.title, k.id == 6 ? new string('长', 115) + "..." : $"第{k.id}篇 article", k.pic, Home + k.url }, Item(Click(k.key)));

        // newinfo: the five newest news with images, newest first
        var news = Click("newinfo");
        Assert.Equal("5", (string)news.Element("ArticleCount"));
        Assert.Equal(new[] { "新闻6", "正文6", Home + "/admin/UpImg/n6.jpg", Home + "/mnewsview_3_97000006.html" }, Item(news));
        // The fifth article is 新闻2, so the five-item limit leaves out the oldest, 新闻1.
        Assert.Equal("新闻2", Item(news, 4)[0]);

        // A subscribe event with an empty key is answered from the welcome settings, with the
        // picture under admin/ and a link to the about page.
        var sub = Send("event", "<Event><![CDATA[subscribe]]></Event><EventKey><![CDATA[]]></EventKey>");
        Assert.Equal(new[] { "你好，乘客 97", "欢迎乘坐示例客运 97", pic, Home + "/mabout.html" }, Item(sub));
    }
}
