/*
 * Creates dish_weight_unit_mapping, which holds a per-dish pricing unit in grams with dish_id
 * indexed, only if the table does not exist.
 */
using System;

namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV810003 : ISqlUpgrade
    {
        public string Version => "V8120200824";
        /// <summary>
        /// CREATE TABLE IF NOT EXISTS makes a rerun harmless, but an existing table is left as it
        /// is, so column edits here would not reach it.
        /// </summary>
        public string Sql => 
@"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade_v810003$
CREATE PROCEDURE rms_upgrade_v810003()
BEGIN
	CREATE TABLE IF NOT EXISTS `dish_weight_unit_mapping` (
      `mapping_id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT '主键',
      `dish_id` MEDIUMINT(8) UNSIGNED NOT NULL DEFAULT '0' COMMENT '菜品ID',
      `unit_weight` MEDIUMINT(8) UNSIGNED NOT NULL DEFAULT '0' COMMENT '计价单位（克，不能大于100）',
      `created_on` DATETIME DEFAULT NULL COMMENT '创建时间',
      `modified_on` DATETIME DEFAULT NULL COMMENT '修改时间',
      `status_code` TINYint(4) NOT NULL DEFAULT '1' COMMENT '是否有效',
      PRIMARY KEY (`mapping_id`),
      KEY `idx_dish_id` (`dish_id`)
    ) ENGINE=INNODB DEFAULT CHARSET=utf8 COMMENT='称重菜计价单位';

END$
DELIMITER ;

CALL rms_upgrade_v810003();
DROP PROCEDURE rms_upgrade_v810003;
";
    }
}
