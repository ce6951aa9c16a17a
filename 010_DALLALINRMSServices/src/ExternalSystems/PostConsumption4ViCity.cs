/*
 * Exports each settled bill to the mall system by appending one tab-separated line to a
 * per-business-day text file, then pushing files to an FTP folder. PostConsumption checks the
 * ViCityConfig enable flag and the bill, and calls Write2File. It then compares the local folder
 * with a single remote listing and uploads files through CRMAPIUtil. The local folder is created
 * in the constructor and again before each write.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// 喜荟城
    /// </summary>
    public class PostConsumption4ViCity : BasePostConsumption2ExternalSystem
    {
        /// <summary>
        /// Replaced by CreateHandle, so PostEndHandle returns whichever handle was created last.
        /// </summary>
        private PostEndHandle4ExternalSys4ViCity _postEndHandle;
        private IExternalSysCodeCreator _codeCreator;
        private string _rootFilePath;
        public PostConsumption4ViCity()
        {
            _postEndHandle = new PostEndHandle4ExternalSys4ViCity();
            _codeCreator = new ViCityExternalSysCodeCreator();

            // A failure to create the folder is only logged here; Write2File tries again and skips
            // the write if it still fails.
            _rootFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Transactions", "ViCity");
            try
            {
                if (!Directory.Exists(_rootFilePath))
                {
                    Directory.CreateDirectory(_rootFilePath);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("创建喜荟城对接接口文件目录[" + _rootFilePath + "]失败", ex);
            }
        }
        public override IPostStaus2ExternalSystem PostEndHandle { get { return _postEndHandle; } }
        public override IPostStaus2ExternalSystem CreateHandle()
        {
            _postEndHandle = new PostEndHandle4ExternalSys4ViCity();
            return _postEndHandle;
        }
        private static string DayFileName(ConsumptionSettlement consumption)
        {
            // The name is storecode, then the BusinessDate as yyyyMMdd, then a fixed 235959.txt
            // suffix, so all bills of one business date share a file, while the line itself uses
            // SaleDate.
            return ViCityConfig.Intance.storecode + consumption.BusinessDate.ToString("yyyyMMdd") + "235959.txt";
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
                LogUtil.Error("创建喜荟城对接接口文件目录[" + _rootFilePath + "]失败", ex);
                return;
            }
            string filePath = Path.Combine(_rootFilePath, DayFileName(consumption));
            StringBuilder saleLine = new StringBuilder();
            saleLine.Append(ViCityConfig.Intance.storecode);
            saleLine.Append("\t");
            saleLine.Append(ViCityConfig.Intance.tillid);
            saleLine.Append("\t");
            saleLine.Append(consumption.SaleDate.ToString("yyyy/MM/dd"));
            saleLine.Append("\t");
            saleLine.Append(consumption.SaleDate.ToString("HHmm"));
            saleLine.Append("\t");
            string s = consumption.SaleDate.ToString("yyyyMMdd");
            // Bill number: S, then the yyyyMMdd sale date with its first three digits cut (last
            // year digit, month and day, five characters), then ConsumptionId passed through
            // PadBLeft(3, '0').
            string billnum = "S" + s.Substring(3) + consumption.ConsumptionId.PadBLeft(3, '0');
            saleLine.Append(billnum);
            saleLine.Append("\t");
            saleLine.Append(ViCityConfig.Intance.itemcode);
            saleLine.Append("\t");
            // Empty seventh column; field positions follow the order of the Append calls, so
            // inserting or dropping one shifts every later column.
            saleLine.Append("");
            saleLine.Append("\t");
            saleLine.Append(Math.Round(consumption.ActuallyAmount, 2).ToString());
            saleLine.Append("\t");
            saleLine.Append("0.00");
            saleLine.Append("\t");
            saleLine.Append("0.00");
            saleLine.Append("\t");
            // Change is the total minus the amount actually paid, floored at zero: a total of 100
            // with 80 paid gives 20, and 120 paid gives 0.
            decimal zl = consumption.TotalAmount - consumption.ActuallyAmount;
            zl = zl < decimal.Zero ? decimal.Zero : zl;
            saleLine.Append(Math.Round(zl, 2).ToString());
            saleLine.Append("\t");
            saleLine.Append("0.00");
            saleLine.Append("\t");
            saleLine.Append(Math.Round(consumption.TotalAmount, 2).ToString());
            saleLine.AppendLine();
            // Appends to the day file, creating it on the first bill of that business date; an IO
            // error here is not caught and reaches the caller of PostConsumption.
            File.AppendAllText(filePath, saleLine.ToString());
        }
        public override string ExternalSystemFlag
        {
            get { return "ViCity"; }
        }
        public override IExternalSysCodeCreator CodeCreator { get { return _codeCreator; } }
        public override bool Enabled { get { return ViCityConfig.Intance.isenable; } }
        /// <summary>
        /// 向第三方系统提交账单 
        /// </summary>
        /// <param name="consumption"></param>
        /// <returns></returns>
        public override ConsumptionExternalSysMapInfo PostConsumption(ConsumptionSettlement consumption)
        {
            // A disabled setting, a null bill or a zero total returns null before anything is
            // written or uploaded.
            if (!ViCityConfig.Intance.isenable || consumption == null || consumption.TotalAmount == decimal.Zero)
            {
                return null;
            }
            ConsumptionExternalSysMapInfo maping = null;
            // A mapping record is built only for bills without a MapId; otherwise null is
            // returned, although the line is still written and uploaded.
            if (string.IsNullOrWhiteSpace(consumption.MapId))
            {
                maping = new ConsumptionExternalSysMapInfo()
                {
                    ConsumptionId = consumption.ConsumptionId,
                    ExternalCode = consumption.SerialNumber,
                    ExternalFlag = this.ExternalSystemFlag,
                    MapId = Guid.NewGuid().ToString(),
                };
            }
            Write2File(consumption);
            // Trailing slashes are trimmed from ftpservice so exactly one '/' joins it to ftpdir.
            string remotingftp = ViCityConfig.Intance.ftpservice.TrimEnd('/') + "/" + ViCityConfig.Intance.ftpdir;
            DirectoryInfo directoryInfo = new DirectoryInfo(_rootFilePath);
            // All files in the folder, from every day, are scanned, so a day file whose upload
            // failed earlier is tried again on the next bill.
            FileInfo[] files = directoryInfo.GetFiles();
            List<string> existsFiles = CRMAPIUtil.CallRemotingFTPFileList(remotingftp, ViCityConfig.Intance.ftpuserid, ViCityConfig.Intance.ftppassword);
            string currentFileName = DayFileName(consumption);
            foreach (FileInfo item in files)
            {
                // A file is skipped once its name exists remotely, except the file of this bill's
                // business date, which is sent again so lines appended to it reach the remote side.
                if (!existsFiles.Contains(item.Name) || string.Equals(item.Name, currentFileName, StringComparison.OrdinalIgnoreCase))
                {
                    bool success = CRMAPIUtil.CallRemotingFTPUpload(remotingftp, ViCityConfig.Intance.ftpuserid, ViCityConfig.Intance.ftppassword, item);
                    string msg = string.Format("向喜荟城FTP地址：{0} 发送文件{1}", remotingftp, item.Name);
                    if (success)
                    {
                        LogUtil.Info(msg + "成功");
                    }
                    else
                    {
                        // A failed upload is only logged, and the loop goes on with the next file.
                        LogUtil.Error(msg + "失败");
                    }
                }
            }
            return maping;
        }
       
    }
}
