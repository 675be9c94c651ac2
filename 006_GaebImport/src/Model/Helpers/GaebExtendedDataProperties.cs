/*
 * Attaches, reads and removes GAEB item data stored as AEC property sets on drawing objects. The
 * import path walks the view model's project, category and subcategory tree and collects the civil
 * objects on each item's layer. For each object it writes a label, picks a property set definition
 * name, creates that definition if the dictionary lacks it, and copies the item's values into it.
 * Values are text properties named after the GaebProperties members, with a "-n" suffix when the
 * set name ends in "(n)", so one object can carry several GAEB sets. Reading and removal code
 * recognises GAEB sets by a definition name starting with the GaebProperties type name, and finds
 * single properties by a substring of the member name. Many steps catch and discard exceptions, so
 * a failing object is left without data while the loop goes on.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;
using Autodesk.Aec.PropertyData.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using GaebImport.Model.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using GaebImport.Model.Common;
using System.Reflection;
using GaebImport.ReportHelper.Model;
using System.Windows;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;


namespace GaebImport.Model.Helpers
{
    public static class GaebExtendedDataProperties
    {
        /// <summary>
        /// Appended to the definition name for the corridor variant;
        /// NameOfPropertySetWithSameProperties also checks for it so that corridor and non-corridor
        /// sets are never matched against each other.
        /// </summary>
        public const string SuffixCorridor = "-Corridor";

        /// <summary>
        /// Visits three levels: each project in Categories, each of its categories, and each
        /// category's direct subcategories. Deeper levels are not visited, and items held directly
        /// by a project entry are not processed, because AddPropertiesToItems is only called for
        /// categories and subcategories.
        /// </summary>
        public static void AssignProperties(ImportViewModel importViewModel)
        {

            foreach (CategoryViewModel gaebProj in importViewModel.Categories)
            {

                foreach (CategoryViewModel category in gaebProj.Categories)
                {
                    AddPropertiesToItems(category);

                    foreach (CategoryViewModel itemCatogry in category.Categories)
                    {
                        AddPropertiesToItems(itemCatogry);
                    }

                }


            }

        }

        /// <summary>
        /// Items whose Layer is null are skipped, since there are no layer objects to look up for
        /// them.
        /// </summary>
        private static void AddPropertiesToItems(CategoryViewModel ItemCatogry)
        {

            if (ItemCatogry.ItemViewModels.Count() == 0)
                return;

            foreach (ItemViewModel Item in ItemCatogry.ItemViewModels.Where(i => !i.Layer.IsNull))
            {
                AddPropertySetDefinationtoAllEntitiesOnLayer(Item);

            }


        }
        /// <summary>
        /// Collects the objects on the item's layer in one transaction, then tags each object
        /// through AddPropertySetDefination, which opens its own transaction per object. The call
        /// passes false, so only the non-corridor variant is produced here.
        /// </summary>
        private static void AddPropertySetDefinationtoAllEntitiesOnLayer(ItemViewModel model)
        {
            if (model.Layer.IsNull)
                return;

            List<ObjectId> IDS = new List<ObjectId>();
            TransactionHelper.Wrap(ta =>
            {
                // A failure during the layer lookup is discarded and IDS stays empty, so nothing
                // on that layer is tagged.
                try
                {
                    IDS = CivilHelper.GetCivilObjectsOnLayer(ta, model);

                }
                catch { }

            });
            foreach (var ID in IDS)
            {
                // Each object gets a fresh GaebProperties built from the same item.
                AddPropertySetDefination(ID, new GaebProperties(model), false);
            }
        }


        /// <summary>
        /// Name starts as the GaebProperties type name, with SuffixCorridor added when
        /// IsAddCorridor is set. The lambda updates this captured Name, so the value chosen by
        /// GetPropertySetName is the one used for the dictionary lookup, the new record and
        /// FillProperties. Any exception inside the transaction is discarded.
        /// </summary>
        public static void AddPropertySetDefination(ObjectId ID, GaebProperties Properties, bool IsAddCorridor = false)
        {
            var Name = typeof(GaebProperties).Name;
            if (IsAddCorridor)
                Name += SuffixCorridor;
            TransactionHelper.Wrap(ta =>
            {
                var db = Application.DocumentManager.MdiActiveDocument.Database;

                try
                {
                    var entity = ta.GetObject(ID, OpenMode.ForWrite) as DBObject;
                    // The label is written before any property set work, so it stays even if a
                    // later step throws and the exception is discarded.
                    GaebLabels.CreateLabel(ta, entity, Properties.ItemPosition);

                    // Get the Property Set Definition Dictionary
                    var dictionaryPropertySetDef = new DictionaryPropertySetDefinitions(db);
                    // Returns one of three things: the plain prefix, the name of a set already on
                    // the object that holds identical values, or the prefix with the first free "
                    // (n)".
                    Name = GetPropertySetName(ta, ID, Properties, Name);

                    // An existing definition of this name is reused unchanged. Its property list
                    // is not rebuilt, so it keeps the members it was created with.
                    if (dictionaryPropertySetDef.Has(Name, ta))
                    {
                        FillProperties(ta, ID, Properties, Name);
                        return;
                    }

                    // Create Property Set Definition
                    var propSetDef = new PropertySetDefinition();
                    // Standard settings and database defaults are applied before the description
                    // and properties are set.
                    propSetDef.SetToStandard(db);
                    propSetDef.SubSetDatabaseDefaults(db);
                    propSetDef.Description = "Imported Data From GAEB File";

                    // One text property per public property of GaebProperties. Members for which
                    // IsCorridorProperty() is true are added only when building the corridor
                    // variant.
                    var properties = typeof(GaebProperties).GetProperties();
                    foreach (var property in properties)
                    {
                        if (IsAddCorridor || !property.IsCorridorProperty())
                        {
                            // Create a Property and add to the SPD
                            PropertyDefinition myPropDef = new PropertyDefinition();
                            myPropDef.SetToStandard(db);
                            myPropDef.SubSetDatabaseDefaults(db);
                            // Example: set name "GaebProperties (2)" gives "ItemPosition-2", while
                            // the plain "GaebProperties" gives "ItemPosition". FillProperties and
                            // NameOfPropertySetWithSameProperties rebuild the same name to find
                            // the member again.
                            myPropDef.Name = property.Name + GetSuffix(Name);
                            myPropDef.DataType = Autodesk.Aec.PropertyData.DataType.Text;
                            // Every property starts empty; real values are written afterwards by
                            // FillProperties.
                            myPropDef.DefaultData = "";
                            propSetDef.Definitions.Add(myPropDef);
                        }
                    }
                    // The record is added to the dictionary and registered with the transaction
                    // before FillProperties, which looks the definition up by name.
                    dictionaryPropertySetDef.AddNewRecord(Name, propSetDef);
                    ta.AddNewlyCreatedDBObject(propSetDef, true);

                    FillProperties(ta, ID, Properties, Name);

                }
                catch
                {

                }

            });




        }
        /// <summary>
        /// Returns "-" plus the text between the first "(" and the first ")", or "" when there is
        /// no "(". Example: "GaebProperties-Corridor (3)" gives start after "(" and end at ")", so
        /// the result is "-3".
        /// </summary>
        static string GetSuffix(string PropertyName)
        {
            var middle = "";

            if (PropertyName.Contains("("))
            {
                int start = PropertyName.IndexOf("(") + "(".Length;
                int end = PropertyName.IndexOf(")");
                middle = "-" + PropertyName.Substring(start, end - start);
            }
            return middle;
        }
        /// <summary>
        /// If the object has no GAEB sets, the prefix is returned. Otherwise the name of a set of
        /// the same kind with identical values is reused, and if none matches, GetName picks a new
        /// numbered name.
        /// </summary>
        static string GetPropertySetName(Transaction ta, ObjectId ID, GaebProperties Properties, string PropertyNamePrefix)
        {
            string Name = "";
            // Item2 holds the ids of the object's GAEB sets, which are the candidates for a set
            // with identical values.
            var Anttirubut = IsObjectHasGaebProperties(ta, ID);
            if (Anttirubut.Item1)
            {
                Name = NameOfPropertySetWithSameProperties(ta, Anttirubut.Item2, Properties, PropertyNamePrefix);
                // An empty string is the "no match" result from
                // NameOfPropertySetWithSameProperties.
                if (Name == "")

                    Name = GetName(ta, ID, PropertyNamePrefix);
            }
            else
            {
                Name = PropertyNamePrefix;
            }


            return Name;

        }
        /// <summary>
        /// Example: the object already carries "GaebProperties" and "GaebProperties (1)". The loop
        /// tests the prefix (present), then "GaebProperties (1)" (present), then returns
        /// "GaebProperties (2)". Only sets attached to this object are tested, so the result can
        /// name a definition already in the dictionary from another object, which
        /// AddPropertySetDefination then reuses.
        /// </summary>
        static string GetName(Transaction ta, ObjectId ID, string PropertyNamePreFix)
        {
            var Name = PropertyNamePreFix;

            int Index = 1;
            while (ObjectHasPropertySet(ta, ID, Name))
            {
                Name = PropertyNamePreFix + " (" + Index + ")";
                Index += 1;
            }
            return Name;
        }

        /// <summary>
        /// Attaches the named definition to the object and copies each value from Properties by
        /// reflection. Values are written only when the attached set's definition name equals
        /// PropertyName exactly. Any exception ends the copy and is discarded.
        /// </summary>
        static void FillProperties(Transaction ta, ObjectId ID, GaebProperties Properties, string PropertyName)
        {
            try
            {
                var entity = ta.GetObject(ID, OpenMode.ForWrite) as DBObject;

                // Looked up by exact name in the definitions dictionary; the null ObjectId comes
                // back when no record has that name.
                var id = GetPropertySetDefinationID(PropertyName);
                // Add the Property Set
                PropertyDataServices.AddPropertySet(entity, id);

                // Fetches the set for this definition on the object, whether it was just attached
                // or was already there.
                var psid = PropertyDataServices.GetPropertySet(entity, id);

                PropertySet ps = ta.GetObject(psid, OpenMode.ForWrite, false, false) as PropertySet;

                PropertySetDefinition psdc =
                           ta.GetObject(ps.PropertySetDefinition, OpenMode.ForWrite)
                             as PropertySetDefinition;
                // Guards against writing into a set whose definition has a different name.
                if (psdc.Name == PropertyName)
                {
                    foreach (PropertyDefinition pd in psdc.Definitions)
                    {
                        int i = ps.PropertyNameToId(pd.Name);
                        var vOld = ps.GetAt(i);
                        // The stored name is the property's name with the set's number, so that
                        // SubAssemblyName does not take AssemblyName's value.
                        var Property = Properties.GetType().GetProperties()
                                .FirstOrDefault(p => pd.Name == p.Name + GetSuffix(psdc.Name));

                        // Example: for definition "GaebProperties (1)" the property "ItemQU-1" is
                        // filled from the ItemQU member of Properties.
                        ps.SetAt(i, Property.GetValue(Properties));
                    }
                }

            }
            catch
            {

            }

        }
        /// <summary>
        /// Returns the name of the first set whose stored values all equal, as text, the matching
        /// values in Properties. Returns "" when psIds is empty or no set matches. A set that
        /// throws while being compared is skipped.
        /// </summary>
        static string NameOfPropertySetWithSameProperties(Transaction ta, ObjectIdCollection psIds, GaebProperties Properties, string PropertyNamePrefix)
        {
            string Name = "";
            foreach (ObjectId psId in psIds)
            {
                try
                {
                    PropertySet ps = ta.GetObject(psId, OpenMode.ForWrite, false, false) as PropertySet;

                    PropertySetDefinition psdc =
                               ta.GetObject(ps.PropertySetDefinition, OpenMode.ForWrite)
                                 as PropertySetDefinition;
                    // Only sets of the same kind (corridor or not) as PropertyNamePrefix are considered.
                    if (psdc.Name.Contains(SuffixCorridor) != PropertyNamePrefix.Contains(SuffixCorridor))
                        continue;

                    bool IsTheSame = true;
                    foreach (PropertyDefinition pd in psdc.Definitions)
                    {
                        int i = ps.PropertyNameToId(pd.Name);
                        var vOld = ps.GetAt(i);
                        var Property = Properties.GetType().GetProperties()
                                .FirstOrDefault(p => pd.Name == p.Name + GetSuffix(psdc.Name));
                        // Both sides are compared through ToString, so the text stored in the set
                        // is checked against the text form of the member value.
                        if (vOld.ToString() != Property.GetValue(Properties).ToString())
                        {
                            IsTheSame = false;
                            break;
                        }
                    }
                    if (IsTheSame)
                    {
                        Name = psdc.Name;
                        // The first fully matching set wins; later sets are not examined.
                        break;
                    }

                }
                catch
                {


                }
            }
            return Name;
        }

        /// <summary>
        /// Collects the ItemPosition values found in the object's GAEB sets, each value once.
        /// Example: three sets holding positions A, A and B give [A, B]. Sets without an
        /// ItemPosition property add nothing.
        /// </summary>
        public static List<string> IsAnyGaebPropertyAlreadyAttachToObject(Transaction ta, ObjectId ID)
        {

            GaebProperties Properties = new GaebProperties();
            ObjectIdCollection psIds = PropertyDataServices.GetPropertySets(ta.GetObject(ID, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite));

            var ListofIsAddedGaebProperties = new List<string>();
            foreach (ObjectId psId in psIds)
            {
                PropertySet ps = ta.GetObject(psId, OpenMode.ForWrite, false, false) as PropertySet;

                PropertySetDefinition psdc =
                           ta.GetObject(ps.PropertySetDefinition, OpenMode.ForWrite)
                             as PropertySetDefinition;
                // A GAEB set is any set whose definition name starts with the GaebProperties type
                // name, which covers numbered and corridor variants.
                if (psdc.Name.StartsWith(typeof(GaebProperties).Name))
                {

                    foreach (PropertyDefinition pd in psdc.Definitions)
                    {
                        int i = ps.PropertyNameToId(pd.Name);
                        var vOld = ps.GetAt(i);


                        // Contains is used instead of equality because the property name may carry
                        // a "-n" suffix. After a value is added, the rest of that set's properties
                        // are skipped.
                        if (pd.Name.Contains(nameof(Properties.ItemPosition)) && !ListofIsAddedGaebProperties.Contains(vOld.ToString()))
                        {
                            ListofIsAddedGaebProperties.Add(vOld.ToString());
                            break;
                        }


                    }
                }
            }
            return ListofIsAddedGaebProperties;
        }
        /// <summary>
        /// Detaches every GAEB set from the object and leaves other property sets in place.
        /// Exceptions are passed to the caller.
        /// </summary>
        public static void RemoveProperties(Transaction ta, ObjectId ID)
        {

            var _object = ta.GetObject(ID, OpenMode.ForWrite);
            ObjectIdCollection psIds = PropertyDataServices.GetPropertySets(_object);

            foreach (ObjectId psId in psIds)
            {
                PropertySet ps = ta.GetObject(psId, OpenMode.ForWrite, false, false) as PropertySet;

                PropertySetDefinition psdc =
                           ta.GetObject(ps.PropertySetDefinition, OpenMode.ForWrite)
                             as PropertySetDefinition;

                if (psdc.Name.StartsWith(typeof(GaebProperties).Name))
                    PropertyDataServices.RemovePropertySet(_object, ps.PropertySetDefinition);



            }
        }

        /// <summary>
        /// Clears GAEB sets from every supported civil object within one transaction on the working
        /// database.
        /// </summary>
        public static void RemovePropertiesFromAllEntities()
        {
            var working_db = HostApplicationServices.WorkingDatabase;

            var IDS = new List<ObjectId>();
            IDS = CivilHelper.GetSupportedCivilObjects();
            TransactionHelper.Wrap(working_db, ta =>
            {
                foreach (var ID in IDS)
                {
                    RemoveProperties(ta, ID);

                }
            });
        }

        /// <summary>
        /// Detaches the first GAEB set whose position, outline text and project name all equal the
        /// item's values, then clears the object's label and stops. Sets that match fewer than all
        /// three values are left in place.
        /// </summary>
        public static void RemoveSepecificItem(Transaction ta, ObjectId ID, ItemViewModel model)
        {

            GaebProperties Properties = new GaebProperties();
            var _object = ta.GetObject(ID, OpenMode.ForWrite);
            ObjectIdCollection psIds = PropertyDataServices.GetPropertySets(_object);

            foreach (ObjectId psId in psIds)
            {
                PropertySet ps = ta.GetObject(psId, OpenMode.ForWrite, false, false) as PropertySet;

                PropertySetDefinition psdc =
                           ta.GetObject(ps.PropertySetDefinition, OpenMode.ForWrite)
                             as PropertySetDefinition;
                if (psdc.Name.StartsWith(typeof(GaebProperties).Name))
                {
                    // The three flags are reset for each set and are filled in across that set's
                    // property definitions.
                    bool ItemPostionSame = false;
                    bool ItemOutLineTextSame = false;
                    bool ItemProjectNameSame = false;
                    foreach (PropertyDefinition pd in psdc.Definitions)
                    {
                        int i = ps.PropertyNameToId(pd.Name);
                        var vOld = ps.GetAt(i);


                        // The else-if chain lets each property definition set at most one flag,
                        // found by a substring of the member name so that "-n" suffixed names also
                        // match.
                        if (pd.Name.Contains(nameof(Properties.ItemPosition)) && vOld.ToString() == model.Position)
                        {
                            ItemPostionSame = true;
                        }
                        else if (pd.Name.Contains((nameof(Properties.ItemOutLineText))) && model.LabelText == vOld.ToString())
                        {
                            ItemOutLineTextSame = true;
                        }
                        else if (pd.Name.Contains(nameof(Properties.GaebProjectName)) && model.GAEB.PrjInfo.NamePrj == vOld.ToString())
                        {
                            ItemProjectNameSame = true;
                        }

                    }
                    if (ItemOutLineTextSame && ItemPostionSame && ItemProjectNameSame)
                    {
                        PropertyDataServices.RemovePropertySet(_object, ps.PropertySetDefinition);
                        // Writing an empty label text clears the label that
                        // AddPropertySetDefination created from the item position.
                        GaebLabels.CreateLabel(ta, _object, "");
                        return;
                    }


                }
            }
        }
        /// <summary>
        /// Returns the ids of entities that have a GAEB set for Phase (any GAEB set when Phase is
        /// null or empty), the objects associated with such hatches and the segments of such
        /// parcels, and every note label styled GaebLabels.LabelName.
        /// </summary>
        public static List<ObjectId> GetAllEnttiesWithGaebItems(string Phase)
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var IDS = new List<ObjectId>();
            var _ListOfObjects = CivilHelper.GetSupportedCivilObjects();
            var Entities = db.GetAllObjectIdsOfType<Autodesk.AutoCAD.DatabaseServices.Entity>();
            var AllassociatedIDS = new List<ObjectId>();

            TransactionHelper.Wrap(ta =>
            {

                foreach (var findId in Entities)
                {
                    var Entity = ta.GetObject((ObjectId)findId, OpenMode.ForRead) as DBObject;

                    var IsPropRowsExists = IsPropertyExistInObject(ta, Entity, Phase);

                    var Properties = PropertyDataServices.GetPropertySets(Entity);
                    var associatedIDS = new List<ObjectId>();

                    // The exact type test matches Hatch and Parcel themselves and not derived
                    // types.
                    if (Entity.GetType() == typeof(Hatch))
                    {
                        associatedIDS = CivilHelper.GetListOfIDS(((Hatch)Entity).GetAssociatedObjectIds());

                    }
                    if (Entity.GetType() == typeof(Parcel))
                    {

                        associatedIDS = CivilHelper.GetParcelSegmentIDS((Parcel)Entity, ta);


                    }


                    // Associated ids are kept only for entities that qualified, and they are
                    // appended after the note labels.
                    if (IsPropRowsExists)
                    {
                        IDS.Add((ObjectId)findId);

                        if (associatedIDS.Count > 0)
                        {
                            AllassociatedIDS.AddRange(associatedIDS);
                        }
                    }

                }

                // Note labels are selected by style name alone, without any check of Phase.
                var _ListNoteLabel = NoteLabel.GetAvailableLabelIds(db);
                foreach (var EntityID in _ListNoteLabel)
                {
                    var _Obj = ta.GetObject(EntityID, OpenMode.ForRead) as NoteLabel;

                    var Match = _Obj.StyleName == GaebLabels.LabelName;
                    if (Match)
                    {
                        IDS.Add(EntityID);
                    }
                }

                foreach (var Aid in AllassociatedIDS)
                {
                    IDS.Add(Aid);

                }


            });
            return IDS;


        }

        /// <summary>
        /// Returns the entities that have no GAEB set for Phase. Labels belonging to tagged
        /// entities are removed from the result, and so are the associated objects and parcel
        /// segments of tagged hatches and parcels.
        /// </summary>
        public static List<ObjectId> GetAllEnttiesWithOutGaebItems(string Phase)
        {
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            var IDS = new List<ObjectId>();
            var IDSWITHGAEB = new List<ObjectId>();
            var Entities = db.GetAllObjectIdsOfType<Autodesk.AutoCAD.DatabaseServices.Entity>();
            var AllassociatedIDS = new List<ObjectId>();
            TransactionHelper.Wrap(ta =>
            {

                foreach (var findId in Entities)
                {
                    var id = (ObjectId)findId;
                    var entity = ta.GetObject(id, OpenMode.ForRead) as DBObject;

                    var Properties = PropertyDataServices.GetPropertySets(entity);


                    var IsPropRowsExists = IsPropertyExistInObject(ta, entity, Phase);

                    var associatedIDS = new List<ObjectId>();

                    if (entity.GetType() == typeof(Hatch))
                    {
                        associatedIDS = CivilHelper.GetListOfIDS(((Hatch)entity).GetAssociatedObjectIds());

                    }
                    if (entity.GetType() == typeof(Parcel))
                    {
                        associatedIDS = CivilHelper.GetParcelSegmentIDS((Parcel)entity, ta);


                    }

                    if (IsPropRowsExists)
                    {
                        IDSWITHGAEB.Add(entity.Id);
                    }

                    // Each entity goes to exactly one of IDS or IDSWITHGAEB; associated ids are
                    // collected only from tagged entities.
                    if (!IsPropRowsExists)
                    {
                        //Properties with this Phase not exist yet   
                        IDS.Add(entity.ObjectId);

                    }
                    else if (IsPropRowsExists && associatedIDS.Count() > 0)
                    {
                        AllassociatedIDS.AddRange(associatedIDS);
                    }





                }

                // A tagged entity's label is taken out of IDS so that the label is not reported as
                // an untagged object.
                foreach (var item in IDSWITHGAEB)
                {
                    var result = GaebLabels.IsLabelExist(ta, item.Handle);
                    if (result.Item2 != null)
                        IDS.Remove(result.Item2.ObjectId);
                }




                // Associated objects that lack the Phase property were put into IDS by the loop
                // above, and they are removed here. Those that have it never entered IDS, so
                // tagged hatch boundaries and parcel segments end up absent from the result.
                foreach (var Aid in AllassociatedIDS)
                {
                    var entity = ta.GetObject(Aid, OpenMode.ForRead) as DBObject;
                    if (!IsPropertyExistInObject(ta, entity, Phase))
                        IDS.Remove(Aid);

                }
            });
            return IDS;


        }

        /// <summary>
        /// Example: with Phase "" any GAEB set makes the result true at once. With Phase "2", the
        /// result is true only if some GAEB set has a ConstructionPhase property whose stored text
        /// is "2".
        /// </summary>
        public static bool IsPropertyExistInObject(Transaction ta, DBObject _object, string Phase)
        {
            GaebProperties Properties = new GaebProperties();
            var PSIDS = PropertyDataServices.GetPropertySets(_object);
            bool Ret = false;
            foreach (ObjectId item in PSIDS)
            {
                var ps = ta.GetObject(item, OpenMode.ForWrite, false, false) as PropertySet;

                PropertySetDefinition propertySet =
                           ta.GetObject(ps.PropertySetDefinition, OpenMode.ForWrite)
                             as PropertySetDefinition;
                if (propertySet.Name.StartsWith(typeof(GaebProperties).Name))
                {
                    // An empty Phase means "any GAEB data", so the first GAEB set found is enough.
                    if (string.IsNullOrEmpty(Phase))
                    {
                        return true;
                    }
                    foreach (PropertyDefinition pd in propertySet.Definitions)
                    {
                        int i = ps.PropertyNameToId(pd.Name);
                        var vOld = ps.GetAt(i);
                        if (pd.Name.Contains(nameof(Properties.ConstructionPhase)) && Phase == vOld.ToString())

                        {
                            Ret = true;
                            break;
                        }

                    }
                }
            }
            return Ret;
        }

        /// <summary>
        /// Counterpart of AssignProperties over the same three-level walk; it removes, for each
        /// item, the matching set from the objects on its layer.
        /// </summary>
        public static void DeleteProperties(ImportViewModel importViewModel)
        {

            foreach (CategoryViewModel gaebProj in importViewModel.Categories)
            {

                foreach (CategoryViewModel category in gaebProj.Categories)
                {
                    DeletePropertiesToItems(category);

                    foreach (CategoryViewModel itemCatogry in category.Categories)
                    {
                        DeletePropertiesToItems(itemCatogry);
                    }

                }


            }

        }

        /// <summary>
        /// Items with a null Layer are skipped, as on the add path.
        /// </summary>
        private static void DeletePropertiesToItems(CategoryViewModel ItemCatogry)
        {

            if (ItemCatogry.ItemViewModels.Count() == 0)
                return;

            foreach (ItemViewModel Item in ItemCatogry.ItemViewModels.Where(i => !i.Layer.IsNull))
            {
                DeletePropertySetDefinationtoAllEntitiesOnLayer(Item);

            }


        }
        /// <summary>
        /// Unlike the add path, the layer lookup and all removals share one transaction and have no
        /// catch here, so exceptions reach TransactionHelper.Wrap.
        /// </summary>
        private static void DeletePropertySetDefinationtoAllEntitiesOnLayer(ItemViewModel model)
        {
            if (model.Layer.IsNull)
                return;

            List<ObjectId> IDS = new List<ObjectId>();
            TransactionHelper.Wrap(ta =>
            {

                IDS = CivilHelper.GetCivilObjectsOnLayer(ta, model);
                foreach (var ID in IDS)
                {
                    RemoveSepecificItem(ta, ID, model);
                }


            });

        }
        /// <summary>
        /// Attaches the named definition to the object without writing any values. Any exception
        /// while attaching is discarded.
        /// </summary>
        public static void ApplyPropertySetDefination(ObjectId ID, string propSetDefName)
        {
            TransactionHelper.Wrap(ta =>
            {

                try
                {
                    var entity = ta.GetObject(ID, OpenMode.ForWrite) as DBObject;


                    var Sid = GetPropertySetDefinationID(propSetDefName);
                    // Add the Property Set
                    PropertyDataServices.AddPropertySet(entity, Sid);
                }
                catch
                { }

            });



        }
        /// <summary>
        /// Scans the dictionary records for an exact name match and stops at the first one. It
        /// returns new ObjectId() when nothing matches, and records that fail to open are skipped.
        /// </summary>
        public static ObjectId GetPropertySetDefinationID(string name)
        {
            ObjectId ID;
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            DictionaryPropertySetDefinitions dictPropSetDef = new DictionaryPropertySetDefinitions(db);

            ID = new ObjectId();

            TransactionHelper.Wrap(ta =>
            {
                var recIds = dictPropSetDef.Records;
                foreach (ObjectId id in recIds)
                {
                    try
                    {
                        var propSetDef =
                            ta.GetObject(id, OpenMode.ForRead) as PropertySetDefinition;
                        if (propSetDef.Name == name)
                        {
                            ID = id;
                            break;
                        }
                    }
                    catch { }
                }

            });

            return ID;




        }

        /// <summary>
        /// Item1 is true when at least one GAEB set is attached, and Item2 lists those set ids. If
        /// an exception occurs, the ids gathered up to that point are returned.
        /// </summary>
        public static Tuple<bool, ObjectIdCollection> IsObjectHasGaebProperties(Transaction ta, ObjectId ID)
        {
            bool Result = false;
            var Properties = new ObjectIdCollection();
            try
            {
                var _object = ta.GetObject(ID, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
                ObjectIdCollection propSetIds = PropertyDataServices.GetPropertySets(_object);

                foreach (ObjectId psetId in propSetIds)
                {


                    PropertySet pset =
                        ta.GetObject(psetId, OpenMode.ForWrite, false, false)
                            as PropertySet;


                    PropertySetDefinition propertySet =
                        ta.GetObject(pset.PropertySetDefinition,
                                        OpenMode.ForWrite)
                            as PropertySetDefinition;
                    if (propertySet.Name.StartsWith(typeof(GaebProperties).Name))
                    {
                        Result = true;
                        Properties.Add(psetId);
                    }
                }

            }
            catch { }

            return new Tuple<bool, ObjectIdCollection>(Result, Properties);
        }
        /// <summary>
        /// Matches the definition name exactly, unlike the prefix checks elsewhere. Exceptions are
        /// passed to the caller, and GetName relies on this check.
        /// </summary>
        public static bool ObjectHasPropertySet(Transaction ta, ObjectId ID, string PropertyName)
        {
            var Result = false;
            var _object = ta.GetObject(ID, OpenMode.ForWrite);
            ObjectIdCollection propSetIds = PropertyDataServices.GetPropertySets(_object);

            foreach (ObjectId psetId in propSetIds)
            {

                PropertySet pset =
                    ta.GetObject(psetId, OpenMode.ForWrite, false, false)
                        as PropertySet;


                PropertySetDefinition propertySet =
                    ta.GetObject(pset.PropertySetDefinition,
                                    OpenMode.ForWrite)
                        as PropertySetDefinition;

                if (propertySet.Name == PropertyName)
                {
                    Result = true;
                    break;
                }

            }

            return Result;
        }

        /// <summary>
        /// Rebuilds a project, position and objects tree from the GAEB sets on the supported civil
        /// objects. Each GAEB set becomes a GaebPosition. Positions with equal ItemPosition,
        /// ItemOutLineText and project name are merged into one, the object is added to that
        /// position, and the positions are then grouped under their project.
        /// </summary>
        public static IEnumerable<GaebProject> GetAllGaebProjects()
        {
            var gaebPositions = new List<GaebPosition>();
            var Projects = new List<GaebProject>();



            List<ObjectId> IDS = new List<ObjectId>();
            try
            {
                IDS = CivilHelper.GetSupportedCivilObjects();
                TransactionHelper.Wrap(HostApplicationServices.WorkingDatabase, ta =>
                {

                    foreach (var item in IDS)
                    {
                        try
                        {
                            var entity = ta.GetObject(item, OpenMode.ForRead);

                            var ObjIds = PropertyDataServices.GetPropertySets(entity);

                            foreach (ObjectId psetId in ObjIds)
                            {
                                PropertySet pset =
                                    ta.GetObject(psetId, OpenMode.ForWrite, false, false)
                                        as PropertySet;


                                PropertySetDefinition propertySet =
                                    ta.GetObject(pset.PropertySetDefinition,
                                                    OpenMode.ForWrite)
                                        as PropertySetDefinition;
                                string ProjectName = "";
                                // ProjectName is reset for each set, so it only holds the value
                                // from the current set.
                                if (propertySet.Name.StartsWith(typeof(GaebProperties).Name))
                                {
                                    var position = new GaebPosition();
                                    foreach (PropertyDefinition pd in propertySet.Definitions)
                                    {
                                        int i = pset.PropertyNameToId(pd.Name);
                                        var vOld = pset.GetAt(i);
                                        // Properties are found by a substring of the member name,
                                        // and in this else-if chain the first matching member in
                                        // the listed order takes the value.
                                        if (pd.Name.Contains(nameof(position.Properties.ItemCtgy)))
                                        {

                                            try
                                            {
                                                position.Properties.ItemCtgy = vOld.ToString();
                                            }
                                            catch { }
                                        }
                                        else
                                        if (pd.Name.Contains(nameof(position.Properties.ItemID)))
                                        {
                                            try
                                            {
                                                var Test = vOld.ToString();
                                            }
                                            catch { }
                                        }
                                        else if (pd.Name.Contains(nameof(position.Properties.ItemRNoPart)))
                                        {
                                            try
                                            {
                                                position.Properties.ItemRNoPart = vOld.ToString();
                                            }
                                            catch { }
                                        }
                                        else if (pd.Name.Contains(nameof(position.Properties.ItemQU)))
                                        {
                                            try
                                            {
                                                position.Properties.ItemQU = vOld.ToString();
                                            }
                                            catch { }
                                        }
                                        else if (pd.Name.Contains(nameof(position.Properties.ItemPosition)))
                                        {
                                            try
                                            {
                                                position.Properties.ItemPosition = vOld.ToString();
                                            }
                                            catch { }
                                        }
                                        else if (pd.Name.Contains(nameof(position.Properties.ItemOutLineText)))
                                        {
                                            try
                                            {
                                                position.Properties.ItemOutLineText = vOld.ToString();
                                            }
                                            catch { }
                                        }
                                        else if (pd.Name.Contains(nameof(position.Properties.GaebProjectName)))
                                        {
                                            try
                                            {
                                                position.Properties.GaebProjectName = vOld.ToString();
                                                ProjectName = vOld.ToString();
                                            }
                                            catch { }
                                        }


                                    }

                                    // A set without a GaebProjectName property leaves ProjectName
                                    // empty, which produces a project with an empty name.
                                    if (!Projects.Where(p => p.Name == ProjectName).Any())
                                    {
                                        Projects.Add(new GaebProject(ProjectName));
                                    }

                                    // A new position is kept only if no earlier position has the
                                    // same position, outline text and project name.
                                    if (!gaebPositions.Where(p => p.Properties.ItemPosition == position.Properties.ItemPosition
                                                        && p.Properties.ItemOutLineText == position.Properties.ItemOutLineText
                                                        && p.Properties.GaebProjectName == ProjectName
                                    ).Any())
                                    {
                                        gaebPositions.Add(position);
                                    }
                                    // _posi is either the earlier equal position or the one just
                                    // added, so objects sharing the same triple are gathered on
                                    // one shared GaebPosition.
                                    var _posi = gaebPositions.Where(p => p.Properties.ItemPosition == position.Properties.ItemPosition
                                                        && p.Properties.ItemOutLineText == position.Properties.ItemOutLineText
                                                        && p.Properties.GaebProjectName == position.Properties.GaebProjectName
                                    ).FirstOrDefault();
                                    // An object that carries several GAEB sets is added to each of
                                    // their positions.
                                    _posi.Add(entity, ta);

                                }
                            }


                        }
                        catch { }
                    }

                });
                // Each project receives the positions whose project name equals its own.
                foreach (var project in Projects)
                {
                    project.Positions = gaebPositions.Where(p => p.Properties.GaebProjectName == project.Name).ToList();
                }

            }
            catch (Exception ex)
            {
                // If an outer failure is reported here, the projects gathered so far are still
                // returned, and their Positions may not have been assigned.
                ShowMessageBox(ex.Message);
            }

            return Projects;
        }

        /// <summary>
        /// Shows an error box with the exception text and a fixed caption; GetAllGaebProjects is
        /// the only caller.
        /// </summary>
        private static void ShowMessageBox(string message) => MessageBox.Show(message, "GetAllGaebProjects: Fehler beim Lesen der Geab-Eigenschaften", MessageBoxButton.OK, MessageBoxImage.Error);

    }
}
