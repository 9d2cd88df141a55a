/*
 * Runs the custom statistics search page. Page_Load checks the session permission level, then
 * either shows the search form or turns the posted form controls into an SQL where fragment in
 * strwherestr. When the only chosen output is "详细", it forwards that fragment to tj_all.aspx
 * instead. StatHeng and StatShu group CounterView rows by one column under a given condition, then
 * pass counts, labels and percentages to HengOut or ShuOut, which build bar-chart HTML.
 * show_search_save lists the rows of mysave as forms that post back here, so a saved search
 * arrives with outtype already set.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace counter
{
	/// <summary>
	/// 高级查询页面
	/// </summary>
	public class tj_search : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label showtitle;
		protected System.Web.UI.WebControls.DropDownList onyear;
		protected System.Web.UI.WebControls.DropDownList onmonth;
		protected System.Web.UI.WebControls.DropDownList onday;
		protected System.Web.UI.WebControls.DropDownList offyear;
		protected System.Web.UI.WebControls.DropDownList offmonth;
		protected System.Web.UI.WebControls.DropDownList offday;
		protected System.Web.UI.WebControls.TextBox vip;
		protected System.Web.UI.WebControls.TextBox vwhere;
		/// <summary>
		/// Text typed into vOS2 takes precedence; the vOS1 selection is used only when the trimmed
		/// text is empty. vsoft1 and vsoft2 work the same way.
		/// </summary>
		protected System.Web.UI.WebControls.DropDownList vOS1;
		protected System.Web.UI.WebControls.TextBox vOS2;
		protected System.Web.UI.WebControls.DropDownList vsoft1;
		protected System.Web.UI.WebControls.TextBox vsoft2;
		protected System.Web.UI.WebControls.TextBox vcome;
		protected System.Web.UI.WebControls.TextBox vpage;
		protected System.Web.UI.WebControls.Panel search_form_panel;
		protected System.Web.UI.HtmlControls.HtmlForm tj_search_form;
		/// <summary>
		/// The Text of each selected item becomes part of strouttype. A selection of exactly "详细"
		/// alone triggers the forward to tj_all.aspx.
		/// </summary>
		protected System.Web.UI.WebControls.CheckBoxList outtype;
		protected System.Web.UI.WebControls.HyperLink seehelp;
		protected System.Web.UI.WebControls.Button searchsub;

		/// <summary>
		/// Holds all CounterInfo rows. Only its first row is read, to supply the default "whatcan"
		/// level, so that table must have at least one row.
		/// </summary>
		public DataView dv;
		/// <summary>
		/// An SQL fragment that either starts with " where " or is empty; StatHeng and StatShu pass
		/// it on through SQLConn.WhereSql.
		/// </summary>
		public string strwherestr;
		/// <summary>
		/// Holds either the comma-joined texts of the checked outtype items or the value posted by
		/// a saved-search form.
		/// </summary>
		public string strouttype;
		public string strwherename;
		public string strcontent;

		/// <summary>
		/// Position in this array is the bar index in StatHeng. A vsoft value is matched to it by
		/// exact string equality, so both the order and the spelling matter.
		/// </summary>
		public string[] strsoft = new string[] {"NetCaptor","MSIE 6.x","MSIE 5.x","MSIE 4.x","Netscape","Opera","Other"};
		/// <summary>
		/// Plays the same role as strsoft, but for vOS values.
		/// </summary>
		public string[] stros = new string[] {"Win2k","WinXP","Win2k3","WinNT","Win9x","类Unix","Mac","Other"};
		/// <summary>
		/// Indexes 0 to 6 hold the weekday characters from Sunday (日) to Saturday (六). StatHeng and
		/// StatShu use it to turn vweek numbers into labels.
		/// </summary>
		public string[] strweek = new string[] {"日","一","二","三","四","五","六",""};

		public string needchecked = " checked";

		/// <summary>
		/// Three paths: a first visit fills the form, a postback from the form builds strwherestr,
		/// and a post carrying outtype (from a saved search) only sets the title.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			DataSet dsall = new DataSet();
			dsall = SQLConn.ExecuteSqlForDataSet("select * from CounterInfo");
			dv = dsall.Tables[0].DefaultView;

			if(Session["master"]==null) Session["master"]="";
			// Only set when the session has no value yet, so the level read from CounterInfo
			// applies once per session.
			if(Session["whatcan"]==null) Session["whatcan"]=dv[0].Row["whatcan"].ToString();

			// Non-masters below level 4 are redirected; Response.Redirect ends the request here,
			// so nothing below runs for them.
			if(Session["master"].ToString()!="master" &&  int.Parse(Session["whatcan"].ToString())<4 ) Response.Redirect("help.aspx?id=004&error=您没有使用自定义统计的权限。");

			// Each posted field defaults to empty, so later comparisons with "" never meet null.
			strwherestr = "";
			if(Request.Form["wherestr"]!=null) strwherestr = Request.Form["wherestr"];
			strouttype = "";
			if(Request.Form["outtype"]!=null) strouttype = Request.Form["outtype"];
			strwherename = "";
			if(Request.Form["wherename"]!=null) strwherename = Request.Form["wherename"];
			strcontent="";
			if(Request.Form["content"]!=null) strcontent = Request.Form["content"];

			// An empty outtype means the request did not come from a saved-search form.
			if(strouttype=="")
			{
				if(Page.IsPostBack)
				{
					showtitle.Text = "恭喜: 下面显示的就是您要查询的内容的分析结果。";

					// When all three dropdowns have empty values, the joined string is exactly
					// "--", which means no date bound was given.
					string tmptime1 = onyear.SelectedValue + "-" + onmonth.SelectedValue + "-" + onday.SelectedValue;
					string tmptime2 = offyear.SelectedValue + "-" + offmonth.SelectedValue + "-" + offday.SelectedValue;

					// A partly filled date such as "-3-" is not "--" and fails parsing, so it
					// redirects as an invalid date.
					if(tmptime1!="--" && !CheckDateTime(tmptime1)) Response.Redirect("help.aspx?id=001&error=日期填写不合乎要求。");	
					if(tmptime2!="--" && !CheckDateTime(tmptime2)) Response.Redirect("help.aspx?id=001&error=日期填写不合乎要求。");	

					// One day is added so the "vtime <" test below still includes the whole end
					// day. For example, an end of 5 March becomes "< 6 March".
					if(tmptime2!="--") tmptime2 = (DateTime.Parse(tmptime2).AddDays(1)).ToShortDateString();

					// Single quotes are doubled so that the text stays inside the quoted SQL
					// literal it is placed in below.
					strwherename = vOS2.Text.Trim().Replace("'","''");
					if(strwherename=="") strwherename = vOS1.SelectedValue;
					strcontent = vsoft2.Text.Trim().Replace("'","''");
					if(strcontent=="") strcontent = vsoft1.SelectedValue;
					string tmpip = vip.Text.Trim().Replace("'","''");
					string tmpwhere = vwhere.Text.Trim().Replace("'","''");
					string tmpcome = vcome.Text.Trim().Replace("'","''");
					string tmppage = vpage.Text.Trim().Replace("'","''");

					// Checked item texts are joined with commas; Substring then removes the
					// trailing comma, so "A,B," becomes "A,B".
					foreach(ListItem li in outtype.Items) if(li.Selected==true) strouttype = strouttype + li.Text + ",";
					if(strouttype!="") strouttype = strouttype.Substring(0,strouttype.Length-1);
					// At least one output item must be checked; otherwise the request redirects
					// and stops.
					if(strouttype=="") Response.Redirect("help.aspx?id=001&error=您没有指明要查看的项目。");

					// A posted wherestr is kept, and the new conditions are appended after it.
					// Otherwise a " where " stub is started.
					if(strwherestr=="") strwherestr = " where ";
					if(tmptime1!="--") strwherestr = strwherestr + "and (vtime>='" + tmptime1 + "') ";
					if(tmptime2!="--") strwherestr = strwherestr + "and (vtime<'" + tmptime2 + "') ";
					if(tmpip!="") strwherestr = strwherestr + "and (vip like '%" + tmpip + "%') ";
					if(tmpwhere!="") strwherestr = strwherestr + "and ((vwhere like '%" + tmpwhere + "%') or (vwheref like '%" + tmpwhere + "%')) ";
					if(strwherename!="") strwherestr = strwherestr + "and (vOS like '%" + strwherename + "%') ";
					if(strcontent!="") strwherestr = strwherestr + "and (vsoft like '%" + strcontent + "%') ";
					if(tmpcome!="") strwherestr = strwherestr + "and (vcome like '%" + tmpcome + "%') ";
					if(tmppage!="") strwherestr = strwherestr + "and (vpage like '%" + tmppage + "%') ";

					// Every condition is written with a leading "and". Collapsing "where and"
					// fixes the first one: " where and (vip like '%1.2%') " becomes " where (vip
					// like '%1.2%') ". With no conditions, only "where" remains and the fragment
					// is cleared.
					strwherestr = strwherestr.Replace("where and","where");
					if(strwherestr.Trim()=="where") strwherestr = "";

					// Only a selection of exactly "详细" forwards. The fragment is HTML-encoded into
					// a hidden field, a script submits the form to tj_all.aspx, and Response.End
					// stops this page.
					if(strouttype=="详细")
					{
						string goto_to;
						goto_to = "<html><body><Form name='goto_showall' action='tj_all.aspx' method='post'>";
						goto_to = goto_to + "<input name='wherestr' type='hidden' value=\"" + HttpUtility.HtmlEncode(strwherestr) + "\"></Form>";
						goto_to = goto_to + "<script>goto_showall.submit()</script>";
						goto_to = goto_to + "</body></html>";
						Response.Write(goto_to);
						Response.End();
					}
					// With the results shown, the search form is hidden.
					search_form_panel.Visible = false;
				}
				else
				{
					showtitle.Text = "Tips: 请在下面表格中填写您的查询条件，支持组合查询和模糊查询。";

					// Level 5 or master is needed to see a filled form. Level 4 users pass the
					// earlier check but get the tip title with no options added.
					if(Session["master"].ToString()=="master" ||  int.Parse(Session["whatcan"].ToString())>=5 )
					{
						for(int ii=1;ii<=12;ii++)
						{
							onmonth.Items.Add(ii.ToString());
							offmonth.Items.Add(ii.ToString());
						}
						// The first entry of each list is selected; these are the items added just
						// above.
						onmonth.SelectedIndex = 0;
						offmonth.SelectedIndex = 0;
						for(int ii=1;ii<=31;ii++) 
						{
							onday.Items.Add(ii.ToString());
							offday.Items.Add(ii.ToString());
						}
						onday.SelectedIndex = 0;
						offday.SelectedIndex = 0;
		
						for(int ii=0;ii<stros.Length;ii++) vOS1.Items.Add(stros[ii]);
						for(int ii=0;ii<strsoft.Length;ii++) vsoft1.Items.Add(strsoft[ii]);

						search_form_panel.Visible = true;
					}
				}
			}
			else showtitle.Text = "恭喜: 下面显示的就是您要查询的内容的分析结果。";

		}

		#region Web 窗体设计器生成的代码
		/// <summary>
		/// InitializeComponent attaches Page_Load before base.OnInit runs, so the handler is in
		/// place when Load fires.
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

		/// <summary>
		/// True when Convert.ToDateTime accepts the text under the current culture. Any exception
		/// it throws is caught and turned into false.
		/// </summary>
		private bool CheckDateTime(string thedate)
		{
			bool is_bool = true;
			try
			{
				Convert.ToDateTime(thedate);
			}
			catch
			{
				is_bool = false;
			}
			return is_bool;
		}

		/// <summary>
		/// 统计出所给的条件的 横向统计 结果
		/// </summary>
		/// <param name="statname">指的是标题状态名，如"状态"</param>
		/// <param name="tuwidth">指的是柱图放宽的大小，如20</param>
		/// <param name="thewhich">表示要查询的字段的名称，如"vsoft"</param>
		/// <param name="thehow">表示的是要查询的种数，如7</param>
		/// <param name="unit">表示单位 如：次 个 IP....</param>
		/// <param name="wherestr">所给的条件</param>
		public string StatHeng(string statname,int tuwidth,string thewhich,int thehow,string unit,string wherestr)
		{//指定状态 柱图宽度 查询字段名 该字段种类数 单位 添加条件=""
			// The arrays have thehow slots, and each grouped value becomes an index into them.
			// Every value must therefore map below thehow, or the assignment throws.
			int[] vali = new int[thehow];
			string[] alti = new string[thehow];
			int[] perc = new int[thehow];

			//开始 组查询语句
			string statsql;
			System.Data.SqlClient.SqlParameter[] ps;
			// Values are grouped and counted by id, ordered by the column itself. Both thewhich
			// and the result of WhereSql go straight into the SQL text, with ps holding whatever
			// parameters WhereSql returns.
			statsql = "select " + thewhich + ",count(id) as theval from CounterView " + SQLConn.WhereSql(wherestr, out ps) + " group by " + thewhich + " order by "+ thewhich + "";

			//开始 执行查询语句 赋值到 myview 并取出值到数组 vali 同时比较大小
			DataSet myall = new DataSet();
			DataView myview = new DataView();
			myall = SQLConn.ExecuteSqlForDataSet(statsql, ps);
			myview = myall.Tables[0].DefaultView;
			myview.Table.AcceptChanges();
			int statval =0;
			int AllPeo=0;
			// Default labels come from the name arrays for vsoft and vOS, and from the index
			// number otherwise. Slots with no matching row keep a count of 0.
			for(int ii=0;ii<thehow;ii++) //赋予数组初值
			{
				if(thewhich=="vsoft") alti[ii] = strsoft[ii].ToString();
				else if(thewhich=="vOS") alti[ii] = stros[ii].ToString();
				else alti[ii] = ii.ToString();
			}
			int tmp=0;
			for (int ii=0;ii<myview.Count;ii++) 
			{
				if(thewhich=="vsoft")
				{
					// The slot index is the position of the row's value in strsoft; for other
					// columns the value itself is parsed as the index.
					for(int jj=0;jj<strsoft.Length;jj++) if(strsoft[jj]==myview[ii].Row[thewhich].ToString())
					{
						tmp = jj;
						break;
					}
				}
				else if(thewhich=="vOS")
				{
					for(int jj=0;jj<stros.Length;jj++) if(stros[jj]==myview[ii].Row[thewhich].ToString())
					{
						tmp = jj;
						break;
					}
				}
				else tmp = int.Parse(myview[ii].Row[thewhich].ToString());

				// While copying counts, statval tracks the largest count and AllPeo the total.
				// Both feed the scaling and the percentages.
				vali[tmp] = int.Parse(myview[ii].Row["theval"].ToString());
				if(vali[tmp]>statval) statval = vali[tmp];
				AllPeo+=vali[tmp];				
			}
			myview.Dispose();
			// Setting both to 1 when no rows match keeps the divisions below and in HengOut away
			// from zero.
			if(statval==0) statval=1;
			if(AllPeo==0) AllPeo=1;
			// This is a floored integer percent. For example, 3 of 7 gives 3*1000/7 = 428, then
			// 428/10 = 42.
			for(int ii=0;ii<thehow;ii++) perc[ii] = (int)(long.Parse(vali[ii].ToString())*1000/AllPeo/10);
			// For vweek, the numeric labels 0 to 6 are replaced by weekday characters from
			// strweek.
			if(thewhich=="vweek") for(int ii=0;ii<thehow;ii++) alti[ii] = strweek[int.Parse(alti[ii].ToString())];
			return HengOut(statname,tuwidth,statval,thehow,vali,alti,perc,unit);
		}


		/// <summary>
		/// 显示 横向统计 的结果
		/// </summary>
		/// <param name="statname">= 标题 ="string"</param>
		/// <param name="tuwidth">= 每一个柱的宽度  ="int"</param>
		/// <param name="themax">= 统计出的的值里的最大的一个值 ="int"</param>
		/// <param name="tuhow">= 有多少种 ="int"</param>
		/// <param name="val">= 值数组 ="int[]"</param>
		/// <param name="alt">= 横坐标名 ="string[]"</param>
		/// <param name="theper">= 百分比数组 ="int[]"</param>
		/// <param name="unit">= 单位 ="string"</param>
		/// <returns>所有的html代码</returns>
		public string HengOut(string statname,int tuwidth,int themax,int tuhow,int[] val,string[] alt,int[] theper,string unit)
		{
			string tableup = "<table width='500' cellspacing='0' align='center' cellpadding='0' border='0'><tr><td colspan='3'><img src='images/photoup.gif'></td></tr><tr height='30'><td width='1' class='backs'><img src='images/touming.gif' width='1' height='1'></td><td width='498'class='backq'>";
			// The inner table is 70 pixels wider than the bars, leaving room for the axis labels
			// and side images. For example, 7 bars of 20 pixels give a width of 210.
			tableup = tableup + "&nbsp; <img src='images/tb_title.gif' align=absmiddle> &nbsp;∷∷∷ " + statname + " ∷∷∷<br><table border='0' cellpadding='0' cellspacing='0' width='" + (tuhow*tuwidth+70) + "' align=center><tr height='9'><td></td></tr><tr height='101'><td align=right valign=top>";
			// These are the four axis labels at 100%, 75%, 50% and 25% of themax, rounded to one
			// decimal. For themax 37: 37, then 277.5+0.5 gives 278 and 27.8, then 185.5 truncates
			// to 185 and 18.5, then 92.5+0.5 gives 93 and 9.3. The top label uses integer
			// division, so it stays whole.
			tableup = tableup + "<p style='line-height: 100%; margin-right: 2; margin-top: 0; margin-bottom: 13'><font face='Arial'>" + ((int)(themax*10+0.5) /10).ToString() + "</font>";
			tableup = tableup + "<p style='line-height: 100%; margin-right: 2; margin-top: 0; margin-bottom: 13'><font face='Arial'>" + ((int)(themax*10f*3/4+0.5) /10f).ToString() + "</font>";
			tableup = tableup + "<p style='line-height: 100%; margin-right: 2; margin-top: 0; margin-bottom: 13'><font face='Arial'>" + ((int)(themax*10f/2+0.5) /10f).ToString() + "</font>";
			tableup = tableup + "<p style='line-height: 100%; margin-right: 2; margin-top: 0; margin-bottom: 0'><font face='Arial'>" + ((int)(themax*10f/4+0.5) /10f).ToString()  + "<br></font></td>";
			tableup = tableup + "<td width=10><img src='images/tu_back_left.gif'></td>";

			// For day and month units, slot 0 is skipped because those charts count from 1.
			for(int ii=0; ii<tuhow;ii++)
			{
				if((unit=="日" || unit=="月") && ii==0)
				{
					continue;
				}
				tableup = tableup + "<td width='" + tuwidth + "' valign=bottom background='images/tu_back.gif' align=center>";
				tableup = tableup + "<img style='BORDER-BOTTOM: #000000 1px solid;' src='images/tu.gif'";
				// The bar height is the count scaled so that themax is 100 pixels. For example, 9
				// of 37 gives 24.3, which truncates to 24.
				tableup = tableup + "height='" + (int)(float.Parse(val[ii].ToString())/themax*100) + "' width='9'";
				tableup = tableup + "alt='" + alt[ii] + unit + "，访问" + val[ii] + "次，" + theper[ii] + "%'></td>";
			}
			string tabledown ="<td width=10><img src='images/tu_back_right.gif'></td><td width=10></td></tr><tr height='18'><td align=right><p style='line-height: 100%; margin-right: 2; margin-top: 0; margin-bottom: 0'><font face='Arial'>0</font></td><td width=10></td>";
			for(int ii=0;ii<tuhow;ii++)
			{
				if((unit=="日" || unit=="月") && ii==0)
				{
					continue;
				}
				tabledown = tabledown + "<td width='" + tuwidth + "' align=center><a title='";
				tabledown = tabledown + alt[ii] + unit + "，访问" + val[ii] + "次，" + theper[ii] +  "%'><font style='letter-spacing: -1'>";
				if(unit=="日")
				{
					// For day charts, only odd slots get a label (1, 3, 5 …), which keeps the
					// narrow columns readable.
					if(ii%2!=0) tabledown = tabledown + alt[ii];
				}
				else
					tabledown = tabledown + alt[ii];
				tabledown = tabledown + "</font></a></td>";
			}
			tabledown = tabledown + "<td width=10></td><td width=10></td></tr><tr height='5'><td></td></tr></table></td>";
			tabledown = tabledown + "<td width='1' class='backs'><img src='images/touming.gif' width='1' height='1'></td></tr><tr><td colspan='4'><img src='images/photodown.gif'></td></tr></table><br>";

			return tableup + tabledown;				
		}

		/// <summary>
		/// 统计出所给的条件的 访问排行 结果
		/// </summary>
		/// <param name="statname">指的是标题状态名，如"地域"</param>
		/// <param name="leftwidth">指的是标题的长度，如160</param>
		/// <param name="thewhich">表示要查询的字段的名称，如"vwhere"</param>
		/// <param name="wherestr">所给的条件</param>
		/// <param name="linkflag">表示是否允许超级链接</param>
		public string StatShu(string statname,int leftwidth,string thewhich,string wherestr,bool linkflag)
		{
			//开始 组查询语句
			string statsql;
			System.Data.SqlClient.SqlParameter[] ps;
			// Unlike StatHeng, rows are ordered by count, highest first, so the cap below keeps
			// the top values.
			statsql = "select " + thewhich + ",count(id) as theval from CounterView " + SQLConn.WhereSql(wherestr, out ps) + " group by " + thewhich + " order by count(id) DESC";
			//开始 执行查询语句 赋值到 myview 并取出值到数组 vali 同时比较大小
			DataSet myall = new DataSet();
			DataView myview = new DataView();
			myall = SQLConn.ExecuteSqlForDataSet(statsql, ps);
			myview = myall.Tables[0].DefaultView;
			myview.Table.AcceptChanges();
			int statval =0;
			int AllPeo=0;

			int tuhow;
			tuhow = myview.Count;
			// At most 100 rows are kept: the arrays are sized to the row count, but never above
			// 100.
			if(tuhow>99) tuhow=100;

			int[] vali = new int[tuhow];
			string[] altu = new string[tuhow];
			string[] altli = new string[tuhow];
			int[] perc = new int[tuhow];

			int mycnt=0;
			for (int ii=0;ii<myview.Count;ii++) 
			{
				altli[mycnt] = myview[ii].Row[thewhich].ToString();
				// For referrer and page columns, an empty value links to "#" with a label for
				// visits made from a bookmark or a typed address. Values longer than 33 characters
				// are shown as their first 31 plus "...", so a 40-character address is displayed
				// as 34 characters. altli keeps the full value for the link and the tooltip.
				if(thewhich=="vcome" || thewhich=="vpage")
				{
					int thelen = altli[mycnt].Length;
					if(thelen==0)
					{
						altli[mycnt]="#";
						altu[mycnt]="通过收藏或直接输入网址访问";
					}
					if(thelen>0 && thelen<=33)			
					{
						altu[mycnt]=altli[mycnt];
					}
					if(thelen>33)			
					{
						altu[mycnt]=altli[mycnt].Substring(0,31) + "...";
					}
				}
				else
					altu[mycnt]=altli[mycnt];

				vali[mycnt] = int.Parse(myview[ii].Row["theval"].ToString());
				if(vali[mycnt]>statval) statval = vali[mycnt];
				AllPeo+=vali[mycnt];	

				// The loop stops after filling index 99, which matches the 100-slot cap above.
				if(mycnt==99)
				{
					break;
				}
				mycnt++;
			}
	
			if(statval==0) statval=1;
			if(AllPeo==0) AllPeo=1;
			// Percentages are taken of the total of the kept rows only, floored in the same way as
			// in StatHeng.
			for(int ii=0;ii<tuhow;ii++) perc[ii] = (int)(long.Parse(vali[ii].ToString())*1000/AllPeo/10);
			if(thewhich=="vweek") for(int ii=0;ii<tuhow;ii++) altu[ii] = strweek[int.Parse(altu[ii].ToString())];
			return ShuOut(statname,leftwidth,statval,tuhow,vali,altu,altli,perc,linkflag);
		}


		/// <summary>
		/// 显示 访问排行 的结果
		/// </summary>
		/// <param name="statname">= 标题 ="string"</param>
		/// <param name="leftwidth">= 标题的长度  ="int"</param>
		/// <param name="themax">= 统计出的的值里的最大的一个值 ="int"</param>
		/// <param name="tuhow">= 有多少种 ="int"</param>
		/// <param name="val">= 值数组 ="int[]"</param>
		/// <param name="alt">= 横坐标名 ="string[]"</param>
		/// <param name="alta">= 横坐标名 ="string[]"</param>
		/// <param name="theper">= 百分比数组 ="int[]"</param>
		/// <param name="linkflag">= 是否允许超级链接 ="bool"</param>
		/// <returns>所有的html代码</returns>
		public string ShuOut(string statname,int leftwidth,int themax,int tuhow,int[] val,string[] alt,string[] alta,int[] theper,bool linkflag)
		{
			string tableup = "<table width='500' cellspacing='0' align='center' cellpadding='0' border='0'><tr><td colspan='3'><img src='images/photoup.gif'></td></tr><tr height='30'><td width='1' class='backs'><img src='images/touming.gif' width='1' height='1'></td><td width='498'class='backq'>";
			tableup = tableup + "&nbsp; <img src='images/tb_title.gif' align=absmiddle> &nbsp;∷∷∷ " + statname+ " ∷∷∷<br>";
			tableup = tableup + "<table border='0' cellpadding='0' cellspacing='0' width='" + (leftwidth + 230) + "' align=center><tr height='9'><td></td></tr>";
			tableup = tableup + "<tr height='10'><td width='" + leftwidth + "'></td><td width='230'><img src='images/tu_back_up.gif'></td></tr>";
			for (int ii=0;ii<tuhow;ii++)
			{
				tableup = tableup + "<tr><td width='220' align=right><a ";
				// A link is added only when linkflag is set, and its target first passes through
				// HrefText.
				if(linkflag) tableup = tableup + "href='" + HrefText(alta[ii]) + "' target='_blank' ";
				tableup = tableup + " title='" + HttpUtility.HtmlEncode(alta[ii]) + " ，访问" + val[ii] + "次，" + theper[ii] +  "%'>" + HttpUtility.HtmlEncode(alt[ii]) + "</a>&nbsp;</td>";
				tableup = tableup + "<td width='230' background='images/tu_back_2.gif' align=left>";
				// The bar width is the count scaled so that themax spans 183 pixels. For example,
				// half of themax gives about 91.
				tableup = tableup + "<img style='BORDER-left: #000000 1px solid;' src='images/tu.gif' width='" + (int)(float.Parse(val[ii].ToString())/themax*183) + "' height='9' alt='" + HttpUtility.HtmlEncode(alta[ii]) + " ，访问" + val[ii] + "次，" + theper[ii] +  "%'> " + val[ii] + "</td></tr>";
			}
			string tabledown = "<tr height='10'><td width='220'></td><td width='230'><img src='images/tu_back_down.gif'></td></tr><tr height='5'><td></td></tr></table></td>";
			tabledown = tabledown + "<td width='1' class='backs'><img src='images/touming.gif' width='1' height='1'></td></tr><tr><td colspan='4'><img src='images/photodown.gif'></td></tr></table><br>";

			return tableup + tabledown;				
		}

		/// <summary>
		/// 记录里的地址作链接：http、https 和不带协议的地址编码后照用，其他协议的（如 javascript:）给 "#"
		/// </summary>
		private static string HrefText(string url)
		{
			// A colon that appears before any slash marks a scheme. For example, "javascript:x"
			// has a colon with no slash and becomes "#", while "a/b:c" is treated as a path and
			// kept.
			int colon = url.IndexOf(':');
			int slash = url.IndexOf('/');
			string lower = url.ToLower();
			// The text is HTML-encoded in both cases, since the result is placed inside a
			// single-quoted href attribute.
			if (colon >= 0 && (slash < 0 || colon < slash) && !lower.StartsWith("http:") && !lower.StartsWith("https:"))
				return "#";
			return HttpUtility.HtmlEncode(url);
		}

		/// <summary>
		/// 显示以前保存的记录
		/// </summary>
		public void show_search_save()
		{
			// Every saved row is read; each one becomes its own small form, numbered by its
			// position.
			string save_sql = "select * from mysave";
			DataSet save_all = new DataSet();
			DataView save_view = new DataView();
			save_all = SQLConn.ExecuteSqlForDataSet(save_sql);
			save_view = save_all.Tables[0].DefaultView;
			save_view.Table.AcceptChanges();

			string save_out = "";
			if(save_view.Count>0)
			{
				save_out = save_out + "<table width='500' cellspacing='0' align='center' cellpadding='0' border='0'><tr><td colspan='3'><img src='images/photoup.gif'></td></tr><tr height='30'><td width='1' class='backs'><img src='images/touming.gif' width='1' height='1'></td><td width='498'class='backq'>";
				save_out = save_out + "&nbsp; <img src='images/tb_title.gif' align=absmiddle><font style='font-size:16px'>&nbsp;</font>∷∷∷ 已保存的检索条件 ∷∷∷<br><br>";
					
				save_out = save_out + "<table width='430' border='0' cellspacing=0 cellpadding=0 align=center><tr height='1' class='backs'><td colspan=2><img src='images/touming.gif' width='1' height='1'></td></tr>";

				for(int ii=0;ii<save_view.Count;ii++)
				{
					// Posting back content, wherestr, outtype and wherename makes Page_Load take
					// its saved-search branch, because outtype then arrives non-empty.
					save_out = save_out + "<form name='do_save" + ii + "' action='tj_search.aspx' method=post><tr height='28'><td>□ <font class=fonts>" + HttpUtility.HtmlEncode(save_view[ii].Row["name"].ToString()) + "</font></td><td align=right>";
					save_out = save_out + "<input name='content' type='hidden' value=\"" + HttpUtility.HtmlEncode(save_view[ii].Row["content"].ToString()) + "\">";
					save_out = save_out + "<input type='hidden' name='wherestr' value=\"" + HttpUtility.HtmlEncode(save_view[ii].Row["wherestr"].ToString()) + "\">";
					save_out = save_out + "<input type='hidden' name='outtype' value=\"" + HttpUtility.HtmlEncode(save_view[ii].Row["outtype"].ToString()) + "\">";
					save_out = save_out + "<input type='hidden' name='wherename' value=\"" + HttpUtility.HtmlEncode(save_view[ii].Row["name"].ToString()) + "\">";
					// Only masters or level 6 and above get a delete link. It calls the dodel
					// script, which is emitted below under the same check.
					if(Session["master"].ToString()=="master" ||  int.Parse(Session["whatcan"].ToString())>=6 ) save_out = save_out + "<a href='javascript:dodel(" + save_view[ii].Row["id"] + ")'>删除</a> ";
					save_out = save_out + "<a href='javascript:do_save" + ii + ".submit();'>查看结果</a> <input type='submit' value=' ' name='save' class='backc2'> &nbsp;</td></tr>";
					if(save_view[ii].Row["content"].ToString() != "") save_out = save_out + "<tr><td colspan=2><p style='text-indent: 25;line-height: 130%;margin-left: 17;margin-right: 5;margin-top: 0;margin-bottom: 5'><font color='#555555'>" + HttpUtility.HtmlEncode(save_view[ii].Row["content"].ToString()) + "</font></td></tr>";
					save_out = save_out + "<tr height='1' class='backs'><td colspan=2><img src='images/touming.gif' width='1' height='1'></td></tr></form>";
				}
				save_out = save_out + "</table><br></td>";
				save_out = save_out + "<td width='1' class='backs'><img src='images/touming.gif' width='1' height='1'></td></tr><tr><td colspan='4'><img src='images/photodown.gif'></td></tr></table><br>";

				if(Session["master"].ToString()=="master" ||  int.Parse(Session["whatcan"].ToString())>=6 )
				{
					save_out = save_out + "<form name='do_del' action='tj_del.aspx' method='post'>";
					save_out = save_out + "<input type='hidden' name='delid' value=''>";
					save_out = save_out + "</form>";
					// dodel copies the row id into the hidden delid field and submits do_del to
					// tj_del.aspx. The script is written only when at least one saved row exists.
					save_out = save_out + "<script>function dodel(doid){do_del.delid.value=doid;do_del.submit();}</script>";
				}

			}
			save_view.Dispose();
			Response.Write(save_out);
		}
	}
}
