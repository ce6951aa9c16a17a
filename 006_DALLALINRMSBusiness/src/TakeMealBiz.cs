/*
 * Static helpers around the cross_takemeal table for meal pickup. They create a pickup record with
 * a snowflake id and a spoken text, and check whether an order has no pending cross dishes. They
 * also mark a record's voice as played, delete old records, and list recent records for display.
 */
using MySql.Data.MySqlClient;
using DALLALIN.RMS.Infrastructure;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
    public static class TakeMealBiz
    {
        /// <summary>
        /// 生成取餐信息
        /// </summary>
        /// <param name="takeSerial"></param>
        public static void CreateTakeMeal(long crossId, string takeSerial)
        {
            // The serial is escaped once and then used both in take_serial and inside voice_text.
            takeSerial = MySqlHelper.EscapeString(takeSerial);
            // New records start with is_play_voice 0 until SetIsPlayVoice marks them.
            string sql = $@"INSERT INTO `cross_takemeal` (
  `cross_takemeal_id`,
  `cross_id`,
  `take_serial`,
  `created_on`,
  `is_play_voice`,
  `voice_text`
) 
VALUES
  (
    {SnowFlakeUtil.GetId()},
    '{crossId}',
    '{takeSerial}',
    '{RMSDateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}',
    '0',
    '请{takeSerial}取餐了'
  ) ;
";
            DataManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 订单是否可以开始取餐
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public static bool CanTakeMeal(long orderId)
        {
            // Counts the order's dishes linked to cross_order_dish that still have cross_status 0.
            // An order with no linked dishes at all also counts as ready.
            string sql = $@"SELECT COUNT(0) FROM order_dish od
INNER JOIN cross_order_dish cod ON od.order_dish_id = cod.order_dish_id
AND od.dining_order_id = {orderId} AND cross_status=0";
            int count = DataManager.IData.ExecuteScalar(sql).ToInt(0);
            return count == 0;
        }

        public static void SetIsPlayVoice(long id)
        {
            // id is the cross_takemeal_id returned as Id by GetTakeMealSerial.
            string sql = $@"UPDATE cross_takemeal SET is_play_voice=1 WHERE cross_takemeal_id={id}";
            DataManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 清理X天之前的数据
        /// </summary>
        /// <param name="beforeDay"></param>
        public static void ClearData(int beforeDay)
        {
            // With beforeDay 7, a run at 10:00 on a given day deletes records created at or before
            // 10:00 seven days earlier.
            string sql = $@"DELETE FROM cross_takemeal WHERE created_on<='{RMSDateTime.Now.AddDays(-beforeDay).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)}'";
            DataManager.IData.ExecuteNonQuery(sql);
        }

        public static List<TakeMealSerialViewModel> GetTakeMealSerial(int beforeMinutes)
        {
            // With beforeMinutes 30, a run at 12:00 returns records created at or after 11:30.
            string sql = $@"SELECT * FROM cross_takemeal WHERE created_on >= '{RMSDateTime.Now.AddMinutes(-beforeMinutes).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)}'";
            return DataManager.IData.ExecuteDataTable(sql, false).AsEnumerable().Select(dr => new TakeMealSerialViewModel
            {
                IsPlayVoice = dr["is_play_voice"].ToInt(1) == 1,
                PlayVoiceText = dr["voice_text"].ToString(),
                Serial = dr["take_serial"].ToString(),
                Id = dr["cross_takemeal_id"].ToBigInt(0)
            }).ToList();
        }
    }

    /// <summary>
    /// One row from GetTakeMealSerial. Id is the cross_takemeal_id to pass back to SetIsPlayVoice.
    /// </summary>
    public class TakeMealSerialViewModel
    {
        public string Serial { get; set; }
        public bool IsPlayVoice { get; set; }
        public string PlayVoiceText { get; set; }
        public long Id { get; set; }
    }
}
