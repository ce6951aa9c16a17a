using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
 
namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// Options that control how a dish order is saved. The defaults are set both in the property
    /// initializers and in the constructor.
    /// </summary>
    public class SaveOrderDishViewModel
    {

        /// <summary>
        /// 是否打印小票
        /// </summary>
        public bool IsPrintTableBill { get; set; } = true;



        /// <summary>
        /// 检查沽清,只是一个标识，并无实际用处，比ISUSETRAN更加粗犷，UI界面没有传参数，默认是TRUE
        /// </summary>
        public bool CheckCookingSaleOut { get; set; } = true;

        /// <summary>
        /// Defaults to true, and the constructor leaves this value as it is.
        /// </summary>
        public bool IsCrossDish { get; set; } = true;

        /// <summary>
        /// Any flag left out of the incoming data keeps the value set here, so changing a default
        /// here changes how every caller that omits that flag behaves.
        /// </summary>
        public SaveOrderDishViewModel()
        {
            // OrderDishes, OrderIds and Remark are not set here and start as null. Only
            // SaleOutDishes starts as an empty list.
            IsPrintKit = true;
            IsAllowBill = false;
            IsSnack = false;
            IsUseTran = true;//默认使用事务
            SaleOutDishes = new List<OrderDishViewModel>();
            SaleOutContinue = false;
            NeedCheckPrice = true;
            IsFromDCB = false;
            // This repeats the property initializer. Both places set true, so the two must be kept
            // in step.
            IsPrintTableBill = true;
            SaleOutCanOrder = false;
        }
        /// <summary>
        /// 是否存在沽清继续下单
        /// </summary>
        public bool SaleOutCanOrder { get; set; }
        /// <summary>
        /// Defaults to false. It is kept separate from SaleOutCanOrder.
        /// </summary>
        public bool SaleOutContinue { get; set; }
        /// <summary>
        /// 下单菜品沽清菜集合
        /// </summary>
        public List<OrderDishViewModel> SaleOutDishes { get; set; }
        /// <summary>
        /// 菜品集合
        /// </summary>
        public List<OrderDishViewModel> OrderDishes { get; set; }
        /// <summary>
        /// 是不是份点菜    就是一份点菜
        /// </summary>
        public List<long> OrderIds { get; set; }
        /// <summary>
        /// 是否打印厨打  true打印
        /// </summary>        
        public bool IsPrintKit { get; set; }

        /// <summary>
        /// 是不是允许点菜   是不是允许退菜也用他
        /// </summary>		
        public bool IsAllowBill { get; set; }

        /// <summary>
        /// ISSnack 是不是快餐
        /// </summary>
        public bool IsSnack { get; set; }

        /// <summary>
        /// 是不是使用事务
        /// </summary>
        public bool IsUseTran { get; set; }

        /// <summary>
        /// 是否需要验证价格
        /// </summary>

        public bool NeedCheckPrice { get; set; }

        /// <summary>
        /// 是否来源于翻台宝 是翻台宝下单会用到
        /// </summary>
        public bool IsFromDCB { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// --是否第三方外卖--
        /// </summary>
        public bool IsThirdTakeout { get; set; }

    }
}
