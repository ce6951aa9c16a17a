// Stand-in for Sybase.Data.AseClient.AseException: the error the Sybase ASE stand-in raises.
namespace Sybase.Data.AseClient
{
    public class AseException : Exception
    {
        public AseException(string message) : base(message)
        {
        }
    }
}
