/*
 * Dish taste name and int id, on top of the ApiViewModel base.
 */
using System.Runtime.Serialization;

namespace DALLALIN.RMS.DTO.API
{
    public class ApiDishTasteViewModel : ApiViewModel
    {

        [DataMember]
        public string DishTaste { get; set; }

        [DataMember]
        public int DishTasteId { get; set; }
    }
}
