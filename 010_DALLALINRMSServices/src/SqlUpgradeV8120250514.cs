/*
 * Supplies a multi-part upgrade step. It adds a business_tag text column to ol_jd_order and
 * jd_takeout_order, a table_banquet_num count to dining_order_extend and its history table, and a
 * print_modify_dish_num_bill flag to pos_kitchen_offer, then creates the takeout_book table. Each
 * column addition is guarded by an INFORMATION_SCHEMA check, and the table by IF NOT EXISTS, so a
 * rerun skips the parts already applied.
 */
using System;
using System.Data.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using Newtonsoft.Json;
using System.Web;

namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV8120250514 : ISqlUpgrade
    {
        /// <summary>
        /// Version
        /// </summary>
        public string Version
        {
            get
            {
                return "20250514";
            }
        }

        /// <summary>
        /// Sql
        /// </summary>
        public string Sql
        {
            get
            {
                // The column checks filter on TABLE_SCHEMA = dbName, which is fixed to rmsdb, so
                // they see only that schema. Existing rows get each new NOT NULL column's DEFAULT:
                // business_tag becomes '', table_banquet_num 0 and print_modify_dish_num_bill 1,
                // which its column comment lists as the "yes" value. takeout_book has no
                // AUTO_INCREMENT, so callers supply takeout_book_id, and its sync_status defaults
                // to 127 rather than 0. The key named third_order_id indexes (third_takeout_type,
                // third_order_id), so a lookup by third-party order id can use it when the type is
                // also given.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN

    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'ol_jd_order' AND COLUMN_NAME = 'business_tag') THEN
        ALTER TABLE `ol_jd_order` ADD COLUMN `business_tag` VARCHAR(500) DEFAULT '' NOT NULL COMMENT '业务标识，用英文分号分隔' AFTER `order_status`;
    END IF;

    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'jd_takeout_order' AND COLUMN_NAME = 'business_tag') THEN
        ALTER TABLE `jd_takeout_order` ADD COLUMN `business_tag` VARCHAR(500) DEFAULT '' NOT NULL COMMENT '业务标识，用英文分号分隔' AFTER `order_status`;
    END IF;

    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'dining_order_extend' AND COLUMN_NAME = 'table_banquet_num') THEN
        ALTER TABLE `dining_order_extend` ADD COLUMN `table_banquet_num` INT (10) DEFAULT 0 NOT NULL COMMENT '开台席数' AFTER `takeup_time`;
    END IF;

    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'dining_order_extend_history' AND COLUMN_NAME = 'table_banquet_num') THEN
        ALTER TABLE `dining_order_extend_history` ADD COLUMN `table_banquet_num` INT (10) DEFAULT 0 NOT NULL COMMENT '开台席数' AFTER `takeup_time`;
    END IF;

    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'pos_kitchen_offer' AND COLUMN_NAME = 'print_modify_dish_num_bill') THEN
        ALTER TABLE `pos_kitchen_offer` ADD COLUMN `print_modify_dish_num_bill` INT (4) DEFAULT 1 NOT NULL COMMENT '是否打印数量修改，0-否，1-是' AFTER `print_order_dish_bill`;
    END IF;
    
     CREATE TABLE if not exists `takeout_book` (
      `takeout_book_id` bigint(20) unsigned NOT NULL COMMENT '主键id',
      `third_takeout_type` int(4) NOT NULL DEFAULT '0' COMMENT '0-电话外卖， 1-微外卖，2-饿了么，3-美团,4 - 餐道美团，5－餐道饿了么，6－餐道其它,9-抖音外卖,11-聚微量',
      `third_order_id` varchar(50) NOT NULL DEFAULT '' COMMENT '第三方订单ID',
      `book_time` datetime NOT NULL COMMENT '预订时间',
      `early_print_time` datetime DEFAULT NULL COMMENT '提前打印时间',
      `print_status` int(4) NOT NULL DEFAULT '0' COMMENT '结算打印状态(0-未打印 1-已打印)',
      `real_print_time` datetime DEFAULT NULL COMMENT '真实打印时间',
      `rms_order_id` bigint(20) unsigned NOT NULL DEFAULT '0' COMMENT '聚食汇订单id',
      `thid_order_json` longtext NOT NULL COMMENT '第三方订单详情',
      `created_org` int(8) unsigned NOT NULL COMMENT '[FK]创建机构ID',
      `created_by` int(8) unsigned NOT NULL COMMENT '[FK]创建人ID',
      `created_on` datetime NOT NULL COMMENT '创建时间',
      `modified_by` int(8) unsigned NOT NULL COMMENT '[FK]最后修改人ID',
      `modified_on` datetime NOT NULL COMMENT '最后修改时间',
      `status_code` int(4) NOT NULL DEFAULT '1' COMMENT '数据状态（0-删除，1-有效，2-回收站）',
      `sync_status` int(4) NOT NULL DEFAULT '127' COMMENT '同步标记（0-需要同步， 127-不需要同步）',
      PRIMARY KEY (`takeout_book_id`),
      KEY `third_order_id` (`third_takeout_type`,`third_order_id`),
      KEY `rms_order_id` (`rms_order_id`),
      KEY `early_print_time` (`early_print_time`)
    ) ENGINE=InnoDB DEFAULT CHARSET=utf8;

END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
            }
        }
    }
}
