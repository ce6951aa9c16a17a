/*
 * Supplies the upgrade step that adds an integer is_b_data column, default 0, after no_score in
 * both consumption and consumption_history, so the live and history tables keep the same layout.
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
    public class SqlUpgradeV8120250428 : ISqlUpgrade
    {
        /// <summary>
        /// Version
        /// </summary>
        public string Version
        {
            get
            {
                return "20250428";
            }
        }

        /// <summary>
        /// Sql
        /// </summary>
        public string Sql
        {
            get
            {
                // Each ALTER runs only when INFORMATION_SCHEMA shows the column is missing from
                // schema rmsdb, so a second run adds nothing. The IF blocks are why the work sits
                // inside a stored procedure: MySQL allows IF only in stored programs.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN
    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'consumption' AND COLUMN_NAME = 'is_b_data') THEN
        ALTER TABLE `consumption` ADD COLUMN `is_b_data` INT(11) NOT NULL DEFAULT '0' COMMENT '数据管理 是否b店数据' AFTER `no_score`;
    END IF;

    IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'consumption_history' AND COLUMN_NAME = 'is_b_data') THEN
        ALTER TABLE consumption_history ADD COLUMN `is_b_data` INT(11) NOT NULL DEFAULT '0' COMMENT '数据管理 是否b店数据' AFTER `no_score`;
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
