/*
 * Supplies an upgrade step that adds index idx_dining_order_id on
 * kds_operation_log.dining_order_id, so queries filtering on that column can use an index.
 */
using System;
using System.Data.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using Newtonsoft.Json;
using System.Web;

namespace DALLALIN.RMS.Services
{
    public class SqlUpgradeV8120250908 : ISqlUpgrade
    {
        /// <summary>
        /// Version
        /// </summary>
        public string Version
        {
            get
            {
                return "20250908";
            }
        }

        /// <summary>
        /// Sql
        /// </summary>
        public string Sql
        {
            get
            {
                // The guard looks up information_schema.statistics by table name and index name.
                // When the index already exists the ALTER is skipped, so a rerun does not try to
                // add a duplicate key name.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN

    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

	IF NOT EXISTS(SELECT 1 FROM information_schema.statistics WHERE table_name = 'kds_operation_log' AND index_name = 'idx_dining_order_id') THEN 
		ALTER TABLE `kds_operation_log` ADD KEY `idx_dining_order_id` (`dining_order_id`);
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
