/*
 * Supplies an upgrade step that redefines ol_kbd_order.deskpeople as a VARCHAR(4000) utf8 column,
 * NOT NULL, with default ''.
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
    public class SqlUpgradeV8120250704 : ISqlUpgrade
    {
        /// <summary>
        /// Version
        /// </summary>
        public string Version
        {
            get
            {
                return "20250704";
            }
        }

        /// <summary>
        /// Sql
        /// </summary>
        public string Sql
        {
            get
            {
                // CHANGE with the same old and new name only redefines the column. Unlike the
                // guarded steps it has no existence check, so the ALTER is issued again with the
                // same definition each time the script runs.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN

    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

    ALTER TABLE `ol_kbd_order` CHANGE `deskpeople` `deskpeople` VARCHAR (4000) CHARSET utf8 COLLATE utf8_general_ci DEFAULT '' NOT NULL COMMENT '桌台和人数对应关系';

END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
            }
        }
    }
}
