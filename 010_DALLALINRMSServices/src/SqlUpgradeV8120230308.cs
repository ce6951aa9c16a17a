/*
 * Supplies a version label and a MySQL script that changes dictionary_data.data_value3 to TEXT.
 */
namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV8120230308 : ISqlUpgrade
    {
        public string Version
        {
            get { return "V8120230308"; }
        }
        public string Sql
        {
            get
            {
                // The MODIFY has no existence check and runs on every execution. It replaces the
                // whole column definition, which leaves a nullable TEXT column.
                return @"
DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';
    
ALTER TABLE `dictionary_data` MODIFY data_value3 TEXT ; 
END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
            }
        }
    }
}
