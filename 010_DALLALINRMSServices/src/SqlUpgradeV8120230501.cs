/*
 * Supplies a version label and a MySQL script that creates two tables. The first, ol_kbd_order,
 * holds booking details linked to the local booking and dining order ids. The second,
 * ol_kbd_upload_task, is a list of upload tasks with a status and an error message. Each CREATE
 * has its own IF NOT EXISTS, so a rerun creates only a table that is still missing and leaves an
 * existing one unchanged.
 */
namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV8120230501 : ISqlUpgrade
    {
        public string Version
        {
            get { return "V8120230501"; }
        }
        public string Sql
        {
            get
            {
                // In ol_kbd_order, DeskIds holds several ids in one comma-separated string and
                // ReservationMoney is a VARCHAR, so the database does no type checking on either.
                // MealTime is the only date column that may be NULL. The idx_upload_status key
                // lets queries that filter tasks by upload_status avoid a full table scan. The
                // numeric codes for task_type and upload_status are listed in the column COMMENTs,
                // and time_stamp is refreshed on every update.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

CREATE TABLE IF NOT EXISTS `ol_kbd_order` (
  `id` INT(10) UNSIGNED NOT NULL AUTO_INCREMENT COMMENT '客必得订单id',
  `pos_book_id` INT(10) NOT NULL DEFAULT '0' COMMENT '线下预定单id',
  `dining_order_id` INT(10) NOT NULL DEFAULT '0' COMMENT '线下订单id',
  `OrderId` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '预订单唯一标识(Guid)',
  `order_status` TINYint(4) NOT NULL DEFAULT '0' COMMENT '订单状态(1-待预订 2-预订失败 3-预订成功 4-取消预定 5-入座 6-结账)',
  `DeskIds` VARCHAR(500) NOT NULL DEFAULT '' COMMENT '桌位号唯一标识（Guid，多个使用逗号隔开）',
  `CustomerName` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '客户名称',
  `Telephone` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '客户手机号',
  `Gender` int(10) NOT NULL DEFAULT '0' COMMENT '客户性别 0：先生 1：女士',
  `Favor` VARCHAR(200) NOT NULL DEFAULT '' COMMENT '备注',
  `Company` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '客户单位',
  `People` int(10) NOT NULL DEFAULT '0' COMMENT '订单客户就餐人数',
  `MealTime` DATETIME DEFAULT NULL COMMENT '预定时间',
  `BookSales` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '负责接待的销售名称',
  `Operator` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '操作者姓名',
  `OrderType` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '订单类型：答谢宴,庆祝宴,婚宴,政府机构活动,同学宴晋升宴,公益活动,订婚宴,生日宴（19-59岁）,路演/投资沙龙,公司年会,满月宴',
  `ReservationMoney` VARCHAR(20) NOT NULL DEFAULT '' COMMENT '订金',
  `deskpeople` VARCHAR(500) NOT NULL DEFAULT '' COMMENT '桌台和人数对应关系',
  `Mealstandard` VARCHAR(50) NOT NULL DEFAULT '' COMMENT '餐标',
  `status_code` TINYint(4) NOT NULL DEFAULT '1' COMMENT '状态（0：删除，1：有效，2：回收站）',
  `created_on` DATETIME NOT NULL COMMENT '创建时间',
  `created_by` MEDIUMINT(8) UNSIGNED NOT NULL DEFAULT '0' COMMENT '创建人',
  `modified_on` DATETIME NOT NULL COMMENT '修改时间',
  `modified_by` MEDIUMINT(8) UNSIGNED NOT NULL DEFAULT '0' COMMENT '修改人',
  `sync_status` TINYint(4) NOT NULL DEFAULT '0' COMMENT '同步状态，0：需要同步，127：不需要同步',
  `time_stamp` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (`id`)
) ENGINE=INNODB DEFAULT CHARSET=utf8;


CREATE TABLE IF NOT EXISTS `ol_kbd_upload_task` (
  `id` INT(11) UNSIGNED NOT NULL AUTO_INCREMENT COMMENT '主键id',
  `task_type` TINYint(4) NOT NULL DEFAULT '0' COMMENT '上传任务类型(1-线下开台 2-取消开台 3-线下换台 4-线下预订 5-取消预订 6-预订入座 7-线下结账)',
  `upload_param` VARCHAR(500) NOT NULL DEFAULT '' COMMENT '上传任务中的参数',
  `upload_status` TINYint(4) NOT NULL DEFAULT '0' COMMENT '上传状态(0-未同步 1-同步成功 2-同步失败)',
  `error_msg` VARCHAR(100) NOT NULL DEFAULT '' COMMENT '上传错误原因',
  `status_code` TINYint(4) NOT NULL DEFAULT '1' COMMENT '状态（0：删除，1：有效，2：回收站）',
  `created_on` DATETIME NOT NULL COMMENT '创建时间',
  `created_by` MEDIUMINT(8) UNSIGNED NOT NULL DEFAULT '0' COMMENT '创建人',
  `modified_on` DATETIME NOT NULL COMMENT '修改时间',
  `modified_by` MEDIUMINT(8) UNSIGNED NOT NULL DEFAULT '0' COMMENT '修改人',
  `sync_status` TINYint(4) NOT NULL DEFAULT '0' COMMENT '同步状态，0：需要同步，127：不需要同步',
  `time_stamp` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (`id`),
  KEY `idx_upload_status` (`upload_status`)
) ENGINE=INNODB DEFAULT CHARSET=utf8;

END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
            }
        }
    }
}
