/*
 * Result parsed from the web service's JSON reply; HasError false means accepted.
 */
using System;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 对接结果
    /// </summary>
    [Serializable]
    public class AlneToResult
    {
        public bool HasError { get; set; }
        public string ErrorMsg { get; set; }
    }
}
