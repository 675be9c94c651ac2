/*
 * Names a project and holds its list of GaebPosition entries, starting empty.
 */
using System.Collections.Generic;

namespace GaebImport.ReportHelper.Model
{
    public class GaebProject
    {
        public string Name { get; set; }

        public List<GaebPosition> Positions { get; set; }

        public GaebProject(string name)
        {
            Name = name;
            Positions = new List<GaebPosition>();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
