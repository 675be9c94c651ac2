/*
 * Groups the pipes and structures of one named pipe network under a position, with overloaded Add
 * methods choosing the list by argument type. GaebPosition creates one per distinct NetworkName it
 * meets.
 */
using System.Collections.Generic;

namespace GaebImport.ReportHelper.Model
{
    public class GaebPipeNetwork
    {
        public string Name { get; set; }

        public List<GaebPipe> Pipes { get; set; }
        public List<GaebStructure> Structures { get; set; }


        public GaebPipeNetwork(string name)
        {
            Name = name;
            Pipes = new List<GaebPipe>();
            Structures = new List<GaebStructure>();
        }

        public void Add(GaebStructure structure)
        {
            Structures.Add(structure);
        }

        public void Add(GaebPipe pipe)
        {
            Pipes.Add(pipe);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
