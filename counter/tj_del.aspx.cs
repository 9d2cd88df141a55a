/*
 * Confirms and deletes one saved search condition from mysave, for master or for users whose
 * whatcan is at least 6. On first load it reads the id posted as delid and shows that row's name,
 * content, condition and output type, HTML-encoded, in the dodel panel. It also stores the id in
 * the hidden delid input, and a missing row redirects to the help page. On postback the hidden
 * input carries the id back as delid, the row is deleted, and the delok panel is shown.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace counter
{
	public class tj_del : System.Web.UI.Page
	{
		/// <summary>
		/// Static, so it is shared by all requests; every load replaces it.
		/// </summary>
		public static DataView dv;
		public  string strwherename="";
		public string strcontent="";
		public string strwherestr="";
		public string strouttype="";
		public string stroverwrite="";
		protected System.Web.UI.WebControls.Label delname ;
		protected System.Web.UI.WebControls.Label delwherestr ;
		protected System.Web.UI.WebControls.Label delouttype ;
		protected System.Web.UI.WebControls.Label delcontent ;
		protected System.Web.UI.WebControls.Panel dodel;
		protected System.Web.UI.HtmlControls.HtmlInputHidden delid ;
		protected System.Web.UI.HtmlControls.HtmlInputHidden isok ;
		protected System.Web.UI.WebControls.Panel delok;


		private void Page_Load(object sender , System.EventArgs e)
		{
			DataSet dsconfig = new DataSet();
     		dsconfig = SQLConn.ExecuteSqlForDataSet("select * from CounterInfo");
     		dv = dsconfig.Tables[0].DefaultView;

			if(Session["master"]==null)
				Session["master"]="";
			if (Session["whatcan"]==null)
				Session["whatcan"]=dv[0].Row["whatcan"].ToString();
			if (Session["master"].ToString() != "master" && int.Parse(Session["whatcan"].ToString())<6)
				Response.Redirect("help.aspx?id=004&error=您没有管理自定义统计检索条件库的权限。");

			string delid="";
			string isok = "0";
			if (Request.Form["delid"]!=null)
				delid=Request.Form["delid"].ToString();
			int delidvalue;
			// A missing or non-numeric delid leaves delidvalue at 0. Only this parsed integer goes
			// into the SQL below.
			int.TryParse(delid, out delidvalue);
			
			if(!this.Page.IsPostBack)
			{
				string strSql = "select * from mysave where id=" + delidvalue;
				DataSet ds = new DataSet();
				DataView dv1 = new DataView();
				ds = SQLConn.ExecuteSqlForDataSet(strSql);
				dv1 = ds.Tables[0].DefaultView;
				dv1.Table.AcceptChanges();
				delok.Visible = false;
				if(dv1.Count>0)
				{
					delname.Text = HttpUtility.HtmlEncode(dv1[0].Row["name"].ToString());
					delcontent.Text = HttpUtility.HtmlEncode(dv1[0].Row["content"].ToString());
					// An empty condition is shown as a fixed message instead of a blank.
					if (dv1[0].Row["wherestr"].ToString()=="")
						delwherestr.Text = "没有检索条件";
					else
						delwherestr.Text = HttpUtility.HtmlEncode(dv1[0].Row["wherestr"].ToString());
					delouttype.Text = HttpUtility.HtmlEncode(dv1[0].Row["outtype"].ToString());
					// The local delid hides the field of the same name, so this. is needed to set
					// the hidden input that carries the id into the postback.
					this.delid.Value = delid;
					dv1.Dispose();
					dodel.Visible = true;
				}
				else
				{
					dv1.Dispose();
					Response.Redirect("help.aspx?id=003&error=您要删除的记录并不存在。");
				}
			}
			else
			{
				// On postback the confirmation panel is hidden, the row with the posted id is
				// deleted, and the done panel is shown.
				dodel.Visible = false;
				if (Request.Form["isok"]!=null)
					isok=Request.Form["isok"].ToString();

				string strSql = "delete mysave where id=" + delidvalue;
     			SQLConn.ExecuteSql(strSql);

				delok.Visible =true;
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
