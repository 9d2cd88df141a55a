/*
 * Lists the visit records that match a posted filter in a paged grid, for users allowed to see
 * details. Page_Load builds the query from the posted wherestr through SQLConn.WhereSql and checks
 * permission against the session and the CounterInfo settings. On first load it also counts the
 * matches, stores the count and start row in ViewState, and binds the first page. The first, prev,
 * next and last links and the page drop-down each set a new start row in ViewState, call BindGrid
 * to fetch that page, and then enable or disable the links. DataGrid_ItemDataBound rewrites each
 * data row's cells into short dates, tooltips and encoded links.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace counter
{
	public class tj_all : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid show_all;
		/// <summary>
		/// Settings read from CounterInfo; row 0 supplies whatcan and mPageSize.
		/// </summary>
		public DataView dv;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		/// <summary>
		/// Holds the rows last fetched: all matches on first load, then only what BindGrid returns
		/// for the current page.
		/// </summary>
		public DataView dv1;
		public  string strwherestr;
		public  string strSql;
		protected System.Web.UI.WebControls.LinkButton thefirst;
		protected System.Web.UI.WebControls.LinkButton theprev;
		protected System.Web.UI.WebControls.LinkButton thenext;
		protected System.Web.UI.WebControls.LinkButton thelast;
		/// <summary>
		/// Not kept between requests. Page_Load recomputes it from ViewState datacount on every
		/// load, so the click handlers, which run after Page_Load, see the right page count.
		/// </summary>
		protected int intpagecount;
		protected System.Web.UI.WebControls.DropDownList pagegoto;
		protected int intcurrentpage;
		/// <summary>
		/// Filled by WhereSql as an out parameter and passed with strSql to every query on this
		/// page.
		/// </summary>
		public System.Data.SqlClient.SqlParameter[] whereps;

		private void Page_Load(object sender , System.EventArgs e)
		{
			if(Request.Form["wherestr"]!=null)
                strwherestr = Request.Form["wherestr"].ToString();
			else
				strwherestr = "";
			strSql = "select * from CounterView " + SQLConn.WhereSql(strwherestr, out whereps) 
				+ " order by id";

			DataSet dsconfig = new DataSet();
     		dsconfig = SQLConn.ExecuteSqlForDataSet("select * from CounterInfo");
     		dv = dsconfig.Tables[0].DefaultView;

			// A missing master flag becomes empty, and a missing whatcan is taken from the
			// settings. Anyone but master whose whatcan is below 2 is sent to the help page.
			if(Session["master"]==null)
				Session["master"]="";
			if (Session["whatcan"]==null)
				Session["whatcan"]=dv[0].Row["whatcan"].ToString();
			if (Session["master"].ToString() != "master" && int.Parse(Session["whatcan"].ToString())<2)
				Response.Redirect("help.aspx?id=004&error=您没有查看详细记录的权限。");

			if (!this.Page.IsPostBack)
			{
				DataSet dscounter = new DataSet();
     			dscounter = SQLConn.ExecuteSqlForDataSet(strSql, whereps);
				dv1 = dscounter.Tables[0].DefaultView;
				dv1.Table.AcceptChanges();

				// With no matches the page writes only a message, and Response.End stops the
				// request, so nothing below runs.
				if (dv1.Count == 0)
				{
					Response.Write("没有符合条件的记录"); 
					dv1.Dispose();
					Response.End();
				}

				// The page size comes from the settings. Example: 45 matches with page size 20
				// gives Math.Ceiling(2.25) = 3 pages.
				show_all.PageSize = int.Parse(dv[0].Row["mPageSize"].ToString());
				show_all.VirtualItemCount = dv1.Count;
				ViewState["datacount"] = dv1.Count;
				ViewState["statrindex"] = 0;
				ViewState["currentpage"] = intcurrentpage;
				intpagecount = (int)Math.Ceiling(double.Parse(ViewState["datacount"].ToString())/show_all.PageSize);

				BindGrid();

				// A single page disables all four links. First and prev are then disabled in every
				// case, because the grid starts at page index 0.
				if (intpagecount == 1)
				{
					thefirst.Enabled = false;
					theprev.Enabled = false;
					thenext.Enabled = false;
					thelast.Enabled = false;
				}
				thefirst.Enabled = false;
				theprev.Enabled = false;

				// Drop-down entries are 1-based page numbers, which Do_PageGo_Click turns back
				// into 0-based indexes.
				for(int i=1; i<=intpagecount; i++)
				{
					pagegoto.Items.Add(new ListItem(i.ToString(),i.ToString()));
				}
			}

			intpagecount = (int)Math.Ceiling(double.Parse(ViewState["datacount"].ToString())/show_all.PageSize);
		}

		/// <summary>
		/// Passes the query, the start row from ViewState statrindex, the page size and the where
		/// parameters to ExecuteSqlForDataSetPageing, then binds the result. VirtualItemCount is
		/// reset to the stored total each time, so the grid keeps the full count beside the rows it
		/// is given.
		/// </summary>
		public void BindGrid()
		{
			DataSet dscounter = new DataSet();
     		dscounter=SQLConn.ExecuteSqlForDataSetPageing(
				strSql,int.Parse(ViewState["statrindex"].ToString()),
				show_all.PageSize,"CounterView",whereps);

            dv1 = dscounter.Tables[0].DefaultView;
			dv1.Table.AcceptChanges();
			show_all.VirtualItemCount = int.Parse(ViewState["datacount"].ToString());
			show_all.DataSource = dv1;
			show_all.DataBind();
		}

		/// <summary>
		/// ItemIndex is -1 for header and footer items, so only data rows are rewritten.
		/// </summary>
		public void DataGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			if (e.Item.ItemIndex >= 0)
			{
				DateTime thetime;
				// Cell 0 must parse as a date. It is rewritten as yy-MM-dd HH:mm, with each part
				// below 10 padded with a leading zero, and cell 6 becomes its tooltip.
				thetime = DateTime.Parse(e.Item.Cells[0].Text);
				string thedate= thetime.Year.ToString();
				thedate = thedate.Substring(2,thedate.Length - 2) + "-";
				if (int.Parse(thetime.Month.ToString()) < 10) thedate =thedate + "0";
				thedate += thetime.Month.ToString() + "-";
				if (int.Parse(thetime.Day.ToString()) < 10) thedate =thedate + "0";
				thedate += thetime.Day.ToString() + " ";
				if (int.Parse(thetime.Hour.ToString()) < 10) thedate =thedate + "0";
				thedate += thetime.Hour.ToString() + ":";
				if (int.Parse(thetime.Minute.ToString()) < 10) thedate =thedate + "0";
				thedate += thetime.Minute.ToString();
				e.Item.Cells[0].Text="<a title='" + HtmlText(e.Item.Cells[6].Text) + "'>" + thedate;
				e.Item.Cells[0].Text +="</a>";
				// Cell 1 keeps its text but gains a tooltip joining cells 7, 1 and 8, with every
				// part passed through HtmlText.
				e.Item.Cells[1].Text="<a title='" + HtmlText(e.Item.Cells[7].Text)  + " " + HtmlText(e.Item.Cells[1].Text) + "·" 
					 + HtmlText(e.Item.Cells[8].Text) + "'>" + HtmlText(e.Item.Cells[1].Text) + "</a>";
				e.Item.Cells[2].Text=HtmlText(e.Item.Cells[2].Text);
				e.Item.Cells[3].Text=HtmlText(e.Item.Cells[3].Text);
				// Link text longer than 20 characters is cut to its first 20 plus "..." and the
				// full value moves to the tooltip. The href always goes through HrefText.
				if (e.Item.Cells[5].Text.Length > 20)
				{
					e.Item.Cells[5].Text="<a title='" + HtmlText(e.Item.Cells[5].Text) + "' href='" + HrefText(e.Item.Cells[5].Text) 
						 + "'>" + HtmlText(e.Item.Cells[5].Text.ToString().Substring(0,20)) + "...</a>";
				}
				else
				{
					e.Item.Cells[5].Text="<a  href='" + HrefText(e.Item.Cells[5].Text) + "'>" 
						 + HtmlText(e.Item.Cells[5].Text.ToString()) + "</a>";
				}
			}
		}
	
		/// <summary>
		/// 格中是记录的原文（空值为 &amp;nbsp;），编码后写进网页
		/// </summary>
		private static string HtmlText(string text)
		{
			return text=="&nbsp;" ? text : HttpUtility.HtmlEncode(text);
		}

		/// <summary>
		/// 记录里的地址作链接：http、https 和不带协议的地址编码后照用，其他协议的（如 javascript:）给 "#"
		/// </summary>
		private static string HrefText(string url)
		{
			// Example: "mailto:a" has its colon at 6 and no slash, so it gives "#". In "a/b:c" the
			// slash comes before the colon, so the value is kept and encoded.
			int colon = url.IndexOf(':');
			int slash = url.IndexOf('/');
			string lower = url.ToLower();
			if (colon >= 0 && (slash < 0 || colon < slash) && !lower.StartsWith("http:") && !lower.StartsWith("https:"))
				return "#";
			return HtmlText(url);
		}
	
		/// <summary>
		/// Resets to index 0 and start row 0. Next and last become usable only when there is more
		/// than one page.
		/// </summary>
		public void FirstPage_Click(object sender, System.EventArgs e)
		{
			intcurrentpage = 0;			
			ViewState["statrindex"]=0;
			ViewState["currentpage"] = intcurrentpage;
			BindGrid();

			if (intpagecount > 1)
			{
				thenext.Enabled = true;
				thelast.Enabled = true;
			}
			thefirst.Enabled = false;
			theprev.Enabled = false;
		}

		public void PrevPage_Click(object sender, System.EventArgs e)
		{
			// Example: from index 2 with page size 20, this moves to index 1 and start row 20.
			// First and prev turn off once index 0 is reached.
			intcurrentpage = int.Parse(ViewState["currentpage"].ToString()) - 1;				
			ViewState["statrindex"]=intcurrentpage * show_all.PageSize;
			ViewState["currentpage"] = intcurrentpage;
			BindGrid();

			if (intpagecount > 1)
			{
				thenext.Enabled = true;
				thelast.Enabled = true;
			}
			if (intcurrentpage == 0)
			{
				thefirst.Enabled = false;
				theprev.Enabled = false;
			}
		}

		public void NextPage_Click(object sender, System.EventArgs e)
		{
			// Next and last turn off once the rows up to the end of this page reach the total.
			// Example: index 2, size 20, 45 rows gives 3*20 = 60 >= 45.
			intcurrentpage = int.Parse(ViewState["currentpage"].ToString()) + 1;
			ViewState["statrindex"]=intcurrentpage * show_all.PageSize;
			ViewState["currentpage"] = intcurrentpage;
			BindGrid();

			if (intpagecount > 1)
			{
				thefirst.Enabled = true;
				theprev.Enabled = true;
			}
			if ((intcurrentpage + 1)*int.Parse(show_all.PageSize.ToString()) >= int.Parse(ViewState["datacount"].ToString()))
			{
				thenext.Enabled = false;
				thelast.Enabled = false;
			}
		}
		
		public void LastPage_Click(object sender, System.EventArgs e)
		{
			// The last index is the page count minus 1. Example: 3 pages of 20 gives index 2 and
			// start row 40.
			intcurrentpage = intpagecount - 1;	
			ViewState["statrindex"]=intcurrentpage * show_all.PageSize;
			ViewState["currentpage"] = intcurrentpage;
			BindGrid();

			if (intpagecount > 1)
			{
				thefirst.Enabled = true;
				theprev.Enabled = true;
			}
			thenext.Enabled = false;
			thelast.Enabled = false;
		}

		public void PageGo_Click(object sender, System.EventArgs e)
		{
			Do_PageGo_Click(pagegoto.SelectedItem.Value);
		}

		/// <summary>
		/// Takes a 1-based page number. Values above the page count clamp to the last page and
		/// values below 1 clamp to the first; "5" with 3 pages gives index 2. The link states then
		/// follow four cases: single page, first page, last page, or a middle page.
		/// </summary>
		public void Do_PageGo_Click(string dopage)
		{
			if (int.Parse(dopage)>intpagecount)
				intcurrentpage = intpagecount - 1;
			else if(int.Parse(dopage)<1)
				intcurrentpage = 0;
			else
				intcurrentpage = int.Parse(dopage)-1;
			ViewState["statrindex"]=intcurrentpage * show_all.PageSize;
			ViewState["currentpage"] = intcurrentpage;
			BindGrid();

			if(intpagecount==1)
			{
				thefirst.Enabled = false;
				theprev.Enabled = false;
				thenext.Enabled = false;
				thelast.Enabled = false;
			}
			else if(intcurrentpage==0)
			{
				thefirst.Enabled = false;
				theprev.Enabled = false;
				thenext.Enabled = true;
				thelast.Enabled = true;
			}
			else if(intcurrentpage==intpagecount-1)
			{
				thefirst.Enabled = true;
				theprev.Enabled = true;
				thenext.Enabled = false;
				thelast.Enabled = false;
			}
			else
			{
				thefirst.Enabled = true;
				theprev.Enabled = true;
				thenext.Enabled = true;
				thelast.Enabled = true;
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
