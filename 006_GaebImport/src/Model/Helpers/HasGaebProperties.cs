/*
 * Hides a filtered set of entities: WorldDraw draws nothing, and the id filter limits the overrule
 * to entities of the given phase, those without GAEB items when IsShowGaebItems is true, otherwise
 * those with items. A single static Instance is registered on DBObject.
 */
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;

namespace GaebImport.Model.Helpers;

public class HasGaebProperties : DrawableOverrule

{
    #region Fields

    /// <summary>
    /// Set while the overrule is registered; AddOverrule does nothing while it is non-null.
    /// </summary>
    public static HasGaebProperties Instance;

    #endregion Fields
    public HasGaebProperties(bool IsShowGaebItems, string Phase)
    {
        // The filter is fixed at construction, so a new phase or mode needs RemoveOverrule
        // followed by AddOverrule.
        if (IsShowGaebItems)
            SetIdFilter(GaebExtendedDataProperties.GetAllEnttiesWithOutGaebItems(Phase).ToArray());
        else if (!IsShowGaebItems)
            SetIdFilter(GaebExtendedDataProperties.GetAllEnttiesWithGaebItems(Phase).ToArray());
    } 

    /// <summary>
    /// Removing the main overrrule class HasGaebProperties
    /// </summary>
    public static void RemoveOverrule()
    {
        try
        {   
            Overrule.RemoveOverrule(RXObject.GetClass(typeof(DBObject)), Instance);
            Instance = null;
        }
        catch {
            // Instance is cleared even when removal throws, so a later AddOverrule can register
            // again.
            Instance = null;
        }
    }

    /// <summary>
    /// Add the main overrrule class HasGaebProperties
    /// </summary>
    /// <param name="IsShowGaebItems"></param>
    /// <param name="phase"></param>
    public static void AddOverrule(bool IsShowGaebItems, string phase)
    {   
        if (Instance == null)
        {
            Instance = new HasGaebProperties(IsShowGaebItems, phase);
            Overrule.AddOverrule(RXObject.GetClass(typeof(DBObject)), Instance, false);
            // Turns on overruling globally, which the overrule needs before it takes effect.
            Overrule.Overruling = true;
        }
    }

    /// <summary>
    /// Does nothing
    /// </summary>
    /// <param name="drawable"></param>
    /// <param name="wd"></param>
    /// <returns></returns>
    public override bool WorldDraw(Drawable drawable, WorldDraw wd)
    {
        // Returning true without drawing leaves filtered entities invisible.
        return true;
    }
}
