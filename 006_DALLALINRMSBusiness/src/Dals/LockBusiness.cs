namespace DALLALIN.RMS.Business.Dals
{
    /// <summary>
    /// 锁的业务
    /// </summary>
    public static class LockBusiness
    {
        /// <summary>
        /// 锁的业务类型
        /// </summary>
        public enum LockBusinessType
        {
            /// <summary>
            /// 流水号
            /// </summary>
            ConsumptionSerial = 1,
            /// <summary>
            /// 雪花算法
            /// </summary>
            SnowFlake = 4,
            /// <summary>
            /// 快餐挂单号
            /// </summary>
            SnackHangOrder = 5,
            /// <summary>
            /// 单流水
            /// </summary>
            FlowNo = 6,
            /// <summary>
            /// 快餐取号登记号
            /// </summary>
            SnackTakeNumberWords = 7,
            /// <summary>
            /// 预点菜
            /// </summary>
            PreOrderMenu = 8,
            /// <summary>
            /// 导入外卖单
            /// </summary>
            ImportWctOrder = 9,
            /// <summary>
            /// 取餐码叫号任务
            /// </summary>
            TakeMeelTask = 10
        }

        /// <summary>
        /// Seeds one translock row per LockBusinessType value so every lock update has a row to
        /// hit, then purges old dish logs.
        /// </summary>
        public static async Task InitData()
        {
            var defaultDb = new CommonBusiness();
            // Row id equals the enum value, so adding an enum member adds its lock row on the next
            // call.
            await defaultDb.CreateOrUpdateAsync(Enum.GetValues<LockBusinessType>().Select(b => new TranslockInfo { Id = (int)b, Desc = string.Empty, Status = 0 }).ToList());

            // Removes only rows older than 30 days whose sync_status is 127; newer or other-status
            // rows stay.
            defaultDb.AdoExecuteNone("DELETE FROM pos_dish_sale_out_log WHERE business_date<'" + RMSDateTime.Now.AddDays(-30).ToDateTimeString() + "' AND sync_status=127");//清理30天前推菜出锅赠菜的日志
        }

        /// <summary>
        /// 针对雪花算法的加锁
        /// </summary>
        /// <param name="db"></param>
        public static void LockForSnowFlake(SqlSugarClient db)
        {
            // Flipping status between 0 and 1 writes the row, so inside a transaction it holds the
            // row lock until commit or rollback, serialising callers of the same lock.
            db.Ado.ExecuteCommand($"UPDATE translock SET `status`=1-`status` WHERE id={(int)LockBusinessType.SnowFlake}");
        }

        /// <summary>
        /// 针对快餐挂单号的加锁
        /// </summary>
        /// <param name="db"></param>
        public static void LockForSnackHangOrder(SqlSugarClient db)
        {
            // Same row-lock flip as the snowflake lock, on the SnackHangOrder row.
            db.Ado.ExecuteCommand($"UPDATE translock SET `status`=1-`status` WHERE id={(int)LockBusinessType.SnackHangOrder}");
        }

        /// <summary>
        /// 针对业务加锁，几乎只是为了使用数据库Translock表的Status锁，完成业务需求
        /// </summary>
        /// <param name="db"></param>
        /// <param name="businessType"></param>
        public static void LockForBusiness(SqlSugarClient db, LockBusinessType businessType)
        {
            // Generic form of the flip; the row for businessType must exist, otherwise the update
            // touches nothing and no lock is taken.
            db.Ado.ExecuteCommand($"UPDATE translock SET `status`=1-`status` WHERE id={(int)businessType}");
        }
    }
}
