using System.Text.Json;

// Stands in for the two outside services site/App_Code/wxservice.aspx.cs calls:
// - the WeChat API (web.config WxApi): GET /cgi-bin/token answers
//   {"access_token":"...","expires_in":7200}, the shape the page cuts its token out of;
//   POST /cgi-bin/menu/create?access_token= keeps the posted menu and answers ok when the token is
//   the one given out and the body is JSON, else an error; GET /cgi-bin/menu/get shows that menu.
// - the chat-reply API (web.config ChatApi, site/App_Code/simsimi.cs): GET /chat?text= answers
//   with a reply made from the text.
public static class WeChat
{
    static readonly string token = Guid.NewGuid().ToString("N");
    static string menu = "null";

    public static void Map(WebApplication app)
    {
        app.MapGet("/cgi-bin/token", () => "{\"access_token\":\"" + token + "\",\"expires_in\":7200}");
        app.MapPost("/cgi-bin/menu/create", async (HttpRequest req) =>
        {
            string body = await new StreamReader(req.Body).ReadToEndAsync();
            if (req.Query["access_token"] != token) return "{\"errcode\":40001,\"errmsg\":\"invalid credential\"}";
            try { JsonDocument.Parse(body); }
            catch (JsonException) { return "{\"errcode\":40016,\"errmsg\":\"invalid button\"}"; }
            menu = body;
            return "{\"errcode\":0,\"errmsg\":\"ok\"}";
        });
        app.MapGet("/cgi-bin/menu/get", (string access_token) =>
            access_token == token ? "{\"menu\":" + menu + "}" : "{\"errcode\":40001,\"errmsg\":\"invalid credential\"}");
        app.MapGet("/chat", (string text) => "你说的是“" + text + "”，一共" + text.Length + "个字。");
    }
}
