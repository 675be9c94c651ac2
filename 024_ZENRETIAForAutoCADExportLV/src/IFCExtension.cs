/*
 * Sets an IFC GUID on each exported AutoCAD object, then runs the AutoCAD IFC export into a
 * temporary file. SetGUIDs finds or creates the "IfcBaseProperty" property set definition,
 * attaches it to each object, keeps any GUID already stored and generates the missing ones,
 * recording every object id with its GUID. Export writes the schema preference to the current
 * profile, runs the export command and checks that the file exists. ExportIFC in Extensions calls
 * SetGUIDs before Export.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Aec.Ifc.Interop;
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using NLog;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Database = Autodesk.AutoCAD.DatabaseServices.Database;
using DataType = Autodesk.Aec.PropertyData.DataType;
using ObjectId = Autodesk.AutoCAD.DatabaseServices.ObjectId;
using TransactionManager = Autodesk.AutoCAD.DatabaseServices.TransactionManager;
using Transaction = Autodesk.AutoCAD.DatabaseServices.Transaction;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;
using OpenMode = Autodesk.AutoCAD.DatabaseServices.OpenMode;

namespace ZENRETIA.ForAutoCAD.Export.LV
{
    public class IFCExtension
    {
        public const string ConfigIFCSection = "AecIfc";
        public const string ConfigPreferenceSection = "Preferences";
        public const string ConfigPropertySchemaName = "IFC_Schema";
        public const int DefaultIFCSchema = 2;
        public const string IfcExportCmd = "-AecIfcExport";

        public const string IfcFileExtenstion = "ifc";

        public const string PropertyGUID = "GUID";

        public const string PSetDefName = "IfcBaseProperty";

        /// <summary>
        /// Holds the target path. Export replaces it with a fresh FileInfo after the command.
        /// </summary>
        public FileInfo IfcFileInfo;

        public IDictionary<ObjectId, string> ObjectIdIfcIdMappings { get; set; }

        private readonly string _acadFileName;

        private readonly Editor _editor;

        public ObjectId IfcDefinitionID { get; set; }

        public IFCExtension(Editor editor, string acadFileName, string tempDir)
        {
            _editor = editor;
            _acadFileName = acadFileName;
            // The IFC path sits in the temp folder with the drawing name and an "ifc" extension,
            // for example "plan.dwg" becomes "plan.ifc". A leftover file is deleted so that the
            // existence check in Export only sees new output.
            IfcFileInfo = new FileInfo(Path.ChangeExtension(Path.Combine(tempDir, _acadFileName), IfcFileExtenstion));
            if (IfcFileInfo.Exists)
            {
                IfcFileInfo.Delete();
            }
            ObjectIdIfcIdMappings = new Dictionary<ObjectId, string>();
        }

        public void Export()
        {
            Extensions.DoEvents();
            using (var profile = Application.UserConfigurationManager.OpenCurrentProfile())
            {
                using (var preferences = profile.OpenSubsection(ConfigPreferenceSection))
                {
                    var writable = preferences.ContainsSubsection(ConfigIFCSection)
                        ? preferences.OpenSubsection(ConfigIFCSection)
                        : preferences.CreateSubsection(ConfigIFCSection);

                    // The schema value is stored under Preferences/AecIfc in the current profile
                    // before the command runs. The subsection is created if it is absent.
                    writable.WriteProperty(ConfigPropertySchemaName, DefaultIFCSchema);
                }
            }

            // Runs the command-line form of the IFC export with the drawing name and the full
            // output path as its answers.
            _editor.Command(IfcExportCmd, 1, _acadFileName, IfcFileInfo.FullName, "Export");

            // A new FileInfo is created because the old one may hold the file state from before
            // the command ran.
            IfcFileInfo = new FileInfo(IfcFileInfo.FullName);
            if (!IfcFileInfo.Exists)
            {
                // A missing file after the command is the only failure signal checked here.
                throw new Exception("IFC export failed!");
            }
        }

        public IDictionary<ObjectId, string> SetGUIDs(ILogger logger, IEnumerable<ObjectId> exportedObjectIds)
        {
            // Each call starts an empty mapping, so only objects from this call are returned.
            ObjectIdIfcIdMappings = new Dictionary<ObjectId, string>();

            var db = HostApplicationServices.WorkingDatabase;
            TransactionManager tm = db.TransactionManager;

            using (Transaction ta = tm.StartTransaction())
            {
                var pSetDefDic = new DictionaryPropertySetDefinitions(db);
                // The definition is reused when the drawing already has it; otherwise it is
                // created once, added to the dictionary and registered with the transaction so the
                // commit stores it.
                if (pSetDefDic.Has(PSetDefName, ta))
                {
                    IfcDefinitionID = pSetDefDic.GetAt(PSetDefName);
                }
                else
                {
                    var ifcPropSetDef = CreatePSetDefintions(db);
                    pSetDefDic.AddNewRecord(PSetDefName, ifcPropSetDef);
                    tm.AddNewlyCreatedDBObject(ifcPropSetDef, true);

                    IfcDefinitionID = ifcPropSetDef.ObjectId;
                }

                SetGUID(logger, ta, exportedObjectIds, IfcDefinitionID);

                // If anything above throws, the transaction is disposed without Commit and its
                // changes are not kept.
                ta.Commit();
            }

            logger.Info(Extensions.ToString(ObjectIdIfcIdMappings));

            return ObjectIdIfcIdMappings;
        }

        private PropertySetDefinition CreatePSetDefintions(Database db)
        {
            var propertySetDef = new PropertySetDefinition();
            // The definition and its one property get the database's standard settings before the
            // GUID property is added.
            propertySetDef.SetToStandard(db);
            propertySetDef.SubSetDatabaseDefaults(db);

            // GUID
            propertySetDef.Definitions.Add(
                GetGUIDPropertySetDefinitionObject(
                    db, PropertyGUID,
                    "IFC GUID", true));

            return propertySetDef;
        }

        private static PropertyDefinition GetGUIDPropertySetDefinitionObject(
            Database db, string pName, string description, bool readOnly)
        {
            var propDef = new PropertyDefinition();
            propDef.SetToStandard(db);
            propDef.SubSetDatabaseDefaults(db);
            propDef.Name = pName;
            propDef.Description = description;
            propDef.DataType = DataType.Text;
            propDef.IsVisible = true;
            propDef.IsReadOnly = readOnly;

            return propDef;
        }

        /// <summary>
        /// Objects are opened for write inside the caller's transaction, so all changes are
        /// committed or dropped together.
        /// </summary>
        private void SetGUID(ILogger logger, Transaction ta, IEnumerable<ObjectId> objectIds, ObjectId ifcDefId)
        {
            foreach (ObjectId objId in objectIds)
            {
                using (var dbObj = ta.GetObject(
                   objId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as DBObject)
                {

                    try
                    {
                        //Add all Properties of the Ifc Property set definition to the given Object
                        PropertyDataServices.AddPropertySet(dbObj, ifcDefId);
                    }
                    catch (Exception exc)
                    {
                        // A failure to attach is logged and the loop goes on to read the property
                        // set, which may already be on the object.
                        logger.Error($"Failed creating property set for object {dbObj.Id} | {exc}");
                    }

                    // Get property set and set the GUID, if not previousely set
                    ObjectId psetId = PropertyDataServices.GetPropertySet(dbObj, ifcDefId);
                    var propSet = ta.GetObject(
                       psetId, OpenMode.ForWrite) as PropertySet;
                    int idx = propSet.PropertyNameToId(PropertyGUID);
                    // An existing non-empty string GUID is kept, so running the export again keeps
                    // each object's GUID; only a missing or empty value is generated from the
                    // object id.
                    if (!(propSet.GetAt(idx) is string guid) || string.IsNullOrEmpty(guid))
                    {
                        guid = OpGuidGenerator.GenerateGUID(objId);
                        propSet.SetAt(idx, guid);
                    }
                    // Dictionary.Add throws on a repeated key, so the same object id appearing
                    // twice in the input aborts the whole transaction.
                    ObjectIdIfcIdMappings.Add(dbObj.ObjectId, guid);
                }
            }
        }
    }
}
