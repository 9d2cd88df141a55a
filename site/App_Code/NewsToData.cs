/*
 * Stores news items in a SQL Server table named news and reads them back, using a connection
 * string taken once from configuration. AddNews first asks DBClass.GetTableData whether any row
 * already has the same sitetitle, and inserts only when none does. GetNews returns every row,
 * newest first, as NewsInfo objects. Each call opens its own connection inside a using block.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

public class NewsToData
{
    private static string connstring = ConfigurationManager.ConnectionStrings["connection"].ToString();//取出web.config中的设置
    public NewsToData()
    {

    }
    public static void AddNews(NewsInfo info)
    {

        //using语句可以调用object的Dispose 方法，来释放该类内部使用的非托管资源
        using (SqlConnection mycon = new SqlConnection(connstring))
        {
            string strsql = "";
            //查询该站点标题是否已存在
            string checksql = "select*from news where sitetitle='" + (info.Sitetitle ?? string.Empty).Replace("'", "''") + "'  ";
            DataSet ds = DBClass.GetTableData(checksql, "active");
            // A null DataSet or any existing row skips the insert, so a duplicate sitetitle is
            // dropped without an error.
            if (ds != null && ds.Tables["active"].Rows.Count == 0)
            {
                //定义插入语句
                strsql = "insert into news (title,date,addtime,info,sourse,content,type,sitetitle)values (@title,@date,@addtime,@info,@sourse,@content,@type,@sitetitle)";
                SqlCommand com = new SqlCommand(strsql, mycon);
                com.Parameters.AddWithValue("@title", info.Title ?? string.Empty);
                com.Parameters.AddWithValue("@date", info.Date ?? string.Empty);
                com.Parameters.AddWithValue("@addtime", info.Addtime ?? string.Empty);
                // Author goes into the info column, and GetNews reads it back from that same
                // column.
                com.Parameters.AddWithValue("@info", info.Author ?? string.Empty);
                com.Parameters.AddWithValue("@sourse", info.Sourse ?? string.Empty);
                com.Parameters.AddWithValue("@content", info.Contents ?? string.Empty);
                com.Parameters.AddWithValue("@type", info.Type ?? string.Empty);
                com.Parameters.AddWithValue("@sitetitle", info.Sitetitle ?? string.Empty);
                mycon.Open();
                com.ExecuteNonQuery(); //执行命令
                mycon.Close();//关闭数据库连接
            }
        }

    }
     public static List<NewsInfo> GetNews()
     {
         using (SqlConnection mycon = new SqlConnection(connstring))
         {
             // Rows are sorted by addtime first, and date only breaks ties between rows with the
             // same addtime.
             string strsql = "select * from news order by addtime desc,date desc";//这里通过order by 语句实现降序
             SqlCommand com = new SqlCommand(strsql, mycon);
             mycon.Open();
             SqlDataReader read = com.ExecuteReader();
             List<NewsInfo> newsinfolist = new List<NewsInfo>();
             while (read.Read())
             {
                 NewsInfo newsinfo = new NewsInfo();

                 // Type and Sitetitle are left unset on each item that is returned.
                 newsinfo.Id = Convert.ToInt32(read["id"]);
                 newsinfo.Title = read["title"].ToString();
                 newsinfo.Date = read["date"].ToString();
                 newsinfo.Addtime = read["addtime"].ToString();
                 newsinfo.Sourse = read["sourse"].ToString();
                 newsinfo.Author = read["info"].ToString();
                 newsinfo.Contents = read["content"].ToString();
                 newsinfolist.Add(newsinfo);
             }
             return newsinfolist;
         }
     }
 
}
