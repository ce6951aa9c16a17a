/*
 * Adds message_data after message_text in kds_cross_remind_message, plus an index on order_id,
 * only when INFORMATION_SCHEMA shows no message_data column in the schema named by dbName.
 */
using System;

namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV8120241230 : ISqlUpgrade
    {
        public string Version
        {
            get { return "V8120241230"; }
        }

        public string Sql
        {
            get
            {
                // Both ALTERs sit under the one column check, so the index is added only in the
                // same pass that adds the column.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';
    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'kds_cross_remind_message' AND COLUMN_NAME = 'message_data') THEN
        ALTER TABLE `kds_cross_remind_message` ADD message_data TEXT DEFAULT NULL COMMENT '消息内容' AFTER `message_text`;
        ALTER TABLE kds_cross_remind_message ADD KEY idx_order_id(`order_id`);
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
