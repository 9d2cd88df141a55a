// Stands in for the licence server that the template engine (site/App_Code/GetHtml.cs) asks,
// for a host that is not local, at GET /copycheck.aspx?url=<host>. It always refuses: its answer
// never holds "right" + host, so the check stays in force and the pages show the refusal banner.
public static class Licence
{
    public static void Map(WebApplication app)
    {
        app.MapGet("/copycheck.aspx", () => "refused");
    }
}
