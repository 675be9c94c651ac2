/*
 * Collects superelevation data from every alignment in the working database for export, and
 * defines the CSV row layout for superelevation tables. For each alignment with critical stations,
 * GetSuperElevationData builds one record. The record's first offset entry is always the axis
 * (Achselage, number 0), followed by one entry per cross-segment type that yielded at least one
 * slope. Slopes are stored as percentages and sorted by station. SuperElevationCSV is a flat row
 * whose properties carry CsvHelper column names and default to zero values.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.Configuration.Attributes;
using Microsoft.Win32;
using OKSTRA.Model.Export;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace OKSTRA.Model.CivilHelper
{
    public class SuperelevationHelper
    {
        public static List<ExportableSuperelevation> GetSuperElevationData(CivilDocument civilDoc)
        {
            // Alignment names are gathered once, before the transaction, and the same list is
            // attached to every record.
            var AllAlignments = AlignmentHelper.GetAllAlignmentNames();
            List<ExportableSuperelevation> ListofSuperelevations = new List<ExportableSuperelevation>();

            // All reads happen inside one transaction run by TransactionHelper.Wrap; the three
            // flags are passed as false.
            TransactionHelper.Wrap(ta =>
            {
                List<ObjectId<Autodesk.Civil.DatabaseServices.Alignment>> AlignmentIDList = HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Autodesk.Civil.DatabaseServices.Alignment>();
                foreach (ObjectId<Autodesk.Civil.DatabaseServices.Alignment> AlignmentID in AlignmentIDList)
                {
                    Autodesk.Civil.DatabaseServices.Alignment alignment = (Autodesk.Civil.DatabaseServices.Alignment)ta.GetObject((ObjectId)AlignmentID, OpenMode.ForRead);

                    if (alignment.SuperelevationCriticalStations != null && alignment.SuperelevationCriticalStations.Count != 0)
                    {
                        ExportableSuperelevation Superelevation = new ExportableSuperelevation(AlignmentID)
                        {
                            AlignmentName = alignment.Name,
                            StartStation = alignment.StartingStation,
                            EndStation = alignment.EndingStation,
                            AllAlignments = AllAlignments,
                        };

                        OffsetAlignmentData OffsetAlignment = new OffsetAlignmentData() 
                        { 
                            SpurName = SpurMapping.Achselage.ToString(), 
                            OkstraSpurNumber = 0,
                            SpurC3D = SpurMapping.Achselage
                        };
                        Superelevation.OffsetAlignmentData.Add(OffsetAlignment);
                        // Every value of SuperelevationCrossSegmentType is tried, whether or not
                        // the alignment uses that segment.
                        foreach (SuperelevationCrossSegmentType type in Enum.GetValues(typeof(SuperelevationCrossSegmentType)))
                        {
                            // A SpurMapping member with exactly the same name as the segment type
                            // must exist, since First throws when none does; its integer value
                            // becomes the OKSTRA track number.
                            SpurMapping RoadWay = Enum.GetValues(typeof(SpurMapping)).Cast<SpurMapping>().First(t => t.ToString() == type.ToString());
                            OffsetAlignmentData OffsetAlignment2 = new OffsetAlignmentData() 
                            { 
                                SpurName = RoadWay.ToString(), 
                                OkstraSpurNumber = (int)RoadWay,
                                SpurC3D = RoadWay
                            };
                            foreach (SuperelevationCriticalStation SuperelevationCriticalStation in alignment.SuperelevationCriticalStations)
                            {
                                // A station for which GetSlope throws is left out of this
                                // segment's data without notice.
                                try
                                {
                                    double SlopeValue = SuperelevationCriticalStation.GetSlope(type);
                                    // The slope is scaled by 100, so a returned -0.025 is stored
                                    // as -2.5.
                                    SEData Station = new SEData()
                                    {
                                        Station = SuperelevationCriticalStation.Station,
                                        Slope = SlopeValue * 100
                                    };
                                    OffsetAlignment2.SuperElevationData.Add(Station);
                                }
                                catch { }
                            }
                            // Sorting by station makes the data independent of the order in which
                            // the alignment returns its critical stations.
                            OffsetAlignment2.SuperElevationData = OffsetAlignment2.SuperElevationData.OrderBy(s => s.Station).ToList();
                            // A segment type with no readable slope at any station is dropped
                            // rather than exported empty.
                            if (OffsetAlignment2.SuperElevationData.Count > 0)
                            {
                                Superelevation.OffsetAlignmentData.Add(OffsetAlignment2);
                            }
                        }
                        // A count of 1 means only the axis entry is present, so that alignment
                        // yields no record.
                        if (Superelevation.OffsetAlignmentData.Count > 1)
                        {
                            ListofSuperelevations.Add(Superelevation);
                        }
                    }
                }
            }, false, false, false);
            return ListofSuperelevations;
        }
    }
    /// <summary>
    /// One row of a superelevation CSV table; every value is a preformatted string, so units and
    /// percent signs are written exactly as stored.
    /// </summary>
    public class SuperElevationCSV
    {
        /// <summary>
        /// Defaults describe an empty row at station 0m, with zero smoothing length and all eight
        /// cross slopes at zero.
        /// </summary>
        public SuperElevationCSV()
        {
            SuperelevationRegion = "";
            Station = "0m";
            Description = "";
            SmoothingCurveLength = "0.00";
            // Percent format under the invariant culture gives "0.00 %", and removing the space
            // leaves "0.00%"; each slope column uses the same expression.
            LeftOutShoulderCrossSlope = 0.0.ToString("p", System.Globalization.CultureInfo.InvariantCulture).Replace(" ", "");
            LeftOutLaneCrossSlope = 0.0.ToString("p", System.Globalization.CultureInfo.InvariantCulture).Replace(" ", "");
            LeftInLaneCrossSlope = 0.0.ToString("p", System.Globalization.CultureInfo.InvariantCulture).Replace(" ", "");
            LeftInShoulderCrossSlope = 0.0.ToString("p", System.Globalization.CultureInfo.InvariantCulture).Replace(" ", "");
            RightOutShoulderCrossSlope = 0.0.ToString("p", System.Globalization.CultureInfo.InvariantCulture).Replace(" ", "");
            RightOutLaneCrossSlope = 0.0.ToString("p", System.Globalization.CultureInfo.InvariantCulture).Replace(" ", "");
            RightInLaneCrossSlope = 0.0.ToString("p", System.Globalization.CultureInfo.InvariantCulture).Replace(" ", "");
            RightInShoulderCrossSlope = 0.0.ToString("p", System.Globalization.CultureInfo.InvariantCulture).Replace(" ", "");
        }
        /// <summary>
        /// CsvHelper's Name attribute sets the header text for this column instead of the property
        /// name.
        /// </summary>
        [Name("Superelevation Region")]
        public string SuperelevationRegion { get; set; }
        [Name("Station")]
        public string Station { get; set; }
        [Name("Description")]
        public string Description { get; set; }
        [Name("Smoothing Curve Length")]
        public string SmoothingCurveLength { get; set; }
        [Name("Left Outside Shoulder")]
        public string LeftOutShoulderCrossSlope { get; set; }
        [Name("Left Outside Lane")]
        public string LeftOutLaneCrossSlope { get; set; }
        [Name("Left Inside Lane")]
        public string LeftInLaneCrossSlope { get; set; }
        [Name("Left Inside Shoulder")]
        public string LeftInShoulderCrossSlope { get; set; }
        [Name("Right Outside Shoulder")]
        public string RightOutShoulderCrossSlope { get; set; }
        [Name("Right Outside Lane")]
        public string RightOutLaneCrossSlope { get; set; }
        [Name("Right Inside Lane")]
        public string RightInLaneCrossSlope { get; set; }
        [Name("Right Inside Shoulder")]
        public string RightInShoulderCrossSlope { get; set; }
    }
   
}
