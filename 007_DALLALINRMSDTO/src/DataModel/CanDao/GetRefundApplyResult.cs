using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataModel.CanDao
{
    /// <summary>
    /// Only a container. The reply JSON reads into the nested Root.
    /// </summary>
    public class GetRefundApplyResult
    {
        public class Root
        {
            /// <summary>
            /// 服务器时间 2020-07-06 20:02:09
            /// </summary>
            public string serverDate { get; set; }

            public List<Data> data { get; set; }

        }

        public class Data
        {
            /// <summary>
            /// 申请单ID
            /// </summary>
            public long orderId { get; set; }
            
            /// <summary>
            /// 0 面审 1 网络 2 电话 5 微信小程序 6 支付宝小程序
            /// </summary>
            public int fromType { get; set; }

            /// <summary>
            /// 外卖订单ID
            /// </summary>
            public string extOrderId { get; set; }

            /// <summary>
            /// 退单原因：商品售罄
            /// </summary>
            public string refundReason { get; set; }

            /// <summary>
            /// 退款金额总额
            /// </summary>
            public decimal refundPrice { get; set; }

            /// <summary>
            /// 退款类型
            /// </summary>
            public int refundType { get; set; }

            /// <summary>
            /// 1 申请 2 撤销 3 拒绝 4 同意申请
            /// </summary>
            public int status { get; set; }

            /// <summary>
            /// A long here, but a string in GetStoreInfoResult.
            /// </summary>
            public long storeId { get; set; }

            /// <summary>
            /// 菜品列表
            /// </summary>
            public List<RefundProduct> orderRefundProducts { get; set; }
            
        }

        /// <summary>
        /// 菜品列表
        /// </summary>
        public class RefundProduct
        {
            /// <summary>
            /// 菜品ID
            /// </summary>
            public int pid { get; set; }

            /// <summary>
            /// 菜品名称
            /// </summary>
            public string pname { get; set; }

            /// <summary>
            /// 菜品价格
            /// </summary>
            public decimal price { get; set; }

            /// <summary>
            /// 菜品数量
            /// </summary>
            public decimal num { get; set; }
            
            /// <summary>
            /// The platform-side ids are strings, while pid and standardId are ints. Do not compare
            /// across these types.
            /// </summary>
            public string extPid { get; set; }

            /// <summary>
            /// 规格ID
            /// </summary>
            public int standardId { get; set; }
            public string extStandardId { get; set; }
           
        }
    }
}
