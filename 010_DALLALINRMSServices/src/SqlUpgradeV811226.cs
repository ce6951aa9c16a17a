/*
 * Adds an is_download_pay_data flag with its own index to online_payment_mapping. It also creates
 * the online_pay_trade_log table, each step only if missing.
 */
using System;

namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV811226 : ISqlUpgrade
    {
        public string Version => "V8120201226";
        /// <summary>
        /// The UPDATE is in the same branch as the ADD, so it runs only on the run that creates the
        /// column. For example, if the table has 500 rows before the upgrade, all 500 end at 1,
        /// while rows inserted afterwards take the default 0. The index check is separate, so it is
        /// still added when the column already exists. The trailing # lines are MySQL comments and
        /// execute nothing, so this script never inserts the dictionary_data row they describe. In
        /// online_pay_trade_log, new rows start with sync_status 0 and that column is indexed.
        /// </summary>
        public string Sql =>
            @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade_V8120201226$
CREATE PROCEDURE rms_upgrade_V8120201226()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';
    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'online_payment_mapping' AND COLUMN_NAME = 'is_download_pay_data') THEN
		ALTER TABLE `online_payment_mapping` ADD is_download_pay_data TINYint(4) NOT NULL DEFAULT '0' COMMENT '是否下载了线上支付数据';
        UPDATE online_payment_mapping SET is_download_pay_data = 1;
	END IF;
 	IF NOT EXISTS(SELECT 1 FROM information_schema.statistics WHERE table_name = 'online_payment_mapping' AND index_name = 'idx_is_download_pay_data') THEN 
		ALTER TABLE `online_payment_mapping` ADD KEY idx_is_download_pay_data(is_download_pay_data);
	END IF;

    CREATE TABLE IF NOT EXISTS `online_pay_trade_log` (
      `trade_log_id` INT(10) UNSIGNED NOT NULL AUTO_INCREMENT COMMENT '主键ID',
      `shop_code` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '店铺编号',
      `order_no` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '第三方订单号',
      `pay_trade_no` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '支付平台流水号',
      `trade_time` DATETIME DEFAULT NULL COMMENT '支付时间',
      `pay_type` TINYint(4) NOT NULL DEFAULT '1' COMMENT '支付类型，1-支付宝，2-微信',
      `created_by` INT(10) UNSIGNED NOT NULL DEFAULT '0' COMMENT '创建人',
      `trade_amount` DECIMAL(11,2) NOT NULL DEFAULT '0.00' COMMENT '交易金额',
      `pay_platform` TINYint(4) NOT NULL DEFAULT '1' COMMENT '支付渠道，1-线下扫码支付，2-扫码点餐支付，3-线下充值支付',
      `is_refund` TINYint(4) NOT NULL DEFAULT '10' COMMENT '是否为退款，1-是',
      `refund_pay_trade_no` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '退款对应的单号',
      `sync_status` TINYint(4) NOT NULL DEFAULT '0' COMMENT '同步状态,0-未同步,1-已同步',
      `created_on` DATETIME DEFAULT NULL COMMENT '创建时间',
      `status_code` TINYint(4) NOT NULL DEFAULT '1' COMMENT '记录状态：0-无效，1-有效',
      PRIMARY KEY (`trade_log_id`),
      KEY `idx_sync_status` (`sync_status`),
      KEY `idx_pay_trade_no`(pay_trade_no)
    ) ENGINE=INNODB AUTO_INCREMENT=1 DEFAULT CHARSET=utf8 COMMENT='在线支付记录表,对账专用';

    #以上为激活对账数据的方法
    # DELETE FROM dictionary_data WHERE data_key = 'enable_online_pay_log';
    # INSERT INTO `dictionary_data`(`data_type`,`data_key`,`data_value`,`data_description`,`sort_index`,`status_code`,`created_on`,`created_by`)
    # VALUES (0,'enable_online_pay_log','1','启用记录对账功能',0,1,NOW(),'0');

END$
DELIMITER ;

CALL rms_upgrade_V8120201226();
DROP PROCEDURE rms_upgrade_V8120201226;
";
    }
}
