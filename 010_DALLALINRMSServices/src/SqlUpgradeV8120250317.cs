/*
 * Creates two takeout order tables, ol_jd_order and jd_takeout_order, which share the same buyer,
 * delivery, money and status columns. The work runs through a MySQL script inside a temporary
 * procedure. Both statements use CREATE TABLE IF NOT EXISTS, so a table that is already present is
 * left untouched, including its data, indexes and counter. Unlike the other upgrades here, the
 * script declares no dbName and adds no sync_config_table rows, so neither table gets a sync
 * registration from this step.
 */
using System;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// Stateless: Version and Sql return constants, so any instance yields the same pair. The class
    /// only supplies text; it opens no connection and runs nothing.
    /// </summary>
    public class SqlUpgradeV8120250317 : ISqlUpgrade
    {
        /// <summary>
        /// Label for this step, returned as the literal below each time it is read.
        /// </summary>
        public string Version
        {
            get { return "20250317"; }
        }

        /// <summary>
        /// Holds the full script as one verbatim string with only single quotes and backticks, so
        /// nothing needs escaping. The DELIMITER lines are MySQL client directives, not server
        /// statements, so whatever executes the string has to honor them for CREATE PROCEDURE to
        /// parse.
        /// </summary>
        public string Sql
        {
            // In ol_jd_order, id is AUTO_INCREMENT, so inserts may omit it. The AUTO_INCREMENT
            // table option only sets the starting counter when this statement creates the table.
            // The composite key idx_orgid_jdorderid serves lookups by org_id alone or by org_id
            // with jd_order_id, but not by jd_order_id alone, under MySQL's leftmost-prefix rule.
            // idx_order_start_time serves ranges on the order placement time. sync_id and
            // business_type are nullable with no default, unlike most columns here.
            get
            {
                // jd_takeout_order is keyed on takeout_order_id and adds dining_order_id and
                // takeout_order_status (default 1) ahead of the shared columns. It indexes
                // jd_order_id and dining_order_id separately, so either one alone can find its
                // rows. In both tables the money columns are DECIMAL(11,2) defaulting to 0.00,
                // holding up to 9 integer digits (e.g. 123456789.99), and the time columns are
                // nullable DATETIMEs. time_stamp refreshes on every update through ON UPDATE
                // CURRENT_TIMESTAMP. product and extras are MEDIUMTEXT NOT NULL with no default,
                // so inserts have to supply them.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN

    CREATE TABLE IF NOT EXISTS `ol_jd_order` (
      `id` int(10) unsigned NOT NULL AUTO_INCREMENT COMMENT 'Id,自增主键',
      `org_id` mediumint(8) unsigned NOT NULL DEFAULT '0' COMMENT '门店Id',
      `org_code` varchar(20) NOT NULL DEFAULT '' COMMENT '京东商家编码',
      `station_no` varchar(20) NOT NULL DEFAULT '' COMMENT '京东门店编码',
      `station_no_isv` varchar(20) NOT NULL DEFAULT '' COMMENT '商家门店编码',
      `jd_order_id` bigint(20) NOT NULL DEFAULT '0' COMMENT '京东订单Id',
      `order_num` bigint(20) NOT NULL DEFAULT '0' COMMENT '当天门店订单序号',
      `src_order_type` varchar(10) NOT NULL DEFAULT '' COMMENT '订单来源系统',
      `src_order_id` varchar(50) NOT NULL DEFAULT '' COMMENT '订单来源系统(比如京东订单号)',
      `buyer_remark` varchar(200) NOT NULL DEFAULT '' COMMENT '买家备注',
      `order_aging_type` int(10) NOT NULL DEFAULT '0' COMMENT '订单时效类型',
      `order_pre_start_delivery_time` datetime DEFAULT NULL COMMENT '预计送达开始时间',
      `order_pre_end_delivery_time` datetime DEFAULT NULL COMMENT '预计送达结束时间',
      `buyer_full_name` varchar(20) NOT NULL DEFAULT '' COMMENT '收货人姓名',
      `buyer_telephone` varchar(20) NOT NULL DEFAULT '' COMMENT '收货人电话',
      `buyer_mobile` varchar(20) NOT NULL DEFAULT '' COMMENT '收货人手机号',
      `buyer_city` varchar(20) NOT NULL DEFAULT '' COMMENT '收货人城市ID',
      `buyer_city_name` varchar(20) NOT NULL DEFAULT '' COMMENT '收货人城市名称',
      `buyer_country` varchar(20) NOT NULL DEFAULT '' COMMENT '收货人县区ID',
      `buyer_country_name` varchar(20) NOT NULL DEFAULT '' COMMENT '收货人县区名称',
      `buyer_full_address` varchar(100) NOT NULL DEFAULT '' COMMENT '收货人地址',
      `product` mediumtext NOT NULL COMMENT '商品信息',
      `extras` mediumtext NOT NULL COMMENT '订单扩展信息',
      `delivery_carrier_no` varchar(20) NOT NULL DEFAULT '' COMMENT '承运商编号(9966:达达专送;2938:商家自送;3587:同城快递;9999:到店自提)',
      `delivery_carrier_name` varchar(20) NOT NULL DEFAULT '' COMMENT '承运商名称',
      `delivery_bill_no` varchar(20) NOT NULL DEFAULT '' COMMENT '承运单号，通常情况下和订单号一致',
      `order_pay_type` int(10) NOT NULL DEFAULT '0' COMMENT '订单支付类型(1：货到付款；4：在线支付)',
      `order_total_money` decimal(11,2) NOT NULL DEFAULT '0.00' COMMENT '总金额',
      `order_discount_money` decimal(11,2) NOT NULL DEFAULT '0.00' COMMENT '优惠金额',
      `order_base_freight_money` decimal(11,2) NOT NULL DEFAULT '0.00' COMMENT '订单基础运费',
      `order_freight_money` decimal(11,2) NOT NULL DEFAULT '0.00' COMMENT '实际订单运费',
      `order_buyer_payable_money` decimal(11,2) NOT NULL DEFAULT '0.00' COMMENT '用户应付金额',
      `packaging_money` decimal(11,2) NOT NULL DEFAULT '0.00' COMMENT '包装金额',
      `order_start_time` datetime DEFAULT NULL COMMENT '下单时间',
      `order_purchase_time` datetime DEFAULT NULL COMMENT '订单成交时间',
      `order_cancel_time` datetime DEFAULT NULL COMMENT '订单取消时间',
      `order_cancel_remark` varchar(200) NOT NULL DEFAULT '' COMMENT '订单取消备注',
      `delivery_confirm_time` datetime DEFAULT NULL COMMENT '妥投时间',
      `order_status` int(10) NOT NULL DEFAULT '0' COMMENT '订单状态（20010:锁定，20020:订单取消，20030:订单取消申请，20040:超时未支付系统取消，31000:等待付款，31020:已付款，41000:待处理，32000:等待出库，33040:配送中，33060:已妥投，90000:订单完成）',
      `sync_id` int(11) DEFAULT NULL COMMENT '同步ID',
      `business_type` int(11) DEFAULT NULL COMMENT '业务类型，1-新订单，2-取消单，3-退单',
      `status_code` tinyint(4) NOT NULL DEFAULT '1' COMMENT '状态（0：删除，1：有效，2：回收站）',
      `created_on` datetime DEFAULT NULL COMMENT '创建时间',
      `modified_by` mediumint(8) unsigned NOT NULL DEFAULT '0' COMMENT '修改人ID',
      `modified_on` datetime DEFAULT NULL COMMENT '修改时间',
      `sync_status` tinyint(4) NOT NULL DEFAULT '0' COMMENT '同步状态,0-未同步,1-已同步',
      `time_stamp` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
      PRIMARY KEY (`id`),
      KEY `idx_orgid_jdorderid` (`org_id`,`jd_order_id`),
      KEY `idx_order_start_time` (`order_start_time`)
    ) ENGINE=InnoDB AUTO_INCREMENT=32 DEFAULT CHARSET=utf8 COMMENT='京东外卖订单';

    
    CREATE TABLE IF NOT EXISTS `jd_takeout_order` (
      `takeout_order_id` int(10) unsigned NOT NULL AUTO_INCREMENT COMMENT '订单ID',
      `dining_order_id` bigint(20) unsigned NOT NULL DEFAULT '0' COMMENT '订单id',
      `takeout_order_status` int(10) NOT NULL DEFAULT '1' COMMENT '订单状态 0 - 等出单，1-已出单，3-已退单',
      `org_id` mediumint(8) unsigned NOT NULL DEFAULT '0' COMMENT '门店Id',
      `org_code` varchar(20) NOT NULL DEFAULT '' COMMENT '京东商家编码',
      `station_no` varchar(20) NOT NULL DEFAULT '' COMMENT '京东门店编码',
      `station_no_isv` varchar(20) NOT NULL DEFAULT '' COMMENT '商家门店编码',
      `jd_order_id` bigint(20) NOT NULL DEFAULT '0' COMMENT '京东订单Id',
      `order_num` bigint(20) NOT NULL DEFAULT '0' COMMENT '当天门店订单序号',
      `src_order_type` varchar(10) NOT NULL DEFAULT '' COMMENT '订单来源系统',
      `src_order_id` varchar(50) NOT NULL DEFAULT '' COMMENT '订单来源系统(比如京东订单号)',
      `buyer_remark` varchar(200) NOT NULL DEFAULT '' COMMENT '买家备注',
      `order_aging_type` int(10) NOT NULL DEFAULT '0' COMMENT '订单时效类型',
      `order_pre_start_delivery_time` datetime DEFAULT NULL COMMENT '预计送达开始时间',
      `order_pre_end_delivery_time` datetime DEFAULT NULL COMMENT '预计送达结束时间',
      `buyer_full_name` varchar(20) NOT NULL DEFAULT '' COMMENT '收货人姓名',
      `buyer_telephone` varchar(20) NOT NULL DEFAULT '' COMMENT '收货人电话',
      `buyer_mobile` varchar(20) NOT NULL DEFAULT '' COMMENT '收货人手机号',
      `buyer_city` varchar(20) NOT NULL DEFAULT '' COMMENT '收货人城市ID',
      `buyer_city_name` varchar(20) NOT NULL DEFAULT '' COMMENT '收货人城市名称',
      `buyer_country` varchar(20) NOT NULL DEFAULT '' COMMENT '收货人县区ID',
      `buyer_country_name` varchar(20) NOT NULL DEFAULT '' COMMENT '收货人县区名称',
      `buyer_full_address` varchar(100) NOT NULL DEFAULT '' COMMENT '收货人地址',
      `product` mediumtext NOT NULL COMMENT '商品信息',
      `extras` mediumtext NOT NULL COMMENT '订单扩展信息',
      `delivery_carrier_no` varchar(20) NOT NULL DEFAULT '' COMMENT '承运商编号(9966:达达专送;2938:商家自送;3587:同城快递;9999:到店自提)',
      `delivery_carrier_name` varchar(20) NOT NULL DEFAULT '' COMMENT '承运商名称',
      `delivery_bill_no` varchar(20) NOT NULL DEFAULT '' COMMENT '承运单号，通常情况下和订单号一致',
      `order_pay_type` int(10) NOT NULL DEFAULT '0' COMMENT '订单支付类型(1：货到付款；4：在线支付)',
      `order_total_money` decimal(11,2) NOT NULL DEFAULT '0.00' COMMENT '总金额',
      `order_discount_money` decimal(11,2) NOT NULL DEFAULT '0.00' COMMENT '优惠金额',
      `order_base_freight_money` decimal(11,2) NOT NULL DEFAULT '0.00' COMMENT '订单基础运费',
      `order_freight_money` decimal(11,2) NOT NULL DEFAULT '0.00' COMMENT '实际订单运费',
      `order_buyer_payable_money` decimal(11,2) NOT NULL DEFAULT '0.00' COMMENT '用户应付金额',
      `packaging_money` decimal(11,2) NOT NULL DEFAULT '0.00' COMMENT '包装金额',
      `order_start_time` datetime DEFAULT NULL COMMENT '下单时间',
      `order_purchase_time` datetime DEFAULT NULL COMMENT '订单成交时间',
      `order_cancel_time` datetime DEFAULT NULL COMMENT '订单取消时间',
      `order_cancel_remark` varchar(200) NOT NULL DEFAULT '' COMMENT '订单取消备注',
      `delivery_confirm_time` datetime DEFAULT NULL COMMENT '妥投时间',
      `order_status` int(10) NOT NULL DEFAULT '0' COMMENT '订单状态（20010:锁定，20020:订单取消，20030:订单取消申请，20040:超时未支付系统取消，31000:等待付款，31020:已付款，41000:待处理，32000:等待出库，33040:配送中，33060:已妥投，90000:订单完成）',
      `status_code` tinyint(4) NOT NULL DEFAULT '1' COMMENT '状态（0：删除，1：有效，2：回收站）',
      `created_on` datetime DEFAULT NULL COMMENT '创建时间',
      `modified_by` mediumint(8) unsigned NOT NULL DEFAULT '0' COMMENT '修改人ID',
      `modified_on` datetime DEFAULT NULL COMMENT '修改时间',
      `sync_status` tinyint(4) NOT NULL DEFAULT '0' COMMENT '同步状态,0-未同步,1-已同步',
      `time_stamp` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
      PRIMARY KEY (`takeout_order_id`),
      KEY `idx_jd_order_id` (`jd_order_id`),
      KEY `idx_dining_order_id` (`dining_order_id`)
    ) ENGINE=InnoDB AUTO_INCREMENT=18 DEFAULT CHARSET=utf8 COMMENT='京东外卖订单';

    
END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
            }
        }
    }

}
