/*
 * Supplies a version label and a MySQL script that adds a card-balance flag to dish and two amount
 * columns to consumption_rms_pay_log, each behind an existence check.
 */
namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV8120230216 : ISqlUpgrade
    {
        public string Version
        {
            get { return "V8120230216"; }
        }
        public string Sql
        {
            get
            {
                // is_allow_use_card_balance goes AFTER is_allow_reduction_amount, which the
                // V8120221106 script adds, so that script must run first. The pay-log guard checks
                // only the second column, and both columns come in one ALTER.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';
    
IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'dish' AND COLUMN_NAME = 'is_allow_use_card_balance') THEN
    ALTER TABLE `dish` ADD COLUMN `is_allow_use_card_balance` TINYint(4) DEFAULT 1  NOT NULL   COMMENT '是否允许使用卡余额' AFTER `is_allow_reduction_amount`;
END IF;	     

IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'consumption_rms_pay_log' AND COLUMN_NAME = 'limit_use_card_balance_dish_amount') THEN
    ALTER TABLE `consumption_rms_pay_log`   
      ADD COLUMN `consumption_need_pay_amount` DECIMAL(11,2) DEFAULT 0  NOT NULL   COMMENT '消费单应付金额' AFTER `principal_amount`,
      ADD COLUMN `limit_use_card_balance_dish_amount` DECIMAL(11,2) DEFAULT 0  NOT NULL   COMMENT '限制使用卡余额的商品金额' AFTER `consumption_need_pay_amount`;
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
