/*
 * Returns a MySQL upgrade script, tagged with a fixed version string, that creates the table
 * listing products for automatic dish crossing and registers it in sync_config_table with id as
 * its primary key. The table is created only if missing, and the sync row is added only when no
 * row with that name exists.
 */
namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 升级脚本 自动划菜商品
    /// </summary>
    public class SqlUpgradeV8120240829 : ISqlUpgrade
    {
        /// <summary>
        /// 版本
        /// </summary>
        public string Version
        {
            get { return "V8120240829"; }
        }

        /// <summary>
        /// SQL
        /// </summary>
        public string Sql
        {
            get
            {
                // id is a BIGINT primary key without auto-increment, so every insert must supply
                // it. data_type selects how data_id is read: 1 means a product subcategory, 2 an
                // excluded product, 3 an included product. cross_stage takes the values 1, 2 or 4.
                // The composite idx_data index covers lookups by data_id, or by data_id together
                // with data_type.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

CREATE TABLE IF NOT EXISTS `kds_auto_cross_dish_map` (
  `id` bigint(20) unsigned NOT NULL COMMENT '主键id',
  `cross_stage` int(10) unsigned NOT NULL DEFAULT '0' COMMENT '自动划菜流程(1-配菜 2-制作 4-传菜)',
  `data_id` int(10) unsigned NOT NULL DEFAULT '0' COMMENT '数据id',
  `data_type` int(10) unsigned NOT NULL DEFAULT '0' COMMENT '数据类型(1-商品小类 2-排除商品 3-包含商品)',
  `created_org` int(8) unsigned NOT NULL COMMENT '创建机构ID',
  `created_by` int(8) unsigned NOT NULL COMMENT '创建人ID',
  `created_on` datetime NOT NULL COMMENT '创建时间',
  `modified_by` int(8) unsigned NOT NULL COMMENT '修改人ID',
  `modified_on` datetime NOT NULL COMMENT '修改时间',
  `status_code` int(4) NOT NULL DEFAULT '1' COMMENT '状态（0：删除，1：有效，2：回收站）',
  `sync_status` int(4) NOT NULL DEFAULT '0' COMMENT '同步状态',
  `time_stamp` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (`id`),
  KEY `idx_data` (`data_id`,`data_type`),
  KEY `idx_timestamp` (`time_stamp`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8 COMMENT='kds自动划菜商品列表';

INSERT INTO `sync_config_table` (`name`, `version`, `select_sql`, `update_sql`, `database_code`, `target_table_name`, `primary_key`, `target_primary_key`) 
SELECT 'kds_auto_cross_dish_map','1','','','',NULL,'id','' 
FROM DUAL WHERE NOT EXISTS (SELECT `id` FROM `sync_config_table` WHERE `name`='kds_auto_cross_dish_map');

END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
            }
        }
    }
}
