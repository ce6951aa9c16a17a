/*
 * Supplies the 1.0.4 upgrade script. It adds a nullable VARCHAR(50) column u_id to pos_order_dish
 * after request_price_type, but only when INFORMATION_SCHEMA shows the column is missing, so
 * running it again changes nothing.
 */
namespace DALLALIN.RMS.Business.UpgradeSql.Sqls;
/// <summary>
///
///  升级脚本 1.0.4
/// </summary>
public class V1000004 : IUpgradeSql
{
    public long VersionId => 1000004;

    public string VersionNo => "1.0.4";
    /// <summary>
    /// MySQL allows IF only inside a stored program, so the check is wrapped in a temporary
    /// procedure that is called and then dropped.
    /// </summary>
    public string Sql => $@"
DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN

    DECLARE dbName VARCHAR(50);
    SET dbName = '{UpgradeSqlManager.GetDatabaseName()}';

	# pos_order_dish表 添加 u_id字段
    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'pos_order_dish' AND COLUMN_NAME = 'u_id') THEN
        ALTER TABLE `pos_order_dish` ADD COLUMN `u_id` VARCHAR (50) NULL COMMENT 'uid' AFTER `request_price_type`;
    END IF;
	
END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;    
";
}
