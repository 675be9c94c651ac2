/*
 * Groups the pressure pipes and fittings of one named pressure network under a position. The
 * overloaded Add methods choose the list by argument type, and GaebPosition creates one instance
 * per distinct NetworkName.
 */
using System.Collections.Generic;

namespace GaebImport.ReportHelper.Model
{
    public class GaebPressurePipeNetwork
    {
        public string Name { get; set; }

        public List<GaebPressurePipe> PressurePipes { get; set; }
        public List<GaebPressureFittting> Fittings { get; set; }

        public GaebPressurePipeNetwork(string name)
        {
            Name = name;
            PressurePipes = new List<GaebPressurePipe>();
            Fittings = new List<GaebPressureFittting>();
        }

        public void Add(GaebPressureFittting fitting)
        {
            Fittings.Add(fitting);
        }

        public void Add(GaebPressurePipe pipe)
        {
            PressurePipes.Add(pipe);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
