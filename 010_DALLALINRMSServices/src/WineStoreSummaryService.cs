/*
 * Builds a stored-wine summary for a date range and time span, either as a structured data object
 * or as receipt print rows. GetDataSource runs one report query that returns six tables. It turns
 * each item row into a display name, merges stored, fetched and remaining quantities by that name
 * into WineItems, collects cancelled and expired items into their own lists, and fills in the
 * totals. GetPrintData passes that object to the nested print style, which lays out a header,
 * order counts, quantity totals and three item tables, each with its own total. The constructor
 * captures the range, paper type and operator name, and every GetDataSource call queries again and
 * stamps a new print time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Print;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 存酒汇总
    /// </summary>
    public class WineStoreSummaryService
    {
        /// <summary>
        /// Passed to the print style, where 58 selects show type 1 and any other value selects 2.
        /// The constructor always overwrites this initial value.
        /// </summary>
        private int _printPaperType = 58;
        private string _operator = string.Empty;
        private DateTime _beginDate, _endDate;
        /// <summary>
        /// Passed unchanged to WineStoreBiz.Instance.GetSummaryReport together with the two dates.
        /// The constructor overwrites these initializers.
        /// </summary>
        private int _beginTimspan = 0, _endTimespan = 23;
        /// <summary>
        /// The operator's display name is looked up once here, so a later change to that user does
        /// not show in reports from this instance.
        /// </summary>
        public WineStoreSummaryService(DateTime beginDate, DateTime endDate, int beginTimespan, int endTimespan, int operatorId, int printPaperType)
        {
            _operator = UserBiz.Instance.GetLoginNameAndRealNameByUserId(operatorId);

            _printPaperType = printPaperType;
            _beginDate = beginDate;
            _endDate = endDate;
            _beginTimspan = beginTimespan;
            _endTimespan = endTimespan;
        }

        /// <summary>
        /// 获取打印数据
        /// </summary>
        public List<DALLALIN.RMS.Print.PrintRow> GetPrintData()
        {
            var source = this.GetDataSource();
            WineStoreSummaryPrintStyle print = new WineStoreSummaryPrintStyle(_printPaperType, source);
            return print.GetPrintData();
        }
        /// <summary>
        /// 获取数据-供打印和接口
        /// </summary>
        public SummaryPrintDataSource GetDataSource()
        {
            SummaryPrintDataSource dataSource = new SummaryPrintDataSource();
            dataSource.Operator = _operator;
            // For example, 2024-01-01 and 2024-01-31 give "2024-01-01至2024-01-31". The time span
            // is not part of this text.
            dataSource.OperateDate = $"{_beginDate.ToString("yyyy-MM-dd")}至{_endDate.ToString("yyyy-MM-dd")}";
            // Stamped when data is gathered, not when the rows are actually printed.
            dataSource.PrintTime = RMSDateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            var ds = WineStoreBiz.Instance.GetSummaryReport(_beginDate, _endDate, _beginTimspan, _endTimespan);
            // Only the first row of table 0 is read. Both counts go through TryConvertUtil.ToInt.
            var orderCounts = ds.Tables[0].AsEnumerable().Select(dr => new { save_order_count = TryConvertUtil.ToInt(dr["save_order_count"]), cancel_order_count = TryConvertUtil.ToInt(dr["cancel_order_count"]) }).FirstOrDefault();//单据统计
            var fetchOrderTable = ds.Tables[1];//取酒取消单数       
            // Display name is dish_name followed by the unit in parentheses when unit_name is not
            // blank. For example, "Red" with unit "bottle" gives "Red(bottle)", and with a blank
            // unit it gives "Red". Later steps match items by this combined name.
            var savedWines = ds.Tables[2].AsEnumerable().Select(dr => new { DishName = dr["dish_name"].ToString() + (string.IsNullOrWhiteSpace(dr["unit_name"].ToString()) ? "" : $"({dr["unit_name"].ToString()})"), SaveNum = TryConvertUtil.ToDecimal(dr["save_num"]), CancelNum = TryConvertUtil.ToDecimal(dr["cancel_num"]) }).ToList();//单品存量统计
            var fetchedWines = ds.Tables[3].AsEnumerable().Select(dr => new { DishName = dr["dish_name"].ToString() + (string.IsNullOrWhiteSpace(dr["unit_name"].ToString()) ? "" : $"({dr["unit_name"].ToString()})"), FetchNum = TryConvertUtil.ToDecimal(dr["fetch_num"]) }).ToList();//单品存量统计
            var leftWines = ds.Tables[4].AsEnumerable().Select(dr => new { DishName = dr["dish_name"].ToString() + (string.IsNullOrWhiteSpace(dr["unit_name"].ToString()) ? "" : $"({dr["unit_name"].ToString()})"), LeftNum = TryConvertUtil.ToDecimal(dr["left_num"]) }).ToList();
            var expiredWines = ds.Tables[5].AsEnumerable().Select(dr => new { DishName = dr["dish_name"].ToString() + (string.IsNullOrWhiteSpace(dr["unit_name"].ToString()) ? "" : $"({dr["unit_name"].ToString()})"), LeftNum = TryConvertUtil.ToDecimal(dr["left_num"]) }).ToList();//已过期统计

            dataSource.SaveOrderCount = orderCounts.save_order_count;
            dataSource.CancelOrderCount = orderCounts.cancel_order_count;
            // The single cell of table 1 holds the fetch order count.
            dataSource.FetchOrderCount = TryConvertUtil.ToInt(fetchOrderTable.Rows[0][0]);
            // Cancelled quantities are stored in the SaveNum field of WinItemPrintData, and the
            // print style reads them back from SaveNum. Rows with CancelNum of zero or less are
            // skipped, and rows with equal names are not merged here.
            dataSource.CancelWineItems = new List<WinItemPrintData>();
            foreach (var item in savedWines.FindAll(o => o.CancelNum > 0))
            {
                dataSource.CancelWineItems.Add(new WinItemPrintData()
                {
                    WineName = item.DishName,
                    SaveNum = item.CancelNum
                });
            }
            // Only expired rows with a positive remaining quantity are kept, and each row becomes
            // its own entry without merging by name.
            dataSource.ExpiredWineItems = new List<WinItemPrintData>();
            foreach (var item in expiredWines.FindAll(o => o.LeftNum > 0))
            {
                dataSource.ExpiredWineItems.Add(new WinItemPrintData()
                {
                    WineName = item.DishName,
                    LeftNum = item.LeftNum
                });
            }
            // Stored rows with a positive SaveNum are merged by display name. For example, two
            // rows for "Red(bottle)" with 2 and 3 become one item with SaveNum 5.
            dataSource.WineItems = new List<WinItemPrintData>();
            foreach (var item in savedWines.FindAll(o => o.SaveNum > 0))
            {
                var o = dataSource.WineItems.Find(t => t.WineName == item.DishName);
                if (o == null)
                {
                    o = new WinItemPrintData() { WineName = item.DishName, SaveNum = item.SaveNum };
                    dataSource.WineItems.Add(o);
                }
                else
                    o.SaveNum += item.SaveNum;
            }
            // Fetched quantities join an existing item of the same name or start a new one. A name
            // fetched but not stored in the range gets SaveNum 0 and FetchNum set.
            foreach (var item in fetchedWines)
            {
                var o = dataSource.WineItems.Find(t => t.WineName == item.DishName);
                if (o == null)
                {
                    o = new WinItemPrintData() { WineName = item.DishName, FetchNum = item.FetchNum };
                    dataSource.WineItems.Add(o);
                }
                else
                    o.FetchNum += item.FetchNum;
            }
            // Remaining quantities are merged the same way, so one WineItems entry can carry
            // stored, fetched and remaining amounts from three separate tables.
            foreach (var item in leftWines)
            {
                var o = dataSource.WineItems.Find(t => t.WineName == item.DishName);
                if (o == null)
                {
                    o = new WinItemPrintData() { WineName = item.DishName, LeftNum = item.LeftNum };
                    dataSource.WineItems.Add(o);
                }
                else
                    o.LeftNum += item.LeftNum;
            }

            // The totals are taken from the built lists, not from the raw tables. Stored rows with
            // a non-positive SaveNum therefore add nothing to SaveWineNum, while fetched and
            // remaining rows are summed whatever their sign.
            dataSource.CancelWineNum = dataSource.CancelWineItems.Sum(o => o.SaveNum);
            dataSource.FetchWineNum = dataSource.WineItems.Sum(o => o.FetchNum);
            dataSource.LeftWineNum = dataSource.WineItems.Sum(o => o.LeftNum);
            dataSource.SaveWineNum = dataSource.WineItems.Sum(o => o.SaveNum);
            dataSource.ExpiredWineNum = dataSource.ExpiredWineItems.Sum(o => o.LeftNum);

            return dataSource;
        }

        /// <summary>
        /// 打印样式
        /// </summary>
        private class WineStoreSummaryPrintStyle : DALLALIN.RMS.Print.PrinterStyle
        {
            SummaryPrintDataSource _dataSource;
            public WineStoreSummaryPrintStyle(int _printPaperType, SummaryPrintDataSource dataSource)
            {
                // DefaultShowType is set through the PrinterStyle type, so this setting also
                // applies to other users of PrinterStyle after this constructor runs.
                DALLALIN.RMS.Print.PrinterStyle.DefaultShowType = _printPaperType == 58 ? 1 : 2;
                _dataSource = dataSource;
            }
            public List<DALLALIN.RMS.Print.PrintRow> GetPrintData()
            {
                List<DALLALIN.RMS.Print.PrintRow> printData = new List<DALLALIN.RMS.Print.PrintRow>();
                // Rows are added in print order: title, header lines, document counts, quantity
                // totals, then the per-item, cancelled and expired tables.
                printData.Add(GetPrintRow("存酒汇总", TextAlign.Center, FontSizeType.ThreeHeightWidth));

                printData.AddRange(GetPrintRows($"店铺名称：{_dataSource.ShopName}"));
                printData.AddRange(GetPrintRows($"查询日期：{_dataSource.OperateDate}"));
                printData.Add(GetPrintRow($"操作用户：{_dataSource.Operator}"));
                printData.AddRange(GetPrintRows($"打印时间：{_dataSource.PrintTime}"));
                printData.Add(GetLinePrintRow('-'));
                // Two-column rows use widths 70 and 30 for the label and the number.
                printData.Add(GetPrintRow(new[] { new PrintRowParam() { Text = "统计项", Width = 70 }, new PrintRowParam() { Text = "数量", Width = 30 }, }));
                printData.Add(GetPrintRow(GetCenterStr("单据汇总", FontSizeType.DoubleHeightWidth, "-")));
                printData.Add(GetPrintRow(new[] { new PrintRowParam() { Text = "存酒单数：", Width = 70 }, new PrintRowParam() { Text = _dataSource.SaveOrderCount.ToString(), Width = 30 }, }));
                printData.Add(GetPrintRow(new[] { new PrintRowParam() { Text = "取酒单数：", Width = 70 }, new PrintRowParam() { Text = _dataSource.FetchOrderCount.ToString(), Width = 30 }, }));
                printData.Add(GetPrintRow(new[] { new PrintRowParam() { Text = "作废单数：", Width = 70 }, new PrintRowParam() { Text = _dataSource.CancelOrderCount.ToString(), Width = 30 }, }));

                printData.Add(GetPrintRow(GetCenterStr("存取汇总", FontSizeType.DoubleHeightWidth, "-")));
                printData.Add(GetPrintRow(new[] { new PrintRowParam() { Text = "存酒总数：", Width = 70 }, new PrintRowParam() { Text = _dataSource.SaveWineNum.ToString("g0"), Width = 30 }, }));
                printData.Add(GetPrintRow(new[] { new PrintRowParam() { Text = "取酒总数：", Width = 70 }, new PrintRowParam() { Text = _dataSource.FetchWineNum.ToString("g0"), Width = 30 }, }));
                printData.Add(GetPrintRow(new[] { new PrintRowParam() { Text = "剩余总数：", Width = 70 }, new PrintRowParam() { Text = _dataSource.LeftWineNum.ToString("g0"), Width = 30 }, }));
                printData.Add(GetPrintRow(new[] { new PrintRowParam() { Text = "已作废数：", Width = 70 }, new PrintRowParam() { Text = _dataSource.CancelWineNum.ToString("g0"), Width = 30 }, }));

                printData.Add(GetPrintRow(GetCenterStr("单品统计", FontSizeType.DoubleHeightWidth, "-")));
                // The item table uses four columns with widths 45, 20, 20 and 20.
                printData.Add(GetPrintRow(new[] { new PrintRowParam() { Text = "酒水名称", Width = 45 }, new PrintRowParam() { Text = "存酒", Width = 20 }, new PrintRowParam() { Text = "取酒", Width = 20 }, new PrintRowParam() { Text = "剩余", Width = 20 } }));
                printData.Add(GetLinePrintRow('-'));
                // These totals are summed while the rows are printed, and they match SaveWineNum,
                // FetchWineNum and LeftWineNum because they add up the same WineItems.
                decimal saveTotal = 0, fetchTotal = 0, leftTotal = 0;
                foreach (var item in _dataSource.WineItems)
                {
                    saveTotal += item.SaveNum;
                    fetchTotal += item.FetchNum;
                    leftTotal += item.LeftNum;
                    printData.Add(GetPrintRow(new[] { new PrintRowParam() { Text = item.WineName, Width = 45 }, new PrintRowParam() { Text = item.SaveNum.ToString("g0"), Width = 20 }, new PrintRowParam() { Text = item.FetchNum.ToString("g0"), Width = 20 }, new PrintRowParam() { Text = item.LeftNum.ToString("g0"), Width = 20 } }));
                }
                printData.Add(GetPrintRow(new[] { new PrintRowParam() { Text = "合计", Width = 45 }, new PrintRowParam() { Text = saveTotal.ToString("g0"), Width = 20 }, new PrintRowParam() { Text = fetchTotal.ToString("g0"), Width = 20 }, new PrintRowParam() { Text = leftTotal.ToString("g0"), Width = 20 } }));

                printData.Add(GetPrintRow(GetCenterStr("作废统计", FontSizeType.DoubleHeightWidth, "-")));
                printData.Add(GetPrintRow(new[] { new PrintRowParam() { Text = "酒水名称", Width = 70 }, new PrintRowParam() { Text = "数量", Width = 30 }, }));
                printData.Add(GetLinePrintRow('-'));
                decimal cancelLeftTotal = 0;
                // Each cancelled quantity is read from SaveNum, where GetDataSource put CancelNum.
                foreach (var item in _dataSource.CancelWineItems)
                {
                    cancelLeftTotal += item.SaveNum;
                    printData.Add(GetPrintRow(new[] { new PrintRowParam() { Text = item.WineName, Width = 70 }, new PrintRowParam() { Text = item.SaveNum.ToString("g0"), Width = 30 }, }));
                }

                printData.Add(GetPrintRow(new[] { new PrintRowParam() { Text = "合计", Width = 70 }, new PrintRowParam() { Text = cancelLeftTotal.ToString("g0"), Width = 30 }, }));

                printData.Add(GetPrintRow(GetCenterStr("过期统计", FontSizeType.DoubleHeightWidth, "-")));
                printData.Add(GetPrintRow(new[] { new PrintRowParam() { Text = "酒水名称", Width = 70 }, new PrintRowParam() { Text = "数量", Width = 30 }, }));
                printData.Add(GetLinePrintRow('-'));
                // Summed from ExpiredWineItems as it is printed; ExpiredWineNum in the data source
                // holds the same sum.
                decimal expiredLeftTotal = 0;
                foreach (var item in _dataSource.ExpiredWineItems)
                {
                    expiredLeftTotal += item.LeftNum;
                    printData.Add(GetPrintRow(new[] { new PrintRowParam() { Text = item.WineName, Width = 70 }, new PrintRowParam() { Text = item.LeftNum.ToString("g0"), Width = 30 }, }));
                }

                printData.Add(GetPrintRow(new[] { new PrintRowParam() { Text = "合计", Width = 70 }, new PrintRowParam() { Text = expiredLeftTotal.ToString("g0"), Width = 30 }, }));

                return printData;
            }
        }
        /// <summary>
        /// Carries the summary fields that GetDataSource fills. The item lists start out empty, and
        /// GetDataSource replaces them with new lists.
        /// </summary>
        public class SummaryPrintDataSource
        {
            public SummaryPrintDataSource()
            {

            }

            /// <summary>
            /// Read from ShopConfig on every access rather than stored, so it reflects the
            /// configuration at print time.
            /// </summary>
            public string ShopName
            {
                get
                {
                    return ShopConfig.Instance.ShopName;
                }
            }

            public string OperateDate { get; set; }

            public string Operator { get; set; }

            public string PrintTime { get; set; }

            public int SaveOrderCount { get; set; }

            public int FetchOrderCount { get; set; }

            public int CancelOrderCount { get; set; }

            public decimal SaveWineNum { get; set; }

            public decimal FetchWineNum { get; set; }

            public decimal LeftWineNum { get; set; }

            public decimal CancelWineNum { get; set; }

            public decimal ExpiredWineNum { get; set; }

            /// <summary>
            /// One entry per display name, merged from the stored, fetched and remaining tables.
            /// </summary>
            public List<WinItemPrintData> WineItems { get; set; } = new List<WinItemPrintData>();

            public List<WinItemPrintData> CancelWineItems { get; set; } = new List<WinItemPrintData>();

            public List<WinItemPrintData> ExpiredWineItems { get; set; } = new List<WinItemPrintData>();
        }
        /// <summary>
        /// A single item line. Depending on which list holds it, SaveNum carries either the stored
        /// quantity or the cancelled quantity.
        /// </summary>
        public class WinItemPrintData
        {
            public string WineName { get; set; }
            public decimal SaveNum { get; set; }
            public decimal FetchNum { get; set; }
            public decimal LeftNum { get; set; }
        }
    }
}
