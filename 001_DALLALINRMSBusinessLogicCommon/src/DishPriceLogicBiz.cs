/*
 * Works out the prices and discounts at which dishes can be ordered, then fills one ordered-dish
 * record and derives its money fields. FindDishPriceViewList first narrows each kind of scheme to
 * those valid at the fetch time: special price, sale price, sale discount, and member price or
 * member discount. It turns each kind into a dictionary keyed "dishId-portionsId" or
 * "dishTypeId-0", then merges these per portion into DishUnitModel entries that carry normal,
 * special and member price blocks. OrderOneDish copies one chosen unit onto an IOrderDishData and
 * calls CalculateIOrderDishDataAmount. That method sets every price and amount field in a fixed
 * order, because later fields read earlier ones. The class is static and its methods share no
 * state beyond their arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Interfaces;

namespace DALLALIN.RMS.BusinessLogicCommon
{
    /// <summary>
    /// 菜品价格逻辑计算
    /// </summary>
    public static class DishPriceLogicBiz
    {        
        /// <summary>
        /// Holiday entries must match this year-month-day text exactly, with zero-padded month and
        /// day, or the date is not treated as a holiday.
        /// </summary>
        private const string SHORTDATE_FORMAT = "yyyy-MM-dd";

        /// <summary>
        /// 找到菜品的价格信息
        /// </summary>
        /// <param name="memberCard">会员卡信息</param>
        /// <param name="tableTypePrice">价格类型</param>
        /// <param name="fethchTime">价格日期</param>
        /// <param name="dishId">菜品ID，0代表要全部，大于0代表只获取一个菜品的（）</param>
        /// <param name="baseDishes">基础菜品信息</param>
        /// <param name="salePriceSchemes">时价方案信息</param>
        /// <param name="specialPriceSchemes">特价方案</param>
        /// <param name="memberPriceSchemes">会员方案信息</param>
        /// <param name="holidayList">节假日列表</param>
        /// <param name="diningTableTypeId">餐台类型id,0代表获取全部</param>
        /// <returns></returns>
        public static List<DishPriceModel> FindDishPriceViewList(MemberCardModel memberCard, TableTypeDishPriceType tableTypePrice,
            DateTime fethchTime, int dishId, List<DishViewModel> baseDishes, List<SalePriceSchemeModel> salePriceSchemes,
            List<SpecialPriceSchemeModel> specialPriceSchemes, List<MemberPriceSchemeModel> memberPriceSchemes, List<string> holidayList, int diningTableTypeId = 0)
        {
            // A dishId of 0 or below keeps every base dish. A positive id narrows the list to that
            // one dish; if it is not present, the list is empty and an empty result is returned.
            if (dishId > 0)
            {
                baseDishes = baseDishes.FindAll(o => o.Dish.DishId == dishId);
            }

            //筛选方案
            specialPriceSchemes = FindSpecialSchemes(specialPriceSchemes, fethchTime, holidayList, memberCard);
            // With no card this yields an empty list. With a card it keeps only schemes whose
            // CouponType equals the card's, so the CouponType 2 or 1 branch below reads schemes of
            // the matching kind.
            memberPriceSchemes = FindMemberPriceSchemes(memberPriceSchemes, fethchTime, holidayList, memberCard, diningTableTypeId);
            // Discount schemes (type 4) are picked from the input list before the next line
            // replaces that list with sale price schemes (type 1). Swapping these two lines would
            // leave no type 4 schemes to find.
            List<SalePriceSchemeModel> disCountSchemes = FindSaleDiscountSchemes(salePriceSchemes, fethchTime, holidayList);
            salePriceSchemes = FindSalePriceSchemes(salePriceSchemes, fethchTime, holidayList);

            //计算菜品时价、特价方案
            Dictionary<string, TempDishPriceModel> specialPriceDishesDic = GetSpecialPriceDishDic(specialPriceSchemes);
            // Each dictionary keeps the first entry per key, and its input is sorted best-ranked
            // first, so the sort in each Find method decides which scheme wins a portion.
            Dictionary<string, TempDishPriceModel> salePriceDishesDic = GetSalePriceDishDic(salePriceSchemes);

            //获取会员方案的
            Dictionary<string, TempDishPriceModel> memberPriceDishesDic = new Dictionary<string, TempDishPriceModel>();
            // Both member dictionaries start empty, so with no card, or a CouponType other than 1
            // or 2, every member lookup below misses.
            Dictionary<string, TempDishMemberDiscountModel> memberDiscountsDic = new Dictionary<string, TempDishMemberDiscountModel>();
            Dictionary<string, TempDishDiscountModel> saleDiscountDishesDic = GetSaleDiscountDishDic(disCountSchemes);
            if (memberCard != null)
            {
                // CouponType 2 fills only the member price dictionary and CouponType 1 fills only
                // the member discount dictionary, so a card uses one of the two at most.
                if (memberCard.CouponType == 2)
                {
                    memberPriceDishesDic = GetMemberPriceDishDic(memberPriceSchemes);
                }
                else if (memberCard.CouponType == 1)
                {
                    memberDiscountsDic = GetMemberDiscountDic(memberPriceSchemes);
                }
            }

            //计算菜品可以参加的折扣方案,折扣方案，特价方案，会员方案互斥
            List<DishPriceModel> returnList = new List<DishPriceModel>();
            // Only dishes with at least one portion carrying a special or sale price are priced
            // here. A dish that appears only in a discount or member scheme is left out of the
            // result entirely.
            List<DishViewModel> inSchemeDishes = baseDishes.FindAll(o => o.Portions.Exists(t => specialPriceDishesDic.ContainsKey(string.Format("{0}-{1}", o.Dish.DishId, t.PortionsId))
                || salePriceDishesDic.ContainsKey(string.Format("{0}-{1}", o.Dish.DishId, t.PortionsId))));

            // With no in-scheme dishes the whole pricing block is skipped and an empty list is
            // returned.
            if (inSchemeDishes != null && inSchemeDishes.Count > 0)
            {
                Dictionary<int, bool> dishTypeUseDic = new Dictionary<int, bool>();
                // The key lists keep the dictionaries' enumeration order so IndexOf can rank a
                // dish-type key against a portion key; the lower index wins below.
                List<string> memberDiscountsList = memberDiscountsDic.Keys.ToList();
                List<string> saleDiscountDishesList = saleDiscountDishesDic.Keys.ToList();
                foreach (DishViewModel baseModel in inSchemeDishes)
                {
                    // One DishPriceModel is built per dish. It is returned only if at least one of
                    // its portions ends up with a normal or special price.
                    DishPriceModel dishModel = new DishPriceModel();
                    dishModel.Dish = baseModel.Dish;
                    dishModel.DishFetchPriceType = tableTypePrice;
                    dishModel.DishType = baseModel.DishType;
                    dishModel.Units = new List<DishUnitModel>();
                    foreach (DishPortionsMappingViewModel portion in baseModel.Portions)
                    {
                        DishUnitModel unitModel = new DishUnitModel();
                        unitModel.IsDefault = portion.IsDefault;
                        unitModel.PortionsName = portion.PortionsName;
                        // Each unit starts as a normal-priced portion. The special and member
                        // branches below may change PriceType, and the final pass settles it.
                        unitModel.PriceType = OrderDishPriceType.Normal;
                        unitModel.PortionsId = portion.PortionsId;
                        unitModel.SortIndex = portion.SortIndex;
                        unitModel.PortionsSerial = portion.PortionsSerial;
                        //折扣方案
                        string key = string.Format("{0}-{1}", baseModel.Dish.DishId, portion.PortionsId);

                        // Sale discounts apply only to dishes flagged IsRateDiscount 1. A portion
                        // can match a rule for its whole dish type and a rule for itself, and the
                        // key sitting earlier in the key list wins. For example, keys ["7-0",
                        // "15-3"] for type 7 and dish 15 portion 3 give a type index of 0 and a
                        // dish index of 1, so the type rule's discount is used.
                        if (saleDiscountDishesList.Count > 0 && baseModel.Dish.IsRateDiscount == 1)
                        {
                            string currentDishTypeKey = string.Format("{0}-0", baseModel.DishType.DishTypeId);
                            int currentDishTypeIndex = -1;
                            int currentDishDiscountIndex = -1;
                            //添加菜类索引
                            if (saleDiscountDishesDic.ContainsKey(currentDishTypeKey))
                            {
                                currentDishTypeIndex = saleDiscountDishesList.IndexOf(currentDishTypeKey);
                            }
                            //添加菜品索引
                            if (saleDiscountDishesDic.ContainsKey(key))
                            {
                                currentDishDiscountIndex = saleDiscountDishesList.IndexOf(key);
                            }
                            //查看添加谁的方案，以下相反，启用菜类方案，表现菜类有自己的方案，则菜品方案没有出现在该列表。
                            string currentDiscountSchemeKey = string.Empty;
                            // Equal indexes occur when neither key exists (both are -1), and then
                            // no sale discount is set.
                            if (currentDishDiscountIndex != currentDishTypeIndex)
                            {
                                //添加菜类优惠方案
                                if (currentDishDiscountIndex == -1
                                    && currentDishTypeIndex > -1)
                                {
                                    currentDiscountSchemeKey = currentDishTypeKey;
                                }
                                //添加菜品优惠方案
                                else if (currentDishTypeIndex == -1
                                    && currentDishDiscountIndex > -1)
                                {
                                    currentDiscountSchemeKey = key;
                                }
                                //按优先原则添加方案
                                else if (currentDishTypeIndex < currentDishDiscountIndex)
                                {
                                    currentDiscountSchemeKey = currentDishTypeKey;
                                }
                                else
                                {
                                    currentDiscountSchemeKey = key;
                                }
                                // Discount is the percentage of the price that is paid, as the
                                // amount methods use it: Discount 90 turns 100.00 into 90.00.
                                if (!string.IsNullOrEmpty(currentDiscountSchemeKey))
                                {
                                    unitModel.Discount = saleDiscountDishesDic[currentDiscountSchemeKey].Discount;
                                    unitModel.DiscountType = OrderDishDiscountType.DiscountOffer;
                                    unitModel.DiscountSchemeId = saleDiscountDishesDic[currentDiscountSchemeKey].SchemeId;
                                }
                            }
                        }
                        //特价
                        if (specialPriceDishesDic.ContainsKey(key))
                        {
                            // A special price marks the unit Special. CurrentPrice stays 0 until
                            // the final pass picks the column that matches tableTypePrice.
                            unitModel.SpecialPrice = new UnitPriceModel();
                            unitModel.PriceType = OrderDishPriceType.Special;
                            unitModel.SpecialPrice.CurrentPrice = 0m;
                            unitModel.SpecialPrice.Price0 = specialPriceDishesDic[key].Price;
                            unitModel.SpecialPrice.RoomPrice1 = specialPriceDishesDic[key].RoomPrice1;
                            unitModel.SpecialPrice.RoomPrice2 = specialPriceDishesDic[key].RoomPrice2;
                            unitModel.SpecialPrice.SchemeId = specialPriceDishesDic[key].SchemeId;

                            // A special scheme whose IsDiscount is not 1 cancels any sale discount
                            // rate just set on this portion by forcing the rate back to 100.
                            if (!specialPriceDishesDic[key].AllowRateDiscount)
                            {
                                unitModel.Discount = 100;
                            }
                        }
                        //时价
                        if (salePriceDishesDic.ContainsKey(key))
                        {
                            // The sale price fills NormalPrice but leaves PriceType alone, so it
                            // stays Normal unless a special or member price is also present.
                            unitModel.NormalPrice = new UnitPriceModel();
                            unitModel.NormalPrice.CurrentPrice = 0m;
                            unitModel.NormalPrice.Price0 = salePriceDishesDic[key].Price;
                            unitModel.NormalPrice.RoomPrice1 = salePriceDishesDic[key].RoomPrice1;
                            unitModel.NormalPrice.RoomPrice2 = salePriceDishesDic[key].RoomPrice2;
                            unitModel.NormalPrice.SchemeId = salePriceDishesDic[key].SchemeId;
                        }
                        // A member price applies only with CouponType 2 cards. It marks the unit
                        // Member here, but the final pass lets a special price take precedence.
                        if (memberCard != null && memberCard.CouponType == 2)
                        {
                            //会员价格
                            if (memberPriceDishesDic.ContainsKey(key))
                            {
                                unitModel.MemberPrice = new UnitPriceModel();
                                unitModel.PriceType = OrderDishPriceType.Member;
                                unitModel.MemberPrice.CurrentPrice = 0m;
                                unitModel.MemberPrice.Price0 = memberPriceDishesDic[key].Price;
                                unitModel.MemberPrice.RoomPrice1 = memberPriceDishesDic[key].RoomPrice1;
                                unitModel.MemberPrice.RoomPrice2 = memberPriceDishesDic[key].RoomPrice2;
                                unitModel.MemberPrice.SchemeId = memberPriceDishesDic[key].SchemeId;
                            }
                        }
                        // Member discounts use the same earlier-key-wins choice between the
                        // dish-type key and the portion key as the sale discount above, but over
                        // the member discount key list.
                        if (memberCard != null && memberCard.CouponType == 1)
                        {
                            //会员折扣
                            string currentMemberDishTypeKey = string.Format("{0}-0", baseModel.DishType.DishTypeId);
                            int currentMemberDishTypeIndex = -1;
                            int currentMemberDishDiscountIndex = -1;
                            //添加菜类索引
                            if (memberDiscountsDic.ContainsKey(currentMemberDishTypeKey))
                            {
                                currentMemberDishTypeIndex = memberDiscountsList.IndexOf(currentMemberDishTypeKey);
                            }
                            //添加菜品索引
                            if (memberDiscountsDic.ContainsKey(key))
                            {
                                currentMemberDishDiscountIndex = memberDiscountsList.IndexOf(key);
                            }
                            //查看添加谁的方案，以下相反，启用菜类方案，表现菜类有自己的方案，则菜品方案没有出现在该列表。
                            string currentMemberSchemeKey = string.Empty;
                            if (currentMemberDishTypeIndex != currentMemberDishDiscountIndex)
                            {
                                //添加菜类优惠方案
                                if (currentMemberDishDiscountIndex == -1
                                    && currentMemberDishTypeIndex > -1)
                                {
                                    currentMemberSchemeKey = currentMemberDishTypeKey;
                                }
                                //添加菜品优惠方案
                                else if (currentMemberDishTypeIndex == -1
                                    && currentMemberDishDiscountIndex > -1)
                                {
                                    currentMemberSchemeKey = key;
                                }
                                //按优先原则添加方案
                                else if (currentMemberDishTypeIndex < currentMemberDishDiscountIndex)
                                {
                                    currentMemberSchemeKey = currentMemberDishTypeKey;
                                }
                                else
                                {
                                    currentMemberSchemeKey = key;
                                }
                                if (!string.IsNullOrEmpty(currentMemberSchemeKey))
                                {
                                    unitModel.MemberDiscount = memberDiscountsDic[currentMemberSchemeKey].Discount;
                                    unitModel.IsDoubleDiscount = memberDiscountsDic[currentMemberSchemeKey].IsDoubleDiscount;
                                    unitModel.MemberDiscountSchemeId = memberDiscountsDic[currentMemberSchemeKey].MemberDiscountSchemeId;
                                    // When the scheme does not stack (IsDoubleDiscount is false),
                                    // the member rate replaces any sale discount: Discount is
                                    // reset to 100 and the type is set to System. When it does
                                    // stack, OrderOneDish multiplies both rates; for example, 90
                                    // and 80 give 72.
                                    if (!unitModel.IsDoubleDiscount)
                                    {
                                        unitModel.Discount = 100;
                                        unitModel.DiscountType = OrderDishDiscountType.System;
                                    }
                                }
                            }
                        }

                        // A portion with only a member price, or no price at all, is dropped.
                        // Every kept unit therefore has a NormalPrice or a SpecialPrice, which the
                        // final pass relies on when copying blocks.
                        if (unitModel.NormalPrice != null || unitModel.SpecialPrice != null)
                        {
                            dishModel.Units.Add(unitModel);
                        }
                    }
                    // A dish whose portions were all dropped is not returned.
                    if (dishModel.Units.Count > 0)
                    {
                        returnList.Add(dishModel);
                    }
                }

                //规格价格检查
                returnList.ForEach(o =>
                {
                    // The final pass normalises each kept unit: it fills missing price blocks,
                    // settles PriceType and picks CurrentPrice. The steps must stay in this order
                    // because later steps read blocks that earlier ones create.
                    o.Units.ForEach(u =>
                    {
                        // A special price outranks whatever type the earlier branches set.
                        if (u.SpecialPrice != null)
                        {
                            u.PriceType = OrderDishPriceType.Special;
                        }
                        // A fixed member price excludes the sale discount rate, so Discount is
                        // forced to 100 even if a scheme set it earlier.
                        if (u.MemberPrice != null)
                        {
                            u.Discount = 100;
                        }
                        // Whichever of NormalPrice and SpecialPrice is missing is copied from the
                        // other with SchemeId 0, so after this step both blocks are non-null.
                        if (u.NormalPrice == null && u.SpecialPrice != null)
                        {
                            u.PriceType = OrderDishPriceType.Special;
                            u.NormalPrice = new UnitPriceModel()
                            {
                                CurrentPrice = 0M,
                                Price0 = u.SpecialPrice.Price0,
                                RoomPrice1 = u.SpecialPrice.RoomPrice1,
                                RoomPrice2 = u.SpecialPrice.RoomPrice2,
                                SchemeId = 0
                            };
                        }
                        else if (u.NormalPrice != null && u.SpecialPrice == null)
                        {
                            u.PriceType = OrderDishPriceType.Normal;
                            u.SpecialPrice = new UnitPriceModel()
                            {
                                CurrentPrice = 0M,
                                Price0 = u.NormalPrice.Price0,
                                RoomPrice1 = u.NormalPrice.RoomPrice1,
                                RoomPrice2 = u.NormalPrice.RoomPrice2,
                                SchemeId = 0
                            };
                        }
                        // Member applies only when no special price exists. A unit whose
                        // SpecialPrice was just copied from NormalPrice is still Normal here, so
                        // it can become Member.
                        if (u.PriceType != OrderDishPriceType.Special && u.MemberPrice != null)
                        {
                            u.PriceType = OrderDishPriceType.Member;
                        }
                        // Temporary dishes always sell as Normal and drop the special scheme id,
                        // even when a special price was found. SpecialPrice is non-null here
                        // because of the copying above.
                        if (o.Dish.IsTemporary == 1)
                        {
                            u.PriceType = OrderDishPriceType.Normal;
                            u.SpecialPrice.SchemeId = 0;
                        }

                        // Without a member price, the member block mirrors the special block. That
                        // block equals the normal price when no special exists, so every returned
                        // unit carries all three blocks.
                        if (u.MemberPrice == null)
                        {
                            u.MemberPrice = new UnitPriceModel()
                            {
                                CurrentPrice = 0M,
                                Price0 = u.SpecialPrice.Price0,
                                RoomPrice1 = u.SpecialPrice.RoomPrice1,
                                RoomPrice2 = u.SpecialPrice.RoomPrice2,
                                SchemeId = 0
                            };
                        }
                        // tableTypePrice picks which column becomes CurrentPrice: Price uses
                        // Price0, Price1 uses RoomPrice1 and Price2 uses RoomPrice2. Any other
                        // value leaves every CurrentPrice at 0.
                        if (tableTypePrice == TableTypeDishPriceType.Price)
                        {
                            u.NormalPrice.CurrentPrice = u.NormalPrice.Price0;
                            u.MemberPrice.CurrentPrice = u.MemberPrice.Price0;
                            u.SpecialPrice.CurrentPrice = u.SpecialPrice.Price0;
                        }
                        else if (tableTypePrice == TableTypeDishPriceType.Price1)
                        {
                            u.NormalPrice.CurrentPrice = u.NormalPrice.RoomPrice1;
                            u.MemberPrice.CurrentPrice = u.MemberPrice.RoomPrice1;
                            u.SpecialPrice.CurrentPrice = u.SpecialPrice.RoomPrice1;
                        }
                        else if (tableTypePrice == TableTypeDishPriceType.Price2)
                        {
                            u.NormalPrice.CurrentPrice = u.NormalPrice.RoomPrice2;
                            u.MemberPrice.CurrentPrice = u.MemberPrice.RoomPrice2;
                            u.SpecialPrice.CurrentPrice = u.SpecialPrice.RoomPrice2;
                        }
                        //菜品参与折扣逻辑
                        if (o.Dish.IsRateDiscount == 0)
                        {
                            u.DiscountType = OrderDishDiscountType.System;
                            u.MemberDiscount = 100;
                            u.MemberDiscountSchemeId = 0;
                            u.Discount = 100;
                        }
                    });
                });
            }
            return returnList;
        }

        #region 获取时价优惠的菜品字典
        /// <summary>
        /// 获取时价优惠的菜品字典
        /// </summary>
        /// <param name="discountSchemes"></param>
        /// <returns></returns>
        private static Dictionary<string, TempDishDiscountModel> GetSaleDiscountDishDic(List<SalePriceSchemeModel> discountSchemes)
        {
            // Builds the sale discount lookup. Schemes with DiscountType 1 give per-portion keys
            // "dishId-portionsId"; any other DiscountType gives dish-type keys "dishTypeId-0". The
            // first scheme to claim a key keeps it, and the input is sorted newest AuditTime
            // first, so the most recently audited scheme wins each key.
            Dictionary<string, TempDishDiscountModel> dic = new Dictionary<string, TempDishDiscountModel>();
            discountSchemes.ForEach(o =>
            {
                if (o.PriceScheme.DiscountType == 1)
                {
                    o.DiscountSchemeDetails.ForEach(d =>
                    {
                        string key = string.Format("{0}-{1}", d.DishId, d.PortionsId);
                        // A later detail whose key is already present is skipped rather than
                        // overwriting it, which also keeps Dictionary.Add from throwing on a
                        // duplicate key.
                        if (!dic.ContainsKey(key))
                        {
                            TempDishDiscountModel model = new TempDishDiscountModel()
                            {
                                Discount = d.Discount,
                                SchemeId = o.PriceScheme.PriceSchemeId
                            };
                            dic.Add(key, model);
                        }
                    });
                }
                else
                {
                    o.DiscountSchemeDetails.ForEach(d =>
                    {
                        string key = string.Format("{0}-0", d.DishTypeId);
                        if (!dic.ContainsKey(key))
                        {
                            TempDishDiscountModel model = new TempDishDiscountModel()
                            {
                                Discount = d.Discount,
                                SchemeId = o.PriceScheme.PriceSchemeId
                            };
                            dic.Add(key, model);
                        }
                    });
                }
            });
            return dic;
        }
        #endregion

        #region 获取菜品会员优惠信息
        /// <summary>
        /// 获取菜品会员优惠信息
        /// </summary>
        /// <param name="memberPriceSchemes"></param>
        /// <returns></returns>
        private static Dictionary<string, TempDishMemberDiscountModel> GetMemberDiscountDic(List<MemberPriceSchemeModel> memberPriceSchemes)
        {
            // Keeps only details with CouponType 1. A scheme with CouponDetailType 2 gives
            // per-portion keys built from ItemId and PortionsId. CouponDetailType 1 treats ItemId
            // as a dish type and gives "ItemId-0". Other combinations are ignored. The first key
            // wins, and schemes arrive newest AuditTime first.
            Dictionary<string, TempDishMemberDiscountModel> dic = new Dictionary<string, TempDishMemberDiscountModel>();

            memberPriceSchemes.ForEach(o =>
            {
                o.PriceSchemeDetails.ForEach(d =>
                {
                    //会员优惠折扣菜品不限部位
                    if (o.PriceScheme.CouponDetailType == 2 && d.CouponType == 1)
                    {
                        string key = string.Format("{0}-{1}", d.ItemId, d.PortionsId);
                        if (!dic.ContainsKey(key))
                        {
                            TempDishMemberDiscountModel model = new TempDishMemberDiscountModel()
                            {
                                Discount = d.DiscountRate,
                                IsDoubleDiscount = o.PriceScheme.IsDoubleDiscount,
                                MemberDiscountSchemeId = o.PriceScheme.CouponStrategyId
                            };
                            dic.Add(key, model);
                        }

                    }
                    //会员优惠折扣菜类
                    else if (o.PriceScheme.CouponDetailType == 1 && d.CouponType == 1)
                    {
                        string key = string.Format("{0}-0", d.ItemId);
                        if (!dic.ContainsKey(key))
                        {
                            TempDishMemberDiscountModel model = new TempDishMemberDiscountModel()
                            {
                                Discount = d.DiscountRate,
                                IsDoubleDiscount = o.PriceScheme.IsDoubleDiscount,
                                MemberDiscountSchemeId = o.PriceScheme.CouponStrategyId
                            };
                            dic.Add(key, model);
                        }

                    }
                });
            });
            return dic;
        }
        #endregion

        #region 获取菜品会员价格信息
        /// <summary>
        /// 获取菜品会员价格信息
        /// </summary>
        /// <param name="memberPriceSchemes"></param>
        /// <returns></returns>
        private static Dictionary<string, TempDishPriceModel> GetMemberPriceDishDic(List<MemberPriceSchemeModel> memberPriceSchemes)
        {
            // Takes every detail, without checking its CouponType or the scheme's
            // CouponDetailType, and keys it by ItemId and PortionsId. The stored scheme id is the
            // CouponStrategyId. The first key wins, so the most recently audited scheme's price is
            // used.
            Dictionary<string, TempDishPriceModel> dic = new Dictionary<string, TempDishPriceModel>();
            memberPriceSchemes.ForEach(o =>
            {
                o.PriceSchemeDetails.ForEach(d =>
                {
                    string key = string.Format("{0}-{1}", d.ItemId, d.PortionsId);
                    if (!dic.ContainsKey(key))
                    {
                        TempDishPriceModel model = new TempDishPriceModel()
                        {
                            Price = d.Price,
                            RoomPrice1 = d.RoomPrice1,
                            RoomPrice2 = d.RoomPrice2,
                            SchemeId = o.PriceScheme.CouponStrategyId
                        };
                        dic.Add(key, model);
                    }
                });
            });
            return dic;
        }
        #endregion

        #region 获取菜品时价信息
        /// <summary>
        /// 获取菜品时价信息
        /// </summary>
        /// <param name="salePriceSchemes"></param>
        /// <returns></returns>
        private static Dictionary<string, TempDishPriceModel> GetSalePriceDishDic(List<SalePriceSchemeModel> salePriceSchemes)
        {
            // Every detail of the filtered sale schemes becomes a price entry.
            // FindSalePriceSchemes sorts by HolidayPriority, then AuditTime, both descending, so a
            // holiday or weekend scheme outranks a plain weekday one for the same portion; among
            // equals, the newest audit wins.
            Dictionary<string, TempDishPriceModel> dic = new Dictionary<string, TempDishPriceModel>();
            salePriceSchemes.ForEach(o =>
            {
                o.PriceSchemeDetails.ForEach(d =>
                {
                    string key = string.Format("{0}-{1}", d.DishId, d.PortionsId);
                    //重复添加检查
                    if (!dic.ContainsKey(key))
                    {
                        TempDishPriceModel model = new TempDishPriceModel()
                        {
                            Price = d.Price,
                            RoomPrice1 = d.RoomPrice1,
                            RoomPrice2 = d.RoomPrice2,
                            SchemeId = o.PriceScheme.PriceSchemeId
                        };
                        dic.Add(key, model);
                    }
                });
            });
            return dic;
        }
        #endregion

        #region 获取菜品特价信息
        /// <summary>
        /// 获取菜品特价信息
        /// </summary>
        /// <param name="specialPriceSchemes"></param>
        /// <returns></returns>
        private static Dictionary<string, TempDishPriceModel> GetSpecialPriceDishDic(List<SpecialPriceSchemeModel> specialPriceSchemes)
        {
            // Built with the same first-key-wins rule as the sale prices, plus AllowRateDiscount,
            // which is true only when the scheme's IsDiscount is 1. FindDishPriceViewList uses
            // that flag to cancel sale discounts on special-priced portions.
            Dictionary<string, TempDishPriceModel> dic = new Dictionary<string, TempDishPriceModel>();
            specialPriceSchemes.ForEach(o =>
            {
                o.PriceSchemeDetails.ForEach(d =>
                {
                    string key = string.Format("{0}-{1}", d.DishId, d.PortionsId);
                    //重复添加检查
                    if (!dic.ContainsKey(key))
                    {
                        TempDishPriceModel model = new TempDishPriceModel()
                        {
                            Price = d.Price,
                            RoomPrice1 = d.RoomPrice1,
                            RoomPrice2 = d.RoomPrice2,
                            SchemeId = o.PriceScheme.PriceSchemeId,
                            AllowRateDiscount = o.PriceScheme.IsDiscount == 1
                        };
                        dic.Add(key, model);
                    }
                });
            });
            return dic;
        }
        #endregion

        #region 筛选可用方案
        /// <summary>
        /// 筛选可用方案
        /// </summary>
        /// <param name="specialPriceSchemes"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        private static List<SpecialPriceSchemeModel> FindSpecialSchemes(List<SpecialPriceSchemeModel> specialPriceSchemes, DateTime time, List<string> holidayList, MemberCardModel memberCard)
        {
            #region 设置日期
            // A special scheme qualifies only when every test holds: weekday in its week list (by
            // (int)DayOfWeek, where Sunday is 0), date range, time of day, holiday rule and member
            // rule. ApplyMemberType 0 admits everyone. Above 0, the card's MemberType bits must
            // all lie within it: 6 admits 2 (6|2 is 6) but not 1 (6|1 is 7). Unless
            // IsAllMemberType is 1, the card's CardLevelId must also be mapped to the scheme.
            // Results are ordered newest AuditTime first.
            DateTime timeDate = time.Date;
            #endregion
            // Window times are built by appending the scheme's time text to the fetch date and
            // parsing it, and text that does not parse makes DateTime.Parse throw. The end gets 59
            // seconds added, so an end of 21:30 still accepts 21:30:45. This window does not wrap
            // past midnight, unlike ContainTimeSpan. IsHolidayEnable 1 allows holidays; 0 excludes
            // dates listed in holidayList.
            var list = specialPriceSchemes.Where(s =>
                s.PriceSchemeWeeks.Exists(t => t.WeekDay == (int)time.DayOfWeek)//时间段检查
                && s.PriceScheme.ValidBeginDate.Date <= timeDate
                && timeDate <= s.PriceScheme.ValidEndDate.Date
                && DateTime.Parse(time.ToString("yyyy-MM-dd " + s.PriceScheme.ValidBeginTime)) <= time
                && time <= DateTime.Parse(time.ToString("yyyy-MM-dd " + s.PriceScheme.ValidEndTime)).AddSeconds(59)//日期检查
                && (s.PriceScheme.IsHolidayEnable == 1 || (s.PriceScheme.IsHolidayEnable == 0 && !holidayList.Contains(time.ToString(SHORTDATE_FORMAT))))//节假日检查 
                && (s.PriceScheme.ApplyMemberType == 0
                || (s.PriceScheme.ApplyMemberType > 0 && memberCard != null
                    && ((s.PriceScheme.ApplyMemberType | memberCard.MemberType) == s.PriceScheme.ApplyMemberType)//会员类型检查
                    && (s.PriceScheme.IsAllMemberType == 1 || (s.PriceScheme.IsAllMemberType == 0 & s.CardTypeMaps.Exists(t => t.PriceSchemeId == s.PriceScheme.PriceSchemeId && t.MemberTypeId == memberCard.CardLevelId))))))
                .OrderByDescending(s => s.PriceScheme.AuditTime);
            return list.ToList();
        }
        #endregion

        #region 筛选可用方案
        /// <summary>
        /// 筛选可用方案
        /// </summary>
        /// <param name="memberPriceSchemes"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        private static List<MemberPriceSchemeModel> FindMemberPriceSchemes(List<MemberPriceSchemeModel> memberPriceSchemes, DateTime time, List<string> holidayList, MemberCardModel memberCard, int diningTableTypeId = 0)
        {
            // With no card there are no member schemes at all. Otherwise a scheme must match the
            // card's CouponType exactly and contain all of the card's MemberType bits, using the
            // same bit test as the special schemes.
            if (memberCard == null)
            {
                return new List<MemberPriceSchemeModel>();
            }
            #region 设置日期
            DateTime timeDate = time.Date;
            #endregion
            // The remaining checks are these. The weekday must be in the week list. The day of
            // month must be in PriceSchemeDays when that list is non-empty; null or empty means
            // any day. The date must be in range. The card's CardLevelId must be mapped, or
            // IsAllMemberType set. A table type mapping must equal diningTableTypeId, or
            // IsAllDiningTableType be set, so with the default 0 only schemes mapped to id 0 or
            // open to all table types pass. Then come ContainTimeSpan and the holiday rule, with
            // results ordered newest AuditTime first.
            var list = memberPriceSchemes.Where(s =>
                s.PriceScheme.CouponType == memberCard.CouponType
                && ((s.PriceScheme.MemberType | memberCard.MemberType) == s.PriceScheme.MemberType)
                && s.PriceSchemeWeeks.Exists(t => t.WeekDay == (int)time.DayOfWeek)//时间段检查
                && (s.PriceSchemeDays == null || s.PriceSchemeDays.Count <= 0 || (s.PriceSchemeDays != null && s.PriceSchemeDays.Count > 0 && s.PriceSchemeDays.Exists(t => t.MonthDay == time.Day)))
                && s.PriceScheme.ValidBeginDate.Date <= timeDate
                && timeDate <= s.PriceScheme.ValidEndDate.Date
                && (s.PriceSchemeMemberTypeMappings.Exists(t => t.MemberTypeId == memberCard.CardLevelId) || s.PriceScheme.IsAllMemberType)//会员类型检查
                && (s.PriceSchemeDiningTableTypes.Exists(t => t.DiningTableTypeId == diningTableTypeId) || s.PriceScheme.IsAllDiningTableType)//餐台类型检查
                && ContainTimeSpan(time, s.PriceScheme.ValidTimes)
                && (s.PriceScheme.IsHolidayEnable || (!s.PriceScheme.IsHolidayEnable && !holidayList.Contains(time.ToString(SHORTDATE_FORMAT))))
            ).OrderByDescending(s => s.PriceScheme.AuditTime);
            return list.ToList();
        }

        /// <summary>
        /// Returns true as soon as one span contains now. Each span's begin and end are its time
        /// text placed on now's date and parsed, so unparsable text throws.
        /// </summary>
        public static bool ContainTimeSpan(DateTime now, List<MemberCouponValidTimeSpan> validTimes)
        {
            // No spans means never valid rather than always valid, so a member scheme without time
            // spans is filtered out.
            if (validTimes.Count == 0)
            {
                return false;
            }
            foreach (MemberCouponValidTimeSpan item in validTimes)
            {
                DateTime beginTime = DateTime.Parse(now.ToString("yyyy-MM-dd " + item.BeingTime));
                DateTime endTime = DateTime.Parse(now.ToString("yyyy-MM-dd " + item.EndTime));
                // An end with zero seconds is widened to the end of that minute, so 14:00 becomes
                // 14:00:59. An end with explicit seconds is used as given.
                if (endTime.Second == 0)
                {
                    endTime = endTime.AddSeconds(59);
                }
                // A begin that is not after the end is a same-day window, with both ends
                // inclusive.
                if (beginTime <= endTime)
                {
                    if (now >= beginTime && now <= endTime)
                    {
                        return true;
                    }
                }
                else
                {
                    // A begin after the end is read as a window across midnight: 22:00 to 02:00
                    // accepts 23:30 and 01:15 but rejects 12:00.
                    if (now >= beginTime || now <= endTime)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Runs the same weekday, day-of-month, date range, time span and holiday checks as the
        /// card overload, but without the CouponType, member type, card level or table type tests.
        /// Results are ordered newest AuditTime first.
        /// </summary>
        private static List<MemberPriceSchemeModel> FindMemberPriceSchemes(List<MemberPriceSchemeModel> memberPriceSchemes, DateTime time, List<string> holidayList)
        {
            #region 设置日期
            DateTime timeDate = time.Date;
            #endregion
            var list = memberPriceSchemes.Where(s =>
                s.PriceSchemeWeeks.Exists(t => t.WeekDay == (int)time.DayOfWeek)//时间段检查
                && (s.PriceSchemeDays == null || s.PriceSchemeDays.Count <= 0 || (s.PriceSchemeDays != null && s.PriceSchemeDays.Count > 0 && s.PriceSchemeDays.Exists(t => t.MonthDay == time.Day)))
                && s.PriceScheme.ValidBeginDate.Date <= timeDate
                && timeDate <= s.PriceScheme.ValidEndDate.Date
                && ContainTimeSpan(time, s.PriceScheme.ValidTimes)
                && (s.PriceScheme.IsHolidayEnable || (!s.PriceScheme.IsHolidayEnable && !holidayList.Contains(time.ToString(SHORTDATE_FORMAT))))
            ).OrderByDescending(s => s.PriceScheme.AuditTime);
            return list.ToList();
        }

        /// <summary>
        /// 筛选可以使用的折扣方案
        /// </summary>
        /// <param name="salePriceSchemes"></param>
        /// <param name="time"></param>
        /// <param name="holidayList"></param>
        /// <returns></returns>
        private static List<SalePriceSchemeModel> FindSaleDiscountSchemes(List<SalePriceSchemeModel> salePriceSchemes, DateTime time, List<string> holidayList)
        {
            #region 设置日期
            // Keeps PriceSchemeType 4 schemes that pass the weekday, holiday, date range and
            // time-of-day checks. The time window has the same 59-second end allowance and no
            // midnight wrap as for special schemes. Results come newest AuditTime first, so the
            // newest discount ranks first in GetSaleDiscountDishDic.
            DateTime timeDate = time.Date;
            #endregion
            var discountPSchemes = salePriceSchemes.Where(s =>
                //折扣方案
                s.PriceScheme.PriceSchemeType == 4
                //时间段检查
                && s.PriceSchemeWeeks.Exists(t => t.WeekDay == (int)time.DayOfWeek)
                //节假日检查 
                && (s.PriceScheme.IsHolidayEnable == 1 || (s.PriceScheme.IsHolidayEnable == 0 && !holidayList.Contains(time.ToString(SHORTDATE_FORMAT))))
                //日期检查
                && s.PriceScheme.ValidBeginDate.Date <= timeDate
                && timeDate <= s.PriceScheme.ValidEndDate.Date
                && DateTime.Parse(time.ToString("yyyy-MM-dd " + s.PriceScheme.ValidBeginTime)) <= time
                && time <= DateTime.Parse(time.ToString("yyyy-MM-dd " + s.PriceScheme.ValidEndTime)).AddSeconds(59));
            return discountPSchemes.OrderByDescending(o => o.PriceScheme.AuditTime).ToList();
        }

        /// <summary>
        /// 筛选可以使用的时价方案
        /// </summary>
        /// <param name="salePriceSchemes"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        private static List<SalePriceSchemeModel> FindSalePriceSchemes(List<SalePriceSchemeModel> salePriceSchemes, DateTime time, List<string> holidayList)
        {
            #region 设置日期
            DateTime timeDate = time.Date;
            #endregion
            // A bit mask describing the fetch date: 1 if it is in holidayList, plus 2 on Saturday
            // and 4 on Sunday. A holiday Sunday gives 5 and a plain Tuesday gives 0.
            int holidayPriority = holidayList.Contains(timeDate.ToString(SHORTDATE_FORMAT)) ? 1 : 0;
            if (timeDate.DayOfWeek == DayOfWeek.Saturday)
            {
                holidayPriority += 2;
            }
            if (timeDate.DayOfWeek == DayOfWeek.Sunday)
            {
                holidayPriority += 4;
            }
            // Type 1 schemes with HolidayPriority 0 use their week list. Those above 0 ignore the
            // week list and match when any of their bits is set in the date's mask; for example, 3
            // matches a holiday or a Saturday but not a plain Sunday, because 3 & 4 is 0. On a
            // plain weekday the mask is 0, so every priority scheme fails. Priority-0 schemes get
            // no holiday exclusion.
            var list = salePriceSchemes.Where(s =>
                s.PriceScheme.PriceSchemeType == 1
                && ((s.PriceScheme.HolidayPriority == 0 && s.PriceSchemeWeeks.Exists(t => t.WeekDay == (int)time.DayOfWeek)) || (s.PriceScheme.HolidayPriority > 0 && (s.PriceScheme.HolidayPriority & holidayPriority) > 0))
                //时间段检查
                && s.PriceScheme.ValidBeginDate.Date <= timeDate
                && timeDate <= s.PriceScheme.ValidEndDate.Date
                && DateTime.Parse(time.ToString("yyyy-MM-dd " + s.PriceScheme.ValidBeginTime)) <= time
                && time <= DateTime.Parse(time.ToString("yyyy-MM-dd " + s.PriceScheme.ValidEndTime)).AddSeconds(59)
            );
            // Higher HolidayPriority values rank first, then the newest audit, so in
            // GetSalePriceDishDic a priority scheme overrides a weekday scheme for the same
            // portion.
            return list.OrderByDescending(o => o.PriceScheme.HolidayPriority).ThenByDescending(o => o.PriceScheme.AuditTime).ToList();
        }
        #endregion

        #region 点菜逻辑
        /// <summary>
        /// 点菜逻辑
        /// </summary>
        /// <param name="orderDishData"></param>
        /// <param name="model"></param>
        /// <param name="p"></param>
        /// <param name="dishNum">设置点菜数量，服务端和客户端在点称重菜的时候需要进行不同的处理，因此此种方式客户端没有校验菜品数量</param>        
        public static void OrderOneDish(ref IOrderDishData orderDishData, DishPriceModel model, DishUnitModel p,
            decimal dishNum, WeightDishRoundRule roundRule, Func<IOrderDishData, bool> canRateDiscount, bool cookingNotUseCanRateDiscount)
        {
            // With no unit or no record, the caller's reference is set to null, so callers must
            // check it after the call.
            if (p == null || orderDishData == null) {
                orderDishData = null;
                return;
            }

            // Resets the record to a fresh, non-free, not-returned order line before copying
            // prices. DishProperty starts at 1 and is remapped only after the amounts are
            // calculated.
            orderDishData.DishId = (int)model.Dish.DishId;
            orderDishData.DishName = model.Dish.DishName;
            orderDishData.DishNum = dishNum;
            orderDishData.DishPortionsId = p.PortionsId;
            orderDishData.DishPrice = 0;
            orderDishData.IsFreeDish = 0;

            // A dish flagged IsConfirmWeight 1 is stored as 2 and anything else as 1.
            // IsConfirmWeightOrderDish treats values other than 1 as weighed, so in records filled
            // here only flagged dishes get weight rounding.
            orderDishData.IsConfirmWeight = (model.Dish.IsConfirmWeight == 1 ? 2 : 1);
            orderDishData.PriceType = (int)p.PriceType;

            orderDishData.ActualCookingPrice = 0;
            orderDishData.DishPriceAdd = 0;
            orderDishData.DishProperty = 1;
            orderDishData.DishReturnCount = 0;
            orderDishData.TeaType = 0;
            orderDishData.NormalDiscount = p.Discount;
            // SalePrice and PriceOfferId are read from p.CurrentPrice, and SalePrice is then used
            // for the amount charged. SpecialPrice, MemberPrice and DishPriceOrg take the
            // table-type CurrentPrice of their own blocks.
            orderDishData.PriceOfferId = p.CurrentPrice.SchemeId;
            orderDishData.MemberCouponOfferId = p.MemberPrice.SchemeId;
            orderDishData.MemberDiscount = p.MemberDiscount;
            // The combined rate of the sale and member discounts, as percentages: Discount 90 and
            // MemberDiscount 80 give 72.
            orderDishData.Discount = p.Discount * p.MemberDiscount / 100;
            orderDishData.DiscountType = (int)p.DiscountType;
            orderDishData.DiscountSchemeId = p.DiscountSchemeId;
            orderDishData.SpecialPrice = p.SpecialPrice.CurrentPrice;
            orderDishData.MemberPrice = p.MemberPrice.CurrentPrice;
            orderDishData.DishPriceOrg = p.NormalPrice.CurrentPrice;
            orderDishData.SalePrice = p.CurrentPrice.CurrentPrice;
            // SchemeId 0 is what FindDishPriceViewList puts on a member block copied from the
            // special block, so in that case the member discount scheme id is recorded instead.
            if (p.MemberPrice.SchemeId == 0)
            {
                orderDishData.MemberCouponOfferId = p.MemberDiscountSchemeId;
            }

            //录入会员无优惠
            if (canRateDiscount != null)
            {
                // The callback is consulted only when a member discount below 100 is present. A
                // false answer clears both rates, the member offer id and the discount type.
                if (orderDishData.MemberDiscount < 100
                    && !canRateDiscount(orderDishData))
                {
                    orderDishData.MemberDiscount = 100;
                    orderDishData.NormalDiscount = 100;
                    orderDishData.MemberCouponOfferId = 0;
                    orderDishData.Discount = 100;
                    orderDishData.DiscountType = 0;
                }
            }
            //套餐子菜
            if (model.Dish.PackageCategory > 0)
            {
                // A package sub-dish with no original price falls back to the sale price, so its
                // original amount is not zero. Temporary sub-dishes lose all discounts.
                if (orderDishData.DishPriceOrg == 0)
                {
                    orderDishData.DishPriceOrg = orderDishData.SalePrice;
                }
                if (model.Dish.IsTemporary == 1)
                {
                    orderDishData.MemberDiscount = 100;
                    orderDishData.MemberCouponOfferId = 0;
                    orderDishData.NormalDiscount = 100;
                    orderDishData.Discount = 100;
                    orderDishData.DiscountType = 0;
                }
            }
            // Amounts are computed while DishProperty is still 1, and the remapping below comes
            // after, so it cannot affect the weighed-dish test.
            CalculateIOrderDishDataAmount(orderDishData, roundRule, cookingNotUseCanRateDiscount);
            // Stored DishProperty codes: 5 for package sub-dishes, 3 for dish property 2 and 4 for
            // dish property 3; anything else stays 1.
            if (model.Dish.PackageCategory > 0)
            {
                orderDishData.DishProperty = 5;
            }
            else if ((int)model.Dish.DishProperty == 2)
            {
                orderDishData.DishProperty = 3;
            }
            else if ((int)model.Dish.DishProperty == 3)
            {
                orderDishData.DishProperty = 4;
            }
            // The order line id is a new Guid's hash made non-negative; it is random, not
            // sequential.
            orderDishData.OrderDishId = Math.Abs(Guid.NewGuid().GetHashCode());
        }
        #endregion

        /// <summary>
        /// 计算IOrderDishData模型中与金额相关的数据
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static List<string> CalculateIOrderDishDataAmount(IOrderDishData model, WeightDishRoundRule roundRule, bool cookingNotUseRateDiscount)
        {
            // Recomputes every money field of the record and returns the names of the 16 fields it
            // wrote, always in the same order. A null record gives an empty list.
            if (model == null) {
                return new List<string>();
            }
            List<string> dirty = new List<string>();

            // The order matters. DishPrice feeds AfterDiscountPrice, ActualCookingPrice feeds
            // DishSaleAmount, and DishOrgSaleAmount feeds every preferential amount. Those amounts
            // feed NormalDiscountAmount, which in turn feeds MemberDiscountAmount. Moving a line
            // earlier makes it read old values from the record.
            model.DishPrice = CalculateDishPrice(model);
            dirty.Add("dish_price");
            model.AfterDiscountPrice = CalculateAfterDiscountPrice(model);
            dirty.Add("after_discount_price");
            model.ActualCookingPrice = CalculateActualCookingtPrice(model, cookingNotUseRateDiscount);
            dirty.Add("actual_cooking_price");
            model.DishOrgSaleAmount = CalculateDishOrgSaleAmount(model, roundRule);
            dirty.Add("dish_org_sale_amount");
            model.DishSaleAmount = CalculateOrderDishSaleAmount(model, roundRule);
            dirty.Add("dish_sale_amount");
            model.SpecialPreferentialAmount = CalculateSpecialPreferentialAmount(model, roundRule);
            dirty.Add("special_preferential_amount");
            model.MemberPreferentialAmount = CalculateMemberPreferentialAmount(model, roundRule);
            dirty.Add("member_preferential_amount");
            model.BargainedPreferentialAmount = LogicCommonUtil.ToFixed(CalculateBargainedPreferentialAmount(model, roundRule), 2);
            dirty.Add("bargained_preferential_amount");
            model.NormalDiscountAmount = CalculateNormalDiscountAmount(model, cookingNotUseRateDiscount);
            dirty.Add("normal_discount_amount");
            model.MemberDiscountAmount = CalculateMemberDiscountAmount(model, cookingNotUseRateDiscount);
            dirty.Add("member_discount_amount");
            model.SpecialAmount = CalculateSpecialAmount(model, roundRule);
            dirty.Add("special_amount");
            model.MemberAmount = CalculateMemberAmount(model, roundRule);
            dirty.Add("member_amount");
            model.AfterDiscountAmount = CalculateAfterDiscountAmount(model);
            dirty.Add("after_discount_amount");

            // The total rate discount is the sum of the sale and member discount amounts.
            model.DiscountAmount = model.NormalDiscountAmount + model.MemberDiscountAmount;
            dirty.Add("discount_amount");
            model.PresentAmount = LogicCommonUtil.ToFixed(CalculatePresentAmount(model), 2);
            dirty.Add("present_amount");
            // OtherPreferentialAmount mirrors the bargained amount, so the bargained amount is
            // counted twice in the residual below.
            model.OtherPreferentialAmount = model.BargainedPreferentialAmount;
            dirty.Add("other_preferential_amount");

            // The residual between the original amount and everything it is split into: discounts,
            // amount charged, special, member, other and bargained savings, and the present
            // amount. Rounding each part to two decimals can leave a few cents over or under.
            decimal roundingResidual = model.DishOrgSaleAmount - (model.DiscountAmount
                + model.DishSaleAmount
                + model.SpecialPreferentialAmount
                + model.MemberPreferentialAmount
                + model.OtherPreferentialAmount
                + model.BargainedPreferentialAmount
                + model.PresentAmount);

            //处理0.01由于四舍五入导致的问题
            if (roundingResidual != 0 && Math.Abs(roundingResidual) < 0.1M)
            {
                if (model.DiscountAmount != 0)
                {
                    model.DiscountAmount += roundingResidual;
                }
                if (model.NormalDiscountAmount != 0)
                {
                    model.NormalDiscountAmount += roundingResidual;
                }
                else if (model.MemberDiscountAmount != 0)
                {
                    model.MemberDiscountAmount += roundingResidual;
                }
            }
            return dirty;
        }

        #region 私有方法

        /// <summary>
        /// The amount charged for the line, with the small-amount rounding of weighed dishes
        /// switched on.
        /// </summary>
        private static decimal CalculateOrderDishSaleAmount(IOrderDishData info, WeightDishRoundRule roundRule)
        {
            return CalculateOrderDishSaleAmount(info, true, roundRule);
        }
        /// <summary>
        /// 计算应收金额
        /// </summary>
        /// <param name="info"></param>
        /// <param name="needSmallAmount">是否需要计算小额，这个会影响菜品金额进位</param>
        /// <returns></returns>
        private static decimal CalculateOrderDishSaleAmount(IOrderDishData info, bool needSmallAmount, WeightDishRoundRule roundRule)
        {
            // Free dishes owe nothing, regardless of any other field.
            if (info.IsFreeDish == 1) //赠菜应收永远是零
            {
                return 0;
            }
            // For example, SalePrice 20, DishNum 2, Discount 80 and ActualCookingPrice 4 give 40 *
            // 80 / 100 + 4 = 36. The cooking price is added after the rate because
            // ActualCookingPrice already carries its own discount.
            decimal retValue = CalculateOrderDishAmount(IsConfirmWeightOrderDish(info), info.SalePrice, info.DishNum, needSmallAmount, roundRule);
            //处理做法互斥折扣问题
            retValue = retValue * info.Discount / 100 + info.ActualCookingPrice;
            return LogicCommonUtil.ToFixed(retValue, 2);
        }

        private static decimal CalculateDishOrgSaleAmount(IOrderDishData info, WeightDishRoundRule roundRule)
        {
            // The original amount before any scheme or discount: DishPriceOrg times quantity,
            // rounded for weighed dishes, plus the full CookingPrice.
            decimal retValue = CalculateOrderDishAmount(IsConfirmWeightOrderDish(info), info.DishPriceOrg, info.DishNum, true, roundRule) + info.CookingPrice;
            return LogicCommonUtil.ToFixed(retValue, 2);
        }

        private static decimal CalculateDishPrice(IOrderDishData info)
        {
            // The unit price after the combined rate; for example, 25.00 at Discount 80 gives
            // 20.00. Free dishes get 0.
            decimal retValue = info.SalePrice;
            retValue = retValue * info.Discount / 100;
            if (info.IsFreeDish == 1) retValue = 0.00M; //赠菜应收永远是零
            return LogicCommonUtil.ToFixed(retValue, 2);
        }

        private static decimal CalculateMemberDiscountAmount(IOrderDishData info, bool cookingNotUseCanRateDiscount)
        {
            // The member discount is taken on what is left after the member, special and bargained
            // savings and the normal discount, so the two rates compound. For example, 100 left at
            // MemberDiscount 90 gives 10.
            if (info.MemberDiscount >= 100) return 0M;
            decimal retValue = info.DishOrgSaleAmount - info.MemberPreferentialAmount - info.SpecialPreferentialAmount
                - info.BargainedPreferentialAmount - info.NormalDiscountAmount;
            // With cookingNotUseCanRateDiscount, the cooking price is kept out of the member
            // discount. CookingPrice, reduced by NormalDiscount unless DiscountType is Cook or
            // CookTea, is subtracted before the member rate is applied.
            if (cookingNotUseCanRateDiscount)
            {
                decimal tempMemberDiscountAmount = info.CookingPrice;
                if (info.DiscountType != (int)OrderDishDiscountType.Cook
                    && info.DiscountType != (int)OrderDishDiscountType.CookTea)
                {
                    tempMemberDiscountAmount = LogicCommonUtil.ToFixed((tempMemberDiscountAmount * info.NormalDiscount / 100), 2);
                }
                return LogicCommonUtil.ToFixed((retValue - tempMemberDiscountAmount) * (100 - info.MemberDiscount) / 100, 2);
            }
            return LogicCommonUtil.ToFixed(retValue * (100 - info.MemberDiscount) / 100, 2);
        }

        private static decimal CalculateNormalDiscountAmount(IOrderDishData info, bool cookingNotUseCanRateDiscount)
        {
            // The normal discount works on the original amount minus the member, special and
            // bargained savings, and a rate of 100 or more gives 0. For example, 50 left at
            // NormalDiscount 80 gives 10.
            if (info.NormalDiscount >= 100) return 0m;
            decimal retValue = info.DishOrgSaleAmount - info.MemberPreferentialAmount - info.SpecialPreferentialAmount - info.BargainedPreferentialAmount;

            // With the cooking flag and DiscountType Cook or CookTea, the cooking price is
            // excluded: 50 left with CookingPrice 10 at rate 80 gives (50 - 10) * 20 / 100 = 8.
            // Other discount types discount the cooking price too.
            if (cookingNotUseCanRateDiscount)
            {
                if (info.DiscountType != (int)OrderDishDiscountType.Cook
                    && info.DiscountType != (int)OrderDishDiscountType.CookTea)
                {
                    return LogicCommonUtil.ToFixed(retValue * (100 - info.NormalDiscount) / 100, 2);
                }
                else
                {
                    return LogicCommonUtil.ToFixed((retValue - info.CookingPrice) * (100 - info.NormalDiscount) / 100, 2);
                }
            }
            return LogicCommonUtil.ToFixed(retValue * (100 - info.NormalDiscount) / 100, 2);
        }

        private static decimal CalculateSpecialAmount(IOrderDishData info, WeightDishRoundRule roundRule)
        {
            // The amount at the special price for the whole quantity, without cooking.
            decimal retValue = CalculateOrderDishAmount(IsConfirmWeightOrderDish(info), info.SpecialPrice, info.DishNum, true, roundRule);
            return LogicCommonUtil.ToFixed(retValue, 2);
        }

        private static decimal CalculateMemberAmount(IOrderDishData info, WeightDishRoundRule roundRule)
        {
            // The amount at the member price for the whole quantity, without cooking.
            decimal retValue = CalculateOrderDishAmount(IsConfirmWeightOrderDish(info), info.MemberPrice, info.DishNum, true, roundRule);
            return LogicCommonUtil.ToFixed(retValue, 2);
        }

        private static decimal CalculateAfterDiscountPrice(IOrderDishData info)
        {
            decimal retValue = 0;
            // A free dish shows its original unit price here, since DishPrice was set to 0 for it.
            if (info.IsFreeDish == 1)
            {
                retValue = info.DishPriceOrg;
            }
            else
            {
                retValue = info.DishPrice;
            }

            return LogicCommonUtil.ToFixed(retValue, 2);
        }

        private static decimal CalculateAfterDiscountAmount(IOrderDishData info)
        {
            decimal retValue = 0;
            // Free dishes report the original amount; others report the amount charged.
            if (info.IsFreeDish == 1)
            {
                retValue = info.DishOrgSaleAmount;
            }
            else
            {
                retValue = info.DishSaleAmount;
            }

            return LogicCommonUtil.ToFixed(retValue, 2);
        }

        private static decimal CalculatePresentAmount(IOrderDishData info)
        {
            // A free dish's whole original amount counts as the present amount.
            return info.IsFreeDish == 1 ? info.DishOrgSaleAmount : 0.00M;
        }

        private static decimal CalculateSpecialPreferentialAmount(IOrderDishData info, WeightDishRoundRule roundRule)
        {
            // Only special-priced lines have a special saving: the original amount minus the
            // special amount plus cooking. For example, original price 30, special price 25,
            // quantity 2 and no cooking give 60 - 50 = 10.
            if (info.PriceType != (int)OrderDishPriceType.Special) return 0.00M;
            decimal retValue = info.DishOrgSaleAmount -
                (CalculateOrderDishAmount(IsConfirmWeightOrderDish(info), info.SpecialPrice, info.DishNum, true, roundRule) + info.CookingPrice);
            return LogicCommonUtil.ToFixed(retValue, 2);
        }

        private static decimal CalculateMemberPreferentialAmount(IOrderDishData info, WeightDishRoundRule roundRule)
        {
            // The member saving has the same shape as the special saving, but only for
            // Member-typed lines.
            if (info.PriceType != (int)OrderDishPriceType.Member) return 0.00M;
            decimal retValue = info.DishOrgSaleAmount -
                (CalculateOrderDishAmount(IsConfirmWeightOrderDish(info), info.MemberPrice, info.DishNum, true, roundRule) + info.CookingPrice);
            return LogicCommonUtil.ToFixed(retValue, 2);
        }

        /// <summary>
        /// 计算菜品总金额的接口
        /// </summary>
        /// <param name="isConfirmWeightDish">是否确认称重</param>
        /// <param name="price"></param>
        /// <param name="num"></param>
        /// <param name="needSmallAmount">是否记算尾数</param>
        /// <param name="roundRule">称重菜处理规则</param>
        /// <returns></returns>
        private static decimal CalculateOrderDishAmount(bool isConfirmWeightDish, decimal price, decimal num, bool needSmallAmount, WeightDishRoundRule roundRule)
        {
            // Works on the absolute quantity so rounding goes up in size for returns too, then
            // restores the sign. For example, 12.5 * 0.83 = 10.375, which Angle makes 10.4, Yuan
            // 11 and Ten 20; with a quantity of -0.83, the Angle result is -10.4.
            decimal retValue = price * Math.Abs(num);

            // Rounding up applies only when it is requested and the line is a weighed dish; all
            // other lines keep the exact product before ToFixed.
            if (needSmallAmount & isConfirmWeightDish)
            {
                switch (roundRule)
                {
                    case WeightDishRoundRule.Angle:
                        retValue = Math.Ceiling(retValue / 0.10M) * 0.10M;
                        break;

                    case WeightDishRoundRule.Ten:
                        retValue = Math.Ceiling(retValue / 10.00M) * 10.00M;
                        break;

                    case WeightDishRoundRule.Yuan:
                        retValue = Math.Ceiling(retValue / 1.00M) * 1.00M;
                        break;

                    case WeightDishRoundRule.None: //不取整，保持原来的处理方式，此处无代码
                    default:
                        break;
                }
            }
            return LogicCommonUtil.ToFixed(retValue * (num < 0M ? -1 : 1), 2);
        }

        private static decimal CalculateBargainedPreferentialAmount(IOrderDishData info, WeightDishRoundRule roundRule)
        {
            // For bargained lines, the saving is the original amount minus the amount at SalePrice
            // plus cooking; the caller rounds it to two decimals.
            if (info.PriceType == (int)OrderDishPriceType.Bargained)
            {
                return info.DishOrgSaleAmount - (CalculateOrderDishAmount(IsConfirmWeightOrderDish(info), info.SalePrice, info.DishNum, true, roundRule) + info.CookingPrice);
            }
            return 0.00M;
        }

        private static decimal CalculateActualCookingtPrice(IOrderDishData info, bool cookingNotUseCanRateDiscount)
        {
            // The cooking price actually charged; free dishes pay none.
            decimal retValue = info.CookingPrice;
            if (info.IsFreeDish == 1) retValue = 0M;
            //折扣变更
            if (cookingNotUseCanRateDiscount)
            {
                //菜品享受折扣
                decimal tempDiscount = info.NormalDiscount;
                // With the cooking flag, only NormalDiscount applies, and not at all for
                // DiscountType Cook or CookTea. Without the flag, the combined Discount applies;
                // for example, CookingPrice 10 at Discount 72 gives 7.20.
                if (info.DiscountType != (int)OrderDishDiscountType.Cook && info.DiscountType != (int)OrderDishDiscountType.CookTea)
                {
                    retValue = retValue * tempDiscount / 100;
                }
            }
            else
            {
                retValue = retValue * info.Discount / 100;
            }
            return LogicCommonUtil.ToFixed(retValue, 2);
        }

        private static bool IsConfirmWeightOrderDish(IOrderDishData info)
        {
            // A line counts as weighed when IsConfirmWeight is not 1 and DishProperty is not 2.
            return info.IsConfirmWeight != 1 && info.DishProperty != 2;
        }

        #endregion 私有方法

        #region 接口非公有类/结构

        /// <summary>
        /// 返回的菜品信息
        /// </summary>
        private class TempDishPriceModel
        {
            /// <summary>
            /// One price entry per dish-portion key. It is copied into a UnitPriceModel as Price0,
            /// RoomPrice1 and RoomPrice2, which the Price, Price1 and Price2 table types read.
            /// </summary>
            public decimal Price
            {
                get;
                set;
            }
            public decimal RoomPrice1
            {
                get;
                set;
            }
            public decimal RoomPrice2
            {
                get;
                set;
            }
            /// <summary>
            /// The id of the scheme the entry came from; for member prices it is the
            /// CouponStrategyId.
            /// </summary>
            public int SchemeId
            {
                get;
                set;
            }
            /// <summary>
            /// Only special-price entries set this flag. It is true when the special scheme allows
            /// rate discounts, and otherwise it stays false.
            /// </summary>
            public bool AllowRateDiscount
            {
                get;
                set;
            } = false;
        }

        /// <summary>
        /// 菜品会员折扣
        /// </summary>
        private class TempDishMemberDiscountModel
        {
            /// <summary>
            /// 折扣
            /// </summary>
            public int Discount
            {
                get;
                set;
            }

            /// <summary>
            /// 默认false
            /// </summary>
            public bool IsDoubleDiscount
            {
                get;
                set;
            }
            /// <summary>
            /// 会员优惠方案ID
            /// </summary>
            public int MemberDiscountSchemeId
            {
                get;
                set;
            }
        }

        /// <summary>
        /// 菜品折扣
        /// </summary>
        private class TempDishDiscountModel
        {
            /// <summary>
            /// 折扣
            /// </summary>
            public int Discount
            {
                get;
                set;
            }
            /// <summary>
            /// 方案ID
            /// </summary>
            public int SchemeId
            {
                get;
                set;
            }
        }

        #endregion
    }
}
