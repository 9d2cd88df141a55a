/*
 * Draws two daily visit bar charts for users allowed to see them. show_day_data counts visits for
 * each of the last 31 days, with one vdaycon query per day, and totals visits by day of month from
 * vday. It builds bar and label HTML for both charts. show_flag picks the output: 0 and 2 only
 * fill the scale labels of the first and second chart, while 1 and 3 return that chart's HTML.
 * Every call reruns all queries whatever the flag.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace counter
{
	public class tj_day : System.Web.UI.Page
	{		
		/// <summary>
		/// lbhigh1 to lbhigh4 are the scale marks of the 31-day chart.
		/// </summary>
		protected System.Web.UI.WebControls.Label lbhigh1;
		protected System.Web.UI.WebControls.Label lbhigh2;
		protected System.Web.UI.WebControls.Label lbhigh3;
		protected System.Web.UI.WebControls.Label lbhigh4;

		/// <summary>
		/// lbhigh5 to lbhigh8 are the scale marks of the day-of-month chart.
		/// </summary>
		protected System.Web.UI.WebControls.Label lbhigh5;
		protected System.Web.UI.WebControls.Label lbhigh6;
		protected System.Web.UI.WebControls.Label lbhigh7;
		protected System.Web.UI.WebControls.Label lbhigh8;
		/// <summary>
		/// Static, so it is shared across requests; every load replaces it. Row 0 supplies whatcan
		/// and the adjtime hour offset.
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
				Response.Redirect("help.aspx?id=004&error=您没有查看日访问统计的权限。");			
		}

		public string show_day_data(int show_flag)
		{
			string show_String="";
			string show_String1="";
			string show_String11="";
			string show_String2="";
			int high1=0;
			int sum1=0;
			string[] weekday;
			// Indexes 0 to 6 match the integer value of DayOfWeek, starting at Sunday. Index 7 is
			// empty and is used for padding columns.
			weekday = new string[8]{"日","一","二","三","四","五","六",""};
			string timemin;		

			DataSet dscounter = new DataSet();
			DataView dvcounter = new DataView();
     		// The record with the lowest id gives the start time. With no records, the start is
     		// now shifted by adjtime hours, so dispdays becomes 0.
     		dscounter = SQLConn.ExecuteSqlForDataSet("Select top 1 vtime from CounterView order by id");
			dvcounter = dscounter.Tables[0].DefaultView;
			dvcounter.Table.AcceptChanges();
			if(dvcounter.Count>0)
				timemin=dvcounter[0].Row["vtime"].ToString();
			else
				timemin=DateTime.Now.AddHours(int.Parse(dv[0].Row["adjtime"].ToString())).ToString();
			dvcounter.Dispose();
			int dispdays=(int)DateTime.Now.AddHours(int.Parse(dv[0].Row["adjtime"].ToString())).Subtract(DateTime.Parse(timemin)).TotalDays;
			int[,] mycounter1 = new int[31,3];
			string[,] mycounter2 = new string[31,3];

			// Index i holds the day 30-i days before the adjusted now, so index 30 is today. Each
			// entry stores the visit count, the day of month and the weekday number.
			for(int i=0; i<31; i++)
			{
				mycounter1[i,0] = vdaycon(DateTime.Now.AddHours(int.Parse(dv[0].Row["adjtime"].ToString())).AddDays(i-30).ToShortDateString());
				if(mycounter1[i,0]>high1) high1 = mycounter1[i,0];
				sum1 += mycounter1[i,0];		
				mycounter1[i,1] = DateTime.Now.AddHours(int.Parse(dv[0].Row["adjtime"].ToString())).AddDays(i-30).Day;
				mycounter1[i,2] = (int)DateTime.Now.AddHours(int.Parse(dv[0].Row["adjtime"].ToString())).AddDays(i-30).DayOfWeek;
			}
			if(high1==0) high1=1;
			if(sum1==0) sum1=1;

			// With 31 or more days of history, all 31 days are shown. Otherwise the history is
			// moved to the left. Example: dispdays 5 maps indexes 0 to 5 to entries 25 to 30, and
			// indexes 6 to 30 become padding with count 0, no day and weekday 7.
			if(dispdays>=31)
			{
				for(int i=0;i<31;i++)
				{
                    mycounter2[i,0]=mycounter1[i,0].ToString();
                    mycounter2[i,1]=mycounter1[i,1].ToString();
					mycounter2[i,2]= mycounter1[i,2].ToString();
				}
			}
			else
			{
				for(int i=0;i<31;i++)
					if(i<=dispdays)
					{
						mycounter2[i,0]=mycounter1[i+30-dispdays,0].ToString();
                        mycounter2[i,1]=mycounter1[i+30-dispdays,1].ToString();
						mycounter2[i,2]=mycounter1[i+30-dispdays,2].ToString();
					}
					else
					{
						mycounter2[i,0]="0";
                        mycounter2[i,1]="";
						mycounter2[i,2]="7";
					}
			}

			for(int i=0;i<31;i++)
			{
				show_String = show_String+"<td width=15 valign=bottom background='images/tu_back.gif' align=center><img style='BORDER-BOTTOM: #000000 1px solid' src='images/tu.gif'";
				// The busiest day gets a 100 px bar. The percentage is the share of the 31-day
				// total, in integer steps as in the referrer chart.
				show_String = show_String + " height='"+ (int)(float.Parse(mycounter2[i,0].ToString())/high1*100) 
					+ "' width='9' alt='"+mycounter2[i,1]+"日，星期"+weekday[int.Parse(mycounter2[i,2].ToString())];
				show_String = show_String+"，访问"+mycounter2[i,0] +"次，";

				int click_counter;
				click_counter = (int)(long.Parse(mycounter2[i,0].ToString())*1000/sum1/10);
				show_String = show_String+ click_counter +"%'></td>";
				show_String1 = show_String1+"<td width=15 align=center><a title='"+mycounter2[i,1]+"日，星期"
					+weekday[int.Parse(mycounter2[i,2].ToString())];
                show_String1 = show_String1 + "，访问" + mycounter2[i, 0] + "次，";
				show_String1 = show_String1+click_counter +"%'>";
				
				// Sunday (0) and Saturday (6) are drawn red, and padding columns (7) use class
				// fonts.
				switch (mycounter2[i,2].ToString())
				{
					case "0":
						show_String1 = show_String1+"<font face='Arial' style='letter-spacing: -1' color='red'>";
						break;
					case "6":
						show_String1 = show_String1+"<font face='Arial' style='letter-spacing: -1' color='red'>";
						break;
					case "7":
						show_String1 = show_String1+"<font face='Arial' style='letter-spacing: -1' class='fonts'>";
						break;
					default:
						show_String1 = show_String1+"<font face='Arial' style='letter-spacing: -1'>";
						break;
				}
				show_String1 = show_String1+ mycounter2[i,1]+ "</font></a></td>";
			}

			DataSet dscounter1 = new DataSet();
			DataView dvcounter1 = new DataView();
			dscounter1 = SQLConn.ExecuteSqlForDataSet("select vday,count(id) as allday from CounterView group by vday");
			dvcounter1 = dscounter1.Tables[0].DefaultView;
			dvcounter1.Table.AcceptChanges();
			int high2=0;
			int sum2=0;
			int[] sum22=new int[31];

			int j;
			for(j=0;j<dvcounter1.Count; j++)
			{
				// vday is used as a 1-based index into sum22, so it must lie from 1 to 31.
				sum22[int.Parse(dvcounter1[j].Row["vday"].ToString())-1]=int.Parse(dvcounter1[j].Row["allday"].ToString());
				if(sum22[int.Parse(dvcounter1[j].Row["vday"].ToString())-1]>high2) 
					high2=sum22[int.Parse(dvcounter1[j].Row["vday"].ToString())-1];
				sum2+=sum22[int.Parse(dvcounter1[j].Row["vday"].ToString())-1];
			}
			if(high2==0) high2=1;
			if(sum2==0) sum2=1;
			dvcounter1.Dispose();

			for(int i1=0;i1<31;i1++)
			{
				show_String2 = show_String2+"<td width=15 valign=bottom background='images/tu_back.gif' align=center><img style='BORDER-BOTTOM: #000000 1px solid;' src='images/tu.gif'";
				show_String2 = show_String2 + " height='"+ (int)(float.Parse(sum22[i1].ToString())/high2*100) 
					+ "' width='9' alt='"+(i1+1)+"日，访问"+sum22[i1]+"次，";

				int click_counter;
				click_counter = (int)(long.Parse(sum22[i1].ToString())*1000/sum2/10);
				show_String2 = show_String2+ click_counter +"%'></td>";
				show_String11 = show_String11+"<td width=15 align=center><a title='"+(i1+1)+"日，访问"+ sum22[i1]
							+"次，"+click_counter
							+"%'><font face='Arial' style='letter-spacing: -1'>";
						// Only odd day numbers get a label under their bar.
						if((i1+1) % 2 != 0)
							show_String11 = show_String11 + (i1+1);
						show_String11 = show_String11 + "</font></a></td>";
			}

			switch (show_flag)
			{
				case 0:
					// Example with a highest count of 50: lbhigh1 shows 50, lbhigh2 (int)375.5/10f
					// = 37.5, lbhigh3 25, lbhigh4 12.5.
					lbhigh1.Text = (int)(high1*10+0.5)/10+"";
					lbhigh2.Text = (int)(3f*high1*10f/4f+0.5)/10f+"";
					lbhigh3.Text = (int)(high1*10f/2f+0.5)/10f+"";
					lbhigh4.Text = (int)(high1*10f/4f+0.5)/10f+"";
					return "";

				case 1:
					return show_String+"<td width=10><img src='images/tu_back_right.gif'></td><td width=10></td></tr><tr height='18'><td align=right><p style='line-height: 100%; margin-right: 2; margin-top: 0; margin-bottom: 0'><font face='Arial'>0</font></td><td width=10></td>"
						+ show_String1;

				case 2:
					lbhigh5.Text = (int)(high2*10+0.5)/10+"";
					lbhigh6.Text = (int)(3f*high2*10f/4f+0.5)/10f+"";
					lbhigh7.Text = (int)(high2*10f/2f+0.5)/10f+"";
					lbhigh8.Text = (int)(high2*10f/4f+0.5)/10f+"";
					return "";

				case 3:
					return show_String2+"<td width=10><img src='images/tu_back_right.gif'></td><td width=10></td></tr><tr height='18'><td align=right><p style='line-height: 100%; margin-right: 2; margin-top: 0; margin-bottom: 0'><font face='Arial'>0</font></td><td width=10></td>"
						+ show_String11;
				default:
					return "";
			}
		}

		/// <summary>
		/// Counts the rows whose vtime falls from the start of theday up to, but not including, the
		/// next day. Returns 0 if the query yields no row.
		/// </summary>
		public int vdaycon(string theday)
		{
			string timeday = DateTime.Parse(theday).ToString();
			string timeday1 = DateTime.Parse(theday).AddDays(1).ToString();
			DataSet dscounter = new DataSet();
			DataView dvcounter = new DataView();
			dscounter = SQLConn.ExecuteSqlForDataSet
				("Select count(id) as vdaycon from CounterView where vtime>='"+timeday
				+"' and vtime<'"+timeday1+"'");
			dvcounter = dscounter.Tables[0].DefaultView;
			dvcounter.Table.AcceptChanges();
			if(dvcounter.Count>0)
				return int.Parse(dvcounter[0].Row["vdaycon"].ToString());
			else
			{
				dvcounter.Dispose();
				return 0;
			}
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
