/*
 * Adds the em_common_config table, keyed by id and indexed on time_stamp, and registers it in
 * sync_config_table with primary_key 'id'. The work runs inside a temporary procedure that is
 * created, called and dropped. Both steps are guarded, so a repeated run creates nothing and
 * inserts no second row.
 */
using System;

namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV8120241218 : ISqlUpgrade
    {
        public string Version
        {
            get { return "V8120241218"; }
        }

        public string Sql
        {
            get
            {
                // The registration insert selects from DUAL under NOT EXISTS, so it adds a row
                // only when no sync_config_table entry is named em_common_config. config_json is
                // NOT NULL with no default, so inserts into the new table have to supply it.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

   CREATE TABLE  IF NOT EXISTS `em_common_config` (
      `id` BIGINT(20) UNSIGNED NOT NULL COMMENT '主键id',
      `config_json` MEDIUMTEXT NOT NULL COMMENT '配置json',
      `org_id` INT(10) UNSIGNED NOT NULL DEFAULT '0' COMMENT '所属机构',
      `created_org` INT(8) UNSIGNED NOT NULL COMMENT '创建机构ID',
      `created_by` INT(8) UNSIGNED NOT NULL COMMENT '创建人ID',
      `created_on` DATETIME NOT NULL COMMENT '创建时间',
      `modified_by` INT(8) UNSIGNED NOT NULL COMMENT '修改人ID',
      `modified_on` DATETIME NOT NULL COMMENT '修改时间',
      `status_code` INT(4) NOT NULL DEFAULT '1' COMMENT '状态（0：删除，1：有效，2：回收站）',
      `sync_status` INT(4) NOT NULL DEFAULT '0' COMMENT '同步状态',
      `time_stamp` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
      PRIMARY KEY (`id`),
      KEY `idx_timestamp` (`time_stamp`)
    ) ENGINE=INNODB DEFAULT CHARSET=utf8 COMMENT='电子菜谱通用配置表';

    INSERT INTO `sync_config_table` (`name`, `version`, `select_sql`, `update_sql`, `database_code`, `target_table_name`, `primary_key`, `target_primary_key`) 
    SELECT 'em_common_config','1','','','',NULL,'id','' 
    FROM DUAL WHERE NOT EXISTS (SELECT `id` FROM `sync_config_table` WHERE `name`='em_common_config');
END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
            }
        }
    }
}
