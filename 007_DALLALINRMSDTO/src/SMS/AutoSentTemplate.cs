/*
 * Holds one template case: its ids, SMS type, content text and an integer enable flag.
 */
using DALLALIN.RMS.Infrastructure;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;

namespace DALLALIN.RMS.DTO.SMS
{
    public class AutoSentTemplate
    {
        public int TemplateCaseId { get; set; }

        public int TypeId { get; set; }

        public int SmsType { get; set; }

        public string TemplateCaseContent { get; set; }

        public int IsEnable { get; set; }
    }
}
