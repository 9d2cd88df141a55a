/*
 * Checks a posted login form against the admin name and password stored in the first CounterInfo
 * row. On a match it marks the session as master with a 30-minute timeout and sends the user to
 * the admin index. Otherwise it clears the flag and redirects to the help index with an error.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace counter
{
	///<summary>
	///login
	///</summary>
	public class login : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			string lname="",lpsw="";
			if (Request.Form["logname"]!=null)
				lname=Request.Form["logname"].ToString();
			else
			{
				Session["master"]="";
				// Response.Redirect ends the request here, so a missing field never reaches the
				// database comparison.
				Response.Redirect("help.aspx?id=&error=登录用户名或密码输入错误。");
			}

			if (Request.Form["logpsw"]!=null)
				lpsw=Request.Form["logpsw"].ToString();
			else
			{
				Session["master"]="";
				Response.Redirect("help.aspx?id=&error=登录用户名或密码输入错误。");
			}

			DataView dv1 = new DataView();
			DataSet ds1 = new DataSet();
			ds1 = SQLConn.ExecuteSqlForDataSet("select * from CounterInfo");
			dv1 = ds1.Tables[0].DefaultView;

			// The comparison is exact and case-sensitive against row 0.
			if (lname==dv1[0].Row["adminName"].ToString() && lpsw==dv1[0].Row["adminPass"].ToString())
			{
				Session["master"]="master";
				Session.Timeout=30;
				Response.Redirect("index.aspx?main=master");
			}
			else
			{
				Session["master"]="";
				Response.Redirect("help.aspx?id=&error=登录用户名或密码输入错误。");
			}
			dv1.Dispose();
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
