/*
 * Static data access for the counter pages, where each call opens its own SqlConnection and closes
 * it when the using block ends. Queries come back as detached DataSets, and commands run through
 * ExecuteNonQuery. WhereSql prepares a where clause the user wrote for the query methods: it moves
 * every quoted value into a parameter named @w0, @w1 and so on, and returns the rewritten text
 * with the parameters to pass as ps.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace counter
{
	/// <summary>
	/// 数据访问类：按 web.config 中的 connection 连接串访问统计数据库
	/// </summary>
	public class SQLConn
	{
		private static string connstring = ConfigurationManager.ConnectionStrings["connection"].ToString();

		//执行查询，返回结果集；SQL 中的 @参数 由 ps 给出
		public static DataSet ExecuteSqlForDataSet(string sql, params SqlParameter[] ps)
		{
			using (SqlConnection con = new SqlConnection(connstring))
			{
				SqlDataAdapter da = new SqlDataAdapter(sql, con);
				foreach (SqlParameter p in ps) da.SelectCommand.Parameters.AddWithValue(p.ParameterName, p.Value);
				DataSet ds = new DataSet();
				// Fill opens the closed connection itself and closes it again, so no Open call is
				// needed here.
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

		//从第 startIndex 行起取 pageSize 行，放在名为 tableName 的表中；SQL 中的 @参数 由 ps 给出
		public static DataSet ExecuteSqlForDataSetPageing(string sql, int startIndex, int pageSize, string tableName, params SqlParameter[] ps)
		{
			using (SqlConnection con = new SqlConnection(connstring))
			{
				SqlDataAdapter da = new SqlDataAdapter(sql, con);
				foreach (SqlParameter p in ps) da.SelectCommand.Parameters.AddWithValue(p.ParameterName, p.Value);
				DataSet ds = new DataSet();
				// Fill still reads every row and keeps only the window, so startIndex 20 with
				// pageSize 10 keeps rows 21 to 30.
				da.Fill(ds, startIndex, pageSize, tableName);
				return ds;
			}
		}

		//检索条件（自定义统计写的 where 子句）中 '...' 里的值换成参数 @w0、@w1……，放在 ps 中；
		//其余部分只许是检索条件的字段名、比较符、like、and、or 和括号
		public static string WhereSql(string wherestr, out SqlParameter[] ps)
		{
			MatchCollection mc = Regex.Matches(wherestr, "'((?:[^']|'')*)'");
			ps = new SqlParameter[mc.Count];
			// Works from the last match backward so the positions of earlier matches stay valid
			// while the string changes length; e.g. vip='a''b' and vOS='x' becomes vip=@w0 and
			// vOS=@w1, with the values a'b and x.
			for (int i = mc.Count - 1; i >= 0; i--)
			{
				ps[i] = new SqlParameter("@w" + i, mc[i].Groups[1].Value.Replace("''", "'"));
				wherestr = wherestr.Substring(0, mc[i].Index) + "@w" + i + wherestr.Substring(mc[i].Index + mc[i].Length);
			}
			// After substitution only the listed field names, operators, keywords, brackets and @w
			// parameters may remain; blank input passes as no condition.
			if (!Regex.IsMatch(wherestr, @"^\s*(where(\s|[()]|[<>]=?|=|vtime|vip|vwheref?|vOS|vsoft|vcome|vpage|like|and|or|@w\d+)*)?$", RegexOptions.IgnoreCase))
				throw new ArgumentException("检索条件不合乎要求：" + wherestr);
			return wherestr;
		}
	}
}
