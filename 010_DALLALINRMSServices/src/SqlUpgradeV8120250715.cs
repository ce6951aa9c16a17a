/*
 * Supplies an upgrade step that redefines ol_takeout.merchant_completable_time as a NOT NULL
 * DATETIME with default '0001-01-01 00:00:00'.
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
    public class SqlUpgradeV8120250715 : ISqlUpgrade
    {
        /// <summary>
        /// Version
        /// </summary>
        public string Version
        {
            get
            {
                return "20250715";
            }
        }

        /// <summary>
        /// Sql
        /// </summary>
        public string Sql
        {
            get
            {
                // CHANGE keeps the column name and changes only its definition. There is no guard,
                // so each run reapplies it. Rows inserted without this column get the year-one
                // default instead of NULL.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN

    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

    ALTER TABLE `ol_takeout` CHANGE `merchant_completable_time` `merchant_completable_time` DATETIME DEFAULT '0001-01-01 00:00:00' NOT NULL COMMENT '商家可标识为完成的时间';

END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
            }
        }
    }
}
