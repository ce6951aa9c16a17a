/*
 * Dish remark text with its id. Here the id is a string, not an int.
 */
using System.Runtime.Serialization;

namespace DALLALIN.RMS.DTO.API
{
    public class ApiDishRemarkViewModel
    {
        [DataMember]
        public string DishRemark { get; set; }

        [DataMember]
        public string DishRemarkId { get; set; }

    }
}
