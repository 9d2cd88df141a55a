// Stand-ins for the outside web services the site calls and this machine cannot reach, on
// 127.0.0.1:8090; web.config settings point the site at them. Each service's routes are in a
// file of their own that says what it stands in for.
var app = WebApplication.Create(args);
app.Urls.Add("http://127.0.0.1:8090");
app.MapGet("/", () => "stand-ins");
Licence.Map(app);
WeChat.Map(app);
app.Run();
