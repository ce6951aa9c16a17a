/*
 * Exports each settled bill as one tab-separated text line into a per-business-day file under
 * Transactions\COCOCity in the application base folder. PostConsumption is the entry point: it
 * drops bills when the integration is off, the bill is null or its total is zero. It builds a new
 * external mapping only when the bill has none yet, and then calls Write2File to append the line.
 * Settings come from COCOCityConfig.Intance at each use, and the output folder is created in the
 * constructor and checked again before every write.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;

using System;
using System.IO;
using System.Text;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// COCOCity的账单推送辅助接口，一般在收付款方完成账单结算后调用推送
    ///
    /// 开启方法：
    /// 1、先设置好对接配置文件(参考COCOCityConfig类)
    /// 2、在需要对接COCOCity的地方，调用PostConsumption4COCOCity.PostConsumption方法
    ///
    /// Transactions目录说明：
    /// 1、Transactions目录下按商场名称创建，如COCOCity的账单存放在Transactions/COCOCity/目录下
    /// 2、每个营业日的账单按行追加到同一个文件中
    /// </summary>
    public class PostConsumption4COCOCity : BasePostConsumption2ExternalSystem
    {
        /// <summary>
        /// 账单推送处理器
        /// </summary>
        private PostEndHandle4ExternalSys4COCOCity _postEndHandle;

        /// <summary>
        /// Code编码器
        /// </summary>
        private IExternalSysCodeCreator _codeCreator;

        private string _rootFilePath;

        public PostConsumption4COCOCity()
        {
            _postEndHandle = new PostEndHandle4ExternalSys4COCOCity();
            _codeCreator = new COCOCityExternalSysCodeCreator();
            _rootFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Transactions", "COCOCity");
            // A failure to create the folder here is only logged; Write2File tries again and skips
            // the bill if it still fails.
            try
            {
                if (!Directory.Exists(_rootFilePath))
                {
                    Directory.CreateDirectory(_rootFilePath);
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error("创建COCOCity对接接口文件目录[" + _rootFilePath + "]失败", ex);
            }
        }

        public override IPostStaus2ExternalSystem PostEndHandle
        {
            get { return _postEndHandle; }
        }

        public override string ExternalSystemFlag
        {
            get { return "COCOCity"; }
        }

        public override IExternalSysCodeCreator CodeCreator
        {
            get { return _codeCreator; }
        }

        public override bool Enabled
        {
            // Reads the cached config, so a missing COCOCity.config, which leaves isenable false,
            // disables PostConsumption.
            get { return COCOCityConfig.Intance.isenable; }
        }

        public override IPostStaus2ExternalSystem CreateHandle()
        {
            // Replaces the handler held by this instance, so PostEndHandle returns the new object
            // from then on.
            _postEndHandle = new PostEndHandle4ExternalSys4COCOCity();
            return _postEndHandle;
        }

        /// <summary>
        /// 记录日志
        /// </summary>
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
                LogUtil.Error("创建COCOCity对接接口文件目录[" + _rootFilePath + "]失败", ex);
                // The bill is then dropped without an exception, and PostConsumption still returns
                // its mapping.
                return;
            }
            //文件名规则：[storecode]-[yyyymmdd].txt
            //每个交易单必须只出现在 1 个文件内。正常情况（即没有发生重写情况），
            //在一日之内，门店所有营运项目必须汇集成 1 个 txt 文件。
            var filePath = Path.Combine(_rootFilePath, COCOCityConfig.Intance.storecode + "-" + consumption.BusinessDate.ToString("yyyyMMdd") + ".txt");

            //集团减免、顾客优惠、促销折扣、差异调整：都填写0.00
            //交易单中，金额部分保留2位小数
            var stringBuilder = new StringBuilder();
            //店号
            stringBuilder.Append(COCOCityConfig.Intance.storecode);
            //TAB符
            stringBuilder.Append("\t");
            //POS机机号
            stringBuilder.Append(COCOCityConfig.Intance.tillid);
            //TAB符
            stringBuilder.Append("\t");
            //营运日期
            stringBuilder.Append(consumption.SaleDate.ToString("yyyy/MM/dd"));
            //TAB符
            stringBuilder.Append("\t");
            //开台时间
            stringBuilder.Append(consumption.SaleDate.ToString("HHmm"));
            //TAB符
            stringBuilder.Append("\t");
            //销售编号
            stringBuilder.Append(consumption.SerialNumber);
            //TAB符
            stringBuilder.Append("\t");
            //项目代码
            stringBuilder.Append(COCOCityConfig.Intance.itemcode);
            //TAB符
            stringBuilder.Append("\t");
            //产品编号
            stringBuilder.Append("");
            //TAB符
            stringBuilder.Append("\t");
            //销售金额
            stringBuilder.Append(Math.Round(consumption.TotalAmount, 2).ToString());
            //TAB符
            stringBuilder.Append("\t");
            //集团减免
            stringBuilder.Append("0.00");
            //TAB符
            stringBuilder.Append("\t");
            //顾客优惠
            stringBuilder.Append("0.00");
            //TAB符
            stringBuilder.Append("\t");
            //促销折扣
            stringBuilder.Append("0.00");
            //TAB符
            stringBuilder.Append("\t");
            //差异调整
            stringBuilder.Append("0.00");
            //TAB符
            stringBuilder.Append("\t");
            //折扣额
            stringBuilder.Append(Math.Round(consumption.TotalAmount, 2).ToString());
            // Each bill becomes one line of 13 tab-separated fields ending in Environment.NewLine.
            // Math.Round on a decimal uses banker's rounding and keeps the value's own scale, so
            // 12.345 prints as 12.34 and 12.3 stays 12.3, not 12.30.
            stringBuilder.AppendLine();
            // AppendAllText creates the day file if needed and appends otherwise. The file is
            // named storecode-yyyyMMdd.txt from BusinessDate, while the date and time fields
            // inside the line come from SaleDate. Any I/O exception here is not caught and reaches
            // the caller of PostConsumption.
            File.AppendAllText(filePath, stringBuilder.ToString());
        }

        /// <summary>
        /// 账单结算
        /// 如果不适用账单推送功能，请勿覆写该方法
        /// </summary>
        public override ConsumptionExternalSysMapInfo PostConsumption(ConsumptionSettlement consumption)
        {
            // A zero total counts as nothing to report: no file line and no mapping are produced,
            // and null is returned.
            if (!Enabled || consumption == null || consumption.TotalAmount == 0)
                return null;

            ConsumptionExternalSysMapInfo consumptionMap = null;
            // A bill that already has a MapId gets no new mapping and returns null, but its line
            // is still appended, so calling this twice for the same bill writes it twice.
            if (string.IsNullOrWhiteSpace(consumption.MapId))
            {
                consumptionMap = new ConsumptionExternalSysMapInfo
                {
                    ConsumptionId = consumption.ConsumptionId,
                    ExternalCode = consumption.SerialNumber,
                    ExternalFlag = ExternalSystemFlag,
                    MapId = Guid.NewGuid().ToString()
                };
            }

            Write2File(consumption);

            return consumptionMap;
        }
    }
}
