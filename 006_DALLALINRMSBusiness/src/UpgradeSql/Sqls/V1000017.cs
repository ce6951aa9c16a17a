/*
 * Supplies the 1.0.17 upgrade script. It adds the DECIMAL(11,2) columns dish_origin_amount and
 * consumption_actual_amount to pos_consumption_exception after dish_num, both defaulting to 0.
 */
namespace DALLALIN.RMS.Business.UpgradeSql.Sqls;
/// <summary>
///
///  升级脚本 1.0.17
/// </summary>
public class V1000017 : IUpgradeSql
{
    public long VersionId => 1000017;

    public string VersionNo => "1.0.17";
    /// <summary>
    /// DELIMITER $ keeps the semicolons inside the procedure body part of one statement.
    /// MySqlScript splits on $ until DELIMITER ; restores the default.
    /// </summary>
    public string Sql => $@"
DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN

    DECLARE dbName VARCHAR(50);
    SET dbName = '{UpgradeSqlManager.GetDatabaseName()}';

    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'pos_consumption_exception' AND COLUMN_NAME = 'dish_origin_amount') THEN
        ALTER TABLE `pos_consumption_exception`
      ADD COLUMN `dish_origin_amount` DECIMAL (11, 2) DEFAULT 0 NOT NULL COMMENT '' AFTER `dish_num`,
      ADD COLUMN `consumption_actual_amount` DECIMAL (11, 2) DEFAULT 0 NOT NULL COMMENT '' AFTER `dish_origin_amount`;
    END IF;
END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;  
";
}
