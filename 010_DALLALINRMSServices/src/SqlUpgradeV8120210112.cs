/*
 * Creates cross_mer_consumption_member, adds str_2 to consumption_rms_pay_log, and adds
 * merchant_code with a composite index to member_data_cache, each step only if missing.
 */
using System;

namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV8120210112 : ISqlUpgrade
    {
        public string Version => "V8120210112";
        /// <summary>
        /// The idx_card_id_mer_code index is added only in the branch that adds merchant_code, so a
        /// table that already has that column gets no index from here. If consumption_rms_pay_log
        /// (created by SqlUpgradeV810005) is absent, the ALTER fails and the error is logged. No
        /// marker is written, so the script is retried on the next run.
        /// </summary>
        public string Sql => 
@"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';
    CREATE TABLE IF NOT EXISTS cross_mer_consumption_member
     (
          `cross_mer_consumption_member_id` INT(11) NOT NULL AUTO_INCREMENT,
          `consumption_id` INT(11) NOT NULL DEFAULT '0',
          `member_id` INT(11) NOT NULL DEFAULT '0',
          `card_id` INT(11) NOT NULL DEFAULT '1',
          `merchant_code` VARCHAR(50) NOT NULL,
          `created_by` INT(11) NOT NULL DEFAULT '0',
          `created_on` DATETIME DEFAULT NULL,
          `status_code` TINYint(4) NOT NULL DEFAULT '1',
           PRIMARY KEY (`cross_mer_consumption_member_id`),
           KEY idx_consumption_id(consumption_id)
     ) ENGINE=INNODB DEFAULT CHARSET=utf8 COMMENT='跨店会员消费表';

    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'consumption_rms_pay_log' AND COLUMN_NAME = 'str_2') THEN
		ALTER TABLE `consumption_rms_pay_log` ADD  `str_2` VARCHAR(50) NOT NULL DEFAULT '';
	END IF;
    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'member_data_cache' AND COLUMN_NAME = 'merchant_code') THEN
		ALTER TABLE `member_data_cache` ADD merchant_code VARCHAR(20) NOT NULL DEFAULT '';
        ALTER TABLE  member_data_cache ADD KEY idx_card_id_mer_code(member_card_id,merchant_code);
	END IF;

END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
    }
}
