/*
 * Defines a marker attribute for the corridor-related properties of GaebProperties, plus an
 * extension method that tests a reflected property for that marker, so reflection can separate
 * corridor fields from GAEB item fields. GaebProperties holds both groups as strings, with the
 * item group copied from an ItemViewModel.
 */
using System;
using System.Reflection;

namespace GaebImport.Model.Common
{
    public static class GaebAttributeExtension
    {
        /// <summary>
        /// Returns true when the property carries CorridorProperty. Because the attribute disallows
        /// multiples, GetCustomAttribute never meets more than one and so never throws for
        /// ambiguity.
        /// </summary>
        public static bool IsCorridorProperty(this PropertyInfo property)
        {
            if (property.GetCustomAttribute<CorridorProperty>() == null)
            {
                return false;
            }
            return true;
        }
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    internal sealed class CorridorProperty : Attribute
    {
        public CorridorProperty()
        {
        }
    }

    public class GaebProperties
    {

        [CorridorProperty]
        public string BelongsTo { get; set; }

        [CorridorProperty]
        public string AssemblyName { get; set; }

        [CorridorProperty]
        public string SubAssemblyName { get; set; }

        [CorridorProperty]
        public string AssemblyHandle { get; set; }

        [CorridorProperty]
        public string SubAssemblyHandle { get; set; }

        [CorridorProperty]
        public string ShapeCode { get; set; }

        [CorridorProperty]
        public string LinkCode { get; set; }

        [CorridorProperty]
        public string PointCode { get; set; }


        /// <summary>
        /// Item fields filled by SetNormalProperties. They carry no marker, so IsCorridorProperty
        /// returns false for them.
        /// </summary>
        public string ItemCtgy { get; set; }
        public string ItemID { get; set; }
        public string ItemRNoPart { get; set; }
        public string ItemQU { get; set; }
        public string ItemPosition { get; set; }
        public string ItemOutLineText { get; set; }
        public string GaebProjectName { get; set; }
        public string ConstructionPhase { get; set; }

        public GaebProperties()
        {
        }

        /// <summary>
        /// The corridor values default to empty strings, so an item without corridor context gets
        /// empty rather than null corridor properties.
        /// </summary>
        public GaebProperties(Model.ViewModels.ItemViewModel model, string belongsTo = "", string assemblyName = "", string subassemblyName = "", string assemblyHandle = "", string subassemblyHandle = "", string shapeCode = "", string linkCode = "", string pointCode = "")
        {
            SetNormalProperties(model);
            BelongsTo = belongsTo;
            AssemblyName = assemblyName;
            SubAssemblyName = subassemblyName;
            ShapeCode = shapeCode;
            LinkCode = linkCode;
            PointCode = pointCode;
            AssemblyHandle = assemblyHandle;
            SubAssemblyHandle = subassemblyHandle;

        }

        /// <summary>
        /// Category and phase fall back to an empty string when missing. The other fields read
        /// model and model.GAEB.PrjInfo directly, so model and that chain must not be null.
        /// </summary>
        public void SetNormalProperties(Model.ViewModels.ItemViewModel model)
        {
            ItemCtgy = model?._parentCategory?.LabelText ?? "";
            ItemID = model.ID;
            ItemRNoPart = model.RNoPart;
            ItemQU = model.QU;
            ItemPosition = model.Position;
            ItemOutLineText = model.LabelText;
            GaebProjectName = model.GAEB.PrjInfo.NamePrj;
            ConstructionPhase = model?.SelectedPhase ?? "";
        }

        public void SetCorridorProperties()
        {
        }
    }
}
