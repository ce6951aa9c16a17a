/*
 * Creates the consumption_score, consumption_rms_pay_log and consumption_ticket_pay_cache tables
 * if they are absent. It also adds an idx_created_on index on ol_takeout.created_on when no index
 * of that name exists.
 */
using System;

namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV810005 : ISqlUpgrade
    {
        /// <summary>
        /// Used as the marker file name, so it must stay unchanged for installs that already ran
        /// this script.
        /// </summary>
        public string Version => "V8120201116";
        /// <summary>
        /// The procedure has the plain name rms_upgrade and is dropped both before creation and
        /// after the call, so later scripts can reuse the name. In consumption_rms_pay_log,
        /// out_log_id, error_msg and str_1 are NOT NULL with no default, so under strict SQL mode
        /// every insert must supply them. card_id defaults to 1 while the other ids default to 0.
        /// The index check matches only table and index name, so an existing idx_created_on on that
        /// table skips the ALTER whatever its columns are. consumption_score rows start with
        /// sync_status 0, which is indexed for lookup.
        /// </summary>
        public string Sql => 
@"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    CREATE TABLE IF NOT EXISTS `consumption_score` (
      `consumption_score_id` INT(11) NOT NULL AUTO_INCREMENT,
      `score_data` TEXT NOT NULL,
      `sync_status` TINYint(4) NOT NULL DEFAULT '0',
      `created_on` DATETIME NOT NULL,
      PRIMARY KEY (`consumption_score_id`),
      KEY idx_sync_status(sync_status)
    ) ENGINE=INNODB DEFAULT CHARSET=utf8 COMMENT='消费积分';

    CREATE TABLE IF NOT EXISTS `consumption_rms_pay_log` (
      `pay_log_id` INT(11) NOT NULL AUTO_INCREMENT,
      `consumption_id` INT(11) NOT NULL DEFAULT '0',
      `consumption_payment_id` INT(11) NOT NULL DEFAULT '0',
      `payment_pattern_id` INT(11) NOT NULL DEFAULT '0',
      `member_id` INT(11) NOT NULL DEFAULT '0',
      `card_id` INT(11) NOT NULL DEFAULT '1',
      `ticket_id` INT(11) NOT NULL DEFAULT '0',
      `creditor_id` INT(11) NOT NULL DEFAULT '0',
      `is_member_credit` TINYint(4) NOT NULL DEFAULT '0',
      `business_type` TINYint(4) NOT NULL DEFAULT '0' COMMENT '1-消费，2-消费退款，3-票券支付，4-票券退款，5-挂账，6-挂账退款，7-更新次卡使用次数，8-线上微信或支付宝退款,9-批量票券退款，10-会员积分',
      `business_status` TINYint(4) NOT NULL DEFAULT '0' COMMENT '1-等处理，2-失败，3-成功，4-重试',
      `out_log_id` VARCHAR(50) NOT NULL,
      `error_msg` VARCHAR(200) NOT NULL,
      `pay_amount` DECIMAL(11,2) NOT NULL DEFAULT '0.00',
      `principal_amount` DECIMAL(11,2) NOT NULL DEFAULT '0.00',
      `int_1` INT(11) NOT NULL DEFAULT '0',
      `str_1` VARCHAR(1000) NOT NULL,
      `created_by` INT(11) NOT NULL DEFAULT '0',
      `created_on` DATETIME DEFAULT NULL,
      `status_code` TINYint(4) NOT NULL DEFAULT '1',
      PRIMARY KEY (`pay_log_id`),
      KEY `idx_out_log_id` (`out_log_id`),
      KEY `idx_consumption_id` (`consumption_id`)
    ) ENGINE=INNODB DEFAULT CHARSET=utf8 COMMENT='支付信息';

   CREATE TABLE  IF NOT EXISTS `consumption_ticket_pay_cache` (
      `ticket_cache_id` INT(11) NOT NULL AUTO_INCREMENT,
      `consumption_id` INT(11) NOT NULL DEFAULT '0',
      `payment_id` INT(11) NOT NULL DEFAULT '0',
      `created_on` DATETIME NOT NULL,
      `consume_times` INT(11) NOT NULL DEFAULT '0',
      `ticket_id` INT(11) NOT NULL DEFAULT '0',
      `ticket_data` TEXT,
      `status_code` TINYint(4) NOT NULL DEFAULT '1' COMMENT '记录状态：0-无效，1-有效',
      PRIMARY KEY (`ticket_cache_id`),
      KEY `idx_consumption_id` (`consumption_id`)
    ) ENGINE=INNODB DEFAULT CHARSET=utf8 COMMENT='票券缓存数据';
    
    IF NOT EXISTS(SELECT 1 FROM information_schema.statistics WHERE table_name = 'ol_takeout' AND index_name = 'idx_created_on') THEN 
	    ALTER TABLE ol_takeout ADD KEY idx_created_on(`created_on`);
    END IF;
END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
    }
}
