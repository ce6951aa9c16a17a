/*
 * Sends each settled bill to an external order-sync HTTP endpoint, after first pushing the full
 * dish catalogue. The public PostData(ConsumptionExternalDTO) makes sure the Transactions/YinHuPos
 * folder exists and calls PostDishList once. It then groups payments and order dishes by
 * ConsumptionId and hands each bill to the private PostData. That method builds a YinHuPosData
 * object, posts it as JSON with the configured token, and keeps a copy on disk: ".txt" after a
 * non-empty response, ".errortxt" when the post throws. PostFailData later re-sends every
 * ".errortxt" file and deletes each one that gets a non-empty response.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.Collections.Generic;
using System.IO;

namespace DALLALIN.RMS.Services.ExternalSystems
{

    /// <summary>
    /// Inside this class only PostFailData reads IsEnabled; the public PostData builds and posts
    /// without checking it.
    /// </summary>
    public class PostDataForDaySettlementYinHuPos : INewExternalDataForDaySettlement
    {
        /// <summary>
        /// Reading this triggers the lazy config load, and when the config file is missing isenable
        /// stays at its default of false.
        /// </summary>
        public bool IsEnabled => YinHuPosConfig.Intance.isenable;

        /// <summary>
        /// Computed once under the application base directory and shared by PostData, which writes
        /// the .txt and .errortxt copies, and PostFailData, which reads the .errortxt ones back.
        /// </summary>
        private static string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Transactions", "YinHuPos");

        /// <summary>
        /// Builds a product-import payload from every dish in the catalogue, each with its own
        /// category name and that category's parent name. An empty dish list still posts an empty
        /// products list, and any exception is logged and swallowed, so the per-bill uploads that
        /// follow still run.
        /// </summary>
        private void PostDishList()
        {
            try
            {
                var dishes = DishBiz.Instance.FindAllDishList();
                List<DishTypeInfo> dishTypeList = DishCategoryBiz.Instance.FindDishTypesList();
                YinhuPosDishData yinhuPosDishData = new YinhuPosDishData();
                yinhuPosDishData.skipUpdate = true;
                yinhuPosDishData.products = new List<YinhuPosDishData.Product>();
                if (dishes != null && dishes.Count > 0)
                {
                    dishes.ForEach(d =>
                    {
                        var item = new YinhuPosDishData.Product();
                        item.barcode = d.DishSerial;
                        item.name = d.DishName;
                        // The category is matched by DishTypeId and the parent by that category's
                        // ParentId. For example, a dish of type 12 whose type has ParentId 3 sends
                        // type 12's name as category and type 3's name as parent; if type 12 is
                        // not found, both names become "".
                        DishTypeInfo dishType = dishTypeList?.Find(z => z.DishTypeId == d.DishTypeId);
                        DishTypeInfo parentDishType = dishType == null ? null : dishTypeList?.Find(z => z.DishTypeId == dishType.ParentId);

                        item.category = new YinhuPosDishData.Category() { name = dishType?.DishTypeName ?? "" };
                        item.category.parent = new YinhuPosDishData.Parent() { name = parentDishType?.DishTypeName ?? "" };
                        yinhuPosDishData.products.Add(item);
                    });
                }

                // The URL is domain + "/api/shop/" + centerCode + "/product/import", and the token
                // goes in as one "Authorization: <token>" header string; the response is not
                // inspected.
                NetUtil.Post(YinHuPosConfig.Intance.domain + "/api/shop/" + YinHuPosConfig.Intance.centerCode + "/product/import", JsonConvert.SerializeObject(yinhuPosDishData), "Authorization: " + YinHuPosConfig.Intance.apiToken);
            }
            catch (System.Exception ex)
            {

                LogUtil.Error("[银狐POS]同步商品列表异常", ex);
            }
        }
        /// <summary>
        /// Maps one bill plus its own payments and dishes onto the YinHuPosData shape, posts it,
        /// and records the outcome as a file named after the bill.
        /// </summary>
        private void PostData(ConsumptionInfo consumption, List<ConsumptionPaymentInfo> payments, List<OrderDishInfo> dishes)
        {
            try
            {
                // The base name is SerialNumber, an underscore and BillDate as yyyyMMddHHmmss,
                // with no extension; ".txt" or ".errortxt" is appended only when the file is
                // written.
                var filename = Path.Combine(filePath, consumption.SerialNumber + "_" + consumption.BillDate.ToString("yyyyMMddHHmmss"));
                // These lookup lists are loaded again for every bill. If one of them is null, the
                // first Find on it throws and only the outer catch runs, so that bill is neither
                // posted nor saved for retry.
                var allPaymentPattern = PaymentPatternBiz.Instance.FindAllPaymentPatternList();
                var allDish = DishBiz.Instance.FindAllDishList();
                var allStaff = StaffBiz.Instance.FindStaffList();
                var allDishType = DishCategoryBiz.Instance.FindDishTypesList();
                YinHuPosData data = new YinHuPosData();
                data.shop = new YinHuPosData.YinHuPosDataShop { id = YinHuPosConfig.Intance.shopCode, enabled = true, type = "Branch", name = ShopConfig.Instance.ShopName };
                data.type = "Sale";
                data.source = "Cashier";
                data.orderNo = consumption.SerialNumber;
                data.state = "Finish";
                // The zzz specifier appends the local UTC offset, such as +08:00, and the same
                // format is used for every timestamp in the payload.
                data.orderTime = consumption.BillDate.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz");
                data.items = new List<YinHuPosData.Item>();
                if (dishes != null && dishes.Count > 0)
                {
                    // Each order dish becomes one item, and every item carries its own order block
                    // holding all of the bill's payments. As a result, the payments appear once
                    // per item and again in the top-level payItems.
                    dishes.ForEach(dish =>
                    {
                        var item = new YinHuPosData.Item();
                        item.state = "Processing";
                        item.source = "Cashier";
                        item.basePrice = dish.SalePrice;
                        item.count = dish.DishNum;
                        item.returnCount = dish.DishReturnCount;
                        item.discountPrice = dish.DiscountAmount;
                        item.given = dish.IsFreeDish == 1;
                        item.useWithMember = consumption.MemberCardId > 0;
                        // A fresh hyphen-free GUID is made on each build, so a re-send from an
                        // .errortxt file reuses the saved ids, while a new PostData run for the
                        // same bill produces new ones.
                        item.uniqueId = Guid.NewGuid().ToString().Replace("-", "");
                        item.uniqueCombo = dish.BelongOrderDishId.ToString();
                        item.optionPrice = dish.ActualCookingPrice;
                        item.optionPriceInDiscount = 0;
                        item.totalPrice = dish.SalePrice;
                        item.totalAmount = dish.DishSaleAmount;//--总金额
                        item.discountAmount = dish.DiscountAmount;//--单品总优惠
                        item.amount = dish.AfterDiscountAmount;//---优惠后总金额
                        item.actualPrice = dish.AfterDiscountPrice;//---优惠后金额
                        item.discountItems = new List<string>();
                        item.product = new YinHuPosData.Product();
                        item.product.id = dish.DishId;
                        item.product.name = dish.DishName;
                        // The barcode comes from the catalogue by DishId and falls back to an
                        // empty string when the dish is no longer listed.
                        item.product.barcode = allDish.Find(x => x.DishId == dish.DishId)?.DishSerial ?? string.Empty;
                        item.product.abc = "abc";
                        item.product.type = "Normal";
                        item.product.categoryId = dish.DishTypeId;
                        // Both the category and big-category fields use the dish's own type id and
                        // name, unlike PostDishList, which sends the parent type's name as the
                        // parent.
                        item.product.bigCategoryId = dish.DishTypeId;
                        item.product.categoryName = allDishType.Find(x => x.DishTypeId == dish.DishTypeId)?.DishTypeName ?? string.Empty;
                        item.product.bigCategoryName = allDishType.Find(x => x.DishTypeId == dish.DishTypeId)?.DishTypeName ?? string.Empty;

                        item.productEntity = new YinHuPosData.ProductEntity();
                        item.productEntity.id = dish.DishId;
                        item.productEntity.name = dish.DishName;
                        item.productEntity.barcode = allDish.Find(x => x.DishId == dish.DishId)?.DishSerial ?? string.Empty;
                        item.productEntity.abc = "abc";
                        item.productEntity.type = "Normal";
                        item.productEntity.buyPrice = dish.DishPrice;

                        item.updateAt = dish.OrderDate.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz");
                        item.createAt = dish.OrderDate.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz");
                        item.modified = false;
                        item.totalCount = dish.DishNum;
                        item.order = new YinHuPosData.Order();
                        item.order.id = consumption.ConsumptionId;
                        item.order.orderNo = consumption.SerialNumber;

                        item.order.deskName = "deskName";
                        item.order.shop = new YinHuPosData.OrderShop { id = YinHuPosConfig.Intance.shopCode, enabled = true, type = "Branch", name = ShopConfig.Instance.ShopName };

                        // The order amount is the bill's NeedPayAmount, not a per-item figure.
                        item.order.amount = consumption.NeedPayAmount;
                        item.order.updateAt = dish.OrderDate.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz");
                        item.order.createAt = dish.OrderDate.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz");
                        item.order.payItems = new List<YinHuPosData.OrderPayItem>();
                        if (payments != null && payments.Count > 0)
                        {
                            payments.ForEach(pay =>
                            {
                                var payItem = new YinHuPosData.OrderPayItem();
                                payItem.id = pay.PaymentId;
                                payItem.shop = new YinHuPosData.PurpleShop { id = YinHuPosConfig.Intance.shopCode, enabled = true, type = "Branch", name = ShopConfig.Instance.ShopName };
                                payItem.time = pay.CreatedOn.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz");
                                payItem.state = 0;
                                payItem.payPosition = "Local";
                                payItem.payOrderId = pay.ConsumptionId.ToString();
                                payItem.uniqueNo = "uniqueNo";
                                payItem.payId = pay.PaymentTypeId.ToString();
                                // The payment name here is looked up from the payment patterns by
                                // PaymentTypeId, whereas the top-level pay items below always send
                                // "Cash" as the name.
                                payItem.payName = allPaymentPattern.Find(p => p.PaymentPatternId == pay.PaymentTypeId)?.PaymentPatternName ?? "";
                                payItem.givePoint = false;
                                payItem.giveTicket = false;
                                payItem.giveInvoice = false;
                                payItem.feeRate = 0;
                                payItem.fee = 0;
                                // type is "Cash" for every payment whatever its PaymentTypeId, in
                                // both pay-item lists.
                                payItem.type = "Cash";
                                payItem.amount = pay.PaymentMoney;
                                payItem.actualAmount = pay.SaleIncome;
                                payItem.refundAmount = 00;
                                payItem.otherRefundAmount = 0;
                                payItem.discountType = 0;
                                payItem.discountAmount = 00;
                                payItem.invoiceAmount = 0;
                                payItem.@operator = new YinHuPosData.PurpleOperator();
                                payItem.@operator.id = pay.CreatedBy;
                                payItem.@operator.userNo = allStaff.Find(z => z.StaffId == pay.CreatedBy)?.StaffSerial ?? "";
                                payItem.@operator.name = allStaff.Find(z => z.StaffId == pay.CreatedBy)?.StaffName ?? "";

                                payItem.cashier = new YinHuPosData.PurpleCashier();
                                payItem.cashier.id = pay.CreatedBy;
                                payItem.cashier.cashierId = pay.CreatedBy;
                                payItem.cashier.name = allStaff.Find(z => z.StaffId == pay.CreatedBy)?.StaffName ?? "";
                                payItem.paymentId = pay.PaymentId;

                                payItem.updateAt = pay.CreatedOn.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz");
                                payItem.createAt = pay.CreatedOn.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz");

                                item.order.payItems.Add(payItem);
                            });
                        }

                        item.comboId = 0;
                        data.items.Add(item);
                    });
                }

                data.payTime = consumption.BillDate.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz");
                data.roundMode = 0;
                data.totalAmount = consumption.NeedPayAmount;
                data.giveAmount = consumption.PreferentialAmount;
                data.specialAmount = consumption.SpecialPreferentialAmount;
                data.itemDiscountAmount = consumption.DiscountAmount;
                data.discountAmount = consumption.DiscountAmount;
                data.serviceFee = consumption.ServiceFee;
                data.serviceFeeInLow = false;
                data.lowAmountLimit = 0;
                data.lowAmount = 0;
                data.deliveryAmount = 0;
                data.payAmount = consumption.NeedPayAmount;
                data.changeAmount = consumption.ChangeMoney;
                // The same bill payments are mapped again into the top-level list, using the
                // Fluffy* shop, operator and cashier types instead of the Purple* ones.
                data.payItems = new List<DALLALIN.RMS.Services.ExternalSystems.YinHuPosData.YinHuPosDataPayItem>();
                if (payments != null && payments.Count > 0)
                {
                    payments.ForEach(pay =>
                    {
                        var payItem = new YinHuPosData.YinHuPosDataPayItem();
                        payItem.shop = new YinHuPosData.FluffyShop { id = YinHuPosConfig.Intance.shopCode, enabled = true, type = "Branch", name = ShopConfig.Instance.ShopName };
                        payItem.time = pay.CreatedOn.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz");
                        payItem.state = 0;
                        payItem.payPosition = "Local";
                        payItem.payOrderId = pay.ConsumptionId.ToString();
                        payItem.uniqueNo = "uniqueNo";
                        payItem.payId = pay.PaymentTypeId.ToString();
                        payItem.payName = "Cash";
                        payItem.givePoint = false;
                        payItem.giveTicket = false;
                        payItem.giveInvoice = false;
                        payItem.feeRate = 0;
                        payItem.fee = 0;
                        payItem.type = "Cash";
                        payItem.amount = pay.PaymentMoney;
                        payItem.actualAmount = pay.SaleIncome;
                        payItem.refundAmount = 0;
                        payItem.otherRefundAmount = 0;
                        payItem.discountType = 0;
                        payItem.discountAmount = 0;
                        payItem.invoiceAmount = 0;
                        payItem.@operator = new YinHuPosData.FluffyOperator();
                        payItem.@operator.id = pay.CreatedBy;
                        payItem.@operator.userNo = allStaff.Find(z => z.StaffId == pay.CreatedBy)?.StaffSerial ?? "";
                        payItem.@operator.name = allStaff.Find(z => z.StaffId == pay.CreatedBy)?.StaffName ?? "";

                        payItem.cashier = new YinHuPosData.FluffyCashier();
                        payItem.cashier.id = pay.CreatedBy;
                        payItem.cashier.cashierId = pay.CreatedBy;
                        payItem.cashier.name = allStaff.Find(z => z.StaffId == pay.CreatedBy)?.StaffName ?? "";
                        payItem.paymentId = pay.PaymentId;
                        data.payItems.Add(payItem);
                    });
                }

                // subAmount, amount, totalAmount and payAmount all carry NeedPayAmount, while
                // income carries the bill's SaleIncome.
                data.subAmount = consumption.NeedPayAmount;
                data.amount = consumption.NeedPayAmount;
                data.income = consumption.SaleIncome;
                data.payDiscountAmount = consumption.DiscountAmount;
                data.hasInvoice = false;
                data.updateAt = consumption.BillDate.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz");
                data.createAt = consumption.BillDate.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz");

                // This inner try separates a failed post from a failed build, so only a fully
                // built payload is written to .errortxt for PostFailData to retry.
                try
                {
                    var result = NetUtil.Post(YinHuPosConfig.Intance.domain + "/api/cashier/sync/Order", JsonConvert.SerializeObject(data), "Authorization: " + YinHuPosConfig.Intance.apiToken);
                    // Any non-empty response counts as success. An empty response writes no file
                    // at all, so that bill is not picked up by PostFailData.
                    if (!string.IsNullOrEmpty(result))
                    {
                        SerializerUtil.SerializeToFileWithJSON(data, filename + ".txt");
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error("上传[银狐POS]数据异常", ex);
                    // The .errortxt extension is what PostFailData searches for, so this file
                    // becomes the retry queue entry for the bill.
                    SerializerUtil.SerializeToFileWithJSON(data, filename + ".errortxt");
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("上传[银狐POS]数据异常", ex);
            }
        }

        /// <summary>
        /// Retries uploads whose post threw earlier, by replaying the saved payloads unchanged to
        /// the same order-sync endpoint.
        /// </summary>
        public void PostFailData()
        {
            if (IsEnabled)
            {
                string path = filePath;
                // If the folder has never been created, there is nothing to retry.
                if (!Directory.Exists(path))
                {
                    return;
                }
                // Each file is handled on its own; a failure is logged and the file is left in
                // place for the next call.
                foreach (var file in Directory.GetFiles(path, "*.errortxt"))
                {
                    try
                    {
                        // The saved payload is deserialized and serialized again, so the retry
                        // sends the same field values, including the stored uniqueIds.
                        var data = SerializerUtil.DeserializeFormFileWithJSON<YinHuPosData>(file);
                        var result = NetUtil.Post(YinHuPosConfig.Intance.domain + "/api/cashier/sync/Order", JsonConvert.SerializeObject(data), "Authorization: " + YinHuPosConfig.Intance.apiToken);
                        if (!string.IsNullOrEmpty(result))
                        {
                            // The file is deleted only after a non-empty response, and unlike a
                            // first-time success no .txt copy is written.
                            File.Delete(file);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogUtil.Error("上传银狐POS供应链error", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Entry point for a settlement batch. The folder is created before the empty check, so it
        /// exists even when there is nothing to send.
        /// </summary>
        public void PostData(ConsumptionExternalDTO consumptions)
        {
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }
            if (consumptions == null || consumptions.Consumptions.Count <= 0)
            {
                return;
            }
            // The catalogue is pushed once per batch, before any order, and its failure does not
            // stop the orders.
            PostDishList();
            consumptions.Consumptions.ForEach(c =>
            {
                // Payments are matched on ConsumptionId, and dishes on DiningOrderId equal to the
                // bill's ConsumptionId; a bill with no matches is still posted, with empty item
                // and payment lists.
                List<ConsumptionPaymentInfo> payments = consumptions.Payments.FindAll(x => x.ConsumptionId == c.ConsumptionId);
                List<OrderDishInfo> dishes = consumptions.OrderDishes.FindAll(x => x.DiningOrderId == c.ConsumptionId);
                PostData(c, payments, dishes);
            });

        }
    }
}
