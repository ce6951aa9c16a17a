/*
 * Adds two columns to the sale-out tables using a MySQL stored procedure that exists only while
 * the script runs. The script drops any leftover procedure of that name, recreates it, calls it
 * once and drops it again. DELIMITER $ lets the semicolons inside the body stay part of CREATE
 * PROCEDURE.
 */
using System;

namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV8120230811 : DALLALIN.RMS.Services.ISqlUpgrade
    {
        public string Version
        {
            get
            {
                return "V8120230811";
            }
        }

        public string Sql
        {
            get
            {
                // Each ADD COLUMN is guarded by an INFORMATION_SCHEMA lookup in schema rmsdb, so a
                // rerun skips columns already present. The NOT NULL defaults fill existing rows,
                // so every existing dish_sale_out row gets portions_mode 1.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade_v810002$
CREATE PROCEDURE rms_upgrade_v810002()
BEGIN

    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'dish_sale_out_portions' AND COLUMN_NAME = 'available_num') THEN
    ALTER TABLE `dish_sale_out_portions`   
  ADD COLUMN `available_num` DECIMAL(11,2) DEFAULT 0  NOT NULL   COMMENT '实际可用数量' AFTER `num`;
END IF;	    

IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'dish_sale_out' AND COLUMN_NAME = 'portions_mode') THEN
ALTER TABLE `dish_sale_out`   
  ADD COLUMN `portions_mode` TINYint(4) DEFAULT 1  NOT NULL   COMMENT '单位沽清模式(1-单位沽清比 2-单位数量沽清)' AFTER `is_portions`;
END IF;	    
 
END$
DELIMITER ;

CALL rms_upgrade_v810002();
DROP PROCEDURE rms_upgrade_v810002;
";
            }
        }
    }
}
