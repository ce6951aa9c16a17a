/*
 * Returns a MySQL upgrade script, tagged with a fixed version string. It adds a returned-dish link
 * column and an added-dish flag to kds_cross_order_dish and to its history table, and it creates a
 * take-meal table. Each column is added only when INFORMATION_SCHEMA shows it is missing from the
 * schema named by dbName, so the script can be run again.
 */
namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 升级脚本 划菜表调整
    /// </summary>
    public class SqlUpgradeV8120240828 : ISqlUpgrade
    {
        /// <summary>
        /// 版本
        /// </summary>
        public string Version
        {
            get { return "V8120240828"; }
        }

        /// <summary>
        /// SQL
        /// </summary>
        public string Sql
        {
            get
            {
                // The IF blocks are only valid inside a stored program, which is why the procedure
                // wrapper is needed. The order of the blocks matters. return_cross_id is placed
                // AFTER is_return_dish, so that column must already exist. is_add_dish is placed
                // AFTER return_cross_id, so it depends on the block before it. Both new columns
                // default to 0, which fills every existing row. kds_cross_takemeal is indexed on
                // created_on.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'kds_cross_order_dish' AND COLUMN_NAME = 'return_cross_id') THEN
    ALTER TABLE `kds_cross_order_dish` ADD COLUMN `return_cross_id` BIGINT (20) UNSIGNED DEFAULT 0 NOT NULL COMMENT '退菜对应的划菜ID，若为空表示非退菜' AFTER `is_return_dish`; 
END IF;

IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'kds_cross_order_dish' AND COLUMN_NAME = 'is_add_dish') THEN
    ALTER TABLE `kds_cross_order_dish` ADD COLUMN `is_add_dish` INT (10) DEFAULT 0 NOT NULL COMMENT '是否加菜(1-是 0-不是)' AFTER `return_cross_id`;
END IF;

IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'kds_cross_order_dish_history' AND COLUMN_NAME = 'return_cross_id') THEN
    ALTER TABLE `kds_cross_order_dish_history` ADD COLUMN `return_cross_id` BIGINT (20) UNSIGNED DEFAULT 0 NOT NULL COMMENT '退菜对应的划菜ID，若为空表示非退菜' AFTER `is_return_dish`; 
END IF;

IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'kds_cross_order_dish_history' AND COLUMN_NAME = 'is_add_dish') THEN
    ALTER TABLE `kds_cross_order_dish_history` ADD COLUMN `is_add_dish` INT (10) DEFAULT 0 NOT NULL COMMENT '是否加菜(1-是 0-不是)' AFTER `return_cross_id`;
END IF;

 CREATE TABLE IF NOT EXISTS `kds_cross_takemeal` (
  `cross_takemeal_id` INT(10) UNSIGNED NOT NULL AUTO_INCREMENT COMMENT '主键',
  `cross_id` bigint(20) UNSIGNED NOT NULL DEFAULT '0' COMMENT '对应的划菜ID',
  `take_serial` VARCHAR(50) NOT NULL DEFAULT '0.0000' COMMENT '划菜数量',
  `created_on` DATETIME DEFAULT NULL COMMENT '创建时间',
  `is_play_voice` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '是否已播报语音',
  `voice_text` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '语音内容',
  PRIMARY KEY (`cross_takemeal_id`),
  KEY `idx_created_on` (`created_on`)
) ENGINE=INNODB DEFAULT CHARSET=utf8 COMMENT='划菜取餐表';

END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
            }
        }
    }
}
