/*
 * Returns a MySQL upgrade script, tagged with a fixed version string, that adds an order extension
 * table and a history table with the same columns. Each table is created only when it is missing,
 * so a repeat run leaves existing tables and their rows untouched.
 */
namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 升级脚本 添加订单扩展表
    /// </summary>
    public class SqlUpgradeV8120240408 : ISqlUpgrade
    {
        /// <summary>
        /// 版本
        /// </summary>
        public string Version
        {
            // The version is a constant literal and is the only thing that tells this script apart
            // from the other upgrade classes.
            get { return "V8120240408"; }
        }

        /// <summary>
        /// SQL
        /// </summary>
        public string Sql
        {
            get
            {
                // The statements run inside a temporary procedure that is dropped first if left
                // over, then called once and dropped. order_id is the primary key and is not
                // auto-increment, so callers must supply it and each order can have at most one
                // row. created_on has no default value, so inserts should set it.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

CREATE TABLE IF NOT EXISTS `dining_order_extend` (  
  `order_id` INT(10) UNSIGNED NOT NULL COMMENT '订单ID',
  `consumption_id` INT(10) UNSIGNED NOT NULL DEFAULT '0' COMMENT '交易ID，非正常埋单为空',
  `is_takeup_dish` int(10) NOT NULL DEFAULT 0 COMMENT '是否桌台起菜(0-未起菜 1-起菜)',
  `takeup_banquet_num` INT(10) NOT NULL DEFAULT 0 COMMENT '桌台起菜席数',
  `takeup_time` datetime DEFAULT NULL COMMENT '桌台起菜时间',
  `created_by` INT(8) NOT NULL DEFAULT 0 COMMENT '创建人',
  `created_on` DATETIME NOT NULL COMMENT '创建时间',
  PRIMARY KEY (`order_id`) 
) ENGINE=INNODB CHARSET=utf8 COLLATE=utf8_general_ci;

CREATE TABLE IF NOT EXISTS `dining_order_extend_history` (  
  `order_id` INT(10) UNSIGNED NOT NULL COMMENT '订单ID',
  `consumption_id` INT(10) UNSIGNED NOT NULL DEFAULT '0' COMMENT '交易ID，非正常埋单为空',
  `is_takeup_dish` int(10) NOT NULL DEFAULT 0 COMMENT '是否桌台起菜(0-未起菜 1-起菜)',
  `takeup_banquet_num` INT(10) NOT NULL DEFAULT 0 COMMENT '桌台起菜席数',
  `takeup_time` datetime DEFAULT NULL COMMENT '桌台起菜时间',
  `created_by` INT(8) NOT NULL DEFAULT 0 COMMENT '创建人',
  `created_on` DATETIME NOT NULL COMMENT '创建时间',
  PRIMARY KEY (`order_id`) 
) ENGINE=INNODB CHARSET=utf8 COLLATE=utf8_general_ci;

END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
            }
        }
    }
}
