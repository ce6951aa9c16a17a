/*
 * Extends dish_package and dish with new columns through a MySQL script. The IF blocks are allowed
 * only inside a stored program, which is why a procedure is created, called and dropped.
 */
using System;

namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV8120250108 : ISqlUpgrade
    {
        public string Version
        {
            get { return "V8120250108"; }
        }

        public string Sql
        {
            get
            {
                // Each table is guarded by a single column name, dish_alias or
                // package_amount_apportionment_type, so each ALTER runs in full or not at all.
                // Clauses inside one ALTER apply in order, which lets the apportionment rate
                // column go AFTER cooking_ids, added just before it. CHANGE keeps the name
                // package_category and only redefines it as TINYINT(4) NOT NULL DEFAULT 0.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';


IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'dish_package' AND COLUMN_NAME = 'dish_alias') THEN
    ALTER TABLE `dish_package`
      ADD COLUMN `dish_alias` VARCHAR (50) DEFAULT '' NOT NULL COMMENT '菜品别名' AFTER `dish_id`,
      ADD COLUMN `cooking_ids` VARCHAR (500) DEFAULT '' NOT NULL COMMENT '做法id列表' AFTER `dish_package_group_id`,
      ADD COLUMN `dish_amount_apportionment_rate` DECIMAL (11, 2) DEFAULT 0 NOT NULL COMMENT '套餐子菜金额分摊比例' AFTER `cooking_ids`;    
END IF;

IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'dish' AND COLUMN_NAME = 'package_amount_apportionment_type') THEN
    ALTER TABLE `dish`
      CHANGE `package_category` `package_category` TINYINT (4) DEFAULT 0 NOT NULL COMMENT '套餐类别，0-非套餐 1-普通套餐 2-分组套餐 3-临时套餐 4-宴席套餐',
      ADD COLUMN `package_amount_apportionment_type` INT (4) DEFAULT 0 NOT NULL COMMENT '套餐金额分摊方式(0-非套餐 1-自动按照商品参考价占比均摊 2-手动比例分摊)' AFTER `package_category`;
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
