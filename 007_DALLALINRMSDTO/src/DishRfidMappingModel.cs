/*
 * Links a dish, with its category and unit ids and names, to an RFID tag number and a decimal
 * mapped quantity; it is serializable and holds no logic.
 */
namespace DALLALIN.RMS.DTO
{
    using System;

    [Serializable]
    public class DishRfidMappingModel
    {
        public int DishId { get; set; } //  菜品Id

        public string DishName { get; set; } //  菜品名称

        public int DishTypeId { get; set; } //  菜品分类Id

        public string DishTypeName { get; set; } //  菜品分类名称

        public int DishUnitId { get; set; } //  菜品单位Id

        public string DishUnitName { get; set; } //  菜品单位名称

        public string RfidNo { get; set; } //  Rfid标签号

        public decimal Num { get; set; } //  关联数量
    }
}
