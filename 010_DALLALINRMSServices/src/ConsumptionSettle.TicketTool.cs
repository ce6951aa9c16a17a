/*
 * Builds a CalculateTicketsTool from the current settlement's orders, dishes, used payments and
 * shop configuration, and uses it to pick and apply the most favourable set of tickets for a
 * member. AutoUseTickets loads the member's verifiable tickets when none are passed in. It asks
 * the tool made by CreateTicketUseTool for the tickets with the largest preferential amount and
 * hands them to BatchTicketPayment. Payment patterns still being paid are given to the tool with a
 * zero amount, next to the amounts already paid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.ViewModels;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;
using DiningConfig = DALLALIN.RMS.DTO.DataModel.DiningConfigInfo;
using System.Windows.Forms;
using DALLALIN.RMS.Print;

namespace DALLALIN.RMS.Services
{
    public partial class ConsumptionSettle
    {
        /// <summary>
        /// Collects its inputs from instance state (UsedPaymentItems, Orders, Dishes,
        /// TotalPayableAmount, Mode) and from singletons for dining and order-dish config, the full
        /// dish list and holiday dates, and stamps RMSDateTime.Now as the calculation time.
        /// </summary>
        public CalculateTicketsTool CreateTicketUseTool(List<TickPaymentModel> tickets, List<PaymentPatternModel> bePaying = null)
        {
            DiningConfig dArg = TableBiz.DiningConfigInstance;
            OrderDishConfigKeyValueCollect orderdishconfig = new OrderDishConfigKeyValueCollect();
            // Weighed-dish rounding defaults to Yuan; only when ENABLED_DISH_SMALL_AMOUNT is "1"
            // is the rule read from DISH_SMALL_AMOUNT_TYPE, converted to an int and cast to the
            // enum.
            DALLALIN.RMS.BusinessLogicCommon.Enums.WeightDishRoundRule weightDisRound = DALLALIN.RMS.BusinessLogicCommon.Enums.WeightDishRoundRule.Yuan;
            if (orderdishconfig["ENABLED_DISH_SMALL_AMOUNT"].Equals("1"))
            {
                weightDisRound = (DALLALIN.RMS.BusinessLogicCommon.Enums.WeightDishRoundRule)(DALLALIN.RMS.Infrastructure.TryConvertUtil.ToInt(orderdishconfig["DISH_SMALL_AMOUNT_TYPE"]));
            }

            // Each used payment item becomes a key built from its pattern id and name, mapped to
            // the amount already paid with it.
            Dictionary<PaymentPatternModel, decimal> paidDic = UsedPaymentItems.ToDictionary(p => new PaymentPatternModel() { Id = p.PatternInfo.PaymentPatternId, Name = p.PatternInfo.PaymentPatternName }, p => p.Amount);
            if (bePaying != null)
            {
                foreach (var item in bePaying)
                {
                    // Patterns still being paid go in with amount 0; Dictionary.Add throws
                    // ArgumentException if the dictionary already holds a key equal to the new
                    // one.
                    paidDic.Add(new PaymentPatternModel() { Id = item.Id, Name = item.Name }, 0);
                }
            }
            CalculateTicketsTool.PreferentialAmountParams disParams = new CalculateTicketsTool.PreferentialAmountParams();
            // Order-level discount, member preferential and special preferential amounts are each
            // summed across every order of the settlement.
            disParams.DiscountAmount = Orders.Sum(o => o.DiscountAmount);

            disParams.MemberPreferentialAmount = Orders.Sum(o => o.MemberPreferentialAmount);
            disParams.SpecialPreferentialAmount = Orders.Sum(o => o.SpecialPreferentialAmount);
            CalculateTicketsTool.OrderParams op = new CalculateTicketsTool.OrderParams(disParams, Dishes.Select(d => new AbstractOrderDishData(d)).ToList(), tickets, paidDic, TotalPayableAmount, ShopConfig.Instance.ShopOrg, Mode, Orders.Select(o => new TableModel(o)).ToList(), Orders.Select(o => new BusinessTimeSpanModel(o)).ToList());
            return new CalculateTicketsTool(tickets, DishBiz.Instance.FindAllDishList().Select(d => new DishModel(d)).ToList(), op, HolidaysSettingBiz.Instance.FindHolidaysSettingList().Select(h => h.HolidaysSettingTime).ToList(), RMSDateTime.Now, weightDisRound, dArg.CookingNotUseCanRateDiscount);
        }
        /// <summary>
        /// 自动使用最优惠的票券
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        public bool AutoUseTickets(MemberCardViewModel member, List<TickPaymentModel> _tickets = null, List<PaymentPatternModel> bePaying = null)
        {
            // With no member the method returns false before any ticket lookup.
            if (member == null)
                return false;
            if (_tickets == null)
            {
                // The member's verifiable tickets for this consumption are loaded only when the
                // caller supplies no list.
                _tickets = ROMService.Instance.GetVerifyTicketsByMemberId((uint)member.MemberId, Consumption.ConsumptionId);
            }
            List<TickPaymentModel> bestTickets;
            Dictionary<int, string> mL;
            CalculateTicketsTool.PreferentialAmountParams disParams;
            // The tool returns its choice through out parameters; only bestTickets is used here,
            // and the message map and preferential amounts are ignored.
            CreateTicketUseTool(_tickets, bePaying).GetMaxPreferentialTickets(out bestTickets, out mL, out disParams);
            if (bestTickets != null && bestTickets.Count > 0)
            {
                try
                {
                    // The result of BatchTicketPayment is returned as is; an exception from it is
                    // logged and the method falls through to false, so callers see it the same as
                    // no tickets applied.
                    return BatchTicketPayment(bestTickets);
                }
                catch (Exception ex)
                {
                    LogUtil.Error("自动最优惠应用票券错误！", ex);
                }
            }
            return false;
        }
    }
}
