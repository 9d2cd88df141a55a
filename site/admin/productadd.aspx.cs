/*
 * Admin page for adding or editing a product record. Page_Load fills the category list and, when
 * an id is in the query string, loads that row into the form and switches from the add button to
 * the update button. Button1_Click inserts a new row and Button2_Click updates the row named by
 * id. Both build SQL text from the form fields and then send the browser back to the product list
 * with the same pid. UpImg_Click must run before either save: it stores the uploaded image and
 * puts its relative path in txtProImg, which the save then writes to the images column.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class admin_addbook : System.Web.UI.Page
{
    
    /// <summary>
    /// Category taken from the pid query value; it stays 0 when pid is absent or empty. It is
    /// written as parent_id on insert and carried into the list page link after saving.
    /// </summary>
    public int pid;
    MenuClass p = new MenuClass();
    ProductClass pc = new ProductClass();

    /// <summary>
    /// Doubles each single quote so the text can sit inside a quoted SQL literal, for example
    /// O'Neil becomes O''Neil. A null value becomes an empty string.
    /// </summary>
    private static string SqlText(string value)
    {
        return value == null ? "" : value.Replace("'", "''");
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request.QueryString["pid"] != null && Request.QueryString["pid"].ToString() != "")
        {
            //类型
            pid = Convert.ToInt32(Request.QueryString["pid"].ToString());
        }

        // 校验登录
        AdminCs.CheckLoginState();
        // Any failure while reading the product for editing lands in the catch below.
        try
        {
            //是否第一次加载
            if (!IsPostBack)
            {
                //菜单多级分类
                p.type(this.DropDownList1, pid.ToString());
                //如果是编辑
                if (Request.QueryString["id"] != null)
                {
                    // Edit mode is chosen only by the presence of id in the URL, so the update
                    // button replaces the add button.
                    Button1.Visible = false;
                    Button2.Visible = true;
                    // Convert.ToInt32 throws on a non-numeric id, so the catch handles it.
                    String sql2 = "select * from product where id=" + Convert.ToInt32(Request.QueryString["id"].ToString());
                    DataSet ds = DBClass.GetTableData(sql2, "sql");
                    if (ds.Tables["sql"].Rows.Count > 0)
                    {
                        DropDownList1.SelectedValue = ds.Tables["sql"].Rows[0]["type"].ToString();
                        title.Text = ds.Tables["sql"].Rows[0]["title"].ToString();
                        info.Text = ds.Tables["sql"].Rows[0]["info"].ToString();
                        times.Text = ds.Tables["sql"].Rows[0]["addtime"].ToString();
                        // content1 is an HTML element rather than a server TextBox, so its edited
                        // value is read back later through Request.Form["content1"].
                        content1.InnerHtml = ds.Tables["sql"].Rows[0]["content"].ToString();
                        txtProImg.Text = ds.Tables["sql"].Rows[0]["images"].ToString();
                        times.Text = ds.Tables["sql"].Rows[0]["addtime"].ToString();
                        // The front column stores 1 or 0, and only the text "1" ticks the box.
                        if (ds.Tables["sql"].Rows[0]["front"].ToString() == "1")
                        {
                            CheckBox1.Checked = true;
                        }
                        else
                        {
                            CheckBox1.Checked = false;
                        }
                    }
                }
                //如果是添加
                else
                {
                    // A new product starts with today's date in yyyy-MM-dd form, which the user
                    // can change.
                    times.Text = DateTime.Now.ToString("yyyy-MM-dd");
                }

            }

        }
        catch (Exception)
        {
            //读不出要编辑的产品时提示，并收起修改按钮，免得用空白内容覆盖原记录
            Button2.Visible = false;
            Response.Write("<script>alert('读取失败！')</script>");
        }
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        //如果网址包含演示站域名就停止保存.
        if (Request.Url.ToString().IndexOf("demo-site.example") > 0)
        {
            Response.Write("<script>alert('网站样例，不可以修改数据。');location.href='" + HttpUtility.JavaScriptStringEncode(Request.Url.ToString()) + "';</script>");
            return;
        }

        // Maps the checkbox to the 1/0 value of the front column.
        int check1 = 0;
        if (this.CheckBox1.Checked)
        {
            check1 = 1;
        }
        else
        {
            check1 = 0;
        }
        
        // Newlines in info are stored as <br /> tags. Numeric fields are inserted unquoted and
        // text fields go through SqlText.
        string sql = ("insert into product(type,parent_id,title,images,info,content,front,addtime)values("+Convert.ToInt32(this.DropDownList1.SelectedValue)+","+pid+",'" + SqlText(title.Text) + "','" + SqlText(this.txtProImg.Text.ToString()) + "','" + SqlText(this.info.Text.ToString().Replace("\n","<br />")) + "','" + SqlText(Request.Form["content1"]) + "'," + check1 + ",'" + SqlText(times.Text.Trim()) + "')");
        if (DBClass.OperatorCommand(sql))
        {
            Response.Write("<script>alert('添加成功！');this.location.href='productlist.aspx?pid=" + pid + "'</script>");
        }
        else
        {
            Response.Write("<script>alert('添加失败！')</script>");
        }
    }
    protected void Button2_Click(object sender, EventArgs e)
    {
        //如果网址包含演示站域名就停止保存.
        if (Request.Url.ToString().IndexOf("demo-site.example") > 0)
        {
            Response.Write("<script>alert('网站样例，不可以修改数据。');location.href='" + HttpUtility.JavaScriptStringEncode(Request.Url.ToString()) + "';</script>");
            return;
        }
        int check1 = 0;
        if (this.CheckBox1.Checked)
        {
            check1 = 1;
        }
        else
        {
            check1 = 0;
        }
        int id;
        // The target row comes from the query string again because edit mode is defined by the
        // URL, not by page state.
        if (!int.TryParse(Request.QueryString["id"].ToString(), out id))
        {
            Response.Write("<script>alert('修改失败！')</script>");
            return;
        }
        // Unlike the insert, this statement leaves parent_id as it was.
        string sql = "update product set  type=" + Convert.ToInt32(DropDownList1.SelectedValue) + ",  title='" + SqlText(title.Text) + "',images='" + SqlText(this.txtProImg.Text.ToString()) + "',info='" + SqlText(this.info.Text.ToString().Replace("\n", "<br />")) + "',content='" + SqlText(Request.Form["content1"]) + "', front=" + check1 + ",addtime='" + SqlText(times.Text.Trim()) + "'where id=" + id + " ";
        if (DBClass.OperatorCommand(sql))
        {
            Response.Write("<script>alert('修改成功！');this.location.href='productlist.aspx?pid=" + pid + "'</script>");
        }
        else
        {
            Response.Write("<script>alert('修改失败！')</script>");
        }
    }
    
    /// <summary>
    /// 产品上传图片
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void UpImg_Click(object sender, EventArgs e)
    {
        //如果网址包含演示站域名就停止保存.
        if (Request.Url.ToString().IndexOf("demo-site.example") > 0)
        {
            Response.Write("<script>alert('网站样例，不可以修改数据。');location.href='" + HttpUtility.JavaScriptStringEncode(Request.Url.ToString()) + "';</script>");
            return;
        }

        //判断图片是否超过500kb
        if (FileUpload1.PostedFile.ContentLength < 500000)
        {
            string file_path = FileUpload1.FileName;
            // The file is named from the current time to the second, for example
            // 20240101123000.jpg.
            string new_name = System.DateTime.Now.ToString("yyyyMMddHHmmss");
            // Takes the text after the last dot, so a.b.jpg gives jpg. A name with no dot yields
            // the whole name, and the format check then rejects it.
            string file_path2 = file_path.Substring(file_path.LastIndexOf(".") + 1);

            //限制格式,先支持这4种.
            if (file_path2 == "bmp" || file_path2 == "jpg" || file_path2 == "gif" || file_path2 == "JPG" || file_path2 == "BMP" || file_path2 == "GIF" || file_path2 == "png")
            {
                //保存
                FileUpload1.SaveAs(Server.MapPath("UpImg") + "\\" + new_name + "." + file_path2);

                // The path is relative to the admin folder and is saved with the product only when
                // Button1 or Button2 is clicked afterwards.
                this.txtProImg.Text = "UpImg/" + new_name + "." + file_path2;
            }
            else
            {
                Response.Write("<script language='javascript'>alert('支持格式：|jpg|gif|bmp|png|');</script>");

            }
        }
        else
        {
            Response.Write("<script language='javascript'>alert('你的图片已经超过500K的大小！');</script>");
            return;
        }
    }
}
