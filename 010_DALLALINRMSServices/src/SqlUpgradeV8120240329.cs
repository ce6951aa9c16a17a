/*
 * Adds a dish_box_price column to the dish table through a temporary stored procedure that is
 * created, called once and dropped.
 */
using System;

namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV8120240329 : DALLALIN.RMS.Services.ISqlUpgrade
    {
        public string Version
        {
            get
            {
                return "V8120240329";
            }
        }

        public string Sql
        {
            get
            {
                // The INFORMATION_SCHEMA check against rmsdb makes reruns skip the ALTER. Existing
                // dishes get 0.00, and the ALTER needs is_allow_reduction_amount to exist already,
                // since the new column is placed after it.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'dish' AND COLUMN_NAME = 'dish_box_price') THEN
      ALTER TABLE `dish` ADD COLUMN `dish_box_price` decimal(11,2) NOT NULL DEFAULT '0.00' COMMENT '餐盒费' AFTER `is_allow_reduction_amount`;
    END IF;

END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
            }
        }
    }
    
}
