/*
 * Lists up to 40 visited pages, ordered by visit count from highest down, as linked table rows
 * with horizontal bars. Page_Load fills the static dv with settings and redirects users whose
 * session is not "master" and whose rights level is below 2. show_page_data groups visits by vpage
 * and builds the rows. Text and attributes go through HtmlText, and links go through PageHref.
 */
namespace counter
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	/// 按页面统计。
	/// </summary>
public class tj_page : System.Web.UI.Page {

	/// <summary>
	/// Static and shared across requests, refilled on each load.
	/// </summary>
	public static DataView dv;
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			DataSet allinformation = new DataSet();
			allinformation=SQLConn.ExecuteSqlForDataSet("select * from CounterInfo");
			dv=allinformation.Tables[0].DefaultView;
			if (Session["master"]==null)
				Session["master"]="";
			if (Session["whatcan"]==null)
				Session["whatcan"]=dv[0].Row["whatcan"].ToString();
			if (Session["master"].ToString()!="master" && int.Parse(Session["whatcan"].ToString())<2)
				Response.Redirect("help.aspx?id=004&error=您没有查看被访页面统计的权限。");
		}

	public string show_page_data()
	{
		string chart="";
		string page;
		string page_allnumber;
		string page_choice="";
		int page_bl;
		//按页面统计部分函数
		DataSet dv1 = new DataSet();
		DataView dv2 = new DataView();
		dv1=SQLConn.ExecuteSqlForDataSet("select vpage,count(id) as allpage from CounterView group by vpage order by count(id) DESC");
		dv2=dv1.Tables[0].DefaultView;
		dv2.Table.AcceptChanges();
		int allsiteid=0;
		int allsitepage=0;
		// The maximum sets the bar scale and the total sets the percentages, both taken over all
		// groups, not only the 40 shown.
		for (int i=0;i<dv2.Count;i++)
		{
			if (int.Parse(dv2[i].Row["allpage"].ToString())>allsiteid)
				allsiteid=int.Parse(dv2[i].Row["allpage"].ToString());
			allsitepage=allsitepage+int.Parse(dv2[i].Row["allpage"].ToString());
		}
		if (allsiteid==0)
			allsiteid=1;
		if (allsitepage==0)
			allsitepage=1;
		int MaxPage = 40;
		int k = 0;
		//追加页面报表
		for (int i=0;i<dv2.Count;i++)
		{
			page=dv2[i].Row["vpage"].ToString();
			page_allnumber=dv2[i].Row["allpage"].ToString();
			int strLength = page.Length;
			// An empty vpage links to main.aspx and shows a fixed label. Pages longer than 33
			// characters are shortened in the link text only.
			if (strLength == 0)
			{
				page = "main.aspx";
				page_choice="通过收藏或直接输入网址访问";
			}
			if (strLength > 0 && strLength <= 33)
			{
				page_choice=page;
			}
			if (strLength >= 34)
			{
				page_choice = page.Substring(0,33)+"...";
			}
			// The link opens in a new window; its href comes from PageHref, while the title keeps
			// the full page.
			chart = chart + "<tr><td width='220' align=right><a href='"+ PageHref(page) +"' target='_blank'";
			chart = chart + " title='"+HtmlText(page)+"，访问"+page_allnumber+"次，";
			// Truncated whole percent: 5 of 300 gives 5000/300 = 16, then 16/10 = 1%.
			page_bl=(int)(long.Parse(page_allnumber.ToString())*1000/allsitepage/10);
			chart = chart + page_bl + "%'>";
			chart = chart + HtmlText(page_choice)+ "</a>&nbsp;</td>";
			chart = chart + "<td width='230' background='images/tu_back_2.gif' align=left>";
				chart = chart + "<img style='BORDER-left: #000000 1px solid;' src='images/tu.gif'";
				// The busiest page gets a 183-pixel bar, and the others scale linearly below it.
				chart = chart + " width='" + (int)(float.Parse(page_allnumber.ToString())/allsiteid * 183) + "' height='9' alt='";
				chart = chart + HtmlText(page) + "，访问"+page_allnumber+"次，";
				chart = chart + page_bl + "%'> "+page_allnumber+"</td></tr>";
			k++;
			if (k >= MaxPage)
			{
				break;
			}
		}
		dv2.Dispose();
		return chart;
	}

	private static string HtmlText(string value)
	{
		return HttpUtility.HtmlEncode(value).Replace("'", "&#39;");
	}

	private static string PageHref(string page)
	{
		// A colon appearing before any slash is read as a URL scheme, and only http or https is
		// kept. "javascript:x" becomes "#", while "news.aspx" and "/a:b" pass through encoded.
		int colon = page.IndexOf(':');
		int slash = page.IndexOf('/');
		if (colon >= 0 && (slash < 0 || colon < slash))
		{
			string lower = page.ToLower();
			if (!lower.StartsWith("http:") && !lower.StartsWith("https:"))
				return "#";
		}
		return HtmlText(page);
	}

#region Web 窗体设计器生成的代码
protected override void OnInit(EventArgs e)
{
	//
	// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
	//
	InitializeComponent();
	// InitializeComponent attaches Page_Load before base.OnInit runs.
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
