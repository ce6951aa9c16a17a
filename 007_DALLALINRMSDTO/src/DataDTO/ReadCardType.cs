using DALLALIN.RMS.Infrastructure;
using System.ComponentModel;

namespace DALLALIN.RMS.DTO.DataDTO
{
    /// <summary>
    /// 读卡器类型，卡类型
    /// </summary>
    public enum ReadCardType
    {
        [Description("空类型")] None = 0,
        [Description("磁卡")] Magcard = 1,
        [Description("IC卡")] IC = 2,
        /// <summary>
        /// Set to 4 (1 shifted left by 2), so the card values stay distinct bits 1, 2 and 4 even
        /// though the enum has no Flags attribute.
        /// </summary>
        [Description("电子卡")] VirtualCard = (1 << 2),
        Manual = 8,
    }

    /// <summary>
    /// 读卡器类型
    /// </summary>
    public static class ReaderType
    {
        /// <summary>
        /// 磁卡卡号
        /// </summary>
        public const string Magcard_ID = "Magcard-ID";

        /// <summary>
        /// URF启点读卡器
        /// </summary>
        public const string URF_R330 = "URF-R330";

        /// <summary>
        /// Reader model identifier string; callers match it by exact text, so the spelling must not
        /// change.
        /// </summary>
        public const string RF_EYE_U010 = "RF-EYE-U010";

        /// <summary>
        /// URD启点读卡器
        /// </summary>
        public const string URD_R310 = "URD-R310";

        /// <summary>
        /// MRF启点读写器
        /// </summary>
        public const string MRF_35 = "MRF-35";

        /// <summary>
        /// Reader model identifier string; callers match it by exact text.
        /// </summary>
        public const string RD_CARD = "RD-CARD";

        /// <summary>
        /// TCP450读卡器
        /// </summary>
        public const string Star_TCP450 = "Star-TCP450";

        /// <summary>
        /// 不是真实的读卡器而是虚拟的卡
        /// </summary>
        public const string VirtualCard = "VirtualCard";

    }

}
