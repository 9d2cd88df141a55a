/*
 * Seeds the site database directly, then loads the mobile pages, the desktop feedback form and a
 * control test page through a Browser. The tests check lists, paging, escaping, captcha handling
 * and highlighting. Each test deletes its own id range before inserting, so reruns start clean
 * without a shared reset. The feedback tests read the captcha picture with Captcha.Read and show
 * that a code works only once: a wrong code stores nothing, the right one stores one message, and
 * resending the same form is refused.
 */
using System.Net;
using static Tests.Browser;
using Xunit;

namespace Tests;

/// <summary>Mobile pages, the two feedback forms with the captcha, and the user controls.</summary>
public class MobileTests
{
    /// <summary>
    /// Inserts a news row with empty content. Rows sharing the default addtime come out highest id
    /// first in the lists checked below.
    /// </summary>
    static void News(int id, string title, int type, string addtime = "2026-05-01")
        => Db.Exec(Db.Site, "insert into news (id, title, type, addtime, content) values (@p0, @p1, @p2, @p3, '')", id, title, type, addtime);

    [Fact]
    public void MobileNewsList_FiltersByType_PageTwoShowsTheRest()
    {
        // Twelve stories of type 9501 and one of type 9502 dated later than all the rest. Page one
        // shows ten stories, 12 down to 3, and page two the last two.
        Db.Exec(Db.Site, "delete from news where id between 950101 and 950199");
        for (int i = 1; i <= 12; i++) News(950100 + i, $"M5 Story {i:00}", 9501);
        News(950150, "M5 Other type", 9502, "2099-12-31");
        var b = new Browser();

        var page1 = b.Get("/mnews.aspx?type=9501");
        var titles = page1.Doc.QuerySelectorAll("li a").Select(a => a.TextContent).ToList();
        Assert.Equal(Enumerable.Range(3, 10).Reverse().Select(i => $"M5 Story {i:00}"), titles);
        Assert.Equal("mnewsview.aspx?id=950112", page1.Doc.QuerySelector("li a").GetAttribute("href"));

        // Posts back the AspNetPager1 control with argument 2 to move to page two.
        var page2 = b.PostBack(page1, "AspNetPager1", "2");
        Assert.Equal(new[] { "M5 Story 02", "M5 Story 01" }, page2.Doc.QuerySelectorAll("li a").Select(a => a.TextContent));
        Assert.Contains("href=\"mnews9501_1.html\"", page2.Html);   // with a type, the pager writes rewritten links

        Assert.Contains("M5 Other type", b.Get("/mnews.aspx").Html);   // without a type: every type, newest addtime first
    }

    [Fact]
    public void MobileNewsView_ShowsTheItem_AndRaisesItsClickCount()
    {
        Db.Exec(Db.Site, "delete from news where id=950201");
        // pubCount starts at 7, so one view must raise it to 8. The image path gains an admin/
        // prefix, and every img in the content gets an inline width style.
        Db.Exec(Db.Site, "insert into news (id, title, addtime, images, content, pubCount) values (950201, 'M5 Night bus', '2026-04-02', 'UpImg/n5.jpg', '<p>Runs till 2 am <img src=\"x.jpg\"></p>', 7)");

        var p = new Browser().Get("/mnewsview.aspx?id=950201");
        Assert.Equal("M5 Night bus", p.Text("h1"));
        Assert.Equal("2026-04-02", p.Text("p.date"));
        Assert.Contains("<img src='admin/UpImg/n5.jpg'", p.Html);
        Assert.Contains("<p>Runs till 2 am <img src=\"x.jpg\" style='width:98%;margin-left:2%;'></p>", p.Html);
        Assert.Equal(8, Db.Scalar(Db.Site, "select pubCount from news where id=950201"));

        // another visitor's link to a news item that is gone shows nothing of this one
        Db.Exec(Db.Site, "delete from news where id=950202");
        // Id 950202 was just deleted, so this page must show no date or image left over from the
        // item viewed before.
        var gone = new Browser().Get("/mnewsview.aspx?id=950202");
        Assert.DoesNotContain("2026-04-02", gone.Html);
        Assert.DoesNotContain("n5.jpg", gone.Html);
    }

    [Fact]
    public void MobileNewsView_NonNumericOrMissingIdGoesToTheErrorPage()
    {
        var b = new Browser();
        // A non-number, an id followed by an injected condition and a missing id all land on
        // /error.html with the parameter error.
        foreach (var path in new[] { "/mnewsview.aspx?id=x", "/mnewsview.aspx?id=12%20or%201=1", "/mnewsview.aspx" })
        {
            var p = b.Get(path);
            Assert.Equal("/error.html", p.Url.AbsolutePath);
            Assert.Contains("参数有误", p.Html);
        }
    }

    [Fact]
    public void MobileHome_ShowsTheIntroAndTheSixNewestNews()
    {
        // The intro is article 2 of type 1. When shown it keeps its paragraph, but the bold tags
        // are dropped.
        Db.Exec(Db.Site, "delete from active where id=2");
        Db.Exec(Db.Site, "insert into active (id, title, content, type) values (2, 'M5 About us', '<p>Since <b>1958</b></p>', 1)");
        Db.Exec(Db.Site, "delete from news where id between 98000001 and 98999999");
        // Seven news items of type 0; the home page lists the six highest ids, Latest 7 down to 2.
        for (int i = 1; i <= 7; i++) News(98000000 + i, $"M5 Latest {i}", 0);

        var p = new Browser().Get("/mindex.aspx");
        Assert.Equal("M5 About us", p.Text("h2"));
        Assert.Contains("<p>Since 1958</p>", p.Html);
        Assert.Equal(Enumerable.Range(2, 6).Reverse().Select(i => $"M5 Latest {i}"), p.Doc.QuerySelectorAll("li a").Select(a => a.TextContent));
        // The footer shows a year range from four years before to four years after the current
        // year.
        Assert.Contains($"{DateTime.Now.Year - 4}-{DateTime.Now.Year + 4}", p.Text(".footer"));
    }

    [Fact]
    public void MobileFeedback_WrongCodeIsRefused_TheCodeInThePictureSavesTheMessageOnce()
    {
        // The type parameter changes the form: type 2 shows the route heading, and no type shows
        // the suggestion field.
        Db.Exec(Db.Site, "delete from message where username like 'M5 %'");
        var b = new Browser();
        Assert.Contains("路线推荐", b.Get("/mmessage.aspx?type=2").Html);
        var form = b.Get("/mmessage.aspx");
        Assert.Contains("建议内容", form.Html);
        Assert.Equal("checkcode.aspx", form.Doc.QuerySelector("img[alt=验证码]").GetAttribute("src"));
        // Captcha.Read fetches and reads the picture's four digits or capital letters. The code
        // does not travel in a CheckCode cookie.
        string code = Captcha.Read(b);
        Assert.Matches("^[0-9A-Z]{4}$", code);
        Assert.Null(b.Cookie("CheckCode"));

        // F builds the field dictionary from name and value pairs. The ImageButton1 coordinates
        // make the post count as a press of the image button.
        var fields = F("TBcompany", "M5 Co", "TBusername", "M5 Mobile", "TBmobile", "555", "TBemail", "m5@example.com",
            "TBcontent", "More buses", "TBsafecode", "x" + code, "ImageButton1.x", "3", "ImageButton1.y", "4");
        Assert.Contains("验证码输入错误", b.Submit(form, fields).Html);
        Assert.Equal(0L, Db.Scalar(Db.Site, "select count(*) from message where username='M5 Mobile'"));

        // The check ignores case, so the lower-case code is accepted.
        fields["TBsafecode"] = code.ToLower();
        Assert.Contains("感谢您的建议", b.Submit(form, fields).Html);
        Assert.Equal(1L, Db.Scalar(Db.Site, "select count(*) from message where username='M5 Mobile' and company='M5 Co' and mobile='555' and email='m5@example.com' and mcontent='More buses'"));
        // the code is used up: the same form sent again is refused
        Assert.Contains("验证码输入错误", b.Submit(form, fields).Html);
        Assert.Equal(1L, Db.Scalar(Db.Site, "select count(*) from message where username='M5 Mobile'"));
    }

    [Fact]
    public void FeedbackForm_ListsNewsAndArticles_WrongCodeIsRefused_TheCodeInThePictureSavesTheMessageOnce()
    {
        Db.Exec(Db.Site, "delete from message where username like 'M5 %'");
        Db.Exec(Db.Site, "delete from active where id=950401");
        Db.Exec(Db.Site, "insert into active (id, title, type, OrderID) values (950401, 'M5 Left article', 1, -1)");
        Db.Exec(Db.Site, "delete from news where id=98000101");
        Db.Exec(Db.Site, "insert into news (id, title, parent_id, addtime) values (98000101, 'M5 Desk news', 12, '2026-05-05')");
        var b = new Browser();

        var form = b.Get("/message.aspx");
        // The news link uses the rewritten newsview{parent_id}_{id}.html form.
        Assert.Contains("<a href=\"newsview12_98000101.html\">M5 Desk news</a> <span>2026-05-05</span>", form.Html);
        // The reset button clears the form in the browser and never posts.
        Assert.Equal("this.form.reset();return false;", form.Doc.QuerySelector("#ImageButton2").GetAttribute("onclick"));
        // The article with OrderID -1 is the first link in the left list.
        Assert.Equal("mabout.aspx?id=950401", form.Doc.QuerySelector("ul.left a").GetAttribute("href"));
        string code = Captcha.Read(b);

        // A five-letter code can never match the four-character one.
        var fields = F("TBcompany", "M5 Desk Co", "TBusername", "M5 Desk", "TBcontent", "Cleaner stops", "TBsafecode", "ZZZZZ",
            "ImageButton1.x", "1", "ImageButton1.y", "1");
        Assert.Contains("验证码输入错误", b.Submit(form, fields).Html);
        Assert.Equal(0L, Db.Scalar(Db.Site, "select count(*) from message where username='M5 Desk'"));

        fields["TBsafecode"] = code;
        Assert.Contains("感谢您的留言", b.Submit(form, fields).Html);
        Assert.Equal(1L, Db.Scalar(Db.Site, "select count(*) from message where username='M5 Desk' and company='M5 Desk Co' and mcontent='Cleaner stops'"));
        Assert.Contains("验证码输入错误", b.Submit(form, fields).Html);
        Assert.Equal(1L, Db.Scalar(Db.Site, "select count(*) from message where username='M5 Desk'"));
    }

    [Fact]
    public void FeedbackSearch_GoesToTheResultsPage_ListingNewsAndProductsWhoseTitleHoldsTheKeyword()
    {
        Db.Exec(Db.Site, "delete from news where id in (98000201, 98000202)");
        Db.Exec(Db.Site, "insert into news (id, title, parent_id) values (98000201, 'M5 Night 夜班车 line', 12), (98000202, 'M5 Day line', 12)");
        Db.Exec(Db.Site, "delete from product where id=950201");
        Db.Exec(Db.Site, "insert into product (id, title, parent_id) values (950201, 'M5 夜班车 coach', 3)");
        var b = new Browser();

        // The search box on the feedback form posts the keyword and lands on Search.aspx with the
        // keyword percent-encoded as UTF-8. Only news and products whose title holds it are
        // listed.
        var results = b.Submit(b.Get("/message.aspx"), F("key", "夜班车", "searh_btn.x", "1", "searh_btn.y", "1"));
        Assert.Equal(HttpStatusCode.OK, results.Status);
        // The comparison ignores case because the hex digits of the percent-encoding may come in
        // either case.
        Assert.EndsWith("/Search.aspx?txt=%e5%a4%9c%e7%8f%ad%e8%bd%a6", results.Url.AbsoluteUri, StringComparison.OrdinalIgnoreCase);
        var links = results.Doc.QuerySelectorAll("a").Select(a => a.GetAttribute("href")).ToList();
        Assert.Contains("newsview12_98000201.html", links);
        Assert.Contains("productview3_950201.html", links);
        Assert.DoesNotContain("newsview12_98000202.html", links);
    }

    [Fact]
    public void HeaderAndFooter_OnTheFeedbackForm_ShowMenusKeywordLinksCategoriesAndYears()
    {
        // The header must list menu articles of types 1 and 2, plus the case type with p_value 49
        // but not the one with 50.
        Db.Exec(Db.Site, "delete from active where id in (950501, 950502)");
        Db.Exec(Db.Site, "insert into active (id, title, type) values (950501, 'M5 Menu one', 1), (950502, 'M5 Menu two', 2)");
        Db.Exec(Db.Site, "delete from CaseType where id in (950511, 950512)");
        Db.Exec(Db.Site, "insert into CaseType (id, title, parent_id, p_value) values (950511, 'M5 Case shown', 0, 49), (950512, 'M5 Case hidden', 0, 50)");
        // Every product type with an id up to 6 is replaced, so the footer's first five categories
        // are known. The keywords are split on the full-width comma, and the footer links only the
        // second through the fourth, each to index.aspx?txt=.
        Db.Exec(Db.Site, "delete from ProductType where id <= 6");
        for (int i = 1; i <= 6; i++) Db.Exec(Db.Site, "insert into ProductType (id, title, parent_id) values (@p0, @p1, 0)", i, $"M5 Category {i}");
        Db.Exec(Db.Site, "update basicinfo set keywords=@p0 where id=1", "K5一，K5二，K5三，K5四，K5五");

        var p = new Browser().Get("/message.aspx");
        var top = p.Doc.QuerySelector("div.top");
        Assert.Contains("M5 Menu one", top.TextContent);
        Assert.Contains("M5 Menu two", top.TextContent);
        Assert.Contains("M5 Case shown", top.TextContent);
        Assert.DoesNotContain("M5 Case hidden", top.TextContent);

        var footer = p.Doc.QuerySelector("div.footer");
        Assert.Equal(Enumerable.Range(1, 5).Select(i => $"M5 Category {i}"), footer.QuerySelectorAll("li").Select(li => li.TextContent));
        Assert.Equal(new[] { "K5二", "K5三", "K5四" }, footer.QuerySelectorAll("a").Select(a => a.TextContent));
        Assert.Equal("index.aspx?txt=K5二", footer.QuerySelector("a").GetAttribute("href"));
        Assert.Contains($"{DateTime.Now.Year - 4}-{DateTime.Now.Year + 4}", footer.TextContent);
    }

    [Fact]
    public void ControlLibrary_ShowsEachControlsRows_AndHighlightsTheCurrentOne()
    {
        // Four coaches in one category; products of types 1, 6 and 8 fill the sms, net and planar
        // lists. Each of the three type tables gets rows A and B.
        Db.Exec(Db.Site, "delete from ProductType where id=950601");
        Db.Exec(Db.Site, "insert into ProductType (id, title, parent_id) values (950601, 'M5 Coaches', 0)");
        Db.Exec(Db.Site, "delete from product where id between 950601 and 950699");
        for (int i = 1; i <= 4; i++) Db.Exec(Db.Site, "insert into product (id, title, type) values (@p0, @p1, 950601)", 950600 + i, $"M5 Coach {i}");
        foreach (var (id, type) in new[] { (950611, 1), (950612, 1), (950661, 6), (950681, 8) })
            Db.Exec(Db.Site, "insert into product (id, title, type) values (@p0, @p1, @p2)", id, $"M5 Product {id}", type);
        foreach (var table in new[] { "downtype", "CaseType", "newstype" })
        {
            Db.Exec(Db.Site, $"delete from {table} where id in (950621, 950622)");
            Db.Exec(Db.Site, $"insert into {table} (id, title, parent_id) values (950621, 'M5 {table} A', 0), (950622, 'M5 {table} B', 0)");
        }

        // The id picks product 950612 as current, and type picks the B rows of each type table.
        var p = new Browser().Get("/controls.aspx?id=950612&type=950622");
        // 004: both outer repeaters list the category with its three lowest products (the second through its own connection)
        var left = p.Doc.QuerySelector("#left");
        Assert.Equal(2, left.QuerySelectorAll("h3").Count(h => h.TextContent == "M5 Coaches"));
        var coaches = left.QuerySelectorAll("a").Select(a => a.TextContent).Where(t => t.StartsWith("M5 Coach ")).ToList();
        Assert.Equal(new[] { "M5 Coach 1", "M5 Coach 2", "M5 Coach 3", "M5 Coach 1", "M5 Coach 2", "M5 Coach 3" }, coaches);

        Assert.Equal("M5 Product 950612", p.Text("#sms_left li.hover"));
        Assert.Contains("M5 Product 950611", p.Text("#sms_left"));
        Assert.Contains("M5 Product 950661", p.Text("#net_left"));
        Assert.Contains("M5 Product 950681", p.Text("#planar_left"));
        // The current product is type 1, so nothing is highlighted in the net and planar lists.
        Assert.Null(p.Doc.QuerySelector("#net_left li.hover, #planar_left li.hover"));
        Assert.Equal("M5 downtype B", p.Text("#down_left li.hover"));
        Assert.Equal("M5 CaseType B", p.Text("#case_left li.hover"));
        Assert.Equal("M5 newstype B", p.Text("#news_left li.hover"));
        Assert.Contains("M5 newstype A", p.Text("#news_left"));
        // With no session, the login box shows the sign-in label.
        Assert.Equal("登录", p.Text("#toplogin"));
        Assert.NotNull(p.Doc.QuerySelector("#headbar .headbar"));
        Assert.NotNull(p.Doc.QuerySelector("#weather .weather"));
    }
}
