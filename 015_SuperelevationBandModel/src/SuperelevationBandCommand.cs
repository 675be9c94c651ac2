/*
 * Asks on the command line for three alignments and three profiles by name, and for an optional
 * sample line group. It then writes the superelevation data in one transaction and reports, in a
 * second, how many critical stations the main alignment holds. Each answer that is cancelled or
 * names nothing found ends the command before any data is written.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.DatabaseServices;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SuperelevationBand.Model;

/// <summary>
/// The start of the superelevation band: main, left and right alignments and their profiles by name,
/// optionally a sample line group of the main alignment; writes the superelevation CSV and imports it
/// into the main alignment.
/// </summary>
public class SuperelevationBandCommand
{
    [CommandMethod("SUPERELEVATIONBAND")]
    public static void SuperelevationBand()
    {
        var ed = AcApp.DocumentManager.MdiActiveDocument.Editor;
        var mainAlignment = Ask<Alignment>(ed, "Main alignment", a => a.Name);
        // A null id means cancelled or not found; Ask has already written the message for a
        // missing name.
        if (mainAlignment.IsNull) return;
        var leftAlignment = Ask<Alignment>(ed, "Left alignment", a => a.Name);
        if (leftAlignment.IsNull) return;
        var rightAlignment = Ask<Alignment>(ed, "Right alignment", a => a.Name);
        if (rightAlignment.IsNull) return;
        // Profiles are searched across the whole drawing, not under the alignment just named, so
        // the first profile of that name on any alignment is taken.
        var mainProfile = Ask<Profile>(ed, "Main profile", p => p.Name);
        if (mainProfile.IsNull) return;
        var leftProfile = Ask<Profile>(ed, "Left profile", p => p.Name);
        if (leftProfile.IsNull) return;
        var rightProfile = Ask<Profile>(ed, "Right profile", p => p.Name);
        if (rightProfile.IsNull) return;

        var groups = CivilExplorer.GetSampleLineNames(mainAlignment);
        // Only the main alignment's groups are offered. Enter means no sample lines.
        var group = ed.GetString(new PromptStringOptions("\nSample line group [" + string.Join("/", groups) + "] <none>") { AllowSpaces = true });
        if (group.Status != PromptStatus.OK) return;
        bool withSampleLines = group.StringResult.Length > 0;
        // Without a group, the stations list is empty and CreateCSV gets false.
        var stations = withSampleLines ? CivilExplorer.GetSortedSampleLinesStations(mainAlignment, group.StringResult) : new List<double>();

        TransactionHelper.Wrap(ta => SuperElevation.CreateCSV(ta, mainAlignment, leftAlignment, rightAlignment, mainProfile, leftProfile, rightProfile, withSampleLines, stations));
        // The count is read in a new transaction once the CSV step has finished.
        TransactionHelper.Wrap(ta =>
        {
            var alignment = CivilExplorer.GetAlignment(ta, mainAlignment);
            ed.WriteMessage($"\n{alignment.SuperelevationCriticalStations.Count()} superelevation stations on {alignment.Name}.\n");
        });
    }

    /// <summary>An object of type T by name; a null id when there is none of that name.</summary>
    private static ObjectId<T> Ask<T>(Editor ed, string what, Func<T, string> nameOf) where T : DBObject
    {
        // Escape returns a default id, which the caller treats as cancelled through IsNull.
        var result = ed.GetString(new PromptStringOptions("\n" + what + " name") { AllowSpaces = true });
        if (result.Status != PromptStatus.OK) return new ObjectId<T>();
        // The search scans every object of type T in the working database and takes the first
        // exact, case-sensitive name match. If nothing matches, FirstOrDefault gives the default
        // id.
        var id = TransactionHelper.Wrap(ta => HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<T>()
            .FirstOrDefault(i => nameOf((T)ta.GetObject(i, OpenMode.ForRead)) == result.StringResult));
        if (id.IsNull) ed.WriteMessage("\nNo " + what.ToLower() + " named " + result.StringResult + ".\n");
        return id;
    }
}
