namespace DALLALIN.RMS.WinControls
{
    /// <summary>
    /// 线条类型，水平还是垂直
    /// </summary>
    public enum LineDirectionType
    {
        /// <summary>
        /// Horizontal is 0, so an unset direction means horizontal.
        /// </summary>
        Horizontal,//水平
        Vertical//垂直
    }
}
