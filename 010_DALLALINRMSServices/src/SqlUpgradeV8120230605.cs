/*
 * Supplies two schema upgrades as objects implementing ISqlUpgrade, each pairing a fixed version
 * string with a MySQL script. The outer class's script creates five tables for employee discount
 * settings and registers each of them in sync_config_table. The nested class's script creates two
 * takeout order tables and redefines a column of takeout_delivery. Both scripts follow one
 * pattern: switch the delimiter, recreate a temporary procedure named rms_upgrade, call it, then
 * drop it, so that their statements run inside a procedure body. The two classes share nothing
 * beyond that pattern and the interface.
 */
using System;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// Carries no state, since both members return constants, so every instance behaves the same
    /// and reading either member has no side effect. The script changes the database only when a
    /// caller executes the Sql text against it.
    /// </summary>
    public class SqlUpgradeV8120230605 : ISqlUpgrade
    {

        /// <summary>
        /// Literal key for this upgrade. The nested class below returns a different literal, so the
        /// two upgrades can be told apart by Version alone.
        /// </summary>
        public string Version
        {
            // Editing this text changes the upgrade's identity but not its script, which is built
            // independently below.
            get { return "V8120230605"; }
        }

        /// <summary>
        /// Returns the whole script as one verbatim string. DELIMITER is a command of the mysql
        /// command-line client, not server SQL, so the text relies on an executor that honours it.
        /// Switching the terminator to $ keeps the semicolons inside the procedure body as part of
        /// CREATE PROCEDURE instead of ending the statement early.
        /// </summary>
        public string Sql
        {
            // Every table creation and insert in the body is guarded, so a second run leaves the
            // database as the first run left it. Tables use CREATE TABLE IF NOT EXISTS, and sync
            // rows use INSERT ... SELECT ... WHERE NOT EXISTS. The flip side is that IF NOT EXISTS
            // never alters a table that already exists, so a table already present with other
            // columns is kept unchanged.
            get
            {
                // Builds a header table plus four child tables, each carrying
                // employee_discount_setting_id: per-dish-type discount bounds (min 0 and max 100
                // by default), linked employees, linked organizations, and weekdays numbered 1 to
                // 7. The employee link table is created with AUTO_INCREMENT=33, so on a fresh
                // create its first generated id is 33. Each sync_config_table row selects FROM
                // DUAL filtered by NOT EXISTS on name, which gives one row per table. For example,
                // the organization map table is registered with primary_key map_id, because its
                // key is not named after the table.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

    CREATE TABLE IF NOT EXISTS  `bi_employee_discount_setting` (
  `employee_discount_setting_id` MEDIUMINT(8) UNSIGNED NOT NULL AUTO_INCREMENT COMMENT '员工折扣设置ID',
  `employee_discount_serial` VARCHAR(30) NOT NULL COMMENT '设置编号',
  `employee_discount_name` VARCHAR(50) NOT NULL COMMENT '设置名称',
  `enterprise_brand_id` MEDIUMINT(8) UNSIGNED NOT NULL COMMENT '企业品牌',
  `is_enable` TINYint(4) NOT NULL COMMENT '是否启用(0：否，1：是)',
  `valid_begin_date` DATETIME NOT NULL COMMENT '开始日期',
  `valid_end_date` DATETIME NOT NULL COMMENT '结束日期',
  `valid_begin_time` TIME NOT NULL COMMENT '有效期开始时间',
  `valid_end_time` TIME NOT NULL COMMENT '有效期结束时间',
  `is_all_shop` TINYint(4) NOT NULL COMMENT '是否应用所有店铺：0 不是 1 是',
  `description` VARCHAR(250) DEFAULT NULL COMMENT '描述',
  `created_org` MEDIUMINT(8) UNSIGNED NOT NULL COMMENT '店铺id',
  `status_code` TINYint(4) NOT NULL DEFAULT '1' COMMENT '状态 0：删除，1：启用，2：回收站',
  `created_by` MEDIUMINT(8) UNSIGNED NOT NULL COMMENT '创建人',
  `created_on` DATETIME NOT NULL COMMENT '创建时间',
  `modified_by` MEDIUMINT(8) UNSIGNED NOT NULL COMMENT '修改人',
  `modified_on` DATETIME NOT NULL COMMENT '修改时间',
  `auditor_id` MEDIUMINT(8) UNSIGNED DEFAULT '0' COMMENT '审核人ID',
  `audit_status` TINYint(4) NOT NULL DEFAULT '1' COMMENT '审核状态： 1未审核，2审核',
  `audit_time` DATETIME DEFAULT NULL COMMENT '审核时间',
  `sync_status` TINYint(4) NOT NULL DEFAULT '0' COMMENT '同步标记：0需要同步 127不需要同步',
  `time_stamp` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (`employee_discount_setting_id`),
  KEY `idx_audit_status` (`audit_status`)
) ENGINE=INNODB DEFAULT CHARSET=utf8;

    CREATE TABLE IF NOT EXISTS `bi_employee_discount_setting_detail` (
  `employee_discount_setting_detail_id` mediumint(8) unsigned NOT NULL AUTO_INCREMENT COMMENT '价格方案和折扣关联ID',
  `employee_discount_setting_id` mediumint(8) unsigned NOT NULL COMMENT '员工折扣设置ID',
  `dish_type_id` mediumint(8) unsigned NOT NULL COMMENT '菜品类别ID',
  `min_discount_rate` mediumint(8) unsigned NOT NULL DEFAULT '0' COMMENT '最小折扣率',
  `max_discount_rate` mediumint(8) unsigned NOT NULL DEFAULT '100' COMMENT '最大折扣率',
  `status_code` TINYint(4) NOT NULL DEFAULT '1' COMMENT '状态（0：删除，1：有效，2：回收站，）',
  `created_by` mediumint(8) unsigned NOT NULL COMMENT '创建人',
  `created_on` datetime NOT NULL,
  `modified_by` mediumint(8) unsigned NOT NULL COMMENT '修改人',
  `modified_on` datetime NOT NULL,
  `created_org` mediumint(8) unsigned NOT NULL COMMENT '店铺ID',
  `sync_status` TINYint(4) NOT NULL DEFAULT '0' COMMENT '同步标记：0需要同步 127不需要同步',
  `time_stamp` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (`employee_discount_setting_detail_id`),
  KEY `idx_employee_discount_setting_id` (`employee_discount_setting_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8 COMMENT='员工类别折扣设置详情';

    CREATE TABLE IF NOT EXISTS `bi_employee_discount_setting_employee` (
  `employee_discount_setting_employee_id` mediumint(8) unsigned NOT NULL AUTO_INCREMENT COMMENT '员工折扣方案员工ID',
  `employee_discount_setting_id` mediumint(8) unsigned NOT NULL COMMENT '员工折扣设置ID',
  `employee_id` mediumint(8) unsigned NOT NULL COMMENT '员工Id',
  `created_org` mediumint(8) unsigned NOT NULL COMMENT '店铺id',
  `status_code` TINYint(4) NOT NULL DEFAULT '1' COMMENT '状态 0：删除，1：启用，2：回收站',
  `created_by` mediumint(8) unsigned NOT NULL COMMENT '创建人',
  `created_on` datetime NOT NULL COMMENT '创建时间',
  `modified_by` mediumint(8) unsigned DEFAULT NULL COMMENT '修改人',
  `modified_on` datetime DEFAULT NULL COMMENT '修改时间',
  `sync_status` TINYint(4) DEFAULT '0' COMMENT '同步标记：0需要同步 127不需要同步',
  `time_stamp` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (`employee_discount_setting_employee_id`)
) ENGINE=InnoDB AUTO_INCREMENT=33 DEFAULT CHARSET=utf8 COMMENT='员工类别折扣设置员工';

    CREATE TABLE IF NOT EXISTS `bi_employee_discount_setting_organization_map` (
  `map_id` mediumint(8) unsigned NOT NULL AUTO_INCREMENT COMMENT '主键',
  `employee_discount_setting_id` mediumint(8) unsigned NOT NULL COMMENT '折扣设置ID',
  `organization_id` mediumint(8) unsigned NOT NULL COMMENT '组织机构',
  `created_org` mediumint(8) unsigned NOT NULL COMMENT '店铺ID',
  `status_code` TINYint(4) NOT NULL DEFAULT '1' COMMENT '状态 0：删除，1：启用，2：回收站',
  `created_by` mediumint(8) unsigned NOT NULL COMMENT '创建人',
  `created_on` datetime NOT NULL COMMENT '创建时间',
  `modified_by` mediumint(8) unsigned NOT NULL COMMENT '修改人',
  `modified_on` datetime NOT NULL COMMENT '修改时间',
  `sync_status` TINYint(4) NOT NULL DEFAULT '0' COMMENT '同步标记：0需要同步 127不需要同步',
  `time_stamp` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (`map_id`),
  KEY `idx_employee_discount_setting_id` (`employee_discount_setting_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8 COMMENT='员工类别折扣设置门店';

    CREATE TABLE IF NOT EXISTS `bi_employee_discount_setting_week` (
  `employee_discount_setting_week_id` MEDIUMINT(8) UNSIGNED NOT NULL AUTO_INCREMENT COMMENT '主键',
  `employee_discount_setting_id` MEDIUMINT(8) UNSIGNED NOT NULL COMMENT '折扣设置ID',
  `week_day` TINYint(4) NOT NULL COMMENT '星期：1;2;3;4;5;6;7',
  `created_org` MEDIUMINT(8) UNSIGNED NOT NULL COMMENT '店铺ID',
  `status_code` TINYint(4) NOT NULL DEFAULT '1' COMMENT '状态 0：删除，1：启用，2：回收站',
  `created_by` MEDIUMINT(8) UNSIGNED NOT NULL COMMENT '创建人',
  `created_on` DATETIME NOT NULL,
  `modified_by` MEDIUMINT(8) UNSIGNED NOT NULL COMMENT '修改人',
  `modified_on` DATETIME NOT NULL,
  `sync_status` TINYint(4) NOT NULL DEFAULT '0' COMMENT '同步标记：0需要同步 127不需要同步',
  `time_stamp` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (`employee_discount_setting_week_id`),
  KEY `idx_employee_discount_setting_id` (`employee_discount_setting_id`),
  KEY `idx_week_day` (`week_day`)
) ENGINE=INNODB DEFAULT CHARSET=utf8 COMMENT='员工类别折扣设置日期';

#添加同步记录
INSERT INTO `sync_config_table` (`name`, `version`, `select_sql`, `update_sql`, `database_code`, `target_table_name`, `primary_key`, `target_primary_key`) 
SELECT 'bi_employee_discount_setting','1','','','',NULL,'employee_discount_setting_id','' 
FROM DUAL WHERE NOT EXISTS (SELECT `id` FROM `sync_config_table` WHERE `name`='bi_employee_discount_setting');

INSERT INTO `sync_config_table` (`name`, `version`, `select_sql`, `update_sql`, `database_code`, `target_table_name`, `primary_key`, `target_primary_key`) 
SELECT 'bi_employee_discount_setting_detail','1','','','',NULL,'employee_discount_setting_detail_id','' 
FROM DUAL WHERE NOT EXISTS (SELECT `id` FROM `sync_config_table` WHERE `name`='bi_employee_discount_setting_detail');

INSERT INTO `sync_config_table` (`name`, `version`, `select_sql`, `update_sql`, `database_code`, `target_table_name`, `primary_key`, `target_primary_key`) 
SELECT 'bi_employee_discount_setting_employee','1','','','',NULL,'employee_discount_setting_employee_id','' 
FROM DUAL WHERE NOT EXISTS (SELECT `id` FROM `sync_config_table` WHERE `name`='bi_employee_discount_setting_employee');

INSERT INTO `sync_config_table` (`name`, `version`, `select_sql`, `update_sql`, `database_code`, `target_table_name`, `primary_key`, `target_primary_key`) 
SELECT 'bi_employee_discount_setting_organization_map','1','','','',NULL,'map_id','' 
FROM DUAL WHERE NOT EXISTS (SELECT `id` FROM `sync_config_table` WHERE `name`='bi_employee_discount_setting_organization_map');

INSERT INTO `sync_config_table` (`name`, `version`, `select_sql`, `update_sql`, `database_code`, `target_table_name`, `primary_key`, `target_primary_key`) 
SELECT 'bi_employee_discount_setting_week','1','','','',NULL,'employee_discount_setting_week_id','' 
FROM DUAL WHERE NOT EXISTS (SELECT `id` FROM `sync_config_table` WHERE `name`='bi_employee_discount_setting_week');
END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
            }
        }

        /// <summary>
        /// Declared inside SqlUpgradeV8120230605, so outside code names it
        /// SqlUpgradeV8120230605.SqlUpgradeV8120230810. As a public nested type it can be
        /// instantiated on its own and holds no reference to an outer instance. It carries no state
        /// and implements ISqlUpgrade independently of its containing class.
        /// </summary>
        public class SqlUpgradeV8120230810 : ISqlUpgrade
        {

            /// <summary>
            /// Returns its own literal, distinct from the outer class's, so the two upgrades keep
            /// separate identities even though one type is declared inside the other.
            /// </summary>
            public string Version
            {
                // A constant, so every read returns the same text and the identity never depends
                // on runtime state.
                get { return "V8120230810"; }
            }

            /// <summary>
            /// Like the outer script, wraps its statements in a throwaway rms_upgrade procedure
            /// created under the $ delimiter, called once, then dropped. The DROP PROCEDURE IF
            /// EXISTS at the top removes a leftover procedure of the same name first; without it,
            /// CREATE PROCEDURE would fail.
            /// </summary>
            public string Sql
            {
                // The two CREATE TABLE statements are skipped when their tables exist, but the
                // ALTER TABLE ... CHANGE has no guard and runs on every execution. Because it
                // restates the same column name and definition, repeating it yields the same
                // column. It requires takeout_delivery to exist with a third_takeout_type column
                // already, or the procedure call fails.
                get
                {
                    // Creates two order tables with nearly identical columns. The one keyed by id
                    // adds syncId and businessType and indexes org_id with order_id, and poi_id
                    // with order_create_time. The one keyed by takeout_order_id adds an indexed
                    // dining_order_id defaulting to 0. It also makes order_status a TINYINT
                    // defaulting to 1, with a different code list from the first table's INT
                    // order_status. Amounts are DECIMAL(11,2), which holds up to 9 digits before
                    // the point, e.g. 999999999.99. Here sync_status means 0 unsynced and 1
                    // synced, whereas in the discount tables 127 means no sync is needed.
                    return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

CREATE TABLE IF NOT EXISTS `ol_douyin_order` (
  `id` INT(10) UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Id,自增主键',
  `org_id` MEDIUMINT(8) UNSIGNED NOT NULL DEFAULT '0' COMMENT '门店Id',
  `poi_id` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '抖音门店代码',
  `order_id` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '抖音订单Id',
  `certificate_count` INT(11) NOT NULL DEFAULT '0' COMMENT '券数量',
  `certificates` MEDIUMTEXT COMMENT '券信息',
  `shop_number` VARCHAR(100) NOT NULL DEFAULT '0' COMMENT '外卖订单流水号',
  `is_book` TINYint(4) DEFAULT NULL COMMENT '是否预订单(1-即时单;2-预订单)',
  `is_self_deliver` TINYint(4) DEFAULT NULL COMMENT '是否商家自配送(1-自配送;0-非自配送)',
  `sys_expect_time` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '预计送达时间/用户期望送达时间(根据是否预订单)，格式：起始时间戳（单位秒）- 截止时间戳（单位秒），示例：1669370006-1669371206',
  `remark` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '备注',
  `receiver_name` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '收货人姓名',
  `receiver_phone` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '收货人手机号(脱敏)',
  `secret_number` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '隐私号',
  `province` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '收货省份',
  `city` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '收货人城市',
  `district` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '收货区',
  `town` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '收货乡镇',
  `location_address` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '详细地址后半部分',
  `delivery_status` INT(11) DEFAULT NULL COMMENT '配送状态(102-骑手已接单;103-骑手已到店;104-骑手配送中;200-骑手已送达;300-运单已撤销)',
  `rider_name` VARCHAR(20) DEFAULT NULL COMMENT '骑手姓名',
  `rider_phone` VARCHAR(20) DEFAULT NULL COMMENT '骑手电话',
  `delivery_update_time` DATETIME DEFAULT NULL COMMENT '配送信息更新时间',
  `products` MEDIUMTEXT NOT NULL COMMENT '商品信息',
  `pay_amount` DECIMAL(11,2) NOT NULL DEFAULT '0.00' COMMENT '支付金额',
  `origin_amount` DECIMAL(11,2) NOT NULL DEFAULT '0.00' COMMENT '原始金额',
  `merchant_discount_amount` DECIMAL(11,2) NOT NULL DEFAULT '0.00' COMMENT '商户优惠金额',
  `platform_discount_amount` DECIMAL(11,2) NOT NULL DEFAULT '0.00' COMMENT '平台优惠金额',
  `product_origin_amount` DECIMAL(11,2) NOT NULL DEFAULT '0.00' COMMENT '商品原金额',
  `pay_discount_amount` DECIMAL(11,2) NOT NULL DEFAULT '0.00' COMMENT '支付优惠',
  `origin_deliver_fee` DECIMAL(11,2) NOT NULL DEFAULT '0.00' COMMENT '原价配送费',
  `pay_deliver_fee` DECIMAL(11,2) NOT NULL DEFAULT '0.00' COMMENT '实付配送费',
  `order_create_time` DATETIME DEFAULT NULL COMMENT '下单时间',
  `order_pay_time` DATETIME DEFAULT NULL COMMENT '订单支付时间',
  `order_update_time` DATETIME DEFAULT NULL COMMENT '订单修改时间',
  `order_status` INT(11) DEFAULT NULL COMMENT '订单状态(100-待支付;101-取消;200-支付成功;201-待使用;1-已完成)',
  `cancel_apply_source` VARCHAR(100) DEFAULT NULL COMMENT '申请取消订单的来源',
  `cancel_reasons` MEDIUMTEXT COMMENT '订单取消原因',
  `poi_cancel_reasons` MEDIUMTEXT COMMENT '商家取消订单原因',
  `reject_reasons` MEDIUMTEXT COMMENT '订单取消原因',
  `refuse_audit_reasons` MEDIUMTEXT COMMENT '拒绝退款原因',
  `is_refund_pass` TINYint(4) DEFAULT NULL COMMENT '是否同意退款',
  `syncId` INT(11) DEFAULT NULL COMMENT '同步ID',
  `businessType` INT(11) DEFAULT NULL COMMENT '业务类型，1-新订单，2-取消单，3-退单',
  `status` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '订单状态( pending：未生效订单；unprocessed：未处理订单；refunding：退单处理中；valid：已处理的有效订单；invalid：无效订单；settled：已完成订单)',
  `refundStatus` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '退单状态( noRefund：未申请退单；applied：用户申请退单；rejected：店铺拒绝退单；arbitrating：客服仲裁中；failed：退单失败；successful：退单成功)',
  `status_code` TINYint(4) NOT NULL DEFAULT '1' COMMENT '状态（0：删除，1：有效，2：回收站）',
  `sync_status` TINYint(4) NOT NULL DEFAULT '0' COMMENT '同步状态,0-未同步,1-已同步',
  `created_on` DATETIME DEFAULT NULL COMMENT '创建时间',
  `modified_on` DATETIME DEFAULT NULL COMMENT '修改时间',
  `time_stamp` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (`id`),
  KEY `idx_orgid_orderid` (`org_id`,`order_id`),
  KEY `idx_poiId_ctime` (`poi_id`,`order_create_time`),
  KEY `idx_createTime` (`order_create_time`),
  KEY `idx_order_id` (`order_id`)
) ENGINE=INNODB DEFAULT CHARSET=utf8 COMMENT='抖音外卖订单';

CREATE TABLE IF NOT EXISTS `douyin_takeout_order` (
  `takeout_order_id` INT(10) UNSIGNED NOT NULL AUTO_INCREMENT COMMENT '订单ID',
  `org_id` MEDIUMINT(8) UNSIGNED NOT NULL DEFAULT '0' COMMENT '门店Id',
  `poi_id` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '抖音门店代码',
  `order_id` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '抖音订单Id',
  `certificate_count` INT(11) NOT NULL DEFAULT '0' COMMENT '券数量',
  `certificates` MEDIUMTEXT COMMENT '券信息',
  `shop_number` VARCHAR(100) NOT NULL DEFAULT '0' COMMENT '外卖订单流水号',
  `is_book` TINYint(4) DEFAULT NULL COMMENT '是否预订单(1-即时单;2-预订单)',
  `is_self_deliver` TINYint(4) DEFAULT NULL COMMENT '是否商家自配送(1-自配送;0-非自配送)',
  `sys_expect_time` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '预计送达时间/用户期望送达时间(根据是否预订单)，格式：起始时间戳（单位秒）- 截止时间戳（单位秒），示例：1669370006-1669371206',
  `remark` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '备注',
  `receiver_name` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '收货人姓名',
  `receiver_phone` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '收货人手机号(脱敏)',
  `secret_number` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '隐私号',
  `province` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '收货省份',
  `city` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '收货人城市',
  `district` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '收货区',
  `town` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '收货乡镇',
  `location_address` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '详细地址后半部分',
  `delivery_status` INT(11) DEFAULT NULL COMMENT '配送状态(102-骑手已接单;103-骑手已到店;104-骑手配送中;200-骑手已送达;300-运单已撤销)',
  `rider_name` VARCHAR(20) DEFAULT NULL COMMENT '骑手姓名',
  `rider_phone` VARCHAR(20) DEFAULT NULL COMMENT '骑手电话',
  `delivery_update_time` DATETIME DEFAULT NULL COMMENT '配送信息更新时间',
  `products` MEDIUMTEXT NOT NULL COMMENT '商品信息',
  `pay_amount` DECIMAL(11,2) NOT NULL DEFAULT '0.00' COMMENT '支付金额',
  `origin_amount` DECIMAL(11,2) NOT NULL DEFAULT '0.00' COMMENT '原始金额',
  `merchant_discount_amount` DECIMAL(11,2) NOT NULL DEFAULT '0.00' COMMENT '商户优惠金额',
  `platform_discount_amount` DECIMAL(11,2) NOT NULL DEFAULT '0.00' COMMENT '平台优惠金额',
  `product_origin_amount` DECIMAL(11,2) NOT NULL DEFAULT '0.00' COMMENT '商品原金额',
  `pay_discount_amount` DECIMAL(11,2) NOT NULL DEFAULT '0.00' COMMENT '支付优惠',
  `origin_deliver_fee` DECIMAL(11,2) NOT NULL DEFAULT '0.00' COMMENT '原价配送费',
  `pay_deliver_fee` DECIMAL(11,2) NOT NULL DEFAULT '0.00' COMMENT '实付配送费',
  `order_create_time` DATETIME DEFAULT NULL COMMENT '下单时间',
  `order_pay_time` DATETIME DEFAULT NULL COMMENT '订单支付时间',
  `order_status` TINYint(4) NOT NULL DEFAULT '1' COMMENT '订单状态 0 - 等出单，1-已出单，3-已退单',
  `order_update_time` DATETIME DEFAULT NULL COMMENT '订单修改时间',
  `cancel_apply_source` VARCHAR(100) DEFAULT NULL COMMENT '申请取消订单的来源',
  `cancel_reasons` MEDIUMTEXT COMMENT '订单取消原因',
  `poi_cancel_reasons` MEDIUMTEXT COMMENT '商家取消订单原因',
  `reject_reasons` MEDIUMTEXT COMMENT '订单取消原因',
  `refuse_audit_reasons` MEDIUMTEXT COMMENT '拒绝退款原因',
  `is_refund_pass` TINYint(4) DEFAULT NULL COMMENT '是否同意退款',
  `created_on` DATETIME NOT NULL COMMENT '创建时间',
  `dining_order_id` INT(10) NOT NULL DEFAULT '0' COMMENT '线下订单ID',
  `status` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '订单状态( pending：未生效订单；unprocessed：未处理订单；refunding：退单处理中；valid：已处理的有效订单；invalid：无效订单；settled：已完成订单)',
  `refundStatus` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '退单状态( noRefund：未申请退单；applied：用户申请退单；rejected：店铺拒绝退单；arbitrating：客服仲裁中；failed：退单失败；successful：退单成功)',
  `status_code` TINYint(4) NOT NULL DEFAULT '1' COMMENT '状态（0-删除、1-有效、2-回收站）',
  `sync_status` TINYint(4) NOT NULL DEFAULT '0' COMMENT '同步状态,0-未同步,1-已同步',
  `time_stamp` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (`takeout_order_id`),
  KEY `idx_dy_order_id` (`order_id`),
  KEY `idx_dining_order_id` (`dining_order_id`)
) ENGINE=INNODB DEFAULT CHARSET=utf8 COMMENT='抖音外卖订单';

ALTER TABLE `takeout_delivery`   
  CHANGE `third_takeout_type` `third_takeout_type` TINYint(4) DEFAULT 1  NOT NULL   COMMENT '0-电话外卖， 1-微外卖，2-饿了么，3-美团,4 - 餐道美团，5－餐道饿了么，6－餐道其它,9-抖音外卖,11-聚微量';

END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
                }
            }
        }
    }
}
