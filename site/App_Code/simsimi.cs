/*
 * Sends one GET to the ChatApi setting with the URL-encoded text appended, and returns the whole
 * body read as UTF-8; network and HTTP errors surface as WebException.
 */
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

/// <summary>
/// 聊天机器人：把用户的话发给 web.config 中 ChatApi 的地址，返回它的回答
/// </summary>
public class simsimi
{
    public string ReturnStr(string text)
    {
        WebRequest wr = WebRequest.Create(ConfigurationManager.AppSettings["ChatApi"] + HttpUtility.UrlEncode(text));
        using (StreamReader sr = new StreamReader(wr.GetResponse().GetResponseStream(), Encoding.UTF8))
        {
            return sr.ReadToEnd();
        }
    }
}
