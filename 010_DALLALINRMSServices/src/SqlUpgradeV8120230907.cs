/*
 * Creates two tables and registers one of them in sync_config_table, all inside a stored procedure
 * that is created, called once and dropped. Each step is written to be skipped on a rerun: the
 * tables use CREATE TABLE IF NOT EXISTS, and the sync registration is guarded by NOT EXISTS.
 */
using System;

namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV8120230907 : DALLALIN.RMS.Services.ISqlUpgrade
    {
        public string Version
        {
            get
            {
                return "V8120230907";
            }
        }

        public string Sql
        {
            get
            {
                // INSERT ... SELECT FROM DUAL WHERE NOT EXISTS adds the mem_strategy_day row only
                // when no row with that name exists, so a second run inserts nothing. It needs
                // sync_config_table to exist already. consumption_pickup_remind_log gets no such
                // row. MySQL sets mem_strategy_day.time_stamp on insert and refreshes it on every
                // update.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

CREATE TABLE IF NOT EXISTS `mem_strategy_day` (
  `strategy_day_id` MEDIUMINT(8) UNSIGNED NOT NULL AUTO_INCREMENT COMMENT '方案周id',
  `strategy_id` MEDIUMINT(8) UNSIGNED NOT NULL COMMENT '方案id',
  `strategy_type` MEDIUMINT(8) UNSIGNED NOT NULL DEFAULT '0' COMMENT '类型',
  `month_day` TINYint(4) NOT NULL COMMENT '月,1,2,3,4,5,6...',
  `created_org` MEDIUMINT(8) UNSIGNED NOT NULL COMMENT '机构id',
  `created_by` MEDIUMINT(8) UNSIGNED NOT NULL COMMENT '创建人',
  `created_on` DATETIME NOT NULL COMMENT '创建时间',
  `modified_by` MEDIUMINT(8) UNSIGNED NOT NULL COMMENT '修改人',
  `modified_on` DATETIME NOT NULL COMMENT '修改时间',
  `status_code` TINYint(4) NOT NULL DEFAULT '1' COMMENT '状态（0：删除，1：有效，2：回收站）',
  `sync_status` TINYint(4) NOT NULL DEFAULT '0' COMMENT '同步状态',
  `time_stamp` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (`strategy_day_id`),
  KEY `strategy_id` (`strategy_id`)
) ENGINE=INNODB DEFAULT CHARSET=utf8 COMMENT='方案每月某天';


INSERT INTO `sync_config_table` (`name`, `version`, `select_sql`, `update_sql`, `database_code`, `target_table_name`, `primary_key`, `target_primary_key`) 
SELECT 'mem_strategy_day','1','','','',NULL,'strategy_day_id','' 
FROM DUAL WHERE NOT EXISTS (SELECT `id` FROM `sync_config_table` WHERE `name`='mem_strategy_day');
    
CREATE TABLE IF NOT EXISTS `consumption_pickup_remind_log` (
  `id` INT(10) UNSIGNED NOT NULL AUTO_INCREMENT COMMENT '主键id',
  `consumption_id` INT(10) UNSIGNED NOT NULL DEFAULT '0' COMMENT '消费单id',
  `business_date` DATE DEFAULT NULL COMMENT '营业日期',
  `is_reminded` TINYint(4) NOT NULL DEFAULT '0' COMMENT '是否已经提醒',
  `created_on` DATETIME DEFAULT NULL COMMENT '创建时间',
  PRIMARY KEY (`id`),
  KEY `idx_consumption_id` (`consumption_id`)
) ENGINE=INNODB DEFAULT CHARSET=utf8 COMMENT='快餐订单取餐提醒';

END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
            }
        }
    }
    
}
