/*
 * Builds DataTables that summarise bills for external systems and manages the
 * consumption_external_system queue of content waiting to be pushed. The first method joins
 * current-day bills, their payments and the payment patterns to split each bill's money into cash,
 * bank and ticket amounts. The second adds up dish lines of bills with consumption_status 99 per
 * dish and portion unit. The other three read queued rows with upload_status 1, set a row's upload
 * status, and insert new queued content. The methods share no state, and the class has no Instance
 * property.
 */
using Evt.Framework.Common;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.ExternalSystems;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business.ExternalSystems
{
    /// <summary>
    /// 系统和外部系统结合的业务类
    /// </summary>
    public class ExternalSystemBiz : BaseBiz
    {
        /// <summary> 获取当天营业日消费账单满足第三方系统业务的数据 </summary>
        /// <remarks>
        /// 从消费账单表获取数据
        /// 1.从消费账表中获取必要字段：ConsumptionId、SerialNumber、BillDate、NeedPayAmount
        /// 2.需要支付的优惠和免单不能算进去，而且当前实收金额
        /// </remarks>
        /// <returns></returns>
        public DataTable GetCurrentBusinessDateConsumption4ExternalSys()
        {
            //获取当前营业日下的所有消费账单
            List<ConsumptionInfo> consumptions = ConsumptionBiz.Instance.GetCurrentConsumptions();
            //获取当前营业日下的所有消费账单的支付记录
            List<ConsumptionPaymentInfo> payments = ConsumptionPaymentBiz.Instance.GetCurrentPayments();
            //新建返回的数据集
            DataTable table = new DataTable();
            table.Columns.Add("ConsumptionId", typeof(int));
            table.Columns.Add("SerialNumber", typeof(string));
            table.Columns.Add("SaleDate", typeof(DateTime));
            table.Columns.Add("TotalAmount", typeof(decimal));
            table.Columns.Add("BusinessDate", typeof(DateTime));
            table.Columns.Add("CashAmount", typeof(decimal));
            table.Columns.Add("BankAmount", typeof(decimal));
            table.Columns.Add("TicketAmount", typeof(decimal));
            table.Columns.Add("ActuallyAmount", typeof(decimal));
            //获取付款方式列表
            List<PaymentPatternInfo> paymentPatterns = PaymentPatternBiz.Instance.FindPaymentPatternList();
            // One output row per bill; each bill's payments are found with FindAll, a scan of the
            // whole payment list per bill.
            foreach (var con in consumptions)
            {
                var paymentList = payments.FindAll(u => u.ConsumptionId == con.ConsumptionId);

                // Cash is the bill's due amount when it has no payment records; otherwise it is the
                // sum of its non-bank, non-discount payments.
                decimal cash = paymentList.Count > 0 ? 0 : con.NeedPayAmount;//现金支付
                decimal bank = 0;//银行卡支付
                decimal sale = 0;//优惠
                decimal actuallyAmount = 0;//实收金额

                if (paymentList.Count > 0)
                {
                    foreach (var payment in paymentList)
                    {
                        // A payment whose type is not in the pattern list is left out of cash,
                        // bank and ticket, yet its SaleIncome still counts toward actuallyAmount.
                        PaymentPatternInfo pp = paymentPatterns.Find(o => o.PaymentPatternId == payment.PaymentTypeId);
                        if (pp != null)
                        {
                            if (pp.PaymentPatternType == (int)PaymentPatternType.BankCard)//2019/1/14 需求变更：将储值卡付款设为银行卡付款（原来是会员储值付款）
                            {
                                //此类会员储值卡付款加到银行卡付款
                                bank += payment.PaymentMoney;
                            }
                            else if (pp.PaymentPatternType == (int)DALLALIN.RMS.DTO.PaymentPatternType.Interests)
                            {
                                //此类账单支付的计算优惠金额：省走支付的实际金额
                                sale += payment.SaleIncome;
                            }
                            else
                            {
                                //此类金额计入现金：微信，支付宝，现金等等
                                cash += payment.PaymentMoney;
                            }
                        }
                    }
                    //实收金额
                    actuallyAmount = paymentList.Sum(o => o.SaleIncome);
                }

                DataRow row = table.NewRow();
                row["ConsumptionId"] = con.ConsumptionId;
                row["SerialNumber"] = con.SerialNumber;
                row["SaleDate"] = con.BillDate;
                // TotalAmount is the bill's NeedPayAmount and SaleDate its BillDate; a bill with
                // no payments gets CashAmount equal to this value and zero for the rest.
                row["TotalAmount"] = con.NeedPayAmount;
                row["BusinessDate"] = con.BusinessDate;
                row["CashAmount"] = cash;
                row["BankAmount"] = bank;
                row["TicketAmount"] = sale;
                row["ActuallyAmount"] = actuallyAmount;
                table.Rows.Add(row);
            }
            return table;
        }

        /// <summary>
        /// 获取当前营业日消费账单推送到上传系统。（区分菜品别名）
        /// </summary>
        /// <returns></returns>
        public DataTable GetCurrentBusinessDateConsumption4Sys()
        {
            // The WHERE conditions on d and od reject rows with nothing joined, so only bills with
            // an active order of order_status 99 and dish lines with dish_property below 5 count;
            // the query filters by status only, with no date condition.
            string sql = @"SELECT
od.dish_id,
od.dish_num,
od.dish_price,
od.dish_org_sale_amount,
od.dish_sale_amount,
od.dish_portions_id AS UnitId,
od.actual_income
FROM `consumption` c
LEFT JOIN dining_order d ON c.`consumption_id`= d.`consumption_id`
LEFT JOIN order_dish od ON od.dining_order_id = d.order_id
 WHERE c.`consumption_status`= 99 AND c.`status_code`= 1  AND d.status_code = 1 AND d.order_status = 99
 AND od.dish_property < 5";
            {
                // Lines are grouped by dish and unit: quantities and amounts are summed, and
                // DishPrice is the plain mean of line prices, not weighted by quantity; e.g. one
                // line of 1 at 10 and one of 3 at 20 give DishNum 4 and DishPrice 15.
                var group = DataManager.IData.ExecuteDataTable(sql).AsEnumerable().Select(dr => new
                 {
                     DishId = TryConvertUtil.ToInt(dr["dish_id"]),
                     DishNum = TryConvertUtil.ToDecimal(dr["dish_num"]),
                     DishPrice = TryConvertUtil.ToDecimal(dr["dish_price"]),
                     TotalAmount = TryConvertUtil.ToDecimal(dr["dish_org_sale_amount"]),
                     ActuallyAmount = TryConvertUtil.ToDecimal(dr["dish_sale_amount"]),
                     UnitId = TryConvertUtil.ToInt(dr["UnitId"]),
                     ActualIncome = TryConvertUtil.ToDecimal(dr["actual_income"])
                 }).ToList().GroupBy(o => new { o.DishId, o.UnitId }).ToDictionary(k => k.Key, v => new
                 {
                     DishNum = v.Sum(o => o.DishNum),
                     DishPrice = v.Average(o => o.DishPrice),
                     TotalAmount = v.Sum(o => o.TotalAmount),
                     ActuallyAmount = v.Sum(o => o.ActuallyAmount),
                     ActualIncome = v.Sum(o => o.ActualIncome)
                 });

                //新建返回的数据集
                DataTable table = new DataTable();
                table.Columns.Add("DishId", typeof(int));
                table.Columns.Add("UnitId", typeof(int));
                table.Columns.Add("DishNum", typeof(decimal));
                table.Columns.Add("DishPrice", typeof(decimal));
                table.Columns.Add("TotalAmount", typeof(decimal));
                table.Columns.Add("ActuallyAmount", typeof(decimal));
                table.Columns.Add("ActualIncome", typeof(decimal));//实收金额，包含多退少补。

                // One row per dish and unit pair; rows follow the dictionary's enumeration order,
                // which is not sorted.
                foreach (var key in group.Keys)
                {
                    DataRow row = table.NewRow();
                    row["DishId"] = key.DishId;
                    row["UnitId"] = key.UnitId;
                    row["DishNum"] = group[key].DishNum;//数量
                    row["DishPrice"] = group[key].DishPrice;//价格
                    row["TotalAmount"] = group[key].TotalAmount;//应收金额
                    row["ActuallyAmount"] = group[key].ActuallyAmount;//已付金额 org - dish
                    row["ActualIncome"] = group[key].ActualIncome;//实收金额
                    table.Rows.Add(row);
                }

                return table;
            }

        }

        /// <summary>
        /// 获取食堂账单数据推送表里的数据
        /// </summary>
        public DataTable GetConsumptionExternalSystemList()
        {
            // Returns rows with status_code 1 and upload_status 1, with every column of the table.
            string sql = "SELECT * FROM consumption_external_system WHERE status_code=1 AND upload_status =1;";
            return DataManager.IData.ExecuteDataTable(sql);
        }

        /// <summary>
        /// 更新食堂账单数据推送表里的数据
        /// </summary>
        public bool UpdateConsumptionExternalSystem(int externalId, int uploadStatus)
        {
            string sql = @"UPDATE consumption_external_system SET upload_status=@upload_status WHERE external_id=@external_id;";
            ParameterCollection pc = new ParameterCollection();
            pc.Add("@upload_status", uploadStatus);
            pc.Add("@external_id", externalId);
            // True when the reported affected count is positive, so an unknown externalId gives
            // false.
            return DataManager.IData.ExecuteNonQuery(sql, pc) > 0;
        }

        /// <summary>
        /// 添加需推送到第三方数据
        /// </summary>
        public bool AddConsumptionExternalSystem(DateTime business_date, string url, string content)
        {
            string sql = @"INSERT INTO consumption_external_system(business_date, created_on, url, content) VALUES(@business_date, @created_on, @url, @content);";
            ParameterCollection pc = new ParameterCollection();
            pc.Add("@business_date", business_date);
            // created_on is stamped with the local clock at insert time, separate from the
            // business_date the caller passes.
            pc.Add("@created_on", DateTime.Now);
            pc.Add("@url", url);
            pc.Add("@content", content);
            return DataManager.IData.ExecuteNonQuery(sql, pc) > 0;
        }

    }
}
