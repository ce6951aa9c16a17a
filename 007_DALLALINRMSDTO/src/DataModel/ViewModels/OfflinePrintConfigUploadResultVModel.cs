using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataModel.ViewModels
{
    /// <summary>
    /// 打印项授权上报
    /// </summary>
    public class OfflinePrintConfigUploadResultVModel
    {
        /// <summary>
        /// 厨房菜品对应的厨房出品点和打印机关系
        /// </summary>
        public List<PosKitchenOfferDetailInfo> KitchenOfferDetails { get; set; }

        /// <summary>
        /// 菜品点(茶位费)和厨房出品点(加价单)对应关系
        /// </summary>
        public List<PosKitchenOfferExtendInfo> KitchenOfferExtends { get; set; }

        /// <summary>
        /// 厨房出品点分组(对应着一个厨房出品点集合)
        /// </summary>
        public List<PosKitchenOfferGroupInfo> KitchenOfferGroups { get; set; }

        /// <summary>
        /// 厨房出品点
        /// </summary>
        public List<PosKitchenOfferInfo> KitchenOffers { get; set; }

        /// <summary>
        /// 打印机
        /// </summary>
        public List<PosPrinterInfo> Printers { get; set; }

        /// <summary>
        /// 内置打印单格式—配置(明细部分)
        /// </summary>
        public List<PosPrintFormatDetailInfo> PrintFormatDetails { get; set; }

        /// <summary>
        /// 自定义打印项——已设置详细信息(自定义项详细信息)
        /// </summary>
        public List<PosPrintFormatItemCustomDetailsInfo> PrintFormatCustomDetails { get; set; }

        /// <summary>
        /// 打印格式配置主表
        /// </summary>
        public List<PosPrintFormatMasterInfo> PrintFormatMasters { get; set; }

        /// <summary>
        /// 打印项—自定义
        /// </summary>
        public List<PosPrintFormatItemInfo> PrintFormatItems { get; set; }

        /// <summary>
        /// 打印参数
        /// </summary>
        public PosPrintFormatParamsInfo PrintSetting { get; set; }
    }
}
