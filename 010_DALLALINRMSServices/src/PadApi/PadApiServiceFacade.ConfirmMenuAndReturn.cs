/*
 * Handles Pad API requests for an open dining order: importing an online order's dishes with fresh
 * prices, building package sub-dishes and their cooking requests, returning a dish, listing
 * reasons, and giving or cancelling free dishes. ConfirmDishMenu checks the dining order and the
 * online order, then reprices the online order and maps the valid dishes into view models with
 * image paths. DisposePackageSubDishes validates each sent sub-dish against the package, and
 * SetDishCooking attaches its cooking requests and cooking price. ReturnDish records the return,
 * posts a kitchen reminder, gathers print grids and may update sale-out stock. The free-dish
 * methods share CheckUserPresentRight for permission checks.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.API;
using DALLALIN.RMS.DTO.DataDTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.ViewModels;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Print.PrintEngine;
using DALLALIN.RMS.Services.PadApi;
using Evt.Framework.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using static DALLALIN.RMS.Infrastructure.POSSystem;
using DALLALIN.RMS.BusinessLogicCommon;


namespace DALLALIN.RMS.Services.PadApi
{
    /// <summary>
    /// 提供 FENVATEC 对应的 PadAPI 用的 Service 接口
    /// <para>从冗余代码中抽取共同部分</para>
    /// </summary>
    public partial class PadApiServiceFacade
    {
        #region 远程点餐相关操作
        /// <summary>
        /// 确认菜单
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public ConfirmDishMenuViewModel ConfirmDishMenu(ConfirmDishMenuQueryModel query)
        {
            //1、	当前桌台信息
            MemberCardViewModel curCard = null;
            // Table type and floor stay 0 when no dining order id is given, and are passed as 0 to
            // the repricing.
            int tableTypeId = 0;
            int floorId = 0;
            DiningOrderInfo dinerOrder = null;
            // Only a positive DiningOrderId loads an existing order; otherwise dinerOrder stays
            // null and the online order is checked and priced against order id 0.
            if (query.DiningOrderId > 0)
            {
                dinerOrder = OrderBiz.Instance.GetOrder(query.DiningOrderId);
                if (dinerOrder == null)
                    throw new BusinessException("订单不存在！");
                // An order with status 99 is rejected with the "already checked out" message, as
                // is a missing order or a missing table.
                if (dinerOrder.OrderStatus == 99)
                    throw new BusinessException("订单已结账！");

                // The order's table supplies the table type and floor that the repricing below
                // uses.
                DiningTableInfo curTable = TableBiz.Instance.GetDiningTableById(dinerOrder.DiningTableId);
                if (curTable == null)
                    throw new BusinessException("订单所属餐台不存在！");
                tableTypeId = curTable.DiningTableTypeId;
                floorId = curTable.FloorId;

                // The order's own member card is loaded only when MemberCardId is positive; when
                // present it takes priority over the online order's card in the repricing.
                if (dinerOrder.MemberCardId > 0)
                {
                    curCard = GetCardModel(dinerOrder.MemberCardId);
                }
            }

            //2、获取线上菜单
            PosOrderVModel onlineorders = ROMOnlineOrderProxy.Instance.GetOrders(string.Empty, 1, 1, query.MenuId, 0, 0);
            // The lookup is by query.MenuId and must return exactly one online order; zero or
            // several both throw the "menu not found" exception.
            if (onlineorders == null || onlineorders.Orders == null || onlineorders.Orders.Count != 1)
                throw new BusinessException("未找到要导入的菜单！");
            OnlineOrderVModel model = onlineorders.Orders[0];
            //精确错误判断，如果线上单绑定订单ID小于0或等于传入的订单ID视为可订单, 否则提示已绑定其他订单
            if (model.Order.DiningOrderId > 0 && model.Order.DiningOrderId != (dinerOrder != null ? dinerOrder.OrderId : 0))
            {
                // Thrown when the online order is already bound to a dining order other than this
                // one; with no dining order the comparison is against 0, so any positive binding
                // is rejected.
                throw new Evt.Framework.Common.MessageException("订单已与其他餐台关联，不能导入到当前餐台");
            }

            //判断是否将线上单下到相同的订单上多次(双保险)
            var mapOnlineOrder = OnlineOrderMappingBiz.Instance.FindOnlineOrderByOnlineOrderId(model.Order.OlOrderId);
            // A mapping record for this OlOrderId means the online order was imported before, so a
            // second import is refused even if the binding check above passed.
            if (mapOnlineOrder != null)
                throw new BusinessException("已导入过，不能再导了！");

            // 3、获取已点的数量，赋给特价点菜数量
            //修改线上单重复导入后出现负数BUG
            List<OrderDishViewModel> orderDishList = BusinessService.Instance.GetOrderDishes(query.DiningOrderId);
            // The special-dish config collects quantities already on the order so the repricing
            // sees them. CurrentNums is raised by ExistsSpecialDishNum, then every existing order
            // dish is added. GetOrderDishes is called with query.DiningOrderId even when it is 0.
            SpecialOrderDishConfig specialDishConfig = new SpecialOrderDishConfig();
            //线上单的特价厘卡点菜数量需加上订单上的特价厘卡数量 CurrentNums
            specialDishConfig.CurrentNums += query.ExistsSpecialDishNum;
            foreach (OrderDishViewModel item in orderDishList)
            {
                specialDishConfig.AddSpecialDish(item);
            }
            // 3、异业会员卡 =>( if 无明卡 查询线上会员)
            MemberCardViewModel onlineCardModel = ObjectCopyUtil.CopyFrom<MemberCardVModel, MemberCardViewModel>(model.Card);

            // 4、重新算价格
            List<MenuOrderViewModel> newOrders = OnlineOrderService.Instance.FindOnlineOrderDishesPrice(dinerOrder != null ? dinerOrder.OrderId : 0, RMSDateTime.Now, curCard ?? onlineCardModel, tableTypeId, floorId, specialDishConfig, new List<OnlineOrderVModel> { model }, true);
            List<ConfirmDishMenuViewModel.MenuDishViewModel> dishViewList = new List<ConfirmDishMenuViewModel.MenuDishViewModel>();
            // Only the first priced order is used, matching the single online order passed in.
            // Dishes flagged disabled, deleted or sold out are dropped, so of four dishes with one
            // sold out only three reach the view.
            List<OrderDishViewModel> dishes = newOrders[0].OrderDishList.FindAll(o => !o.IsDisable && !o.IsDelete && !o.IsSaleOut).Select(o => o.OrderDish).ToList();
            dishes.ForEach(o =>
            {
                // Each priced dish becomes a view item. Amount and DishSaleAmount both take
                // DishSaleAmount. Three image paths are built from the dish id, and Cookies starts
                // empty so the loop below can fill it.
                var view = new ConfirmDishMenuViewModel.MenuDishViewModel
                {
                    OrderDishId = o.OrderDishId.ToLong(),
                    DishId = o.DishId,
                    DishName = o.DishName,
                    DiningOrderId = o.DiningOrderId.ToLong(),
                    Discount = o.Discount,
                    BelongOrderDishId = o.BelongOrderDishId.ToLong(),
                    DishNum = o.DishNum,
                    CookingPrice = o.CookingPrice,
                    Amount = o.DishSaleAmount,
                    DishPrice = o.DishPrice,
                    PackageDishId = o.PackageDishId,
                    ReplacePackageDishId = o.ReplacePackageDishId,
                    IsFreeDish = o.IsFreeDish,
                    DishPriceOrg = o.DishPriceOrg,
                    DishPriceAdd = o.DishPriceAdd,
                    DishPortionsId = o.DishPortionsId,
                    IsTakeOut = o.IsTakeOut,
                    Waiter = o.Waiter,
                    TeaType = o.TeaType,
                    KitchenRemark = o.KitchenRemark,
                    PriceType = o.PriceType,
                    DiscountType = o.DiscountType,
                    CouponOfferId = o.CouponOfferId,
                    DishSaleAmount = o.DishSaleAmount,
                    DishProperty = o.DishProperty,
                    MemberDiscount = o.MemberDiscount,
                    NormalDiscount = o.NormalDiscount,
                    PriceOfferId = o.PriceOfferId,

                    //BYOD增加字段，用于确认菜单后确认币种等
                    OnlineOrderDishId = o.OnlineOrderDishId,
                    OnlineOrderId = o.OnlineOrderId,
                    MemberCouponOfferId = o.MemberCouponOfferId,

                    BigImage = GetDishImagePath(o.DishId, ImageType.Big),
                    MidImage = GetDishImagePath(o.DishId, ImageType.Mid),
                    SmallImage = GetDishImagePath(o.DishId, ImageType.Small),
                    Cookies = new List<ApiDishCookingViewModel>()
                };
                // Each cooking request is copied into the view; the boolean IsManual becomes 1 or
                // 0.
                o.DishRequestList.ForEach(r =>
                {
                    view.Cookies.Add(new ApiDishCookingViewModel
                    {
                        DishCookingId = r.RequestId,
                        CookingName = r.RequestName,
                        DishCookingNum = r.RequestNum,
                        ReturnedDishCookingNum = r.ReturnRequestNum,
                        Price = r.RequestPrice,
                        IsManual = r.IsManual ? 1 : 0
                    });
                });
                dishViewList.Add(view);
            });
            // The image URL prefix is built from the authority of the current request, and the
            // online order id is cast from its stored type to int.
            return new ConfirmDishMenuViewModel
            {
                DishViewList = dishViewList,
                ImageUrlFix = GetImageUrlFix(this._request.RequestUri.Authority),
                OnlineOrderId = (int)model.Order.OlOrderId
            };
        }

        /// <summary>
        /// 私有方法：添加套菜内部菜品
        /// </summary>
        /// <param name="package">套菜配置</param>
        /// <param name="subDishes">服务员添加的菜品 此字段只有标准单品</param>
        /// <param name="memberCard">会员卡资料</param>
        /// <param name="tableTypeId">餐台类型ID</param>
        /// <returns>返回扩展的套菜内部菜品编号</returns>
        private List<OrderDishViewModel> DisposePackageSubDishes(PackageView package, List<ApiOrderDishViewModelNew> subDishes, MemberCardViewModel memberCard, int tableTypeId)
        {
            // Holds only sub-dishes that pass every check; a sent dish that fails a check is
            // skipped without an error, so the result can be shorter than subDishes.
            List<OrderDishViewModel> result = new List<OrderDishViewModel>();

            // 2.1、系统自动转换
            foreach (ApiOrderDishViewModelNew sendDish in subDishes)
            {
                OrderDishViewModel packageSubDishModel = null;

                // 2.1.1、逐个检查是否等于替换，如果有只能等于其中一个
                decimal replacePackageDishPrice = 0.0M;
                decimal replacePackageDishChangingPrice = 0.00M;
                // A replacement id must exist in the package's replace list, and the replaced
                // PackageDishId must exist in the package's dish list; if either is missing the
                // sent dish is skipped.
                if (sendDish.ReplacePackageDishId > 0)
                {
                    DALLALIN.RMS.DTO.DataModel.DishPackageReplaceInfo subDish = package.DishPackageReplaceList.Find(o => o.PackageDishReplaceId == sendDish.ReplacePackageDishId);
                    if (subDish == null)
                        continue;

                    bool flag = package.DishPackageList.Find(o => o.PackageDishId == subDish.PackageDishId) != null;
                    if (!flag)
                        continue;

                    // 获取正价
                    replacePackageDishPrice = ((OrderBiz.Instance.FindPackageSubDishViewList(sendDish.DishPortionsId, sendDish.DishId).Units.Find(t => t.PortionsId == sendDish.DishPortionsId).CurrentPrice.CurrentPrice + subDish.PriceChanging) / subDish.DishNum);
                    // The replacement sale price set just above is (current unit price +
                    // PriceChanging) / replacement DishNum. For example, a price of 30, a change
                    // of 6 and a DishNum of 2 give 18. The change itself is kept for DishPriceAdd.
                    replacePackageDishChangingPrice = subDish.PriceChanging;
                }
                // 2.1.2、生成套菜子菜model
                BusinessLogicCommon.Models.DishPriceModel dpModel = OrderBiz.Instance.FindPackageSubDishViewList(sendDish.DishPortionsId, sendDish.DishId);
                // With no price model for the dish and portion, the sent dish is skipped.
                if (null != dpModel)
                {
                    // 2.1.3、生成订单商品model，并补全买单必须数据
                    BusinessLogicCommon.Models.DishUnitModel du = dpModel.Units.Find(t => t.PortionsId == sendDish.DishPortionsId);
                    // The base order dish is built from the chosen portion unit and sent quantity,
                    // and is credited to the staff id of the current service user.
                    packageSubDishModel = BusinessLogicBiz.OrderOneDish(dpModel, du, sendDish.DishNum, (int)ServiceContext.Current.User.StaffId);
                    packageSubDishModel.IsTakeOut = sendDish.IsTakeOut;
                    // Only replacement sub-dishes get the recalculated sale price and price add;
                    // other sub-dishes keep what OrderOneDish set.
                    if (sendDish.ReplacePackageDishId > 0)
                    {
                        packageSubDishModel.SalePrice = replacePackageDishPrice;
                        packageSubDishModel.DishPriceAdd = replacePackageDishChangingPrice;
                    }
                    // Each returned sub-dish gets DishProperty 2 and carries the package and
                    // replacement ids from the sent dish.
                    packageSubDishModel.DishProperty = 2;
                    packageSubDishModel.PackageDishId = sendDish.PackageDishId;
                    packageSubDishModel.ReplacePackageDishId = sendDish.ReplacePackageDishId;
                    // SetDishCooking replaces the model's request list, so any requests
                    // OrderOneDish set are discarded.
                    SetDishCooking(ref packageSubDishModel, sendDish);
                    result.Add(packageSubDishModel);
                }
            }
            return result;
        }

        /// <summary>
        /// 设置菜品做法
        /// </summary>
        /// <param name="_model"></param>
        private void SetDishCooking(ref OrderDishViewModel _model, ApiOrderDishViewModelNew sendDish)
        {
            // The list is reset before any check, so the model has an empty request list even when
            // the cooking arrays are missing or mismatched; in those cases the cooking price is
            // left unchanged.
            _model.DishRequestList = new List<DALLALIN.RMS.DTO.DataModel.OrderDishRequestMappingInfo>();

            if (sendDish.DishCookingId != null && sendDish.DishCookingNum != null && sendDish.DishCooking != null && sendDish.CookingPriceGather != null)
            {
                // The four cooking arrays are read in parallel by index. If any lengths differ,
                // the method returns with an empty list and sets no cooking price.
                if (sendDish.DishCookingId.Length != sendDish.DishCookingNum.Length || sendDish.DishCookingNum.Length != sendDish.DishCooking.Length
                    || sendDish.DishCooking.Length != sendDish.CookingPriceGather.Length)
                    return;

                for (int i = 0; i < sendDish.DishCookingId.Length; i++)
                {
                    // Each request gets a new SnowFlake mapping id. Ids, prices and quantities
                    // that cannot be parsed become 0, and the returned quantity starts at 0.
                    _model.DishRequestList.Add(new DALLALIN.RMS.DTO.DataModel.OrderDishRequestMappingInfo
                    {
                        MappingId = SnowFlakeUtil.GetId(),
                        RequestId = TryConvertUtil.ToInt(sendDish.DishCookingId[i], 0),
                        RequestName = sendDish.DishCooking[i],
                        RequestPrice = TryConvertUtil.ToDecimal(sendDish.CookingPriceGather[i], 0),
                        RequestNum = TryConvertUtil.ToDecimal(sendDish.DishCookingNum[i], 0),
                        ReturnRequestNum = 0.00M
                    });
                }
                // 添加完成 提取做法配置
                _model.DishRequestList.ForEach(o =>
                {
                    // The stored request configuration overwrites the name and price sent by the
                    // client, so the client's values survive only when the id is not found. The
                    // cooking price is then the sum of (RequestNum - ReturnRequestNum) ×
                    // RequestPrice, set on both CookingPrice and ActualCookingPrice. For example,
                    // 2 × 3 plus 1 × 5 gives 11.
                    DALLALIN.RMS.DTO.DataModel.RequestInfo request = DishPracticeBiz.Instance.GetRequestInfo(o.RequestId);
                    if (request != null)
                    {
                        o.RequestName = request.RequestName;
                        o.RequestPrice = request.RequestPrice;
                    }
                });

                // 2.3、做法价格
                _model.ActualCookingPrice = _model.CookingPrice = _model.DishRequestList.Sum(o => (o.RequestNum - o.ReturnRequestNum) * o.RequestPrice);
            }
        }
        #endregion

        #region [退菜作废] startwith ReturnDish(op)
        /// <summary>
        /// 退菜
        /// </summary>
        /// <param name="op">必须字段</param>
        /// <param name="query">
        /// 非空字段：
        ///     DiningOrderId（订单id）
        ///     OrderDishId（订单菜品ID）
        ///     DishNum（退菜数量）
        ///     DishReturnReasonId（退菜原因ID）
        ///     操作员账号（用于获取当前操作人员权限及通知中操作员姓名）
        /// </param>
        /// <returns></returns>
        public object ReturnDish(ReturnDishQueryModel query, Operation op)
        {
            //1、校验reallyparam无空值 检测用户权限
            if (query.DiningOrderId <= 0 || query.OrderDishId <= 0)
                throw new BusinessException("提交的订单ID或订单商品ID不能为空！");
            // The order must exist before the lock check, because the lock is looked up by the
            // order's WholeBillId.
            DiningOrderInfo order = OrderBiz.Instance.GetOrder(query.DiningOrderId);
            if (null == order)
                throw new BusinessException("订单号不存在!");

            // The whole-bill lock is checked before the quantity and permissions are validated.
            CheckTableLocked(order.WholeBillId);

            // The quantity must be positive; the message uses the configured wording for a dish
            // return.
            if (query.DishNum <= 0)
                throw new BusinessException("提交的" + ROMConfig.ReturnDishDescption + "数量必须大于0！");
            // The authorizing user comes from the request and is passed to CreateDishReturn, which
            // performs the permission check and returns its result.
            int userId = PadApiHelper.GetOperateAuthorizer(this._request);
            // The kitchen return-print role is checked here only when IsPrintKit is 0; with 1 no
            // role check is made at this point.
            if (query.IsPrintKit == 0)
            {
                CheckRole(Operation.Kitchen_PrintReturnDish);
            }

            // 2、退菜
            PrintGridDTO<CheckUserRightResultDTO> prtReturnDish = BusinessService.Instance.CreateDishReturn(query.DiningOrderId, query.OrderDishId, query.DishNum, query.DishReturnReasonId, query.IsPrintKit == 1, userId);
            // A false flag from CreateDishReturn is raised as an AuthorizationException carrying
            // its message, so the code below runs only after a successful return.
            if (!prtReturnDish.Data.flag)
                throw new AuthorizationException(prtReturnDish.Data.Message, prtReturnDish.Data.Message);

            // The order dish and table are read after the return, and a reminder naming the table
            // and dish is posted. Its JSON payload carries returnType 1, the returned order dish
            // id and the table name.
            OrderDishInfo orderDish = OrderBiz.Instance.GetOrderDish(query.OrderDishId);
            DiningTableInfo table = TableBiz.Instance.GetDiningTableById(order.DiningTableId);
            CrossRemindMessageBiz.Instance.AddMessage(CrossRemindMessageDataType.Dish, orderDish.DishId, "桌台[" + table.TableName + "]的[" + orderDish.DishName + "]退菜", "退菜", orderDish.DiningOrderId, orderDish.OrderDishId
                , CrossMsgType.ReturnDish, JsonConvert.SerializeObject(new KdsMsgDataForReturnDishVModel
                {
                    returnType = 1,
                    orderDishIds = new List<long> { orderDish.OrderDishId },
                    tableName = table.TableName
                }));

            // These three lists of grids are returned to the caller for printing; they stay empty
            // when nothing is printed locally.
            List<List<ApiPrintGridViewModel>> totalBills = new List<List<ApiPrintGridViewModel>>();
            List<List<ApiPrintGridViewModel>> sigleBills = new List<List<ApiPrintGridViewModel>>();
            List<List<ApiPrintGridViewModel>> tableBills = new List<List<ApiPrintGridViewModel>>();
            // Always true here, because a false flag has already thrown above.
            if (prtReturnDish.Data.flag)
            {
                //处理本地打印
                if (query.IsPrintKit == 1 && prtReturnDish.ListPrtGridText != null && prtReturnDish.ListPrtGridText.Count > 0)
                    prtReturnDish.ListPrtGridText.ForEach(gridContent =>
                    {
                        // Each grid is deserialized on its own; a failure is logged and skipped,
                        // so the remaining grids are still converted.
                        try
                        {
                            //总单打印格式
                            if (gridContent.Type == KitPrintWayType.KitTotalBill)
                            {
                                // Total-bill grids are converted only when they deserialize and
                                // have at least one row.
                                PGrid pGrid = SerializerUtil.DeserializeWithJSON<PGrid>(gridContent.PrintContent);
                                if (pGrid != null && pGrid.Rl.Count > 0)
                                {
                                    totalBills.Add(ConvertToMPOSPrintFormat(pGrid));
                                }
                            }
                            //厨单打印格式
                            if (gridContent.Type == KitPrintWayType.KitSigleBill)
                            {
                                // Single kitchen-bill grids follow the same rule as total bills
                                // but go into their own list.
                                PGrid pGrid = SerializerUtil.DeserializeWithJSON<PGrid>(gridContent.PrintContent);
                                if (pGrid != null && pGrid.Rl.Count > 0)
                                {
                                    sigleBills.Add(ConvertToMPOSPrintFormat(pGrid));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The log entry includes the exception and the grid content that
                            // failed.
                            string logInfo = string.Format("厨单本地打印异常：{0},{1}", ex, gridContent);
                            DALLALIN.RMS.Infrastructure.LogUtil.Error(logInfo);
                        }
                    });


                // Table-bill grids are built only when the print setting KIT_TABLE_PRINT_MONENT is
                // 1 and a TableBillId is supplied.
                if (PrintBiz.Instance.GetPrintParamConfig().KIT_TABLE_PRINT_MONENT == 1 && query.TableBillId > 0)
                {
                    PrtOrderCollection orderInfo = new PrtOrderCollection();
                    orderInfo.Add(query.DiningOrderId, prtReturnDish.Data.Results);
                    // The collection holds only this order, so the dictionary has one key: the
                    // order id mapped to the order dish ids in the return result.
                    List<PGrid> grids = PrintBiz.Instance.GetTableBillLocalGrid(orderInfo.ListPrtOrder.ToDictionary(k => k.OrderId, v => v.ListOrderDishId), query.TableBillId, KitPrintType.ReturnDish, false);
                    if (grids != null)
                    {
                        grids.ForEach(g =>
                        {
                            List<ApiPrintGridViewModel> grid = ConvertToMPOSPrintFormat(g);
                            tableBills.Add(grid);
                        });
                    }
                }
                // The sale-out update is best effort; a failure is logged and the return still
                // reports success.
                try
                {
                    // If the return reason text contains "沽清", the dish's sale-out count is set to
                    // 0. An existing record is updated; otherwise a new record with SaleOutType 1
                    // is added.
                    if (ReasonBiz.Instance.GetReasonById(query.DishReturnReasonId).Reason.Contains("沽清"))
                    {
                        DishSaleOutInfo i = DishSaleOutBiz.Instance.GetDishSaleOutInfo(orderDish.DishId);
                        if (null != i)
                        {
                            i.Num = 0;
                            DishSaleOutBiz.Instance.UpdateSaleOutNum(i, orderDish.DishName);
                        }
                        else
                        {
                            i = new DishSaleOutInfo
                            {
                                DishId = orderDish.DishId,
                                SaleOutType = 1
                            };
                            i.Num = 0;
                            DishSaleOutBiz.Instance.AddSaleOut(i, orderDish.DishName);
                        }
                    }
                }
                catch (Exception ex) { DALLALIN.RMS.Infrastructure.LogUtil.Error("商品:" + orderDish.DishName + "退菜后沽清失败", ex); }
            }

            // The anonymous result always has ReturnCode 1 and an empty message; failures are
            // reported only through exceptions.
            return new
            {
                ReturnCode = 1,
                Message = string.Empty,
                TotalBills = totalBills,
                SigleBills = sigleBills,
                TableBills = tableBills
            };
        }
        #endregion

        #region [退菜原因] startwith GetReasonList(op)
        /// <summary>
        /// 查询原因列表
        /// </summary>
        public ApiReasonViewModel GetReasonList(ReasonType reasonType)
        {
            // Reasons of the requested type are mapped one to one into id, text and the
            // IsLostMaterial flag.
            List<ReasonInfo> eList = ReasonBiz.Instance.FindReasonList(reasonType);

            return new ApiReasonViewModel
            {
                ReasonList = eList.Select(d => new ApiReasonViewModel.Reason
                {
                    ReasonId = d.ReasonId,
                    ReasonText = d.Reason,
                    //是否为原材料
                    IsLostMaterial = d.IsLostMaterial
                }).ToList()
            };
        }
        #endregion

        #region [单品赠送/取消] startwith SetOrCanelFreeDish()
        /// <summary>
        /// Gives a dish for free or cancels a free dish, depending on its current IsFreeDish value.
        /// </summary>
        public string SetOrCanelFreeDish(SetOrCanelFreeDishQueryModel query, Operation op)
        {
            //1、校验参数
            if (query.DiningOrderId <= 0 || query.OrderDishId <= 0)
                throw new BusinessException("提交的订单ID或订单商品ID不能为空！");

            if (query.DishNum <= 0)
                throw new BusinessException("提交的赠送数量必须大于0！");

            DiningOrderInfo order = OrderBiz.Instance.GetOrder(query.DiningOrderId);
            if (null == order)
                throw new BusinessException("订单号不存在!");
            // The whole-bill lock is checked only for orders whose OrderProperty is 1.
            if (order.OrderProperty == 1)
                CheckTableLocked(order.WholeBillId);

            bool isCurrentOrderDish = false;
            // The dish is looked up in the current order dishes first, then in user order dish
            // data. isCurrentOrderDish tells SetOrCancelFreeDish which source it came from.
            OrderDishInfo dish = OrderBiz.Instance.FindOrderDishById(query.OrderDishId);
            if (dish != null) { isCurrentOrderDish = true; }
            else
            {
                dish = UserOrderDishDataBiz.Instance.GetByOrderDishId(query.OrderDishId);
                if (dish == null)
                    throw new BusinessException("操作的商品不存在！");
            }

            // IsFreeDish 0 means the dish is being given; any other value except 3 means a
            // cancellation. Value 3 is refused with the coupon-exchange message.
            bool isActive = dish.IsFreeDish == 0;
            if (dish.IsFreeDish == 3)
                throw new BusinessException("票券兑换的商品不能赠送/取消");

            int userId = PadApiHelper.GetOperateAuthorizer(this._request);
            if (isActive)
            {
                // Permission is checked only when giving; cancelling skips CheckUserPresentRight.
                CheckUserRightResultDTO crr = CheckUserPresentRight(dish, userId, query.DishNum);
                if (crr.flag == false)
                    throw new AuthorizationException(crr.Message, crr.Message);
            }

            MemberCardViewModel curCard = null;
            // The member card is fetched only when the dish is currently free with value 1 and the
            // order has a member card; otherwise null is passed.
            if (dish.IsFreeDish == 1 && order.MemberCardId > 0)
            {
                curCard = ROMMemberProxy.Instance.GetMemberInfoByCardId(order.MemberCardId);
            }

            // A new BusinessService instance is created for this call instead of the shared
            // Instance used elsewhere.
            return new BusinessService().SetOrCancelFreeDish(query.OrderDishId, query.DiningOrderId, isCurrentOrderDish, query.DishNum, query.DishFreeReasonId, userId, curCard);
        }
        #endregion

        #region [单品赠送/取消] match with CheckUserPresentRight()
        /// <summary>
        /// Runs the same present check as SetOrCanelFreeDish before the action, using a dish sent
        /// as JSON. A failure throws instead of returning false, so true is the only value
        /// returned.
        /// </summary>
        public bool CheckSetOrCancelFreeDishRight(CheckSetOrCanelFreeDishRightQueryModel query, Operation op)
        {
            if (string.IsNullOrWhiteSpace(query.Dish))
                throw new BusinessException("操作的商品不存在");

            OrderDishInfo dish = SerializerUtil.DeserializeWithJSON<OrderDishInfo>(query.Dish);
            if (dish == null)
                throw new BusinessException("操作的商品不存在");

            int userId = PadApiHelper.GetOperateAuthorizer(this._request);
            // Only a present request is checked; otherwise true is returned with no permission
            // check.
            if (query.IsPresent)
            {
                CheckUserRightResultDTO crr = CheckUserPresentRight(dish, userId, query.DishNum);
                if (crr.flag == false)
                    throw new AuthorizationException(crr.Message, crr.Message);
            }

            return true;
        }

        /// <summary>
        /// Checks run in order: order-level free limit, summary-level free limit, then per-dish
        /// give permission. Each runs only if the previous one passed, and the first failure's flag
        /// and message are returned.
        /// </summary>
        private CheckUserRightResultDTO CheckUserPresentRight(OrderDishInfo orderDish, int userId, decimal giveDishNum)
        {
            //校验赠送权限
            CheckUserRightResultDTO crr = new CheckUserRightResultDTO { flag = true, Message = string.Empty };
            if (null == orderDish)
                throw new BusinessException("传入数据有误");

            // A deep clone is priced so the caller's dish is not changed. Quantity is set to the
            // amount being given and returns are zeroed. For example, a dish of 5 with 2 returned
            // and 1 to give is priced as 1.
            OrderDishInfo newDish = ObjectCopyUtil.DeepClone(orderDish);
            newDish.DishNum = giveDishNum;

            //只计算当前赠送数量，不考虑已退菜数量
            newDish.DishReturnCount = 0M;
            OrderBiz.Instance.CalculateDishInfoAmount(newDish);
            // The original sale amount of the given quantity is what the free limits are checked
            // against.
            decimal currentGroupAmount = newDish.DishOrgSaleAmount;

            crr = OrderBiz.Instance.CheckDishFreeRoleForOrder(null, currentGroupAmount, orderDish.DiningOrderId, 0, userId);
            if (crr.flag == true)
                crr = OrderBiz.Instance.CheckDishFreeRoleForSummary(currentGroupAmount, 0, userId);

            //校验权限
            if (crr.flag == true)
            {
                // A non-empty result from the permission check with type 2 means the user lacks
                // give permission for this dish, which sets the flag to false with a message
                // naming the dish.
                var checkDishReturnList = RoleBiz.Instance.CheckReturnOrFreeDishPermission(userId, new List<int> { orderDish.DishId }, 2);
                if (checkDishReturnList.Count > 0)
                {
                    //没有菜品赠送权限
                    crr.flag = false;
                    crr.Message = "没有【" + orderDish.DishName + "】的赠送权限";
                }
            }

            return crr;
        }
        #endregion
    }
}
