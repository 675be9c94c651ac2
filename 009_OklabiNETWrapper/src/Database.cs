/*
 * Converts between the wrapper's OkstraObject classes and an Oklabi Datenbestand by reflection.
 * Add writes one object: it finds the store kind by class name and writes each property by kind,
 * and it resolves references only through objects this Database added earlier, so targets must be
 * added before the objects pointing at them. ReadOkstraObjects walks the store and builds one
 * wrapper per store object; links become unfilled stubs keyed by OID, which are filled when the
 * walk reaches them. A property that fails to convert is skipped silently and keeps its default.
 */
using Oklabi_NET;
using System;
using System.Collections;
using System.Reflection;

namespace Oklabi.NET.Wrapper
{
	public class Database
	{
		/// <summary>
		/// Creates an empty store for the given version.
		/// </summary>
		public Database(Version version)
		{
			Datenbestand = Datenbestand.Erzeuge(version);
		}

		/// <summary>
		/// Also attaches a Fachbedeutungsliste when one is given; null leaves the store without
		/// one.
		/// </summary>
		public Database(Version version, FblVersion FachBedeutung)
		{
			Datenbestand = Datenbestand.Erzeuge(version);

			if (FachBedeutung != null)
			{
				var fbl = Fachbedeutungsliste.Erzeuge(FachBedeutung);
				Datenbestand.SetzeFbl(fbl);
			}

		}

		public Database(Datenbestand datenbestand)
		{
			Datenbestand = datenbestand;

		}

		public Datenbestand Datenbestand { get; }
		/// <summary>
		/// Every class in this assembly that derives directly from OkstraObject. Reading uses these
		/// to match store object kinds by class name, whichever constructor built the database.
		/// </summary>
		private List<Type> AllClasses { get; } = Assembly.GetAssembly(typeof(Database)).GetTypes().Where(t => t.BaseType == typeof(OkstraObject)).ToList();


		/// <summary>
		/// Maps each added wrapper to its store object for later reference writing; each instance
		/// may be added once, as a second Add throws from Dictionary.Add after a new store object
		/// was already created.
		/// </summary>
		readonly Dictionary<OkstraObject, Fachobjekt> _addedObjects = new();
		/// <summary>
		/// Every wrapper built while reading, stubs included; it persists across calls, and each
		/// lookup scans it by ID.
		/// </summary>
		readonly HashSet<OkstraObject> _ReadObjects = new();

		public void Add(OkstraObject okstraObject)
		{
			var type = okstraObject.GetType();

			var OkstraVersion = type.GetCustomAttribute<OkstraVersionAttribute>();

			// A class whose version attribute rejects the store version is skipped silently, and
			// no store object is made.
			if (OkstraVersion != null && !OkstraVersion.IsAllowedVersion(Datenbestand.GibVersion()))
				return;

			var objectArt = Objektart.Gib(type.Name, Datenbestand.GibVersion());
			var objFachObjekt = Datenbestand.FuegeHinzu(objectArt) as Fachobjekt;

			_addedObjects.Add(okstraObject, objFachObjekt);


			var Properties = type.GetOkstraProperties(Datenbestand.GibVersion());
			foreach (var prop in Properties)
			{
				var value = prop.GetValue(okstraObject);
				var objektName = prop.GetOkstraName();

				// Value-type properties are never null, so 0 or false is written for unset ones,
				// while null references and strings are left out.
				if (value is null)
					continue;

				/* if Property Name is a Key table  */
				if (prop.IsKeyTable(out var TableName))
				{
					
					var objectKenntabellenArt = Objektart.Gib(TableName, Datenbestand.GibVersion());

					// Each text in a list is looked up on its own; failed entries are dropped and
					// the rest are still written.
					if (value is List<string>)
					{
						foreach (var datas in (List<string>)value)
						{
							try
							{
								objFachObjekt.FuegeHinzu(objektName, Oklabi_NET.AnyType.Erzeuge(objectKenntabellenArt.GibEintrag(datas)));
							}
							catch { }
						}

					}
					else
					{
						try
						{
							objFachObjekt.FuegeHinzu(objektName, Oklabi_NET.AnyType.Erzeuge(objectKenntabellenArt.GibEintrag(value.ToString())));
						}
						catch { }
					}
					continue;
				}		
				// Strings are caught here, before the IEnumerable branch, which would otherwise
				// walk them as characters.
				if (value is int or double or string or bool)
				{
					objFachObjekt.FuegeHinzu(objektName, Oklabi_NET.AnyType.Erzeuge(value));

				}

				else if (value is Geometrie geom)
				{
					objFachObjekt.Setze(objektName, Oklabi_NET.AnyType.Erzeuge(geom));

				}
				else if (value is Datum datum)
				{
					objFachObjekt.Setze(objektName, Oklabi_NET.AnyType.Erzeuge(datum));
				}
				else if (value is OkstraObject)
				{

					// A reference is written only if its target was added earlier; otherwise the
					// link is left out without notice.
					if (_addedObjects.ContainsKey((OkstraObject)value))
					{
						objFachObjekt.FuegeHinzu(objektName, Oklabi_NET.AnyType.Erzeuge(_addedObjects[(OkstraObject)value]));
					}
				}
				else if (value is IEnumerable ekt)
				{
					foreach (OkstraObject objects in ekt)
					{

						if (_addedObjects.ContainsKey(objects))
							objFachObjekt.FuegeHinzu(objektName, Oklabi_NET.AnyType.Erzeuge(_addedObjects[objects]));

					}

				}

			}
		}

		public HashSet<OkstraObject> ReadOkstraObjects()
		{
			var Enumerator = Datenbestand.GibEnumerator();
			while (Enumerator.IstBeendet() == false)
			{
				var fachobjekt = Enumerator.GibObjekt<Fachobjekt>();

				// A stub may already exist from an earlier reference; passing it in fills that
				// same instance, so references to it stay valid.
				var returnObject = _ReadObjects.Where(o => o.ID == fachobjekt.OID).FirstOrDefault();

				AddOkstraObject(fachobjekt, false, returnObject);

				Enumerator.Weiter();

			}
			Enumerator.Vernichte();

			return _ReadObjects;
		}

		private OkstraObject? AddOkstraObject(Fachobjekt fachobjekt, bool IsReadAssosiated, OkstraObject? AlreadyAdded)
		{
			// Only the short class name is compared; a store kind with no matching class yields
			// null and is not read.
			var types = AllClasses.FirstOrDefault(c => c.Name == fachobjekt.GibObjektartname());

			if (types == default)
				return null;

			OkstraObject? classInstance = AlreadyAdded ?? (OkstraObject)Activator.CreateInstance(types);

			classInstance.ID = fachobjekt.OID;


			// In reference mode the instance is returned unfilled, which stops endless recursion
			// on cyclic links such as Dreieck and DGM; it is filled once ReadOkstraObjects reaches
			// that OID.
			if (IsReadAssosiated && AlreadyAdded is not null)
			{
				return classInstance;
			}
			else if (IsReadAssosiated && AlreadyAdded is null)
			{


				_ReadObjects.Add(classInstance);
				return classInstance;
			}

			PropertyInfo[] Properties = classInstance.GetType().GetProperties();
			/* befüllen Sie alle Felder der Instanz */
			foreach (PropertyInfo Property in Properties)
			{

				// Store attributes are looked up by the name they are written under (OkstraName, else the property name).
				if (fachobjekt.HatEigenschaft(Property.GetOkstraName()) == false)
					continue;


				var value = fachobjekt.Gib(Property.GetOkstraName());

				// A value the property cannot take throws, is caught below, and leaves the
				// property at its default.
				try
				{
					switch (value.GibTyp())
					{
						case eTyp.INT:
							Property.SetValue(classInstance, value.Gib_Int());
							break;
						case eTyp.DOUBLE:
							Property.SetValue(classInstance, value.Gib_Double());
							break;
						case eTyp.FLOAT:
							Property.SetValue(classInstance, value.Gib_Float());
							break;
						case eTyp.BOOL:
							Property.SetValue(classInstance, value.Gib_Bool());
							break;

						case eTyp.TEXT:
							try
							{
								Property.SetValue(classInstance, value.Gib_Text());
							}
							catch { };
							break;
						case eTyp.OBJEKT:
							SetPropetyValueForObjectType(classInstance, Property, value);
							break;
						case eTyp.GEOMETRIE:
							SetPropetyValueForGeoType(classInstance, Property, value);
							break;


					}

				}
				catch { /* throw the value of the Property does not match with the Type*/ }
			}
			if (!_ReadObjects.Contains(classInstance))
				_ReadObjects.Add(classInstance);

			return classInstance;

		}

		void SetPropetyValueForGeoType(object classInstance, PropertyInfo Property, AnyType value)
		{
			var geoObjekt = value.Gib_Geometrie();

			// Point, curve and surface geometries are set as they come; any other geometry type
			// leaves the property unset.
			switch (geoObjekt.GibGeometrietyp())
			{
				case eGeoTyp.PUNKT:
					Property.SetValue(classInstance, geoObjekt);
					break;
				case eGeoTyp.KURVE:
					Property.SetValue(classInstance, geoObjekt);
					break;
				case eGeoTyp.FLAECHE:
					Property.SetValue(classInstance, geoObjekt);
					break;
			}

		}
		void SetPropetyValueForObjectType(object classInstance, PropertyInfo Property, AnyType value)
		{

			// A single value is either a key-table entry, stored as its Kennung text in a KeyTable
			// property, or a link to another object; a single value whose count is not one is
			// ignored.
			if (!value.IstMehrwertig() && value.GibAnzahl() == 1)
			{
				var fachObject = value.Gib_Fachobjekt();

				if (fachObject.HatEigenschaft("Kennung") && Property.IsKeyTable(out var TableName))
				{
					Property.SetValue(classInstance, fachObject.Gib("Kennung").Gib_Text());
				}
				else
				{
					SetReferenceObject(value.Gib_Fachobjekt(), classInstance, Property);
				}
			}
			else if (value.IstMehrwertig())
			{
				SetReferenceObjects(value, classInstance, Property);
			}
		}

		void SetReferenceObject(Fachobjekt fachobjekt, object classInstance, PropertyInfo Property)
		{
			try
			{
				// Resolves the OID to an existing wrapper, else creates a stub; a store kind with
				// no class leaves the property unset.
				var returnObject = _ReadObjects.Where(o => o.ID == fachobjekt.OID).FirstOrDefault();

				if (returnObject is null)
				{
					var readObject = AddOkstraObject(fachobjekt, true, returnObject);

					if (readObject is not null)
						Property.SetValue(classInstance, readObject);

				}
				else
				{
					Property.SetValue(classInstance, returnObject);

				}
			}
			catch { }
		}


		void SetReferenceObjects(AnyType value, object classInstance, PropertyInfo Property)
		{
			try
			{
				// The collection already on the property is filled, so it must not be null; its
				// type's Add method is called by reflection.
				var ObjList = Property.GetValue(classInstance);

				var Enumerator = value.GibEnumerator();
				while (Enumerator.MoveNext())
				{
					var fachobjekt = Enumerator.GibObjekt<Fachobjekt>();

					var returnObject = _ReadObjects.Where(o => o.ID == fachobjekt.OID).FirstOrDefault();

					if (returnObject is null)
					{
						var readObject = AddOkstraObject(fachobjekt, true, returnObject);

						if (readObject is not null)
							Property.PropertyType.GetMethod("Add").Invoke(ObjList, new object[] { readObject });

					}
					else
					{
						Property.PropertyType.GetMethod("Add").Invoke(ObjList, new object[] { returnObject });

					}
				}

				Enumerator.Vernichte();
			}
			catch { }
		}

	}
}
