/*
 * Issues per-business-day numbers for dining orders, bills, snack take numbers and checkout
 * orders. Each number comes from one order_serial_number row keyed by serial number type and date.
 * Every generator writes its own translock row first, reads the day's counter row, builds a new
 * one on the first call of the day, and increments LastSerial. It then saves with Create when the
 * row has no id yet or Update otherwise, and formats the result. The translock write before the
 * read is what orders concurrent callers of the same counter while a transaction is open. The
 * current business date comes from BusinessSettingBiz.
 */
using System;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.Business
{
    public class OrderSerialNumBiz : BaseBiz
    {
        private static readonly object obj = new object();
        private static OrderSerialNumBiz _instance;
        /// <summary>
        /// Lazily created singleton, using the same double-checked locking on obj as the other
        /// business classes.
        /// </summary>
        public static OrderSerialNumBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new OrderSerialNumBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        private OrderSerialNumBiz()
        {

        }

        /// <summary>
        /// 生成单号。查询最大单号并生成此次下单单号
        /// </summary>
        /// <returns></returns>
        public string GetMaxDiningOrderSerialNumber(DateTime businessDate)
        {
            try
            {
                SerialNumberType serialNumberType = SerialNumberType.DiningOrder;
                // Flipping status on translock row 2 takes that row's write lock. Inside a
                // transaction, this holds other dining-number callers back until commit.
                DataManager.IData.ExecuteNonQuery("UPDATE translock SET `status`=1-`status` WHERE id=2;");
                string query = string.Format("SELECT * FROM order_serial_number WHERE serial_number_type={0} AND serial_date='{1}'",
                    (int)serialNumberType, businessDate.ToString("yyyy-MM-dd"));
                var dt = DataManager.IData.ExecuteDataTable(query, false);
                OrderSerialNumberInfo orderSerialNumber = null;
                if (dt != null && dt.Rows.Count > 0)
                {
                    orderSerialNumber = GetRepository<OrderSerialNumberInfo>(null).GetModel(dt.Rows[0]);

                }
                // First number of the day: a fresh counter starting at 0, with no id, so it is
                // saved through Create below.
                if (orderSerialNumber == null)
                {
                    orderSerialNumber = new OrderSerialNumberInfo();
                    orderSerialNumber.SerialDate = businessDate.Date;
                    orderSerialNumber.SerialNumberPrefix = string.Empty;
                    orderSerialNumber.SerialNumberType = (int)serialNumberType;
                    orderSerialNumber.LastSerial = 0;

                }
                orderSerialNumber.LastSerial += 1;
                // The counter is offset before it is turned into text. The second order of the
                // day, LastSerial 2, becomes "90000002".
                orderSerialNumber.LastSerialChar = (90000000 + orderSerialNumber.LastSerial).ToString();
                // A missing or non-positive id marks a row that was built in memory rather than
                // read, so it must be inserted instead of updated.
                if (orderSerialNumber.OrderSerialNumberId <= 0)
                {
                    GetRepository<OrderSerialNumberInfo>(null).Create(orderSerialNumber);
                }
                else
                {
                    GetRepository<OrderSerialNumberInfo>(null).Update(orderSerialNumber);
                }

                // Result is prefix + yyyyMMdd + LastSerialChar. With the empty prefix of a new
                // row, that is the date followed by the 9000000n text.
                return string.Format("{0}{1}{2}", orderSerialNumber.SerialNumberPrefix, orderSerialNumber.SerialDate.ToString("yyyyMMdd"), orderSerialNumber.LastSerialChar);
            }
            catch (Exception ex)
            {
                // Logs and rethrows the same exception, so callers still see the original failure.
                LogUtil.Error("生成单号错误：", ex);
                throw;

            }

        }

        /// <summary>
        /// Reads the dining counter row with FOR UPDATE, which locks it for the rest of the
        /// caller's transaction. It returns null when the day has no row yet, and it never
        /// increments or saves.
        /// </summary>
        public OrderSerialNumberInfo GetDiningOrderSerialNumber(DateTime businessDate)
        {
            SerialNumberType serialNumberType = SerialNumberType.DiningOrder;
            string query = "SELECT * FROM order_serial_number WHERE serial_number_type=" + ((int)serialNumberType).ToString() + " AND serial_date='" + businessDate.ToString("yyyy-MM-dd") + "' FOR UPDATE";
            var dt = DataManager.IData.ExecuteDataTable(query, false);
            OrderSerialNumberInfo orderSerialNumber = null;
            if (dt != null && dt.Rows.Count > 0)
            {
                orderSerialNumber = GetRepository<OrderSerialNumberInfo>(null).GetModel(dt.Rows[0]);
            }
            return orderSerialNumber;
        }
        /// <summary>
        /// 生成单号。查询最大单号并生成此次下单单号
        /// </summary>
        /// <returns></returns>
        public string GetMaxDiningOrderSerialNumber()
        {
            // Overload that uses the current business date.
            DateTime businessDate = BusinessSettingBiz.Instance.CurrentBusinessDate;
            return GetMaxDiningOrderSerialNumber(businessDate);
        }
        /// <summary>
        /// 生成账单编号
        /// </summary>
        /// <returns></returns>
        public string GenConsumptionSerialNumber()
        {
            DateTime businessDate = BusinessSettingBiz.Instance.CurrentBusinessDate;
            SerialNumberType serialNumberType = SerialNumberType.Consumption;
            // Bill numbers serialize on translock row 1, separate from the dining-order counter.
            DataManager.IData.ExecuteNonQuery("UPDATE translock SET `status`=1-`status` WHERE id=1;");
            string query = string.Format(@"
SELECT * FROM order_serial_number WHERE serial_number_type={0} AND serial_date='{1}'",
                (int)serialNumberType, businessDate.ToString("yyyy-MM-dd"));
            var dt = DataManager.IData.ExecuteDataTable(query, false);
            OrderSerialNumberInfo orderSerialNumber = null;
            if (dt != null && dt.Rows.Count > 0)
            {
                orderSerialNumber = GetRepository<OrderSerialNumberInfo>(null).GetModel(dt.Rows[0]);

            }
            if (orderSerialNumber == null)
            {
                orderSerialNumber = new OrderSerialNumberInfo();
                orderSerialNumber.SerialDate = businessDate.Date;
                orderSerialNumber.SerialNumberPrefix = string.Empty;
                orderSerialNumber.SerialNumberType = (int)serialNumberType;
                // On the first bill of the day the counter can start inside a range configured as
                // "low,high" with exactly one comma. Any other setting starts it at 0.
                string oldSerialNumberStartValueSetting = ROMConfig.ConsumptionSerialStartValue;
                if (oldSerialNumberStartValueSetting.Contains(",") && oldSerialNumberStartValueSetting.IndexOf(",") == oldSerialNumberStartValueSetting.LastIndexOf(","))
                {
                    try
                    {
                        int txtOldSerialNumberStartValue1 = TryConvertUtil.ToInt(oldSerialNumberStartValueSetting.Split(',')[0]);
                        int txtOldSerialNumberStartValue2 = TryConvertUtil.ToInt(oldSerialNumberStartValueSetting.Split(',')[1]);
                        if (txtOldSerialNumberStartValue1 > 0)
                        {
                            // Random.Next excludes its upper bound, and the counter is incremented
                            // afterwards. Lowering low by one therefore makes the first number
                            // fall between low and high inclusive. For "100,200", Next(99,200)
                            // gives 99..199, then +1 gives 100..200.
                            txtOldSerialNumberStartValue1--;
                        }
                        // If low ends up above high, Random.Next throws. The warning is logged and
                        // LastSerial keeps whatever value the new model already had.
                        orderSerialNumber.LastSerial = new Random().Next(txtOldSerialNumberStartValue1, txtOldSerialNumberStartValue2);
                    }
                    catch (Exception exx_)
                    {
                        LogUtil.Warn("生成流水号异常" + exx_.ToString());
                    }
                }
                else
                {
                    orderSerialNumber.LastSerial = 0;
                }
            }
            orderSerialNumber.LastSerial += 1;
            // Padded to eight digits, so serial 42 becomes "00000042".
            orderSerialNumber.LastSerialChar = orderSerialNumber.LastSerial.ToString().PadLeft(8, '0');
            if (orderSerialNumber.OrderSerialNumberId <= 0)
            {
                GetRepository<OrderSerialNumberInfo>(null).Create(orderSerialNumber);
            }
            else
            {
                GetRepository<OrderSerialNumberInfo>(null).Update(orderSerialNumber);
            }
            return orderSerialNumber.SerialNumberPrefix + orderSerialNumber.SerialDate.ToString("yyyyMMdd") + orderSerialNumber.LastSerialChar;
        }
        /// <summary>
        /// 生成小吃单号
        /// </summary>
        /// <returns></returns>
        public string GenSnackTakeNumber()
        {
            DateTime businessDate = BusinessSettingBiz.Instance.CurrentBusinessDate;
            SerialNumberType serialNumberType = SerialNumberType.SnackTakeNumber;
            // The translock write on row 3 and the counter read go in one batch. The table
            // returned is the one produced by the SELECT.
            string query = string.Format(@"
UPDATE translock SET `status`=1-`status` WHERE id=3;
SELECT * FROM order_serial_number WHERE serial_number_type={0} AND serial_date='{1}'",
                                 (int)serialNumberType, businessDate.ToString("yyyy-MM-dd"));
            var dt = DataManager.IData.ExecuteDataTable(query, false);
            OrderSerialNumberInfo orderSerialNumber = null;
            if (dt != null && dt.Rows.Count > 0)
            {
                orderSerialNumber = GetRepository<OrderSerialNumberInfo>(null).GetModel(dt.Rows[0]);
            }
            if (orderSerialNumber == null)
            {
                orderSerialNumber = new OrderSerialNumberInfo();
                orderSerialNumber.SerialDate = businessDate.Date;
                orderSerialNumber.SerialNumberPrefix = string.Empty;
                orderSerialNumber.SerialNumberType = (int)serialNumberType;
                orderSerialNumber.LastSerial = 0;
                string txtOfflineOrderNumberStart = ROMConfig.OfflineOrderNumberStart;

                // Only when random snack numbers are off ("0") does the day start from
                // OfflineOrderNumberStart. A start of 100 yields 101 as the first number. Any
                // other value of the setting starts from 0.
                if (ROMConfig.EnableSnackOrderNumberRandom == "0")
                {
                    orderSerialNumber.LastSerial = TryConvertUtil.ToInt(txtOfflineOrderNumberStart, 1);
                    // A start of 1, which is also the default when the setting is not a number, is
                    // turned into 0, so the first number issued is 1 rather than 2.
                    if (orderSerialNumber.LastSerial == 1)
                    {
                        orderSerialNumber.LastSerial = 0;
                    }
                }
            }
            orderSerialNumber.LastSerial += 1;
            orderSerialNumber.LastSerialChar = orderSerialNumber.LastSerial.ToString();
            if (orderSerialNumber.OrderSerialNumberId <= 0)
            {
                GetRepository<OrderSerialNumberInfo>(null).Create(orderSerialNumber);
            }
            else
            {
                GetRepository<OrderSerialNumberInfo>(null).Update(orderSerialNumber);
            }
            // The stored counter has already advanced and been saved. In random mode the returned
            // number is replaced by a value from 0 to 9998, and the counter itself is not
            // affected.
            if (ROMConfig.EnableSnackOrderNumberRandom == "1")
            {
                orderSerialNumber.LastSerial = new Random().Next(0, 9999);
            }
            else if (ROMConfig.EnableSnackTakeNumberResetOnMax == "1")
            {

                // Reset only applies when random mode is off and the setting is "1". The limit
                // defaults to 999 when SnackTakeNumberMaxNo is not a number.
                var maxNo = TryConvertUtil.ToInt(ROMConfig.SnackTakeNumberMaxNo, 999);
                // Once the counter passes the limit, both the saved row and this call's number
                // become OfflineOrderNumberStart, and later calls count up from there.
                if (orderSerialNumber.LastSerial > maxNo)
                {
                    //叫号单号超过设置的最大叫号单号时，重置为OfflineOrderNumberStart
                    orderSerialNumber.LastSerial = TryConvertUtil.ToInt(ROMConfig.OfflineOrderNumberStart);
                    orderSerialNumber.LastSerialChar = orderSerialNumber.LastSerial.ToString();
                    GetRepository<OrderSerialNumberInfo>(null).Update(orderSerialNumber);
                }
            }
            // Adds the configured prefix and pads to at least three digits: 7 becomes "007", while
            // 1234 stays "1234".
            return (ROMConfig.OfflineTakeoutOrderNumberPrefix + orderSerialNumber.LastSerial.ToString().PadLeft(3, '0'));
        }
        /// <summary>
        /// 生成收银单号
        /// </summary>
        /// <returns></returns>
        public string GenOrderToPayNumber()
        {
            DateTime businessDate = BusinessSettingBiz.Instance.CurrentBusinessDate;
            SerialNumberType serialNumberType = SerialNumberType.OrderToPay;
            // Checkout numbers serialize on translock row 6 and always start the day at 0.
            string query = string.Format(@"
UPDATE translock SET `status`=1-`status` WHERE id=6;
SELECT * FROM order_serial_number WHERE serial_number_type={0} AND serial_date='{1}'",
                                 (int)serialNumberType, businessDate.ToString("yyyy-MM-dd"));
            var dt = DataManager.IData.ExecuteDataTable(query, false);
            OrderSerialNumberInfo orderSerialNumber = null;
            if (dt != null && dt.Rows.Count > 0)
            {
                orderSerialNumber = GetRepository<OrderSerialNumberInfo>(null).GetModel(dt.Rows[0]);
            }
            if (orderSerialNumber == null)
            {
                orderSerialNumber = new OrderSerialNumberInfo();
                orderSerialNumber.SerialDate = businessDate.Date;
                orderSerialNumber.SerialNumberPrefix = string.Empty;
                orderSerialNumber.SerialNumberType = (int)serialNumberType;
                orderSerialNumber.LastSerial = 0;
            }
            orderSerialNumber.LastSerial += 1;
            orderSerialNumber.LastSerialChar = orderSerialNumber.LastSerial.ToString();
            if (orderSerialNumber.OrderSerialNumberId <= 0)
            {
                GetRepository<OrderSerialNumberInfo>(null).Create(orderSerialNumber);
            }
            else
            {
                GetRepository<OrderSerialNumberInfo>(null).Update(orderSerialNumber);
            }
            // Returns only the date and the five-digit padded counter; SerialNumberPrefix is not
            // used here. Counter 12 gives yyyyMMdd followed by "00012".
            return (orderSerialNumber.SerialDate.ToString("yyyyMMdd") + orderSerialNumber.LastSerial.ToString().PadLeft(5, '0'));
        }

        /// <summary>
        /// Saves a caller-supplied counter model as it is, with no increment. The caller decides
        /// the LastSerial values written.
        /// </summary>
        public void UpdateConsumptionSerialNumber(OrderSerialNumberInfo model)
        {
            GetRepository<OrderSerialNumberInfo>(null).Update(model);
        }
    }
}
