/*
 * Static helpers for the consumption amount logic. They map a promotion to the discount category
 * used for priority configuration, and convert member cards and logic state to and from Base64
 * text of gzipped MessagePack. They also build blank promotion records from a consumption, order
 * item or fee, decide whether two order items can be merged, give items fresh ids while keeping
 * parent links, and settle third-party coupon commission. Each Serialize method is reversed only
 * by its matching Deserialize method, which undoes the same MessagePack, Gzip and Base64 steps in
 * reverse order. New ids come from the shared GetSnowFlakeId delegate, which must be set before
 * SetNewItemId is called; ApplyPromoItem falls back to an Id of 0 when it is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KellermanSoftware.CompareNetObjects;
using MessagePack;
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.Promos.PayPromo;
using DALLALIN.RMS.Enums.Coupon;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    public partial class ConsumptionLogic
    {
        /// <summary>
        /// 获取优惠类型适用于优惠优先级
        /// </summary>
        /// <returns></returns>
        internal static DiscountType GetPromoDiscountTypeForConfigLevel(PromoBaseVModel by)
        {
            // Coupon models are checked first, so their CouponType decides the result even if
            // IsUseEquitiesCard is set; a coupon type not listed falls back to CouponVoucher.
            if (by is BaseCouponVModel coupon)
            {
                return coupon.CouponType switch
                {
                    CouponType.Voucher => DiscountType.CouponVoucher,
                    CouponType.Discount => DiscountType.CouponDiscount,
                    CouponType.Good => DiscountType.CouponGood,
                    CouponType.WhichNumDiscount => DiscountType.CouponNthDiscount,
                    _ => DiscountType.CouponVoucher,
                };
            }
            // Deduction coupon payments are told apart only by the runtime type name: any concrete
            // type whose name contains "Goods" counts as a goods coupon, and every other type
            // counts as a voucher.
            if (by is BaseCustomerCouponPayVModel)
            {
                return by.GetType().Name.Contains("Goods") ? DiscountType.DeductionGoodCoupon : DiscountType.DeductionVoucherCoupon;
            }
            // Group-buy coupon payments use the same type-name rule as the deduction coupons
            // above.
            if (by is BaseThridGroupCouponPayVModel)
            {
                return by.GetType().Name.Contains("Goods") ? DiscountType.GroupGoodCoupon : DiscountType.GroupVoucherCoupon;
            }
            // The equities card flag is only consulted when none of the coupon type checks above
            // matched.
            if (by.IsUseEquitiesCard)
            {
                return DiscountType.EquitiesCard;
            }
            // Every other model is classified by its PromoCode through the enum overload.
            return GetPromoDiscountTypeForConfigLevel(by.PromoCode);
        }

        /// <summary>
        /// 获取优惠类型适用于优惠优先级
        /// </summary>
        /// <returns></returns>
        internal static DiscountType GetPromoDiscountTypeForConfigLevel(PromotionCode by)
        {
            // Any code not listed below, including codes added to PromotionCode later, falls to
            // the default branch and is treated as an equities card discount.
            switch (by)
            {
                case PromotionCode.ACTIVITE_MEMBER_DAY:
                case PromotionCode.ACTIVITE_MEMBER_PRICE:
                    return DiscountType.MemberActivity;
                case PromotionCode.ACTIVITE_FULL_REDUCE:
                case PromotionCode.ACTIVITE_WHOLE_DISCOUNT:
                case PromotionCode.ACTIVITE_CATEGORY_DISCOUNT:
                case PromotionCode.ACTIVITE_SINGLE_DISCOUNT:
                case PromotionCode.ACTIVITE_SPECIAL_PRICE:
                    return DiscountType.PromotionActivity;
                case PromotionCode.COUPON:
                    return DiscountType.CouponVoucher;
                case PromotionCode.POS_WHOLE_MANUAL_DISCOUNT:
                case PromotionCode.POS_WHOLE_MANUAL_REDUCE:
                case PromotionCode.POS_FREE_ORDER:
                case PromotionCode.POS_MANUAL_ROUNDOFF:
                    return DiscountType.PosWholeDiscount;
                case PromotionCode.POS_SINGLE_MANUAL_DISCOUNT:
                case PromotionCode.POS_SINGLE_MANUAL_REDUCE:
                case PromotionCode.POS_MANUAL_FREE:
                    return DiscountType.PosSingleDiscount;
                // Every group-buy platform code maps to GroupGoodCoupon here; only the model
                // overload can yield GroupVoucherCoupon, because it looks at the runtime type
                // name.
                case PromotionCode.PAY_GROUP_MeiTuan_COUPON_PROMO:
                case PromotionCode.PAY_GROUP_DouYin_COUPON_PROMO:
                case PromotionCode.PAY_GROUP_TaoBao_COUPON_PROMO:
                case PromotionCode.PAY_GROUP_JingDong_COUPON_PROMO:
                case PromotionCode.PAY_GROUP_GaoDe_COUPON_PROMO:
                    return DiscountType.GroupGoodCoupon;
                case PromotionCode.PAY_CASH_COUPON_PROMO:
                    return DiscountType.DeductionVoucherCoupon;
                default: //会员卡优惠
                    return DiscountType.EquitiesCard;
            }
        }

        /// <summary>
        /// A null card gives an empty string, and DeserializeMemberCard reads that back as null.
        /// </summary>
        public static string SerializeMemberCard(CardDetailVModel card)
        {
            if (card == null)
            {
                return string.Empty;
            }

            // The card is cloned so that clearing the lists below does not change the caller's
            // card.
            CardDetailVModel model = card.DeepCloneByEmit();
            // Tags, tag ids and equities cards are left out of the payload, so after a round trip
            // these lists come back empty rather than as they were.
            model.TagIds = new();
            model.Tags = new();
            model.EquitiesCards = new();
            // The object is packed with MessagePack, compressed with gzip, then Base64-encoded so
            // it can be stored as plain text.
            return Convert.ToBase64String(MessagePackSerializerHelper.MessagePackSerialize(model).Gzip());
        }

        public static CardDetailVModel DeserializeMemberCard(string card)
        {
            // Whitespace-only input also counts as no card; any other text must be valid Base64,
            // because Convert.FromBase64String throws a FormatException otherwise.
            if (string.IsNullOrWhiteSpace(card))
            {
                return null;
            }

            return MessagePackSerializerHelper.MessagePackDeserialize<CardDetailVModel>(Convert.FromBase64String(card).UnGzip());
        }

        /// <summary>
        /// Builds an order-level promotion record tied to the consumption itself. OrderId and
        /// ConsumptionId both take consumption.Id, the price is 0 and there is no spec or dish
        /// property. Callers fill in the promotion details afterwards.
        /// </summary>
        internal static ConsumptionPromoData ApplyPromoItem(ConsumptionData consumption)
        {
            return new ConsumptionPromoData
            {
                //创建时间
                CreatedOn = DateTime.Now,
                //默认菜品数量1
                ItemNum = 1,
                //活动名称
                ActivityName = string.Empty,
                //活动类型名称
                ActivityTypeName = string.Empty,
                //批量ID
                BatchId = GenItemBatchId(),
                //批量ID
                ItemBatchId = GenItemBatchId(),
                //主键
                Id = GetSnowFlakeId?.Invoke() ?? 0,
                //所属品牌
                BrandId = consumption.BrandId,
                //营业时间
                BusinessDate = consumption.BusinessDate,
                //菜品价格
                ItemPrice = 0,
                //消费编号
                ConsumptionId = consumption.Id,
                //菜品属性
                ItemProperty = OrderDishProperty.None,
                //口味规格Id
                SpecId = 0,
                //优惠券编号
                CouponNo = string.Empty,
                //优惠券模板名称
                CouponTemplateName = string.Empty,
                ConsumptionSerialNumber = consumption.SerialNumber,
                //存储额外信息
                ExtraInfo = string.Empty,
                //名称
                ItemName = string.Empty,
                //关联订单
                OrderId = consumption.Id,
                //机构编码
                OrgId = consumption.OrgId,
                Reason = string.Empty,
                Remark = string.Empty,
                ShopCode = consumption.ShopCode,
                ShopName = consumption.ShopName,
                AuthName = string.Empty,
                CardNo = string.Empty,
                PromoName = string.Empty,
                SpecName = string.Empty,
                ModifiedOn = DateTime.Now,
                ItemGroupUniFlag = string.Empty
            };
        }

        /// <summary>
        /// Builds a record for one order item. Brand, shop, order, price, spec and dish property
        /// come from the item, and only SerialNumber comes from the consumption. BatchId and
        /// ItemBatchId each call GenItemBatchId on their own, so the two values differ.
        /// </summary>
        internal static ConsumptionPromoData ApplyPromoItem(ConsumptionData consumption, OrderItemData item)
        {
            return new ConsumptionPromoData
            {
                //创建时间
                CreatedOn = DateTime.Now,
                //默认菜品数量1
                ItemNum = 1,
                //菜品唯一标识
                ItemGroupUniFlag = item.GroupUniFlag,
                //活动名称
                ActivityName = string.Empty,
                //活动类型名称
                ActivityTypeName = string.Empty,
                //批量ID
                BatchId = GenItemBatchId(),
                //批量ID
                ItemBatchId = GenItemBatchId(),
                //主键
                Id = GetSnowFlakeId?.Invoke() ?? 0,
                //所属品牌
                BrandId = item.BrandId,
                //营业时间
                BusinessDate = item.BusinessDate,
                //菜品价格
                ItemPrice = item.ItemOriginPrice,
                //消费编号
                ConsumptionId = item.ConsumptionId,
                //菜品属性
                ItemProperty = item.DishProperty,
                //口味规格Id
                SpecId = item.SpecId,
                //优惠券编号
                CouponNo = string.Empty,
                //优惠券模板名称
                CouponTemplateName = string.Empty,
                ConsumptionSerialNumber = consumption.SerialNumber,
                //存储额外信息
                ExtraInfo = string.Empty,
                //名称
                ItemName = string.Empty,
                //关联订单
                OrderId = item.OrderId,
                //机构编码
                OrgId = item.OrgId,
                Reason = string.Empty,
                Remark = string.Empty,
                ShopCode = item.ShopCode,
                ShopName = item.ShopName,
                AuthName = string.Empty,
                CardNo = string.Empty,
                PromoName = string.Empty,
                SpecName = item.SpecName,
                ModifiedOn = DateTime.Now
            };
        }

        /// <summary>
        /// Builds a record for a fee. ItemBatchId, ItemPrice, SpecId and ItemProperty are not
        /// assigned, so they keep the defaults of ConsumptionPromoData.
        /// </summary>
        internal static ConsumptionPromoData ApplyPromoItem(ConsumptionData consumption, OrderFeeData item)
        {
            return new ConsumptionPromoData
            {
                //创建时间
                CreatedOn = DateTime.Now,
                //默认菜品数量1
                ItemNum = 1,
                //菜品唯一标识
                ItemGroupUniFlag = string.Empty,
                //活动名称
                ActivityName = string.Empty,
                //活动类型名称
                ActivityTypeName = string.Empty,
                //批量ID
                BatchId = GenItemBatchId(),
                //主键
                Id = GetSnowFlakeId?.Invoke() ?? 0,
                //所属品牌
                BrandId = item.BrandId,
                //营业时间
                BusinessDate = item.BusinessDate,
                //消费编号
                ConsumptionId = item.ConsumptionId,
                //优惠券编号
                CouponNo = string.Empty,
                //优惠券模板名称
                CouponTemplateName = string.Empty,
                ConsumptionSerialNumber = consumption.SerialNumber,
                //存储额外信息
                ExtraInfo = string.Empty,
                //名称
                ItemName = string.Empty,
                //关联订单
                OrderId = item.OrderId,
                //机构编码
                OrgId = item.OrgId,
                Reason = string.Empty,
                Remark = string.Empty,
                ShopCode = item.ShopCode,
                ShopName = item.ShopName,
                AuthName = string.Empty,
                CardNo = string.Empty,
                PromoName = string.Empty,
                SpecName = string.Empty,
                ModifiedOn = DateTime.Now
            };
        }

        /// <summary>
        /// Merging requires the same dish, spec, names, original price, waiter, take-out state,
        /// item type and online order links. Only the source must have no feed, box or cook
        /// sub-items. Neither item may be free, returned or flagged as package, multi, cohere or
        /// buffet, and the source must also not be temporary or carry a dish property. The combined
        /// count must stay strictly below MAX_ORDER_ITEM_NUM; for example, 3 plus 4 gives 7, which
        /// must be less than that limit.
        /// </summary>
        public static bool CanMergeItem(OrderItemData des, OrderItemData source, bool checkTerminalAndCreatedBy = false)
        {
            if (des == null)
            {
                return false;
            }

            bool result = source.ItemId == des.ItemId
                       && source.SpecId == des.SpecId
                       && source.ItemName == des.ItemName
                       && source.SpecName == des.SpecName
                       && (source.FeedItems == null || source.FeedItems.Count == 0)
                       && (source.BoxItems == null || source.BoxItems.Count == 0)
                       && (source.CookItems == null || source.CookItems.Count == 0)
                       && (des.FreeType == FreeDishType.None
                           && des.IsReturn == 0
                           && source.IsTemp == 0
                           && source.IsTakeOut == des.IsTakeOut
                           && source.WaiterId == des.WaiterId
                           && source.ItemOriginPrice == des.ItemOriginPrice
                           && source.DishProperty == OrderDishProperty.None
                           && source.FreeType == FreeDishType.None
                           && source.IsReturn == 0
                           && source.ItemNum + des.ItemNum < MAX_ORDER_ITEM_NUM
                           && source.IsMust == des.IsMust
                           && source.OlOrderDishId == des.OlOrderDishId
                           && source.IsCallUp == des.IsCallUp
                           && source.RemindCount == des.RemindCount
                           && source.UrgentRemindCount == des.UrgentRemindCount
                           && source.OlOrderId == des.OlOrderId
                           && source.PackageFlag == OrderDishPackageFlag.None
                           && source.MultiFlag == OrderDishMultiFlag.None
                           && source.CohereFlag == OrderDishCohereFlag.None
                           && source.BuffetFlag == OrderDishBuffetFlag.None
                           && des.PackageFlag == OrderDishPackageFlag.None
                           && des.MultiFlag == OrderDishMultiFlag.None
                           && des.CohereFlag == OrderDishCohereFlag.None
                           && des.BuffetFlag == OrderDishBuffetFlag.None)
                       && source.ItemType == des.ItemType;

            // The terminal and creator are compared only when the caller asks for it and all the
            // other checks have already passed.
            if (result && checkTerminalAndCreatedBy)
            {
                result = result && source.TerminalId == des.TerminalId
                      && source.CreatedBy == des.CreatedBy;
            }

            return result;
        }

        /// <summary>
        /// The "N" format gives 32 lowercase hex digits with no hyphens, so every call returns a
        /// new value.
        /// </summary>
        internal static string GenItemBatchId()
        {
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Fee types not listed return an empty string rather than throwing.
        /// </summary>
        public static string GetFeeTypeName(OrderFeeType type)
        {
            return type switch
            {
                OrderFeeType.ServiceFee => "服务费",
                OrderFeeType.DeliveryFee => "配送费",
                OrderFeeType.DepositFee => "押金",
                _ => ""
            };
        }

        /// <summary>
        /// Reverses SerializeAmountLogic. The input must be non-null Base64 text of gzipped
        /// MessagePack, because there is no empty-input guard here.
        /// </summary>
        public static ConsumptionLogic DeserializeAmountLogic(string data)
        {
            return MessagePackSerializerHelper.MessagePackDeserialize<ConsumptionLogic>(Convert.FromBase64String(data).UnGzip());
        }

        public static string SerializeAmountLogic(ConsumptionLogic data)
        {
            return Convert.ToBase64String(MessagePackSerializerHelper.MessagePackSerialize(data).Gzip());
        }

        /// <summary>
        /// Only the TotalPromoActivites list is packed, not the whole logic object; a null list
        /// gives an empty string.
        /// </summary>
        public static string SerializeAmountLogicActivities(ConsumptionLogic data)
        {
            if (data.TotalPromoActivites == null)
            {
                return string.Empty;
            }

            return Convert.ToBase64String(MessagePackSerializerHelper.MessagePackSerialize(data.TotalPromoActivites).Gzip());
        }

        public static List<PromoBaseVModel> DeserializeAmountLogicActivities(string data)
        {
            // The empty string written for a null TotalPromoActivites reads back as null.
            if (string.IsNullOrEmpty(data))
            {
                return null;
            }

            return MessagePackSerializerHelper.MessagePackDeserialize<List<PromoBaseVModel>>(Convert.FromBase64String(data).UnGzip());
        }

        public static string GetPromoName(PromotionCode code)
        {
            return code.GetDescription();
        }

        /// <summary>
        /// 重新设置物理主键id
        /// </summary>
        /// <param name="items"></param>
        public static void SetNewItemId(List<OrderItemData> items)
        {
            // The first pass maps every old id to a new one before any item is changed, so the
            // second pass can remap ParentItemId even when a child comes before its parent.
            // Example: A with Id 10 and B with Id 11 and ParentItemId 10 get new ids 500 and 501,
            // and B.ParentItemId becomes 500. Items sharing an old id all receive the last id
            // generated for it.
            Dictionary<long, long> dic = new();
            foreach (OrderItemData item in items)
            {
                dic[item.Id] = GetSnowFlakeId();
            }

            foreach (OrderItemData item in items)
            {
                item.Id = dic[item.Id];
                // A parent id that is not an item in this list is left unchanged, and a parent id
                // of 0 or less means the item has no parent.
                if (item.ParentItemId > 0 && dic.TryGetValue(item.ParentItemId, out var newId))
                {
                    item.ParentItemId = newId;
                }
            }
        }

        public static bool AreEqual(object obj1, object obj2)
        {
            return ObjectCopyUtil.AreEqual(obj1, obj2);
        }

        /// <summary>
        /// 拆单
        /// </summary>
        /// <param name="originItem">原订单品</param>
        /// <param name="splitNum">要拆的份数</param>
        /// <returns></returns>
        public static List<OrderItemData> SplitOrderItem(OrderItemData originItem, decimal splitNum)
        {
            return OrderModel.DeepCloneAndSet(originItem, splitNum);
        }

        /// <summary>
        /// An empty sequence gives false. Otherwise one cash payment, or one payment whose pattern
        /// has IsAllowCashbox set to 1, is enough to open the cash box.
        /// </summary>
        public static bool CanOpenCashBox(IEnumerable<ConsumptionPayData> pays)
        {
            if (!pays.Any())
            {
                return false;
            }
            return pays.Any(t => t.PaymentPatternType == PaymentPatternType.Cash || t.PaymentPatternExtraVm.IsAllowCashbox == 1);
        }

        /// <summary>
        /// Works only on successful MeiTuan, Taobao, DouYin or JingDong coupon payments that have
        /// reconciliation info and a revoke record. In every other case it returns without touching
        /// IsReconciliation or GroupCommissAmount.
        /// </summary>
        public static void CalcThirdCouponPayReconciled(ConsumptionPayData payData)
        {
            if (!payData.IsSuccessPay)
            {
                return;
            }

            if (payData.PaymentPatternType != PaymentPatternType.MeiTuanCoupon
                && payData.PaymentPatternType != PaymentPatternType.TaobaoCoupon
                && payData.PaymentPatternType != PaymentPatternType.DouYinCoupon
                && payData.PaymentPatternType != PaymentPatternType.JingDongCoupon)
            {
                return;
            }

            PayBizExtraVModel bizExtra = payData.BizExtraInfo;
            if (bizExtra.ThirdCouponReconciledInfo == null || bizExtra.ThirdCouponReconciledInfo.Count == 0)
            {
                return;
            }

            // Takes the details of the first revoke record only; when there is none, nothing is
            // updated.
            var refundCouponInfo = bizExtra.GroupCouponTradeExtraInfo?.FirstOrDefault(c => c.BizType == (int)ThirdPlatformGroupCouponVerifyBizType.RevokeGroupCoupoon)?.Details;
            if (refundCouponInfo == null)
            {
                return;
            }

            // refundCouponDetails gathers the details of every record that is not a revoke, and
            // resultCoupons keeps the revoke details that also appear there, compared with the
            // detail model's Equals.
            var refundCouponDetails = bizExtra.GroupCouponTradeExtraInfo.Where(c => c.BizType != (int)ThirdPlatformGroupCouponVerifyBizType.RevokeGroupCoupoon)
                .SelectMany(c => c.Details);
            var resultCoupons = refundCouponInfo.Where(coupon => refundCouponDetails.Contains(coupon)).ToList();
            // IsReconciliation ends at 1 only if every matched coupon has a reconciliation entry
            // with the same code, while the commission adds up only the entries that were found.
            // Example: coupons A and B with an entry only for A at 1.5 give IsReconciliation 0 and
            // GroupCommissAmount 1.5; no matched coupons give 1 and 0.
            bool flag = true;
            decimal commiss = 0;
            foreach (GroupCouponVerfityDetailVModel coupon in resultCoupons)
            {
                // If several reconciliation entries share a code, only the first one is counted.
                var item = bizExtra.ThirdCouponReconciledInfo.FirstOrDefault(t => t.CouponCode == coupon.Code);
                if (item == null)
                {
                    flag = false;
                    continue;
                }

                commiss += item.PlatformCommissionAmount;
            }

            payData.IsReconciliation = flag ? 1 : 0;
            payData.GroupCommissAmount = commiss;
        }
    }
}
