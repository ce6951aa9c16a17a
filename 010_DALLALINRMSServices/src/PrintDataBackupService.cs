/*
 * Backs up and restores a POS's printer, print-format and kitchen-offer tables through the
 * PosDataBackupService base class. UploadData collects current rows from the business singletons
 * into a PrintBackupData snapshot and passes it to the base upload. RestoreBackupData reads a
 * stored snapshot by id and checks it has at least 100 format items. It then empties the target
 * tables and re-inserts every list inside one transaction, replacing only the dictionary settings
 * whose keys appear in the snapshot.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// Passes 1 to the base constructor; the base class decides what that value controls.
    /// </summary>
    public class PrintDataBackupService : PosDataBackupService
    {
        public const int MAX_BACKUP_COUNT = 5;

        public PrintDataBackupService()
            : base(1)
        { }

        /// <summary>
        /// Builds the snapshot from eleven Find/Get calls on PrintBiz, PrinterBrandBiz and
        /// PrinterModelBiz, one per list property.
        /// </summary>
        PrintBackupData GetBackData()
        {
            return new PrintBackupData
            {
                ListAreaInfo = PrintBiz.Instance.FindPrintBillAreaList(),
                ListPrinter = PrintBiz.Instance.FindPrinterList(),
                ListPrinterBrand = PrinterBrandBiz.Instance.FindPrinterBrandInfoList(),
                ListPrinterModel = PrinterModelBiz.Instance.FindPrinterModelInfoList(),
                ListPrintMaster = PrintBiz.Instance.FindPrintFormatMasterList(),
                ListPrintItem = PrintBiz.Instance.FindPrintFormatItemList(),
                ListPrintMasterDetail = PrintBiz.Instance.FindPrintFormatDetailList(),
                ListPrintCustomDetail = PrintBiz.Instance.FindAllPrintFormatItemCustomDetailList(),
                ListKitOffer = PrintBiz.Instance.GetPrtKitOfferList(),
                ListKitOfferDetail = PrintBiz.Instance.GetAllKitOfferDetailList(),
                ListKitOfferExtend = PrintBiz.Instance.GetPrtKitOfferExtendList()
            };
        }
        /// <summary>
        /// Returns whatever the base UploadData overload reports for the freshly gathered snapshot.
        /// </summary>
        public bool UploadData()
        {
            PrintBackupData backup = GetBackData();
            return this.UploadData(backup);
        }

        /// <summary>
        /// Snapshot shape shared by upload and restore; RestoreBackupData reads each list back into
        /// the table of the matching entity type.
        /// </summary>
        public class PrintBackupData
        {
            public List<PrintBillAreaVModel> ListAreaInfo { get; set; }
            public List<PosPrinterInfo> ListPrinter { get; set; }
            public List<PrinterBrandInfo> ListPrinterBrand { get; set; }
            public List<PrinterModelInfo> ListPrinterModel { get; set; }
            public List<PosPrintFormatMasterInfo> ListPrintMaster { get; set; }
            public List<PosPrintFormatItemInfo> ListPrintItem { get; set; }
            public List<PosPrintFormatDetailInfo> ListPrintMasterDetail { get; set; }
            public List<PosPrintFormatItemCustomDetailsInfo> ListPrintCustomDetail { get; set; }
            public List<PosKitchenOfferInfo> ListKitOffer { get; set; }
            public List<PosKitchenOfferDetailInfo> ListKitOfferDetail { get; set; }
            public List<PosKitchenOfferExtendInfo> ListKitOfferExtend { get; set; }

            /// <summary>
            /// May be null in a stored backup; restore treats null as an empty list.
            /// </summary>
            public List<DictionaryDataInfo> PrintSettings { get; set; }
        }
        public void RestoreBackupData(int backupId)
        {
            PrintBackupData backup = this.GetRestoreBackupData<PrintBackupData>(backupId);
            // Any backup with fewer than 100 format items is refused, e.g. 99 items throws
            // MessageException here, before any table is truncated, so the database is left
            // untouched.
            if (backup.ListPrintItem.Count < 100)
            {
                throw new MessageException("数据异常，不能恢复");
            }
            // Each table name fills this template, and all ten statements are joined into one
            // string sent in a single call below.
            var truncateSql = "TRUNCATE TABLE  {0};";
            StringBuilder sbDeleteSql = new StringBuilder();
            sbDeleteSql.Append(string.Format(truncateSql, "printer"));
            sbDeleteSql.Append(string.Format(truncateSql, "printer_brand"));
            sbDeleteSql.Append(string.Format(truncateSql, "printer_model"));
            sbDeleteSql.Append(string.Format(truncateSql, "print_format_master"));
            sbDeleteSql.Append(string.Format(truncateSql, "print_format_item"));
            sbDeleteSql.Append(string.Format(truncateSql, "print_format_detail"));
            sbDeleteSql.Append(string.Format(truncateSql, "print_format_item_custom_details"));
            sbDeleteSql.Append(string.Format(truncateSql, "kitchen_offer"));
            sbDeleteSql.Append(string.Format(truncateSql, "kitchen_offer_detail"));
            sbDeleteSql.Append(string.Format(truncateSql, "kitchen_offer_extend"));

            // Runs before BeginTransaction, so the tables are already empty when the inserts
            // start.
            DbUtil.DataManager.IData.ExecuteNonQuery(sbDeleteSql.ToString());

            var printSettings = backup.PrintSettings ?? new List<DictionaryDataInfo>();
            // Builds a quoted IN list from the distinct setting keys: a null key becomes an empty
            // string and single quotes are doubled, so keys a and it's give 'a','it''s'.
            var settings = printSettings.Select(t => t.DataKey).Distinct().Select(t => "'" + (t ?? string.Empty).Replace("'", "''") + "'").ToList();
            var settingDB = new DataAccessExtend<DictionaryDataInfo>(DbUtil.DataManager);
            var printerDB = new DataAccessExtend<PosPrinterInfo>(DbUtil.DataManager);
            var printBrandDB = new DataAccessExtend<PrinterBrandInfo>(DbUtil.DataManager);
            var printModelDB = new DataAccessExtend<PrinterModelInfo>(DbUtil.DataManager);
            var printMasterDB = new DataAccessExtend<PosPrintFormatMasterInfo>(DbUtil.DataManager);
            var printItemDB = new DataAccessExtend<PosPrintFormatItemInfo>(DbUtil.DataManager);
            var printDetailDB = new DataAccessExtend<PosPrintFormatDetailInfo>(DbUtil.DataManager);
            var printCustomeDetailDB = new DataAccessExtend<PosPrintFormatItemCustomDetailsInfo>(DbUtil.DataManager);
            var printKitOfferDB = new DataAccessExtend<PosKitchenOfferInfo>(DbUtil.DataManager);
            var printKitOfferDetailDB = new DataAccessExtend<PosKitchenOfferDetailInfo>(DbUtil.DataManager);
            var printKitOfferExtendDB = new DataAccessExtend<PosKitchenOfferExtendInfo>(DbUtil.DataManager);
            try
            {
                // The settings delete and every insert below share this transaction and are
                // committed together.
                DbUtil.DataManager.BeginTransaction();
                // With no keys, no DELETE runs, since an empty IN () list would be invalid SQL.
                if (settings.Count > 0)
                {
                    // Only dictionary_data rows whose keys are in the snapshot are removed; other
                    // settings stay as they are.
                    var deleteSettingsSql = "DELETE FROM dictionary_data WHERE data_key IN (" + string.Join(",", settings) + ")";
                    DbUtil.DataManager.IData.ExecuteNonQuery(deleteSettingsSql);
                }
                // Every entry is created, even if its key repeats within the list; the Distinct
                // above applies only to the delete.
                foreach (var setting in printSettings)
                {
                    settingDB.Create(setting);
                }
                // Printers, brands and models are inserted one row per Create call through their
                // DataAccessExtend instances.
                foreach (var printer in backup.ListPrinter)
                {
                    printerDB.Create(printer);
                }
                foreach (var brand in backup.ListPrinterBrand)
                {
                    printBrandDB.Create(brand);
                }
                foreach (var model in backup.ListPrinterModel)
                {
                    printModelDB.Create(model);
                }
                string sql;
                // The format and kitchen-offer lists are instead turned into one generated
                // statement per list; a null or empty result is skipped rather than executed.
                sql = printMasterDB.GetCreateSQLNotUsePrimarykey(backup.ListPrintMaster);
                if (!string.IsNullOrEmpty(sql))
                {
                    DbUtil.DataManager.IData.ExecuteNonQuery(sql);
                }
                sql = printItemDB.GetCreateSQLNotUsePrimarykey(backup.ListPrintItem);
                if (!string.IsNullOrEmpty(sql))
                {
                    DbUtil.DataManager.IData.ExecuteNonQuery(sql);
                }
                sql = printDetailDB.GetCreateSQLNotUsePrimarykey(backup.ListPrintMasterDetail);
                if (!string.IsNullOrEmpty(sql))
                {
                    DbUtil.DataManager.IData.ExecuteNonQuery(sql);
                }
                sql = printCustomeDetailDB.GetCreateSQLNotUsePrimarykey(backup.ListPrintCustomDetail);
                if (!string.IsNullOrEmpty(sql))
                {
                    DbUtil.DataManager.IData.ExecuteNonQuery(sql);
                }

                sql = printKitOfferDB.GetCreateSQLNotUsePrimarykey(backup.ListKitOffer);
                if (!string.IsNullOrEmpty(sql))
                {
                    DbUtil.DataManager.IData.ExecuteNonQuery(sql);
                }

                sql = printKitOfferDetailDB.GetCreateSQLNotUsePrimarykey(backup.ListKitOfferDetail);
                if (!string.IsNullOrEmpty(sql))
                {
                    DbUtil.DataManager.IData.ExecuteNonQuery(sql);
                }

                sql = printKitOfferExtendDB.GetCreateSQLNotUsePrimarykey(backup.ListKitOfferExtend);
                if (!string.IsNullOrEmpty(sql))
                {
                    DbUtil.DataManager.IData.ExecuteNonQuery(sql);
                }
                // Committed only after all eleven groups are written; any exception before this
                // reaches the rollback below.
                DbUtil.DataManager.CommitTransaction();
            }
            catch (Exception ex)
            {
                // Only the statements made inside the transaction are undone here; the earlier
                // TRUNCATE statements are already committed.
                DbUtil.DataManager.RollbackTransaction();
                // Rethrows after the rollback so the caller sees the failure.
                throw ex;
            }
        }
    }
}
