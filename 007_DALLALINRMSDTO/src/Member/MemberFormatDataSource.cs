/*
 * Holds one member's values for a print format and turns a requested item into display text. Each
 * property carries a DictionaryKey attribute whose key equals the property name.
 * GetMemberFormatItemTypeValue switches on a MemberFormatItemType and formats the matching
 * property: money through ToFixedStr with 2, dates and times with fixed patterns, statuses as
 * words. The properties must be filled before the call; the method only reads them.
 */
using System;
using DALLALIN.RMS.Infrastructure;	

namespace DALLALIN.RMS.DTO.Member
{
    public class MemberFormatDataSource
    {

        #region 字段
        /// <summary>
        /// 会员类别
        /// </summary>
        [DictionaryKey("MemberType")]
        public string MemberType { get; set; }

        /// <summary>
        /// 会员编号
        /// </summary>
        [DictionaryKey("MemberNo")]
        public string MemberNo { get; set; }

        /// <summary>
        /// 会员卡号
        /// </summary>
        [DictionaryKey("MemberCardNo")]
        public string MemberCardNo { get; set; }

        /// <summary>
        /// 会员姓名
        /// </summary>
        [DictionaryKey("MemberName")]
        public string MemberName { get; set; }

        /// <summary>
        /// 会员余额
        /// </summary>
        [DictionaryKey("MemberBalance")]
        public decimal MemberBalance { get; set; }

        /// <summary>
        /// 会员积分
        /// </summary>
        [DictionaryKey("Score")]
        public int Score { get; set; }

        /// <summary>
        /// 已领取优惠金额
        /// </summary>
        [DictionaryKey("ReturnAmount")]
        public decimal ReturnAmount { get; set; }

        /// <summary>
        /// 到期日期
        /// </summary>
        [DictionaryKey("Validity")]
        public DateTime Validity { get; set; }

        /// <summary>
        /// 本次消费积分
        /// </summary>
        [DictionaryKey("CurrentConsumeScore")]
        public int CurrentConsumeScore { get; set; }

        /// <summary>
        /// 最近消费时间
        /// </summary>
        [DictionaryKey("CurrentConsumeTime")]
        public DateTime CurrentConsumeTime { get; set; }

        /// <summary>
        /// 最近单次消费
        /// </summary>
        [DictionaryKey("CurrentConsumeAmount")]
        public decimal CurrentConsumeAmount { get; set; }

        /// <summary>
        /// 最近充值时间
        /// </summary>
        [DictionaryKey("CurrentRechargeTime")]
        public DateTime CurrentRechargeTime { get; set; }

        /// <summary>
        /// 本次充值金额
        /// </summary>
        [DictionaryKey("CurrentRechargeAmount")]
        public decimal CurrentRechargeAmount { get; set; }


        /// <summary>
        /// 本次充值赠送金额
        /// </summary>
        [DictionaryKey("CurrentFreeAmount")]
        public decimal CurrentFreeAmount { get; set; }

        /// <summary>
        /// 总消费金额
        /// </summary>
        [DictionaryKey("TotalConsumeAmount")]
        public decimal TotalConsumeAmount { get; set; }

        /// <summary>
        /// 总充值金额
        /// </summary>
        [DictionaryKey("TotalRechargeAmount")]
        public decimal TotalRechargeAmount { get; set; }

        /// <summary>
        /// 总充值赠送
        /// </summary>
        [DictionaryKey("TotalFreeAmount")]
        public decimal TotalFreeAmount { get; set; }

        /// <summary>
        /// 总积分
        /// </summary>		
        [DictionaryKey("TotalScore")]
        public decimal TotalScore { get; set; }

        /// <summary>
        /// 卡状态
        /// </summary>		
        [DictionaryKey("CardStatus")]
        public CardStatusType CardStatus { get; set; }

        /// <summary>
        /// 挂失原因
        /// </summary>		
        [DictionaryKey("CardStatusReason")]
        public string CardStatusReason { get; set; }

        /// <summary>
        /// 发票状态
        /// </summary>		
        [DictionaryKey("InvoiceStatus")]
        public int InvoiceStatus { get; set; }

        /// <summary>
        /// 发票金额
        /// </summary>		
        [DictionaryKey("InvoiceAmount")]
        public decimal InvoiceAmount { get; set; }

        /// <summary>
        /// 门店
        /// </summary>
        [DictionaryKey("ShopName")]
        public string ShopName { get; set; }

        #endregion

        /// <summary>
        /// Returns the text for one format item. String properties come back as stored, so an unset
        /// one returns null, not empty; formatting errors are logged and become an empty string.
        /// </summary>
        public string GetMemberFormatItemTypeValue(MemberFormatItemType memberFormatItemType)
        {
            // The try covers every case, so a failure in ToFixedStr, GetRemark or a ToString call
            // jumps to the log and the empty return.
            try
            {
                switch (memberFormatItemType)
                {
                    case MemberFormatItemType.MemberType:
                        return this.MemberType;
                    case MemberFormatItemType.MemberNo:
                        return this.MemberNo;
                    case MemberFormatItemType.MemberCardNo:
                        return this.MemberCardNo;
                    case MemberFormatItemType.MemberName:
                        return this.MemberName;
                    // All money fields use the same ToFixedStr(2) call so amounts print alike; the
                    // integer Score and CurrentConsumeScore use plain ToString.
                    case MemberFormatItemType.MemberBalance:
                        return this.MemberBalance.ToFixedStr(2);
                    case MemberFormatItemType.Score:
                        return this.Score.ToString();
                    case MemberFormatItemType.ReturnAmount:
                        return this.ReturnAmount.ToFixedStr(2);
                    // DateTime.MinValue is an unassigned DateTime's default, so a member with no
                    // expiry set prints an empty field rather than the year-one minimum; a set
                    // value prints date only.
                    case MemberFormatItemType.Validity:
                        if (this.Validity == DateTime.MinValue)
                            return "";

                        return this.Validity.ToString("yyyy-MM-dd");
                    case MemberFormatItemType.CurrentConsumeScore:
                        return this.CurrentConsumeScore.ToString();
                    // Same MinValue check as Validity, but time fields keep hours, minutes and
                    // seconds; HH is 24-hour, so 3 PM prints 15 in the hour position.
                    case MemberFormatItemType.CurrentConsumeTime:
                        if (this.CurrentConsumeTime == DateTime.MinValue)
                            return "";

                        return this.CurrentConsumeTime.ToString("yyyy-MM-dd HH:mm:ss");
                    case MemberFormatItemType.CurrentConsumeAmount:
                        return this.CurrentConsumeAmount.ToFixedStr(2);
                    // Recharge time follows the same empty-on-MinValue rule and pattern as
                    // CurrentConsumeTime.
                    case MemberFormatItemType.CurrentRechargeTime:
                        if (this.CurrentRechargeTime == DateTime.MinValue)
                            return "";

                        return this.CurrentRechargeTime.ToString("yyyy-MM-dd HH:mm:ss");
                    case MemberFormatItemType.CurrentRechargeAmount:
                        return this.CurrentRechargeAmount.ToFixedStr(2);
                    case MemberFormatItemType.CurrentFreeAmount:
                        return this.CurrentFreeAmount.ToFixedStr(2);
                    case MemberFormatItemType.TotalConsumeAmount:
                        return this.TotalConsumeAmount.ToFixedStr(2);
                    case MemberFormatItemType.TotalRechargeAmount:
                        return this.TotalRechargeAmount.ToFixedStr(2);
                    // TotalScore is a decimal printed with plain ToString, so it keeps its stored
                    // scale and the current culture's separator: 120m prints 120, 120.50m prints
                    // 120.50.
                    case MemberFormatItemType.TotalScore:
                        return this.TotalScore.ToString(); 
                    // Card status text comes from EnumExtend.GetRemark on the CardStatusType
                    // value, not from the enum member name.
                    case MemberFormatItemType.CardStatus:
                        return EnumExtend.GetRemark(this.CardStatus);
                    case MemberFormatItemType.CardStatusReason:
                        return this.CardStatusReason;
                    // Only the value 1 counts as issued; 0, 2 or any other number prints 未开.
                    case MemberFormatItemType.InvoiceStatus:
                        return this.InvoiceStatus == 1 ? "已开" : "未开";
                    case MemberFormatItemType.InvoiceAmount:
                        return this.InvoiceAmount.ToFixedStr(2);
                    case MemberFormatItemType.ShopName:
                        return this.ShopName;
                    // CustomText has no backing property here, so this method returns an empty
                    // string for it.
                    case MemberFormatItemType.CustomText:
                        return string.Empty;
                }
            }
            catch (Exception ex)
            {
                // The message uses the enum type's name from GetType(), not the item value; the
                // exception is handed to LogUtil.Error with it.
                LogUtil.Error(memberFormatItemType.GetType().Name + "值获取失败！！", ex);
            }

            // Reached after a caught exception or when the value matches no case, including
            // numbers outside the enum's named members.
            return string.Empty;
        }
    }
}
