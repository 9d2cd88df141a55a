/*
 * Drives the visit counter pages under /counter through a Browser and checks their output against
 * rows the tests write straight into the counter database. The constructor runs before every test.
 * It builds the tables through the setup page only when the counter database or its counterinfo
 * table is missing. It then empties the visit, counting and saved-search tables and resets
 * counterinfo to visitor level 4, a known site name, page size 15 and no time adjustment. Helpers
 * seed visits, a counting row, the rights level and an administrator sign-in, and the tests
 * compare figures, links and escaped markup.
 */
using System.Globalization;
using Xunit;

namespace Tests;

/// <summary>The visit counter at /counter: its tables, overview, sign-in, rights, help, reports, search.</summary>
public class CounterTests
{
    /// <summary>
    /// Captured once for the class, so every seeded visit and every expected figure in a test come
    /// from the same instant. Only the projection check reads DateTime.Now again, because it
    /// depends on how much of today has passed.
    /// </summary>
    static readonly DateTime Now = DateTime.Now;

    /// <summary>
    /// xUnit makes a new instance for each test, so this reset runs before every test method and no
    /// test can rely on rows left by another.
    /// </summary>
    public CounterTests()
    {
        // The setup page is posted only when the counter database is absent or lacks counterinfo.
        // If the first check is true, the || skips the count query, so that query never runs
        // against a database that does not exist.
        if (Db.Scalar(Db.Site, "select 1 from pg_database where datname='counter'") == null
            || Convert.ToInt64(Db.Scalar(Db.Counter, "select count(*) from information_schema.tables where table_name='counterinfo'")) == 0)
            Setup(new Browser());
        // Pins the state every test starts from. Level 4 lets visitors see the reports but not the
        // saved-search management, and page size 15 decides how tj_all.aspx splits its rows.
        Db.Exec(Db.Counter, "delete from counterview; delete from countcontent; delete from mysave; " +
            "update counterinfo set whatcan=4, mynameen='The Cool Site', mpagesize=15, adjtime=0");
    }

    /// <summary>
    /// Loads the setup page and submits its form with the setupbutton field set, from whatever
    /// session the given browser carries, and returns the page the server answers with.
    /// </summary>
    static WebPage Setup(Browser b) => b.Submit(b.Get("/counter/data_setup.aspx"), new Dictionary<string, string> { ["setupbutton"] = "x" });

    /// <summary>
    /// Writes one counterview row for a visit at t, splitting the time into the year, month, day,
    /// hour and weekday columns the reports group by. The carrier is fixed and the bak columns
    /// start at 0. The defaults describe a direct visit (empty referrer) to /index.aspx from the
    /// default region, with MSIE 6.x on WinXP at width 1024.
    /// </summary>
    static void Visit(DateTime t, string ip, string come = "", string page = "/index.aspx", string where = "广东省",
        string soft = "MSIE 6.x", string os = "WinXP", int width = 1024)
        => Db.Exec(Db.Counter, "insert into counterview (vyear,vmonth,vday,vhour,vtime,vweek,vip,vwhere,vwheref,vcome,vpage,vsoft,vos,vwidth,bakdays,bakstats,bakpage) " +
            "values (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,'电信',@p8,@p9,@p10,@p11,@p12,0,0,0)",
            t.Year, t.Month, t.Day, t.Hour, t, (int)t.DayOfWeek, ip, where, come, page, soft, os, width);

    /// <summary>
    /// Inserts the single countcontent row the overview reads: today 30, yesterday 80, peak 99, the
    /// given running total, and a start ten days before Now. For example, 500 over about 10 days
    /// gives a daily average just under 50.
    /// </summary>
    static void Counting(int total = 500) => Db.Exec(Db.Counter,
        "insert into countcontent (today,yesterday,vdate,vtop,starttime,vhigh,vhightime) values (30,80,@p0,@p1,@p2,99,'2026-03-05 10:00')",
        Now, total, Now.AddDays(-10));

    /// <summary>
    /// Posts the fields as a urlencoded body without loading the page first, so none of the form's
    /// other fields go along. Each value is escaped with Uri.EscapeDataString, and the keys are
    /// sent as written.
    /// </summary>
    static WebPage Post(Browser b, string path, params (string k, string v)[] f)
        => b.PostRaw(path, string.Join("&", f.Select(x => x.k + "=" + Uri.EscapeDataString(x.v))), "application/x-www-form-urlencoded");

    /// <summary>
    /// Returns a browser whose cookies carry the administrator sign-in, made by posting name 1 and
    /// password 1. The data setup test shows that setup stores that pair in counterinfo.
    /// </summary>
    static Browser Master()
    {
        var b = new Browser();
        Post(b, "/counter/login.aspx", ("logname", "1"), ("logpsw", "1"));
        return b;
    }

    /// <summary>
    /// Sets the rights level for every anonymous request that follows. The rights test shows what
    /// each level allows: 0 hides everything, 1 shows only the overview, 4 adds the reports but not
    /// saved-search management, and 5 adds the search button.
    /// </summary>
    static void Level(int whatcan) => Db.Exec(Db.Counter, "update counterinfo set whatcan=@p0", whatcan);

    /// <summary>
    /// A visitor who submits the setup form is sent to help page 004, and the marker row in mysave
    /// survives. The administrator's submit builds all five tables and seeds the 1/1 administrator,
    /// then shows NotImplementedException at the IP import, which leaves the ip table empty.
    /// </summary>
    [Fact]
    public void DataSetupMakesTheTablesAndStopsAtTheIpImport()
    {
        // A marker row: if the visitor's post had rebuilt the tables, this row would be gone and
        // the count below would read 0.
        Db.Exec(Db.Counter, "insert into mysave (name,content,wherestr,outtype) values ('保留','','','日')");
        // The form comes from a page the administrator loaded, but a fresh browser with no sign-in
        // cookie submits it, so only the rights check decides the outcome.
        Assert.Contains("help.aspx?id=004", new Browser().Submit(Master().Get("/counter/data_setup.aspx")).Url.ToString());
        Assert.Equal(1L, Db.Scalar(Db.Counter, "select count(*) from mysave"));  // a visitor cannot remake the tables

        var p = Setup(Master());
        // The page shows the exception, yet the checks below prove every table was made and the
        // administrator row was written before the import stopped.
        Assert.Contains("NotImplementedException", p.Html);
        foreach (var t in new[] { "countcontent", "counterview", "counterinfo", "mysave", "ip" })
            Assert.Equal(1L, Db.Scalar(Db.Counter, "select count(*) from information_schema.tables where table_name=@p0", t));
        Assert.Equal("1", Db.Scalar(Db.Counter, "select adminpass from counterinfo where adminname='1'"));
        Assert.Equal(0L, Db.Scalar(Db.Counter, "select count(*) from ip"));
    }

    [Fact]
    public void OverviewShowsTheFiguresMainComputes()
    {
        Counting();
        var lastYear = Now.AddYears(-1);
        var visits = new[] { (Now.AddMinutes(-1), "10.0.0.1"), (Now.AddMinutes(-5), "10.0.0.1"), (Now.AddMinutes(-10), "10.0.0.2"), (Now.AddMinutes(-40), "10.0.0.3"), (lastYear, "10.0.0.4") };
        foreach (var (t, ip) in visits) Visit(t, ip);
        // The site name is also the name of the cookie main.aspx reads the visitor's own count
        // from. A CoolSite cookie holding lao=7 yields vuser 7, while a browser without it shows
        // 0.
        Db.Exec(Db.Counter, "update counterinfo set mynameen='CoolSite'");
        var b = new Browser();
        b.Cookies.Add(new System.Net.Cookie("CoolSite", "lao=7", "/", "127.0.0.1"));

        var p = b.Get("/counter/main.aspx");
        string F(string id) => p.Text("#" + id);
        Assert.Equal("500", F("vtotal"));
        Assert.Equal("2", F("vonline"));
        Assert.Equal("30", F("vtoday"));
        Assert.Equal("80", F("vyesterday"));
        // The expected counts come from the seeded array itself, so the test still passes when the
        // 40-minute visit falls in the previous month or year, as it does just after midnight on
        // the 1st.
        Assert.Equal(visits.Count(v => v.Item1.Year == Now.Year).ToString(), F("vthisyear"));
        Assert.Equal(visits.Count(v => v.Item1.Year == Now.Year && v.Item1.Month == Now.Month).ToString(), F("vthismonth"));  // not last year's month
        // The start is Now minus 10 days, so the elapsed days lie just above 10, depending on how
        // long the test has run. The invariant culture parses the decimal point whatever the
        // machine's locale is.
        double days = double.Parse(F("vdays"), CultureInfo.InvariantCulture);
        Assert.InRange(days, 10, 10.01);
        Assert.InRange(double.Parse(F("vdayavg"), CultureInfo.InvariantCulture), 500 / 10.01, 50);
        // Mirrors the page's projection for today, where part is the fraction of the day gone. At
        // noon, for example, part is 0.5, 30 / 0.5 = 60, and (60 + 80) / 2 + 0.5 = 70.5, which
        // truncates to 70. The check allows one either side because the page computes at a
        // slightly different moment.
        double part = (DateTime.Now - DateTime.Today).TotalDays;
        int guess = (int)((30 / part + 80) / 2 + 0.5);
        if (guess < 30) guess = (int)(30 / part + 0.5);
        Assert.InRange(int.Parse(F("vguess")), guess - 1, guess + 1);
        Assert.Equal("7", F("vuser"));
        Assert.Equal("99", F("vhigh"));
        Assert.Contains("2026", F("vhightime"));
        // A fresh browser sends no CoolSite cookie, so its own visit count reads 0.
        Assert.Equal("0", new Browser().Get("/counter/main.aspx").Text("#vuser"));
    }

    [Fact]
    public void OverviewSendsToHelp007UntilCountingHasStarted()
    {
        // With countcontent empty, the overview sends visitors to help page 007, which shows the
        // not-started error and the mystat.aspx embed script.
        var none = new Browser().Get("/counter/main.aspx");
        Assert.Contains("help.aspx?id=007", none.Url.ToString());
        Assert.Contains("统计系统还没有启用", none.Text("#error"));
        Assert.Contains("mystat.aspx", none.Html);
        // A counting row whose total is 0 still counts as not started.
        Counting(0);
        Assert.Contains("help.aspx?id=007", new Browser().Get("/counter/main.aspx").Url.ToString());
    }

    [Fact]
    public void SignInAndOutAsTheCounterAdministrator()
    {
        var b = new Browser();
        // A wrong password shows the form again with the error text. The right one goes to the
        // master index, whose two frames hold list.aspx and main.aspx, and list.aspx then offers a
        // logout link instead of the sign-in fields.
        var wrong = b.Submit(b.Get("/counter/list.aspx"), new Dictionary<string, string> { ["logname"] = "1", ["logpsw"] = "2" });
        Assert.Contains("登录用户名或密码输入错误", wrong.Html);

        var home = b.Submit(b.Get("/counter/list.aspx"), new Dictionary<string, string> { ["logname"] = "1", ["logpsw"] = "1" });
        Assert.EndsWith("/counter/index.aspx?main=master", home.Url.ToString());
        Assert.NotNull(home.Doc.QuerySelector("iframe[src='list.aspx']"));
        Assert.NotNull(home.Doc.QuerySelector("iframe[src='main.aspx']"));
        Assert.NotNull(b.Get("/counter/list.aspx").Doc.QuerySelector("a[href='logout.aspx']"));

        // After logout the plain index loads, and list.aspx shows the sign-in field again, so the
        // session no longer counts as the administrator.
        Assert.EndsWith("/counter/index.aspx", b.Get("/counter/logout.aspx").Url.ToString());
        Assert.NotNull(b.Get("/counter/list.aspx").Doc.QuerySelector("input[name='logname']"));
    }

    [Fact]
    public void VisitorsGetTheRightsOfTheirLevel_TheAdministratorAll()
    {
        Counting();
        Visit(Now, "10.0.0.1");
        // Level 0 refuses every page to visitors, the index included.
        Level(0);
        foreach (var page in new[] { "index", "list", "main" })
            Assert.Contains("不允许访客查看任何信息", new Browser().Get("/counter/" + page + ".aspx").Html);
        // Level 1 shows the overview figures but sends every report page, the detailed records
        // included, to help page 004.
        Level(1);
        var v1 = new Browser();
        Assert.Equal("500", v1.Get("/counter/main.aspx").Text("#vtotal"));
        foreach (var page in new[] { "tj_day", "tj_hour", "tj_week", "tj_month", "tj_come", "tj_page", "tj_ip", "tj_where", "tj_soft", "tj_all" })
            Assert.Contains("help.aspx?id=004", v1.Get("/counter/" + page + ".aspx").Url.ToString());
        // Level 4 draws the search form without its submit button and refuses tj_save.aspx; level
        // 5 brings the button back.
        Level(4);
        var v4 = new Browser();
        var search = v4.Get("/counter/tj_search.aspx");
        Assert.Null(search.Doc.QuerySelector("#searchsub"));
        Assert.Contains("您没有管理自定义统计检索条件库的权限", v4.Get("/counter/tj_save.aspx").Html);
        Level(5);
        Assert.NotNull(new Browser().Get("/counter/tj_search.aspx").Doc.QuerySelector("#searchsub"));
        // With visitors back at level 0, the administrator still sees the overview and the full
        // search form, so the level limits only anonymous visitors.
        Level(0);
        var m = Master();
        Assert.Equal("500", m.Get("/counter/main.aspx").Text("#vtotal"));
        Assert.NotNull(m.Get("/counter/tj_search.aspx").Doc.QuerySelector("#searchsub"));
    }

    [Fact]
    public void HelpShowsTheVisitorLevelAndTheEmbedCode()
    {
        Level(3);
        var b = new Browser();
        // The error parameter shows in #error as plain text, and the page reports the current
        // visitor level, 3.
        var rights = b.Get("/counter/help.aspx?id=004&error=" + Uri.EscapeDataString("没有权限"));
        Assert.Contains("当前访客的权限等级为：3", rights.Html);
        Assert.Equal("没有权限", rights.Text("#error"));
        var embed = b.Get("/counter/help.aspx?id=007");
        // The embed script is shown HTML-escaped, so the page displays it as text instead of
        // running it.
        Assert.Contains("&lt;script src=\"http://127.0.0.1:8080/counter/mystat.aspx?style=icon\"&gt;", embed.Html);
        // An empty id still yields a page that links to topic 001.
        Assert.Contains("help.aspx?id=001", b.Get("/counter/help.aspx?id=").Html);
    }

    [Fact]
    public void ReportsShowTheSeededCounts()
    {
        // One visit yesterday from another region, browser, system and width, then three today
        // with a search referrer to /news.aspx. Every report therefore splits 3 to 1, so the
        // shares read 75% and 25%.
        Visit(Now.AddDays(-1), "10.0.0.2", "", "/index.aspx", "北京市", "Opera", "Win2k", 800);
        for (int i = 0; i < 3; i++) Visit(Now, "10.0.0.1", "http://search.example/q", "/news.aspx");
        var b = new Browser();
        string[] week = { "日", "一", "二", "三", "四", "五", "六" };
        // The week array is indexed by DayOfWeek, with Sunday at 0, so a day line reads as day of
        // month, weekday, count and share.
        string today = Now.Day + "日，星期" + week[(int)Now.DayOfWeek] + "，访问3次，75%";

        var day = b.Get("/counter/tj_day.aspx").Html;
        Assert.Contains(today, day);
        Assert.Contains(Now.AddDays(-1).Day + "日，星期" + week[(int)Now.AddDays(-1).DayOfWeek] + "，访问1次，25%", day);
        Assert.Contains("'" + Now.Day + "日，访问3次，75%", day);
        var hour = b.Get("/counter/tj_hour.aspx");
        Assert.Contains("'" + Now.Hour + "时，访问3次，100%", hour.Html);
        Assert.Contains("'" + Now.Hour + "时，访问4次，100%", hour.Html);
        Assert.Equal("3", hour.Text("#lbhigh1"));
        Assert.Equal("4", hour.Text("#lbhigh5"));
        var wk = b.Get("/counter/tj_week.aspx").Html;
        Assert.Contains(today, wk);
        Assert.Contains("'星期" + week[(int)Now.DayOfWeek] + "，访问3次，75%", wk);
        // Yesterday belongs to this month unless today is the 1st, so the month holds 4 visits or
        // 3. The share is the count times 25 because the total is 4. The year line follows the
        // same rule on January 1st.
        int thisMonth = Now.AddDays(-1).Month == Now.Month ? 4 : 3;
        var month = b.Get("/counter/tj_month.aspx").Html;
        Assert.Contains("'" + Now.Month + "月，访问" + thisMonth + "次，" + thisMonth * 25 + "%", month);
        Assert.Contains("'" + Now.Year + "年，访问" + (Now.AddDays(-1).Year == Now.Year ? 4 : 3) + "次", month);

        Assert.Contains("http://search.example/q，访问3次，75%", b.Get("/counter/tj_come.aspx").Html);
        Assert.Contains("/news.aspx，访问3次，75%", b.Get("/counter/tj_page.aspx").Html);
        Assert.Contains("10.0.0.1，访问3次，75%", b.Get("/counter/tj_ip.aspx").Html);
        var where = b.Get("/counter/tj_where.aspx").Html;
        Assert.Contains("广东省，访问3次，75%", where);
        // An empty referrer is listed under the direct-visit label instead of a blank address.
        Assert.Contains("通过收藏或直接输入网址访问", b.Get("/counter/tj_come.aspx").Html);
        var soft = b.Get("/counter/tj_soft.aspx");
        Assert.Contains("MSIE 6.x，访问3次，75%", soft.Html);
        Assert.Contains("Opera，访问1次，25%", soft.Html);
        Assert.Contains("WinXP，访问3次，75%", soft.Html);
        Assert.Contains("1024，访问3次，75%", soft.Html);
        Assert.Equal("3", soft.Text("#lbhigh1"));
        // lbhigh2 reads 2.3 for these seeded visits. It is compared as text, so any change in how
        // it is rounded or formatted fails here.
        Assert.Equal("2.3", soft.Text("#lbhigh2"));

        // A referrer holding markup and quotes must reach the page as text: no b element appears,
        // and the link's href gives back the exact string.
        const string marked = "http://search.example/?q=<b>bus</b>&from='x'";
        Visit(Now, "10.0.0.3", marked);
        var come = b.Get("/counter/tj_come.aspx").Doc;
        Assert.Null(come.QuerySelector("b"));
        Assert.Equal(marked, come.QuerySelector("a[title^='http://search.example/?q=']").GetAttribute("href"));
    }

    [Fact]
    public void DetailedRecordsPageWithLinksAndTheDropDown()
    {
        for (int i = 0; i < 20; i++) Visit(Now.AddMinutes(i - 30), "10.0.1." + i, i == 0 ? "http://search.example/a/very/long/address" : "");
        var b = new Browser();
        var p1 = b.Get("/counter/tj_all.aspx");
        Assert.Contains("第 1 页，共 2 页", p1.Html);
        var rows = p1.Doc.QuerySelectorAll("#show_all tr").Skip(1).ToList();
        Assert.Equal(15, rows.Count);
        // Cell 0 holds the time, with the visited page in its link title, and cell 1 the address
        // with region and carrier. Cell 5 holds the referrer cut to its first 20 characters plus
        // an ellipsis.
        var first = rows[0].Children;
        Assert.Equal(Now.AddMinutes(-30).ToString("yy-MM-dd HH:mm"), first[0].TextContent);
        Assert.Equal("/index.aspx", first[0].QuerySelector("a").GetAttribute("title"));
        Assert.Equal("10.0.1.0 广东省·电信", first[1].QuerySelector("a").GetAttribute("title"));
        Assert.Equal("http://search.exampl...", first[5].TextContent);

        // thenext and theprev are postbacks on the page's own form, so each one moves a page from
        // whichever page the form was drawn on.
        var p2 = b.PostBack(p1, "thenext");
        Assert.Contains("第 2 页，共 2 页", p2.Html);
        Assert.Equal(5, p2.Doc.QuerySelectorAll("#show_all tr").Length - 1);
        Assert.Contains("10.0.1.15", p2.Html);
        var back = b.PostBack(p2, "theprev");
        Assert.Contains("第 1 页，共 2 页", back.Html);
        Assert.Contains("10.0.1.0 ", back.Html);
        // The drop-down posts back pagegoto with the page number, which jumps straight to page 2.
        var drop = b.PostBack(back, "pagegoto", "", new Dictionary<string, string> { ["pagegoto"] = "2" });
        Assert.Contains("第 2 页，共 2 页", drop.Html);
        Assert.Contains("10.0.1.15", drop.Html);

        // A condition that matches nothing shows the no-records message instead of the table.
        Assert.Contains("没有符合条件的记录", Post(b, "/counter/tj_all.aspx", ("wherestr", "where vip='10.9.9.9'")).Html);
        // The condition may name only the fields the search writes; its values go to the SQL as parameters.
        Assert.Null(Post(b, "/counter/tj_all.aspx", ("wherestr", "where vwidth=1024")).Doc.QuerySelector("#show_all"));

        // A visit whose referrer, page and system all carry markup and quotes. Each one must come
        // back unchanged, as text in cells and as values in attributes.
        Visit(Now, "10.0.2.1", "http://search.example/?q=<b>bus</b>&from='x'", "/news.aspx?t='<b>'", os: "Win<b>XP</b>");
        var marked = Post(b, "/counter/tj_all.aspx", ("wherestr", "where vip='10.0.2.1'")).Doc;
        Assert.Null(marked.QuerySelector("#show_all b"));
        var cells = marked.QuerySelectorAll("#show_all tr")[1].Children;
        Assert.Equal("/news.aspx?t='<b>'", cells[0].QuerySelector("a").GetAttribute("title"));
        Assert.Equal("Win<b>XP</b>", cells[2].TextContent);
        Assert.Equal("http://search.example/?q=<b>bus</b>&from='x'", cells[5].QuerySelector("a").GetAttribute("href"));
    }

    [Fact]
    public void SearchDrawsTheChosenReports_OrGoesToTheDetailedRecords()
    {
        Visit(Now.AddDays(-1), "10.0.0.2");
        for (int i = 0; i < 3; i++) Visit(Now, "10.0.0.1");
        var b = Master();
        // The outtype$n keys are check boxes for report choices. Here $0 draws the hourly report,
        // $7 the address report, $5 the referrers and $11 jumps to the detailed records.
        var r = b.Submit(b.Get("/counter/tj_search.aspx"), new Dictionary<string, string>
            { ["vip"] = "10.0.0.1", ["outtype$0"] = "小时", ["outtype$7"] = "IP", ["searchsub"] = "开始统计" });
        Assert.Contains("∷∷∷ 24小时统计 ∷∷∷", r.Html);
        Assert.Contains("'" + Now.Hour + "时，访问3次，100%", r.Html);
        Assert.Contains("10.0.0.1 ，访问3次，100%", r.Html);
        Assert.DoesNotContain("10.0.0.2", r.Html);
        // The condition built from the fields goes into the save form's wherestr. The address
        // becomes a like pattern with % on both sides, so a partial address also matches.
        Assert.Contains("vip like '%10.0.0.1%'", r.Doc.QuerySelector("form[action='tj_save.aspx'] input[name='wherestr']").GetAttribute("value"));

        var jump = b.Submit(b.Get("/counter/tj_search.aspx"), new Dictionary<string, string>
            { ["vip"] = "10.0.0.2", ["outtype$11"] = "详细", ["searchsub"] = "开始统计" });
        // Choosing detailed records returns a form aimed at tj_all.aspx instead of reports.
        // Submitting that form shows only the one matching visit.
        Assert.Equal("tj_all.aspx", jump.Form.GetAttribute("action"));
        var all = b.Submit(jump);
        Assert.Equal(1, all.Doc.QuerySelectorAll("#show_all tr").Length - 1);
        Assert.Contains("10.0.0.2 ", all.Html);

        // February 31 is refused with the date error before any report is drawn.
        var bad = b.Submit(b.Get("/counter/tj_search.aspx"), new Dictionary<string, string>
            { ["onyear"] = "2026", ["onmonth"] = "2", ["onday"] = "31", ["outtype$0"] = "小时", ["searchsub"] = "开始统计" });
        Assert.Contains("日期填写不合乎要求", bad.Text("#error"));

        // A referrer holding both kinds of quote must match through the search. It must also come
        // back unchanged in the link's href and at the start of its title.
        Visit(Now, "10.0.0.3", "http://search.example/?q=\"it's\"");
        var quoted = b.Submit(b.Get("/counter/tj_search.aspx"), new Dictionary<string, string>
            { ["vcome"] = "\"it's\"", ["outtype$11"] = "详细", ["searchsub"] = "开始统计" });
        var one = b.Submit(quoted);
        Assert.Equal(1, one.Doc.QuerySelectorAll("#show_all tr").Length - 1);
        Assert.Contains("10.0.0.3 ", one.Html);
        var come = b.Submit(b.Get("/counter/tj_search.aspx"), new Dictionary<string, string>
            { ["vip"] = "10.0.0.3", ["outtype$5"] = "来路", ["searchsub"] = "开始统计" }).Doc.QuerySelector("a[target='_blank']");
        Assert.Equal("http://search.example/?q=\"it's\"", come.GetAttribute("href"));
        Assert.StartsWith("http://search.example/?q=\"it's\" ，访问1次", come.GetAttribute("title"));
    }

    [Fact]
    public void SaveASearch_TheSameNameAsksBeforeOverwriting()
    {
        Visit(Now, "10.0.0.1");
        var b = Master();
        // Posts straight to tj_save.aspx with a fixed condition and report type. With overwrite 0
        // the page asks before replacing an entry of the same name; with 1 it replaces it.
        WebPage Save(string content, string overwrite, string name = "晚间访问") => Post(b, "/counter/tj_save.aspx",
            ("wherename", name), ("content", content), ("wherestr", "where vip like '%10.0%'"), ("outtype", "小时"), ("overwrite", overwrite));
        // string_agg joins the content of every row under that name, so a duplicated entry would
        // read as two values joined by a comma.
        object Content() => Db.Scalar(Db.Counter, "select string_agg(content, ',') from mysave where name='晚间访问'");

        Assert.Contains("保存检索条件成功", Save("说明一", "0").Html);
        var ask = Save("说明二", "0");
        Assert.Contains("已经存在一条名为“晚间访问”的检索条件记录", ask.Html);
        Assert.Equal("说明一", Content());
        Assert.Contains("保存检索条件成功", Save("说明二", "1").Html);
        Assert.Equal("说明二", Content());
        // A name made of a single space counts as no name.
        Assert.Contains("请为要存储的检索条件取个名字", Save("说明三", "0", " ").Text("#error"));

        // list.aspx shows each saved search as a submit button labelled with its name. Pressing it
        // draws the stored report, here the hourly one, using the stored condition.
        var list = b.Get("/counter/list.aspx");
        Assert.Equal("晚间访问", list.Form.QuerySelector("input[type='submit']").GetAttribute("value"));
        var shown = b.Submit(list);
        Assert.Contains("∷∷∷ 24小时统计 ∷∷∷", shown.Html);
        Assert.Contains("'" + Now.Hour + "时，访问1次，100%", shown.Html);
        Assert.Contains("javascript:dodel(", b.Get("/counter/tj_search.aspx").Html);

        // Saves a condition holding double quotes and inserts a row with markup straight into the
        // table. The search page must give both back as attribute values and text, never as
        // elements.
        const string quoted = "where (vcome like '%\"x\"%')";
        Post(b, "/counter/tj_save.aspx", ("wherename", "引号"), ("content", ""), ("wherestr", quoted), ("outtype", "来路"), ("overwrite", "0"));
        Db.Exec(Db.Counter, "insert into mysave (name,content,wherestr,outtype) values ('<b>夜间</b>','<b>说明</b>','','小时')");
        var saved = b.Get("/counter/tj_search.aspx").Doc;
        Assert.Contains(saved.QuerySelectorAll("input[name='wherestr']"), i => i.GetAttribute("value") == quoted);
        Assert.Null(saved.QuerySelector("b"));
        Assert.Contains(saved.QuerySelectorAll("font.fonts"), f => f.TextContent == "<b>夜间</b>");
        Assert.Contains(saved.QuerySelectorAll("input[name='content']"), i => i.GetAttribute("value") == "<b>说明</b>");
    }

    [Fact]
    public void DeleteASavedSearchAfterConfirming()
    {
        long id = Convert.ToInt64(Db.Scalar(Db.Counter, "insert into mysave (name,content,wherestr,outtype) values ('待删除','','','日') returning id"));
        var b = Master();
        // The first post only asks: it shows the entry's name and the no-condition placeholder,
        // without #delok. Submitting the returned form deletes the entry, and a later request for
        // the same id reports that the record does not exist.
        var ask = Post(b, "/counter/tj_del.aspx", ("delid", id.ToString()));
        Assert.Equal("待删除", ask.Text("#delname"));
        Assert.Equal("没有检索条件", ask.Text("#delwherestr"));
        Assert.Null(ask.Doc.QuerySelector("#delok"));
        var done = b.Submit(ask);
        Assert.NotNull(done.Doc.QuerySelector("#delok"));
        Assert.Equal(0L, Db.Scalar(Db.Counter, "select count(*) from mysave where id=@p0", id));
        Assert.Contains("您要删除的记录并不存在", Post(b, "/counter/tj_del.aspx", ("delid", id.ToString())).Text("#error"));

        // Markup in the name and content shows as literal text on the confirmation page.
        long marked = Convert.ToInt64(Db.Scalar(Db.Counter, "insert into mysave (name,content,wherestr,outtype) values ('<b>甲</b>','<b>乙</b>','','日') returning id"));
        var m = Post(b, "/counter/tj_del.aspx", ("delid", marked.ToString()));
        Assert.Equal("<b>甲</b>", m.Text("#delname"));
        Assert.Equal("<b>乙</b>", m.Text("#delcontent"));
    }
}
