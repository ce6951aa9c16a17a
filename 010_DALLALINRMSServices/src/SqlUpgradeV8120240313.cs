/*
 * Overwrites the memo of the printer_model row whose model_name is TM-T81, using a temporary
 * stored procedure.
 */
using System;

namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV8120240313 : DALLALIN.RMS.Services.ISqlUpgrade
    {
        public string Version
        {
            get
            {
                return "V8120240313";
            }
        }

        public string Sql
        {
            get
            {
                // The UPDATE has no guard, but it writes the same text each time, so a rerun gives
                // the same result. The verbatim string keeps the memo's line breaks.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

   UPDATE `printer_model` SET memo='TM-T81 
1.不能前台小票打印机与厨单打印机为同一个打印机；
' WHERE `model_name` = 'TM-T81';

END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
            }
        }
    }
}
