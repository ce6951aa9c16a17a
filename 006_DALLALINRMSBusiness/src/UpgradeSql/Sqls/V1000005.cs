/*
 * Supplies the 1.0.5 upgrade script. It adds two INT columns defaulting to 0, is_modify_num and
 * is_modify_num_with_dish, to bi_request.
 */
namespace DALLALIN.RMS.Business.UpgradeSql.Sqls;
/// <summary>
///
///  升级脚本 1.0.5
/// </summary>
public class V1000005 : IUpgradeSql
{
    public long VersionId => 1000005;

    public string VersionNo => "1.0.5";
    /// <summary>
    /// Only the presence of is_modify_num is checked, so both columns are added together in one
    /// ALTER or not at all.
    /// </summary>
    public string Sql => $@"
DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN

    DECLARE dbName VARCHAR(50);
    SET dbName = '{UpgradeSqlManager.GetDatabaseName()}';

	# pos_order_dish表 添加 u_id字段
    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'bi_request' AND COLUMN_NAME = 'is_modify_num') THEN
        ALTER TABLE `bi_request` 
		ADD `is_modify_num` INT(4) NOT NULL DEFAULT 0 COMMENT '' AFTER `mnemonic_code`,
		ADD  `is_modify_num_with_dish` INT(4) NOT NULL DEFAULT 0 COMMENT '' AFTER `is_modify_num` ;
    END IF;
	
END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;  
";
}
