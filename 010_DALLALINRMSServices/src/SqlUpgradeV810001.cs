/*
 * Adds an int apply_member_type column, default 1, to bi_price_scheme, mem_coupon_strategy and
 * mem_score_strategy where it is missing. It also registers sync_config_table row 88 if absent and
 * deletes row 68, all inside one procedure with a transaction.
 */
using System;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 会员ID对应价格方案增加会员类型
    /// 实际对应SqlUpgradeV810001脚本内容
    /// </summary>
    public class SqlUpgradeV810001 : ISqlUpgrade
    {
        /// <summary>
        /// Version names the marker file. Changing it makes the script run again on installs that
        /// already ran it.
        /// </summary>
        public string Version => "V8120200722";
        /// <summary>
        /// The column checks look only in schema 'rmsdb'. On any SQL error the exit handler rolls
        /// back and RESIGNALs, so the error reaches ExeUpgrade and no marker is written. Row 88 is
        /// inserted through WHERE NOT EXISTS, so a rerun adds no duplicate. Deleting row 68 again
        /// is harmless.
        /// </summary>
        public string Sql => 
@"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade_v810001$
CREATE PROCEDURE rms_upgrade_v810001()
BEGIN
	DECLARE t_error INT DEFAULT 0;
	DECLARE dbName VARCHAR(50);
	DECLARE EXIT HANDLER FOR SQLEXCEPTION BEGIN SET t_error=1; ROLLBACK; RESIGNAL; END;
	SET dbName = 'rmsdb';
	START TRANSACTION;  		

	#会员
	IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'bi_price_scheme' AND COLUMN_NAME = 'apply_member_type') THEN
		ALTER TABLE bi_price_scheme ADD `apply_member_type` int(10) NOT NULL DEFAULT 1 COMMENT '适用会员,1为普通会员,2付费会员,3为普通+付费会员';
	END IF;	 
	IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'mem_coupon_strategy' AND COLUMN_NAME = 'apply_member_type') THEN
		ALTER TABLE mem_coupon_strategy ADD `apply_member_type` int(10) NOT NULL DEFAULT 1 COMMENT '适用会员,1为普通会员,2付费会员,3为普通+付费会员';
	END IF;	 
	IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'mem_score_strategy' AND COLUMN_NAME = 'apply_member_type') THEN
		ALTER TABLE mem_score_strategy ADD `apply_member_type` int(10) NOT NULL DEFAULT 1 COMMENT '适用会员,1为普通会员,2付费会员,3为普通+付费会员';
	END IF;	  

	INSERT INTO `sync_config_table` (`id`, `name`, `version`, `select_sql`, `update_sql`, `database_code`, `target_table_name`, `primary_key`, `target_primary_key`) 
	SELECT '88','bi_price_scheme_member_type_mapping','1','','','',NULL,'price_scheme_member_type_id','' FROM DUAL WHERE NOT EXISTS (SELECT `id` FROM `sync_config_table` WHERE `id`='88');

    DELETE FROM `sync_config_table` WHERE `id` = 68;

	IF t_error = 1 THEN
		ROLLBACK;
	ELSE
		COMMIT;
	END IF;	
	
END$
DELIMITER ;

CALL rms_upgrade_v810001();
DROP PROCEDURE rms_upgrade_v810001;
";
    }
}
