using MessagePack;
using Newtonsoft.Json;
using System;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
      /// <summary>
      /// 消费享受优惠数据
      /// </summary>
      [Mapster.GenerateMapper]
      public class ConsumptionPromoData
      {
            #region prop
            /// <summary>
            /// ConsumptionPromoData Id
            /// </summary>
            public long Id { get; set; }
            /// <summary>
            /// 品牌id
            /// </summary>
            public long BrandId { get; set; }
            /// <summary>
            /// 门店id
            /// </summary>
            public long OrgId { get; set; }
            /// <summary>
            /// 门店代码
            /// </summary>
            public string ShopCode { get; set; }
            /// <summary>
            /// 门店名称
            /// </summary>
            public string ShopName { get; set; }
            /// <summary>
            /// 业务日期
            /// </summary>
            public DateTime BusinessDate { get; set; }
            /// <summary>
            /// 消费主表Id
            /// </summary>
            public long ConsumptionId { get; set; }
            /// <summary>
            /// 消费单号
            /// </summary>
            public string ConsumptionSerialNumber { get; set; }
            /// <summary>
            /// 订单行项目Id
            /// </summary>
            public long OrderId { get; set; }
            /// <summary>
            /// 当前项目标志
            /// </summary>
            public string ItemGroupUniFlag { get; set; }
            /// <summary>
            /// 活动Id
            /// </summary>
            public long ActivityId { get; set; }
            /// <summary>
            /// 活动类型名称
            /// </summary>
            public string ActivityTypeName { get; set; }
            /// <summary>
            /// 活动类型
            /// </summary>
            public long ActivityType { get; set; }
            /// <summary>
            /// 活动名称
            /// </summary>
            public string ActivityName { get; set; }
            /// <summary>
            /// 活动批次号
            /// </summary>
            public string BatchId { get; set; }
            /// <summary>
            /// 优惠主体所属批次号 (套餐的批次号时所有时套餐子品的批次号)
            /// </summary>
            public string ItemBatchId { get; set; }
            /// <summary>
            /// 该优惠方式的名称
            /// </summary>
            public string PromoName { get; set; }
            /// <summary>
            /// 菜品属性
            /// </summary>
            public OrderDishProperty ItemProperty { get; set; }
            /// <summary>
            /// 只品id
            /// </summary>
            public long ItemId { get; set; }
            /// <summary>
            /// 菜品名称
            /// </summary>
            public string ItemName { get; set; }
            /// <summary>
            /// 菜品口味
            /// </summary>
            public long SpecId { get; set; }
            /// <summary>
            /// 菜品口味名称
            /// </summary>
            public string SpecName { get; set; }
            /// <summary>
            /// 菜品价格
            /// </summary>
            public decimal ItemPrice { get; set; }

            /// <summary>
            /// 菜品数量
            /// </summary>
            public decimal ItemNum { get; set; }
            /// <summary>
            /// 项目本身优惠金额
            /// </summary>
            public decimal ItemPromoAmount { get; set; }
            /// <summary>
            /// 子项目优惠金额
            /// </summary>
            public decimal SubItemPromoAmount { get; set; }
            /// <summary>
            /// 赠送项目优惠金额
            /// </summary>
            public decimal CompItemPromoAmount { get; set; }
            /// <summary>
            /// 总的优惠金额
            /// </summary>
            public decimal TotalPromoAmount { get; set; }
            /// <summary>
            /// 是否人工折扣
            /// </summary>
            public int IsManual { get; set; }
            /// <summary>
            /// 券id 
            /// </summary>
            public long CouponId { get; set; }
            /// <summary>
            /// 券码
            /// </summary>
            public string CouponNo { get; set; }
            /// <summary>
            /// 券类型
            /// </summary>
            public int CouponType { get; set; }
            /// <summary>
            /// 券模板名称
            /// </summary>
            public string CouponTemplateName { get; set; }
            /// <summary>
            /// 券模板Id
            /// </summary>
            public long CouponTemplateId { get; set; }
            /// <summary>
            /// 卡Id 
            /// </summary>
            public long CardId { get; set; }
            /// <summary>
            /// 会员Id 
            /// </summary>
            public long MemberId { get; set; }
            /// <summary>
            /// 卡号
            /// </summary>
            public string CardNo { get; set; }
            /// <summary>
            /// 附加信息内容 JSON格式
            /// </summary>
            public string ExtraInfo { get; set; }
            /// <summary>
            /// 授权人Id
            /// </summary>
            public long AuthId { get; set; }
            /// <summary>
            /// 授权人名称
            /// </summary>
            public string AuthName { get; set; }
            /// <summary>
            /// 原因Id
            /// </summary>
            public long ReasonId { get; set; }
            /// <summary>
            /// 折扣原因
            /// </summary>
            public string Reason { get; set; }
            /// <summary>
            /// 备注
            /// </summary>
            public string Remark { get; set; }
            /// <summary>
            /// CreatedBy
            /// </summary>
            public long CreatedBy { get; set; }
            /// <summary>
            /// creator
            /// </summary>
            public string CreatedName { get; set; }
            /// <summary>
            /// CreatedOn
            /// </summary>
            public System.DateTime CreatedOn { get; set; }
            /// <summary>
            /// ModifiedOn
            /// </summary>
            public System.DateTime ModifiedOn { get; set; }
            /// <summary>
            /// 排序号
            /// </summary>
            public int SortIndex { get; set; }
            /// <summary>
            /// 活动唯一标识
            /// </summary>
            public string ActivityUniqueId { get; set; }
            /// <summary>
            /// 当前核销次数
            /// </summary>
            public int CurrentUseNum { get; set; }
            /// <summary>
            /// 权益卡Id
            /// </summary>
            public long EquitiesCardId { get; set; }
            /// <summary>
            /// 权益卡名称
            /// </summary>
            public string EquitiesCardName { get; set; }
            #endregion

            #region 对象解析
            /// <summary>
            /// 作用域类型
            /// </summary>
            public PromoDimensionType PromoDimension { get; set; }

            /// <summary>
            /// 折扣方式编号
            /// </summary>
            public PromotionCode PromoCode { get; set; }

      /// <summary>
      /// 下单菜品优惠类型
      /// </summary>
      public OrderPromoType PromoType { get; set; }

            /// <summary>
            /// Cache for ExtraVm. It is cleared only by RefreshExtraVm. Writing ExtraInfo directly
            /// does not reset it.
            /// </summary>
            private PromoExtraInfoVModel _extraVm;
            /// <summary>
            /// 附加信息对象
            /// </summary>
            [JsonIgnore]
            [System.Text.Json.Serialization.JsonIgnore]
            [CompareIgnore]
            public PromoExtraInfoVModel ExtraVm
            {
                  // Unlike the payment extras, an empty model is cached even when ExtraInfo is
                  // blank. Repeated reads therefore return the same instance, and edits to it
                  // persist in memory until RefreshExtraVm. A later change to ExtraInfo is not
                  // picked up while this cache is set.
                  get
                  {
                        if (_extraVm == null && !string.IsNullOrWhiteSpace(ExtraInfo))
                        {
                              // Parsed only when nothing is cached and there is text to parse.
                              _extraVm = SystemJsonConvert.Deserialize<PromoExtraInfoVModel>(ExtraInfo);
                        }
                        // Covers both blank text and JSON that deserializes to null.
                        if (_extraVm == null)
                        {
                              _extraVm = new PromoExtraInfoVModel();
                        }
                        return _extraVm;
                  }
            }

            /// <summary>
            /// 刷新对象
            /// </summary>
            /// <param name="model"></param>
            public void RefreshExtraVm(PromoExtraInfoVModel model)
            {
                  // PromoInfo must be rebuilt from PromoInfoVm before the model is serialized.
                  // Otherwise the stored JSON would carry the previous PromoInfo string and the
                  // promo object would not round-trip. Keep this step ahead of the Serialize call.
                  model.PromoInfo = SerializePromoInfo(model.PromoInfoVm);
                  ExtraInfo = SystemJsonConvert.Serialize(model);
                  // Dropping the cache makes the next ExtraVm read parse the text just written,
                  // instead of returning the caller's model instance.
                  _extraVm = null;
            }
            /// <summary>
            /// 序列化 原折扣方式 对象信息
            /// </summary>
            /// <param name="promo"></param>
            /// <returns></returns>
            public static string SerializePromoInfo(PromoBaseVModel promo)
            {
                  // The promo object is packed with MessagePack, then compressed, then
                  // Base64-encoded. This makes it a plain string that can sit inside the JSON in
                  // ExtraInfo. Reading it back has to reverse all three steps in the opposite
                  // order: decode, decompress, unpack.
                  return Convert.ToBase64String(MessagePackSerializerHelper.MessagePackSerialize(promo).Gzip());
            }
            #endregion
      } 
}
