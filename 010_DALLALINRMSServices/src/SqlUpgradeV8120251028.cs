/*
 * Supplies an upgrade step that adds two columns: ol_takeout.self_taken_method, a TINYINT
 * defaulting to 1 placed after self_taken, and bm_time_charge_offer.first_time_not_charge_alone, a
 * TINYINT flag defaulting to 0 placed after first_time_amount.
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
    public class SqlUpgradeV8120251028 : ISqlUpgrade
    {
        /// <summary>
        /// Version
        /// </summary>
        public string Version
        {
            get
            {
                return "20251028";
            }
        }

        /// <summary>
        /// Sql
        /// </summary>
        public string Sql
        {
            get
            {
                // Both additions are NOT NULL, so existing rows receive the default. Each runs
                // only when schema rmsdb lacks that column. The AFTER clauses need self_taken and
                // first_time_amount to already exist in their tables, or the ALTER fails.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN

    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'ol_takeout' AND COLUMN_NAME = 'self_taken_method') THEN
        ALTER TABLE `ol_takeout` ADD COLUMN `self_taken_method` TINYINT(4) DEFAULT 1 NOT NULL COMMENT '第三方订单ID列表(英文,号分隔' AFTER `self_taken`;
    END IF;

  	IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'bm_time_charge_offer' AND COLUMN_NAME = 'first_time_not_charge_alone') THEN
		ALTER TABLE `bm_time_charge_offer` ADD `first_time_not_charge_alone` TINYINT(4) DEFAULT 0 NOT NULL COMMENT '首时长不单独计费' AFTER `first_time_amount`;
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
