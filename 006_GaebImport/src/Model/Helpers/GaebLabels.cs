/*
 * Keeps Civil 3D note labels that show GAEB positions for drawing objects. ImportLabelFromDwg
 * copies the label style named LabelName from a template drawing into the working drawing when it
 * is missing. The public CreateLabel finds an object's existing label through IsLabelExist, merges
 * the positions already stored on the object with the new one, then updates, creates or erases the
 * label. UpdateLabel writes three text overrides, and the second one, the object's handle, is what
 * IsLabelExist matches later. DeleteLabels and CreateLabelsForAllEntities apply removal and
 * refresh to the whole drawing.
 */
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices.Styles;
using GaebImport.Model.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil;
using ApplicationServices = Autodesk.AutoCAD.ApplicationServices;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;

namespace GaebImport.Model.Helpers;

public static class GaebLabels
{
    #region Fields

    /// <summary>
    /// Exact style name used to find the template style, to pick the style for new labels and to
    /// decide which labels DeleteLabels erases.
    /// </summary>
    public static string LabelName = "DE_Label_Gaeb [2021]";

    #endregion Fields

    #region Methods

    /// <summary>
    /// this function load the label style document to the current drawing
    /// </summary>
    public static void ImportLabelFromDwg()
    {
        Database db = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
        DocumentCollection acDocMgr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager;
        CivilDocument doc = CivilDocument.GetCivilDocument(db);
        // Returns early once the style exists, so repeated calls do not import it again.
        if (doc.Styles.LabelStyles.GeneralNoteLabelStyles.Contains(LabelName)) return;


        // The template must sit in a Resources folder under the parent of the assembly's folder;
        // Single() throws when the folder or file is missing or occurs more than once.
        DirectoryInfo location = new FileInfo(typeof(GaebLabels).Assembly.Location).Directory.Parent;
        FileInfo LabelTemplateFile = location.GetDirectories("Resources").Single().GetFiles("Label_Definition.dwg").Single();

        Document doc2 = ApplicationServices.Core.Application.DocumentManager.CurrentDocument;
        db.Wrap(_ =>
        {
            using (doc2.LockDocument())
            {
                // A side database built without default objects and without a document, read only
                // to copy styles from.
                Database TemplateDwgFile = new Database(false, true);
                TemplateDwgFile.ReadDwgFile(LabelTemplateFile.FullName, FileOpenMode.OpenForReadAndReadShare, true, "");
                using (Transaction ta = TemplateDwgFile.TransactionManager.StartTransaction())
                {
                    ObjectIdCollection list = new ObjectIdCollection();
                    foreach (ObjectId item in CivilDocument.GetCivilDocument(TemplateDwgFile).Styles.LabelStyles.GeneralNoteLabelStyles)
                    {
                        LabelStyle cur = (LabelStyle)ta.GetObject(item, OpenMode.ForRead);
                        if (cur.Name == LabelName)
                        {
                            list.Add(item);
                            // Override settles any name clash in favour of the template style.
                            cur.ExportTo(db, StyleConflictResolverType.Override);
                        }
                    }

                    ta.Commit();
                }
                // The template database is disposed after its transaction ends, and the document
                // that was current is made active again.
                TemplateDwgFile.Dispose();
                acDocMgr.MdiActiveDocument = doc2;
            }
        }, false, false);
    }

    /// <summary>
    /// This Function create Labels for selected Entities or attach an new position to Entity that have already an label object
    /// </summary>
    /// <param name="Object"></param>
    /// <param name="Position"></param>
    public static void CreateLabel(Transaction ta, DBObject Object, string Position)
    {
        var objInfo = ObjectInformation.GetObjectInformation(Object);
        // Objects whose location is the origin get no label and keep any label they have.
        Point3d location = objInfo.GetLocation();
        // there is no dependancy for below objects
        // also shouldn't be labeled.
        if (location == Point3d.Origin)
            return;

        // An existing label is the one whose second text component equals this object's handle
        // value.
        Tuple<bool, NoteLabel> isLabelExist = IsLabelExist(ta, Object.ObjectId.Handle);

        var positions = GaebExtendedDataProperties.IsAnyGaebPropertyAlreadyAttachToObject(ta, Object.ObjectId);
        // Label and position: update; no label but a position: create; label but no position:
        // erase; neither: nothing happens.
        var position = GetPositionString(positions, Position);

        // Update The Label
        if (isLabelExist.Item1 && !string.IsNullOrEmpty(position))
            UpdateLabel(ta, isLabelExist.Item2.ObjectId, Object, position);

        // Create Label
        else if (!isLabelExist.Item1 && !string.IsNullOrEmpty(position))
            CreateLabel(ta, location, position, Object);

        // Erase Label
        else if (isLabelExist.Item1 && string.IsNullOrEmpty(position))
            isLabelExist.Item2.Erase();
    }

    /// <summary>
    /// this function creates new label object and the update it 
    /// </summary>
    /// <param name="ta"></param>
    /// <param name="Location"></param>
    /// <param name="Position"></param>
    /// <param name="Object"></param>
    /// <returns></returns>
    private static ObjectId CreateLabel(Transaction ta, Point3d Location, string Position, DBObject Object)
    {
        // Stays the null id when creation fails, because every exception below is swallowed.
        var LabelId = new ObjectId();
        try
        {
            CivilDocument civilDocument = CivilDocument.GetCivilDocument(ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database);

            ObjectId style = new ObjectId();
            // Picks the first general note label style named LabelName.
            foreach (ObjectId item in civilDocument.Styles.LabelStyles.GeneralNoteLabelStyles)
            {
                var Style = (LabelStyle)ta.GetObject(item, OpenMode.ForRead);
                if (Style.Name == LabelName)
                {
                    style = item;
                    break;
                }
            }

            LabelId = NoteLabel.Create(Location, style, ObjectId.Null);
            // The new label receives its text at once, so IsLabelExist can find it by handle.
            UpdateLabel(ta, LabelId, Object, Position);
        }

        catch
        {
            // ignored
        }

        return LabelId;
    }

    /// <summary>
    /// this function updates the label object with the new position string
    /// </summary>
    /// <param name="ta"></param>
    /// <param name="LabelId"></param>
    /// <param name="Object"></param>
    /// <param name="Position"></param>
    private static void UpdateLabel(Transaction ta, ObjectId LabelId, DBObject Object, string Position)
    {
        NoteLabel label = (NoteLabel)ta.GetObject(LabelId, OpenMode.ForWrite);
        ObjectIdCollection textComponentIds = label.GetTextComponentIds();

        // Decimal handle value, the same form IsLabelExist compares against.
        string handleID = Object.ObjectId.Handle.Value.ToString();
        string gaebType = ObjectInformation.GetObjectInformation(Object).GetGaebType();
        string measurements = ObjectInformation.GetObjectInformation(Object).GetMeasurements();
        string objectType = Object.GetType().Name;
        string name = ObjectInformation.GetObjectInformation(Object).GetName();
        string positionText = "";
        // "\P" is an MText paragraph break, e.g. type Linie, handle 1234, measurement "12.346 m"
        // and position "01.02" give "Linie: 1234\P12.346 m\P01.02"; a non-empty layer name adds a
        // line after the handle.
        if (string.IsNullOrEmpty(name))
            positionText = @"Type: HandleID\PMeasurement\PPositio1"
                .Replace("Type", gaebType)
                .Replace("HandleID", handleID)
                .Replace("Positio1", Position)
                .Replace("Measurement", measurements);
        else
            positionText = @"Type: HandleID\PName\PMeasurement\PPositio1"
                .Replace("Type", gaebType)
                .Replace("Name", name)
                .Replace("HandleID", handleID)
                .Replace("Positio1", Position)
                .Replace("Measurement", measurements);

        // The style must supply at least three text components: the visible text, the handle used
        // for lookup, and the entity's .NET type name.
        label.SetTextComponentOverride(textComponentIds[0], positionText);
        label.SetTextComponentOverride(textComponentIds[1], handleID);
        label.SetTextComponentOverride(textComponentIds[2], objectType);
    }

    /// <summary>
    /// this function checks if the label with attached handle exists
    /// </summary>
    /// <param name="ta"></param>
    /// <param name="handle"></param>
    /// <returns></returns>
    public static Tuple<bool, NoteLabel> IsLabelExist(Transaction ta, Autodesk.AutoCAD.DatabaseServices.Handle handle)
    {
        // Scans every note label in the active drawing, opening each for write, and stops at the
        // first handle match.
        foreach (var item in Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.GetAllObjectIdsOfType<NoteLabel>
                     ())
        {
            var LabelId = (ObjectId)item;
            var label = (NoteLabel)ta.GetObject(LabelId, OpenMode.ForWrite);
            var textcomponetIds = label.GetTextComponentIds();
            // Labels with fewer than two text components cannot hold a handle and are skipped.
            if (textcomponetIds.Count > 1)
                if (label.GetTextComponentOverride(textcomponetIds[1]) == handle.Value.ToString())
                    return new Tuple<bool, NoteLabel>(true, label);
        }

        return new Tuple<bool, NoteLabel>(false, null);
    }

    /// <summary>
    /// This function combined the already exist position lable 
    /// </summary>
    /// <param name="AlreadyExistedPositions"></param>
    /// <param name="NewPosition"></param>
    /// <returns></returns>
    private static string GetPositionString(List<string> AlreadyExistedPositions, string NewPosition)
    {
        // With no stored positions the new one is used as given, so an empty new position yields
        // an empty result.
        if (AlreadyExistedPositions.Count == 0)
            return NewPosition;
        var position = "";
        foreach (string item in AlreadyExistedPositions)
            position += item + @"\P";
        // Only an exact match with a stored position counts as already present.
        if (AlreadyExistedPositions.Contains(NewPosition) == false)
            position += NewPosition;
        // An empty new position drops the trailing break, e.g. stored "01.01" and "01.02" with ""
        // give "01.01\P01.02"; with "01.03" instead the result is "01.01\P01.02\P01.03".
        if (NewPosition == "")
            position = position.Remove(position.Length - 2);
        return position;
    }

    /// <summary>
    /// THis function deletes all the labels from the drawing
    /// </summary>
    public static void DeleteLabels()
    {
        Database db =
            Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;

        // Only labels using LabelName's style are erased; a label that fails to open or erase is
        // skipped.
        db.Wrap(ta =>
        {
            foreach (var item in db.GetAllObjectIdsOfType<NoteLabel>())
            {
                var LabelId = (ObjectId)item;
                try
                {
                    var label = (NoteLabel)ta.GetObject(LabelId, OpenMode.ForWrite);
                    if (label.StyleName == LabelName)
                        label.Erase();
                }
                catch { }
            }
        }, false, false);
    }


    /// <summary>
    /// This function crate label to all entites with or with out Reference, 
    /// and it is used after labesls style change the type and unit
    /// </summary>
    public static void CreateLabelsForAllEntities()
    {
        Database db = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
        List<ObjectId> IDS = [];
        // Only the objects CivilHelper reports as supported are relabelled.
        IDS = CivilHelper.GetSupportedCivilObjects();

        db.Wrap(ta =>
        {
            foreach (var LabelId in IDS)
            {
                try
                {
                    DBObject obj = ta.GetObject(LabelId, OpenMode.ForRead);
                    // An empty new position makes the label text come only from stored positions,
                    // so objects without any lose their label; failures on one object are skipped.
                    CreateLabel(ta,obj, "");
                }
                catch
                {
                }
            }
        }, false, false);
    }

    #endregion Methods
}
