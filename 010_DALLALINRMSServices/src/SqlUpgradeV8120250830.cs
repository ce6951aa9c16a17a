/*
 * Supplies an upgrade step that creates three tables. ol_wkl_order holds one row per order id.
 * ol_wkl_order_log holds the same order fields plus an auto-increment id and an is_done flag.
 * ol_wkl_order_upload records upload tasks with their type, parameter text, status and error
 * message. Each CREATE uses IF NOT EXISTS, so a rerun keeps existing tables as they are. According
 * to their column comments, yuding_areas, yuding_areasapi, yuding_zuoshus and yuding_renshus hold
 * comma-separated lists.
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
    public class SqlUpgradeV8120250830 : ISqlUpgrade
    {
        /// <summary>
        /// Version
        /// </summary>
        public string Version
        {
            get
            {
                return "20250830";
            }
        }

        /// <summary>
        /// Sql
        /// </summary>
        public string Sql
        {
            get
            {
                // ol_wkl_order is keyed by yuding_id with no AUTO_INCREMENT, so each order id maps
                // to one row and writers must supply it. The log table gets a fresh id on each
                // insert, so the same yuding_id can appear there many times. Most columns in these
                // two tables are nullable with defaults, and their time_stamp has no ON UPDATE, so
                // it keeps the insert time. By their comments the per-table lists line up by
                // position: yuding_areas '11,12' with yuding_renshus '6,8' describes two tables
                // seating 6 and 8. The decimal(11,2) amounts keep two fractional digits, up to
                // 999999999.99.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN

    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

CREATE TABLE if not exists `ol_wkl_order` (
  `yuding_id` int(11) unsigned NOT NULL DEFAULT '0' COMMENT '订单id',
  `pos_book_id` int(11) NOT NULL DEFAULT '0' COMMENT '线下预定单id',
  `dining_order_id` bigint(20) NOT NULL DEFAULT '0' COMMENT '订单ID',
  `yuding_date` datetime DEFAULT NULL COMMENT '用餐日期',
  `yuding_shiduan` varchar(50) DEFAULT '' COMMENT '餐段(上午，午餐，下午茶，晚餐，宵夜)',
  `yuding_ddtime` varchar(50) DEFAULT '' COMMENT '用餐时间',
  `yuding_username` varchar(50) DEFAULT '' COMMENT '姓名',
  `yuding_usertel` varchar(50) DEFAULT '' COMMENT '手机',
  `yuding_sex` varchar(50) DEFAULT '' COMMENT '性别',
  `login_name1` varchar(50) DEFAULT '' COMMENT '销售人员',
  `yuding_zuoshu` int(10) DEFAULT '0' COMMENT '总桌数',
  `yuding_renshu` int(10) DEFAULT '0' COMMENT '总人数',
  `yuding_canbiao` decimal(11,2) DEFAULT '0.00' COMMENT '餐标',
  `yuding_moneyd` decimal(11,2) DEFAULT '0.00' COMMENT '订金',
  `yuding_areas` varchar(500) DEFAULT '' COMMENT '桌台列表旺客来ID(英文,号分隔)',
  `yuding_areasapi` varchar(500) DEFAULT '' COMMENT '桌台列表第三方ID(英文,号分隔)',
  `yuding_zuoshus` varchar(500) DEFAULT '' COMMENT '每个桌台的桌数(英文,号分隔)',
  `yuding_renshus` varchar(500) DEFAULT '' COMMENT '每个桌台的人数(英文,号分隔)',
  `yuding_statu` int(10) DEFAULT '0' COMMENT '订单状态 -2-丢单 -1-撤销 2-预留 3-预订 4-核餐 5-客到 6-翻台 7-回访',
  `menulist` longtext COMMENT '菜品列表',
  `created_on` datetime DEFAULT NULL COMMENT '创建时间',
  `modify_on` datetime DEFAULT NULL COMMENT '修改时间',
  `status_code` int(4) DEFAULT '1' COMMENT '有效状态(1-有效 0-无效)',
  `sync_status` int(4) DEFAULT '0' COMMENT '同步状态，0：需要同步，127：不需要同步',
  `time_stamp` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP COMMENT '时间戳',
  PRIMARY KEY (`yuding_id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

CREATE TABLE if not exists `ol_wkl_order_log` (
  `id` int(11) unsigned NOT NULL AUTO_INCREMENT COMMENT '订单日志id',
  `is_done` int(4) DEFAULT '0' COMMENT '是否已经处理(0-未处理 1-已处理)',
  `yuding_id` int(11) DEFAULT '0' COMMENT '订单id',
  `yuding_date` datetime DEFAULT NULL COMMENT '用餐日期',
  `yuding_shiduan` varchar(50) DEFAULT '' COMMENT '餐段(上午，午餐，下午茶，晚餐，宵夜)',
  `yuding_ddtime` varchar(50) DEFAULT '' COMMENT '用餐时间',
  `yuding_username` varchar(50) DEFAULT '' COMMENT '姓名',
  `yuding_usertel` varchar(50) DEFAULT '' COMMENT '手机',
  `yuding_sex` varchar(50) DEFAULT '' COMMENT '性别',
  `login_name1` varchar(50) DEFAULT '' COMMENT '销售人员',
  `yuding_zuoshu` int(10) DEFAULT '0' COMMENT '总桌数',
  `yuding_renshu` int(10) DEFAULT '0' COMMENT '总人数',
  `yuding_canbiao` decimal(11,2) DEFAULT '0.00' COMMENT '餐标',
  `yuding_moneyd` decimal(11,2) DEFAULT '0.00' COMMENT '订金',
  `yuding_areas` varchar(500) DEFAULT '' COMMENT '桌台列表旺客来ID(英文,号分隔)',
  `yuding_areasapi` varchar(500) DEFAULT '' COMMENT '桌台列表第三方ID(英文,号分隔)',
  `yuding_zuoshus` varchar(500) DEFAULT '' COMMENT '每个桌台的桌数(英文,号分隔)',
  `yuding_renshus` varchar(500) DEFAULT '' COMMENT '每个桌台的人数(英文,号分隔)',
  `yuding_statu` int(10) DEFAULT '0' COMMENT '订单状态 -2-丢单 -1-撤销 2-预留 3-预订 4-核餐 5-客到 6-翻台 7-回访',
  `menulist` longtext COMMENT '菜品列表',
  `created_on` datetime DEFAULT NULL COMMENT '创建时间',
  `modify_on` datetime DEFAULT NULL COMMENT '修改时间',
  `status_code` int(4) DEFAULT '1' COMMENT '有效状态(1-有效 0-无效)',
  `sync_status` int(4) DEFAULT '0' COMMENT '同步状态，0：需要同步，127：不需要同步',
  `time_stamp` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP COMMENT '时间戳',
  PRIMARY KEY (`id`)
) ENGINE=InnoDB DEFAULT CHARSET=utf8;

CREATE TABLE if not exists `ol_wkl_order_upload` (
  `wkl_order_upload_id` int(11) unsigned NOT NULL AUTO_INCREMENT COMMENT 'id',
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
  PRIMARY KEY (`wkl_order_upload_id`)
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
