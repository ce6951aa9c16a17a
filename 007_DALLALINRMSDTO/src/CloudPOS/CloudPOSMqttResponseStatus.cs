namespace DALLALIN.RMS.DTO.CloudPOS
{
    /// <summary>
    /// 云POS响应状态（随响应的 status 字段返回）：0 成功，1 重复请求或处理失败，3 台位正在被他人点菜
    /// </summary>
    public enum CloudPOSMqttResponseStatus
    {
        /// <summary>
        /// 处理失败
        /// </summary>
        Error = 1,

        /// <summary>
        /// 未找到请求类型
        /// </summary>
        NoFounded = 2,

        /// <summary>
        /// 已有人在点菜（台位被锁）
        /// </summary>
        IsOrderDish = 3,
    }
}
