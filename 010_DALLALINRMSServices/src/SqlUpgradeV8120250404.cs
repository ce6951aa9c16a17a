/*
 * Supplies one schema upgrade step through ISqlUpgrade as two strings: a version label and a MySQL
 * script. The script creates a throwaway procedure, calls it and then drops it. Inside the
 * procedure it creates two InnoDB tables: ol_yms_order, keyed by a bigint that the inserting code
 * must supply, and ol_yms_order_upload, keyed by an auto-increment id. Both CREATE statements use
 * IF NOT EXISTS, so a second run leaves existing tables and their rows untouched and never changes
 * a table that already exists with a different layout.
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
    public class SqlUpgradeV8120250404 : ISqlUpgrade
    {
        /// <summary>
        /// Version
        /// </summary>
        public string Version
        {
            get
            {
                // The eight-digit label is fixed for this class. Each upgrade class in this folder
                // returns its own label, and the class name ends in the same digits.
                return "20250404";
            }
        }

        /// <summary>
        /// Sql
        /// </summary>
        public string Sql
        {
            get
            {
                // DELIMITER $ makes $ end statements, so the semicolons inside the body stay part
                // of CREATE PROCEDURE; DELIMITER ; restores the default before CALL. DROP
                // PROCEDURE IF EXISTS clears a procedure of the same name left from an earlier
                // run, and the final DROP removes this one after it is called. ol_yms_order has no
                // AUTO_INCREMENT, so every insert must provide yms_order_id. The upload table
                // generates its own id. In both tables, MySQL refreshes time_stamp on every row
                // update through ON UPDATE CURRENT_TIMESTAMP.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    
    CREATE TABLE IF NOT EXISTS `ol_yms_order` (
  `yms_order_id` bigint(20) unsigned NOT NULL COMMENT '主键',
  `pos_book_id` int(10) NOT NULL DEFAULT '0' COMMENT '线下预定单id',
  `dining_order_id` bigint(20) unsigned NOT NULL DEFAULT '0' COMMENT '订单ID',
  `resv_order` varchar(50) NOT NULL DEFAULT '' COMMENT '订单编号',
  `resv_date` datetime DEFAULT NULL COMMENT '预定时间',
  `area_code` varchar(20) NOT NULL DEFAULT '' COMMENT '区域编码',
  `table_code` varchar(20) NOT NULL DEFAULT '' COMMENT '桌台编号',
  `resv_num` int(4) NOT NULL DEFAULT '0' COMMENT '预定人数',
  `vip_phone` varchar(20) NOT NULL DEFAULT '' COMMENT '客户手机号',
  `vip_name` varchar(20) NOT NULL DEFAULT '' COMMENT '客户名称',
  `vip_sex` varchar(10) NOT NULL DEFAULT '' COMMENT '客户性别',
  `remark` varchar(200) NOT NULL DEFAULT '' COMMENT '客户备注',
  `meal_type_code` varchar(20) NOT NULL DEFAULT '' COMMENT '班次代码（网页后台手动添加）',
  `meal_type_name` varchar(20) NOT NULL DEFAULT '' COMMENT '班次名称（网页后台手动添加）',
  `app_user_code` varchar(20) NOT NULL DEFAULT '' COMMENT '销售员代码（网页后台手动添加）',
  `app_user_name` varchar(20) NOT NULL DEFAULT '' COMMENT '销售员名称（网页后台手动添加）',
  `is_dish` tinyint(4) NOT NULL DEFAULT '0' COMMENT '是否点菜(1-是 0-不是)',
  `order_type` tinyint(4) NOT NULL DEFAULT '0' COMMENT '订单类型(1-普通订单，2-宴会订单)',
  `pay_type` tinyint(4) NOT NULL DEFAULT '0' COMMENT '定金方式(1-现金 2-刷卡 3-第三方)',
  `detail` mediumtext COMMENT '订单明细',
  `order_create_time` datetime DEFAULT NULL COMMENT '订单创建时间',
  `order_confirm_time` datetime DEFAULT NULL COMMENT '订单确认时间',
  `order_status` tinyint(4) NOT NULL DEFAULT '0' COMMENT '订单状态(1-预订 2-入座 3-结账 4-退订 6-换桌)',
  `status_code` tinyint(4) NOT NULL DEFAULT '1' COMMENT '状态（0：删除，1：有效，2：回收站）',
  `created_on` datetime NOT NULL COMMENT '创建时间',
  `created_by` mediumint(8) unsigned NOT NULL DEFAULT '0' COMMENT '创建人',
  `modified_on` datetime NOT NULL COMMENT '修改时间',
  `modified_by` mediumint(8) unsigned NOT NULL DEFAULT '0' COMMENT '修改人',
  `sync_status` tinyint(4) NOT NULL DEFAULT '0' COMMENT '同步状态，0：需要同步，127：不需要同步',
  `time_stamp` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (`yms_order_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

CREATE TABLE IF NOT EXISTS `ol_yms_order_upload` (
  `yms_order_upload_id` int(11) unsigned NOT NULL AUTO_INCREMENT COMMENT 'id',
  `upload_type` tinyint(4) NOT NULL DEFAULT '0' COMMENT '上传任务类型(1-线下开台 2-取消开台 3-线下换台 4-线下预订 5-取消预订 6-预订入座 7-线下结账)',
  `upload_param` varchar(500) COLLATE utf8_unicode_ci NOT NULL DEFAULT '' COMMENT '上传任务中的参数',
  `upload_status` tinyint(4) NOT NULL DEFAULT '0' COMMENT '上传状态(0-未同步 1-同步成功 2-同步失败)',
  `error_msg` varchar(100) COLLATE utf8_unicode_ci NOT NULL DEFAULT '' COMMENT '上传错误原因',
  `status_code` tinyint(4) NOT NULL DEFAULT '1' COMMENT '状态（0：删除，1：有效，2：回收站）',
  `created_on` datetime NOT NULL COMMENT '创建时间',
  `created_by` mediumint(8) unsigned NOT NULL DEFAULT '0' COMMENT '创建人',
  `modified_on` datetime NOT NULL COMMENT '修改时间',
  `modified_by` mediumint(8) unsigned NOT NULL DEFAULT '0' COMMENT '修改人',
  `sync_status` tinyint(4) NOT NULL DEFAULT '0' COMMENT '同步状态，0：需要同步，127：不需要同步',
  `time_stamp` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (`yms_order_upload_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8 COLLATE=utf8_unicode_ci;

    
END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
            }
        }
    }
}
