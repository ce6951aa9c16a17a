/*
 * Builds a composite print item out of other format items. At construction, InitData loads this
 * item's format definition, the bill area list and its custom detail rows. It wraps each row with
 * a child print item (Cell) built for the row's target item, using the loop context object passed
 * to the constructor when the target's area is a loop area. Reading Value combines the cells:
 * horizontal joins add or subtract their numbers, and vertical joins concatenate their formatted
 * text with each row's prefix and suffix. Assigning PrintPage forwards the page to every cell.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.Infrastructure;
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class CustomPrintItem : BasePrintItem
    {
        /// <summary>
        /// 自定义打印项
        /// </summary>
        /// <param name="printFormatDetailInfo"></param>
        public CustomPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
            InitData(printFormatDetailInfo);
        }

        /// <summary>
        /// 自定义打印项
        /// </summary>
        /// <param name="printFormatDetailInfo"></param>
        public CustomPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object obj)
            : base(printFormatDetailInfo)
        {

            // Each property receives obj only when obj is of that type and is null otherwise. They
            // are set before InitData because building the cells picks the context object from
            // them.
            CurrentOrderDish = obj as OrderDish;
            PaymentPatternPrt = obj as PaymentPatternPrt;
            CashSummaryPrt = obj as ShiftPattern;
            DeprtmentPrt = obj as ShifDepartment;
            InitData(printFormatDetailInfo);
        }

        public override string ItemKey
        {
            get { return string.Empty; }
        }

        private void InitData(PosPrintFormatDetailInfo printFormatDetailInfo)
        {
            // Any failure is logged with the serialized detail info and then swallowed. Fields not
            // yet assigned keep their defaults, such as an empty detail list, and that makes Value
            // return an empty string.
            try
            {
                PrintItem = PrintBiz.Instance.FindPrintFormatItem(PrintFormatDetailInfo.PrintFormatItemId);
                // The areas are loaded before the detail rows because converting each row looks up
                // its target item's area in this list.
                areas = PrintBiz.Instance.FindPrintBillAreaList();
                var list = PrintBiz.Instance.FindPrintFormatItemCustomDetailList(printFormatDetailInfo.PrintFormatItemId);
                _listExPrintFormatItem = CreateExPrintFormatItemCustomDetails(list);
            }
            catch (Exception e)
            {
                LogUtil.Error(string.Format("CustomPrintItem 初始化失败：{0}", SerializerUtil.SerializeWithJSON(printFormatDetailInfo)), e);
            }
        }

        protected OrderDish CurrentOrderDish { get; set; }

        protected PaymentPatternPrt PaymentPatternPrt { get; set; }

        protected ShiftPattern CashSummaryPrt { get; set; }

        protected ShifDepartment DeprtmentPrt { get; set; }

        private static Dictionary<string, List<PosPrintFormatItemCustomDetailsInfo>>
            _listPrintFormatItemCustom = new Dictionary<string, List<PosPrintFormatItemCustomDetailsInfo>>();

        private static List<PrintBillAreaVModel> _listPrintBillArea = new List<PrintBillAreaVModel>();

        private static object locker = new object();


        /// <summary>
        /// The definition of this format item. It stays null when the lookup fails or throws, and
        /// then Value is an empty string.
        /// </summary>
        public PosPrintFormatItemInfo PrintItem { get; private set; }
        private List<PrintBillAreaVModel> areas = new List<PrintBillAreaVModel>();
        private List<ExPrintFormatItemCustomDetail> _listExPrintFormatItem = new List<ExPrintFormatItemCustomDetail>();

        /// <summary>
        /// Converts the rows in their loaded order and drops those for which the conversion returns
        /// null. The order that remains is the one the horizontal operator chain pairs up, so a
        /// dropped row shifts which operator joins which neighbours.
        /// </summary>
        private List<ExPrintFormatItemCustomDetail> CreateExPrintFormatItemCustomDetails(
            List<PosPrintFormatItemCustomDetailsInfo> listPrintCustomItem)
        {
            List<ExPrintFormatItemCustomDetail> listExPrintFormatCustomItem
                = new List<ExPrintFormatItemCustomDetail>();
            listPrintCustomItem.ForEach(o =>
            {
                var ex = ToExPrintFormatItemCustomDetail(o);
                if (ex != null)
                {
                    listExPrintFormatCustomItem.Add(ex);
                }

            });
            return listExPrintFormatCustomItem;

        }

        private ExPrintFormatItemCustomDetail ToExPrintFormatItemCustomDetail(PosPrintFormatItemCustomDetailsInfo info)
        {
            ExPrintFormatItemCustomDetail exInfo = new ExPrintFormatItemCustomDetail()
            {
                AutoText = info.AutoText,
                CustomItemId = info.CustomItemId,
                DataFormat = info.DataFormat,
                DetailsId = info.DetailsId,
                FontColor = info.FontColor,
                FontSize = info.FontSize,
                GroupSort = info.GroupSort,
                IsReplace = info.IsReplace,
                ItemName = info.ItemName,
                Operators = info.Operators,
                Prefix = info.Prefix,
                PrintFormatItemId = info.PrintFormatItemId,
                ReplaceText = info.ReplaceText,
                Suffix = info.Suffix,
            };

            // A row is dropped (null is returned) when its target format item, or that item's bill
            // area, cannot be found.
            var _targetPrintItem = PrintBiz.Instance.FindPrintFormatItem(info.CustomItemId);
            if (_targetPrintItem == null)
                return null;
            var _area = areas.Find(t => t.PrintBillAreaNo == _targetPrintItem.BillAreaNo);
            if (_area == null)
                return null;
            // The child is built from a fresh detail info that carries only the target's code and
            // name, not this row's formatting fields.
            PosPrintFormatDetailInfo _target = new PosPrintFormatDetailInfo();

            _target.ItemCode = _targetPrintItem.ItemCode;
            _target.ItemName = _targetPrintItem.ItemName;
            // With loop type None the cell is built with no context. Each loop type gets a cell
            // only when its matching context object was given. Otherwise, including loop types not
            // listed here, Cell stays null but the row is still kept.
            var _LoopType = (PrtLoopType)_area.LoopType;
            if (_LoopType == PrtLoopType.None)
            {
                exInfo.Cell = PrintPage.CreatePrintItem(_target, this.PrintPage, _LoopType, null);
            }
            else if (_LoopType == PrtLoopType.PayPatternLoop)
            {
                if (PaymentPatternPrt != null)
                {

                    exInfo.Cell = PrintPage.CreatePrintItem(_target, this.PrintPage, _LoopType, PaymentPatternPrt);

                }
            }
            else if (_LoopType == PrtLoopType.OrderDishLoop)
            {
                if (CurrentOrderDish != null)
                {
                    exInfo.Cell = PrintPage.CreatePrintItem(_target, this.PrintPage, _LoopType, CurrentOrderDish);

                }
            }
            else if (_LoopType == PrtLoopType.CashSummaryLoop)
            {
                if (CashSummaryPrt != null)
                {
                    exInfo.Cell = PrintPage.CreatePrintItem(_target, this.PrintPage, _LoopType, CashSummaryPrt);

                }
            }
            else if (_LoopType == PrtLoopType.DepartmentSummaryLoop)
            {
                if (DeprtmentPrt != null)
                {
                    exInfo.Cell = PrintPage.CreatePrintItem(_target, this.PrintPage, _LoopType, DeprtmentPrt);

                }
            }
            return exInfo;
        }

        public List<ExPrintFormatItemCustomDetail> PrintFormatItemCustomDetails
        {
            get { return _listExPrintFormatItem; }
        }

        /// <summary>
        /// The page is pushed to every sub-cell before the base setter runs. A sub-item with a null
        /// Cell is skipped here.
        /// </summary>
        public override PrintPage PrintPage
        {
            get { return base.PrintPage; }
            set
            {
                this.PrintFormatItemCustomDetails.ForEach(o =>
                {
                    if (o.Cell != null)
                        o.Cell.PrintPage = value;
                });
                base.PrintPage = value;
            }
        }

        /// <summary>
        /// A decimal result counts as empty only when it is exactly zero, so a horizontal total of
        /// 0.00 is empty. Any other value is empty when its text is empty.
        /// </summary>
        public override bool IsEmpty
        {
            get
            {
                var value = this.Value;
                if (value is decimal)
                {
                    return (decimal)value == 0M;
                }
                return this.Value.ToString() == string.Empty;
            }
        }

        /// <summary>
        /// 计算自定义列的的值
        /// </summary>
        public override object Value
        {
            get
            {
                // Each read first marks the detail info as string-typed, and only the horizontal
                // branch switches it to decimal, so DataType agrees with the type of the value
                // returned. The getter never returns what the setter stored.
                this.PrintFormatDetailInfo.DataType = (int)DataFormatType.StringType;
                // The result is an empty string when there is no definition or no usable rows, and
                // also for a join type that is neither horizontal nor vertical.
                if (PrintItem == null || PrintFormatItemCustomDetails.Count == 0)
                    return string.Empty;
                if (PrintItem.CustomJoinType == (int)CustomItemLoopType.horizontal)
                {
                    this.PrintFormatDetailInfo.DataType = (int)DataFormatType.DecimalType;
                    return CreateCustomRowAndCellForDecimalType();
                }
                if (PrintItem.CustomJoinType == (int)CustomItemLoopType.vertical)
                {
                    return CreateCustomRowAndCellForStringType();
                }
                return string.Empty;
            }
            set { base.Value = value; }
        }

        private string CreateCustomRowAndCellForStringType()
        {
            string str = string.Empty;
            foreach (var item in PrintFormatItemCustomDetails)
            {
                // A sub-item without a Cell has nothing to print.
                if (item.Cell == null)
                    continue;
                // The cell's value is captured before AutoText may overwrite it. The overwrite
                // sticks on the child cell, and the cell's emptiness is judged after it.
                var value = item.Cell.Value;
                var nText = string.Empty;
                if (!string.IsNullOrWhiteSpace(item.AutoText))
                {
                    item.Cell.Value = item.AutoText;
                }
                // With PrintEmpty 0 a row is skipped when its cell is empty. Otherwise an empty
                // cell still prints its Prefix and Suffix with nothing between them.
                if (PrintFormatDetailInfo.PrintEmpty != 0 || !item.Cell.IsEmpty)//0 为空不打 1 为空打出
                {
                    nText = item.Prefix;
                    if (!string.IsNullOrWhiteSpace(item.AutoText))
                    {
                        nText += item.AutoText;
                    }
                    else if (!item.Cell.IsEmpty)
                    {
                        // A replacement string passed through the numeric or date format prints
                        // unchanged, since composite formatting ignores the format string for
                        // strings.
                        if (item.IsReplace == 1)
                            value = item.ReplaceText;
                        // For example, value 12.5M with DataFormat "0.00", Prefix "Total:" and
                        // Suffix ";" yields "Total:12.50;".
                        if (item.Cell.PrintFormatDetailInfo.DataType == (int)(DataFormatType.DecimalType))
                            nText += value == null ? string.Empty : string.Format("{0:" + item.DataFormat + "}", value);
                        else if (item.Cell.PrintFormatDetailInfo.DataType == (int)(DataFormatType.DateType))
                            nText += value == null ? string.Empty : string.Format("{0:" + item.DataFormat + "}", value);
                        else
                            nText += value == null ? string.Empty : value.ToString();
                    }
                    nText += item.Suffix;
                    str += nText;
                }
            }
            return str;
        }

        private decimal CreateCustomRowAndCellForDecimalType()
        {
            List<string> listSymbol = new List<string>();
            decimal dValue = 0.0M;

            foreach (var item in PrintFormatItemCustomDetails)
            {
                // A sub-item without a Cell counts as 0, so the operators still line up.
                decimal dItemValue = item.Cell == null ? 0M : item.Cell.Value.ToDecimal();

                // Each row's operator applies to the next row, not to its own. Rows of 10 with
                // "-", 3 with "+" and 2 with any operator give 10 - 3 + 2 = 9. The last row's
                // operator is never used, and any operator other than "+" or "-" skips the next
                // row's value.
                if (listSymbol.Count > 0)
                {
                    string symbol = listSymbol[listSymbol.Count - 1];
                    if (symbol == "+")
                        dValue = dValue + dItemValue;
                    else if (symbol == "-")
                        dValue = dValue - dItemValue;
                }
                else
                {
                    dValue = dItemValue;
                }
                listSymbol.Add(item.Operators);
            }
            return dValue.ToFixed(2);
        }
    }
}
