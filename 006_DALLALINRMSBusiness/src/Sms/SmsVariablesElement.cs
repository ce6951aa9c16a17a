/*
 * Declares a fixed catalogue of variable descriptors. Each one is a nested class that builds a
 * single static SmsVariablesInfo record pairing a Chinese display label (VariablesName) with an
 * English flag (VariablesFlagEn), and every record sets StatusCode to 1. Every nested class
 * derives from SmsBase<SmsVariablesInfo> and exposes its record in two ways. Callers that don't
 * need an instance use the public static Default property. Code running through the base type
 * reaches the same record through the GetDefault override. Nothing here is computed at run time,
 * so adding a variable means copying a whole block and changing the class name and its two
 * strings.
 */
using DALLALIN.RMS.DTO.SMS;

namespace DALLALIN.RMS.Business.Sms
{
    /// <summary>
    /// The outer class has no access modifier, so it is internal. Its public nested classes are
    /// therefore reachable only from inside this assembly, by names such as
    /// SmsVariablesElement.VEShopName. The outer class itself declares no members and only groups
    /// the descriptors.
    /// </summary>
    class SmsVariablesElement
    {
        /// <summary>
        /// Holds the entry labelled 店铺名称, "shop name", with flag ShopName. Its shape is the
        /// template for every block below: a private static record, a read-only static Default that
        /// returns it, and a GetDefault override that returns Default. For example,
        /// SmsVariablesElement.VEShopName.Default.VariablesFlagEn yields "ShopName".
        /// </summary>
        public class VEShopName : SmsBase<SmsVariablesInfo>
        {
            /// <summary>
            /// A static field initializer runs once for this nested type, before the field is first
            /// used, so every later read sees this same record. Only three properties are assigned
            /// here. Any other property of SmsVariablesInfo keeps whatever value its own
            /// construction gives it.
            /// </summary>
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "店铺名称",
                VariablesFlagEn = "ShopName",
                StatusCode = 1,
            };
            /// <summary>
            /// The property has only a getter and no setter, so callers can read the record but
            /// cannot swap _default for another one. Each read simply returns the stored field,
            /// with no lazy creation and no checks.
            /// </summary>
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            /// <summary>
            /// The override returns Default rather than _default directly. This keeps the instance
            /// path through the base class and the static path bound to the same record, so a
            /// change to the field initializer shows up on both.
            /// </summary>
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 操作日期, "operation date", with flag OperationDate. It is kept apart from
        /// VEOperationTime, so the date and the time of one operation are two separate entries,
        /// each with its own static record.
        /// </summary>
        public class VEOperationDate : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "操作日期",
                VariablesFlagEn = "OperationDate",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 操作时间, "operation time", with flag OperationTime. The block matches
        /// VEOperationDate except for its two strings, so any change to the shared shape has to be
        /// copied into each block by hand.
        /// </summary>
        public class VEOperationTime : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "操作时间",
                VariablesFlagEn = "OperationTime",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 操作员, "operator". The flag string is Operatior, spelled exactly like the class
        /// name after its VE prefix. That string, not the class name, is what the record carries.
        /// </summary>
        public class VEOperatior : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "操作员",
                VariablesFlagEn = "Operatior",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 会员类型, "member type", with flag MemberType. Like every entry in this file it
        /// sets StatusCode to 1, so no two entries differ on that property.
        /// </summary>
        public class VEMemberType : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "会员类型",
                VariablesFlagEn = "MemberType",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 卡面卡号, the number printed on the face of the card, with flag MemberCardNum. The
        /// label is narrower than the flag: it names the printed face number in particular.
        /// </summary>
        public class VEMemberCardNum : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "卡面卡号",
                VariablesFlagEn = "MemberCardNum",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 姓名, "full name", with flag Name. Across this file the flag always equals the
        /// class name minus its VE prefix. Keep the two in step when renaming, or searches by one
        /// will miss the other.
        /// </summary>
        public class VEName : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "姓名",
                VariablesFlagEn = "Name",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 性别, "gender", with flag Gender. The record holds only the label and the flag;
        /// the gender value itself is not stored here.
        /// </summary>
        public class VEGender : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "性别",
                VariablesFlagEn = "Gender",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 手机号码, "mobile phone number", with flag PhoneNum. The label names a mobile
        /// number specifically, while the flag just says phone number.
        /// </summary>
        public class VEPhoneNum : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "手机号码",
                VariablesFlagEn = "PhoneNum",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 生日, "birthday", with flag Birthday. No date format is recorded in the entry; it
        /// carries only the label, the flag and StatusCode.
        /// </summary>
        public class VEBirthday : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "生日",
                VariablesFlagEn = "Birthday",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 有效日期, "valid-until date". The flag is spelled EfectiveDate, exactly like the
        /// class name, and that string is what the record carries.
        /// </summary>
        public class VEEfectiveDate : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "有效日期",
                VariablesFlagEn = "EfectiveDate",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 发卡日期, "card issue date", with flag SendCardDate. It is a different entry from
        /// VEEfectiveDate even though both are card-related dates.
        /// </summary>
        public class VESendCardDate : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "发卡日期",
                VariablesFlagEn = "SendCardDate",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 状态, "status", with flag Status. This flag is just the entry's name string. It
        /// is separate from the record's StatusCode property, which is 1 here as everywhere else.
        /// </summary>
        public class VEStatus : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "状态",
                VariablesFlagEn = "Status",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 卡余额, "card balance", with flag CardBalance. It is distinct from the
        /// account-balance totals further down, such as VETotalBalanceMoney.
        /// </summary>
        public class VECardBalance : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "卡余额",
                VariablesFlagEn = "CardBalance",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 充值金额, "top-up amount", with flag RechargeMoney. It names a single top-up,
        /// whereas VETotalRechargeMoney names the running total.
        /// </summary>
        public class VERechargeMoney : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "充值金额",
                VariablesFlagEn = "RechargeMoney",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 赠送金额, "bonus amount given", with flag PresentMoney. It is a separate entry from
        /// the top-up amount, so the two can be referred to independently.
        /// </summary>
        public class VEPresentMoney : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "赠送金额",
                VariablesFlagEn = "PresentMoney",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 付款方式, "payment method", with flag PayPattern. Despite the Money-free flag, it
        /// is listed among the top-up entries around it.
        /// </summary>
        public class VEPayPattern : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "付款方式",
                VariablesFlagEn = "PayPattern",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 累计充值金额, "cumulative top-up amount", with flag TotalRechargeMoney. It pairs with
        /// VERechargeMoney as the total against a single amount.
        /// </summary>
        public class VETotalRechargeMoney : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "累计充值金额",
                VariablesFlagEn = "TotalRechargeMoney",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 业务员, "salesperson", with flag SalesMan. The capital M in the flag matches the
        /// class name, and the flag is case-sensitive text wherever it is compared as a string.
        /// </summary>
        public class VESalesMan : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "业务员",
                VariablesFlagEn = "SalesMan",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 发票金额, "invoice amount", with flag InvoiceMoney. The record carries no currency
        /// or precision; those are not part of this descriptor.
        /// </summary>
        public class VEInvoiceMoney : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "发票金额",
                VariablesFlagEn = "InvoiceMoney",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// The label is 订单金额, "order amount", while the flag reads ConsumptionMoney. The two
        /// strings name the entry differently, so when tracing where it is used, search by both the
        /// label and the flag.
        /// </summary>
        public class VEConsumptionMoney : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "订单金额",
                VariablesFlagEn = "ConsumptionMoney",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 扣款金额, "deducted amount", with flag DeductMoney. It is distinct from
        /// VEConsumptionMoney, so an order amount and the sum actually deducted stay separate
        /// entries.
        /// </summary>
        public class VEDeductMoney : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "扣款金额",
                VariablesFlagEn = "DeductMoney",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 累计订单金额, "cumulative order amount", with flag TotalConsumptionMoney. Like
        /// VEConsumptionMoney, the label says order while the flag says consumption.
        /// </summary>
        public class VETotalConsumptionMoney : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "累计订单金额",
                VariablesFlagEn = "TotalConsumptionMoney",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 本次积分, "points this time", with flag CurrentScore. Score in these flags
        /// corresponds to 积分, "points", in every label that contains it.
        /// </summary>
        public class VECurrentScore : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "本次积分",
                VariablesFlagEn = "CurrentScore",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 累计积分, "cumulative points", with flag TotalScore. It is the running total that
        /// goes with the per-event VECurrentScore.
        /// </summary>
        public class VETotalScore : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "累计积分",
                VariablesFlagEn = "TotalScore",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 已用积分, "points used", with flag UsedScore. It is kept apart from VEUsableScore
        /// so both the used and the remaining figures can be named.
        /// </summary>
        public class VEUsedScore : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "已用积分",
                VariablesFlagEn = "UsedScore",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 可用积分, "points available", with flag UsableScore. It is the counterpart of
        /// VEUsedScore; the two differ only in their strings.
        /// </summary>
        public class VEUsableScore : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "可用积分",
                VariablesFlagEn = "UsableScore",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 转储积分, "transferred points", with flag DumpScore. It pairs with VEDumpMoney,
        /// which covers the money side of a transfer.
        /// </summary>
        public class VEDumpScore : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "转储积分",
                VariablesFlagEn = "DumpScore",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 转储金额, "transferred amount", with flag DumpMoney. The blank line after this
        /// block only separates text and has no effect on the catalogue.
        /// </summary>
        public class VEDumpMoney : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "转储金额",
                VariablesFlagEn = "DumpMoney",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }

        /// <summary>
        /// Labelled 备注, "remark", with flag Remark. It is a free-text entry among mostly numeric
        /// ones, but the descriptor records no type, so nothing here distinguishes text from
        /// numbers.
        /// </summary>
        public class VERemark : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "备注",
                VariablesFlagEn = "Remark",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }

        /// <summary>
        /// Labelled 兑换项目, "redemption item", with flag ExchangeItem. It begins the group of
        /// redemption entries that continues with VEExchangeNeededScore and VEExchangeNum.
        /// </summary>
        public class VEExchangeItem : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "兑换项目",
                VariablesFlagEn = "ExchangeItem",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }

        /// <summary>
        /// Labelled 兑换所需积分, "points needed for redemption", with flag ExchangeNeededScore. It
        /// differs from VESpendScore, which names the points actually consumed.
        /// </summary>
        public class VEExchangeNeededScore : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "兑换所需积分",
                VariablesFlagEn = "ExchangeNeededScore",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }

        /// <summary>
        /// Labelled 兑换数量, "redemption quantity", with flag ExchangeNum. Num in these flags means a
        /// count here but a reference number in VEReservationBillNum, so read the label to tell
        /// which.
        /// </summary>
        public class VEExchangeNum : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "兑换数量",
                VariablesFlagEn = "ExchangeNum",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }


        /// <summary>
        /// Labelled 消耗积分, "points consumed", with flag SpendScore. It follows two blank lines that,
        /// like all spacing here, have no effect.
        /// </summary>
        public class VESpendScore : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "消耗积分",
                VariablesFlagEn = "SpendScore",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }

        /// <summary>
        /// Labelled 积分加减, "points added or subtracted", with flag ScoreVariation. The label covers
        /// both directions, so one entry names either a gain or a loss.
        /// </summary>
        public class VEScoreVariation : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "积分加减",
                VariablesFlagEn = "ScoreVariation",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }

        /// <summary>
        /// Labelled 调整后积分, "points after adjustment", with flag AdjustedScore. It is the result
        /// figure that goes with the change named by VEScoreVariation.
        /// </summary>
        public class VEAdjustedScore : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "调整后积分",
                VariablesFlagEn = "AdjustedScore",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }

        /// <summary>
        /// Labelled 预订单号, "reservation number", with flag ReservationBillNum. It starts the
        /// reservation entries that run through VEDownPayment.
        /// </summary>
        public class VEReservationBillNum : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "预订单号",
                VariablesFlagEn = "ReservationBillNum",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }

        /// <summary>
        /// Labelled 预抵日期, "expected arrival date", with flag ArriveDate. As with the operation
        /// entries, the date and the time of arrival are two separate entries.
        /// </summary>
        public class VEArriveDate : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "预抵日期",
                VariablesFlagEn = "ArriveDate",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }

        /// <summary>
        /// Labelled 预抵时间, "expected arrival time", with flag ArriveTime. It is the time half of the
        /// pair begun by VEArriveDate.
        /// </summary>
        public class VEArriveTime : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "预抵时间",
                VariablesFlagEn = "ArriveTime",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 过期日期, "expiry date", with flag ExpireDate. It is distinct from VEEfectiveDate,
        /// whose label is 有效日期.
        /// </summary>
        public class VEExpireDate : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "过期日期",
                VariablesFlagEn = "ExpireDate",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 过期时间, "expiry time", with flag ExpireTime. It completes the date/time pair with
        /// VEExpireDate.
        /// </summary>
        public class VEExpireTime : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "过期时间",
                VariablesFlagEn = "ExpireTime",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 预留时长, "how long it is held". The flag is TimeOut, which does not read as a
        /// duration. Do not confuse it with VETimeOutMoney, whose label 超时金额 means an overtime
        /// charge.
        /// </summary>
        public class VETimeOut : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "预留时长",
                VariablesFlagEn = "TimeOut",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 市别, the trading period of the day such as a meal service, with flag
        /// BusinessTimespan. The label is a single trade term and the flag spells it out.
        /// </summary>
        public class VEBusinessTimespan : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "市别",
                VariablesFlagEn = "BusinessTimespan",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 人数, "number of people", with flag PeopleNum. It is used alongside VETableNum
        /// for the size of a booking.
        /// </summary>
        public class VEPeopleNum : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "人数",
                VariablesFlagEn = "PeopleNum",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 台数, "number of tables", with flag TableNum. It is a count, unlike
        /// VEReserationTable, which names the tables themselves.
        /// </summary>
        public class VETableNum : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "台数",
                VariablesFlagEn = "TableNum",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 预订台位, "reserved table". The flag is spelled ReserationTable, matching the class
        /// name, and that exact string is what the record holds.
        /// </summary>
        public class VEReserationTable : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "预订台位",
                VariablesFlagEn = "ReserationTable",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 订金, "deposit", with flag DownPayment. It is the last of the reservation-related
        /// entries.
        /// </summary>
        public class VEDownPayment : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "订金",
                VariablesFlagEn = "DownPayment",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// The label is 客户名称, "customer name", while the flag CreditCustomer ties it to the
        /// credit-account entries that follow. The label alone does not say the customer is a
        /// credit customer.
        /// </summary>
        public class VECreditCustomer : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "客户名称",
                VariablesFlagEn = "CreditCustomer",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 顾客留言, "customer message", with flag CustomerMessage. It uses 顾客 for customer,
        /// where VECreditCustomer's label uses 客户; the two are separate entries.
        /// </summary>
        public class VECustomerMessage : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "顾客留言",
                VariablesFlagEn = "CustomerMessage",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 挂账限额, "charge-to-account limit", with flag CreditLimitMoney. It heads the
        /// credit-account amounts that follow.
        /// </summary>
        public class VECreditLimitMoney : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "挂账限额",
                VariablesFlagEn = "CreditLimitMoney",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }

        /// <summary>
        /// Labelled 当前挂账金额, "amount currently on account", with flag CurrentCreditMoney. It is the
        /// current balance, as opposed to the cumulative VETotalCreditMoney.
        /// </summary>
        public class VECurrentCreditMoney : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "当前挂账金额",
                VariablesFlagEn = "CurrentCreditMoney",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }

        /// <summary>
        /// Labelled 累计还款金额, "cumulative amount repaid", with flag TotalRepaymentMoney. Like every
        /// block here, its record is built once per type and shared by all readers.
        /// </summary>
        public class VETotalRepaymentMoney : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "累计还款金额",
                VariablesFlagEn = "TotalRepaymentMoney",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }

        /// <summary>
        /// Labelled 累计挂账总额, "cumulative total charged to account", with flag TotalCreditMoney. It
        /// pairs with VETotalRepaymentMoney, one total for charges and one for repayments.
        /// </summary>
        public class VETotalCreditMoney : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "累计挂账总额",
                VariablesFlagEn = "TotalCreditMoney",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 结余总额, "total remaining balance", with flag TotalBalanceMoney. It is distinct
        /// from VECardBalance, whose label 卡余额 means card balance.
        /// </summary>
        public class VETotalBalanceMoney : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "结余总额",
                VariablesFlagEn = "TotalBalanceMoney",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 本次应付总额, "total payable this time", with flag CurrentNeedPayMoney. It starts a
        /// set of three per-event totals: payable, paid and remaining.
        /// </summary>
        public class VECurrentNeedPayMoney : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "本次应付总额",
                VariablesFlagEn = "CurrentNeedPayMoney",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 本次付款总额, "total paid this time", with flag CurrentPayMoney. It is the second of
        /// the three per-event totals begun by VECurrentNeedPayMoney.
        /// </summary>
        public class VECurrentPayMoney : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "本次付款总额",
                VariablesFlagEn = "CurrentPayMoney",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 本次结余总额, "balance remaining this time", with flag CurrentBalanceMoney. It is the
        /// last of the three per-event totals.
        /// </summary>
        public class VECurrentBalanceMoney : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "本次结余总额",
                VariablesFlagEn = "CurrentBalanceMoney",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 营业日期, "business date", with flag BusinessDate. It is a separate entry from
        /// VEOperationDate, so a trading day and the moment an operation happens can differ.
        /// </summary>
        public class VEBusinessDate : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "营业日期",
                VariablesFlagEn = "BusinessDate",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// The label is 商品金额, "goods amount", while the flag reads DishMoney. Search by both
        /// strings when tracing this entry.
        /// </summary>
        public class VEDishMoney : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "商品金额",
                VariablesFlagEn = "DishMoney",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 服务费, "service fee", with flag ServiceFee. It pairs with VEFreeServiceFee, which
        /// names the amount of fee waived.
        /// </summary>
        public class VEServiceFee : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "服务费",
                VariablesFlagEn = "ServiceFee",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }

        /// <summary>
        /// Labelled 补最低消费, "top-up to the minimum charge", with flag FillMinMoney. It pairs with
        /// VEFreeFillMinMoney for the waived part.
        /// </summary>
        public class VEFillMinMoney : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "补最低消费",
                VariablesFlagEn = "FillMinMoney",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 计时收费, "time-based charge", with flag TimerMoney. It is kept apart from
        /// VETimeOutMoney, the overtime charge.
        /// </summary>
        public class VETimerMoney : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "计时收费",
                VariablesFlagEn = "TimerMoney",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 超时金额, "overtime charge", with flag TimeOutMoney. Despite the shared TimeOut
        /// prefix, it is unrelated to VETimeOut, which names a holding duration.
        /// </summary>
        public class VETimeOutMoney : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "超时金额",
                VariablesFlagEn = "TimeOutMoney",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 免服务费, "waived service fee", with flag FreeServiceFee. Free in these flags
        /// matches 免, "waived", in the labels.
        /// </summary>
        public class VEFreeServiceFee : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "免服务费",
                VariablesFlagEn = "FreeServiceFee",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 免补最低消费, "waived minimum-charge top-up", with flag FreeFillMinMoney. It is the
        /// waived counterpart of VEFillMinMoney.
        /// </summary>
        public class VEFreeFillMinMoney : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "免补最低消费",
                VariablesFlagEn = "FreeFillMinMoney",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 减免金额, "amount reduced", with flag CutMoney. It is distinct from both
        /// VEDiscountMoney and VEPreferentialAmount, whose labels use other words for a reduction.
        /// </summary>
        public class VECutMoney : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "减免金额",
                VariablesFlagEn = "CutMoney",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 舍入金额, "rounding amount", with flag RoundOffMoney. The descriptor does not fix a
        /// rounding rule; it only names the figure.
        /// </summary>
        public class VERoundOffMoney : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "舍入金额",
                VariablesFlagEn = "RoundOffMoney",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// The label is 应收金额, "amount receivable", with flag NeedPayMoney. The label takes the
        /// receiving side and the flag the paying side, but they name the same entry.
        /// </summary>
        public class VENeedPayMoney : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "应收金额",
                VariablesFlagEn = "NeedPayMoney",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 有效单数, "number of valid bills", with flag ValidateBillNum. It begins the summary
        /// figures, and the per-bill average is paired with it by label.
        /// </summary>
        public class VEValidateBillNum : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "有效单数",
                VariablesFlagEn = "ValidateBillNum",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 单均消费, "average spend per bill", with flag BillAvgMoney. The descriptor only
        /// names the figure; no division happens in this file.
        /// </summary>
        public class VEBillAvgMoney : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "单均消费",
                VariablesFlagEn = "BillAvgMoney",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 人均消费, "average spend per person", with flag PeopleAvgMoney. It is the
        /// per-person counterpart of VEBillAvgMoney.
        /// </summary>
        public class VEPeopleAvgMoney : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "人均消费",
                VariablesFlagEn = "PeopleAvgMoney",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 折扣金额, "discount amount", with flag DiscountMoney. It is a different entry from
        /// VEPreferentialAmount, although both labels translate loosely as discount.
        /// </summary>
        public class VEDiscountMoney : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "折扣金额",
                VariablesFlagEn = "DiscountMoney",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 称呼, "form of address", with flag Honorific. It is a text entry placed among
        /// amounts; order in this file carries no meaning, since each entry is looked up by its own
        /// type.
        /// </summary>
        public class VEHonorific : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "称呼",
                VariablesFlagEn = "Honorific",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// Labelled 优惠金额, "preferential amount", with flag PreferentialAmount. It is the only flag
        /// here that ends in Amount rather than Money, so searches on the Money suffix will miss
        /// it.
        /// </summary>
        public class VEPreferentialAmount : SmsBase<SmsVariablesInfo>
        {
            private static SmsVariablesInfo _default = new SmsVariablesInfo
            {
                VariablesName = "优惠金额",
                VariablesFlagEn = "PreferentialAmount",
                StatusCode = 1,
            };
            public static SmsVariablesInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsVariablesInfo GetDefault()
            {
                return Default;
            }
        }
    }
}
