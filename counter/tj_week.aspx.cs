/*
 * Renders two weekday charts from CounterView: visits on each of the last seven days, and total
 * visits per weekday across all records. Page_Load loads CounterInfo into the static dv and
 * applies the same master/whatcan check as the other statistics pages. show_week_data reads
 * adjtime from dv's first row, so Page_Load must run before it. show_week_data gets each recent
 * day's count from vdaycon, reorders the days when fewer than seven have passed since the first
 * recorded visit, and builds the bar and label markup. show_flag picks which chart's labels or
 * markup is produced.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace counter {
	public class tj_week : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lbhigh1;
		protected System.Web.UI.WebControls.Label lbhigh2;
		protected System.Web.UI.WebControls.Label lbhigh3;
		protected System.Web.UI.WebControls.Label lbhigh4;
		protected System.Web.UI.WebControls.Label lbhigh5;
		protected System.Web.UI.WebControls.Label lbhigh6;
		protected System.Web.UI.WebControls.Label lbhigh7;
		protected System.Web.UI.WebControls.Label lbhigh8;

		/// <summary>
		/// Static, so it is shared by every request; show_week_data reads the adjtime hour offset
		/// from its first row.
		/// </summary>
		public static DataView dv;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			DataSet ds = new DataSet ();
			ds=SQLConn.ExecuteSqlForDataSet("select * from CounterInfo");
			dv=ds.Tables[0].DefaultView;

			if (Session["master"]==null) Session["master"]="" ;
			if (Session["whatcan"]==null) Session["whatcan"]=dv[0].Row["whatcan"].ToString() ;

			// Redirects unless the session is master or its whatcan level is at least 2.
			if ((Session["master"].ToString()!="master")&&(int.Parse(Session["whatcan"].ToString())<2))
				Response.Redirect("help.aspx?id=004&error=您没有查看周访问统计的权限。")       ;		
		}

		public string show_week_data(int show_flag)
		{
			string openme1="";
			string openme2="";
			string opentext1="";
			string opentext2="";

			string firstdate;
			int maxcount=0;
			int sumcount=0;
			// Weekday names indexed by DayOfWeek, where 0 is Sunday; index 7 is an empty name used
			// for padding days that have no data.
			string[] week ={"日","一","二","三","四","五","六",""};
			int persent;

			DataSet weekdSet =new System.Data.DataSet();
			DataView weekdView=new System.Data.DataView ();

			weekdSet=SQLConn.ExecuteSqlForDataSet("Select top 1 vtime as vfirst from CounterView order by vtime");
			weekdView=weekdSet.Tables[0].DefaultView;
			weekdView.Table.AcceptChanges();

			if (weekdView.Count>0)
				firstdate=weekdView[0].Row["vfirst"].ToString();
			else
				firstdate=System.DateTime.Now.AddHours((int.Parse(dv[0].Row["adjtime"].ToString()))).ToString();
			weekdView.Dispose();

			// Whole days, truncated, from the first recorded visit to now shifted by adjtime
			// hours.
			int sumweek=(int)(System.DateTime.Now.AddHours((int.Parse(dv[0].Row["adjtime"].ToString()))).Subtract(System.DateTime.Parse(firstdate)).TotalDays);
			int[,] daydata=new int[7,3];
			string[,] daydata2=new string[7,3];
			int j;
			for (j=0;j<7;j++)
			{
				// Row j is the day j-6 days from the adjusted now, so row 6 is today and row 0 is
				// six days ago; the columns hold count, day of month and DayOfWeek.
				daydata[j,0]=vdaycon(System.DateTime.Now.AddHours((int.Parse(dv[0].Row["adjtime"].ToString()))).AddDays(j-6).ToShortDateString());
				if (daydata[j,0]>maxcount) maxcount=daydata[j,0];
				sumcount=sumcount+daydata[j,0];
				daydata[j,1]=System.DateTime.Now.AddHours((int.Parse(dv[0].Row["adjtime"].ToString()))).AddDays(j-6).Day;
				daydata[j,2]=(int)System.DateTime.Now.AddHours((int.Parse(dv[0].Row["adjtime"].ToString()))).AddDays(j-6).DayOfWeek;
			}
			if (maxcount ==0)  maxcount=1;
			if (sumcount ==0)  sumcount=1;
			// With a week or more of history, the seven days are used in order as they are.
			if (sumweek>=7)
			{
				for (j=0;j<7;j++)
				{
					daydata2[j,0]=daydata[j,0].ToString();
					daydata2[j,1]=daydata[j,1].ToString();
					daydata2[j,2]=daydata[j,2].ToString();
				}
			}
			else
			{
				for (j=0;j<7;j++)
					if (j<=sumweek)//有数据
					{
						// With less history, the last sumweek+1 days move to the front. For
						// sumweek 2, slots 0, 1 and 2 take rows 4, 5 and 6, and slots 3–6 are
						// padded with count 0, no date and weekday 7.
						daydata2[j,0]=daydata[(j+6-sumweek),0].ToString();
						daydata2[j,1]=daydata[(j+6-sumweek),1].ToString();
						daydata2[j,2]=daydata[(j+6-sumweek),2].ToString();
					}
					else//无数据
					{
						daydata2[j,0]="0";
						daydata2[j,1]="";
						daydata2[j,2]="7";
					}
			}

			for (j=0;j<7;j++)
			{
				openme1=openme1+"<td width=15 valign=bottom background='images/tu_back.gif' align=center><img style='BORDER-BOTTOM: #000000 1px solid' src='images/tu.gif'";
				// Bar height is the day's count over the highest of the seven counts times 100
				// pixels, truncated.
				openme1=openme1+" height='"+(int)(float.Parse(daydata2[j,0].ToString())/(maxcount)*100)+"' width='9' alt='"+daydata2[j,1]+"日，星期"+week[int.Parse(daydata2[j,2].ToString())];
				openme1=openme1+"，访问"+daydata2[j,0]+"次，";
				// Integer percentage of the seven-day total: 5 visits out of 40 gives 5000/40 =
				// 125, then 12.
				persent=(int)(long.Parse(daydata2[j,0].ToString())*1000/sumcount/10);
				openme1=openme1+persent+"%'></td>";
				opentext1=opentext1+"<td width=15 align=center><a title='"+daydata2[j,1]+"日，星期"+week[int.Parse(daydata2[j,2].ToString())];
				opentext1=opentext1+"，访问"+daydata2[j,0]+"次，";
				opentext1=opentext1+persent+"%'>";
				// Labels for Saturday and Sunday are red, and padding days (weekday 7) use the
				// fonts class.
				switch(daydata2[j,2].ToString())
				{
					case "0":
					case "6":opentext1=opentext1+"<font face='Arial' style='letter-spacing: -1' color='red'>";
						break;
					case "7":opentext1=opentext1+"<font face='Arial' style='letter-spacing: -1' class='fonts'>";
						break;
					default :opentext1=opentext1+"<font face='Arial' style='letter-spacing: -1'>";
						break;
				}
				opentext1=opentext1+week[int.Parse(daydata2[j,2].ToString())]+"</font></a></td>";
			}
			

			// Totals per stored vweek value over all records. Each vweek must parse to 0–6 because
			// it indexes weekcounts, and a weekday with no row stays 0.
			weekdSet=SQLConn.ExecuteSqlForDataSet("select vweek,count(id) as allweek from CounterView group by vweek");
			weekdView=weekdSet.Tables[0].DefaultView;
			weekdView.Table.AcceptChanges();
			int weekmax=0;
			int weeksum=0;
			int[] weekcounts=new int[7]; 
			for (j=0;j<weekdView.Count;j++)
			{
				weekcounts[int.Parse(weekdView[j].Row["vweek"].ToString())]=int.Parse(weekdView[j].Row["allweek"].ToString());
				if ((weekcounts[int.Parse(weekdView[j].Row["vweek"].ToString())])>weekmax) weekmax=weekcounts[int.Parse(weekdView[j].Row["vweek"].ToString())];
				weeksum=weeksum+(weekcounts[int.Parse(weekdView[j].Row["vweek"].ToString())]);
			}
			if (weekmax ==0)  weekmax=1;
			if (weeksum ==0)  weeksum=1;
			weekdView.Dispose();
			
			for (j=0;j<7;j++)
			{
				openme2=openme2+"<td width=15 valign=bottom background='images/tu_back.gif' align=center><img style='BORDER-BOTTOM: #000000 1px solid;' src='images/tu.gif'";
				openme2=openme2+" height='"+(int)(float.Parse(weekcounts[j].ToString())/(weekmax)*100)+"' width='9' alt='星期"+week[j];
				openme2=openme2+"，访问"+weekcounts[j]+"次，";
				persent=(int)(long.Parse(weekcounts[j].ToString())*1000/weeksum/10);
				openme2=openme2+persent+"%'></td>";
				opentext2=opentext2+"<td width=15 align=center><a title='星期"+week[j];
				opentext2=opentext2+"，访问"+weekcounts[j]+"次，";
				opentext2=opentext2+persent+"%'><font face='Arial' style='letter-spacing: -1'>"+week[j]+"</font></a></td>";
			}
			// Flags 0 and 2 set the axis labels for the recent-days and all-time charts and return
			// nothing. Flags 1 and 3 return the bars, followed by markup that closes the bar row
			// and opens the label row with a 0 axis cell.
			switch(show_flag)
			{
				case 0 :
					// Same rounding as the other charts: a maxcount of 12 gives 12, 9, 6 and 3.
					lbhigh1.Text=(((int)(maxcount*10+0.5))/10).ToString();
					lbhigh2.Text=(((int)(maxcount*10f*3/4+0.5))/10f).ToString();
					lbhigh3.Text=(((int)(maxcount*10f/2+0.5))/10f).ToString();
					lbhigh4.Text=(((int)(maxcount*10f/4+0.5))/10f).ToString();
					return "";
				case 1 :return openme1+"<td width=10><img src='images/tu_back_right.gif'></td><td width=10></td></tr><tr height='18'><td align=right><p style='line-height: 100%; margin-right: 2; margin-top: 0; margin-bottom: 0'><font face='Arial'>0</font></td><td width=10></td>"+opentext1;
				case 2 :
					lbhigh5.Text=(((int)(weekmax*10+0.5))/10).ToString();
					lbhigh6.Text=(((int)(weekmax*10f*3/4+0.5))/10f).ToString();
					lbhigh7.Text=(((int)(weekmax*10f/2+0.5))/10f).ToString();
					lbhigh8.Text=(((int)(weekmax*10f/4+0.5))/10f).ToString();
					return "";
				case 3 :return openme2+"<td width=10><img src='images/tu_back_right.gif'></td><td width=10></td></tr><tr height='18'><td align=right><p style='line-height: 100%; margin-right: 2; margin-top: 0; margin-bottom: 0'><font face='Arial'>0</font></td><td width=10></td>"+opentext2;
				default :return "";
			}
		}
		/// <summary>
		/// Counts visits whose vtime is at or after the given day's start and before the next day's
		/// start. Both bounds are DateTime strings in the current culture's format, placed directly
		/// in the SQL text.
		/// </summary>
		public int vdaycon(string theday)
		{
		
			string thedaystart=System.DateTime.Parse(theday).ToString();
			string thedayend=System.DateTime.Parse(theday).AddDays(1).ToString();

			DataSet wdaySet =new System.Data.DataSet();
			DataView wdayView=new System.Data.DataView ();
			
			wdaySet=SQLConn.ExecuteSqlForDataSet("Select count(id) as vdaycon from CounterView where vtime>='"+thedaystart+"' and vtime<'"+thedayend+"'");
			wdayView=wdaySet.Tables[0].DefaultView;
			wdayView.Table.AcceptChanges();

			// A count query normally yields one row; 0 is returned if none comes back.
			if (wdayView.Count>0)	
				return int.Parse(wdayView[0].Row["vdaycon"].ToString());
			else
			{
				wdayView.Dispose();
				return 0;
			}
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所必需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
