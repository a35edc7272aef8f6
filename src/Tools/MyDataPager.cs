/*
 * Renders numbered page links for a grid and turns a clicked link into a page change. Render
 * writes each page number as a postback link, except the current page, which is written in bold.
 * RaisePostBackEvent then stores the clicked number in CurrentPage and raises PageChanged so the
 * page can rebind. CurrentPage and DataQty survive postbacks in ViewState, but PageSize returns to
 * 10 on each request unless it is set again.
 */
using System;
using System.Web.UI;

namespace MyDataPager
{
    /// <summary>
    /// Page links for a grid: CurrentPage (1-based) and DataQty (row count) are kept across
    /// postbacks; a link posts back, sets CurrentPage and raises PageChanged.
    /// </summary>
    public class MyDataPager : Control, IPostBackEventHandler
    {
        public event EventHandler PageChanged;

        public int PageSize { get; set; } = 10;

        public int CurrentPage
        {
            get { return (int)(ViewState["CurrentPage"] ?? 1); }
            set { ViewState["CurrentPage"] = value; }
        }

        public int DataQty
        {
            get { return (int)(ViewState["DataQty"] ?? 0); }
            set { ViewState["DataQty"] = value; }
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            // The argument is the page number that Render passed to GetPostBackClientHyperlink.
            CurrentPage = int.Parse(eventArgument);
            if (PageChanged != null) PageChanged(this, EventArgs.Empty);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Rounds up: with DataQty 25 and PageSize 10, (25 + 9) / 10 gives 3 pages, and with
            // DataQty 0 no links are written.
            int intPages = (DataQty + PageSize - 1) / PageSize;
            for (int i = 1; i <= intPages; i++)
            {
                if (i == CurrentPage)
                    writer.Write(" <b>" + i + "</b>");
                else
                    writer.Write(" <a href=\"" + Page.ClientScript.GetPostBackClientHyperlink(this, i.ToString()) + "\">" + i + "</a>");
            }
        }
    }
}
