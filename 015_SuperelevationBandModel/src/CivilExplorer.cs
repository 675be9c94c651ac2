/*
 * Looks up Civil 3D alignments, profiles and sample line data from the drawing database. The first
 * three methods read through a transaction the caller owns, so the objects they return belong to
 * that transaction and should be used before it ends. The sample line methods open their own
 * transactions through TransactionHelper.Wrap and copy out only plain values: stations as doubles
 * and group names as strings. Those values stay usable after the transaction closes. A null
 * alignment or profile id gives an empty string, a null object or an empty list, and nothing is
 * opened.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

namespace SuperelevationBand.Model;

///<summary>
/// Reads from the drawing environment
///</summary>
public class CivilExplorer
{
    /// <summary>
    /// For a null id this returns an empty string; otherwise it opens the alignment read-only in
    /// the caller's transaction and reads its name.
    /// </summary>
    public static string GetAlignmentName(Transaction ta, ObjectId<Alignment> alignment)
    {
        string AlingmentName = ("");
        if (!alignment.IsNull)
        {
            //founded user alignment
            Autodesk.Civil.DatabaseServices.Alignment userAlignment = ta.GetObject(alignment, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Alignment;
            AlingmentName = userAlignment.Name;
        }
        return AlingmentName;
    }
    /// <summary>
    /// A null id returns null, so callers must check the result; a found alignment is opened
    /// read-only and is tied to the transaction ta.
    /// </summary>
    public static Autodesk.Civil.DatabaseServices.Alignment GetAlignment(Transaction ta, ObjectId<Alignment> alignment)
    {
        Autodesk.Civil.DatabaseServices.Alignment userAlignment = null;
        if (!alignment.IsNull)
        {
            //founded user alignment
            userAlignment = ta.GetObject(alignment, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Alignment;
        }
        return userAlignment;
    }
    public static Autodesk.Civil.DatabaseServices.Profile GetProfile(Transaction ta, ObjectId<Profile> profile)
    {
        Autodesk.Civil.DatabaseServices.Profile userProfile = null;
        if (!profile.IsNull)
        {
            //founded user profile
            userProfile = ta.GetObject(profile, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Profile;
        }
        return userProfile;
    }
    /// <summary>
    /// Stations come back in the same order as the given ids, and nothing here sorts them.
    /// </summary>
    public static List<Double> GetSortedStationsFromSampleLine(List<ObjectId> SampleLinesIds)
    {
        List<Double> SortedSampleLines = new List<double>();
        TransactionHelper.Wrap((ta) =>
        {
            foreach (var item in SampleLinesIds)
            {
                Autodesk.Civil.DatabaseServices.SampleLine sampleLine = ta.GetObject(item, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.SampleLine;
                SortedSampleLines.Add(sampleLine.Station);
            }
        });
        return SortedSampleLines;
    }
    /// <summary>
    /// Collects the stations of the first sample line group on the alignment whose name equals
    /// SelectedGroup exactly, case included, and sorts them ascending; for example, stations 40, 10
    /// and 25 give [10, 25, 40]. If no group matches or the alignment id is null, the list is
    /// empty.
    /// </summary>
    public static List<Double> GetSortedSampleLinesStations(ObjectId<Alignment> Alignment, string SelectedGroup)
    {
        List<Double> SortedSampleLines = new List<double>();
        var currentDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
        var db = currentDoc.Database;
        if (!Alignment.IsNull)
        {
            TransactionHelper.Wrap((ta) =>
            {
                //founded user alignment
                Autodesk.Civil.DatabaseServices.Alignment userAlignment = ta.GetObject(Alignment, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Alignment;
                var sampleLinesGroupsIds = userAlignment.GetSampleLineGroupIds();
                foreach (var item in sampleLinesGroupsIds)
                {
                    Autodesk.Civil.DatabaseServices.SampleLineGroup sampleLinesGroup = ta.GetObject(item, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.SampleLineGroup;
                    if (sampleLinesGroup.Name == SelectedGroup)
                    {
                        var sampleLinesIds = sampleLinesGroup.GetSampleLineIds();
                        foreach (var item2 in sampleLinesIds)
                        {
                            Autodesk.Civil.DatabaseServices.SampleLine sampleLine = ta.GetObject(item2, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.SampleLine;
                            SortedSampleLines.Add(sampleLine.Station);
                        }
                        SortedSampleLines.Sort();
                        // This return only leaves the lambda. It ends the group scan, so a later
                        // group with the same name is never read.
                        return;
                    }
                }
            });
        }
        return SortedSampleLines;
    }
    public static List<String> GetSampleLineNames(ObjectId<Alignment> alignment)
    {
        List<String> GroupNames = new List<String>();
        if (!alignment.IsNull)
        {
            TransactionHelper.Wrap((ta) =>
            {
                //founded user alignment
                Autodesk.Civil.DatabaseServices.Alignment userAlignment = ta.GetObject(alignment, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Alignment;
                // Group names are added in the order the alignment returns their ids, and
                // duplicate names are kept.
                var sampleLinesGroupsIds = userAlignment.GetSampleLineGroupIds();
                foreach (var item in sampleLinesGroupsIds)
                {
                    Autodesk.Civil.DatabaseServices.SampleLineGroup sampleLinesGroup = ta.GetObject(item, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.SampleLineGroup;
                    GroupNames.Add(sampleLinesGroup.Name);
                }
            });

        }
        return GroupNames;
    }

}
