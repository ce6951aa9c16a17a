namespace DALLALIN.RMS.DTO.DataModel.ViewModels
{
    /// <summary>
    /// Score upload. ConsumptionId is a long, while the member card and member ids are ints.
    /// </summary>
    public class UploadMemberScoreViewModel
    {
        #region 属性
        /// <summary>
        /// Id of the operator who made the change.
        /// </summary>
        public int operatorId { get; set; }//操作人
        /// <summary>
        /// 积分数
        /// </summary>
        public int Score { get; set; }
        /// <summary>
        /// 消费ID
        /// </summary>
        public long ConsumptionId { get; set; }
        /// <summary>
        /// 会员卡号
        /// </summary>
        public int MemberCardId { get; set; }
        /// <summary>
        /// 会员ID
        /// </summary>
        public int MemberId { get; set; }
        /// <summary>
        /// 积分流水号
        /// </summary>
        public string ScoreSerialNumber { get; set; }
        #endregion
    }
}
