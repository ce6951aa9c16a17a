/*
 * Adds the is_play_voice flag column to remind_message using a single-use stored procedure that is
 * created, called and dropped.
 */
using System;

namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV8120230831 : DALLALIN.RMS.Services.ISqlUpgrade
    {
        public string Version
        {
            get
            {
                return "V8120230831";
            }
        }

        public string Sql
        {
            get
            {
                // The INFORMATION_SCHEMA check in schema rmsdb skips the ALTER once the column
                // exists. Existing messages get the default 0.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'remind_message' AND COLUMN_NAME = 'is_play_voice') THEN
    Alter table `remind_message` add column `is_play_voice` TINYint(4) DEFAULT 0 NOT NULL COMMENT '是否已经播放过语音' after `message_text`;
END IF;	   

END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
            }
        }
    }
}
