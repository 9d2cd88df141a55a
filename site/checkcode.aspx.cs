/*
 * Each request makes a fresh four-character code, overwrites the session value with it and streams
 * it back as a PNG, so only the code from the most recently loaded image can pass. The image is
 * drawn in memory first, so the response can be cleared of page output before the bytes are
 * written.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;

/// <summary>
/// 验证码图片：生成随机验证码，记在 Session["CheckCode"]（留言页拿它和输入的大写验证码比较，用过即作废），再画成图片输出
/// </summary>
public class _CheckCode : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        string code = CreateCode(4);
        Session["CheckCode"] = code;
        DrawCode(code);
    }

    //随机取 length 个大写字母或数字
    private string CreateCode(int length)
    {
        string chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        Random rnd = new Random();
        string code = "";
        for (int i = 0; i < length; i++)
        {
            code += chars[rnd.Next(chars.Length)];
        }
        return code;
    }

    //把验证码画成 PNG 图片
    private void DrawCode(string code)
    {
        // The width grows by 15 pixels per character plus a 10-pixel margin, so four characters
        // give a 70 by 26 image.
        using (Bitmap image = new Bitmap(code.Length * 15 + 10, 26))
        using (Graphics g = Graphics.FromImage(image))
        using (Font font = new Font("DejaVu Sans", 14, FontStyle.Bold))
        using (MemoryStream ms = new MemoryStream())
        {
            g.Clear(Color.White);
            g.DrawString(code, font, Brushes.DarkBlue, 3, 2);
            image.Save(ms, ImageFormat.Png);
            Response.ClearContent();
            Response.ContentType = "image/png";
            Response.BinaryWrite(ms.ToArray());
        }
        Response.End();
    }
}
