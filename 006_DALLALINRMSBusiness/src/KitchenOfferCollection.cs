/*
 * Builds an in-memory set of kitchen print offers from print configuration and answers whether a
 * dish or table belongs to a given offer. LoadAllKitOffer reads offer masters, detail items,
 * extension rows and printers from PrintBiz. It keeps masters by their local-print flag and wraps
 * each usable master in a KitchenOffer, which indexes its items in a dictionary and splits its
 * floor list. Only after every offer exists does each one apply the extension rows that name it as
 * original, filling its OfferDishExtendCollection. The Can... checks then combine item membership,
 * floor restriction and extension exclusion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Util;
using DALLALIN.RMS.Business.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.BusinessLogicCommon;

namespace DALLALIN.RMS.Business
{
    public class KitchenOfferCollection : IEnumerable
    {
        #region 属性和字段
        /// <summary>
        /// LoadAllKitOffer only appends here and never clears, so each call on the same instance
        /// adds to the offers already held.
        /// </summary>
        public List<KitchenOffer> ListKitOffer { get; set; }
        #endregion

        #region 构造函数
        public KitchenOfferCollection()
        {
            ListKitOffer = new List<KitchenOffer>();
        }
        #endregion

        #region 内部方法
        /// <summary>
        /// With isLocalPrint true, only masters whose IsPosLocal is exactly 1 are kept; with false,
        /// every other value is kept, so the two calls split the masters without overlap.
        /// </summary>
        public void LoadAllKitOffer(bool isLocalPrint)
        {
            List<PosKitchenOfferInfo> list = PrintBiz.Instance.GetPrtKitOfferList();
            if (isLocalPrint)
            {
                //加载本地设置办法
                list = list.FindAll(o => o.IsPosLocal == 1);
            }
            else
            {
                //加载其他打印方案
                list = list.FindAll(o => o.IsPosLocal != 1);
            }
            List<PosKitchenOfferDetailInfo> listKitOfferDetail = PrintBiz.Instance.GetAllKitOfferDetailList();
            List<PosKitchenOfferExtendInfo> listKitOfferExtend = PrintBiz.Instance.GetPrtKitOfferExtendList();
            var posPrinterList = ObjectCopyUtil.DeepCloneByEmit(PrintBiz.Instance.FindPrinterList());
            // The local printer model is appended so that masters whose PrinterId points at it
            // still find a printer in the lookup below.
            posPrinterList.Add(DALLALIN.RMS.Print.PrtUnitl.LocalPrinterModel);
            foreach (PosKitchenOfferInfo offerMaster in list)
            {
                #region 把数据加载到方案集中

                // Null masters and masters with PrintFormatId 0 or below are skipped without a log
                // entry. Masters with no detail items or no matching printer are logged as
                // warnings and skipped, so they never become offers.
                if (offerMaster != null && offerMaster.PrintFormatId > 0)
                {
                    // Detail rows are matched by KitchenOfferId; an empty result sends the master
                    // to the warning branch.
                    List<PosKitchenOfferDetailInfo> listOfferItems = listKitOfferDetail.FindAll(item => item.KitchenOfferId.Equals(offerMaster.KitchenOfferId));
                    PosPrinterInfo printer = posPrinterList.Find(p => p.PrinterId.Equals(offerMaster.PrinterId));
                    if (listOfferItems == null || listOfferItems.Count <= 0)
                    {
                        LogUtil.Warn("打印方案：" + offerMaster.OfferName + " 无商品打印项！");
                    }
                    else if (printer == null)
                    {
                        LogUtil.Warn("打印方案：" + offerMaster.OfferName + " 打印机：" + offerMaster.PrinterId + "  未找到！");
                    }
                    else
                    {
                        AddKitOffer(offerMaster, listOfferItems, printer);
                    }
                }
                #endregion
            }

            // Extensions run only after the loop has built every offer. Each offer receives the
            // full extension list and picks out its own rows.
            ListKitOffer.ForEach(offer =>
            {
                offer.ApplyOfferExtend(listKitOfferExtend);
            });
            
        }

        /// <summary>
        /// 往集合中增加出品方案
        /// </summary>
        /// <param name="offerMaster">方案主表</param>
        /// <param name="listOfferItems">商品列表</param>
        /// <param name="printer">打印机</param>
        /// <returns></returns>
        private KitchenOffer AddKitOffer(PosKitchenOfferInfo offerMaster, List<PosKitchenOfferDetailInfo> listOfferItems, PosPrinterInfo printer)
        {
            KitchenOffer offer = new KitchenOffer(offerMaster, listOfferItems, this, printer);
            ListKitOffer.Add(offer);
            return offer;
        }

        /// <summary>
        /// 获取指定方案的打印区域
        /// </summary>
        /// <param name="kitOfferId"></param>
        /// <returns></returns>
        public string[] GetKitOfferFloorArray(int kitOfferId)
        {
            string[] floorIdArray = null;
            // Returns null both when no loaded offer has this id and when the offer has no floor
            // restriction (blank PrintInFloor); callers cannot tell these cases apart.
            KitchenOffer offer = ListKitOffer.Find(o => o.KitOfferMaster.KitchenOfferId == kitOfferId);
            if (offer != null)
            {
                floorIdArray = offer.FloorArray;
            }
            return floorIdArray;
        }

        #endregion


        public IEnumerator GetEnumerator()
        {
            // Yields offers by index in the order AddKitOffer appended them.
            for (int i = 0; i < ListKitOffer.Count; i++)
            {
                yield return ListKitOffer[i];
            }
        }
    }

    /// <summary>
    /// 打印方案项
    /// </summary>
    public class KitchenOffer
    {
        #region 属性和字段
        public KitchenOfferCollection Parent { get; set; }
        public PosKitchenOfferInfo KitOfferMaster { get; set; }
        /// <summary>
        /// 菜品
        /// </summary>
        public List<PosKitchenOfferDetailInfo> ListKitOfferItems { get; set; }
        /// <summary>
        /// 桌台
        /// </summary>
        public Dictionary<string, bool> ListKitOfferItemsDict = new Dictionary<string, bool>();
        public PosPrinterInfo Printer { get; set; }
        public OfferDishExtendCollection ListExtendDishColl { get; set; }
        public string[] FloorArray { get; set; }
        #endregion

        #region 构造函数
        public KitchenOffer(PosKitchenOfferInfo offerMaster, List<PosKitchenOfferDetailInfo> listOfferItems, KitchenOfferCollection parent, PosPrinterInfo printer)
        {
            this.KitOfferMaster = offerMaster;
            this.ListKitOfferItems = listOfferItems;
            // Keys take the form "ItemId_ItemType". For example, ItemId 15 with ItemType 2 gives
            // "15_2". Grouping first folds duplicate detail rows into one key, so ToDictionary
            // does not throw on repeats. Only key presence matters; every value is true.
            ListKitOfferItemsDict = ListKitOfferItems.GroupBy(g => g.ItemId.ToString() + "_" + g.ItemType.ToString()).ToDictionary(k => k.Key, v => true);
            this.ListExtendDishColl = new OfferDishExtendCollection();
            this.Parent = parent;
            Printer = printer;
            //生成打印区域集合
            if (this.KitOfferMaster != null && !string.IsNullOrWhiteSpace(KitOfferMaster.PrintInFloor))
            {
                // Empty pieces are dropped, so "3,,5" gives ["3","5"]. Pieces are not trimmed, so
                // "3, 5" gives " 5", which will not match floor 5 in CanPrintFloor.
                this.FloorArray = KitOfferMaster.PrintInFloor.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }
        #endregion

        #region 外部调用方法

        /// <summary>
        /// 判断指定菜不菜加价项ID是否存在于此打印机方案中
        /// </summary>
        /// <param name="dishId"></param>
        /// <param name="dishTypeId"></param>
        /// <returns></returns>
        public bool IsExistsDishItemId(int dishId, int dishTypeId)
        {
            // The suffix 2 marks a dish id and 1 marks a dish type id. A dish matches if either
            // its own id or its type id is listed. For example, dishId 101 with type 7 checks
            // "101_2" and "7_1".
            string dictKeyDish = string.Format("{0}_2", dishId);
            string dictKeyDishType = string.Format("{0}_1", dishTypeId);
            return ListKitOfferItemsDict.ContainsKey(dictKeyDish) || ListKitOfferItemsDict.ContainsKey(dictKeyDishType);
        }

        /// <summary>
        /// 判断指定桌台ID是否存在于此打印机方案中
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public bool IsExistsTableItemId(int itemId)
        {
            // This uses the same "_1" suffix as dish types, so a table id and a dish type id with
            // the same number produce the same key.
            string dictKeyTable = string.Format("{0}_1", itemId);
            return ListKitOfferItemsDict.ContainsKey(dictKeyTable);
        }

        /// <summary>
        /// 当前菜品能否打印在此方案中
        /// </summary>
        public bool CanPrintOrderDish(OrderDish orderDish, int floorId)
        {
            //该过滤仅仅过滤节点必打标记
            if (this.ListExtendDishColl.IsMinuesExtendDish(orderDish, floorId))
            {
                return false;
            }
            if (this.IsExistsDishItemId(orderDish.DishId, orderDish.DishSmallType.DishTypeId) && this.CanPrintFloor(floorId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same as CanPrintOrderDish but ignores the extension collection: only item membership and
        /// floor are checked.
        /// </summary>
        public bool CanPrintOrderDishExcludeExtend(OrderDish orderDish, int floorId)
        {
            
            if (this.IsExistsDishItemId(orderDish.DishId, orderDish.DishSmallType.DishTypeId) && this.CanPrintFloor(floorId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 当前菜品能否打印在指定会台号
        /// </summary>
        public bool CanTablePrintOrderDish(OrderDish orderDish, int floorId)
        {
            // Ignores item membership and floors entirely. Any dish passes unless the extension
            // collection excludes it for this floor.
            if (this.ListExtendDishColl.IsMinuesExtendDish(orderDish, floorId))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 此方案能否打印到指定的区域
        /// </summary>
        /// <param name="floorId">区域ID</param>
        /// <returns></returns>
        private bool CanPrintFloor(int floorId)
        {
            // A null or empty floor list means the offer is unrestricted and prints for every
            // floor.
            if (this.FloorArray == null || this.FloorArray.Length < 1)
            {
                return true;
            }

            // Compares string forms, so floorId 5 matches only the exact entry "5".
            return this.FloorArray.Contains(floorId.ToString());
        }

        #endregion

        #region 方案延伸处理方法
        /// <summary>
        /// 应用出品方案延伸项
        /// </summary>
        /// <param name="listOfferExtendInfo">所有延伸设置项</param>
        public void ApplyOfferExtend(List<PosKitchenOfferExtendInfo> listOfferExtendInfo)
        {
            long currentKitOfferId = this.KitOfferMaster.KitchenOfferId;
            listOfferExtendInfo.ForEach(extendInfo =>
            {
                // Only rows whose OriginalKitchenOfferId equals this offer's id are used. Action
                // types outside the three handled cases fall through the switch and are ignored.
                if (extendInfo.OriginalKitchenOfferId.Equals(currentKitOfferId))
                {
                    switch ((KitchenPrintExtendActionType)extendInfo.ActionType)
                    {
                        //节点必打
                        case KitchenPrintExtendActionType.Forbid:
                            Forbid(extendInfo, this.FloorArray);
                            break;
                        //节点转出
                        case KitchenPrintExtendActionType.MoveOut:
                            MoveOut(extendInfo, this.FloorArray);
                            break;
                        //节点追加
                        case KitchenPrintExtendActionType.ExtraAdd:
                            ExtraAdd(extendInfo, this.FloorArray);
                            break;
                        
                    }
                }
            });
            // Runs once, after all matching rows have been added to the collection.
            this.ListExtendDishColl.ApplyOfferDishExtend();
        }

        /// <summary>
        /// 节点转出
        /// </summary>
        private void MoveOut(PosKitchenOfferExtendInfo extendInfo, string[] floorArray)
        {
            AddExtendInfo(extendInfo, OfferDishExtendType.MoveOut, floorArray);
        }

        /// <summary>
        /// 节点追加
        /// </summary>
        private void ExtraAdd(PosKitchenOfferExtendInfo extendInfo, string[] floorArray)
        {
            AddExtendInfo(extendInfo, OfferDishExtendType.ExtraAdd, floorArray);
        }

        /// <summary>
        /// 节点转入
        /// </summary>
        private void MoveIn(PosKitchenOfferExtendInfo extendInfo, string[] floorArray)
        {
            AddExtendInfo(extendInfo, OfferDishExtendType.MoveIn, floorArray);
        }

        /// <summary>
        /// 节点禁打
        /// </summary>
        private void Forbid(PosKitchenOfferExtendInfo extendInfo, string[] floorArray)
        {
            AddExtendInfo(extendInfo, OfferDishExtendType.Forbid, floorArray);
        }

        /// <summary>
        /// 增加菜品延伸集合  菜品在各个节点打印菜品判断标准集合 将菜品ID 与 拆单类型 维护在节点延伸实体集合中
        /// </summary>
        /// <param name="extendInfo">延伸配置</param>
        /// <param name="type">延伸类型</param>
        private void AddExtendInfo(PosKitchenOfferExtendInfo extendInfo, OfferDishExtendType type,string[] floorArray)
        {
            // Passes the row's own KitchenOfferId together with this offer's floor array, so the
            // stored entry carries both.
            this.ListExtendDishColl.Add(floorArray, extendInfo, type, extendInfo.KitchenOfferId);
        }

        #endregion
    }
}
