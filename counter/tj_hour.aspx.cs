/*
 * Renders two 24-column bar charts of visit counts per hour. One covers the last 24 hours in
 * rolling order ending at the current adjusted hour, and the other covers all recorded visits
 * grouped by hour of day. Page_Load loads the CounterInfo settings into the static dv and
 * redirects users without enough rights. The markup then calls show_hour_data with flags 0 to 3,
 * and each call recomputes every count. Flags 0 and 2 fill the scale labels, while flags 1 and 3
 * return table-cell HTML. vhourcon reads adjtime from dv, so Page_Load must run before it.
 */
namespace counter
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	/// 按小时统计。
	/// </summary>
public class tj_hour : System.Web.UI.Page {
	/// <summary>
	/// lbhigh1 to lbhigh4 are the scale labels of the 24-hour chart, filled by flag 0, and lbhigh5
	/// to lbhigh8 belong to the all-time chart, filled by flag 2.
	/// </summary>
	protected System.Web.UI.WebControls.Label lbhigh1;
	protected System.Web.UI.WebControls.Label lbhigh2;
	protected System.Web.UI.WebControls.Label lbhigh3;
	protected System.Web.UI.WebControls.Label lbhigh4;
	protected System.Web.UI.WebControls.Label lbhigh5;
	protected System.Web.UI.WebControls.Label lbhigh6;
	protected System.Web.UI.WebControls.Label lbhigh7;
	protected System.Web.UI.WebControls.Label lbhigh8;

	/// <summary>
	/// Static, so one value is shared by every request to this page and is replaced on each load;
	/// dv[0] requires CounterInfo to have at least one row.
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
			// Only a session marked "master", or a rights level of at least 2 from the session or
			// the site setting, gets past this check.
			if (Session["master"].ToString()!="master" && int.Parse(Session["whatcan"].ToString())<2)
				Response.Redirect("help.aspx?id=004&error=您没有查看24小时访问统计的权限。");
		}

		/// <summary>
		///	参数：0为最近24小时的高度刻度，1为最近24小时图表，2为全部的高度刻度，3为全部按小时图表
		/// </summary>
		public string show_hour_data(int show_flag)
		{
			string hour_chart="";
			string hour_label="";
			string vhour_chart="";
			string vhour_label="";
			int[] hour_int = new int[24];
			int todayhigh=0;
			int alltoday=0;
			int tempHour=0;

			int thishourper;

			// Each of the 24 calls to vhourcon runs its own query, so one chart costs 24 round
			// trips.
			for (int j=0;j<24;j++)
			{
				hour_int[j]=vhourcon(j);
				if (hour_int[j]>todayhigh)
					todayhigh=hour_int[j];
				alltoday=alltoday+hour_int[j];
			}
			// Clamping to 1 keeps the later divisions from dividing by zero, so an empty day draws
			// zero-height bars at 0%.
			if (todayhigh==0)
				todayhigh=1;
			if (alltoday==0)
				alltoday=1;

			for(int i=0;i<24;i++)
			{
				// Starts one hour after the adjusted current hour and wraps past 23. At 14:xx, i=0
				// gives 15 (yesterday), i=9 gives 24, which wraps to 0, and i=23 gives 38, which
				// wraps to 14, so the current hour is the rightmost column.
				tempHour=int.Parse(DateTime.Now.AddHours(int.Parse(dv[0].Row["adjtime"].ToString())).Hour.ToString())+i+1;
				if (tempHour>23)
					tempHour=tempHour-24;
				// Bar height is the count as a percentage of the busiest hour, 0 to 100 pixels.
				hour_chart=hour_chart+"<td width=15 valign=bottom background='images/tu_back.gif' align=center><img style='BORDER-BOTTOM: #000000 1px solid;' src='images/tu.gif'	height='"+(int)((float.Parse(hour_int[tempHour].ToString())/todayhigh)*100)+"' width='9' alt='"+tempHour+"时，访问"+hour_int[tempHour]+"次，";
				// Share of the day's total, truncated: 37 of 250 gives 37*1000/250 = 148, then
				// 148/10 = 14%.
				thishourper=(int)(long.Parse(hour_int[tempHour].ToString())*1000/alltoday/10);
				hour_chart=hour_chart+thishourper+"%'></td>";
				hour_label=hour_label+"<td width=15 align=center><a title='"+tempHour+"时，访问"+hour_int[tempHour]+"次，";
				hour_label=hour_label+thishourper+"%'><font face='Arial' style='letter-spacing: -1'>"+tempHour+"</font></a></td>";
			}
			DataSet dv1 = new DataSet();
			DataView dv2 = new DataView();
			dv1=SQLConn.ExecuteSqlForDataSet("select vhour,count(id) as allhour from CounterView group by vhour");
			dv2=dv1.Tables[0].DefaultView;
			dv2.Table.AcceptChanges();
			//写入数组
			int[] alldayinthishour = new int[24];
			int allsiteid=0;
			int allsitetoday=0;
			for (int j=0;j<dv2.Count;j++)
			{
				// vhour is used directly as an array index, so a value outside 0 to 23 throws;
				// hours with no rows stay 0.
				alldayinthishour[int.Parse(dv2[j].Row["vhour"].ToString())]=int.Parse(dv2[j].Row["allhour"].ToString());
				if (alldayinthishour[int.Parse(dv2[j].Row["vhour"].ToString())]>allsiteid)
					allsiteid=alldayinthishour[int.Parse(dv2[j].Row["vhour"].ToString())];
				allsitetoday=allsitetoday+alldayinthishour[int.Parse(dv2[j].Row["vhour"].ToString())];
			}
			dv2.Dispose();
			if (allsiteid==0)
				allsiteid=1;
			if (allsitetoday==0)
				allsitetoday=1;
			
			// The all-time chart runs in plain 0 to 23 order, not in rolling order.
			for (int i=0;i<24;i++)
			{
				vhour_chart=vhour_chart+"<td width=15 valign=bottom background='images/tu_back.gif' align=center><img style='BORDER-BOTTOM: #000000 1px solid;' src='images/tu.gif'	height='"+(int)((float.Parse(alldayinthishour[i].ToString())/allsiteid)*100)+"' width='9' alt='"+i+"时，访问"+alldayinthishour[i]+"次，";
				thishourper=(int)(long.Parse(alldayinthishour[i].ToString())*1000/allsitetoday/10);
				vhour_chart=vhour_chart+thishourper+"%'></td>";
				vhour_label=vhour_label+"<td width=15 align=center><a title='"+i+"时，访问"+alldayinthishour[i]+"次，";
				vhour_label=vhour_label+thishourper+"%'><font face='Arial' style='letter-spacing: -1'>"+i+"</font></a></td>";
			}
			switch(show_flag)
			{
					//高
				case 0:
					// Integer division returns todayhigh unchanged. The other labels are 3/4, 1/2
					// and 1/4 of it rounded to one decimal: a maximum of 7 gives 52.5+0.5 = 53,
					// and 53/10 = 5.3.
					lbhigh1.Text=((int)(todayhigh*10+0.5)/10).ToString();
					lbhigh2.Text=((int)(3f*todayhigh*10f/4f+0.5)/10f).ToString();
					lbhigh3.Text=((int)(todayhigh*10f/2f+0.5)/10f).ToString();
					lbhigh4.Text=((int)(todayhigh*10f/4f+0.5)/10f).ToString();
					return "";
					//横线
				case 1:						
					// Adds the right-edge image, closes the bar row and opens the label row with a
					// "0" axis cell before the hour numbers, so the page must supply the enclosing
					// table and the opening row.
					return hour_chart+"<td width=10><img src='images/tu_back_right.gif'></td><td width=10></td></tr><tr><td align=right><p style='line-height: 100%; margin-right: 2; margin-top: 0; margin-bottom: 0'><font face='Arial'>0</font></td><td width=10></td>"+hour_label;
					//高
				case 2:
					lbhigh5.Text=((int)(allsiteid*10+0.5)/10).ToString();
					lbhigh6.Text=((int)(3f*allsiteid*10f/4f+0.5)/10f).ToString();
					lbhigh7.Text=((int)(allsiteid*10f/2f+0.5)/10f).ToString();
					lbhigh8.Text=((int)(allsiteid*10f/4f+0.5)/10f).ToString();
					return "";
					//横线
				case 3:						
					return vhour_chart+"<td width=10><img src='images/tu_back_right.gif'></td><td width=10></td></tr><tr><td align=right><p style='line-height: 100%; margin-right: 2; margin-top: 0; margin-bottom: 0'><font face='Arial'>0</font></td><td width=10></td>"+vhour_label;
				default:
					return "";
			}
		}

	/// <summary>
	/// 某小时的访问次数。
	/// </summary>
	public int vhourcon(int thehour)
	{
		DataSet dv1 = new DataSet();
		DataView dv2 = new DataView();
		// For the current hour, counts only rows whose hour, day, month and year match now, so it
		// covers just today's current hour. Other hours count rows with that vhour whose vtime is
		// later than one day ago. At 14:20, hour 15 counts visits in 15:xx since yesterday at
		// 14:20.
		if (thehour==int.Parse(DateTime.Now.AddHours(int.Parse(dv[0].Row["adjtime"].ToString())).Hour.ToString()))
		{
			dv1=SQLConn.ExecuteSqlForDataSet("Select count(id) as vhourcon from CounterView where vhour="+int.Parse(DateTime.Now.AddHours(int.Parse(dv[0].Row["adjtime"].ToString())).Hour.ToString())+" and vday="+int.Parse(DateTime.Now.AddHours(int.Parse(dv[0].Row["adjtime"].ToString())).Day.ToString())+" and vmonth="+int.Parse(DateTime.Now.AddHours(int.Parse(dv[0].Row["adjtime"].ToString())).Month.ToString())+" and vyear="+int.Parse(DateTime.Now.AddHours(int.Parse(dv[0].Row["adjtime"].ToString())).Year.ToString()));
			dv2=dv1.Tables[0].DefaultView;
			dv2.Table.AcceptChanges();
			if (dv2.Count>0)
				return int.Parse(dv2[0].Row["vhourcon"].ToString());
			else
			{
				dv2.Dispose();
				return 0;
			}
		}
		else
		{
			// vtime is compared with DateTime.ToString(), so the text uses the server's culture
			// format.
			dv1=SQLConn.ExecuteSqlForDataSet("Select count(id) as vhourcon from CounterView where vhour="+thehour+" and vtime>'"+DateTime.Now.AddHours(int.Parse(dv[0].Row["adjtime"].ToString())).AddDays(-1).ToString()+"'");
			dv2=dv1.Tables[0].DefaultView;
			dv2.Table.AcceptChanges();
			if (dv2.Count>0)
				return int.Parse(dv2[0].Row["vhourcon"].ToString());
			else
			{
				dv2.Dispose();
				return 0;
			}
		}
	}

#region Web 窗体设计器生成的代码
/// <summary>
/// InitializeComponent attaches Page_Load before base.OnInit runs.
/// </summary>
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
