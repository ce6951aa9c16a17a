/*
 * Builds the built-in SMS template contents. Each public nested class of SmsTemplateCaseElement
 * holds one static default SmsTemplateCaseInfo, and that default takes its TypeId from the
 * matching SmsTypeElement type. SmsTemplateCaseCollection finds those classes by reflection,
 * instantiates each one and gathers the Info values into a list. Its Save method hands a list to
 * SmsRepository.CreateUsefulSms. There are nine template cases, one for each TypeCategory 1 type
 * in SmsTypeElement, and every one has StatusCode 1.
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
    /// 短信模版内容集合
    /// </summary>
    public class SmsTemplateCaseCollection : SmsBaseCollection<SmsTemplateCaseInfo>
    {
        /// <summary>
        /// 获取系统定义的模板内容
        /// </summary>
        /// <returns></returns>
        protected override List<SmsTemplateCaseInfo> FindSystemDefine()
        {
            // Results go into this list, which is returned even when reflection fails part way, so
            // callers get whatever entries were built before the exception.
            List<SmsTemplateCaseInfo> list = new List<SmsTemplateCaseInfo>();
            try
            {
                // GetNestedTypes with no arguments returns only public nested types, so a template
                // case declared non-public would be skipped without notice. Reflection does not
                // promise declaration order, so nothing should depend on the order of the returned
                // list.
                Type[] types = typeof(SmsTemplateCaseElement).GetNestedTypes();
                if (types != null)
                {
                    foreach (var type in types.ToList())
                    {
                        // CreateInstance needs a public parameterless constructor, which each
                        // nested class gets implicitly. The 'as' cast yields null for any nested
                        // type not derived from SmsBase<SmsTemplateCaseInfo>, and that type is
                        // then ignored rather than causing a failure. An exception from any
                        // constructor or static initializer leaves the loop, so later types are
                        // not added.
                        SmsBase<SmsTemplateCaseInfo> obj = Activator.CreateInstance(type) as SmsBase<SmsTemplateCaseInfo>;
                        if (obj != null)
                        {
                            // Only the Info value of each instance is kept; the instance itself is
                            // dropped after this line.
                            list.Add(obj.Info);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Errors are logged at info level with the full exception text and are not
                // rethrown. Reflection or construction failures therefore never reach the caller,
                // who may receive an empty or partial list instead.
                LogUtil.Info("获取系统定义的模板内容出错：" + ex.ToString());
            }
            return list;
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="list"></param>
        protected override void Save(List<SmsTemplateCaseInfo> list)
        {
            // Persistence goes to the shared repository instance. There is no catch here, unlike
            // FindSystemDefine, so repository errors propagate to whoever calls Save.
            SmsRepository.Instance.CreateUsefulSms(list);
        }
    }

    /// <summary>
    /// 短信模板内容定义
    /// </summary>
    public class SmsTemplateCaseElement
    {
        /// <summary>
        /// FindSystemDefine never creates this outer class; it only uses the class through typeof
        /// as the container whose nested types are scanned.
        /// </summary>
        public SmsTemplateCaseElement()
        {
        }
        /// <summary>
        /// 会员充值格式
        /// </summary>
        public class STMemberRechargeTemplateCase : SmsBase<SmsTemplateCaseInfo>
        {
            /// <summary>
            /// This static field is shared by every instance. Its TypeId is read once from
            /// SmsTypeElement.STMemberRechargeTemplate.Default when the field initialises, which
            /// makes that nested type's static initializer run first. This TypeId is the only link
            /// from the template text to its type.
            /// </summary>
            private static SmsTemplateCaseInfo _default = new SmsTemplateCaseInfo
            {
                TemplateCaseContent = "您好，卡号：<%卡面卡号%>充值金额<%充值金额%>，最后金额：<%卡余额%>；<%店铺名称%>",
                TypeId = SmsTypeElement.STMemberRechargeTemplate.Default.TypeId,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsTemplateCaseInfo Default
            {
                get
                {
                    return _default;
                }
            }
            /// <summary>
            /// This returns the static object itself each time, so a change one caller makes to it
            /// is seen by every other user of this default.
            /// </summary>
            protected override SmsTemplateCaseInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// 会员消费格式
        /// </summary>
        public class STMemberConsumptionTemplateCase : SmsBase<SmsTemplateCaseInfo>
        {
            /// <summary>
            /// Tied to STMemberConsumptionTemplate through TypeId. Tokens wrapped in &lt;%...%&gt;
            /// mark the values placed into the text: here the deducted amount, the card balance and
            /// the shop name.
            /// </summary>
            private static SmsTemplateCaseInfo _default = new SmsTemplateCaseInfo
            {
                TemplateCaseContent = "您好，本次扣款金额：<%扣款金额%>，余额：<%卡余额%>；欢迎下次光临<%店铺名称%>",
                TypeId = SmsTypeElement.STMemberConsumptionTemplate.Default.TypeId,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsTemplateCaseInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsTemplateCaseInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// 会员积分格式
        /// </summary>
        public class STMemberScoreTemplateCase : SmsBase<SmsTemplateCaseInfo>
        {
            /// <summary>
            /// Tied to STMemberScoreTemplate. It extends the consumption text with tokens for the
            /// points earned this time and the points available.
            /// </summary>
            private static SmsTemplateCaseInfo _default = new SmsTemplateCaseInfo
            {
                TemplateCaseContent = "您好，本次扣款金额：<%扣款金额%>，可赚积分：<%本次积分%>，可用积分：<%可用积分%>；欢迎下次光临<%店铺名称%>",
                TypeId = SmsTypeElement.STMemberScoreTemplate.Default.TypeId,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsTemplateCaseInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsTemplateCaseInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// 预订短信格式
        /// </summary>
        public class STReservationTemplateCase : SmsBase<SmsTemplateCaseInfo>
        {
            /// <summary>
            /// Tied to STReservationTemplate. The booking time is built from two adjacent tokens
            /// with nothing between them, one for the date and one for the time.
            /// </summary>
            private static SmsTemplateCaseInfo _default = new SmsTemplateCaseInfo
            {
                TemplateCaseContent = "尊敬的<%姓名%>先生/女生，您成功的预订<%预订台位%>餐台，预订单号：<%预订单号%>，预订时间：<%操作日期%><%操作时间%>，请您准时抵达，谢谢！<%店铺名称%>",
                TypeId = SmsTypeElement.STReservationTemplate.Default.TypeId,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsTemplateCaseInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsTemplateCaseInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// 预抵短信格式
        /// </summary>
        public class STReservationArriveTemplateCase : SmsBase<SmsTemplateCaseInfo>
        {
            /// <summary>
            /// Tied to STReservationArriveTemplate. Unlike the reservation text, the arrival date
            /// and arrival time tokens are separated by a comma.
            /// </summary>
            private static SmsTemplateCaseInfo _default = new SmsTemplateCaseInfo
            {
                TemplateCaseContent = "尊敬的<%姓名%>先生/女生，您预订的<%预订台位%>餐台，预订单号：<%预订单号%>，预抵时间<%预抵日期%>，<%预抵时间%>，请您准时抵达，谢谢！<%店铺名称%>",
                TypeId = SmsTypeElement.STReservationArriveTemplate.Default.TypeId,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsTemplateCaseInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsTemplateCaseInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// 挂账消费格式
        /// </summary>
        public class STConsumptionCreditTemplateCase : SmsBase<SmsTemplateCaseInfo>
        {
            
            /// <summary>
            /// Tied to STConsumptionCreditTemplate. This is the only text that ends with a fixed
            /// contact line instead of the shop-name token.
            /// </summary>
            private static SmsTemplateCaseInfo _default = new SmsTemplateCaseInfo
            {
                TemplateCaseContent = "尊敬的<%客户名称%>先生/女士，您在本次<%营业日期%>消费挂账<%当前挂账金额%>，如有疑问请联系：000-00000000",
                TypeId = SmsTypeElement.STConsumptionCreditTemplate.Default.TypeId,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsTemplateCaseInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsTemplateCaseInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// 挂账还款格式
        /// </summary>
        public class STCreditRepaymentTemplateCase : SmsBase<SmsTemplateCaseInfo>
        {
            /// <summary>
            /// Tied to STCreditRepaymentTemplate. It uses the customer-name token rather than the
            /// member-name token used by the reservation texts.
            /// </summary>
            private static SmsTemplateCaseInfo _default = new SmsTemplateCaseInfo
            {
                TemplateCaseContent = "尊敬的<%客户名称%>先生/女士，您本次还款：<%本次付款总额%>， 本次结余：<%本次结余总额%>，<%店铺名称%>",
                TypeId = SmsTypeElement.STCreditRepaymentTemplate.Default.TypeId,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsTemplateCaseInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsTemplateCaseInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// 营业短信格式
        /// </summary>
        public class STBusinessTemplateCase : SmsBase<SmsTemplateCaseInfo>
        {
            /// <summary>
            /// Tied to STBusinessTemplate. It is the only text without a greeting, and it reports
            /// the business date, receivable, rounding and discount amounts.
            /// </summary>
            private static SmsTemplateCaseInfo _default = new SmsTemplateCaseInfo
            {
                TemplateCaseContent = "营业日期：<%营业日期%>，营业收入：<%应收金额%>，舍入金额：<%舍入金额%>，折扣金额：<%折扣金额%>；<%店铺名称%>",
                TypeId = SmsTypeElement.STBusinessTemplate.Default.TypeId,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsTemplateCaseInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsTemplateCaseInfo GetDefault()
            {
                return Default;
            }
        }
        /// <summary>
        /// 来电短信格式
        /// </summary>
        public class STCallTemplateCase : SmsBase<SmsTemplateCaseInfo>
        {
            /// <summary>
            /// Tied to STCallTemplate. The content set here is empty, so only the TypeId and
            /// StatusCode carry information for this case.
            /// </summary>
            private static SmsTemplateCaseInfo _default = new SmsTemplateCaseInfo
            {
                TemplateCaseContent = "",
                TypeId = SmsTypeElement.STCallTemplate.Default.TypeId,
                StatusCode = 1
            };
            /// <summary>
            /// 默认数据
            /// </summary>
            public static SmsTemplateCaseInfo Default
            {
                get
                {
                    return _default;
                }
            }
            protected override SmsTemplateCaseInfo GetDefault()
            {
                return Default;
            }
        }
    }
}
