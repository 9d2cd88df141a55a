/*
 * A console example that fills NewsInfo items with a fixed author, a fixed source, type "0" and
 * the title wrapped in a paragraph as content. It hands them to NewsToData.AddNews and prints the
 * id, add time and title of each item that GetNews returns.
 */
using System;

/// <summary>
/// 新闻导入示例：用 NewsToData 写入两条新闻（其中一条写两次，站点标题已存在的第二次被跳过），再列出 GetNews 的结果
/// </summary>
public class NewsImport
{
    static NewsInfo Item(string title, string addtime, string sitetitle)
    {
        NewsInfo info = new NewsInfo();
        info.Title = title;
        // Date keeps the first ten characters of addtime, its yyyy-MM-dd part; a shorter string
        // makes Substring throw.
        info.Date = addtime.Substring(0, 10);
        info.Addtime = addtime;
        info.Author = "News desk";
        info.Sourse = "Import example";
        info.Contents = "<p>" + title + "</p>";
        info.Type = "0";
        info.Sitetitle = sitetitle;
        return info;
    }

    public static void Main()
    {
        NewsToData.AddNews(Item("Night buses start", "2026-01-05 09:00:00", "import-example-1"));
        NewsToData.AddNews(Item("New coach station", "2026-01-06 09:00:00", "import-example-2"));
        NewsToData.AddNews(Item("New coach station", "2026-01-06 09:00:00", "import-example-2"));
        foreach (NewsInfo n in NewsToData.GetNews())
        {
            Console.WriteLine(n.Id + "\t" + n.Addtime + "\t" + n.Title);
        }
    }
}
