
/*
 * Supplies one database upgrade step whose SQL permanently removes the kds_ tables and the two
 * em_dish_strategy tables, with no replacement schema.
 */
namespace DALLALIN.RMS.Business.UpgradeSql.Sqls
{
    public class V20260702 : IUpgradeSql
    {
        /// <summary>
        /// Numeric counterpart of VersionNo; the two must stay in step.
        /// </summary>
        public long VersionId => 20260702;

        public string VersionNo => "V20260702";

        /// <summary>
        /// The drops sit in a temporary procedure that is created, called once and then dropped; IF
        /// EXISTS lets a rerun skip tables already gone.
        /// </summary>
        public string Sql => @"
DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN

    -- 删除 KDS 相关表
    DROP TABLE IF EXISTS `kds_auto_allocation_dish_map`;
    DROP TABLE IF EXISTS `kds_auto_allocation_rule`;
    DROP TABLE IF EXISTS `kds_auto_cross_dish_map`;
    DROP TABLE IF EXISTS `kds_cross_order_dish`;
    DROP TABLE IF EXISTS `kds_cross_remind_message`;
    DROP TABLE IF EXISTS `kds_cross_remind_message_device_map`;
    DROP TABLE IF EXISTS `kds_device`;
    DROP TABLE IF EXISTS `kds_dish_over_time_map`;
    DROP TABLE IF EXISTS `kds_job_map`;
    DROP TABLE IF EXISTS `kds_seafood_dish_map`;
    DROP TABLE IF EXISTS `kds_staff_attendance_log`;

    -- 删除电子菜单菜品策略相关表
    DROP TABLE IF EXISTS `em_dish_strategy`;
    DROP TABLE IF EXISTS `em_dish_strategy_dtl`;

END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
    }
}
