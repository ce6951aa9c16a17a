using System.Collections.Generic;

namespace DALLALIN.RMS.Infrastructure
{
    /// <summary>
    /// 写卡前对数据编码：返回按卡密（systemPasswordId）编码后的数据
    /// </summary>
    public delegate string DataEncoderDefine(string data, int systemPasswordId, object context);

    /// <summary>
    /// 读卡器参数
    /// </summary>
    public class ReadCardParam
    {
        /// <summary>
        /// 端口号
        /// </summary>
        public short Port { get; set; }

        /// <summary>
        /// 波特率
        /// </summary>
        public int Baud { get; set; }

        /// <summary>
        /// 卡片初始密码
        /// </summary>
        public string InitPwd { get; set; }

        /// <summary>
        /// IC卡的操作扇区
        /// </summary>
        public short OperateSector { get; set; }
    }

    /// <summary>
    /// 读卡器
    /// </summary>
    public abstract class ReadCardBase
    {
        /// <summary>
        /// 读卡器参数
        /// </summary>
        public abstract ReadCardParam ReadCardParam { set; }

        /// <summary>
        /// 设备类型
        /// </summary>
        public abstract ReadCardDiviceType ReadCardDiviceType { get; }

        /// <summary>
        /// 读取卡内唯一码
        /// </summary>
        public abstract bool ReadCardId(ref ulong cardId);

        /// <summary>
        /// 关闭设备
        /// </summary>
        public abstract void Close();

        /// <summary>
        /// 读卡，返回打开卡片所用卡密的ID
        /// </summary>
        public abstract int ReadCard(ref string data, Dictionary<int, string> pwds, CardDataType dataType);

        /// <summary>
        /// 写卡，写入前用 DataEncoderCallback 编码数据，返回所用卡密的ID
        /// </summary>
        public abstract int WriteCard(string data, Dictionary<int, string> pwds, DataEncoderDefine DataEncoderCallback, object context, CardDataType dataType);

        /// <summary>
        /// 重置卡密
        /// </summary>
        public abstract int ResetPwd(Dictionary<int, string> pwds, CardDataType dataType);
    }
}
