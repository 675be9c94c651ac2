/*
 * Builds a display tree of a Civil 3D corridor and reads corridor details back from 3D solids.
 * GetCorridorObjects walks corridor, baselines, regions, distinct assemblies, applied
 * subassemblies, coded shapes, links and points inside one Wrap transaction, nesting a
 * CorridorObject for each level. It names subassemblies through GetSubAssemblyNameByID.
 * CorridorSolidProperties.Initialise works the other way: it takes a solid's layer as the
 * subassembly name, then scans the solid's property sets, matching each property name against
 * English, German and cpi-prefixed aliases to fill its string fields.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using GaebImport.Model.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using static AutoCAD.Extensions.DatabaseServices.TransactionHelper;
using Autodesk.Aec.PropertyData.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using System.Windows;

namespace GaebImport.Model.Common
{
	public partial class CorridorHelper
    {
        /// <summary>
        /// Returns a list that holds the corridor root node; every deeper level hangs off
        /// ChildObjects, so callers traverse from that root. Every database object is opened
        /// ForRead in the transaction Wrap passes in, and all reading happens inside that lambda,
        /// so no opened object is used after the transaction.
        /// </summary>
        public static List<CorridorObject> GetCorridorObjects(ObjectId CorridorId)
        {
            List<CorridorObject> corridorObjects = new List<CorridorObject>();
            Wrap(ta =>
            {
                var corridor = (Corridor)ta.GetObject(CorridorId, OpenMode.ForRead);
                // The corridor, baseline and region nodes are built with their parent passed to
                // the constructor. Assembly nodes and everything below them are linked only
                // through ChildObjects.Add.
                var corridorParent = new CorridorObject()
                {
                    Name = corridor.Name,
                    PropertyType = CorridorPropertyType.Corridor,
                    Visibility1 = Visibility.Collapsed,

                };

                foreach (Autodesk.Civil.DatabaseServices.Baseline baseline in corridor.Baselines)
                {
                    var baseLineParent = new CorridorObject(corridorParent)
                    {
                        Name = baseline.Name,
                        PropertyType = CorridorPropertyType.BaseLine,
                        Visibility1 = Visibility.Collapsed,
                    };

                    foreach (Autodesk.Civil.DatabaseServices.BaselineRegion region in baseline.BaselineRegions)
                    {
                        var RegionParent = new CorridorObject(baseLineParent)
                        {
                            Name = region.Name,
                            PropertyType = CorridorPropertyType.Region,
                            Visibility1 = Visibility.Collapsed,

                        };

                        // A region can list several applied assemblies that share one AssemblyId,
                        // so they are grouped and the first entry of each group supplies the node
                        // and its subassemblies. Example: applied assemblies referring to A, A and
                        // B give two nodes, with A built from its first entry.
                        foreach (var group in region.AppliedAssemblies.GroupBy(a => a.AssemblyId))
                        {
                            var assembly = group.First();

                            var assemblyNode = new CorridorObject
                            {
                                Name = GetAssemblyNameByID(ta, assembly.AssemblyId),
                                PropertyType = CorridorPropertyType.Assembly,
                                Visibility1 = Visibility.Collapsed,
                                ObjectHandle = assembly.AssemblyId.Handle,
                            };

                            // Subassembly nodes keep the default Visibility1, unlike the four
                            // levels above, and carry the subassembly handle so the node can be
                            // traced back to the drawing.
                            foreach (var SubAssembly in assembly.GetAppliedSubassemblies())
                            {
                                var SubAssemblyNode = new CorridorObject
                                {
                                    Name = GetSubAssemblyNameByID(ta, SubAssembly.SubassemblyId),
                                    PropertyType = CorridorPropertyType.Subassembly,
                                    ObjectHandle = SubAssembly.SubassemblyId.Handle,
                                };

                                foreach (var shape in SubAssembly.Shapes)
                                {
                                    // A shape with no corridor code is skipped together with its
                                    // links and points. A coded shape is named after its first
                                    // code only.
                                    if (shape.CorridorCodes.FirstOrDefault() != null)
                                    {
                                        var ShapeNode = new CorridorObject
                                        {
                                            Name = shape.CorridorCodes.First().ToString(),
                                            PropertyType = CorridorPropertyType.ShapeCode,
                                            IsExpanded = false
                                        };

                                        foreach (var lineCodeObjects in shape.CalculatedLinks)
                                        {
                                            // Unlike shapes, links and points without a code are
                                            // still added, with an empty string as the name.
                                            var linkNode = new CorridorObject
                                            {
                                                Name = lineCodeObjects.CorridorCodes.FirstOrDefault() != null ? lineCodeObjects.CorridorCodes.FirstOrDefault().ToString() : "",
                                                PropertyType = CorridorPropertyType.LineCode,
                                                IsExpanded = false
                                            };

                                            foreach (var pointCodeObjects in lineCodeObjects.CalculatedPoints)
                                            {
                                                var pointNode = new CorridorObject
                                                {
                                                    Name = pointCodeObjects.CorridorCodes.FirstOrDefault() != null ? pointCodeObjects.CorridorCodes.FirstOrDefault().ToString() : "",
                                                    PropertyType = CorridorPropertyType.PointCode,
                                                    IsExpanded = false
                                                };

                                                linkNode.ChildObjects.Add(pointNode);
                                            }
                                            ShapeNode.ChildObjects.Add(linkNode);
                                        }
                                        SubAssemblyNode.ChildObjects.Add(ShapeNode);
                                    }
                                }
                                // Each node is attached to its parent only after its own children
                                // are filled, so every Add hands over a complete subtree.
                                assemblyNode.ChildObjects.Add(SubAssemblyNode);
                            }
                            RegionParent.ChildObjects.Add(assemblyNode);
                        }
                        baseLineParent.ChildObjects.Add(RegionParent);
                    }
                    corridorParent.ChildObjects.Add(baseLineParent);
                }
                corridorObjects.Add(corridorParent);
            });


            return corridorObjects;
        }

        /// <summary>
        /// When the subassembly has a side, the side is appended. For example, a subassembly named
        /// Lane gives Lane- followed by the Side enum name. Otherwise the bare name is returned,
        /// which keeps sided copies apart in the tree.
        /// </summary>
        static string GetSubAssemblyNameByID(Transaction ta, ObjectId SubAssemblyId)
        {
            var subAssembly = (Subassembly)ta.GetObject(SubAssemblyId, OpenMode.ForRead);

            if (subAssembly.HasSide)
            {
                return subAssembly.Name + "-" + subAssembly.Side.ToString();
            }
            return subAssembly.Name;
        }
    }

	/// <summary>
	/// Corridor details recovered from a 3D solid. SubassemblyName comes from the layer, and every
	/// other field stays null when no matching property is found.
	/// </summary>
	public class CorridorSolidProperties
	{
		/// <summary>
		/// Alias sets for each target field cover English, German and cpi-prefixed property names.
		/// HashSet&lt;string&gt; uses the default case-sensitive comparer, which is why spellings
		/// such as CodeName and Codename are both listed.
		/// </summary>
		static HashSet<string> AssemblyStr = new HashSet<string> { "AssemblyName", "Querschnittname", "cpiAssemblyName" };
		static HashSet<string> BaselineStr = new HashSet<string> { "BaselineName", "Basislinienname", "cpiBaselineName" };
		static HashSet<string> CodeStr = new HashSet<string> { "CodeName", "Codename" };
		static HashSet<string> CorridorStr = new HashSet<string> { "CorridorName", "3DProfilkörpername" };
		static HashSet<string> RegionStr = new HashSet<string> { "RegionName", "Bereichsname" };
		static HashSet<string> StartStationStr = new HashSet<string> { "StartStation", "Anfangsstation", "cpiStartStation" };
		static HashSet<string> EndStationStr = new HashSet<string> { "EndStation", "Endstation", "cpiEndStation" };
		static HashSet<string> SubAssemblyHandleStr = new HashSet<string> { "SubassemblyHandle", "cpiSubassemblyHandle", "Querschnittsbestandteil-Referenz" };
        public string AssemblyName;
        public string BaselineName;
        public string CodeName;
        public string CorridorName;
        public string RegionName;
        public string SubassemblyName;
        public string StartStation;
        public string EndStation;
        public string SubassemblyHandle;


		/// <summary>
		/// Visits every property definition of every property set attached to the solid. The first
		/// alias set in the else-if chain that contains a property's name decides which field it
		/// fills. If one field is matched in more than one set, the value read last wins. Matched
		/// values must be strings or null for the casts to succeed. The instance created before
		/// Wrap is what the lambda returns and what Wrap passes back.
		/// </summary>
		public static CorridorSolidProperties Initialise(ObjectId<Solid3d> solidId)
		{
			CorridorSolidProperties solidProperties = new CorridorSolidProperties();
			return Wrap(ta =>
			{
				var solid = solidId.GetObject(OpenMode.ForRead);
				// The layer is recorded before any property set is read, so it is set even when
				// the solid has no property sets.
				solidProperties.SubassemblyName = solid.Layer;
				foreach (ObjectId id in Autodesk.Aec.PropertyData.DatabaseServices.PropertyDataServices.GetPropertySets(solid))
				{
					Autodesk.Aec.PropertyData.DatabaseServices.PropertySet ps = ta.GetObject(id, OpenMode.ForRead) as Autodesk.Aec.PropertyData.DatabaseServices.PropertySet;

					Autodesk.Aec.PropertyData.DatabaseServices.PropertySetDefinition psDef = ta.GetObject(ps.PropertySetDefinition, OpenMode.ForRead) as PropertySetDefinition;

					foreach (Autodesk.Aec.PropertyData.DatabaseServices.PropertyDefinition propDef in psDef.Definitions)
					{
						// The loop iterates definitions rather than values, so each value is
						// looked up by name through PropertyNameToId.
						Object propertyValue = ps.GetAt(ps.PropertyNameToId(propDef.Name));

						if (CorridorStr.Contains(propDef.Name))
						{
							solidProperties.CorridorName = (string)propertyValue;
						}
						else if (BaselineStr.Contains(propDef.Name))
						{
							solidProperties.BaselineName = (string)propertyValue;
						}
						else if (RegionStr.Contains(propDef.Name))
						{
							solidProperties.RegionName = (string)propertyValue;
						}
						else if (AssemblyStr.Contains(propDef.Name))
						{
							solidProperties.AssemblyName = (string)propertyValue;
						}
						else if (CodeStr.Contains(propDef.Name))
						{
							solidProperties.CodeName = (string)propertyValue;
						}
						else if (StartStationStr.Contains(propDef.Name))
						{
							solidProperties.StartStation = (string)propertyValue;
						}
						else if (EndStationStr.Contains(propDef.Name))
						{
							solidProperties.EndStation = (string)propertyValue;
						}
						else if (SubAssemblyHandleStr.Contains(propDef.Name))
						{
							solidProperties.SubassemblyHandle = (string)propertyValue;
						}

					}
				}

				return solidProperties;
			});
		}
	}
}
