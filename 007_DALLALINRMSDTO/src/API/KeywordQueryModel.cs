/*
 * Wraps a single search keyword string, which is null when omitted.
 */
namespace DALLALIN.RMS.DTO.API
{
    public class KeywordQueryModel
    {
        public string Keyword { get; set; }
    }
}
