/*
 * Adds scene and completion-time columns to cross_order_dish and its history table, and serial,
 * sort and brand columns to floor_setting, using the same temporary rms_upgrade procedure pattern.
 * Each ADD COLUMN sits behind an INFORMATION_SCHEMA.COLUMNS check, so only missing columns are
 * added and a rerun changes nothing.
 */
using System;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// Stateless: both members return constants.
    /// </summary>
    public class SqlUpgradeV8120230613 : ISqlUpgrade
    {

        /// <summary>
        /// Literal identity of this upgrade, separate from the identities of the upgrades in the
        /// other file.
        /// </summary>
        public string Version
        {
            get { return "V8120230613"; }
        }

        /// <summary>
        /// The checks compare TABLE_SCHEMA with the procedure variable dbName, which is fixed to
        /// rmsdb. They therefore see the columns only when the tables live in a schema of that
        /// name. Otherwise a check never matches, and a rerun would attempt the ADD again and fail
        /// on the duplicate column.
        /// </summary>
        public string Sql
        {
            get
            {
                // Every cross_order_dish column is added AFTER cross_user, so each new column
                // lands directly behind cross_user. On a fresh run the order becomes cross_user,
                // prepare_end_time, maked_end_time, current_scene. In floor_setting,
                // enterprise_brand_id is placed AFTER sort_index, so sort_index must exist by
                // then, which the preceding block ensures.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'cross_order_dish' AND COLUMN_NAME = 'current_scene') THEN
        ALTER TABLE `cross_order_dish` ADD COLUMN `current_scene` TINYint(4) DEFAULT 0  NOT NULL   COMMENT '当前场景  0 -无流程  1 - 配菜  2 - 制作  3 - 传菜' AFTER `cross_user`;
    END IF;	
    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'cross_order_dish_history' AND COLUMN_NAME = 'current_scene') THEN
        ALTER TABLE `cross_order_dish_history` ADD COLUMN `current_scene` TINYint(4) DEFAULT 0  NOT NULL   COMMENT '当前场景  0 -无流程  1 - 配菜  2 - 制作  3 - 传菜' AFTER `cross_user`;
    END IF;	

    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'cross_order_dish' AND COLUMN_NAME = 'maked_end_time') THEN
        ALTER TABLE `cross_order_dish` ADD COLUMN `maked_end_time` DATETIME DEFAULT NULL  COMMENT '制作完成时间' AFTER `cross_user`;
    END IF;	
    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'cross_order_dish_history' AND COLUMN_NAME = 'maked_end_time') THEN
        ALTER TABLE `cross_order_dish_history` ADD COLUMN `maked_end_time` DATETIME DEFAULT NULL  COMMENT '制作完成时间' AFTER `cross_user`;
    END IF;	

    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'cross_order_dish' AND COLUMN_NAME = 'prepare_end_time') THEN
        ALTER TABLE `cross_order_dish` ADD COLUMN `prepare_end_time` DATETIME DEFAULT NULL  COMMENT '配菜完成时间' AFTER `cross_user`;
    END IF;	
    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'cross_order_dish_history' AND COLUMN_NAME = 'prepare_end_time') THEN
        ALTER TABLE `cross_order_dish_history` ADD COLUMN `prepare_end_time` DATETIME DEFAULT NULL  COMMENT '配菜完成时间' AFTER `cross_user`;
    END IF;	

    #消费区域排序
    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'floor_setting' AND COLUMN_NAME = 'serial_number') THEN
        ALTER TABLE `floor_setting`   
          ADD COLUMN `serial_number` VARCHAR(20) DEFAULT ''  NOT NULL   COMMENT '编号' AFTER `floor_setting_id`;
    END IF;	
    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'floor_setting' AND COLUMN_NAME = 'sort_index') THEN
        ALTER TABLE `floor_setting`   
          ADD COLUMN `sort_index` DECIMAL(11,2) DEFAULT 0  NOT NULL   COMMENT '排序' AFTER `floor_people_num`;
    END IF;	
    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'floor_setting' AND COLUMN_NAME = 'enterprise_brand_id') THEN
        ALTER TABLE `floor_setting`   
          ADD COLUMN `enterprise_brand_id` MEDIUMINT(8) UNSIGNED DEFAULT 0  NOT NULL   COMMENT '品牌id' AFTER `sort_index`;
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
