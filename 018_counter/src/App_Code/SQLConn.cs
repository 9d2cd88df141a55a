using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace counter
{
	/// <summary>
	/// 数据访问类：按 web.config 中的 connection 连接串访问统计数据库
	/// </summary>
	public class SQLConn
	{
		private static string connstring = ConfigurationManager.ConnectionStrings["connection"].ToString();

		//执行查询，返回结果集
		public static DataSet ExecuteSqlForDataSet(string sql)
		{
			using (SqlConnection con = new SqlConnection(connstring))
			{
				SqlDataAdapter da = new SqlDataAdapter(sql, con);
				DataSet ds = new DataSet();
				da.Fill(ds);
				return ds;
			}
		}

		//执行命令
		public static void ExecuteSql(string sql)
		{
			using (SqlConnection con = new SqlConnection(connstring))
			{
				SqlCommand cmd = new SqlCommand(sql, con);
				con.Open();
				cmd.ExecuteNonQuery();
			}
		}

		//从第 startIndex 行起取 pageSize 行，放在名为 tableName 的表中
		public static DataSet ExecuteSqlForDataSetPageing(string sql, int startIndex, int pageSize, string tableName)
		{
			using (SqlConnection con = new SqlConnection(connstring))
			{
				SqlDataAdapter da = new SqlDataAdapter(sql, con);
				DataSet ds = new DataSet();
				da.Fill(ds, startIndex, pageSize, tableName);
				return ds;
			}
		}
	}
}
