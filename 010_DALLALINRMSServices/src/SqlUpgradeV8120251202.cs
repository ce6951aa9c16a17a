/*
 * Supplies a MySQL upgrade script through the ISqlUpgrade members Version and Sql. The script puts
 * its steps in a temporary stored procedure, calls it once and then drops it, because MySQL allows
 * IF blocks only inside stored programs. Each step first checks whether its column, table or
 * config row already exists, so running the script a second time leaves the schema as it was.
 */
namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV8120251202: ISqlUpgrade
    {
        /// <summary>
        /// Fixed identifier returned next to Sql, written in the same eight-digit form as the other
        /// upgrade class.
        /// </summary>
        public string Version => "20251202";
        /// <summary>
        /// DELIMITER $ is a client-side directive that lets the procedure body keep its own
        /// semicolons, so whatever runs this text must understand it. The column checks look only
        /// in the schema named rmsdb. For consumption_online_pay_refund, all three columns are
        /// added in one ALTER, and that ALTER runs only when main_table_id is absent. The
        /// sync_config_table row is inserted only when no row named bi_payment_account_table_map
        /// exists yet.
        /// </summary>
        public string Sql => $@"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN

    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

  IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'pos_kitchen_offer' AND COLUMN_NAME = 'print_num') THEN
        ALTER TABLE `pos_kitchen_offer` ADD COLUMN `print_num` INT (10) DEFAULT 1 NOT NULL COMMENT '打印数量' AFTER `print_format_id`;
    END IF;

  CREATE TABLE IF NOT EXISTS `bi_payment_account_table_map` (
  `id` bigint(20) NOT NULL AUTO_INCREMENT COMMENT '主键id',
  `payment_pattern_id` int(8) NOT NULL DEFAULT '0' COMMENT '支付方式ID',
  `belonged_org` int(8) NOT NULL DEFAULT '0' COMMENT '所属机构ID',
  `payment_account_id` bigint(20) NOT NULL DEFAULT '0' COMMENT '支付账号ID',
  `floor_setting_id` int(8) NOT NULL DEFAULT '0' COMMENT '消费区域ID',
  `dining_table_id` int(8) NOT NULL DEFAULT '0' COMMENT '桌台ID',
  `use_type` int(4) NOT NULL DEFAULT '0' COMMENT '适用类型(0-桌台(默认) 1-区域)',
  `applicable_scene` int(8) NOT NULL DEFAULT '0' COMMENT '适用场景(1-线上扫码点餐 2-线下营业收款)',
  `jhf_merchant_code` varchar(20) NOT NULL DEFAULT '' COMMENT '聚好付商编',
  `jhf_aes_key` varchar(4000) NOT NULL DEFAULT '' COMMENT '聚好付Aes密钥',
  `jhf_private_key` varchar(4000) NOT NULL DEFAULT '' COMMENT '聚好付Rsa私钥',
  `created_org` int(8) NOT NULL COMMENT '机构ID',
  `created_by` int(8) NOT NULL COMMENT '创建人',
  `created_on` datetime NOT NULL COMMENT '创建时间',
  `modified_by` int(8) NOT NULL COMMENT '修改人',
  `modified_on` datetime NOT NULL COMMENT '修改时间',
  `status_code` int(4) NOT NULL COMMENT '状态（0：删除，1：有效，2：回收站）',
  `sync_status` int(4) NOT NULL COMMENT '同步标记：0需要同步 127不需要同步',
  `time_stamp` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (`id`),
  KEY `idx_dining_table_id` (`dining_table_id`),
  KEY `idx_pattern_org` (`payment_pattern_id`,`belonged_org`)
) ENGINE=InnoDB AUTO_INCREMENT=4 DEFAULT CHARSET=utf8 COMMENT='桌台支付配置';

INSERT INTO `sync_config_table` (`name`, `version`, `select_sql`, `update_sql`, `database_code`, `target_table_name`, `primary_key`, `target_primary_key`) 
SELECT 'bi_payment_account_table_map','1','','','',NULL,'id','' FROM DUAL WHERE NOT EXISTS (SELECT `id` FROM `sync_config_table` WHERE `name`='bi_payment_account_table_map');

IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'consumption_online_pay' AND COLUMN_NAME = 'main_table_id') THEN
   ALTER TABLE `consumption_online_pay` ADD COLUMN `main_table_id` INT (11) DEFAULT 0 NOT NULL COMMENT '主单桌台id' AFTER `payment_id`;
END IF;

IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'consumption_online_pay_refund' AND COLUMN_NAME = 'main_table_id') THEN
  ALTER TABLE `consumption_online_pay_refund`
  ADD COLUMN `consumption_id` BIGINT (20) DEFAULT 0 NOT NULL COMMENT '消费单id' AFTER `consumption_online_pay_id`,
  ADD COLUMN `payment_id` BIGINT (20) DEFAULT 0 NOT NULL COMMENT '支付id' AFTER `consumption_id`,
  ADD COLUMN `main_table_id` INT (11) DEFAULT 0 NOT NULL COMMENT '主单桌台id' AFTER `payment_id`;
END IF;

END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
    }
}
