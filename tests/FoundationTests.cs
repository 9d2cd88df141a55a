/*
 * Checks mabout.aspx end to end against rows written into the site database. With an id it shows
 * that article's content and title; without one it shows the first type 1 article. The test
 * deletes every type 1 row first, so the fallback can only pick the seeded one.
 */
using Xunit;

namespace Tests;

/// <summary>The whole chain: nginx, Mono, the page's code, DBClass, the SQL Server stand-in, PostgreSQL.</summary>
public class FoundationTests
{
    [Fact]
    public void MobileAboutShowsTheArticleById_ElseTheFirstTypeOneArticle()
    {
        Db.Exec(Db.Site, "delete from active where type=1 or id in (900101, 900102)");
        Db.Exec(Db.Site, "insert into active (id, title, content, type) values (900101, 'Company history', '<p>Founded in 1958</p>', 1)");
        Db.Exec(Db.Site, "insert into active (id, title, content, type) values (900102, 'Bus routes', '<p>Forty routes</p>', 2)");
        var b = new Browser();

        var byId = b.Get("/mabout.aspx?id=900102");
        Assert.Contains("<p>Forty routes</p>", byId.Html);
        Assert.Contains("Bus routes", byId.Doc.Title);

        var first = b.Get("/mabout.aspx");
        Assert.Contains("<p>Founded in 1958</p>", first.Html);
        Assert.Contains("Company history", first.Doc.Title);
    }
}
