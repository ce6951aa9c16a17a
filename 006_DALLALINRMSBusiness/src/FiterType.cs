namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// Selects which field a lookup filters on. None means no filter.
    /// </summary>
    internal enum FiterType
    {
        LoginName = 0,
        ComputerCode = 1,
        None = 2,
        /// <summary>
        /// 按班次 Id
        /// </summary>
        ShiftID = 3,
        /// <summary>
        /// 按门店（不加条件，门店库内全部）
        /// </summary>
        RestaurantCode = 4,
        /// <summary>
        /// 按会员
        /// </summary>
        MemberCode = 5
    }
}
