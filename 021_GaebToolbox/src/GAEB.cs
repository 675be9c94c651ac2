/*
 * Reads a file into a new GX_GAEB, returning it on success and null when gRead fails.
 */
using GaebToolBox330;
using System.IO;

namespace Gaeb.Toolbox
{
    public class GAEB
    {
        public static GX_GAEB? Read(FileInfo gaebFile)
        {
            var result = new GX_GAEB();
            // Serial number is set before reading.
            result.gSetSerialNumber("XXXX-XXXX-XXXX-XXXX-XXXX");

            var success = result.gRead(gaebFile.FullName);
            if (success)
            {
                return result;
            }
            return null;
        }
    }
}
