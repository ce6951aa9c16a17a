/*
 * Adds a bigint scan_fetch_code_time column, default 0, to online_order_mapping when that column
 * is missing.
 */
using System;

namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV811214 : ISqlUpgrade
    {
        public string Version => "V8120201214";
        /// <summary>
        /// The column is a number, not DATETIME, so callers store and compare it as an integer.
        /// Every row present at upgrade time gets 0.
        /// </summary>
        public string Sql => 
@"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade_V8120201214$
CREATE PROCEDURE rms_upgrade_V8120201214()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';
    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'online_order_mapping' AND COLUMN_NAME = 'scan_fetch_code_time') THEN
		ALTER TABLE `online_order_mapping` ADD scan_fetch_code_time  bigint NOT NULL DEFAULT '0' COMMENT '扫码时间';
	END IF;
END$
DELIMITER ;

CALL rms_upgrade_V8120201214();
DROP PROCEDURE rms_upgrade_V8120201214;
";
    }
}
