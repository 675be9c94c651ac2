/*
 * Builds HTML fragments for report pages by wrapping text or other content in ASP.NET Core
 * TagBuilder elements, which callers nest to form cells, rows, tables and whole pages. Methods
 * that take a plain string with Append have it HTML-encoded when written. Methods that use
 * AppendHtml insert the string as raw markup, so tags inside it survive. Optional attributes such
 * as colspan, style, width or CSS alignment classes are added only when their argument differs
 * from its neutral value.
 */
using System.Web;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace RuleCheck.Reports.Utilities
{
    /// <summary>
    /// Stateless, so every call returns a new, independent element and there is no call order to
    /// follow.
    /// </summary>
    public static class Html
    {
        /// <summary>
        /// The string is encoded, so markup passed here appears as literal text inside the head
        /// element.
        /// </summary>
        public static IHtmlContent Head(string toRender)
        {
            TagBuilder builder = new TagBuilder("head");
            builder.InnerHtml.Append(toRender);
            return builder;
        }
        public static IHtmlContent Title(string title)
        {
            TagBuilder builder = new TagBuilder("title");
            builder.InnerHtml.Append(title);
            return builder;
        }
        /// <summary>
        /// Like Head, this encodes its argument, so pre-built markup must not be passed as a string
        /// here.
        /// </summary>
        public static IHtmlContent Body(string toRender)
        {
            TagBuilder builder = new TagBuilder("body");
            builder.InnerHtml.Append(toRender);
            return builder;
        }
        /// <summary>
        /// Both strings are encoded text children of the html element, not nested markup.
        /// </summary>
        public static IHtmlContent Page(string head, string body)
        {
            TagBuilder builder = new TagBuilder("html");
            builder.InnerHtml.Append(head);
            builder.InnerHtml.Append(body);
            return builder;
        }
        /// <summary>
        /// The level is clamped to the valid heading range, so 0 gives h1 and 9 gives h6. Every
        /// heading gets the align attribute with the value Center.
        /// </summary>
        public static IHtmlContent H(byte level, string toRender)
        {
            if(level < 1) level = 1;
            if(level > 6) level = 6;
            TagBuilder builder = new TagBuilder($"h{level}");
            builder.Attributes.Add("align", "Center");
            builder.InnerHtml.Append(toRender);
            return builder;
        }
        /// <summary>
        /// Unlike the other members, this is a raw string, and its markup survives only if it
        /// reaches an AppendHtml call.
        /// </summary>
        public static string Br => "<br/>";
        public static IHtmlContent Hr => new TagBuilder("hr");
        /// <summary>
        /// The content is appended as is, so an already built fragment nests without being encoded
        /// again.
        /// </summary>
        public static IHtmlContent P(IHtmlContent toRender)
        {
            TagBuilder builder = new TagBuilder("p");
            builder.InnerHtml.AppendHtml(toRender);
            return builder;
        }
        /// <summary>
        /// The text goes in as raw markup and the color is set through an inline style, for example
        /// color "red" gives style "color:red".
        /// </summary>
        public static IHtmlContent P(string toRender, string color)
        {
            TagBuilder builder = new TagBuilder("p");
            builder.InnerHtml.AppendHtml(toRender);
            builder.Attributes.Add("style", "color:" + color);
            return builder;
        }
        /// <summary>
        /// Weight comes before color in the style, so "bold" and "red" give
        /// "font-weight:bold;color:red".
        /// </summary>
        public static IHtmlContent P(string toRender, string color, string boldweight)
        {
            TagBuilder builder = new TagBuilder("p");
            builder.InnerHtml.AppendHtml(toRender);
            builder.Attributes.Add("style", "font-weight:" + boldweight + ";color:" + color);
            return builder;
        }
        /// <summary>
        /// The text is encoded inside a b element, which is nested in a u element, giving
        /// underlined bold text.
        /// </summary>
        public static IHtmlContent u(string text)
        {
            TagBuilder builder1 = new TagBuilder("b");
            TagBuilder builder2 = new TagBuilder("u");
            builder1.InnerHtml.Append(text);
            builder2.InnerHtml.AppendHtml(builder1);
            return builder2;
        }
        /// <summary>
        /// An empty align skips the class, while "center" adds the CSS class "align-center". The
        /// string content is inserted as raw markup.
        /// </summary>
        public static IHtmlContent Div(string toRender, string align)
        {
            TagBuilder builder = new TagBuilder("div");
            if(align != string.Empty)
            {
                builder.AddCssClass("align-" + align);
            }
            builder.InnerHtml.AppendHtml(toRender);
            return builder;
        }
        /// <summary>
        /// Same alignment-class rule as Div, applied to a bold element.
        /// </summary>
        public static IHtmlContent B(string toRender, string align)
        {
            TagBuilder builder = new TagBuilder("b");
            if(align != string.Empty)
            {
                builder.AddCssClass("align-" + align);
            }
            builder.InnerHtml.AppendHtml(toRender);
            return builder;
        }
        /// <summary>
        /// Each of align and color is applied only when not empty, so a call with both empty yields
        /// a bare div.
        /// </summary>
        public static IHtmlContent Div(string toRender, string align, string color)
        {
            TagBuilder builder = new TagBuilder("div");
            if(align != string.Empty)
            {
                builder.AddCssClass("align-" + align);
            }
            if(color != string.Empty)
            {
                builder.Attributes.Add("style", "color:" + color);
            }
            builder.InnerHtml.AppendHtml(toRender);
            return builder;
        }
        /// <summary>
        /// Overload for content that is already built, which is nested directly.
        /// </summary>
        public static IHtmlContent Div(IHtmlContent toRender, string align)
        {
            TagBuilder builder = new TagBuilder("div");
            if(align != string.Empty)
            {
                builder.AddCssClass("align-" + align);
            }
            builder.InnerHtml.AppendHtml(toRender);
            return builder;
        }
        /// <summary>
        /// The header cell gets no attributes of its own; alignment comes from the CSS class on the
        /// inner div.
        /// </summary>
        public static IHtmlContent Th(string toRender, string align)
        {
            TagBuilder builder = new TagBuilder("th");
            builder.InnerHtml.AppendHtml( Div(toRender, align) );
            return builder;
        }
        /// <summary>
        /// Adds a top vertical alignment and, when the style is not blank, the caller's inline
        /// style.
        /// </summary>
        public static IHtmlContent Th(string toRender, string align, string style)
        {
            TagBuilder builder = new TagBuilder("th");
            if(!string.IsNullOrWhiteSpace(style))
            {
                builder.Attributes.Add("style", style);
            }
            builder.Attributes.Add("valign", "top");
            builder.InnerHtml.AppendHtml( Div(toRender, align) );
            return builder;
        }
        /// <summary>
        /// A colspan of 1 is left out, because that is the default span, while 3 writes
        /// colspan="3".
        /// </summary>
        public static IHtmlContent Th(string toRender, string align, string style, int colspan)
        {
            TagBuilder builder = new TagBuilder("th");
            if (!string.IsNullOrWhiteSpace(style))
            {
                builder.Attributes.Add("style", style);
            }
            if(colspan != 1)
            {
                builder.Attributes.Add("colspan", colspan.ToString());
            }
            builder.Attributes.Add("valign", "top");
            builder.InnerHtml.AppendHtml( Div(toRender, align) );
            return builder;
        }
        /// <summary>
        /// Alignment is set twice, as the align attribute on the cell and as a CSS class on the
        /// inner div. A rowspan is written only when it is not 1.
        /// </summary>
        public static IHtmlContent Th(string toRender, string align, string style, int colspan, int rowspan)
        {
            TagBuilder builder = new TagBuilder("th");
            if (!string.IsNullOrWhiteSpace(style))
            {
                builder.Attributes.Add("style", style);
            }
            builder.Attributes.Add("align", align);
            if(colspan != 1)
            {
                builder.Attributes.Add("colspan", colspan.ToString());
            }
            if(rowspan != 1)
            {
                builder.Attributes.Add("rowspan", rowspan.ToString());
            }
            builder.Attributes.Add("valign", "top");
            builder.InnerHtml.AppendHtml( Div(toRender, align) );
            return builder;
        }
        /// <summary>
        /// Unlike the string overloads, the content is not wrapped in a div and no valign is added.
        /// </summary>
        public static IHtmlContent Th(IHtmlContent toRender, string align, string style, int colspan, int rowspan)
        {
            TagBuilder builder = new TagBuilder("th");
            builder.InnerHtml.AppendHtml(toRender);
            if (!string.IsNullOrWhiteSpace(style))
            {
                builder.Attributes.Add("style", style);
            }
            builder.Attributes.Add("align", align);
            if(colspan != 1)
            {
                builder.Attributes.Add("colspan", colspan.ToString());
            }
            if(rowspan != 1)
            {
                builder.Attributes.Add("rowspan", rowspan.ToString());
            }
            return builder;
        }

        /// <summary>
        /// Rows or other content are appended in argument order inside a table with a fixed 1px
        /// solid black border style.
        /// </summary>
        public static IHtmlContent Table(params IHtmlContent[] toRender)
        {
            TagBuilder builder = new TagBuilder("table");
            builder.Attributes.Add("style", "border:1px solid black");
            foreach(var value in toRender)
            {
                builder.InnerHtml.AppendHtml(value);
            }
            return builder;
        }
        /// <summary>
        /// Same as Table, but the caller supplies the whole style string instead of the fixed
        /// border.
        /// </summary>
        public static IHtmlContent TableWithStyle(string style, params IHtmlContent[] toRender)
        {
            TagBuilder builder = new TagBuilder("table");
            builder.Attributes.Add("style", style);
            foreach(var value in toRender)
            {
                builder.InnerHtml.AppendHtml(value);
            }
            return builder;
        }
        /// <summary>
        /// Since bgcolor comes before the params array, a string as the first argument is taken as
        /// the row color.
        /// </summary>
        public static IHtmlContent Tr(string bgcolor = "", params IHtmlContent[] toRender)
        {
            TagBuilder builder = new TagBuilder("tr");
            if(!string.IsNullOrWhiteSpace(bgcolor))
            {
                builder.Attributes.Add("bgcolor", bgcolor);
            }
            foreach(var value in toRender)
            {
                builder.InnerHtml.AppendHtml(value);
            }
            return builder;
        }
        /// <summary>
        /// Lets callers pass only cells, with no row color.
        /// </summary>
        public static IHtmlContent Tr(params IHtmlContent[] toRender)
        {
            return Tr(string.Empty, toRender);
        }
        /// <summary>
        /// Cell text is wrapped in a div that carries the same alignment class as the cell, and
        /// that text is inserted as raw markup. Every cell is aligned to the top.
        /// </summary>
        public static IHtmlContent Td(string toRender, string width = "", int colspan = 1, string style = "", string align ="")
        {
            TagBuilder builder = new TagBuilder("td");
            builder.Attributes.Add("valign", "top");
            if(!string.IsNullOrWhiteSpace(width))
            {
                builder.Attributes.Add("width", width);
            }
            if(colspan != 1)
            {
                builder.Attributes.Add("colspan", colspan.ToString());
            }
            if(!string.IsNullOrWhiteSpace(style))
            {
                builder.Attributes.Add("style", style);
            }
            if(!string.IsNullOrWhiteSpace(align))
            {
                builder.AddCssClass("align-" + align);
            }
            builder.Attributes.Add("align", align);
            builder.InnerHtml.AppendHtml(Div(toRender, align));
            return builder;
        }
        /// <summary>
        /// Same attributes as Td, but the text is wrapped in a bold element instead of a div.
        /// </summary>
        public static IHtmlContent Tdb(string toRender, string width = "", int colspan = 1, string style = "", string align ="")
        {
            TagBuilder builder = new TagBuilder("td");
            builder.Attributes.Add("valign", "top");
            if(!string.IsNullOrWhiteSpace(width))
            {
                builder.Attributes.Add("width", width);
            }
            if(colspan != 1)
            {
                builder.Attributes.Add("colspan", colspan.ToString());
            }
            if(!string.IsNullOrWhiteSpace(style))
            {
                builder.Attributes.Add("style", style);
            }
            if(!string.IsNullOrWhiteSpace(align))
            {
                builder.AddCssClass("align-" + align);
            }
            builder.Attributes.Add("align", align);
            builder.InnerHtml.AppendHtml(B(toRender, align));
            return builder;
        }
        /// <summary>
        /// The color is passed on to the inner div as an inline style when it is not empty.
        /// </summary>
        public static IHtmlContent Tdc(string toRender, string width = "", int colspan = 1, string style = "", string align ="", string color = "")
        {
            // Blank or whitespace text yields null rather than an empty cell, so callers must be
            // ready to receive no element.
            if(string.IsNullOrWhiteSpace(toRender)){ return null; }
            TagBuilder builder = new TagBuilder("td");
            builder.Attributes.Add("valign", "top");
            if(!string.IsNullOrWhiteSpace(width))
            {
                builder.Attributes.Add("width", width);
            }
            if(colspan != 1)
            {
                builder.Attributes.Add("colspan", colspan.ToString());
            }
            if(!string.IsNullOrWhiteSpace(style))
            {
                builder.Attributes.Add("style", style);
            }
            if(!string.IsNullOrWhiteSpace(align))
            {
                builder.AddCssClass("align-" + align);
            }
            builder.Attributes.Add("align", align);
            builder.InnerHtml.AppendHtml(Div(toRender, align, color));
            return builder;
        }
    }
}
