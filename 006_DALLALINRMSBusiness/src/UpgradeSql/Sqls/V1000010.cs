/*
 * Supplies the 1.0.10 upgrade script, which renames bi_dining_table.qrcode_url to qrcode_base64 as
 * a VARCHAR(4000) column.
 */
namespace DALLALIN.RMS.Business.UpgradeSql.Sqls;
/// <summary>
///
///  升级脚本 1.0.10
/// </summary>
public class V1000010 : IUpgradeSql
{
    public long VersionId => 1000010;

    public string VersionNo => "1.0.10";
    /// <summary>
    /// The test is that the old column exists. Once the rename has run, the test fails, so a rerun
    /// does nothing.
    /// </summary>
    public string Sql => $@"
DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN

    DECLARE dbName VARCHAR(50);
    SET dbName = '{UpgradeSqlManager.GetDatabaseName()}';

	# pos_order_dish表 添加 u_id字段
    IF EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'bi_dining_table' AND COLUMN_NAME = 'qrcode_url') THEN
        ALTER TABLE `bi_dining_table` CHANGE `qrcode_url` `qrcode_base64` VARCHAR(4000) COMMENT ''; 
    END IF;
END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;  
";
}
