// Stand-in for Sybase.Data.AseClient.AseTransaction: usable only on an open connection, which the stand-in never has.
namespace Sybase.Data.AseClient
{
    public sealed class AseTransaction
    {
        private readonly AseConnection _connection;

        internal AseTransaction(AseConnection connection)
        {
            _connection = connection;
        }

        public void Commit()
        {
            _connection.EnsureOpen();
        }

        public void Rollback()
        {
            _connection.EnsureOpen();
        }
    }
}
