/*
 * Collects the drawing objects assigned to one GAEB position and totals their quantities by kind.
 * Add asks ObjectInformation for the object's GAEB type string and routes it to a list. Lines,
 * hatches, points and solids go directly into their lists. Gravity pipes and structures go into a
 * GaebPipeNetwork keyed by network name, and pressure pipes and fittings into a
 * GaebPressurePipeNetwork. Each wrapper created gets this position as its back link, and the
 * GetTotal methods add up the values stored at construction. Properties carries the position's
 * descriptive data and supplies ToString.
 */
using Autodesk.AutoCAD.DatabaseServices;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using GaebImport.Model;
using GaebImport.Model.Common;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Civil.DatabaseServices.Styles;
using Autodesk.Civil.ApplicationServices;
using System;

namespace GaebImport.ReportHelper.Model
{
    public class GaebPosition
    {

        public GaebProperties Properties { get; set; }
        public List<GaebCurve> Lines { get; set; }
        public List<GaebHatch> Hatches { get; set; }

        public List<GaebPoint> Points { get; set; }
        public List<GaebPipeNetwork> Networks { get; set; }
        public List<GaebPressurePipeNetwork> PressurePipeNetworks { get; set; }

        public List<GaebSolid> Solids { get; set; }
        /// <summary>
        /// Every list starts empty, so each total returns 0.0 until Add has put something in it.
        /// </summary>
        public GaebPosition()
        {
            Lines = new List<GaebCurve>();
            Hatches = new List<GaebHatch>();
            Points = new List<GaebPoint>();
            Networks = new List<GaebPipeNetwork>();
            PressurePipeNetworks = new List<GaebPressurePipeNetwork>();
            Solids = new List<GaebSolid>();
            Properties = new GaebProperties();
        }

        /// <summary>
        /// The type string is fetched again for each comparison, and the first matching branch
        /// wins. An object whose type matches none of the literals is ignored without error.
        /// </summary>
        public void Add(DBObject Object, Transaction ta)
        {
            if (ObjectInformation.GetObjectInformation(Object).GetGaebType() == "Linie")
            {
                Lines.Add(new GaebCurve(this, Object, ta));
            }
            else if (ObjectInformation.GetObjectInformation(Object).GetGaebType() == "Fläche")
            {
                Hatches.Add(new GaebHatch(this, Object, ta));
            }
            else if (ObjectInformation.GetObjectInformation(Object).GetGaebType() == "Punkt")
            {

                Points.Add(new GaebPoint(this, Object, ta));
            }
            else if (ObjectInformation.GetObjectInformation(Object).GetGaebType() == "Haltung")
            {
                // Finds or creates the network by NetworkName before adding, so pipes of one
                // network land in one group. For example, pipes from networks "A", "A" and "B"
                // give two GaebPipeNetwork entries holding two pipes and one pipe.
                var pipe = (Pipe)Object;
                if (!Networks.Any(n => n.Name == pipe.NetworkName))
                {
                    Networks.Add(new GaebPipeNetwork(pipe.NetworkName));
                }
                Networks.Where(n => n.Name == pipe.NetworkName).FirstOrDefault().Add(new GaebPipe(this, Object, ta));
            }
            else if (ObjectInformation.GetObjectInformation(Object).GetGaebType() == "Schächte/Bauwerke")
            {
                // Structures share the Networks list with gravity pipes, so a structure and a pipe
                // with the same NetworkName end up in the same GaebPipeNetwork.
                var str = (Structure)Object;
                if (!Networks.Any(n => n.Name == str.NetworkName))
                {
                    Networks.Add(new GaebPipeNetwork(str.NetworkName));
                }
                Networks.Where(n => n.Name == str.NetworkName).FirstOrDefault().Add(new GaebStructure(this, Object, ta));
            }
            else if (ObjectInformation.GetObjectInformation(Object).GetGaebType() == "Druckleitung")
            {
                // Pressure pipes and fittings are grouped the same way, but in the separate
                // PressurePipeNetworks list.
                var pipe = (PressurePipe)Object;
                if (!PressurePipeNetworks.Any(n => n.Name == pipe.NetworkName))
                {
                    PressurePipeNetworks.Add(new GaebPressurePipeNetwork(pipe.NetworkName));
                }
                PressurePipeNetworks.Where(n => n.Name == pipe.NetworkName).FirstOrDefault().Add(new GaebPressurePipe(this, Object, ta));
            }
            else if (ObjectInformation.GetObjectInformation(Object).GetGaebType() == "Anschlussstüke")
            {
                var str = (PressureFitting)Object;
                if (!PressurePipeNetworks.Any(n => n.Name == str.NetworkName))
                {
                    PressurePipeNetworks.Add(new GaebPressurePipeNetwork(str.NetworkName));
                }
                PressurePipeNetworks.Where(n => n.Name == str.NetworkName).FirstOrDefault().Add(new GaebPressureFittting(this, Object, ta));
            }
            else if (ObjectInformation.GetObjectInformation(Object).GetGaebType() == "Volumen")
            {
                Solids.Add(new GaebSolid(this, Object, ta));
            }



        }

        /// <summary>
        /// Sums TotalLength over Lines; for two curves of 12.5 and 7.5 it returns 20.0.
        /// </summary>
        public double GetTotalLineLenth()
        {
            double total = 0.0;
            foreach (GaebCurve curve in Lines)
            {
                total = total + curve.TotalLength;
            }
            return total;
        }

        public double GetTotalPoints()
        {
            double total = 0.0;
            foreach (GaebPoint point in Points)
            {
                total = total + point.TotalLength;
            }
            return total;
        }
        public double GetTotalHatchArea()
        {
            double total = 0.0;
            foreach (GaebHatch hatch in Hatches)
            {
                total = total + hatch.TotalArea;
            }
            return total;
        }
        /// <summary>
        /// Walks every gravity network and adds its pipes' lengths; structures are excluded here
        /// and totalled by GetTotalStructureDiameterOrWidth.
        /// </summary>
        public double GetTotalPipeLength()
        {
            double total = 0.0;
            foreach (GaebPipeNetwork network in Networks)
            {
                foreach (GaebPipe pipe in network.Pipes)
                {
                    total = total + pipe.TotalLength;
                }
            }
            return total;
        }
        /// <summary>
        /// Same walk as GetTotalPipeLength, but over pressure networks and only their pressure
        /// pipes; fittings are not included.
        /// </summary>
        public double GetTotalPressurePipeLength()
        {
            double total = 0.0;
            foreach (GaebPressurePipeNetwork network in PressurePipeNetworks)
            {
                foreach (GaebPressurePipe pipe in network.PressurePipes)
                {
                    total = total + pipe.TotalLength;
                }
            }
            return total;
        }
        /// <summary>
        /// Sums the TotalLength value stored on each structure across all gravity networks.
        /// </summary>
        public double GetTotalStructureDiameterOrWidth()
        {
            double total = 0.0;
            foreach (GaebPipeNetwork network in Networks)
            {
                foreach (GaebStructure str in network.Structures)
                {
                    total = total + str.TotalLength;
                }
            }
            return total;
        }
        /// <summary>
        /// Sums TotalVolume over Solids, starting from 0.0.
        /// </summary>
        public double GetTotalVolume()
        {
            double total = 0.0;
            foreach (GaebSolid solid in Solids)
            {
                total = total + solid.TotalVolume;
            }
            return total;
        }


        public override string ToString()
        {
            return Properties.ItemPosition;
        }
    }
}
