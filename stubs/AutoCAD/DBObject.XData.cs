// Stand-in for AutoCAD's extended data (XData) of a database object: sections per registered application,
// each starting with the application name (code 1001). Setting XData replaces the sections it names and
// removes those that hold the name alone, as AutoCAD does.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract partial class DBObject
    {
        private readonly List<TypedValue[]> xdata = new List<TypedValue[]>();

        public ResultBuffer XData
        {
            get => xdata.Count == 0 ? null : new ResultBuffer(xdata.SelectMany(s => s).ToArray());
            set
            {
                if (value == null) return;
                var sections = new List<List<TypedValue>>();
                foreach (TypedValue v in value)
                {
                    if (v.TypeCode == (int)DxfCode.ExtendedDataRegAppName) sections.Add(new List<TypedValue>());
                    sections.LastOrDefault()?.Add(v);
                }
                foreach (var section in sections)
                {
                    xdata.RemoveAll(s => (string)s[0].Value == (string)section[0].Value);
                    if (section.Count > 1) xdata.Add(section.ToArray());
                }
            }
        }

        public ResultBuffer GetXDataForApplication(string application)
        {
            var section = xdata.FirstOrDefault(s => string.Equals((string)s[0].Value, application, StringComparison.OrdinalIgnoreCase));
            return section == null ? null : new ResultBuffer(section);
        }
    }
}
