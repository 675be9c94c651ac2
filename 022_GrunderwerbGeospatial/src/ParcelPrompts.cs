/*
 * Asks on the command line for the inputs that the land-acquisition commands share, then reads the
 * parcels from them. Ask steps through the parcel layer, the part layer, the feature selection,
 * the alignment and the arc interval in that order. It returns null at the first cancel or failed
 * match, so callers only test for null. GetAllParcels relies on the values Ask filled in. AskName
 * and BesideDrawing are also used on their own by other commands.
 */
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Gis.Map.Platform;
using AutoCAD.Extensions.DatabaseServices;
using Grunderwerb.Geospatial.Data;
using Parcel = Grunderwerb.Geospatial.Data.Parcel;
using OSGeo.MapGuide;

namespace Grunderwerb.Geospatial;
/// <summary>
/// The inputs that the land-acquisition starts share, asked on the command line: the parcel and part
/// layers by name, the features to read (they become the Map selection), the alignment by name and the
/// arc interval; then the parcels read from them.
/// </summary>
public class ParcelPrompts
{
    public MgLayerBase ParcelLayer { get; private set; }
    public MgLayerBase PartLayer { get; private set; }
    public ObjectId<Alignment> AlignmentId { get; private set; }
    public double ArcInterval { get; private set; }
    public bool IsSaGis { get; private set; }

    /// <summary>Null when a prompt was cancelled or a name matches nothing.</summary>
    public static ParcelPrompts Ask(Editor ed)
    {
        var layers = Layers.GetAllMapLayers().ToList();
        var input = new ParcelPrompts();
        // The parcel layer default is the first Map layer for which IsALKIS gives a value; the
        // part layer default is the first for which it gives null.
        input.ParcelLayer = Layers.GetLayerByName(AskName(ed, "Parcel layer", layers.FirstOrDefault(l => Layers.IsALKIS(l) != null)?.Name));
        if (input.ParcelLayer == null) return Fail(ed, "No Map layer of that name.");
        input.PartLayer = Layers.GetLayerByName(AskName(ed, "Part layer", layers.FirstOrDefault(l => Layers.IsALKIS(l) == null)?.Name));
        if (input.PartLayer == null) return Fail(ed, "No Map layer of that name.");

        var selection = ed.GetSelection(new PromptSelectionOptions { MessageForAdding = "Select the features to read" });
        if (selection.Status != PromptStatus.OK) return null;
        ed.SetImpliedSelection(selection.Value.GetObjectIds());

        var db = HostApplicationServices.WorkingDatabase;
        List<(ObjectId<Alignment> Id, string Name)> alignments;
        // The names are read in a short transaction of their own and kept in tuples, so the later
        // look-up by name needs no open objects.
        using (var ta = db.TransactionManager.StartTransaction())
        {
            alignments = db.GetAllObjectIdsOfType<Alignment>().Select(a => (a, a.GetObject(OpenMode.ForRead).Name)).ToList();
            ta.Commit();
        }
        var alignmentName = AskName(ed, "Alignment", alignments.Select(a => a.Name).FirstOrDefault());
        if (alignmentName == null) return null;
        // When two alignments share a name, the first one wins. With no match, FirstOrDefault
        // gives a default tuple, which the IsNull test then reports.
        input.AlignmentId = alignments.FirstOrDefault(a => a.Name == alignmentName).Id;
        if (input.AlignmentId.IsNull) return Fail(ed, "No alignment named " + alignmentName + ".");

        // The prompt itself refuses zero and negative values, so ArcInterval is always positive.
        var arc = ed.GetDouble(new PromptDoubleOptions("\nArc interval") { DefaultValue = 1, AllowZero = false, AllowNegative = false });
        if (arc.Status != PromptStatus.OK) return null;
        input.ArcInterval = arc.Value;
        // IsSaGis is true only when IsALKIS gives false; a null result and true both leave it
        // false.
        input.IsSaGis = Layers.IsALKIS((AcMapLayer)input.ParcelLayer) == false;
        return input;
    }

    /// <summary>
    /// Each call reads the parcels anew from the stored layers, alignment and interval, so it is
    /// only meaningful on an instance that Ask returned.
    /// </summary>
    public List<Parcel> GetAllParcels() => ParcelLayer.GetAllParcels(PartLayer, AlignmentId, ArcInterval, IsSaGis).ToList();

    /// <summary>The drawing's path without its extension, followed by the suffix.</summary>
    public static string BesideDrawing(Database db, string suffix) =>
        Path.Combine(Path.GetDirectoryName(db.Filename), Path.GetFileNameWithoutExtension(db.Filename) + suffix);

    private static ParcelPrompts Fail(Editor ed, string message)
    {
        ed.WriteMessage("\n" + message + "\n");
        return null;
    }

    public static string AskName(Editor ed, string what, string defaultName)
    {
        // The default is shown in angle brackets only when it is not empty, but it is returned on
        // Enter whenever it is not null. Example: a default of "" shows no brackets, and Enter
        // gives "".
        var options = new PromptStringOptions("\n" + what + " name" + (!string.IsNullOrEmpty(defaultName) ? " <" + defaultName + ">" : "")) { AllowSpaces = true, DefaultValue = defaultName ?? "", UseDefaultValue = defaultName != null };
        var result = ed.GetString(options);
        // A cancelled prompt gives null, which Ask treats as a stop.
        return result.Status == PromptStatus.OK ? result.StringResult : null;
    }
}
