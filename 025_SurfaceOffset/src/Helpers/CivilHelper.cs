/*
 * Holds the user prompts and Civil 3D lookups used by the offset command. Surface selection is
 * limited by a filter that only admits AECC_TIN_SURFACE entities. The offset prompt reads its
 * default from the user-scoped OffsetValue setting and writes it back there. The style and
 * surface-property lookups each run inside TransactionHelper.Wrap and swallow any exception. So a
 * failure gives a partial or empty list, a null ObjectId or a partly filled SurfaceProperties
 * instead of an error.
 */
using System;
using System.Collections.Generic;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using SurfaceOffset.Properties;
using acApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SurfaceOffset.Helpers {
    public class CivilHelper {

        /// <summary>
        /// Each loop pass overwrites surfaceID, so if several surfaces are picked only the last one
        /// in the set is returned. On a cancelled or failed prompt the default ObjectId is
        /// returned, which is null and is what the caller checks for.
        /// </summary>
        public static ObjectId GetSurfaceBySelection()
        {
            Document doc = acApp.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            PromptSelectionResult sResult = doc.Editor.GetSelection(GetSelectionFilter());
            ObjectId surfaceID = new ObjectId();
            if (sResult.Status == PromptStatus.OK)
            {
                SelectionSet sSet = sResult.Value;
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                foreach (SelectedObject sO in sSet)
                {
                    if (sO != null)
                    {
                        try
                        {
                            surfaceID = sO.ObjectId;
                        }
                        catch
                        {
                        }
                    }
                }
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
            }
            return surfaceID;
        }


        private static SelectionFilter GetSelectionFilter() {
            // The <OR and OR> operators wrap a single entity-type test, so more type names could
            // be placed between them to accept other entities.
            TypedValue[] filterList = new TypedValue[3] {
                new TypedValue((int)DxfCode.Operator, "<OR"),
                new TypedValue((int)DxfCode.Start, "AECC_TIN_SURFACE"),
                new TypedValue((int)DxfCode.Operator, "OR>")
            };
            SelectionFilter filter = new SelectionFilter(filterList);
            return filter;
        }


        /// <summary>
        /// The shown default is the saved setting, which is 2 until a value has been accepted and
        /// saved. Typed zero or negative values are refused by the prompt itself. Any status other
        /// than OK leaves offset as NaN.
        /// </summary>
        public static double GetOffsetValueFromUser() {
            double offset = double.NaN;
            Document doc = acApp.DocumentManager.MdiActiveDocument;
            PromptDoubleOptions pdo = new PromptDoubleOptions("\nEnter the offset value");
            pdo.DefaultValue = Settings.Default.OffsetValue;
            pdo.AllowZero = false;
            pdo.AllowNegative = false;
            pdo.AllowNone = true;

            // Only an accepted prompt updates the saved default; otherwise NaN is returned.
            PromptDoubleResult pdr = doc.Editor.GetDouble(pdo);
            if (pdr.Status == PromptStatus.OK) {
                offset = pdr.Value;
                Settings.Default.OffsetValue = offset;
                Settings.Default.Save();
            }
            return offset;
        }


        /// <summary>
        /// The method name becomes a prefix, so ShowMessage("Run", "done") prints "Run: done" on a
        /// new line.
        /// </summary>
        public static void ShowMessage(string MethodName, string Message) {
            Document doc = acApp.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            string cmd = MethodName + ": " + Message;
            // The text is printed to the command line.
            doc.Editor.WriteMessage("\n" + cmd);
        }


        /// <summary>
        /// The try encloses the whole loop, so a style that fails to open, or is not a StyleBase,
        /// ends the loop. The names gathered up to that point are still sorted and returned.
        /// </summary>
        public static List<string> GetSlopeStyleNames(CivilDocument doc) {
            List<string> Names = new List<string>();
            TransactionHelper.Wrap((ta) => {
                try {
                    foreach (ObjectId oid in doc.Styles.LabelStyles.SurfaceLabelStyles.SlopeLabelStyles) {
                        Autodesk.Civil.DatabaseServices.Styles.StyleBase style = ta.GetObject(oid, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Styles.StyleBase;
                        Names.Add(style.Name);
                    }
                } catch {
                }
            }, false, false, false);

            Names.Sort();

            return Names;
        }


        /// <summary>
        /// Uses the active Civil document instead of a parameter. It returns the first slope label
        /// style whose name matches exactly, with case counted. With no match or an error, the null
        /// default id is returned.
        /// </summary>
        public static ObjectId GetSlopeStyleID(string Name) {
            ObjectId oid = new ObjectId();
            CivilDocument doc = CivilApplication.ActiveDocument;
            TransactionHelper.Wrap((ta) => {
                try {
                    foreach (ObjectId id in doc.Styles.LabelStyles.SurfaceLabelStyles.SlopeLabelStyles) {
                        Autodesk.Civil.DatabaseServices.Styles.StyleBase style = ta.GetObject(id, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Styles.StyleBase;
                        if (style.Name == Name) {
                            oid = id;
                            break;
                        }
                    }
                } catch {
                }
            }, false, false, false);

            return oid;
        }


        /// <summary>
        /// Follows the same pattern as GetSlopeStyleNames, over spot elevation label styles. An
        /// error stops collection early and keeps what was read.
        /// </summary>
        public static List<string> GetElevationStyleNames(CivilDocument doc) {
            List<string> Names = new List<string>();
            TransactionHelper.Wrap((ta) => {
                try {
                    foreach (ObjectId oid in doc.Styles.LabelStyles.SurfaceLabelStyles.SpotElevationLabelStyles) {
                        Autodesk.Civil.DatabaseServices.Styles.StyleBase style = ta.GetObject(oid, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Styles.StyleBase;
                        Names.Add(style.Name);
                    }
                } catch {
                }
            }, false, false, false);

            Names.Sort();

            return Names;
        }


        /// <summary>
        /// Same lookup as GetSlopeStyleID over spot elevation label styles: the first exact name
        /// match wins, otherwise the null default id is returned.
        /// </summary>
        public static ObjectId GetElevationStyleID(string Name) {
            ObjectId oid = new ObjectId();
            CivilDocument doc = CivilApplication.ActiveDocument;
            TransactionHelper.Wrap((ta) => {
                try {
                    foreach (ObjectId id in doc.Styles.LabelStyles.SurfaceLabelStyles.SpotElevationLabelStyles) {
                        Autodesk.Civil.DatabaseServices.Styles.StyleBase style = ta.GetObject(id, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Styles.StyleBase;
                        if (style.Name == Name) {
                            oid = id;
                            break;
                        }
                    }
                } catch {
                }
            }, false, false, false);

            return oid;
        }


        /// <summary>
        /// If the id does not refer to a TinSurface, the cast yields null and the first property
        /// call throws. The catch then returns sp with its default values.
        /// </summary>
        public static SurfaceProperties GetSurfaceProperties(ObjectId SurfaceID) {
            SurfaceProperties sp = new SurfaceProperties();
            TransactionHelper.Wrap((ta) => {
                try {
                    TinSurface surface = ta.GetObject(SurfaceID, OpenMode.ForRead) as TinSurface;
                    GeneralSurfaceProperties gsp = surface.GetGeneralProperties();
                    TerrainSurfaceProperties tsp = surface.GetTerrainProperties();
                    sp.MaxElevation = gsp.MaximumElevation;
                    sp.MinElevation = gsp.MinimumElevation;
                    // Grades are scaled by 100, so a value of 0.05 is stored as 5, a percentage.
                    sp.MaxGrade = tsp.MaximumGradeOrSlope * 100;
                    sp.MinGrade = tsp.MinimumGradeOrSlope * 100;
                } catch {
                }
            }, false, false, false);

            return sp;
        }
    }
}
