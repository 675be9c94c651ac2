/*
 * Runs the surface offset command from the constructor. It checks by reflection that TinSurface
 * has CreateSolidsAtDepth, then asks for a TIN surface and an offset. It passes both to
 * GeometryModification.ExecuteAlgorithm under a wait cursor.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using SurfaceOffset.Helpers;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using acApp = Autodesk.AutoCAD.ApplicationServices.Application;


namespace SurfaceOffset {
    public class ExecuteSurfaceOffset {
        public ExecuteSurfaceOffset() {
            var methodInfo = typeof(TinSurface).GetMethod("CreateSolidsAtDepth");
            if (methodInfo == null) {
                MessageBox.Show("The app only works on Civil3D version 2020.1 or higher! Please update your CIVIL3D");
                return;
            }
            ObjectId surfaceId = CivilHelper.GetSurfaceBySelection();
            // A null id means nothing usable was selected or the prompt was cancelled, so the
            // command stops quietly.
            if (surfaceId.IsNull) {
                return;
            }
            double offsetValue = CivilHelper.GetOffsetValueFromUser();
            // NaN is the helper's signal that no offset was accepted.
            if (double.IsNaN(offsetValue)) {
                return;
            }
            Mouse.OverrideCursor = Cursors.Wait;
            GeometryModification.ExecuteAlgorithm(surfaceId, offsetValue);
            Mouse.OverrideCursor = Cursors.Arrow;
        }
    }
}
