/*
 * Serves a pad client's ordering and sell-out screens through business singletons such as
 * OrderBiz.Instance, DishBiz.Instance and DishSaleOutBiz.Instance. It builds the replacement-dish
 * options of a package item with sold-out flags, and sends the dishes of chosen categories to the
 * kitchen. It also lists the dishes a device may mark as sold out, and writes or deletes sell-out
 * records. Sending to the kitchen runs in a fixed order: it stores the kitchen remark, posts one
 * KDS cross message, then renders kitchen tickets and returns them for local printing. The
 * sell-out methods read the current record first, then either add a new one or change the loaded
 * one before saving portion rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using Garlavex.Framework.Common;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.Print.PrintEngine;
using DALLALIN.RMS.DTO.DataModel.ViewModels;
using Newtonsoft.Json;
using System.Net.Http;
using DALLALIN.RMS.BusinessLogicCommon;
using MySql.Data.MySqlClient;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using static DALLALIN.RMS.Infrastructure.POSSystem;
using ReplacePackageDishInfo = DALLALIN.RMS.DTO.API.ApiPackageDishInfoViewModel.ReplacePackageDishInfo;

namespace DALLALIN.RMS.Services.PadApi
{
    public partial class PadApiServiceFacade
    {
        /// <summary>
        /// Maps each replacement option of a package item to a ReplacePackageDishInfo. The price is
        /// the package's SubDishPrice plus the option's PriceChanging, so 20 plus 5 gives 25 while
        /// ChangePrice keeps the 5. IsReplaceDish is always 1.
        /// </summary>
        private IList<ReplacePackageDishInfo> GetPackageReplaceDishes(PackageDishView info, List<DishSaleOutInfo> dishSaleOutInfoList)
        {
            List<ReplacePackageDishInfo> list = new List<ReplacePackageDishInfo>();
            // A null or empty replacement list returns an empty list rather than null, so callers
            // can enumerate the result without a check.
            if (null == info.ReplacePackageDishList || 0 == info.ReplacePackageDishList.Count)
            {
                return list;
            }
            info.ReplacePackageDishList.ForEach(
                o =>
                {
                    // The sell-out record is matched on o.Dish.DishId and is null when none
                    // exists. IsSaleOut is 1 only when a record exists with Num 0; a missing
                    // record or any other Num gives 0.
                    DishSaleOutInfo dishSaleOutInfo = dishSaleOutInfoList.Find(t => t.DishId == o.Dish.DishId);
                    ReplacePackageDishInfo dishInfo = new ReplacePackageDishInfo
                    {
                        PackageDishId = o.ReplacePackageDish.PackageDishReplaceId,
                        DishSerial = o.Dish.DishSerial,
                        DishName = o.Dish.DishName,
                        DishName2 = o.Dish.DishName2,
                        DishTypeId = o.Dish.DishTypeId,
                        ParentDishTypeId = o.DishCategory.ParentId,
                        DishId = o.ReplacePackageDish.DishId,
                        DishNum = o.ReplacePackageDish.DishNum,
                        DishPortions = o.CurrentDishPortion.DishPortionsName,
                        DishPortionId = o.CurrentDishPortion.DishPortionsId,
                        DishPrice = info.PackageDish.SubDishPrice + o.ReplacePackageDish.PriceChanging,
                        ChangePrice = o.ReplacePackageDish.PriceChanging,
                        IsReplaceDish = 1,
                        BigImage = GetDishImagePath(o.ReplacePackageDish.DishId, ImageType.Big),
                        MidImage = GetDishImagePath(o.ReplacePackageDish.DishId, ImageType.Mid),
                        SmallImage = GetDishImagePath(o.ReplacePackageDish.DishId, ImageType.Small),
                        IsSaleOut = dishSaleOutInfo != null ? (dishSaleOutInfo.Num == 0 ? 1 : 0) : 0,
                        IsConfirmWeight = o.Dish.IsConfirmWeight
                    };
                    list.Add(dishInfo);
                });
            return list;
        }

        /// <summary>
        /// 按照类别起菜
        /// </summary>
        /// <returns></returns>
        public dynamic TakeOrderDishByDishType(TakeOrderDishByDishTypeQueryModel query)
        {
            //检测订单是否已经结账
            DiningOrderInfo order = OrderBiz.Instance.GetOrder(query.OrderId);
            // A missing order, or one whose status is 99 or higher, is rejected before any dish is
            // touched.
            if (null == order || order.OrderStatus >= 99)
            {
                throw new MessageException("订单状态错误！");
            }
            //获取订单菜品
            List<OrderDishInfo> dishInfos = OrderBiz.Instance.GetOrderDishByOrderId(query.OrderId, false);
            // DishTypeId is refreshed from the current dish definition. A dish that can no longer
            // be found gets 0.
            dishInfos.ForEach(o =>
            {
                int? dishTypeId = DishBiz.Instance.GetDish(o.DishId)?.DishTypeId;
                o.DishTypeId =dishTypeId != null ? dishTypeId.Value : 0;
            });
            //判断类别
            List<DishTypeInfo> allDishTypes = DishCategoryBiz.Instance.FindDishTypesList();
            // At least one category id must be supplied, otherwise a MessageException stops the
            // call.
            List<int> types = query.ToArgmentDishTypeIds();
            if (types.Count == 0)
            {
                throw new MessageException("请选择要起菜的类别");
            }
            var smallTypeIds = new List<int>(); 
            var bigTypeIds = new List<int>();
            // Splits the requested ids by their parent. ParentId greater than 0 marks a
            // subcategory, anything else a top-level category. Ids that match no known category
            // are dropped without an error.
            foreach (var dtId in types)
            {
                var dtInfo = allDishTypes.Find(o => o.DishTypeId == dtId);
                if (dtInfo != null)
                {
                    if (dtInfo.ParentId > 0)
                    {
                        smallTypeIds.Add(dtId);
                    }
                    else
                    {
                        bigTypeIds.Add(dtId);
                    }
                }
            }
            List<OrderDishInfo> dishs = new List<OrderDishInfo>();
            //执行过滤
            smallTypeIds.AddRange(allDishTypes.FindAll(o => bigTypeIds.Contains(o.ParentId)).Select(o => o.DishTypeId).ToList());
            smallTypeIds = smallTypeIds.Distinct().ToList();
            // Dishes are filtered by subcategory only. If no subcategory resolves, dishs stays
            // empty, and the remark update and ticket printing below run on an empty list.
            if (smallTypeIds.Count > 0)
            {
                dishs = dishInfos.Where(o=> smallTypeIds.Contains(o.DishTypeId)).ToList();
            }
            //开始执行起菜逻辑
            //修改起菜方式，改为字段而非中间表
            KitchenRemarkType kitchenRemark = KitchenRemarkType.TakeOut;
            // Stores the TakeOut remark for the whole batch first. The loop below then recomputes
            // each in-memory KitchenRemark from its old value and the new one, so the objects
            // match what was stored before the tickets are rendered from them.
            OrderBiz.Instance.UpdateOrderDishKitchenRemark(dishs, kitchenRemark);
            dishs.ForEach(o =>
            {
                o.KitchenRemark = OrderBiz.Instance.UpdateOrderDishKitchenRemark((KitchenRemarkType)o.KitchenRemark, kitchenRemark);
            });
            //产生跨界消息给KDS端
            //一次只能为一个类别起菜的情况
            if (smallTypeIds.Count > 0)
            {
                // The table is loaded only when there is a message to send, because its name goes
                // into the message text and payload.
                DiningTableInfo dinTable = TableBiz.Instance.GetDiningTableById(order.DiningTableId);
                // Only one message is sent per call. The first subcategory that still resolves
                // names the message, the payload carries every selected subcategory, and the break
                // at the end of the body stops the loop.
                foreach (int dishTypeId in smallTypeIds )
                {
                    DishTypeInfo dt = DishCategoryBiz.Instance.GetDishTypeById(dishTypeId);
                    if (dt != null)
                    {
                        var dishTypeIds = smallTypeIds;
                        // The remark says "and other categories" when more than one selected
                        // subcategory is found in the category list, otherwise it names the single
                        // category.
                        var dishTypes = (from m in DishCategoryBiz.Instance.FindDishTypesList() where dishTypeIds.Contains(m.DishTypeId) select m);
                        var remark = dishTypes.Count() > 1 ? $"桌台[{dinTable.TableName}]的[{dt.DishTypeName}]等多个类别上菜" : $"桌台[{dinTable.TableName}]的[{dt.DishTypeName}]类别上菜";
                        // The KDS payload uses takeUpType 2 and lists all selected subcategory ids
                        // and names together with the table name.
                        CrossRemindMessageBiz.Instance.AddMessage(CrossRemindMessageDataType.DishType,dishTypeId,remark, "类别起菜" ,order.OrderId, 0, CrossMsgType.TakeUpDish, JsonConvert.SerializeObject(new KdsMsgDataForTakeupDishVModel {
                            takeUpType = 2,
                            dishTypeIds = dishTypeIds.ToList(),
                            dishTypeNames = dishTypes.Select(m => m.DishTypeName).ToList(),
                            tableName = dinTable.TableName,
                        }));
                        break;
                    }
                }
            }
            
            //执行厨单本地打印， 获取本地打印内容，并返回给客户端
            List<LocalPrintReturnResult> gridContents = PrintService.Instance.PrintKitDishBill(KitPrintType.CallUpOne, order.OrderId, dishs.Select(o => o.OrderDishId).ToList());
            // Both lists stay null when no print content comes back, so the client receives nulls
            // rather than empty lists in that case.
            List<List<ApiPrintGridViewModel>> totalBills = null;
            List<List<ApiPrintGridViewModel>> sigleBills = null;
            if (gridContents != null && gridContents.Count > 0)
            {
                totalBills = new List<List<ApiPrintGridViewModel>>();
                sigleBills = new List<List<ApiPrintGridViewModel>>();
                gridContents.ForEach(gridContent =>
                {
                    // Each ticket is handled inside its own try, so one unreadable print content
                    // is logged and the other tickets are still converted.
                    try
                    {
                        if (gridContent.Type == KitPrintWayType.KitTotalBill)
                        {
                            //总单
                            if (query.PrintTotalBill)
                            {
                                // A total ticket is only deserialized when the client asked for
                                // one. A grid with no rows is skipped.
                                PGrid printObj = SerializerUtil.DeserializeWithJSON<PGrid>(gridContent.PrintContent);
                                if (printObj != null && printObj.Rl.Count > 0)
                                {
                                    totalBills.Add(ConvertToMPOSPrintFormat(printObj));
                                }
                            }
                        }
                        else if (gridContent.Type == KitPrintWayType.KitSigleBill)
                        {
                            //区域小票
                            if (query.PrintSigleBill)
                            {
                                // An area ticket is handled the same way, gated by PrintSigleBill.
                                PGrid printObj = SerializerUtil.DeserializeWithJSON<PGrid>(gridContent.PrintContent);
                                if (printObj != null && printObj.Rl.Count > 0)
                                {
                                    sigleBills.Add(ConvertToMPOSPrintFormat(printObj));
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        //进行日志的记录，以备将来查找使用
                        LogUtil.Error($"厨单本地打印异常：{ex},{gridContent}");
                    }
                });
            }
            // Returns an anonymous object through dynamic, so the JSON field names come from these
            // property names.
            return new
            {
                TotalBills = totalBills,
                SigleBills = sigleBills
            };
        }

        /// <summary>
        /// 获取所有可供沽清的菜品
        /// </summary>
        /// <returns></returns>
        public dynamic GetDishListForSaleOut()
        {
            // The ids bound to this client device and terminal type, for data kind 3, are compared
            // with ParentId below. They therefore act as the top-level categories this device may
            // see.
            var binderBigDishTypeIds = PosComputerBiz.Instance.FindBinderDataIdbySerial(PadApiHelper.GetClientDeviceId(_request), 3, PadApiHelper.GetRegisterTerminalType(_request));
            var smallDishTypes = DishCategoryBiz.Instance.FindDishTypesList().FindAll(o => o.ParentId > 0);
            // When nothing is bound, every subcategory stays in scope.
            if (binderBigDishTypeIds != null && binderBigDishTypeIds.Count > 0)
            {
                smallDishTypes = smallDishTypes.FindAll(o => binderBigDishTypeIds.Contains(o.ParentId));
            }
            // Prices are resolved for the current time, so the unit prices returned reflect the
            // schemes active right now.
            var allDishList = OrderBiz.Instance.FindDishPriceViewList(RMSDateTime.Now);
            // Keeps dishes with DishProperty other than 2 or 3 that are enabled and orderable on
            // their own. PackageCategory must not be 3, and a package dish must also be
            // non-temporary. At least one unit is required because unitInfos is built from Units.
            allDishList = allDishList.Where(o => (int)o.Dish.DishProperty != 3 && (int)o.Dish.DishProperty != 2 && o.Dish.IsEnable == 1 && o.Dish.IsSingleOrder == 1 &&
                o.Dish.PackageCategory != 3 && (o.Dish.PackageCategory == 0 || (o.Dish.PackageCategory > 0 && o.Dish.IsTemporary == 0)) && o.Units != null && o.Units.Count > 0).ToList();
            // Restricts the dishes to the allowed subcategories. The next line then drops
            // subcategories that no longer hold any dish.
            allDishList = allDishList.FindAll(o => smallDishTypes.Exists(t => t.DishTypeId == o.DishType.DishTypeId));
            smallDishTypes = smallDishTypes.FindAll(o => allDishList.Exists(t => t.DishType.DishTypeId == o.DishTypeId));
            // Sell-out records and portion rows are returned for all dishes, not only the listed
            // ones, and the client matches them by DishId.
            var allSaleOutList = DishSaleOutBiz.Instance.FindSaleOutAllList();
            var allSaleOutPortions = DishSaleOutBiz.Instance.FindAllDishSaleOutPortions();
            return new
            {
                dishList = allDishList.Select(o => new
                {
                    o.Dish.DishId,
                    unitInfos = o.Units.OrderByDescending(t => t.IsDefault).Select(t => new
                    {
                        price = t.CurrentPrice.CurrentPrice,
                        memberDiscount = t.MemberDiscount,
                        discount = t.Discount,
                        discountType = t.DiscountType,
                        portionId = t.PortionsId,
                        priceType = t.PriceType,
                        memberPrice = t.MemberPrice.CurrentPrice,
                        specialPrice = t.SpecialPrice.CurrentPrice,
                        normalPrice = t.NormalPrice.CurrentPrice,
                        currentSchemeId = t.CurrentPrice.SchemeId,
                        normalSchemeId = t.NormalPrice.SchemeId,
                        isDoubleDiscount = t.IsDoubleDiscount,
                        memberDiscountSchemeId = t.MemberDiscountSchemeId,
                        memberSchemeId = t.MemberPrice.SchemeId,
                    }).ToList()
                }).ToList(),
                saleOutList = allSaleOutList.Select(t => new { t.DishId, t.Num, t.IsPortions, t.IsWeight, t.SaleOutType, t.PortionsMode }).ToList(),
                saleOutPortions = allSaleOutPortions.Select(t => new { t.Num, t.DishId, t.DishPortionsId, t.AvailableNum }).ToList(),
            };
        }

        /// <summary>
        /// 起菜
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public dynamic DishSaleOut(MPosDishSaleOutQueryModel query)
        {
            // The role check runs before the query is validated, so a user without the right fails
            // even on an empty request.
            CheckRole(Operation.Q起菜, "");
            // A null query or a non-positive DishId returns null without changing anything.
            if (null == query || query.DishId <= 0)
            {
                return null;
            }
            // The loaded dish supplies the name passed to AddSaleOut, and in the portion modes the
            // id used to find the existing record.
            var dishInfo = DishBiz.Instance.Get(query.DishId);
            //1沽清, 2起菜, 3定时起菜
            if (query.Type == 1)
            {
                // PortionsMode 0 marks the whole dish sold out by adding a record with SaleOutType
                // 1 and no quantity.
                if (query.PortionsMode == 0)
                {
                    DishSaleOutInfo saleOut = new DishSaleOutInfo();
                    saleOut.DishId = query.DishId;
                    saleOut.SaleOutType = 1;
                    DishSaleOutBiz.Instance.AddSaleOut(saleOut, dishInfo.Dish.DishName);
                }
                else if (query.PortionsMode == 1)
                {
                    // Both portion modes need at least one portion entry, otherwise the call
                    // returns null with no change.
                    if (null == query.DishPortionSaleout || query.DishPortionSaleout.Count <= 0)
                    {
                        return null;
                    }
                    var saleout = DishSaleOutBiz.Instance.GetDishSaleOutInfo(dishInfo.Dish.DishId);
                    // A missing record, or one without a positive id, is filled in and added. An
                    // existing record is only changed in memory here and reaches storage through
                    // SaveDishSaleOutPortions below.
                    if (saleout == null || saleout.DishSaleOutId <= 0)
                    {
                        if (saleout == null)
                        {
                            saleout = new DishSaleOutInfo();
                        }
                        saleout.DishId = query.DishId;
                        saleout.SaleOutType = 2;
                        saleout.PortionsMode = (int)DishSaleOutPortionsMode.PortionsRate;
                        // In the rate mode the dish-level Num and IsWeight come straight from the
                        // request.
                        saleout.Num = query.Num;
                        saleout.IsWeight = query.IsWeight;
                        DishSaleOutBiz.Instance.AddSaleOut(saleout, dishInfo.Dish.DishName);
                    }
                    else
                    {
                        saleout.SaleOutType = 2;
                        saleout.PortionsMode = (int)DishSaleOutPortionsMode.PortionsRate;
                        saleout.Num = query.Num;
                        saleout.IsWeight = query.IsWeight;
                    }
                    // Each requested portion becomes a row with StatusCode 1 and the request's
                    // Num. Rows built in this mode get no DishSaleOutPortionsId.
                    List<DishSaleOutPortionsInfo> listPortions = new List<DishSaleOutPortionsInfo>();
                    query.DishPortionSaleout.ForEach(portion =>
                    {
                        DishSaleOutPortionsInfo tmpPortionsInfo = new DishSaleOutPortionsInfo
                        {
                            DishId = saleout.DishId,
                            DishPortionsId = portion.DishPortionsId,
                            StatusCode = 1,
                            Num = portion.Num 
                        };
                        listPortions.Add(tmpPortionsInfo);
                    });
                    DishSaleOutBiz.Instance.SaveDishSaleOutPortions(saleout, listPortions);
                }
                else if (query.PortionsMode == 2)
                {
                    if (null == query.DishPortionSaleout || query.DishPortionSaleout.Count <= 0)
                    {
                        return null;
                    }
                    var saleout = DishSaleOutBiz.Instance.GetDishSaleOutInfo(dishInfo.Dish.DishId);
                    if (saleout == null || saleout.DishSaleOutId <= 0)
                    {
                        if (saleout == null)
                        {
                            saleout = new DishSaleOutInfo();
                        }
                        saleout.DishId = query.DishId;
                        saleout.SaleOutType = 2;
                        saleout.PortionsMode = (int)DishSaleOutPortionsMode.PortionsNum;
                        // In the count mode the dish-level Num is the sum of the portions'
                        // available counts. Portions with 3 and 5 give 8.
                        saleout.Num = query.DishPortionSaleout.Sum(x => x.AvailableNum);
                        DishSaleOutBiz.Instance.AddSaleOut(saleout, dishInfo.Dish.DishName);
                    }
                    else
                    {
                        saleout.SaleOutType = 2;
                        saleout.PortionsMode = (int)DishSaleOutPortionsMode.PortionsNum;
                        // The update path of the count mode forces IsWeight to 0.
                        saleout.IsWeight = 0;
                        saleout.Num = query.DishPortionSaleout.Sum(x => x.AvailableNum);
                    }

                    List<DishSaleOutPortionsInfo> listPortions = new List<DishSaleOutPortionsInfo>();
                    query.DishPortionSaleout.ForEach(portion =>
                    {
                        // Count-mode rows each get a new snowflake id, a fixed Num of 1 and the
                        // portion's AvailableNum from the request.
                        DishSaleOutPortionsInfo tmpPortionsInfo = new DishSaleOutPortionsInfo
                        {
                            DishSaleOutPortionsId = SnowFlakeUtil.GetId(),
                            DishId = saleout.DishId,
                            DishPortionsId = portion.DishPortionsId,
                            StatusCode = 1,
                            Num = 1,
                            AvailableNum = portion.AvailableNum
                        };
                        listPortions.Add(tmpPortionsInfo);
                    });
                    DishSaleOutBiz.Instance.SaveDishSaleOutPortions(saleout, listPortions);
                }
            }
            //2删除起菜定时
            else if (query.Type == 2)
            {
                // Type 2 removes an existing sell-out record. When no stored record exists, it
                // returns null with no change.
                DishSaleOutInfo saleout = DishSaleOutBiz.Instance.GetDishSaleOutInfo(query.DishId);
                if (saleout == null || saleout.DishSaleOutId <= 0)
                {
                    return null;
                }
                // The delete call receives a view that carries only the dish id and the record id.
                DishSaleOutBiz.Instance.DelSaleOut(new DishSaleOutView()
                {
                    DishInfo = new DishInfo() { DishId = query.DishId },
                    Info = new DishSaleOutInfo() { DishId = query.DishId, DishSaleOutId = saleout.DishSaleOutId }
                });
            }
            // Every path returns null. A Type other than 1 or 2 changes nothing.
            return null;
        }
    }
}
