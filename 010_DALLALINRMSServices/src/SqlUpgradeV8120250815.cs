/*
 * Supplies an upgrade step that redefines kds_cross_order_dish.cooking_desc as a NOT NULL
 * VARCHAR(4000) with charset utf8, collation utf8_general_ci and default ''.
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
    public class SqlUpgradeV8120250815 : ISqlUpgrade
    {
        /// <summary>
        /// Version
        /// </summary>
        public string Version
        {
            get
            {
                return "20250815";
            }
        }

        /// <summary>
        /// Sql
        /// </summary>
        public string Sql
        {
            get
            {
                // This follows the same unguarded CHANGE pattern as ol_kbd_order.deskpeople, so
                // each run issues the ALTER again. The explicit CHARSET and COLLATE set the
                // column's own encoding rather than leaving it to the table default.
                return @"DELIMITER $
DROP PROCEDURE IF EXISTS rms_upgrade$
CREATE PROCEDURE rms_upgrade()
BEGIN

    DECLARE dbName VARCHAR(50);
    SET dbName = 'rmsdb';

    ALTER TABLE `kds_cross_order_dish` CHANGE `cooking_desc` `cooking_desc` VARCHAR (4000) CHARSET utf8 COLLATE utf8_general_ci DEFAULT '' NOT NULL COMMENT '菜品做法描述';

END$
DELIMITER ;

CALL rms_upgrade();
DROP PROCEDURE rms_upgrade;
";
            }
        }
    }
}
