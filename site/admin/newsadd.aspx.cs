/*
 * Adds or edits a news row from an admin form. Page_Load reads pid (the parent id) and, when an id
 * is given, switches to edit mode and fills the form from that row. Button1 inserts, Button2
 * updates, and UpImg saves an image and puts its relative path in txtProImg, which the next insert
 * or update stores. All SQL is built as text, with SqlText and SqlNumber shaping the values.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public class melrivia_admin_addactive : System.Web.UI.Page
{
    protected DropDownList DropDownList1;
    protected TextBox Textbox1;
    protected TextBox txtProImg;
    protected FileUpload FileUpload1;
    protected Button UpImg;
    protected HtmlTextArea content1;
    protected Button Button1;
    protected Button Button2;
    protected HtmlForm Form1;

    private NewsClass p = new NewsClass();
    /// <summary>
    /// Stays 0 when pid is absent or empty; a non-numeric pid makes Convert.ToInt32 throw.
    /// </summary>
    public int pid = 0;
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request.QueryString["pid"] != null && Request.QueryString["pid"].ToString() != "")
        {
            pid = Convert.ToInt32(Request.QueryString["pid"].ToString());
        }
        AdminCs.CheckLoginState();
        if (!IsPostBack)
        {
            // Filled only on the first load, so the choice posted back is kept.
            p.type(DropDownList1, pid.ToString());
            if (Request.QueryString["id"] != null)
            {
                // Edit mode: hides the add button and shows the save button, so each click handler
                // matches the mode.
                Button1.Visible = false;
                Button2.Visible = true;
                string s = @"select*from news where   id=" + SqlNumber(Request.QueryString["id"].ToString());
                DataSet ds = DBClass.GetTableData(s, "sql");
                if (ds.Tables["sql"].Rows.Count > 0)
                {
                    DropDownList1.SelectedValue = ds.Tables["sql"].Rows[0]["type"].ToString();
                    Textbox1.Text = ds.Tables["sql"].Rows[0]["title"].ToString();
                    txtProImg.Text = ds.Tables["sql"].Rows[0]["images"].ToString();
                    // Only the first load sets the editor; on postback the handlers read the raw
                    // posted content1 field instead of InnerHtml.
                    content1.InnerHtml = ds.Tables["sql"].Rows[0]["content"].ToString();
                }
            }
        }
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        // Demo-site guard: when the URL holds the demo host past index 0, the page alerts and
        // reloads without writing.
        if (Request.Url.ToString().IndexOf("sample-cms.example") > 0)
        {
            Response.Write("<script>alert('网站样例，不可以修改数据。');location.href='" + HttpUtility.JavaScriptStringEncode(Request.Url.ToString()) + "';</script>");
            return;
        }
        // parent_id takes pid, addtime takes the current time to the minute, and a type that does
        // not parse becomes 0.
        string sql = @"insert into news (type,parent_id,title,images,content,addtime)values(" 
            
            + SqlNumber(DropDownList1.SelectedValue) + ",'" + pid + "','" + SqlText(Textbox1.Text) + "','" + SqlText(txtProImg.Text.ToString()) + "','" + SqlText(Request.Form["content1"]) + "'" 
            
            + ",'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") +
            
            "')";
        if (DBClass.OperatorCommand(sql))
        {
            Response.Redirect("newslist.aspx?pid=" + pid.ToString());
        }
        else
        {
            Response.Write("<script>alert('添加失败！')</script>");
        }
    }

    protected void Button2_Click(object sender, EventArgs e)
    {
        if (Request.Url.ToString().IndexOf("sample-cms.example") > 0)
        {
            Response.Write("<script>alert('网站样例，不可以修改数据。');location.href='" + HttpUtility.JavaScriptStringEncode(Request.Url.ToString()) + "';</script>");
            return;
        }
        // The update leaves parent_id and addtime unchanged; only type, title, images and content
        // are rewritten.
        string sql = "update news set type=" + SqlNumber(DropDownList1.SelectedValue) + ",title='" + SqlText(Textbox1.Text) + "',images='" + SqlText(txtProImg.Text.ToString()) + "',content='" + SqlText(Request.Form["content1"]) + "' where id=" + SqlNumber(Request.QueryString["id"].ToString());


        if (DBClass.OperatorCommand(sql))
        {
            Response.Redirect("newslist.aspx?pid=" + pid.ToString());
        }
        else
        {
            Response.Write("<script>alert('修改失败！')</script>");

        }
       
    }
    protected void UpImg_Click(object sender, EventArgs e)
    {
        if (Request.Url.ToString().IndexOf("sample-cms.example") > 0)
        {
            Response.Write("<script>alert('网站样例，不可以修改数据。');location.href='" + HttpUtility.JavaScriptStringEncode(Request.Url.ToString()) + "';</script>");
            return;
        }
        // The size is in bytes, so 500000 is the limit and a larger file gets the size alert.
        if (FileUpload1.PostedFile.ContentLength < 500000)
        {
            string ImgPath = System.IO.Path.GetFileName(FileUpload1.FileName);
            string Timename = DateTime.Now.ToString("yyyyMMddHHmmss");

            // With no dot, ii is -1 and Substring(0) returns the whole name, which then fails the
            // format check.
            int ii = ImgPath.LastIndexOf(".");
            string ImgPath2 = ImgPath.Substring(ii + 1);


            // Only all-lower or all-upper forms pass: "photo.JPG" gives "JPG" and is accepted,
            // while "Jpg" is rejected.
            if (ImgPath2 == "bmp" || ImgPath2 == "jpg" || ImgPath2 == "gif" || ImgPath2 == "JPG" || ImgPath2 == "BMP" || ImgPath2 == "GIF" || ImgPath2 == "png" || ImgPath2 == "PNG")
            {
                // The file is named by the time to the second, so two uploads in the same second
                // save to the same path.
                FileUpload1.SaveAs(Server.MapPath("UpImg") + "\\" + Timename + "." +ImgPath2 );//路径试列，文件名中包含了日期

                txtProImg.Text = "UpImg/" + Timename + "." + ImgPath2;
            }
            else
            {
                Response.Write("<script language='javascript'>alert('支持格式：|jpg|gif|bmp|png|');</script>");
            }
        }
        else
        {
            Response.Write("<script language='javascript'>alert('你的图片已经超过500K的大小！');</script>");
        }
    }

    private static string SqlText(string value)
    {
        // Doubles each single quote, so O'Neil becomes O''Neil inside the quoted literal; null
        // becomes "".
        return value == null ? "" : value.Replace("'", "''");
    }

    private static string SqlNumber(string value)
    {
        int number;
        // "12" gives "12" and "abc" or null gives "0", so the SQL always receives a number.
        return int.TryParse(value, out number) ? number.ToString() : "0";
    }

}
