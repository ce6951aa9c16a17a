/*
 * Holds a requesting terminal's address, name, code, ID and type as settable properties, and is
 * marked Serializable.
 */
using System;

namespace DALLALIN.RMS.DTO.Common
{
    /// <summary>
    /// 请求终端：地址、名称、编码（MAC）、终端ID和类型
    /// </summary>
    [Serializable]
    public class DefaultRequestTerminal : IRequestTerminal
    {
        public string IP { get; set; }

        public string Name { get; set; }

        public string Code { get; set; }

        public int TerminalId { get; set; }

        public TerminalsType TerminalType { get; set; }
    }
}
