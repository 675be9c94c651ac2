/*
 * Wraps a DateiEingabe created from a file name so it can sit in a using block. Dispose calls
 * Vernichte on it, and GetDatenbestand relies on this to release the input after loading.
 */
using Oklabi_NET;

namespace Oklabi.NET.Wrapper
{
    public class InputData : IDisposable
    {
        public DateiEingabe DateiEingabe { get; set; }

        /// <exception cref="FileNotFoundException"/>
        /// <exception cref="DirectoryNotFoundException"/>
        /// <exception cref="PathTooLongException"/>
        /// <exception cref="SecurityException"/>
        /// <exception cref="UnauthorizedAccessException"/>
        public InputData(string FileName)
        {
            DateiEingabe = DateiEingabe.Erzeuge(FileName);
        }

        public void Dispose()
        {
            DateiEingabe.Vernichte();
        }
    }
}
