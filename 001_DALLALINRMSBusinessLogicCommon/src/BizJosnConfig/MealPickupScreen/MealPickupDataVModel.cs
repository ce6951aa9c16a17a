using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.MealPickupScreen
{ 
    /// <summary>
    /// Payload for the meal-pickup display screen. MakingList and TakeList have no initialiser and
    /// so are null until assigned, while CurrentTakeData always starts as an empty entry rather
    /// than null.
    /// </summary>
    public class MealPickupDataVModel
    {
        /// <summary>
        /// 制作中取号列表
        /// </summary>
        public List<MealPickupDataDetailVModel> MakingList { get; set;}

        /// <summary>
        /// 待取餐取号列表
        /// </summary>
        public List<MealPickupDataDetailVModel> TakeList { get; set;}

        /// <summary>
        /// 正在呼叫当前取号
        /// </summary>
        public MealPickupDataDetailVModel CurrentTakeData { get; set;} = new();
    }

    /// <summary>
    /// A single pickup number on the display. ExpireTime defaults to DateTime.MinValue when it is
    /// never set.
    /// </summary>
    public class MealPickupDataDetailVModel
    {
        /// <summary>
        /// 取号ID
        /// </summary>
        public string? Number {  get; set; }

        /// <summary>
        /// 取号过期时间
        /// </summary>
        public DateTime ExpireTime {  get; set; }
    }

    /// <summary>
    /// 取号提醒-会员机提醒-取号列表返回实体
    /// </summary>
    public class TakeNumberNotifyVModel
    {
        /// <summary>
        /// 是否开启提醒
        /// </summary>
        public int IsNotify { get; set; } = 0;


        /// <summary>
        /// 当前取号码
        /// </summary>
        public string? TakeNumber { get; set; } = null;
    }

    /// <summary>
    /// 会员机默认配置
    /// </summary>
    public class MealPickupScreenConfig
    {

        /// <summary>
        /// mac地址
        /// </summary>
        public string? Mac { get; set; }

        /// <summary>
        /// 门店编号
        /// </summary>
        public string? ShopCode { get; set; }

        /// <summary>
        ///门店名称
        /// </summary>
        public string? ShopName { get; set; }

        /// <summary>
        /// 门店Key
        /// </summary>
        public string? ShopKey { get; set; }

        /// <summary>
        /// 机构ID GroupOrgId
        /// </summary>
        public long OrgId { get; set; }

        /// <summary>
        /// 品牌ID 
        /// </summary>
        public long BrandId { get; set; }

        /// <summary>
        /// 本机IP
        /// </summary>
        public string? LocalHost { get; set; }
    }
}
