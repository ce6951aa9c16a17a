/*
 * Creates three tables if they are missing (em_project and the two dish strategy tables) and
 * registers each one in sync_config_table, all from one MySQL script returned as a string. The
 * class hands that script and its label out through the two ISqlUpgrade properties and runs
 * nothing itself. The script defines a temporary stored procedure, calls it once and then drops
 * it. Every table creation inside is guarded by IF NOT EXISTS and every insert by WHERE NOT
 * EXISTS, so running the script a second time leaves the schema and the registration rows as they
 * were.
 */
using System;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// Stateless: both properties return constants, so every instance yields the same label and
    /// script.
    /// </summary>
    public class SqlUpgradeV8120241207 : ISqlUpgrade
    {
        /// <summary>
        /// Label that identifies this step; it is a fixed literal and is never computed from the
        /// script.
        /// </summary>
        public string Version
        {
            get { return "V8120241207"; }
        }

        /// <summary>
        /// Returns the whole upgrade as one verbatim string; the SQL uses only single quotes and
        /// backticks, so nothing inside needs escaping.
        /// </summary>
        public string Sql
        {
            get
            {
                // DELIMITER $ keeps the semicolons inside the procedure body part of CREATE
                // PROCEDURE, and DELIMITER ; restores the default before CALL. DROP PROCEDURE IF
                // EXISTS clears a procedure left behind by an interrupted run. The conditional
                // inserts use SELECT ... FROM DUAL WHERE NOT EXISTS because INSERT ... VALUES
                // takes no WHERE clause. For example, a second run finds the em_project row and
                // inserts nothing. Each registration stores the table's key column, id or
                // strategy_id, in primary_key.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

    CREATE TABLE IF NOT EXISTS `em_project` (
      `id` BIGINT(20) UNSIGNED NOT NULL COMMENT '项目ID',
      `name` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '项目名称',
      `description` VARCHAR(250) NOT NULL DEFAULT '' COMMENT '项目描述',
      `snapshot` MEDIUMTEXT COMMENT '项目快照',
      `size` VARCHAR(50) COMMENT '设备尺寸',
      `direction` VARCHAR(50) COMMENT '设备方向',
      `width` INT NOT NULL DEFAULT 0 COMMENT '宽',
      `height` INT NOT NULL DEFAULT 0 COMMENT '高',
      `content` MEDIUMTEXT NOT NULL COMMENT '项目内容',
      `org_id` INT(10) UNSIGNED NOT NULL DEFAULT '0' COMMENT '所属机构',
      `created_org` INT(10) UNSIGNED NOT NULL DEFAULT '0' COMMENT '创建机构id',
      `created_by` INT(10) UNSIGNED NOT NULL DEFAULT '0' COMMENT '创建人id',
      `created_on` DATETIME NOT NULL COMMENT '创建时间',
      `modified_by` INT(10) UNSIGNED NOT NULL DEFAULT '0' COMMENT '修改人id',
      `is_stop` INT NOT NULL DEFAULT 0 COMMENT '是否停用', 
      `modified_on` DATETIME NOT NULL COMMENT '修改时间',
      `is_system` INT NOT NULL DEFAULT 0 COMMENT '是否为系统内置模板',
      `status_code` INT(11) NOT NULL DEFAULT '1' COMMENT '状态（0：删除，1：有效，2：回收站）',
      `sync_status` INT(11) NOT NULL DEFAULT '0' COMMENT '同步状态',
      `time_stamp` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
      PRIMARY KEY (`id`)
    ) ENGINE=INNODB DEFAULT CHARSET=utf8 COMMENT='项目';

    CREATE TABLE IF NOT EXISTS `em_dish_strategy` (
      `strategy_id` bigint(20) unsigned NOT NULL COMMENT '商品方案id',
      `strategy_name` varchar(50) NOT NULL DEFAULT '' COMMENT '商品方案名称',
      `is_enable` int(4) NOT NULL DEFAULT '0' COMMENT '是否启用(1-启用 0-不启用)',
      `created_org` int(8) unsigned NOT NULL COMMENT '创建机构ID',
      `created_by` int(8) unsigned NOT NULL COMMENT '创建人ID',
      `created_on` datetime NOT NULL COMMENT '创建时间',
      `modified_by` int(8) unsigned NOT NULL COMMENT '修改人ID',
      `modified_on` datetime NOT NULL COMMENT '修改时间',
      `status_code` int(4) NOT NULL DEFAULT '1' COMMENT '状态（0：删除，1：有效，2：回收站）',
      `sync_status` int(4) NOT NULL DEFAULT '0' COMMENT '同步状态',
      `time_stamp` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
      PRIMARY KEY (`strategy_id`),
      KEY `idx_timestamp` (`time_stamp`)
    ) ENGINE=InnoDB DEFAULT CHARSET=utf8 COMMENT='商品方案';

    CREATE TABLE IF NOT EXISTS `em_dish_strategy_dtl` (
      `id` bigint(20) unsigned NOT NULL COMMENT 'id',
      `strategy_id` bigint(20) unsigned NOT NULL DEFAULT '0' COMMENT '商品方案id',
      `data_id` int(10) unsigned NOT NULL DEFAULT '0' COMMENT '数据id',
      `data_type` int(4) NOT NULL DEFAULT '0' COMMENT '数据类型(1-适用商品小类 2-排除商品 3-包含商品 4-不打印的商品小类 5-排除不打印的商品 6-包含不打印的商品)',
      `created_org` int(8) unsigned NOT NULL COMMENT '创建机构ID',
      `created_by` int(8) unsigned NOT NULL COMMENT '创建人ID',
      `created_on` datetime NOT NULL COMMENT '创建时间',
      `modified_by` int(8) unsigned NOT NULL COMMENT '修改人ID',
      `modified_on` datetime NOT NULL COMMENT '修改时间',
      `status_code` int(4) NOT NULL DEFAULT '1' COMMENT '状态（0：删除，1：有效，2：回收站）',
      `sync_status` int(4) NOT NULL DEFAULT '0' COMMENT '同步状态',
      `time_stamp` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
      PRIMARY KEY (`id`),
      KEY `idx_strategy_id` (`strategy_id`),
      KEY `idx_timestamp` (`time_stamp`)
    ) ENGINE=InnoDB DEFAULT CHARSET=utf8 COMMENT='商品方案明细';

    INSERT INTO `sync_config_table` (`name`, `version`, `select_sql`, `update_sql`, `database_code`, `target_table_name`, `primary_key`, `target_primary_key`) 
    SELECT 'em_project','1','','','',NULL,'id','' 
    FROM DUAL WHERE NOT EXISTS (SELECT `id` FROM `sync_config_table` WHERE `name`='em_project');

    INSERT INTO `sync_config_table` (`name`, `version`, `select_sql`, `update_sql`, `database_code`, `target_table_name`, `primary_key`, `target_primary_key`) 
    SELECT 'em_dish_strategy','1','','','',NULL,'strategy_id','' 
    FROM DUAL WHERE NOT EXISTS (SELECT `id` FROM `sync_config_table` WHERE `name`='em_dish_strategy');

    INSERT INTO `sync_config_table` (`name`, `version`, `select_sql`, `update_sql`, `database_code`, `target_table_name`, `primary_key`, `target_primary_key`) 
    SELECT 'em_dish_strategy_dtl','1','','','',NULL,'id','' 
    FROM DUAL WHERE NOT EXISTS (SELECT `id` FROM `sync_config_table` WHERE `name`='em_dish_strategy_dtl');
END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
            }
        }
    }
}
