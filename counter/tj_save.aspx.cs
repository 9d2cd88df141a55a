/*
 * Saves a custom-statistics search condition under a name in the mysave table. Page_Load runs
 * first: it loads CounterInfo, checks the session rights, reads and trims the posted fields, and
 * redirects when the name or output type is missing. save_search needs those fields filled and
 * builds the page's HTML. It looks up the name and either renders a conflict form that posts back
 * to this page, or updates or inserts the row and renders a success box. The posted overwrite
 * value links the two rounds.
 */
namespace counter
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	public class tj_save : System.Web.UI.Page
	{
		/// <summary>
		/// Posted form fields, trimmed by Page_Load and read by save_search; each stays empty when
		/// its field is absent.
		/// </summary>
		public string strwherename = "";
		public string strcontent = "";
		public string strwherestr = "";
		public string strouttype = "";
		public string stroverwrite = "";
		/// <summary>
		/// Static, so this CounterInfo view is shared by all requests and replaced by each
		/// Page_Load.
		/// </summary>
		public static  System.Data.DataView dv;

		private void Page_Load(object sender, System.EventArgs e)
		{
			System.Data.DataSet ds = new DataSet();
			ds = SQLConn.ExecuteSqlForDataSet("select * from CounterInfo");
			dv = ds.Tables[0].DefaultView;
			// Access needs the session master flag or a whatcan level of 6 or more. whatcan falls
			// back to the first CounterInfo row, so an empty table or a non-numeric level throws.
			if(Session["master"]==null)
               Session["master"]="";
			if(Session["whatcan"]==null)
				Session["whatcan"]=dv[0].Row["whatcan"].ToString();
			if(Session["master"].ToString()!="master"&&int.Parse(Session["whatcan"].ToString())<6)
				Response.Redirect("help.aspx?id=004&error=您没有管理自定义统计检索条件库的权限。");

			if(Request.Form["wherename"]!=null)
				strwherename = Request.Form["wherename"].ToString().Trim();
			if(Request.Form["content"]!=null)
				strcontent = Request.Form["content"].ToString().Trim();
			if(Request.Form["wherestr"]!=null)
				strwherestr = Request.Form["wherestr"].ToString().Trim();
			if(Request.Form["outtype"]!=null)
				strouttype = Request.Form["outtype"].ToString().Trim();
			if(Request.Form["overwrite"]!=null)
				stroverwrite = Request.Form["overwrite"].ToString();
			// Name and description lose every single and double quote, e.g. a'b becomes ab;
			// save_search pastes both into SQL literals with no further escaping.
			strwherename = strwherename.Replace("'","");
			strwherename = strwherename.Replace("\"","");
			strcontent = strcontent.Replace("'","");
			strcontent = strcontent.Replace("\"","");
			// Checked after stripping, so a name made only of quotes also redirects.
			if(strwherename == "")
				Response.Redirect("help.aspx?id=002&error=请为要存储的检索条件取个名字。");
			if(strouttype=="")
				Response.Redirect("help.aspx?id=002&error=没有指明要输出的内容，请确认是在检索结果页点保存进入本页的。");
		}

		public string save_search()
		{
			string outstr = "";
			string strSQL = "select * from mysave where name='" + strwherename + "'";
			System.Data.DataSet ds = new DataSet();
			System.Data.DataView dv1 = new DataView();
			ds = SQLConn.ExecuteSqlForDataSet(strSQL);
			dv1 = ds.Tables[0].DefaultView;
			dv1.Table.AcceptChanges();
			// An existing name with overwrite "0" shows the conflict form, overwrite "1" updates
			// that row, and a new name is inserted.
			if(dv1.Count>0&&stroverwrite=="0")
			{
				//重复，肥修改名字以后传相关条件回保存页面，在本页面判断
				outstr = "<table width='500' cellspacing='0' align='center' cellpadding='0' border='0'><tr><td colspan='3'><img src='images/photoup.gif'></td></tr><form action='tj_save.aspx' method=post id=form1 name=form1><tr height='30'>";
				outstr = outstr + "<td width='1' class='backs'><img src='images/touming.gif' width='1' height='1'></td><td width='498'class='backq'>&nbsp; <img src='images/tb_save.gif' align=absmiddle><font style='font-size:16px'>&nbsp;</font>∷∷∷ 保存检索条件 ∷∷∷<br>";
				// Everything shown in the page, stored or posted, goes through HtmlEncode first.
				outstr = outstr + "<p class='p1'><img src='images/tb_error.gif' align=absmiddle><font style='font-size:15px'>&nbsp;</font><font color=red>注意！！</font><p class='p1'>数据库中已经存在一条名为“" + HttpUtility.HtmlEncode(strwherename) + "”的检索条件记录：<p class='p1' style='margin-bottom: 0;'><font class='fonts'>检索条件</font>&nbsp;";
				if(dv1[0].Row["wherestr"].ToString()=="")
					outstr = outstr + "没有检索条件";
				else
					outstr = outstr + HttpUtility.HtmlEncode(dv1[0].Row["wherestr"].ToString());
				outstr = outstr + "<p class='p1' style='margin-top: 0;margin-bottom: 0;'><font class='fonts'>查询项目</font>&nbsp; " + HttpUtility.HtmlEncode(dv1[0].Row["outtype"].ToString()) + "。";
				outstr = outstr + "<p class='p1' style='margin-top: 0;'><font class='fonts'>说　　明</font>&nbsp; " + HttpUtility.HtmlEncode(dv1[0].Row["content"].ToString());
				outstr = outstr + "<p class='p1'>您将要保存的检索条件为：<p class='p1' style='margin-bottom: 0;'><font class='fonts'>检索条件</font>&nbsp;";
				if(strwherestr=="")
					outstr = outstr + "没有检索条件";
				else
					outstr = outstr + HttpUtility.HtmlEncode(strwherestr);
				outstr = outstr + "<p class='p1' style='margin-top: 0;margin-bottom: 0;'><font class='fonts'>查询项目</font>&nbsp; " + HttpUtility.HtmlEncode(strouttype) + "。";
				outstr = outstr + "<p class='p1' style='margin-top: 0;'><font class='fonts'>说　　明</font>&nbsp; " + HttpUtility.HtmlEncode(strcontent);
				outstr = outstr + "<p class='p1'>请选择您的处理办法——";
				// Rename is preselected, so Save posts back here with the edited name and the
				// check repeats under that name.
				outstr = outstr + "<p class='p1'><INPUT type='radio' name='overwrite' value='0' checked> 将保存的名字改为&nbsp;<input name='wherename' size='25' class='input' value=\"" + HttpUtility.HtmlEncode(strwherename) + "\">";
				outstr = outstr + "<p class='p1' style='margin-top: 0;'><INPUT type='radio' name='overwrite' value='1'> 覆盖原来的条件，以这次提交的为准";
				outstr = outstr + "<p class='p1' style='margin-top: 0;' align='right'><a href='help.aspx?id=002'>帮助</a><a href='javascript:history.back()'>取消</a> ";
				outstr = outstr + "<a href='javascript:form1.submit();'>保存</a>";
				// Hidden fields carry the description, condition and output type through the round
				// trip.
				outstr = outstr + "<input name='content' size='50' type='hidden' value=\"" + HttpUtility.HtmlEncode(strcontent) + "\">";
				outstr = outstr + "<input type='hidden' name='wherestr' value=\"" + HttpUtility.HtmlEncode(strwherestr) + "\">";
				outstr = outstr + "<input type='hidden' name='outtype' value=\"" + HttpUtility.HtmlEncode(strouttype) + "\">";
				outstr = outstr + "<input type='submit' value=' ' name='save' class='backc2'><font style='font-size:16px'>&nbsp;</font>&nbsp;</td>";
				outstr = outstr + "<td width='1' class='backs'><img src='images/touming.gif' width='1' height='1'></td></tr></form><tr><td colspan='4'><img src='images/photodown.gif'></td></tr></table><br>";
			}
			else
			{
				// Quotes in the condition and output type are doubled for the N'...' literals, so
				// vip='1' is sent as vip=''1'' and stored as typed.
				string sqlwherestr = strwherestr.Replace("'","''");			//为了加入数据库
				if(dv1.Count>0&&stroverwrite=="1")
				{
					//修改
					strSQL = "update mysave set ";
					strSQL = strSQL + "wherestr=N'" + sqlwherestr + "',";			
					strSQL = strSQL + "content=N'" + strcontent + "',";
					strSQL = strSQL + "outtype=N'" + strouttype.Replace("'","''") + "'";
					strSQL = strSQL+" where name='" + strwherename + "'";
					SQLConn.ExecuteSql(strSQL);
				}
				else
				{
					//插入
					strSQL="insert into mysave values(N'";
					strSQL=strSQL+strwherename+"',N'";
					strSQL=strSQL+strcontent+"',N'";
					strSQL=strSQL+sqlwherestr+"',N'";
					strSQL=strSQL+strouttype.Replace("'","''")+"')";
					SQLConn.ExecuteSql(strSQL);
				}
				//成功
				outstr = "<table width='500' cellspacing='0' align='center' cellpadding='0' border='0'><tr><td colspan='3'><img src='images/photoup.gif'></td></tr><form action='tj_save.aspx' method=post id=form1 name=form1><tr height='30'>";
				outstr = outstr + "<td width='1' class='backs'><img src='images/touming.gif' width='1' height='1'></td><td width='498'class='backq'>&nbsp; <img src='images/tb_save.gif' align=absmiddle><font style='font-size:16px'>&nbsp;</font>∷∷∷ 保存检索条件成功 ∷∷∷<br>";
				outstr = outstr + "<p class='p1'><font color=red>恭喜！！</font><p class='p1'>已经成功的保存了这次检索的条件：<p class='p1'><font class='fonts'>条件名称</font>&nbsp; " + HttpUtility.HtmlEncode(strwherename) + "<p class='p1' style='margin-top: 0;'><font class='fonts'>检索条件</font>&nbsp;";
				if(strwherestr=="")
					outstr = outstr + "没有检索条件";
				else
					outstr = outstr + HttpUtility.HtmlEncode(strwherestr);
				outstr = outstr + "<p class='p1' style='margin-top: 0;margin-bottom: 0;'><font class='fonts'>查询项目</font>&nbsp; " + HttpUtility.HtmlEncode(strouttype) + "。";
				outstr = outstr + "<p class='p1' style='margin-top: 0;'><font class='fonts'>说　　明</font>&nbsp; " + HttpUtility.HtmlEncode(strcontent);
				outstr = outstr + "<p class='p1' align='right'><a href='tj_search.aspx'>继续</a> <a href='tj_search.aspx'><img src='images/arbutton.gif' align='absmiddle' border='0'></a> <font style='font-size:16px'>&nbsp;</font>&nbsp;</td>";
				outstr = outstr + "<td width='1' class='backs'><img src='images/touming.gif' width='1' height='1'></td></tr></form><tr><td colspan='4'><img src='images/photodown.gif'></td></tr></table><br>";
			}
			dv1.Dispose();
			return outstr;
		}
		#region Web Form Designer generated code
		/// <summary>
		/// Load is wired through InitializeComponent before base.OnInit raises Init.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
