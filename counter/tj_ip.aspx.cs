/*
 * Lists up to 40 visitor IP values, ordered by visit count from highest down, as table rows with
 * horizontal bars. Page_Load loads the settings into the static dv and redirects users whose
 * session is not "master" and whose rights level is below 2. show_ip_data builds the rows from a
 * grouped query, and HtmlText encodes every IP written into text or attributes.
 */
namespace counter
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	/// 按ip。
	/// </summary>
public class tj_ip : System.Web.UI.Page {

	/// <summary>
	/// Static, so it is shared across requests and replaced on each load.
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
			Response.Redirect("help.aspx?id=004&error=您没有查看IP统计的权限。");
	}

		/// <summary>
		///	无参数
		/// </summary>
		public string show_ip_data()
		{
			string chart="";
			string ip;
			string ip_allnumber;
			string ip_choice="";
			int ip_bl;
			//按ip统计部分函数
			DataSet dv1 = new DataSet();
			DataView dv2 = new DataView();
			dv1=SQLConn.ExecuteSqlForDataSet("select vip,count(id) as allip from CounterView group by vip order by count(id) DESC");
			dv2=dv1.Tables[0].DefaultView;
			dv2.Table.AcceptChanges();
			int allsiteid=0;
			int allsiteip=0;
			// The maximum and total cover every group, including those beyond the 40 shown, so
			// percentages are shares of all visits.
			for (int i=0;i<dv2.Count;i++)
			{
				if (int.Parse(dv2[i].Row["allip"].ToString())>allsiteid)
					allsiteid=int.Parse(dv2[i].Row["allip"].ToString());
				allsiteip=allsiteip+int.Parse(dv2[i].Row["allip"].ToString());
			}
			if (allsiteid==0)
				allsiteid=1;
			if (allsiteip==0)
				allsiteip=1;
			int MaxIp = 40;	//最多取的ip数
			int k = 0;
			//追加ip报表
			for (int i=0;i<dv2.Count;i++)
			{
				ip=dv2[i].Row["vip"].ToString();
				ip_allnumber=dv2[i].Row["allip"].ToString();
				int strLength = ip.Length;	//字符长度
				// An empty IP is shown with a fixed label. Values longer than 33 characters are
				// cut to 33 plus "...", while the tooltip keeps the full value.
				if (strLength == 0)
				{
					ip = "main.aspx";
					ip_choice="通过收藏或直接输入网址访问";
				}
				if (strLength > 0 && strLength <= 33)
				{
					ip_choice=ip;
				}
				if (strLength >= 34)
				{
					ip_choice = ip.Substring(0,33)+"...";
				}
				chart = chart + "<tr><td width='120' align=right><a title='"+ HtmlText(ip) +"，访问"+ip_allnumber+"次，";
				// Truncated whole percent of all visits.
				ip_bl=(int)(long.Parse(ip_allnumber.ToString())*1000/allsiteip/10);
				chart = chart + ip_bl + "%'>";
				chart = chart + HtmlText(ip_choice)+ "</a>&nbsp;</td>";
				chart = chart + "<td width='230' background='images/tu_back_2.gif' align=left>";
					chart = chart + "<img style='BORDER-left: #000000 1px solid;' src='images/tu.gif'";
					// Scaled so the busiest IP gets 183 pixels: 20 of a maximum of 80 gives
					// 0.25*183 = 45.75, which truncates to 45.
					chart = chart + " width='" + (int)(float.Parse(ip_allnumber.ToString())/allsiteid * 183) + "' height='9' alt='";
					chart = chart + HtmlText(ip) + "，访问"+ip_allnumber+"次，";
					chart = chart + ip_bl + "%'> "+ip_allnumber+"</td></tr>";
				k++;
				// Rows come in descending count order, so stopping at 40 keeps the busiest IPs.
				if (k >= MaxIp)
				{
					break;
				}
			}
			dv2.Dispose();
			return chart;
		}

		private static string HtmlText(string value)
		{
			// Apostrophes are also encoded because the generated attributes are single-quoted.
			return HttpUtility.HtmlEncode(value).Replace("'", "&#39;");
		}

#region Web 窗体设计器生成的代码
protected override void OnInit(EventArgs e)
{
	//
	// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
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
