/*
 * Stores and reads BIM keys on AutoCAD objects under the application name. Keys are written to an
 * extension dictionary inside a locked-document transaction. Reads try that dictionary first and
 * fall back to the object's XData entry.
 */
using System.Linq;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Core = Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using ZENRETIA.ForAutoCAD.WebApi;

namespace ZENRETIA.ForAutoCAD.AutoCADApi;

public static class XDataHelper
{
	public const string zenretiaApplication = "ZENRETIA";
	private const string xdataBimKey = "BimKey";

	/// <summary>
	/// A null id is silently ignored. All keys are stored together as one string array under the
	/// key entry.
	/// </summary>
	public static void SetBIMKeys(this ObjectId selectedObjectId, BIMKeyDictionary bimKeys)
	{
		if (selectedObjectId.IsNull)
		{
			return;
		}

		Document document = Core.Application.DocumentManager.CurrentDocument;
		using (document.LockDocument())
		{
			TransactionHelper.Wrap(document.Database, ta =>
			{
				using (DBObject dbObject = ta.GetObject(selectedObjectId, OpenMode.ForWrite))
				using (ExtensionDictionary extDict = ExtensionDictionary.Get(dbObject, zenretiaApplication, OpenMode.ForWrite))
				{
					extDict.Set(xdataBimKey, bimKeys.ToStrings().ToArray());
				}
			});
		}
	}


	/// <summary>
	/// Returns null only for a null id. Otherwise it returns a dictionary built from the extension
	/// values if any exist, else from the XData string or an empty string.
	/// </summary>
	public static BIMKeyDictionary GetBIMKeys(this ObjectId selectedObjectId)
	{
		if (selectedObjectId.IsNull)
		{
			return null;
		}

		return TransactionHelper.Wrap(_ =>
		{
			using (ExtensionDictionary extDict = ExtensionDictionary.Get(selectedObjectId, zenretiaApplication, OpenMode.ForRead))
			{
				string[] values = extDict.GetMany<string>(xdataBimKey);
				if (values.Any())
				{
					return new BIMKeyDictionary(values);
				}

				return new BIMKeyDictionary(selectedObjectId.GetXData<string>(zenretiaApplication, xdataBimKey) ?? string.Empty);
			}
		}, true, false, false);
	}

	/// <summary>
	/// True only when the dictionary is non-null and has at least one entry.
	/// </summary>
	public static bool HasBIMKey(this ObjectId objectId, out BIMKeyDictionary bimKeys)
	{
		bimKeys = objectId.GetBIMKeys();
		return bimKeys != null && bimKeys.Any();
	}
}
