/*
 * Reads layers and non-spatial attribute tables from the current AutoCAD Map document through the
 * MapGuide feature service, and turns their rows into lists of data objects. GetNonFeatureReaderN
 * finds a feature class by a case-insensitive name inside a layer's feature source and returns a
 * reader along with the class's real property names. Each list builder walks that reader, resolves
 * every column through GetPropertyName and converts its value with ReadProperty. A boolean flag
 * picks between two schema variants whose class and column names differ, and IsALKIS tells the
 * variants apart from the columns of a parcel layer. Most methods swallow failures and hand back
 * null, an empty string or an empty or partial list; the layer lookups and GetFeatureReader have
 * no try block and let exceptions through.
 */
using Autodesk.Gis.Map.Platform;
using Grunderwerb.Geospatial.Data;
using OSGeo.MapGuide;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Grunderwerb.Geospatial
{
	/// <summary>
	/// Stateless static helpers: every call asks AcMapMap for the current map again, so results
	/// follow whichever map is active at the time of the call.
	/// </summary>
	public class Layers
	{
		/// <summary>
		/// The layers go into a new list, so adding or removing entries in the returned list does
		/// not touch the map's own collection.
		/// </summary>
		public static IEnumerable<AcMapLayer> GetAllMapLayers()
		{
			var CurrentMap = AcMapMap.GetCurrentMap();
			List<AcMapLayer> LayersL = new List<AcMapLayer>();
			foreach (AcMapLayer mglayer in CurrentMap.GetLayers())
			{
				LayersL.Add(mglayer);
			}
			return LayersL;
		}

		/// <summary>
		/// Looks the layer up by its exact name through the collection's own GetItem, unlike the
		/// case-insensitive lookups further down.
		/// </summary>
		public static MgLayerBase GetAX_FlurstueckLayer(string FlurstueckLayerName)
		{
			var Fg = AcMapMap.GetCurrentMap().GetLayers().GetItem(FlurstueckLayerName);
			return Fg;
		}

		public static MgLayerBase GetlayerName(string layerName)
		{

			// First throws InvalidOperationException when no layer matches, where GetLayerByName
			// returns null instead; a null layerName also throws, at the ToLower call.
			var Fg = AcMapMap.GetCurrentMap().GetLayers().ToList().First(l => l.Name.ToLower() == layerName.ToLower());
			return Fg;
		}


		public static MgLayerBase GetAX_FlurstueckLayerSaGis()
		{
			// Uses the fixed layer name of the SAGis variant; the lookup is exact, so the name
			// must match the map's casing.
			var Fg = AcMapMap.GetCurrentMap().GetLayers().GetItem("ax_flurstueck");
			return Fg;
		}

		public static MgLayerBase GetLayerByName(string LayerName)
		{
			// The null-conditional on LayerName means a null name matches no layer and gives null
			// rather than an exception.
			var Fg = AcMapMap.GetCurrentMap().GetLayers().FirstOrDefault(p => p.Name.ToLower() == LayerName?.ToLower());
			return Fg;
		}

		/// <summary>
		/// Retrieve a Feature class from specified layer
		/// </summary>
		/// <param name="LayerName"></param>
		/// <param name="FeatureSourceID"></param>
		/// <returns></returns>
		public static MgFeatureReader GetNonFeatureReader(string LayerName, string FeatureSourceID, bool IsSAGis, string PropertyToFilter = "")
		{
			// Any failure, from fetching the service through to the query, is swallowed and the
			// method returns null, so callers must test the result.
			try
			{
				var feature_srv = AcMapServiceFactory.GetService(MgServiceType.FeatureService) as MgFeatureService;
				// Open feature source
				var fsid = new MgResourceIdentifier(FeatureSourceID);
				// Get schema names
				var schemaNames = feature_srv.GetSchemas(fsid);
				// this is the fully qualified name of the feature class
				string featName = "";
				// Class names are compared case-sensitively here, and the search stops at the
				// first schema that holds a match; if no schema does, featName stays empty.
				bool found = false;
				// For each schema get the class names
				for (var i = 0; i <= schemaNames.GetCount() - 1; i++)
				{
					string schemaName = schemaNames.GetItem(i);
					var classNames = feature_srv.GetClasses(fsid, schemaName);

					for (var j = 0; j <= classNames.GetCount() - 1; j++)
					{
						if (classNames.GetItem(j) == LayerName)
						{
							// SelectFeatures expects the qualified "Schema:Class" form.
							featName = schemaName + ":" + LayerName;
							found = true;
							break;
						}
					}

					if (found)
						break;
				}
				var queryOptions = new MgFeatureQueryOptions();
				// With no explicit property, the filter column depends on the variant: lower-case
				// fid for SAGis and upper-case FID otherwise. With a property such as "id_bs", the
				// filter becomes "id_bs <> 0". In every case rows whose column is 0 are left out.
				if (string.IsNullOrEmpty(PropertyToFilter))
				{
					if (IsSAGis)
					{
						queryOptions.SetFilter("fid <> 0");
					}
					else
					{
						queryOptions.SetFilter("FID <> 0");
					}
				}
				else
				{
					queryOptions.SetFilter($"{PropertyToFilter} <> 0");
				}
				return feature_srv.SelectFeatures(fsid, featName, queryOptions);
			}
			catch { }
			return null;
		}

		public static Tuple<MgFeatureReader, List<string>> GetNonFeatureReaderN(string LayerName, string FeatureSourceID)
		{
			// Returns the reader paired with the class's property names, or null on any failure;
			// the list builders below use the names to resolve the casing of each column.
			try
			{
				var feature_srv = AcMapServiceFactory.GetService(MgServiceType.FeatureService) as MgFeatureService;
				// Open feature source
				var fsid = new MgResourceIdentifier(FeatureSourceID);
				// Get schema names
				var schemaNames = feature_srv.GetSchemas(fsid);
				// this is the fully qualified name of the feature class
				string featName = "";
				string schemaName = "";
				bool found = false;
				// For each schema get the class names
				for (var i = 0; i <= schemaNames.GetCount() - 1; i++)
				{
					string currentSchema = schemaNames.GetItem(i);
					var classNames = feature_srv.GetClasses(fsid, currentSchema);

					for (var j = 0; j <= classNames.GetCount() - 1; j++)
					{
						var name = classNames.GetItem(j);
						// Matching ignores case, so "AX_PERSON" finds a class stored as
						// "ax_person". The stored spelling then replaces LayerName, so that
						// GetClassDefinition and the qualified name both use the exact form.
						if (name.ToLower() == LayerName.ToLower())
						{
							featName = currentSchema + ":" + name;
							schemaName = currentSchema;
							LayerName = name;
							found = true;
							break;
						}
					}


					if (found)
						break;
				}



				//get all properties
				var Properties = feature_srv.GetClassDefinition(fsid, schemaName, LayerName).GetProperties().Select(p => p.Name).ToList();


				var queryOptions = new MgFeatureQueryOptions();

				// Rows are ordered ascending by the first property of the class definition. A
				// class with no properties makes this index throw, which the catch turns into
				// null.
				var topProp = Properties[0];

				//sort by index
				var orderOptions = new MgStringCollection();
				orderOptions.Add(topProp);
				queryOptions.SetOrderingFilter(orderOptions, MgOrderingOption.Ascending);

				return new Tuple<MgFeatureReader, List<string>>(feature_srv.SelectFeatures(fsid, featName, queryOptions), Properties);
			}
			catch { }
			return null;
		}

		public static MgFeatureReader GetFeatureReader(string LayerName)
		{
			// There is no try block here: if no layer matches, QLayer is null and the next line
			// throws NullReferenceException to the caller.
			var QLayer = GetLayerByName(LayerName);
			var featureClass = QLayer.GetFeatureClassName();
			var Selection = new AcMapSelection(AcMapMap.GetCurrentMap());
			// The filter string is generated by an AcMapSelection built on the current map for
			// this layer and class, so the reader covers only the features that the filter admits.
			var filter = Selection.GenerateFilter(QLayer, featureClass);
			var queryOptions = new MgFeatureQueryOptions();
			queryOptions.SetFilter(filter);
			var fsid = new MgResourceIdentifier(QLayer.GetFeatureSourceId());
			var featService = AcMapServiceFactory.GetService(MgServiceType.FeatureService) as MgFeatureService;
			return featService.SelectFeatures(fsid, featureClass, queryOptions);
		}

		/// <summary>
		/// Returns each readable value as text. A null or empty name, such as the "" that
		/// GetPropertyName gives for a missing column, returns "" without touching the reader.
		/// </summary>
		public static string ReadProperty(MgFeatureReader featureReader, string PropertyName)
		{
			if (string.IsNullOrEmpty(PropertyName))
			{
				return string.Empty;
			}
			string resultValue = "";

			//check for null value
			if (featureReader.IsNull(PropertyName))
			{
				return resultValue;
			}
			try
			{
				int propertyType = featureReader.GetPropertyType(PropertyName);
				// Types with no plain text form come back empty and are never read.
				if (propertyType == MgPropertyType.Null || propertyType == MgPropertyType.Raster || propertyType == MgPropertyType.Feature || propertyType == MgPropertyType.BLOB || propertyType == MgPropertyType.CLOB)
				{
					return resultValue;
				}

				try
				{
					// Numbers and booleans are formatted with the invariant culture, so a double
					// 1234.5 becomes "1234.5" even under a German locale that would print
					// "1234,5". Any type not listed in this switch leaves the result empty, and so
					// does a failed read, which the inner catch swallows.
					switch (propertyType)
					{
						case MgPropertyType.Boolean:
							resultValue = featureReader.GetBoolean(PropertyName).ToString(CultureInfo.InvariantCulture);
							break;

						case MgPropertyType.Byte:
							resultValue = featureReader.GetByte(PropertyName).ToString(CultureInfo.InvariantCulture);
							break;

						case MgPropertyType.Double:
							resultValue = featureReader.GetDouble(PropertyName).ToString(CultureInfo.InvariantCulture);
							break;

						case MgPropertyType.Int16:
							resultValue = featureReader.GetInt16(PropertyName).ToString(CultureInfo.InvariantCulture);
							break;

						case MgPropertyType.Int32:
							resultValue = featureReader.GetInt32(PropertyName).ToString(CultureInfo.InvariantCulture);
							break;

						case MgPropertyType.Int64:
							resultValue = featureReader.GetInt64(PropertyName).ToString(CultureInfo.InvariantCulture);
							break;

						case MgPropertyType.Single:
							resultValue = featureReader.GetSingle(PropertyName).ToString(CultureInfo.InvariantCulture);
							break;

						case MgPropertyType.String:
							resultValue = featureReader.GetString(PropertyName).ToString(CultureInfo.InvariantCulture);
							break;

						case MgPropertyType.DateTime:
							// The date is formatted by the reader's own date object, and no
							// culture is passed.
							resultValue = featureReader.GetDateTime(PropertyName).ToString();
							break;
					}
				}
				catch { }
			}
			catch
			{
				// ignored
			}
			return resultValue;
		}

		public static List<Buchungsstelle> GetListOFBuchungsstelle(MgLayerBase FlurstueckLayer, bool IsSAGis)
		{
			var MyDefaultResult = new List<Buchungsstelle>();
			try
			{
				//return an item and a list of keys

				var MgFeatureReaders = GetNonFeatureReaderN("AX_BUCHUNGSSTELLE", FlurstueckLayer.FeatureSourceId);

				while (MgFeatureReaders.Item1.ReadNext())
				{
					var B = new Buchungsstelle();
					// ALKIS-style sources key each row by FID and its parent link by
					// FID_ISTBESTANDTEILVON; SAGis sources use id and id_bb. A column the class
					// lacks gives "".
					if (!IsSAGis)
					{
						B.FID = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "FID"));
					}
					else
					{
						B.FID = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "id"));
					}

					if (!IsSAGis)
					{
						B.FID_ISTBESTANDTEILVON = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "FID_ISTBESTANDTEILVON"));
					}
					else
					{
						B.FID_ISTBESTANDTEILVON = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "id_bb"));
					}

					MyDefaultResult.Add(B);
				}
				MgFeatureReaders.Item1.Close();
			}
			catch
			{
			}
			// Rows read before an exception remain in the returned list, so a failure part-way
			// through gives a partial result.
			return MyDefaultResult;
		}


		public static List<Namensnummer> GetListOfNamensnummer(MgLayerBase FlurstueckLayer, bool IsSAGis)
		{
			var MyDefaultResult = new List<Namensnummer>();

			// This call sits before the try but does not throw itself. A null result fails on
			// Item1 inside the try, which yields an empty list.
			var MgFeatureReaders = GetNonFeatureReaderN("AX_NAMENSNUMMER", FlurstueckLayer.FeatureSourceId);

			try
			{
				while (MgFeatureReaders.Item1.ReadNext())
				{
					var B = new Namensnummer();
					if (!IsSAGis)
					{
						B.FID = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "FID"));
					}
					else
					{
						B.FID = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "id"));
					}

					if (!IsSAGis)
					{
						// Besides the parent link, each entry points to the named person: through
						// FID_BENENNT in the ALKIS form and through id_pe in the SAGis form.
						B.FID_BENENNT = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "FID_BENENNT"));
					}
					else
					{
						B.FID_BENENNT = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "id_pe"));
					}

					if (!IsSAGis)
					{
						B.FID_ISTBESTANDTEILVON = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "FID_ISTBESTANDTEILVON"));

					}
					else
					{
						B.FID_ISTBESTANDTEILVON = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "id_bb"));
					}


					MyDefaultResult.Add(B);
				}
				MgFeatureReaders.Item1.Close();
			}
			catch
			{
			}
			return MyDefaultResult;
		}

		public static List<Owner> GetListOfOwners(MgLayerBase FlurstueckLayer, bool IsSAGis)
		{
			var MyDefaultResult = new List<Owner>();
			try
			{
				var MgFeatureReaders = Grunderwerb.Geospatial.Layers.GetNonFeatureReaderN("AX_PERSON", FlurstueckLayer.FeatureSourceId);

				while (MgFeatureReaders.Item1.ReadNext())
				{
					var B = new Owner();
					// Only the key column differs between the variants; the personal fields have
					// the same names in both and are found whatever their casing.
					if (!IsSAGis)
					{
						B.FID = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "FID"));
					}
					else
					{
						B.FID = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "ID"));
					}
					B.AKADEMISCHERGRAD = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "AKADEMISCHERGRAD"));
					B.BERUF = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "BERUF"));
					B.GEBURTSDATUM = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "GEBURTSDATUM"));
					B.GEBURTSNAME = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "GEBURTSNAME"));
					B.NACHNAMEODERFIRMA = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "NACHNAMEODERFIRMA"));
					B.VORNAME = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "VORNAME"));

					MyDefaultResult.Add(B);
				}
				MgFeatureReaders.Item1.Close();
			}
			catch
			{
			}
			return MyDefaultResult;
		}

		public static List<AddressInfo> GetListOfAddress(MgLayerBase FlurstueckLayer, bool IsSAGis)
		{
			var MyDefaultResult = new List<AddressInfo>();
			try
			{

				var MgFeatureReaders = Grunderwerb.Geospatial.Layers.GetNonFeatureReaderN("ax_anschrift", FlurstueckLayer.FeatureSourceId);


				while (MgFeatureReaders.Item1.ReadNext())
				{
					var B = new AddressInfo();
					// As with the owners, only the key column changes with the variant, and the
					// address columns are shared.
					if (!IsSAGis)
					{
						B.FID = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "FID"));
					}
					else
					{
						B.FID = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "ID"));
					}
					B.BESTIMMUNGSLAND = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "BESTIMMUNGSLAND"));
					B.HAUSNUMMER = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "HAUSNUMMER"));
					B.ORT_POST = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "ORT_POST"));
					B.POSTLEITZAHLPOSTZUSTELLUNG = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "POSTLEITZAHLPOSTZUSTELLUNG"));
					B.STRASSE = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "STRASSE"));

					MyDefaultResult.Add(B);
				}
				MgFeatureReaders.Item1.Close();
			}
			catch
			{
			}
			return MyDefaultResult;
		}


		public static List<PersonAddressRelation> GetListOfPersonAddressr(MgLayerBase FlurstueckLayer, bool IsSAGis)
		{
			var MyDefaultResult = new List<PersonAddressRelation>();
			try
			{

				// The two variants store the person-address link in differently named classes:
				// REL_ANSCHRIFT_PERSON_HAT with FID_ANSCHRIFT and FID_PARENT, or me_pe_as with
				// asid and peid.
				if (!IsSAGis)
				{
					var MgFeatureReaders = Grunderwerb.Geospatial.Layers.GetNonFeatureReaderN("REL_ANSCHRIFT_PERSON_HAT", FlurstueckLayer.FeatureSourceId);
					while (MgFeatureReaders.Item1.ReadNext())
					{
						var B = new PersonAddressRelation();
						B.FID = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "FID"));
						B.FID_ANSCHRIFT = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "FID_ANSCHRIFT"));
						B.FID_PARENT = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "FID_PARENT"));


						MyDefaultResult.Add(B);
					}
					MgFeatureReaders.Item1.Close();
				}
				else
				{
					var MgFeatureReaders = Grunderwerb.Geospatial.Layers.GetNonFeatureReaderN("me_pe_as", FlurstueckLayer.FeatureSourceId);
					while (MgFeatureReaders.Item1.ReadNext())
					{
						var B = new PersonAddressRelation();
						B.FID = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "fid"));
						B.FID_ANSCHRIFT = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "asid"));
						B.FID_PARENT = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "peid"));


						MyDefaultResult.Add(B);
					}
					MgFeatureReaders.Item1.Close();
				}
			}
			catch
			{
			}

			// Sorting runs even after a swallowed failure. It compares FID as text, not as a
			// number, so "10" sorts before "9".
			MyDefaultResult = MyDefaultResult.OrderBy(p => p.FID).ToList();

			return MyDefaultResult;
		}

		public static List<Gemarkung> GetOkstraGemarkung(AcMapLayer FlurstueckLayer, bool IsSAGis)
		{
			var MyDefaultResult = new List<Gemarkung>();
			try
			{

				// The reader is opened once, before the branch, and serves both variants.
				var MgFeatureReaders = Layers.GetNonFeatureReaderN("AX_GEMARKUNG", FlurstueckLayer.FeatureSourceId);

				// GetPropertyName ignores case, so the two branches really differ only in the key
				// column, FID_SCHLUESSEL against schluessel.
				if (!IsSAGis)
				{
					while (MgFeatureReaders.Item1.ReadNext())
					{
						var G = new Gemarkung();
						G.FID = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "FID"));
						G.BEZEICHNUNG = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "BEZEICHNUNG"));
						G.FID_SCHLUESSEL = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "FID_SCHLUESSEL"));

						G.SCHLUESSELGESAMT = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "SCHLUESSELGESAMT"));

						MyDefaultResult.Add(G);
					}
					MgFeatureReaders.Item1.Close();
				}
				else
				{
					while (MgFeatureReaders.Item1.ReadNext())
					{
						var G = new Gemarkung();
						G.FID = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "fid"));
						G.BEZEICHNUNG = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "bezeichnung"));
						G.FID_SCHLUESSEL = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "schluessel"));

						G.SCHLUESSELGESAMT = ReadProperty(MgFeatureReaders.Item1, Layers.GetPropertyName(MgFeatureReaders.Item2, "schluesselgesamt"));

						MyDefaultResult.Add(G);
					}
					MgFeatureReaders.Item1.Close();
				}

			}
			catch
			{
			}
			return MyDefaultResult;
		}
		/// <summary>
		/// filters properties from list throguh case insensitive search of Property
		/// </summary>
		/// <param name="Properties"></param>
		/// <param name="PropertyToFind"></param>
		/// <returns></returns>
		public static string GetPropertyName(List<string> Properties, string PropertyToFind)
		{
			// A null list or an empty search name gives null, while a search that finds nothing
			// gives "". ReadProperty treats both as a missing column. For example, searching
			// ["Fid", "BEZEICHNUNG"] for "bezeichnung" returns "BEZEICHNUNG", and the first name
			// that matches wins.
			if(Properties is null || string.IsNullOrEmpty(PropertyToFind))
			{
				return null;
			}

			foreach(var p in Properties)
			{
				if (!string.IsNullOrEmpty(p) && p.ToLower() == PropertyToFind.ToLower())
				{
					return p;
				}
			}

			return "";
		}


		/// <summary>
		/// Only the SAGis variant is handled. Otherwise, or after any swallowed failure, the list
		/// comes back empty or holds only the entries built so far.
		/// </summary>
		public static List<FSTNUTZUNG> GetListOFFSTNUTZUNG(double ArcInterval, List<Nutzungart> Nutzungarts, bool IsSAGis)
		{
			var MyDefaultResult = new List<FSTNUTZUNG>();
			try
			{

				if (IsSAGis)
				{
					var r = new MgAgfReaderWriter();
					var SaGisQLayer = GetLayerByName("ex_fstnutzung");
					var SaGisFlClass = SaGisQLayer.GetFeatureClassName();
					var SaGisQuerySelection = new AcMapSelection(AcMapMap.GetCurrentMap());
					var SaGisfilter = SaGisQuerySelection.GenerateFilter(SaGisQLayer, SaGisFlClass);
					var SaGisqueryOptions = new MgFeatureQueryOptions();
					SaGisqueryOptions.SetFilter(SaGisfilter);
					var SaGisfsid = new MgResourceIdentifier(SaGisQLayer.GetFeatureSourceId());
					var SaGisfeatService = AcMapServiceFactory.GetService(MgServiceType.FeatureService) as MgFeatureService;
					var SaGisfeatureReader = SaGisfeatService.SelectFeatures(SaGisfsid, SaGisFlClass, SaGisqueryOptions);

					// The layer's property names are passed to each FSTNUTZUNG together with the
					// reader positioned on the current row.
					var Properties = SaGisQLayer.GetClassDefinition().GetProperties().Select(p => p.Name).ToList();

					while (SaGisfeatureReader.ReadNext())
					{
						// The geometry comes from the reader as AGF data and is parsed into an
						// MgGeometry before its type is checked.
						var SaGisGeometry = r.Read(SaGisfeatureReader.GetGeometry(SaGisQLayer.GetFeatureGeometryName()));
						// A polygon or a curve polygon gives one entry. A multi-polygon is split
						// so that each part becomes its own entry sharing the same row attributes;
						// for example, a row with a three-part multipolygon adds three entries.
						// Other geometry types are skipped.
						if (SaGisGeometry.GetGeometryType() == MgGeometryType.Polygon || SaGisGeometry.GeometryType == MgGeometryType.CurvePolygon)
						{
							MyDefaultResult.Add(new FSTNUTZUNG(SaGisGeometry, ArcInterval, SaGisfeatureReader, Nutzungarts,Properties));
						} else if (SaGisGeometry.GeometryType == MgGeometryType.MultiPolygon)
						{
							var A = ((MgMultiPolygon)SaGisGeometry);
							var Count = A.GetCount();
							for (int i = 0; i < Count; i++)
							{
								var B = A.GetPolygon(i);
								MyDefaultResult.Add(new FSTNUTZUNG(B, ArcInterval, SaGisfeatureReader, Nutzungarts, Properties));
							}
						}
						else if (SaGisGeometry.GeometryType == MgGeometryType.MultiCurvePolygon)
						{
							var A = ((MgMultiCurvePolygon)SaGisGeometry);
							var Count = A.GetCount();
							for (int i = 0; i < Count; i++)
							{
								var B = A.GetCurvePolygon(i);
								MyDefaultResult.Add(new FSTNUTZUNG(B, ArcInterval, SaGisfeatureReader, Nutzungarts, Properties));
							}
						}
					}
					SaGisfeatureReader.Close();
				}
			}
			catch
			{
			}
			return MyDefaultResult;
		}
		/// <summary>
		/// Sources that are not SAGis give an empty list. Two code tables are joined into one list,
		/// with the rows of ex_nutzung_ex_tbd first; each row yields a short_value and value pair.
		/// </summary>
		public static List<Nutzungart> GetNutzungarts(MgLayerBase FlurstueckLayer, bool IsSAGis)
		{
			var MyDefaultResult = new List<Nutzungart>();
			try
			{

				if (IsSAGis)
				{

					var MgFeatureReaders_SAGIS_Nutzung_Tbd = Grunderwerb.Geospatial.Layers.GetNonFeatureReaderN("ex_nutzung_ex_tbd", FlurstueckLayer.FeatureSourceId);
					// Both readers are opened before either one is read.
					var MgFeatureReaders_SAGIS_Nutzungart_Tbd = Grunderwerb.Geospatial.Layers.GetNonFeatureReaderN("ex_nutzungart_tbd", FlurstueckLayer.FeatureSourceId);


					while (MgFeatureReaders_SAGIS_Nutzung_Tbd.Item1.ReadNext())
					{
						MyDefaultResult.Add(new Nutzungart(ReadProperty(MgFeatureReaders_SAGIS_Nutzung_Tbd.Item1, Layers.GetPropertyName(MgFeatureReaders_SAGIS_Nutzung_Tbd.Item2, "short_value")),
																 ReadProperty(MgFeatureReaders_SAGIS_Nutzung_Tbd.Item1, Layers.GetPropertyName(MgFeatureReaders_SAGIS_Nutzung_Tbd.Item2, "value"))));
					}
					MgFeatureReaders_SAGIS_Nutzung_Tbd.Item1.Close();

					while (MgFeatureReaders_SAGIS_Nutzungart_Tbd.Item1.ReadNext())
					{
						MyDefaultResult.Add(new Nutzungart(ReadProperty(MgFeatureReaders_SAGIS_Nutzungart_Tbd.Item1, Layers.GetPropertyName(MgFeatureReaders_SAGIS_Nutzungart_Tbd.Item2, "short_value")),
																 ReadProperty(MgFeatureReaders_SAGIS_Nutzungart_Tbd.Item1, Layers.GetPropertyName(MgFeatureReaders_SAGIS_Nutzungart_Tbd.Item2, "value"))));
					}
					MgFeatureReaders_SAGIS_Nutzungart_Tbd.Item1.Close();
				}
			}
			catch
			{
			}
			return MyDefaultResult;
		}

		/// <summary>
		/// returns null if neither the layer has a fid_istgebucht or id_bs 
		/// </summary>
		/// <param name="SelectedFlurstueckLayer"></param>
		/// <returns></returns>
		public static bool? IsALKIS(AcMapLayer SelectedFlurstueckLayer)
		{
			// A null layer also gives null, before any class definition is read.
			if (SelectedFlurstueckLayer is null)
			{
				return null;
			}
			// Both property names are compared in lower case, so any casing of the column matches.
			var prop_fid_istgebucht = SelectedFlurstueckLayer.GetClassDefinition().GetProperties().FirstOrDefault(p => p.Name.ToLower() == "FID_ISTGEBUCHT".ToLower());

			var prop_id_bs = SelectedFlurstueckLayer.GetClassDefinition().GetProperties().FirstOrDefault(p => p.Name.ToLower() == "id_bs".ToLower());

			// FID_ISTGEBUCHT is checked first, so a layer that carries both columns counts as
			// ALKIS and returns true.
			if (prop_fid_istgebucht != null)
			{
				return true;
			}else if (prop_id_bs != null)
			{
				return false;
			}

			return null;
		}
	}
}
