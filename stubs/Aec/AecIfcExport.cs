// Stand-in for the host command -AecIfcExport: writes a plain IFC 2x3 file (STEP) of the drawing's
// model-space objects, one building element proxy each, with the GlobalId that the object's
// "IfcBaseProperty" property set holds (a generated one where it holds none).
using System.Globalization;
using System.IO;
using Autodesk.Aec.Ifc.Interop;
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.Aec.Ifc
{
    public static class AecIfcExport
    {
        private const string PropertySetName = "IfcBaseProperty";
        private const string GuidProperty = "GUID";

        [CommandMethod("-AecIfcExport")]
        public static void Export()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var editor = doc.Editor;
            var scope = editor.GetInteger(new PromptIntegerOptions("\nObjects to export [0=selected/1=all]", 0, 1) { DefaultValue = 1 });
            if (scope.Status != PromptStatus.OK) return;
            ObjectId[] ids = null;
            if (scope.Value == 0)
            {
                var selection = editor.GetSelection();
                if (selection.Status != PromptStatus.OK) return;
                ids = selection.Value.GetObjectIds();
            }
            var project = editor.GetString(new PromptStringOptions("\nProject name") { DefaultValue = Path.GetFileNameWithoutExtension(doc.Name), UseDefaultValue = true });
            if (project.Status != PromptStatus.OK) return;
            var file = editor.GetString(new PromptStringOptions("\nIFC file") { DefaultValue = Path.ChangeExtension(doc.Name, "ifc"), UseDefaultValue = true });
            if (file.Status != PromptStatus.OK) return;
            var go = editor.GetKeywords(new PromptKeywordOptions("\nExport or cancel", "Export Cancel") { AllowNone = false });
            if (go.Status != PromptStatus.OK || go.StringResult != "Export") return;

            var db = doc.Database;
            using var ta = db.TransactionManager.StartTransaction();
            ids ??= ((BlockTableRecord)ta.GetObject(db.ModelSpaceId, OpenMode.ForRead)).Cast<ObjectId>().ToArray();
            var definitions = new DictionaryPropertySetDefinitions(db);
            var definitionId = definitions.Has(PropertySetName, ta) ? definitions.GetAt(PropertySetName) : ObjectId.Null;

            var lines = new List<string>
            {
                $"#1=IFCPROJECT('{OpGuidGenerator.Compress(Guid.NewGuid())}',$,{Text(project.StringResult)},$,$,$,$,$,$);",
            };
            foreach (var id in ids)
            {
                var entity = (Entity)ta.GetObject(id, OpenMode.ForRead);
                // Each proxy gets only the object's class name, layer and handle, with no
                // placement or shape, unlike the host's IFC export, which writes the objects'
                // geometry.
                lines.Add($"#{lines.Count + 1}=IFCBUILDINGELEMENTPROXY('{GlobalId(ta, entity, definitionId)}',$,{Text(entity.GetRXClass().Name)},{Text(entity.Layer)},$,$,$,{Text(entity.Handle.ToString())},$);");
            }
            ta.Commit();

            var header = new[]
            {
                "ISO-10303-21;", "HEADER;", "FILE_DESCRIPTION(('ViewDefinition [CoordinationView]'),'2;1');",
                $"FILE_NAME({Text(Path.GetFileName(file.StringResult))},'{DateTime.Now.ToString("s", CultureInfo.InvariantCulture)}',(''),(''),'','-AecIfcExport','');",
                "FILE_SCHEMA(('IFC2X3'));", "ENDSEC;", "DATA;",
            };
            File.WriteAllLines(file.StringResult, header.Concat(lines).Concat(new[] { "ENDSEC;", "END-ISO-10303-21;" }));
            editor.WriteMessage($"\n{ids.Length} objects exported to {file.StringResult}.\n");
        }

        /// <summary>The GUID of the object's IFC property set, or a generated one where it has none.</summary>
        private static string GlobalId(Transaction ta, DBObject obj, ObjectId definitionId)
        {
            if (!definitionId.IsNull && PropertyDataServices.GetPropertySets(obj).Cast<ObjectId>().Select(s => (PropertySet)ta.GetObject(s, OpenMode.ForRead))
                    .FirstOrDefault(s => s.PropertySetDefinition == definitionId) is PropertySet set
                && set.GetAt(set.PropertyNameToId(GuidProperty)) is string guid && guid.Length > 0)
                return guid;
            return OpGuidGenerator.GenerateGUID(obj.ObjectId);
        }

        /// <summary>A STEP string: quotes doubled.</summary>
        private static string Text(string value) => "'" + (value ?? "").Replace("'", "''") + "'";
    }
}
