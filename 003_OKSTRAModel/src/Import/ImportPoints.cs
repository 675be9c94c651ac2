using Autodesk.Aec.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Oklabi.NET.Wrapper;
using Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte;
using System.Xml.Linq;
using static AutoCAD.Extensions.DatabaseServices.DefaultIdContextExtensions;
using Autodesk.Aec.ApplicationServices;
using APP = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace OKSTRA.Model.Import
{
    /// <summary>
    /// Holds no members; any code that uses it relies only on the type.
    /// </summary>
    public class ImportPoints
    {
    }
}
