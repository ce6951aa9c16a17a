/*
 * Supplies the 1.0.13 upgrade script. It adds org_id, brand_id, shop_code and shop_name to
 * pos_consumption_exception, with zero or empty defaults.
 */
namespace DALLALIN.RMS.Business.UpgradeSql.Sqls;
/// <summary>
///
///  升级脚本 1.0.13
/// </summary>
public class V1000013 : IUpgradeSql
{
    public long VersionId => 1000013;

    public string VersionNo => "1.0.13";
    /// <summary>
    /// Only brand_id is checked. All four columns are added in one ALTER, and only when brand_id is
    /// absent, so a table that already has brand_id is left untouched.
    /// </summary>
    public string Sql => $@"
DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN

    DECLARE dbName VARCHAR(50);
    SET dbName = '{UpgradeSqlManager.GetDatabaseName()}';

    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'pos_consumption_exception' AND COLUMN_NAME = 'brand_id') THEN
        ALTER TABLE `pos_consumption_exception` 
          ADD `org_id` BIGINT(20) NOT NULL DEFAULT '0' AFTER `id`,
          ADD `brand_id` BIGINT(20) NOT NULL DEFAULT '0' AFTER `org_id`,
          ADD `shop_code` VARCHAR(20) NOT NULL DEFAULT '' AFTER `brand_id`,
          ADD `shop_name` VARCHAR(50) NOT NULL DEFAULT '' AFTER `shop_code`; 
    END IF;
END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;  
";
}
