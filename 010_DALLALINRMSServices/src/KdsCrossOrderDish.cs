/*
 * Builds and maintains the KDS dish-tracking records for order dishes. The public
 * CreateCrossDishData reads the global KDS config once and has the private overload assemble a
 * record from the dish, order, table, overtime and seafood-weighing settings. It then runs the
 * record through up to three auto-advance rule sets (prepare, make, pass) before appending it to
 * the caller's list or dropping it. InitCrossDishData stamps takeaway details, gathered from the
 * order's platform, onto a batch of such records. ReturnDish and ChangeCrossDishNum later adjust
 * stored records through KdsCrossDishBiz when dishes are returned or quantities change, either
 * spreading returned quantities across records or closing them and creating new ones.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.ViewModels;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// KDS划菜相关
    /// </summary>
    public class KdsCrossOrderDish
    {
        /// <summary>
        /// 创建看板数据
        /// </summary>
        /// <param name="listCrossOrderDishInfo">看板数据列表</param>
        /// <param name="dish">菜品信息</param>
        /// <param name="order">订单信息</param>
        /// <param name="mainDish">主菜信息（菜小菜单品)</param>
        public static void CreateCrossDishData(
            ref List<KdsCrossOrderDishInfo> listCrossOrderDishInfo,
            OrderDishViewModel dish,
            DiningOrderInfo order,
            OrderDishViewModel mainDish = null)
        {
            // Dishes with the BendRec property never get a record; for any other dish the list
            // grows by at most one entry per call.
            if (dish.DishProperty != Consts.RMS_DishProperty_DISH_BendRec)
            {
                // The config is read once here and handed to the private overload, which would
                // otherwise fetch it again; a missing config falls back to a default-constructed
                // one, so every flag below reads its default.
                KdsGlobalConfigVModel kdsConfig = KdsCrossDishBiz.Instance.GetKdsGlobalConfig();
                if (kdsConfig == null)
                {
                    kdsConfig = new KdsGlobalConfigVModel();
                }
                // The private overload builds the base record (stage, table name, overtime limits,
                // cooking notes); the rules below only adjust its stage, status and prepare/make
                // timestamps.
                KdsCrossOrderDishInfo kdsCrossData = CreateCrossDishData(
                    dish,
                    order,
                    mainDish,
                    kdsConfig);
                if (kdsCrossData != null)
                {
                   
                    // The flow type decides how far a record auto-prepared out of cooking is
                    // moved.
                    CrossDishFlowType flowType = kdsConfig.CrossDishFlowType;
                    // With all three auto switches off, the record is appended as built in the
                    // else branch at the end.
                    if (kdsConfig.EnableAutoPrepare
                        || kdsConfig.EnableAutoPassDish
                        || kdsConfig.EnableAutoMake)
                    {
                        // Each map entry pairs a stage (CorssStage) with a DataType and a DataId.
                        // For a given stage, a dish matches when its DishId is listed with
                        // DataType 3 or its DishTypeId with DataType 1, unless its DishId is also
                        // listed with DataType 2. Example: type 10 listed with DataType 1 and dish
                        // 55 of type 10 listed with DataType 2 leaves dish 55 unmatched.
                        var autoCrossDishMaps = KdsCrossDishBiz.Instance.FindAutoCrossDishMaps();
                        // noPass stays true unless a stage rule matches; with a null or empty map
                        // list none of the blocks below run, so the record is always kept.
                        bool noPass = true;
                        if (autoCrossDishMaps!= null && autoCrossDishMaps.Count > 0)
                        { 
                            // Only a record still in the cooking stage is eligible for
                            // auto-prepare.
                            if (kdsCrossData.CurrentStage == Consts.RMS_KdsCrossDishFlowStatus_Cooking 
                                && kdsConfig.EnableAutoPrepare)
                            {

                                //自动配菜
                                HashSet<int> donotCooking = new HashSet<int>();
                                // The null-conditional chain with its empty-list fallback always
                                // hands AddRange a sequence, and the sets make the membership
                                // tests below cheap.
                                donotCooking.AddRange(autoCrossDishMaps?.Where(t => t.CorssStage == Consts.RMS_KdsCrossDishFlowStatus_Cooking && t.DataType == 3)?.Select(t => t.DataId)?.Distinct() ?? new List<int>());
                                HashSet<int> nocooking = new HashSet<int>();
                                nocooking.AddRange(autoCrossDishMaps?.Where(t => t.CorssStage == Consts.RMS_KdsCrossDishFlowStatus_Cooking && t.DataType == 1)?.Select(t => t.DataId)?.Distinct() ?? new List<int>());

                                // The DishTypeId tested here may have been backfilled from the
                                // dish catalogue by the private overload, which writes it onto
                                // this same dish object.
                                if (donotCooking.Contains(dish.DishId)
                                    || nocooking.Contains(dish.DishTypeId))
                                {

                                    HashSet<int> donocooking = new HashSet<int>();
                                    donocooking.AddRange(autoCrossDishMaps?.Where(t => t.CorssStage == Consts.RMS_KdsCrossDishFlowStatus_Cooking && t.DataType == 2)?.Select(t => t.DataId)?.Distinct()??new List<int>());
                                    // The DataType 2 list works as an exclusion by DishId,
                                    // overriding both kinds of match above.
                                    if (!donocooking.Contains(dish.DishId))
                                    {
                                        noPass = false;
                                    }
                                }
                                //[进入KDS配菜完成]

                                if (!noPass)
                                {
                                    // Flows without a separate make step (CookOnly, PrepareMaked)
                                    // jump straight to before-serving. The two Completed flows
                                    // stop at before-make, so the auto-make block below can take
                                    // them further in the same call.
                                    if (flowType == CrossDishFlowType.CookOnly
                                        || flowType == CrossDishFlowType.PrepareMaked)
                                    {
                                        kdsCrossData.CurrentStage = Consts.RMS_KdsCrossDishFlowStatus_CookingDone_BeforeServing;
                                    }
                                    else if (flowType == CrossDishFlowType.PrepareCompleted
                                        || flowType == CrossDishFlowType.PrepareMakedCompleted)
                                    {
                                        kdsCrossData.CurrentStage = Consts.RMS_KdsCrossDishFlowStatus_CookingDone_BeforeMake;
                                    }
                                }
                            }
                            // This block runs after the prepare block so that it tests both a
                            // record that auto-prepare has just moved to before-make and one that
                            // started there.
                            if (kdsCrossData.CurrentStage == Consts.RMS_KdsCrossDishFlowStatus_CookingDone_BeforeMake && kdsConfig.EnableAutoMake)
                            {
                                //自动制作

                                //[进入不自动配菜完成后的下一状态,对比自动制作状态]
                                noPass = true;
                                HashSet<int> donotMakeDish = new HashSet<int>();
                                donotMakeDish.AddRange(autoCrossDishMaps?.Where(t => t.CorssStage == Consts.RMS_KdsCrossDishFlowStatus_CookingDone_BeforeMake && t.DataType == 3)?.Select(t => t.DataId)?.Distinct() ?? new List<int>());
                                HashSet<int> noMakeDish = new HashSet<int>();
                                noMakeDish.AddRange(autoCrossDishMaps?.Where(t => t.CorssStage == Consts.RMS_KdsCrossDishFlowStatus_CookingDone_BeforeMake && t.DataType == 1)?.Select(t => t.DataId)?.Distinct() ?? new List<int>());
                                if (donotMakeDish.Contains(dish.DishId)
                                    || noMakeDish.Contains(dish.DishTypeId))
                                {
                                    HashSet<int> donoMakeDish = new HashSet<int>();
                                    donoMakeDish.AddRange(autoCrossDishMaps?.Where(t => t.CorssStage == Consts.RMS_KdsCrossDishFlowStatus_CookingDone_BeforeMake && t.DataType == 2)?.Select(t => t.DataId)?.Distinct() ?? new List<int>());
                                    if (!donoMakeDish.Contains(dish.DishId))
                                    {
                                        noPass = false;
                                    }
                                }
                                
                                if (!noPass)
                                {
                                    kdsCrossData.CurrentStage = Consts.RMS_KdsCrossDishFlowStatus_CookingDone_BeforeServing;
                                    // In the PrepareCompleted flow, an auto-made dish also gets
                                    // the NotShow_Cancel status instead of keeping its current
                                    // one.
                                    if (flowType == CrossDishFlowType.PrepareCompleted)
                                    {
                                        kdsCrossData.StatusCode = Consts.RMS_KdsCrossDishFlowStatus_NotShow_Cancel;
                                    }
                                }
                            }

                            // Auto-pass applies only to a record whose status equals Doing and
                            // that is already at before-serving or serving-done, whether it
                            // started there or was moved by the blocks above.
                            if (kdsCrossData.StatusCode == Consts.RMS_KdsCrossDishFlowStatus_Doing)
                            {
                                if (kdsCrossData.CurrentStage == Consts.RMS_KdsCrossDishFlowStatus_CookingDone_BeforeServing
                                    || kdsCrossData.CurrentStage == Consts.RMS_KdsCrossDishFlowStatus_ServingDone)
                                {
                                    //自动传菜
                                    if (kdsConfig.EnableAutoPassDish)
                                    {
                                        // noPass is reset again for the pass-stage rules; a match
                                        // here gives the record the NotShow_Cancel status.
                                        noPass = true;
                                        HashSet<int> dongotPassDish = new HashSet<int>();
                                        dongotPassDish.AddRange(autoCrossDishMaps?.Where(t => t.CorssStage == Consts.RMS_KdsCrossDishFlowStatus_CookingDone_BeforeServing && t.DataType == 3)?.Select(t => t.DataId)?.Distinct() ?? new List<int>());
                                        HashSet<int> gotPassDish = new HashSet<int>();
                                        gotPassDish.AddRange(autoCrossDishMaps?.Where(t => t.CorssStage == Consts.RMS_KdsCrossDishFlowStatus_CookingDone_BeforeServing && t.DataType == 1)?.Select(t => t.DataId)?.Distinct() ?? new List<int>());
                                        if (dongotPassDish.Contains(dish.DishId)
                                            || gotPassDish.Contains(dish.DishTypeId))
                                        {
                                            HashSet<int> donogotPassDish = new HashSet<int>();
                                            donogotPassDish.AddRange(autoCrossDishMaps?.Where(t => t.CorssStage == Consts.RMS_KdsCrossDishFlowStatus_CookingDone_BeforeServing && t.DataType == 2)?.Select(t => t.DataId)?.Distinct() ?? new List<int>());
                                            if (!donogotPassDish.Contains(dish.DishId))
                                            {
                                                noPass = false;
                                            }
                                        }
                                        if (!noPass)
                                        {
                                            kdsCrossData.StatusCode = Consts.RMS_KdsCrossDishFlowStatus_NotShow_Cancel;
                                        }

                                    }
                                }
                            }
                        }

                        // The record is kept when the last stage evaluated found no rule match, or
                        // when its status still equals Doing; otherwise it is logged and left out
                        // of the list.
                        if (noPass || kdsCrossData.StatusCode == Consts.RMS_KdsCrossDishFlowStatus_Doing)
                        {
                            DateTime autoTime;
                            // A record moved past prepare gets its prepare weight, dispose and end
                            // times set to the dish creation time and its PrepareStage marked
                            // DoneUnexecute, so the skipped step still carries timestamps.
                            if (kdsCrossData.CurrentStage == Consts.RMS_KdsCrossDishFlowStatus_CookingDone_BeforeMake)
                            {
                                kdsCrossData.PrepareWeightTime = kdsCrossData.PrepareDisposeTime
                                    = kdsCrossData.PrepareEndTime = autoTime = kdsCrossData.CreatedOn;
                                kdsCrossData.PrepareStage = Consts.RMS_KdsCrossDishFlowStatus_DoneUnexecute;
                            }
                            else if (kdsCrossData.CurrentStage == Consts.RMS_KdsCrossDishFlowStatus_CookingDone_BeforeServing
                                || kdsCrossData.CurrentStage == Consts.RMS_KdsCrossDishFlowStatus_ServingDone)
                            {
                                // For a record past the make step as well, both the prepare and
                                // the make timestamps are filled from CreatedOn and both stages
                                // are marked DoneUnexecute.
                                kdsCrossData.PrepareWeightTime = kdsCrossData.PrepareDisposeTime
                                    = kdsCrossData.PrepareEndTime = autoTime = kdsCrossData.CreatedOn;
                                kdsCrossData.PrepareStage = Consts.RMS_KdsCrossDishFlowStatus_DoneUnexecute;
                                kdsCrossData.MakedEndTime = kdsCrossData.MakedAssignedTime
                                    = autoTime = kdsCrossData.CreatedOn;
                                kdsCrossData.MakedStage = Consts.RMS_KdsCrossDishFlowStatus_DoneUnexecute;

                            }

                            listCrossOrderDishInfo.Add(kdsCrossData);

                        }
                        else
                        {
                            LogUtil.Info($"商品[{dish.DishName},id:{dish.OrderDishId}]因自动配菜或制作或传菜不进入KDS划菜");
                        }
                    }
                    else
                    {
                        // With no auto switch enabled, the base record goes in exactly as built.
                        listCrossOrderDishInfo.Add(kdsCrossData);
                    }
                }
            }
        }


        /// <summary>
        /// Assembles one unsaved record from the dish, order and config; callers either add it to a
        /// list or pass it to KdsCrossDishBiz.Create. A null config is fetched here and, if still
        /// null, replaced by a default one.
        /// </summary>
        private static KdsCrossOrderDishInfo CreateCrossDishData(
            OrderDishViewModel dish, 
            DiningOrderInfo order,
            OrderDishViewModel mainDish,
            KdsGlobalConfigVModel config = null)
        {
            // 划菜时间
            bool isWaitCall = false;
            // Bit value 4 of KitchenRemark flags the dish as wait-call, and such a record gets
            // RMS_MinDate as its CrossBeginTime instead of the dish creation time. Example:
            // KitchenRemark 6 has that bit set, 3 does not.
            if((dish.KitchenRemark & 4) 
                == 4)
            {
                isWaitCall = true;
            }
            if(config == null)
            {
                config = KdsCrossDishBiz.Instance.GetKdsGlobalConfig();
            }
            if(config == null)
            {
                config = new KdsGlobalConfigVModel();
            }
            CrossDishFlowType flowType = config.CrossDishFlowType;
            CrossDishFlowStatus defaultStage = CrossDishFlowStatus.None;
            // Each of the four listed flow types starts the record at Prepare, and any other type
            // keeps None; CurrentStage stores this value cast to int.
            switch (flowType)
            {
                case CrossDishFlowType.CookOnly:
                    {
                        defaultStage = CrossDishFlowStatus.Prepare;
                        break;
                    }
                case CrossDishFlowType.PrepareMaked:
                case CrossDishFlowType.PrepareCompleted:
                case CrossDishFlowType.PrepareMakedCompleted:
                    {
                        defaultStage = CrossDishFlowStatus.Prepare;
                        break;
                    }
            }
            // The table name comes from the full table list and is empty when the table is not
            // found. A positive virtual serial is appended, so table A1 with serial 2 shows as
            // A1-2.
            string diningTableName = TableBiz.Instance.FindDiningTableList()
                     .Find(t => t.DiningTableId == order.DiningTableId)?.TableName??"";
            if (order.VirtualTableSerial > 0)
            {
                diningTableName += $"-{order.VirtualTableSerial}";
            }
            int oTime1 = 0, oTime2 = 0, oTime3 = 0;

            // Per-dish overtime settings are keyed by DishId and portion id, so dish 55 in portion
            // 3 looks up 55_3. When an entry exists, its three values replace the global
            // thresholds regardless of the global EnableWarn flags.
            var dishTimersDict = KdsCrossDishBiz.Instance.FindKdsDishOverTimeMaps();
            string key = $"{dish.DishId}_{dish.DishPortionsId}";
            if (!dishTimersDict.ContainsKey(key))
            {
                // Without a per-dish entry, each threshold comes from the global config only when
                // its warning is enabled; otherwise it stays 0.
                if (config.EnableWarn1)
                {
                    oTime1 = config.OverTime1;
                }
                if (config.EnableWarn2)
                {
                    oTime2 = config.OverTime2;
                }
                if (config.EnableWarn3)
                {
                    oTime3 = config.OverTime3;
                }
            }
            else
            {
                oTime1 = (int)dishTimersDict[key].OverTime1;

                oTime2 = (int)dishTimersDict[key].OverTime2;

                oTime3 = (int)dishTimersDict[key].OverTime3;
            }
            // 若未设置，默认为不预警
            if (oTime1 <= 0)
            {
                // Example: an unset OverTime2 of 0 becomes int.MaxValue, while a configured
                // OverTime1 of 15 stays 15.
                oTime1 = int.MaxValue;
            }
            if (oTime2 <= 0)
            {
                oTime2 = int.MaxValue;
            }
            if (oTime3 <= 0)
            {
                oTime3 = int.MaxValue;
            }
            KdsCrossOrderDishInfo kdsCrossOrderDishInfo;
            // A missing type id is filled from the catalogue and written back onto the caller's
            // dish object, so the later type-based lookups (type name, department, seafood and
            // auto rules) use it; an unknown dish leaves 0.
            if (dish.DishTypeId <= 0)
            {
                var data = DishBiz.Instance.GetDish(dish.DishId);
                dish.DishTypeId = data?.DishTypeId ?? 0;
            }
            // The takeaway fields get initial values here, and InitCrossDishData overwrites them
            // for a batch. DishNum is the net quantity, so 5 ordered with 2 returned gives 3.
            // IsAddDish flags any order whose OrderDishCount exceeds 1. IsConfirmWeight comes from
            // the seafood rules only in seafood mode with a Prepare starting stage; otherwise it
            // copies the dish's own value.
            kdsCrossOrderDishInfo = new KdsCrossOrderDishInfo
            {
                CreatedBy = dish.CreatedBy,
                CreatedOn = dish.CreatedOn,
                CrossBeginTime = isWaitCall ? Consts.RMS_MinDate : dish.CreatedOn,
                CrossEndTime = Consts.RMS_MinDate,
                CrossId = SnowFlakeUtil.GetId(),
                DiningTableId = order.DiningTableId,
                DiningTableName = diningTableName,
                ConsumptionId = order.ConsumptionId,
                DiningOrderId = order.OrderId,
                
                CrossStatus = 0,
                DishMark = 0,
                DishNum = dish.DishNum - dish.DishReturnCount,
                IsWaitCall = isWaitCall ? 1 : 0,
                OrderDishId = dish.OrderDishId,
                StatusCode = Consts.RMS_StatusCode_Enable,
                TimeoutType = 0,
                CurrentStage = (int)defaultStage,
                DishName = dish.DishName,
                UnitName = dish.DishPortions,
                BusinessDate = order.BusinessDate,
                CookingDesc = string.Empty,
                CreatedOrg = ShopConfig.Instance.ShopOrg,
                DishId = dish.DishId,
                DishProperty = dish.DishProperty,
                OrderSource = order.OrderSource,
                SnackType = order.SnackType,
                IsTakeout = dish.IsTakeOut,
                MakedStage = Consts.RMS_KdsCrossDishFlowStatus_XQZB,
                PrepareStage = Consts.RMS_KdsCrossDishFlowStatus_XQZB,
                Remark = order.DiningRemark,
                TakeoutPlatform = 0,
                TakeoutSerial = string.Empty,
                ServiceStage = Consts.RMS_KdsCrossDishFlowStatus_XQZB,
                UnitId = dish.DishPortionsId,
                DishTypeId = dish.DishTypeId,
                DishTypeName = DishCategoryBiz.Instance.FindDishTypesList()
                    .Find(t => t.DishTypeId == dish.DishTypeId)?.DishTypeName ?? "",
                OrderProperty = order.OrderProperty,
                IsConfirmWeight = config.EnableSeafoodMode && defaultStage == CrossDishFlowStatus.Prepare
                ?GetWeightDishCrossType(dish):dish.IsConfirmWeight,
                OverTime1 = oTime1,
                OverTime2 = oTime2,
                OverTime3 = oTime3,
                ConsumptionSerialNumber = string.Empty,
                DishCardNo = string.Empty,
                DishDepartmentId = DishDepartmentBiz.Instance.GetDishDepartment(
                    dish.DishId, dish.DishTypeId)?.DepartmentArchivesId??0,
                CrossMode = (int)flowType,
                BusinessTimespanId = order.BusinessTimespanId,
                ModifiedOn = RMSDateTime.Now,
                IsAddDish = order.OrderDishCount > 1 ? Consts.RMS_Order_IsAddOrder_AddOrder : Consts.RMS_Order_IsAddOrder_Origin
            };
            
            // Cooking requests become the JSON list stored in CookingDesc, and a null request list
            // yields an empty array.
            var kdsCookingList = (dish.DishRequestList ?? new List<OrderDishRequestMappingInfo>()).Select(t => new TmpCookingData()
            {
                Id = t.RequestId,
                Name = t.RequestName,
                Num = t.RequestNum,
                Price = t.RequestPrice
            }).ToList();
            // For a dish under a multi-main dish, an extra entry with Id -1, naming the main dish
            // and carrying its sale price, is inserted first so it heads the list.
            if(mainDish != null
                && mainDish.IsMultiMain)
            {
                kdsCookingList.Insert(0, new TmpCookingData()
                {
                    Id = -1,
                    Name = $"[主菜:{mainDish.DishName}]",
                    Num = 1,
                    Price = mainDish.SalePrice
                });
            }
            kdsCrossOrderDishInfo.CookingDesc = JsonConvert.SerializeObject(kdsCookingList);
            // Descriptions over 4000 characters are replaced with an empty JSON array rather than
            // truncated, so the stored value is still a JSON array.
            if (kdsCrossOrderDishInfo.CookingDesc != null
                && kdsCrossOrderDishInfo.CookingDesc.Length > 4000)
            {
                kdsCrossOrderDishInfo.CookingDesc = "[]";
            }
            return kdsCrossOrderDishInfo;
        }

        /// <summary>
        /// Shape of one CookingDesc entry; Json.NET writes the property names Id, Name, Num and
        /// Price as the JSON keys.
        /// </summary>
        class TmpCookingData
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public decimal Num { get; set; }
            public decimal Price { get; set; }
        }

        /// <summary>
        /// 获取称重菜品类型
        /// </summary>
        /// <param name="dish"></param>
        /// <returns></returns>
        private static int GetWeightDishCrossType(OrderDishViewModel dish)
        {
            // Decides IsConfirmWeight under seafood mode. BillSale dishes keep their value, and so
            // does a dish excluded by DishId (DataType 2). A dish matched by DishId (DataType 3)
            // or by DishTypeId (DataType 1) gets 4, and any other dish keeps its own value.
            if (dish.IsConfirmWeight == Consts.RMS_OrderDish_IsConfirmWeight_By_BillSale)
            {
                return dish.IsConfirmWeight;
            }
            var seafoodDishMapList = KdsCrossDishBiz.Instance.FindSeafoodDishMaps();
            HashSet<int> donotPrepare = new HashSet<int>();
            // The exclusion is checked first, so a dish listed under DataType 2 that also matches
            // by its type still keeps its own value.
            donotPrepare.AddRange(seafoodDishMapList?.Where(t => t.DataType == 2)?.Select(t => t.DataId)?.Distinct() ?? new List<int>());
            if (donotPrepare.Contains(dish.DishId))
            {
                return dish.IsConfirmWeight;
            }
            //记录是否进入kds是否需要称重
            HashSet<int> nopreparePass = new HashSet<int>();
            nopreparePass.AddRange(seafoodDishMapList?.Where(t => t.DataType == 3)?.Select(t => t.DataId)?.Distinct() ?? new List<int>());
            HashSet<int> prepare = new HashSet<int>();
            prepare.AddRange(seafoodDishMapList?.Where(t => t.DataType == 1)?.Select(t => t.DataId)?.Distinct() ?? new List<int>());
            if (nopreparePass.Contains(dish.DishId) || prepare.Contains(dish.DishTypeId))
            {
                // 4 is the value that ChangeCrossDishNum turns into 5, rather than 3, when a
                // single record's quantity is changed.
                return 4;
            }
            return dish.IsConfirmWeight;
        }

        /// <summary>
        /// 追加看板数据
        /// </summary>
        /// <param name="listKdsCrossOrderDishInfo">看板数据列表</param>
        /// <param name="order">订单数据</param>
        /// <param name="log">订单日志数据</param>
        public static void InitCrossDishData(
            List<KdsCrossOrderDishInfo> listKdsCrossOrderDishInfo, 
            DiningOrderInfo order,
            DiningOrderLogInfo log = null,
            int onlineOrderId = 0)
        {
            // Gathers takeaway details once per order and stamps them on every record in the list.
            // For a non-takeaway order, only the remark (taken from the log, if one is given) and
            // the snack-take number are used.
            int snackType = order.SnackType;
            string takeoutSerial = string.Empty;
            string remark = string.Empty;
            int takeoutPlatform = 0;
            bool isLeaveOut = false;
            DateTime expectArriveTime = DateTime.MinValue;
            // The sources are checked in this order: Meituan, Eleme, Douyin, JD, a booked online
            // order, and finally the onlineOrderId argument; the first match wins.
            if (snackType == Consts.RMS_Order_SnackType_Takeaway)
            {
                if (order.OrderSource == Consts.RMS_Order_OrderSource_MeiTuan)
                {
                    var mtTakeotMain = MtTakeoutOrderBiz.Instance.GetByRMSOrderId(order.OrderId);
                    // A missing platform record gives the serial "0", which is not blank, so the
                    // SnackTakeNumber fallback below does not replace it. The Douyin and online
                    // branches can yield null, which does fall back.
                    takeoutSerial = (mtTakeotMain?.DaySeq ?? 0).ToString();
                    remark = PrintUnitl.FormatMtCaution(mtTakeotMain?.Caution);
                    takeoutPlatform = Consts.RMS_PrintPlat_MeiTuan;
                    isLeaveOut = mtTakeotMain?.PickType == 1;
                    // A missing record or a DeliveryTime of 0 leaves MinValue; otherwise
                    // DateTimeUtil.GetDateTime converts the stored number.
                    expectArriveTime = mtTakeotMain == null || mtTakeotMain.DeliveryTime == 0
                        ? DateTime.MinValue
                        : DateTimeUtil.GetDateTime(mtTakeotMain.DeliveryTime);
                }
                else if (order.OrderSource == Consts.RMS_Order_OrderSource_ELeMe)
                {
                    var elmTakeoutMain = ElmTakeoutOrderBiz.Instance.GetByRMSOrderId(order.OrderId);
                    takeoutSerial = (elmTakeoutMain?.Order?.DaySn ?? 0).ToString();
                    remark = elmTakeoutMain?.Order?.Description;
                    takeoutPlatform = Consts.RMS_PrintPlat_ELeme;
                    isLeaveOut = elmTakeoutMain?.Order?.Book == 1;
                    expectArriveTime = elmTakeoutMain?.Order?.DeliverTime ?? DateTime.MinValue;
                }
                else if (order.OrderSource == Consts.RMS_Order_OrderSource_DouYin)
                {
                    var dyTakeoutMaindetail = DyTakeoutOrderBiz.Instance.GetByRMSOrderId(order.OrderId);
                    takeoutSerial = dyTakeoutMaindetail?.Order?.shopNumber;
                    remark = dyTakeoutMaindetail?.Order?.remark;
                    takeoutPlatform = Consts.RMS_PrintPlat_DouYin;
                    isLeaveOut = dyTakeoutMaindetail?.Order?.isBook == 1;
                    expectArriveTime = dyTakeoutMaindetail?.Order?.sysExpectTime ?? DateTime.MinValue;
                }else if (order.OrderSource == Consts.RMS_Order_OrderSource_JingDong)
                {
                    var jdTakeotMain = JdTakeoutOrderBiz.Instance.GetByRMSOrderId(order.OrderId);
                    takeoutSerial = (jdTakeotMain?.Order?.OrderNum ?? 0).ToString();
                    remark = jdTakeotMain?.Order?.BuyerRemark;
                    takeoutPlatform = Consts.RMS_PrintPlat_JingDong;
                    isLeaveOut = jdTakeotMain?.Order?.DeliveryCarrierNo == "9999";
                    // The expected time is recorded only for orders not flagged
                    // IsDjAgingImmediately; for flagged orders it stays MinValue.
                    if (!(jdTakeotMain?.Order?.IsDjAgingImmediately??false))
                    {
                        expectArriveTime = jdTakeotMain?.Order?.OrderPreEndDeliveryTime ?? DateTime.MinValue;
                    }
                }
                else if (order.BookOrderId > 0)
                {
                    OlOnlineOrderInfo onlineOrder = null;
                    OlTakeoutInfo takeout = null;
                    // Both objects start null and are filled through ref, and every read below is
                    // null-conditional.
                    TakeoutBiz.Instance.GetOnlineOrderInfo(order.BookOrderId, ref onlineOrder, ref takeout);
                    takeoutSerial = takeout?.ShortOrderNo;
                    remark = onlineOrder?.UserRemark;

                    isLeaveOut = takeout?.SelfTaken == 1;
                    expectArriveTime = takeout?.ExpectedArrival ?? DateTime.MinValue;
                    // Only online orders from the WM platform set a print platform; all others
                    // keep 0.
                    if (onlineOrder?.OrderPlatform == Consts.RMS_OL_DishOrigin_WM)
                    {
                        takeoutPlatform = Consts.RMS_PrintPlat_WaiMai;
                    }
                }
                else if (onlineOrderId > 0)
                {
                    // Without platform or booking data, only the user remark is looked up.
                    remark = OnlineOrderMappingBiz.Instance.GetOnlineOrderUserRemark(onlineOrderId);
                }
               
            }
            else
            {
                remark = log?.Remark;
            }
            // A null, empty or whitespace serial falls back to the order's snack-take number.
            if(takeoutSerial.IsNullEmptyWhiteSpace())
            {
                takeoutSerial = order.SnackTakeNumber;
            }
            // Every record gets the same values, with a null serial or remark stored as an empty
            // string.
            foreach (KdsCrossOrderDishInfo kdsCrossOrderDishInfo in listKdsCrossOrderDishInfo)
            {
                kdsCrossOrderDishInfo.SnackType = order.SnackType;
                kdsCrossOrderDishInfo.TakeoutSerial = takeoutSerial??"";
                kdsCrossOrderDishInfo.Remark = remark??"";
                kdsCrossOrderDishInfo.TakeoutPlatform = takeoutPlatform;
                kdsCrossOrderDishInfo.OrderSource = order.OrderSource;
                if(isLeaveOut){
                    kdsCrossOrderDishInfo.TakeoutDeliveryTime = Consts.NullDateTime;
                }
                kdsCrossOrderDishInfo.TakeoutDeliveryTime = expectArriveTime;
            }
        }

        /// <summary>
        /// 退菜后，修改看板上的已退数量
        /// </summary>
        /// <param name="orderDishInfo"></param>
        public static void ReturnDish(OrderDishInfo orderDishInfo)
        {
            // Nothing happens for a null dish or for one that has no records.
            if (orderDishInfo == null)
            {
                return;
            }
            // The returned quantity is spread across all records that belong to this order dish.
            List<KdsCrossOrderDishInfo> listByOrderDishId = KdsCrossDishBiz.Instance.FindByOrderDishId(orderDishInfo.OrderDishId);
            if (listByOrderDishId.Count == 0)
            {
                return;
            }
            // With exactly one record for a tea product or a dish not sold by BillSale weighing,
            // the total is written directly. The ReturnDish mark is set only on the first return
            // (ReturnDishNum 0), and ReturnDishNum then becomes DishReturnCount.
            if (listByOrderDishId.Count == 1)
            {
                if (orderDishInfo.TeaType == Consts.RMS_OrderDish_TeaType_TeaProduct 
                    || orderDishInfo.IsConfirmWeight != Consts.RMS_OrderDish_IsConfirmWeight_By_BillSale)
                {
                    KdsCrossOrderDishInfo firstDish = listByOrderDishId[0];
                    if (firstDish.ReturnDishNum == 0)
                    {
                        KdsCrossDishBiz.Instance.SetCrossDishMark(firstDish.CrossId, CrossDishMarkType.ReturnDish);
                    }
                    KdsCrossDishBiz.Instance.UpdateReturnNum(firstDish.CrossId, orderDishInfo.DishReturnCount);
                    return;
                }
            }
            // With several records, only BillSale non-tea dishes are redistributed; other dishes
            // return unchanged.
            if (orderDishInfo.TeaType == Consts.RMS_OrderDish_TeaType_TeaProduct 
                || orderDishInfo.IsConfirmWeight != Consts.RMS_OrderDish_IsConfirmWeight_By_BillSale)
            {
                return;
            }
            // Sums DishNum over active KDS records flagged is_return_dish that belong to active
            // order dishes whose return_order_dish_id points at this one. That amount is
            // subtracted from what gets spread below, and a null sum converts to 0.
            decimal outDishResetNum = TryConvertUtil.ToDecimal(DbUtil.DataManager.IData.ExecuteScalar(
                    $@"SELECT SUM(dish_num) FROM kds_cross_order_dish od
 INNER JOIN (
	SELECT d.order_dish_id FROM order_dish d WHERE d.return_order_dish_id={orderDishInfo.OrderDishId} AND d.status_code=1
 ) t1 ON od.order_dish_id = t1.order_dish_id AND od.is_return_dish=1 AND od.status_code=1"),0);
            decimal dishKdsReturnNum = listByOrderDishId.Sum((o) => o.ReturnDishNum);
            // Example: DishReturnCount 5, with 2 already recorded across the records and 1 from
            // the query, gives a deltaNum of 2.
            decimal deltaNum = orderDishInfo.DishReturnCount - dishKdsReturnNum-outDishResetNum;

            // OrderBy on a bool puts false first, so crossed records (CrossStatus not 0) come
            // before uncrossed ones, each group newest first; the second pass walks this order.
            List<KdsCrossOrderDishInfo> donnotCookList = listByOrderDishId
                .OrderBy(o=>o.CrossStatus==0).ThenByDescending(o=>o.CreatedOn)/* 订单时间降序 */
                .ToList();
            // The first pass takes uncrossed records only, starting with those that already have
            // the most returned, and skips any record that is already full.
            foreach (KdsCrossOrderDishInfo crossDish in donnotCookList.FindAll(o => o.CrossStatus == 0)
                .OrderByDescending(o => o.ReturnDishNum/* 已退数量降序 */).ToList())
            {
                if (crossDish.ReturnDishNum >= crossDish.DishNum)
                {
                    continue;
                }
                else
                {
                    // Example: deltaNum 4 against a record with DishNum 3 and ReturnDishNum 0
                    // fills it to 3 and leaves 1, whereas deltaNum 2 would set ReturnDishNum to 2
                    // and stop. The local object is updated too, so the second pass sees the new
                    // counts.
                    if (deltaNum > crossDish.DishNum-crossDish.ReturnDishNum)
                    {
                        KdsCrossDishBiz.Instance.SetCrossDishMark(crossDish.CrossId, CrossDishMarkType.ReturnDish);
                        KdsCrossDishBiz.Instance.UpdateReturnNum(crossDish.CrossId, crossDish.DishNum);
                        deltaNum -= crossDish.DishNum - crossDish.ReturnDishNum;
                        crossDish.ReturnDishNum = crossDish.DishNum;
                    }
                    else
                    {
                        crossDish.ReturnDishNum += deltaNum;
                        KdsCrossDishBiz.Instance.SetCrossDishMark(crossDish.CrossId, CrossDishMarkType.ReturnDish);
                        KdsCrossDishBiz.Instance.UpdateReturnNum(crossDish.CrossId, crossDish.ReturnDishNum);
                        deltaNum = 0;
                        break;
                    }
                }
            }

            // Whatever the uncrossed records could not absorb is spread over all records in the
            // sorted order, crossed ones first. The mark is set only when a record gets its first
            // return, and any amount beyond the total remaining capacity is not recorded anywhere.
            if (deltaNum > 0)
            {
                decimal tmpNum = deltaNum;
                foreach (KdsCrossOrderDishInfo crossDish in donnotCookList)
                {

                    if (tmpNum <= 0)
                        break;
                    if (crossDish.DishNum <= crossDish.ReturnDishNum)
                    {
                        continue;
                    }
                    if (crossDish.ReturnDishNum == 0)
                    {
                        KdsCrossDishBiz.Instance.SetCrossDishMark(crossDish.CrossId, CrossDishMarkType.ReturnDish);
                    }
                    if (tmpNum > crossDish.DishNum - crossDish.ReturnDishNum)
                    {
                        tmpNum -= crossDish.DishNum - crossDish.ReturnDishNum;
                        crossDish.ReturnDishNum = crossDish.DishNum;
                        KdsCrossDishBiz.Instance.UpdateReturnNum(crossDish.CrossId, crossDish.ReturnDishNum);
                    }
                    else
                    {
                        crossDish.ReturnDishNum += tmpNum;
                        KdsCrossDishBiz.Instance.UpdateReturnNum(crossDish.CrossId, crossDish.ReturnDishNum);
                        tmpNum = 0;
                    }
                }
            }
        }

        /// <summary>
        /// 修改菜品数量
        /// 
        /// 1：拆台
        /// 2：合单
        /// </summary>
        /// <param name="orderDishId"></param>
        /// <param name="order"></param>
        public static void ChangeCrossDishNum(long orderDishId, DiningOrderInfo order)
        {
            // Does nothing while KDS is disabled. Otherwise it reloads the order's dishes to get
            // the view model and delegates, silently skipping an id that is not in the order.
            if (!KdsCrossDishBiz.EnabledKds)
            {
                return;
            }
            List<OrderDishViewModel> orderDishList = OrderBiz.Instance.GetOrderDishViewsByOrderId(order.OrderId);
            OrderDishViewModel orderDish = orderDishList.Find(t => t.OrderDishId == orderDishId);
            if (orderDish != null)
            {
                ChangeCrossDishNum(orderDish, order);
            }
        }

        /// <summary>
        /// 修改菜品数量
        /// 
        /// 1：拆台
        /// 2：合单
        /// </summary>
        /// <param name="orderDishInfo"></param>
        /// <param name="order"></param>
        public static void ChangeCrossDishNum(OrderDishViewModel orderDishInfo, DiningOrderInfo order)
        {
            if (!KdsCrossDishBiz.EnabledKds)
            {
                return;
            }
            if (orderDishInfo == null)
            {
                return;
            }
            List<KdsCrossOrderDishInfo> crossDishList =KdsCrossDishBiz.Instance.FindByOrderDishId(orderDishInfo.OrderDishId);
            // finalMarketNum is the net quantity still ordered; a dish without records is left
            // alone.
            decimal finalMarketNum = orderDishInfo.DishNum - orderDishInfo.DishReturnCount; //订单菜品总数量
            if (crossDishList.Count == 0)
            {
                return;
            }
            else
            {
                // Single record for a tea product or a non-BillSale dish: a net quantity of 0
                // closes it (StatusCode 0) only while it is uncrossed, and a crossed one is left
                // as is. Any other quantity overwrites DishNum and sets IsConfirmWeight to 5 if it
                // was 4, otherwise to 3.
                if (crossDishList.Count == 1)
                {
                    if (orderDishInfo.TeaType == Consts.RMS_OrderDish_TeaType_TeaProduct 
                        || orderDishInfo.IsConfirmWeight != Consts.RMS_OrderDish_IsConfirmWeight_By_BillSale)
                    {
                        KdsCrossOrderDishInfo firstCrossDish = crossDishList[0];
                        if (finalMarketNum == 0)
                        {
                            //只修改未划菜的为结单
                            if (firstCrossDish.CrossStatus != 0)
                            {
                                return;
                            }
                            firstCrossDish.StatusCode = 0;
                            KdsCrossDishBiz.Instance.Update(firstCrossDish, "StatusCode");
                        }
                        else
                        {
                            firstCrossDish.DishNum = finalMarketNum;
                            if (firstCrossDish.IsConfirmWeight == 4)
                            {
                                //需要重置为5-称重后流程
                                firstCrossDish.IsConfirmWeight = 5;
                            }
                            else
                            {
                                //需要重置为3-称重后流程
                                firstCrossDish.IsConfirmWeight = 3;
                            }
                            
                            KdsCrossDishBiz.Instance.Update(firstCrossDish, "DishNum,IsConfirmWeight");
                            LogUtil.Info($"在POS对KDS商品[{firstCrossDish.DishName}]称重");
                        }
                        return;
                    }
                }
                else
                {
                    // With several records, only BillSale non-tea dishes continue, and a single
                    // BillSale record also falls through to the block below.
                    if (orderDishInfo.TeaType == Consts.RMS_OrderDish_TeaType_TeaProduct 
                        || orderDishInfo.IsConfirmWeight != Consts.RMS_OrderDish_IsConfirmWeight_By_BillSale)
                    {
                        return;
                    }
                }
                {
                    // Uncrossed records are closed, then a fresh record covers whatever exceeds
                    // the quantity already done. Example: a net 6 with 2 done creates a record for
                    // 4, while a net 2 with 2 done creates nothing.
                    foreach (KdsCrossOrderDishInfo crossDish in crossDishList)
                    {
                        if (crossDish.CrossStatus == 0)
                        {
                            //将未划菜的改为结单-则pos一改为称重后订单不能修改数量
                            crossDish.StatusCode = 0;
                            KdsCrossDishBiz.Instance.Update(crossDish, "StatusCode");
                        }
                    }
                    // Only records whose CrossStatus equals Done1orWaiting count toward the
                    // quantity already done.
                    decimal doneNum = crossDishList.FindAll(x => x.CrossStatus == Consts.RMS_KdsCrossDishFlowStatus_Done1orWaiting)
                        .Sum(x => x.DishNum);
                    if (finalMarketNum > 0 && finalMarketNum > doneNum)
                    {
                        // The private overload builds this record with a freshly fetched config
                        // and no main dish, so no multi-main entry is added and the public
                        // overload's auto-stage rules are not applied. IsConfirmWeight is then set
                        // to 3 and the record is saved directly.
                        KdsCrossOrderDishInfo crossData = CreateCrossDishData(orderDishInfo, order, null);
                        crossData.DishNum = finalMarketNum - doneNum;
                        crossData.IsConfirmWeight = 3;
                        KdsCrossDishBiz.Instance.Create(crossData);
                    }
                }
            }
        }

    }
}
