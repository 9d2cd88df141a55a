/*
 * Draws monthly and yearly visit bar charts for the CounterView table as HTML table cells, plus
 * scale labels. Page_Load loads the CounterInfo settings into the static dv and redirects viewers
 * without rights. show_month_data reads adjtime from dv, so Page_Load must run first. Flags 0 and
 * 1 cover the last twelve months, 4 lists every year, and other flags count all time by month. For
 * month charts, even flags fill the lbhigh labels and return "", while odd flags return the chart
 * cells. do_month_data does the month counting and drawing for every flag but 4.
 */
namespace counter
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	/// 月， 年统计。
	/// </summary>
public class tj_month : System.Web.UI.Page {
	protected System.Web.UI.WebControls.Label lbhigh1;
	protected System.Web.UI.WebControls.Label lbhigh2;
	protected System.Web.UI.WebControls.Label lbhigh3;
	protected System.Web.UI.WebControls.Label lbhigh4;

	protected System.Web.UI.WebControls.Label lbhigh5;
	protected System.Web.UI.WebControls.Label lbhigh6;
	protected System.Web.UI.WebControls.Label lbhigh7;
	protected System.Web.UI.WebControls.Label lbhigh8;

	/// <summary>
	/// Static, so every request for this page shares it; each Page_Load replaces it, and the chart
	/// methods read row 0's adjtime hour offset from it.
	/// </summary>
	public static DataView dv;
	private void Page_Load(object sender, System.EventArgs e)
	{
		// 在此处放置用户代码以初始化页面
		DataSet allinformation = new DataSet();
		// Only row 0 is used, so an empty CounterInfo table throws at dv[0].
		allinformation=SQLConn.ExecuteSqlForDataSet("select * from CounterInfo");
		dv=allinformation.Tables[0].DefaultView;
		// Missing session values get defaults so the ToString and int.Parse below never meet null.
		if (Session["master"]==null)
			Session["master"]="";
		if (Session["whatcan"]==null)
			Session["whatcan"]=dv[0].Row["whatcan"].ToString();
		// Only the owner or a whatcan level of 2 or more may view; a non-numeric whatcan throws.
		if (Session["master"].ToString()!="master" && int.Parse(Session["whatcan"].ToString())<2)
			Response.Redirect("help.aspx?id=004&error=您没有查看月统计的权限。");
	}

	public string show_month_data(int show_flag)
	{
		//month looked, by year
		if (show_flag<=1)
		{
			// The window starts at the first day of the month 11 months back, so it covers 12
			// months including the current one.
			DateTime theLastYear=DateTime.Now.AddHours(int.Parse(dv[0].Row["adjtime"].ToString())).AddMonths(-11);
			// The cutoff is built as text: in May, AddMonths(-11) lands in June of the previous
			// year, giving that year plus "-6-1 00:00:00". The database must read it as a date.
			string theLastYearMonth=theLastYear.Year.ToString()+"-"+theLastYear.Month.ToString()+"-1 00:00:00";
			// Groups by month only, so a month's count covers every year within the window.
			return do_month_data("select vmonth,count(id) as allmonth from CounterView where vtime>='"+theLastYearMonth+"' group by vmonth",show_flag);
		}
		else if (show_flag==4)//year
		{
			DataSet dv1 = new DataSet();
			DataView dv2 = new DataView();
			// Newest year first; every year is listed, with no row limit.
			dv1=SQLConn.ExecuteSqlForDataSet("select vyear,count(id) as allyear from CounterView group by vyear order by vyear DESC");
			dv2=dv1.Tables[0].DefaultView;
			dv2.Table.AcceptChanges();
			string chart_choice="";
			// allsiteid holds the largest count and scales the bars; allsitemonth holds the total
			// and is the base for percentages.
			int allsiteid=0;
			int allsitemonth=0;
			for (int i=0;i<dv2.Count;i++)
			{
				if (int.Parse(dv2[i].Row["allyear"].ToString())>allsiteid)
					allsiteid=int.Parse(dv2[i].Row["allyear"].ToString());
				allsitemonth=allsitemonth+int.Parse(dv2[i].Row["allyear"].ToString());
			}
			// Floors of 1 keep the divisions below from dividing by zero when there are no visits.
			if (allsiteid==0)
				allsiteid=1;
			if (allsitemonth==0)
				allsitemonth=1;
			//追加页面报表
			for (int i=0;i<dv2.Count;i++)
			{
				string str_year=dv2[i].Row["vyear"].ToString();
				string str_allnumber=dv2[i].Row["allyear"].ToString();

				chart_choice = chart_choice + "<tr><td width='40' align=right><a title='"+ str_year +"年，访问"+str_allnumber+"次，";
				// Share in whole percent, truncated, as for the other charts.
				int  showper=(int)(long.Parse(str_allnumber.ToString())*1000/allsitemonth/10);
				chart_choice = chart_choice + showper + "%'>";
				chart_choice = chart_choice + str_year+ "</a>&nbsp;</td>";
				chart_choice = chart_choice + "<td width='230' background='images/tu_back_2.gif' align=left><img style='BORDER-left: #000000 1px solid;' src='images/tu.gif'";
				// The busiest year gets 183 pixels: 100 of a highest 400 gives 45.
				chart_choice = chart_choice + " width='" + (int)(float.Parse(str_allnumber.ToString())/allsiteid * 183) + "' height='9' alt='"+str_year+"年，访问"+str_allnumber+"次，";
				chart_choice = chart_choice + showper + "%'> "+str_allnumber+"</td></tr>";
			}
			dv2.Dispose();
			return chart_choice;
		}
		else
		{
			// Reached for flags 2, 3 and any other flag above 1 except 4; flags above 4 end in the
			// default case and return "".
			return do_month_data("select vmonth,count(id) as allmonth from CounterView group by vmonth",show_flag);
		}
	}

	public string do_month_data(string strSql, int show_flag)
	{
		string all_chart="";
		string all_label="";
		int allsiteid=0;
		int allsitemonth=0;
		DataSet dv1 = new DataSet();
		DataView dv2 = new DataView();
		dv1=SQLConn.ExecuteSqlForDataSet(strSql);
		dv2=dv1.Tables[0].DefaultView;
		dv2.Table.AcceptChanges();
		// Months with no row stay at 0 and draw as empty bars.
		int[] alldayinthisMonth = new int[12];
		for (int j=0;j<dv2.Count;j++)
		{
			// vmonth runs 1 to 12 and maps to index 0 to 11; a value outside that throws.
			alldayinthisMonth[int.Parse(dv2[j].Row["vmonth"].ToString())-1]=int.Parse(dv2[j].Row["allmonth"].ToString());
			if (alldayinthisMonth[int.Parse(dv2[j].Row["vmonth"].ToString())-1]>allsiteid)
				allsiteid = alldayinthisMonth[(int.Parse(dv2[j].Row["vmonth"].ToString())-1)];
			allsitemonth = allsitemonth + alldayinthisMonth[(int.Parse(dv2[j].Row["vmonth"].ToString())-1)];
		}
		dv2.Dispose();
		if (allsiteid==0)
			allsiteid=1;
		if (allsitemonth==0)
			allsitemonth=1;
		for (int i=0;i<12;i++)
		{
			int tempMonth;
			// Flags 0 and 1 rotate the order to end at the current month; all other flags start at
			// January.
			if (show_flag<=1)
			{
				// Starts at the current adjusted month's index plus one, so the current month is
				// drawn last: in March (3) the bars run from index 3 (April) to 2 (March).
				tempMonth=int.Parse(DateTime.Now.AddHours(int.Parse(dv[0].Row["adjtime"].ToString())).Month.ToString())+i;
				if (tempMonth>11)
				{
					tempMonth=tempMonth-12;
				}
			}
			else
			{
				tempMonth=i;
			}
			// Bar height on the next line is count / allsiteid * 100 pixels: 30 of a highest 120
			// gives 25.
			all_chart=all_chart+"<td width=15 valign=bottom background='images/tu_back.gif' align=center><img style='BORDER-BOTTOM: #000000 1px solid' src='images/tu.gif'";
			// Labels add 1 back to show months 1 to 12.
			all_chart=all_chart+" height='" + (int)(float.Parse(alldayinthisMonth[tempMonth].ToString())/allsiteid * 100) + "' width='9' alt='"+(tempMonth+1)+"月";
			all_chart=all_chart+"，访问"+alldayinthisMonth[tempMonth]+"次，";
			// The count is widened to long before multiplying by 1000, so large counts do not
			// overflow int.
			int monthchoice=(int)(long.Parse(alldayinthisMonth[tempMonth].ToString())*1000/allsitemonth/10);
			all_chart=all_chart+monthchoice+"%'></td>";
			all_label=all_label+"<td width=20 align=center><a title='"+(tempMonth+1)+"月，访问"+alldayinthisMonth[tempMonth]+"次，";
			all_label=all_label+monthchoice+"%'><font face='Arial' style='letter-spacing: -1'>"+(tempMonth+1)+"</font></a></td>";
		}		
		switch(show_flag)
		{
			//高
			case 0:
				// Scale marks at full, 3/4, 1/2 and 1/4 of the highest month; the first stays
				// whole through integer division.
				lbhigh1.Text=((int)(allsiteid*10+0.5)/10).ToString();
				// With a highest count of 10, the marks read 10, 7.5, 5 and 2.5.
				lbhigh2.Text=((int)(3f*allsiteid*10f/4f+0.5)/10f).ToString();
				lbhigh3.Text=((int)(allsiteid*10f/2f+0.5)/10f).ToString();
				lbhigh4.Text=((int)(allsiteid*10f/4f+0.5)/10f).ToString();
				return "";
				//横线
			case 1:						
				// Closes the bar row with the right edge image, then opens the label row with the
				// "0" axis mark before the month numbers.
				return all_chart+"<td width=10><img src='images/tu_back_right.gif'></td><td width=10></td></tr><tr height='18'><td align=right><p style='line-height: 100%; margin-right: 2; margin-top: 0; margin-bottom: 0'><font face='Arial'>0</font></td><td width=10></td>"+all_label;
				//高
			case 2:
				// The all-time scale writes to lbhigh5 to lbhigh8, so it does not overwrite the
				// twelve-month scale in lbhigh1 to lbhigh4.
				lbhigh5.Text=((int)(allsiteid*10+0.5)/10).ToString();
				lbhigh6.Text=((int)(3f*allsiteid*10f/4f+0.5)/10f).ToString();
				lbhigh7.Text=((int)(allsiteid*10f/2f+0.5)/10f).ToString();
				lbhigh8.Text=((int)(allsiteid*10f/4f+0.5)/10f).ToString();
				return "";
				//横线
			case 3:						
				return all_chart+"<td width=10><img src='images/tu_back_right.gif'></td><td width=10></td></tr><tr height='18'><td align=right><p style='line-height: 100%; margin-right: 2; margin-top: 0; margin-bottom: 0'><font face='Arial'>0</font></td><td width=10></td>"+all_label;
			default:
				return "";
		}
	}

#region Web 窗体设计器生成的代码
/// <summary>
/// InitializeComponent hooks Page_Load to Load; without it the permission check and dv setup would
/// not run.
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
