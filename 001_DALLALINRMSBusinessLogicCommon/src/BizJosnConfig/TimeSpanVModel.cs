/*
 * Holds a BeginTime and EndTime TimeSpan pair, with no check between them.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig
{
    public class TimeSpanVModel
    {
        public TimeSpan BeginTime { get; set; }

        public TimeSpan EndTime { get; set; }
    }
}
