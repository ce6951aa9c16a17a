// Stand-in for Sybase.Data.AseClient.AseCommand: runs only on an open connection, which the stand-in never has.
namespace Sybase.Data.AseClient
{
    public sealed class AseCommand
    {
        public AseCommand()
        {
        }

        internal AseCommand(string commandText, AseConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public string CommandText { get; set; }

        public AseConnection Connection { get; set; }

        public List<AseParameter> Parameters { get; } = new List<AseParameter>();

        public int ExecuteNonQuery()
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("The AseCommand has no connection.");
            }
            // In this stub no connection is ever Open, so this always throws
            // InvalidOperationException, unlike the real AseCommand, which runs the SQL and
            // returns the affected row count.
            Connection.EnsureOpen();
            throw new AseException("Cannot run the command: no Sybase ASE client is installed on this system.");
        }
    }
}
