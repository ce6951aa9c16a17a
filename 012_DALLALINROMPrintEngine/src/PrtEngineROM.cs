/*
 * Builds printable PGrid grids for ROM bills by pairing a layout format id with a data source and
 * rendering them through PrintPageROM. Callers use the one shared instance. GetTestBill chooses a
 * sample member-card data source that matches the bill type and renders it directly. GetPrintBill
 * renders a data source supplied by the caller through GetPrintGrid, which holds a lock on the
 * instance while rendering. Both paths pass false as PrintPageROM's third argument.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Print.PrintEngine;
using DALLALIN.RMS.PrintModel.ROM;
using PrtBillType = DALLALIN.RMS.PrintModel.ROM.PrtBillType;

namespace DALLALIN.ROM.PrintEngine
{
    /// <summary>
    /// POS报表打印类。
    /// </summary>
    public class PrtEngineROM
    { 
        /// <summary>
        /// 单例
        /// </summary>
        private static PrtEngineROM _instance = new PrtEngineROM();
        /// <summary>
        /// Private constructor, so callers go through Instance.
        /// </summary>
        private PrtEngineROM() { }
        public static PrtEngineROM Instance
        {
            get
            {
                return _instance;
            }
        }

        #region 测试打印

        //会员卡测试打印单
        public PGrid GetTestBill(PrtBillType PrtBillType, int formatMasterId)
        {
            // Stays null for any bill type not listed in the switch, and PrintPageROM then
            // receives a null data source.
            BaseDataSource dataSource = null;
            switch (PrtBillType)
            {
                case PrtBillType.CardSendBill:
                    {
                        // Each case fetches the sample data source for its bill type and passes
                        // formatMasterId along.
                        MemberCardIssuanceDataSource memberCard = DTO.TestMemberCardDataSource.GetMemberCardIssuanceDataSource(formatMasterId);
                        dataSource = memberCard;
                        break;
                    }
                case PrtBillType.CardRechargeBill:
                    {
                        MemberCardRechargeDataSource memberCard = DTO.TestMemberCardDataSource.GetMemberCardRechargeDataSource(formatMasterId);
                        dataSource = memberCard;
                        break;
                    }
                case PrtBillType.CardAdjustBalanceBill:
                    {
                        MemberCardAdjustBalanceDataSource memberCard = DTO.TestMemberCardDataSource.GetMemberCardAdjustBalanceDataSource(formatMasterId);
                        dataSource = memberCard;
                        break;
                    }
                case PrtBillType.CardAdjustScoreBill:
                    {
                        MemberCardAdjustScoreDataSource memberCard = DTO.TestMemberCardDataSource.GetMemberCardAdjustScoreDataSource(formatMasterId);
                        dataSource = memberCard;
                        break;
                    }
                case PrtBillType.DishExchangeBill:
                    {
                        MemberCardExchangeDishDataSource memberCard = DTO.TestMemberCardDataSource.GetMemberCardExchangeDishDataSource(formatMasterId);
                        dataSource = memberCard;
                        break;
                    }
                case PrtBillType.AmountExchangeBill:
                    {
                        MemberCardExchangeAmountDataSource memberCard = DTO.TestMemberCardDataSource.GetMemberCardExchangeAmountDataSource(formatMasterId);
                        dataSource = memberCard;
                        break;
                    }
                case PrtBillType.CardRepairBill:
                    {
                        MemberCardRepairDataSource memberCard = DTO.TestMemberCardDataSource.GetMemberCardRepairDataSource(formatMasterId);
                        dataSource = memberCard;
                        break;
                    }
                case PrtBillType.CardChangeBill:
                    {
                        MemberCardChangeDataSource memberCard = DTO.TestMemberCardDataSource.GetMemberCardChangeDataSource(formatMasterId);
                        dataSource = memberCard;
                        break;
                    }
                case PrtBillType.CardReturnBill:
                    {
                        MemberCardReturnDataSource memberCard = DTO.TestMemberCardDataSource.GetMemberCardReturnDataSource(formatMasterId);
                        dataSource = memberCard;
                        break;
                    }
                case PrtBillType.CreditPayBill:
                    {
                        MemberCardCreditPayDataSource memberCard = DTO.TestMemberCardDataSource.GetMemberCardCreditPayDataSource(formatMasterId);
                        dataSource = memberCard;
                        break;
                    }
            }
            // Unlike GetPrintBill, this path takes no lock and does not check whether
            // formatMasterId is positive.
            PrintPageROM page = new PrintPageROM(formatMasterId, dataSource, false);
            return page.GetPrintGrid();
        }
        #endregion

        private PGrid GetPrintGrid(BaseDataSource dataSource, int formatMasterId)
        {
            // Locking the singleton makes concurrent callers build their grids one at a time.
            lock (this)
            {
                PGrid printGrid = new PGrid();
                // A formatMasterId of 0 or less returns null, not an empty grid, so callers must
                // check for null.
                if (formatMasterId > 0)
                {
                    PrintPageROM page = new PrintPageROM(formatMasterId, dataSource, false);
                    printGrid = page.GetPrintGrid();
                    return printGrid;
                }
                return null;
            }
        }

        /// <summary>
        /// ROM
        /// </summary>
        public PGrid GetPrintBill(BaseDataSource dataSource, int formatMasterId)
        {
            // Entry point for real bills. It passes on GetPrintGrid's null result when the format
            // id is not positive.
            return GetPrintGrid(dataSource, formatMasterId);
        }
    }
}
