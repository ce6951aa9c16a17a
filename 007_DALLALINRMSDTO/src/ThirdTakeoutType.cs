using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    public enum ThirdTakeoutType
    {
        /// <summary>
        /// 美团
        /// </summary>
        MT=1,
        /// <summary>
        /// 饿了么
        /// </summary>
        ELM,
          
        /// <summary>
        /// 抖音
        /// </summary>
        Dy,
        /// <summary>
        /// Numbered implicitly after MT = 1, so ELM is 2, Dy is 3 and JD is 4.
        /// </summary>
        JD
    }
}
