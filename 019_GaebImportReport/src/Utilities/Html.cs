using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace GaebImport.Report.Utilities
{
  /// <summary>
  /// Builds HTML elements with TagBuilder. Append HTML-encodes a string, while AppendHtml writes it
  /// unchanged, so every string given to an AppendHtml overload must already be valid markup.
  /// </summary>
  public static class Html
  {

    /// <summary>
    /// Erzeugt ein head-Tag
    /// </summary>
    /// <param name="toRender">angezeigter Text</param>
    public static IHtmlContent Head(string toRender)
    {
      // The text is encoded, so markup passed as a string appears as literal text inside head.
      var content = new TagBuilder("head");
      content.InnerHtml.Append(toRender);
      return content;
    }

    /// <summary>
    /// Erzeugt ein title
    /// </summary>
    /// <param name="title">Titletext</param>
    public static IHtmlContent Title(string title)
    {
      var content = new TagBuilder("title");
      content.InnerHtml.Append(title);
      return content;
    }


    /// <summary>
    /// Erzeugt ein body
    /// </summary>
    /// <param name="toRender">angezeigter Text</param>
    public static IHtmlContent Body(string toRender)
    {
      // Encoded like Head, so a body string containing tags shows the tags as text.
      var content = new TagBuilder("body");
      content.InnerHtml.Append(toRender);
      return content;
    }
    /// <summary>
    /// Erzeugt ein html
    /// </summary>
    /// <param name="head">Headbereich</param>
    /// <param name="body">Bodybereich</param>
    public static IHtmlContent Page(string head, string body)
    {
      // Both parts are written as given, so they must already be the head and body markup.
      var content = new TagBuilder("html");
      content.InnerHtml.AppendHtml(head).AppendHtml(body);
      return content;
    }

    /// <summary>
    /// Erzeugt eine Überschrift
    /// </summary>
    /// <param name="level">Schriftgröße</param>
    /// <param name="toRender">Titletext</param>
    public static IHtmlContent H(byte level, string toRender)
    {
      // Clamps the level to the valid heading range: 0 gives h1, 9 gives h6.
      if (level < 1)
        level = 1;
      if (level > 6)
        level = 6;
      var content = new TagBuilder($"h{level}");
      content.Attributes.Add("align", "Center");
      content.InnerHtml.Append(toRender);
      return content;
    }

    /// <summary>
    /// Erstellt im HTML-Text ein Zeilenumbruch.
    /// </summary>
    public static string Br => @"<br/>";

    /// <summary>
    /// Erstellt im HTML-Text einen Strich durch die gesamte horizontale Breite als Trennlinie.
    /// </summary>
    public static IHtmlContent Hr => new TagBuilder("hr");

    /// <summary>
    /// Erstellt ein Absatz-Hmtl Block.
    /// </summary>
    public static IHtmlContent P(IHtmlContent toRender)
    {
      // Content is appended as given, so nested elements keep their markup.
      var content = new TagBuilder("p");
      content.InnerHtml.AppendHtml(toRender);
      return content;
    }

    /// <summary>
    /// Erstellt ein Absatz-Hmtl Block.
    /// </summary>
    public static IHtmlContent P(string toRender, string color)
    {
      // The color is inserted as given into the style attribute, e.g. "red" gives
      // style="color:red".
      var content = new TagBuilder("p");
      content.InnerHtml.AppendHtml(toRender);
      content.Attributes.Add("style", "color:" + color);
      return content;
    }

    /// <summary>
    /// Erstellt ein Absatz-Hmtl Block.
    /// </summary>
    public static IHtmlContent P(string style)
    {
      // With a single string this overload treats it as the style, not as text, and returns an
      // empty paragraph.
      var content = new TagBuilder("p");
      content.Attributes.Add("style", style);
      return content;
    }

    /// <summary>
    /// Erstellt ein Absatz-Hmtl Block.
    /// </summary>
    public static IHtmlContent P(string toRender, string color, string boldweight)
    {
      var content = new TagBuilder("p");
      content.InnerHtml.AppendHtml(toRender);
      // E.g. ("x", "red", "bold") gives style="font-weight:bold;color:red".
      content.Attributes.Add("style", "font-weight:" + boldweight + ";color:" + color);
      return content;
    }

    /// <summary>
    /// Erstellt ein Ueberschriften-Hmtl Block.
    /// </summary>
    public static IHtmlContent Thead(IHtmlContent toRender)
    {
      var content = new TagBuilder("Thead");
      content.InnerHtml.AppendHtml(toRender);
      return content;
    }

    /// <summary>
    /// Erstellt ein Absatz-Hmtl Block.
    /// </summary>
    public static IHtmlContent P(string toRender, string color, string boldweight, string fontsize)
    {
      var content = new TagBuilder("p");
      content.InnerHtml.AppendHtml(toRender);
      // The size is a bare number that gets "px" appended, e.g. "14" gives font-size:14px.
      content.Attributes.Add("style", "font-weight:" + boldweight + ";color:" + color + ";font-size:" + fontsize + "px;");
      return content;
    }

    /// <summary>
    /// Erstellt einen Text der rechts und links ausgerichtet werden kanm.
    /// </summary>
    public static IHtmlContent TextLeftAndRight(string LeftText, string RightText)
    {
      // The left text sits directly in the floating paragraph, and the right text goes into a span
      // floated right inside it.
      var content = new TagBuilder("p");
      content.InnerHtml.AppendHtml(LeftText);
      content.Attributes.Add("style", "float:left;");
      var right = new TagBuilder("span");
      right.InnerHtml.AppendHtml(RightText);
      right.Attributes.Add("style", "float:right;");
      content.InnerHtml.AppendHtml(right);
      return content;
    }

    /// <summary>
    /// Erstellt ein Unterstrichenden-Hmtl Block.
    /// </summary>
    public static IHtmlContent u(string text)
    {
      // The text is encoded and shown both bold and underlined.
      var temp = new TagBuilder("b");
      var content = new TagBuilder("u");
      temp.InnerHtml.Append(text);
      content.InnerHtml.AppendHtml(temp);
      return content;
    }

    /// <summary>
    /// Erzeugt einen normalen div-Block
    /// </summary>
    /// <param name="toRender">Zeigt Inhalt als string an</param>
    /// <param name="align">Addiert die align-Klasse zum Div, align-left zum Beispiel</param>
    public static IHtmlContent Div(string toRender, string align, double size = double.NaN)
    {
      // An empty align adds no class, while a null align still yields the class "align-".
      var div = new TagBuilder("div");
      if (align != string.Empty)
        div.AddCssClass($"align-{align}");
      // NaN is the marker for no font size, so only word wrapping is set.
      if (double.IsNaN(size))
        div.Attributes.Add("style", $"word-wrap: break-word;");
      else
        div.Attributes.Add("style", "word-wrap: break-word;font-size:" + size.ToString() + "px;");

      div.InnerHtml.AppendHtml(toRender);
      return div;
    }

    /// <summary>
    /// Erzeugt einen normalen B - fetten Text
    /// </summary>
    /// <param name="toRender">Zeigt Inhalt als string an</param>
    /// <param name="align">Addiert die align-Klasse, align-left zum Beispiel</param>
    public static IHtmlContent B(string toRender, string align)
    {
      var b = new TagBuilder("b");
      if (align != string.Empty)
        b.AddCssClass($"align-{align}");
      b.InnerHtml.AppendHtml(toRender);
      return b;
    }

    /// <summary>
    /// Erzeugt einen normalen div-Block
    /// </summary>
    /// <param name="toRender">Zeigt Inhalt als string an</param>
    /// <param name="align">Addiert die align-Klasse zum Div, align-left zum Beispiel</param>
    /// <param name="color">Zeigt den Inhalt des divs in der eingegebenen Farbe an</param>
    public static IHtmlContent Div(string toRender, string align, string color)
    {
      var div = new TagBuilder("div");
      if (align != string.Empty)
        div.AddCssClass($"align-{align}");
      // An empty color leaves the div without a style attribute.
      if (color != string.Empty)
        div.Attributes.Add("style", $"color:{color}");
      div.InnerHtml.AppendHtml(toRender);
      return div;
    }

    /// <summary>
    /// Erzeugt einen normalen div-Block
    /// </summary>
    /// <param name="toRender">Zeigt Inhalt an</param>
    /// <param name="align">Addiert die align-Klasse zum Div, align-left zum Beispiel</param>
    public static IHtmlContent Div(IHtmlContent toRender, string align = "")
    {
      var div = new TagBuilder("div");
      if (align != string.Empty)
        div.AddCssClass($"align-{align}");
      div.InnerHtml.AppendHtml(toRender);
      return div;
    }

    /// <summary>
    /// Erstellt einen Tabellenkopf-Block
    /// </summary>
    /// <param name="toRender">Inhalt als string</param>
    /// <param name="align">Ausrichtung: left=links, right=rechts,center=mittig</param>
    public static IHtmlContent Th(string toRender, string align, double fontsize = double.NaN, int cols = 1)
    {
      var th = new TagBuilder("th");
      if (cols != 1) th.Attributes.Add("colspan", cols.ToString());
      // Without a font size the header's div gets none.
      th.InnerHtml.AppendHtml(Div(toRender, align, fontsize));
      return th;
    }

    /// <summary>
    /// Erstellt einen Tabellenkopf-Block
    /// </summary>
    /// <param name="toRender">Inhalt als string</param>
    /// <param name="align">Ausrichtung: left=links, right=rechts,center=mittig</param>
    public static IHtmlContent Th(string toRender, string align, string style)
    {
      var th = new TagBuilder("th");
      if (!string.IsNullOrWhiteSpace(style))
        th.Attributes.Add("style", style);
      th.Attributes.Add("valign", "top");
      th.InnerHtml.AppendHtml(Div(toRender, align));
      return th;
    }


    /// <summary>
    /// Erstellt einen Tabellenkopf-Block
    /// </summary>
    /// <param name="toRender">Inhalt als string</param>
    /// <param name="align">Ausrichtung: left=links, right=rechts,center=mittig</param>
    public static IHtmlContent Th(string toRender, string align, string style, int colspan)
    {
      var th = new TagBuilder("th");
      if (!string.IsNullOrWhiteSpace(style))
        th.Attributes.Add("style", style);
      // A colspan of 1 is the HTML default, so the attribute is written only for other values.
      if (colspan != 1) th.Attributes.Add("colspan", colspan.ToString());
      th.Attributes.Add("valign", "top");
      th.InnerHtml.AppendHtml(Div(toRender, align));
      return th;
    }

    /// <summary>
    /// Erstellt einen Tabellenkopf-Block
    /// </summary>
    /// <param name="toRender">Inhalt als string</param>
    /// <param name="align">Ausrichtung: left=links, right=rechts,center=mittig</param>
    public static IHtmlContent Th(string toRender, string align, string style, int colspan, int rowspan, double size = 14)
    {
      var th = new TagBuilder("th");
      if (!string.IsNullOrWhiteSpace(style))
        th.Attributes.Add("style", style);
      // Alignment is applied twice: as the th align attribute and as a class on the inner div.
      th.Attributes.Add("align", align);
      if (colspan != 1) th.Attributes.Add("colspan", colspan.ToString());
      if (rowspan != 1) th.Attributes.Add("rowspan", rowspan.ToString());
      th.Attributes.Add("valign", "top");
      th.InnerHtml.AppendHtml(Div(toRender, align, size));
      return th;
    }

    /// <summary>
    /// Erstellt einen Tabellenkopf-Block
    /// </summary>
    /// <param name="toRender">Inhalt</param>
    /// <param name="align">Ausrichtung: left=links, right=rechts,center=mittig</param>
    public static IHtmlContent Th(IHtmlContent toRender, string align, string style = "", int cols = 1, int rowspan = 1)
    {
      // Unlike the string overloads, the content is not wrapped in a div and no valign is set.
      var th = new TagBuilder("th");
      th.InnerHtml.AppendHtml(toRender);
      if (!string.IsNullOrWhiteSpace(style))
        th.Attributes.Add("style", style);
      th.Attributes.Add("align", align);
      if (cols != 1) th.Attributes.Add("colspan", cols.ToString());
      if (rowspan != 1) th.Attributes.Add("rowspan", rowspan.ToString());
      return th;
    }

    /// <summary>
    /// Erstellt einen Table-Block
    /// </summary>
    /// <param name="toRender">Inhalt</param>
    public static IHtmlContent Table(params IHtmlContent[] toRender)
    {
      var table = new TagBuilder("table");
      // Every table from this overload gets a fixed one-pixel black border.
      table.Attributes.Add("style", "border:1px solid black");
      foreach (var item in toRender)
      {
        table.InnerHtml.AppendHtml(item);
      }
      return table;
    }

    /// <summary>
    /// Erstellt einen Table-Block
    /// </summary>
    /// <param name="toRender">Inhalt</param>
    public static IHtmlContent Table(string style, params IHtmlContent[] toRender)
    {
      var table = new TagBuilder("table");
      // Only whether style is empty matters: any non-empty value applies the fixed border, not the
      // given text.
      if (style != "") table.Attributes.Add("style", "border:1px solid black");
      foreach (var item in toRender)
      {
        table.InnerHtml.AppendHtml(item);
      }
      return table;
    }

    /// <summary>
    /// Erstellt einen Table-Block
    /// </summary>
    /// <param name="toRender">Inhalt</param>
    public static IHtmlContent TableWithStyle(string style, params IHtmlContent[] toRender)
    {
      var table = new TagBuilder("table");
      // The style string is used as given, so it must contain every needed rule, including any
      // border.
      table.Attributes.Add("style", style);
      foreach (var item in toRender)
      {
        table.InnerHtml.AppendHtml(item);
      }
      return table;
    }

    /// <summary>
    /// Erstellt einen Table-Zeile
    /// </summary>
    /// <param name="toRender">Inhalt</param>
    public static IHtmlContent Tr(string color = "", params IHtmlContent[] toRender)
    {
      var table = new TagBuilder("tr");
      // A blank color leaves the row without a background attribute.
      if (!string.IsNullOrWhiteSpace(color)) table.Attributes.Add("bgcolor", color);
      foreach (var item in toRender)
      {
        table.InnerHtml.AppendHtml(item);
      }
      return table;
    }

    /// <summary>
    /// Erstellt einen Table-Zeile
    /// </summary>
    /// <param name="toRender">Inhalt</param>
    public static IHtmlContent Tr(params IHtmlContent[] toRender)
      => Tr(string.Empty, toRender);

    /// <summary>
    /// Erstellt einen normalen td-Block
    /// </summary>
    /// <param name="toRender">Inhalt als string</param>
    /// <param name="align">Ausrichtung: left=links, right=rechts,center=mittig</param>
    public static IHtmlContent Td(string toRender, string width = "", int colspan = 1, string style = "", string align = "", double fontsize = 12)
    {
      var td = new TagBuilder("td");
      td.Attributes.Add("valign", "top");
      if (!string.IsNullOrWhiteSpace(width))
        td.Attributes.Add("width", width);
      if (colspan != 1) td.Attributes.Add("colspan", colspan.ToString());
      if (!string.IsNullOrWhiteSpace(style))
        td.Attributes.Add("style", style);
      if (!string.IsNullOrWhiteSpace(align)) td.AddCssClass($"align-{align}");
      // The align attribute is written even when empty, which emits align="".
      td.Attributes.Add("align", align);
      // The default size of 12 sets a 12px font on the inner div.
      td.InnerHtml.AppendHtml(Div(toRender, align, fontsize));
      return td;
    }
    /// <summary>
    /// Erstellt einen normalen td-Block
    /// </summary>
    /// <param name="toRender">Inhalt als string</param>
    /// <param name="align">Ausrichtung: left=links, right=rechts,center=mittig</param>
    public static IHtmlContent Tdb(string toRender, string width = "", int colspan = 1, string style = "", string align = "", string border = "")
    {
      var td = new TagBuilder("td");
      td.Attributes.Add("valign", "top");
      if (!string.IsNullOrWhiteSpace(width))
        td.Attributes.Add("width", width);
      if (colspan != 1) td.Attributes.Add("colspan", colspan.ToString());
      // A border (e.g. "solid") is the cell's border style, after the given style.
      if (!string.IsNullOrWhiteSpace(border))
        style = (string.IsNullOrWhiteSpace(style) ? "" : style.TrimEnd(';') + ";") + "border:" + border;
      if (!string.IsNullOrWhiteSpace(style))
        td.Attributes.Add("style", style);
      if (!string.IsNullOrWhiteSpace(align)) td.AddCssClass($"align-{align}");
      td.Attributes.Add("align", align);
      // Content is bold with no font size, unlike Td.
      td.InnerHtml.AppendHtml(B(toRender, align));
      return td;
    }

    /// <summary>
    /// Erstellt einen normalen td-Block
    /// </summary>
    /// <param name="toRender">Inhalt als string</param>
    /// <param name="width">Breite in %</param>
    /// <param name="colspan">spannt die Breite für mehrere Spalten</param>
    /// <param name="style">setzt Stil in Textform</param>
    /// <param name="align">Ausrichtung: left=links, right=rechts,center=mittig</param>
    public static IHtmlContent Tdc(string toRender, string width = "", int colspan = 1, string style = "", string align = "", string color = "")
    {
      // Blank text yields null instead of a cell, so callers must allow for a missing cell.
      if (string.IsNullOrWhiteSpace(toRender)) return null;
      var td = new TagBuilder("td");
      td.Attributes.Add("valign", "top");
      if (!string.IsNullOrWhiteSpace(width))
        td.Attributes.Add("width", width);
      if (colspan != 1) td.Attributes.Add("colspan", colspan.ToString());
      if (!string.IsNullOrWhiteSpace(style))
        td.Attributes.Add("style", style);
      if (!string.IsNullOrWhiteSpace(align)) td.AddCssClass($"align-{align}");
      td.Attributes.Add("align", align);
      // Resolves to the color overload of Div, so no font size is set here.
      td.InnerHtml.AppendHtml(Div(toRender, align, color));
      return td;
    }

  }
}
