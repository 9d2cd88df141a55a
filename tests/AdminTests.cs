/*
 * Drives the site's back office through a Browser and checks the outcome both in the returned HTML
 * and, through Db, in the site's tables. Each test first deletes rows carrying its own title
 * prefix or id range and then inserts its fixtures straight into the tables, so reruns start from
 * the same state. SignIn must come before any admin page, because it plants a known account and
 * returns the browser that logged in with it. Grid paging, editing and deleting go through Click,
 * which replays a __doPostBack link on a page already fetched, and uploads go through Upload.
 */
using static Tests.Browser;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests;

/// <summary>The back office in site/admin, signed in with an account the test puts in the admin table.</summary>
public class AdminTests
{
    /// <summary>
    /// The account is deleted and reinserted so the password is always pw6, whatever an earlier run
    /// left behind. The login form is posted with Button1 set, so the server sees that button
    /// pressed. Callers then reuse the returned browser as the signed-in session.
    /// </summary>
    static Browser SignIn(string host = null)
    {
        Db.Exec(Db.Site, "delete from admin where username='tester6'");
        Db.Exec(Db.Site, "insert into admin (username, password) values ('tester6', 'pw6')");
        var b = new Browser(host);
        b.Submit(b.Get("/admin/login.aspx"), F("username", "tester6", "password", "pw6", "Button1", "登录"));
        return b;
    }

    /// <summary>
    /// The row gets show=1 and its id comes back through returning id. Parent 0 makes a top-level
    /// column, which is the parent_id that the tree test checks for its top column.
    /// </summary>
    static int Menu(string title, int parent, string type, int pValue = 0) => Convert.ToInt32(Db.Scalar(Db.Site,
        "insert into webmenu (title, parent_id, type, show, p_value) values (@p0, @p1, @p2, 1, @p3) returning id", title, parent, type, pValue));

    /// <summary>
    /// The table name is pasted into the SQL, so only literal table names are passed. Each test's
    /// title prefix keeps the title to a single row.
    /// </summary>
    static int Id(string table, string title) => Convert.ToInt32(Db.Scalar(Db.Site, $"select id from {table} where title=@p0", title));

    /// <summary>Clicks the __doPostBack link <paramref name="text"/>, in the table row holding <paramref name="rowText"/> if given.</summary>
    static WebPage Click(Browser b, WebPage page, string rowText, string text)
    {
        // With rowText null the whole document is searched. Otherwise the first tr whose text
        // holds rowText is used, and First throws if there is none, which fails the test.
        var scope = rowText == null ? page.Doc.DocumentElement : page.Doc.QuerySelectorAll("tr").First(r => r.TextContent.Contains(rowText));
        // For an href of javascript:__doPostBack('GridView1','Page$2'), group 1 is GridView1 and
        // group 2 is Page$2, and these become the event target and argument of the postback.
        var m = Regex.Match(scope.QuerySelectorAll("a").First(x => x.TextContent.Trim() == text).GetAttribute("href"), @"__doPostBack\('([^']+)','([^']*)'");
        return b.PostBack(page, m.Groups[1].Value, m.Groups[2].Value);
    }

    [Fact]
    public void SignInWithTheAccountInTheTable_WrongPasswordAndVisitorRefused()
    {
        var visitor = new Browser().Get("/admin/webmenu.aspx");
        Assert.EndsWith("/admin/login.aspx", visitor.Url.AbsolutePath);

        // This call only plants the account and its browser is dropped. A fresh browser then tries
        // the wrong password.
        SignIn();
        var b = new Browser();
        var wrong = b.Submit(b.Get("/admin/login.aspx"), F("username", "tester6", "password", "nope", "Button1", "登录"));
        Assert.Contains("用户名或密码错误", wrong.Html);
        // A failed login must not leave a session, so the index page still sends the browser to
        // the login page.
        Assert.EndsWith("/admin/login.aspx", b.Get("/admin/index.aspx").Url.AbsolutePath);

        // The retry is posted from the error page, so it carries that page's form state.
        var home = b.Submit(wrong, F("username", "tester6", "password", "pw6", "Button1", "登录"));
        Assert.EndsWith("/admin/index.aspx", home.Url.AbsolutePath);
        Assert.Contains("webmenu.aspx", home.Html);
    }

    [Fact]
    public void ColumnTree_AddTopAndSub_EditWithOtherPage_Delete()
    {
        Db.Exec(Db.Site, "delete from webmenu where title like 'A6 %'");
        var b = SignIn();

        // Button5 on the tree page adds a top-level column, and p_value is sent alongside the
        // title and type.
        var added = b.Submit(b.Get("/admin/webmenu.aspx"), F("TextBox1", "A6 Top", "rbMenuType", "news", "p_value", "3", "Button5", "添加"));
        Assert.Contains("添加成功", added.Html);
        int top = Id("webmenu", "A6 Top");
        Assert.Equal("news", Db.Scalar(Db.Site, "select type from webmenu where id=@p0 and parent_id=0", top));
        Assert.Contains("A6 Top", b.Get("/admin/left.aspx").Html);

        // Opening the page with ?id=<top> gives the subcolumn form with the parent already chosen
        // in #drop.
        var subForm = b.Get("/admin/webmenu.aspx?id=" + top);
        Assert.Equal(top.ToString(), subForm.Doc.QuerySelector("#drop option[selected]").GetAttribute("value"));
        Assert.Contains("添加成功", b.Submit(subForm, F("title", "A6 Sub", "rbType", "product", "rblShow", "0", "p_values", "2", "Button1", "添加")).Html);
        int sub = Id("webmenu", "A6 Sub");
        Assert.Equal(top, Convert.ToInt32(Db.Scalar(Db.Site, "select parent_id from webmenu where id=@p0 and show=0 and type='product'", sub)));
        var tree = b.Get("/admin/webmenu.aspx");
        Assert.Contains("A6 Sub", tree.Doc.QuerySelectorAll("li").First(li => li.TextContent.StartsWith("A6 Top")).TextContent);
        // The tree draws each subcolumn after its parent as ├ plus the title, with <br /> between
        // entries.
        Assert.Contains("A6 Top<br />├A6 Sub<br />", tree.Html);

        // Opening with ?ids=<id>&parent=<id> gives the edit form. #otherpages is absent until a
        // postback from cbOther arrives with the box ticked.
        var edit = b.Get($"/admin/webmenu.aspx?ids={sub}&parent={top}");
        Assert.Equal("A6 Sub", edit.Doc.QuerySelector("#title").GetAttribute("value"));
        Assert.Null(edit.Doc.QuerySelector("#otherpages"));
        var other = b.PostBack(edit, "cbOther", "", F("cbOther", "on"));
        Assert.NotNull(other.Doc.QuerySelector("#otherpages"));
        Assert.Contains("修改成功", b.Submit(other, F("title", "A6 Sub2", "otherpages", "list2", "otherview", "view2", "Button2", "修改")).Html);
        Assert.Equal(1L, Db.Scalar(Db.Site, "select count(*) from webmenu where id=@p0 and title='A6 Sub2' and parent_id=@p1 and otherpage='list2' and otherview='view2'", sub, top));
        Assert.Equal("list2", b.Get($"/admin/webmenu.aspx?ids={sub}&parent={top}").Doc.QuerySelector("#otherpages").GetAttribute("value"));

        // A plain GET with ?type=<id> deletes that column.
        b.Get("/admin/webmenu.aspx?type=" + sub);
        Assert.Equal(0L, Db.Scalar(Db.Site, "select count(*) from webmenu where id=@p0", sub));
    }

    [Fact]
    public void CodeSnippetFollowsTheColumnType()
    {
        Db.Exec(Db.Site, "delete from webmenu where title like 'C6 %'");
        var b = SignIn();
        // Each column type gets its own snippet on menucode.aspx, shown HTML-escaped and carrying
        // the column id. The product snippet also carries num="9".
        int news = Menu("C6 News", 0, "news"), product = Menu("C6 Product", 0, "product"), about = Menu("C6 About", 0, "about");
        Assert.Contains($"&lt;newslist pid=\"{news}\"", b.Get("/admin/menucode.aspx?id=" + news).Html);
        Assert.Contains($"&lt;productlist num=\"9\" pid=\"{product}\"", b.Get("/admin/menucode.aspx?id=" + product).Html);
        Assert.Contains($"&lt;aboutcontent pid=\"{about}\"", b.Get("/admin/menucode.aspx?id=" + about).Html);
    }

    [Fact]
    public void ColumnListByParent_TwoPages_EditLink_Delete()
    {
        Db.Exec(Db.Site, "delete from webmenu where title like 'L6 %'");
        var b = SignIn();
        int parent = Menu("L6 Parent", 0, "news");
        // There are twelve children with p_value 1 to 12. At ten rows a page, children 01 to 10
        // fill page 1 and 11 and 12 go to page 2.
        for (int i = 1; i <= 12; i++) Menu($"L6 Child {i:00}", parent, "news", i);

        var page1 = b.Get("/admin/showcar.aspx?pid=" + parent);
        Assert.Contains("L6 Child 10", page1.Html);
        Assert.DoesNotContain("L6 Child 11", page1.Html);
        var page2 = Click(b, page1, null, "2");
        Assert.Contains("L6 Child 12", page2.Html);
        Assert.DoesNotContain("L6 Child 01", page2.Html);

        var editing = Click(b, page1, "L6 Child 03", "编辑");
        Assert.Contains($"webmenu.aspx?ids={Id("webmenu", "L6 Child 03")}&parent={parent}", editing.Doc.QuerySelector("tr a[href^='webmenu']").GetAttribute("href"));

        // After 02 is deleted, eleven rows remain, so 11 moves up onto page 1.
        var deleted = Click(b, page1, "L6 Child 02", "删除");
        Assert.Equal(0L, Db.Scalar(Db.Site, "select count(*) from webmenu where title='L6 Child 02'"));
        Assert.Contains("L6 Child 11", deleted.Html);

        // deleting the only row of the last page shows the page before it
        var last = Click(b, deleted, null, "2");
        Assert.Contains("L6 Child 12", last.Html);
        // Page 2 holds only 12 at this point. Once it is deleted, ten rows remain and the list
        // comes back with 11 on it.
        var emptied = Click(b, last, "L6 Child 12", "删除");
        Assert.Contains("L6 Child 11", emptied.Html);
    }

    /// <summary>
    /// The file goes to the FileUpload1 control, together with the UpImg button that starts the
    /// upload.
    /// </summary>
    static WebPage Upload(Browser b, WebPage form, string name, byte[] data) =>
        b.Submit(form, F("UpImg", "上传"), new Dictionary<string, (string, byte[])> { ["FileUpload1"] = (name, data) });

    /// <summary>
    /// This image is the upload the site accepts. Its byte length is later compared with what the
    /// site serves back.
    /// </summary>
    static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");

    [Fact]
    public void NewsAddAndEdit_UploadRefusesTextAndLargePictures()
    {
        Db.Exec(Db.Site, "delete from webmenu where title like 'N6 %'");
        Db.Exec(Db.Site, "delete from news where title like 'N6 %'");
        var b = SignIn();
        int top = Menu("N6 Top", 0, "news"), sub = Menu("N6 Sub", top, "news");

        var form = b.Get($"/admin/newsadd.aspx?pid={top}");
        Assert.Equal(top.ToString(), form.Doc.QuerySelector("#DropDownList1 option[selected]").GetAttribute("value"));
        // The .txt name is refused for its format. A .jpg of 600000 bytes is refused for passing
        // the 500K limit.
        Assert.Contains("支持格式", Upload(b, form, "a.txt", new byte[10]).Html);
        Assert.Contains("超过500K", Upload(b, form, "big.jpg", new byte[600000]).Html);
        var uploaded = Upload(b, form, "small.png", Png);
        string img = uploaded.Doc.QuerySelector("#txtProImg").GetAttribute("value");
        // The stored path is UpImg/, then 14 digits, then .png.
        Assert.Matches(@"^UpImg/\d{14}\.png$", img);
        // The file is fetched with a plain HttpClient rather than the signed-in browser, and only
        // its length is compared.
        Assert.Equal(Png.Length, new HttpClient().GetByteArrayAsync(Browser.Site + "/admin/" + img).Result.Length);

        // The form was opened with pid=<top> but posts DropDownList1=<sub>. The check below
        // expects type=sub and parent_id=top.
        var list = b.Submit(uploaded, F("DropDownList1", sub.ToString(), "Textbox1", "N6 Story", "content1", "<p>Route 7 opens</p>", "Button1", "添加"));
        int id = Id("news", "N6 Story");
        Assert.Contains($"newsadd.aspx?id={id}&amp;pid={top}\">N6 Story<", list.Html);
        Assert.Equal(1L, Db.Scalar(Db.Site, "select count(*) from news where id=@p0 and type=@p1 and parent_id=@p2 and images=@p3 and content='<p>Route 7 opens</p>'", id, sub, top, img));

        var edit = b.Get($"/admin/newsadd.aspx?id={id}&pid={top}");
        Assert.Equal(sub.ToString(), edit.Doc.QuerySelector("#DropDownList1 option[selected]").GetAttribute("value"));
        Assert.Equal("<p>Route 7 opens</p>", edit.Doc.QuerySelector("#content1").TextContent);
        Assert.Contains("N6 Story 2", b.Submit(edit, F("Textbox1", "N6 Story 2", "Button2", "修改")).Html);
        Assert.Equal(1L, Db.Scalar(Db.Site, "select count(*) from news where id=@p0 and title='N6 Story 2' and type=@p1 and images=@p2", id, sub, img));
    }

    [Fact]
    public void ProductAddAndEdit_KeepsTheRecommendBox()
    {
        Db.Exec(Db.Site, "delete from webmenu where title like 'P6 %'");
        Db.Exec(Db.Site, "delete from product where title like 'P6 %'");
        var b = SignIn();
        int top = Menu("P6 Top", 0, "product"), sub = Menu("P6 Sub", top, "product");

        var form = b.Get($"/admin/productadd.aspx?pid={top}");
        var uploaded = Upload(b, form, "bus.png", Png);
        string img = uploaded.Doc.QuerySelector("#txtProImg").GetAttribute("value");
        Assert.Matches(@"^UpImg/\d{14}\.png$", img);
        // Ticking CheckBox1 stores front=1.
        Assert.Contains("添加成功", b.Submit(uploaded, F("DropDownList1", sub.ToString(), "title", "P6 Coach", "info", "Forty seats", "content1", "<b>Coach</b>", "CheckBox1", "on", "Button1", "添加")).Html);
        int id = Id("product", "P6 Coach");
        Assert.Equal(1L, Db.Scalar(Db.Site, "select count(*) from product where id=@p0 and front=1 and type=@p1 and parent_id=@p2 and images=@p3 and info='Forty seats'", id, sub, top, img));

        var edit = b.Get($"/admin/productadd.aspx?id={id}&pid={top}");
        Assert.True(edit.Doc.QuerySelector("#CheckBox1").HasAttribute("checked"));
        Assert.Equal("P6 Coach", edit.Doc.QuerySelector("#title").GetAttribute("value"));
        // CheckBox1 is sent again on the edit, and the check expects front to stay 1.
        Assert.Contains("修改成功", b.Submit(edit, F("title", "P6 Coach 2", "CheckBox1", "on", "Button2", "修改")).Html);
        Assert.Equal(1L, Db.Scalar(Db.Site, "select count(*) from product where id=@p0 and front=1 and title='P6 Coach 2'", id));

        // an edit address whose id is not a number says so, and offers no save that would blank a product
        var bad = b.Get($"/admin/productadd.aspx?id={id}x&pid={top}");
        Assert.Contains("读取失败", bad.Html);
        Assert.Null(bad.Doc.QuerySelector("#Button2"));
    }

    [Fact]
    public void ProductList_Pages_SearchByKeywordAndColumnTree_Delete_Edit()
    {
        Db.Exec(Db.Site, "delete from webmenu where title like 'U6 %'");
        Db.Exec(Db.Site, "delete from product where title like 'U6 %'");
        var b = SignIn();
        // The tree is top → child → grand, with other under top. All products get parent_id=top,
        // and their type says which column they sit in.
        int top = Menu("U6 Top", 0, "product"), child = Menu("U6 Child", top, "product"), grand = Menu("U6 Grand", child, "product"), other = Menu("U6 Other", top, "product");
        for (int i = 1; i <= 11; i++)
            Db.Exec(Db.Site, "insert into product (title, number, type, parent_id, addtime) values (@p0, @p1, @p2, @p3, @p4)", $"U6 Bus {i:00}", "N" + i, other, top, new DateTime(2020, 1, i));
        Db.Exec(Db.Site, "insert into product (title, number, type, parent_id, addtime) values ('U6 Coach A', 'X1', @p0, @p1, '2019-01-01')", child, top);
        Db.Exec(Db.Site, "insert into product (title, number, type, parent_id, addtime) values ('U6 Coach B', 'X2', @p0, @p1, '2019-01-02')", grand, top);

        var page1 = b.Get($"/admin/productuse.aspx?pid={top}");
        Assert.Contains("U6 Bus 11", page1.Html);
        Assert.Contains("U6 Other", page1.Html);
        // The eleven buses, dated in 2020, are newer than both coaches, which are dated in 2019,
        // so ten buses fill page 1 and the coaches fall to page 2.
        Assert.DoesNotContain("U6 Coach", page1.Html);
        var page2 = Click(b, page1, null, "2");
        Assert.Contains("U6 Coach A", page2.Html);
        Assert.Contains("U6 Coach B", page2.Html);

        // rows saved the same day: page 2 goes on from page 1 (addtime, then id), with none of page 1's rows
        int day = Menu("U6 Day", 0, "product"), daySub = Menu("U6 Day Sub", day, "product");
        for (int i = 1; i <= 13; i++)
            Db.Exec(Db.Site, "insert into product (title, number, type, parent_id, addtime) values (@p0, 'D', @p1, @p2, '2021-05-05')", $"U6 Day {i:00}", i == 1 ? daySub : day, day);
        var dayPage1 = b.Get($"/admin/productuse.aspx?pid={day}");
        var dayPage2 = Click(b, dayPage1, null, "2");
        for (int i = 1; i <= 13; i++)
        {
            // Every addtime here is equal, so the later-inserted rows lead. Page 1 holds 13 down
            // to 04 and page 2 holds 03 to 01. Row 01 sits in the subcolumn yet is still listed
            // for pid=day.
            Assert.Equal(i > 3, dayPage1.Html.Contains($"U6 Day {i:00}<"));
            Assert.Equal(i <= 3, dayPage2.Html.Contains($"U6 Day {i:00}<"));
        }

        // The keyword matches titles without regard to case. Bus 01 to 09 contain "bus 0" and Bus
        // 10 does not.
        var byKeyword = b.Submit(page1, F("TextBox1", "bus 0", "Button1", "搜索"));
        Assert.Contains("U6 Bus 09", byKeyword.Html);
        Assert.DoesNotContain("U6 Bus 10", byKeyword.Html);
        // Paging a search result keeps the keyword, so page 2 still holds only buses.
        var searchPage2 = Click(b, b.Submit(page1, F("TextBox1", "bus", "Button1", "搜索")), null, "2");
        Assert.Contains("U6 Bus 11", searchPage2.Html);
        Assert.DoesNotContain("U6 Coach", searchPage2.Html);
        // Picking the child column also brings in the products of its grandchild column, which is
        // where Coach B sits.
        var byColumn = b.Submit(page1, F("DropDownList1", child.ToString(), "Button1", "搜索"));
        Assert.Contains("U6 Coach A", byColumn.Html);
        Assert.Contains("U6 Coach B", byColumn.Html);
        Assert.DoesNotContain("U6 Bus", byColumn.Html);
        // Column and keyword combine. The keyword "x2" matches Coach B's number X2, so the match
        // also covers the number and ignores case.
        var both = b.Submit(page1, F("DropDownList1", child.ToString(), "TextBox1", "x2", "Button1", "搜索"));
        Assert.Contains("U6 Coach B", both.Html);
        Assert.DoesNotContain("U6 Coach A", both.Html);

        // Click replays postbacks from page1, which was fetched before these changes.
        Click(b, page1, "U6 Bus 05", "删除");
        Assert.Equal(0L, Db.Scalar(Db.Site, "select count(*) from product where title='U6 Bus 05'"));
        var edit = Click(b, page1, "U6 Bus 07", "编辑");
        Assert.Equal("U6 Bus 07", edit.Doc.QuerySelector("#title").GetAttribute("value"));
    }

    [Fact]
    public void Feedback_Pages_Detail_Reviewed_Reply_Delete()
    {
        // The messages use fixed ids in this range so that cleanup can find them.
        Db.Exec(Db.Site, "delete from message where id between 960001 and 960012");
        var b = SignIn();
        for (int i = 1; i <= 12; i++)
            Db.Exec(Db.Site, "insert into message (id, username, company, mobile, email, mcontent, review, mreply) values (@p0, @p1, 'F6 Co', '555', 'f6@example.com', @p2, 0, '')", 960000 + i, $"F6 User {i:00}", $"Question {i}");

        // With twelve messages and the highest ids first, page 1 shows 12 down to 03 and page 2
        // shows 02 and 01.
        var page1 = b.Get("/admin/message.aspx");
        Assert.Contains("F6 User 03", page1.Html);
        Assert.DoesNotContain("F6 User 02", page1.Html);
        Assert.Contains("F6 User 01", Click(b, page1, null, "2").Html);

        // Opening with ?ids=<id> shows a single message in place of the grid.
        var detail = b.Get("/admin/message.aspx?ids=960005");
        Assert.Contains("F6 User 05", detail.Html);
        Assert.Contains("Question 5", detail.Html);
        Assert.Null(detail.Doc.QuerySelector("#GridView1"));

        // rid=<id>&rs=0 sets review to 1. The list then offers a link that sets it back to 0. That
        // link is relative, so /admin/ is put in front of it.
        b.Get("/admin/message.aspx?rid=960006&rs=0");
        Assert.Equal(1, Db.Scalar(Db.Site, "select review from message where id=960006"));
        var reviewed = b.Get("/admin/message.aspx");
        b.Get(reviewed.Doc.QuerySelector("a[href*='rid=960006']").GetAttribute("href").Insert(0, "/admin/"));
        Assert.Equal(0, Db.Scalar(Db.Site, "select review from message where id=960006"));

        // The reply is posted from the detail page fetched earlier, and it lands in mreply.
        Assert.Contains("回复成功", b.Submit(detail, F("txtReview", "We will call you", "Button1", "回复")).Html);
        Assert.Equal("We will call you", Db.Scalar(Db.Site, "select mreply from message where id=960005"));

        // on the demo site a reply is refused and the page reloads its own address, quote and all
        var demo = SignIn("sample-site.example");
        var refused = demo.Submit(demo.Get("/admin/message.aspx?ids=960005&from=O'Neil"), F("txtReview", "Demo reply", "Button1", "回复"));
        Assert.Contains("location.href='http://sample-site.example:8080/admin/message.aspx?ids=960005&from=O\\u0027Neil';", refused.Html);
        Assert.Equal("We will call you", Db.Scalar(Db.Site, "select mreply from message where id=960005"));

        Click(b, page1, "F6 User 04", "删除");
        Assert.Equal(0L, Db.Scalar(Db.Site, "select count(*) from message where id=960004"));
    }
}
