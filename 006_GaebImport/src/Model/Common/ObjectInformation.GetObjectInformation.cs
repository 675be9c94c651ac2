/*
 * Picks the ObjectInformation subclass that describes a drawing object. The report code and the
 * subclasses that delegate to boundary or base curves use this as their single entry point.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using System.Collections.Generic;
using GaebImport.ReportHelper.Model;
using System;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil;
using static AutoCAD.Extensions.DatabaseServices.TransactionHelper;

namespace GaebImport.Model.Common
{
    public abstract partial class ObjectInformation
    {

        /// <summary>
        /// Matches on the runtime type's simple name rather than on the type itself. A subclass of
        /// a listed type therefore does not match and falls through to UndefinedObject, as does any
        /// type not listed. Example: a lightweight Polyline gives PolyLineObject, while Polyline2d
        /// and Polyline3d have their own classes.
        /// </summary>
        public static ObjectInformation GetObjectInformation(DBObject Object)
        {
            string type = Object.GetType().Name;

            switch (type)
            {
                case "Line":
                    return new LineObject(Object);
                case "Polyline3d":
                    return new PolyLine3dObject(Object);
                case "Polyline2d":
                    return new PolyLine2dObject(Object);
                case "Polyline":
                    return new PolyLineObject(Object);
                case "FeatureLine":
                    return new FeatureLineObject(Object);
                case "Arc":
                    return new ArcObject(Object);
                case "Circle":
                    return new CircleObject(Object);
                case "CogoPoint":
                    return new PointObject(Object);
                case "Hatch":
                    return new HatchObject(Object);
                case "Parcel":
                    return new ParcelObject(Object);
                case "Pipe":
                    return new PipeObject(Object);
                case "Structure":
                    return new StructureObject(Object);
                case "PressurePipe":
                    return new PressurePipeObject(Object);
                case "PressureFitting":
                    return new PressureFittingObject(Object);
                case "Solid3d":
                    return new Solid3DOject(Object);
            }
            return new UndefinedObject(Object);

        }
    }
}
