/*
 * Gathers offer extra-dish entries and sorts them into an add list and a minus list so order
 * dishes can be checked against them. Add stores each entry, ApplyOfferDishExtend must run next to
 * fill ListAddDishExtend and ListMinusDishExtend by ExtendType, and IsMinuesExtendDish then asks
 * each minus entry, through OfferDishExtend.IsExtendDish, whether a dish on a given floor matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.Models
{
    public class OfferDishExtendCollection
    {
        /// <summary>
        /// Every entry passed to Add, in call order; ApplyOfferDishExtend reads it to fill the two
        /// public lists, which stay empty until then.
        /// </summary>
        private List<OfferDishExtend> _listOfferDishExtend;
        public List<OfferDishExtend> ListAddDishExtend { get; set; }
        public List<OfferDishExtend> ListMinusDishExtend { get; set; }

        public OfferDishExtendCollection()
        {
            _listOfferDishExtend = new List<OfferDishExtend>();
            ListAddDishExtend = new List<OfferDishExtend>();
            ListMinusDishExtend = new List<OfferDishExtend>();
        }


        /// <summary>
        /// 新增或合入优惠额外菜品信息
        /// </summary>
        /// <param name="floorArray">适用楼层</param>
        /// <param name="extendInfo">额外菜品信息</param>
        /// <param name="extendType">额外菜品类型</param>
        /// <param name="newOfferId">优惠id</param>
        /// <returns></returns>
        public OfferDishExtend Add(string[] floorArray, PosKitchenOfferExtendInfo extendInfo, OfferDishExtendType extendType, long newOfferId)
        {
            // Returns the new entry so the caller keeps a handle on it; nothing checks for
            // duplicates, so the same offer added twice is stored twice.
            OfferDishExtend newDishExtend = new OfferDishExtend(floorArray, extendInfo, extendType,newOfferId);
            _listOfferDishExtend.Add(newDishExtend);
            return newDishExtend;
        }

        public void ApplyOfferDishExtend()
        {
            // The public lists are never cleared here, so a second call appends every stored entry
            // again.
            _listOfferDishExtend.ForEach(offerDishExtend =>
            {
                switch (offerDishExtend.ExtendType)
                {
                    // MoveOut and MoveIn entries land in both lists, so such a dish counts as
                    // removed and as added; any type other than these and ExtraAdd is ignored.
                    case OfferDishExtendType.MoveOut:
                    case OfferDishExtendType.MoveIn:
                        ListMinusDishExtend.Add(offerDishExtend);
                        ListAddDishExtend.Add(offerDishExtend);
                        break;
                    case OfferDishExtendType.ExtraAdd:
                        ListAddDishExtend.Add(offerDishExtend);
                        break;
                    default:
                        break;
                }
            });
        }

        /// <summary>
        /// 菜品是否菜品减去的额外菜品
        /// </summary>
        /// <param name="orderdish"></param>
        /// <returns></returns>
        public bool IsMinuesExtendDish(OrderDish orderdish,int floorId)
        {
            // True as soon as one minus entry matches; with an empty minus list, for instance
            // before ApplyOfferDishExtend has run, the answer is always false.
            return ListMinusDishExtend.Exists(o => o.IsExtendDish(orderdish, floorId));
        }
    }

    public class OfferDishExtend
    {
        public PosKitchenOfferExtendInfo extendInfo { get; set; }
        public OfferDishExtendType ExtendType { get; set; }
        public string[] FloorArray { get; set; }
        public long NewOfferId { get; set; }

        public OfferDishExtend(string[] floorArray, PosKitchenOfferExtendInfo extendInfo, OfferDishExtendType extendType, long newOfferId)
        {
            this.extendInfo = extendInfo;
            this.ExtendType = extendType;
            FloorArray = floorArray;
            this.NewOfferId = newOfferId;
        }

        /// <summary>
        /// Dish id wins: when both ids are positive only they are compared, and DishTypeId is tried
        /// only if one of them is zero or less, which also needs orderDish.Dish set.
        /// </summary>
        public bool IsExtendDish(OrderDish orderDish,int floorId)
        {
            bool flag = false;
            bool dishMatches = false;
            if (orderDish.DishId > 0 && extendInfo.DishId>0)
            {
                if (extendInfo.DishId.Equals(orderDish.DishId))
                {
                    dishMatches = true;
                }
            }
            else if (orderDish.Dish!=null && orderDish.Dish.DishTypeId > 0 && extendInfo.DishTypeId > 0)
            {
                if (extendInfo.DishTypeId.Equals(orderDish.Dish.DishTypeId))
                {
                    dishMatches = true;
                }
            }

            if (dishMatches)
            {
                // A null or empty FloorArray matches every floor; otherwise floorId is compared as
                // text, so floor 3 matches "3" but not "03".
                if (FloorArray==null || FloorArray.Length==0)
                {
                    flag = true;
                }
                else if (FloorArray.Contains(floorId.ToString()))
                {
                    flag = true;
                }
            }

            return flag;
        }

    }
}
