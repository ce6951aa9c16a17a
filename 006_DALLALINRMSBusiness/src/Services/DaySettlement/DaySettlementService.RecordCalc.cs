/*
 * Builds one store's day-settlement record for a time window, mostly from the shop database and
 * with one lookup in the main (SaasMain) database. GetDaySettlementRecord is the entry point. It
 * requires a main cashier flow in the window, loads orders and payments, and hands them to the
 * Calc methods, which all write onto the same DaySettlementRecord. DishCalc, PromoCalc and
 * GroupTypeCalc open their own contexts and run their own queries. The same order list is held by
 * both the dto and the record. DiningTableGroupCalc must run before OperationsCalc2, because it
 * sets TotalIncome, which OperationsCalc2 reads before overwriting the order and takeout figures
 * both compute.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Business.Services.DaySettlement
{
    /// <summary>
    /// 日结数据服务
    /// </summary>
    public partial class DaySettlementService : BaseService
    {
        /// <summary>
        /// 获取门店日结数据
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public DaySettlementRecord GetDaySettlementRecord(DaySettlementDto dto)
        {
            // The record starts empty. Each step below fills only its own part, so which fields
            // are set depends on which branches run: an early return, no orders, or no payments
            // each leave some fields as constructed.
            var result = new DaySettlementRecord();
            // The shop database is chosen by dto.DbIndex. Because this is a using declaration, the
            // context lives until GetDaySettlementRecord returns, so the separate contexts opened
            // by DishCalc and PromoCalc exist alongside it rather than after it.
            using var db = DLSugarDbContext.ShopDbContext(dto.DbIndex);
            if (db == null)
            {
                // Nothing has been computed yet at this point; the caller gets the exception
                // instead of a partial record.
                throw BusinessException.Throw("门店数据连接错误");
            }
            // Acts as a gate: the window must contain at least one main-type cashier flow,
            // compared on SystemTime with both bounds inclusive. When several match, First takes
            // one without any explicit ordering, and only its FlowCode is copied to the result.
            var flowModel = db.Queryable<BiCashierFlow>()
                                    .Where(x => x.FlowType == FlowType.Main
                                            && x.SystemTime >= dto.BeginTime
                                            && x.SystemTime <= dto.EndTime
                                            )
                                    .First();
            if(flowModel == null)
            {
                // With no main flow the method returns early with an empty FlowCode and every
                // other field left as constructed. No orders, payments, dishes, promotions or
                // group type are loaded, and the shop lookup in GroupTypeCalc does not run, so a
                // missing shop raises no error here.
                result.FlowCode = "";
                return result;
            }
            result.FlowCode = flowModel.FlowCode;

            //获取门店计数模型
            PsiStoreStatisticsConfig psiStoreStatisticsConfig = null;

            // Only the newest configuration row by CreateTime counts. Its InPeopleCount becomes
            // TotalPeopleCount, the divisor OperationsCalc2 and DiningTableGroupCalc use for
            // TurnoverRate.
            psiStoreStatisticsConfig = db.Queryable<PsiStoreStatisticsConfig>()
                                            .OrderByDescending(x => x.CreateTime)
                                            .First();

            // A missing configuration yields 0, which later makes TurnoverRate zero instead of
            // causing a division by zero.
            result.TotalPeopleCount = psiStoreStatisticsConfig == null ? 0 : psiStoreStatisticsConfig.InPeopleCount;
            //订单数据


            var orderList = db.SqlQueryable<DaySettlementOrderRecord>(@"select bc.Province,bc.City,bc.ShopName,bi.TableNo as TableName,bc.CashierPoint, bi.BusinessDate,
                                                              bi.CreateTime,bi.OrderCode,bi.OrderType,bi.OrderSource,bi.OrderStatus,
                                                              bi.TableCount,bi.PeopleCount,bi.CreateTime as OrderCreateTime,
                                                              bi.OriginAmount,bi.IncomeAmount,
                                                              bi.Id,bi.PromoAmount,bi.WaiterName
                                                              from bi_orderinfo as bi
                                                              left join bi_cashierflow as bc on bi.FlowCode=bc.FlowCode
                                                              where   bi.BusinessDate>=@BeginTime and bi.BusinessDate<=@EndTime
                                                              ")
                                            .AddParameters(new
                                            {
                                                BeginTime = dto.BeginTime,
                                                EndTime = dto.EndTime
                                            })
                                            .ToList();

            // Orders are selected by BusinessDate in the same inclusive window, not by the flow
            // found above. The left join keeps orders whose FlowCode matches no cashier flow,
            // leaving their Province, City, ShopName and CashierPoint empty. This pass fills
            // display gaps in place; the rows it changes are the same objects that are aggregated
            // later.
            orderList.ForEach(x =>
            {
                if (string.IsNullOrEmpty(x.TableName))
                {
                    // An order without a table number is listed under its order code instead. For
                    // example, an order with an empty TableName and OrderCode A001 shows A001 as
                    // its table.
                    x.TableName = x.OrderCode;
                }

                if (string.IsNullOrEmpty(x.WaiterName))
                {
                    // An empty or null waiter name becomes the placeholder 无, so later display and
                    // grouping never meet a blank waiter.
                    x.WaiterName = "无";
                }
            });
            // With no orders in the window, the dining-table query and both order calculations are
            // skipped. OrderRecord, TotalIncome, the takeout block and the dine-in statistics then
            // keep the values the record was constructed with.
            if (orderList.Count > 0)
            {
                //事业部配置情况

                var diningTableGroupList = db.SqlQueryable<DaySettlementDiningTableGroupRecord>(@"select bd.Id,bd.TablePeopleNum as PeopleNum,
                                                                            	bd.GroupName,bd.CreateTime,bo.OrderType
                                                                            	from bi_diningtableinfo as bd
                                                                            	inner join bi_orderinfo as bo on bd.OrderCode=bo.OrderCode
                                                                            	where bo.Id in (@ids)
                                                                            	")
                                                 .AddParameters(new
                                                 {
                                                     ids = orderList.Select(x => x.Id).ToList()
                                                 }).ToList();

                //座位数量统计补充
                dto.OrderRecord = orderList;
                // The dining-table rows loaded above are limited to the Ids of the orders just
                // read, inner-joined on OrderCode, and carry each order's OrderType.
                // dto.OrderRecord and result.OrderRecord now refer to the same List instance, so a
                // change a Calc method makes to an order row is visible through both.
                result.OrderRecord = orderList;


                // The order of the two calls that follow matters. DiningTableGroupCalc is the only
                // place that sets TotalIncome, which OperationsCalc2 reads for its combined
                // takeout totals. OperationsCalc2 then recomputes TableCount, PeopleCount,
                // OrderCount, TakeoutIncome and the per-customer figures, so its values are the
                // ones returned. DiningTableGroupCalc can also throw when a table-group row is
                // incomplete.
                dto.StoreStatisticsConfig = psiStoreStatisticsConfig;

               
                //事业部计算第二个方式
                DiningTableGroupCalc(dto, result, diningTableGroupList);
                //运营数据第二个方式
                OperationsCalc2(dto, result);
            }

            //付款数据
            var payList = db.SqlQueryable<DaySettlementPayRecord>(@"select bi.PaymentAccountTypeName,bp.PaymentAccountType,bp.OrderAmount as OriginAmount,bp.PayAmount as IncomeAmount
                                                                        from bi_paydetail as bp
                                                                        left join bi_paymentaccountinfo as bi
                                                                        on bp.PaymentMethodId = bi.Id
                                                                        where bp.BusinessDate>=@BeginTime and bp.BusinessDate<=@EndTime and IsIgnoreCheckout=0
                                                                        ")
                                             .AddParameters(new
                                             {
                                                 BeginTime = dto.BeginTime,
                                                 EndTime = dto.EndTime
                                             })
                                             .ToList();
            // Payments come from pay details in the same BusinessDate window, keeping only rows
            // whose IsIgnoreCheckout is 0. The left join leaves the type name empty when a payment
            // method has no account info. With no rows, PayCalc is skipped, so PaymentDetail, the
            // four fixed payment-type entries and their rates are not assigned at all rather than
            // set to zero.
            if(payList.Count>0)
            {
                PayCalc(dto, result, payList);
            }


            //菜量数据
            DishCalc(dto, result);

            //活动数据
            PromoCalc(dto, result);

            //集团类型数据计算
            GroupTypeCalc(dto, result);
            // DishCalc, PromoCalc and GroupTypeCalc run whatever the order and payment results
            // were. If GroupTypeCalc finds no enabled shop it throws and the record built so far
            // is discarded, so this return is reached only after that lookup succeeds.
            return result;
        }

        /// <summary>
        /// 付款汇总
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="daySettlementRecord"></param>
        /// <param name="payList"></param>
        public void PayCalc(DaySettlementDto dto, DaySettlementRecord daySettlementRecord, List<DaySettlementPayRecord> payList)
        {
            // The same rows are grouped twice. groupPayResult splits them by type and name
            // together: type 20 named 微信 gives the key 20微信, so one type under two account names
            // yields two summary lines. payTypeResult splits by type alone and feeds the four
            // fixed type entries below.
            decimal totalIncome = 0;
            //整体付款方式汇总
            var groupPayResult = payList.GroupBy(x => x.PaymentAccountType.ToString() + x.PaymentAccountTypeName)
                                                       .ToList();

            //整体支付数据

            var payTypeResult = payList.GroupBy(x => x.PaymentAccountType)
                                                        .ToList();
            // The per-type rates below divide by this total. A zero day total gives zero rates.
            totalIncome = payList.Sum(x => x.IncomeAmount);
            // Rate gives a share of the day's total income as a percentage, rounded to two places
            // with decimal.Round's default midpoint-to-even rule. For example, 250 of 1000 gives
            // 25.00 and 1 of 3 gives 33.33. The total includes every payment type, so the four
            // fixed rates need not add up to 100.
            decimal Rate(decimal amt) => totalIncome == 0 ? 0 : decimal.Round(amt / totalIncome * 100, 2);

            // The detail list is replaced, not appended to, so calling PayCalc a second time does
            // not duplicate lines.
            daySettlementRecord.PaymentDetail = new List<DaySettlementPayRecordSummaryViewModel>();

            // Each group becomes one summary line whose type and name come from the group's first
            // row. First cannot fail here because GroupBy never yields an empty group. The four
            // amounts are plain sums over the group's rows.
            foreach (var item in groupPayResult)
            {
                DaySettlementPayRecordSummaryViewModel settlementPayRecordSummaryViewModel = new DaySettlementPayRecordSummaryViewModel();

                settlementPayRecordSummaryViewModel.PaymentAccountType = item.First().PaymentAccountType;
                settlementPayRecordSummaryViewModel.PaymentAccountTypeName = item.First().PaymentAccountTypeName;

                settlementPayRecordSummaryViewModel.OrderCount = item.Sum(x => x.OrderCount);
                settlementPayRecordSummaryViewModel.OriginAmount = item.Sum(x => x.OriginAmount);
                settlementPayRecordSummaryViewModel.IncomeAmount = item.Sum(x => x.IncomeAmount);
                settlementPayRecordSummaryViewModel.PromoAmount = item.Sum(x => x.PromoAmount);
                daySettlementRecord.PaymentDetail.Add(settlementPayRecordSummaryViewModel);

            }


            // Lines are sorted by income, largest first. Lines with equal income keep their
            // grouping order because OrderByDescending is a stable sort.
            daySettlementRecord.PaymentDetail = daySettlementRecord.PaymentDetail.OrderByDescending(x => x.IncomeAmount)
                                                                                 .ToList();


            //第三方小程序
            var payTypeMp = payTypeResult.FirstOrDefault(x => x.Key == 50);
            // Type 50 always gets an entry: its sums and rate when rows exist, otherwise a zero
            // entry with rate 0. The name is fixed here rather than taken from the rows. For
            // example, type 50 rows of 30 and 70 with a day total of 400 give IncomeAmount 100 and
            // IncomeMpRate 25.00.
            if (payTypeMp != null)
            {
                daySettlementRecord.IncomeMp = new DaySettlementPayTypeStatistics
                {
                    IncomeAmount = payTypeMp.Sum(x => x.IncomeAmount),
                    OrderCount = payTypeMp.Sum(x => x.OrderCount),
                    PaymentAccountType = 50,
                    PaymentAccountTypeName = "第三方小程序"

                };
                daySettlementRecord.IncomeMpRate = Rate(daySettlementRecord.IncomeMp.IncomeAmount);
            }
            else
            {
                daySettlementRecord.IncomeMp = new DaySettlementPayTypeStatistics
                {

                    IncomeAmount = 0,
                    OrderCount = 0,
                    PaymentAccountType = 50,
                    PaymentAccountTypeName = "第三方小程序"

                };
                daySettlementRecord.IncomeMpRate = 0;
            }

            //微信
            var payTypeWx = payTypeResult.FirstOrDefault(x => x.Key == 20);
            // Type 20, labelled 微信, follows the same pattern; its entry is present even on a day
            // with no such payments.
            if (payTypeWx != null)
            {
                daySettlementRecord.IncomeWx = new DaySettlementPayTypeStatistics
                {
                    IncomeAmount = payTypeWx.Sum(x => x.IncomeAmount),
                    OrderCount = payTypeWx.Sum(x => x.OrderCount),
                    PaymentAccountType = 20,
                    PaymentAccountTypeName = "微信"
                };
                daySettlementRecord.IncomeWxRate = Rate(daySettlementRecord.IncomeWx.IncomeAmount);
            }
            else
            {
                daySettlementRecord.IncomeWx = new DaySettlementPayTypeStatistics
                {

                    IncomeAmount = 0,
                    OrderCount = 0,
                    PaymentAccountType = 20,
                    PaymentAccountTypeName = "微信"

                };
                daySettlementRecord.IncomeWxRate = 0;
            }
            //支付宝
            var payTypeZfb = payTypeResult.FirstOrDefault(x => x.Key == 70);
            // Type 70, labelled 支付宝, follows the same pattern. Types other than 50, 20, 70 and 30
            // appear only in PaymentDetail, but their income still counts in the total that every
            // rate divides by.
            if (payTypeZfb != null)
            {
                daySettlementRecord.IncomeZfb = new DaySettlementPayTypeStatistics
                {
                    IncomeAmount = payTypeZfb.Sum(x => x.IncomeAmount),
                    OrderCount = payTypeZfb.Sum(x => x.OrderCount),
                    PaymentAccountType = 70,
                    PaymentAccountTypeName = "支付宝"
                };
                daySettlementRecord.IncomeZfbRate = Rate(daySettlementRecord.IncomeZfb.IncomeAmount);
            }
            else
            {
                daySettlementRecord.IncomeZfb = new DaySettlementPayTypeStatistics
                {
                    IncomeAmount = 0,
                    OrderCount = 0,
                    PaymentAccountType = 70,
                    PaymentAccountTypeName = "支付宝"
                };
                daySettlementRecord.IncomeZfbRate = 0;
            }
            //现金
            var payTypeRmb = payTypeResult.FirstOrDefault(x => x.Key == 30);
            // Cash, type 30, closes the fixed set of four entries. For example, a day total of
            // 1000 with cash rows summing to 100 gives IncomeCashRate 10.00; with no cash rows the
            // entry carries zeros.
            if (payTypeRmb != null)
            {
                daySettlementRecord.IncomeCash = new DaySettlementPayTypeStatistics
                {
                    IncomeAmount = payTypeRmb.Sum(x => x.IncomeAmount),
                    OrderCount = payTypeRmb.Sum(x => x.OrderCount),
                    PaymentAccountType = 30,
                    PaymentAccountTypeName = "现金"
                };
                daySettlementRecord.IncomeCashRate = Rate(daySettlementRecord.IncomeCash.IncomeAmount);
            }
            else
            {
                daySettlementRecord.IncomeCash = new DaySettlementPayTypeStatistics
                {
                    IncomeAmount = 0,
                    OrderCount = 0,
                    PaymentAccountType = 30,
                    PaymentAccountTypeName = "现金"
                };
                daySettlementRecord.IncomeCashRate = 0;
            }
        }


        /// <summary>
        /// 订单汇总
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="daySettlementRecord"></param>
        public void OrderCalc(DaySettlementDto dto, DaySettlementRecord daySettlementRecord)
        {

            //订单统计信息需要根据  看营权限进行统计
            if (daySettlementRecord.OrderRecord != null && daySettlementRecord.OrderRecord.Count > 0)
            {
                // Only completed orders are counted, and the origin and income totals are likewise
                // limited to completed orders and rounded to two places. PromoAmount is the
                // exception: it sums promotions over every order in the list, whatever its status.
                // When OrderRecord is null or empty, nothing on the record is assigned.
                daySettlementRecord.OrderCount = daySettlementRecord.OrderRecord.Where(x => x.OrderStatus == (int)OrderStatus.已完成).Count();

                //总的客数  ,目前是之前是客单价的人数
                daySettlementRecord.PeopleCount = daySettlementRecord.OrderRecord.Where(x => x.PeopleCount != 0 && x.OrderStatus == (int)OrderStatus.已完成).Sum(x => x.PeopleCount);

                //这里所以的订单原价总价和实际总价默认全部是指的 已完成的订单
                //总的订单原价
                daySettlementRecord.OriginAmount =decimal.Round(daySettlementRecord.OrderRecord.Where(x => x.OrderStatus == (int)OrderStatus.已完成).Sum(x => x.OriginAmount),2) ;

                //总的订单实际金额
                daySettlementRecord.IncomeAmount = decimal.Round(daySettlementRecord.OrderRecord.Where(x => x.OrderStatus == (int)OrderStatus.已完成).Sum(x => x.IncomeAmount), 2);

                //总的订单活动金额
                daySettlementRecord.PromoAmount = decimal.Round(daySettlementRecord.OrderRecord.Sum(x => x.PromoAmount), 2);
            }
        }

        /// <summary>
        /// 菜量统计
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="daySettlementRecord"></param>
        public void DishCalc(DaySettlementDto dto, DaySettlementRecord daySettlementRecord)
        {

            // DishCalc opens its own shop context by the same DbIndex, so it does not depend on
            // the caller's context. It raises the same connection error when none is returned.
            using var db = DLSugarDbContext.ShopDbContext(dto.DbIndex);

            if (db == null)
            {
                throw BusinessException.Throw("门店数据连接错误");
            }
            // Loads one row per dish check item whose order lies in the BusinessDate window and
            // has OrderStatus 100 in the database. The inner join drops items whose order row is
            // missing, and the left join keeps items whose order has no cashier flow.
            var dishList = db.SqlQueryable<DaySettlementDishRecord>(@"select bd.DishAttributesCode as DishAttributesCode,    
                                                                            bd.DishAttributesName as DishAttributesName,    
                                                                            bi.HisOrderTime as OrderTime,       
                                                                            bi.Id,                          
                                                                            bi.CupCode,                     
                                                                            bi.OrderCode,                    
                                                                            bi.DishCount,                       
                                                                            bi.OriginAmount,                    
                                                                            bi.Number,                 
                                                                            bi.WaiterId,
                                                                            bi.WaiterName,               
                                                                            bi.DepartmentCode,                     
                                                                            bi.DepartmentName,                  
                                                                            bi.DishTypeCode,                        
                                                                            bi.DishTypeName,                     
                                                                            bi.BigDishTypeCode,                    
                                                                            bi.BigDishTypeName,                        
                                                                            bi.DishCode,                       
                                                                            bi.DishName,                        
                                                                            bi.Status as Status,                        
                                                                            bi.IncomeAmount,                     
                                                                            bi.IsPromo,                      
                                                                            bi.PromoAmount,
                                                                            bi.Id as DishCheckItemId,                       
                                                                            bi.DishUnitCode,                     
                                                                            bi.DishUnitName,                     
                                                                            bi.IsFree,                      
                                                                            bi.Sort,                        
                                                                            bi.HisOrderTime,
                                                                            bo.OrderType as OrderType,
                                                                            bo.OrderStatus as OrderStatus,
                                                                            bo.OrderSource,
                                                                            bo.BusinessDate,
                                                                            bc.CreateTime,
                                                                            bc.Province,
                                                                            bc.City,
                                                                            bc.ShopName,
	                                                                        bc.CashierPoint,
                                                                            bc.FlowCode,
                                                                            bo.AllStatus
                                                                            from bi_dishcheckitem as bi
                                                                            inner join bi_orderinfo as bo on bi.OrderCode = bo.OrderCode
                                                                            LEFT JOIN bi_cashierflow as bc on bo.FlowCode = bc.FlowCode
                                                                            where  bo.BusinessDate >= @BeginTime and bo.BusinessDate <= @EndTime and bo.OrderStatus = 100

                                                                        ")
                                             .AddParameters(new
                                             {
                                                 BeginTime = dto.BeginTime,
                                                 EndTime = dto.EndTime
                                             })
                                             .ToList();
            // Each grouping below skips rows whose DishCount is not positive. TotalDishCount, set
            // after this branch, counts such rows rather than adding their quantities: items with
            // DishCount 2, 1 and 0 give TotalDishCount 2, while the SaleNum values across a
            // grouping add up to 3.
            if (dishList.Count > 0)
            {
                //菜品小类量统计
                DishProductTypeCalc(dto, daySettlementRecord, dishList);
                //菜品大类菜量统计
                DishProductBigTypeCalc(dto, daySettlementRecord, dishList);
                //菜品部门菜量统计
                DishDepartmentCalc(dto, daySettlementRecord, dishList);
            }
            else
            {
                // Without dish rows, the three lists are empty rather than null, and
                // TotalDishCount becomes 0.
                daySettlementRecord.BigDishInfos = new List<DaySettlementDishStatisticsViewModel>();
                daySettlementRecord.DishInfos = new List<DaySettlementDishStatisticsViewModel>();
                daySettlementRecord.DepartmentDishInfos = new List<DaySettlementDishStatisticsViewModel>();
            }

            //菜品总数量
            daySettlementRecord.TotalDishCount = dishList.Where(x => x.DishCount > 0).Count();
        }
        /// <summary>
        /// 活动数据汇总
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="daySettlementRecord"></param>
        public void PromoCalc(DaySettlementDto dto, DaySettlementRecord daySettlementRecord)
        {
            // Promotions come from checkout promotions and from physical coupon batches. They are
            // merged with SQL UNION ALL, which keeps every row, so two equal promotions on the
            // same code are both counted.
            using var db = DLSugarDbContext.ShopDbContext(dto.DbIndex);
            // The first part of the query takes checkout promotions of cashier flows whose
            // businessdate lies in the window. It skips those whose linked setting has the
            // PromotionType.发票赠送 type, while promotions with no linked setting pass because the
            // left join gives a null settingType. The second part turns each physical coupon batch
            // in the window into a row with code 3000001 and the batch denomination as its amount.
            if (db == null)
            {
                throw BusinessException.Throw("门店数据连接错误");
            }
            //活动数据
            var promoRecords = db.SqlQueryable<DaySettlementPromoRecord>(@"
                                                                            SELECT bcp.PromotionAmount AS PromoAmount,bcp.PromotionCode ,@activityName as ActivityName,bcp.PromotionName FROM 
                                                                            bi_cashierflow as bc
                                                                            INNER JOIN bi_checkoutpromotions as bcp   ON bc.flowcode=bcp.flowcode   
                                                                            LEFT JOIN bi_othersetting as bos ON bcp.othersettingid= bos.id               
                                                                            WHERE bc.businessdate>= @BeginTime and bc.businessdate<= @EndTime and (bos.settingType is  null or bos.settingType !=@settingType)
                                                                            UNION ALL
                                                                            SELECT PB.CouponDenomination ,3000001,@couponName,'代金券抵扣' from bi_cashierflow as BC
                                                                            INNER JOIN bi_physicalcouponbatch as PB ON BC.FlowCode= PB.FlowCode 
                                                                            WHERE PB.businessdate>= @BeginTime and PB.businessdate<= @EndTime
                                                                        ")
                                             .AddParameters(new
                                             {
                                                 BeginTime = dto.BeginTime,
                                                 EndTime = dto.EndTime,
                                                activityName = "点菜宝-" + daySettlementRecord.ShopName + "门店-" + daySettlementRecord.Province + "省-" + daySettlementRecord.City + "市-后台添加活动",
                                                settingType = (int)PromotionType.发票赠送,
                                                couponName = "电商-" + daySettlementRecord.ShopName + "门店-" + daySettlementRecord.Province + "省-" + daySettlementRecord.City + "市代金券活动"
                                            })
                                             .ToList();
          
            // Every row's ActivityName is one of the two names composed from the record's
            // ShopName, Province and City, read as they stand when PromoCalc runs. The eight
            // buckets are rebuilt on each call with zero amounts, so a bucket without matching
            // rows still appears with amount 0. Each bucket's PromotionCode is a fixed label;
            // membership is decided by the code ranges in the loop below.
            daySettlementRecord.PromoDiscoutCalc = new DaySettlementPromoGroupRecords() { 
                PromotionCode=2000100,
                PromoAmount=0,
                PromoName= EnumExtend.GetDescription(PromotionCode.活动满立减)
            };
            daySettlementRecord.PromoGiftCalc = new DaySettlementPromoGroupRecords()
            {
                PromotionCode = 3000100,
                PromoAmount = 0,
                PromoName = EnumExtend.GetDescription(PromotionCode.活动满赠送)
            };
            daySettlementRecord.PromoGiftActualCalc = new DaySettlementPromoGroupRecords()
            {
                PromotionCode = 4000100,
                PromoAmount = 0,
                PromoName = EnumExtend.GetDescription(PromotionCode.活动满赠送)
            };
            daySettlementRecord.PromoDiscount2Calc = new DaySettlementPromoGroupRecords()
            {
                PromotionCode = 5000100,
                PromoAmount = 0,
                PromoName = EnumExtend.GetDescription(PromotionCode.活动满折) 
            };
            daySettlementRecord.PromoSpecialOfferCalc = new DaySettlementPromoGroupRecords()
            {
                PromotionCode = 6000100,
                PromoAmount = 0,
                PromoName = EnumExtend.GetDescription(PromotionCode.活动特价) 
            };
            daySettlementRecord.PromoExchangeCalc = new DaySettlementPromoGroupRecords()
            {
                PromotionCode = 7000100,
                PromoAmount = 0,
                PromoName = EnumExtend.GetDescription(PromotionCode.活动兑换) 
            };
            daySettlementRecord.PromoExchangingCoupon = new DaySettlementPromoGroupRecords()
            {
                PromotionCode = 3000000,
                PromoAmount = 0,
                PromoName = EnumExtend.GetDescription(PromotionCode.兑换券) 
            };
            daySettlementRecord.PromoMemberBirthdayDiscount = new DaySettlementPromoGroupRecords()
            {
                PromotionCode = 8000001,
                PromoAmount = 0,
                PromoName = EnumExtend.GetDescription(PromotionCode.会员生日折扣) 
            };


            // Codes are sorted into buckets by ranges whose lower bound is excluded and upper
            // bound included. For example, 1000050 and 1000100 both go to PromoDiscoutCalc, while
            // 1000101 goes to PromoGiftCalc. Codes outside every range, such as 2000000, 3000000
            // itself or 8000002, are dropped and counted nowhere.
            foreach (var item in promoRecords)
            {
                if (item.PromotionCode > 1000000&&item.PromotionCode<=1000100)
                {
                    // The detail name falls back to the enum description of the code only when
                    // ActivityName is blank. Both composed names start with fixed text, so rows
                    // from this query show their composed name.
                    daySettlementRecord.PromoDiscoutCalc.PromoList.Add(new DaySettlementBusinessPromoTypeGroupDetail()
                    {
                        PromotionCode = item.PromotionCode,
                        PromoAmount = item.PromoAmount,
                        PromoName = string.IsNullOrWhiteSpace(item.ActivityName) ? EnumExtend.GetDescription((PromotionCode)item.PromotionCode) : item.ActivityName
                    });
                }
                else if (item.PromotionCode > 1000100&&item.PromotionCode<=1000200)
                {
                    // Gift codes run from 1000101 to 1000200 inclusive.
                    daySettlementRecord.PromoGiftCalc.PromoList.Add(new DaySettlementBusinessPromoTypeGroupDetail()
                    {
                        PromotionCode = item.PromotionCode,
                        PromoAmount = item.PromoAmount,
                        PromoName = string.IsNullOrWhiteSpace(item.ActivityName) ? EnumExtend.GetDescription((PromotionCode)item.PromotionCode) : item.ActivityName
                    });
                }
                else if (item.PromotionCode > 3000000&&item.PromotionCode<=4000000)
                {
                    // Covers 3000001 to 4000000, which includes every physical coupon row, since
                    // those all carry code 3000001.
                    daySettlementRecord.PromoExchangingCoupon.PromoList.Add(new DaySettlementBusinessPromoTypeGroupDetail()
                    {
                        PromotionCode = item.PromotionCode,
                        PromoAmount = item.PromoAmount,
                        PromoName = string.IsNullOrWhiteSpace(item.ActivityName) ? EnumExtend.GetDescription((PromotionCode)item.PromotionCode) : item.ActivityName
                    });
                }
                else if (item.PromotionCode > 4000000 && item.PromotionCode <= 5000000)
                {
                    // From here each range spans the million codes above its lower bound, here
                    // 4000001 to 5000000.
                    daySettlementRecord.PromoGiftActualCalc.PromoList.Add(new DaySettlementBusinessPromoTypeGroupDetail()
                    {
                        PromotionCode = item.PromotionCode,
                        PromoAmount = item.PromoAmount,
                        PromoName = string.IsNullOrWhiteSpace(item.ActivityName) ? EnumExtend.GetDescription((PromotionCode)item.PromotionCode) : item.ActivityName

                    });
                }
                else if (item.PromotionCode > 5000000 && item.PromotionCode <= 6000000)
                {
                    // Covers 5000001 to 6000000.
                    daySettlementRecord.PromoDiscount2Calc.PromoList.Add(new DaySettlementBusinessPromoTypeGroupDetail()
                    {
                        PromotionCode = item.PromotionCode,
                        PromoAmount = item.PromoAmount,
                        PromoName = string.IsNullOrWhiteSpace(item.ActivityName) ? EnumExtend.GetDescription((PromotionCode)item.PromotionCode) : item.ActivityName
                    });
                }
                else if (item.PromotionCode > 6000000 && item.PromotionCode <= 7000000)
                {
                    // Covers 6000001 to 7000000.
                    daySettlementRecord.PromoSpecialOfferCalc.PromoList.Add(new DaySettlementBusinessPromoTypeGroupDetail()
                    {
                        PromotionCode = item.PromotionCode,
                        PromoAmount = item.PromoAmount,
                        PromoName = string.IsNullOrWhiteSpace(item.ActivityName) ? EnumExtend.GetDescription((PromotionCode)item.PromotionCode) : item.ActivityName
                    });
                }
                else if (item.PromotionCode > 7000000 && item.PromotionCode <= 8000000)
                {
                    // Covers 7000001 to 8000000, so 8000000 itself lands here and not in the
                    // birthday bucket.
                    daySettlementRecord.PromoExchangeCalc.PromoList.Add(new DaySettlementBusinessPromoTypeGroupDetail()
                    {
                        PromotionCode = item.PromotionCode,
                        PromoAmount = item.PromoAmount,
                        PromoName = string.IsNullOrWhiteSpace(item.ActivityName) ? EnumExtend.GetDescription((PromotionCode)item.PromotionCode) : item.ActivityName
                    });
                }
                else if (item.PromotionCode == 8000001)
                {
                    // Only the exact code 8000001 reaches the birthday bucket; neighbouring codes
                    // above 8000000 are dropped.
                    daySettlementRecord.PromoMemberBirthdayDiscount.PromoList.Add(new DaySettlementBusinessPromoTypeGroupDetail()
                    {
                        PromotionCode = item.PromotionCode,
                        PromoAmount = item.PromoAmount,
                        PromoName = string.IsNullOrWhiteSpace(item.ActivityName) ? EnumExtend.GetDescription((PromotionCode)item.PromotionCode) : item.ActivityName
                    });
                }
            }

          

            // Bucket totals are rounded once, after summing, so two rows of 0.005 give 0.01 rather
            // than the 0.00 that rounding each row to even first would give.
            daySettlementRecord.PromoDiscoutCalc.PromoAmount = decimal.Round(daySettlementRecord.PromoDiscoutCalc.PromoList.Sum(x => x.PromoAmount), 2);  
            daySettlementRecord.PromoGiftCalc.PromoAmount= decimal.Round(daySettlementRecord.PromoGiftCalc.PromoList.Sum(x => x.PromoAmount), 2);  
            daySettlementRecord.PromoExchangingCoupon.PromoAmount= decimal.Round(daySettlementRecord.PromoExchangingCoupon.PromoList.Sum(x => x.PromoAmount), 2);  
            daySettlementRecord.PromoGiftActualCalc.PromoAmount = decimal.Round(daySettlementRecord.PromoGiftActualCalc.PromoList.Sum(x => x.PromoAmount), 2);  
            daySettlementRecord.PromoDiscount2Calc.PromoAmount = decimal.Round(daySettlementRecord.PromoDiscount2Calc.PromoList.Sum(x => x.PromoAmount), 2);  
            daySettlementRecord.PromoSpecialOfferCalc.PromoAmount = decimal.Round(daySettlementRecord.PromoSpecialOfferCalc.PromoList.Sum(x => x.PromoAmount), 2);  
            daySettlementRecord.PromoExchangeCalc.PromoAmount = decimal.Round(daySettlementRecord.PromoExchangeCalc.PromoList.Sum(x => x.PromoAmount), 2);  
            daySettlementRecord.PromoMemberBirthdayDiscount.PromoAmount = decimal.Round(daySettlementRecord.PromoMemberBirthdayDiscount.PromoList.Sum(x => x.PromoAmount), 2);  
            
        }

        /// <summary>
        /// Looks up the store in the main SaaS database by ShopNumber and StandardId among enabled
        /// shops, and copies that shop's GroupTypeId onto the record.
        /// </summary>
        public void GroupTypeCalc(DaySettlementDto dto, DaySettlementRecord daySettlementRecord)
        {
            // Unlike the other lookups, this uses the main database context rather than the shop
            // database chosen by DbIndex.
            using var db = DLSugarDbContext.SaasMainDbContext();

            if (db == null)
            {
                throw BusinessException.Throw("总部数据连接错误");
            }

            //基础数据集团类型
            var queryShopInfo = db.Queryable<MdShopInfo, MdAreaCity, MdAreaCity, MdAreaCity>((s, p, u, v) => new JoinQueryInfos(
                                                 JoinType.Left, s.ProvinceId == p.Id,
                                                 JoinType.Left, s.CityId == u.Id,
                                                 JoinType.Left, s.AreaId == v.Id
                                                ))
                                                .First(s => s.ShopNumber == dto.ShopNumber
                                                        && s.StandardId == dto.StandardId
                                                        && s.Status == Status.已启用);
            // The query left-joins the area table three times, for province, city and area, but
            // only the shop's own GroupTypeId is read, and a shop with missing area rows still
            // matches. If no enabled shop matches, the exception also abandons the settlement
            // being built in GetDaySettlementRecord.
            if (queryShopInfo == null)
            {
                throw BusinessException.Throw("门店信息不存在");
            }

            daySettlementRecord.GroupTypeId = queryShopInfo.GroupTypeId;
      
        }
        /// <summary>
        /// 运营数据统计
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="daySettlementRecord"></param>
        public void OperationsCalc2(DaySettlementDto dto, DaySettlementRecord daySettlementRecord)
        {


            //订单统计信息需要根据  看营权限进行统计
            if (daySettlementRecord.OrderRecord != null && daySettlementRecord.OrderRecord.Count > 0)
            {
                // otherOrderList is a deferred query over completed takeout orders whose
                // HasMealFee is false, and each Count, Sum and Where below evaluates it again.
                // TableCount, set next, adds up TableCount over completed dine-in orders that pass
                // the ServiceRate check, taking each OrderCode once because DistinctBy keeps the
                // first row per code: rows A(3), A(3), B(2) give 5. PeopleCount and OrderCount
                // cover completed dine-in orders without that check.
                var otherOrderList = daySettlementRecord.OrderRecord.Where(x => x.OrderStatus == (int)OrderStatus.已完成 && x.OrderType.Equals(OrderType.外卖) && x.HasMealFee == false);
                //数据赋值

                //桌数 , 计算小结当中基础参数数据
                daySettlementRecord.TableCount = daySettlementRecord.OrderRecord.Where(x => x.OrderStatus == (int)OrderStatus.已完成 && x.OrderType == OrderType.消费 && x.ServiceRate.Equals(0)).DistinctBy(cou => cou.OrderCode).ToList().Sum(sum => sum.TableCount);

                //主单人头数,客单价
                daySettlementRecord.PeopleCount = daySettlementRecord.OrderRecord.Where(x => x.OrderStatus == (int)OrderStatus.已完成 && x.OrderType == OrderType.消费).Sum(x => x.PeopleCount);
                //堂食订单数,客单价
                daySettlementRecord.OrderCount = daySettlementRecord.OrderRecord.Where(x => x.OrderStatus == (int)OrderStatus.已完成 && x.OrderType == OrderType.消费).Count();

                //外卖(单数，金额，各个平台)
                var otherOrderTotalCount = otherOrderList.Count();
                // Takeout income is summed unrounded here; rounding happens where the value is
                // written into TakeoutIncome.
                var otherOrderTotalPrice = otherOrderList.Sum(x => x.IncomeAmount);
                // otherOrderSpAmount accumulates the settled amount across all four platform
                // sections and is rounded to two places after every addition.
                decimal otherOrderSpAmount = 0;
                //外卖账
                daySettlementRecord.TakeoutIncome = new DaySettlementTakeoutIncome
                {
                    TakeoutOrder = new List<DaySettlementTakeoutOrder>()
                };

                //外卖数据统计
                var meiTuanJoinUsInformation = new DaySettlementTakeoutOrder();
                // These placeholders are replaced inside the platform blocks below before anything
                // is added to the list.
                var eleMeJoinUsInformation = new DaySettlementTakeoutOrder();
                var otherJoinUsInformation = new DaySettlementTakeoutOrder();
                var jingDongJoinUsInformation = new DaySettlementTakeoutOrder();

                //美团
                var otherMeituanList = otherOrderList.Where(x => x.OrderSource == OrderSourceType.MeiTuan).ToList();
                // ToList never returns null, so this block always runs and the MeiTuan row is
                // added even with zero orders. TakeoutOrder therefore always ends with four rows,
                // in the order MeiTuan, Ele, JingDongDaoJia, Others.
                if (otherMeituanList != null)
                {
                    //判断是否是秒收
                    meiTuanJoinUsInformation = new DaySettlementTakeoutOrder()
                    {
                        TakeoutPlatformCode = TakeoutPlatform.MeiTuan.GetValue(),
                        TakeoutPlatformName = TakeoutPlatform.MeiTuan.GetDescription(),
                        Quantity = otherMeituanList.Count,
                        TotalPrice = otherMeituanList.Sum(x => x.IncomeAmount)
                    };
                    //计算秒收费用
                    if ( dto.OrderRecord.Any(x => x.OrderType == OrderType.外卖))
                    {
                        //计算秒收部分
                        if (otherMeituanList!=null&&otherMeituanList.Count>0)
                        {
                            //结算
                            foreach (var item in otherMeituanList)
                            {
                                // The check above reads dto.OrderRecord, the same list as the
                                // record's, and is true when any order in any status is of takeout
                                // type; a non-empty platform list already implies this. Each order
                                // then adds its income to otherOrderSpAmount, changed only by the
                                // rule below.
                                var spAmount = item.IncomeAmount;
                                // The double negation reads as HasMealFee == true. In that case
                                // the order's TakeawayPlatform, not its OrderSource, decides: Ele
                                // keeps the full amount, MeiTuan and JingDongDaoJia divide it by
                                // 8.8 rounded to two places, and any other platform keeps the full
                                // amount.
                                if (!item.HasMealFee == false)
                                {
                                    //item.HasMealFee秒收
                                    if (item.TakeawayPlatform == TakeoutPlatform.Ele)
                                    {
                                        spAmount = item.IncomeAmount;
                                    }
                                    else if (item.TakeawayPlatform == TakeoutPlatform.MeiTuan ||
                                             item.TakeawayPlatform == TakeoutPlatform.JingDongDaoJia)
                                    {
                                        // Examples: 88.00 / 8.8 gives 10.00, and 100.00 / 8.8 =
                                        // 11.3636… gives 11.36. Convert.ToDecimal(8.8) turns the
                                        // double into exactly 8.8m, so no binary fraction leaks
                                        // into the decimal division.
                                        spAmount = Math.Round(spAmount / Convert.ToDecimal(8.8), 2);
                                    }
                                }
                                // Rounding after each addition changes sums. For example, two
                                // orders of 10.004 give 10.00 and then 20.00, where a single
                                // rounding of 20.008 would give 20.01.
                                otherOrderSpAmount = Math.Round(otherOrderSpAmount + spAmount, 2);
                            }
                        }
                    }

                    //列表添加
                    daySettlementRecord.TakeoutIncome.TakeoutOrder.Add(meiTuanJoinUsInformation);
                }

                //饿了么
                var otherEleMeList = otherOrderList.Where(x => x.OrderSource == OrderSourceType.Ele).ToList();
                // Ele orders get the same structure, but without the inner non-empty check,
                // because an empty list simply makes the loop run zero times. Unlike the MeiTuan
                // row, TotalPrice here is rounded to two places.
                if (otherEleMeList != null)
                {
                    //判断是否是秒收
                    eleMeJoinUsInformation = new DaySettlementTakeoutOrder()
                    {
                        TakeoutPlatformCode = TakeoutPlatform.Ele.GetValue(),
                        TakeoutPlatformName = TakeoutPlatform.Ele.GetDescription(),
                        Quantity = otherEleMeList.Count,
                        TotalPrice = Math.Round(otherEleMeList.Sum(x => x.IncomeAmount), 2)
                    };

                    //计算秒收费用
                    if ( dto.OrderRecord.Any(x => x.OrderType == OrderType.外卖))
                    {
                        //结算
                        foreach (var item in otherEleMeList)
                        {
                            var spAmount = item.IncomeAmount;
                            if (!item.HasMealFee == false)
                            {
                                //item.HasMealFee秒收
                                if (item.TakeawayPlatform == TakeoutPlatform.Ele)
                                {
                                    spAmount = item.IncomeAmount;
                                }
                                else if (item.TakeawayPlatform == TakeoutPlatform.MeiTuan ||
                                         item.TakeawayPlatform == TakeoutPlatform.JingDongDaoJia)
                                {
                                    // Same 8.8 division as in the MeiTuan section, chosen by each
                                    // order's TakeawayPlatform.
                                    spAmount = Math.Round(spAmount / Convert.ToDecimal(8.8), 2);
                                }
                            }
                            otherOrderSpAmount = Math.Round(otherOrderSpAmount + spAmount, 2);

                        }
                    }

                    //列表添加
                    daySettlementRecord.TakeoutIncome.TakeoutOrder.Add(eleMeJoinUsInformation);
                }

                //京东
                var otherJingDaoJinaLl = otherOrderList.Where(x => x.OrderSource == OrderSourceType.JingDongDaoJia).ToList();
                // The JingDongDaoJia section uses the same fields and the same per-order
                // settlement rule; its row is always the third in TakeoutOrder.
                if (otherJingDaoJinaLl != null)
                {
                    //判断是否是秒收
                    jingDongJoinUsInformation = new DaySettlementTakeoutOrder()
                    {
                        TakeoutPlatformCode = TakeoutPlatform.JingDongDaoJia.GetValue(),
                        TakeoutPlatformName = TakeoutPlatform.JingDongDaoJia.GetDescription(),
                        Quantity = otherJingDaoJinaLl.Count,
                        TotalPrice = Math.Round(otherJingDaoJinaLl.Sum(x => x.IncomeAmount), 2)
                    };


                    //计算秒收费用
                    if ( dto.OrderRecord.Any(x => x.OrderType == OrderType.外卖))
                    {
                        //计算秒收部分

                        //京东
                        if ( otherJingDaoJinaLl.Count > 0)
                        {

                            //结算
                            foreach (var item in otherJingDaoJinaLl)
                            {
                                var spAmount = item.IncomeAmount;
                                if (!item.HasMealFee == false)
                                {
                                    //item.HasMealFee秒收
                                    if (item.TakeawayPlatform == TakeoutPlatform.Ele)
                                    {
                                        spAmount = item.IncomeAmount;
                                    }
                                    else if (item.TakeawayPlatform == TakeoutPlatform.MeiTuan ||
                                             item.TakeawayPlatform == TakeoutPlatform.JingDongDaoJia)
                                    {
                                        spAmount = Math.Round(spAmount / Convert.ToDecimal(8.8), 2);
                                    }
                                }
                                otherOrderSpAmount = Math.Round(otherOrderSpAmount + spAmount, 2);
                            }
                        }
                    }

                    //列表添加
                    daySettlementRecord.TakeoutIncome.TakeoutOrder.Add(jingDongJoinUsInformation);
                }
                //其他
                var otherOtherList = otherOrderList.Where(x => x.OrderSource == OrderSourceType.Others).ToList();
                // Orders whose OrderSource is Others form the fourth row. Takeout orders with any
                // other OrderSource value still count in otherOrderTotalCount and
                // otherOrderTotalPrice, but appear in no platform row and add nothing to
                // otherOrderSpAmount.
                if ( otherOtherList != null)
                {
                    //判断是否是秒收
                    otherJoinUsInformation = new DaySettlementTakeoutOrder()
                    {
                        TakeoutPlatformCode = TakeoutPlatform.Others.GetValue(),
                        TakeoutPlatformName = TakeoutPlatform.Others.GetDescription(),
                        Quantity = otherOtherList.Count,
                        TotalPrice = Math.Round(otherOtherList.Sum(x => x.IncomeAmount), 2)
                    };
                    //计算秒收费用
                    if ( dto.OrderRecord.Any(x => x.OrderType == OrderType.外卖))
                    {
                        if (otherOtherList.Count > 0)
                        {

                            //结算
                            foreach (var item in otherOtherList)
                            {
                                var spAmount = item.IncomeAmount;
                                if (!item.HasMealFee == false)
                                {
                                    //item.HasMealFee秒收
                                    if (item.TakeawayPlatform == TakeoutPlatform.Ele)
                                    {
                                        spAmount = item.IncomeAmount;
                                    }
                                    else if (item.TakeawayPlatform == TakeoutPlatform.MeiTuan ||
                                             item.TakeawayPlatform == TakeoutPlatform.JingDongDaoJia)
                                    {
                                        spAmount = Math.Round(spAmount / Convert.ToDecimal(8.8), 2);
                                    }
                                }
                                otherOrderSpAmount = Math.Round(otherOrderSpAmount + spAmount, 2);
                            }
                        }
                    }

                    //列表添加
                    daySettlementRecord.TakeoutIncome.TakeoutOrder.Add(otherJoinUsInformation);
                }
                //其他数据配置

                daySettlementRecord.TakeoutIncome.TakeoutOrdser = otherOrderTotalCount;
                // TakeoutOrdser holds the takeout order count. Account is the rounded takeout
                // income and Actually is the settled sum; SS and AccounDif are both Account minus
                // the settled sum. For example, takeout income of 150.00 with 88.00 of it divided
                // by 8.8 gives Account 150.00, Actually 72.00, and SS and AccounDif 78.00.
                daySettlementRecord.TakeoutIncome.TakeoutOrderAccount = Math.Round(otherOrderTotalPrice, 2);
                daySettlementRecord.TakeoutIncome.TakeoutOrderAccountSS = Math.Round(otherOrderTotalPrice, 2) - otherOrderSpAmount;
                daySettlementRecord.TakeoutIncome.TakeoutOrderAccountActually = Math.Round(otherOrderSpAmount, 2);
                daySettlementRecord.TakeoutIncome.TakeoutOrderAccountAccounDif = Math.Round(otherOrderTotalPrice, 2) - otherOrderSpAmount;

                //总计
                daySettlementRecord.TakeoutIncome.TotalOrder = otherOrderTotalCount + daySettlementRecord.OrderCount;
                // The grand totals add the takeout figures to the dine-in OrderCount set above and
                // to TotalIncome, which only DiningTableGroupCalc assigns. The Ss and Dif totals
                // subtract the settled takeout amount. For example, 40 dine-in and 5 takeout
                // orders, TotalIncome 2000 and takeout income 150 settled at 72 give TotalOrder
                // 45, TotalOrderAccount 2150 and TotalOrderAccountSs 2078.
                daySettlementRecord.TakeoutIncome.TotalOrderAccount = Math.Round(otherOrderTotalPrice + daySettlementRecord.TotalIncome, 2);
                daySettlementRecord.TakeoutIncome.TotalOrderAccountSs = Math.Round(otherOrderTotalPrice + daySettlementRecord.TotalIncome, 2) - otherOrderSpAmount;
                daySettlementRecord.TakeoutIncome.TotalOrderAccountActually = Math.Round(otherOrderSpAmount, 2);
                daySettlementRecord.TakeoutIncome.TotalOrderAccountDif = Math.Round(otherOrderTotalPrice + daySettlementRecord.TotalIncome, 2) - otherOrderSpAmount;
                //其他账
                var otheractOrderList = daySettlementRecord.OrderRecord.Where(x => x.OrderStatus == (int)OrderStatus.已完成 && !x.OrderType.Equals(OrderType.外卖) && !x.OrderType.Equals(OrderType.消费));

                // The remaining account takes completed orders that are neither takeout nor
                // dine-in. Dining stores their count, and DiningAmount stores their income
                // converted to double, so that field no longer holds an exact decimal.
                var otherCount = otheractOrderList.Count();
                var otherPrice = otheractOrderList.Sum(x => x.IncomeAmount);

                //其他参数
                daySettlementRecord.Star = decimal.Zero;
                daySettlementRecord.Dining = otherCount;
                daySettlementRecord.DiningAmount = (double)otherPrice;
                daySettlementRecord.KouBei = decimal.Zero;

                //空台率
                var nullCount = decimal.Zero;
                // nullCount is fixed at zero. NullRate is the text 0.00 when there are no tables,
                // which also avoids dividing by zero; otherwise it is the string of zero rounded
                // to a whole percentage.
                if (daySettlementRecord.TableCount == 0)
                {
                    daySettlementRecord.NullRate = "0.00";
                }
                else
                {
                    daySettlementRecord.NullRate = ((decimal.Round(nullCount / daySettlementRecord.TableCount*100, 0)).ToString());
                }

                // hcAmount is the rounded income of every completed order, including takeout and
                // other types, while the divisors below come only from dine-in orders.
                var hcAmount = decimal.Round(daySettlementRecord.OrderRecord.Where(x => x.OrderStatus == (int)OrderStatus.已完成).Sum(x => x.IncomeAmount), 2);
                //客单价、人均客单价、翻台率
                if (daySettlementRecord.PeopleCount == 0)
                {
                    daySettlementRecord.UnitCustomerPrice = decimal.Zero;
                }
                else
                {
                    // For example, an hcAmount of 1000.00 over 30 people gives 33.3, rounded to
                    // one place with midpoint to even. Zero people gives 0 instead of a division
                    // error.
                    daySettlementRecord.UnitCustomerPrice = decimal.Round(hcAmount / daySettlementRecord.PeopleCount, 1);
                }

                if (daySettlementRecord.TableCount == 0)
                {
                    daySettlementRecord.IndividualUnitCustomerPrice = decimal.Zero;
                }
                else
                {
                    // Per-table price: 1000.00 over 8 tables gives 125.0, and over 3 tables gives
                    // 333.3. A TableCount of 0 gives 0.
                    daySettlementRecord.IndividualUnitCustomerPrice = decimal.Round(hcAmount / daySettlementRecord.TableCount, 1);
                }

                if (daySettlementRecord.TotalPeopleCount == 0)
                {
                    daySettlementRecord.TurnoverRate = decimal.Zero;
                }
                else
                {
                    // TurnoverRate divides tables by the store's InPeopleCount from the statistics
                    // configuration, rounded to two places, so 12 tables and 40 people give 0.30.
                    // Either count being zero yields 0.
                    daySettlementRecord.TurnoverRate = daySettlementRecord.TableCount == 0 ? decimal.Zero : decimal.Round(Convert.ToDecimal(daySettlementRecord.TableCount) / Convert.ToDecimal(daySettlementRecord.TotalPeopleCount), 2);
                }

                // MealTime averages TotalMinutes over dine-in orders in any status that have a
                // positive duration. DefaultIfEmpty supplies one default value, so Average returns
                // 0 instead of throwing on an empty sequence. For example, durations of 40, 60 and
                // 0 minutes give 50.
                daySettlementRecord.MealTime = daySettlementRecord.OrderRecord.Where(x => x.OrderType == OrderType.消费 && x.TotalMinutes > 0).Select(x => x.TotalMinutes).DefaultIfEmpty().Average();


            }
        }

        /// <summary>
        /// 菜品小类统计
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="daySettlementRecord"></param>
        /// <param name="dishList"></param>
        public void DishProductTypeCalc(DaySettlementDto dto, DaySettlementRecord daySettlementRecord, List<DaySettlementDishRecord> dishList)
        {
            //菜品小类统计
            daySettlementRecord.DishInfos = dishList.Where(x => x.DishCount > 0).GroupBy(x => x.DishTypeName)
                                                               .Select(x => new DaySettlementDishStatisticsViewModel
                                                               {
                                                                   Name = x.Key,
                                                                   SaleAmount = x.Sum(x => x.OriginAmount).ToFixed(2),
                                                                   SaleNum = x.Sum(x => x.DishCount).ToFixed(2),
                                                                   SaleIncome = x.Sum(x => x.IncomeAmount).ToFixed(2),
                                                                   PromoAmount = x.Sum(x => x.PromoAmount).ToFixed(2)
                                                               })
                                                               .ToList();

        }
        /// <summary>
        /// 菜品大类菜量统计
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="daySettlementRecord"></param>
        /// <param name="dishList"></param>
        public void DishProductBigTypeCalc(DaySettlementDto dto, DaySettlementRecord daySettlementRecord, List<DaySettlementDishRecord> dishList)
        {
            //菜品大类统计
            daySettlementRecord.BigDishInfos = dishList.Where(x => x.DishCount > 0).GroupBy(x => x.BigDishTypeName)
                                                               .Select(x => new DaySettlementDishStatisticsViewModel
                                                               {
                                                                   Name = x.Key,
                                                                   SaleAmount = x.Sum(x => x.OriginAmount).ToFixed(2),
                                                                   SaleNum = x.Sum(x => x.DishCount).ToFixed(2),
                                                                   SaleIncome = x.Sum(x => x.IncomeAmount).ToFixed(2),
                                                                   PromoAmount = x.Sum(x => x.PromoAmount).ToFixed(2)
                                                               })
                                                               .ToList();

        }

        /// <summary>
        /// 菜品部门菜量
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="daySettlementRecord"></param>
        /// <param name="dishList"></param>
        public void DishDepartmentCalc(DaySettlementDto dto, DaySettlementRecord daySettlementRecord, List<DaySettlementDishRecord> dishList)
        {
            //菜品部门统计
            daySettlementRecord.DepartmentDishInfos = dishList.Where(x => x.DishCount > 0).GroupBy(x => x.DepartmentName)
                                                               .Select(x => new DaySettlementDishStatisticsViewModel
                                                               {
                                                                   Name = x.Key,
                                                                   SaleAmount = x.Sum(x => x.OriginAmount).ToFixed(2),
                                                                   SaleNum = x.Sum(x => x.DishCount).ToFixed(2),
                                                                   SaleIncome = x.Sum(x => x.IncomeAmount).ToFixed(2),
                                                                   PromoAmount = x.Sum(x => x.PromoAmount).ToFixed(2)
                                                               })
                                                               .ToList();

        }


        /// <summary>
        /// 事业部数据统计
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="daySettlementRecord"></param>
        /// <param name="diningTableGroupList"></param>
        public void DiningTableGroupCalc(DaySettlementDto dto, DaySettlementRecord daySettlementRecord, List<DaySettlementDiningTableGroupRecord> diningTableGroupList)
        {
            // Runs only when both orders and table-group rows are present; otherwise nothing is
            // assigned, including TotalIncome, which OperationsCalc2 reads later.
            if (dto.OrderRecord != null && dto.OrderRecord.Count > 0 && diningTableGroupList != null && diningTableGroupList.Count > 0)
            {
                //设置事业部
                daySettlementRecord.DiningTableDetails = new List<DaySettlementDiningTables>();

                //事业部情况数据
                var DiningTableGroupDetailList = diningTableGroupList.Where(x => x.TablePeopleNum != null && x.TablePeopleNum > 0 && x.GroupName != null).ToList();
                // A row is incomplete when TablePeopleNum is null or not positive, or when
                // GroupName is null.
                var DiningTableGroupDetailCount = diningTableGroupList.Where(x => x.TablePeopleNum == null || x.TablePeopleNum <= 0 || x.GroupName == null).Count();

                if(DiningTableGroupDetailCount>0)
                {
                    // A single incomplete row aborts the calculation, and the exception also
                    // abandons GetDaySettlementRecord; DiningTableDetails has already been
                    // replaced by an empty list by then. Past this point every row is complete, so
                    // DiningTableGroupDetailList holds every row and the branch below always runs.
                    throw new BusinessException("多餐类型却没有座位数据的配置"); ;
                }
                //存在事业部
                if (DiningTableGroupDetailList != null && DiningTableGroupDetailList.Count > 0)
                {
                    #region 美团
                    //美团
                    var hmcTableCount = 0;
                    daySettlementRecord.DiningTableMeiTuan = new DaySettlementDiningTables();
                    // Counts dine-in rows whose GroupName equals 美团 under ordinal string
                    // comparison, so a name with a trailing space falls into the Others group.
                    // Each dining-table row counts once, so one order with two table rows adds 2.
                    var hmcTableCountList = diningTableGroupList.Where(x => x.OrderType == OrderType.消费 && x.GroupName == "美团").ToList();

                    if (hmcTableCountList != null && hmcTableCountList.Count > 0)
                    {

                        hmcTableCount = hmcTableCountList.Count();
                    }
                    daySettlementRecord.DiningTableMeiTuan.Quantity = hmcTableCount;
                    // Number comes from HelperUtil.CalcCommission with the row count and a factor
                    // of 1.5. The factors are 0.5 for 饿了么, 1.5 for 京东到家 and 0.5 for the rest, and
                    // TotalTableCountSs repeats the same four calls, so changing a factor means
                    // changing it in both places.
                    daySettlementRecord.DiningTableMeiTuan.Number = HelperUtil.CalcCommission(hmcTableCount, 1.5M);
                    // Type codes 0 to 3 go to 美团, 饿了么, 京东到家 and others, the same order in which
                    // the entries are added to DiningTableDetails.
                    daySettlementRecord.DiningTableMeiTuan.Type = 0;
                    daySettlementRecord.DiningTableMeiTuan.TypeName = TakeoutPlatform.MeiTuan.GetDescription();
                    #endregion

                    #region 饿了么
                    //饿了么
                    daySettlementRecord.DiningTableEle = new DaySettlementDiningTables();
                    int htcTableCount = 0;
                    var htcTableCountList = diningTableGroupList.Where(x => x.OrderType == OrderType.消费 && x.GroupName == "饿了么").ToList();
                    if (htcTableCountList != null && htcTableCountList.Count > 0)
                    {
                        htcTableCount = htcTableCountList.Count();
                    }
                    daySettlementRecord.DiningTableEle.Quantity = htcTableCount;
                    // The Ele entry uses factor 0.5 and Type 1.
                    daySettlementRecord.DiningTableEle.Number = HelperUtil.CalcCommission(htcTableCount, 0.5M);
                    daySettlementRecord.DiningTableEle.Type = 1;
                    daySettlementRecord.DiningTableEle.TypeName = TakeoutPlatform.Ele.GetDescription();
                    #endregion

                    #region 京东
                    //京东
                    daySettlementRecord.DiningTableJingDong = new DaySettlementDiningTables();
                    int edhTableCount = 0;
                    var edhTableCountList = diningTableGroupList.Where(x => x.OrderType == OrderType.消费 && x.GroupName == "京东到家").ToList();
                    if (edhTableCountList != null && edhTableCountList.Count > 0)
                    {
                        edhTableCount = edhTableCountList.Count();
                    }
                    daySettlementRecord.DiningTableJingDong.Quantity = edhTableCount;
                    // The JingDong entry uses factor 1.5, like 美团, and Type 2.
                    daySettlementRecord.DiningTableJingDong.Number = HelperUtil.CalcCommission(edhTableCount, 1.5M);
                    daySettlementRecord.DiningTableJingDong.Type = 2;
                    daySettlementRecord.DiningTableJingDong.TypeName = TakeoutPlatform.JingDongDaoJia.GetDescription();
                    #endregion

                    #region 其他
                    //其他
                    daySettlementRecord.DiningTableOthers = new DaySettlementDiningTables();
                    int sysTableCount = 0;
                    // Others catches every dine-in row whose GroupName is none of the three names.
                    // The four quantities therefore always add up to the number of dine-in rows.
                    var sysTableCountList = diningTableGroupList.Where(x => x.OrderType == OrderType.消费 && x.GroupName != "美团" &&
                                                                                           x.GroupName != "饿了么" && x.GroupName != "京东到家").ToList();

                    if (sysTableCountList != null && sysTableCountList.Count > 0)
                    {
                        sysTableCount = sysTableCountList.Count();
                    }
                    daySettlementRecord.DiningTableOthers.Quantity = sysTableCount;
                    daySettlementRecord.DiningTableOthers.Number = HelperUtil.CalcCommission(sysTableCount, 0.5M);
                    daySettlementRecord.DiningTableOthers.Type = 3;
                    daySettlementRecord.DiningTableOthers.TypeName = TakeoutPlatform.Others.GetDescription();
                    #endregion

                    #region 总计
                    //总计
                    daySettlementRecord.TotalTableCount = hmcTableCount + htcTableCount + edhTableCount + sysTableCount;
                    // TotalTableCount is the plain sum of the four quantities; for example, 3, 2,
                    // 0 and 5 rows give 10. The Ss total sums the four commission results computed
                    // with the same factors as the entries.
                    daySettlementRecord.TotalTableCountSs = HelperUtil.CalcCommission(hmcTableCount, 1.5M) + HelperUtil.CalcCommission(htcTableCount, 0.5M) + HelperUtil.CalcCommission(edhTableCount, 1.5M) +
                        HelperUtil.CalcCommission(sysTableCount, 0.5M);


                    // DiningTableDetails was rebuilt at the start of this call, so it holds
                    // exactly these four entries in this order.
                    daySettlementRecord.DiningTableDetails.Add(daySettlementRecord.DiningTableMeiTuan);
                    daySettlementRecord.DiningTableDetails.Add(daySettlementRecord.DiningTableEle);
                    daySettlementRecord.DiningTableDetails.Add(daySettlementRecord.DiningTableJingDong);
                    daySettlementRecord.DiningTableDetails.Add(daySettlementRecord.DiningTableOthers);
                    #endregion

                    #region 计算赊账
                    //计算赊账
                    if (dto.OrderRecord.Count > 0)
                    {
                        // These figures repeat OrderCalc using Math.Round, which for decimals also
                        // rounds midpoint to even. PromoAmount again covers orders of every
                        // status, and the enclosing Count check is already guaranteed by the
                        // method's first condition.
                        daySettlementRecord.OrderCount = dto.OrderRecord.Where(x => x.OrderStatus == (int)OrderStatus.已完成).Count();

                        daySettlementRecord.PeopleCount = dto.OrderRecord.Where(x => x.PeopleCount != 0 && x.OrderStatus == (int)OrderStatus.已完成).Sum(x => x.PeopleCount);
                        daySettlementRecord.OriginAmount =Math.Round( dto.OrderRecord.Where(x => x.OrderStatus == (int)OrderStatus.已完成).Sum(x => x.OriginAmount),2);
                        daySettlementRecord.IncomeAmount = Math.Round(dto.OrderRecord.Where(x => x.OrderStatus == (int)OrderStatus.已完成).Sum(x => x.IncomeAmount),2);
                        daySettlementRecord.PromoAmount = Math.Round(dto.OrderRecord.Sum(x => x.PromoAmount),2);
                    }
                    #endregion



                    #region 总营业收入
                    // TotalIncome is set only here: the rounded income of all completed orders of
                    // every type. The takeout totals below, and those in OperationsCalc2, add
                    // takeout income on top of it.
                    daySettlementRecord.TotalIncome = daySettlementRecord.IncomeAmount;
                    #endregion

                    #region 计算翻桌率

                    //去年同期数据，我们没有办法统计，这边就不考虑

                    #endregion

                    #region 经营数据

                    if (daySettlementRecord.OrderRecord != null && daySettlementRecord.OrderRecord.Count > 0)
                    {

                        #region 配置主订单
                        //桌数 , 计算小结当中基础参数数据
                        daySettlementRecord.TableCount = daySettlementRecord.OrderRecord.Count(x => x.OrderStatus == (int)OrderStatus.已完成 && x.OrderType == OrderType.消费);
                        // TableCount, set just above, counts completed dine-in orders, one per
                        // order. OperationsCalc2 later replaces it with a sum of per-order
                        // TableCount values, so the two can differ: two orders using 3 and 2
                        // tables that both pass its ServiceRate check give 2 here and 5 there.
                        daySettlementRecord.PeopleCount = daySettlementRecord.OrderRecord.Where(x => x.OrderStatus == (int)OrderStatus.已完成 && x.OrderType == OrderType.消费).Sum(x => x.PeopleCount);
                        daySettlementRecord.OrderCount = daySettlementRecord.OrderRecord.Where(x => x.OrderStatus == (int)OrderStatus.已完成 && x.OrderType == OrderType.消费).Count();
                        #endregion

                        #region 外卖(单数，金额，各个平台)
                        // From here to the end of the region, the takeout, other-account,
                        // null-rate, price and meal-time figures follow the same rules as
                        // OperationsCalc2, which runs afterwards and overwrites them. A change to
                        // one copy usually needs the matching change in the other.
                        var otherOrderList = daySettlementRecord.OrderRecord.Where(x => x.OrderStatus == (int)OrderStatus.已完成 && x.OrderType.Equals(OrderType.外卖) && x.HasMealFee == false);
                        var otherOrderTotalCount = otherOrderList.Count();
                        var otherOrderTotalPrice = otherOrderList.Sum(x => x.IncomeAmount);
                        decimal otherOrderSpAmount = 0;
                        //外卖账
                        daySettlementRecord.TakeoutIncome = new DaySettlementTakeoutIncome
                        {
                            TakeoutOrder = new List<DaySettlementTakeoutOrder>()
                        };

                        //外卖数据统计
                        var meiTuanJoinUsInformation = new DaySettlementTakeoutOrder();
                        var eleMeJoinUsInformation = new DaySettlementTakeoutOrder();
                        var otherJoinUsInformation = new DaySettlementTakeoutOrder();
                        var jingDongJoinUsInformation = new DaySettlementTakeoutOrder();

                        //美团
                        var otherMeituanList = otherOrderList.Where(x => x.OrderSource == OrderSourceType.MeiTuan).ToList();
                        // As in OperationsCalc2, ToList never yields null, so the MeiTuan row is
                        // always added; here its TotalPrice is rounded to two places.
                        if (otherMeituanList != null)
                        {
                            //判断是否是秒收
                            meiTuanJoinUsInformation = new DaySettlementTakeoutOrder()
                            {
                                TakeoutPlatformCode = TakeoutPlatform.MeiTuan.GetValue(),
                                TakeoutPlatformName = TakeoutPlatform.MeiTuan.GetDescription(),
                                Quantity = otherMeituanList.Count,
                                TotalPrice = Math.Round(otherMeituanList.Sum(x => x.IncomeAmount), 2)

                            };
                            //计算秒收费用
                            if (dto.OrderRecord.Any(x => x.OrderType == OrderType.外卖))
                            {
                                //计算秒收部分
                                if (otherMeituanList != null && otherMeituanList.Count > 0)
                                {
                                    //结算
                                    foreach (var item in otherMeituanList)
                                    {
                                        var spAmount = item.IncomeAmount;
                                        // True when HasMealFee is true. In that case MeiTuan and
                                        // JingDongDaoJia amounts are divided by 8.8, and Ele and
                                        // any other platform keep the full amount.
                                        if (!item.HasMealFee == false)
                                        {
                                            //item.HasMealFee秒收
                                            if (item.TakeawayPlatform == TakeoutPlatform.Ele)
                                            {
                                                spAmount = item.IncomeAmount;
                                            }
                                            else if (item.TakeawayPlatform == TakeoutPlatform.MeiTuan ||
                                                     item.TakeawayPlatform == TakeoutPlatform.JingDongDaoJia)
                                            {
                                                spAmount = Math.Round(spAmount / Convert.ToDecimal(8.8), 2);
                                            }
                                        }
                                        // Each order's settled amount joins the running total,
                                        // which is rounded to two places after every step.
                                        otherOrderSpAmount = Math.Round(otherOrderSpAmount + spAmount, 2);
                                    }
                                }
                            }

                            //列表添加
                            daySettlementRecord.TakeoutIncome.TakeoutOrder.Add(meiTuanJoinUsInformation);
                        }

                        //饿了么
                        var otherEleMeList = otherOrderList.Where(x => x.OrderSource == OrderSourceType.Ele).ToList();
                        // Ele section: same per-order rule, with no inner count check; its row is
                        // always the second in TakeoutOrder.
                        if (otherEleMeList != null)
                        {
                            //判断是否是秒收
                            eleMeJoinUsInformation = new DaySettlementTakeoutOrder()
                            {
                                TakeoutPlatformCode = TakeoutPlatform.Ele.GetValue(),
                                TakeoutPlatformName = TakeoutPlatform.Ele.GetDescription(),
                                Quantity = otherEleMeList.Count,
                                TotalPrice = Math.Round(otherEleMeList.Sum(x => x.IncomeAmount), 2)
                            };

                            //计算秒收费用
                            if (dto.OrderRecord.Any(x => x.OrderType == OrderType.外卖))
                            {
                                //结算
                                foreach (var item in otherEleMeList)
                                {
                                    var spAmount = item.IncomeAmount;
                                    if (!item.HasMealFee == false)
                                    {
                                        //item.HasMealFee秒收
                                        if (item.TakeawayPlatform == TakeoutPlatform.Ele)
                                        {
                                            spAmount = item.IncomeAmount;
                                        }
                                        else if (item.TakeawayPlatform == TakeoutPlatform.MeiTuan ||
                                                 item.TakeawayPlatform == TakeoutPlatform.JingDongDaoJia)
                                        {
                                            spAmount = Math.Round(spAmount / Convert.ToDecimal(8.8), 2);
                                        }
                                    }
                                    otherOrderSpAmount = Math.Round(otherOrderSpAmount + spAmount, 2);
                                }
                            }

                            //列表添加
                            daySettlementRecord.TakeoutIncome.TakeoutOrder.Add(eleMeJoinUsInformation);
                        }

                        //京东
                        var otherJingDaoJinaLl = otherOrderList.Where(x => x.OrderSource == OrderSourceType.JingDongDaoJia).ToList();
                        // JingDongDaoJia section: same fields and rule; its row is always the
                        // third.
                        if (otherJingDaoJinaLl != null)
                        {
                            //判断是否是秒收
                            jingDongJoinUsInformation = new DaySettlementTakeoutOrder()
                            {
                                TakeoutPlatformCode = TakeoutPlatform.JingDongDaoJia.GetValue(),
                                TakeoutPlatformName = TakeoutPlatform.JingDongDaoJia.GetDescription(),
                                Quantity = otherJingDaoJinaLl.Count,
                                TotalPrice = Math.Round(otherJingDaoJinaLl.Sum(x => x.IncomeAmount), 2)
                            };


                            //计算秒收费用
                            if (dto.OrderRecord.Any(x => x.OrderType == OrderType.外卖))
                            {
                                //计算秒收部分

                                //京东
                                if (otherJingDaoJinaLl.Count > 0)
                                {

                                    //结算
                                    foreach (var item in otherJingDaoJinaLl)
                                    {
                                        var spAmount = item.IncomeAmount;
                                        if (!item.HasMealFee == false)
                                        {
                                            //item.HasMealFee秒收
                                            if (item.TakeawayPlatform == TakeoutPlatform.Ele)
                                            {
                                                spAmount = item.IncomeAmount;
                                            }
                                            else if (item.TakeawayPlatform == TakeoutPlatform.MeiTuan ||
                                                     item.TakeawayPlatform == TakeoutPlatform.JingDongDaoJia)
                                            {
                                                spAmount = Math.Round(spAmount / Convert.ToDecimal(8.8), 2);
                                            }
                                        }
                                        otherOrderSpAmount = Math.Round(otherOrderSpAmount + spAmount, 2);
                                    }
                                }
                            }

                            //列表添加
                            daySettlementRecord.TakeoutIncome.TakeoutOrder.Add(jingDongJoinUsInformation);
                        }
                        //其他
                        var otherOtherList = otherOrderList.Where(x => x.OrderSource == OrderSourceType.Others).ToList();
                        // Others section: takeout orders with any other OrderSource value appear
                        // in no row and are left out of the settled sum, but they still count in
                        // the totals.
                        if (otherOtherList != null)
                        {
                            //判断是否是秒收
                            otherJoinUsInformation = new DaySettlementTakeoutOrder()
                            {
                                TakeoutPlatformCode = TakeoutPlatform.Others.GetValue(),
                                TakeoutPlatformName = TakeoutPlatform.Others.GetDescription(),
                                Quantity = otherOtherList.Count,
                                TotalPrice = Math.Round(otherOtherList.Sum(x => x.IncomeAmount), 2)
                            };
                            //计算秒收费用
                            if (dto.OrderRecord.Any(x => x.OrderType == OrderType.外卖))
                            {
                                if (otherOtherList.Count > 0)
                                {

                                    //结算
                                    foreach (var item in otherOtherList)
                                    {
                                        var spAmount = item.IncomeAmount;
                                        if (!item.HasMealFee == false)
                                        {
                                            //item.HasMealFee秒收
                                            if (item.TakeawayPlatform == TakeoutPlatform.Ele)
                                            {
                                                spAmount = item.IncomeAmount;
                                            }
                                            else if (item.TakeawayPlatform == TakeoutPlatform.MeiTuan ||
                                                     item.TakeawayPlatform == TakeoutPlatform.JingDongDaoJia)
                                            {
                                                spAmount = Math.Round(spAmount / Convert.ToDecimal(8.8), 2);
                                            }
                                        }
                                        otherOrderSpAmount = Math.Round(otherOrderSpAmount + spAmount, 2);
                                    }
                                }
                            }

                            //列表添加
                            daySettlementRecord.TakeoutIncome.TakeoutOrder.Add(otherJoinUsInformation);
                        }
                        //其他数据配置

                        daySettlementRecord.TakeoutIncome.TakeoutOrdser = otherOrderTotalCount;
                        // Account minus Actually gives both SS and AccounDif, the unsettled part
                        // of the takeout income.
                        daySettlementRecord.TakeoutIncome.TakeoutOrderAccount = Math.Round(otherOrderTotalPrice, 2);
                        daySettlementRecord.TakeoutIncome.TakeoutOrderAccountSS = Math.Round(otherOrderTotalPrice, 2) - otherOrderSpAmount;
                        daySettlementRecord.TakeoutIncome.TakeoutOrderAccountActually = Math.Round(otherOrderSpAmount, 2);
                        daySettlementRecord.TakeoutIncome.TakeoutOrderAccountAccounDif = Math.Round(otherOrderTotalPrice, 2) - otherOrderSpAmount;

                        //总计
                        daySettlementRecord.TakeoutIncome.TotalOrder = otherOrderTotalCount + daySettlementRecord.OrderCount;
                        // TotalIncome was assigned earlier in this same call, so these totals use
                        // this call's own value of it.
                        daySettlementRecord.TakeoutIncome.TotalOrderAccount =Math.Round(otherOrderTotalPrice + daySettlementRecord.TotalIncome,2);
                        daySettlementRecord.TakeoutIncome.TotalOrderAccountSs = Math.Round(otherOrderTotalPrice + daySettlementRecord.TotalIncome,2) - otherOrderSpAmount;
                        daySettlementRecord.TakeoutIncome.TotalOrderAccountActually = Math.Round(otherOrderSpAmount, 2);
                        daySettlementRecord.TakeoutIncome.TotalOrderAccountDif = Math.Round(otherOrderTotalPrice + daySettlementRecord.TotalIncome, 2) - otherOrderSpAmount;
                        #endregion

                        #region 其他账
                        // Completed orders that are neither takeout nor dine-in feed Dining and
                        // DiningAmount, the latter converted to double.
                        var otheractOrderList = daySettlementRecord.OrderRecord.Where(x => x.OrderStatus == (int)OrderStatus.已完成 && !x.OrderType.Equals(OrderType.外卖) && !x.OrderType.Equals(OrderType.消费));

                        var otherCount = otheractOrderList.Count();
                        var otherPrice = otheractOrderList.Sum(x => x.IncomeAmount);

                        //其他参数
                        daySettlementRecord.Star = decimal.Zero;
                        daySettlementRecord.Dining = otherCount;
                        daySettlementRecord.DiningAmount = (double)otherPrice;
                        daySettlementRecord.KouBei = decimal.Zero;
                        #endregion

                        #region 空台率

                        // NullRate follows the same rule as in OperationsCalc2, with nullCount
                        // fixed at zero and the text 0.00 for no tables.
                        var nullCount = decimal.Zero;
                        if (daySettlementRecord.TableCount == 0)
                        {
                            daySettlementRecord.NullRate = "0.00";

                        }
                        else
                        {
                            daySettlementRecord.NullRate = ((decimal.Round(nullCount / daySettlementRecord.TableCount*100, 0)).ToString());
                        }

                        #endregion

                        #region 客单价、人均客单价、翻台率

                        // The per-customer, per-table and turnover rules match OperationsCalc2,
                        // and hcAmount again covers all completed orders while the divisors come
                        // from dine-in orders.
                        var hcAmount = decimal.Round(daySettlementRecord.OrderRecord.Where(x => x.OrderStatus == (int)OrderStatus.已完成).Sum(x => x.IncomeAmount),2);
                        //客单价、人均客单价、翻台率
                        if (daySettlementRecord.PeopleCount == 0)
                        {
                            daySettlementRecord.UnitCustomerPrice = decimal.Zero;
                        }
                        else
                        {
                            daySettlementRecord.UnitCustomerPrice = decimal.Round(hcAmount / daySettlementRecord.PeopleCount, 1);
                        }

                        if (daySettlementRecord.TableCount == 0)
                        {
                            daySettlementRecord.IndividualUnitCustomerPrice = decimal.Zero;
                        }
                        else
                        {
                            daySettlementRecord.IndividualUnitCustomerPrice = decimal.Round(hcAmount / daySettlementRecord.TableCount, 1);
                        }

                        if (daySettlementRecord.TotalPeopleCount == 0)
                        {
                            daySettlementRecord.TurnoverRate = decimal.Zero;
                        }
                        else
                        {
                            // TotalPeopleCount is the InPeopleCount loaded in
                            // GetDaySettlementRecord; when this method is reached by another path,
                            // it is whatever value the record already holds.
                            daySettlementRecord.TurnoverRate = daySettlementRecord.TableCount == 0 ? decimal.Zero : decimal.Round(Convert.ToDecimal(daySettlementRecord.TableCount) / Convert.ToDecimal(daySettlementRecord.TotalPeopleCount), 2);
                        }
                        #endregion

                        // Same MealTime average as OperationsCalc2: positive durations of dine-in
                        // orders in any status, or 0 when there are none.
                        daySettlementRecord.MealTime = daySettlementRecord.OrderRecord.Where(x => x.OrderType == OrderType.消费 && x.TotalMinutes > 0).Select(x => x.TotalMinutes).DefaultIfEmpty().Average();
                    }


                    #endregion
                }




            }
        }
    }
}
