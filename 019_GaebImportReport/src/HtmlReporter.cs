/*
 * Builds a printable HTML quantity report from GAEB projects, writes it to the file given at
 * construction, and opens it with the shell. CreateReport drives the flow. toReport assembles the
 * body from every project's positions, Header adds a style block to the head, and the finished tag
 * tree is written to disk in one pass. toReport walks each project once per kind of content:
 * lines, points, hatches, pipe networks, pressure pipe networks and solids. Each printed section
 * opens with AddHeaderContent and ends with a counter step. The page counter lives in toReport and
 * runs across all projects. The report path held in FILEINFO also supplies the drawing name
 * printed in every page header.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Windows;
using GaebImport.ReportHelper.Model;
using GaebImport.Report.Utilities;
using System.Net;

namespace GaebImport.Report {
    internal class HtmlReporter : AbstractReporter {
        /// <summary>
        /// Report target path, set once in the constructor. CreateReport writes and opens this
        /// file, and AddHeaderContent derives the drawing name shown in each header from it.
        /// </summary>
        private readonly FileInfo FILEINFO;
        /// <summary>
        /// Both arguments go to the base class. The projects are read later through the inherited
        /// Projects, while the path is also kept here for writing, opening and the header text.
        /// </summary>
        public HtmlReporter(FileInfo filePath, IEnumerable<GaebProject> _projects) : base(filePath, _projects) { FILEINFO = filePath; }
        /// <summary>
        /// Methode CreateReport
        ///
        /// This method creates an HTML report based on the provided projects and saves it to a file.
        /// It sequentially processes and appends content, including various structures such as lines, points, hatches, pipes, pressure pipes and solids.
        /// Finally, it writes the HTML content to the specified file path.
        /// Upon successful creation of the report, it opens the file. In case of an error, it displays an error message.
        /// </summary>
        public override void CreateReport() {
            // Building the markup, writing the file and launching it all share one try block, so
            // any exception ends the run with a message box. If only the shell launch fails, the
            // file has already been written by then.
            try {
                var html = new TagBuilder("html");
                var head = new TagBuilder("head");
                var body = new TagBuilder("body");
                // The body is filled first by toReport, which walks all projects, and the head is
                // filled afterwards. The order of the appends to html below still places head
                // before body in the output.
                body.InnerHtml.AppendHtml(toReport());
                Header(head);
                html.InnerHtml.AppendHtml(head);
                html.InnerHtml.AppendHtml(body);

                // Passing false for append means an existing file of the same name is replaced
                // rather than extended. The using block disposes the writer, which flushes and
                // closes the file before the shell is asked to open it.
                using (StreamWriter w = new StreamWriter(FILEINFO.FullName, false, Encoding.UTF8)) {
                    // Content added with AppendHtml is written unchanged. HtmlEncoder.Default
                    // applies only to parts of the tree that were added as plain text, such as
                    // attribute values.
                    html.WriteTo(w, HtmlEncoder.Default);
                }
                // UseShellExecute must be true to open a document path. It defaults to false on
                // .NET Core and later, and Process.Start would then try to run the .html file as
                // an executable instead of handing it to the associated program.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(FILEINFO.FullName) { UseShellExecute = true });
            } catch (Exception e) {
                // Only the exception message is shown, not the stack trace. The method then
                // returns normally to its caller.
                ShowMessageBox(e.Message);
            }
        }

        /// <summary>
        /// Shows a modal WPF message box with an OK button and an error icon. The caption names
        /// CreateReport.
        /// </summary>
        private static void ShowMessageBox(string message) => MessageBox.Show(message, "CreateReport: Fehler beim Erstellen des Berichts", MessageBoxButton.OK, MessageBoxImage.Error);
        //Print Contents
        private IHtmlContent toReport() {
            // All sections go into this one builder, which is wrapped in a single Div at the end.
            // The project loop makes six passes over the same Positions list, one per content
            // kind. A position that has both lines and points therefore appears in the line pass
            // and again in the point pass, each time on its own numbered page.
            var _sb = new HtmlContentBuilder();
            // PageCount starts at 1 and is declared outside the project loop, so numbering carries
            // over from one project to the next. For example, project A with two line positions
            // and one hatch position, followed by project B with one solid position, gives pages 1
            // and 2 for lines, 3 for the hatch and 4 for the solid.
            int PageCount = 1;
            foreach (var project in Projects) {
                #region Print Line
                // This guard only skips a loop that would be empty anyway. The filter that matters
                // is the per-position Count check below, which keeps positions without lines from
                // producing an empty page.
                if (project.Positions.Count != 0) {
                    foreach (var position in project.Positions) {
                        if (position.Lines.Count != 0) {
                            // Each position with lines opens a new page: first the header table
                            // carrying the current PageCount, then the position title. Positions
                            // without lines add nothing and do not advance the counter.
                            AddHeaderContent(PageCount, _sb, project.Name);
                            // The raw text is built first and encoded once when passed to P.
                            // Encoding it again would turn an ampersand into "&amp;amp;".
                            string text = $"Position : {position.Properties.ItemPosition} - {position.Properties.ItemOutLineText}[ {position.Properties.ItemQU} ]";
                            // The title joins item position, outline text and quantity unit. For
                            // example, position 01.02 with text Kanal and unit m gives "Position :
                            // 01.02 - Kanal[ m ]".
                            _sb.AppendHtml(Utilities.Html.P(WebUtility.HtmlEncode(text), "black", "550", fontsize: "18"));
                            //print each line
                            foreach (var line in position.Lines) {
                                // Every entry in ContentToAdd yields its own table with a fresh
                                // header row. A line with two content entries therefore prints its
                                // type-and-ID caption twice, once above each table.
                                foreach (var linecontent in line.ContentToAdd) {
                                    // A new list is started for each table, and the thead row goes
                                    // in first so the segment rows follow it in order.
                                    var contentPerPage = new List<IHtmlContent>();
                                    contentPerPage.Add(Utilities.Html.Thead(Utilities.Html.Tr("", Utilities.Html.Th("Punkt:", "left"), Utilities.Html.Th("Rechts", "left"), Utilities.Html.Th("Hoch", "left"), Utilities.Html.Th("Höhe", "left"),
                                        Utilities.Html.Th("Radius[m]", "left"), Utilities.Html.Th("Strecke[m]", "right"))));

                                    // The caption is appended to the shared builder at once. The
                                    // table is appended only after all its segment rows are
                                    // collected, so the caption always comes before its table.
                                    _sb.AppendHtml(Utilities.Html.P(WebUtility.HtmlEncode($"{line.Type}:{line.ItemID}"), "black", "550", fontsize: "16"));
                                    // One row per segment, with six cells: point number, X, Y, Z,
                                    // radius and GetLength. Each value passes through HtmlEncode,
                                    // and the last cell is right-aligned under the Strecke[m]
                                    // header.
                                    foreach (var segment in linecontent.SegmentInformation) {
                                        contentPerPage.Add(Utilities.Html.Tr("",
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.PointNumber), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.X), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.Y), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.Z), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.Radius), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.GetLength()), "100", align: "right", fontsize: 12)
                                        ));
                                    }
                                    // An empty SegmentInformation still produces a table, holding
                                    // only the header row.
                                    _sb.AppendHtml(Utilities.Html.P(Utilities.Html.Table(contentPerPage.ToArray())));

                                }
                            }
                            //Print last Line
                            var tmpLineLast = new List<IHtmlContent>();
                            // The summary row has two cells. The first is a label repeating the
                            // item position and unit. The second is GetTotalLineLenth converted
                            // with ToString, which follows the current culture's number format.
                            tmpLineLast.Add(Utilities.Html.Tr("",
                                    Utilities.Html.Td(WebUtility.HtmlEncode($"Gesamtsumme Position:{position.Properties.ItemPosition}[ {position.Properties.ItemQU} ]"), "200", fontsize: 12),
                                    Utilities.Html.Td(WebUtility.HtmlEncode(position.GetTotalLineLenth().ToString()), "100", align: "right", fontsize: 12)
                                  ));
                            // The summary table is emitted once per position, after all of its
                            // lines, and closes that position's page.
                            _sb.AppendHtml(Utilities.Html.P(Utilities.Html.Table("", tmpLineLast.ToArray())));
                            _sb.AppendHtml(Utilities.Html.Hr);
                            _sb.AppendHtml(Utilities.Html.P("page-break-after:always;"));
                            // The counter advances once per printed position, after the rule and
                            // the closing paragraph, so the next section's header shows the next
                            // number.
                            PageCount++;
                        }
                    }
                }
                #endregion Print Line
                #region Print Point
                // Second pass over the same positions, this time for points. The page layout
                // matches the line pass, but the fifth column shows PointDescription at font size
                // 11 and the last column is headed Stück.
                if (project.Positions.Count != 0) {
                    foreach (var position in project.Positions) {
                        // Positions with an empty Points list are skipped and use no page number.
                        if (position.Points.Count != 0) {
                            AddHeaderContent(PageCount, _sb, project.Name);
                            string text = $"Position : {position.Properties.ItemPosition} - {position.Properties.ItemOutLineText}[ {position.Properties.ItemQU} ]";
                            _sb.AppendHtml(Utilities.Html.P(WebUtility.HtmlEncode(text), "black", "550", fontsize: "18"));
                            //print each Point
                            foreach (var point in position.Points) {
                                foreach (var pointContent in point.ContentToAdd) {
                                    var contentPerPage = new List<IHtmlContent>();
                                    contentPerPage.Add(Utilities.Html.Thead(Utilities.Html.Tr("", Utilities.Html.Th("Punkt:", "left"), Utilities.Html.Th("Rechts", "left"), Utilities.Html.Th("Hoch", "left"), Utilities.Html.Th("Höhe", "left"),
                                        Utilities.Html.Th("Beschreibung", "left"), Utilities.Html.Th("Stück", "right"))));
                                    //  Print Each Segment
                                    _sb.AppendHtml(Utilities.Html.P(WebUtility.HtmlEncode($"{point.Type}:{point.ItemID}"), "black", "550", fontsize: "16"));
                                    foreach (var segment in pointContent.SegmentInformation) {
                                        contentPerPage.Add(Utilities.Html.Tr("",
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.PointNumber), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.X), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.Y), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.Z), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.PointDescription), "100", fontsize: 11),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.GetLength()), "100", align: "right", fontsize: 12)
                                        ));
                                    }
                                    _sb.AppendHtml(Utilities.Html.P(Utilities.Html.Table(contentPerPage.ToArray())));
                                }
                            }
                            {
                                //Print Summary Row
                                var tmpPointLast = new List<IHtmlContent>();
                                // The point summary prints the position label beside the total
                                // from GetTotalPoints, with the total right-aligned.
                                tmpPointLast.Add(Utilities.Html.Tr("", Utilities.Html.Td(WebUtility.HtmlEncode($"Gesamtsumme Position:{position.Properties.ItemPosition}[ {position.Properties.ItemQU} ]"), "100", fontsize: 12),
                                      Utilities.Html.Td(WebUtility.HtmlEncode(position.GetTotalPoints().ToString()), "100", align: "right", fontsize: 12)
                                ));
                                _sb.AppendHtml(Utilities.Html.P(Utilities.Html.Table("", tmpPointLast.ToArray())));
                                //End Summary Row
                                _sb.AppendHtml(Utilities.Html.Hr);
                                _sb.AppendHtml(Utilities.Html.P("page-break-after:always;"));
                                PageCount++;
                            }
                        }
                    }
                }
                #endregion Print Point
                #region Print Hatch
                // Third pass, for hatches. It uses the same six columns as the line pass, but the
                // last header reads Strecke[m²] and the summary total comes from
                // GetTotalHatchArea.
                if (project.Positions.Count != 0) {
                    foreach (var position in project.Positions) {
                        if (position.Hatches.Count != 0) {
                            AddHeaderContent(PageCount, _sb, project.Name);
                            string text = $"Position : {position.Properties.ItemPosition} - {position.Properties.ItemOutLineText}[ {position.Properties.ItemQU} ]";
                            _sb.AppendHtml(Utilities.Html.P(WebUtility.HtmlEncode(text), "black", "550", fontsize: "18"));
                            //print each Hatch
                            foreach (var hatch in position.Hatches) {
                                // Like lines and points, each content entry of a hatch gets its
                                // own caption and table.
                                foreach (var hatchContent in hatch.ContentToAdd) {
                                    var contentPerPage = new List<IHtmlContent>();
                                    contentPerPage.Add(Utilities.Html.Thead(Utilities.Html.Tr("", Utilities.Html.Th("Punkt:", "left"), Utilities.Html.Th("Rechts", "left"), Utilities.Html.Th("Hoch", "left"), Utilities.Html.Th("Höhe", "left"),
                                        Utilities.Html.Th("Radius[m]", "left"), Utilities.Html.Th("Strecke[m²]", "right"))));
                                    //  Print Each Segment
                                    _sb.AppendHtml(Utilities.Html.P(WebUtility.HtmlEncode($"{hatch.Type}:{hatch.ItemID}"), "black", "550", fontsize: "16"));
                                    foreach (var segment in hatchContent.SegmentInformation) {
                                        contentPerPage.Add(Utilities.Html.Tr("",
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.PointNumber), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.X), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.Y), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.Z), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.Radius), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.GetLength()), "100", align: "right", fontsize: 12)
                                        ));
                                    }
                                    _sb.AppendHtml(Utilities.Html.P(Utilities.Html.Table(contentPerPage.ToArray())));
                                }
                            }
                            {
                                //Print Summary Row
                                var tmpHatchLast = new List<IHtmlContent>();
                                tmpHatchLast.Add(Utilities.Html.Tr("", Utilities.Html.Td(WebUtility.HtmlEncode($"Gesamtsumme Position:{position.Properties.ItemPosition}[ {position.Properties.ItemQU} ]"), "200", fontsize: 12),
                                    Utilities.Html.Td(WebUtility.HtmlEncode(position.GetTotalHatchArea().ToString()), "100", align: "right", fontsize: 12)
                                ));
                                _sb.AppendHtml(Utilities.Html.P(Utilities.Html.Table("", tmpHatchLast.ToArray())));
                                //End Summary Row
                                _sb.AppendHtml(Utilities.Html.Hr);
                                _sb.AppendHtml(Utilities.Html.P("page-break-after:always;"));
                                PageCount++;
                            }
                        }
                    }
                }
                #endregion Print Hatch
                #region Print Pipe
                // Fourth pass, over gravity pipe networks. Unlike the earlier passes there is no
                // Count check per network. Every network of a position produces two pages, one for
                // its pipes and one for its structures, even when either list is empty.
                if (project.Positions.Count != 0) {
                    foreach (var position in project.Positions) {
                        // Each network uses two page numbers. If PageCount is 5 on entry, the pipe
                        // page is numbered 5, the structure page 6, and the next section starts at
                        // 7.
                        foreach (var pipenetwork in position.Networks) {
                            AddHeaderContent(PageCount, _sb, project.Name);
                            string text = $"Position : {position.Properties.ItemPosition} - {position.Properties.ItemOutLineText}[ {position.Properties.ItemQU} ]";
                            _sb.AppendHtml(Utilities.Html.P(WebUtility.HtmlEncode(text), "black", "550", fontsize: "18"));
                            // The network name is printed under the position title, which tells
                            // apart the pages of different networks within one position.
                            string text2 = $"Netze : {pipenetwork.Name}";
                            _sb.AppendHtml(Utilities.Html.P(WebUtility.HtmlEncode(text2), "black", "550", fontsize: "16"));
                            //print each pipe
                            foreach (var pipe in pipenetwork.Pipes) {
                                foreach (var pipecontent in pipe.ContentToAdd) {
                                    var contentPerPage = new List<IHtmlContent>();
                                    contentPerPage.Add(Utilities.Html.Thead(Utilities.Html.Tr("", Utilities.Html.Th("Punkt:", "left"), Utilities.Html.Th("Rechts", "left"), Utilities.Html.Th("Hoch", "left"), Utilities.Html.Th("Höhe", "left"),
                                        Utilities.Html.Th("Breite[m]", "left"), Utilities.Html.Th("Strecke[m]", "right"))));
                                    //  Print Each Segment
                                    _sb.AppendHtml(Utilities.Html.P(WebUtility.HtmlEncode($"{pipe.Type}:{pipe.ItemID}"), "black", "550", fontsize: "16"));
                                    // Pipes add their Description as a second caption under type
                                    // and ID, which the line, point and hatch passes do not.
                                    _sb.AppendHtml(Utilities.Html.P(WebUtility.HtmlEncode(pipe.Description), "black", "550", fontsize: "16"));
                                    foreach (var segment in pipecontent.SegmentInformation) {
                                        contentPerPage.Add(Utilities.Html.Tr("",
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.PointNumber), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.X), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.Y), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.Z), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.Radius), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.GetLength()), "100", align: "right", fontsize: 12)
                                        ));
                                    }
                                    _sb.AppendHtml(Utilities.Html.P(Utilities.Html.Table(contentPerPage.ToArray())));
                                }
                            }
                            {
                                //Print Summary Row
                                var tmpPipeLast = new List<IHtmlContent>();
                                // The total is GetTotalPipeLength of the whole position rather
                                // than of this network, so every network of the same position
                                // shows the same figure.
                                tmpPipeLast.Add(Utilities.Html.Tr("", Utilities.Html.Td(WebUtility.HtmlEncode($"Gesamtsumme Position:{position.Properties.ItemPosition}[ {position.Properties.ItemQU} ]"), "200", fontsize: 12),
                                          Utilities.Html.Td(WebUtility.HtmlEncode(position.GetTotalPipeLength().ToString()), "100", align: "right", fontsize: 12)
                                ));
                                _sb.AppendHtml(Utilities.Html.P(Utilities.Html.Table("", tmpPipeLast.ToArray())));
                                //End Summary Row
                                _sb.AppendHtml(Utilities.Html.Hr);
                                _sb.AppendHtml(Utilities.Html.P("page-break-after:always;"));
                                PageCount++;
                            }
                            // The structure page repeats the header, position title and network
                            // name. Its header carries the page number already advanced at the end
                            // of the pipe page.
                            AddHeaderContent(PageCount, _sb, project.Name);
                            text = $"Position : {position.Properties.ItemPosition} - {position.Properties.ItemOutLineText}[ {position.Properties.ItemQU} ]";
                            _sb.AppendHtml(Utilities.Html.P(WebUtility.HtmlEncode(text), "black", "550", fontsize: "18"));
                            text2 = $"Netze : {pipenetwork.Name}";
                            _sb.AppendHtml(Utilities.Html.P(WebUtility.HtmlEncode(text2), "black", "550", fontsize: "16"));
                            //print each structure
                            foreach (var structure in pipenetwork.Structures) {
                                foreach (var structcontent in structure.ContentToAdd) {
                                    var contentPerPage = new List<IHtmlContent>();
                                    // The headers here read Innere Höhe[m] and Breite[m], while
                                    // the cells below are filled from each segment's Radius and
                                    // GetLength.
                                    contentPerPage.Add(Utilities.Html.Thead(Utilities.Html.Tr("", Utilities.Html.Th("Punkt:", "left"), Utilities.Html.Th("Rechts", "left"), Utilities.Html.Th("Hoch", "left"), Utilities.Html.Th("Höhe", "left"),
                                        Utilities.Html.Th("Innere Höhe[m]", "left"), Utilities.Html.Th("Breite[m]", "right"))));
                                    //  Print Each Segment
                                    _sb.AppendHtml(Utilities.Html.P(WebUtility.HtmlEncode($"{structure.Type}:{structure.ItemID}"), "black", "550", fontsize: "16"));
                                    _sb.AppendHtml(Utilities.Html.P(WebUtility.HtmlEncode(structure.Description), "black", "550", fontsize: "16"));
                                    foreach (var segment in structcontent.SegmentInformation) {
                                        contentPerPage.Add(Utilities.Html.Tr("",
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.PointNumber), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.X), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.Y), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.Z), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.Radius), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.GetLength()), "100", align: "right", fontsize: 12)
                                        ));
                                    }
                                    _sb.AppendHtml(Utilities.Html.P(Utilities.Html.Table(contentPerPage.ToArray())));
                                }
                            }
                            {
                                //Print Summary Row
                                var tmpPipeLast = new List<IHtmlContent>();
                                // The structure summary uses GetTotalStructureDiameterOrWidth,
                                // which is again taken from the whole position.
                                tmpPipeLast.Add(Utilities.Html.Tr("", Utilities.Html.Td(WebUtility.HtmlEncode($"Gesamtsumme Position:{position.Properties.ItemPosition}[ {position.Properties.ItemQU} ]"), "200", fontsize: 12),
                                          Utilities.Html.Td(WebUtility.HtmlEncode(position.GetTotalStructureDiameterOrWidth().ToString()), "100", align: "right", fontsize: 12)
                                ));
                                _sb.AppendHtml(Utilities.Html.P(Utilities.Html.Table("", tmpPipeLast.ToArray())));
                                //End Summary Row
                                _sb.AppendHtml(Utilities.Html.Hr);
                                _sb.AppendHtml(Utilities.Html.P("page-break-after:always;"));
                                PageCount++;
                            }
                        }
                    }
                }
                #endregion Print Pipe
                #region Print Press
                // Fifth pass, over pressure pipe networks. It is laid out like the gravity pass:
                // pressure pipes on a first page and fittings on a second, two page numbers per
                // network, and no Count check.
                if (project.Positions.Count != 0) {
                    foreach (var position in project.Positions) {
                        foreach (var pipenetwork in position.PressurePipeNetworks) {
                            AddHeaderContent(PageCount, _sb, project.Name);
                            string text = $"Position : {position.Properties.ItemPosition} - {position.Properties.ItemOutLineText}[ {position.Properties.ItemQU} ]";
                            _sb.AppendHtml(Utilities.Html.P(WebUtility.HtmlEncode(text), "black", "550", fontsize: "18"));
                            string text2 = $"Netze : {pipenetwork.Name}";
                            _sb.AppendHtml(Utilities.Html.P(WebUtility.HtmlEncode(text2), "black", "550", fontsize: "16"));
                            //print each pipe
                            foreach (var pipe in pipenetwork.PressurePipes) {
                                foreach (var pipecontent in pipe.ContentToAdd) {
                                    var contentPerPage = new List<IHtmlContent>();
                                    contentPerPage.Add(Utilities.Html.Thead(Utilities.Html.Tr("", Utilities.Html.Th("Punkt:", "left"), Utilities.Html.Th("Rechts", "left"), Utilities.Html.Th("Hoch", "left"), Utilities.Html.Th("Höhe", "left"),
                                        Utilities.Html.Th("Breite[m]", "left"), Utilities.Html.Th("Strecke[m]", "right"))));
                                    //  Print Each Segment
                                    _sb.AppendHtml(Utilities.Html.P(WebUtility.HtmlEncode($"{pipe.Type}:{pipe.ItemID}"), "black", "550", fontsize: "16"));
                                    _sb.AppendHtml(Utilities.Html.P(WebUtility.HtmlEncode(pipe.Description), "black", "550", fontsize: "16"));
                                    foreach (var segment in pipecontent.SegmentInformation) {
                                        contentPerPage.Add(Utilities.Html.Tr("",
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.PointNumber), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.X), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.Y), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.Z), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.Radius), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.GetLength()), "100", align: "right", fontsize: 12)
                                        ));
                                    }
                                    _sb.AppendHtml(Utilities.Html.P(Utilities.Html.Table(contentPerPage.ToArray())));
                                }
                            }
                            {
                                //Print Summary Row
                                var tmpPipeLast = new List<IHtmlContent>();
                                // GetTotalPressurePipeLength is computed per position, so the same
                                // value repeats for each network of that position.
                                tmpPipeLast.Add(Utilities.Html.Tr("", Utilities.Html.Td(WebUtility.HtmlEncode($"Gesamtsumme Position:{position.Properties.ItemPosition}[ {position.Properties.ItemQU} ]"), "200", fontsize: 12),
                                          Utilities.Html.Td(WebUtility.HtmlEncode(position.GetTotalPressurePipeLength().ToString()), "100", align: "right", fontsize: 12)
                                ));
                                _sb.AppendHtml(Utilities.Html.P(Utilities.Html.Table("", tmpPipeLast.ToArray())));
                                //End Summary Row
                                _sb.AppendHtml(Utilities.Html.Hr);
                                _sb.AppendHtml(Utilities.Html.P("page-break-after:always;"));
                                PageCount++;
                            }
                            // The fittings page for the same network opens with a fresh header
                            // carrying the incremented page number.
                            AddHeaderContent(PageCount, _sb, project.Name);
                            text = $"Position : {position.Properties.ItemPosition} - {position.Properties.ItemOutLineText}[ {position.Properties.ItemQU} ]";
                            _sb.AppendHtml(Utilities.Html.P(WebUtility.HtmlEncode(text), "black", "550", fontsize: "18"));
                            text2 = $"Netze : {pipenetwork.Name}";
                            _sb.AppendHtml(Utilities.Html.P(WebUtility.HtmlEncode(text2), "black", "550", fontsize: "16"));
                            //print each fitting
                            foreach (var fittting in pipenetwork.Fittings) {
                                foreach (var fitttingcontent in fittting.ContentToAdd) {
                                    var contentPerPage = new List<IHtmlContent>();
                                    // Fittings have only four columns (point number and the three
                                    // coordinates), and Höhe is the last column, aligned right.
                                    contentPerPage.Add(Utilities.Html.Thead(Utilities.Html.Tr("", Utilities.Html.Th("Punkt:", "left"), Utilities.Html.Th("Rechts", "left"), Utilities.Html.Th("Hoch", "left"), Utilities.Html.Th("Höhe", "right"))));
                                    //  Print Each Segment
                                    _sb.AppendHtml(Utilities.Html.P(WebUtility.HtmlEncode($"{fittting.Type}:{fittting.ItemID}"), "black", "550", fontsize: "16"));
                                    _sb.AppendHtml(Utilities.Html.P(WebUtility.HtmlEncode(fittting.Description), "black", "550", fontsize: "16"));
                                    // Each fitting segment row fills exactly these four cells,
                                    // with Z right-aligned to sit under its header.
                                    foreach (var segment in fitttingcontent.SegmentInformation) {
                                        contentPerPage.Add(Utilities.Html.Tr("",
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.PointNumber), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.X), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.Y), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.Z), "100", align: "right", fontsize: 12)
                                        ));
                                    }
                                    _sb.AppendHtml(Utilities.Html.P(Utilities.Html.Table(contentPerPage.ToArray())));
                                }
                            }
                            // The fittings page ends without a summary row. It closes with only
                            // the rule, the closing paragraph and the counter step.
                            _sb.AppendHtml(Utilities.Html.Hr);
                            _sb.AppendHtml(Utilities.Html.P("page-break-after:always;"));
                            PageCount++;
                        }
                    }
                }
                #endregion Print Press
                #region Print Solid
                // Sixth pass, for solids. Like the point pass it shows PointDescription in the
                // fifth column, headed Beschreibung, and the last column is headed Volumen.
                if (project.Positions.Count != 0) {
                    foreach (var position in project.Positions) {
                        // As with lines, points and hatches, positions without solids produce no
                        // page and leave PageCount unchanged.
                        if (position.Solids.Count != 0) {
                            AddHeaderContent(PageCount, _sb, project.Name);
                            string text = $"Position : {position.Properties.ItemPosition} - {position.Properties.ItemOutLineText}[ {position.Properties.ItemQU} ]";
                            _sb.AppendHtml(Utilities.Html.P(WebUtility.HtmlEncode(text), "black", "550", fontsize: "18"));
                            //print each solid
                            foreach (var solid in position.Solids) {
                                foreach (var solidContent in solid.ContentToAdd) {
                                    var contentPerPage = new List<IHtmlContent>();
                                    contentPerPage.Add(Utilities.Html.Thead(Utilities.Html.Tr("", Utilities.Html.Th("Punkt:", "left"), Utilities.Html.Th("Rechts", "left"), Utilities.Html.Th("Hoch", "left"), Utilities.Html.Th("Höhe", "left"),
                                        Utilities.Html.Th("Beschreibung", "left"), Utilities.Html.Th("Volumen", "right"))));
                                    //  Print Each Segment
                                    _sb.AppendHtml(Utilities.Html.P(WebUtility.HtmlEncode($"{solid.Type}:{solid.ItemID}"), "black", "550", fontsize: "16"));
                                    foreach (var segment in solidContent.SegmentInformation) {
                                        contentPerPage.Add(Utilities.Html.Tr("",
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.PointNumber), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.X), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.Y), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.Z), "100", fontsize: 12),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.PointDescription), "100", fontsize: 11),
                                            Utilities.Html.Td(WebUtility.HtmlEncode(segment.GetLength()), "100", align: "right", fontsize: 12)
                                        ));
                                    }
                                    _sb.AppendHtml(Utilities.Html.P(Utilities.Html.Table(contentPerPage.ToArray())));

                                }
                            }
                            {
                                //Print Summary Row
                                var tmpSolidsLast = new List<IHtmlContent>();
                                // The solid summary prints the position's GetTotalVolume next to
                                // the position label.
                                tmpSolidsLast.Add(Utilities.Html.Tr("", Utilities.Html.Td(WebUtility.HtmlEncode($"Gesamtsumme Position:{position.Properties.ItemPosition}[ {position.Properties.ItemQU} ]"), "100", fontsize: 12),
                                          Utilities.Html.Td(WebUtility.HtmlEncode(position.GetTotalVolume().ToString()), "100", align: "right", fontsize: 12)
                                ));
                                _sb.AppendHtml(Utilities.Html.P(Utilities.Html.Table("", tmpSolidsLast.ToArray())));
                                //End Summary Row
                                _sb.AppendHtml(Utilities.Html.Hr);
                                _sb.AppendHtml(Utilities.Html.P("page-break-after:always;"));
                                PageCount++;
                            }
                        }
                    }
                }
                #endregion Print Solid
            }
            // All sections are wrapped in one Div, which CreateReport appends to the body. With no
            // projects, or none with printable content, the Div is empty.
            return (Utilities.Html.Div(_sb));
        }
        /// <summary>
        /// Adds one raw style block to the given head element: tables span the full width with
        /// collapsed borders, and an align-right class is defined. The string is appended with
        /// AppendHtml, so it is written without encoding.
        /// </summary>
        public void Header(TagBuilder Head) {
            Head.InnerHtml.AppendHtml(@"<style>
                table {
                    width: 100%;
                    border-collapse: collapse;
                }
                .align-right {
                    text-align: right;
                }
            </style>");
        }

        //Add Page Header
        public void AddHeaderContent(int pagecount, HtmlContentBuilder Content, string ProjectName) {
            //Table HeaderInformation
            var _headertable = new List<IHtmlContent>();
            // Builds the header that opens every section: a small bordered table of drawing name,
            // GAEB project name and date, nested in a grey two-row table with the title and page
            // number, followed by a rule. The drawing name comes from the report path, not from
            // the projects. GetFileNameWithoutExtension turns C:\out\Bericht.v2.html into
            // Bericht.v2, and ChangeExtension then replaces .v2, giving Bericht.dwg.
            _headertable.Add(Utilities.Html.Tr(color: "", Utilities.Html.Tdb(WebUtility.HtmlEncode("Civil Projekt:"), "120", border: "solid"), Utilities.Html.Tdb(WebUtility.HtmlEncode(Path.ChangeExtension(Path.GetFileNameWithoutExtension(FILEINFO.FullName), ".dwg")), "0", border: "solid")));
            _headertable.Add(Utilities.Html.Tr(color: "", Utilities.Html.Tdb(WebUtility.HtmlEncode("GAEB Projekt:"), "120", border: "solid"), Utilities.Html.Tdb(WebUtility.HtmlEncode(ProjectName), "0", border: "solid")));
            // DateTime.Now is read on every call. The custom format writes day, month and
            // four-digit year separated by literal dots, whatever the current culture.
            _headertable.Add(Utilities.Html.Tr(color: "", Utilities.Html.Tdb(WebUtility.HtmlEncode("Datum:"), "120", border: "solid"), Utilities.Html.Tdb(WebUtility.HtmlEncode(DateTime.Now.ToString("dd.MM.yyyy")), "0", border: "solid")));
            // The inner property table is not appended on its own. It is placed inside the first
            // cell of the second header row below.
            var HeaderProjectProperties = Utilities.Html.TableWithStyle("", _headertable.ToArray());
            var _reportHeader = new List<IHtmlContent>();
            // The first row shows the fixed report title on the left and the page number centred,
            // both on the #D3D3D3 grey passed as the row color.
            _reportHeader.Add(Utilities.Html.Tr("#D3D3D3", Utilities.Html.Th("Mengen aus digitalem Aufmaß", "left", fontsize: 20),
                            Utilities.Html.Th("Nummer: " + pagecount, "center", fontsize: 14)));
            // The second row puts the nested property table in one header cell, next to an empty
            // cell.
            _reportHeader.Add(Utilities.Html.Tr("#D3D3D3", Utilities.Html.Th(HeaderProjectProperties, "left", cols: 3),
                        Utilities.Html.Th("", "left", fontsize: 14, cols: 3)));

            // Content is the shared builder from toReport, so the header lands at the current end
            // of the report, before the caller appends the section title.
            Content.AppendHtml(Utilities.Html.P(Utilities.Html.Table(_reportHeader.ToArray())));
            Content.AppendHtml(Utilities.Html.Hr);

        }

    }
}
