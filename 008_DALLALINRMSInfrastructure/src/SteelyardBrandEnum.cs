/*
 * Identifies which electronic scale brand and model is configured, with zero meaning none. The
 * values are explicit and not in declaration order, so stored numbers must match these assignments
 * and not the member positions.
 */
namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 电子秤品牌
    /// </summary>
    public enum SteelyardBrandEnum
    {
        None = 0,
        顶尖PS1X = 1,
        顶尖PBX = 8,
        顶尖OS2 = 18,
        顶尖PBX一秤主动发 = 14,
        凯士PRPLUS404 = 2,
        凯士PRPLUS216 = 3,
        龙飞C2 = 4,
        龙飞C3 = 5,
        龙飞C6 = 6,
        耐克斯ADSP = 7,
        中科英泰S373 = 9,
        壹佳一 = 10,
        托利多iSmart或FreshWayPC秤 = 11,
        容大PC秤 = 12,
        大华ACS = 13,
        大华ACS一A系列 = 15,
        大华地磅 = 16,
        大华ACS一30Ab = 17,
        大华TCS一300Ab = 22,
        映拓 = 20,
        建宇tcs一15 = 21,
        迪宝G系列 = 23,
    }
}
