/*
 * Defines the built-in SMS relation types and gathers them for saving. Each public nested class of
 * SmsTypeElement holds one static default SmsRelationTypeInfo. SmsTypeCollection finds those
 * classes by reflection, instantiates them and collects their Info values, and its Save method
 * passes a list to SmsRepository.SaveTypes. Nine definitions with TypeCategory 1 are message
 * formats; they are disabled by default (IsEnable 0), use SmsType 2 to 10 and SortIndex 1 to 9,
 * and so SmsType is always SortIndex plus one. The thirteen definitions with TypeCategory 2 are
 * enabled by default, all have SortIndex 1, and only STVariables sets SmsType.
 */
using DALLALIN.RMS.DTO.SMS;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.DTO;

namespace DALLALIN.RMS.Business.Sms
{
    /// <summary>
    /// 短信类型集合
    /// </summary>
    public class SmsTypeCollection : SmsBaseCollection<SmsRelationTypeInfo>
    {
        /// <summary>
        /// 获取系统定义的类型
        /// </summary>
        /// <returns></returns>
        protected override List<SmsRelationTypeInfo> FindSystemDefine()
        {
            // This list is returned even if the scan below throws, so the caller may get only the
            // entries created before the failure.
            List<SmsRelationTypeInfo> list = new List<SmsRelationTypeInfo>();
            try
            {
                // Only public nested types are returned, and reflection gives no fixed order. Any
                // class added here must be public to be picked up, and consumers should order
                // entries by TypeCategory and SortIndex rather than by list position.
                Type[] types = typeof(SmsTypeElement).GetNestedTypes();
                if (types != null)
                {
                    foreach (var type in types.ToList())
                    {
                        // Each nested class has an implicit public parameterless constructor,
                        // which CreateInstance requires. The cast returns null, and the entry is
                        // skipped, for any nested type that is not an
                        // SmsBase<SmsRelationTypeInfo>. Creating an instance also runs that
                        // class's static initializer, which builds its Default the first time.
                        SmsBase<SmsRelationTypeInfo> obj = Activator.CreateInstance(type) as SmsBase<SmsRelationTypeInfo>;
                        if (obj != null)
                        {
                            // Only the Info of each created object is collected; the object is
                            // dropped after this line.
                            list.Add(obj.Info);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // The exception is written to the log and swallowed. Because the try wraps the
                // whole loop, one failing type stops the scan, and the types after it are missing
                // from the result without any error reaching the caller.
                LogUtil.Info("获取系统定义的类型出错：" + ex.ToString());
            }
            return list;
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="list"></param>
        protected override void Save(List<SmsRelationTypeInfo> list)
        {
            // The list goes straight to the shared repository with no catch, so any failure while
            // saving propagates to the caller of Save.
            SmsRepository.Instance.SaveTypes(list);
        }
    }

    /// <summary>
    /// 短信内容
    /// </summary>
    public class SmsTypeElement
    {
        /// <summary>
        /// FindSystemDefine uses this outer class only through typeof to scan its nested types; no
        /// instance of it is needed.
        /// </summary>
        public SmsTypeElement()
        {
        }

        /// <summary>
        /// 会员充值格式
        /// </summary>
        public class STMemberRechargeTemplate : SmsBase<SmsRelationTypeInfo>
        {
            /// <summary>
            /// SmsType 2 with SortIndex 1 starts the category-1 sequence, and like every category-1
            /// format it starts disabled. STMemberRechargeTemplateCase reads this object's TypeId
            /// during its own static initialisation. TypeId is not set in this initializer, so the
            /// template case gets whatever value TypeId holds at that moment.
            /// </summary>
            private static SmsRelationTypeInfo _default = new SmsRelationTypeInfo
            {
                TypeName = "会员充值格式",
                SmsType = 2,
                TypeCategory = 1,
                IsEnable = 0,
                SortIndex = 1,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsRelationTypeInfo Default
            {
                get
                {
                    return _default;
                }
            }
            /// <summary>
            /// This returns the static instance itself, not a new object, so this class and the
            /// template case that reads Default.TypeId share one SmsRelationTypeInfo.
            /// </summary>
            protected override SmsRelationTypeInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// 会员消费格式
        /// </summary>
        public class STMemberConsumptionTemplate : SmsBase<SmsRelationTypeInfo>
        {
            /// <summary>
            /// SmsType 3 with SortIndex 2 (3 = 2 + 1). STMemberConsumptionTemplateCase takes its
            /// TypeId from this object.
            /// </summary>
            private static SmsRelationTypeInfo _default = new SmsRelationTypeInfo
            {
                TypeName = "会员消费格式",
                SmsType = 3,
                TypeCategory = 1,
                IsEnable = 0,
                SortIndex = 2,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsRelationTypeInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsRelationTypeInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// 会员积分格式
        /// </summary>
        public class STMemberScoreTemplate : SmsBase<SmsRelationTypeInfo>
        {
            /// <summary>
            /// SmsType 4 with SortIndex 3. STMemberScoreTemplateCase takes its TypeId from this
            /// object.
            /// </summary>
            private static SmsRelationTypeInfo _default = new SmsRelationTypeInfo
            {
                TypeName = "会员积分格式",
                SmsType = 4,
                TypeCategory = 1,
                IsEnable = 0,
                SortIndex = 3,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsRelationTypeInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsRelationTypeInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// 预订短信格式
        /// </summary>
        public class STReservationTemplate : SmsBase<SmsRelationTypeInfo>
        {
            /// <summary>
            /// SmsType 5 with SortIndex 4. STReservationTemplateCase takes its TypeId from this
            /// object. It is separate from STReservation, the enabled category-2 entry with a
            /// similar name.
            /// </summary>
            private static SmsRelationTypeInfo _default = new SmsRelationTypeInfo
            {
                TypeName = "预订短信格式",
                SmsType = 5,
                TypeCategory = 1,
                IsEnable = 0,
                SortIndex = 4,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsRelationTypeInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsRelationTypeInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// 预抵短信格式
        /// </summary>
        public class STReservationArriveTemplate : SmsBase<SmsRelationTypeInfo>
        {
            /// <summary>
            /// SmsType 6 with SortIndex 5. STReservationArriveTemplateCase takes its TypeId from
            /// this object.
            /// </summary>
            private static SmsRelationTypeInfo _default = new SmsRelationTypeInfo
            {
                TypeName = "预抵短信格式",
                SmsType = 6,
                TypeCategory = 1,
                IsEnable = 0,
                SortIndex = 5,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsRelationTypeInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsRelationTypeInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// 挂账消费格式
        /// </summary>
        public class STConsumptionCreditTemplate : SmsBase<SmsRelationTypeInfo>
        {
            /// <summary>
            /// SmsType 7 with SortIndex 6. STConsumptionCreditTemplateCase takes its TypeId from
            /// this object.
            /// </summary>
            private static SmsRelationTypeInfo _default = new SmsRelationTypeInfo
            {
                TypeName = "挂账消费格式",
                SmsType = 7,
                TypeCategory = 1,
                IsEnable = 0,
                SortIndex = 6,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsRelationTypeInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsRelationTypeInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// 挂账还款格式
        /// </summary>
        public class STCreditRepaymentTemplate : SmsBase<SmsRelationTypeInfo>
        {
            /// <summary>
            /// SmsType 8 with SortIndex 7. STCreditRepaymentTemplateCase takes its TypeId from this
            /// object. STCreditRepayment is the category-2 entry with a related name.
            /// </summary>
            private static SmsRelationTypeInfo _default = new SmsRelationTypeInfo
            {
                TypeName = "挂账还款格式",
                SmsType = 8,
                TypeCategory = 1,
                IsEnable = 0,
                SortIndex = 7,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsRelationTypeInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsRelationTypeInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// 营业短信格式
        /// </summary>
        public class STBusinessTemplate : SmsBase<SmsRelationTypeInfo>
        {
            /// <summary>
            /// SmsType 9 with SortIndex 8. STBusinessTemplateCase takes its TypeId from this
            /// object.
            /// </summary>
            private static SmsRelationTypeInfo _default = new SmsRelationTypeInfo
            {
                TypeName = "营业短信格式",
                SmsType = 9,
                TypeCategory = 1,
                IsEnable = 0,
                SortIndex = 8,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsRelationTypeInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsRelationTypeInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// 来电短信格式
        /// </summary>
        public class STCallTemplate : SmsBase<SmsRelationTypeInfo>
        {
            /// <summary>
            /// SmsType 10 with SortIndex 9 closes the category-1 sequence, so the nine formats
            /// cover SmsType 2 through 10 with no gaps. STCallTemplateCase takes its TypeId from
            /// this object.
            /// </summary>
            private static SmsRelationTypeInfo _default = new SmsRelationTypeInfo
            {
                TypeName = "来电短信格式",
                SmsType = 10,
                TypeCategory = 1,
                IsEnable = 0,
                SortIndex = 9,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsRelationTypeInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsRelationTypeInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// 通用
        /// </summary>
        public class STCommon : SmsBase<SmsRelationTypeInfo>
        {
            /// <summary>
            /// This is the first TypeCategory 2 entry: enabled by default, with SmsType left
            /// unassigned so it keeps the default value of that property. Like every category-2
            /// entry it has SortIndex 1, so sorting by SortIndex alone gives these entries no order
            /// among themselves.
            /// </summary>
            private static SmsRelationTypeInfo _default = new SmsRelationTypeInfo
            {
                TypeName = "通用",
                TypeCategory = 2,
                IsEnable = 1,
                SortIndex = 1,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsRelationTypeInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsRelationTypeInfo GetDefault()
            {
                return Default;
            }
        }

        /// <summary>
        /// 基本信息
        /// </summary>
        public class STMemberBase : SmsBase<SmsRelationTypeInfo>
        {
            /// <summary>
            /// The TypeName is the same as STCreditBase's. Since both are also category 2, enabled
            /// and at SortIndex 1, their default data does not differ in any field set here; only
            /// the nested class distinguishes them.
            /// </summary>
            private static SmsRelationTypeInfo _default = new SmsRelationTypeInfo
            {
                TypeName = "基本信息",
                TypeCategory = 2,
                IsEnable = 1,
                SortIndex = 1,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsRelationTypeInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsRelationTypeInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// 充值扣款
        /// </summary>
        public class STRechargeDeduct : SmsBase<SmsRelationTypeInfo>
        {
            /// <summary>
            /// Only TypeName is stored in the info object, so the stored name is the longer
            /// TypeName text rather than the class summary.
            /// </summary>
            private static SmsRelationTypeInfo _default = new SmsRelationTypeInfo
            {
                TypeName = "充值扣款信息",
                TypeCategory = 2,
                IsEnable = 1,
                SortIndex = 1,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsRelationTypeInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsRelationTypeInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// 消费
        /// </summary>
        public class STConsumption : SmsBase<SmsRelationTypeInfo>
        {
            /// <summary>
            /// This entry differs from the other category-2 entries only in TypeName. No SmsType is
            /// set, so it cannot be told apart from them by that field.
            /// </summary>
            private static SmsRelationTypeInfo _default = new SmsRelationTypeInfo
            {
                TypeName = "消费信息",
                TypeCategory = 2,
                IsEnable = 1,
                SortIndex = 1,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsRelationTypeInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsRelationTypeInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// 积分
        /// </summary>
        public class STScore : SmsBase<SmsRelationTypeInfo>
        {
            /// <summary>
            /// This is the first of four score-related entries (this one and the next three). They
            /// share every field set here except TypeName.
            /// </summary>
            private static SmsRelationTypeInfo _default = new SmsRelationTypeInfo
            {
                TypeName = "积分信息",
                TypeCategory = 2,
                IsEnable = 1,
                SortIndex = 1,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsRelationTypeInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsRelationTypeInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// 积分转储值
        /// </summary>
        public class STScoreToMoney : SmsBase<SmsRelationTypeInfo>
        {
            /// <summary>
            /// This is a score-related entry whose TypeName matches its summary exactly. As with
            /// the others in this group, no SmsType is set.
            /// </summary>
            private static SmsRelationTypeInfo _default = new SmsRelationTypeInfo
            {
                TypeName = "积分转储值",
                TypeCategory = 2,
                IsEnable = 1,
                SortIndex = 1,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsRelationTypeInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsRelationTypeInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// 积分兑换
        /// </summary>
        public class STScoreExchange : SmsBase<SmsRelationTypeInfo>
        {
            /// <summary>
            /// This is a score-related entry in the same group, again separated from the others
            /// only by TypeName.
            /// </summary>
            private static SmsRelationTypeInfo _default = new SmsRelationTypeInfo
            {
                TypeName = "积分兑换",
                TypeCategory = 2,
                IsEnable = 1,
                SortIndex = 1,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsRelationTypeInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsRelationTypeInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// 积分调整
        /// </summary>
        public class STScoreAdjust : SmsBase<SmsRelationTypeInfo>
        {
            /// <summary>
            /// This is the last of the four score-related entries, with the same enabled, SortIndex
            /// 1 settings as the rest.
            /// </summary>
            private static SmsRelationTypeInfo _default = new SmsRelationTypeInfo
            {
                TypeName = "积分调整",
                TypeCategory = 2,
                IsEnable = 1,
                SortIndex = 1,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsRelationTypeInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsRelationTypeInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// 预订
        /// </summary>
        public class STReservation : SmsBase<SmsRelationTypeInfo>
        {
            /// <summary>
            /// This is the category-2 reservation entry. It is enabled and has no SmsType, whereas
            /// STReservationTemplate is in category 1 with SmsType 5 and starts disabled.
            /// </summary>
            private static SmsRelationTypeInfo _default = new SmsRelationTypeInfo
            {
                TypeName = "预订",
                TypeCategory = 2,
                IsEnable = 1,
                SortIndex = 1,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsRelationTypeInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsRelationTypeInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// 挂账基本
        /// </summary>
        public class STCreditBase : SmsBase<SmsRelationTypeInfo>
        {
            /// <summary>
            /// The TypeName is the same as STMemberBase's. A lookup by name would match both
            /// entries, so code that needs this exact definition should reach it through this
            /// class's Default.
            /// </summary>
            private static SmsRelationTypeInfo _default = new SmsRelationTypeInfo
            {
                TypeName = "基本信息",
                TypeCategory =2,
                IsEnable = 1,
                SortIndex = 1,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsRelationTypeInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsRelationTypeInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// 挂账还款
        /// </summary>
        public class STCreditRepayment : SmsBase<SmsRelationTypeInfo>
        {
            /// <summary>
            /// This is the enabled category-2 entry for credit and repayment. It sits alongside the
            /// disabled category-1 formats STConsumptionCreditTemplate and
            /// STCreditRepaymentTemplate.
            /// </summary>
            private static SmsRelationTypeInfo _default = new SmsRelationTypeInfo
            {
                TypeName = "挂账/还款",
                TypeCategory = 2,
                IsEnable = 1,
                SortIndex = 1,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsRelationTypeInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsRelationTypeInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// 每日营业额
        /// </summary>
        public class STDaySettlement : SmsBase<SmsRelationTypeInfo>
        {
            /// <summary>
            /// The summary describes daily turnover, but TypeName is '日结'. Only TypeName is placed
            /// in the info object that gets saved.
            /// </summary>
            private static SmsRelationTypeInfo _default = new SmsRelationTypeInfo
            {
                TypeName = "日结",
                TypeCategory = 2,
                IsEnable = 1,
                SortIndex = 1,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsRelationTypeInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsRelationTypeInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// 变量
        /// </summary>
        public class STVariables : SmsBase<SmsRelationTypeInfo>
        {
            /// <summary>
            /// This is the only category-2 entry that sets SmsType, and it uses 1. The category-1
            /// formats use only 2 through 10, so SmsType 1 identifies this entry alone among the
            /// definitions here.
            /// </summary>
            private static SmsRelationTypeInfo _default = new SmsRelationTypeInfo
            {
                TypeName = "变量",
                SmsType = 1,
                TypeCategory = 2,
                IsEnable = 1,
                SortIndex = 1,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsRelationTypeInfo Default
            {
                get
                {
                    return _default;
                }
            }
            /// <summary>
            /// As in every other nested type here, this hands out the shared static instance, so
            /// edits made through it are seen by all readers of Default.
            /// </summary>
            protected override SmsRelationTypeInfo GetDefault()
            {
                return Default;
            }
        }
    }
}
