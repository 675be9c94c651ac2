/*
 * Defines one row of a comma-separated superelevation table. CsvHelper writes each string property
 * under the header given in its attribute. The constructor fills every column with an empty or
 * zero default, so a row has text in each column even when a caller sets only some of the values.
 */
using CsvHelper.Configuration.Attributes;
using System.Globalization;

namespace SuperelevationBand.Model.Data;

public class SuperElevationCSV
{
    /// <summary>
    /// CsvHelper takes the column heading from the Name attribute rather than from the property
    /// name, so renaming a property leaves the heading unchanged.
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
    public string LeftOutsideShoulder { get; set; }
    [Name("Left Outside Lane")]
    public string LeftOutsideLane { get; set; }
    [Name("Left Inside Lane")]
    public string LeftInsideLane { get; set; }
    [Name("Left Inside Shoulder")]
    public string LeftInsideShoulder { get; set; }
    [Name("Right Outside Shoulder")]
    public string RightOutsideShoulder { get; set; }
    [Name("Right Outside Lane")]
    public string RightOutsideLane { get; set; }
    [Name("Right Inside Lane")]
    public string RightInsideLane { get; set; }
    [Name("Right Inside Shoulder")]
    public string RightInsideShoulder { get; set; }

    public SuperElevationCSV()
    {
        //All string variables must to be fill manually otherwise it will be added "null" text in the CSV file
        SuperelevationRegion = "";
        Station = "0m";
        Description = "";
        SmoothingCurveLength = "0.00";
        // In the invariant culture the "p" format multiplies by 100, keeps two decimals and puts a
        // space before the sign, so 0.0 gives "0.00 %"; removing the space leaves "0.00%".
        LeftOutsideShoulder = 0.0.ToString("p", CultureInfo.InvariantCulture).Replace(" ", "");
        LeftOutsideLane = 0.0.ToString("p", CultureInfo.InvariantCulture).Replace(" ", "");
        LeftInsideLane = 0.0.ToString("p", CultureInfo.InvariantCulture).Replace(" ", "");
        LeftInsideShoulder = 0.0.ToString("p", CultureInfo.InvariantCulture).Replace(" ", "");

        RightOutsideShoulder = 0.0.ToString("p", CultureInfo.InvariantCulture).Replace(" ", "");
        RightOutsideLane = 0.0.ToString("p", CultureInfo.InvariantCulture).Replace(" ", "");
        RightInsideLane = 0.0.ToString("p", CultureInfo.InvariantCulture).Replace(" ", "");
        RightInsideShoulder = 0.0.ToString("p", CultureInfo.InvariantCulture).Replace(" ", "");
    }
}
