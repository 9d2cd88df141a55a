/*
 * Builds a referrer chart for users allowed to see it. Page_Load repeats the permission check used
 * by the other statistics pages. show_come_data groups visits by referrer and returns HTML table
 * rows for up to 40 referrers, busiest first. Each row has a link, a bar scaled to the busiest
 * referrer, and a tooltip with the count and percentage.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace counter
{
	public class tj_come : System.Web.UI.Page
	{
		/// <summary>
		/// Static, so it is shared by all page instances and requests; every load replaces it.
		/// </summary>
		public static DataView dv;

		private void Page_Load(object sender , System.EventArgs e)
		{
			DataSet dsconfig = new DataSet();
     		dsconfig = SQLConn.ExecuteSqlForDataSet("select * from CounterInfo");
     		dv = dsconfig.Tables[0].DefaultView;

			if(Session["master"]==null)
				Session["master"]="";
			if (Session["whatcan"]==null)
				Session["whatcan"]=dv[0].Row["whatcan"].ToString();
			if (Session["master"].ToString() != "master" && int.Parse(Session["whatcan"].ToString())<2)
				Response.Redirect("help.aspx?id=004&error=您没有查看来路统计的权限。");
		}

		public string show_come_data()
		{
			string show_String="";
			string thecome,theall;
			string thecome_show="";

			DataSet dscounter = new DataSet();
			DataView dvcounter = new DataView();
			dscounter = SQLConn.ExecuteSqlForDataSet
				("select vcome,count(id) as allcome from CounterView group by vcome order by count(id) DESC");
			dvcounter = dscounter.Tables[0].DefaultView;
			dvcounter.Table.AcceptChanges();

			int high=0;
			int sum=0;
			int j;
			// The first pass finds the highest count and the total. Zeros become 1 so the scaling
			// below never divides by zero when there are no rows.
			for(j=0;j<dvcounter.Count; j++)
			{
				if(int.Parse(dvcounter[j].Row["allcome"].ToString())>high) 
					high=int.Parse(dvcounter[j].Row["allcome"].ToString());
				sum+=int.Parse(dvcounter[j].Row["allcome"].ToString());
			}
			if(high==0) high=1;
			if(sum==0) sum=1;

			int i=0;
			for(int j1=0;j1<dvcounter.Count; j1++)
			{
				thecome=dvcounter[j1].Row["vcome"].ToString();
				theall=dvcounter[j1].Row["allcome"].ToString();

				int len = thecome.Length;
				// An empty referrer links to main.aspx and shows a fixed label. Referrers of 1 to
				// 33 characters are shown whole; longer ones are cut to 33 plus "...".
				if (len == 0)
				{
					thecome = "main.aspx";
					thecome_show = "通过收藏或直接输入网址访问";
				}
				if (len > 0 && len <= 33)
					thecome_show = thecome;
				if (len >= 34)
					thecome_show = thecome.Substring(0, 33) + "...";				

				show_String = show_String+"<tr><td width='220' align=right><a href='" 
					+HrefText(thecome)+"' target='_blank' title='"
					+HttpUtility.HtmlEncode(thecome)+"，访问"+ theall +"次，";
				// The integer percentage of the total. Example: 37 of 200 gives 37000/200 = 185,
				// then 185/10 = 18.
				int click_counter = (int)(long.Parse(theall.ToString())*1000/sum/10);
				show_String = show_String+ click_counter + "%'>"+HttpUtility.HtmlEncode(thecome_show)+
					"</a>&nbsp;</td>";
				show_String = show_String + "<td width='230' background='images/tu_back_2.gif' align=left>";

				show_String = show_String + "<img style='BORDER-left: #000000 1px solid;' src='images/tu.gif'";

				// The busiest referrer gets a 183 px bar. Example: 37 with a highest count of 74
				// gives 91 px.
				show_String = show_String + " width='"+ (int)(float.Parse(theall.ToString())/high*183) + "' height='9' alt='"+HttpUtility.HtmlEncode(thecome)
					+"，访问"+ theall +"次，"+click_counter+	"%'> "+theall+"</td></tr>";

				i = i+1;
				// Stops after 40 rows. Because the query sorts by count, these are the 40 busiest
				// referrers.
				if(i >= 40)
				{
					break;
				}
			}
			dvcounter.Dispose();
			return show_String;
		}

		/// <summary>
		/// 记录里的地址作链接：http、https 和不带协议的地址编码后照用，其他协议的（如 javascript:）给 "#"
		/// </summary>
		private static string HrefText(string url)
		{
			int colon = url.IndexOf(':');
			int slash = url.IndexOf('/');
			string lower = url.ToLower();
			if (colon >= 0 && (slash < 0 || colon < slash) && !lower.StartsWith("http:") && !lower.StartsWith("https:"))
				return "#";
			return HttpUtility.HtmlEncode(url);
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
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
