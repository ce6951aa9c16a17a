/*
 * Supplies a version label and a MySQL script that creates ol_yiding_order_upload. The table is a
 * list of upload tasks, each with a type, a parameter string, a status and an error message.
 */
namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV8120230316 : ISqlUpgrade
    {
        public string Version
        {
            get { return "V8120230316"; }
        }

        public string Sql
        {
            get
            {
                // IF NOT EXISTS leaves an existing table untouched, even if its columns differ
                // from this definition. created_on and modified_on are NOT NULL with no default,
                // so inserts are expected to supply them. MySQL sets time_stamp on insert and
                // refreshes it on every update.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';
    
CREATE TABLE IF NOT EXISTS `ol_yiding_order_upload` (
  `yiding_order_upload_id` int(11) unsigned NOT NULL AUTO_INCREMENT COMMENT 'id',
  `upload_type` TINYint(4) NOT NULL DEFAULT '0' COMMENT '上传任务类型(1-线下开台 2-取消开台 3-线下换台 4-线下预订 5-取消预订 6-预订入座 7-线下结账)',
  `upload_param` varchar(500) COLLATE utf8_unicode_ci NOT NULL DEFAULT '' COMMENT '上传任务中的参数',
  `upload_status` TINYint(4) NOT NULL DEFAULT '0' COMMENT '上传状态(0-未同步 1-同步成功 2-同步失败)',
  `error_msg` varchar(100) COLLATE utf8_unicode_ci NOT NULL DEFAULT '' COMMENT '上传错误原因',
  `status_code` TINYint(4) NOT NULL DEFAULT '1' COMMENT '状态（0：删除，1：有效，2：回收站）',
  `created_on` datetime NOT NULL COMMENT '创建时间',
  `created_by` mediumint(8) unsigned NOT NULL DEFAULT '0' COMMENT '创建人',
  `modified_on` datetime NOT NULL COMMENT '修改时间',
  `modified_by` mediumint(8) unsigned NOT NULL DEFAULT '0' COMMENT '修改人',
  `sync_status` TINYint(4) NOT NULL DEFAULT '0' COMMENT '同步状态，0：需要同步，127：不需要同步',
  `time_stamp` timestamp NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (`yiding_order_upload_id`)
) ENGINE=InnoDB AUTO_INCREMENT=4 DEFAULT CHARSET=utf8 COLLATE=utf8_unicode_ci;      

END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
            }
        }
    }
}
