/*
 * Extends the stored order-dish record with what ordering screens, printing and saving use. This
 * covers cooking-request and status text, flags derived from DishProperty and TeaType, reason ids
 * read from operation authorizer records, a rule for merging two lines, and tracking of confirmed
 * sale and member prices. Calling UpdateShouldActPrice or UpdateShouldMemberPrice with true
 * records the current price and adds its column name to updateFileds; the IsChanged properties
 * then compare against that record. OrderDishExtend offers child, box and return-line filters over
 * view models, OrderDishInfo and OrderDish lists, matched by BelongOrderDishId or
 * ReturnOrderDishId.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 点菜房消费菜品数据模型
    /// </summary>
    [Serializable]
    public class OrderDishViewModel : OrderDishInfo
    {
        /// <summary>
        /// 构造
        /// </summary>
        public OrderDishViewModel()
        {
            // Keeps the string and list members non-null so display code and CanMerge can read
            // them directly.
            DishPortions = string.Empty;
            DishSerial = string.Empty;
            DishPriceAdd = 0;
            DishRequestList = new List<OrderDishRequestMappingInfo>();
            OperationAuthorizers = new List<OrderDishOperationAuthorizerInfo>();
            RowNum = "";
        }

        /// <summary>
        /// 序号
        /// </summary>
        public string RowNum { get; set; }
        /// <summary>
        /// 菜品编码
        /// </summary>
        public string DishSerial { get; set; }

        /// <summary>
        /// 菜品辅助名称
        /// </summary>
        public string DishName2 { get; set; }

        /// <summary>
        /// 实际商品说明：菜品以替代商品下单时，平台原商品内容（JSON）
        /// </summary>
        public string ActualDishRemark { get; set; }

        /// <summary>
        /// 点菜份数
        /// </summary>
        public string DishPortions { get; set; }

        /// <summary>
        /// 菜品做法列表
        /// </summary>
        public List<OrderDishRequestMappingInfo> DishRequestList { get; set; }

        /// <summary>
        /// 要显示的做法名称
        /// </summary>
        public string DisplayCookingNames
        {
            // Each cooking request becomes a space and its name, plus *count when the absolute
            // count is not 1; entries are joined with two spaces, and no requests give an empty
            // string. Example: A with RequestNum -2 and B with 1 gives " A*2   B".
            get
            {
                List<string> listText = new List<string>();
                if (DishRequestList != null && DishRequestList.Count > 0)
                {
                    DishRequestList.ForEach(o =>
                    {
                        if (Math.Abs(o.RequestNum) != 1)
                        {
                            // The Join here runs over a single string and returns it unchanged;
                            // the sign of the count is dropped.
                            listText.Add(" " + string.Join("，", string.Format("{0}*{1}", o.RequestName, Math.Abs(o.RequestNum).ToString("g0"))));
                        }
                        else
                        {
                            listText.Add(" " + string.Join("，", o.RequestName));
                        }
                    });
                }
                return string.Join("  ", listText);
            }
        }

        /// <summary>
        /// 是否是套餐主餐
        /// </summary>
        public bool IsMainPackage
        {
            get
            {
                // Package main, package child, combination main and combination child are all
                // values of DishProperty, so a line is at most one of them.
                return DishProperty == (int)DishPropertyKitchen.套餐主餐;
            }
        }
        /// <summary>
        /// 是否套餐子菜
        /// </summary>
        public bool IsPackageDishChild
        {
            get
            {
                return DishProperty == (int)DishPropertyKitchen.套餐子菜;
            }
        }

        /// <summary>
        /// 是否是菜品盒
        /// </summary>
        public bool IsDishBox
        {
            get
            {
                // The dish-box flag comes from TeaType instead, so it can be set together with any
                // DishProperty flag.
                return TeaType == (int)TeaTypeKitchen.菜品盒;
            }
        }

        /// <summary>
        /// 是否组合主菜
        /// </summary>
        public bool IsMultiMain
        {
            get
            {
                return DishProperty == (int)DishPropertyKitchen.组合主菜;
            }
        }
        /// <summary>
        /// 是否是组合子菜
        /// </summary>
        public bool IsMultiDishChild
        {
            get
            {
                return DishProperty == (int)DishPropertyKitchen.组合子菜;
            }
        }
        /// <summary>
        /// 赠菜原因ID,只做记录
        /// </summary>
        public int DishPresentReasonId
        {
            // Reason id of the first authorizer record of type Present; 0 when the list is null or
            // holds no such record.
            get
            {
                if (OperationAuthorizers != null)
                {
                    var operationAuthorizer = OperationAuthorizers.Find(o => o.OperationType == (int)OperationAuthoredType.Present);
                    if (operationAuthorizer != null)
                    {
                        return operationAuthorizer.OperationReasonId;
                    }
                    return 0;
                }
                return 0;
            }
        }
        /// <summary>
        /// 退菜原因ID,只做记录
        /// </summary>
        public int DishReturnReasonId
        {
            // Same lookup for the Return operation type.
            get
            {
                if (OperationAuthorizers != null)
                {
                    var operationAuthorizer = OperationAuthorizers.Find(o => o.OperationType == (int)OperationAuthoredType.Return);
                    if (operationAuthorizer != null)
                    {
                        return operationAuthorizer.OperationReasonId;
                    }
                    return 0;
                }
                return 0;
            }
        }
        /// <summary>
        /// 是否已下单
        /// </summary>
        public bool IsDoneOrder { get; set; }

        /// <summary>
        /// 点单句传输状态
        /// </summary>
        public string GeOrdertDishStatus()
        {
            // Status text by precedence: a Done line always shows as crossed off. Otherwise a
            // positive cross scene with a known value overrides the ordered or not-ordered text,
            // and an unknown scene keeps it. Example: IsDoneOrder true with scene Maked gives the
            // waiting-to-be-made text.
            string desc = "未下单";
            if (IsDoneOrder)
            {
                desc = "已下单";
            }
            if (OrderDishStatus == (int)OrderDishStatusType.Done)
            {
                desc = "已划单";
            }
            else if (CrossCurrentScene > 0)
            {
                switch ((CrossDishFlowStatus)CrossCurrentScene)
                {
                    case CrossDishFlowStatus.Prepare:
                        desc = "待配菜";
                        break;
                    case CrossDishFlowStatus.Maked:
                        desc = "待制作";
                        break;
                    case CrossDishFlowStatus.Completed:
                        desc = "待传菜";
                        break;
                    default:
                        break;
                }
            }
            return desc;
        }
        /// <summary>
        /// 是否特价菜
        /// </summary>
        public bool IsSpecialOfferDish
        {
            get
            {
                return PriceType == (int)BusinessLogicCommon.Enums.OrderDishPriceType.Special;
            }
        }
        /// <summary>
        /// 权限集合
        /// </summary>
        public List<OrderDishOperationAuthorizerInfo> OperationAuthorizers { get; set; }

        /// <summary>
        /// 该行同时代表的单品（菜品+份量）：按菜品兑换的票券匹配时，这些单品与本行菜品一样算命中；为空时本行只代表自身
        /// </summary>
        public List<SingleDishRelation> SingleDishRealtions { get; set; } = new List<SingleDishRelation>();

        /// <summary>
        /// 菜品类型，目前主要是为了打印用
        /// </summary>
        public int DishTypeId { get; set; }

        /// <summary>
        /// 实际菜品数量（点菜份数-退菜份数）
        /// </summary>
        /// <value>The real dish num.</value>
        public decimal RealDishNum
        {
            get
            {
                // Example: 5 ordered with 2 returned gives 3.
                return DishNum - DishReturnCount;
            }
        }

        /// <summary>
        /// 是否临时菜
        /// </summary>
        /// <value><c>true</c> if this instance is temporary; otherwise, <c>false</c>.</value>
        public bool IsTemporary { get; set; }


        /// <summary>
        /// 数据来源
        /// <para>只用于后台统计和打印</para>
        /// </summary>
        public int CrossMode { get; set; }

        /// <summary>
        /// 跨厅显示的状态
        /// </summary>
        public int CrossCurrentScene
        {
            get; set;
        }

        /// <summary>
        /// 可以合并
        /// </summary>
        public bool CanMerge(OrderDishViewModel des)
        {
            // Two lines merge only when both are plain and priced alike. Neither may have cooking
            // requests, a free-dish flag, a return link, a returned quantity or package-child
            // status, and this line must have the normal DishProperty. Price, dish, portion, name,
            // discounts, price type, tea type, online ids and kitchen remark must all match. A
            // null target is never mergeable.
            if (des == null) return false;
            if (this.DishRequestList != null && this.DishRequestList.Count > 0) return false;
            if (des.DishRequestList != null && des.DishRequestList.Count > 0) return false;
            if (des.IsFreeDish != 0) return false;
            if (des.ReturnOrderDishId > 0) return false;
            if (this.SalePrice != des.SalePrice) return false;
            if (this.DishId != des.DishId) return false;
            if (this.DishPortionsId != des.DishPortionsId) return false;
            if (this.DishProperty != (int)DishPropertyKitchen.正常) return false;
            if (this.IsFreeDish != 0) return false;
            if (this.ReturnOrderDishId > 0) return false;
            if (this.DishReturnCount != 0) return false;
            if (des.DishReturnCount != 0) return false;
            if (IsPackageDishChild || des.IsPackageDishChild) return false;
            // The combined quantity must stay below 9999.999 (9999999 / 1000); 5000 plus 4999.999
            // reaches that limit and is refused.
            if (this.DishNum + des.DishNum >= 9999999M / 1000) return false;
            // A dish-box target is refused even when both tea types match.
            if (this.DishName != des.DishName || this.Discount != des.Discount || this.MemberDiscount != des.MemberDiscount ||
                this.NormalDiscount != des.NormalDiscount || this.PriceType != des.PriceType || this.TeaType != des.TeaType ||
                (des.TeaType == (int)TeaTypeKitchen.菜品盒) || this.OnlineOrderDishId != des.OnlineOrderDishId ||
                this.KitchenRemark != des.KitchenRemark || this.OnlineOrderId != des.OnlineOrderId)
                return false;
            return true;
        }
        /// <summary>
        /// <para>借用DishNumOriginal</para>
        /// <para>用于判断菜品数量修改情况，小于等于0是扣加情况，大于0是正常加菜情况</para>
        /// </summary>
        public decimal DishNumOriginal { get; set; } = 1;

        /// <summary>
        /// 要转换到通用的菜品数据模型
        /// </summary>
        public CommonLogicOrderDishView ToCommonLogicOrderDishView()
        {
            // Copies this line into the shared CommonLogicOrderDishView type through the copy
            // utility.
            return BusinessLogicCommon.ObjectCopyUtil.CopyFrom<OrderDishViewModel, CommonLogicOrderDishView>(this); ;
        }
        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal PreferentialAmount { get; set; }
        /// <summary>
        /// 若菜品包含做法，做法主要打印做法名称列表
        /// </summary>
        public List<OrderDishViewModel> MergeOrderDishes { get; set; } = new List<OrderDishViewModel>();

        /// <summary>
        /// 整单现价优惠和整单折扣要前项目反算使用
        /// </summary>
        public int IsRandomPrice { get; set; }

        /// <summary>
        /// 服务员名称，打印使用
        /// </summary>
        public string WaiterName { get; set; }

        /// <summary>
        /// 最近一次重算后需要保存的字段（数据库字段名），保存时只更新这些列
        /// </summary>
        public List<string> updateFileds { get; set; } = new List<string>();

        /// <summary>
        /// 最近一次确认的售价；为空表示尚未确认
        /// </summary>
        private decimal? _shouldActPrice;

        /// <summary>
        /// 最近一次确认的会员价；为空表示尚未确认
        /// </summary>
        private decimal? _shouldMemberPrice;

        /// <summary>
        /// 售价是否与最近一次确认的售价不同（尚未确认过时视为已变化）
        /// </summary>
        public bool IsChangedActPrice
        {
            // True until the sale price has been confirmed once, then true whenever SalePrice
            // differs from the confirmed value. Example: confirmed 10 and SalePrice now 12 gives
            // true; back to 10 gives false.
            get { return !_shouldActPrice.HasValue || _shouldActPrice.Value != SalePrice; }
        }

        /// <summary>
        /// 会员价是否与最近一次确认的会员价不同（尚未确认过时视为已变化）
        /// </summary>
        public bool IsChangedMemberPrice
        {
            // Same rule applied to MemberPrice.
            get { return !_shouldMemberPrice.HasValue || _shouldMemberPrice.Value != MemberPrice; }
        }

        /// <summary>
        /// 售价有变化时，以当前售价为确认价，并把售价列记入待保存字段
        /// </summary>
        public void UpdateShouldActPrice(bool isChanged)
        {
            // With false nothing is recorded and the field list stays as it is.
            if (!isChanged) return;
            _shouldActPrice = SalePrice;
            // The column name is recorded only once, however many times the price is confirmed.
            AddUpdateFiled("sale_price");
        }

        /// <summary>
        /// 会员价有变化时，以当前会员价为确认价，并把会员价列记入待保存字段
        /// </summary>
        public void UpdateShouldMemberPrice(bool isChanged)
        {
            if (!isChanged) return;
            _shouldMemberPrice = MemberPrice;
            AddUpdateFiled("member_price");
        }

        private void AddUpdateFiled(string filed)
        {
            // Recreates the list if a caller set it to null; Contains keeps each column name at
            // most once.
            if (updateFileds == null) updateFileds = new List<string>();
            if (!updateFileds.Contains(filed)) updateFileds.Add(filed);
        }
    }


    /// <summary>
    /// 点菜房消费菜品数据模型
    /// </summary>
    [Serializable]
    public class CommonLogicOrderDishView : AbstractOrderDishData
    {
    }

    /// <summary>
    /// Filter helpers over lists of dish lines. Child filters match lines whose BelongOrderDishId
    /// equals the given main id and leave out dish boxes, while return filters match on
    /// ReturnOrderDishId. Each returns a new list from FindAll that holds the same line objects.
    /// </summary>
    public static class OrderDishExtend
    {
        /// <summary>
        /// 组合子菜
        /// </summary>
        /// <param name="dishes">菜品</param>
        /// <param name="mainOrderDishId">所属主菜ID</param>
        public static List<OrderDishViewModel> GetMultiDishChildDishes(this List<OrderDishViewModel> dishes, long mainOrderDishId)
        {
            // Combination children only.
            return dishes.FindAll(o => o.IsMultiDishChild && o.TeaType != (int)TeaTypeKitchen.菜品盒 && o.BelongOrderDishId == mainOrderDishId);
        }

        /// <summary>
        /// 获取与主餐同单的套餐子菜
        /// </summary>
        /// <param name="dishes">菜品</param>
        /// <param name="mainOrderDishId">所属主餐ID</param>
        /// <returns></returns>
        public static List<OrderDishViewModel> GetPackageChildDishes(this List<OrderDishViewModel> dishes, long mainOrderDishId)
        {
            // Package children only.
            return dishes.FindAll(o => o.IsPackageDishChild && o.TeaType != (int)TeaTypeKitchen.菜品盒 && o.BelongOrderDishId == mainOrderDishId);
        }
        /// <summary>
        /// 菜品所属套餐主餐ID：有所属主餐时取所属主餐，否则为菜品自身ID
        /// </summary>
        /// <param name="dish">菜品</param>
        public static long GetPackageId(OrderDishViewModel dish)
        {
            // Not an extension method. A positive BelongOrderDishId wins, otherwise the line's own
            // id is used: a child with BelongOrderDishId 8 gives 8, and a line with 0 gives its
            // OrderDishId.
            return dish.BelongOrderDishId > 0 ? dish.BelongOrderDishId : dish.OrderDishId;
        }

        /// <summary>
        /// 获取所有不是主餐的菜品
        /// </summary>
        /// <param name="dishes">菜品</param> 
        public static List<OrderDishViewModel> GetNotExistsMainPackageDishes(this List<OrderDishViewModel> dishes)
        {
            // Keeps every line that is not a package main, including children and combination
            // lines.
            return dishes.FindAll(o => o.IsMainPackage == false);
        }

        /// <summary>
        /// 取得包含在主菜单里的子菜单
        /// </summary>
        /// <param name="dishes">菜单明细列表</param>
        /// <param name="mainOrderDishId">主菜单ID</param>
        /// <returns>包含的子菜单</returns>
        public static List<OrderDishViewModel> GetPackageChildAndMultiDishes(this List<OrderDishViewModel> dishes, long mainOrderDishId)
        {
            // Both package and combination children of the main line, with dish boxes excluded.
            return dishes.FindAll(o => (o.IsPackageDishChild || o.IsMultiDishChild) && o.TeaType != (int)TeaTypeKitchen.菜品盒 && o.BelongOrderDishId == mainOrderDishId);
        }
        /// <summary>
        /// 查找与主菜不同单的套餐菜品
        /// </summary>
        public static List<OrderDishViewModel> GetPackageBoxDishes(this List<OrderDishViewModel> dishes, long mainOrderDishId)
        {
            // The reverse of the child filters: only dish-box lines that are neither package nor
            // combination children.
            return dishes.FindAll(o => o.IsMultiDishChild == false && o.IsPackageDishChild == false && o.TeaType == (int)TeaTypeKitchen.菜品盒 && o.BelongOrderDishId == mainOrderDishId);
        }
        /// <summary>
        /// 获取主餐的退菜菜品
        /// </summary>
        public static List<OrderDishViewModel> GetReturnDishes(this List<OrderDishViewModel> dishes, long mainOrderDishId)
        {
            // Lines whose ReturnOrderDishId points at the given id; no other condition applies.
            return dishes.FindAll(o => o.ReturnOrderDishId == mainOrderDishId);
        }



        /// <summary>
        /// 组合子菜
        /// </summary>
        /// <param name="dishes">菜品</param>
        /// <param name="mainOrderDishId">所属主菜ID</param>
        public static List<OrderDishInfo> GetMultiDishChildDishes(this List<OrderDishInfo> dishes, long mainOrderDishId)
        {
            // Same filter as the view-model overload, written as direct DishProperty and TeaType
            // comparisons.
            return dishes.FindAll(o => o.DishProperty == (int)DishPropertyKitchen.组合子菜 && o.BelongOrderDishId == mainOrderDishId && o.TeaType != (int)TeaTypeKitchen.菜品盒);
        }
        /// <summary>
        /// 获取与主餐同单的套餐子菜
        /// </summary>
        /// <param name="dishes">菜品</param>
        /// <param name="mainOrderDishId">所属主餐ID</param>
        public static List<OrderDishInfo> GetPackageChildDishes(this List<OrderDishInfo> dishes, long mainOrderDishId)
        {
            return dishes.FindAll(o => o.DishProperty == (int)DishPropertyKitchen.套餐子菜 && o.BelongOrderDishId == mainOrderDishId && o.TeaType != (int)TeaTypeKitchen.菜品盒);
        }
        /// <summary>
        /// 获取主餐的退菜菜品
        /// </summary>
        public static List<OrderDishInfo> GetReturnDishes(this List<OrderDishInfo> dishes, long mainOrderDishId)
        {
            // Same return-line match as the view-model overload.
            return dishes.FindAll(o => o.ReturnOrderDishId == mainOrderDishId);
        }




        /// <summary>
        /// 组合子菜
        /// </summary>
        /// <param name="dishes">菜品</param>
        /// <param name="mainOrderDishId">所属主菜ID</param>
        public static List<OrderDish> GetMultiDishChildDishes(this List<OrderDish> dishes, long mainOrderDishId)
        {
            // The OrderDish overloads repeat the OrderDishInfo filters on that type.
            return dishes.FindAll(o => o.DishProperty == (int)DishPropertyKitchen.组合子菜 && o.BelongOrderDishId == mainOrderDishId && o.TeaType != (int)TeaTypeKitchen.菜品盒);
        }
        /// <summary>
        /// 获取与主餐同单的套餐子菜
        /// </summary>
        /// <param name="dishes">菜品</param>
        /// <param name="mainOrderDishId">所属主餐ID</param>
        public static List<OrderDish> GetPackageChildDishes(this List<OrderDish> dishes, long mainOrderDishId)
        {
            return dishes.FindAll(o => o.DishProperty == (int)DishPropertyKitchen.套餐子菜 && o.BelongOrderDishId == mainOrderDishId && o.TeaType != (int)TeaTypeKitchen.菜品盒);
        }
        /// <summary>
        /// 获取主餐的退菜菜品
        /// </summary>
        public static List<OrderDish> GetReturnDishes(this List<OrderDish> dishes, long mainOrderDishId)
        {
            return dishes.FindAll(o => o.ReturnOrderDishId == mainOrderDishId);
        }

    }
}
