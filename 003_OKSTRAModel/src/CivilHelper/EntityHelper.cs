using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using OKSTRA.Model.Export;

using System;

namespace OKSTRA.Model.CivilHelper
{
    /// <summary>
    /// Pairs an alignment element read from the exchange format with a flag telling whether it
    /// already exists in the drawing.
    /// </summary>
    public class EntityHelper
    {
        /// <summary>
        /// Connects AutoCAD and Okstra
        /// </summary>
        public Oklabi.NET.Wrapper.Achselement OkEntity { get; set; }

        /// <summary>
        /// Specifies, whether the entity is allready as an entitty in AutoCAD
        /// </summary>
        public Boolean IsAdded { get; set; }

        /// <summary>
        /// Create an EntityHelper with the informations about an Entity
        /// </summary>
        /// <param name="entity"></param>
        public EntityHelper(Oklabi.NET.Wrapper.Achselement entity)
        {
            // A new helper always starts as not yet added; the caller sets IsAdded once the entity
            // exists in the drawing.
            OkEntity = entity;
            IsAdded = false;
        }
    }
}
