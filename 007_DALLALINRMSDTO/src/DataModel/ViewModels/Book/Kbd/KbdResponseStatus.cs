/*
 * Response codes from the Kbd service: 0 is success, the 4xxxx codes report table, order or
 * booking failures, and 51000 a server error.
 */
namespace DALLALIN.RMS.DTO.DataModel.ViewModels.Book.Kbd
{
    /// <summary>
    /// 开博乐响应码
    /// </summary>
    public enum KbdResponseStatus
    {
        成功 = 0,
        餐桌已经被占用 = 40001,
        桌位不存在 = 40005,
        该餐位已被占用 = 40006,
        订单提交失败 = 40009,
        餐桌已经被撤单 = 40088,
        餐桌已经被翻台 = 40089,
        预订单不存在 = 40270,
        餐厅AppID无效 = 40257,
        预订单已经客到 = 40273,
        服务器端异常请稍后重试 = 51000
        

    }
}
