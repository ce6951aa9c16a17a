/*
 * Supplies one database schema upgrade as two fixed strings: a version label and a MySQL script.
 * The script creates a temporary stored procedure, calls it once and drops it, because MySQL
 * allows conditional IF blocks only inside stored programs. Inside, the procedure first adds six
 * columns to dish and kds_cross_takemeal, each only when INFORMATION_SCHEMA shows it missing. It
 * then changes many id and reference columns across dozens of tables to BIGINT UNSIGNED, and
 * finally writes version values into system_config. Neither property keeps state or takes input,
 * so every read returns the same text.
 */
namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// Has no fields and no constructor logic, and both members return literals. Any instance
    /// therefore yields identical text, and creating several changes nothing about what is run.
    /// </summary>
    public class SqlUpgradeV8120241008 : ISqlUpgrade
    {
        /// <summary>
        /// Returns the same label on every read. This label is separate from the 'db_version' and
        /// 'db_use_version' values that the script writes into system_config, so editing one never
        /// changes the other. REPLACE overwrites an existing row only when `key` is a primary or
        /// unique key; otherwise each run adds more rows.
        /// </summary>
        public string Version { get { return "V8120241008"; } }

        /// <summary>
        /// The script is a verbatim string. It uses only single quotes and backticks, so it needs
        /// no escaping, but any double quote added to the SQL must be written twice. Its DELIMITER
        /// lines are commands of the MySQL command-line client, not SQL statements. The text
        /// therefore works only when whatever runs it interprets DELIMITER; if it were sent as one
        /// plain statement, the server would reject it as a syntax error.
        /// </summary>
        public string Sql
        {
            // The steps run in a fixed order: drop the procedure if it exists, create it, call it,
            // then drop it again. The leading DROP PROCEDURE IF EXISTS lets a rerun succeed when
            // an earlier run stopped before its final DROP. Switching the delimiter to $ keeps the
            // semicolons inside the body from ending CREATE PROCEDURE early, and DELIMITER ;
            // restores the normal terminator before CALL. No error handler is declared, so the
            // first failing statement ends the procedure. As a result, the system_config rows,
            // written last, are reached only after every ALTER has succeeded.
            get
            {
                // Each column addition is guarded by an INFORMATION_SCHEMA check against the
                // schema named 'rmsdb', so a rerun skips columns that already exist. The index on
                // kds_cross_takemeal.order_id sits inside the same guard, so it is created only
                // together with its column and a rerun does not add it again. The MODIFY
                // statements run unguarded and each restates the whole column, leaving exactly the
                // type, nullability, default and comment written here. A negative value cannot fit
                // BIGINT UNSIGNED (0 to 18446744073709551615), and under strict mode such an ALTER
                // fails. Earlier ALTERs stay applied in that case, because each DDL statement
                // commits implicitly.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'dish' AND COLUMN_NAME = 'dish_introduction') THEN
    ALTER TABLE `dish` ADD COLUMN `dish_introduction` VARCHAR(50) COMMENT '商品简介' AFTER `dish_summary`; 
END IF;

IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'dish' AND COLUMN_NAME = 'is_detail_img_slider') THEN
    ALTER TABLE `dish` ADD COLUMN `is_detail_img_slider` tinyint(4) NOT NULL COMMENT '是否开启详情页头图轮播（0-否  1-是）'; 
END IF;

IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'dish' AND COLUMN_NAME = 'is_detail') THEN
    ALTER TABLE `dish` ADD COLUMN `is_detail` tinyint(4) NOT NULL COMMENT '是否开启详情页（0-否  1-是）'; 
END IF;

IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'dish' AND COLUMN_NAME = 'dish_label_pungency_degree') THEN
    ALTER TABLE `dish` ADD COLUMN `dish_label_pungency_degree` mediumint(8) unsigned NOT NULL COMMENT '菜品辣度指数'; 
END IF;

IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'dish' AND COLUMN_NAME = 'dish_label_recommend_level') THEN
    ALTER TABLE `dish` ADD COLUMN `dish_label_recommend_level` mediumint(8) unsigned NOT NULL COMMENT '菜品推荐指数'; 
END IF;

IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'kds_cross_takemeal' AND COLUMN_NAME = 'order_id') THEN
      ALTER TABLE `kds_cross_takemeal` ADD order_id BIGINT NOT NULL DEFAULT '0' COMMENT '订单ID';
      ALTER TABLE `kds_cross_takemeal` ADD KEY idx_order_id(order_id);
END IF;
        
ALTER TABLE `consumption` MODIFY consumption_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY settlement_log_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '交班结算ID';

ALTER TABLE `consumption_coupon_detail` MODIFY consumption_id BIGINT UNSIGNED NOT NULL COMMENT '消费id',
MODIFY payment_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '支付ID';

ALTER TABLE `consumption_deposit` MODIFY consumption_deposit_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY consumption_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消费id';

ALTER TABLE `consumption_deposit_payment` MODIFY deposit_payment_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY consumption_deposit_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '押金主表ID',
MODIFY payment_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '对应的支付Id';

ALTER TABLE `consumption_history` MODIFY consumption_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY settlement_log_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '交班结算ID';

ALTER TABLE `consumption_ims_bom` MODIFY consumption_ims_bom_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY consumption_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消费id';

ALTER TABLE `consumption_member_trade` MODIFY consumption_member_trade_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY consumption_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消费id',
MODIFY consumption_payment_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '付款ID，或为会员消费，则为0';

ALTER TABLE `consumption_message` MODIFY consumption_message_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY order_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消息订单ID';

ALTER TABLE `consumption_message_reader` MODIFY consumption_message_reader_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY consumption_message_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消息ID';

ALTER TABLE `consumption_online_pay` MODIFY consumption_online_pay_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY consumption_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消费id',
MODIFY order_whole_bill_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '订单整单ID',
MODIFY payment_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '支付id';

ALTER TABLE `consumption_online_pay_refund` MODIFY refund_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY consumption_online_pay_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '在线支付ID';

ALTER TABLE `consumption_payment` MODIFY payment_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY consumption_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消费id';

ALTER TABLE `consumption_payment_history` MODIFY payment_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY consumption_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消费id';

ALTER TABLE `consumption_payment_ticket_mapping` MODIFY mapping_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY payment_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '支付id';

ALTER TABLE `consumption_pickup_remind_log` MODIFY id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY consumption_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消费单id';

ALTER TABLE `consumption_pre_settle_log` MODIFY consumption_pre_settle_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY consumption_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消费单id';

ALTER TABLE `consumption_rms_pay_log` MODIFY pay_log_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY consumption_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消费id',
MODIFY consumption_payment_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '付款ID';

ALTER TABLE `consumption_ticket_cache` MODIFY cache_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY whole_bill_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '整单ID';

ALTER TABLE `consumption_ticket_pay_cache` MODIFY ticket_cache_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY consumption_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消费id',
MODIFY payment_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '付款ID';

ALTER TABLE `cross_order_dish` MODIFY cross_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY order_dish_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '对应的点菜ID';

ALTER TABLE `cross_order_dish_history` MODIFY cross_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY order_dish_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '对应的点菜ID';

ALTER TABLE `cross_remind_message` MODIFY message_data_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消息数据id';

ALTER TABLE `cross_takemeal` MODIFY cross_takemeal_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY cross_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消息数据id';

ALTER TABLE `day_settlement` MODIFY day_settlement_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY related_settlement_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '相关日结单号，批量日结时，会指向批量日结的单号';

ALTER TABLE `day_settlement_log` MODIFY day_settlement_log_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY max_consumption_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '最大消费ID，用于判断消费数据是否同步完成';

ALTER TABLE `dining_order` MODIFY order_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY whole_bill_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '整单ID，表示为一个整体',
MODIFY consumption_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消费id';

ALTER TABLE `dining_order_history` MODIFY order_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY whole_bill_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '整单ID，表示为一个整体',
MODIFY consumption_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消费id';

ALTER TABLE `dining_order_extend` MODIFY order_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY consumption_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消费id';

ALTER TABLE `dining_order_extend_history` MODIFY order_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY consumption_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消费id';

ALTER TABLE `dining_order_log` MODIFY dining_order_log_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY order_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '订单id';

ALTER TABLE `dining_order_log_history` MODIFY dining_order_log_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY order_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '订单id';

ALTER TABLE `dining_order_payment` MODIFY dining_order_payment_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY dining_order_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '订单id';

ALTER TABLE `dining_order_timer` MODIFY dining_order_timer_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY dining_order_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '订单id';

ALTER TABLE `dining_table_operate_lock` MODIFY lock_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY whole_bill_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '订单id';

ALTER TABLE `douyin_takeout_order` MODIFY dining_order_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '订单id';

ALTER TABLE `elm_takeout_order` MODIFY dining_order_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '订单id';

ALTER TABLE `cd_takeout_order` MODIFY dining_order_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '订单id';

ALTER TABLE `mt_takeout_order` MODIFY dining_order_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '订单id';

ALTER TABLE `hang_order_dish` MODIFY hang_order_dish_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY order_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '订单id';

ALTER TABLE `kds_cross_remind_message` MODIFY id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY message_data_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消息数据id';

ALTER TABLE `kds_cross_remind_message_device_map` MODIFY map_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY msg_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '主键id';

ALTER TABLE `kds_cross_takemeal` MODIFY cross_takemeal_id BIGINT UNSIGNED NOT NULL COMMENT '主键';

ALTER TABLE `kit_local_prt_queue` MODIFY order_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '订单ID';

ALTER TABLE `ol_kbd_order` MODIFY id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY dining_order_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '订单ID';

ALTER TABLE `ol_yiding_order` MODIFY yiding_order_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY dining_order_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '订单ID';

ALTER TABLE `online_bank_pay` MODIFY online_bank_pay_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY consumption_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消费ID',
MODIFY payment_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '支付ID';

ALTER TABLE `online_order_mapping` MODIFY online_order_mapping_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY consumption_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消费ID',
MODIFY order_whole_bill_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '订单整单ID',
MODIFY order_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '订单ID';

ALTER TABLE `online_payment_mapping` MODIFY online_payment_mapping_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY consumption_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消费ID';

ALTER TABLE `operation_log` MODIFY log_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY bill_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '单据ID';

ALTER TABLE `order_dish` MODIFY order_dish_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY dining_order_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '所属订单ID',
MODIFY belong_order_dish_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '菜品从属于哪个套餐或一品多吃主菜，此值指向的菜品为套餐或主菜，而当此值为非空时，表示套餐或一品多吃中的菜品',
MODIFY return_order_dish_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '退菜对应的ID，若为空表示非退菜',
MODIFY dining_order_log_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '下单日志ID',
MODIFY extend_item_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '扩展外键ID';

ALTER TABLE `order_dish_history` MODIFY order_dish_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY dining_order_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '所属订单ID',
MODIFY belong_order_dish_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '菜品从属于哪个套餐或一品多吃主菜，此值指向的菜品为套餐或主菜，而当此值为非空时，表示套餐或一品多吃中的菜品',
MODIFY return_order_dish_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '退菜对应的ID，若为空表示非退菜',
MODIFY dining_order_log_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '下单日志ID',
MODIFY extend_item_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '扩展外键ID';

ALTER TABLE `order_dish_operation_authorizer` MODIFY operation_authorizer_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY order_dish_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '菜品账单明细ID';

ALTER TABLE `order_dish_operation_authorizer_history` MODIFY operation_authorizer_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY order_dish_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '菜品账单明细ID';

ALTER TABLE `order_dish_request_mapping` MODIFY mapping_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY order_dish_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '菜品账单明细ID',
MODIFY extend_item_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '扩展外键ID';

ALTER TABLE `order_dish_request_mapping_history` MODIFY mapping_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY order_dish_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '菜品账单明细ID',
MODIFY extend_item_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '扩展外键ID';

ALTER TABLE `pre_consumption` MODIFY pre_consumption_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY consumption_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消费ID';

ALTER TABLE `pre_consumption_dish_mapping` MODIFY mapping_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY pre_consumption_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消费ID',
MODIFY order_dish_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '';

ALTER TABLE `pre_consumption_pay_mapping` MODIFY mapping_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY pre_consumption_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消费ID',
MODIFY payment_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'payment_id';

ALTER TABLE `repayment_consumption` MODIFY repayment_consumption_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY consumption_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消费ID';

ALTER TABLE `repayment_consumption_pay` MODIFY repayment_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY repayment_consumption_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '反结账记录id';

ALTER TABLE `repayment_credit_mapping` MODIFY mapping_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY consumption_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消费ID';

ALTER TABLE `ol_book_deposit` MODIFY settlement_log_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消费ID';

ALTER TABLE `settlement_direct_dish_log` MODIFY log_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY settlement_log_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '交班ID';

ALTER TABLE `settlement_estimated_pay` MODIFY settlement_estimated_pay_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY settlement_log_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '交班ID';

ALTER TABLE `settlement_log` MODIFY settlement_log_id BIGINT UNSIGNED NOT NULL COMMENT '主键';

ALTER TABLE `syn_consumption_data` MODIFY syn_consumption_data_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY consumption_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消费单ID';

ALTER TABLE `upload_message_queue` MODIFY upload_message_queue_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY order_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消息订单ID';

ALTER TABLE `upload_order_exception` MODIFY order_exception_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY consumption_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '消费ID';

ALTER TABLE `wemall_takeout_order` MODIFY takeout_order_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY dining_order_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '线下订单ID';

ALTER TABLE `wine_storage_position` MODIFY storage_position_id BIGINT UNSIGNED NOT NULL COMMENT '主键';

ALTER TABLE `wine_storage_save` MODIFY storage_save_id BIGINT UNSIGNED NOT NULL COMMENT '主键';

ALTER TABLE `wine_storage_save_detail` MODIFY save_detail_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY storage_save_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '存酒主表ID',
MODIFY position_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '位置ID';

ALTER TABLE `wine_storage_take` MODIFY storage_take_id BIGINT UNSIGNED NOT NULL COMMENT '主键';

ALTER TABLE `wine_storage_take_detail` MODIFY storage_take_detail_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY storage_take_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '取酒单ID',
MODIFY save_detail_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '对应存酒明细ID';

ALTER TABLE `dish_sale_out` MODIFY dish_sale_out_id BIGINT UNSIGNED NOT NULL COMMENT '';

ALTER TABLE `dish_sale_out_portions` MODIFY dish_sale_out_portions_id BIGINT UNSIGNED NOT NULL COMMENT '';

ALTER TABLE `table_status_mapping` MODIFY dining_order_id BIGINT UNSIGNED NOT NULL COMMENT '';

ALTER TABLE `takeout_delivery` MODIFY takeout_delivery_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY rms_order_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '线下订单ID';

ALTER TABLE `mem_recharge_record` MODIFY consumption_id BIGINT UNSIGNED NOT NULL COMMENT '';

ALTER TABLE `voice_message` MODIFY item_id BIGINT UNSIGNED NOT NULL COMMENT '1,2,4在线订单ID，3线下付款的订单ID';

ALTER TABLE `cooking_sale_out` MODIFY cooking_sale_out_id BIGINT UNSIGNED NOT NULL COMMENT '主键';

ALTER TABLE `mem_recharge_online_pay` MODIFY mem_recharge_online_pay_id BIGINT UNSIGNED NOT NULL COMMENT '主键';

ALTER TABLE `mem_recharge_online_pay_refund` MODIFY refund_id BIGINT UNSIGNED NOT NULL COMMENT '主键',
MODIFY mem_recharge_online_pay_id BIGINT UNSIGNED NOT NULL DEFAULT '0' COMMENT '充值在线支付ID';

ALTER TABLE `table_call` MODIFY order_id BIGINT UNSIGNED NOT NULL COMMENT '订单ID';

replace INTO `system_config`(`key`,`value`,`remark`)
values('db_version','11','');
replace INTO `system_config`(`key`,`value`,`remark`)
values('db_use_version','11.0.1','');

END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
            }
        }
    }
}
