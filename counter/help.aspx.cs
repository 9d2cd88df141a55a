/*
 * Renders the help pages. It loads the settings row from CounterInfo, makes sure the session has
 * master and whatcan values, then picks a topic from the id query string and writes its HTML into
 * the msg label. A missing or empty id shows the topic index, a known id shows its article, and
 * any other id shows a short not-found line. Other pages send users here when they refuse a
 * request, passing id and an error message in the query string.
 */
using System;
using System.Web;
using System.Data;
using System.Data.OleDb;
using System.Collections.Specialized;

namespace counter
{
	///<summary>
	///showing helps
	///</summary>
	public class help : System.Web.UI.Page
	{
		/// <summary>
		/// msg receives raw HTML; a Label does not encode its Text, so the markup below renders as
		/// written.
		/// </summary>
		protected System.Web.UI.WebControls.Label msg;
		public string id;
		/// <summary>
		/// error keeps the error query value as given and is null when absent, unlike id, which is
		/// folded to an empty string.
		/// </summary>
		public string error;
		public DataView dv;

		private void Page_Load(object sender, System.EventArgs e)
		{
			DataSet ds1 = new DataSet();
			// This throws if CounterInfo does not exist yet, so help cannot be shown before setup
			// has run; row 0 of dv must exist for the whatcan lookup below.
			ds1 = counter.SQLConn.ExecuteSqlForDataSet("select * from CounterInfo");
			dv = ds1.Tables[0].DefaultView;

			// An empty string, not null, means not logged in; the checks elsewhere call ToString
			// on this value, so it must not stay null.
			if(Session["master"]==null)
				Session["master"]="";

			// whatcan is cached for the life of the session, so a change to the settings row
			// reaches only sessions that start after it.
			if(Session["whatcan"]==null)
				Session["whatcan"]=dv[0].Row["whatcan"].ToString();
			
			// With ?? "", both a missing id and "id=" with no value, as the login failure
			// redirects send, land on the topic index.
			id = Request.QueryString["id"] ?? "";
			error = Request.QueryString["error"];

		switch(id)
		{
			case "":
				msg.Text = "<li style='\tMARGIN-TOP: 15px; MARGIN-BOTTOM: 5px; MARGIN-LEFT: 50px'><a href='help.aspx?id=001'>自定义统计条件应该怎样填写呢？</a>";
				msg.Text += "<li style='\tMARGIN-TOP: 5px; MARGIN-BOTTOM: 5px; MARGIN-LEFT: 50px'><a href='help.aspx?id=002'>如何保存自定义检索分析的检索条件？</a>";
				msg.Text += "<li style='\tMARGIN-TOP: 5px; MARGIN-BOTTOM: 5px; MARGIN-LEFT: 50px'><a href='help.aspx?id=003'>如何修改或删除已经保存的检索条件？</a>";
				msg.Text += "<li style='\tMARGIN-TOP: 5px; MARGIN-BOTTOM: 5px; MARGIN-LEFT: 50px'><a href='help.aspx?id=004'>访客和管理员分别具有哪些权限？</a>";
				msg.Text += "<li style='\tMARGIN-TOP: 5px; MARGIN-BOTTOM: 5px; MARGIN-LEFT: 50px'><a href='help.aspx?id=007'>为什么系统提示我“该系统尚未启用”？</a>";
				msg.Text += "<li style='\tMARGIN-TOP: 5px; MARGIN-BOTTOM: 5px; MARGIN-LEFT: 50px'><a href='help.aspx?id=005'>如何获得本系统的最新版本？</a>";
				msg.Text += "<li style='\tMARGIN-TOP: 5px; MARGIN-BOTTOM: 5px; MARGIN-LEFT: 50px'><a href='help.aspx?id=006'>本系统的版权声明。</a>";
				break;
			case "001":
				msg.Text = "<p class=p1><font class=fonts><b>自定义统计条件应该怎样填写呢？</b></font>";
				msg.Text += "<p class=p1>起止日期：年、月、日都必须填写，而且都必须是数字。但是可以只填起始日期，这样表示从填写的起始日期至现在这个时间段，同样也可以只填写截止日期，这样表示从开始统计那天至所填写的这个日期，注意截止日期必须在开通统计日期之后。";
				msg.Text += "<p class=p1>IP地址和来自地区：这两项都是支持模糊查询的，例如在IP地址项中输入“61.”，则可查到IP地址是“61.163.233.10”或者“202.61.33.25”这样的访问记录的统计分析。";
				msg.Text += "<p class=p1>操作系统和浏览器：这两项可以从列表中选择，也可以直接在后边文本框中输入，也支持模糊查询，比如在文本框中输入win，则可以查到WIN 2K、WIN XP、WIN 9X的全部记录的统计分析。";
				msg.Text += "<p class=p1>来自和被访网页：这两个选项可以让您查到特定来路或目标的访问记录的统计分析，支持模糊查询。";
				msg.Text += "<p class=p1>输出类型：可以选择要查看的分析的类型，可多选，但要注意您选择的越多，需要等待的时间就越长，当然，您也不能一个都不选。";
				break;
			case "002":
				msg.Text = "<p class=p1><font class=fonts><b>如何保存自定义检索分析的检索条件？</b></font>";
				msg.Text += "<p class=p1>在进行了自定义统计的检索之后，在该页面底部有一个名为“保存本次检索条件”的项目框，该框中的选项允许你为要保存的条件取名并加入简介。";
				msg.Text += "<p class=p1>保存前必须为该条件取一个名字，否则日后将无法使用您保存的检索条件。";
				msg.Text += "<p class=p1>最好再为要保存的检索条件写一个简介，因为名字写的太长会影响页面美观的，要细致得看懂名字所代表的意思，写个简介是必要的。";
				msg.Text += "<p class=p1>在名字的输入框后面有两个单选框，可以让您指明当和已有的检索项目重名是覆盖掉原有的呢还是让系统提示重新取名字，除非您本来就是为了修改已有项目并确认名字没写错的话，否则一定保持它选择“同名时提问”，以确保已有数据的安全。";
				msg.Text += "<p class=p1>只有管理员才可以进行上述操作。";
				break;
			case "003":
				msg.Text = "<p class=p1><font class=fonts><b>如何修改或删除已经保存的检索条件？</b></font>";
				msg.Text += "<p class=p1>［修改］您只需要按照新的检索条件进行检索，在检索结果页面的底部的保存项中使用原有的名字保存，并选择“同名时覆盖”，保存后就修改了原来保存的项目。";
				msg.Text += "<p class=p1>［删除］在“自定义统计”页面的自定义检索条件列表中点击“删除”连接，进入删除页面，系统提示是否真的要删除，点击确定即可。";
				msg.Text += "<p class=p1>只有管理员才可以进行上述操作。";
				break;
			case "004":
				msg.Text = "<p class=p1><font class=fonts><b>访客和管理员分别具有哪些权限？</b></font>";
				msg.Text += "<p class=p1>阿江酷站访问统计对访问权限实行等级管理，管理员始终具有 6 级的权力，即拥有所有权力，非管理员（访客）所拥有的权限由管理员在安装时在配置文件中设置。等级划分的办法是：</p>";
				msg.Text += "<table border=0 cellpadding=0 cellspacing=0 style=border-collapse: collapse bordercolor=#111111 width=320 align=center>";
				msg.Text += "<tr height=18 align=center class=backzq><td width=110>等 级</td><td width=30>0</td><td width=30>1</td><td width=30>2</td><td width=30>3</td><td width=30>4</td><td width=30>5</td><td width=30>6</td></tr>";
				msg.Text += "<tr height=18 align=center><td align=left>&nbsp;查看总体数据</td><td></td><td>√</td><td>√</td><td>√</td><td>√</td><td>√</td><td>√</td></tr> ";
				msg.Text += "<tr height=18 align=center class=backzq><td align=left>&nbsp;查看缺省统计数据</td><td></td><td></td><td>√</td><td>√</td><td>√</td><td>√</td><td>√</td></tr> ";
				msg.Text += "<tr height=18 align=center><td align=left>&nbsp;查看详细记录</td><td></td></td><td></td><td><td>√</td><td>√</td><td>√</td><td>√</td></tr> ";
				msg.Text += "<tr height=18 align=center class=backzq><td align=left>&nbsp;查看自定义记录</td><td></td><td></td><td></td><td></td><td>√</td><td>√</td><td>√</td></tr> ";
				msg.Text += "<tr height=18 align=center><td align=left>&nbsp;自定义条件统计</td><td></td><td></td><td></td><td></td><td></td><td>√</td><td>√</td></tr> ";
				msg.Text += "<tr height=18 align=center class=backzq><td align=left>&nbsp;管理自定义库</td><td></td><td></td><td></td><td></td><td></td><td></td><td>√</td></tr> ";
				msg.Text += "</table>";
				msg.Text += "<p class=p1>如果访客等级被设置为 0，则访客将没有任何权力，如果访客等级被设置为 6，则访客将具有和管理员相等的权力。默认的访客权限等级为 4。";
				// Session["whatcan"] is never null here, because it was filled above if it was
				// missing.
				msg.Text += "<p class=p1>当前访客的权限等级为："+Session["whatcan"].ToString();
				break;
			case "005":
				msg.Text = "<p class=p1><font class=fonts><b>如何获得本系统的最新版本？</b></font>";
				msg.Text += "<p class=p1>请您关注我的主页 <a href=http://www.coolstats.example target=_blank>http://www.coolstats.example</a> 我会在推出新版的第一时间在主页上发布。您也将从阿江的主页上获得阿江编写的其他程序。";
				msg.Text += "<p class=p1>请务必注意保留阿江的版权信息，我花费很多精力开发各种程序给大家免费使用，会有一种成就感，我不想别人窃取这种荣耀。";
				msg.Text += "<p class=p1>最后感谢您使用阿江编写的程序，希望可以得到您的建议和继续支持。";
				break;
			case "006":
				msg.Text = "<p class=p1><font class=fonts><b>本系统的版权信息</b></font>";
				msg.Text += "<p class=p1>本软体为共享软体(shareware)提供个人网站免费使用，作者阿江(coolstats.example)保留全部权力，受相关法律和国际公约保护，请勿非法修改、转载、散播，或用于其他赢利行为，并请勿删除版权声明。";
				msg.Text += "<p class=p1>希望您在启用本系统后到我的网站订阅本软件的更新通知邮件，本系统大约每周更新一次。";
				msg.Text += "<p class=p1>如果您在使用中遇到了问题，请到我的网站提问。";
				break;
			case "007":
				// Builds the embed snippet. The request URL is cut just before help.aspx, matched
				// without regard to case, so /stats/Help.aspx gives /stats/ and the script points
				// at mystat.aspx in that same folder. The URL must contain help.aspx, or IndexOf
				// returns -1 and Substring throws.
				NameValueCollection http_var_names = HttpContext.Current.Request.ServerVariables;
				string counterurl=http_var_names["URL"].ToString();
				counterurl=counterurl.Substring(0,counterurl.IndexOf("help.aspx",0,counterurl.Length,StringComparison.OrdinalIgnoreCase));
				// The prefix is always http, whatever scheme the request used, followed by the
				// Host header.
				counterurl = "http://" + http_var_names["HTTP_HOST"].ToString() + counterurl;
				msg.Text = "<p class=p1><font class=fonts><b>为什么系统提示我“该系统尚未启用”？</b></font>";
				msg.Text += "<p class=p1>这是因为您统计结果还是0，这可能是因为您还没有在被统计页面放上统计代码，或者放上了以后被统计页面还没有被访问过。统计系统的嵌入代码是：";
				// The tags are written as &lt; and &gt; so the snippet shows as text instead of
				// running.
				msg.Text += "<p class=p1>&lt;script src=\"" + counterurl + "mystat.aspx?style=icon\"&gt;&lt;/script&gt;";
				msg.Text += "<p class=p1>有关嵌入代码的写法请参考本系统的安装说明。";
				msg.Text += "<p class=p1>如果您确认您已经正确放上来以上代码并访问过，则请检查您的服务器是否允许写入。";
				break;
			default:
				// Any id outside 001 to 007 falls through to this single line.
				msg.Text = "<p class=p1>目前还没有与此相关的帮助信息。";
				break;
		}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// 设计 Web 窗体所必需的
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
