namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Zero means no extra item is attached.
    /// </summary>
    public enum OrderDishExtendItemType
    {
        None = 0,

        Promotion = 1,

        CohereDish = 2
    }
}
