/*
 * Reads parcel features from a MapGuide layer in AutoCAD Map and turns them into Parcel objects
 * with geometry, attributes, owners, land uses and stationing. GetAllParcels first loads every
 * lookup list once, including the acquisition parts from GetAllLaPart. It then queries the parcel
 * layer with a filter generated for the current map and creates one Parcel per polygon, splitting
 * multi-polygons into one object per member. GetAllLaPart follows the same query pattern on the
 * intersected layer to build LaPart objects. Both methods finish all attribute reads for a row
 * before calling ReadNext, because the setters read the reader's current row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Gis.Map.Platform;
using Grunderwerb.Geospatial.Data;
using Parcel = Grunderwerb.Geospatial.Data.Parcel;
using OSGeo.MapGuide;

namespace Grunderwerb.Geospatial;
/// <summary>
/// Loads parcels from the parcel layer and attaches parts, owners, land uses and stations; any
/// failure is written to the command line and returns the parcels read so far.
/// </summary>
public static class Parcels
{
    /// <summary> 
    /// Aus dem Flurstücklayer entrimmte Geometrie, Flurstückskennzeichen und die Fläche berechnen
    /// </summary> 

    public static IEnumerable<Parcel> GetAllParcels(this MgLayerBase FlurstueckLayer, MgLayerBase IntersectedLayer, ObjectId<Alignment> alignmentId, double ArcInterval, bool IsSaGis)
    {
        // A null parcel layer returns an empty sequence before any lookup or query runs.
        if (FlurstueckLayer == null) return Enumerable.Empty<Parcel>();

        List<Parcel> Parcels = new List<Parcel>();

        try
        {
            // All lookup lists are loaded once before the query and shared by every parcel. A
            // failure here reaches the catch below and leaves the result empty.
            List<Nutzungart> Nutzungarts = Layers.GetNutzungarts(FlurstueckLayer, IsSaGis);
            List<FSTNUTZUNG> FSTNUTZUNGs = Layers.GetListOFFSTNUTZUNG(ArcInterval, Nutzungarts, IsSaGis);
            // GetAllLaPart returns a List, so the parts are queried once here and not again by
            // each parcel that receives them. A null intersected layer gives no parts.
            IEnumerable<LaPart> Parts = GetAllLaPart(IntersectedLayer, alignmentId, ArcInterval);
            List<Buchungsstelle> Buchungsstellen = Layers.GetListOFBuchungsstelle(FlurstueckLayer, IsSaGis);
            List<Namensnummer> Namensnummers = Layers.GetListOfNamensnummer(FlurstueckLayer, IsSaGis);
            List<PersonAddressRelation> PersonAddressRelations = Layers.GetListOfPersonAddressr(FlurstueckLayer, IsSaGis);
            List<Owner> Owners = Layers.GetListOfOwners(FlurstueckLayer, IsSaGis);
            List<AddressInfo> AddressInfos = Layers.GetListOfAddress(FlurstueckLayer, IsSaGis);

            MgAgfReaderWriter agfReaderWriter = new MgAgfReaderWriter();
            string className = FlurstueckLayer.GetFeatureClassName();
            // Abfrage an den MapGuide-Server senden und erhalten
            string filter = new AcMapSelection(AcMapMap.GetCurrentMap()).GenerateFilter(FlurstueckLayer, className);
            // The query uses the filter generated for this layer and class by AcMapSelection on
            // the current map.
            MgFeatureQueryOptions query = new MgFeatureQueryOptions();
            query.SetFilter(filter);
            var featureService = (MgFeatureService)AcMapServiceFactory.GetService((int)MgServiceType.FeatureService);
            MgResourceIdentifier resourceIdentifier = new MgResourceIdentifier(FlurstueckLayer.GetFeatureSourceId());

            var featureReader =  featureService.SelectFeatures(resourceIdentifier, className, query);
            try
            {

                // Property names are taken from the class definition once and passed along, so
                // attribute names can be looked up against them for every row.
                List<string> AllProperties = FlurstueckLayer.GetClassDefinition().GetProperties()
                 .Select(p => p.Name).ToList();
                while (featureReader.ReadNext())
                {
                    var flurstueckEnvelop = featureReader.GetGeometry(FlurstueckLayer.GetFeatureGeometryName());
                    // The geometry arrives as AGF bytes and is parsed into an MgGeometry. Types
                    // other than the four handled below, such as lines or points, produce no
                    // parcel.
                    var geom = agfReaderWriter.Read(flurstueckEnvelop);
                    if (geom.GetGeometryType() == MgGeometryType.Polygon || geom.GeometryType == MgGeometryType.CurvePolygon)
                    {

                        var geometryinformation = new GeometryInformation(geom, ArcInterval);
                        // The constructor and SetParcelProperties, SetOwners, SetfSTNUTZUNGs and
                        // SetBauKm all run before the next ReadNext, because they depend on the
                        // reader still being on this row.
                        var parcel = new Parcel(IntersectedLayer,featureReader, true, AllProperties, Parts, IsSaGis);

                        parcel.Area = geometryinformation.Area;
                        parcel.Centroid = geometryinformation.Centriod;
                        parcel.Geometry = geom;
                        parcel.Boundary = geometryinformation.Vertices;

                        parcel.SetParcelProperties(featureReader, IsSaGis, AllProperties);
                        parcel.SetOwners(Buchungsstellen, Namensnummers, Owners, AddressInfos, PersonAddressRelations, IsSaGis);
                        parcel.SetfSTNUTZUNGs(FSTNUTZUNGs);
                        parcel.SetBauKm(alignmentId,false);
                        Parcels.Add(parcel);
                    }
                    else if (geom.GeometryType == MgGeometryType.MultiCurvePolygon)
                    {
                        // Each member polygon becomes its own Parcel with that member's area,
                        // centroid and boundary but the same row attributes. A feature with three
                        // members adds three parcels with identical attributes.
                        MgMultiCurvePolygon curvePolygons = (MgMultiCurvePolygon)geom;
                        var geometryCount = curvePolygons.GetCount();

                        for (int i = 0; i < geometryCount; i++)
                        {

                            var geometryinformation = new GeometryInformation(curvePolygons.GetCurvePolygon(i), ArcInterval);
                            var parcel = new Parcel(IntersectedLayer,featureReader, true, AllProperties, Parts, IsSaGis);

                            parcel.Area = geometryinformation.Area;
                            parcel.Centroid = geometryinformation.Centriod;
                            // Geometry is the whole multi-geometry, not the member; Boundary, Area
                            // and Centroid describe only member i.
                            parcel.Geometry = geom;
                            parcel.Boundary = geometryinformation.Vertices;

                            parcel.SetParcelProperties(featureReader, IsSaGis, AllProperties);
                            parcel.SetOwners(Buchungsstellen, Namensnummers, Owners, AddressInfos, PersonAddressRelations, IsSaGis);
                            parcel.SetfSTNUTZUNGs(FSTNUTZUNGs);
                            parcel.SetBauKm(alignmentId,false);
                            Parcels.Add(parcel);
                        }
                    }
                    else if (geom.GeometryType == MgGeometryType.MultiPolygon)
                    {
                        // Plain multi-polygons are split the same way as multi-curve polygons, one
                        // Parcel per member.
                        MgMultiPolygon curvePolygons = (MgMultiPolygon)geom;
                        var geometryCount = curvePolygons.GetCount();

                        for (int i = 0; i < geometryCount; i++)
                        {

                            var geometryinformation = new GeometryInformation(curvePolygons.GetPolygon(i), ArcInterval);
                            var parcel = new Parcel(IntersectedLayer,featureReader, true, AllProperties, Parts, IsSaGis);

                            parcel.Area = geometryinformation.Area;
                            parcel.Centroid = geometryinformation.Centriod;
                            parcel.Geometry = geom;
                            parcel.Boundary = geometryinformation.Vertices;

                            parcel.SetParcelProperties(featureReader, IsSaGis, AllProperties);
                            parcel.SetOwners(Buchungsstellen, Namensnummers, Owners, AddressInfos, PersonAddressRelations, IsSaGis);
                            parcel.SetfSTNUTZUNGs(FSTNUTZUNGs);
                            parcel.SetBauKm(alignmentId,false);
                            Parcels.Add(parcel);
                        }
                    }


                }
            }
            finally
            {
                // Closing in finally releases the reader even when a row throws, and the exception
                // still reaches the outer catch.
                featureReader.Close();
            }

        }
        catch (Exception ex)
        {
            // Only the exception message is shown, and the exception is not rethrown.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\nThe parcels could not all be read: " + ex.Message + "\n");
        }

        return Parcels;
    }


    /// <summary>
    /// Extension on the intersected layer. It reads the layer's features into LaPart objects, one
    /// per polygon member, with attributes and stationing set from the same row.
    /// </summary>
    public static IEnumerable<LaPart> GetAllLaPart(this MgLayerBase IntersectedLayerName, ObjectId<Alignment> alignmentId, double ArcInterval)
    {

        // A null layer returns an empty sequence. Errors before the read loop, such as a failed
        // query, are not caught here and propagate to the caller; in GetAllParcels that is its own
        // catch.
        if (IntersectedLayerName == null) return Enumerable.Empty<LaPart>();
        List<LaPart> Parts = new List<LaPart>();
        MgAgfReaderWriter agfReaderWriter = new MgAgfReaderWriter();
        string className = IntersectedLayerName.GetFeatureClassName();
        // Abfrage an den MapGuide-Server senden und erhalten
        string filter = new AcMapSelection(AcMapMap.GetCurrentMap()).GenerateFilter(IntersectedLayerName, className);
        MgFeatureQueryOptions query = new MgFeatureQueryOptions();
        query.SetFilter(filter);
        var featureService = (MgFeatureService)AcMapServiceFactory.GetService((int)MgServiceType.FeatureService);
        MgResourceIdentifier resourceIdentifier = new MgResourceIdentifier(IntersectedLayerName.GetFeatureSourceId());
        var featureReader = featureService.SelectFeatures(resourceIdentifier, className, query);
        try
        {



            List<string> AllProperties = IntersectedLayerName.GetClassDefinition().GetProperties()
             .Select(p => p.Name).ToList();
            while (featureReader.ReadNext())
            {
                // Each row is handled in its own try, so a row that throws is skipped silently.
                // Parts already added from earlier members of the same multi-geometry stay in the
                // list.
                try
                {
                    var flurstueckEnvelop = featureReader.GetGeometry(IntersectedLayerName.GetFeatureGeometryName());
                    var geom = agfReaderWriter.Read(flurstueckEnvelop);
                    if (geom.GeometryType == MgGeometryType.CurvePolygon || geom.GeometryType == MgGeometryType.Polygon)
                    {
                        var _GeometryInformation = new GeometryInformation(geom, ArcInterval);

                        var part = new LaPart();
                        part.Area = _GeometryInformation.Area;
                        part.Centroid = _GeometryInformation.Centriod;
                        // Unlike GetAllParcels, Geometry here comes from GeometryInformation. It
                        // is therefore the member polygon, or its buffered replacement when curve
                        // tracing failed.
                        part.Geometry = _GeometryInformation.Geometry;
                        part.Boundary = _GeometryInformation.Vertices;

                        part.SetPartAttributes(featureReader, AllProperties);
                        part.SetBauKm(alignmentId, true);

                        Parts.Add(part);
                    }
                    else if (geom.GeometryType == MgGeometryType.MultiCurvePolygon)
                    {
                        MgMultiCurvePolygon curvePolygons = (MgMultiCurvePolygon)geom;
                        var geometryCount = curvePolygons.GetCount();

                        for (int i = 0; i < geometryCount; i++)
                        {

                            var _GeometryInformation = new GeometryInformation(curvePolygons.GetCurvePolygon(i), ArcInterval);
                            var part = new LaPart();

                            part.Area = _GeometryInformation.Area;
                            part.Centroid = _GeometryInformation.Centriod;
                            part.Geometry = _GeometryInformation.Geometry;
                            part.Boundary = _GeometryInformation.Vertices;

                            part.SetPartAttributes(featureReader, AllProperties);
                            part.SetBauKm(alignmentId, true);

                            Parts.Add(part);
                        }
                    }

                    else if (geom.GeometryType == MgGeometryType.MultiPolygon)
                    {
                        // Plain multi-polygons are split the same way, and each member becomes a
                        // separate part with identical attributes.
                        MgMultiPolygon curvePolygons = (MgMultiPolygon)geom;
                        var geometryCount = curvePolygons.GetCount();

                        for (int i = 0; i < geometryCount; i++)
                        {

                            var _GeometryInformation = new GeometryInformation(curvePolygons.GetPolygon(i), ArcInterval);
                            var part = new LaPart();

                            part.Area = _GeometryInformation.Area;
                            part.Centroid = _GeometryInformation.Centriod;
                            part.Geometry = _GeometryInformation.Geometry;
                            part.Boundary = _GeometryInformation.Vertices;

                            part.SetPartAttributes(featureReader, AllProperties);
                            part.SetBauKm(alignmentId, true);

                            Parts.Add(part);
                        }
                    }

                }
                catch (Exception ex)
                {

                    
                }
            }
        }
        finally
        {
            // The reader is closed whether the loop completes or an exception escapes.
            featureReader.Close();
        }

        // The returned list holds, in reader order, the parts of every row that did not throw.
        return Parts;
    }
}
