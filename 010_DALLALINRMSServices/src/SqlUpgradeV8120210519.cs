/*
 * Creates the pre_consumption, pre_consumption_pay_mapping and pre_consumption_dish_mapping tables
 * for pre-settlement records if absent. It also inserts translock row 6 when that id is missing.
 */
using System;

namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV8120210519 : ISqlUpgrade
    {
        public string Version => "V8120210519";
        /// <summary>
        /// In pre_consumption, import_time, print_count, consumption_id and created_on have no
        /// default, so every insert must supply them. pre_status starts at 1. The mapping tables
        /// index pre_consumption_id and payment_id or order_dish_id without uniqueness, so one
        /// pre-settlement can map to many payments and dishes. The translock insert uses WHERE NOT
        /// EXISTS on id 6, so a rerun leaves an existing row 6, including its status and desc,
        /// untouched.
        /// </summary>
        public string Sql => 
@"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';
   CREATE TABLE IF NOT EXISTS pre_consumption(
		`pre_consumption_id` INT(10) UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'id',
		`serial_number`  VARCHAR(20) NOT NULL DEFAULT '' COMMENT '流水号',
		`dish_data` TEXT NOT NULL COMMENT '菜品数据',
		`dish_amount` DECIMAL(11,2) NOT NULL DEFAULT '0.00' COMMENT '菜品金额',
		`pre_status`  TINYint(4) NOT NULL DEFAULT '1' COMMENT '状态，1-等审核 ，2-已拒绝，3-已审核 ',
		`import_staff_id` MEDIUMINT(8) UNSIGNED NOT NULL DEFAULT '0' COMMENT '导入人ID',
		`import_time`  DATETIME NOT NULL COMMENT '导入时间',
		`print_count` INT(10) UNSIGNED NOT NULL COMMENT '打印次数',
		`consumption_id` INT(10) UNSIGNED NOT NULL COMMENT 'id',
		`created_by` MEDIUMINT(8) UNSIGNED NOT NULL DEFAULT '0' COMMENT '创建人',
		`created_on` DATETIME NOT NULL COMMENT '创建时间',
		`status_code` TINYint(4) NOT NULL DEFAULT '1' COMMENT '记录状态：0-无效，1-有效',
	  PRIMARY KEY (pre_consumption_id),
	  KEY `idx_consumption_id`(`consumption_id`)
	)ENGINE=INNODB DEFAULT CHARSET=utf8 COMMENT='预结账';

	CREATE TABLE IF NOT EXISTS pre_consumption_pay_mapping(
		`mapping_id` INT(10) UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'id',
		`pre_consumption_id` INT(10) UNSIGNED NOT NULL COMMENT 'pre_consumption_id',
		`payment_id` INT(10) UNSIGNED NOT NULL COMMENT 'payment_id',
		`created_by` MEDIUMINT(8) UNSIGNED NOT NULL DEFAULT '0' COMMENT '创建人',
		`created_on` DATETIME NOT NULL COMMENT '创建时间',
		`status_code` TINYint(4) NOT NULL DEFAULT '1' COMMENT '记录状态：0-无效，1-有效',
		PRIMARY KEY (mapping_id),
		KEY `idx_pre_consumption_id`(`pre_consumption_id`),
		KEY `idx_payment_id`(`payment_id`)
	)ENGINE=INNODB DEFAULT CHARSET=utf8 COMMENT='预结账支付';


	CREATE TABLE IF NOT EXISTS pre_consumption_dish_mapping(
		`mapping_id` INT(10) UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'id',
		`pre_consumption_id` INT(10) UNSIGNED NOT NULL COMMENT 'pre_consumption_id',
		`order_dish_id` INT(10) UNSIGNED NOT NULL COMMENT 'order_dish_id',
		`created_by` MEDIUMINT(8) UNSIGNED NOT NULL DEFAULT '0' COMMENT '创建人',
		`created_on` DATETIME NOT NULL COMMENT '创建时间',
		`status_code` TINYint(4) NOT NULL DEFAULT '1' COMMENT '记录状态：0-无效，1-有效',
		PRIMARY KEY (mapping_id),
		KEY `idx_pre_consumption_id`(`pre_consumption_id`),
		KEY `idx_order_dish_id`(`order_dish_id`)
	)ENGINE=INNODB DEFAULT CHARSET=utf8 COMMENT='预结账支付';

	INSERT INTO `translock`(`id`,`status`,`desc`) SELECT 6,0,'下单支付' FROM DUAL WHERE NOT EXISTS(SELECT 1 FROM translock WHERE id=6);
END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
    }
}
