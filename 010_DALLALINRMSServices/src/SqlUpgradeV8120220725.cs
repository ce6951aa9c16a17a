/*
 * Supplies a fixed version label and a MySQL script that adds a played-voice flag to the two
 * cross_order_dish tables and fixed-ticket counters to the payment tables. Each column is added
 * only when INFORMATION_SCHEMA shows it missing, so a rerun skips it. The IF blocks sit inside a
 * temporary stored procedure because MySQL allows IF only in stored programs; the script then
 * calls the procedure and drops it.
 */
namespace DALLALIN.RMS.Services {
    public class SqlUpgradeV8120220725 : ISqlUpgrade {
        /// <summary>
        /// The label is a constant, so every instance reports the same identifier for this script.
        /// </summary>
        public string Version {
            get { return "V8120220725"; }
        }
        public string Sql {
            // DELIMITER switches the terminator to $ so the semicolons inside the body do not end
            // the CREATE early. The IF blocks must keep their order, because
            // payment_pattern.fixed_ticket_number is placed AFTER is_fixed_ticket, which the block
            // just before it adds.
            get { return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';
    
IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'cross_order_dish' AND COLUMN_NAME = 'is_payvoice') THEN
    ALTER TABLE `cross_order_dish` ADD COLUMN `is_payvoice` TINYint(4) DEFAULT 0  NOT NULL   COMMENT '进菜是否已播放声音，0-未播放，1-已播放' AFTER `cross_user`;
END IF;	
IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'cross_order_dish_history' AND COLUMN_NAME = 'is_payvoice') THEN
    ALTER TABLE `cross_order_dish_history` ADD COLUMN `is_payvoice` TINYint(4) DEFAULT 0  NOT NULL   COMMENT '进菜是否已播放声音，0-未播放，1-已播放' AFTER `cross_user`;
END IF;	

IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'payment_pattern' AND COLUMN_NAME = 'is_fixed_ticket') THEN
    ALTER TABLE `payment_pattern` ADD COLUMN `is_fixed_ticket` TINYint(4) unsigned NOT NULL DEFAULT 0  COMMENT '启用固定面额抵扣模式' AFTER `max_amount`;
END IF;	
IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'payment_pattern' AND COLUMN_NAME = 'fixed_ticket_number') THEN
    ALTER TABLE `payment_pattern` ADD COLUMN `fixed_ticket_number` mediumint(8) unsigned NOT NULL DEFAULT 0  COMMENT '每单最多可以用张数' AFTER `is_fixed_ticket`;
END IF;	

IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'consumption_payment' AND COLUMN_NAME = 'fixed_ticket_number') THEN
    ALTER TABLE `consumption_payment` ADD COLUMN `fixed_ticket_number` mediumint(8) unsigned NOT NULL DEFAULT 0  COMMENT '代金券使用张数' AFTER `payment_type_id`;
END IF;
IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'consumption_payment_history' AND COLUMN_NAME = 'fixed_ticket_number') THEN
    ALTER TABLE `consumption_payment_history` ADD COLUMN `fixed_ticket_number` mediumint(8) unsigned NOT NULL DEFAULT 0  COMMENT '代金券使用张数' AFTER `payment_type_id`;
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
