/*
 * Installs the statistics database. The first request shows a start panel. The postback from that
 * panel drops and recreates the CountContent, CounterView, CounterInfo, mysave and ip tables in
 * SQL Server, seeds CounterInfo with one default settings row, and copies every row of the ip
 * table from an Access file beside the page into the new ip table. Once CounterInfo can be
 * queried, only a session marked as master may open the page. Other pages read row 0 of
 * CounterInfo for their settings, so that seeded row must exist.
 */
using System;
using System.Data;
using System.Data.OleDb;
namespace counter
{
	///<summary>
	///system setup
	///</summary>
	public class data_setup : System.Web.UI.Page
	{
	  	/// <summary>
	  	/// Holds each statement in turn; every ExecuteSql call sends whatever the field holds at
	  	/// that moment.
	  	/// </summary>
	  	public string strSql = "";
		protected System.Web.UI.WebControls.Panel setupprocess;
		protected System.Web.UI.WebControls.Panel startsetup;
		/// <summary>
		/// myds1 receives the Access ip table, and dv1 becomes its default view; both are rebuilt
		/// on every load.
		/// </summary>
		public DataSet myds1;
		public DataView dv1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			myds1 = new DataSet();
			dv1 = new DataView();

			// 数据表已经建立时，只有管理员可以重新建立
			bool tablesmade = true;
			// Any SqlException from this probe, such as CounterInfo not existing, is taken as a
			// fresh install, so the master check below is skipped.
			try { counter.SQLConn.ExecuteSqlForDataSet("select * from CounterInfo"); }
			catch (System.Data.SqlClient.SqlException) { tablesmade = false; }
			// Once installed, running setup again requires Session["master"] to be exactly
			// "master", the value login sets; a missing key or an empty string both redirect to
			// help topic 004.
			if (tablesmade && (Session["master"]==null || Session["master"].ToString()!="master"))
				Response.Redirect("help.aspx?id=004&error=只有管理员才可以重新建立数据表。");

			// The first GET only shows the start panel; the postback from that panel is what
			// rebuilds the tables.
			if (this.Page.IsPostBack)
			{
				startsetup.Visible = false;
				setupprocess.Visible = true;

				// The panels are swapped before CreatTable runs, so the process panel is the one
				// rendered when it completes.
				CreatTable();
			}
			else
			{
				startsetup.Visible = true;
				setupprocess.Visible = false;
			}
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

		/// <summary>
		/// Each table is dropped if present and then recreated, so existing counts, settings and
		/// saved queries are lost. Order matters in two places: CounterInfo must exist before its
		/// insert, and ip must exist before the copy loop.
		/// </summary>
		private void CreatTable()
		{
			// table CountContent
			strSql = "if exists (select * from sysobjects where id = object_id(N'[CountContent]') and OBJECTPROPERTY(id, N'IsUserTable') = 1) drop table [CountContent]";
			counter.SQLConn.ExecuteSql(strSql);
			strSql = "CREATE TABLE [CountContent] (";
			strSql = strSql + "[today] [bigint] NULL ,";
			strSql = strSql + "[yesterday] [bigint] NULL ,";
			strSql = strSql + "[vdate] [datetime] NULL ,";
			strSql = strSql + "[vtop] [bigint] NULL ,";
			strSql = strSql + "[starttime] [smalldatetime] NULL ,";
			strSql = strSql + "[vhigh] [bigint] NULL ,";
			strSql = strSql + "[vhightime] [datetime] NULL ";
			strSql = strSql + ") ON [PRIMARY]";
			counter.SQLConn.ExecuteSql(strSql);
			
			// table CounterView
			strSql = "if exists (select * from sysobjects where id = object_id(N'[CounterView]') and OBJECTPROPERTY(id, N'IsUserTable') = 1) drop table [CounterView]";
			counter.SQLConn.ExecuteSql(strSql);
			strSql = "CREATE TABLE [CounterView] (";
			strSql = strSql + "[id] [bigint] IDENTITY (1, 1) NOT NULL ,";
			strSql = strSql + "[vyear] [int] NULL ,";
			strSql = strSql + "[vmonth] [int] NULL ,";
			strSql = strSql + "[vday] [int] NULL ,";
			strSql = strSql + "[vhour] [int] NULL ,";
			strSql = strSql + "[vtime] [smalldatetime] NULL ,";
			strSql = strSql + "[vweek] [int] NULL ,";
			strSql = strSql + "[vip] [nvarchar] (50) COLLATE Chinese_PRC_CI_AS NULL ,";
			strSql = strSql + "[vwhere] [nvarchar] (250) COLLATE Chinese_PRC_CI_AS NULL ,";
			strSql = strSql + "[vwheref] [nvarchar] (50) COLLATE Chinese_PRC_CI_AS NULL ,";
			strSql = strSql + "[vcome] [nvarchar] (250) COLLATE Chinese_PRC_CI_AS NULL ,";
			strSql = strSql + "[vpage] [nvarchar] (250) COLLATE Chinese_PRC_CI_AS NULL ,";
			strSql = strSql + "[vsoft] [nvarchar] (50) COLLATE Chinese_PRC_CI_AS NULL ,";
			strSql = strSql + "[vOS] [nvarchar] (50) COLLATE Chinese_PRC_CI_AS NULL ,";
			strSql = strSql + "[vwidth] [smallint] NULL ,";
			// The three bit columns are NOT NULL with no default, so every insert into CounterView
			// must supply them.
			strSql = strSql + "[bakdays] [bit] NOT NULL ,";
			strSql = strSql + "[bakstats] [bit] NOT NULL ,";
			strSql = strSql + "[bakpage] [bit] NOT NULL ,";
			strSql = strSql + "PRIMARY KEY  (id)";
			strSql = strSql + ") ON [PRIMARY]";
			counter.SQLConn.ExecuteSql(strSql);

			// table CounterInfo
			strSql = "if exists (select * from sysobjects where id = object_id(N'[CounterInfo]') and OBJECTPROPERTY(id, N'IsUserTable') = 1) drop table [CounterInfo]";
			counter.SQLConn.ExecuteSql(strSql);
			strSql = "CREATE TABLE [CounterInfo] (";
			strSql = strSql + "[programname] [nvarchar] (100) COLLATE Chinese_PRC_CI_AS NULL ,";
			strSql = strSql + "[yesleft] [bit] NOT NULL ,";
			strSql = strSql + "[yestop] [int] NULL ,";
			strSql = strSql + "[yesto] [bit] NOT NULL ,";
			strSql = strSql + "[whatcan] [int] NULL ,";
			strSql = strSql + "[CookieExpires] [int] NULL ,";
			strSql = strSql + "[adjtime] [int] NULL ,";
			strSql = strSql + "[old_count] [int] NULL ,";
			strSql = strSql + "[is_ipcheck] [bit] NOT NULL ,";
			strSql = strSql + "[is_online] [bit] NOT NULL ,";
			strSql = strSql + "[onlythesite1] [nvarchar] (150) COLLATE Chinese_PRC_CI_AS NULL ,";
			strSql = strSql + "[onlythesite2] [nvarchar] (150) COLLATE Chinese_PRC_CI_AS NULL ,";
			strSql = strSql + "[FlashWidth] [int] NULL ,";
			strSql = strSql + "[FlashHeight] [int] NULL ,";
			strSql = strSql + "[mPageSize] [int] NULL ,";
			strSql = strSql + "[mPrecision] [int] NULL ,";
			strSql = strSql + "[myURL] [nvarchar] (150) COLLATE Chinese_PRC_CI_AS NULL ,";
			strSql = strSql + "[myName] [nvarchar] (150) COLLATE Chinese_PRC_CI_AS NULL ,";
			strSql = strSql + "[myNameEn] [nvarchar] (150) COLLATE Chinese_PRC_CI_AS NULL ,";
			// adminName and adminPass are NOT NULL; these are the values login compares the posted
			// form fields against.
			strSql = strSql + "[adminName] [nvarchar] (50) COLLATE Chinese_PRC_CI_AS NOT NULL ,";
			strSql = strSql + "[adminPass] [nvarchar] (50) COLLATE Chinese_PRC_CI_AS NOT NULL ,";
			strSql = strSql + "[masterEmail] [nvarchar] (50) COLLATE Chinese_PRC_CI_AS NULL ,";
			strSql = strSql + "[SiteBrief] [nvarchar] (50) COLLATE Chinese_PRC_CI_AS NULL ,";
			strSql = strSql + "[copyright] [nvarchar] (150) COLLATE Chinese_PRC_CI_AS NULL ";
			strSql = strSql + ") ON [PRIMARY]";
			counter.SQLConn.ExecuteSql(strSql);

			// The insert names no columns, so the values must follow the exact column order of the
			// CREATE TABLE above; adding or moving a column there needs the same change here.
			strSql = "insert into CounterInfo values(N'阿江酷站统计系统 ASP.Net 版',";
			strSql = strSql + "1,";       					      //yesleft
			strSql = strSql + "0,";		                    //yestop
			strSql = strSql + "0,";		                    //yesto
			// whatcan is the visitor level that list and index compare with 1 and cache in Session
			// on a first visit; help topic 004 describes its levels.
			strSql = strSql + "4,";		                    //whatcan
			strSql = strSql + "100,";		                  //CookieExpires
			strSql = strSql + "0,";		                    //adjtime
			strSql = strSql + "0,";		                    //old_count
			strSql = strSql + "0,";		                    //is_ipcheck
			strSql = strSql + "1,";		                    //is_online
			strSql = strSql + "N'',";                      //onlythesite1
			strSql = strSql + "N'',";                      //onlythesite2
			strSql = strSql + "130,";		                  //FlashWidth
			strSql = strSql + "58,";		                  //FlashHeight
			strSql = strSql + "15,";		                  //mPageSize
			strSql = strSql + "5,";		                    //mPrecision
			strSql = strSql + "N'',";                      //myURL
			strSql = strSql + "N'阿江酷站统计系统 ASP.Net 版',";		//myName
			strSql = strSql + "N'The Cool Site',";		      //myNameEn
			strSql = strSql + "N'1',";		                  //adminName
			strSql = strSql + "N'1',";		                  //adminPass
			strSql = strSql + "N'webmaster@statsite.example',";    //masterEmail
			strSql = strSql + "N'访问统计系统',";		      //SiteBrief
			strSql = strSql + "N'Copyright 2004-2005 zalvarix')";		//copyright
			counter.SQLConn.ExecuteSql(strSql);

			// table mysave
			strSql = "if exists (select * from sysobjects where id = object_id(N'[mysave]') and OBJECTPROPERTY(id, N'IsUserTable') = 1) drop table [mysave]";
			counter.SQLConn.ExecuteSql(strSql);
			strSql = "CREATE TABLE [mysave] (";
			strSql = strSql + "[id] [bigint] IDENTITY (1, 1) NOT NULL ,";
			strSql = strSql + "[name] [nvarchar] (255) COLLATE Chinese_PRC_CI_AS NULL ,";
			strSql = strSql + "[content] [ntext] COLLATE Chinese_PRC_CI_AS NULL ,";
			strSql = strSql + "[wherestr] [ntext] COLLATE Chinese_PRC_CI_AS NULL ,";
			strSql = strSql + "[outtype] [nvarchar] (255) COLLATE Chinese_PRC_CI_AS NULL ,";
			strSql = strSql + "PRIMARY KEY  (id)";
			strSql = strSql + ") ON [PRIMARY]";
			counter.SQLConn.ExecuteSql(strSql);

			// table ip
      		strSql = "if exists (select * from sysobjects where id = object_id(N'[ip]') and OBJECTPROPERTY(id, N'IsUserTable') = 1) drop table [ip]";
			counter.SQLConn.ExecuteSql(strSql);
			strSql = "CREATE TABLE [ip] (";
			strSql = strSql + "[ID] [bigint] NOT NULL ,";
			strSql = strSql + "[onip] [bigint] NULL ,";
			strSql = strSql + "[offip] [bigint] NULL ,";
			strSql = strSql + "[addj] [nvarchar] (255) COLLATE Chinese_PRC_CI_AS NULL ,";
			strSql = strSql + "[addf] [nvarchar] (255) COLLATE Chinese_PRC_CI_AS NULL ,";
			strSql = strSql + "PRIMARY KEY  (ID)";
			strSql = strSql + ") ON [PRIMARY]";
			counter.SQLConn.ExecuteSql(strSql);

			// load ip database
			string strSQL="";
			strSQL = "select * from ip";
			
			// MapPath(".") resolves to the folder of the current request, so ip.mdb must sit
			// beside this page.
			string databasepath=System.Web.HttpContext.Current.Server.MapPath(".");

			// connection string to ip.mdb
			databasepath="Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + databasepath + "\\ip.mdb;";
			// Uses the Jet 4.0 OLE DB provider, which reads Access .mdb files.
			OleDbConnection myconneection = new OleDbConnection(databasepath);
			myconneection.Open();	
			OleDbDataAdapter oda = new OleDbDataAdapter(strSQL,myconneection);
			// Fill loads every row of the Access ip table into myds1 as Tables[0]; the copy below
			// works from this in-memory table after the connection is closed.
			oda.Fill(myds1);
			myconneection.Close();		

			// using ip database
			dv1=myds1.Tables[0].DefaultView;
			// AcceptChanges marks the freshly filled rows as unchanged; the loop only reads them.
			dv1.Table.AcceptChanges();
			// Each source row becomes one INSERT, so a table of n rows costs n round trips to SQL
			// Server.
			for(int i=0;i<dv1.Count;i++)
			{
				// The three numeric columns must be non-null in every row: DBNull.ToString() gives
				// an empty string, which both Int64.Parse and Convert.ToInt64 reject with a
				// FormatException.
				Int64 ID = Int64.Parse(dv1[i].Row["ID"].ToString());
				Int64 onip = Convert.ToInt64 (dv1[i].Row["onip"].ToString());
				Int64 offip = Convert.ToInt64 (dv1[i].Row["offip"].ToString());
				string addj = dv1[i].Row["addj"].ToString();
				string addf = dv1[i].Row["addf"].ToString();

				strSql = "insert into ip values(";
				strSql=strSql + ID + ",";
				strSql=strSql + onip + ",";
				strSql=strSql + offip + ",";
				// Numbers are appended as plain text. addj and addf have their single quotes
				// doubled, so a value of O'Hare is sent as N'O''Hare' and stays one literal.
				strSql=strSql + "N'" + addj.Replace("'", "''") + "'" + ",";
				strSql=strSql + "N'" + addf.Replace("'", "''") + "'" + ")";
				counter.SQLConn.ExecuteSql(strSql);
			}
			dv1.Dispose();
		}
	}
}
