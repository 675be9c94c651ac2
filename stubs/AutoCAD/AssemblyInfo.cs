// Stand-in assembly: the other stand-ins (Civil 3D, AEC, Map, the helper library) read the drawing-file
// hooks of the database objects.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("AeccDbMgd")]
[assembly: InternalsVisibleTo("AecBaseMgd")]
[assembly: InternalsVisibleTo("ManagedMapApi")]
[assembly: InternalsVisibleTo("AutoCAD.Extensions")]
[assembly: InternalsVisibleTo("AcadHost")]
