/*
 * Builds WeChat reply XML. A text reply is formatted directly. A news reply formats each item with
 * wxservice.Message_News_Item and wraps the joined items in Message_News_Main.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 生成回复微信用户的 xml：toUser 为接收方（发消息的用户），fromUser 为公众账号
/// </summary>
public class ResponseWeixin
{
    //微信的时间：1970年起的秒数
    private static long Now()
    {
        // Whole seconds of UTC time since the Unix epoch; the cast drops the fraction.
        return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
    }

    //文本回复
    public static string ResponseText(string content, string toUser, string fromUser)
    {
        return string.Format("<xml><ToUserName><![CDATA[{0}]]></ToUserName><FromUserName><![CDATA[{1}]]></FromUserName><CreateTime>{2}</CreateTime><MsgType><![CDATA[text]]></MsgType><Content><![CDATA[{3}]]></Content></xml>",
            toUser, fromUser, Now(), content);
    }

    //图文回复，用 wxservice 的模板
    public static string ResponsePic(List<news> list, string toUser, string fromUser)
    {
        string items = "";
        foreach (news n in list)
        {
            items += string.Format(wxservice.Message_News_Item, n.Title, n.Description, n.PicUrl, n.Url);
        }
        // ArticleCount is list.Count, and the joined items fill slot {4}.
        return string.Format(wxservice.Message_News_Main, toUser, fromUser, Now(), list.Count, items);
    }
}
