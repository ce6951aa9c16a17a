/*
 * Prices a counter or phone takeout order on a clone of a ConsumptionSettle, then submits it
 * remotely and stores it locally. The constructor clears manual and full-cut discounts, switches
 * the settle to SnackSendDish mode, loads the organization's takeout settings and runs CalcFee.
 * CalcFee re-fetches dish prices, picks a full-gift and a full-cut promotion from FullCutService,
 * and decides the delivery fee. SelfTaken, UseMemberCardPreferential, MemberCard and
 * TelOrderDoNotFreeDeliveryFee only take effect on the next CalcFee, reached through
 * RefreshAmount. The amount properties and GetPreferentialDescription read what the last CalcFee
 * left. Save adds the gift to a further clone, submits it through ConvertSaveRequestModel, and
 * saves, prints and settles inside one database transaction.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Business.PrintEngine;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.DataModel.CanDao;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Transactions;

namespace DALLALIN.RMS.Services
{
    public class CreateTakeoutOrder
    {
        /// <summary>
        /// 自动带出促销是否设置外卖订单9.9元免配送费
        /// </summary>
        public bool TelOrderDoNotFreeDeliveryFee { get; set; }

        /// <summary>
        /// Clone of the settle given to the constructor; CalcFee writes all prices, fees and
        /// full-cut values into it, and Save works on a further clone of it.
        /// </summary>
        public ConsumptionSettle Settle { get; set; }

        TakeOutOrder _takeoutOrder = null;

        /// <summary>
        /// Organization takeout settings: TakeoutFreight is the base delivery fee and
        /// TakeoutNoFreightMinAmount the amount that waives it. It is never null after the
        /// constructor, because an empty instance replaces a missing one.
        /// </summary>
        BiOrganizationOnlineExtendInfo _organizationExtend;

        /// <summary>
        /// 正在使用的本单满赠
        /// </summary>
        public PreferentialGiftModel UsedTakeoutGift { get; set; }

        /// <summary>
        /// 正在使用的本单满减
        /// </summary>
        public PreferentialDeductionModel UsedTakeoutDeduction { get; set; }

        /// <summary>
        /// 是否自取
        /// </summary>
        public bool SelfTaken { get; set; }

        /// <summary>
        /// 外卖使用的会员卡
        /// </summary>
        public MemberCardViewModel MemberCard
        {
            get
            {
                return _memberCard;
            }
            set
            {
                this._memberCard = value;
            }
        }
        private MemberCardViewModel _memberCard;

        /// <summary>
        /// 是否使用会员价格
        /// </summary>
        public bool UseMemberCardPreferential { get; set; }

        /// <summary>
        /// 使用的赠品菜
        /// </summary>
        public OrderDishViewModel GiftDish { get; set; }

        /// <summary>
        /// 本次外卖配送费
        /// </summary>
        public decimal ServiceFee { get; set; }

        /// <summary>
        /// 本次外卖配送费（带出的原配送费 若免配送费 此处不变）
        /// </summary>
        public decimal SourceServiceFee { get; set; }

        /// <summary>
        /// 满减金额（满减折扣后的金额）
        /// </summary>
        public decimal FullCutMoney { get; set; }

        /// <summary>
        /// 使用的满减活动ID
        /// </summary>
        public int FullCutActivityId { get; set; }

        /// <summary>
        /// 测试(不同接入方式传入用户Id)
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// 测试 不同接入方式的外卖
        /// </summary>
        public OrderUserType UserType { get; set; }

        /// <summary>
        /// UseMemberCardPreferential starts true but MemberCard is still null, so the first CalcFee
        /// prices dishes at normal rates until a card is set and RefreshAmount is called.
        /// </summary>
        internal CreateTakeoutOrder(ConsumptionSettle settle, TakeOutOrder takeoutOrder)
        {
            //默认使用，界面上会设置一次
            UseMemberCardPreferential = true;

            // The clone keeps the pricing below from writing into the caller's settle object.
            Settle = (ConsumptionSettle)settle.Clone();

            // Manual cut and full-cut values from the incoming settle are cleared so CalcFee works
            // out the full-cut from scratch.
            Settle.Consumption.ManualCutMoney = 0;
            Settle.Consumption.FullCutActivityId = 0;

            Settle.Mode = SettleMode.SnackSendDish;
            _takeoutOrder = takeoutOrder;
            _organizationExtend = OrganizationBiz.Instance.GetCurrentOrganizationExtend();
            // With no extended info, TakeoutFreight reads as 0 through GetValueOrDefault, so no
            // delivery fee is charged.
            if(_organizationExtend == null)
            {
                _organizationExtend = new BiOrganizationOnlineExtendInfo();
            }
            CalcFee();
        }

        /// <summary>
        /// Order matters here. Dish prices are re-fetched and amounts refreshed first, because
        /// totalPayableAmount and the discount sums feed FullCutService. Fees and full-cut values
        /// are then written into both the settle and its entered order, and amounts are refreshed
        /// again so TotalPayableAmount includes them.
        /// </summary>
        void CalcFee()
        {
            List<OrderDishViewModel> allDishes = Settle.EnterOrder.AllDishes;

            // Full-cut values are reset before the first refresh so totalPayableAmount below is
            // the amount before any full-cut.
            FullCutMoney = 0;
            FullCutActivityId = 0;
            Settle.Consumption.FullCutAmount = FullCutMoney;
            Settle.Consumption.FullCutActivityId = FullCutActivityId;

            #region 重新拉起菜品价格
            // Member prices apply only when UseMemberCardPreferential is set and a card is chosen;
            // passing null prices the dishes at normal rates for the table type.
            ReFetchDishPrice qetchPrice = new ReFetchDishPrice(UseMemberCardPreferential ? MemberCard : null, Settle.EnterOrder.Table.DiningTableTypeId);
            qetchPrice.ReFetch(ref allDishes);
            
            //计算菜品折扣金额，部分折扣，整单折扣，自定义折扣等的折扣，形成折扣菜品明细
            Settle.CalculateOrderProperty();
            Settle.RefreshAllAmount();
            #endregion

            // This total can still contain the fee charged by the previous run; that part is taken
            // off again below through LastServiceFee.
            decimal totalPayableAmount = Settle.TotalPayableAmount;

            SourceServiceFee = _organizationExtend.TakeoutFreight.GetValueOrDefault();
            ServiceFee = _organizationExtend.TakeoutFreight.GetValueOrDefault();

            //自取的外卖的配送费要始终为0了，自取已经静默设置外卖方式为“预点菜”，结算后不允许配送
            if (SelfTaken)
            {
                SourceServiceFee = 0;
                ServiceFee = 0;
            }

            // Gift and deduction choices are cleared on every run so a promotion whose threshold
            // is no longer reached is dropped.
            UsedTakeoutGift = null;
            GiftDish = null;
            UsedTakeoutDeduction = null;

            // Discount, special-preferential and member-preferential amounts of all orders are
            // summed and passed to FullCutService together with the payable amount.
            decimal totalDiscountAmount = Settle.Orders.Sum(o => o.Order.DiscountAmount);
            totalDiscountAmount += Settle.Orders.Sum(o => o.Order.SpecialPreferentialAmount);
            totalDiscountAmount += Settle.Orders.Sum(o => o.Order.MemberPreferentialAmount);

            FullCutService service = FullCutService.CreateTakeoutService(totalPayableAmount, totalDiscountAmount, Settle.NotExistsPackageSubDishes, MemberCard);

            // A full-gift promotion only becomes a GiftDish when its dish and unit are found in
            // the current price list. Otherwise UsedTakeoutGift is kept but GiftDish stays null,
            // and Save and GetPreferentialDescription then skip the gift.
            var giftInfo = service.GetFullGiftResult();
            if (giftInfo != null)
            {
                UsedTakeoutGift = giftInfo;

                var dish = OrderBiz.Instance.FindDishPriceViewList(RMSDateTime.Now, UseMemberCardPreferential ? MemberCard : null, Settle.EnterOrder.Table.DiningTableTypeId, Settle.EnterOrder.Table.FloorSettingId).Find(o => o.Dish.DishId == giftInfo.DishId);

                if (dish != null)
                {
                    var unit = dish.Units.Find(o => o.PortionsId == giftInfo.UnitId);

                    if (unit != null)
                    {
                        // SetFree needs GiftDish to be set already. The snowflake id given
                        // afterwards is what Save compares with OlOrderDishId of the submitted
                        // dishes to tag the gift.
                        GiftDish = BusinessLogicBiz.OrderOneDish(dish, unit, giftInfo.Num, (int)ServiceContext.Current.User.StaffId);
                        SetFree();

                        GiftDish.OrderDishId = SnowFlakeUtil.GetId();
                    }
                }
            }
            // The full-cut is evaluated separately from the gift, so both can apply to one order;
            // FullCutMoney stays 0 when nothing qualifies.
            var fullcutResult = service.GetFullCutResult();

            if (fullcutResult != null)
            {
                FullCutMoney = fullcutResult.FullCutAmount;
                FullCutActivityId = fullcutResult.FullCutActivityId;
                UsedTakeoutDeduction = fullcutResult.DeductionModel;
            }

            // Example: payable 120 including a previous fee of 5, full-cut 10, waiver threshold
            // 100. Then 120 - 5 - 10 = 105, which is at least 100, so ServiceFee becomes 0 while
            // SourceServiceFee keeps the base fee.
            decimal tempTotalAmount = totalPayableAmount;
            if (Settle.LastServiceFee > 0)
            {
                tempTotalAmount -= Settle.LastServiceFee;
            }

            // When TelOrderDoNotFreeDeliveryFee is set, the fee is never waived by amount. A null
            // threshold makes the comparison false, so the fee is kept.
            if (!TelOrderDoNotFreeDeliveryFee)
            {
                decimal discountFoodAmount = tempTotalAmount - FullCutMoney;
                if (discountFoodAmount >= _organizationExtend.TakeoutNoFreightMinAmount)
                {
                    ServiceFee = 0.00m;
                }
            }

            // The settle carries the charged fee. EnterOrder keeps the base fee in ServiceFee and
            // the charged one in LastServiceFee. LastServiceFee is also what the next CalcFee
            // subtracts from the total.
            Settle.ServiceFee = ServiceFee;
            Settle.LastServiceFee = ServiceFee;

            Settle.EnterOrder.ServiceFee = SourceServiceFee;
            Settle.EnterOrder.LastServiceFee = ServiceFee;

            //满减配送费另外的金额
            Settle.EnterOrder.Order.FullCutAmount = FullCutMoney;
            Settle.EnterOrder.Order.FullCutActivityId = FullCutActivityId;
            //强行赋值，其他的不可能总额为0
            Settle.EnterOrder.Order.OtherPreferentialAmount = FullCutMoney;

            Settle.Consumption.FullCutAmount = FullCutMoney;
            Settle.Consumption.FullCutActivityId = FullCutActivityId;
            //强行赋值，其他的不可能总额为0
            Settle.Consumption.OtherPreferentialAmount = FullCutMoney;

            // The second refresh makes TotalPayableAmount, and so NeedPayAmount, include the fee
            // and full-cut just set.
            Settle.CalculateOrderProperty();
            Settle.RefreshAllAmount();
        }

        /// <summary>
        /// Marks the gift as free, with 100 in every discount field, its original price, no
        /// discount scheme, and the current staff and time. It then recalculates the dish amounts,
        /// so DishOrgSaleAmount is ready for ConsumptionAmount.
        /// </summary>
        void SetFree()
        {
            GiftDish.IsFreeDish = 1;
            GiftDish.Discount = 100;
            GiftDish.NormalDiscount = 100;
            GiftDish.MemberDiscount = 100;
            GiftDish.DiscountSchemeId = 0;
            GiftDish.SalePrice = GiftDish.DishPriceOrg;
            GiftDish.PriceType = 0;
            GiftDish.DiscountType = 0;
            GiftDish.CreatedBy = (int)ServiceContext.Current.User.StaffId;
            GiftDish.CreatedOn = RMSDateTime.Now;
            GiftDish.StatusCode = (byte)OrderDishStatusType.Undone;
            

            OrderBiz.Instance.CalculateDishInfoAmount(GiftDish);
        }

        /// <summary>
        /// Call after changing MemberCard, UseMemberCardPreferential, SelfTaken,
        /// TelOrderDoNotFreeDeliveryFee or the dishes. It clears the full-cut, re-prices and
        /// refreshes, then CalcFee re-prices again and recomputes the promotions and fees.
        /// </summary>
        public void RefreshAmount()
        {
            Settle.Consumption.FullCutAmount = 0;
            Settle.Consumption.FullCutActivityId = 0;
            List<OrderDishViewModel> allDishes = Settle.EnterOrder.AllDishes;

            ReFetchDishPrice qetchPrice = new ReFetchDishPrice(UseMemberCardPreferential ? MemberCard : null, Settle.EnterOrder.Table.DiningTableTypeId);
            qetchPrice.ReFetch(ref allDishes);

            //计算菜品折扣金额，部分折扣，整单折扣，自定义折扣等的折扣，形成折扣菜品明细
            Settle.CalculateOrderProperty();

            Settle.RefreshAllAmount();
            CalcFee();
        }

        /// <summary>
        /// 餐饮消费金额
        /// </summary>
        public decimal ConsumptionAmount
        {
            // Original sale amount of the entered order plus the gift's original amount, because
            // the gift only joins the order in Save.
            get
            {
                decimal giftAmount = 0.00m;
                if (GiftDish != null)
                {
                    giftAmount = GiftDish.DishOrgSaleAmount;
                }

                return Settle.EnterOrder.Order.DishOrgSaleAmount + giftAmount;
            }
        }

        /// <summary>
        /// 应付金额
        /// </summary>
        public decimal NeedPayAmount
        {
            get
            {
                return Settle.TotalPayableAmount;
            }
        }

        /// <summary>
        /// 优惠描述
        /// </summary>
        /// <returns></returns>
        public string GetPreferentialDescription()
        {
            StringBuilder summary = new StringBuilder();

            // Reports the fee waiver only when a base fee existed and was dropped to 0; a
            // self-taken order has both at 0 and shows nothing.
            if (SourceServiceFee > decimal.Zero && ServiceFee == decimal.Zero)
            {
                summary.AppendFormat("消费满{0}，已免配送费{1}；\r\n", CommonUtil.ToFixedStr(_organizationExtend.TakeoutNoFreightMinAmount.GetValueOrDefault(), 2), CommonUtil.ToFixedStr(_organizationExtend.TakeoutFreight.GetValueOrDefault(), 2));
            }

            if (FullCutMoney > decimal.Zero)
            {
                // The threshold comes from the deduction chosen in the last CalcFee.
                summary.AppendFormat("消费满{0}，已减免{1}；\r\n", CommonUtil.ToFixedStr(UsedTakeoutDeduction.Threshold, 2), CommonUtil.ToFixedStr(FullCutMoney, 2));
            }

            if (GiftDish != null)
            {
                summary.AppendFormat("消费满{0}，赠送“{1}x{2}”；", CommonUtil.ToFixedStr(UsedTakeoutGift.Threshold, 2), GiftDish.DishName, GiftDish.DishNum.ToString("g0"));
            }

            if (summary.Length > 0)
            {
                return summary.ToString();
            }

            // Returns 无 when no fee waiver, full-cut or gift applies.
            return "无";
        }

        /// <summary>
        /// Returns null without committing when the remote response lacks the order or the takeout.
        /// Otherwise it returns the local save result, or a copy that also carries the kitchen
        /// print results when printing ran. On success, settle is a new SnackDining settle for the
        /// change-wallet serial. On an exception it stays null and the exception is rethrown after
        /// rollback.
        /// </summary>
        public PrintGridDTO<long> Save(SaveTakeoutViewModel data, bool giftSaleOut, bool printForPrtCenter, out ConsumptionSettle settle)
        {
            settle = null;

            // A further clone, so adding the gift and saving leave Settle as it was for another
            // attempt.
            ConsumptionSettle tempSettle = (ConsumptionSettle)Settle.Clone();

            //添加赠品信息
            if (GiftDish != null && !giftSaleOut)
            {
                // A sold-out gift (giftSaleOut) is left off the order, though its promotion values
                // stay.
                tempSettle.MainOrder.AddDishes(new List<OrderDishViewModel>() { GiftDish });
            }

            tempSettle.MainOrder.ServiceFee = SourceServiceFee;
            tempSettle.MainOrder.LastServiceFee = ServiceFee;

            tempSettle.Consumption.FullCutAmount = FullCutMoney;
            tempSettle.Consumption.FullCutActivityId = FullCutActivityId;
            tempSettle.MainOrder.Order.FullCutActivityId = FullCutActivityId;
            tempSettle.MainOrder.Order.FullCutAmount = FullCutMoney;

            tempSettle.CalculateOrderProperty();
            tempSettle.RefreshAllAmount();

            // Built from tempSettle after its refresh, so the remote request carries the final
            // amounts and the gift.
            PosTakeoutModel takeoutModel = ConvertSaveRequestModel(data, tempSettle);
            takeoutModel.CardId = MemberCard == null ? 0 : MemberCard.MemberCardId;

            ResponseTakeoutOrderData responseData = null;

            //这个函数全部都带赠品信息(服务器不计算SWS、海鲜菜的可销量)
            if (GiftDish != null)
            {
                foreach (ClientOrderDishModel dish in takeoutModel.Dishes)
                {
                    // Only the first dish whose id matches the gift's id is tagged with the gift
                    // promotion id.
                    if (dish.OlOrderDishId == (uint)GiftDish.OrderDishId)//赠品Id
                    {
                        dish.TakeoutGiftId = UsedTakeoutGift == null ? 0 : UsedTakeoutGift.GiftId;
                        break;
                    }
                }
            }

            SystemBiz.Instance.GetSystemDateTime();

            // The order is submitted remotely before the local transaction begins; rolling back
            // below only undoes local writes.
            responseData = ROMTakeoutProxy.Instance.SubmitTakeout(takeoutModel);

            try
            {
                // Everything from here to CommitTransaction is one local transaction; each exit
                // path either commits or rolls back.
                DbUtil.DataManager.BeginTransaction();

                //保存消费零钱包
                long smallAmountSerialId = ConsumptionSettle.CreateSanckOrder(0, false, 0);

                //保存订单,主桌号保存订单前需要保存子桌的消费及优惠信息
                PrtOrderCollection toPrintList = null;
                // Saves the order locally and collects kitchen print jobs in toPrintList for
                // printing after the remote data is stored.
                var result = tempSettle.SaveTakeoutOrder(0, MemberCard, false, false, out toPrintList);

                // Both parts of the response are needed. The order's OlOrderId is stored as
                // BookOrderId on the local order, and both parts are saved through SaveTakeout.
                if (responseData.Order != null && responseData.Takeout != null)
                {
                    //保存下载的新订单
                    TakeoutBiz.Instance.SaveTakeout(responseData, false);
                    tempSettle.MainOrder.Order.BookOrderId = responseData.Order.OlOrderId;
                    OrderBiz.Instance.UpdateOrder(tempSettle.MainOrder.Order, "BookOrderId");

                    if (toPrintList != null)
                    {
                        List<LocalPrintReturnResult> rtns = BusinessService.Instance.PrintKitBill(toPrintList, true, false);
                        result = new PrintGridDTO<long>(result.Data, rtns);
                    }
                }
                else
                {
                    //事务回滚
                    DbUtil.DataManager.RollbackTransaction();
                    return null;
                }

                //保存刚生成的订单配置——必须保存
                tempSettle.SaveCurrentOrderToLoad(0);

                // Loads the takeout just saved by its remote id. It is settled here unless the
                // system setting says takeout is settled on sending, and its delivery is always
                // created.
                TakeOutOrder takeout = new TakeOutOrder(responseData.Order.OlOrderId, true);
                //收银时日外卖订单是否4大微平台标准请菜品、支未付款，val=0：默认 1：收银时是4大微平台标准请菜品，2：是已付款
                if (!new SystemKeyValueCollect().IsTakeoutSettleForSent())
                {
                    takeout.Settle(false, false);
                }

                takeout.CreateDelivery();

                //打印派送单
                if (printForPrtCenter)
                {
                    // The send bill goes to the print center only when requested, keyed by the
                    // local order's serial number.
                    SendBillDataSource ds = PrintBiz.Instance.GetSnackSendDataSource(tempSettle.MainOrder.Order, responseData.Order, responseData.Takeout, MemberCard);

                    //输出到厨打中心
                    PrtEngine.Instance.SaveSendBillToPrtCenter(ds, tempSettle.MainOrder.Order.SerialNumber);
                }

                // Loads the change-wallet consumption created above as a SnackDining settle for
                // the caller.
                settle = new ConsumptionSettle(smallAmountSerialId, SettleMode.SnackDining, LoadROMDataType.FromROM);

                //事务提交
                DbUtil.DataManager.CommitTransaction();

                // Cleared only after the commit, so a failed save keeps the user's entered dishes.
                UserOrderDishDataBiz.Instance.ClearOrderData();
                return result;
            }
            catch (Exception ex)
            {
                //事务回滚
                DbUtil.DataManager.RollbackTransaction();
                LogUtil.Error("创建外卖订单错误！", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Copies order-level amounts from the settle's main order and customer details from data,
        /// then builds the dish list. OrderDishId values on the settle's dishes are overwritten
        /// with new ids counted from 1.
        /// </summary>
        private PosTakeoutModel ConvertSaveRequestModel(SaveTakeoutViewModel data, ConsumptionSettle settle)
        {
            PosTakeoutModel pos = new PosTakeoutModel()
            {
                ConsumptionAmount = settle.MainOrder.Order.ConsumptionAmount,
                Discount = settle.MainOrder.Order.Discount,
                DiscountAmount = settle.MainOrder.Order.DiscountAmount,
                Dishes = new List<ClientOrderDishModel>(),
                DishOrgSaleAmount = settle.MainOrder.Order.DishOrgSaleAmount,
                DishSaleAmount = settle.MainOrder.Order.DishSaleAmount,
                FillMinimumCharge = settle.MainOrder.Order.FillMinimumCharge,
                ManualCutMoney = settle.MainOrder.Order.ManualCutMoney,
                MemberPreferentialAmount = settle.MainOrder.Order.MemberPreferentialAmount,
                MinimumCharge = settle.MainOrder.Order.MinimumCharge,
                Mobile = data.Telephone,
                NeedPayAmount = settle.MainOrder.Order.NeedPayAmount,
                OtherPreferentialAmount = settle.MainOrder.Order.OtherPreferentialAmount,
                PreferentialAmount = settle.MainOrder.Order.PreferentialAmount,
                PresentAmount = settle.MainOrder.Order.PresentAmount,
                RealName = data.UserName,
                ReturnDishAmount = settle.MainOrder.Order.ReturnDishAmount,
                ServiceFee = settle.MainOrder.Order.ServiceFee,
                SmallAmount = settle.MainOrder.Order.SmallAmount,
                SourceFillMinimumCharge = settle.MainOrder.Order.SourceFillMinimumCharge,
                SourceServiceFee = settle.MainOrder.Order.SourceServiceFee,
                SpecialPreferentialAmount = settle.MainOrder.Order.SpecialPreferentialAmount,
                UsedMemberDiscount = UseMemberCardPreferential ? (sbyte)1 : (sbyte)0,
                UserRemark = data.Remark,
                UserType = UserType,
                UserId = (uint)UserId,
                OperatorId = (uint)ServiceContext.Current.User.StaffId,
                Address = data.Address,
                Gender = data.Gender,
                DeliverymanId = (uint)data.SendStaffId,
                ExpectedArrival = data.ExpectedArrival.ToString("yyyy-MM-dd HH:mm:ss"),
                RequireInvoice = data.RequireInvoice,
                SelfTaken = data.SelfTaken,
                TakeoutDeductionId = (uint)(UsedTakeoutDeduction != null ? UsedTakeoutDeduction.DeductionId : 0),
                FullCutAmount = settle.MainOrder.Order.FullCutAmount
            };
            // Children are skipped in the outer loop and emitted right after their main dish.
            // Example: [A, P (package), p1, p2, B] gives ids and sort indexes A=1, P=2, p1=3,
            // p2=4, B=5, with p1 and p2 belonging to 2.
            List<ClientOrderDishModel> listDishes = new List<ClientOrderDishModel>();

            //sortIndex DiningOrder.SortIndex, 主菜和附属菜点菜顺序值
            //orderDishId DiningOrderDish.OrderDishId
            int sortIndex = 1, orderDishId = 1;

            foreach (var dish in settle.Dishes)
            {
                //因为子菜包含在套餐、多规格菜中，已作为套餐主菜、和多规格主菜的附属菜处理(而且要注意其子菜可能为null)
                if (dish.IsPackageDishChild || dish.IsMultiDishChild)
                {
                    continue;
                }
                else
                {
                    // The original id is kept because the children are looked up by it after the
                    // main dish has been renumbered.
                    long mainDishId = dish.OrderDishId;
                    dish.OrderDishId = orderDishId++;
                    ClientOrderDishModel posModel = OnlineOrderBase.ConvertClientOrderDishModel(dish, false);
                    posModel.SortIndex = sortIndex++;
                    listDishes.Add(posModel);

                    if (dish.IsMainPackage)
                    {
                        OrderDishExtend.GetPackageChildDishes(settle.Dishes, mainDishId).ForEach(delegate (OrderDishViewModel o)
                        {
                            o.BelongOrderDishId = (uint)dish.OrderDishId;
                            o.OrderDishId = orderDishId++;
                            ClientOrderDishModel newPosModel = OnlineOrderBase.ConvertClientOrderDishModel(o, false);
                            newPosModel.BelongOrderDishId = (uint)dish.OrderDishId;
                            newPosModel.SortIndex = sortIndex++;
                            listDishes.Add(newPosModel);
                        });
                    }
                    else if (dish.IsMultiMain)
                    {
                        OrderDishExtend.GetMultiDishChildDishes(settle.Dishes, mainDishId).ForEach(delegate (OrderDishViewModel o)
                        {
                            o.BelongOrderDishId = (uint)(dish.OrderDishId);
                            o.OrderDishId = orderDishId++;
                            // Multi-spec children are converted with true, while package children
                            // and main dishes use false.
                            ClientOrderDishModel newPosModel = OnlineOrderBase.ConvertClientOrderDishModel(o, true);
                            newPosModel.BelongOrderDishId = (uint)dish.OrderDishId;
                            newPosModel.SortIndex = sortIndex++;
                            listDishes.Add(newPosModel);
                        });
                    }
                }
            }
            pos.Dishes = listDishes;

            return pos;
        }
    }
}
