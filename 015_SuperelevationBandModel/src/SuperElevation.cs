using SuperelevationBand.Model.Data;
using Autodesk.Civil.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;
using Autodesk.Civil;
using System.Globalization;
using CsvHelper.TypeConversion;
using CsvHelper;
using Station = AutoCAD.Extensions.Civil.DatabaseServices.Station;

namespace SuperelevationBand.Model;

public class SuperElevation
{
    /// <summary>
    /// Method to create the CSV file based on a region in the Road project
    /// </summary>
    /// <param name="ta"></param> Transaction
    /// <param name="mainAlignment"></param> Alignment object for obtaining information
    /// <param name="leftAlignment"></param> Alignment object for obtaining information
    /// <param name="rightAlignment"></param> Alignment object for obtaining information
    /// <param name="mainProfile"></param> Profile object for obtaining information
    /// <param name="leftProfile"></param> Profile object for obtaining information
    /// <param name="rightProfile"></param> Profile object for obtaining information
    /// <param name="IsWithSampleLine"></param> Define if it's necesary to create a CSV considerating just the Profile or a Profile and Sample Lines
    /// <param name="SampleLineStations"></param> Sample Lines Stations
    public static void CreateCSV(
    Transaction ta,
    ObjectId<Alignment> mainAlignment,
    ObjectId<Alignment> leftAlignment,
    ObjectId<Alignment> rightAlignment,
    ObjectId<Profile> mainProfile,
    ObjectId<Profile> leftProfile,
    ObjectId<Profile> rightProfile, bool IsWithSampleLine, List<Double> SampleLineStations)
    {
        // Any unset alignment or profile makes the whole call do nothing: no CSV is written and
        // nothing is imported, so the six selections are required together.
        if (mainAlignment.IsNull || leftAlignment.IsNull || rightAlignment.IsNull || mainProfile.IsNull || leftProfile.IsNull || rightProfile.IsNull)
        {
            return;
        }
        List<SuperElevationCSV> superelevations = new List<SuperElevationCSV>();
        // Only the name is derived from a fresh temp file. The ".csv" extension gives a separate
        // path, which the StreamWriter below creates.
        var tempFileName = Path.ChangeExtension(System.IO.Path.GetTempFileName(), "csv");

        Autodesk.Civil.DatabaseServices.Alignment MainAlignment = CivilExplorer.GetAlignment(ta, mainAlignment);
        Autodesk.Civil.DatabaseServices.Alignment LeftAlignment = CivilExplorer.GetAlignment(ta, leftAlignment);
        Autodesk.Civil.DatabaseServices.Alignment RightAlignment = CivilExplorer.GetAlignment(ta, rightAlignment);
        Autodesk.Civil.DatabaseServices.Profile MainProfile = CivilExplorer.GetProfile(ta, mainProfile);
        Autodesk.Civil.DatabaseServices.Profile LeftProfile = CivilExplorer.GetProfile(ta, leftProfile);
        Autodesk.Civil.DatabaseServices.Profile RightProfile = CivilExplorer.GetProfile(ta, rightProfile);
        if (IsWithSampleLine)
        {
            CalculateSuperelevationAtStations(SampleLineStations, MainAlignment, LeftAlignment, RightAlignment, MainProfile, LeftProfile, RightProfile, superelevations);
        }
        else
        {
            // This set is only used to choose a branch. Whether superelevation stations exist
            // decides between critical-station rows and plain geometry rows.
            List<Autodesk.Civil.DatabaseServices.Station> SuperelevationPoints = MainAlignment.GetStationSet(StationTypes.Superelevation).ToList<Autodesk.Civil.DatabaseServices.Station>();
            List<Autodesk.Civil.DatabaseServices.Station> GeometryPoints = MainAlignment.GetStationSet(StationTypes.Geometry).ToList<Autodesk.Civil.DatabaseServices.Station>();
            //Verify if Superelevation Points exists
            if (SuperelevationPoints.Count > 0)
            {
                CalculateSuperelevationForSuperelevationPoints(GeometryPoints, MainAlignment, LeftAlignment, RightAlignment, MainProfile, LeftProfile, RightProfile, superelevations);
            }
            else
            {
                CalculateSuperelevationForGeometryStations(GeometryPoints, MainAlignment, LeftAlignment, RightAlignment, MainProfile, LeftProfile, RightProfile, superelevations);
            }
        }

        using (var csvwriter = new StreamWriter(tempFileName))
        {
            using (var csv = new CsvWriter(csvwriter))
            {
                // Invariant culture keeps the decimal point as "." so the comma delimiter cannot
                // clash with decimal separators of the user's locale.
                csv.Configuration.CultureInfo = CultureInfo.InvariantCulture;
                csv.Configuration.Delimiter = ",";
                // One row is written per SuperElevationCSV in list order, with headers taken from
                // the [Name] attributes. Row order is the order the Calculate methods added them:
                // start, inner stations, end.
                csv.WriteRecords(superelevations);
                
            }
        }
        // The import runs only after both writers are disposed, so the file is flushed and
        // closed before it is read. Any import failure is passed on to the caller.
        SuperelevationCurveCollection.ImportSuperelevationDataFromFile(tempFileName, mainAlignment, true);
    }
    /// <summary>
    /// Gets the number of region in a Road project checking if the station is between the station start and station end of the region
    /// </summary>
    /// <param name="alignment"></param> Alignment object for obtaining information
    /// <param name="s"></param> Station to be verified
    /// <returns></returns>
    private static string GetSuperElevationRegionNumber(Autodesk.Civil.DatabaseServices.Alignment alignment, double s)
    {
        string regionNumber = "";
        var count = 1;
        // Regions are numbered from 1 in the order of SuperelevationCurves. Both ends are
        // inclusive, so a station shared by two curves gets the earlier number. A station outside
        // every curve gives "".
        foreach (var superElevationCurves in alignment.SuperelevationCurves)
        {
            if (s >= superElevationCurves.StartStation && s <= superElevationCurves.EndStation)
            {
                regionNumber = count.ToString();
                break;
            }
            count++;
        }
        return regionNumber;
    }

    /// <summary>
    /// Translates an integer into a description
    /// </summary>
    /// <param name="type"></param>  Integer that represent a kind of Superelevation Critical Station
    /// <returns></returns>
    private static string GetStationGeometricDescription(SuperelevationCriticalStationType type)
    {
        // Unlisted station types return "", which leaves the Description cell empty.
        string result = "";
        switch (type)
        {
            case SuperelevationCriticalStationType.BeginAlignment:
                result = "Begin Alignment";
                break;
            case SuperelevationCriticalStationType.BeginNormalCrown:
                result = "Begin Normal Crown";
                break;
            case SuperelevationCriticalStationType.BeginNormalShoulder:
                result = "Begin Normal Shoulder";
                break;
            case SuperelevationCriticalStationType.BeginFullSuper:
                result = "Begin Full Super";
                break;
            case SuperelevationCriticalStationType.EndFullSuper:
                result = "End Full Super";
                break;
            case SuperelevationCriticalStationType.EndNormalShoulder:
                result = "End Normal Shoulder";
                break;
            case SuperelevationCriticalStationType.EndNormalCrown:
                result = "End Normal Crown";
                break;
            case SuperelevationCriticalStationType.EndAlignment:
                result = "End Alignment";
                break;
            case SuperelevationCriticalStationType.LevelCrown:
                result = "Level Crown";
                break;
            case SuperelevationCriticalStationType.LowShoulderMatch:
                result = "Low Shoulder Match";
                break;
            case SuperelevationCriticalStationType.ReverseCrown:
                result = "Reverse Crown";
                break;
            case SuperelevationCriticalStationType.Manual:
                result = "Manual station";
                break;
            case SuperelevationCriticalStationType.ShoulderBreakOver:
                result = "Shoulder Break Over";
                break;
            case SuperelevationCriticalStationType.BeginShoulderRollover:
                result = "Begin Shoulder Rollover";
                break;
            case SuperelevationCriticalStationType.EndShoulderRollover:
                result = "End Shoulder Rollover";
                break;
            case SuperelevationCriticalStationType.EndLevelRail:
                result = "End Level Rail";
                break;
            case SuperelevationCriticalStationType.BeginLevelRail:
                result = "Begin Level Rail";
                break;
            case SuperelevationCriticalStationType.BeginFullCant:
                result = "Begin Full Cant";
                break;
            case SuperelevationCriticalStationType.EndFullCant:
                result = "End Full Cant";
                break;
        }
        return result;
    }
    /// <summary>
    /// Method to Calculate superelevations when geometrical stations are selected
    /// </summary>
    /// <param name="Stations"></param> List of Stations to be calculated
    /// <param name="MainAlignment">Alignment object for obtaining information</param> 
    /// <param name="LeftAlignment">Alignment object for obtaining information</param> 
    /// <param name="RightAlignment">Alignment object for obtaining information</param> 
    /// <param name="MainProfile">Profile object for obtaining information</param> 
    /// <param name="LeftProfile">Profile object for obtaining information</param> 
    /// <param name="RightProfile">Profile object for obtaining information</param> 
    /// <param name="Superelevations">List to fill with the calculated values</param> 
    private static void CalculateSuperelevationForGeometryStations(List<Autodesk.Civil.DatabaseServices.Station> Stations,
        Autodesk.Civil.DatabaseServices.Alignment MainAlignment, Autodesk.Civil.DatabaseServices.Alignment LeftAlignment, Autodesk.Civil.DatabaseServices.Alignment RightAlignment, Autodesk.Civil.DatabaseServices.Profile MainProfile,
        Autodesk.Civil.DatabaseServices.Profile LeftProfile, Autodesk.Civil.DatabaseServices.Profile RightProfile, List<SuperElevationCSV> Superelevations)
    {
        //Loop in the Geometrical Stations
        foreach (var station in Stations)
        {
            //Class to load information for the matrix superelevation creation
            SuperElevationCSV superelevation = new SuperElevationCSV();
            //Get the Superelevation Region using the station
            var superElevationRegionNumber = GetSuperElevationRegionNumber(MainAlignment, station.RawStation);
            //Verify if it is the initial or last station of the whole Road project
            if (Math.Round(MainAlignment.StartingStation) == Math.Round(station.RawStation))
            {
                superelevation.SuperelevationRegion = "";
                // Converting to the extensions Station type gives the station-formatted text (with
                // "+") that the import expects, rather than a raw double.
                Station sCAD = station.RawStation;
                superelevation.Station = sCAD.ToString();
                superelevation.Description = "Begin Alignment";
                superelevation.SmoothingCurveLength = "0.00";
            }
            else if (Math.Round(MainAlignment.EndingStation) == Math.Round(station.RawStation))
            {
                superelevation.SuperelevationRegion = "";
                Station sCAD = station.RawStation;
                superelevation.Station = sCAD.ToString();
                superelevation.Description = "End Alignment";
                superelevation.SmoothingCurveLength = "0.00";
            }
            else
            {
                // Every inner station is written as region "1", whatever curve it falls in.
                superelevation.SuperelevationRegion = "1";
                Station sCAD = station.RawStation;
                superelevation.Station = sCAD.ToString();
                superelevation.Description = "Manual station";
                superelevation.SmoothingCurveLength = "0.00";
            }
            //Calculate the superelevation and also fill a sample left and right for the right calculation of both sides
            CalculateSlope(station.RawStation, superelevation, MainAlignment, LeftAlignment, RightAlignment, MainProfile, LeftProfile, RightProfile);
            //Add the class to a list of superelevations
            Superelevations.Add(superelevation);
        }
    }
    /// <summary>
    /// Method to Calculate superelevations when Sample Line points are selected
    /// </summary>
    /// <param name="Stations"></param> Stations to be calculated
    /// <param name="MainAlignment">Alignment object for obtaining information</param> 
    /// <param name="LeftAlignment">Alignment object for obtaining information</param> 
    /// <param name="RightAlignment">Alignment object for obtaining information</param> 
    /// <param name="MainProfile">Profile object for obtaining information</param> 
    /// <param name="LeftProfile">Profile object for obtaining information</param> 
    /// <param name="RightProfile">Profile object for obtaining information</param> 
    /// <param name="Superelevations">List to fill with the calculated values</param> 

    private static void CalculateSuperelevationAtStations(List<Double> Stations,
        Autodesk.Civil.DatabaseServices.Alignment MainAlignment, Autodesk.Civil.DatabaseServices.Alignment LeftAlignment, Autodesk.Civil.DatabaseServices.Alignment RightAlignment, Autodesk.Civil.DatabaseServices.Profile MainProfile,
        Autodesk.Civil.DatabaseServices.Profile LeftProfile, Autodesk.Civil.DatabaseServices.Profile RightProfile, List<SuperElevationCSV> Superelevations)
    {
        // Calculate for the Start Station
        {
            //Class to load information for the matrix superelevation creation
            SuperElevationCSV superelevation = new SuperElevationCSV();
            //Region is empty because the station is in the Begin Alignment
            superelevation.SuperelevationRegion = "";
            //Convert the value to a string to use the CivilCAD string types that have the + in the station values
            Station sCAD = MainAlignment.StartingStation;
            superelevation.Station = sCAD.ToString();
            superelevation.Description = "Begin Alignment";
            superelevation.SmoothingCurveLength = "0.00";
            //Calculate the superelevation and also fill a sample left and right for the right calculation of both sides
            CalculateSlope(MainAlignment.StartingStation, superelevation, MainAlignment, LeftAlignment, RightAlignment, MainProfile, LeftProfile, RightProfile);
            //Add the class to a list of superelevations
            Superelevations.Add(superelevation);
        }
        //Calculate for the Sample Lines
        {
            // Rows keep the order of Stations, so callers should pass them sorted for the table to
            // run in station order.
            foreach (var station in Stations)
            {
                //Class to load information for the matrix superelevation creation
                SuperElevationCSV superelevation = new SuperElevationCSV();
                //Get the Superelevation Region using the station
                var superElevationRegionNumber = GetSuperElevationRegionNumber(MainAlignment, station);
                //Verify if it is the initial or last station of the whole Road project, if not, it'will be a sample line
                if (Math.Round(MainAlignment.StartingStation) != Math.Round(station) && Math.Round(MainAlignment.EndingStation) != Math.Round(station))
                {
                    //The superelevation Region will be different then the start and end of the Alignment, it's a intern Sample Line
                    superelevation.SuperelevationRegion = "1";
                    //Convert the value to a string to use the CivilCAD string types that have the + in the station values
                    Station sCAD = station;
                    superelevation.Station = sCAD.ToString();
                    superelevation.Description = "Manual station";
                    superelevation.SmoothingCurveLength = "0.00";
                    //Calculate the superelevation and also fill a sample left and right for the right calculation of both sides
                    CalculateSlope(station, superelevation, MainAlignment, LeftAlignment, RightAlignment, MainProfile, LeftProfile, RightProfile);
                    //Add the class to a list of superelevations
                    Superelevations.Add(superelevation);
                }
            }
        }
        // Calculate for the End Station
        {
            //Class to load information for the matrix superelevation creation
            SuperElevationCSV superelevation = new SuperElevationCSV();
            //Region is empty because the station is in the End Alignment
            superelevation.SuperelevationRegion = "";
            Station sCAD = MainAlignment.EndingStation;
            superelevation.Station = sCAD.ToString();
            superelevation.Description = "End Alignment";
            superelevation.SmoothingCurveLength = "0.00";
            //Calculate the superelevation and also fill a sample left and right for the right calculation of both sides
            CalculateSlope(MainAlignment.EndingStation, superelevation, MainAlignment, LeftAlignment, RightAlignment, MainProfile, LeftProfile, RightProfile);
            //Add the class to a list of superelevations
            Superelevations.Add(superelevation);
        }
    }
    /// <summary>
    /// Method to Calculate superelevations when Superelevations points are selected
    /// </summary>
    /// <param name="Stations"></param> Stations to be calculated
    /// <param name="MainAlignment">Alignment object for obtaining information</param> 
    /// <param name="LeftAlignment">Alignment object for obtaining information</param> 
    /// <param name="RightAlignment">Alignment object for obtaining information</param> 
    /// <param name="MainProfile">Profile object for obtaining information</param> 
    /// <param name="LeftProfile">Profile object for obtaining information</param> 
    /// <param name="RightProfile">Profile object for obtaining information</param> 
    /// <param name="Superelevations">List to fill with the calculated values</param> 

    private static void CalculateSuperelevationForSuperelevationPoints(List<Autodesk.Civil.DatabaseServices.Station> Stations,
        Autodesk.Civil.DatabaseServices.Alignment MainAlignment, Autodesk.Civil.DatabaseServices.Alignment LeftAlignment, Autodesk.Civil.DatabaseServices.Alignment RightAlignment, Autodesk.Civil.DatabaseServices.Profile MainProfile,
        Autodesk.Civil.DatabaseServices.Profile LeftProfile, Autodesk.Civil.DatabaseServices.Profile RightProfile, List<SuperElevationCSV> Superelevations)
    {
        // Calculate for the Start Station
        {
            //Class to load information for the matrix superelevation creation
            SuperElevationCSV superelevation = new SuperElevationCSV();
            //Region is empty because the station is in the Begin Alignment
            superelevation.SuperelevationRegion = "";
            //Convert the value to a string to use the CivilCAD string types that have the + in the station values
            Station sCAD = MainAlignment.StartingStation;
            superelevation.Station = sCAD.ToString();
            superelevation.Description = "Begin Alignment";
            superelevation.SmoothingCurveLength = "0.00";
            //Calculate the superelevation and also fill a sample left and right for the right calculation of both sides
            CalculateSlope(MainAlignment.StartingStation, superelevation, MainAlignment, LeftAlignment, RightAlignment, MainProfile, LeftProfile, RightProfile);
            //Add the class to a list of superelevations
            Superelevations.Add(superelevation);
        }
        //Calculate for the Superelevations Stations
        {
            // Region numbers follow the order of SuperelevationCurves, starting at 1, and advance
            // even when a curve's rows fail.
            var SuperelevationNumber = 1;
            foreach (var SuperelevationCurve in MainAlignment.SuperelevationCurves)
            {
                foreach (var CriticalStation in SuperelevationCurve.CriticalStations)
                {
                    // A critical station that fails to format or sample is dropped silently, and
                    // the remaining stations still get rows.
                    try
                    {
                        var Description = GetStationGeometricDescription(CriticalStation.StationType);
                        //Class to load information for the matrix superelevation creation
                        SuperElevationCSV superelevation = new SuperElevationCSV();
                        superelevation.SuperelevationRegion = SuperelevationNumber.ToString();
                        //Convert the value to a string to use the CivilCAD string types that have the + in the station values
                        Station sCAD = CriticalStation.Station;
                        superelevation.Station = sCAD.ToString();
                        superelevation.Description = Description;
                        superelevation.SmoothingCurveLength = "0.00";
                        //Calculate the superelevation and also fill a sample left and right for the right calculation of both sides
                        CalculateSlope(CriticalStation.Station, superelevation, MainAlignment, LeftAlignment, RightAlignment, MainProfile, LeftProfile, RightProfile);
                        //Add the class to a list of superelevations
                        Superelevations.Add(superelevation);

                    }
                    catch
                    {

                    }
                }
                SuperelevationNumber++;
            }
        }
        // Calculate for the End Station
        {
            //Class to load information for the matrix superelevation creation
            SuperElevationCSV superelevation = new SuperElevationCSV();
            //Region is empty because the station is in the End Alignment
            superelevation.SuperelevationRegion = "";
            Station sCAD = MainAlignment.EndingStation;
            superelevation.Station = sCAD.ToString();
            superelevation.Description = "End Alignment";
            superelevation.SmoothingCurveLength = "0.00";
            //Calculate the superelevation and also fill a sample left and right for the right calculation of both sides
            CalculateSlope(MainAlignment.EndingStation, superelevation, MainAlignment, LeftAlignment, RightAlignment, MainProfile, LeftProfile, RightProfile);
            //Add the class to a list of superelevations
            Superelevations.Add(superelevation);
        }
    }
    /// <summary>
    /// Method to calculate the superelevation of a given station and fill the variables of the SuperelevationCSV class
    /// </summary>
    /// <param name="S"></param> Station value to calculated
    /// <param name="Superelevation"></param> SuperelevationCSV class to be filled
    /// <param name="MainAlignment">Alignment object for obtaining information</param> 
    /// <param name="LeftAlignment">Alignment object for obtaining information</param> 
    /// <param name="RightAlignment">Alignment object for obtaining information</param> 
    /// <param name="MainProfile">Profile object for obtaining information</param> 
    /// <param name="LeftProfile">Profile object for obtaining information</param> 
    /// <param name="RightProfile">Profile object for obtaining information</param>  
    private static void CalculateSlope(double S, SuperElevationCSV Superelevation,
        Autodesk.Civil.DatabaseServices.Alignment MainAlignment, Autodesk.Civil.DatabaseServices.Alignment LeftAlignment, Autodesk.Civil.DatabaseServices.Alignment RightAlignment, Autodesk.Civil.DatabaseServices.Profile MainProfile,
        Autodesk.Civil.DatabaseServices.Profile LeftProfile, Autodesk.Civil.DatabaseServices.Profile RightProfile)
    {
        double leftValue = Double.NaN;
        double rightValue = Double.NaN;

        //Calculate the values for the rigth and left alignment, after it's checked than is calculated the % using the number
        try
        {
            Double offsetLeft = Double.NaN;
            Double RawStationLeft = Double.NaN;
            // Projects station S of the main alignment onto the left alignment. offsetLeft
            // receives the signed distance and RawStationLeft the matching station on the left
            // alignment. The left profile must be sampled at that station, not at S.
            MainAlignment.DistanceToAlignment(S, LeftAlignment, ref offsetLeft, ref RawStationLeft);
            Double leftElevation = LeftProfile.ElevationAt(RawStationLeft);

            Double MainElevation = MainProfile.ElevationAt(S);
            // Cross slope in percent from centreline to edge, rounded to 2 decimals. For example,
            // an edge at 100.10, a centre at 100.25 and an offset of -3.5 give -0.15 / 3.5 * 100 =
            // -4.2857, stored as "-4.29%". Math.Abs makes the sign depend only on elevation, so
            // falling toward the edge is negative on both sides. A zero offset gives NaN or
            // infinity rather than an exception.
            leftValue = Math.Round((((leftElevation - MainElevation) / Math.Abs(offsetLeft)) * 100), 2);
            Superelevation.LeftOutsideLane = leftValue.ToString(CultureInfo.InvariantCulture) + "%";
        }
        catch (Exception ex)
        {
            // Any failure, such as a station outside the left alignment or profile, writes a flat
            // "0%" instead of aborting the row.
            Superelevation.LeftOutsideLane = "0%";
        }
        try
        {
            Double offsetRight = Double.NaN;
            Double RawStationRight = Double.NaN;
            // Same projection as the left side, against the right alignment and its own station.
            MainAlignment.DistanceToAlignment(S, RightAlignment, ref offsetRight, ref RawStationRight);
            Double rightElevation = RightProfile.ElevationAt(RawStationRight);

            Double MainElevation = MainProfile.ElevationAt(S);
            // Same formula as the left side: rise from centre to edge over the absolute offset,
            // times 100, rounded to 2 decimals.
            rightValue = Math.Round((((rightElevation - MainElevation) / Math.Abs(offsetRight)) * 100), 2);
            Superelevation.RightOutsideLane =
            rightValue.ToString(CultureInfo.InvariantCulture) + "%";
        }
        catch (Exception ex)
        {
            // A failed right-side sample also falls back to "0%", independently of the left side.
            Superelevation.RightOutsideLane = "0%";
        }
    }
}
