/*
 * The kitchen-printing part of PrintBiz builds kitchen, table and cross-dish slips through
 * KitOfferDeal and PrintAllotBill, keeps the per-scheme bill counters in pos_kitchen_offer, and
 * reads print format items and areas. Kitchen bills take up to two passes. When any kitchen scheme
 * is marked local, a pass over a deep copy returns print results to the caller. A second pass over
 * the original then writes queued jobs. Bill numbers are incremented and read back under one lock,
 * which the counter reset also takes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evt.Framework.Common;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using DALLALIN.RMS.Print.PrintEngine;

namespace DALLALIN.RMS.Business
{
    public partial class PrintBiz : BaseBiz
    {
        #region 厨打

        /// <summary>
        /// 打印厨房单据：本地方案（IsPosLocal=1）生成的单据返回给调用方本地打印，其余方案写入打印队列
        /// </summary>
        public List<LocalPrintReturnResult> PrintKitDishBill(KitOrderCollection kitOrderCollect)
        {
            var result = new List<LocalPrintReturnResult>();
            // With no local scheme, the returned list stays empty and only the queue pass runs.
            if (GetPrtKitOfferList().Exists(o => o.IsPosLocal == 1))
            {
                // The local pass changes the order lines, so it works on a copy.
                result = new KitOfferDeal(true).PrintKitBill(kitOrderCollect.DeepClone());
            }
            // Runs whether or not the local pass ran, and it receives the caller's own collection
            // rather than the copy.
            PrintKitDishBillToDB(kitOrderCollect);
            return result;
        }

        /// <summary>
        /// 按非本地方案生成厨房单据并写入打印队列
        /// </summary>
        public void PrintKitDishBillToDB(KitOrderCollection kitOrderCollect)
        {
            new KitOfferDeal(false).PrintKitBill(kitOrderCollect);
        }

        /// <summary>
        /// 本地台单打印内容
        /// </summary>
        /// <param name="orderDishIds">订单Id -> 菜品Id（null 为整单）</param>
        public List<PGrid> GetTableBillLocalGrid(Dictionary<long, List<long>> orderDishIds, long tableBillFormat, KitPrintType kitPrintType, bool forcePrint)
        {
            var kitOrderCollect = new KitOrderCollection(kitPrintType);
            foreach (var item in orderDishIds)
            {
                kitOrderCollect.Add(item.Key, item.Value);
            }
            return new KitOfferDeal(true).GetTableBillLocalGrid(kitOrderCollect, tableBillFormat, forcePrint);
        }

        /// <summary>
        /// 重打台单（写入打印队列）
        /// </summary>
        /// <param name="orderDishIds">只重打这些菜品，null 为整单</param>
        public bool RePrintTableBill(List<long> orderIds, List<long> orderDishIds = null)
        {
            var kitOrderCollect = new KitOrderCollection(KitPrintType.TableBill);
            foreach (var orderId in orderIds)
            {
                // The same orderDishIds list, or null, is passed for every order id.
                kitOrderCollect.Add(orderId, orderDishIds);
            }
            // Marks the collection as a reprint before the jobs are queued.
            kitOrderCollect.SetRePrintType(RePrintType.PrintAgain);
            return new KitOfferDeal(false).RePrintKitTableBill(kitOrderCollect);
        }

        /// <summary>
        /// 划菜单打印内容
        /// </summary>
        public PGrid PrintCrossDishBill(KitOrderCollection kitOrderCollect, CrossOrderDishInfo crossDishInfo, long printFormatId)
        {
            // No kitchen scheme: every line of the order stays on the slip.
            var printAllot = new PrintAllotBill(new KitchenOffer(null, new List<PosKitchenOfferDetailInfo>(), null, null));
            printAllot.SetKitOrder(kitOrderCollect.MergeListKitOrders());
            return printAllot.GetCrossDishBillDataSource(crossDishInfo, printFormatId);
        }

        /// <summary>
        /// Static, so every PrintBiz instance in this process serializes its bill-number changes
        /// through the same lock.
        /// </summary>
        private static readonly object billNoLocker = new object();

        /// <summary>
        /// 厨打方案的下一个单据号（pos_kitchen_offer.bill_number 加1）
        /// </summary>
        public int GetBillNo(long kitchenOfferId)
        {
            ParameterCollection pc = new ParameterCollection();
            pc.Add("@kitchen_offer_id", kitchenOfferId);
            // The update and the read-back must stay under one lock so that another caller's
            // increment cannot land between them and two callers get the same number. Example: a
            // NULL bill_number becomes 1 and 1 is returned, and 7 becomes 8. An unknown offer id
            // updates nothing, the scalar is null, and the result is 0.
            lock (billNoLocker)
            {
                DbUtil.DataManager.IData.ExecuteNonQuery("UPDATE pos_kitchen_offer SET bill_number=IFNULL(bill_number,0)+1 WHERE kitchen_offer_id=@kitchen_offer_id", pc);
                return TryConvertUtil.ToInt(DbUtil.DataManager.IData.ExecuteScalar("SELECT bill_number FROM pos_kitchen_offer WHERE kitchen_offer_id=@kitchen_offer_id", pc), 0);
            }
        }

        /// <summary>
        /// 单据号清零（日结后重新计数）
        /// </summary>
        public void ResetBillNo()
        {
            lock (billNoLocker)
            {
                // There is no WHERE clause, so every scheme's counter restarts, and the next
                // GetBillNo for any scheme returns 1.
                DbUtil.DataManager.IData.ExecuteNonQuery("UPDATE pos_kitchen_offer SET bill_number=0");
            }
        }

        /// <summary>
        /// 清空本地打印队列
        /// </summary>
        public void DeleteKitLocalPrtQueue()
        {
            GetRepository<KitLocalPrtQueueInfo>().Delete();
        }

        #endregion

        #region 打印项

        public PosPrintFormatItemInfo FindPrintFormatItem(long printFormatItemId)
        {
            return GetRepository<PosPrintFormatItemInfo>().GetModel(printFormatItemId);
        }

        public List<PosPrintFormatItemInfo> FindPrintFormatItemList()
        {
            return GetRepository<PosPrintFormatItemInfo>().ListModel();
        }

        /// <summary>
        /// 自定义打印项的明细
        /// </summary>
        public List<PosPrintFormatItemCustomDetailsInfo> FindPrintFormatItemCustomDetailList(long printFormatItemId)
        {
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("print_format_item_id", printFormatItemId));
            // Filtered only by print_format_item_id, so all detail rows of that item are returned.
            return GetRepository<PosPrintFormatItemCustomDetailsInfo>().ListModel(conditions);
        }

        public List<PosPrintFormatItemCustomDetailsInfo> FindAllPrintFormatItemCustomDetailList()
        {
            return GetRepository<PosPrintFormatItemCustomDetailsInfo>().ListModel();
        }

        /// <summary>
        /// 全部单据的打印区域
        /// </summary>
        public List<PrintBillAreaVModel> FindPrintBillAreaList()
        {
            return PrintBillAreaHelper.PrintAreas;
        }

        #endregion
    }
}
