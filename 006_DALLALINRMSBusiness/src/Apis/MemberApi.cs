/*
 * Exposes member, card, balance, score, coupon and equity-card operations as typed async methods
 * on one class. Each method hands an operation name such as "Member.Consume" and a payload to the
 * inherited PostData, awaits it and returns the result as the type the method declares. The
 * payload is one of three things: a bare single value, a request model passed through unchanged,
 * or an anonymous object built from the arguments. No method checks its arguments, so null or
 * empty input reaches PostData unchanged, and any failure handling happens there. Several write
 * operations have a matching query method keyed by a trade or voucher number string.
 */
using System.Net.Http.Json;
using Polly;
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.Business.Apis;

/// <summary>
/// Gets PostData from BaseApi and declares no fields of its own, so successive calls share nothing
/// held in this class.
/// </summary>
public class MemberApi : BaseApi
{
    /// <summary>
    /// 根据查询条件分页获取会员信息
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public async Task<List<CardVModel>?> SearchMembers(SearchMemberCardPageParam param)
    {
        // The whole search model is posted as is, with its paging and filter fields inside it. The
        // result is a plain list of card models rather than a PageData wrapper.
        return await PostData<List<CardVModel>?>("Member.SearchMembers", param);
    }

    /// <summary>
    /// 根据手机号查询会员
    /// </summary>
    /// <param name="mobile"></param>
    /// <returns></returns>
    public async Task<MemberResponse?> SearchMemberByMobile(string mobile)
    {
        // Posts the mobile number as a bare string, not wrapped in an object. The result model,
        // MemberResponse, differs from the MemberVModel that GetMemberByMobile returns, and the
        // two methods call different operations.
        return await PostData<MemberResponse?>("Member.SearchMemberByMobile", mobile);
    }

    /// <summary>
    /// 根据手机获取会员信息
    /// </summary>
    /// <param name="mobile"></param>
    /// <returns></returns>
    public async Task<MemberVModel?> GetMemberByMobile(string mobile)
    {
        // Sends the same bare-string payload as SearchMemberByMobile but calls a different
        // operation and returns a different model, so choose by the shape the caller needs.
        return await PostData<MemberVModel?>("Member.GetMemberByMobile", mobile);
    }

    /// <summary>
    /// 根据支付授权码获取会员卡
    /// </summary>
    /// <returns></returns>
    public async Task<GetMemberCardByPayAuthCodeResponse?> GetMemberCardByPayAuthCode(int payType,string jhfMerchantCode,string authCode)
    {
        // Three arguments are packed into an anonymous object whose property names, PayType,
        // JhfMerchantCode and AuthCode, become the payload field names. Renaming any of them
        // changes what the operation receives.
        return await PostData<GetMemberCardByPayAuthCodeResponse?>("Member.GetMemberCardByPayAuthCode", new
        {
            PayType = payType,
            JhfMerchantCode = jhfMerchantCode,
            AuthCode = authCode
        });
    }

    /// <summary>
    /// 根据卡ID获取会员卡
    /// </summary>
    /// <param name="cardId"></param>
    /// <returns></returns>
    public async Task<CardDetailVModel?> GetMemberCardById(long cardId)
    {
        // The operation name is Member.GetMemberCard, which does not match the method name. The
        // card ID is sent as a bare long.
        return await PostData<CardDetailVModel?>("Member.GetMemberCard", cardId);
    }

    /// <summary>
    /// 根据卡号查询实体卡
    /// </summary>
    /// <param name="cardFaceNum"></param>
    /// <returns></returns>
    public async Task<PhysicalCardDetailResponse>? GetPhysicalCardByCardFaceNum(string cardFaceNum)
    {
        // Sends the card face number as a bare string. It returns the same response model as
        // GetPhysicalCardByCardId, which looks the card up by numeric ID instead.
        return await PostData<PhysicalCardDetailResponse>("Member.GetPhysicalCardByCardFaceNum",cardFaceNum);
    }

    /// <summary>
    /// 根据卡ID查询实体卡
    /// </summary>
    /// <param name="cardId"></param>
    /// <returns></returns>
    public async Task<PhysicalCardDetailResponse>? GetPhysicalCardByCardId(long cardId)
    {
        // Sends a bare long and returns the same detail model as the face-number lookup.
        return await PostData<PhysicalCardDetailResponse>("Member.GetPhysicalCardByCardId", cardId);
    }

    /// <summary>
    /// 根据会员获取会员卡
    /// </summary>
    /// <param name="memberId"></param>
    /// <returns></returns>
    public async Task<List<CardVModel>?> GetMemberCardByMemberId(long memberId)
    {
        // Returns the cards the operation gives for one member as a list. No paging parameters are
        // sent.
        return await PostData<List<CardVModel>?>("Member.GetMemberCardByMemberId", memberId);
    }

    /// <summary>
    /// 根据卡号获取会员储值卡
    /// </summary>
    /// <param name="cardNo"></param>
    /// <returns></returns>
    public async Task<List<GiftCardVModel>> GetMemberGiftCards(string cardNo)
    {
        // Convenience overload that builds a query model with only CardFaceNo set and delegates to
        // the model overload. As a result, all three GetMemberGiftCards variants end at the same
        // operation.
        return await GetMemberGiftCards(new QueryMemberGiftCardListParamModel()
        {
            CardFaceNo = cardNo,
        });
    }

    /// <summary>
    /// 根据参数获取会员储值卡
    /// </summary>
    /// <param name="request"></param>
    /// <returns></returns>
    public async Task<List<GiftCardVModel>> GetMemberGiftCards(QueryMemberGiftCardListParamModel request)
    {
        // This is the only overload that calls PostData, and the string and long overloads both
        // funnel here. Changes to the operation name or payload for gift cards belong in this
        // method.
        return await PostData<List<GiftCardVModel>>("Member.GetMemberGiftCards", request);
    }

    /// <summary>
    /// 根据会员ID获取会员储值卡,表示查询会员相关的充值活动
    /// </summary>
    /// <param name="memberId"></param>
    /// <returns></returns>
    public async Task<List<GiftCardVModel>> GetMemberGiftCards(long memberId)
    {
        // Overload resolution picks this overload for numeric arguments and the string overload
        // for text. This one sets only MemberId on the query model before delegating.
        return await GetMemberGiftCards(new QueryMemberGiftCardListParamModel()
        {
            MemberId = memberId,
        });
    }

    /// <summary>
    /// 查询实体卡列表
    /// </summary>
    /// <param name="request"></param>
    /// <returns></returns>
    public async Task<List<PhysicalCardResponse>> QueryPhysicalCardList(PhysicalCardListParamModel request)
    {
        // Passes the list filter model through unchanged. The result is a plain list, not
        // PageData.
        return await PostData<List<PhysicalCardResponse>>("Member.QueryPhysicalCardList", request);
    }

    /// <summary>
    /// 会员卡绑定实体卡
    /// </summary>
    /// <param name="cardId"></param>
    /// <param name="memberId"></param>
    /// <returns></returns>
    public async Task<PhysicalCardDetailResponse> PhysicalCardBindMember(long cardId, long memberId)
    {
        // Sends the card and member IDs in an anonymous object with the PascalCase names CardId
        // and MemberId. The result is the same physical card detail model that the physical card
        // lookups return.
        return await PostData<PhysicalCardDetailResponse>("Member.PhysicalCardBindMember", new
        {
            CardId = cardId,
            MemberId = memberId,
        });
    }

    /// <summary>
    /// 会员卡挂失
    /// </summary>
    /// <param name="request"></param>
    public async Task<RevokeCardResponse> RevokeCard(RevokeCardParamModel request)
    {
        // Passes the revoke request straight through. ChangeCard, by contrast, uses its own
        // parameter and response models.
        return await PostData<RevokeCardResponse>("Member.RevokeCard", request);
    }

    /// <summary>
    /// 会员卡转卡
    /// </summary>
    /// <param name="request"></param>
    public async Task<ChangeCardResponse> ChangeCard(ChangeCardParamModel request)
    {
        // Posts the request model as is; nothing is looked up locally before the call.
        return await PostData<ChangeCardResponse>("Member.ChangeCard", request);
    }

    /// <summary>
    /// 保存会员卡卡号
    /// </summary>
    public async Task<bool> SaveExternalCardNumber(SaveExternalCardNumberParam request)
    {
        // Returns only a bool, so the signature gives callers no reason for a false result.
        return await PostData<bool>("Member.SaveExternalCardNumber", request);
    }

    /// <summary>
    /// 查询会员权益卡明细
    /// </summary>
    /// <returns></returns>
    public async Task<List<MemberEquitiesCardListResponse>> GetMemberEquitiesCards(QueryMemberEquitiesCardListParamModel request)
    {
        // Returns a list with no paging, unlike EquitiesCardBuyQueryPageList, which wraps its rows
        // in PageData.
        return await PostData<List<MemberEquitiesCardListResponse>>("Member.GetMemberEquitiesCards", request);
    }

    /// <summary>
    /// 权益卡购卡记录分页列表
    /// </summary>
    /// <returns></returns>
    public async Task<PageData<MemberEquitiesCardBuyListResponse>> EquitiesCardBuyQueryPageList(QueryEquitiesCardPageListParamModel request)
    {
        // The operation name has a dotted sub-segment, Member.EquitiesCardBuy.QueryPageList, and
        // must be kept exactly as written.
        return await PostData<PageData<MemberEquitiesCardBuyListResponse>>("Member.EquitiesCardBuy.QueryPageList", request);
    }

    /// <summary>
    /// 会员购买权益卡
    /// </summary>
    /// <param name="request"></param>
    /// <returns></returns>
    public async Task<MemberBuyEquitiesCardResponse> BuyEquitiesCard(BuyEquitiesCardParamModel request)
    {
        // One of four calls in this class that pass a third argument, 70, to PostData; the others
        // are BuyCouponPackage, Recharge and PhysicalCardSaleAndRecahrgeAsync. Every other call
        // leaves it out.
        return await PostData<MemberBuyEquitiesCardResponse>("Member.BuyEquitiesCard", request, 70);
    }

    /// <summary>
    /// 权益卡通过交易单号查询
    /// </summary>
    /// <param name="voucherNo"></param>
    /// <returns></returns>
    public async Task<MemberBuyEquitiesCardResponse?> QueryBuyEquitiesCard(string voucherNo)
    {
        // Looks up a purchase by its voucher number, sent as a bare string. The result type is
        // nullable.
        return await PostData<MemberBuyEquitiesCardResponse?>("Member.QueryBuyEquitiesCard", voucherNo);
    }

    /// <summary>
    /// 权益卡购买明细查询
    /// </summary>
    /// <param name="voucherNo"></param>
    /// <returns></returns>
    public async Task<MemberBuyEquitiesCardResponse?> QueryBuyEquitiesCardDetail(string voucherNo)
    {
        // Uses the same payload and response model as QueryBuyEquitiesCard; only the operation
        // name differs.
        return await PostData<MemberBuyEquitiesCardResponse?>("Member.QueryBuyEquitiesCardDetail", voucherNo);
    }

    /// <summary>
    /// 会员权益卡退卡
    /// </summary>
    /// <returns></returns>
    public async Task<MemberBuyEquitiesCardResponse> RevokeEquitiesCard(RevokeEquitiesCardParamModel request)
    {
        // Reuses the purchase response model for the revoke result, so callers read both outcomes
        // with the same type.
        return await PostData<MemberBuyEquitiesCardResponse>("Member.RevokeEquitiesCard", request);
    }

    /// <summary>
    /// 会员优惠券包购买记录分页列表
    /// </summary>
    /// <returns></returns>
    public async Task<PageData<MemberCouponPackageBuyListResponse>> CouponPackageBuyQueryPageList(QueryCouponPackageBuyPageListParamModel request)
    {
        // Mirrors EquitiesCardBuyQueryPageList for coupon packages: a dotted operation name, the
        // request model passed through and a PageData result.
        return await PostData<PageData<MemberCouponPackageBuyListResponse>>("Member.CouponPackageBuy.QueryPageList", request);
    }

    /// <summary>
    /// 会员购买优惠券包
    /// </summary>
    /// <param name="request"></param>
    /// <returns></returns>
    public async Task<MemberBuyCouponPackageResponse> BuyCouponPackage(BuyCouponPackageParamModel request)
    {
        // Like BuyEquitiesCard, passes 70 as the third PostData argument.
        return await PostData<MemberBuyCouponPackageResponse>("Member.BuyCouponPackage", request, 70);
    }

    /// <summary>
    /// 优惠券包通过交易单号查询
    /// </summary>
    /// <param name="voucherNo"></param>
    /// <returns></returns>
    public async Task<MemberBuyCouponPackageResponse?> QueryBuyCouponPackage(string voucherNo)
    {
        // Sends the voucher number as a bare string and declares a nullable result, matching the
        // equity-card query.
        return await PostData<MemberBuyCouponPackageResponse?>("Member.QueryBuyCouponPackage", voucherNo);
    }

    /// <summary>
    /// 优惠券包购买明细查询
    /// </summary>
    /// <param name="voucherNo"></param>
    /// <returns></returns>
    public async Task<MemberBuyCouponPackageResponse?> QueryBuyCouponPackageDetail(string voucherNo)
    {
        // Differs from QueryBuyCouponPackage only in the operation name; the payload and result
        // type are the same.
        return await PostData<MemberBuyCouponPackageResponse?>("Member.QueryBuyCouponPackageDetail", voucherNo);
    }

    /// <summary>
    /// 会员优惠券包退卡
    /// </summary>
    /// <returns></returns>
    public async Task<MemberBuyCouponPackageResponse> RevokeCouponPackage(RevokeCouponPackageParamModel request)
    {
        // As with RevokeEquitiesCard, the purchase response model also serves as the revoke
        // result.
        return await PostData<MemberBuyCouponPackageResponse>("Member.RevokeCouponPackage", request);
    }

    #region 会员卡基础信息

    /// <summary>
    /// 获取卡等级
    /// </summary>
    /// <param name="cardTypeId">卡类型ID</param>
    /// <returns>卡等级字典列表</returns>
    public async Task<List<DropDownResponseVModel>?> GetCardLevels(long cardTypeId)
    {
        // Sends the card type ID as a bare long and gets back a list of dropdown entries.
        return await PostData<List<DropDownResponseVModel>>("Member.GetCardLevels", cardTypeId);
    }

    /// <summary>
    /// 获取会员标签
    /// </summary>
    /// <returns>标签字典列表</returns>
    public async Task<List<DropDownResponseVModel>?> GetMemberTags()
    {
        // Takes no arguments, so every call posts the same fixed payload. The result uses the same
        // dropdown model as GetCardLevels.
        return await PostData<List<DropDownResponseVModel>>("Member.GetMemberTags", "");
    }

    /// <summary>
    /// 保存会员标签
    /// </summary>
    /// <param name="memberId">会员ID</param>
    /// <param name="tagIds">标签ID列表</param>
    /// <returns>是否成功</returns>
    public async Task<bool> SaveMemberTags(long memberId, List<long> tagIds)
    {
        // Sends the tag ID list whole under TagIds, next to MemberId. Whether it replaces or adds
        // to the member's existing tags is decided by the operation, not here.
        return await PostData<bool>("Member.SaveMemberTags", new
        {
            MemberId = memberId,
            TagIds = tagIds
        });
    }

    #endregion

    /// <summary>
    /// 获取消费明细分页列表
    /// </summary>
    /// <param name="request">查询条件</param>
    /// <returns>消费明细分页列表</returns>
    public async Task<PageData<ConsumeFlowListResponse>?> QueryConsumeFlowList(QueryConsumePageListVModel request)
    {
        // The method name and the operation name differ: this call goes to
        // Member.GetConsumeFlowList.
        return await PostData<PageData<ConsumeFlowListResponse>>("Member.GetConsumeFlowList", request);
    }

    /// <summary>
    /// 获取消费明细详情
    /// </summary>
    /// <param name="consumptionId">消费明细ID</param>
    /// <param name="orgId">机构ID</param>
    /// <returns>消费明细详情</returns>
    public async Task<string?> GetConsumptionDetail(long consumptionId, long orgId)
    {
        // consumptionId comes first in the signature, but the anonymous object lists OrgId first;
        // only the property names shape the payload. The detail comes back as a raw string, not a
        // model.
        return await PostData<string?>("Member.GetConsumptionDetail", new
        {
            OrgId = orgId,
            ConsumptionId = consumptionId
        });
    }

    /// <summary>
    /// 获取会员优惠券列表
    /// </summary>
    public async Task<List<MemberCouponListResponse>> GetMemberCoupons(long memberId)
    {
        // Sends the member ID as a bare long and gets the coupon list back with no paging.
        return await PostData<List<MemberCouponListResponse>>("Member.GetMemberCoupons", memberId);
    }

    /// <summary>
    /// 获取余额流水分页列表
    /// </summary>
    /// <param name="request">查询条件</param>
    public async Task<PageData<MemberCardBalanceFlowResponse>> GetBalanceFlowPageList(QueryAccountFlowPageListParamModel request)
    {
        // Shares its request model with GetScoreFlowPageList; the two differ only in operation
        // name and row type.
        return await PostData<PageData<MemberCardBalanceFlowResponse>>("Member.GetBalanceFlowPageList", request);
    }

    /// <summary>
    /// 获取积分流水分页列表
    /// </summary>
    /// <param name="request">查询条件</param>
    public async Task<PageData<MemberCardScoreFlowResponse>> GetScoreFlowPageList(QueryAccountFlowPageListParamModel request)
    {
        // Uses the same request model as the balance flow query and returns score flow rows inside
        // PageData.
        return await PostData<PageData<MemberCardScoreFlowResponse>>("Member.GetScoreFlowPageList", request);
    }

    /// <summary>
    /// 获取会员卡结算机构列表
    /// </summary>
    public async Task<MemberCardOrgSettlementResponse?> GetMemberCardOrgSettlement(long cardId)
    {
        // Sends the card ID as a bare long and returns a single settlement response typed as
        // nullable.
        return await PostData<MemberCardOrgSettlementResponse?>("Member.GetMemberCardOrgSettlement", cardId);
    }

    #region 优惠券推送

    /// <summary>
    /// 推送会员优惠券
    /// </summary>
    public async Task<PushMemberCouponResponse> PushMemberCoupon(PushMemberCouponParamModel request)
    {
        // Passes the request model through and returns a response type used only for coupon
        // pushes.
        return await PostData<PushMemberCouponResponse>("Member.PushMemberCoupon", request);
    }

    #endregion

    #region 余额操作

    /// <summary>
    /// 储值
    /// </summary>
    /// <returns></returns>
    public async Task<MemberBalanceChangeResponse> CardBalanceStored(MemberCardBalanceChangeParamModel request)
    {
        // Storing and deducting balance share one request model and one response type, so only the
        // operation name decides the direction.
        return await PostData<MemberBalanceChangeResponse>("Member.CardBalanceStored", request);
    }

    /// <summary>
    /// 消费扣余额
    /// </summary>
    /// <returns></returns>
    public async Task<MemberBalanceChangeResponse> CardBalanceDeduct(MemberCardBalanceChangeParamModel request)
    {
        // Uses the same request and response types as CardBalanceStored; the operation name alone
        // selects deduction.
        return await PostData<MemberBalanceChangeResponse>("Member.CardBalanceDeduct", request);
    }

    #endregion

    #region 积分操作

    /// <summary>
    /// 加积分
    /// </summary>
    /// <returns></returns>
    public async Task<MemberBalanceChangeResponse> CardScoreStored(MemberCardScoreChangeParamModel request)
    {
        // Score changes take a score-specific request model but return
        // MemberBalanceChangeResponse, the same type the balance operations use.
        return await PostData<MemberBalanceChangeResponse>("Member.CardScoreStored", request);
    }

    /// <summary>
    /// 消费减积分
    /// </summary>
    /// <returns></returns>
    public async Task<MemberBalanceChangeResponse> CardScoreDeduct(MemberCardScoreChangeParamModel request)
    {
        // Mirrors CardScoreStored, with the deduct operation name.
        return await PostData<MemberBalanceChangeResponse>("Member.CardScoreDeduct", request);
    }

    #endregion

    #region 会员建卡

    /// <summary>
    /// 修改会员信息
    /// </summary>
    public async Task<CardDetailVModel?> UpdateMember(PosMemberUpdateViewModel request)
    {
        // Returns the card detail model after the update, typed as nullable; GetMemberCardById
        // returns the same model.
        return await PostData<CardDetailVModel?>("Member.UpdateMember", request);
    }

    /// <summary>
    /// 修改会员手机号
    /// </summary>
    public async Task<CardDetailVModel?> UpdateMobile(PosMemberUpdateMobileViewModel request)
    {
        // Takes its own request model for mobile changes but returns the same card detail model as
        // UpdateMember.
        return await PostData<CardDetailVModel?>("Member.UpdateMobile", request);
    }

    /// <summary>
    /// 快速开卡
    /// </summary>
    /// <returns></returns>
    public async Task<MemberOpenCardResponse> FastOpenCard(FastOpenCardParamModel param)
    {
        // The operation name, Member.FastOpenCardByPhoneAndName, is longer than the method name.
        return await PostData<MemberOpenCardResponse>("Member.FastOpenCardByPhoneAndName", param);
    }

    /// <summary>
    /// 新建会员建卡
    /// </summary>
    /// <returns></returns>
    public async Task<MemberOpenCardResponse> NewMemberOpenCard(MemberCardCreateParamModel request)
    {
        // NewMemberOpenCard and MemberOpenCard return the same response type but take different
        // request models and call different operations.
        return await PostData<MemberOpenCardResponse>("Member.NewMemberOpenCard", request);
    }

    /// <summary>
    /// 会员建卡
    /// </summary>
    /// <returns></returns>
    public async Task<MemberOpenCardResponse> MemberOpenCard(MemberOpenCardParamModel request)
    {
        // Opens a card from a MemberOpenCardParamModel; NewMemberOpenCard is the variant that
        // takes a MemberCardCreateParamModel.
        return await PostData<MemberOpenCardResponse>("Member.MemberOpenCard", request);
    }

    /// <summary>
    /// 校验卡密码
    /// </summary>
    public async Task<bool> VerifyCardPwd(long cardId, string pwd)
    {
        // Puts the password string into the payload as Pwd, unchanged by this method. The bool
        // result is returned to the caller as the verdict.
        return await PostData<bool>("Member.VerifyCardPwd", new
        {
            CardId = cardId,
            Pwd = pwd,
        });
    }

    /// <summary>
    /// 修改卡密码
    /// </summary>
    public async Task<bool> UpdateMemberCardPwd(MemberCardUpdatePwdParamModel request)
    {
        // Takes a request model for password changes rather than loose arguments, unlike
        // VerifyCardPwd.
        return await PostData<bool>("Member.UpdateMemberCardPwd", request);
    }

    #endregion

    #region 会员储值

    /// <summary>
    /// 会员储值
    /// </summary>
    /// <returns></returns>
    public async Task<MemberCardRechargeResponse> Recharge(MemberRechargeParamModel request)
    {
        // Passes 70 as the third PostData argument, like the purchase calls. Its response model is
        // shared with RevokeRecharge and the recharge queries.
        return await PostData<MemberCardRechargeResponse>("Member.Recharge", request, 70);
    }

    /// <summary>
    /// 会员储值撤销
    /// </summary>
    /// <returns></returns>
    public async Task<MemberCardRechargeResponse> RevokeRecharge(RevokeCardRechargeParam request)
    {
        // Returns the same response model as Recharge.
        return await PostData<MemberCardRechargeResponse>("Member.RevokeRecharge", request);
    }

    /// <summary>
    /// 储值通过交易单号查询
    /// </summary>
    /// <param name="voucherNo"></param>
    /// <returns></returns>
    public async Task<MemberCardRechargeResponse?> RechargeQuery(string voucherNo)
    {
        // The operation name is dotted, Member.Recharge.Query, while the detail lookup below uses
        // Member.RechargeDetail with no dot. Each string must match exactly.
        return await PostData<MemberCardRechargeResponse?>("Member.Recharge.Query", voucherNo);
    }

    /// <summary>
    /// 储值明细查询
    /// </summary>
    /// <param name="voucherNo"></param>
    /// <returns></returns>
    public async Task<MemberCardRechargeResponse?> RechargeDetail(string voucherNo)
    {
        // Uses the same bare voucher number payload and response type as RechargeQuery but calls a
        // different operation.
        return await PostData<MemberCardRechargeResponse?>("Member.RechargeDetail", voucherNo);
    }

    /// <summary>
    /// 会员储值分页列表
    /// </summary>
    public async Task<PageData<MemberRechargeListResponse>?> RechargeQueryPageList(QueryRechargePageListParamModel request)
    {
        // Calls the dotted operation Member.Recharge.QueryPageList and returns a PageData wrapper
        // typed as nullable.
        return await PostData<PageData<MemberRechargeListResponse>>("Member.Recharge.QueryPageList", request);
    }

    #endregion

    #region 实体卡操作

    /// <summary>
    /// 预充值新卡—购卡充值
    /// </summary>
    /// <param name="request"></param>
    /// <returns></returns>
    public async Task<MemberCardRechargeResponse> PhysicalCardSaleAndRecahrgeAsync(MemberRechargeParamModel request)
    {
        // Takes the same request model as Recharge and passes the same 70. The operation string is
        // spelled PhysicalCardSaleAndRecahrge and must keep exactly that spelling to reach its
        // operation.
        return await PostData<MemberCardRechargeResponse>("Member.PhysicalCardSaleAndRecahrge", request, 70);
    }

    /// <summary>
    /// 修改实体卡挂失状态
    /// </summary>
    /// <param name="request"></param>
    /// <returns></returns>
    public async Task<PhysicalCardDetailResponse> ChangePhysicalCardLostStatusAsync(PhysicalCardLostStatusParam request)
    {
        // Returns the same physical card detail model as the physical card lookups and
        // PhysicalCardBindMember.
        return await PostData<PhysicalCardDetailResponse>("Member.ChangePhysicalCardLostStatus", request);
    }

    #endregion

    #region 会员消费

    /// <summary>
    /// 获取最实际可以抵扣多少余额消费
    /// </summary>
    /// <returns></returns>
    public async Task<decimal> GetCanUseBalanceForConsume(long cardId, decimal payAmount, decimal consumeAmount, decimal notAllowCardPayDishAmount)
    {
        // Uses anonymous-object shorthand, so the payload field names come from the parameter
        // names, and renaming a parameter renames the field sent. For example, cardId 5 and
        // payAmount 100 post fields named cardId and payAmount with those values. The decimal
        // returned is whatever the operation computes.
        return await PostData<decimal>("Member.Consume.QueryCanUseBalance", new { cardId, payAmount, consumeAmount, notAllowCardPayDishAmount });
    }

    /// <summary>
    /// 会员消费
    /// </summary>
    /// <returns></returns>
    public async Task<CardConsumeResponse> Consume(long consumptionId,string consumptionSerial, string tradeNo, long cardId, long memberId, decimal payAmount, decimal consumeAmount, decimal notAllowCardPayDishAmount)
    {
        // Maps eight arguments into camelCase payload fields, a different style from the
        // PascalCase fields of calls such as PhysicalCardBindMember. The tradeNo sent here is the
        // key ConsumeQuery takes.
        return await PostData<CardConsumeResponse?>("Member.Consume", new
        {
            tradeNo = tradeNo,
            cardId  = cardId,
            memberId = memberId,
            payAmount = payAmount,
            consumeAmount = consumeAmount,
            consumptionId = consumptionId,
            consumptionSerial = consumptionSerial,
            notAllowCardPayDishAmount = notAllowCardPayDishAmount,

        });
    }

    /// <summary>
    /// 会员消费通过交易单号查询
    /// </summary>
    /// <param name="tradeNo"></param>
    /// <returns></returns>
    public async Task<CardConsumeResponse?> ConsumeQuery(string tradeNo)
    {
        // Looks up a consume call by the tradeNo string it was sent with. The result type is
        // nullable.
        return await PostData<CardConsumeResponse?>("Member.Consume.Query", tradeNo);
    }

    /// <summary>
    /// 会员消费撤销
    /// </summary>
    /// <returns></returns>
    public async Task<RevokeCardConsumeResponse> RevokeConsume(long consumptionId, string consumptionSerial, string refundTradeNo, string voucherNo, long cardId, long memberId, decimal totalAmount, decimal principalAmount, decimal giftAmount)
    {
        // Passes totalAmount, principalAmount and giftAmount through as given, with no arithmetic
        // between them. refundTradeNo is the key RevokeConsumeQuery takes, and voucherNo is sent
        // as a separate field.
        return await PostData<RevokeCardConsumeResponse>("Member.RevokeConsume", new
        {
            consumptionId = consumptionId,
            consumptionSerial = consumptionSerial,
            refundTradeNo = refundTradeNo,
            totalAmount = totalAmount,
            voucherNo = voucherNo,
            cardId = cardId,
            memberId = memberId,
            principalAmount = principalAmount,
            giftAmount = giftAmount,
        });
    }

    /// <summary>
    /// 会员撤销消费通过交易单号查询
    /// </summary>
    /// <param name="refundTradeNo"></param>
    /// <returns></returns>
    public async Task<RevokeCardConsumeResponse?> RevokeConsumeQuery(string refundTradeNo)
    {
        // Keyed by the refundTradeNo that RevokeConsume sends.
        return await PostData<RevokeCardConsumeResponse?>("Member.RevokeConsume.Query", refundTradeNo);
    }

    /// <summary>
    /// 积分使用
    /// </summary>
    /// <returns></returns>
    public async Task<CardConsumeResponse> ScoreUsed(string tradeNo, long cardId, long memberId, decimal score, decimal offsetAmount, DateTime businessDate, long handoverId)
    {
        // Unlike Consume, this call carries businessDate and handoverId and no consumptionId.
        // score and offsetAmount are sent as separate decimals, with no conversion between them
        // here.
        return await PostData<CardConsumeResponse>("Member.ScoreUsed", new
        {
            tradeNo = tradeNo,
            cardId = cardId,
            memberId = memberId,
            score = score,
            offsetAmount = offsetAmount,
            businessDate = businessDate,
            handoverId = handoverId
        });
    }

    /// <summary>
    /// 积分使用通过交易单号查询
    /// </summary>
    /// <param name="tradeNo"></param>
    /// <returns></returns>
    public async Task<CardConsumeResponse?> ScoreUsedQuery(string tradeNo)
    {
        // Keyed by the tradeNo passed to ScoreUsed.
        return await PostData<CardConsumeResponse?>("Member.ScoreUsed.Query", tradeNo);
    }

    /// <summary>
    /// 积分使用撤销
    /// </summary>
    /// <returns></returns>
    public async Task<RevokeCardConsumeResponse> RevokeScoreUsed(string refundTradeNo, string voucherNo, long cardId, long memberId, DateTime businessDate, long handoverId)
    {
        // Sends no consumptionId or consumptionSerial, unlike RevokeScoreGive. voucherNo and
        // refundTradeNo are separate fields.
        return await PostData<RevokeCardConsumeResponse>("Member.RevokeScoreUsed", new
        {
            refundTradeNo = refundTradeNo,
            voucherNo = voucherNo,
            cardId = cardId,
            memberId = memberId,
            businessDate = businessDate,
            handoverId = handoverId
        });
    }

    /// <summary>
    /// 积分使用撤销通过交易单号查询
    /// </summary>
    /// <param name="refundTradeNo"></param>
    /// <returns></returns>
    public async Task<RevokeCardConsumeResponse?> RevokeScoreUsedQuery(string refundTradeNo)
    {
        // Keyed by the refundTradeNo passed to RevokeScoreUsed.
        return await PostData<RevokeCardConsumeResponse?>("Member.RevokeScoreUsed.Query", refundTradeNo);
    }

    /// <summary>
    /// 积分赠送
    /// </summary>
    /// <returns></returns>
    public async Task<CardConsumeResponse> ScoreGive(long consumptionId, string consumptionSerial, string tradeNo, long cardId, long memberId, decimal score, DateTime businessDate, long handoverId)
    {
        // Calls an operation under the Member.Consume prefix and sends the same consumptionId and
        // consumptionSerial fields that Consume sends. It returns the same response type as
        // Consume.
        return await PostData<CardConsumeResponse>("Member.Consume.ScoreGive", new
        {
            consumptionId = consumptionId,
            consumptionSerial = consumptionSerial,
            tradeNo = tradeNo,
            cardId = cardId,
            memberId = memberId,
            score = score,
            businessDate = businessDate,
            handoverId = handoverId
        });
    }

    /// <summary>
    /// 积分赠送撤销
    /// </summary>
    /// <returns></returns>
    public async Task<RevokeCardConsumeResponse> RevokeScoreGive(long consumptionId, string consumptionSerial, string refundTradeNo, string voucherNo, long cardId, long memberId, DateTime businessDate, long handoverId)
    {
        // Sends both the consumption identifiers and the refund and voucher numbers. The returned
        // type matches the one RevokeConsume returns.
        return await PostData<RevokeCardConsumeResponse>("Member.RevokeScoreGive", new
        {
            consumptionId = consumptionId,
            consumptionSerial = consumptionSerial,
            refundTradeNo = refundTradeNo,
            voucherNo = voucherNo,
            cardId = cardId,
            memberId = memberId,
            businessDate = businessDate,
            handoverId = handoverId
        });
    }

    /// <summary>
    /// 积分赠送撤销通过交易单号查询
    /// </summary>
    /// <param name="refundTradeNo"></param>
    /// <returns></returns>
    public async Task<RevokeCardConsumeResponse?> RevokeScoreGiveQuery(string refundTradeNo)
    {
        // Keyed by refundTradeNo, like the other revoke queries.
        return await PostData<RevokeCardConsumeResponse?>("Member.RevokeScoreGive.Query", refundTradeNo);
    }

    /// <summary>
    /// 品项抵扣券使用
    /// </summary>
    /// <returns></returns>
    public async Task<PosDeductionCouponUsedResponse> DeductionCouponUsed(string tradeNo, long deductionCouponId, int usedCount, DateTime businessDate, long handoverId)
    {
        // usedCount is an int, so it counts whole uses. The coupon is identified by its numeric
        // ID.
        return await PostData<PosDeductionCouponUsedResponse>("Member.DeductionCoupon.Used", new
        {
            tradeNo = tradeNo,
            deductionCouponId = deductionCouponId,
            usedCount = usedCount,
            businessDate = businessDate,
            handoverId = handoverId,
        });
    }

    /// <summary>
    /// 品项抵扣券使用通过交易单号查询
    /// </summary>
    /// <param name="voucherNo"></param>
    /// <returns></returns>
    public async Task<PosDeductionCouponUsedResponse?> DeductionCouponQuery(string voucherNo)
    {
        // The parameter is named voucherNo, while DeductionCouponUsed sends its key as tradeNo.
        // Either way, the string is posted bare.
        return await PostData<PosDeductionCouponUsedResponse?>("Member.DeductionCoupon.Query", voucherNo);
    }

    /// <summary>
    /// 品项抵扣券使用撤销
    /// </summary>
    /// <returns></returns>
    public async Task<PosRevokeDeductionCouponUsedResponse> RevokeDeductionCouponUsed(string refundTradeNo, string voucherNo, string reason, DateTime businessDate, long handoverId)
    {
        // Forwards the reason text as is. refundTradeNo and voucherNo are separate fields, as in
        // the other revoke calls.
        return await PostData<PosRevokeDeductionCouponUsedResponse>("Member.RevokeDeductionCoupon", new
        {
            refundTradeNo = refundTradeNo,
            voucherNo = voucherNo,
            reason = reason,
            businessDate = businessDate,
            handoverId = handoverId
        });
    }

    /// <summary>
    /// 品项抵扣券撤销通过交易单号查询
    /// </summary>
    /// <param name="voucherNo"></param>
    /// <returns></returns>
    public async Task<PosRevokeDeductionCouponUsedResponse?> QueryRevokeDeductionCoupon(string voucherNo)
    {
        // Posts the bare string under the name voucherNo, while RevokeDeductionCouponUsed sends
        // both refundTradeNo and voucherNo. Which of the two the operation matches on is not
        // decided in this method.
        return await PostData<PosRevokeDeductionCouponUsedResponse?>("Member.RevokeDeductionCoupon.Query", voucherNo);
    }

    #endregion
}
