/*
 * Renders the browser, operating-system and screen-width statistics as HTML bar charts built from
 * CounterView visit counts. Page_Load reads CounterInfo into the static dv and redirects any user
 * whose session is not master and whose whatcan level is below 2. show_soft_data and show_os_data
 * get one count per fixed category from howsoft or howOS. Depending on show_flag, they then return
 * bar-cell markup or label markup, or they fill the axis Label controls. show_width_data does the
 * same for grouped screen widths with a single query. Every call reruns its queries, and only flag
 * 0 writes the Label controls.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace counter {
	public class tj_soft : System.Web.UI.Page
	{
		/// <summary>
		/// Axis labels for the browser chart (lbhigh1–4) and the OS chart (lbhigh5–8), set at full,
		/// three-quarters, half and a quarter of the tallest bar.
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
		/// Static, so one view is shared by every request and instance of the page; each Page_Load
		/// replaces it with the first CounterInfo table.
		/// </summary>
		public static DataView dv;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			DataSet ds = new DataSet ();
			ds=SQLConn.ExecuteSqlForDataSet("select * from CounterInfo");
			dv=ds.Tables[0].DefaultView;

			if (Session["master"]==null) Session["master"]="" ;
			// whatcan takes the first CounterInfo row's value only when the session has none yet,
			// so a value already in the session wins.
			if (Session["whatcan"]==null) Session["whatcan"]=dv[0].Row["whatcan"].ToString() ;

			// A session not marked master needs whatcan of at least 2, and the stored value must
			// parse as an integer here.
			if ((Session["master"].ToString()!="master")&&(int.Parse(Session["whatcan"].ToString())<2))
				Response.Redirect("help.aspx?id=004&error=您没有查看客户端软件统计的权限。")       ;		
		}

		public string show_soft_data(int show_flag)
		{
			string openme="";
			string opentext="";
			int persent;
			DataSet softdSet =new System.Data.DataSet();
			DataView softdView=new System.Data.DataView ();

			// Fixed category order; column 1 receives each category's count as text from howsoft,
			// so only exact vsoft matches are counted.
			string[,] softdata={{"NetCaptor",""},{"MSIE 6.x",""},{"MSIE 5.x",""},{"MSIE 4.x",""},{"Netscape",""},{"Opera",""},{"Other",""}};
			int j;
			for (j=0;j<=6;j++)
			{
				softdata[j,1]=howsoft(softdata[j,0]);
			}
			int hig=0;
			int all=0;
			for (j=0;j<=6;j++)
			{
				if (int.Parse(softdata[j,1].ToString())>hig) hig=int.Parse(softdata[j,1].ToString());
				all=all+int.Parse(softdata[j,1].ToString());
			}
			// Clamping to 1 keeps the divisions below from dividing by zero when nothing is
			// recorded; every bar height and percentage is then 0.
			if (hig ==0)  hig=1;
			if (all ==0)  all=1;

			for (j=0;j<=6;j++)
			{
				// Bar height is the count over the highest count times 100 pixels, truncated: 7
				// against a maximum of 37 gives 18.
				openme=openme+"<td width=45 valign=bottom background='images/tu_back.gif' align=center><img style='BORDER-BOTTOM: #000000 1px solid' src='images/tu.gif' height='"+(int)(float.Parse(softdata[j,1].ToString())/(hig)*100)+"' width='9' alt='"+softdata[j,0]+"，访问"+softdata[j,1]+"次，";
				opentext=opentext+"<td width=45 align=center><a title='"+softdata[j,0]+"，访问"+softdata[j,1]+"次，";
				// Integer percentage, truncated twice: 7 visits out of 30 gives 7000/30 = 233,
				// then 23.
				persent=(int)(long.Parse(softdata[j,1].ToString())*1000/all/10);
				openme=openme+persent+"%'></td>";
				opentext=opentext+persent+"%'>";
				// Visible labels are cut to six characters, so Netscape shows as Netsca while the
				// title keeps the full name.
				if (softdata[j,0].Length>6)
					opentext=opentext+softdata[j,0].Substring(0,6);
				else
					opentext=opentext+softdata[j,0];
				opentext=opentext+"</font></a></td>";
			}

			switch(show_flag)
			{
				// Labels at full, 3/4, 1/2 and 1/4 of the highest count, rounded to one decimal;
				// the first uses integer division, the rest float. With hig 37 they read 37, 27.8,
				// 18.5 and 9.3.
				case 0 :lbhigh1.Text=(((int)(hig*10+0.5))/10).ToString();
					lbhigh2.Text=(((int)(hig*10f*3/4+0.5))/10f).ToString();
					lbhigh3.Text=(((int)(hig*10f/2+0.5))/10f).ToString();
					lbhigh4.Text=(((int)(hig*10f/4+0.5))/10f).ToString();
					return "";
				case 1 :return openme;
				case 2 :return opentext;
				default :return "";
			}
		}


		public string show_os_data(int show_flag)
		{
			string openme="";
			string opentext="";
			int persent;
			DataSet softdSet =new System.Data.DataSet();
			DataView softdView=new System.Data.DataView ();

			// Eight OS categories, so these loops run to index 7; unlike the browser chart, the
			// visible labels are not shortened.
			string[,] softdata={{"Win2k",""},{"WinXP",""},{"Win2k3",""},{"WinNT",""},{"Win9x",""},{"类Unix",""},{"Mac",""},{"Other",""}};
			int j;
			for (j=0;j<=7;j++)
			{
				softdata[j,1]=howOS(softdata[j,0]);
			}
			int hig=0;
			int all=0;
			for (j=0;j<=7;j++)
			{
				if (int.Parse(softdata[j,1].ToString())>hig) hig=int.Parse(softdata[j,1].ToString());
				all=all+int.Parse(softdata[j,1].ToString());
			}
			if (hig ==0)  hig=1;
			if (all ==0)  all=1;

			for (j=0;j<=7;j++)
			{
				openme=openme+"<td width=45 valign=bottom background='images/tu_back.gif' align=center><img style='BORDER-BOTTOM: #000000 1px solid' src='images/tu.gif' height='"+(int)(float.Parse(softdata[j,1].ToString())/(hig)*100)+"' width='9' alt='"+softdata[j,0]+"，访问"+softdata[j,1]+"次，";
				opentext=opentext+"<td width=45 align=center><a title='"+softdata[j,0]+"，访问"+softdata[j,1]+"次，";
				persent=(int)(long.Parse(softdata[j,1].ToString())*1000/all/10);
				openme=openme+persent+"%'></td>";
				opentext=opentext+persent+"%'>"+softdata[j,0]+"</font></a></td>";
			}
			switch(show_flag)
			{
				case 0 :
					lbhigh5.Text=(((int)(hig*10+0.5))/10).ToString();
					lbhigh6.Text=(((int)(hig*10f*3/4+0.5))/10f).ToString();
					lbhigh7.Text=(((int)(hig*10f/2+0.5))/10f).ToString();
					lbhigh8.Text=(((int)(hig*10f/4+0.5))/10f).ToString();
					return "";
				case 1 :return openme;
				case 2 :return opentext;
				default :return "";
			}
		}

		public string show_width_data()
		{
			string openme="";
			string opentext;
			string openwidth;
			int persent;
			DataSet softdSet =new System.Data.DataSet();
			DataView softdView=new System.Data.DataView ();
			
			// One row per nonzero screen width with its visit count, widest first.
			softdSet=SQLConn.ExecuteSqlForDataSet("select vwidth,count(id) as allwidth from CounterView where vwidth<>0 group by vwidth order by vwidth DESC");
			softdView=softdSet.Tables[0].DefaultView;
			softdView.Table.AcceptChanges();

			int hig=0;
			int all=0;
			int j;
			for (j=0;j<softdView.Count;j++)
			{
				if (int.Parse(softdView[j].Row["allwidth"].ToString())>hig) hig=int.Parse(softdView[j].Row["allwidth"].ToString());
				all=all+int.Parse(softdView[j].Row["allwidth"].ToString());
			}
			if (hig ==0)  hig=1;
			if (all ==0)  all=1;

			int i=0;
			for (j=0;j<softdView.Count;j++)
			{
				opentext=softdView[j].Row["vwidth"].ToString();
				openwidth=softdView[j].Row["allwidth"].ToString();
				openme=openme+"<tr><td width='40' align=right><a title='"+opentext+"，访问"+openwidth+"次，";
				persent=(int)(long.Parse(openwidth.ToString())*1000/all/10);
				openme=openme+persent+"%'>"+opentext+"</a>&nbsp;</td>";

				openme=openme+"<td width='230' background='images/tu_back_2.gif' align=left>";
				openme=openme+"<img style='BORDER-left: #000000 1px solid;' src='images/tu.gif'";
				// Horizontal bar width maps the highest count to 183 pixels, truncated: 50 against
				// a maximum of 200 gives 45.
				openme=openme+" width='"+(int)(float.Parse(openwidth.ToString())/(hig)*183)+"' height='9' alt='"+opentext+"，访问"+openwidth+"次，";
				openme=openme+persent+"%'> "+openwidth+"</td></tr>";

				// At most 40 widths are rendered, but hig and all above cover every width, so
				// percentages are of all counted visits.
				i=i+1;
				if (i>=40) 
				{
					break;
				}
			}

			softdView.Dispose();
			return openme;
		}

		public string howsoft(string vsoft)
		{
			DataSet softdSet =new System.Data.DataSet();
			DataView softdView=new System.Data.DataView ();
			
			// Single quotes in the category are doubled before it goes into the SQL literal, and
			// null is treated as an empty name.
			softdSet=SQLConn.ExecuteSqlForDataSet("Select count(id) as howsoft from CounterView where vsoft='"+(vsoft==null?"":vsoft.Replace("'","''"))+"'");
			softdView=softdSet.Tables[0].DefaultView;
			softdView.Table.AcceptChanges();
			// The count is returned as text to fit the string table; an empty result becomes "0".
			if (softdView.Count>0)
				return(softdView[0].Row["howsoft"].ToString());
			else
			{
				softdView.Dispose();
				return "0";
			}
		}

		/// <summary>
		/// Same as howsoft, but counts matches on the vOS column.
		/// </summary>
		public string howOS(string vOS)
		{
			DataSet softdSet =new System.Data.DataSet();
			DataView softdView=new System.Data.DataView ();
			
			softdSet=SQLConn.ExecuteSqlForDataSet("Select count(id) as howOS from CounterView where vOS='"+(vOS==null?"":vOS.Replace("'","''"))+"'");
			softdView=softdSet.Tables[0].DefaultView;
			softdView.Table.AcceptChanges();
			if (softdView.Count>0)
				return(softdView[0].Row["howOS"].ToString());
			else
			{
				softdView.Dispose();
				return "0";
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
