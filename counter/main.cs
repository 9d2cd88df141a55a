/*
 * Builds a visitor-statistics report page for a hit counter. On load it reads the first row of
 * CounterInfo for settings, blocks non-master visitors when viewing is switched off, and sends
 * everyone to help.aspx while CountContent has no row or a zero total. Otherwise it fills the
 * public fields from CountContent and CounterView, using the current time shifted by the
 * configured adjtime hours.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.SqlClient;
using System.Data.Sql;

namespace counter
{
	/// <summary>
	/// counter 的摘要说明。
	/// </summary>
	public class main : System.Web.UI.Page
	{
		public DataView dv, dv1;
		public string mNameEn;
		public int intvtotal;
		public int intold_count;
		public string strvfirst;
		public int intvonline;
		public int intvtoday;
		public int intvyesterday;
		public int intvthisyear;
		public int intvthismonth;
		public double dblvdays;
		public double dblvdayavg;
		public int intvguess;
		public int intvuser;
		public int inthigh;
		public string strhightime;
		
	
		private void Page_Load(object sender, System.EventArgs e)
		{

			// Defaulting to an empty string keeps the ToString call in the access check from
			// failing on a new session.
			if (Session["master"]==null)
				Session["master"]="";
			
			#region 载入信息
			DataSet ds = new DataSet();
			ds=SQLConn.ExecuteSqlForDataSet("select * from CounterInfo");
			dv = ds.Tables[0].DefaultView;
			
			#region 载入信息
			mNameEn = dv[0].Row["myNameEn"].ToString();
			intold_count = int.Parse(dv[0].Row["old_count"].ToString());
			#endregion
			#region 访客是否可看
			// whatcan is copied into the session once, so later changes to CounterInfo do not
			// reach an existing session.
			if (Session["whatcan"]==null)
				Session["whatcan"]=dv[0].Row["whatcan"].ToString();
			// Only a session marked "master" passes when whatcan is below 1.
			if (!(Session["master"].ToString()=="master")&&int.Parse(Session["whatcan"].ToString())<1)
				Response.Redirect("help.aspx?id=004&error=本统计系统管理员不允许访客查看任何信息。");
			#endregion
			#endregion
			#region 载入各项数值
			#region 载入统计信息
			DataSet ds1 = new DataSet();
			ds1=SQLConn.ExecuteSqlForDataSet("select vtop,starttime,vhigh,vhightime from CountContent");
			dv1 = ds1.Tables[0].DefaultView;
			dv1.Table.AcceptChanges();
			if (dv1.Count==0)
				Response.Redirect("help.aspx?id=007&error=统计系统还没有启用，尚不能查看统计报告。");
			else
			{
				intvtotal = int.Parse(dv1[0].Row["vtop"].ToString());
				strvfirst = dv1[0].Row["starttime"].ToString();
				if(intvtotal==0)
					Response.Redirect("help.aspx?id=007&error=统计系统还没有启用，尚不能查看统计报告。");
				inthigh = int.Parse(dv1[0].Row["vhigh"].ToString());
				strhightime = DateTime.Parse(dv1[0].Row["vhightime"].ToString()).Date.ToShortDateString();
				#region 得到在线人数
				dv1.Dispose();
				// Online visitors are distinct vip values with a vtime in the last 20 minutes of
				// adjusted time.
				DateTime tt = DateTime.Now.AddHours(int.Parse(dv[0].Row["adjtime"].ToString())).AddMinutes(-20);
				ds1=SQLConn.ExecuteSqlForDataSet("select vip from CounterView where vtime >='"+tt+"' group by vip");
				dv1 = ds1.Tables[0].DefaultView;
				dv1.Table.AcceptChanges();
				intvonline = dv1.Count;
				#endregion
				dv1.Dispose();
				ds1=SQLConn.ExecuteSqlForDataSet("Select today,yesterday from CountContent");
				dv1 = ds1.Tables[0].DefaultView;
				dv1.Table.AcceptChanges();
				if (dv1.Count!=0)
				{
					intvtoday = int.Parse(dv1[0].Row["today"].ToString());
					intvyesterday = int.Parse(dv1[0].Row["yesterday"].ToString());
				}
				else
				{
					intvtoday = 0;
					intvyesterday = 0;
				}
				dv1.Dispose();
				// This year's count is the number of CounterView rows whose vyear equals the
				// adjusted current year.
				ds1=SQLConn.ExecuteSqlForDataSet("Select vyear from CounterView where vyear="+int.Parse(DateTime.Now.AddHours(int.Parse(dv[0].Row["adjtime"].ToString())).Year.ToString()));
				dv1 = ds1.Tables[0].DefaultView;
				dv1.Table.AcceptChanges();
				intvthisyear = dv1.Count;
				dv1.Dispose();
				// The month count also filters on year, so the same month of an earlier year is
				// not counted.
				ds1=SQLConn.ExecuteSqlForDataSet("Select vmonth from CounterView where vmonth="+int.Parse(DateTime.Now.AddHours(int.Parse(dv[0].Row["adjtime"].ToString())).Month.ToString())+" and vyear="+int.Parse(DateTime.Now.AddHours(int.Parse(dv[0].Row["adjtime"].ToString())).Year.ToString()));
				dv1 = ds1.Tables[0].DefaultView;
				dv1.Table.AcceptChanges();
				intvthismonth = dv1.Count;
				dv1.Dispose();
				#region 平均计算
				dblvdays = DateTime.Now.AddHours(int.Parse(dv[0].Row["adjtime"].ToString())).Subtract(DateTime.Parse(strvfirst)).TotalDays;
				dblvdayavg = intvtotal / dblvdays;
				double pointtry;
				// Rounds to mPrecision decimals. For example, with mPrecision 2, 12.3456 becomes
				// (int)(1234.56 + 0.5) = 1235, divided by 100 gives 12.35.
				pointtry = Math.Pow(10,int.Parse(dv[0].Row["mPrecision"].ToString()));
				dblvdays = (int)((dblvdays * pointtry)+ 0.5)/pointtry;
				dblvdayavg = (int)((dblvdayavg * pointtry)+ 0.5)/pointtry;
				#endregion
				#region 预计值计算
				double timeenough;
				// This is the fraction of the adjusted day already elapsed, from 0 at midnight
				// toward 1.
				timeenough = ((DateTime.Now.AddHours(int.Parse(dv[0].Row["adjtime"].ToString()))).Subtract(DateTime.Now.AddHours(int.Parse(dv[0].Row["adjtime"].ToString())).Date)).TotalDays;//统计时间占一天的比例
				// Averages today's pace projected to a full day with yesterday's total. For
				// example, at 06:00 (0.25) with today 50 and yesterday 300, (200 + 300) / 2 rounds
				// to 250. If that is below today's count, the projection alone is used.
				intvguess = (int)((intvtoday/timeenough+intvyesterday)/2+0.5);
				if (intvguess<intvtoday)
					intvguess = (int)((intvtoday/timeenough)+0.5);
				#endregion
				#region 老用户
				// The cookie is named by myNameEn, and its "lao" value gives this visitor's count.
				// Without the cookie or that key, the count is 0.
				System.Web.HttpCookie hcOld = Request.Cookies[mNameEn];
				if (hcOld!=null && hcOld.Values["lao"]!=null)
					intvuser = int.Parse(hcOld.Values["lao"].ToString());
				else
					intvuser = 0;
				#endregion
			}
			#endregion
			#endregion
		}

		#region Web 窗体设计器生成的代码
		/// <summary>
		/// InitializeComponent attaches Page_Load before base.OnInit runs.
		/// </summary>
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
