// Stand-in for the Wuqi.Webdiyer.AspNetPager control, which NuGet does not serve: a small pager
// with the members the site calls. It renders page links that post back and raise PageChanging
// with NewPageIndex, or, once UrlRewritePattern is set, plain links in that pattern (whose
// "page" query value it reads back on the next request).
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Wuqi.Webdiyer
{
    public class PageChangingEventArgs : EventArgs
    {
        private readonly int newPageIndex;

        public PageChangingEventArgs(int newPageIndex)
        {
            this.newPageIndex = newPageIndex;
        }

        public int NewPageIndex
        {
            get { return newPageIndex; }
        }
    }

    public delegate void PageChangingEventHandler(object src, PageChangingEventArgs e);

    public class AspNetPager : WebControl, IPostBackEventHandler
    {
        public event PageChangingEventHandler PageChanging;

        public int CurrentPageIndex
        {
            get { object o = ViewState["CurrentPageIndex"]; return o == null ? 1 : (int)o; }
            set { ViewState["CurrentPageIndex"] = value; }
        }

        public int PageSize
        {
            get { object o = ViewState["PageSize"]; return o == null ? 10 : (int)o; }
            set { ViewState["PageSize"] = value; }
        }

        public int RecordCount
        {
            get { object o = ViewState["RecordCount"]; return o == null ? 0 : (int)o; }
            set
            {
                ViewState["RecordCount"] = value;
                // A pager never stands past its last page, e.g. after that page's only row is deleted.
                if (CurrentPageIndex > PageCount)
                {
                    CurrentPageIndex = PageCount;
                }
            }
        }

        public string UrlRewritePattern
        {
            get { return (string)ViewState["UrlRewritePattern"]; }
            set { ViewState["UrlRewritePattern"] = value; }
        }

        public int PageCount
        {
            get { return Math.Max(1, (RecordCount + PageSize - 1) / PageSize); }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            int page;
            if (!Page.IsPostBack && int.TryParse(Page.Request.QueryString["page"], out page) && page > 1)
            {
                OnPageChanging(new PageChangingEventArgs(page));
            }
        }

        protected virtual void OnPageChanging(PageChangingEventArgs e)
        {
            if (PageChanging != null)
            {
                PageChanging(this, e);
            }
            else
            {
                CurrentPageIndex = e.NewPageIndex;
            }
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            OnPageChanging(new PageChangingEventArgs(int.Parse(eventArgument)));
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            int count = PageCount;
            int current = Math.Min(CurrentPageIndex, count);
            RenderLink(writer, 1, "首页", current != 1);
            RenderLink(writer, current - 1, "上一页", current > 1);
            // Every page number gets a link here, whereas the real AspNetPager shows only a window
            // of NumericButtonCount numbers.
            for (int i = 1; i <= count; i++)
            {
                RenderLink(writer, i, i.ToString(), i != current);
            }
            RenderLink(writer, current + 1, "下一页", current < count);
            RenderLink(writer, count, "尾页", current != count);
        }

        private void RenderLink(HtmlTextWriter writer, int page, string text, bool enabled)
        {
            if (!enabled)
            {
                writer.Write("<span>" + text + "</span> ");
                return;
            }
            string href = string.IsNullOrEmpty(UrlRewritePattern)
                ? Page.ClientScript.GetPostBackClientHyperlink(this, page.ToString(), true)
                : string.Format(UrlRewritePattern, page);
            writer.Write("<a href=\"" + href + "\">" + text + "</a> ");
        }
    }
}
