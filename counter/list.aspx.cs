///<summary>
///list 检索
///</summary>
using System;
using System.Data;
using System.Data.OleDb;

namespace counter
{
	/// <summary>
	/// Page_Load only gates access; checkmyset is not called from it, so dv1 stays null until
	/// something calls checkmyset.
	/// </summary>
	public class list : System.Web.UI.Page
	{
		public DataView dv;
		public DataView dv1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(Session["master"]==null)
				Session["master"]="";

			DataSet ds1 = new DataSet();
			ds1 = SQLConn.ExecuteSqlForDataSet("select * from CounterInfo");
			dv = ds1.Tables[0].DefaultView;
			if(Session["whatcan"]==null)
				Session["whatcan"]=dv[0].Row["whatcan"].ToString();
			// A master session always passes. Visitors pass only when whatcan is at least 1. A
			// whatcan that is not a number throws in int.Parse.
			if ((Session["master"].ToString()!="master")&&(int.Parse(Session["whatcan"].ToString()) < 1))
			{
				Response.Redirect("help.aspx?id=004&error=本统计系统管理员不允许访客查看任何信息。");
			}
		}

		public void checkmyset()
		{
			DataSet ds1 = new DataSet();
			// Newest saved query first, because id is an identity column that grows with each
			// insert.
			ds1 = SQLConn.ExecuteSqlForDataSet("select * from mysave order by id DESC");
			dv1 = ds1.Tables[0].DefaultView;
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// 设计 Web 窗体所必需的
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
