/*
 * Static builders that wrap content in TagBuilder elements for HtmlReporter. String content is
 * placed inside a Div, which adds an "align-" CSS class. Td, Th, Tr and Table nest these elements,
 * and header cells are given top vertical alignment.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;

namespace Grunderwerb.Reports.Utilities
{
    /// <summary>
    /// Helpers that take strings insert them as raw HTML through AppendHtml, so callers must encode
    /// any untrusted text themselves. Head, Title and Body use Append instead, which encodes the
    /// text.
    /// </summary>
    public static class Html
    {
        public static IHtmlContent Head(string toRender)
        {
            var ele = new TagBuilder("head");
            ele.InnerHtml.Append(toRender);
            return ele;
        }

        public static IHtmlContent Title(string title)
        {
            var ele = new TagBuilder("title");
            ele.InnerHtml.Append(title);
            return ele;
        }

        public static IHtmlContent Body(string toRender)
        {
            var ele = new TagBuilder("body");
            ele.InnerHtml.Append(toRender);
            return ele;
        }

        /// <summary>
        /// Both arguments are inserted as raw markup, unlike Head and Body.
        /// </summary>
        public static IHtmlContent Page(string head, string body)
        {
            var ele = new TagBuilder("html");
            ele.InnerHtml.AppendHtml(head).AppendHtml(body);
            return ele;
        }

        /// <summary>
        /// The level is clamped into the range 1 to 6, e.g. 0 gives h1 and 9 gives h6; byte already
        /// excludes negative values.
        /// </summary>
        public static IHtmlContent H(byte level, string toRender)
        {
            if (level < 1)
            {
                level = 1;
            }
            else if (level > 6)
            {
                level = 6;
            }
            var ele = new TagBuilder($"h{level}");
            ele.Attributes.Add("align", "Center");
            ele.InnerHtml.Append(toRender);
            return ele;
        }

        /// <summary>
        /// Br is a plain string so it can be concatenated into text that the raw helpers insert as
        /// markup; with Append it would be shown as literal text.
        /// </summary>
        public static string Br => "<br/>";

        /// <summary>
        /// Each access creates a new element.
        /// </summary>
        public static IHtmlContent Hr => new TagBuilder("hr");

        public static IHtmlContent P(IHtmlContent toRender)
        {
            var ele = new TagBuilder("p");
            ele.InnerHtml.AppendHtml(toRender);
            return ele;
        }

        /// <summary>
        /// An empty align string adds no class; any other value becomes the class "align-" plus
        /// that value, e.g. "right" gives "align-right".
        /// </summary>
        public static IHtmlContent Div(string toRender, string align)
        {
            var ele = new TagBuilder("div");
            if (align != string.Empty)
            {
                ele.AddCssClass("align-" + align);
            }
            ele.InnerHtml.AppendHtml(toRender);
            return ele;
        }

        public static IHtmlContent Div(IHtmlContent toRender, string align)
        {
            var ele = new TagBuilder("div");
            if (align != string.Empty)
            {
                ele.AddCssClass("align-" + align);
            }
            ele.InnerHtml.AppendHtml(toRender);
            return ele;
        }

        /// <summary>
        /// This overload adds no attributes to the th itself; alignment reaches only the inner div.
        /// </summary>
        public static IHtmlContent Th(string toRender, string align)
        {
            var ele = new TagBuilder("th");
            ele.InnerHtml.AppendHtml(Div(toRender, align));
            return ele;
        }
        public static IHtmlContent Th(string toRender, string align, string style)
        {
            var ele = new TagBuilder("th");

            if (!String.IsNullOrWhiteSpace(style)) 
            {
                ele.Attributes.Add("style", style);
            }
                
            ele.Attributes.Add("valign", "top");

            ele.InnerHtml.AppendHtml(Div(toRender, align));
            return ele;
        }
        /// <summary>
        /// A colspan of 1 is omitted because 1 is already the HTML default.
        /// </summary>
        public static IHtmlContent Th(string toRender, string align, string style, int colspan)
        {
            var ele = new TagBuilder("th");

            if (!String.IsNullOrWhiteSpace(style))
            {
                ele.Attributes.Add("style", style);
            }

            if (colspan != 1)
            {
                ele.Attributes.Add("colspan", colspan.ToString());
            }

            ele.Attributes.Add("valign", "top");

            ele.InnerHtml.AppendHtml(Div(toRender, align));
            return ele;
        }

        /// <summary>
        /// This overload is the only Th that also puts align on the th element as an attribute, in
        /// addition to the div class; colspan and rowspan are added only when they are not 1.
        /// </summary>
        public static IHtmlContent Th(string toRender, string align, string style, int colspan, int rowspan)
        {
            var ele = new TagBuilder("th");
            if (!String.IsNullOrWhiteSpace(style))
            {
                ele.Attributes.Add("style", style);
            }
            ele.Attributes.Add("align", align);
            if (colspan != 1)
            {
                ele.Attributes.Add("colspan", colspan.ToString());
            }
            if (rowspan != 1)
            {
                ele.Attributes.Add("rowspan", rowspan.ToString());
            }
            ele.Attributes.Add("valign", "top");

            ele.InnerHtml.AppendHtml(Div(toRender, align));
            return ele;
        }

        public static IHtmlContent Th(IHtmlContent toRender)
        {
            var ele = new TagBuilder("th");
            ele.InnerHtml.AppendHtml(toRender);
            return ele;
        }

        /// <summary>
        /// Every table gets a 1px black border style, regardless of what the cells specify.
        /// </summary>
        public static IHtmlContent Table(params IHtmlContent[] toRender)
        {
            var ele = new TagBuilder("table");
            ele.Attributes.Add("style", "border:1px solid black");
            foreach (var c in toRender)
            {
                ele.InnerHtml.AppendHtml(c);
            }
            return ele;
        }

        /// <summary>
        /// A blank or whitespace bgcolor leaves the attribute off, so Tr("", ...) gives a plain
        /// row.
        /// </summary>
        public static IHtmlContent Tr(string bgcolor = "", params IHtmlContent[] toRender)
        {
            var ele = new TagBuilder("tr");
            if (!String.IsNullOrWhiteSpace(bgcolor))
            {
                ele.Attributes.Add("bgcolor", bgcolor);
            }
            foreach (var tr in toRender)
            {
                ele.InnerHtml.AppendHtml(tr);
            }
            return ele;
        }

        /// <summary>
        /// Forwards with an empty colour, so the row has no bgcolor attribute.
        /// </summary>
        public static IHtmlContent Tr(params IHtmlContent[] toRender)
        {
            return Tr(String.Empty, toRender);
        }

        /// <summary>
        /// The cell always gets valign top. Width, a colspan other than 1, style and the class are
        /// added only when given.
        /// </summary>
        public static IHtmlContent Td(string toRender, string width = "", int colspan = 1, string style = "", string align = "")
        {
            var ele = new TagBuilder("td");
            ele.Attributes.Add("valign", "top");
            if (!string.IsNullOrWhiteSpace(width))
            {
                ele.Attributes.Add("width", width);
            }
            if (colspan != 1)
            {
                ele.Attributes.Add("colspan", colspan.ToString());
            }
            if (!string.IsNullOrWhiteSpace(style))
            {
                ele.Attributes.Add("style", style);
            }
            if (!string.IsNullOrWhiteSpace(align))
            {
                ele.AddCssClass("align-" + align);
            }
            // Unlike the class above, the align attribute is set even when align is blank, giving
            // an empty attribute value.
            ele.Attributes.Add("align", align);
            // The same align value also goes to the inner div, so "right" puts the align-right
            // class on both the td and the div.
            ele.InnerHtml.AppendHtml(Div(toRender, align));
            return ele;
        }
    }
}
