/*
 * Adds a TINYINT lock_status column, default 0, to dining_table when it is missing.
 */
using System;

namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV8120210315 : ISqlUpgrade
    {
        public string Version => "V8120210315";
        /// <summary>
        /// Rows already present when the column is added read 0, so code must treat 0 as that row's
        /// starting state.
        /// </summary>
        public string Sql => 
@"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';
    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'dining_table' AND COLUMN_NAME = 'lock_status') THEN
	    ALTER TABLE `dining_table` ADD  `lock_status` TINYINT NOT NULL DEFAULT '0';
    END IF;
END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
    }
}
