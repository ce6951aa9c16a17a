// Stand-in for the Sybase ASE ADO.NET provider (Sybase.Data.AseClient): no registry serves a provider
// that speaks TDS to Sybase, so opening a connection fails with an AseException saying so.
using System.Data;

namespace Sybase.Data.AseClient
{
    public sealed class AseConnection
    {
        public string ConnectionString { get; set; }

        internal ConnectionState State { get; private set; } = ConnectionState.Closed;

        public void Open()
        {
            throw new AseException("Cannot connect to the Sybase ASE server: no Sybase ASE client is installed on this system.");
        }

        public AseTransaction BeginTransaction()
        {
            EnsureOpen();
            return new AseTransaction(this);
        }

        public void Close()
        {
            State = ConnectionState.Closed;
        }

        internal void EnsureOpen()
        {
            if (State != ConnectionState.Open)
            {
                throw new InvalidOperationException("The AseConnection is not open.");
            }
        }
    }
}
