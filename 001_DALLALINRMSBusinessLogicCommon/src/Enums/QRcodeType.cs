/*
 * Lists QR code types; PrintOrderRecodeId, value 0, is its only member.
 */
using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

public enum QRcodeType
{
    [Description("#10")]
    PrintOrderRecodeId = 0,
}
