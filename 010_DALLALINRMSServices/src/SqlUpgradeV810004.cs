/*
 * Adds begin_settle_time to settlement_log when that column is missing. In the same branch it
 * redefines mt_takeout_order.caution as VARCHAR(200).
 */
using System;

namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV810004 : ISqlUpgrade
    {
        public string Version => "V8120200908";
        /// <summary>
        /// The caution change runs only when begin_settle_time is added, so a database that already
        /// has that column keeps its old caution definition.
        /// </summary>
        public string Sql => 
            @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade_v810003$
CREATE PROCEDURE rms_upgrade_v810003()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';
    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'settlement_log' AND COLUMN_NAME = 'begin_settle_time') THEN
	    ALTER TABLE settlement_log ADD  begin_settle_time DATETIME NOT NULL DEFAULT '1900-01-01' COMMENT '交班开始时间';
        ALTER TABLE `mt_takeout_order` MODIFY `caution` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '订单备注';
    END IF;	 
END$
DELIMITER ;

CALL rms_upgrade_v810003();
DROP PROCEDURE rms_upgrade_v810003;
";
    }
}
