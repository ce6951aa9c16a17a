/*
 * Records each HKPlaza settlement as one tab-separated line, appended to a daily text file named
 * Transactions\HKPlaza\{storecode}-{business date as yyyyMMdd}.txt under the base directory. The
 * store, till and item codes come from HKPlazaConfig. PostConsumption returns map info, with the
 * serial number as the external code, only when the settlement has no MapId. Post outcomes are
 * tracked by a handle that CreateHandle replaces each time it is called.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using Newtonsoft.Json;
using Evt.Framework.Common;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    public class PostConsumption4HKPlaza : BasePostConsumption2ExternalSystem
    {
        /// <summary>
        /// Replaced by every CreateHandle call; PostEndHandle returns the latest one.
        /// </summary>
        PostEndHandle4ExternalSys4HKPlaza _postEndHandle;
        IExternalSysCodeCreator _codeCreator;
        string _rootFilePath;

        public PostConsumption4HKPlaza()
        {
            _postEndHandle = new PostEndHandle4ExternalSys4HKPlaza();
            _codeCreator = new HKPlazaExternalSysCodeCreator();
            // A failure to create this folder is only logged; Write2File tries again.
            _rootFilePath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Transactions", "HKPlaza");
            try
            {
                if (!Directory.Exists(_rootFilePath))
                {
                    Directory.CreateDirectory(_rootFilePath);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("创建香港广场对接接口文件目录[" + _rootFilePath + "]失败", ex);
            }
        }

        #region override 虚属性

        public override IPostStaus2ExternalSystem PostEndHandle
        {
            get { return this._postEndHandle; }
        }

        #endregion

        /// <summary>
        /// Each call builds a new handle, and PostEndHandle then returns that new handle.
        /// </summary>
        public override IPostStaus2ExternalSystem CreateHandle()
        {
            this._postEndHandle = new PostEndHandle4ExternalSys4HKPlaza();
            return this._postEndHandle;
        }
        private void Write2File(ConsumptionSettlement consumption)
        {
            try
            {
                if (!Directory.Exists(_rootFilePath))
                {
                    Directory.CreateDirectory(_rootFilePath);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("创建香港广场对接接口文件目录[" + _rootFilePath + "]失败", ex);
                // If the folder cannot be created, no line is written, yet PostConsumption still
                // returns its map info.
                return;
            }
            // Files are grouped by BusinessDate, while the date column inside each line uses
            // SaleDate.
            string file = Path.Combine(_rootFilePath, HKPlazaConfig.Intance.storecode + "-" + consumption.BusinessDate.ToString("yyyyMMdd") + ".txt");
            StringBuilder str = new StringBuilder();
            str.Append(HKPlazaConfig.Intance.storecode);
            str.Append("\t");
            str.Append(HKPlazaConfig.Intance.tillid);
            str.Append("\t");
            // Produces 13 columns: store, till, sale date, sale time as HHmm, serial, item code,
            // an empty column, the total, four fixed 0.00 columns, and the total again.
            str.Append(consumption.SaleDate.ToString("yyyy/MM/dd"));
            str.Append("\t");
            str.Append(consumption.SaleDate.ToString("HHmm"));
            str.Append("\t");
            str.Append(consumption.SerialNumber);
            str.Append("\t");
            str.Append(HKPlazaConfig.Intance.itemcode);
            str.Append("\t");
            str.Append("");
            str.Append("\t");
            // Math.Round rounds midpoints to even, so 10.125 becomes 10.12.
            str.Append(Math.Round(consumption.TotalAmount, 2).ToString());
            str.Append("\t");
            str.Append("0.00");
            str.Append("\t");
            str.Append("0.00");
            str.Append("\t");
            str.Append("0.00");
            str.Append("\t");
            str.Append("0.00");
            str.Append("\t");
            str.Append(Math.Round(consumption.TotalAmount, 2).ToString());
            str.AppendLine();

            //写入
            File.AppendAllText(file, str.ToString());
        }
        #region 实现父抽象接口

        public override string ExternalSystemFlag
        {
            get { return "HKPlaza"; }
        }

        public override IExternalSysCodeCreator CodeCreator
        {
            get { return this._codeCreator; }
        }

        public override bool Enabled
        {
            get { return HKPlazaConfig.Intance.isenable; }
        }

        public override ConsumptionExternalSysMapInfo PostConsumption(ConsumptionSettlement consumption)
        {
            // A zero total is skipped and nothing is written. A negative total is still written.
            if (!HKPlazaConfig.Intance.isenable || consumption == null || consumption.TotalAmount == 0)
            {
                return null;
            }
            ConsumptionExternalSysMapInfo mapInfo = null;
            // A settlement that already has a MapId still gets a line, but null is returned. Each
            // new map gets a fresh GUID.
            if (string.IsNullOrWhiteSpace(consumption.MapId))
            {
                mapInfo = new ConsumptionExternalSysMapInfo()
                {
                    ConsumptionId = consumption.ConsumptionId,
                    ExternalCode = consumption.SerialNumber,
                    ExternalFlag = this.ExternalSystemFlag,
                    MapId = Guid.NewGuid().ToString()
                };
            }
            //写到文件日志里
            Write2File(consumption);
            return mapInfo;
        }
        #endregion
    }
}
