using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Security.Policy;

namespace DALLALIN.RMS.DTO.API
{
    /// <summary>
    /// 订单上菜操作
    /// </summary>
    [DataContract]
    public class DoDishQueryModel : LoginNameModel
    {
        /// <summary>
        /// 订单ID
        /// </summary>
        [Required(ErrorMessage ="订单ID不能为空!")]
        [DataMember(IsRequired =true)]
        public long DiningOrderId { get; set; }
        /// <summary>
        /// 餐台菜品ID 
        /// </summary>
        [DataMember]
        public long OrderDishId { get; set; }
    }
}
