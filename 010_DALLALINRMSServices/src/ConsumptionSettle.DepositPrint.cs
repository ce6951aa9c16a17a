/*
 * Builds the printable deposit voucher for the order being settled. It can first raise and save
 * the deposit's print count. It then fills in the operator, shop, table, order and customer
 * details, one line per deposit payment with its remaining and refund amounts, and the totals of
 * those lines.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Linq;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 在营业订单结算过程中使用的临时模型。内含进入结算界面所需要的各种数据和临时变量。
    /// </summary>
    public partial class ConsumptionSettle : ConsumptionBase, ICloneable
    {
        /// <summary>
        /// 获取押金凭证。
        /// </summary>
        /// <param name="needUpdatePrintCount">True:校印押金凭证次数</param>
        public DepositDataSource GetDepositPrintDataSource(bool needUpdatePrintCount = true)
        {
            // The count is raised and saved before the data is built, so the voucher shows the new
            // number. Passing false leaves the stored count unchanged.
            if (needUpdatePrintCount)
            {
                Deposit.Deposit.PrintCount++;
                // Only the PrintCount column is written back.
                ConsumptionDepositBiz.Instance.Update(Deposit.Deposit, "PrintCount");
            }

            // The operator is the staff member who created the deposit. If no staff is found, name
            // and number stay null.
            var operatorPerson = StaffBiz.Instance.GetStaffById(Deposit.Deposit.CreatedBy);
            var data = new DepositDataSource()
            {
                Title = "押金凭证",
                OperatorPersonName = operatorPerson?.StaffName,
                OperatorPersonNo = operatorPerson?.StaffSerial,
                OperatorTime = RMSDateTime.Now,
                OpenTableTime = EnterOrder.Order.BeginTime,
                MerchantName = ShopConfig.Instance.ShopName,
                PrintCount = Deposit.Deposit.PrintCount,
                TableName = EnterOrder.Table.TableName,
                PersonNum = EnterOrder.Order.PeopleNum,
                CustomerName = Deposit.Deposit.CustomerName,
                Telephone = Deposit.Deposit.Phone,
                DepositRemark = Deposit.Deposit.Remark,
                Payments = Deposit.DepositPayment.Select(o =>
                {
                    // Find returns the first used item with this PaymentId. With no match, the
                    // remaining amount is 0.
                    var usedPaymentItem = UsedPaymentItems.Find(m => m.PaymentId == o.PaymentId);
                    var remainAmount = usedPaymentItem == null ? 0 : usedPaymentItem.Amount;
                    // A payment of 500 with a used item of 300 gives remain 300 and refund 200.
                    // With no matching item, all 500 counts as refund.
                    var refundAmount = o.PayAmount - remainAmount;
                    return new DepositPaymentData()
                    {
                        PayAmount = o.PayAmount,
                        RemainAmount = remainAmount,
                        RefundAmount = refundAmount,
                        PaymentName = PaymentPatternBiz.Instance.GetById(o.PaymentTypeId)?.PaymentPatternName,
                        PayTime = o.CreatedOn
                    };
                }).ToList()
            };
            // Totals are summed from the built lines. An empty payment list gives 0.
            data.PayAmountSum = data.Payments.Sum(m => m.PayAmount);
            data.RefundAmountSum = data.Payments.Sum(m => m.RefundAmount);
            data.RemainAmountSum = data.Payments.Sum(m => m.RemainAmount);
            return data;
        }
    }
}
