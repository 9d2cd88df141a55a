/*
 * WeChat official-account endpoint page. Every request first sets the profile texts, builds the
 * custom menu JSON, fetches an access token with the app id and secret, posts the menu and reads
 * the welcome picture from basicinfo. A POST with a valid signature is then parsed by DealXml and
 * answered by DealPost, which writes one text or news reply for text, image, location or event
 * messages. Any other method runs valid and then ResponseMsg. Replies are built by ResponseWeixin
 * and written with Response.Write, and GetNewContent strips tags from article descriptions.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using System.IO;
using System.Collections.Generic;
using System.Net;
using System.Xml;
using System.Security.Cryptography;

public class wxservice : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// 以下代码请在VS中运行时去掉
    /// </summary>

    protected HtmlForm form1;
    /// <summary>
    /// 以上代码请在VS中运行时去掉
    /// </summary>
    ///

    public string CompanyName;
    public string MemberProfile;
    public string Business;
    public string WebSite;
    public string Tel;
    public string Fax;
    public string Email;
    public string Contactor;
    public string StyleCss;
    public string Address;
    public string Mobile;
    public string LogoSmallPic;
    public string CompanyPic_m;
    public string ProductServiceTitle;
    public string CompanyPic;
    public int memberID;
    /// <summary>
    /// Instance fields are new for every request, so the texts appended to welcome, wxAbout and
    /// wxContact in Page_Load never accumulate across requests.
    /// </summary>
    public string welcome = "";
    public string homeurl = "";
    public string wxAbout = "关于我们\n";
    public string wxContact = "联系我们\n";
    public string newsurl = "";
    //微信公众账号Token
    private string TOKEN = "YOUR_TOKEN";
    /// <summary>
    /// The app id and secret go into the token request URL in Page_Load.
    /// </summary>
    private string wxId = "YOUR_APP_ID";
    private string wxSecret = "YOUR_APP_SECRET";
    /// <summary>
    /// Access token parsed from the token response on each load; it is empty when the response has
    /// no access_token field.
    /// </summary>
    public string acc_token;
    /// <summary>
    /// Person类
    /// </summary>
    /// 
    public class Person
    {
        /// <summary>
        /// Person pairs a count with an array of openid strings through plain accessors.
        /// </summary>
        private int count;

        public int Count
        {
            get { return count; }
            set { count = value; }
        }
        private string[] openid;

        public string[] Openid
        {
            get { return openid; }
            set { openid = value; }
        }
    }

    /// <summary>
    /// Does the setup work on every request, whether it carries a message or a verification. The
    /// profile texts, the menu upload and the basicinfo read all happen before the request method
    /// is looked at.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {

        CompanyName = "示例客运";
        welcome = "欢迎您的订阅，我们将为你提供最新的网站建设与维护、网络推广知识。让你在互联网时代更懂网。 微信陆续开通以下功能：网址域名查询，400号码查询，画册及彩页印刷价格查询，\n -----------------------\n" +
          CompanyName;


        string sql;

        // WebSite and homeurl are fixed here; homeurl is the base of every picture and article
        // link the replies build.
        WebSite = "m.citybus-portal.example";
        homeurl = "http://cs.transit-portal.example";
        wxAbout = wxAbout+    "专注于网站建设、手机网站、微信公众平台、网站推广，真诚服务，互利共赢。";
        wxContact = wxContact  + CompanyName + "\n 电话：400-000-0000\n 手机：13800000000\n QQ:10000\n 地址：示例市示例区示例路1号\n-------------------------\n续费通道：\n 中国银行示例分行 000000000000 示例账户\n 支付宝 pay@transit-portal.example  \n";
        newsurl = homeurl +"/news_m.aspx?memberid=108";
        //更新菜单
        WxMenu.GetMenu();

        // The menu JSON is built by hand as three top-level buttons, each with a sub_button array.
        // Click entries carry the keys DealPost matches in CLICK events (newinfo, busline, joinus,
        // service6 to service9, aboutus and contactus). View entries carry a url instead of a key.
        string str = "";
        str += "{\n";
        str += "\"button\":[\n";
        str += "{\n";
        str += "\"name\":\"最新资讯\",\n";
        str += "\"sub_button\":[\n";
        str += "{\n";
        str += "\"type\":\"click\",\n";
        str += "\"name\":\"最新资讯\",\n";
        str += "\"key\":\"newinfo\"\n";
        str += "},\n";
        str += "{\n";
        str += "\"type\":\"click\",\n";
        str += "\"name\":\"线路查询\",\n";
        str += "\"key\":\"busline\"\n";
        str += "},\n";
        str += "{\n";
        str += "\"type\":\"click\",\n";
        str += "\"name\":\"人才招聘\",\n";
        str += "\"key\":\"joinus\"\n";
        str += "}]\n";
        str += "},\n";
        str += "{\n";
        // Every object except the last in an array ends with "}," and the last with "}]", so
        // adding an entry means moving that ending by hand.
        str += "\"name\":\""; str += "经营业务\",\n";
        str += "\"sub_button\":[\n";
        str += "{\n";
        str += "\"type\":\"click\",\n";
        str += "\"name\":\"旅游包车\",\n";
        str += "\"key\":\"service6\"\n";
        str += "},\n";
        str += "{\n";
        str += "\"type\":\"click\",\n";
        str += "\"name\":\"城市公交\",\n";
        str += "\"key\":\"service7\"\n";
        str += "},\n";
        str += "{\n";
        str += "\"type\":\"click\",\n";
        str += "\"name\":\"汽车租赁\",\n";
        str += "\"key\":\"service8\"\n";
        str += "},\n";
        str += "{\n";
        str += "\"type\":\"click\",\n";
        str += "\"name\":\"出租车\",\n";
        str += "\"key\":\"service9\"\n";
        str += "},\n";
        str += "{\n";
        str += "\"type\":\"view\",\n";
        str += "\"name\":\"公交订制\",\n";
        str += "\"url\":\"http://cs.transit-portal.example/mmessage2.html\"\n";
        str += "}]\n";
        str += "},\n";
        str += "{\n";
        str += "\"name\":\"关于示例\",\n";
        str += "\"sub_button\":[\n";
        str += "{\n";
        str += "\"type\":\"click\",\n";
        str += "\"name\":\"公司介绍\",\n";
        str += "\"key\":\"aboutus\"\n";
        str += "},\n";
        str += "{\n";
        str += "\"type\":\"click\",\n";
        str += "\"name\":\"联系信息\",\n";
        str += "\"key\":\"contactus\"\n";
        str += "},\n";

        str += "{\n";
        str += "\"type\":\"view\",\n";
        str += "\"name\":\"意见建议\",\n";
        str += "\"url\":\"http://cs.transit-portal.example/mmessage.html\"\n";
        str += "},\n";
        str += "{\n";
        str += "\"type\":\"view\",\n";
        str += "\"name\":\"更多资讯";
        str += "\",\n";
        str += "\"url\":\"" ;         
        str += "http://cs.transit-portal.example/mindex.aspx";
        str += "\"\n";
        str += "}]\n";
        str += "}]\n";
        str += "}\n";
      
        // WxApi is used as a prefix, so it has to end where token and menu/create can follow
        // directly. GetData throws on a failed request, which stops the whole page before any
        // message is handled.
        string dataStr = GetData(System.Configuration.ConfigurationManager.AppSettings["WxApi"] + "token?grant_type=client_credential&appid=" + wxId + "&secret=" + wxSecret);
        // The regex reads access_token out of the JSON text. With no match, Groups[1].Value is
        // empty and the menu post goes out with an empty token.
        dataStr = Regex.Match(dataStr, "\"access_token\":\"([^\"]*)\"").Groups[1].Value;
        acc_token = dataStr;
        // GetPage turns any failure into an empty string and its result is not checked, so a
        // failed menu upload does not stop message handling.
        GetPage(System.Configuration.ConfigurationManager.AppSettings["WxApi"] + "menu/create?access_token=" + dataStr + "", str);

    

    

        // Row 1 of basicinfo must exist, since Rows[0] throws otherwise. The CompanyPic set here
        // is replaced with an /admin/ path when a subscribe event arrives.
        sql = "select * from basicinfo where id=1";
        DataSet ds = DBClass.GetTableData(sql, "sql");
        CompanyPic = homeurl + "/" + ds.Tables["sql"].Rows[0]["wxWelcomePic"].ToString();

        string postStr = "";

        // A POST carries a message and is answered only when its signature is valid. Any other
        // method goes through valid, which echoes echostr and ends the response when the signature
        // matches and echostr is present, so ResponseMsg runs only otherwise.
        if (Request.HttpMethod.ToLower() == "post")
        {
            //post data

            Stream s = System.Web.HttpContext.Current.Request.InputStream;
            // The body is read into a buffer sized by the stream length and decoded as UTF-8.
            byte[] b = new byte[s.Length];
            s.Read(b, 0, (int)s.Length);
            postStr = System.Text.Encoding.UTF8.GetString(b);
            // The signature comes from the query string even for a POST; an empty or unsigned body
            // gets no reply XML.
            if (!string.IsNullOrEmpty(postStr) && checkSignature())
            {
                DealPost(postStr);
            }
        }
        else
        {
            //get data
            valid();
            //响应服务器发送的消息
            ResponseMsg(System.Web.HttpContext.Current);

        }
    }

    /// <summary>
    /// A plain GET that returns the body as UTF-8; unlike GetPage, its errors throw to the caller.
    /// </summary>
    private string GetData(string url)
    {
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
        request.Method = "GET";

        HttpWebResponse httpWebResponse = (HttpWebResponse)request.GetResponse();
        StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream(), System.Text.Encoding.UTF8);
        string str = streamReader.ReadToEnd();
        streamReader.Close();
        return str;
    }

    /// <summary>
    /// POSTs postData as UTF-8 and returns the response body, or an empty string on any exception.
    /// </summary>
    public string GetPage(string posturl, string postData)
    {
        Stream outstream = null;
        Stream instream = null;
        StreamReader sr = null;
        HttpWebResponse response = null;
        HttpWebRequest request = null;
        Encoding encoding = Encoding.UTF8;
        // ContentLength uses this byte count, not the character count; the four-character name
        // 最新资讯 takes 12 bytes.
        byte[] data = encoding.GetBytes(postData);
        // 准备请求...
        try
        {
            // 设置参数
            request = WebRequest.Create(posturl) as HttpWebRequest;
            // A new CookieContainer is made per call, so no cookies carry over between requests.
            CookieContainer cookieContainer = new CookieContainer();
            request.CookieContainer = cookieContainer;
            request.AllowAutoRedirect = true;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = data.Length;
            // The body must be written and the stream closed before GetResponse sends the request.
            outstream = request.GetRequestStream();
            outstream.Write(data, 0, data.Length);
            outstream.Close();
            //发送请求并获取相应回应数据
            response = request.GetResponse() as HttpWebResponse;
            //直到request.GetResponse()程序才开始向目标网页发送Post请求
            instream = response.GetResponseStream();
            sr = new StreamReader(instream, encoding);
            //返回结果网页（html）代码
            string content = sr.ReadToEnd();
            return content;
        }
        catch (Exception)
        {
            return string.Empty;
        }
        finally
        {
            // Closing the reader also closes the response stream it wraps; both closes run on
            // success and on failure.
            if (sr != null) sr.Close();
            if (response != null) response.Close();
        }
    }

    /// <summary>
    /// Static GET helper. Errors from GetResponse throw to the caller, and the finally block closes
    /// the reader and the response once reading starts.
    /// </summary>
    public static string GetUrl(string url)
    {
       
        Uri uri = new Uri(url);
        WebRequest wr = WebRequest.Create(uri);
        WebResponse ws = wr.GetResponse();
        StreamReader sr = new StreamReader(ws.GetResponseStream(), Encoding.UTF8);
        try
        {
            return sr.ReadToEnd();
        }
        finally
        {
            sr.Close();
            ws.Close();
        }
      
    }
    /// <summary>
    /// The GET counterpart of GetPage: it sends no body and gives the same empty-string result on
    /// any failure.
    /// </summary>
    public string GetPageGET(string posturl)
    {
        Stream outstream = null;
        Stream instream = null;
        StreamReader sr = null;
        HttpWebResponse response = null;
        HttpWebRequest request = null;
        Encoding encoding = Encoding.UTF8;
   
        // 准备请求...
        try
        {
            // 设置参数
            request = WebRequest.Create(posturl) as HttpWebRequest;
            CookieContainer cookieContainer = new CookieContainer();
            request.CookieContainer = cookieContainer;
            request.AllowAutoRedirect = true;
            request.Method = "GET";
            request.ContentType = "application/x-www-form-urlencoded";
         
            //发送请求并获取相应回应数据
            response = request.GetResponse() as HttpWebResponse;
            instream = response.GetResponseStream();
            sr = new StreamReader(instream, encoding);
            //返回结果网页（html）代码
            string content = sr.ReadToEnd();
            return content;
        }
        catch (Exception)
        {
            return string.Empty;
        }
        finally
        {
            if (sr != null) sr.Close();
            if (response != null) response.Close();
        }
    }


    /// <summary>
    /// Template for a news reply: {0} is the receiving user, {1} the account, {2} CreateTime, {3}
    /// the article count and {4} the joined item XML. The line breaks and indentation are part of
    /// the string.
    /// </summary>
    public static string Message_News_Main
    {
        get
        {
            return @"<xml>
                           <ToUserName><![CDATA[{0}]]></ToUserName>
                           <FromUserName><![CDATA[{1}]]></FromUserName>
                             <CreateTime>{2}</CreateTime>
                           <MsgType><![CDATA[news]]></MsgType>
                            <ArticleCount>{3}</ArticleCount>
                            <Articles>
                             {4}
                            </Articles>
                            </xml> ";
        }
    }

    /// <summary>
    /// Item template: {0} is the title, {1} the description, {2} the picture URL and {3} the link.
    /// </summary>
    public static string Message_News_Item
    {
        get
        {
            return @"<item>
                             <Title><![CDATA[{0}]]></Title> 
                             <Description><![CDATA[{1}]]></Description>
                           <PicUrl><![CDATA[{2}]]></PicUrl>
                            <Url><![CDATA[{3}]]></Url>
                            </item>";
        }
    }
    /// <summary>
    /// 处理微信公众账号服务器发过来的post信息
    /// </summary>
    /// <param name="postStr"></param>
    private void DealPost(string postStr)
    {
        // Parsing throws on malformed XML, so such a post ends with an exception instead of a
        // reply.
        DealXml table = new DealXml(postStr);
        // Each branch writes at most one reply, and a text reply returns as soon as a pattern
        // matches.
        if (table.MsgType.Equals("text"))
        {
            TextType text = table.NewTextType(table.Xn);
            string usercontent = text.Content;
            simsimi sm = new simsimi();

            string askMsg = text.Content.ToString();
            // H or h gets a fixed prompt asking for an operation.
            if (usercontent.ToUpper().Equals("H"))
            {
                Response.Write(ResponseWeixin.ResponseText("请输入你选择的操作:", text.FromUserName, text.ToUserName));
                
                return;
            }
            


            // True only when upper-casing changes nothing, that is, when the text holds no
            // lowercase letters. HELLO, 你好 or 815 enter the pattern chain, while hello skips it
            // and goes to the chat API below.
            if (usercontent.ToUpper().Equals(askMsg))
            {
                int lineNo;
                // A number starting with 8 and strictly between 800 and 860, e.g. 815, gets one
                // article whose title and picture both use that number. 860 fails the range and 8
                // fails the lower bound, so 8 reaches the 8/12/15 branch.
                if (askMsg.IndexOf("8") == 0 && int.TryParse(askMsg, out lineNo) && lineNo < 860 && lineNo > 800)
                {
                    List<news> news = new List<news>();

                    // The loop runs once, so each of these replies holds a single article.
                    for (int i = 0; i < 1; i++)
                    {
                        news n = new news();
                        n.Description = "这是" + askMsg + "的票价信息，点击放大显示！"; ;
                        // The picture and the link are the same image file, named after the
                        // message text.
                        n.PicUrl = "http://cs.transit-portal.example/UpLoads/" + askMsg + ".jpg";
                        n.Title = "这是" + askMsg + "的票价信息。";
                        n.Url = "http://cs.transit-portal.example/UpLoads/" + askMsg + ".jpg";
                        news.Add(n);
                    }
                    Response.Write(ResponseWeixin.ResponsePic(news, text.FromUserName, text.ToUserName));
                    return;



                }
                else   if (askMsg.IndexOf("l")==0 || askMsg.IndexOf("L") == 0)
                {
                    // Text starting with L, e.g. L3, gets the same single-image reply, named after
                    // the whole text.
                    List<news> news = new List<news>();

                    for (int i = 0; i < 1; i++)
                    {
                        news n = new news();
                        n.Description = "这是" + askMsg + "的票价信息，点击放大显示！"; ;
                        n.PicUrl = "http://cs.transit-portal.example/UpLoads/" + askMsg + ".jpg";
                        n.Title = "这是" + askMsg + "的票价信息。";
                        n.Url = "http://cs.transit-portal.example/UpLoads/" + askMsg + ".jpg";
                        news.Add(n);
                    }
                    Response.Write(ResponseWeixin.ResponsePic(news, text.FromUserName, text.ToUserName));
                    return;


                }

                else if (askMsg.ToString() == "8" || askMsg.ToString() == "12" || askMsg.ToString() == "15")
                {
                    // Exactly 8, 12 or 15 gets the same image reply.
                    List<news> news = new List<news>();

                    for (int i = 0; i < 1; i++)
                    {
                        news n = new news();
                        n.Description = "这是" + askMsg + "的票价信息，点击放大显示！"; ;
                        n.PicUrl = "http://cs.transit-portal.example/UpLoads/" + askMsg + ".jpg";
                        n.Title = "这是" + askMsg + "的票价信息。";
                        n.Url = "http://cs.transit-portal.example/UpLoads/" + askMsg + ".jpg";
                        news.Add(n);
                    }
                    Response.Write(ResponseWeixin.ResponsePic(news, text.FromUserName, text.ToUserName));
                    return;


                }
                else if (askMsg.IndexOf("@") == 0 && askMsg.Substring(0, 1) == "@")
                {
                    // With @ first, da is the empty text before it and db is the rest, so @Station
                    // gives a route from an empty start to Station on the location page.
                    string da = askMsg.Substring(0, askMsg.IndexOf("@"));
                    string db = askMsg.Substring(askMsg.IndexOf("@") + 1);
                    List<news> news = new List<news>();

                    for (int i = 0; i < 1; i++)
                    {
                        news n = new news();
                        n.Description = "这是你到" + db + "的乘车方案点击查看具体信息。"; ;
                        n.PicUrl = "http://cs.transit-portal.example/images/linepic.gif";
                        n.Title = "这是你到" + db + "的乘车方案,点击查看具体信息。";
                        n.Url = "http://cs.transit-portal.example/mmaplocation.aspx?sid="+HttpUtility.UrlEncode(da)+"&eid="+HttpUtility.UrlEncode(db);
                        news.Add(n);
                    }
                    Response.Write(ResponseWeixin.ResponsePic(news, text.FromUserName, text.ToUserName));
                    return;


                }
                else if (askMsg.IndexOf("@") >= 0)
                {
                    // An @ elsewhere splits the text at the first @, so A@B@C gives start A and
                    // end B@C; both are URL-encoded into the route-view link.
                    string da = askMsg.Substring(0,askMsg.IndexOf("@"));
                    string db = askMsg.Substring(askMsg.IndexOf("@")+1);
                    List<news> news = new List<news>();

                    for (int i = 0; i < 1; i++)
                    {
                        news n = new news();
                        n.Description = "这是从" + da + "到" + db + "的乘车方案点击查看具体信息。"; ;
                        n.PicUrl = "http://cs.transit-portal.example/images/linepic.gif";
                        n.Title = "这是从" + da + "到" + db + "的乘车方案,点击查看具体信息。";
                        n.Url = "http://cs.transit-portal.example/mmapview.aspx?sid=" + HttpUtility.UrlEncode(da) + "&eid=" + HttpUtility.UrlEncode(db) + "";
                        news.Add(n);
                    }
                    Response.Write(ResponseWeixin.ResponsePic(news, text.FromUserName, text.ToUserName));
                    return;


                }

                // No pattern matched, so the autosend table is tried three ways: by exact
                // username, then by usernames containing the text, then by the text containing a
                // stored username.
                string reply = "暂无此信息。";
                // Quotes are doubled because the text is placed inside SQL string literals, so
                // it's is sent as it''s.
                string safeMsg = askMsg.Replace("'", "''");
                string sql = "select*from autosend where username='" + safeMsg + "' ";
                DataSet ds = DBClass.GetTableData(sql, "sql");
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // An exact hit replies with moneys alone; the partial matches below add the
                    // note that staff will follow up.
                    reply = ds.Tables[0].Rows[0]["moneys"].ToString();
                }
                else
                {
                    sql = "select*from autosend where username like '%" + safeMsg + "%' ";
                    ds = DBClass.GetTableData(sql, "sql");
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        reply = ds.Tables[0].Rows[0]["moneys"].ToString() + "（以上为自动回复内容，稍后客服会回复你）";
                    }
                    else
                    {
                        sql = "select*from autosend";
                        ds = DBClass.GetTableData(sql, "sql");
                        // Rows are scanned in table order and the first username found inside the
                        // message wins; with rows ticket then bus, the message bus ticket gets the
                        // ticket row's text. Each miss resets reply to the no-info text. An empty
                        // username matches any message, because IndexOf of an empty string is 0.
                        for (int cr = 0; cr < ds.Tables[0].Rows.Count; cr++)
                        {
                            if (askMsg.IndexOf(ds.Tables[0].Rows[cr]["username"].ToString()) >= 0)
                            {
                                reply = ds.Tables[0].Rows[cr]["moneys"].ToString() + "（以上为自动回复内容，稍后客服会回复你）";
                                break;
                            }
                            reply = "暂无此信息。(暂后客服人员会回复你）";
                        }
                    }
                }
                // Every text that reaches the lookup gets a reply, at worst one of the two no-info
                // texts.
                Response.Write(ResponseWeixin.ResponseText(reply, text.FromUserName, text.ToUserName));
                return;

            }


            // Texts holding lowercase letters are answered with the raw response body of the chat
            // API; a failed chat call throws and no reply is written.
            Response.Write(ResponseWeixin.ResponseText(sm.ReturnStr(usercontent), text.FromUserName, text.ToUserName));
            return;
            
        

        }
        else if (table.MsgType.Equals("image"))
        {
            // Image messages get a fixed three-article reply, with i running from 0 to 2 through
            // the titles and picture names.
            PicType picType = table.NewPicType(table.Xn);
            List<news> news = new List<news>();
            for (int i = 0; i < 3; i++)
        {
            news n = new news();
            n.Description = "这是消息" + i + "的描述！";
            n.PicUrl = "http://lwz.demo-media.example/images/" + i + ".jpg";
            n.Title = "这是图文消息" + i + "的标题";
            n.Url = "http://#";
            news.Add(n);
        }
        Response.Write(ResponseWeixin.ResponsePic(news, picType.FromUserName, picType.ToUserName));
        }
        else if (table.MsgType.Equals("location"))
        {
            // The coordinates are echoed back as the text received, without parsing.
            LocationType locationType = table.NewLocationType(table.Xn);
            Response.Write(ResponseWeixin.ResponseText("我收到了你发送的位置信息了，您在\n经度：" + locationType.Location_Y +
             "\n纬度：" + locationType.Location_X,
             locationType.FromUserName, locationType.ToUserName));
        }
        else if (table.MsgType.Equals(""))
        {
            // An empty or absent MsgType builds a LinkType and writes nothing.
            LinkType linkType = table.NewLinkType(table.Xn);
        }
        else if (table.MsgType.Equals("event"))
        {
            EventType eventType = table.NewEnentType(table.Xn);
            // CLICK keys are matched against the menu keys from Page_Load; an unknown key writes
            // nothing.
            if (eventType.Event.Equals("CLICK"))
            {

                if (eventType.EventKey.Equals("aboutus"))
                    {
                        List<news> news = new List<news>();

                        // One pass builds one article from basicinfo row 1 (the picture) and
                        // active row 2 (the body); if either row is missing, Rows[0] throws.
                        for (int i = 1; i < 2; i++)
                        {
                            news n = new news();

                            string sql = "select * from basicinfo where id=1";
                            DataSet ds = DBClass.GetTableData(sql, "sql");

                            string sql2 = "select * from active where id=2";
                            DataSet ds2 = DBClass.GetTableData(sql2, "sql");

                            // The description is the tag-stripped body, cut to 115 characters plus
                            // ... when longer. A 200-character text becomes its first 115
                            // characters and ..., while a 100-character text stays whole.
                            string htmlStr = GetNewContent(ds2.Tables[0].Rows[0]["content"].ToString());

                            string picpath = ds.Tables[0].Rows[0]["wxWelcomePic"].ToString();

                            string stitle = "示例客运";

                            if (GetNewContent(htmlStr).Length > 115)
                            {

                                htmlStr = htmlStr.Substring(0, 115) + "...";
                            }
                            n.Description = htmlStr;
                            // Pictures stored in basicinfo live under /admin/, while the service
                            // entries use fixed files under images/.
                            n.PicUrl = homeurl + "/admin/" + picpath;
                            n.Title = stitle == null ? "" : stitle;
                            n.Url = homeurl + "/mabout.html";
                            news.Add(n);
                        }
                        Response.Write(ResponseWeixin.ResponsePic(news, eventType.FromUserName, eventType.ToUserName));




                    }
                else if (eventType.EventKey.Equals("service6"))
                {
                    // service6 to service9 each read the active row with the same number and show
                    // a fixed picture, bb_1 to bb_4 in turn; only the body text comes from the
                    // database.
                    List<news> news = new List<news>();

                    for (int i = 1; i < 2; i++)
                    {
                        news n = new news();


                        string sql2 = "select * from active where id=6";
                        DataSet ds2 = DBClass.GetTableData(sql2, "sql");

                        string htmlStr = GetNewContent(ds2.Tables[0].Rows[0]["content"].ToString());

                        string picpath = "images/bb_1.jpg";

                        string stitle = "旅游包车-示例客运";

                        if (GetNewContent(htmlStr).Length > 115)
                        {

                            // 115 counts UTF-16 characters, so a Chinese text is cut after 115
                            // characters, not bytes.
                            htmlStr = htmlStr.Substring(0, 115) + "...";
                        }
                        n.Description = htmlStr;
                        n.PicUrl = homeurl + "/" + picpath;
                        n.Title = stitle == null ? "" : stitle;
                        n.Url = homeurl + "/mservice6.html";
                        news.Add(n);
                    }
                    Response.Write(ResponseWeixin.ResponsePic(news, eventType.FromUserName, eventType.ToUserName));




                }
                else if (eventType.EventKey.Equals("service7"))
                {
                    List<news> news = new List<news>();

                    for (int i = 1; i < 2; i++)
                    {
                        news n = new news();


                        string sql2 = "select * from active where id=7";
                        DataSet ds2 = DBClass.GetTableData(sql2, "sql");

                        string htmlStr = GetNewContent(ds2.Tables[0].Rows[0]["content"].ToString());

                        string picpath = "images/bb_2.jpg";

                        string stitle = "城市公交-示例客运";

                        if (GetNewContent(htmlStr).Length > 115)
                        {

                            htmlStr = htmlStr.Substring(0, 115) + "...";
                        }
                        n.Description = htmlStr;
                        n.PicUrl = homeurl + "/" + picpath;
                        n.Title = stitle == null ? "" : stitle;
                        n.Url = homeurl + "/mservice7.html";
                        news.Add(n);
                    }
                    Response.Write(ResponseWeixin.ResponsePic(news, eventType.FromUserName, eventType.ToUserName));




                }
                else if (eventType.EventKey.Equals("service8"))
                {
                    List<news> news = new List<news>();

                    for (int i = 1; i < 2; i++)
                    {
                        news n = new news();


                        string sql2 = "select * from active where id=8";
                        DataSet ds2 = DBClass.GetTableData(sql2, "sql");

                        string htmlStr = GetNewContent(ds2.Tables[0].Rows[0]["content"].ToString());

                        string picpath = "images/bb_3.jpg";

                        string stitle = "汽车租赁-示例客运";

                        if (GetNewContent(htmlStr).Length > 115)
                        {

                            htmlStr = htmlStr.Substring(0, 115) + "...";
                        }
                        n.Description = htmlStr;
                        n.PicUrl = homeurl + "/" + picpath;
                        n.Title = stitle == null ? "" : stitle;
                        n.Url = homeurl + "/mservice8.html";
                        news.Add(n);
                    }
                    Response.Write(ResponseWeixin.ResponsePic(news, eventType.FromUserName, eventType.ToUserName));




                }
                else if (eventType.EventKey.Equals("service9"))
                {
                    List<news> news = new List<news>();

                    for (int i = 1; i < 2; i++)
                    {
                        news n = new news();


                        string sql2 = "select * from active where id=9";
                        DataSet ds2 = DBClass.GetTableData(sql2, "sql");

                        string htmlStr = GetNewContent(ds2.Tables[0].Rows[0]["content"].ToString());

                        string picpath = "images/bb_4.jpg";

                        string stitle = "出租车-示例客运";

                        if (GetNewContent(htmlStr).Length > 115)
                        {

                            htmlStr = htmlStr.Substring(0, 115) + "...";
                        }
                        n.Description = htmlStr;
                        n.PicUrl = homeurl + "/" + picpath;
                        n.Title = stitle == null ? "" : stitle;
                        n.Url = homeurl + "/mservice9.html";
                        news.Add(n);
                    }
                    Response.Write(ResponseWeixin.ResponsePic(news, eventType.FromUserName, eventType.ToUserName));




                }
  
                else if (eventType.EventKey.Equals("busline"))
                {
                    List<news> news = new List<news>();

                    for (int i = 1; i < 2; i++)
                    {
                        news n = new news();


                        // busline reads active row 10 and links to mservice10.html.
                        string sql2 = "select * from active where id=10";
                        DataSet ds2 = DBClass.GetTableData(sql2, "sql");

                        string htmlStr = GetNewContent(ds2.Tables[0].Rows[0]["content"].ToString());

                        string picpath = "images/buslinepic.jpg";

                        string stitle = "条线查询-示例客运";

                        if (GetNewContent(htmlStr).Length > 115)
                        {

                            htmlStr = htmlStr.Substring(0, 115) + "...";
                        }
                        n.Description = htmlStr;
                        n.PicUrl = homeurl + "/" + picpath;
                        n.Title = stitle == null ? "" : stitle;
                        n.Url = homeurl + "/mservice10.html";
                        news.Add(n);
                    }
                    Response.Write(ResponseWeixin.ResponsePic(news, eventType.FromUserName, eventType.ToUserName));




                }
                else if (eventType.EventKey.Equals("newinfo"))
                {
                    List<news> news = new List<news>();

                    // Only news rows with a non-empty images value are read, newest id first; six
                    // are fetched but at most five are used.
                    string sql = "select top 6 * from news where images<>'' order by id desc";
                    DataSet  ds = DBClass.GetTableData(sql, "sql");
                    int newscount = 5;
                    // newscount is the row count when 5 or fewer rows came back, and 5 otherwise,
                    // so 3 rows give 3 articles and 6 rows give 5.
                    if (ds.Tables[0].Rows.Count <= 5)
                    {
                        newscount = ds.Tables[0].Rows.Count;
                    }
                        for (int i = 0; i < newscount; i++)
                    {
                        news n = new news();
                        string htmlStr = GetNewContent(ds.Tables[0].Rows[i]["content"].ToString());

                        if (GetNewContent(htmlStr).Length > 115)
                        {

                            htmlStr = htmlStr.Substring(0, 115) + "...";
                        }
                        n.Description = htmlStr;
                        // Picture paths from news are relative to /admin/.
                        n.PicUrl = homeurl + "/admin/" + ds.Tables[0].Rows[i]["images"].ToString();
                        n.Title = ds.Tables[0].Rows[i]["title"].ToString(); ;
                        // The article link is mnewsview_{type}_{id}.html, so type 2 and id 37 give
                        // mnewsview_2_37.html.
                        n.Url = homeurl + "/mnewsview_" + ds.Tables[0].Rows[i]["type"].ToString() + "_" + ds.Tables[0].Rows[i]["id"].ToString() + ".html";
                        news.Add(n);
                    }
                    Response.Write(ResponseWeixin.ResponsePic(news, eventType.FromUserName, eventType.ToUserName));




                }
                else if (eventType.EventKey.Equals("joinus"))
                {
                    List<news> news = new List<news>();

                    for (int i = 1; i < 2; i++)
                    {
                        news n = new news();

                        string sql = "select * from basicinfo where id=1";
                        DataSet ds = DBClass.GetTableData(sql, "sql");

                        // joinus reads active row 19 for its body and basicinfo row 1 for its
                        // picture.
                        string sql2 = "select * from active where id=19";
                        DataSet ds2 = DBClass.GetTableData(sql2, "sql");

                        string htmlStr = GetNewContent(ds2.Tables[0].Rows[0]["content"].ToString());

                        string picpath = ds.Tables[0].Rows[0]["wxWelcomePic"].ToString();

                        string stitle = "人才招聘-示例客运";

                        if (GetNewContent(htmlStr).Length > 115)
                        {

                            htmlStr = htmlStr.Substring(0, 115) + "...";
                        }
                        n.Description = htmlStr;
                        n.PicUrl = homeurl + "/admin/" + picpath;
                        n.Title = stitle == null ? "" : stitle;
                        n.Url = homeurl + "/mabout19.html";
                        news.Add(n);
                    }
                    Response.Write(ResponseWeixin.ResponsePic(news, eventType.FromUserName, eventType.ToUserName));




                }
                else if (eventType.EventKey.Equals("contactus"))
                {
                    List<news> news = new List<news>();

                    for (int i = 1; i < 2; i++)
                    {
                        news n = new news();

                        string sql = "select * from basicinfo where id=1";
                        DataSet ds = DBClass.GetTableData(sql, "sql");

                        // contactus reads active row 5 for its body and basicinfo row 1 for its
                        // picture.
                        string sql2 = "select * from active where id=5";
                        DataSet ds2 = DBClass.GetTableData(sql2, "sql");

                        string htmlStr = GetNewContent(ds2.Tables[0].Rows[0]["content"].ToString());

                        string picpath = ds.Tables[0].Rows[0]["wxWelcomePic"].ToString();

                        string stitle = "联系我们-示例客运";

                        if (GetNewContent(htmlStr).Length > 115)
                        {

                            htmlStr = htmlStr.Substring(0, 115) + "...";
                        }
                        n.Description = htmlStr;
                        n.PicUrl = homeurl + "/admin/" + picpath;
                        n.Title = stitle == null ? "" : stitle;
                        n.Url = homeurl + "/mabout5.html";
                        news.Add(n);
                    }
                    Response.Write(ResponseWeixin.ResponsePic(news, eventType.FromUserName, eventType.ToUserName));




                }
            }
            // subscribe sends the welcome article built from the wxWelcome fields of basicinfo.
            if (eventType.Event.Equals("subscribe"))
            {
                List<news> news = new List<news>();

                for (int i = 1; i < 2; i++)
                {
                    news n = new news();

                    string sql = "select * from basicinfo where id=1";
                    DataSet ds = DBClass.GetTableData(sql, "sql");

                    string htmlStr = ds.Tables[0].Rows[0]["wxWelcome"].ToString();

                    string picpath = ds.Tables[0].Rows[0]["wxWelcomePic"].ToString();

                    string stitle = ds.Tables[0].Rows[0]["wxWelcomeTitle"].ToString();

                    // The welcome text is cut by raw length without stripping tags, so markup
                    // counts toward the 115 characters.
                    if (htmlStr.Length > 115)
                    {

                        htmlStr = htmlStr.Substring(0, 115) + "...";
                    }
                    n.Description = htmlStr ;
                    n.PicUrl = homeurl + "/admin/" + picpath;
                    // CompanyPic is reset here to the /admin/ picture path.
                    CompanyPic = homeurl + "/admin/" + picpath;
                    n.Title = stitle == null ? "" : stitle;
                    n.Url = homeurl + "/mabout.html";
                    news.Add(n);
                }
                Response.Write(ResponseWeixin.ResponsePic(news, eventType.FromUserName, eventType.ToUserName));




            }



         
        }


    }

    /// <summary>
    /// 验证微信签名
    /// 
    /// * 将token、timestamp、nonce三个参数进行字典序排序
    /// * 将三个参数字符串拼接成一个字符串进行sha1加密
    /// * 开发者获得加密后的字符串可与signature对比，标识该请求来源于微信
    /// </summary>
    /// <returns></returns>
    public void valid()
    {
        // echostr is written back only with a valid signature and a non-empty echostr;
        // Response.End then stops the page, so nothing else is written.
        string echoStr = Request.QueryString["echostr"];
        if (checkSignature())
        {
            if (!string.IsNullOrEmpty(echoStr))
            {

                Response.Write(echoStr);
                Response.End();
            }
        }
    }


    /// <summary>
    /// Static, so all page instances in the application share the lock and the appends to txt.txt
    /// run one at a time.
    /// </summary>
    private static readonly object txtLock = new object();

    /// <summary>
    /// 验证微信签名
    /// </summary>
    /// <returns></returns>
    private bool checkSignature()
    {
        string signature = Request.QueryString["signature"];
        string timestamp = Request.QueryString["timestamp"];
        string nonce = Request.QueryString["nonce"];


        // Token, timestamp and nonce are sorted ordinally, joined and hashed with SHA-1. With
        // timestamp 1700 and nonce abc, digits sort before letters, so 1700 comes before abc. A
        // missing timestamp or nonce is null, which sorts first and joins as empty text.
        string[] ArrTmp = { TOKEN, timestamp, nonce };
        Array.Sort(ArrTmp, StringComparer.Ordinal);     //字典排序
        string tmpStr = string.Join("", ArrTmp);
        // The helper returns uppercase hex, hence the lowercasing before the comparison with the
        // lowercased signature.
        tmpStr = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(tmpStr, "SHA1");
        tmpStr = tmpStr.ToLower();
        string path = Server.MapPath("txt.txt");
        //同时来的请求依次写入日志文件，不同时打开它
        lock (txtLock)
        {
            // Every check appends one line holding the signature and timestamp to txt.txt beside
            // the page.
            FileStream fs = new FileStream(path, FileMode.Append);
            StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.GetEncoding("UTF-8"));
            sw.Flush();
            string str = "signature=" + signature + ",timestamp=" + timestamp;
            sw.WriteLine(str);
            sw.Flush();
            sw.Close();
        }
        // A missing signature always fails.
        if (signature != null && tmpStr.Equals(signature.ToLower()))
        {

            return true;
        }
        else
        {
            return false;

        }

    }

    /// <summary>
    /// 响应用户发过来的信息，如用户发送的是文本信息，会返回该文本信息。
    /// </summary>
    public void ResponseMsg(HttpContext context)
    {
        //1.接受数据
        string postString = string.Empty;
        // An empty body ends the response here with a text/plain content type, before any XML
        // parsing.
        using (StreamReader sr = new StreamReader(context.Request.InputStream))
        {
            postString = sr.ReadToEnd();
        }
        if (string.IsNullOrEmpty(postString))
        {
            context.Response.ContentType = "text/plain";
            context.Response.End();
        }

        XmlDocument xDoc = new XmlDocument();
        xDoc.LoadXml(postString);
        // With a non-empty body, MsgType, ToUserName and FromUserName must all exist; a missing
        // node makes InnerText throw.
        string MsgType = xDoc.DocumentElement.SelectSingleNode("MsgType").InnerText;
        //建议用这种方式判断用户发送消息的内容，因为根据微信的开发文档推断：微信会把所有的xml
        //标签给收集齐再发送给服务器，换言之服务器需要接受比一般的soap请求还多的消息后，才会收到用户发送的消息，
        //那么如果用户发送的不是文本信息，用Doc.DocmentElement.SelectSingleNode("Content").InnerText方式获取的话，就
        //会引发该节点为空,从而导致服务器异常。
        string toUser = xDoc.DocumentElement.SelectSingleNode("ToUserName").InnerText;
        string fromUser = xDoc.DocumentElement.SelectSingleNode("FromUserName").InnerText;

        string resXml = string.Empty;
        string content = string.Empty;
        if (MsgType != "")
        {
            // The reply swaps the parties: the sender becomes ToUserName and the account becomes
            // FromUserName.
            string localUser = fromUser;
            string serverUser = toUser; //在开发者模式下此节点是微信自动生成的
            DateTime time = DateTime.Now;
            switch (MsgType)
            {
                case "event"://匹配事件
                    string msgContent = "text";
                    resXml = "<xml><ToUserName><![CDATA[{0}]]></ToUserName><FromUserName><![CDATA[{1}]]></FromUserName><CreateTime>{2}</CreateTime><MsgType><![CDATA[{3}]]></MsgType><Content><![CDATA[{4}]]></Content><FuncFlag>0</FuncFlag></xml>";
                    content = "欢迎加入公共微信账号";
                    // CreateTime here is DateTime.Now formatted as text, not the Unix seconds that
                    // ResponseWeixin writes.
                    resXml = string.Format(resXml, localUser, serverUser, time, msgContent, content);
                    context.Response.Write(resXml);
                    break;
                default:
                    // Any other type writes resXml while it is still empty.
                    context.Response.Write(resXml);
                    break;
            }
        }
        else
        { }

    }

    /// <summary>
    /// 获取新闻的简介
    /// </summary>
    /// <param name="htmlStr"></param>
    /// <returns></returns>
    public string GetNewContent(string htmlStr)
    {
        string NewContent = htmlStr;
        // Each < is removed together with everything up to the next >, or up to the end when no >
        // follows, so <p>Hi</p> gives Hi and a<b gives a. Entities such as &nbsp; are kept.
        Regex re = new Regex("<[^>]*[>]?", RegexOptions.IgnoreCase);
        if (re.IsMatch(NewContent))
        {
            NewContent = re.Replace(NewContent, "");
        }
        return NewContent;
    }
}
