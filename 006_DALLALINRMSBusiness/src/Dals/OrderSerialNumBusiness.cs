/*
 * Generates per-day serial numbers, each kept as one row in pos_order_serial_number keyed by
 * serial type and date. Each generator first toggles its own row in translock, then reads that
 * day's row, or starts a new one, and computes the next value. It then inserts or updates the row
 * and returns the formatted string. Bill numbers follow shop configuration for ranges, prefixes,
 * random starts and skipped numbers, while consumption numbers simply count up and batch numbers
 * cycle through a configured list.
 */
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.Common;
using SqlSugar;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace DALLALIN.RMS.Business.Dals
{
    public class OrderSerialNumBusiness : BaseBusiness
    {
        public OrderSerialNumBusiness() { }

        /// <summary>
        /// Lets a caller supply its own SqlSugar client, so these reads and writes run on that
        /// client's connection.
        /// </summary>
        public OrderSerialNumBusiness(SqlSugarClient db)
        {
            SetDbClient(db);
        }

        /// <summary>
        /// 生成账单流水号
        /// </summary>
        /// <returns></returns>
        internal async Task<string> GenBillSerialNumber(OrderSourceType source)
        {
            var date = RMSDateTime.Now;
            var businessDate = date.Date;

            // 1.获取配置的流水号规则(默认值)
            ShopSystemConfigVModel config = DataCache.Instance.OnlineConfig;
            // The type never depends on source, so every source that reaches the query below
            // shares one bill counter per day.
            var serialNumberType = SerialNumberType.PrepaidOrderTableOrDetachedBillSerialDaily;
            // For these takeout and retail sources, an empty string means no serial number is
            // generated when the shop has the feature turned off.
            if ((source == OrderSourceType.POSThirdPartTakeoutOrder || source == OrderSourceType.AppKouKouTakeoutOrder || source == OrderSourceType.POSRetailWeighted || source== OrderSourceType.POSTakeawayOrder) && !config.IsTakeoutGenerateSerialNumber)
            {
                return string.Empty;
            }

            // Flipping status writes to row 6 before the read; inside a database transaction this
            // holds a row lock, so concurrent bill generators wait rather than read the same last
            // value. Each generator uses its own translock id.
            string sql = $"UPDATE translock SET `status`=1-`status` WHERE id={6};";
            await AdoExecuteNoneAsync(sql);

            // 2.获取数据，不存在则初始化
            var serialNumList = await AdoSqlQueryAsync<PosOrderSerialNumberInfo>($@"SELECT * FROM pos_order_serial_number 
                            WHERE serial_number_type={(int)serialNumberType} AND serial_date='{businessDate.ToString("yyyy-MM-dd")}'");
            var data = serialNumList.FirstOrDefault();

            // 3.获取初始值
            int initialNumberType = config.SerialNumberType;
            // Shop-wide defaults, replaced below when a rule exists for the order source.
            int minValue = config.SerialNumberRangeMin;
            int maxValue = config.SerialNumberRangeMax;
            var prefixValue = string.Empty;
            if (source == OrderSourceType.POS)
            {
                var model=config.SerialNumberRules.FirstOrDefault(x=>x.SerialNumberRuleOrderSource==(int)OrderSourceType.POS);
                if(model!=null)
                {
                    initialNumberType = model.InitialNumberType;
                    minValue = model.RangeMin;
                    maxValue = model.RangeMax;
                    prefixValue = model.Prefix;
                }
            }
            else if (source == OrderSourceType.MeituanTakeoutOrder || source == OrderSourceType.ElemeTakeoutOrder || source == OrderSourceType.DouyinTakeoutOrder)
            {
                // Meituan, Eleme and Douyin orders all use the rule whose source value is 2.
                var model = config.SerialNumberRules.FirstOrDefault(x => x.SerialNumberRuleOrderSource == 2);
                if (model != null)
                {
                    initialNumberType = model.InitialNumberType;
                    minValue = model.RangeMin;
                    maxValue = model.RangeMax;
                    prefixValue= model.Prefix;
                }
            }
            // A max of 0 is treated as unset and becomes 99999.
            if (maxValue==0)
            {
                maxValue = 99999;
            }
            if(minValue>maxValue)
            {
                // An inverted range is repaired, e.g. min 500 and max 100 give max 501.
                maxValue = minValue + 1;
            }
            // Padding width comes from the digit count of max, e.g. 99999 gives 5, so 42 is
            // written as 00042.
            var bitLength = maxValue.ToStr().Length;

            // 4.生成流水号
            if (data == null)
            {
                data = new PosOrderSerialNumberInfo();
                data.SerialDate = businessDate.Date;
                data.SerialNumberPrefix = string.Empty;
                data.SerialNumberType = (int)serialNumberType;
                // -1 marks a fresh day, so the branch below picks the starting value.
                data.LastSerial = -1;
            }
            // The counter restarts on a fresh day or once the last value reached max, e.g. last
            // 99999 with max 99999 goes back to min.
            if (data.LastSerial == -1 || data.LastSerial >= maxValue)
            {
                if (initialNumberType == 2)
                {
                    // Type 2 means random numbering. Seeding from a GUID hash keeps Random
                    // instances created in quick succession from repeating, and Next excludes
                    // maxValue itself.
                    data.LastSerial = new Random(Math.Abs(Guid.NewGuid().GetHashCode())).Next(minValue, maxValue);
                }
                else
                {
                    data.LastSerial = minValue;
                }
            }
            else
            {
                if (initialNumberType == 2)
                {
                    data.LastSerial = new Random(Math.Abs(Guid.NewGuid().GetHashCode())).Next(minValue, maxValue);
                }
                else
                {
                    // Sequential mode adds one; a value outside the range, for example after the
                    // range was reconfigured, resets to min.
                    data.LastSerial += 1;
                    if (data.LastSerial < minValue || data.LastSerial > maxValue)
                    {
                        data.LastSerial = minValue;
                    }
                }
            }

            // Rejects numbers with a banned last digit or on the exact skip list, e.g. with 4
            // banned, 104 becomes 105 in sequential mode.
            if (!config.SkipTheEndingNumber.IsNullOrEmpty()||!config.SkipSpecifiedNumber.IsNullOrEmpty())
            {
                int skipCount = 0;
                var skipSpecifiedNumbers = config.SkipSpecifiedNumber ?? [];
                int lastDigital = (int)(Math.Abs(data.LastSerial) % 10);
                while (config.SkipTheEndingNumber?.Contains(lastDigital) == true || skipSpecifiedNumbers.Contains((int)data.LastSerial))
                {
                    // After 15 replacements the loop stops, and the last candidate is kept even if
                    // it still matches a skip rule.
                    if (skipCount >= 15)
                    {
                        break;
                    }
                    if (initialNumberType == 2)
                    {
                        data.LastSerial = new Random(Math.Abs(Guid.NewGuid().GetHashCode())).Next(minValue, maxValue);
                    }
                    else
                    {
                        data.LastSerial += 1;
                        if (data.LastSerial > maxValue)
                        {
                            data.LastSerial = minValue;
                        }
                    }

                    lastDigital = (int)(Math.Abs(data.LastSerial) % 10);
                    skipCount++;
                }
            }

            // Prefix plus padded number, e.g. prefix A, value 7 and width 5 give A00007.
            data.LastSerialChar = $"{prefixValue}{data.LastSerial.ToString().PadLeft(bitLength, '0')}";

            // 5.保存数据
            if (data.Id <= 0)
            {
                data.Id = SnowFlakeUtil.GetId();
                await CreateAsync(data);
            }
            else
            {
                await UpdateAsync(data);
            }

            return data.LastSerialChar;
        }

        /// <summary>
        /// 生成新的消费流水号 
        /// </summary>
        /// <returns></returns>
        public async Task<string> GenConsumptionSerialNumber()
        {
            // Uses the cached business date rather than the clock, so numbering follows the
            // business day.
            var businessDate = DataCache.Instance.CurrentBusinessDate;

            SerialNumberType serialNumberType = SerialNumberType.ConsumeSerialDaily;

            string sql = $"UPDATE translock SET `status`=1-`status` WHERE id={1};";
            await AdoExecuteNoneAsync(sql);

            // 1.获取数据，不存在则初始化
            var serialNumList = await AdoSqlQueryAsync<PosOrderSerialNumberInfo>($"\r\nSELECT * FROM pos_order_serial_number WHERE serial_number_type={(int)serialNumberType} AND serial_date='{businessDate.ToString("yyyy-MM-dd")}'");
            var data = serialNumList.FirstOrDefault();
            if (data == null)
            {
                data = new PosOrderSerialNumberInfo();
                data.SerialDate = businessDate.Date;
                data.SerialNumberPrefix = string.Empty;
                data.SerialNumberType = (int)serialNumberType;
                // Starting at 0 makes the first number of the day 1.
                data.LastSerial = 0;
            }

            // 2.流水号自增,按格式补齐后保存
            data.LastSerial += 1;
            // Eight-digit counter; PadLeft does not truncate, so values above 99999999 just grow
            // longer.
            data.LastSerialChar = data.LastSerial.ToString().PadLeft(8, '0');
            if (data.Id <= 0)
            {
                data.Id = SnowFlakeUtil.GetId();
                await CreateAsync(data);
            }
            else
            {
                await UpdateAsync(data);
            }

            // 3.返回编号
            var serialNum = $"{data.SerialNumberPrefix}{data.SerialDate.ToString("yyyyMMdd")}{data.LastSerialChar}";
            return serialNum;
        }

        /// <summary>
        /// 生成新的返菜批次号-没开放业务用
        /// </summary>
        /// <returns></returns>
        internal async Task<string> GenRefundFoodBatchNum()
        {
            // Batch numbers are taken in order from this configured list of strings; with no list,
            // an empty string is returned.
            var serialChars = DataCache.Instance.OnlineConfig.CommandLibrary;
            if (serialChars.IsNullOrEmpty())
            {
                return string.Empty;
            }
            var businessDate = RMSDateTime.Now.Date;

            string sql = $"UPDATE translock SET `status`=1-`status` WHERE id={7};";
            await AdoExecuteNoneAsync(sql);

            var serialNumberType = SerialNumberType.ReturnFoodBatchDaily;

            // 1.获取数据，不存在则初始化
            var serialNumList = await AdoSqlQueryAsync<PosOrderSerialNumberInfo>($"SELECT * FROM pos_order_serial_number WHERE serial_number_type={(int)serialNumberType} AND serial_date='{businessDate.ToString("yyyy-MM-dd")}'");
            var data = serialNumList.FirstOrDefault();
            if (data == null)
            {
                data = new PosOrderSerialNumberInfo();
                data.SerialDate = businessDate.Date;
                data.SerialNumberPrefix = string.Empty;
                data.SerialNumberType = (int)serialNumberType;
                data.LastSerial = 0;
            }

            // 2.流水号增加
            var serialChar = data.LastSerialChar;
            // The first batch of the day takes the first entry in the list.
            if (serialChar.IsNullOrWhiteSpace())
            {
                data.LastSerialChar = serialChars.FirstOrDefault()!;
            }
            else
            {
                var index = serialChars.IndexOf(serialChar);
                // An unknown previous value or the last entry wraps around, e.g. with A, B, C the
                // value after C is A. LastSerial is not used here.
                if (index == -1 || index >= serialChars.Count - 1)
                {
                    data.LastSerialChar = serialChars.FirstOrDefault()!;
                }
                else
                {
                    data.LastSerialChar = serialChars[index + 1];
                }
            }
            if (data.Id <= 0)
            {
                data.Id = SnowFlakeUtil.GetId();
                await CreateAsync(data);
            }
            else
            {
                await UpdateAsync(data);
            }

            // 3.返回编号
            return data.LastSerialChar;
        }
    }
}
