/*
 * Logs out by setting the session's master flag to an empty string, which every page treats as a
 * visitor, then redirects to index.aspx; the rest of the session, such as whatcan, is kept.
 */
using System;

namespace counter
{
	///<summary>
	///logout
	///</summary>
	public class logout : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			Session["master"]="";
			Response.Redirect("index.aspx");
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
