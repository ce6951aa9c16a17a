/*
 * Builds the default function-key layout for the payment page and merges caller-supplied extended
 * payment methods into it. InitFunc returns four group entries: the payment-method group with its
 * "other payment methods" entry, and the payment-operation group with its "other functions" page,
 * whose leaves are keyed by PaymentFuncType values and carry shortcut keys. Extended methods
 * passed to ExtendPaymentPatternData are kept in _extendPaymentPatternData and injected into the
 * method group's free slots, with the rest going to the "other payment methods" list. Injection
 * runs again after ExtendPaymentPatternData is set, after Recover and after SettingData is set,
 * and each run prunes entries whose ids have left the data.
 */
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 付款页面功能键盘自定义
    /// </summary>
    public class PaymentPageFuncSelfSetting : BasePageFuncSelfSetting
    {
        /// <summary>
        /// Copy of the extended payment methods; per tuple, Item1 plus extendMinValue becomes the
        /// injected FuncItem's Name, Item2 its Desc and Item3 its ShortcutKey.
        /// </summary>
        private List<Tuple<int, string, string>> _extendPaymentPatternData;

        /// <summary>
        /// 付款功能类别
        /// </summary>
        public enum PaymentFuncType
        {
            /// <summary>
            /// 显示付款方式界面
            /// </summary>
            [EnumDescription("付款方式")]
            PaymentPattern = 0,
            /// <summary>
            /// 其它支付
            /// </summary>
            [EnumDescription("其他付款方式")]
            OtherPaymentPattern = 1,
            /// <summary>
            /// 显示付款操作界面
            /// </summary>
            [EnumDescription("付款操作")]
            PaymentOperation = 2,
            /// <summary>
            /// 会员消费
            /// </summary>
            [EnumDescription("会员消费")]
            MemberConsumption = 3,
            /// <summary>
            /// 整单折扣
            /// </summary>
            [EnumDescription("整单折扣")]
            WholeBillDiscount = 4,
            /// <summary>
            /// 折扣方案
            /// </summary>
            [EnumDescription("折扣方案")]
            DiscountScheme = 5,
            /// <summary>
            /// 商品折扣
            /// </summary>
            [EnumDescription("商品折扣")]
            DishDiscount = 6,
            /// <summary>
            /// 预结预览
            /// </summary>
            [EnumDescription("预结预览")]
            PreSettlePreview = 7,
            /// <summary>
            /// 加菜
            /// </summary>
            [EnumDescription("加菜")]
            AddOrderDish = 8,
            /// <summary>
            /// 免服务费
            /// </summary>
            [EnumDescription("免服务费")]
            FreeServiceFee = 9,
            /// <summary>
            /// 其他功能
            /// </summary>
            [EnumDescription("其他功能")]
            OtherFuncs = 10,
            /// <summary>
            /// 免最低消费补差
            /// </summary>
            [EnumDescription("免最低消费补差")]
            FreeFillMinFee = 11,
            /// <summary>
            /// 减免金额
            /// </summary>
            [EnumDescription("减免金额")]
            CutMoney = 12,
            /// <summary>
            /// 新增挂账客户
            /// </summary>
            [EnumDescription("新增挂账客户")]
            AddCreditCustomer = 13,
            /// <summary>
            /// 发放票券
            /// </summary>
            [EnumDescription("发放票券")]
            IssueTicket = 14,
            /// <summary>
            /// 停电预结
            /// </summary>
            [EnumDescription("停电预结")]
            PowerCutPreSettle = 15,
            /// <summary>
            /// 开发票
            /// </summary>
            [EnumDescription("开发票")]
            Invoice = 16,
            /// <summary>
            /// 预打印
            /// </summary>
            [EnumDescription("预打印")]
            PrePrint = 17,
            /// <summary>
            /// 预付款
            /// </summary>
            [EnumDescription("预付款")]
            PrePayment = 18,
            /// <summary>
            /// 会员修改密码
            /// </summary>
            [EnumDescription("会员修改密码")]
            MemberChangePassword = 19,
            /// <summary>
            /// 卡状态操作
            /// </summary>
            [EnumDescription("卡状态操作")]
            MemberCardStatusOperation = 20,
            /// <summary>
            /// 会员发卡
            /// </summary>
            [EnumDescription("会员发卡")]
            MemberSendCard = 21,
            /// <summary>
            /// 积分管理
            /// </summary>
            [EnumDescription("积分管理")]
            ScoreManagement = 22,
            /// <summary>
            /// 比例折
            /// </summary>
            [EnumDescription("比例折")]
            RateDiscount = 23,
            /// <summary>
            /// 预结
            /// </summary>
            [EnumDescription("预结")]
            PreSettle = 24,
            /// <summary>
            /// 挂账还款
            /// </summary>
            [EnumDescription("挂账还款")]
            CreditRepayment = 25,

            /// <summary>
            /// 退货
            /// </summary>
            [EnumDescription("退货")]
            ReturnDish = 26,

            /// <summary>
            /// 赠送/取消
            /// </summary>
            [EnumDescription("赠送/取消")]
            FreeOrCancelFree = 27,

            /// <summary>
            /// 免茶位
            /// </summary>
            [EnumDescription("免茶位")]
            FreeTea = 28,
        }

        /// <summary>
        /// Group entries are built with true and leaf entries with false; each leaf's GroupList
        /// names the group ids it sits under.
        /// </summary>
        protected override List<FuncItem> InitFunc()
        {
            List<FuncItem> funcList = new List<FuncItem>();
            // ItemCount 4 is read during injection to cap how many extended methods go straight
            // into this group; one slot stays for the "other" entry.
            var patternGroup = new FuncItem(true) { Name = (int)PaymentFuncType.PaymentPattern, ItemCount = 4, ShortcutKey = string.Empty };
            // Shortcut "0" opens the other payment methods; this object is both nested in
            // patternGroup and returned at the top level.
            var patternGroup_item = new FuncItem(true) { Name = (int)PaymentFuncType.OtherPaymentPattern, ShortcutKey = "0", GroupList = new List<int> { (int)PaymentFuncType.PaymentPattern } };
            patternGroup.FuncList = new List<FuncItem>() { patternGroup_item };

            var operationGroup = new FuncItem(true) { Name = (int)PaymentFuncType.PaymentOperation, ShortcutKey = string.Empty };
            var operationGroup_item = new FuncItem(true) { Name = (int)PaymentFuncType.OtherFuncs, ShortcutKey = "8", GroupList = new List<int> { (int)PaymentFuncType.PaymentOperation } };
            // The first seven operations take shortcuts 1 to 7 directly in the operation group,
            // and the "other functions" entry takes 8; each leaf lists both the operation group
            // and OtherFuncs.
            operationGroup.FuncList = new List<FuncItem>() {
                new FuncItem(false){ Name = (int)PaymentFuncType.MemberConsumption, ShortcutKey = "1", GroupList = new List<int> { (int)PaymentFuncType.PaymentOperation, (int)PaymentFuncType.OtherFuncs} },
                new FuncItem(false){ Name = (int)PaymentFuncType.WholeBillDiscount, ShortcutKey = "2", GroupList = new List<int> { (int)PaymentFuncType.PaymentOperation, (int)PaymentFuncType.OtherFuncs} },
                new FuncItem(false){ Name = (int)PaymentFuncType.DiscountScheme, ShortcutKey = "3", GroupList = new List<int> { (int)PaymentFuncType.PaymentOperation, (int)PaymentFuncType.OtherFuncs} },
                new FuncItem(false){ Name = (int)PaymentFuncType.DishDiscount, ShortcutKey = "4", GroupList = new List<int> { (int)PaymentFuncType.PaymentOperation, (int)PaymentFuncType.OtherFuncs} },
                new FuncItem(false){ Name = (int)PaymentFuncType.PreSettlePreview, ShortcutKey = "5", GroupList = new List<int> { (int)PaymentFuncType.PaymentOperation, (int)PaymentFuncType.OtherFuncs } },
                new FuncItem(false){ Name = (int)PaymentFuncType.AddOrderDish, ShortcutKey = "6", GroupList = new List<int> { (int)PaymentFuncType.PaymentOperation, (int)PaymentFuncType.OtherFuncs } },
                new FuncItem(false){ Name = (int)PaymentFuncType.FreeServiceFee, ShortcutKey = "7", GroupList = new List<int> { (int)PaymentFuncType.PaymentOperation, (int)PaymentFuncType.OtherFuncs } },
                operationGroup_item };
            // The second page continues the numbering at 9 and runs to 26, one key per remaining
            // PaymentFuncType value.
            operationGroup_item.FuncList = new List<FuncItem>() {
                new FuncItem(false){ Name = (int)PaymentFuncType.FreeFillMinFee, ShortcutKey = "9", GroupList = new List<int> { (int)PaymentFuncType.PaymentOperation, (int)PaymentFuncType.OtherFuncs} },
                new FuncItem(false){ Name = (int)PaymentFuncType.CutMoney, ShortcutKey = "10", GroupList = new List<int> { (int)PaymentFuncType.PaymentOperation, (int)PaymentFuncType.OtherFuncs} },
                new FuncItem(false){ Name = (int)PaymentFuncType.AddCreditCustomer, ShortcutKey = "11", GroupList = new List<int> { (int)PaymentFuncType.PaymentOperation, (int)PaymentFuncType.OtherFuncs } },
                new FuncItem(false){ Name = (int)PaymentFuncType.IssueTicket, ShortcutKey = "12", GroupList = new List<int> { (int)PaymentFuncType.PaymentOperation, (int)PaymentFuncType.OtherFuncs } },
                new FuncItem(false){ Name = (int)PaymentFuncType.PowerCutPreSettle, ShortcutKey = "13", GroupList = new List<int> { (int)PaymentFuncType.PaymentOperation, (int)PaymentFuncType.OtherFuncs } },
                new FuncItem(false){ Name = (int)PaymentFuncType.Invoice, ShortcutKey = "14", GroupList = new List<int> { (int)PaymentFuncType.PaymentOperation, (int)PaymentFuncType.OtherFuncs } },
                new FuncItem(false){ Name = (int)PaymentFuncType.PrePrint, ShortcutKey = "15", GroupList = new List<int> { (int)PaymentFuncType.PaymentOperation, (int)PaymentFuncType.OtherFuncs } },
                new FuncItem(false){ Name = (int)PaymentFuncType.PrePayment, ShortcutKey = "16", GroupList = new List<int> { (int)PaymentFuncType.PaymentOperation, (int)PaymentFuncType.OtherFuncs } },
                new FuncItem(false){ Name = (int)PaymentFuncType.MemberChangePassword, ShortcutKey = "17", GroupList = new List<int> { (int)PaymentFuncType.PaymentOperation, (int)PaymentFuncType.OtherFuncs } },
                new FuncItem(false){ Name = (int)PaymentFuncType.MemberCardStatusOperation, ShortcutKey = "18", GroupList = new List<int> { (int)PaymentFuncType.PaymentOperation, (int)PaymentFuncType.OtherFuncs } },
                new FuncItem(false){ Name = (int)PaymentFuncType.MemberSendCard, ShortcutKey = "19", GroupList = new List<int> { (int)PaymentFuncType.PaymentOperation, (int)PaymentFuncType.OtherFuncs } },
                new FuncItem(false){ Name = (int)PaymentFuncType.ScoreManagement, ShortcutKey = "20", GroupList = new List<int> { (int)PaymentFuncType.PaymentOperation, (int)PaymentFuncType.OtherFuncs } },
                new FuncItem(false){ Name = (int)PaymentFuncType.RateDiscount, ShortcutKey = "21", GroupList = new List<int> { (int)PaymentFuncType.PaymentOperation, (int)PaymentFuncType.OtherFuncs } },
                new FuncItem(false){ Name = (int)PaymentFuncType.PreSettle, ShortcutKey = "22", GroupList = new List<int> { (int)PaymentFuncType.PaymentOperation, (int)PaymentFuncType.OtherFuncs} },
                new FuncItem(false){ Name = (int)PaymentFuncType.CreditRepayment, ShortcutKey = "23", GroupList = new List<int> { (int)PaymentFuncType.PaymentOperation, (int)PaymentFuncType.OtherFuncs } },
                new FuncItem(false){ Name = (int)PaymentFuncType.ReturnDish, ShortcutKey = "24", GroupList = new List<int> { (int)PaymentFuncType.PaymentOperation, (int)PaymentFuncType.OtherFuncs } },
                new FuncItem(false){ Name = (int)PaymentFuncType.FreeOrCancelFree, ShortcutKey = "25", GroupList = new List<int> { (int)PaymentFuncType.PaymentOperation, (int)PaymentFuncType.OtherFuncs } },
                new FuncItem(false){ Name = (int)PaymentFuncType.FreeTea, ShortcutKey = "26", GroupList = new List<int> { (int)PaymentFuncType.PaymentOperation, (int)PaymentFuncType.OtherFuncs } },
            };

            // Leaves are reached only through FuncList, but both "other" entries are also listed
            // at the top level, so injection can find them with _funcList.Find by Name.
            funcList.AddRange(new List<FuncItem>() { patternGroup, patternGroup_item, operationGroup, operationGroup_item });
            return funcList;
        }

        /// <summary>
        /// 扩展付款方式
        /// </summary>
        public List<Tuple<int, string, string>> ExtendPaymentPatternData
        {
            set
            {
                // The field has no initializer, so the first set creates the list; later sets
                // reuse and clear it.
                _extendPaymentPatternData = _extendPaymentPatternData ?? new List<Tuple<int, string, string>>();
                _extendPaymentPatternData.Clear();
                // A null or empty value only clears the stored copy and does not run injection.
                if (value != null && value.Count > 0)
                {
                    _extendPaymentPatternData.AddRange(value);
                    InjectionExtendPaymentPatternData();
                }
            }
        }

        private void InjectionExtendPaymentPatternData()
        {
            // Nothing is added or pruned when there are no extended methods.
            if (_extendPaymentPatternData == null || _extendPaymentPatternData.Count == 0)
            {
                return;
            }
            var patternGroup = _funcList.Find(f => f.Name == (int)PaymentFuncType.PaymentPattern);
            var newList = new List<FuncItem>();
            // True for any entry but the "other" one whose Name matches no current extended id.
            Predicate<FuncItem> isStaleInjected = o => o.Name != (int)PaymentFuncType.OtherPaymentPattern && !_extendPaymentPatternData.Exists(d => d.Item1 + extendMinValue == o.Name);

            if (patternGroup != null)
            {
                newList.Clear();
                newList.AddRange(patternGroup.FuncList);
                // Dropping the Name -1 entries leaves only real entries, so after InitFunc the
                // list holds just the "other" entry and the count is 1.
                newList.RemoveAll(o => o.Name == -1);

                // Example: earlier injection put ids 1, 2 and 3 here, and the new data holds 2, 3
                // and 7. The entry for id 1 is pruned, while 2 and 3 stay in their places. This
                // branch adds nothing, so id 7 is left to the other-methods list below.
                if (newList.Count > 1)//说明有注入过
                {
                    // Keeps the "other" entry and any injected item whose id is still in the
                    // current data, and writes the pruned list back to patternGroup.FuncList with
                    // its blank slots kept.
                    newList.RemoveAll(isStaleInjected);
                    patternGroup.FuncList = patternGroup.FuncList.FindAll(o => o.Name == -1 || newList.Contains(o));
                }
                else
                {
                    List<FuncItem> adds = new List<FuncItem>();
                    // With ItemCount 4 and five extended methods with ids 1 to 5, only the first
                    // three (indexes 0, 1, 2) become direct entries; ids 4 and 5 are added to the
                    // other-methods list below.
                    for (var i = 0; i < (patternGroup.ItemCount - 1) && i < _extendPaymentPatternData.Count; i++)
                    {
                        adds.Add(new FuncItem(false) { Name = extendMinValue + _extendPaymentPatternData[i].Item1, Desc = _extendPaymentPatternData[i].Item2, ShortcutKey = _extendPaymentPatternData[i].Item3, GroupList = new List<int> { (int)PaymentFuncType.PaymentPattern, (int)PaymentFuncType.OtherPaymentPattern } });
                    }
                    // Inserting at index 0 puts the extended methods first and keeps the "other"
                    // entry last.
                    newList.InsertRange(0, adds);
                    // In this branch the Name -1 slots removed above are not restored.
                    patternGroup.FuncList = newList;
                }
            }

            var otherPattern = _funcList.Find(f => f.Name == (int)PaymentFuncType.OtherPaymentPattern);
            if (otherPattern != null)
            {
                // A fresh list is used here, so the list just assigned to patternGroup.FuncList
                // stays intact.
                newList = new List<FuncItem>();
                // Because isStaleInjected keeps only the "other" entry and current extended ids,
                // entries with Name -1 and any other entries are also dropped from this list,
                // unless an id plus extendMinValue happens to equal their Name.
                newList.AddRange(otherPattern.FuncList);
                //移除当前配置中，支付组不存在的选项
                newList.RemoveAll(isStaleInjected);//移除已不存在的扩展付款方式
                // Adds every extended method that has no entry in the pattern group or in this
                // list, so no method is lost to the direct-slot limit and none is listed twice.
                _extendPaymentPatternData.FindAll(o => !patternGroup.FuncList.Exists(f => f.Name - extendMinValue == o.Item1) && !newList.Exists(f => f.Name - extendMinValue == o.Item1)).ForEach(o =>
                {
                    // Continuing the pruning example: entries 4 and 5 already in this list are
                    // removed as stale, and id 7 is added because it appears neither in the
                    // pattern group nor here.
                    newList.Add(new FuncItem(false) { Name = extendMinValue + o.Item1, Desc = o.Item2, ShortcutKey = o.Item3, GroupList = new List<int> { (int)PaymentFuncType.PaymentPattern, (int)PaymentFuncType.OtherPaymentPattern } });//补足新增的扩展付款方式
                });
                // The pruned and extended list replaces the previous one as a whole.
                otherPattern.FuncList = newList;
            }
        }

        public override void Recover()
        {
            // Injection follows the base call, so extended methods are merged into whatever list
            // the base restores.
            base.Recover();
            InjectionExtendPaymentPatternData();
        }

        /// <summary>
        /// 设置值
        /// </summary>
        public override List<FuncItem> SettingData
        {
            get
            {
                return base.SettingData;
            }
            set
            {
                // Injection runs after the base stores the new value, so a loaded layout gets the
                // current extended methods and loses stale ones.
                base.SettingData = value;
                InjectionExtendPaymentPatternData();
            }
        }
    }
}
