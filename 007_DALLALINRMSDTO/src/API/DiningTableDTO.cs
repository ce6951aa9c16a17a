using System.Collections.Generic;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.Infrastructure;
using System;

namespace DALLALIN.RMS.DTO.API
{
    /// <summary>
    /// MPOS开台实体类
    /// </summary>
    public class MPOSOpenTableQueryModel
    {
        /// <summary>
        /// 桌台ID
        /// </summary>
        public int TableId { get; set; }

        /// <summary>
        /// 员工ID
        /// </summary>
        public int WaiterId { get; set; }

        /// <summary>
        /// 就坐人数
        /// </summary>
        public int PeopleNum { get; set; }

        /// <summary>
        /// 营业时段ID
        /// </summary>
        public int BusinessTimeSpanId { get; set; }

        /// <summary>
        /// 桌牌号
        /// </summary>
        public string TableCard { get; set; }

        /// <summary>
        /// 开台备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 会员卡号
        /// </summary>
        public int MemberCardId { get; set; }

        /// <summary>
        /// 计时费ID
        /// </summary>
        public int TimerChargeId { get; set; }
        
        /// <summary>
        /// 桌台宴数量
        /// </summary>
        public int TableBanquetNum { get; set; }
    }

    /// <summary>
    /// MPOS预定台
    /// </summary>
    public class MPOSBookModel
    {
        /// <summary>
        /// 手机
        /// </summary>
        public string Mobile { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// 用户类型(会员、散客、锁定)
        /// </summary>
        public int UserType { get; set; }

        /// <summary>
        /// 预定人
        /// </summary>
        public string RealName { get; set; }

        /// <summary>
        /// 预计到达时间
        /// </summary>
        public DateTime ExpectedArrivalTime { get; set; }

        /// <summary>
        /// 桌台ID
        /// </summary>
        public int TableId { get; set; }

        /// <summary>
        /// 服务员ID
        /// </summary>
        public int WaiterId { get; set; }

        /// <summary>
        /// 用餐人数
        /// </summary>
        public int PeopleNum { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 订单状态
        /// </summary>
        public int OrderStatus { get; set; }
        /// <summary>
        /// 菜品
        /// </summary>
        public List<OrderDishViewModel> OrderDishList { get; set; }
    }

    /// <summary>
    /// 修改订单桌头信息
    /// </summary>
    public class ModifyTableHeaderByMPOSQueryModel
    {
        /// <summary>
        /// 当开台ID
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// 员工ID
        /// </summary>
        public int WaiterId { get; set; }

        /// <summary>
        /// 就坐人数
        /// </summary>
        public int PeopleNum { get; set; }

        /// <summary>
        /// 营业时间段ID
        /// </summary>
        public int BusinessTimeSpanId { get; set; }

        /// <summary>
        /// 桌牌号
        /// </summary>
        public string TableCard { get; set; }

        /// <summary>
        /// 开台备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 是否主桌
        /// </summary>
        public bool IsMainTable { get; set; }
    }

    /// <summary>
    /// 获取订单消费信息列表入参
    /// </summary>
    public class TableOrderLogListParamModel
    {
        /// <summary>
        /// 桌台ID
        /// </summary>
        public long TableId { get; set; }
    }

    /// <summary>
    /// 通过MPOS打印账单
    /// </summary>
    public class PrintTableBillByMPOSQueryModel
    {
        /// <summary>
        /// 订单ID
        /// </summary>
        public long OrderId { get; set; }
        /// <summary>
        /// 账单ID
        /// </summary>
        public long BillId { get; set; }
        /// <summary>
        /// 订单消费记录ID集合
        /// </summary>
        public List<long> OrderLogIds { get; set; }
    }

    /// <summary>
    /// 整单起菜
    /// </summary>
    public class TakeOrderDishesQueryModel
    {
        /// <summary>
        /// 订单Id
        /// </summary>
        public long OrderId { get; set; }
        /// <summary>
        /// 是否打印总账
        /// </summary>
        public bool PrintTotalBill { get; set; }
        /// <summary>
        /// 是否打印单位账
        /// </summary>
        public bool PrintSigleBill { get; set; }
        /// <summary>
        /// 菜肴Id
        /// </summary>
        public long OrderDishId { get; set; }
        /// <summary>
        /// 菜肴Id集合
        /// </summary>
        public List<long> OrderDishIds { get; set; }
    }

    /// <summary>
    /// 整单催菜
    /// </summary>
    public class ReminderWholeOrderQueryModel
    {
        /// <summary>
        /// 订单Id
        /// </summary>
        public long OrderId { get; set; }
    }

    /// <summary>
    /// 称重菜品
    /// </summary>
    public class ConfirmWeightDishesQueryModel
    {
        /// <summary>
        /// 数据
        /// </summary>
        public string ConfirmData { get; set; }

        /// <summary>
        /// Parses ConfirmData on every call, so each call returns a new list. Unlike the guarded
        /// converters in this file, null or blank text goes straight to SerializerUtil with no
        /// empty-list fallback.
        /// </summary>
        public List<ConfirmWeightDishesModel> ToArgmentConfirmData()
        {
            // Each element pairs an OrderDish id with the weighed quantity. DishNum is decimal, so
            // fractional weights such as 1.25 are kept exactly.
            return SerializerUtil.DeserializeWithJSON<List<ConfirmWeightDishesModel>>(ConfirmData);
        }
    }

    /// <summary>
    /// 称重菜品
    /// </summary>
    public class ConfirmWeightDishesModel
    {
        /// <summary>
        /// OrderDish
        /// </summary>
        public long OrderDishId { get; set; }

        /// <summary>
        /// 称重的数量
        /// </summary>
        public decimal DishNum { get; set; }
    }

    /// <summary>
    /// 查询预订台开台必要的信息
    /// </summary>
    public class OpenTableForBookInfoQueryModel
    {
        /// <summary>
        /// 预订台ID
        /// </summary>
        public int BookOrderId { get; set; }

        /// <summary>
        /// 桌台ID
        /// </summary>
        public int TableId { get; set; }
    }

    /// <summary>
    /// 载入订单菜肴列表数据
    /// </summary>
    public class LoadOrderDishDatasQueryModel
    {
        /// <summary>
        /// 订单ID集合（[orderId,orderid2]）
        /// </summary>
        public string OrderIds { get; set; }

        /// <summary>
        /// 预订单Id
        /// </summary>
        public int BookOrderId { get; set; }

        /// <summary>
        /// 是否清除原有菜肴
        /// </summary>
        public bool NeedClearOrderDish { get; set; }

        /// <summary>
        /// 是否启用多单模式0:否；1：是
        /// </summary>
        public int EnabledMutilOrderDish { get; set; }

        /// <summary>
        /// 转换参数
        /// </summary>
        /// <returns></returns>
        public List<long> ToArgmentOrderIds()
        {
           // OrderIds is expected as a JSON array such as [101,102]. This method has no blank
           // check, so null or whitespace goes straight to SerializerUtil.
           return SerializerUtil.DeserializeWithJSON<List<long>>(OrderIds);
        }
    }

    /// <summary>
    /// 添加菜肴到购物车
    /// </summary>
    public class AddOrderDishesQueryModel
    {
        /// <summary>
        /// 菜肴ID
        /// </summary>
        public int DishId { get; set; }

        /// <summary>
        /// 茶位类型
        /// </summary>
        public OrderDishTeaType TeaType { get; set; }

        /// <summary>
        /// 单位Id
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// 订单Id
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// 菜品数量
        /// </summary>
        public decimal DishNum { get; set; }

        /// <summary>
        /// 菜品名称
        /// </summary>
        public string DishName { get; set; }

        /// <summary>
        /// 菜品价格
        /// </summary>
        public decimal DishPrice { get; set; }

        /// <summary>
        /// 菜品是否使用原价
        /// </summary>
        public bool IsOriginalPrice { get; set; }

        /// <summary>
        /// 加料
        /// </summary>
        public string Cookings { get; set; }

        /// <summary>
        /// 套餐子菜
        /// </summary>
        public string SubDishes { get; set; }

        /// <summary>
        /// 转换 OrderDishCooking
        /// </summary>
        /// <returns></returns>
        public List<OrderDishCookingQueryModel> ToArgmentCookings()
        {
            // Blank or missing text means no cookings were chosen. An empty list is returned
            // without calling the parser, so callers never need to handle a parse of "".
            if (string.IsNullOrWhiteSpace(Cookings))
            {
                // A new list is built on every call. Changing it does not affect the model.
                return new List<OrderDishCookingQueryModel>();
            }
            // The text must be a JSON array of objects whose names match
            // OrderDishCookingQueryModel, for example [{"CookingId":3,"Num":1}].
            return SerializerUtil.DeserializeWithJSON<List<OrderDishCookingQueryModel>>(Cookings);
        }

        /// <summary>
        /// 转为 Model DishModel
        /// </summary>
        /// <returns></returns>
        public List<SubDishQueryModel> ToArgmentSubDishes()
        {
            // Blank text means the dish has no package sub-dishes. An empty list is returned
            // before the parser is reached.
            if (string.IsNullOrWhiteSpace(SubDishes))
            {
                // A new list is returned each time, so callers can add to it freely.
                return new List<SubDishQueryModel>();
            }
            // Each sub-dish may carry its own nested Cookings array. That array is filled by the
            // same parse, not by ToArgmentCookings.
            return SerializerUtil.DeserializeWithJSON<List<SubDishQueryModel>>(SubDishes);
        }
    }

    /// <summary>
    /// 支持菜的加料
    /// </summary>
    public class OrderDishCookingQueryModel
    {
        /// <summary>
        /// 加料ID
        /// </summary>
        public int CookingId { get; set; }

        /// <summary>
        /// 加料名称
        /// </summary>
        public string CookingName { get; set; }

        /// <summary>
        /// 加料价格
        /// </summary>
        public decimal CookingPrice { get; set; }

        /// <summary>
        /// 加料数量
        /// </summary>
        public decimal Num { get; set; }
    }

    /// <summary>
    /// 带菜
    /// </summary>
    public class SubDishQueryModel
    {
        /// <summary>
        /// 菜肴ID
        /// </summary>
        public int DishId { get; set; }

        /// <summary>
        /// 单位Id
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// 菜品数量
        /// </summary>
        public decimal DishNum { get; set; }

        /// <summary>
        /// OrderDishId
        /// </summary>
        public int PackageDishId { get; set; }

        /// <summary>
        /// 子菜ID替换Id
        /// </summary>
        public int ReplacePackageDishId { get; set; }

        /// <summary>
        /// 替换加价金额
        /// </summary>
        public decimal AddPrice { get; set; }

        /// <summary>
        /// 加料
        /// </summary>
        public List<OrderDishCookingQueryModel> Cookings { get; set; }
    }

    /// <summary>
    /// 购物车增加菜数量
    /// </summary>
    public class IncreaseOrderDishNumForShoppingCarQueryModel
    {
        /// <summary>
        /// 订单Id
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// 订单菜肴Id
        /// </summary>
        public long OrderDishId { get; set; }
        /// <summary>
        /// 增加数量
        /// </summary>
        public decimal Num { get; set; }
    }

    /// <summary>
    /// 购物车删除OrderDish
    /// </summary>
    public class DeleteOrderDishesForShoppingCarQueryModel
    {
        /// <summary>
        /// 订单菜品ids
        /// </summary>
        public string OrderDishIds { get; set; }

        /// <summary>
        /// 订单菜品转强类型
        /// </summary>
        /// <returns></returns>
        public List<long> ToArgmentOrderDishIds()
        {
            // There is no blank guard here, unlike SetOrderDishHangUpDishQueryModel. Null or
            // whitespace reaches SerializerUtil unchanged.
            return SerializerUtil.DeserializeWithJSON<List<long>>(OrderDishIds);
        }
    }

    /// <summary>
    /// 按细类起菜
    /// </summary>
    public class TakeOrderDishByDishTypeQueryModel
    {
        /// <summary>
        /// dishType可以传多个Id（【id，id】）
        /// </summary>
        public string DishTypeIds { get; set; }

        /// <summary>
        /// 细类转换为集合
        /// </summary>
        /// <returns></returns>
        public List<int> ToArgmentDishTypeIds()
        {
            // DishTypeIds is a JSON int array such as [4,7]. It has no blank guard, so empty input
            // is left to SerializerUtil.
            return SerializerUtil.DeserializeWithJSON<List<int>>(DishTypeIds);
        }

        /// <summary>
        /// 订单ID
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// 是否打印总账
        /// </summary>
        public bool PrintTotalBill { get; set; }

        /// <summary>
        /// 是否打印单位账
        /// </summary>
        public bool PrintSigleBill { get; set; }
    }

    /// <summary>
    /// 获取套餐菜的信息
    /// </summary>
    public class GetPackageInfoQueryModel
    {
        /// <summary>
        /// 套餐ID
        /// </summary>
        public int DishId { get; set; }
    }

    /// <summary>
    /// 改变菜肴信息
    /// </summary>
    public class ChangeOrderDishInfoForShoppingCarQueryModel
    {
        /// <summary>
        /// OrderDishId
        /// </summary>
        public long OrderDishId { get; set; }

        /// <summary>
        /// 单位Id
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// 订单Id
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// 菜品名称
        /// </summary>
        public string DishName { get; set; }

        /// <summary>
        /// 菜品价格
        /// </summary>
        public decimal DishPrice { get; set; }

        /// <summary>
        /// 是否使用原价
        /// </summary>
        public bool IsOriginalPrice { get; set; }

        /// <summary>
        /// 加料
        /// </summary>
        public string Cookings { get; set; }

        /// <summary>
        /// 转为 OrderDishCooking
        /// </summary>
        /// <returns></returns>
        public List<OrderDishCookingQueryModel> ToArgmentCookings()
        {
            // Blank Cookings yields an empty list rather than a parse of empty text.
            if (string.IsNullOrWhiteSpace(Cookings))
            {
                // The list is new on each call. Returning it does not modify the model.
                return new List<OrderDishCookingQueryModel>();
            }
            // The same JSON shape as AddOrderDishesQueryModel.Cookings is expected.
            return SerializerUtil.DeserializeWithJSON<List<OrderDishCookingQueryModel>>(Cookings);
        }
    }

    /// <summary>
    /// 菜单更改带菜信息
    /// </summary>
    public class ChangePackageDishesForShoppingCarQueryModel
    {
        /// <summary>
        /// 主套餐orderDishId
        /// </summary>
        public long OrderDishId { get; set; }

        /// <summary>
        /// 订单Id
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// 子菜
        /// </summary>
        public string SubDishes { get; set; }

        /// <summary>
        /// 子菜转换
        /// </summary>
        /// <returns></returns>
        public List<SubDishQueryModel> ToArgmentSubDishes()
        {
            // Blank SubDishes yields an empty list, so "no sub-dishes" and "missing field" look
            // the same to the caller.
            if (string.IsNullOrWhiteSpace(SubDishes))
            {
                // A new empty list is created per call.
                return new List<SubDishQueryModel>();
            }
            // The JSON array shape is the same as AddOrderDishesQueryModel.SubDishes.
            return SerializerUtil.DeserializeWithJSON<List<SubDishQueryModel>>(SubDishes);
        }
    }

    /// <summary>
    /// 购物车改变菜数量
    /// </summary>
    public class ChangeOrderDishNumShoppingCarQueryModel
    {
        /// <summary>
        /// 订单菜肴Id
        /// </summary>
        public long OrderDishId { get; set; }

        /// <summary>
        /// 菜的数量
        /// </summary>
        public decimal DishNum { get; set; }
        /// <summary>
        /// 订单ID
        /// </summary>
        public long OrderId { get; set; }
    }

    /// <summary>
    /// 设置点菜操作菜肴挂起属性
    /// </summary>
    public class SetOrderDishHangUpDishQueryModel
    {
        /// <summary>
        /// 菜肴OrderDishIds集合
        /// </summary>
        public string OrderDishIds { get; set; }
        /// <summary>
        /// 订单ID
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// 转换集合
        /// </summary>
        /// <returns></returns>
        public List<long> ToArgmentOrderDishIds()
        {
            // Null, empty and whitespace all give an empty id list. This differs from
            // DeleteOrderDishesForShoppingCarQueryModel, which has no such guard.
            if (string.IsNullOrWhiteSpace(OrderDishIds))
            {
                // An empty list means no dishes are selected. Nothing is hung up by this
                // conversion.
                return new List<long>();
            }
            // Ids are parsed as long to match OrderDishId elsewhere.
            return SerializerUtil.DeserializeWithJSON<List<long>>(OrderDishIds);
        }
    }

    /// <summary>
    /// Adds tea-seat and snack items, given as a JSON array, to the cart of one order.
    /// </summary>
    public class AddTeaAndSnackToShoppingCarQueryModel
    {
        /// <summary>
        /// 菜肴和小吃的集合
        /// </summary>
        public string TeasAndSnaks { get; set; }

        /// <summary>
        /// 订单ID
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// 菜肴和小吃的集合
        /// </summary>
        /// <returns></returns>
        public List<AddTeaAnsSnackViewModel> ToArgmentTeasAndSnaks()
        {
            // Blank text gives an empty list, so no items are added.
            if (string.IsNullOrWhiteSpace(TeasAndSnaks))
            {
                // A new list is returned on each call.
                return new List<AddTeaAnsSnackViewModel>();
            }
            // Elements bind to the nested AddTeaAnsSnackViewModel. TeaType is a plain int there,
            // not the OrderDishTeaType enum used by AddOrderDishesQueryModel.
            return SerializerUtil.DeserializeWithJSON <List<AddTeaAnsSnackViewModel>> (TeasAndSnaks);
        }

        /// <summary>
        /// Nested item shape for TeasAndSnaks. Only the dish, the unit and the tea/snack type are
        /// sent.
        /// </summary>
        public class AddTeaAnsSnackViewModel
        {
            /// <summary>
            /// 菜肴ID
            /// </summary>
            public int DishId { get; set; }
            /// <summary>
            /// 单位Id
            /// </summary>
            public int UnitId { get; set; }
            /// <summary>
            /// 茶位还是小吃类型
            /// </summary>
            public int TeaType { get; set; }
        }
    }

    /// <summary>
    /// 让点菜更改生效（批量）
    /// </summary>
    public class SaveOrderDishesQueryModel
    {
        /// <summary>
        /// SessionId
        /// </summary>
        public string SessionId { get; set; }

        /// <summary>
        /// 订单
        /// </summary>
        public string Dishes { get; set; }

        /// <summary>
        /// OrderId集合
        /// </summary>
        public string OrderIds { get; set; }

        /// <summary>
        /// 加单Id
        /// </summary>
        public long TableBillId { get; set; }

        /// <summary>
        /// 是否打印
        /// </summary>
        public bool IsPrint { get; set; }
        /// <summary>
        /// 是否整单挂起
        /// </summary>
        public bool IsAllHangUp { get; set; }

        /// <summary>
        /// 互动购餐订单ID
        /// </summary>
        public int OnlineOrderId { get; set; }
        /// <summary>
        /// 员工ID
        /// </summary>
        public int WaiterId { get; set; }

        /// <summary>
        /// 订单转为Argument
        /// </summary>
        /// <returns></returns>
        public List<OrderDishViewModel> ToArgmentDishes()
        {
            // Blank Dishes gives an empty list, so a save with no dish changes does not reach the
            // parser.
            if (string.IsNullOrWhiteSpace(Dishes))
            {
                // A new list is returned per call.
                return new List<OrderDishViewModel>();
            }
           // Dishes must be a JSON array of OrderDishViewModel objects.
           return SerializerUtil.DeserializeWithJSON<List<OrderDishViewModel>>(Dishes);
        }

        /// <summary>
        /// Same rules as ToArgmentDishes. Blank text gives an empty list, and otherwise a JSON long
        /// array such as [101,102] is expected.
        /// </summary>
        public List<long> ToArgmentOrderIds()
        {
            // This guard keeps a missing OrderIds from reaching SerializerUtil.
            if (string.IsNullOrWhiteSpace(OrderIds))
            {
                // A new empty list is returned on each call.
                return new List<long>();
            }
            // Ids are long, matching the order ids elsewhere.
            return SerializerUtil.DeserializeWithJSON<List<long>>(OrderIds);
        }
    }
    /// <summary>
    /// 修改菜肴价格
    /// </summary>
    public class ChangeOrderDishPriceQueryModel
    {
        /// <summary>
        /// OrderDish 主键
        /// </summary>
        public long OrderDishId { get; set; }
        /// <summary>
        /// 按菜和套餐不同时金额不同
        /// </summary>
        public decimal Price { get; set; }
        /// <summary>
        /// 原因备注ID
        /// </summary>
        public int ReasonId { get; set; }
    }

    /// <summary>
    /// TableSerial is text, so leading zeros or letters in the serial are kept.
    /// </summary>
    public class UpdateSnackTableBrandNoQueryModel
    {
        /// <summary>
        /// 小吃台排号
        /// </summary>
        public string TableSerial { get; set; }

        /// <summary>
        /// 订单Id
        /// </summary>
        public long OrderId { get; set; }
        /// <summary>
        /// 应上客人数
        /// </summary>
        public int PeopleNum { get; set; }
    }

    /// <summary>
    /// 导入订单
    /// </summary>
    public class ImportOnlineOrderQueryModel
    {
        /// <summary>
        /// 路径
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 订单Id
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// 菜
        /// </summary>
        public string Dishes { get; set; }
    }

    /// <summary>
    /// 获取基础数据入参
    /// </summary>
    public class LoadBaseDataCacheQueryModel
    {
        /// <summary>
        /// 菜肴数据标志
        /// </summary>
        public string BaseDishFlag { get; set; }

        /// <summary>
        /// 套餐菜数据标志
        /// </summary>
        public string BasePackageDishFlag { get; set; }

        /// <summary>
        /// 大类数据标志
        /// </summary>
        public string BaseBigDishTypeFlag { get; set; }

        /// <summary>
        /// 菜肴细类数据标志
        /// </summary>
        public string BaseDishTypeFlag { get; set; }

        /// <summary>
        /// 加料数据标志
        /// </summary>
        public string BaseCookingFlag { get; set; }

        /// <summary>
        /// 加料类型数据标志
        /// </summary>
        public string BaseCookingTypeFlag { get; set; }

        /// <summary>
        /// 员工数据标志
        /// </summary>
        public string StaffsFlag { get; set; }

        /// <summary>
        /// 营业时间段数据标志
        /// </summary>
        public string BusinessTimespansFlag { get; set; }
    }

    /// <summary>
    /// 重做小吃结算参数类
    /// </summary>
    public class GetSnackSettleQueryModel
    {
        /// <summary>
        /// 订单ID
        /// </summary>
        public long OrderId { get; set; }
        /// <summary>
        /// 菜肴
        /// </summary>
        public string Dishes { get; set; }
        /// <summary>
        /// 员工ID
        /// </summary>
        public int WaiterId { get; set; }
        /// <summary>
        /// 是否用授权（1=修改授权用员工pin重新认证）
        /// </summary>
        public int IsUserAuth { get; set; }
    }

    /// <summary>
    /// Carries only a TableHash string, which is passed on without being read here.
    /// </summary>
    public class ShowDiningTableListByMposQueryModel
    {
        /// <summary>
        /// The value is not checked or parsed in this class.
        /// </summary>
        public string TableHash { get; set; }
    }

    /// <summary>
    /// 核销验证团购码
    /// </summary>
    public class CheckGrouponCodeQueryModel
    {
        /// <summary>
        /// 支付方式id
        /// </summary>
        public int PaymentPatternId { get; set; }
        /// <summary>
        /// 团购码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 订单id
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// 团购券类型
        /// </summary>
        public int ThirdPaymentType { set; get; }

    }

    /// <summary>
    /// 登录验证
    /// </summary>
    public class CheckGrouponIsLoginQueryModel
    {
        /// <summary>
        /// 支付方式id
        /// </summary>
        public int PaymentPatternId { get; set; }
    }

    /// <summary>
    /// 登录验证
    /// </summary>
    public class LoginGrouponQueryModel
    {
        /// <summary>
        /// 支付方式id
        /// </summary>
        public int PaymentPatternId { get; set; }
        /// <summary>
        /// 团购码
        /// </summary>
        public string Code { get; set; }
    }

    /// <summary>
    /// 核销验证团购码
    /// </summary>
    public class UseGrouponCodeQueryModel
    {
        /// <summary>
        /// 支付方式id
        /// </summary>
        public int PaymentPatternId { get; set; }
        /// <summary>
        /// 团购码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 订单id
        /// </summary>
        public long OrderId { get; set; }
        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount { get; set; }
       /// <summary>
       /// 美团团购id
       /// </summary>
        public int rms_group_id { get; set; }
       /// <summary>
       /// 美团支付key
       /// </summary>
        public string verify_token { get; set; }
       /// <summary>
       /// 美团提供的码
       /// </summary>
        public List<string> encrypted_codes { set;get; }
       /// <summary>
       /// 使用的份数，如默认门店统一价格则不用，店长后台有设的时候需要
       /// </summary>
        public int ticket_num { get; set; }

    }
    /// <summary>
    /// 桌台是否按钟点计时以及当前服务时间段所对应的钟点费
    /// </summary>
    public class TableTimeChargeOffersQueryModel
    {
        /// <summary>
        /// 桌位ID
        /// </summary>
        public uint TableId { get; set; }
    }



    /// <summary>
    /// OrderId is a single order, while OrderIds is a JSON array of orders to print.
    /// </summary>
    public class PrintPreOrderDishQueryModel
    {
        /// <summary>
        /// 订单id
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// 打印下单OrderId（【OrderId，OrderId2】）
        /// </summary>
        public string OrderIds { get; set; }

        /// <summary>
        /// 菜
        /// </summary>
        public string Dishes { get; set; }

        /// <summary>
        /// 转换OrderId集合
        /// </summary>
        /// <returns></returns>
        public List<long> ToArgmentOrderIds()
        {
            // No blank guard is applied. Null or whitespace OrderIds goes straight to
            // SerializerUtil.
            return SerializerUtil.DeserializeWithJSON<List<long>>(OrderIds);
        }

    }

    /// <summary>
    /// 获取储蓄赠送金额
    /// </summary>
    public class GetRechargePresentQueryModel
    {
        /// <summary>
        /// 储蓄金额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 会员卡ID
        /// </summary>
        public int CardId { get; set; }
    }

    /// <summary>
    /// 投放票据数量
    /// </summary>
    public class RechTicketTypeCountQueryModel
    {
        /// <summary>
        /// 储蓄送券策略ID
        /// </summary>
        public int StrategyId { get; set; }

        /// <summary>
        /// 送券类型ID
        /// </summary>
        public int TicketTypeId { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public int Count { get; set; }
    }

    /// <summary>
    /// 基础储蓄参数类
    /// </summary>
    public class BaseRechargeQueryViewModel
    {
        /// <summary>
        /// 消费
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 赠送金额
        /// </summary>
        public decimal PresentAmount { get; set; }

        /// <summary>
        /// 储蓄送券ID
        /// </summary>
        public int TicketStrategyId { get; set; }

        /// <summary>
        /// 储蓄送回项策略ID
        /// </summary>
        public int RechargeStrategyId { get; set; }

        /// <summary>
        /// 送券类型ID
        /// </summary>
        public int TicketTypeId { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public int TicketCount { get; set; }

        /// <summary>
        /// 会员ID
        /// </summary>
        public int MemberId { get; set; }

        /// <summary>
        /// 会员卡ID
        /// </summary>
        public int MemberCardId { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public int PaymentPatternId { get; set; }

        /// <summary>
        /// 会员赠送策略
        /// </summary>
        public int PresentType { get; set; }

        /// <summary>
        /// 号码
        /// </summary>
        public string Mobile { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string MemberName { get; set; }

        /// <summary>
        /// 身份证
        /// </summary>
        public string MemberCardNo { get; set; }
    }

    /// <summary>
    /// 储蓄参数类
    /// </summary>
    public class RechargeNormalPayQueryModel : BaseRechargeQueryViewModel
    {
        /// <summary>
        /// MasterId（当储蓄微信支付的时候*需要传值）
        /// </summary>
        public int FormatMasterId { get; set; }
    }

    /// <summary>
    /// 储蓄参数类
    /// </summary>
    public class BeginWxOrAliRechargePayQueryModel : BaseRechargeQueryViewModel
    {
        /// <summary>
        /// barcode
        /// </summary>
        public string BarCode { get; set; }
    }

    /// <summary>
    /// 储蓄参数类
    /// </summary>
    public class CreateLklRechargePayQueryModel : BaseRechargeQueryViewModel
    {
    }

    /// <summary>
    /// 检查支付方式
    /// </summary>
    public class CheckWxOrAliRechargePayResultQueryModel
    {
        /// <summary>
        /// 储蓄ID
        /// </summary>
        public int RechargeId { get; set; }
        /// <summary>
        /// MasterId
        /// </summary>
        public int FormatMasterId { get; set; }
    }

    /// <summary>
    /// Reports the result of a recharge payment. It mirrors UpdateBoxPayQueryModel but is keyed by
    /// RechargeId and adds FormatMasterId.
    /// </summary>
    public class UpdateLklRechargePayQueryModel
    {
        /// <summary>
        /// 储蓄ID
        /// </summary>
        public int RechargeId { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsOk { get; set; }

        /// <summary>
        /// 交易流水号
        /// </summary>
        public string TradeNo { get; set; }

        /// <summary>
        /// 错误消息
        /// </summary>
        public string ErrMessage { get; set; }

        /// <summary>
        /// 实际使用的支付类型
        /// </summary>
        public int UsedPaymentType { get; set; }

        /// <summary>
        /// MasterId（当储蓄微信支付的时候*需要传值）
        /// </summary>
        public int FormatMasterId { get; set; }
    }

    /// <summary>
    /// 获取储蓄列表
    /// </summary>
    public class QueryRechargesQueryModel
    {
        /// <summary>
        /// 储蓄日期
        /// </summary>
        public DateTime RechargeDate { get; set; }

        /// <summary>
        /// 页面大小
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// 页面Index
        /// </summary>
        public int PageIndex { get; set; }
    }

    /// <summary>
    /// 查看储蓄详细信息
    /// </summary>
    public class RechargeIdQueryModel
    {
        /// <summary>
        /// 储蓄ID
        /// </summary>
        public int RechargeId { get; set; }
    }

    /// <summary>
    /// 重试储蓄
    /// </summary>
    public class RetryRechargeQueryModel
    {
        /// <summary>
        /// 储蓄Id
        /// </summary>
        public int RechargeId { get; set; }

        /// <summary>
        /// MasterId（当储蓄微信支付的时候*需要传值）
        /// </summary>
        public int FormatMasterId { get; set; }
    }

    /// <summary>
    /// 退储蓄款
    /// </summary>
    public class RechargeReturnMoneyQueryModel
    {
        /// <summary>
        /// 储蓄Id
        /// </summary>
        public int RechargeId { get; set; }

        /// <summary>
        /// 本地订单号
        /// </summary>
        public string OutTradeNo { get; set; }
    }

    /// <summary>
    /// 查询积分兑换金额
    /// </summary>
    public class GetScoreConvertionMoneyQueryModel
    {
        /// <summary>
        /// 会员卡Id
        /// </summary>
        public int CardId { get; set; }

        /// <summary>
        /// 积分
        /// </summary>
        public int Score { get; set; }
    }
    /// <summary>
    /// 积分充值
    /// </summary>
    public class ScoreFillMoneyQueryModel
    {
        /// <summary>
        /// 会员卡Id
        /// </summary>
        public int CardId { get; set; }

        /// <summary>
        /// 积分
        /// </summary>
        public int Score { get; set; }

        /// <summary>
        /// 购买金额
        /// </summary>
        public decimal Amount { get; set; }
    }

    /// <summary>
    /// Request to move an order to another table. When the caller omits TimeChargeId, it keeps its
    /// initializer value of -1.
    /// </summary>
    public class ChangeOrderTableQueryModel
    {
        /// <summary>
        /// 订单ID
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// 目标桌台ID
        /// </summary>
        public int TableId { get; set; }

        /// <summary>
        /// 是否打印厨打
        /// </summary>
        public int IsPrintKit { get; set; }
        /// <summary>
        /// 从桌台管理换台的时候调用 无需要传参
        /// </summary>
        public int TimeChargeId { get; set; } = -1;
    }
    /// <summary>
    /// 手机OS并台
    /// </summary>
    public class MPosCutTableQueryModel
    {
        /// <summary>
        /// 当前订单ID
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// 公台用餐人数
        /// </summary>
        public int PeopleNum { get; set; }

        /// <summary>
        /// 营业时间段ID
        /// </summary>
        public int BusinessTimespanId { get; set; }
    }
    /// <summary>
    /// 菜品估清
    /// </summary>
    public class MPosDishSaleOutQueryModel
    {
        /// <summary>
        /// 主键ID  套餐菜为对应的套餐菜ID  普通菜为对应的菜肴ID
        /// </summary>
        public int DishId { get; set; }
        /// <summary>
        /// 1  普通菜  2 套餐菜
        /// </summary>
        public int Type { get; set; }
        /// <summary>
        /// 菜品做法模式 0 以“分”为单位  1 以“份”为单位
        /// </summary>
        public int PortionsMode { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Num { get; set; }
        /// <summary>
        /// 是否称重菜 1 是 0 否
        /// </summary>
        public int IsWeight { get; set; }
        /// <summary>
        /// Per-portion sell-out entries. Unlike the outer Num, the counts here are whole ints.
        /// </summary>
        public List<DishPortionSaleOut> DishPortionSaleout { get; set; }
        /// <summary>
        /// One portion line inside a sell-out request.
        /// </summary>
        public class DishPortionSaleOut
        {
            /// <summary>
            /// Refers to the portion being sold out.
            /// </summary>
            public int DishPortionsId { get; set; }
            /// <summary>
            /// Num and AvailableNum are ints, so fractional portions cannot be expressed here.
            /// </summary>
            public int Num { get; set; }
            /// <summary>
            /// No check here ties AvailableNum to Num.
            /// </summary>
            public int AvailableNum { get; set; }
        }
    }
    /// <summary>
    /// 并台（新建桌台订单）
    /// </summary>
    public class AddTableOrdersQueryModel
    {
        /// <summary>
        /// 订单ID
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// 公台用餐人数
        /// </summary>
        public int PeopleNum { get; set; }

        /// <summary>
        /// 营业时间段ID
        /// </summary>
        public int BusinessTimespanId { get; set; }

        /// <summary>
        /// 桌台IDs
        /// </summary>
        public string TableIds { get; set; }


        /// <summary>
        /// 并台桌台
        /// </summary>
        public List<int> ToTableIds
        {
            // The list is rebuilt on every read, so changes made to a returned list are never
            // kept. Read it once and hold the result.
            get
            {
                // Blank TableIds gives an empty list, so no extra tables are merged.
                if (string.IsNullOrWhiteSpace(TableIds))
                {
                    // A new list is returned per read.
                    return new List<int>();
                }

                // TableIds must be a JSON int array such as [12,15].
                return SerializerUtil.DeserializeWithJSON<List<int>>(TableIds);
            }
        }
    }

    /// <summary>
    /// 换菜换桌
    /// </summary>
    public class ChangeDishTableQueryModel
    {
        /// <summary>
        /// 源OrderId
        /// </summary>
        public long OrderId { get; set; }

        /// <summary>
        /// 目标OrderId
        /// </summary>
        public long AimOrderId { get; set; }

        /// <summary>
        /// 是否打印厨打
        /// </summary>
        public int IsPrintKit { get; set; }

        /// <summary>
        /// 菜肴Id
        /// </summary>
        public string OrderDishIds { get; set; }


        /// <summary>
        /// 换桌的菜
        /// </summary>
        public List<long> ToOrderDishIds
        {
            // The list is rebuilt on each read. Adding to the returned list does not change
            // OrderDishIds.
            get
            {
                // Blank input gives an empty list, meaning no dishes are moved.
                if (string.IsNullOrWhiteSpace(OrderDishIds))
                {
                    // A new list is returned per read.
                    return new List<long>();
                }

                // OrderDishIds must be a JSON long array.
                return SerializerUtil.DeserializeWithJSON<List<long>>(OrderDishIds);
            }
        }
    }
    /// <summary>
    /// 酒水储存列表入参
    /// </summary>
    public class MPosSaveWineListQueryModel:BaseModel
    {
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime { get; set; }
        /// <summary>
        /// 关键字
        /// </summary>
        public string keyWord { get; set; }
        /// <summary>
        /// -1全部 0 储存中  1 已取出 2已过期 3 已取消
        /// </summary>
        public int Status { get; set; }

     
    }
    /// <summary>
    /// 酒水储存详情入参
    /// </summary>
    public class MPosSaveWineDetailQueryModel : BaseModel
    {
        /// <summary>
        /// 储存ID
        /// </summary>
        public long Id { get; set; }


    }
    /// <summary>
    /// 添加酒水储存入参
    /// </summary>
    public class MPosSaveWineAddModel : BaseModel
    {
        /// <summary>
        /// -1 新增 》0 编辑
        /// </summary>
        public long StorageSaveId { get; set; }
        /// <summary>
        /// 手机号
        /// </summary>
        public string Mobile { get; set; }
        /// <summary>
        ///  客户姓名
        /// </summary>
        public string CustomerName { get; set; }
        /// <summary>
        /// 会员Id
        /// </summary>
        public int MemberId { get; set; }
        /// <summary>
        /// 会员卡Id
        /// </summary>
        public int CardId { get; set; }
        /// <summary>
        /// 有效期时限
        /// </summary>
        public DateTime ExpiryDate { get; set; }
        /// <summary>
        /// 是否记账
        /// </summary>
        public bool Checked { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 储存明细
        /// </summary>
        public List<WineDetail> Details { get; set; }
        /// <summary>
        /// 酒水储存打印票据Id
        /// </summary>
        public long PrintBillId { get; set; }
    }
    /// <summary>
    /// One stored drink line. SaveNum is decimal, so partial bottles such as 0.5 are kept exactly.
    /// </summary>
    public class WineDetail
    {
        /// <summary>
        /// 储存明细 ID
        /// </summary>
        public long DetailId { get; set; }
        /// <summary>
        /// 菜肴价格
        /// </summary>
        public decimal AssessPrice { get; set; }
        /// <summary>
        /// 菜肴Id
        /// </summary>
        public int DishId { get; set; }
        /// <summary>
        /// 菜肴名称
        /// </summary>
        public string DishName { get; set; }
        /// <summary>
        /// 单位Id
        /// </summary>
        public int UnitId { get; set; }
        /// <summary>
        /// 单位名称
        /// </summary>
        public string UnitName { get; set; }
        /// <summary>
        /// 储存数量
        /// </summary>
        public decimal SaveNum { get; set; }
        /// <summary>
        /// 酒水位置Id
        /// </summary>
        public long PositionId { get; set; }
        /// <summary>
        /// 酒水位置
        /// </summary>
        public string PositionName { get; set; }
    }
    /// <summary>
    /// 添加手机OS取酒
    /// </summary>
    public class AddMPosFetchWine
    {
        /// <summary>
        /// 储存主表ID
        /// </summary>
        public long StorageSaveId { get; set; }
        /// <summary>
        /// 取酒人
        /// </summary>
        public string FetchUserName { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string FetchRemark { get; set; }
        /// <summary>
        /// 酒水储存打印票据Id
        /// </summary>
        public long PrintBillId { get; set; }
        /// <summary>
        ///  取酒明细
        /// </summary>
        public List<MPosFetchWineDetail> FetchDetails { get; set; }
    }

    /// <summary>
    /// 取酒明细实体类
    /// </summary>
    public class MPosFetchWineDetail
    {
        /// <summary>
        /// 取酒 明细
        /// </summary>
        public long SaveDetailId { get; set; }
        /// <summary>
        /// 菜肴名称
        /// </summary>
        public string DishName { get; set; }
        /// <summary>
        ///已取数量
        /// </summary>
        public decimal FetchNum { get; set; }
    }



    /// <summary>
    /// 使用预定下开台
    /// </summary>
    public class OpenBookedTableQueryModel : BaseModel
    {
        /// <summary>
        /// 预定订单Id
        /// </summary>
        public string BookOrderId { get; set; }

        /// <summary>
        /// 桌台Id
        /// </summary>
        public string DiningTableId { get; set; }
        /// <summary>
        /// 预订单类型
        /// </summary>
        public int BookingOrderType { get; set; }

        /// <summary>
        /// 验证码
        /// </summary>
        public string VerificationCode { get; set; }
    }

    /// <summary>
    /// 开台
    /// </summary>
    public class OpenTableQueryModel : LoginNameModel
    {

        /// <summary>
        /// 桌台ids
        /// </summary>
        public string TableIds { get; set; }

        /// <summary>
        /// 就坐人数
        /// </summary>
        public int PeopleNum { get; set; }

        /// <summary>
        /// 是否强制开台
        /// </summary>
        public int ForceOpen { get; set; }

        /// <summary>
        /// 营业时段Id
        /// </summary>
        public int BusinessTimespanId { get; set; }

        /// <summary>
        /// 是否是自助
        /// </summary>
        public int IsAuto { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }

    /// <summary>
    /// 订单菜肴Id
    /// </summary>
    public class OrderDishIdQueryModel : BaseModel
    {
        /// <summary>
        /// 订单菜肴Id
        /// </summary>
        public long OrderDishId { get; set; }
    }

    /// <summary>
    /// 订单ID
    /// </summary>
    public class OrderIdQueryModel : BaseModel
    {
        /// <summary>
        /// 订单ID
        /// </summary>
        public long DiningOrderId { get; set; }
    }

    /// <summary>
    /// Every field here, including the ids and times, is text, so parsing is left to the consumer.
    /// </summary>
    public class OrderTimeingQueryMode : BaseModel
    {
        /// <summary>
        /// 订单ID
        /// </summary>
        public string  DiningOrderId { get; set; }
        /// <summary>
        /// 是否暂停
        /// </summary>
        public int IsStop { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public string  BeginTime { get; set; }

        /// <summary>
        /// 结束是按
        /// </summary>
        public  string  EndTime { get; set; }

        /// <summary>
        /// 计时id
        /// </summary>
        public  string DiningOrderTimerId { get; set; }

        
    }
    /// <summary>
    /// DiningOrderId is a string here, while OrderIdQueryModel uses a long.
    /// </summary>
    public  class OrderTimingsQueryModel 
    {
        /// <summary>
        /// 订单ID
        /// </summary>
        public string DiningOrderId { get; set; }

    }

    /// <summary>
    /// 获取套餐菜肴信息
    /// </summary>
    public class PackageDishInfoQueryModel : BaseModel
    {
        /// <summary>
        /// 套餐ID
        /// </summary>
        public int PackageId { get; set; }
    }
}
