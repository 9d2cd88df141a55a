/*
 * Lists visitor referrers from CounterView as a horizontal bar chart, one row per distinct vwhere,
 * most frequent first and at most 40 rows. Page_Load loads CounterInfo into the static dv and
 * redirects any user whose session is not master and whose whatcan level is below 2.
 * show_where_data finds the total and highest count over all groups, then writes each row's link,
 * percentage and bar. Referrer text passes through HtmlAttr on the way into the markup.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


namespace counter {
	public class tj_where : System.Web.UI.Page
	{
		/// <summary>
		/// Static, so it is shared by every request and replaced on each Page_Load.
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

			if ((Session["master"].ToString()!="master")&&(int.Parse(Session["whatcan"].ToString())<2))
				Response.Redirect("help.aspx?id=004&error=您没有查看访问者地区统计的权限。")       ;		

		}

		public string show_where_data()
		{
			string openme="";
			string getwhere;
			string opentext;
			string dispath="";
			int persent;
			DataSet wheredSet =new System.Data.DataSet();
			DataView wheredView=new System.Data.DataView ();
			
			wheredSet=SQLConn.ExecuteSqlForDataSet("select vwhere,count(id) as allwhere from CounterView group by vwhere order by count(id) DESC");
			wheredView=wheredSet.Tables[0].DefaultView;
			wheredView.Table.AcceptChanges();

			int hig=0;
			int all=0;
			int j;
			for (j=0;j<wheredView.Count;j++)
			{
				// hig and all cover every group, including any beyond the 40 rendered, so
				// percentages are of all visits.
				if (int.Parse(wheredView[j].Row["allwhere"].ToString())>hig) hig=int.Parse(wheredView[j].Row["allwhere"].ToString());
				all=all+int.Parse(wheredView[j].Row["allwhere"].ToString());
			}
			if (hig ==0)  hig=1;
			if (all ==0)  all=1;

			int i=0;
			for (j=0;j<wheredView.Count;j++)
			{
				getwhere=wheredView[j].Row["vwhere"].ToString();
				opentext=wheredView[j].Row["allwhere"].ToString();
				int getwherelenth=getwhere.Length;
				// An empty referrer counts as a direct visit: its title shows main.aspx, and its
				// label shows a direct-visit text.
				if (getwherelenth==0)
				{
					getwhere="main.aspx";
					dispath="通过收藏或直接输入网址访问";
				}
				if ((getwherelenth>0)&&(getwherelenth<=33))
					dispath=getwhere;
				// Referrers of 34 characters or more show their first 33 characters plus an
				// ellipsis, while the title keeps the full text.
				if (getwherelenth>=34)
					dispath=getwhere.Substring(0,33)+"...";

				openme=openme+"<tr><td width='120' align=right><a title='"+HtmlAttr(getwhere)+"，访问"+opentext+"次，";
				persent=(int)(long.Parse(opentext.ToString())*1000/all/10);
				openme=openme+persent+"%'>"+HtmlAttr(dispath)+"</a>&nbsp;</td>";

				openme=openme+"<td width='230' background='images/tu_back_2.gif' align=left>";
				openme=openme+"<img style='BORDER-left: #000000 1px solid;' src='images/tu.gif'";
				// The highest count maps to a 183-pixel bar, and the others scale to it with
				// truncation.
				openme=openme+" width='"+(int)(float.Parse(opentext.ToString())/(hig)*183)+"' height='9' alt='"+HtmlAttr(getwhere)+"，访问"+opentext+"次，";
				openme=openme+persent+"%'> "+opentext+"</td></tr>";

				i=i+1;
				if (i>=40) 
				{
					break;
				}
			}
			wheredView.Dispose();

			return openme;
		}

		/// <summary>
		/// HTML-encodes the text and also turns apostrophes into &amp;#39;, because the attributes
		/// this text goes into are single-quoted.
		/// </summary>
		private static string HtmlAttr(string s)
		{
			return HttpUtility.HtmlEncode(s).Replace("'","&#39;");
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
