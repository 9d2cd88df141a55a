/*
 * Drives the site's template engine end to end through a Browser against the site database. Each
 * test first calls Seed to reset a fixed block of menu, news, product and link rows, then requests
 * a page and checks its HTML, title, meta tags and link targets. The seeded ids sit in reserved
 * ranges that Seed clears before inserting, so the tests can run repeatedly and in any order.
 * Tests that write temporary files under the folder found by Root delete them in finally blocks.
 * The last test runs the news import example as a child process and checks the rows and output it
 * leaves.
 */
using System.Diagnostics;
using System.Net;
using System.Runtime.CompilerServices;
using Xunit;

namespace Tests;

/// <summary>The template engine (GetHtml) behind index.aspx, news.aspx and the .html addresses; the news import.</summary>
public class TemplateTests
{
    // Columns 4001..4004 are the pids the templates in site/template name.
    static void Seed()
    {
        // Each delete matches by id range and, where present, by parent column, so rows from
        // earlier runs are gone before the fixed ids are inserted again; without this the inserts
        // would meet rows that already have the same ids.
        Db.Exec(Db.Site, "delete from webmenu where id between 4001 and 4099");
        Db.Exec(Db.Site, "delete from news where id between 940001 and 940099 or parent_id=4001");
        Db.Exec(Db.Site, "delete from product where id between 940101 and 940199 or parent_id=4002");
        Db.Exec(Db.Site, "delete from send where id between 940201 and 940299");
        // Column 4004 has show=0 so the menu checks can prove hidden columns are left out; 4001's
        // otherpage nlist and 4002's otherview productview shape the link names the pages
        // generate.
        Db.Exec(Db.Site, @"insert into webmenu (id, title, parent_id, type, show, p_value, otherpage, otherview, content) values
            (4001, 'Company news', 0, 'news', 1, 1, 'nlist', '', ''), (4011, 'Notices', 4001, 'news', 1, 1, '', '', ''),
            (4002, 'Our buses', 0, 'product', 1, 2, '', 'productview', ''), (4003, 'About us', 0, 'about', 1, 3, '', '', ''),
            (4013, 'History', 4003, 'about', 1, 1, '', '', '<p>Founded in 1958 with <b>three</b> buses.</p>'),
            (4004, 'Hidden column', 0, 'news', 0, 4, '', '', '')");
        // The three news items have rising addtime, so a newest-first list starts with 940003;
        // that item's title is longer than 16 characters so title cutting can be checked.
        Db.Exec(Db.Site, @"insert into news (id, title, parent_id, type, info, content, images, addtime) values
            (940001, 'Timetable change', 4001, 0, 'Desk', '<p>New times from June</p>', 'UpImg/t.jpg', '2026-03-01 08:00:00'),
            (940002, 'Route 12 detour', 4001, 0, '', '<p>Detour</p>', '', '2026-03-02 08:00:00'),
            (940003, 'Night buses on all lines', 4001, 0, '', '<p>Night</p>', '', '2026-03-03 08:00:00')");
        // With two products per home-page slot and per list page, 940101 is the one pushed onto
        // page 2.
        Db.Exec(Db.Site, @"insert into product (id, title, parent_id, type, images, info, content) values
            (940101, 'Coach A', 4002, 0, 'UpImg/a.jpg', 'Seats 50', '<p>Coach A text</p>'),
            (940102, 'Coach B', 4002, 0, 'UpImg/b.jpg', '', ''), (940103, 'Coach C', 4002, 0, 'UpImg/c.jpg', '', '')");
        Db.Exec(Db.Site, "insert into send (id, username, moneys) values (940201, 'Transport office', 'www.transport.example'), (940202, 'Bus club', 'http://club.example')");
    }

    /// <summary>
    /// Returns null when nothing matches, so a missing link fails an Assert.Equal instead of
    /// throwing.
    /// </summary>
    static string A(WebPage p, string selector) => p.Doc.QuerySelector(selector)?.GetAttribute("href");

    [Fact]
    public void HomePageFillsEveryTagFromTheData()
    {
        Seed();
        // A localhost Browser is used because LicenceCheck shows the licence check is skipped
        // there, so the page is not altered by it.
        var p = new Browser("localhost").Get("/index.aspx");

        // the about column's title, then the basic settings
        Assert.Equal("History," + Db.Scalar(Db.Site, "select title from basicinfo where id=1"), p.Doc.Title);
        // StartsWith is used because the meta content may carry more text after the column title
        // and settings value.
        Assert.StartsWith("History," + Db.Scalar(Db.Site, "select keywords from basicinfo where id=1"), p.Doc.QuerySelector("meta[name=keywords]").GetAttribute("content"));
        Assert.StartsWith("History," + Db.Scalar(Db.Site, "select discription from basicinfo where id=1"), p.Doc.QuerySelector("meta[name=description]").GetAttribute("content"));
        // top menu from the include: otherpage links, children nested, hidden column left out
        Assert.Equal("news_nlist4001.html", A(p, "#top4001 > a"));
        Assert.Equal("news_nlist4011.html", A(p, "#top4001 #top4011 > a"));
        Assert.Equal("product4002.html", A(p, "#top4002 > a"));
        Assert.Equal("about4013.html", A(p, "#top4003 #top4013 > a"));
        Assert.Null(p.Doc.QuerySelector("#top4004"));
        // the two newest news (num=2), long titles cut to 16 characters
        Assert.Contains("<a href=\"newsview4001_940003.html\">Night buses on a...</a> 2026-03-03", p.Html);
        Assert.Contains("<a href=\"newsview4001_940002.html\">Route 12 detour</a>", p.Html);
        Assert.DoesNotContain("Timetable change", p.Html);
        // the two newest products, with the column's otherview in their links
        Assert.Contains("<a href=\"productview_productview4002_940103.html\"><img src=\"admin/UpImg/c.jpg\" alt=\"Coach C\">Coach C</a>", p.Html);
        Assert.Contains("Coach B", p.Html);
        Assert.DoesNotContain("Coach A", p.Html);
        // the first child's about text, tags removed, cut to length 20
        Assert.Contains("<p>Founded in 1958 with...</p>", p.Html);
        Assert.Contains("<a href=\"http://www.transport.example\">Transport office</a>", p.Html);
        Assert.Contains("<a href=\"http://club.example\">Bus club</a>", p.Html);
        // No include tag and no unfilled brace placeholder may remain in the rendered output.
        Assert.DoesNotContain("<include", p.Html);
        Assert.DoesNotContain("{", p.Html);

        // a footer keyword link, percent-encoded by the browser, gives the same page
        var keyword = new Browser("localhost").Get("/index.aspx?txt=" + Uri.EscapeDataString("公交线路"));
        Assert.Equal(HttpStatusCode.OK, keyword.Status);
        Assert.Contains("Route 12 detour", keyword.Html);

        // reached by the site's public name, the page still takes its template from the site itself
        var named = new Browser("www.citybus.example").Get("/index.aspx");
        Assert.Equal(HttpStatusCode.OK, named.Status);
        Assert.Contains("Route 12 detour", named.Html);
    }

    [Fact]
    public void NewsListPagesAndDetail_AndOddSidFallsBackToNlist()
    {
        Seed();
        var b = new Browser("localhost");
        var list = b.Get("/news_nlist4001.html");  // nlist.html: left menu of the column's children, pager
        Assert.Equal("news4011.html", A(list, "#left4011 > a"));
        // Three news items at two per page give two pages, each named from the news prefix, the
        // column id and the page number.
        Assert.Equal(new[] { "news4001_1.html", "news4001_2.html" }, list.Doc.QuerySelectorAll("#page1, #page2").Select(a => a.GetAttribute("href")));

        // The test follows the href the pager printed, so the link text itself is proven to
        // resolve.
        var page2 = b.Get(A(list, "#page2"));      // news.html
        Assert.Equal("Company news", page2.Text("h1"));
        // The template marks the current page and the current top column with CSS rules built from
        // their element ids.
        Assert.Contains("#page2 { font-weight: bold }", page2.Html);
        Assert.Contains("#top4001 { font-weight: bold }", page2.Html);
        Assert.Contains("<img src=\"admin/UpImg/t.jpg\" alt=\"\"><a href=\"newsview4001_940001.html\">Timetable change</a> 2026-03-01<br>New times from June", page2.Html);
        Assert.DoesNotContain("Night buses", page2.Html);
        Assert.DoesNotContain("Route 12 detour", page2.Html);  // the last page holds only what page 1 left

        var detail = b.Get("/newsview4001_940001.html");
        Assert.Contains("<h1>Timetable change</h1><img src=\"admin/UpImg/t.jpg\" alt=\"\"><p>Desk</p><p>New times from June</p>", detail.Html);
        // The title starts with an empty part before the first comma, then the item title and the
        // column title run together.
        Assert.StartsWith(",Timetable changeCompany news,", detail.Doc.Title);
        // the picture address the page prints reaches the uploaded file
        string upload = Path.Combine(Root(), "site/admin/UpImg/t.jpg");
        // A small file is written at the uploaded path so the request has something to serve;
        // finally removes it even when the assert fails.
        File.WriteAllBytes(upload, new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
        try { Assert.Equal(HttpStatusCode.OK, b.Get(detail.Doc.QuerySelector("h1 + img").GetAttribute("src")).Status); }
        finally { File.Delete(upload); }

        // An sid with a path part is not used as a template name; the page falls back to nlist, so
        // the left menu and the newest news still appear.
        var odd = b.Get("/news.aspx?sid=../x");
        Assert.Equal("news4011.html", A(odd, "#left4011 > a"));
        Assert.Contains("newsview4001_940003.html", odd.Html);
    }

    [Fact]
    public void ProductListPagesAndDetail_AboutPageShowsWholeText()
    {
        Seed();
        var b = new Browser("localhost");
        var list = b.Get("/product4002.html");
        Assert.Equal("Our buses", list.Text("h1"));
        Assert.Contains("共2页 <a id=\"{id}\" href=\"product4002_1.html\">首页</a>  <a id=\"page1\"", list.Html);

        // Page 2 holds only Coach A, the oldest of the three; previous points to page 1, and next
        // stays on page 2 because it is the last page.
        var page2 = b.Get("/product4002_2.html");
        Assert.Contains("Coach A", page2.Html);
        Assert.DoesNotContain("Coach C", page2.Html);
        Assert.DoesNotContain("Coach B", page2.Html);
        Assert.Contains("href=\"product4002_1.html\">上一页</a>", page2.Html);
        Assert.Contains("href=\"product4002_2.html\">下一页</a>", page2.Html);

        // an empty column's pager counts 0 pages, and its 尾页 link to page 0 shows the empty list
        Db.Exec(Db.Site, "insert into webmenu (id, title, parent_id, type, show, p_value, otherpage, otherview, content) values (4005, 'Empty column', 0, 'product', 1, 5, '', 'productview', '')");
        // First takes the first anchor whose text is 尾页 and throws if the pager prints none.
        var last = b.Get("/product4005_1.html").Doc.QuerySelectorAll("a").First(a => a.TextContent == "尾页").GetAttribute("href");
        Assert.Equal("product4005_0.html", last);
        Assert.Equal(HttpStatusCode.OK, b.Get("/" + last).Status);

        var detail = b.Get("/productview_productview4002_940101.html");
        Assert.Contains("<h1>Coach A</h1><img src=\"admin/UpImg/a.jpg\" alt=\"\"><p>Seats 50</p><p>Coach A text</p>", detail.Html);

        // Column 4003 has empty content, so the text shown is its child 4013's, in full and with
        // its tags kept, unlike the home page excerpt.
        var about = b.Get("/about4003.html");
        Assert.Equal("About us", about.Text("h1"));
        Assert.Contains("<p>Founded in 1958 with <b>three</b> buses.</p>", about.Html);
    }

    [Fact]
    public void TemplateWithARepeatedPictureAndANewsListWithoutNum()
    {
        Seed();
        // A temporary template named t6repeat is selected through sid; the same img tag appears
        // twice to check that every copy is rewritten, not only the first.
        string file = Path.Combine(Root(), "site/template/t6repeat.html");
        File.WriteAllText(file, "<!DOCTYPE html>\n<html>\n<head><title></title></head>\n<body>\n<img src=\"logo.gif\"><p>Buses</p><img src=\"logo.gif\">\n" +
            "<newslist pid=\"4001\"><p>{title}</p></newslist>\n<p><pagelist><a href=\"{url}\">{page}</a></pagelist></p>\n</body>\n</html>\n");
        try
        {
            // The newslist tag here has no num attribute, and the page must still render.
            var p = new Browser("localhost").Get("/news.aspx?sid=t6repeat&pid=4001");
            Assert.Equal(HttpStatusCode.OK, p.Status);
            // Relative picture addresses in a template gain the template/ prefix.
            Assert.Equal(new[] { "template/logo.gif", "template/logo.gif" }, p.Doc.QuerySelectorAll("img").Select(i => i.GetAttribute("src")));
        }
        finally { File.Delete(file); }
    }

    [Fact]
    public void LicenceCheck_RefusedFromTheSecondRequestOnAHostThatIsNotLocal_SkippedOnLocalhost()
    {
        Seed();
        // A Browser with no host reaches the site by address, which counts as not local.
        var remote = new Browser();
        Assert.DoesNotContain("未授权使用", remote.Get("/index.aspx").Html);
        Assert.Equal("grate=no", remote.Cookie("copyright"));
        Assert.Contains("网址:127.0.0.1未授权使用！</div>", remote.Get("/about4003.html").Html);

        var local = new Browser("localhost");
        local.Get("/index.aspx");
        // On localhost no cookie is set, and repeated requests are not refused.
        Assert.Null(local.Cookie("copyright"));
        Assert.DoesNotContain("未授权使用", local.Get("/index.aspx").Html);
    }

    /// <summary>
    /// CallerFilePath supplies this source file's own path, so its parent's parent is the
    /// repository root whatever the working directory is.
    /// </summary>
    static string Root([CallerFilePath] string file = "") => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), ".."));

    [Fact]
    public void NewsImportExampleAddsEachSiteTitleOnce_GetNewsListsNewestFirst()
    {
        // The example's earlier rows are removed first, so the count check shows that the import
        // adds each site title exactly once.
        Db.Exec(Db.Site, "delete from news where sitetitle like 'import-example-%'");
        // ReadToEnd runs before WaitForExit so the child cannot block on a full stdout pipe while
        // the test waits for it to exit.
        var run = Process.Start(new ProcessStartInfo("bash", Path.Combine(Root(), "examples/NewsImport/run.sh")) { RedirectStandardOutput = true });
        string output = run.StandardOutput.ReadToEnd();
        run.WaitForExit();

        Assert.Equal(0, run.ExitCode);
        Assert.Equal(1L, Db.Scalar(Db.Site, "select count(*) from news where sitetitle='import-example-2'"));
        Assert.Equal("2026-01-06 09:00:00", Db.Scalar(Db.Site, "select addtime from news where sitetitle='import-example-2'"));
        // Output lines are tab-separated with the time before the title; the newer item must
        // appear earlier than the older one.
        int newer = output.IndexOf("\t2026-01-06 09:00:00\tNew coach station"), older = output.IndexOf("\t2026-01-05 09:00:00\tNight buses start");
        Assert.True(newer >= 0 && older > newer, output);
    }
}
