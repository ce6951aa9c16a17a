/*
 * Adds a has_scan_fetch_code flag, default 0, and an idx_order_id index to online_order_mapping,
 * each only if it is missing.
 */
using System;

namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV811202 : ISqlUpgrade
    {
        public string Version => "V8120201202";
        /// <summary>
        /// The two checks are independent, so a database that already has one of them gets only the
        /// other. Existing rows read 0 for the new flag.
        /// </summary>
        public string Sql => 
            @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade_v810003$
CREATE PROCEDURE rms_upgrade_v810003()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';
    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'online_order_mapping' AND COLUMN_NAME = 'has_scan_fetch_code') THEN
		ALTER TABLE `online_order_mapping` ADD has_scan_fetch_code  TINYint(4) NOT NULL DEFAULT '0' COMMENT '是否扫码取餐了';
	END IF;

	IF NOT EXISTS(SELECT 1 FROM information_schema.statistics WHERE table_name = 'online_order_mapping' AND index_name = 'idx_order_id') THEN 
		ALTER TABLE `online_order_mapping` ADD KEY idx_order_id(order_id);
	END IF;

END$
DELIMITER ;

CALL rms_upgrade_v810003();
DROP PROCEDURE rms_upgrade_v810003;
";
    }
}
