/*
 * Hands out rising integer ids from one static counter; constructing any instance resets that
 * counter to 1.
 */
using System;

namespace Grunderwerb.Geospatial.Data
{
    public class OkstraID
    {
        private static Int32 CurrentId = 1;
        public OkstraID()
        {
           
            CurrentId = 1;
        }
        public static Int32 GetId()
        {
            return CurrentId++;
        }
    }
}
