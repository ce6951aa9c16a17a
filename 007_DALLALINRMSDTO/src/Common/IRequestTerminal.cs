/*
 * Exposes a requesting terminal's IP, name, code, numeric id and terminal type, all read-only.
 */
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.Common
{
    public interface IRequestTerminal
    {
        string IP { get; }

        string Name { get; }

        string Code { get; }

        int TerminalId { get; }

        TerminalsType TerminalType { get; }
    }
}
