/*
 * Adds an idx_ticket_id index on consumption_payment_ticket_mapping.ticket_id when no index of
 * that name exists.
 */
using System;

namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV8120210121 : ISqlUpgrade
    {
        public string Version => "V8120210121";
        /// <summary>
        /// The check matches only table and index name, so an index already called idx_ticket_id on
        /// any column stops the ALTER.
        /// </summary>
        public string Sql => 
@"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';
    IF NOT EXISTS(SELECT 1 FROM information_schema.statistics WHERE table_name = 'consumption_payment_ticket_mapping' AND index_name = 'idx_ticket_id') THEN 
		alter table `consumption_payment_ticket_mapping` add key idx_ticket_id(ticket_id);
	END IF;
END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
    }
}
