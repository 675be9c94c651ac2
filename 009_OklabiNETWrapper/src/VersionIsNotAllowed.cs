/*
 * Thrown by ImportService when a file's OKSTRA version is outside the allowed bounds.
 */
namespace Oklabi.NET.Wrapper
{
    public class VersionIsNotAllowed : Exception
    {
        public VersionIsNotAllowed(string message) : base(message)
        {
        }
    }
}
