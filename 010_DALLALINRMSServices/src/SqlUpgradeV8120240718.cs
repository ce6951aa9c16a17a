/*
 * Returns a MySQL upgrade script, tagged with a fixed version string, that creates four tables for
 * fixed-price commission strategies and registers each of them in sync_config_table. The main
 * table holds one row per strategy. The other three hold product rows, shop rows and time-of-day
 * rows, all keyed by fixed_price_strategy_id. The script first creates any missing tables, then
 * inserts only the sync_config_table rows whose name is not present yet, so running it again adds
 * nothing twice.
 */
namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 升级脚本 创建定价提成方案
    /// </summary>
    public class SqlUpgradeV8120240718 : ISqlUpgrade
    {
        /// <summary>
        /// 版本
        /// </summary>
        public string Version
        {
            // The version string is a constant literal, so this class always reports the same
            // identifier for the same script.
            get { return "V8120240718"; }
        }

        /// <summary>
        /// SQL
        /// </summary>
        public string Sql
        {
            // The getter takes no input and returns the same literal on every call. The schema
            // name the script uses, rmsdb, is written into the SQL itself.
            get
            {
                // The DELIMITER $ line makes the procedure body, which contains semicolons, go
                // through as one statement, so whatever runs the script must understand DELIMITER.
                // The child tables reference the strategy only through an indexed column and have
                // no foreign key, so deleting a strategy leaves its rows in place. status_code
                // marks rows as deleted or recycled instead of removing them. time_stamp refreshes
                // on every update. Each INSERT ... SELECT FROM DUAL WHERE NOT EXISTS adds its row
                // only when no row with that name exists. The primary_key value is
                // fixed_price_strategy_id for the main table and id for the other three.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

CREATE TABLE IF NOT EXISTS `bi_fixed_price_strategy` (
  `fixed_price_strategy_id` int(10) unsigned NOT NULL AUTO_INCREMENT COMMENT '定价提成方案ID',
  `strategy_serial` varchar(30) NOT NULL COMMENT '方案编号',
  `strategy_name` varchar(50) NOT NULL COMMENT '方案名称',
  `enterprise_brand_id` int(10) unsigned NOT NULL COMMENT '企业品牌',
  `is_enable` int(4) NOT NULL COMMENT '是否启用(0：否，1：是)',
  `valid_begin_date` datetime NOT NULL COMMENT '开始日期',
  `valid_end_date` datetime NOT NULL COMMENT '结束日期',
  `use_period` int(4) NOT NULL DEFAULT '0' COMMENT '生效范围(1-每日 2-每周 3-每月)',
  `period_filter` varchar(100) NOT NULL DEFAULT '' COMMENT '生效范围过滤',
  `is_all_shop` int(4) NOT NULL COMMENT '是否应用所有店铺：0 不是 1 是',
  `description` varchar(250) NOT NULL DEFAULT '' COMMENT '描述',
  `created_org` int(10) unsigned NOT NULL COMMENT '店铺id',
  `status_code` tinyint(4) NOT NULL DEFAULT '1' COMMENT '状态 0：删除，1：启用，2：回收站',
  `created_by` int(10) unsigned NOT NULL COMMENT '创建人',
  `created_on` datetime NOT NULL COMMENT '创建时间',
  `modified_by` int(10) unsigned DEFAULT NULL COMMENT '修改人',
  `modified_on` datetime DEFAULT NULL COMMENT '修改时间',
  `auditor_id` int(10) unsigned DEFAULT NULL COMMENT '审核人ID',
  `audit_status` int(4) DEFAULT '1' COMMENT '审核状态： 1未审核，2审核',
  `audit_time` datetime DEFAULT NULL COMMENT '审核时间',
  `sync_status` int(4) DEFAULT '0' COMMENT '同步标记：0需要同步 127不需要同步',
  `time_stamp` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (`fixed_price_strategy_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8 COMMENT='定价方案';

CREATE TABLE IF NOT EXISTS `bi_fixed_price_strategy_detail` (
  `id` int(10) unsigned NOT NULL AUTO_INCREMENT COMMENT 'id',
  `fixed_price_strategy_id` int(10) unsigned NOT NULL COMMENT '定价方案id',
  `data_type` int(4) NOT NULL DEFAULT '0' COMMENT '数据类型(1-商品小类 2-排除的商品 3-包含的商品)',
  `dish_id` int(10) unsigned NOT NULL COMMENT '菜品ID',
  `unit_id` int(10) unsigned NOT NULL COMMENT '单位ID',
  `created_org` int(10) unsigned NOT NULL COMMENT '店铺ID',
  `status_code` int(4) NOT NULL DEFAULT '1' COMMENT '状态 0：删除，1：启用，2：回收站',
  `created_by` int(10) unsigned NOT NULL COMMENT '创建人',
  `created_on` datetime NOT NULL COMMENT '创建时间',
  `modified_by` int(10) unsigned NOT NULL COMMENT '修改人',
  `modified_on` datetime NOT NULL COMMENT '修改时间',
  `sync_status` int(4) NOT NULL DEFAULT '0' COMMENT '同步标记：0需要同步 127不需要同步',
  `time_stamp` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (`id`),
  KEY `index_price_strategy_id` (`fixed_price_strategy_id`),
  KEY `index_dish_unit_id` (`dish_id`,`unit_id`),
  KEY `idx_timestamp` (`time_stamp`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8 COMMENT='定价方案商品明细';

CREATE TABLE IF NOT EXISTS `bi_fixed_price_strategy_organization_map` (
  `id` int(10) unsigned NOT NULL AUTO_INCREMENT COMMENT '主键',
  `fixed_price_strategy_id` int(10) unsigned NOT NULL COMMENT '定价方案ID',
  `organization_id` int(10) unsigned NOT NULL COMMENT '组织机构',
  `created_org` int(10) unsigned NOT NULL COMMENT '店铺ID',
  `status_code` int(4) NOT NULL DEFAULT '1' COMMENT '状态 0：删除，1：启用，2：回收站',
  `created_by` int(10) unsigned NOT NULL COMMENT '创建人',
  `created_on` datetime NOT NULL COMMENT '创建时间',
  `modified_by` int(10) unsigned NOT NULL COMMENT '修改人',
  `modified_on` datetime NOT NULL COMMENT '修改时间',
  `sync_status` int(4) NOT NULL DEFAULT '0' COMMENT '同步标记：0需要同步 127不需要同步',
  `time_stamp` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (`id`),
  KEY `idx_price_strategy_id` (`fixed_price_strategy_id`),
  KEY `idx_timestamp` (`time_stamp`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8 COMMENT='定价方案店铺映射表';

CREATE TABLE IF NOT EXISTS `bi_fixed_price_strategy_timespan_map` (
  `id` int(10) unsigned NOT NULL AUTO_INCREMENT COMMENT '主键',
  `fixed_price_strategy_id` int(10) unsigned NOT NULL COMMENT '定价价格方案ID',
  `begin_time` time NOT NULL COMMENT '有效期开始时间',
  `end_time` time NOT NULL COMMENT '有效期结束时间',
  `created_org` int(10) unsigned NOT NULL COMMENT '店铺ID',
  `status_code` tinyint(4) NOT NULL DEFAULT '1' COMMENT '状态 0：删除，1：启用，2：回收站',
  `created_by` int(10) unsigned NOT NULL COMMENT '创建人',
  `created_on` datetime NOT NULL COMMENT '创建时间',
  `modified_by` int(10) unsigned NOT NULL COMMENT '修改人',
  `modified_on` datetime NOT NULL COMMENT '修改时间',
  `sync_status` int(4) NOT NULL DEFAULT '0' COMMENT '同步标记：0需要同步 127不需要同步',
  `time_stamp` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (`id`),
  KEY `idx_price_strategy_id` (`fixed_price_strategy_id`),
  KEY `idx_timestamp` (`time_stamp`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8 COMMENT='定价方案时段映射表';

INSERT INTO `sync_config_table` (`name`, `version`, `select_sql`, `update_sql`, `database_code`, `target_table_name`, `primary_key`, `target_primary_key`) 
SELECT 'bi_fixed_price_strategy','1','','','',NULL,'fixed_price_strategy_id','' 
FROM DUAL WHERE NOT EXISTS (SELECT `id` FROM `sync_config_table` WHERE `name`='bi_fixed_price_strategy');

INSERT INTO `sync_config_table` (`name`, `version`, `select_sql`, `update_sql`, `database_code`, `target_table_name`, `primary_key`, `target_primary_key`) 
SELECT 'bi_fixed_price_strategy_detail','1','','','',NULL,'id','' 
FROM DUAL WHERE NOT EXISTS (SELECT `id` FROM `sync_config_table` WHERE `name`='bi_fixed_price_strategy_detail');

INSERT INTO `sync_config_table` (`name`, `version`, `select_sql`, `update_sql`, `database_code`, `target_table_name`, `primary_key`, `target_primary_key`) 
SELECT 'bi_fixed_price_strategy_organization_map','1','','','',NULL,'id','' 
FROM DUAL WHERE NOT EXISTS (SELECT `id` FROM `sync_config_table` WHERE `name`='bi_fixed_price_strategy_organization_map');

INSERT INTO `sync_config_table` (`name`, `version`, `select_sql`, `update_sql`, `database_code`, `target_table_name`, `primary_key`, `target_primary_key`) 
SELECT 'bi_fixed_price_strategy_timespan_map','1','','','',NULL,'id','' 
FROM DUAL WHERE NOT EXISTS (SELECT `id` FROM `sync_config_table` WHERE `name`='bi_fixed_price_strategy_timespan_map');

END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
            }
        }
    }
}
