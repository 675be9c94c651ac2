/*
 * Names three service kinds; they take the implicit values 0, 1 and 2.
 */
namespace ZENRETIA.ForAutoCAD.WebApi
{
    public enum ZENRETIAServiceType
    {
        /// <summary>
        /// Being 0, Local is what an unassigned field of this type holds.
        /// </summary>
        Local,
        Online,
        Server
    }
}
