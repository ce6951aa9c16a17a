/*
 * Returns a MySQL upgrade script, tagged with a fixed version string, that adds columns to five
 * existing tables. These cover pre-settlement logs, sold-out dishes, member score strategies,
 * member recharge records and role permissions. Each change is guarded by a check for one marker
 * column in the schema named by dbName, so a repeat run skips the changes already applied.
 */
namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 升级脚本
    /// </summary>
    public class SqlUpgradeV8120241120 : ISqlUpgrade
    {
        /// <summary>
        /// 版本
        /// </summary>
        public string Version
        {
            get { return "V8120241120"; }
        }

        /// <summary>
        /// SQL
        /// </summary>
        public string Sql
        {
            get
            {
                // The guard on consumption_pre_settle_log tests only operation_type, yet one ALTER
                // adds three columns, so the three are added together or not at all. The CHANGE to
                // mem_recharge_record.is_stored, which widens its documented values to 0–3, runs
                // only while recharge_reward_activity_id is missing. On a repeat run, both parts
                // of that ALTER are therefore skipped together. Every added column is NOT NULL
                // with default 0, so existing rows read as 0.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'consumption_pre_settle_log' AND COLUMN_NAME = 'operation_type') THEN
    ALTER TABLE `consumption_pre_settle_log` ADD  `operation_type` INT NOT NULL DEFAULT '0' COMMENT '操作类型,1-预结，2-打印预结',
    ADD `created_by` INT NOT NULL DEFAULT '0' COMMENT '创建人id',
    ADD `authorizer` INT NOT NULL DEFAULT '0' COMMENT '授权人';
END IF;

IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'dish_sale_out' AND COLUMN_NAME = 'is_forever') THEN
    ALTER TABLE `dish_sale_out` ADD COLUMN `is_forever` INT (11) DEFAULT 0 NOT NULL COMMENT '是否永久沽清(0:否;1:是)' AFTER `num`;
END IF;

IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'mem_score_strategy' AND COLUMN_NAME = 'is_exclude_member_give_money') THEN
    ALTER TABLE `mem_score_strategy` ADD COLUMN `is_exclude_member_give_money` TINYINT (4) DEFAULT 0 NOT NULL COMMENT '是否排除会员卡赠送金额(0:否;1:是)' AFTER `is_limit_payway`;
END IF;

IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'mem_recharge_record' AND COLUMN_NAME = 'recharge_reward_activity_id') THEN
    ALTER TABLE `mem_recharge_record`   
    CHANGE `is_stored` `is_stored` TINYINT (4) DEFAULT 0 NOT NULL COMMENT '0-充值，1- 为储值营销，2-卡续期，3-充值奖励',
    ADD COLUMN `recharge_reward_activity_id` MEDIUMINT (8) UNSIGNED DEFAULT 0 NOT NULL COMMENT '充值奖励活动Id' AFTER `fans_id`;
END IF;

IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'role_permission_limit' AND COLUMN_NAME = 'is_enable_order_power') THEN
    ALTER TABLE `role_permission_limit`
    ADD COLUMN `is_enable_order_power` TINYINT (4) DEFAULT 0 NOT NULL COMMENT '是否启用点菜设置' AFTER `is_enable_back_power`;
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
