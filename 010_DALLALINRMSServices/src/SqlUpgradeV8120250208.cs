/*
 * Adds three jhf_ columns to each of three online payment tables and a sync_status flag to two
 * refund tables. Each table has its own INFORMATION_SCHEMA column check inside a temporary
 * procedure. The checks are independent, so a table that is already upgraded is skipped while the
 * others still change.
 */
using System;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// Stateless provider of a constant label and script.
    /// </summary>
    public class SqlUpgradeV8120250208 : ISqlUpgrade
    {
        public string Version
        {
            get { return "20250208"; }
        }

        public string Sql
        {
            get
            {
                // Each payment table gets jhf_merchant_code after err_msg, then jhf_aes_key and
                // jhf_private_key, each chained AFTER the column just added, so the three end up
                // side by side in that order. The check looks only for jhf_merchant_code, so one
                // match skips all three. The new NOT NULL columns default to an empty string and
                // sync_status defaults to 0, so existing rows get valid values without a backfill.
                // In the refund tables, sync_status is placed after status_code.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'consumption_online_pay' AND COLUMN_NAME = 'jhf_merchant_code') THEN
        ALTER TABLE `consumption_online_pay`
        ADD COLUMN `jhf_merchant_code` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '聚好付商编' AFTER `err_msg`,
        ADD COLUMN `jhf_aes_key` VARCHAR(4000) NOT NULL DEFAULT '' COMMENT '聚好付Aes密钥' AFTER `jhf_merchant_code`,
        ADD COLUMN `jhf_private_key` VARCHAR(4000) NOT NULL DEFAULT '' COMMENT '聚好付Rsa私钥' AFTER `jhf_aes_key`;
    END IF;

    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'mem_credit_online_pay' AND COLUMN_NAME = 'jhf_merchant_code') THEN
        ALTER TABLE `mem_credit_online_pay`
        ADD COLUMN `jhf_merchant_code` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '聚好付商编' AFTER `err_msg`,
        ADD COLUMN `jhf_aes_key` VARCHAR(4000) NOT NULL DEFAULT '' COMMENT '聚好付Aes密钥' AFTER `jhf_merchant_code`,
        ADD COLUMN `jhf_private_key` VARCHAR(4000) NOT NULL DEFAULT '' COMMENT '聚好付Rsa私钥' AFTER `jhf_aes_key`;
    END IF;

    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'mem_recharge_online_pay' AND COLUMN_NAME = 'jhf_merchant_code') THEN
        ALTER TABLE `mem_recharge_online_pay`
        ADD COLUMN `jhf_merchant_code` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '聚好付商编' AFTER `err_msg`,
        ADD COLUMN `jhf_aes_key` VARCHAR(4000) NOT NULL DEFAULT '' COMMENT '聚好付Aes密钥' AFTER `jhf_merchant_code`,
        ADD COLUMN `jhf_private_key` VARCHAR(4000) NOT NULL DEFAULT '' COMMENT '聚好付Rsa私钥' AFTER `jhf_aes_key`;
    END IF;

    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'mem_recharge_online_pay_refund' AND COLUMN_NAME = 'sync_status') THEN
        ALTER TABLE `mem_recharge_online_pay_refund`
        ADD COLUMN `sync_status` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '同步状态,0-未同步,1-已同步' AFTER `status_code`;
    END IF;

    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'mem_credit_online_pay_refund' AND COLUMN_NAME = 'sync_status') THEN
        ALTER TABLE `mem_credit_online_pay_refund`
        ADD COLUMN `sync_status` TINYINT(4) NOT NULL DEFAULT '0' COMMENT '同步状态,0-未同步,1-已同步' AFTER `status_code`;
    END IF;

END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
            }
        }
    }
}
