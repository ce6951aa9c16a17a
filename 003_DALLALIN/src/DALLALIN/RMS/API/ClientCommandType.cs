namespace DALLALIN.RMS.API
{
    /// <summary>
    /// 消息事件的类型（MessageEventArgs.Type）
    /// </summary>
    public enum ClientCommandType
    {
        /// <summary>
        /// 消息中心（MQTT）收到的业务消息
        /// </summary>
        UpgradeDataBaseInfo
    }
}
