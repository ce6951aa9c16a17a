using System;
using System.Linq;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.PrintModel.ROM;
using DALLALIN.ROM.PrintEngine;
using Xunit;

namespace DALLALIN.RMS.Tests.PrintEngineRom
{
    // Runs alone: it points the process-wide head-office connection setting at its own database.
    [CollectionDefinition("RomPrintDatabase", DisableParallelization = true)]
    public class RomPrintDatabaseCollection
    {
    }

    // A member-card issuance receipt built by the ROM print engine from a print format stored in
    // the head-office tables (here a scratch database with the shop schema's print tables).
    [Collection("RomPrintDatabase")]
    public class PrtEngineROMTests : IDisposable
    {
        const string Server = "server=127.0.0.1;port=3306;uid=rms;pwd=rms;charset=utf8mb4;";
        private readonly RMSDataManager _admin;
        private readonly string _name;
        private readonly string _oldHq = Settings.Intance.HQDBConnectionString;

        public PrtEngineROMTests()
        {
            _name = "rms_test_rom_" + Guid.NewGuid().ToString("N").Substring(0, 12);
            _admin = new RMSDataManager(Server + "database=mysql");
            _admin.IData.ExecuteNonQuery("CREATE DATABASE `" + _name + "`");
            var db = new RMSDataManager(Server + "database=" + _name);
            foreach (var table in new[] { "bi_print_bill_area", "bi_print_format_master", "bi_print_format_detail" })
            {
                db.IData.ExecuteNonQuery("CREATE TABLE `" + table + "` LIKE rmsdb.`" + table + "`");
            }
            // One plain (not looped) area of the card-issuance bill, one format with three lines:
            // card number, balance (decimal format) and member name, which is empty and not printed.
            db.IData.ExecuteNonQuery("INSERT INTO bi_print_bill_area(print_bill_area_no, print_bill_type_no, area_name, sort, loop_type) VALUES (11, 10, '表头', 1, 0)");
            db.IData.ExecuteNonQuery("INSERT INTO bi_print_format_master(print_format_master_id, bill_type_no, format_name, is_enable, status_code) VALUES (5, 10, '发卡小票', 1, 1)");
            db.IData.ExecuteNonQuery("INSERT INTO bi_print_format_detail(print_format_master_id, bill_area_no, item_code, title, byte_width, font_size, data_type, data_format, item_sort, enable_line, print_empty) VALUES " +
                "(5, 11, 'CardBalance', '余额', 32, 9, 1, '#,##0.00', 2, 1, 0)," +
                "(5, 11, 'CardNo', '卡号', 32, 9, 0, '', 1, 1, 0)," +
                "(5, 11, 'MemberName', '会员', 32, 9, 0, '', 3, 1, 0)");
            Settings.Intance.HQDBConnectionString = Server + "database=" + _name;
        }

        public void Dispose()
        {
            Settings.Intance.HQDBConnectionString = _oldHq;
            _admin.IData.ExecuteNonQuery("DROP DATABASE IF EXISTS `" + _name + "`");
        }

        [Fact]
        public void IssuanceReceipt_PrintsFormatLinesInOrderWithDataSourceValues()
        {
            var dataSource = new MemberCardIssuanceDataSource { CardNo = "8800123", CardBalance = 1234.5m };

            var grid = PrtEngineROM.Instance.GetPrintBill(dataSource, 5);

            var lines = grid.Rl.Select(r => string.Concat(r.Cl.Select(c => c.Txt)).TrimEnd()).ToList();
            Assert.Equal(new[] { "卡号:8800123", "余额:1,234.50" }, lines);
        }
    }
}
