/*
 * Supplies a MySQL upgrade script that uses the same create, call and drop procedure pattern to
 * add period_type to bi_fixed_price_strategy, but only when INFORMATION_SCHEMA shows that column
 * missing from rmsdb.
 */
namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV8120251224: ISqlUpgrade
    {
        public string Version => "20251224";
        /// <summary>
        /// Existing rows get period_type 0 from the column default.
        /// </summary>
        public string Sql => $@"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN

    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'bi_fixed_price_strategy' AND COLUMN_NAME = 'period_type') THEN
        ALTER TABLE `bi_fixed_price_strategy` ADD COLUMN `period_type` INT(4) NOT NULL DEFAULT 0 COMMENT '第三方订单ID列表(英文,号分隔' AFTER `valid_end_date`;
    END IF;

END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
    }
}
