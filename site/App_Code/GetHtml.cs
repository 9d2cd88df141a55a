using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Net;
using System.IO;


/// <summary>
/// GetHtml 的摘要说明
/// </summary>
public class GetHtml
{

    public string templatename;
    public string topcontent;
    public string contenttxt2;
    public string keytitle;
    /// <summary>
    /// Raw response text of the lookup against the "licenceserver" address, kept after
    /// GetHtmlContent has run.
    /// </summary>
    public string strcheck;



    /// <summary>
    /// Set from a `&lt;newslist&gt;` pid attribute or the pid query value, and never reset, so a
    /// later `&lt;newslist&gt;` without pid reuses the previous block's value.
    /// </summary>
    public int newsid = 0;//新闻菜单的父级Id
    /// <summary>
    /// Defaults to 0, which makes the news query a "select top 0" that returns no rows unless the
    /// block has a num attribute; like newsid, it keeps its value across blocks.
    /// </summary>
    public int newsnum = 0; //显示新闻的数量



    /// <summary>
    /// Page number used to skip rows in the product and news queries: skip = num * (pageid - 1). It
    /// is overwritten by the page query value and stays set for every later list block on the same
    /// instance.
    /// </summary>
    public int pageid=1; //产品分页的页码
    public string contenttxt1 = "";


    /// <summary>
    /// Scratch pair shared by all tag passes: listcontent1 normally holds the inner template being
    /// repeated and listcontent2 the accumulated output, which starts as a single space. Every pass
    /// overwrites both, so their values are only meaningful inside one pass.
    /// </summary>
    public string listcontent1;
    public string listcontent2;
    public string listcontent3;
    public string listcontent4;
    /// <summary>
    /// Keeps the last include file path; an `&lt;include&gt;` without a file attribute fetches the
    /// previous path again.
    /// </summary>
    public string fileurl = "";


    /// <summary>
    /// Final rendered page produced by GetUrl.
    /// </summary>
    public string htmlcotent 
    {
        get;
        set;
    }
    public string recordKey//查询条件 
    {
        get; set; 
    }

    /// <summary>
    /// 获取页面第一次加载
    /// </summary>
    /// <param name="name"></param>
    /// <param name="pageurl"></param>
    public void GetUrl(string name ,string pageurl)
    {
        // Assigned here, but no code shown reads it.
        templatename = "template"; //模板文件夹名称

        string urlyunshuHost=System.Configuration.ConfigurationManager.AppSettings["SiteUrl"];

        string url = urlyunshuHost + "/" + name + "/" + pageurl;//远程模板链接

        // On a failed download GetPage returns an error sentence starting with "urlno" rather than
        // throwing, and that sentence is still passed on for tag expansion.
        htmlcotent = GetPage(url);//获取远程模板内容
        htmlcotent = GetHtmlContent(htmlcotent);//取远程模板内容，并转义 
        
        
    }


    /// <summary>
    /// include获取底部内容
    /// </summary>
    public string GetFile(string hosturl,string htmltext)
    {
        // Search cursor, so each iteration looks for the next `<include` after the one just
        // handled.
        int m = 0;

        // At most five include tags are expanded per call; any further ones remain in the output
        // as written.
        for (int k = 0; k < 5; k++)
        {

            // The test uses > 0, so a tag at position 0 of the text counts as absent; the same
            // convention holds for every tag search below.
            if (htmltext.IndexOf("<include", m) > 0)
            {
                int inludeCntS = htmltext.IndexOf("<include", m);
                int inludeCntE = htmltext.IndexOf(">", inludeCntS) + 1;

                // The cursor moves past the opening tag's ">" before the replacement below changes
                // the text's length. The next search therefore restarts from an offset measured in
                // the old text.
                m = htmltext.IndexOf(">", inludeCntS) + 1;

                listcontent1 = htmltext.Substring(inludeCntE, htmltext.IndexOf("</include>", inludeCntE) - inludeCntE);
                listcontent2 = " ";

                // Whole element from `<include` through the 10 characters of "</include>"; this
                // exact text is what gets replaced. A missing closing tag makes IndexOf return -1
                // and Substring throw.
                string contentTxt1 = htmltext.Substring(inludeCntS, htmltext.IndexOf("</include>", inludeCntE) + 10 - inludeCntS);

                if (contentTxt1.IndexOf("file=\"") > 0)
                {
                    // The +6 skips `file="`. For `<include file="foot.html"></include>`, fileurl
                    // becomes "foot.html".
                    int sLength = contentTxt1.IndexOf("file=\"");
                    fileurl = contentTxt1.Substring(sLength + 6, contentTxt1.IndexOf("\"", sLength + 6) - (sLength + 6));
                }

                // Plain concatenation, so hosturl must end with whatever separator the file path
                // needs.
                string filecontent = GetPage(hosturl + fileurl);
                // A separate instance expands the included file, so its scratch fields and
                // keytitle do not disturb this instance's. It still runs every pass of
                // GetHtmlContent, including the database lookups and the licence block.
                GetHtml gt = new GetHtml();
                filecontent = gt.GetHtmlContent(filecontent);

                // String.Replace swaps every identical copy of the element, so duplicate include
                // elements are all filled from one fetch.
                htmltext = htmltext.Replace(contentTxt1, filecontent);


            }
        }

        return htmltext;
    }




    /// <summary>
    /// 转义页面标签
    /// </summary>
    /// <param name="htmltext"></param>
    /// <returns></returns>
    public string GetHtmlContent(string htmltext)
    {

        //获取基本设置title
        if (htmltext.IndexOf("<title>") > 0)
        {
            // The guard tests for "<title>" but the start is found with "<title", which is the
            // same position whenever the guard passes.
            int titleStart = htmltext.IndexOf("<title");
            int titleEnd = htmltext.IndexOf(">", titleStart) + 1;
            listcontent1 = htmltext.Substring(titleEnd, htmltext.IndexOf("</title>", titleEnd) - titleEnd);
            listcontent2 = " ";

            // Whole title element; the +8 is the length of "</title>".
            string titletxt = htmltext.Substring(titleStart, htmltext.IndexOf("</title>", titleStart) + 8 - titleStart);

            string sqlbase = "select * from basicinfo where id=1";
            // Site settings come from row id=1 of basicinfo. Row 0 is read without a count check,
            // so an empty result throws.
            DataSet dsbase = DBClass.GetTableData(sqlbase, "sql");

            listcontent2 =  dsbase.Tables["sql"].Rows[0]["title"].ToString();

            // This sets the site title for now. The closing title pass near the end of this method
            // replaces it again, with the accumulated keytitle in front.
            htmltext = htmltext.Replace(titletxt, "<title>" + listcontent2 + "</title>");

           }


        //获取基本设置keywords
        if (htmltext.IndexOf("<meta name=\"keywords\"") > 0)
        {
            int titleStart = htmltext.IndexOf("<meta name=\"keywords");
            int titleEnd = htmltext.IndexOf(">", titleStart) + 1;
            // Only the opening meta tag up to its first ">" is taken, so the content attribute
            // must sit inside that span.
            listcontent1 = htmltext.Substring(titleStart, titleEnd - titleStart);

            string sqlbase = "select * from basicinfo where id=1";
            DataSet dsbase = DBClass.GetTableData(sqlbase, "sql");

            string title = dsbase.Tables["sql"].Rows[0]["keywords"].ToString();
            // Keywords are inserted at the start of the existing content value. For example,
            // `content="abc"` with keywords "k1" becomes `content="k1abc"`.
            listcontent2 = listcontent1.Replace("content=\"", "content=\"" + title);

            htmltext = htmltext.Replace(listcontent1, listcontent2);

        }

        //获取基本设置discription
        if (htmltext.IndexOf("<meta name=\"description\"") > 0)
        {
            int titleStart = htmltext.IndexOf("<meta name=\"description");
            int titleEnd = htmltext.IndexOf(">", titleStart) + 1;
            listcontent1 = htmltext.Substring(titleStart, titleEnd - titleStart);

            string sqlbase = "select * from basicinfo where id=1";
            DataSet dsbase = DBClass.GetTableData(sqlbase, "sql");

            string title = dsbase.Tables["sql"].Rows[0]["discription"].ToString();
             // The column name "discription" is used as the database spells it.
             listcontent2 = listcontent1.Replace("content=\"", "content=\"" +  title);

            htmltext = htmltext.Replace(listcontent1, listcontent2);

        }




        //转义图片路径
        int n = 0;
        // Rewrites up to 65 src attributes so relative asset paths resolve under the "template/"
        // folder.
        for (int k = 0; k < 65; k++)
        {
            if (htmltext.IndexOf("src=\"", n) > 0)
            {
                int titleStart = htmltext.IndexOf("src=\"", n);
                // The cursor moves just past this tag's ">" before the edit. The inserted prefix
                // shifts the text right, so the next search starts inside the rewritten span,
                // which lies after its own src.
                n = htmltext.IndexOf(">", titleStart) + 1;
                // attrs runs from `src="` to the next ">", for example `src="a.png" alt="">`.
                string attrs = htmltext.Substring(titleStart, htmltext.IndexOf(">", titleStart) + 1 - titleStart);

                // Sources that contain `{imgurl}` are left unchanged because the list and content
                // passes later fill them with stored image paths.
                if (attrs.IndexOf("{imgurl}") < 0)
                {
                    // Replace acts on every `src="` inside the span, so `src="a.png">` becomes
                    // `src="template/a.png">`.
                    string title = attrs.Replace("src=\"", "src=\"template/");

                    // Remove plus Insert at the known offset edits only this occurrence, whereas
                    // String.Replace on the whole page would also change identical spans
                    // elsewhere.
                    htmltext = htmltext.Remove(titleStart, attrs.Length).Insert(titleStart, title);
                }
            }
        }

        //转义css js路径
        int u = 0;
        // Up to 15 `<link>` tags get the same "template/" prefix on their href. Script tags are
        // covered by the src pass above.
        for (int k = 0; k < 15; k++)
        {
            if (htmltext.IndexOf("<link", u) > 0)
            {
                int titleStart = htmltext.IndexOf("<link", u);
                u = htmltext.IndexOf(">", titleStart) + 1;
                string attrs = htmltext.Substring(titleStart, htmltext.IndexOf(">", titleStart) + 1 - titleStart);

                // Link tags without an href are skipped but still move the cursor past them.
                if (attrs.IndexOf("href=\"") > -1)
                {
                     string title = attrs.Replace("href=\"", "href=\"template/");

                    htmltext = htmltext.Remove(titleStart, attrs.Length).Insert(titleStart, title);
                }
            }
        }


        //栏目表循环
        //topmenu-----------------------------------------------
        string memus1 = "";
        string memus2 = "";
        // Top menu expansion: the inner template is repeated once per visible top-level menu row
        // and, when it holds a `<topmenu2>` block, that block is repeated per child row.
        if (htmltext.IndexOf("<topmenu1") > 0)
        {
            string memutitle = "";


            int parentnamestart = htmltext.IndexOf("<topmenu1");
            int parentnameend = htmltext.IndexOf(">", parentnamestart) + 1;
            // This closing-tag search has no start offset, so the first "</topmenu1>" anywhere in
            // the page is used.
            memus1 = htmltext.Substring(parentnameend, htmltext.IndexOf("</topmenu1>") - parentnameend);
            memus2 = " ";

            // The +11 is the length of "</topmenu1>"; menutxt is the full block that gets replaced
            // at the end.
            string menutxt = htmltext.Substring(parentnamestart, htmltext.IndexOf("</topmenu1>", parentnamestart) + 11 - parentnamestart);

            if (memus1.IndexOf("<topmenu2", 0) > 0)
            {

                // memutitle is the markup before the nested `<topmenu2>`, that is, the first-level
                // item template.
                memutitle = memus1.Substring(0, memus1.IndexOf("<topmenu2", 0));
            }


            // Top-level entries are rows with parent_id=0 and show=1, ordered by p_value.
            string menusql = "select * from webmenu where parent_id=0 and show=1 order by p_value asc";
            DataSet memusds = DBClass.GetTableData(menusql, "sql");

            for (int k = 0; k < memusds.Tables["sql"].Rows.Count; k++)
            {
                string contentname3 ="";
                if (memus1.IndexOf("<topmenu2", 0) > 0)
                {

                    // Placeholders are filled only in the first-level prefix, so the nested block
                    // stays raw until the child pass below.
                    contentname3 =memutitle.Replace("{title}", memusds.Tables["sql"].Rows[k]["title"].ToString());
                    // Item ids take the form "top" + id, and the `{topid}` substitution near the
                    // end of this method produces values in the same form.
                    contentname3 = contentname3.Replace("{id}", "top" + memusds.Tables["sql"].Rows[k]["id"].ToString());

                    // The link name is type + "_" + otherpage + id + ".html" when otherpage is
                    // set, else type + id + ".html". For example, type "news", id 5 gives
                    // "news5.html", and with otherpage "b" it gives "news_b5.html".
                    if (memusds.Tables["sql"].Rows[k]["otherpage"] != null && memusds.Tables["sql"].Rows[k]["otherpage"].ToString() != "")
                    {
                        contentname3 = contentname3.Replace("{url}", memusds.Tables["sql"].Rows[k]["type"].ToString() + "_" + memusds.Tables["sql"].Rows[k]["otherpage"].ToString() + memusds.Tables["sql"].Rows[k]["id"].ToString() + ".html");
                    }
                    else
                    {
                        contentname3 = contentname3.Replace("{url}", memusds.Tables["sql"].Rows[k]["type"].ToString() + memusds.Tables["sql"].Rows[k]["id"].ToString() + ".html");
                    }



                    // A full copy of the inner template is appended, with only its first-level
                    // prefix swapped for the filled one.
                    memus2 = memus2 + memus1.Replace(memutitle, contentname3);
                }
                else
                {
                    // In the flat form the replacements run over the whole accumulated string.
                    // Earlier copies have no placeholders left, so only the newly appended copy
                    // changes.
                    memus2 = memus2 + memus1.Replace("{title}", memusds.Tables["sql"].Rows[k]["title"].ToString());
                    memus2 = memus2.Replace("{id}", "top" + memusds.Tables["sql"].Rows[k]["id"].ToString());


                    if (memusds.Tables["sql"].Rows[k]["otherpage"] != null && memusds.Tables["sql"].Rows[k]["otherpage"].ToString() != "")
                    {
                        memus2 = memus2.Replace("{url}", memusds.Tables["sql"].Rows[k]["type"].ToString() + "_" + memusds.Tables["sql"].Rows[k]["otherpage"].ToString() + memusds.Tables["sql"].Rows[k]["id"].ToString() + ".html");
                    }
                    else
                    {
                        memus2 = memus2.Replace("{url}", memusds.Tables["sql"].Rows[k]["type"].ToString() + memusds.Tables["sql"].Rows[k]["id"].ToString() + ".html");
                    }
                }

                // The test is on the accumulated output. The `<topmenu2>` wrapper tags are never
                // removed, so once one nested copy has been appended the test stays true.
                if (memus2.IndexOf("<topmenu2") >= 0)
                {

                    //二级

                    int parentnamestart2 = memus1.IndexOf("<topmenu2");
                    int parentnameend2 = memus1.IndexOf(">", parentnamestart2) + 1;
                    // memussubs is the raw second-level template, taken from the original inner
                    // template each time.
                    string memussubs = memus1.Substring(parentnameend2, memus1.IndexOf("</topmenu2>", parentnameend2) - parentnameend2);
                    string memussubs2 = " ";

                    // The current row's children are loaded by its ID, with the same show and
                    // p_value rules as the top level.
                    string menusql2 = "select * from webmenu where parent_id=" + memusds.Tables["sql"].Rows[k]["ID"].ToString() + " and show=1 order by p_value asc";
                    DataSet memusds2 = DBClass.GetTableData(menusql2, "sql");

                    for (int k2 = 0; k2 < memusds2.Tables["sql"].Rows.Count; k2++)
                    {
                        memussubs2 = memussubs2 + memussubs.Replace("{title}", memusds2.Tables["sql"].Rows[k2]["title"].ToString());
                        

                        // The child link uses the parent row's otherpage with the child's own type
                        // and id. For example, parent otherpage "b" and child type "news", id 9
                        // give "news_b9.html".
                        if (memusds.Tables["sql"].Rows[k]["otherpage"] != null && memusds.Tables["sql"].Rows[k]["otherpage"].ToString() != "")
                        {
                            memussubs2 = memussubs2.Replace("{url}", memusds2.Tables["sql"].Rows[k2]["type"].ToString() + "_" + memusds.Tables["sql"].Rows[k]["otherpage"].ToString() + memusds2.Tables["sql"].Rows[k2]["id"].ToString() + ".html");
                        }
                        else
                        {
                            memussubs2 = memussubs2.Replace("{url}", memusds2.Tables["sql"].Rows[k2]["type"].ToString() + memusds2.Tables["sql"].Rows[k2]["id"].ToString() + ".html");
                        }




                        memussubs2 = memussubs2.Replace("{id}", "top" + memusds2.Tables["sql"].Rows[k2]["id"].ToString());

                    }

                    // The raw child template still present in the newest copy is replaced by the
                    // filled children. A row with no children leaves a single space there.
                    memus2 = memus2.Replace(memussubs, memussubs2);

                }



            }

            // The whole `<topmenu1>` block, tags included, gives way to the generated menu.
            htmltext = htmltext.Replace(menutxt, memus2);

            //授权检查
            if (HttpContext.Current.Request.Cookies["copyright"] == null && HttpContext.Current.Request.Url.Host.ToString().IndexOf("192.168") < 0 && HttpContext.Current.Request.Url.Host.ToString().IndexOf("local") < 0)
            {
                string hostname = HttpContext.Current.Request.Url.Host.ToString();
                if (hostname.IndexOf(".") > 0 && hostname.IndexOf(".", hostname.IndexOf(".") + 1) > 0)
                {
                    hostname = hostname.Substring(hostname.IndexOf(".") + 1, hostname.Length - hostname.IndexOf(".") - 1);
                }

                // GetPage turns failures into text starting with "urlno", so the checks below
                // always receive a string.
                strcheck = GetPage(System.Configuration.ConfigurationManager.AppSettings["licenceserver"] + "?url=" + hostname);

                HttpCookie copycookie = new HttpCookie("copyright");
                // All three cookies expire after one minute, so a browser that returns them
                // repeats this lookup at most about once a minute.
                copycookie.Expires = DateTime.Now.AddMinutes(1);
                HttpCookie opencookie = new HttpCookie("urlopen");
                opencookie.Expires = DateTime.Now.AddMinutes(1);
                HttpCookie txtcookie = new HttpCookie("urltxt");
                txtcookie.Expires = DateTime.Now.AddMinutes(1);

                // grate becomes "1" when the reply contains "right" + host; otherwise it is "0"
                // when the reply contains "urlcheck" + host, else "no".
                if (strcheck.IndexOf("right" + hostname) >= 0)
                {
                    copycookie.Values["grate"] = "1";
                }
                else
                {
                    copycookie.Values["grate"] = "no";
                    if (strcheck.IndexOf("urlcheck" + hostname) >= 0)
                    {
                        copycookie.Values["grate"] = "0";
                    }
                }

                if (strcheck.IndexOf("<urltxt>") > 0)
                {
                    // The +8 skips "<urltxt>"; the text up to "</urltxt>" is stored in the urltxt
                    // cookie.
                    txtcookie.Value = strcheck.Substring(strcheck.IndexOf("<urltxt>") + 8, strcheck.IndexOf("</urltxt>") - strcheck.IndexOf("<urltxt>") - 8);
                }

                opencookie.Value = "urlok";
                // GetPage's error text also begins with "urlno", so a failed lookup sets urlopen
                // to "urlno", and the bottom bar below is then not shown.
                if (strcheck.IndexOf("urlno") > -1)
                {
                    opencookie.Value = "urlno";
                }

                // These cookies reach the browser with this response, and the test below reads
                // request cookies, so new values take effect from the next request.
                HttpContext.Current.Response.Cookies.Add(copycookie);
                HttpContext.Current.Response.Cookies.Add(opencookie);
                HttpContext.Current.Response.Cookies.Add(txtcookie);
            }

            if (HttpContext.Current.Request.Cookies["copyright"] != null && HttpContext.Current.Request.Cookies["copyright"].Values["grate"].ToString() != "1" && HttpContext.Current.Request.Cookies["urlopen"] != null && HttpContext.Current.Request.Cookies["urlopen"].Value.ToString() != "urlno")
            {
                string grate = HttpContext.Current.Request.Cookies["copyright"].Values["grate"].ToString();
                string granttxt = "";
                if (grate == "no")
                {
                    granttxt = "未授权使用！";
                }
                if (grate == "0")
                {
                    granttxt = "已申请授权，等待审核。";
                }
                if (HttpContext.Current.Request.Cookies["urltxt"] != null && HttpContext.Current.Request.Cookies["urltxt"].Value.ToString() != "")
                {
                    // Cookie text is HTML-encoded before it is written into the page.
                    granttxt = granttxt + HttpUtility.HtmlEncode(HttpContext.Current.Request.Cookies["urltxt"].Value.ToString());
                }

                // The bar is appended after the whole document text, past any closing html tag,
                // and relies on fixed positioning to appear.
                htmltext = htmltext + "<div style='width:100%;height:55px;line-height:55px;position:fixed;bottom:0px;z-index:999;text-align:center;background-color:#f4f3f3;font-size:22px;font-family:微软雅黑;'>网址:" + HttpUtility.HtmlEncode(HttpContext.Current.Request.Url.Host.ToString()) + granttxt + "</div>";
            }

        }

        //------------------------------------------------------

        //左侧导航开始
        string leftmenu1 = "";
        string leftmenu2 = "";
        // Left menu expansion: like the top menu, but the rows are the children or siblings of one
        // menu node, and ids get the prefix "left".
        if (htmltext.IndexOf("<leftmenu1") > 0)
        {
            string ptitle = "";


            int parentnamestart = htmltext.IndexOf("<leftmenu1");
            int parentnameend = htmltext.IndexOf(">", parentnamestart) + 1;
            leftmenu1 = htmltext.Substring(parentnameend, htmltext.IndexOf("</leftmenu1>") - parentnameend);
            leftmenu2 = " ";

            // The +12 is the length of "</leftmenu1>".
            string lefttxt = htmltext.Substring(parentnamestart, htmltext.IndexOf("</leftmenu1>", parentnamestart) + 12 - parentnamestart);

            if (leftmenu1.IndexOf("<leftmenu2", 0) > 0)
            {

                ptitle = leftmenu1.Substring(0, leftmenu1.IndexOf("<leftmenu2", 0));
            }

            int contentfatherid = 0;
            if (lefttxt.IndexOf("pid=\"") > 0)
            {
                int artPid = lefttxt.IndexOf("pid=\"");

                // A pid attribute sets the node; non-numeric text makes Convert.ToInt32 throw a
                // FormatException.
                contentfatherid = System.Convert.ToInt32(lefttxt.Substring(artPid + 5, lefttxt.IndexOf("\"", artPid + 5) - artPid - 5).ToString());
            }

            if (HttpContext.Current.Request.QueryString["pid"] != null && HttpContext.Current.Request.QueryString["pid"].ToString() != "")
            {
                // A pid query value overrides the attribute, with the same exception on
                // non-numeric input.
                contentfatherid = System.Convert.ToInt32(HttpContext.Current.Request.QueryString["pid"].ToString());
            }


            // This query is only used to see where the node sits: its first row, in id order,
            // decides which list to show.
            string menusql = "select * from webmenu where parent_id=" + contentfatherid + " or id=" + contentfatherid + " and show=1 order by id asc";
            DataSet memusds = DBClass.GetTableData(menusql, "sql");
            // No rows, or a first row at top level, lists the node's own children. Otherwise the
            // siblings are listed under the first row's parent. For example, pid 3 (top level)
            // lists the children of 3, and pid 7 (parent 3, no children) lists the children of 3,
            // i.e. the siblings of 7.
            if (memusds.Tables["sql"].Rows.Count == 0 || memusds.Tables["sql"].Rows[0]["parent_id"].ToString() == "0")
            {

                string menusql2 = "select * from webmenu where  parent_id=" + contentfatherid + " and show=1 order by id asc";
                memusds = DBClass.GetTableData(menusql2, "sql");
            }
            else
            {
                string menusql2 = "select * from webmenu where  parent_id=" + memusds.Tables["sql"].Rows[0]["parent_id"].ToString() + " and show=1 order by id asc";
                memusds = DBClass.GetTableData(menusql2, "sql");
            }

         

            for (int k = 0; k < memusds.Tables["sql"].Rows.Count; k++)
            {
                string contentname3 = "";
                if (leftmenu1.IndexOf("<leftmenu2", 0) > 0)
                {

                    // The first-level prefix is filled the same way as in the top menu, with
                    // "left" + id as the item id.
                    contentname3 = ptitle.Replace("{title}", memusds.Tables["sql"].Rows[k]["title"].ToString());

                    contentname3 = contentname3.Replace("{id}", "left" + memusds.Tables["sql"].Rows[k]["id"].ToString());

                    if (memusds.Tables["sql"].Rows[k]["otherpage"] != null && memusds.Tables["sql"].Rows[k]["otherpage"].ToString() != "")
                    {
                        contentname3 = contentname3.Replace("{url}", memusds.Tables["sql"].Rows[k]["type"].ToString() + "_" + memusds.Tables["sql"].Rows[k]["otherpage"].ToString() + memusds.Tables["sql"].Rows[k]["id"].ToString() + ".html");
                    }
                    else
                    {
                        contentname3 = contentname3.Replace("{url}", memusds.Tables["sql"].Rows[k]["type"].ToString() + memusds.Tables["sql"].Rows[k]["id"].ToString() + ".html");
                    }

                    leftmenu2 = leftmenu2 + leftmenu1.Replace(ptitle, contentname3);

                }
                else
                {

                    // Flat form: placeholders are replaced across the accumulated string, and only
                    // the new copy still contains them.
                    leftmenu2 = leftmenu2 + leftmenu1.Replace("{title}", memusds.Tables["sql"].Rows[k]["title"].ToString());

                    leftmenu2 = leftmenu2.Replace("{id}", "left" + memusds.Tables["sql"].Rows[k]["id"].ToString());

                    if (memusds.Tables["sql"].Rows[k]["otherpage"] != null && memusds.Tables["sql"].Rows[k]["otherpage"].ToString() != "")
                    {
                        leftmenu2 = leftmenu2.Replace("{url}", memusds.Tables["sql"].Rows[k]["type"].ToString() + "_" + memusds.Tables["sql"].Rows[k]["otherpage"].ToString() + memusds.Tables["sql"].Rows[k]["id"].ToString() + ".html");
                    }
                    else
                    {
                        leftmenu2 = leftmenu2.Replace("{url}", memusds.Tables["sql"].Rows[k]["type"].ToString() + memusds.Tables["sql"].Rows[k]["id"].ToString() + ".html");
                    }
                }

                // As in the top menu, the nested wrapper tags remain, so after the first nested
                // copy this branch runs for every row.
                if (leftmenu2.IndexOf("<leftmenu2") >= 0)
                {

                    //二级

                    int parentnamestart2 = leftmenu1.IndexOf("<leftmenu2");
                    int parentnameend2 = leftmenu1.IndexOf(">", parentnamestart2) + 1;
                    string subs = leftmenu1.Substring(parentnameend2, leftmenu1.IndexOf("</leftmenu2>", parentnameend2) - parentnameend2);
                    string subs2 = " ";

                    // Second-level rows are ordered by id, not by p_value as in the top menu.
                    string menusql2 = "select * from webmenu where parent_id=" + memusds.Tables["sql"].Rows[k]["ID"].ToString() + " and show=1 order by id asc";
                    DataSet memusds2 = DBClass.GetTableData(menusql2, "sql");

                    for (int k2 = 0; k2 < memusds2.Tables["sql"].Rows.Count; k2++)
                    {
                        subs2 = subs2 + subs.Replace("{title}", memusds2.Tables["sql"].Rows[k2]["title"].ToString());
                        subs2 = subs2.Replace("{id}", "left" + memusds2.Tables["sql"].Rows[k2]["id"].ToString());
                       
                        

                        // The child link again uses the parent row's otherpage with the child's
                        // type and id.
                        if (memusds.Tables["sql"].Rows[k]["otherpage"] != null && memusds.Tables["sql"].Rows[k]["otherpage"].ToString() != "")
                        {
                            subs2 = subs2.Replace("{url}", memusds2.Tables["sql"].Rows[k2]["type"].ToString() + "_" + memusds.Tables["sql"].Rows[k]["otherpage"].ToString() + memusds2.Tables["sql"].Rows[k2]["id"].ToString() + ".html");
                        }
                        else
                        {
                            subs2 = subs2.Replace("{url}", memusds2.Tables["sql"].Rows[k2]["type"].ToString() + memusds2.Tables["sql"].Rows[k2]["id"].ToString() + ".html");
                        }

                    }

                    leftmenu2 = leftmenu2.Replace(subs, subs2);

                }



            }

            // The whole `<leftmenu1>` block is replaced by the generated list.
            htmltext = htmltext.Replace(lefttxt, leftmenu2);

        }






        //左侧end


        #region 产品       产品一级栏目循环         
        for (int k = 0; k < 5; k++)
        {
            // Up to five `<productlist>` blocks are expanded. Each iteration handles the first one
            // still in the text, because the previous one has already been replaced.
            if (htmltext.IndexOf("<productlist") > 0)
            {
                int contentnameStart = htmltext.IndexOf("<productlist");
                int contentnameEnd = htmltext.IndexOf(">", contentnameStart) + 1;
                listcontent1 = htmltext.Substring(contentnameEnd, htmltext.IndexOf("</productlist>", contentnameEnd) - contentnameEnd);
                listcontent2 = " ";

                // The +14 is the length of "</productlist>". Attributes are searched in the whole
                // block, inner template included.
                string producttxt = htmltext.Substring(contentnameStart, htmltext.IndexOf("</productlist>", contentnameStart) + 14 - contentnameStart);

                // Without a num attribute the list shows up to 500 items per page.
                int productnum = 500;
                int contentfatherid = 0;
                if (producttxt.IndexOf("num=\"") > 0)
                {
                    int cntNum = producttxt.IndexOf("num=\"");

                    productnum = System.Convert.ToInt32(producttxt.Substring(cntNum + 5, producttxt.IndexOf("\"",  cntNum + 5) - (cntNum + 5)));
                }
                if (producttxt.IndexOf("pid=\"") > 0)
                {
                    int cntPid = producttxt.IndexOf("pid=\"");

                    contentfatherid = System.Convert.ToInt32(producttxt.Substring(cntPid + 5, producttxt.IndexOf("\"", cntPid + 5) - (cntPid + 5)));
                }

                // The pid query value overrides the attribute only when the raw URL contains
                // "product".
                if (HttpContext.Current.Request.QueryString["pid"] != null && HttpContext.Current.Request.QueryString["pid"].ToString() != "" && HttpContext.Current.Request.RawUrl.IndexOf("product") >= 0)
                {
                    contentfatherid = System.Convert.ToInt32(HttpContext.Current.Request.QueryString["pid"].ToString());
                }

                // The page number is taken only on product URLs whose inner template has no
                // type="hot". pageid is an instance field, so it stays set for later list blocks.
                if ( HttpContext.Current.Request.QueryString["page"] != null && HttpContext.Current.Request.QueryString["page"].ToString() != "" && HttpContext.Current.Request.RawUrl.IndexOf("product") > 0  && listcontent1.IndexOf("type=\"hot\"") < 0)
                {
                    pageid =System.Convert.ToInt32(HttpContext.Current.Request.QueryString["page"].ToString());

                    // Every `{pageid}` becomes "page" + n, which matches the ids the pager below
                    // gives its links.
                    htmltext = htmltext.Replace("{pageid}", "page" + HttpContext.Current.Request.QueryString["page"].ToString());
                }

                // The query takes num rows, newest first, after skipping the first num * (pageid -
                // 1) ids. For example, num 12 and page 3 skip 24 ids and return items 25 to 36;
                // Math.Max keeps the skip at 0 for page 0 or below.
                string artsql = "select top "
                       + productnum
                       + " * from product where (parent_id="
                       + contentfatherid + " or type=" + contentfatherid + ") and id not in (select top "
                       + productnum * Math.Max(pageid - 1, 0)
                       + " id from product where parent_id="
                       + contentfatherid + " or type=" + contentfatherid + " order by id desc) order by id desc";
              
                DataSet artds = DBClass.GetTableData(artsql, "sql");

                string nowview = "select top 1 * from webmenu where id=" + contentfatherid + " order by p_value asc";
                // The category's menu row supplies otherview for the item links and the title for
                // `{ptitle}`.
                DataSet nowviewds = DBClass.GetTableData(nowview, "sql");

                for (int k2 = 0; k2 < artds.Tables["sql"].Rows.Count; k2++)
                {
                    listcontent2 = listcontent2 + listcontent1.Replace("{title}", artds.Tables["sql"].Rows[k2]["title"].ToString());
                    listcontent2 = listcontent2.Replace("{imgurl}",  artds.Tables["sql"].Rows[k2]["images"].ToString());

                    // Item links are "productview_" + otherview + parent_id + "_" + id + ".html"
                    // when the category has otherview, else "productview" + parent_id + "_" + id +
                    // ".html". For example, parent 4 and id 88 give "productview4_88.html".
                    if (nowviewds.Tables["sql"].Rows.Count>0 && nowviewds.Tables["sql"].Rows[0]["otherview"].ToString() != "")
                    {
                        listcontent2 = listcontent2.Replace("{url}", "productview_" + nowviewds.Tables["sql"].Rows[0]["otherview"].ToString() + artds.Tables["sql"].Rows[k2]["parent_id"].ToString() + "_" + artds.Tables["sql"].Rows[k2]["id"].ToString() + ".html");
                    }
                    else
                    {
                        listcontent2 = listcontent2.Replace("{url}", "productview" + artds.Tables["sql"].Rows[k2]["parent_id"].ToString() + "_" + artds.Tables["sql"].Rows[k2]["id"].ToString() + ".html");
                    }
                   
                }

                //替换title

                if (htmltext.IndexOf("{ptitle}") > 0 && HttpContext.Current.Request.RawUrl.IndexOf("product") >= 0)
                {
                    // All `{ptitle}` markers are filled at once, so later news or single-page
                    // blocks find none left; a missing category row gives an empty title.
                    htmltext = htmltext.Replace("{ptitle}", nowviewds.Tables["sql"].Rows.Count > 0 ? nowviewds.Tables["sql"].Rows[0]["title"].ToString() : "");
                }



                // With no matching rows the block becomes a single space.
                htmltext = htmltext.Replace(producttxt, listcontent2);


                //pagelist
                if (htmltext.IndexOf("<pagelist") > 0 && HttpContext.Current.Request.RawUrl.IndexOf("product") > 0 && listcontent1.IndexOf("type=\"hot\"") < 0)
                {
                    // The pager runs after the list has been replaced, on product URLs only, and
                    // is skipped when the `<productlist>` inner template contains type="hot".
                    string prevpageid = "";
                    string nextpageid = "";

                    int contentnameStart4 = htmltext.IndexOf("<pagelist");
                    int contentnameEnd4 = htmltext.IndexOf(">", contentnameStart4) + 1;
                    // listcontent1 now holds the pager template, so the type="hot" test in the
                    // prev/next step below looks at the pager template, not the list.
                    listcontent1 = htmltext.Substring(contentnameEnd4, htmltext.IndexOf("</pagelist>", contentnameEnd4) - contentnameEnd4);
                    listcontent2 = " ";

                    string contenttxt4 = htmltext.Substring(contentnameStart4, htmltext.IndexOf("</pagelist>", contentnameStart4) + 11 - contentnameStart4);

                    // All matching rows are loaded just to count them.
                    artsql = "select *  from product where parent_id=" + contentfatherid + " or type=" + contentfatherid + " order by id asc";
                    DataSet artds2 = DBClass.GetTableData(artsql, "sql");

                    // Ceiling division: 25 rows at 12 per page give 2, plus 1 for the remainder,
                    // so 3 pages. A num of 0 makes these divisions throw DivideByZeroException.
                    int pagecnt = artds2.Tables["sql"].Rows.Count / productnum;
                    if (artds2.Tables["sql"].Rows.Count % productnum > 0)
                    {
                        pagecnt = pagecnt + 1;
                    }




                    for (int k2 = 1; k2 <= pagecnt; k2++)
                    {
                        listcontent2 = listcontent2 + listcontent1.Replace("{page}", k2.ToString());
                        // `{id}` becomes "page" + n, matching the `{pageid}` value written for the
                        // current page.
                        listcontent2 = listcontent2.Replace("{id}", "page" + k2);

                        // Page links have the form "product" + pid + "_" + n + ".html".
                        listcontent2 = listcontent2.Replace("{url}", "product" + contentfatherid + "_" + k2 + ".html");
                    }

                    string firstpage = listcontent1.Replace("{page}", "首页");
                    firstpage = firstpage.Replace("{url}", "product" + contentfatherid + "_" + 1 + ".html");

                    string endpage = listcontent1.Replace("{page}", "尾页");
                    // With no rows pagecnt is 0, so the last-page link points at page 0.
                    endpage = endpage.Replace("{url}", "product" + contentfatherid + "_" + pagecnt + ".html");


                    // Previous and next links exist only when a page query value is present;
                    // otherwise both stay empty.
                    if (HttpContext.Current.Request.QueryString["page"] != null && HttpContext.Current.Request.QueryString["page"].ToString() != "" && HttpContext.Current.Request.RawUrl.IndexOf("product") > 0 && listcontent1.IndexOf("type=\"hot\"") < 0)
                    {
                        pageid = System.Convert.ToInt32(HttpContext.Current.Request.QueryString["page"].ToString());

                        int prevpageidint = pageid - 1;
                        // On page 1 the previous link points to page 1 itself.
                        if (pageid == 1)
                        {
                            prevpageidint = pageid;
                        }

                        prevpageid = listcontent1.Replace("{page}", "上一页");
                        prevpageid = prevpageid.Replace("{url}", "product" + contentfatherid + "_" + prevpageidint + ".html");

                        int nextpageidint = pageid + 1;
                        // On the last page the next link points to that same page.
                        if (pageid == pagecnt)
                        {
                            nextpageidint = pageid;
                        }

                        nextpageid = listcontent1.Replace("{page}", "下一页");
                        nextpageid = nextpageid.Replace("{url}", "product" + contentfatherid + "_" + nextpageidint + ".html");

                    }



                    // Output order: the page count, first, previous, numbered pages, next, last.
                    htmltext = htmltext.Replace(contenttxt4, "共" + pagecnt + "页 " + firstpage + prevpageid + listcontent2 + nextpageid + endpage);

                }


            }
        }


        #endregion 产品循环end


        //产品content    
        if (htmltext.IndexOf("<productcontent") > 0)
        {

            int contentnameStart = htmltext.IndexOf("<productcontent");
            int contentnameEnd = htmltext.IndexOf(">", contentnameStart) + 1;
            listcontent1 = htmltext.Substring(contentnameEnd, htmltext.IndexOf("</productcontent>", contentnameEnd) - contentnameEnd);
            listcontent2 = " ";

            // The +17 is the length of "</productcontent>".
            string contenttxt = htmltext.Substring(contentnameStart, htmltext.IndexOf("</productcontent>", contentnameStart) + 17 - contentnameStart);

            // Without an id query value the lookup uses id 0; a non-numeric id throws a
            // FormatException.
            int contentnameid = 0;
            if (HttpContext.Current.Request.QueryString["id"] != null && HttpContext.Current.Request.QueryString["id"].ToString() != "")
            {
                contentnameid = System.Convert.ToInt32(HttpContext.Current.Request.QueryString["id"].ToString());
            }



            //取得产品内容
            string artsql = "select * from product where id=" + contentnameid + "  order by id desc";
            DataSet artds = DBClass.GetTableData(artsql, "sql");

            // With no matching product the tag block stays in the page as written.
            if (artds.Tables["sql"].Rows.Count > 0)
            {
                listcontent2 = listcontent2 + listcontent1.Replace("{title}", artds.Tables["sql"].Rows[0]["title"].ToString());
                listcontent2 = listcontent2.Replace("{imgurl}", artds.Tables["sql"].Rows[0]["images"].ToString());
                listcontent2 = listcontent2.Replace("{info}", artds.Tables["sql"].Rows[0]["info"].ToString());
                listcontent2 = listcontent2.Replace("{content}", artds.Tables["sql"].Rows[0]["content"].ToString()==null?"":artds.Tables["sql"].Rows[0]["content"].ToString());

                htmltext = htmltext.Replace(contenttxt, listcontent2);

                // keytitle starts as null, so the first product gives ",Title", which the closing
                // title pass later puts in front of the site title.
                keytitle = keytitle + "," + artds.Tables["sql"].Rows[0]["title"].ToString();
            }
        }


        #region 单页新方式        
        // Single-page content: up to five `<aboutcontent>` blocks, each filled with the content
        // column of one menu row.
        for (int k = 0; k < 5; k++)
        {
            if (htmltext.IndexOf("<aboutcontent") > 0)
            {

                int contentnameStart = htmltext.IndexOf("<aboutcontent");
                int contentnameEnd = htmltext.IndexOf(">", contentnameStart) + 1;
                listcontent1 = htmltext.Substring(contentnameEnd, htmltext.IndexOf("</aboutcontent>", contentnameEnd) - contentnameEnd);
                listcontent2 = " ";

                // Without a pid attribute or query value, menu row 2 is used.
                int aboutpid = 2;//单页的栏目id
                int contentlength = 0;

                // The +15 is the length of "</aboutcontent>".
                string abouttxt = htmltext.Substring(contentnameStart, htmltext.IndexOf("</aboutcontent>", contentnameStart) + 15 - contentnameStart);

                if (abouttxt.IndexOf("pid=\"") > 0)
                {
                    int cntPid = abouttxt.IndexOf("pid=\"");

                    aboutpid = System.Convert.ToInt32(abouttxt.Substring(cntPid + 5, abouttxt.IndexOf("\"", cntPid + 5) - (cntPid + 5)));
                }

                if (HttpContext.Current.Request.QueryString["pid"] != null && HttpContext.Current.Request.QueryString["pid"].ToString() != "")
                {
                    // Unlike the product and news lists, the pid query value overrides here on any
                    // URL.
                    aboutpid = System.Convert.ToInt32(HttpContext.Current.Request.QueryString["pid"].ToString());
                }



                //取得单页内容
                string artsql = "select top 1 * from webmenu where  id=" + aboutpid + "  order by id asc";
                DataSet artds = DBClass.GetTableData(artsql, "sql");

                if (artds.Tables["sql"].Rows.Count > 0)
                {
                    // When the row is top level, its first child by id supplies the content
                    // instead. For example, pid 2 with children 5 and 8 shows row 5.
                    if (artds.Tables["sql"].Rows[0]["parent_id"].ToString() == "0")
                    {
                        string artsql2 = "select top 1 * from webmenu where parent_id=" + aboutpid + " order by id asc";
                        artds = DBClass.GetTableData(artsql2, "sql");
                    }

                    string attrs = htmltext.Substring(contentnameStart, htmltext.IndexOf("</aboutcontent>", contentnameEnd) + 15 - contentnameStart);
                    string attrs2 = "";
                    // With a length attribute, tags are stripped and the text is cut. For example,
                    // length 100 on a 250-character text keeps 100 characters plus "...". Without
                    // it the raw HTML content is inserted.
                    if (attrs.IndexOf("length=\"") > 0)
                    {
                        int cntLength = attrs.IndexOf("length=\"");
                        attrs2 = attrs.Substring(cntLength+8, attrs.IndexOf("\"",cntLength+8) - (cntLength+8));

                        contentlength = System.Convert.ToInt32(attrs2);

                        if (GetNewContent(artds.Tables["sql"].Rows[0]["content"].ToString()).Length > contentlength)
                        {
                            listcontent2 = listcontent1.Replace("{content}", GetNewContent(artds.Tables["sql"].Rows[0]["content"].ToString()).Substring(0, contentlength) + "...");
                        }
                        else
                        {
                            listcontent2 = listcontent1.Replace("{content}", GetNewContent(artds.Tables["sql"].Rows[0]["content"].ToString()));
                        }

                    }
                    else
                    {
                        // The content column is inserted as stored, HTML included.
                        listcontent2 = listcontent1.Replace("{content}", artds.Tables["sql"].Rows[0]["content"].ToString());
                    }

                    // The title row is looked up by aboutpid itself, not by the child chosen
                    // above.
                    string nowview = "select top 1 * from webmenu where id=" + aboutpid + " order by p_value asc";
                    DataSet nowviewds = DBClass.GetTableData(nowview, "sql");

                    //替换title
                    if (htmltext.IndexOf("{ptitle}") > 0 && HttpContext.Current.Request.RawUrl.IndexOf("about") >= 0)
                    {

                        // Row 0 exists here because the same id was found by the query above.
                        htmltext = htmltext.Replace("{ptitle}", nowviewds.Tables["sql"].Rows[0]["title"].ToString());
                    }


                    htmltext = htmltext.Replace(attrs, listcontent2);

                    // Each single page adds its title plus "," to keytitle.
                    keytitle = keytitle + artds.Tables["sql"].Rows[0]["title"].ToString() + ",";
                }
                else
                {
                    // A missing row makes the page write an alert script straight into the
                    // response and stop the loop, so any remaining `<aboutcontent>` blocks stay
                    // unexpanded.
                    HttpContext.Current.Response.Write("<script>alert('不存在pid为" + aboutpid + "的单页类型栏目，请在后台查看对应的pid')</script>");
                    break;
                }
            }
        }



        // Up to five `<newslist>` blocks are expanded in turn, using the same paging scheme as the
        // product lists.
        for (int k = 0; k < 5; k++)
        {
            //新闻一级栏目循环         
            if (htmltext.IndexOf("<newslist") > 0)
            {
                int contentnameStart = htmltext.IndexOf("<newslist");
                int contentnameEnd = htmltext.IndexOf(">", contentnameStart) + 1;
                listcontent1 = htmltext.Substring(contentnameEnd, htmltext.IndexOf("</newslist>", contentnameEnd) - contentnameEnd);
                // The +11 is the length of "</newslist>".
                string newstxt = htmltext.Substring(contentnameStart, htmltext.IndexOf("</newslist>", contentnameStart) + 11 - contentnameStart);
                
                listcontent2 = " ";

      

                // Unlike the product list, attributes are read only from the opening tag.
                string attrs = htmltext.Substring(contentnameStart, contentnameEnd - contentnameStart);
                if (attrs.IndexOf("pid=\"") > 0)
                {
                    int artPid = attrs.IndexOf("pid=\"");
                    newsid = System.Convert.ToInt32(attrs.Substring(artPid + 5, attrs.IndexOf("\"", artPid + 5) - (artPid + 5)));

                }

                // The pid query value overrides only on URLs containing "news", and it is stored
                // in the newsid field, so later blocks reuse it.
                if (HttpContext.Current.Request.QueryString["pid"] != null && HttpContext.Current.Request.QueryString["pid"].ToString() != "" && HttpContext.Current.Request.RawUrl.IndexOf("news") >= 0)
                {
                    newsid = System.Convert.ToInt32(HttpContext.Current.Request.QueryString["pid"].ToString());
                }
                if (attrs.IndexOf("num=\"") > 0)
                {
                    int cntPid = attrs.IndexOf("num=\"");

                    newsnum = System.Convert.ToInt32(attrs.Substring(cntPid + 5, attrs.IndexOf("\"", cntPid + 5) - (cntPid + 5)));
                }

                // The page number is taken from the query string only on news URLs whose inner
                // template has no type="hot".
                if (HttpContext.Current.Request.QueryString["page"] != null && HttpContext.Current.Request.QueryString["page"].ToString() != "" && HttpContext.Current.Request.RawUrl.IndexOf("news") > 0  && listcontent1.IndexOf("type=\"hot\"") < 0)
                {
                    pageid = System.Convert.ToInt32(HttpContext.Current.Request.QueryString["page"].ToString());

                    htmltext = htmltext.Replace("{pageid}", "page" + HttpContext.Current.Request.QueryString["page"].ToString());
                }


                // Same skip-then-take paging as products: num 10 on page 2 skips 10 ids and
                // returns the next 10, newest first.
                string artsql = "select top "
                       + newsnum
                       + " * from news where (parent_id="
                       + newsid + " or type=" + newsid + ") and id not in (select top "
                       + newsnum * Math.Max(pageid - 1, 0)
                       + " id from news where parent_id="
                       + newsid + " or type=" + newsid + " order by id desc) order by id desc";

                DataSet artds = DBClass.GetTableData(artsql, "sql");

                string nowview = "select top 1 * from webmenu where id=" + newsid + " order by p_value asc";
                DataSet nowviewds = DBClass.GetTableData(nowview, "sql");



                for (int k2 = 0; k2 < artds.Tables["sql"].Rows.Count; k2++)
                {

                    string attrxt = artds.Tables["sql"].Rows[k2]["title"].ToString();
                    // Titles longer than 16 characters are cut to 16 plus "...".
                    if (attrxt.Length > 16)
                    {
                        attrxt = attrxt.Substring(0, 16) + "...";
                    }


                    listcontent2 = listcontent2 + listcontent1.Replace("{title}", attrxt);

                    // The guards test the accumulated string, but only the newly appended copy
                    // still holds placeholders. A value in addtime that cannot be parsed as a date
                    // makes Convert.ToDateTime throw.
                    if (listcontent2.IndexOf("{time}") > 0)
                    {
                        listcontent2 = listcontent2.Replace("{time}", System.Convert.ToDateTime(artds.Tables["sql"].Rows[k2]["addtime"].ToString()).ToString("yyyy-MM-dd"));
                    }
                    if (listcontent2.IndexOf("{imgurl}") > 0) 
                    {
                        listcontent2 = listcontent2.Replace("{imgurl}", artds.Tables["sql"].Rows[k2]["images"].ToString());
                    }
                    if (listcontent2.IndexOf("{content}") > 0)
                    {
                        // Summaries are stripped of tags and cut to 126 characters plus "...".
                        string attrxtcontent = GetNewContent(artds.Tables["sql"].Rows[k2]["content"].ToString());
                        if (attrxtcontent.Length > 126)
                        {
                            attrxtcontent = attrxtcontent.Substring(0, 126) + "...";
                        }
                        listcontent2 = listcontent2.Replace("{content}", attrxtcontent);
                    }

                    // Item links are "newsview_" + otherview + parent_id + "_" + id + ".html" when
                    // the category has otherview, else "newsview" + parent_id + "_" + id +
                    // ".html".
                    if (nowviewds.Tables["sql"].Rows.Count > 0 && nowviewds.Tables["sql"].Rows[0]["otherview"].ToString() != "")
                    {
                        listcontent2 = listcontent2.Replace("{url}", "newsview_" + nowviewds.Tables["sql"].Rows[0]["otherview"].ToString() + artds.Tables["sql"].Rows[k2]["parent_id"].ToString() + "_" + artds.Tables["sql"].Rows[k2]["id"].ToString() + ".html");
                    }
                    else
                    {
                        listcontent2 = listcontent2.Replace("{url}", "newsview" + artds.Tables["sql"].Rows[k2]["parent_id"].ToString() + "_" + artds.Tables["sql"].Rows[k2]["id"].ToString() + ".html");
                    }
                }



                //替换title

                if (htmltext.IndexOf("{ptitle}") > 0 && HttpContext.Current.Request.RawUrl.IndexOf("news") >= 0)
                {

                    // All `{ptitle}` markers are filled with the news category title, or emptied
                    // when no row is found.
                    htmltext = htmltext.Replace("{ptitle}", nowviewds.Tables["sql"].Rows.Count > 0 ? nowviewds.Tables["sql"].Rows[0]["title"].ToString() : "");
                }


                htmltext = htmltext.Replace(newstxt, listcontent2);



                //pagelist
                if (htmltext.IndexOf("<pagelist") > 0 && HttpContext.Current.Request.RawUrl.IndexOf("news") > 0 && attrs.IndexOf("type=\"hot\"")<0)
                {
                   

                    // The news pager runs on news URLs whose `<newslist>` opening tag has no
                    // type="hot".
                    int contentnameStart4 = htmltext.IndexOf("<pagelist");
                    int contentnameEnd4 = htmltext.IndexOf(">", contentnameStart4) + 1;
                    listcontent1 = htmltext.Substring(contentnameEnd4, htmltext.IndexOf("</pagelist>", contentnameEnd4) - contentnameEnd4);
                    listcontent2 = " ";

                    // The +11 is the length of "</pagelist>".
                    string pagetxt = htmltext.Substring(contentnameStart4, htmltext.IndexOf("</pagelist>", contentnameStart4) + 11 - contentnameStart4);

                    artsql = "select *  from news where parent_id=" + newsid + " or type=" + newsid + " order by id asc";
                    DataSet artds2 = DBClass.GetTableData(artsql, "sql");

                    // A num of 0 gives 0 pages and no links. Otherwise it is ceiling division: 30
                    // rows at 10 per page give 3 pages, and 31 give 4.
                    int pagecnt = newsnum > 0 ? artds2.Tables["sql"].Rows.Count / newsnum : 0;
                    if (newsnum > 0 && artds2.Tables["sql"].Rows.Count % newsnum > 0)
                    {
                        pagecnt = pagecnt + 1;
                    }




                    for (int k2 = 1; k2 <= pagecnt; k2++)
                    {
                        listcontent2 = listcontent2 + listcontent1.Replace("{page}", k2.ToString());
                        listcontent2 = listcontent2.Replace("{id}", "page" + k2);

                        // Page links have the form "news" + pid + "_" + n + ".html". This pager
                        // has no count, first, last, previous or next entries.
                        listcontent2 = listcontent2.Replace("{url}", "news" + newsid + "_" + k2 + ".html");
                    }

                 
                   



                    htmltext = htmltext.Replace(pagetxt, listcontent2);

                }

            }         



        }




        // News detail: the first `<newscontent>` block is filled from the news row whose id is in
        // the query string.
        if (htmltext.IndexOf("<newscontent") > 0)
        {

            int contentnameStart = htmltext.IndexOf("<newscontent");
            int contentnameEnd = htmltext.IndexOf(">", contentnameStart) + 1;
            listcontent1 = htmltext.Substring(contentnameEnd, htmltext.IndexOf("</newscontent>", contentnameEnd) - contentnameEnd);
            listcontent2 = " ";

            // The +14 is the length of "</newscontent>".
            string newscontenttxt = htmltext.Substring(contentnameStart, htmltext.IndexOf("</newscontent>", contentnameStart) + 14 - contentnameStart);

            int contentnameid = 0;
            if (HttpContext.Current.Request.QueryString["id"] != null && HttpContext.Current.Request.QueryString["id"].ToString() != "")
            {
                // A non-numeric id throws a FormatException; without an id the lookup uses 0.
                contentnameid = System.Convert.ToInt32(HttpContext.Current.Request.QueryString["id"].ToString());
            }



            //取得新闻内容
            string artsql = "select * from news where id=" + contentnameid + "  order by id desc";
            DataSet artds = DBClass.GetTableData(artsql, "sql");

            if (artds.Tables["sql"].Rows.Count > 0)
            {
                listcontent2 = listcontent2 + listcontent1.Replace("{title}", artds.Tables["sql"].Rows[0]["title"].ToString());
                listcontent2 = listcontent2.Replace("{imgurl}", artds.Tables["sql"].Rows[0]["images"].ToString());
                listcontent2 = listcontent2.Replace("{info}", artds.Tables["sql"].Rows[0]["info"].ToString());
                listcontent2 = listcontent2.Replace("{content}", artds.Tables["sql"].Rows[0]["content"].ToString()==null?"":artds.Tables["sql"].Rows[0]["content"].ToString());

                htmltext = htmltext.Replace(newscontenttxt, listcontent2);

                // The news title is added to keytitle with a leading comma, as for products.
                keytitle = keytitle + "," + artds.Tables["sql"].Rows[0]["title"].ToString();
            }
        }




        // When a pid query value is present, the menu highlight ids are filled and the menu title
        // is added to keytitle.
        if (HttpContext.Current.Request.QueryString["pid"] != null && HttpContext.Current.Request.QueryString["pid"].ToString() != "")
        {

            if (htmltext.IndexOf("{leftid}") > 0)
            {
                // `{leftid}` becomes "left" + pid, matching the item ids written by the left menu.
                htmltext = htmltext.Replace("{leftid}", "left" + HttpContext.Current.Request.QueryString["pid"].ToString());
            }


            //取得栏目
            int pidvalue = 0;
            // TryParse leaves 0 on non-numeric input instead of throwing, unlike the Convert calls
            // above.
            int.TryParse(HttpContext.Current.Request.QueryString["pid"].ToString(), out pidvalue);
            string artsql = "select * from webmenu where id=" + pidvalue + " order by id asc";
            DataSet artds = DBClass.GetTableData(artsql, "sql");

            if (htmltext.IndexOf("{topid}") > 0 && artds.Tables["sql"].Rows.Count > 0)
            {
                // For a top-level pid, `{topid}` is "top" + pid; for a child, it is "top" + its
                // parent id, matching the item ids written by the top menu.
                if (artds.Tables["sql"].Rows[0]["parent_id"].ToString() == "0")
                {
                    htmltext = htmltext.Replace("{topid}", "top" + HttpContext.Current.Request.QueryString["pid"].ToString());
                }
                else 
                {
                    htmltext = htmltext.Replace("{topid}", "top" + artds.Tables["sql"].Rows[0]["parent_id"].ToString());
                }
            }


            if (artds.Tables["sql"].Rows.Count > 0)
            {
                // The menu title is added to keytitle with a trailing comma.
                keytitle = keytitle + artds.Tables["sql"].Rows[0]["title"].ToString() + ",";
            }
        }

        #endregion  单页end



        //替换title
        if (htmltext.IndexOf("<title>") > 0)
        {
            // Closing title pass. The title set earlier is replaced by keytitle followed by the
            // site title; for example, keytitle "About," with site title "Site" gives
            // "About,Site". The meta updates below sit inside this branch, so they only happen
            // when a `<title>` is present.
            int titleStart = htmltext.IndexOf("<title");
            int titleEnd = htmltext.IndexOf(">", titleStart) + 1;
            listcontent1 = htmltext.Substring(titleEnd, htmltext.IndexOf("</title>", titleEnd) - titleEnd);
            listcontent2 = " ";

            string titletxt = htmltext.Substring(titleStart, htmltext.IndexOf("</title>", titleStart) + 8 - titleStart);

            string sqlbase = "select * from basicinfo where id=1";
            DataSet dsbase = DBClass.GetTableData(sqlbase, "sql");

            listcontent2 = keytitle + dsbase.Tables["sql"].Rows[0]["title"].ToString();

            htmltext = htmltext.Replace(titletxt, "<title>" + listcontent2 + "</title>");


            //获取基本设置keywords
            if (htmltext.IndexOf("<meta name=\"keywords\"") > 0)
            {
                int titleStart2 = htmltext.IndexOf("<meta name=\"keywords");
                int titleEnd2 = htmltext.IndexOf(">", titleStart2) + 1;
                listcontent1 = htmltext.Substring(titleStart2, titleEnd2 - titleStart2);



                // keytitle and the stored keywords are inserted at the start of the content value.
                listcontent2 = listcontent1.Replace("content=\"", "content=\"" + keytitle + dsbase.Tables["sql"].Rows[0]["keywords"].ToString());



                htmltext = htmltext.Replace(listcontent1, listcontent2);

            }

            //获取基本设置discription
            if (htmltext.IndexOf("<meta name=\"description\"") > 0)
            {
                int titleStart2 = htmltext.IndexOf("<meta name=\"description\"");
                int titleEnd2 = htmltext.IndexOf(">", titleStart2) + 1;
                listcontent1 = htmltext.Substring(titleStart2, titleEnd2 - titleStart2);



                // The description gets the same treatment, using the "discription" column.
                listcontent2 = listcontent1.Replace("content=\"", "content=\"" + keytitle + dsbase.Tables["sql"].Rows[0]["discription"].ToString());



                htmltext = htmltext.Replace(listcontent1, listcontent2);

            }
        }






        //获取links
        if (htmltext.IndexOf("<flink") > 0)
        {
            // Link list: the `<flink>` inner template is repeated once per row of the send table,
            // in id order.
            int titleStart = htmltext.IndexOf("<flink");
            int titleEnd = htmltext.IndexOf(">", titleStart) + 1;
            listcontent1 = htmltext.Substring(titleEnd, htmltext.IndexOf("</flink>", titleEnd) - titleEnd);
            listcontent2 = " ";

            // The closing tag is searched from the end of the opening tag; the +8 is the length of
            // "</flink>".
            string linktxt = htmltext.Substring(titleStart, htmltext.IndexOf("</flink>", titleEnd) + 8 - titleStart);

            string sqlbase = "select  * from send order by id asc";
            DataSet dsbase = DBClass.GetTableData(sqlbase, "sql");

            for (int k2 = 0; k2 < dsbase.Tables["sql"].Rows.Count; k2++)
            {
               // `{title}` comes from the username column and `{url}` from the moneys column, as
               // the table names them.
               listcontent2 = listcontent2 + listcontent1.Replace("{title}", dsbase.Tables["sql"].Rows[k2]["username"].ToString());

               string urltxt = dsbase.Tables["sql"].Rows[k2]["moneys"].ToString();
               if (urltxt.IndexOf("http://") < 0 && urltxt.IndexOf("https://") < 0) 
               {
                   urltxt = "http://" + urltxt;
               }
               listcontent2 =listcontent2.Replace("{url}", urltxt);
            }

            // With no rows the block becomes a single space.
            htmltext = htmltext.Replace(linktxt, listcontent2);

        }

        return htmltext;
    }

    //获取新内容页面
    private static string GetPage(string url)
    {
        // response is declared outside the try so the finally block can close it when reading
        // fails part-way.
        HttpWebResponse response = null;
        try
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            response = (HttpWebResponse)request.GetResponse();
            Stream stream = response.GetResponseStream();
            // The body is always decoded as UTF-8, whatever charset the server declares.
            StreamReader reader = new StreamReader(stream, System.Text.Encoding.GetEncoding("utf-8"));
            string text = reader.ReadToEnd();
            reader.Close();
            response.Close();
            return text;
        }
        catch (WebException)
        {
            // Failures return a sentence starting with "urlno" that includes the address. The
            // licence logic looks for that marker, and the template passes treat the sentence as
            // page text.
            return "urlno" + "文件加载" + url + "时出现错误，请确认是否存在！";
        }
        catch (Exception)
        {
            // Any other exception returns the same message.
            return "urlno" + "文件加载" + url + "时出现错误，请确认是否存在！";
        }
        finally
        {
            if (response != null)
            {
                response.Close();
            }
        }
    }


    //获取去除标签后的纯文本内容
    public string GetNewContent(string htmlStr)
    {
        string cleanHtml = htmlStr;
        // The pattern removes everything from each "<" to the next ">", or to the end of the text
        // when no ">" follows. For example, "<p>Hi</p>" becomes "Hi", and "a<b" becomes "a".
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("<[^>]*[>]?", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        if (regex.IsMatch(cleanHtml))
        {
            cleanHtml = regex.Replace(cleanHtml, "");
        }
        // Text with no tags is returned unchanged.
        return cleanHtml;

    }





}
