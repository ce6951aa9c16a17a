// Stand-in for Sybase.Data.AseClient.AseDataAdapter: Fill opens the connection as the real adapter does,
// which fails in the stand-in.
using System.Data;

namespace Sybase.Data.AseClient
{
    public sealed class AseDataAdapter
    {
        public AseDataAdapter(string selectCommandText, AseConnection selectConnection)
        {
            SelectCommand = new AseCommand(selectCommandText, selectConnection);
        }

        public AseCommand SelectCommand { get; set; }

        public int Fill(DataTable dataTable)
        {
            if (SelectCommand.Connection.State != ConnectionState.Open)
            {
                SelectCommand.Connection.Open();
            }
            throw new AseException("Cannot read from the Sybase ASE server: no Sybase ASE client is installed on this system.");
        }
    }
}
