/*
 * Writes a rule-check report as one HTML file at the content's PathToSave. CreateReport builds an
 * html element whose head holds a small stylesheet and whose body is filled by toReport, then
 * streams it to disk. toReport reads the ReportContent in a fixed order. First comes an objects
 * section with the alignment, profile and corridor names plus the selected guideline, category,
 * design speed, date and drawing name. Then a limits section lists the alignment, gradient and
 * corridor rule sets, and a results section lists the tests for the same three groups. Most text
 * values are HTML-encoded before they reach the Html helper methods, which build the tags.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using RuleCheck.Reports.Utilities;
using RuleCheck.Reports.Properties;
using RuleCheck.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

using System.Text;
using System.IO;

using System.Text.Encodings.Web;

namespace RuleCheck.Reports
{
    class HtmlReporter : AbstractReporter
    {
        /// <summary>
        /// Holds the same ReportContent instance as the base Content property, and every read in
        /// this class goes through it.
        /// </summary>
        private ReportContent ContentForHtml { get; }

        public HtmlReporter(ReportContent content) : base(content)
        {
            ContentForHtml = content;
        }

        /// <summary>
        /// The whole document is built in memory before the output file is opened, so an exception
        /// while building leaves any existing file untouched.
        /// </summary>
        public override void CreateReport()
        {
            TagBuilder html = new("html");
            TagBuilder header = new("head");
            TagBuilder body = new("body");

            // Report stylesheet: tables stretch to full width with collapsed borders, and an
            // align-right class is defined. AppendHtml inserts this text as raw markup without
            // encoding it.
            header.InnerHtml.AppendHtml(@"<style>
    table {
        width: 100%;
        border-collapse: collapse;
    }
    .align-right {
        text-align: right;
    }
</style>");

            body.InnerHtml.AppendHtml(toReport());

            
            // The head is appended before the body so the output reads html, head, body in that
            // order.
            html.InnerHtml.AppendHtml(header);   
            html.InnerHtml.AppendHtml(body);


            // The false argument overwrites an existing file instead of appending to it, and the
            // using block flushes and closes the writer once the markup is written.
            using (StreamWriter DeinStreamWriter = new(this.ContentForHtml.PathToSave, false, Encoding.UTF8))
            {
                 // HtmlEncoder.Default applies only to content added as plain text, while content
                 // added through AppendHtml is written as it is.
                 html.WriteTo(DeinStreamWriter, HtmlEncoder.Default);
               
            }
        }

        /// <summary>
        /// Builds a level-one heading followed by a two-row table: a label row with an empty
        /// neighbouring cell, and a date row holding today's local date as day, month and
        /// four-digit year separated by dots. The capacity of 2 matches the two appended pieces.
        /// </summary>
        private IHtmlContent GetHeader()
        {
            HtmlContentBuilder header = new HtmlContentBuilder(2);
            header.AppendHtml(Html.H(1, "Grunderwerbsverzeichnis"));
            header.AppendHtml(Html.Div(Html.Table(new IHtmlContent[] {Html.Tr(new IHtmlContent[] { Html.Td("zu Unterlage / Blatt-Nr.:", ""), Html.Td("", "") }),
                                                                      Html.Tr(new IHtmlContent[] { Html.Td("Datum:", ""), Html.Td(DateTime.Now.ToString("dd.MM.yyyy"), "") })
                                                                     }), ""));
            return header;
        }

        /// <summary>
        /// Returns the whole body content as one div. Sections are appended in reading order, and
        /// each section heading is bracketed by horizontal rules: objects, then limits, then
        /// results.
        /// </summary>
        private IHtmlContent toReport()
        {

            HtmlContentBuilder htmlBuilder = new HtmlContentBuilder();
            htmlBuilder.AppendHtml(Html.Hr);
            htmlBuilder.AppendHtml(Html.H(2, Resources.ObjectsCatogery));
            htmlBuilder.AppendHtml(Html.Hr);

            // Three label/value rows name the alignment, profile and corridor, and both the label
            // and the value are HTML-encoded.
            List<IHtmlContent> headerTable = new();
            headerTable.Add(Html.Tr("", new IHtmlContent[] { Html.Tdb(WebUtility.HtmlEncode(Resources.Alignmnet), "10"), Html.Tdb(WebUtility.HtmlEncode(this.ContentForHtml.AlignmentName), "300") }));
            headerTable.Add(Html.Tr("", new IHtmlContent[] { Html.Tdb(WebUtility.HtmlEncode(Resources.Profile), "10"), Html.Tdb(WebUtility.HtmlEncode(this.ContentForHtml.ProfileName), "300") }));
            headerTable.Add(Html.Tr("", new IHtmlContent[] { Html.Tdb(WebUtility.HtmlEncode(Resources.Corridor), "10"), Html.Tdb(WebUtility.HtmlEncode(this.ContentForHtml.CorridorName), "300") }));

            // The name rows become a styled table that is nested inside the summary table below
            // instead of being appended on its own.
            IHtmlContent headerTableHtml = Html.TableWithStyle("", headerTable.ToArray());


            List<IHtmlContent> body = new();
            // First row of the shaded summary table: the nested name table goes into the first
            // header cell, and a second cell stacks the guideline, street category and design
            // speed lines separated by line breaks.
            body.Add(Html.Tr("#D3D3D3", new IHtmlContent[] { Html.Th(headerTableHtml, "left", "", 7, 2),
                                                             Html.Th(Resources.GuideLine + ":  " + ContentForHtml.SelectedGuideLine + Html.Br +
                                                                     WebUtility.HtmlEncode(Resources.Streetcategory + ":  " + ContentForHtml.SelectedCategory) + Html.Br +
                                                                     WebUtility.HtmlEncode(Resources.DesignSpeed + ":  " + ContentForHtml.SelectedDesignSpeed), "left", "border:1px solid black", 4) }));

            // Second row: the report date and a drawing name derived from the output path. For
            // Road_report.html the file name without extension is Road_report, and replacing
            // _report gives Road.dwg. Every occurrence is replaced, and a name without _report is
            // shown unchanged with no .dwg ending.
            body.Add(Html.Tr("#D3D3D3", new IHtmlContent[] { Html.Th(Resources.Date + DateTime.Now.ToString("dd.MM.yyyy") + Html.Br +
                                                        WebUtility.HtmlEncode(Resources.DataName + ":        " + Path.GetFileNameWithoutExtension(ContentForHtml.PathToSave).Replace("_report", ".dwg")), "left", "border:1px solid black", 4) }));


            // The summary table goes inside a paragraph, like the other section tables.
            htmlBuilder.AppendHtml(Html.P(Html.Table(body.ToArray())));

            htmlBuilder.AppendHtml(Html.Hr);
            htmlBuilder.AppendHtml(Html.H(2, Resources.Limits));
            htmlBuilder.AppendHtml(Html.Hr);

            htmlBuilder.AppendHtml(Html.u(Resources.AlignmentElements));

            // Each of the three limits tables uses the same four-column header row, followed by
            // one row per rule with element type, parameter, description and value. The rule sets
            // are iterated without null checks, so a null set throws here.
            List<IHtmlContent>Achsbody = new();
            Achsbody.Add(Html.Tr("#D3D3D3", new IHtmlContent[] { Html.Th(Resources.ElementType, "center", "border:1px solid black"),
                                                        Html.Th("Parameter", "center", "border:1px solid black"),
                                                        Html.Th(Resources.Description, "center", "border:1px solid black"),
                                                        Html.Th("Value", "center", "border:1px solid black")}));
            foreach (var rule in this.ContentForHtml.AchseRuleSet)
            {
                Achsbody.Add(Html.Tr("", new IHtmlContent[] { Html.Td(WebUtility.HtmlEncode(rule.Elementart), "200", 1, "border:1px solid black"), Html.Td(WebUtility.HtmlEncode(rule.Parameter), "100", 1, "border:1px solid black"), Html.Td(WebUtility.HtmlEncode(rule.Description), "350", 1, "border:1px solid black"), Html.Td(WebUtility.HtmlEncode(rule.Value), "100", 1, "border:1px solid black") }));
            }

            htmlBuilder.AppendHtml(Html.P(Html.Table(Achsbody.ToArray())));

            htmlBuilder.AppendHtml(Html.u(Resources.Gradientelements));

            List<IHtmlContent> Gradientbody = new();
            Gradientbody.Add(Html.Tr("#D3D3D3", new IHtmlContent[]{Html.Th(Resources.ElementType, "center", "border:1px solid black"),
                                                                   Html.Th("Parameter", "center", "border:1px solid black"),
                                                                   Html.Th(Resources.Description, "center", "border:1px solid black"),
                                                                   Html.Th("Value", "center", "border:1px solid black")}));
            // Same layout as the alignment limits table, filled from the gradient rule set.
            foreach (var rule in this.ContentForHtml.GradientenRuleSet)
            {
                Gradientbody.Add(Html.Tr("", new IHtmlContent[] { Html.Td(WebUtility.HtmlEncode(rule.Elementart), "200", 1, "border:1px solid black"), Html.Td(WebUtility.HtmlEncode(rule.Parameter), "100", 1, "border:1px solid black"), Html.Td(WebUtility.HtmlEncode(rule.Description), "350", 1, "border:1px solid black"), Html.Td(WebUtility.HtmlEncode(rule.Value), "100", 1, "border:1px solid black") }));
            }

            htmlBuilder.AppendHtml(Html.P(Html.Table(Gradientbody.ToArray())));

            htmlBuilder.AppendHtml(Html.u(Resources.CorridorElements));


            List<IHtmlContent> Qereinbody = new();
            Qereinbody.Add(Html.Tr("#D3D3D3", new IHtmlContent[]{Html.Th(Resources.ElementType, "center", "border:1px solid black"),
                                                                 Html.Th("Parameter", "center", "border:1px solid black"),
                                                                 Html.Th(Resources.Description, "center", "border:1px solid black"),
                                                                 Html.Th("Value", "center", "border:1px solid black")}));
            // Same layout again, filled from the cross-section rule set under the corridor
            // heading.
            foreach (var rule in this.ContentForHtml.QuerschnittsRuleSet)
            {
                Qereinbody.Add(Html.Tr("", new IHtmlContent[] { Html.Td(WebUtility.HtmlEncode(rule.Elementart), "200", 1, "border:1px solid black"), Html.Td(WebUtility.HtmlEncode(rule.Parameter), "100", 1, "border:1px solid black"), Html.Td(WebUtility.HtmlEncode(rule.Description), "350", 1, "border:1px solid black"), Html.Td(WebUtility.HtmlEncode(rule.Value), "100", 1, "border:1px solid black") }));
            }

            htmlBuilder.AppendHtml(Html.P(Html.Table(Qereinbody.ToArray())));

            htmlBuilder.AppendHtml(Html.Hr);
            htmlBuilder.AppendHtml(Html.H(2, Resources.Results));
            htmlBuilder.AppendHtml(Html.Hr);

            // Results are grouped as alignment, gradient, then corridor. A null result list skips
            // its group and leaves only the underlined heading. Each test adds three paragraphs
            // and a table without a header row that has one row per result.
            htmlBuilder.AppendHtml(Html.P(Html.u(Resources.AlignmentElements)));
            if (ContentForHtml.AllAlignmentResults != null)
            {
                foreach (var test in ContentForHtml.AllAlignmentResults)
                {
                    htmlBuilder.AppendHtml(Html.P(WebUtility.HtmlEncode(test.TestDescription), "black", "550")); //Test Name
                    htmlBuilder.AppendHtml(Html.P(WebUtility.HtmlEncode(test.Heading1), "black", "300")); //Heading 1.Zeile zu Test
                    htmlBuilder.AppendHtml(Html.P(WebUtility.HtmlEncode(test.Heading2), test.Heading2Colour));//Heading 2.Zeile zu Test

                    List<IHtmlContent> result = new();

                    foreach (var resultForRule in test.Results)
                    {
                        // Cells run ID, Station, Value, Value3 to Value6, Value2, then Difference,
                        // so Value2 sits second to last. Every cell is passed red as its colour
                        // argument.
                        result.Add(Html.Tr("", new IHtmlContent[] { Html.Tdc(WebUtility.HtmlEncode(resultForRule.ID), "50",1,"","left","red"),
                                                                   Html.Tdc(WebUtility.HtmlEncode(resultForRule.Station), "50",1,"","left","red"),
                                                                   Html.Tdc(System.Web.HttpUtility.HtmlEncode(resultForRule.Value),"50",1,"","left","red"),
                                                                   Html.Tdc(WebUtility.HtmlEncode(resultForRule.Value3),"50",1,"","left","red"),
                                                                   Html.Tdc(WebUtility.HtmlEncode(resultForRule.Value4),"50",1,"","left","red"),
                                                                   Html.Tdc(WebUtility.HtmlEncode(resultForRule.Value5),"50",1,"","left","red"),
                                                                   Html.Tdc(WebUtility.HtmlEncode(resultForRule.Value6),"50",1,"","left","red"),
                                                                   Html.Tdc(WebUtility.HtmlEncode(resultForRule.Value2), "50",1,"","left","red"),
                                                                   Html.Tdc(WebUtility.HtmlEncode(resultForRule.Difference), "100",1,"","left","red") }));
                    }
                    // An empty Results list still emits an empty table after the test's three
                    // paragraphs.
                    htmlBuilder.AppendHtml(Html.P(Html.TableWithStyle("",result.ToArray())));
                }
            }

            htmlBuilder.AppendHtml(Html.Hr);

            
            htmlBuilder.AppendHtml(Html.P(Html.u(Resources.Gradientelements)));
            if (ContentForHtml.AllProfileResults != null)
            {
                // Same per-test layout as the alignment results, read from the profile results.
                foreach (var test in ContentForHtml.AllProfileResults)
                {
                    htmlBuilder.AppendHtml(Html.P(WebUtility.HtmlEncode(test.TestDescription), "black", "550")); //Test Name
                    htmlBuilder.AppendHtml(Html.P(WebUtility.HtmlEncode(test.Heading1), "black", "300")); //Heading 1.Zeile zu Test
                    htmlBuilder.AppendHtml(Html.P(WebUtility.HtmlEncode(test.Heading2), test.Heading2Colour));//Heading 2.Zeile zu Test

                    List<IHtmlContent> result = new();

                    foreach (var resultForRule in test.Results)
                    {
                        // Column order matches the alignment results table, with Value2 again
                        // second to last.
                        result.Add(Html.Tr("", new IHtmlContent[] { Html.Tdc(WebUtility.HtmlEncode(resultForRule.ID), "50",1,"","left","red"),
                                                                   Html.Tdc(WebUtility.HtmlEncode(resultForRule.Station), "50",1,"","left","red"),
                                                                   Html.Tdc(WebUtility.HtmlEncode(resultForRule.Value),"50",1,"","left","red"),
                                                                   Html.Tdc(WebUtility.HtmlEncode(resultForRule.Value3),"50",1,"","left","red"),
                                                                   Html.Tdc(WebUtility.HtmlEncode(resultForRule.Value4),"50",1,"","left","red"),
                                                                   Html.Tdc(WebUtility.HtmlEncode(resultForRule.Value5),"50",1,"","left","red"),
                                                                   Html.Tdc(WebUtility.HtmlEncode(resultForRule.Value6),"50",1,"","left","red"),
                                                                   Html.Tdc(WebUtility.HtmlEncode(resultForRule.Value2), "50",1,"","left","red"),
                                                                   Html.Tdc(WebUtility.HtmlEncode(resultForRule.Difference), "50",1,"","left","red") }));
                    }
                    htmlBuilder.AppendHtml(Html.P(Html.TableWithStyle("",result.ToArray())));
                }
            }


            htmlBuilder.AppendHtml(Html.Hr);

            htmlBuilder.AppendHtml(Html.P(Html.u(Resources.CorridorElements)));
            if (ContentForHtml.AllCrosssSectionResults != null)
            {
                // Corridor results use the same layout, except that the ID cell can change from
                // row to row.
                foreach (var test in ContentForHtml.AllCrosssSectionResults)
                {
                    htmlBuilder.AppendHtml(Html.P(WebUtility.HtmlEncode(test.TestDescription), "black", "550")); //Test Name
                    htmlBuilder.AppendHtml(Html.P(WebUtility.HtmlEncode(test.Heading1), "black", "300")); //Heading 1.Zeile zu Test
                    htmlBuilder.AppendHtml(Html.P(WebUtility.HtmlEncode(test.Heading2), test.Heading2Colour));//Heading 2.Zeile zu Test

                    List<IHtmlContent> result = new();

                    foreach (var resultForRule in test.Results)
                    {
                        // A row whose ID starts with "ID" gets an ID cell with span 1 in red. Any
                        // other ID, such as a label row "Summary", gets a span of 8 in black, and
                        // the remaining eight cells are still appended after it. A null ID throws
                        // at StartsWith.
                        int colspan = 1;
                        string colour = "red";
                        if(!resultForRule.ID.StartsWith("ID")) //Nicht geschriebene einzelne Aspekte
                        {
                            colspan = 8;
                            colour = "black";
                        }
                        result.Add(Html.Tr("", new IHtmlContent[] { Html.Tdc(WebUtility.HtmlEncode(resultForRule.ID), "50", colspan, "", "left", colour),
                                                                   Html.Tdc(WebUtility.HtmlEncode(resultForRule.Station), "50",1,"","left","red"),
                                                                   Html.Tdc(System.Web.HttpUtility.HtmlEncode(resultForRule.Value),"50",1,"","left","red"),
                                                                   Html.Tdc(System.Web.HttpUtility.HtmlEncode(resultForRule.Value3),"50",1,"","left","red"),
                                                                   Html.Tdc(WebUtility.HtmlEncode(resultForRule.Value4),"50",1,"","left","red"),
                                                                   Html.Tdc(WebUtility.HtmlEncode(resultForRule.Value5),"50",1,"","left","red"),
                                                                   Html.Tdc(WebUtility.HtmlEncode(resultForRule.Value6),"50",1,"","left","red"),
                                                                   Html.Tdc(WebUtility.HtmlEncode(resultForRule.Value2), "50",1,"","left","red"),
                                                                   Html.Tdc(WebUtility.HtmlEncode(resultForRule.Difference), "50",1,"","left","red") }));
                    }
                    // Each corridor test's table is wrapped in a paragraph, as in the other two
                    // result groups.
                    htmlBuilder.AppendHtml(Html.P(Html.TableWithStyle("",result.ToArray())));
                }
            }


            htmlBuilder.AppendHtml(Html.Hr);


            // The whole body is wrapped in one div so that CreateReport can append it as a single
            // piece.
            return Html.Div(htmlBuilder, "");
        }

    }
}
