/*
 * Supplies an upgrade step that adds a nullable VARCHAR(500) yuding_idapi column, default '',
 * after yuding_renshus in both ol_wkl_order and ol_wkl_order_log, so the two tables keep matching
 * order fields.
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
    public class SqlUpgradeV8120250914 : ISqlUpgrade
    {
        /// <summary>
        /// Version
        /// </summary>
        public string Version
        {
            get
            {
                return "20250914";
            }
        }

        /// <summary>
        /// Sql
        /// </summary>
        public string Sql
        {
            get
            {
                // The tables created by SqlUpgradeV8120250830 must exist before this step runs,
                // because ALTER TABLE fails on a missing table. Each addition is skipped when
                // schema rmsdb already has the column. By its comment, the column holds a
                // comma-separated id list.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN

    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'ol_wkl_order' AND COLUMN_NAME = 'yuding_idapi') THEN
ALTER TABLE `ol_wkl_order` ADD COLUMN `yuding_idapi` VARCHAR (500) DEFAULT '' NULL COMMENT '第三方订单ID列表(英文,号分隔)' AFTER `yuding_renshus`;
END IF;

IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_SCHEMA = dbName AND TABLE_NAME = 'ol_wkl_order_log' AND COLUMN_NAME = 'yuding_idapi') THEN
ALTER TABLE `ol_wkl_order_log` ADD COLUMN `yuding_idapi` VARCHAR (500) DEFAULT '' NULL COMMENT '第三方订单ID列表(英文,号分隔)' AFTER `yuding_renshus`;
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
