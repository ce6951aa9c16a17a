/*
 * Works out the next handover number from the largest handover_no among rows of pos_handover with
 * status_code 1. A number is the business date's yyyyMMdd digits followed by a three-digit serial,
 * and the constructor that takes a client sends the query through that client.
 */
namespace DALLALIN.RMS.Business.Dals
{
    public class HandoverBusiness : BaseBusiness
    {
        public HandoverBusiness()
        {

        }
        public HandoverBusiness(SqlSugarClient db)
        {
            SetDbClient(db);
        }


        /// <summary>
        /// 生成新交班编号
        /// </summary>
        /// <returns></returns>
        public async Task<long> GenerateNewHandoverNo(DateTime businessDate)
        {
            long handoverNo;
            // The largest active number is read first, so the new serial continues from the newest
            // handover on record.
            var maxHandoverNo = (await GetDb().Ado.GetScalarAsync("select max(handover_no) from pos_handover where status_code=1")).ToLong();
            // A value at or below zero starts the given date at serial 001.
            if (maxHandoverNo <= 0)
            {
                handoverNo = (businessDate.ToString("yyyyMMdd") + "001").ToLong();
                return handoverNo;
            }
            else
            {
                // The first eight digits give the previous business date and the next three give
                // its serial.
                var prevHandoverBusinessDate = maxHandoverNo.ToString().Substring(0, 8);
                var prevSerial = maxHandoverNo.ToString().Substring(8, 3);

                if (prevHandoverBusinessDate == businessDate.ToString("yyyyMMdd"))
                {
                    // Same day: the serial goes up by one and is padded back to three digits, so a
                    // previous serial of 007 gives 008 after the date digits.
                    handoverNo = (businessDate.ToString("yyyyMMdd") + (prevSerial.ToInt() + 1).ToString().PadLeft(3, '0')).ToLong();
                    return handoverNo;
                }
                else
                {
                    // A different day starts again at 001.
                    handoverNo = (businessDate.ToString("yyyyMMdd") + "001").ToLong();
                    return handoverNo;
                }
            }
        }

    }
}
