/*
 * Builds one print value out of several configured parts. At construction it loads its format
 * item, the bill areas and the custom detail rows, and turns each row into a copied detail plus a
 * child print item chosen by the loop type of the referenced item's bill area. Setting PrintPage
 * hands the page down to those children. Value then either joins the parts as text with prefixes,
 * suffixes and replacement text, or folds them into a decimal with plus and minus operators, and
 * records the resulting data type on the format detail.
 */
using Evt.Framework.Common;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.PrintModel.ROM;
using PrtLoopType = DALLALIN.RMS.PrintModel.ROM.PrtLoopType;
using System;
using System.Collections.Generic;

namespace DALLALIN.ROM.PrintEngine
{
    public class CustomPrintItem : BasePrintItemROM
    {
        /// <summary>
        /// Loaded by this detail's PrintFormatItemId; null when loading failed, which makes Value
        /// return an empty string.
        /// </summary>
        public PrintFormatItemModel PrintItem { get; private set; }
        /// <summary>
        /// Empty key: Value is overridden and never calls the base reflection lookup.
        /// </summary>
        public override string ItemKey
        {
            get { return string.Empty; }
        }
        static Dictionary<string, List<PrintFormatItemCustomDetailsModel>> _listPrintFormatItemCustom =
            new Dictionary<string, List<PrintFormatItemCustomDetailsModel>>();
        static List<PrintBillAreaModel> _listPrintBillArea = new List<PrintBillAreaModel>();
        static object locker = new object();

        /// <summary>
        /// Bill areas loaded per instance and searched by area number while each part's cell is
        /// built.
        /// </summary>
        private List<PrintBillAreaModel> areas = new List<PrintBillAreaModel>();

        private List<ExPrintFormatItemCustomDetail> _listExPrintFormatItem = new List<ExPrintFormatItemCustomDetail>();
        public CustomPrintItem(PrintFormatDetailModel PrintFormatDetailModel)
            : base(PrintFormatDetailModel)
        {
            this.InitData(PrintFormatDetailModel);
        }
        public CustomPrintItem(PrintFormatDetailModel PrintFormatDetailModel, object obj)
            : base(PrintFormatDetailModel)
        {
            // The second argument is not used; construction matches the one-argument form.
            this.InitData(PrintFormatDetailModel);
        }

        private void InitData(PrintFormatDetailModel PrintFormatDetailModel)
        {
            try
            {
                this.PrintItem = PrintBizROM.Instance.FindPrintFormatItem(this.PrintFormatDetailModel.PrintFormatItemId);
                // Areas must be loaded before the custom rows are converted, since each conversion
                // looks up its area in this.areas.
                this.areas = PrintBizROM.Instance.FindPrintBillAreaList();
                List<PrintFormatItemCustomDetailsModel> listPrintCustomItem = PrintBizROM.Instance.FindPrintFormatItemCustomDetailList(PrintFormatDetailModel.PrintFormatItemId);
                this._listExPrintFormatItem = CreateExPrintFormatItemCustomDetails(listPrintCustomItem);
            }
            catch (Exception e)
            {
                // On failure the fields assigned before it keep their values and the rest stay at
                // their empty defaults, so Value yields an empty string.
                LogUtil.Error(string.Format("CustomPrintItem 初始化失败：{0}", CommonUtil.ToJSON2(PrintFormatDetailModel)), e);
            }
        }

        private List<ExPrintFormatItemCustomDetail> CreateExPrintFormatItemCustomDetails(List<PrintFormatItemCustomDetailsModel> listPrintCustomItem)
        {
            List<ExPrintFormatItemCustomDetail> result = new List<ExPrintFormatItemCustomDetail>();
            listPrintCustomItem.ForEach(o =>
            {
                ExPrintFormatItemCustomDetail value = this.ToExPrintFormatItemCustomDetail(o);
                // Parts whose referenced item has no matching bill area come back null and are
                // dropped here.
                if (value != null)
                {
                    result.Add(value);
                }
            });
            return result;
        }

        private ExPrintFormatItemCustomDetail ToExPrintFormatItemCustomDetail(PrintFormatItemCustomDetailsModel info)
        {
            ExPrintFormatItemCustomDetail exCustomItem = new ExPrintFormatItemCustomDetail();
            // Copies the row into a new model, so this item holds its own instance rather than the
            // one the loader returned.
            exCustomItem.CustomDetail = new PrintFormatItemCustomDetailsModel()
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
                Suffix = info.Suffix
            };
            PrintFormatItemModel printItem = PrintBizROM.Instance.FindPrintFormatItem(info.CustomItemId);
            PrintBillAreaModel area = this.areas.Find(t => t.PrintBillAreaNo == printItem.BillAreaNo);
            if (ReferenceEquals(area, null))
            {
                return null;
            }
            // The child's format detail carries only ItemCode and ItemName; its other settings
            // keep their defaults.
            PrintFormatDetailModel printFormatDetail = new PrintFormatDetailModel();
            printFormatDetail.ItemCode = printItem.ItemCode;
            printFormatDetail.ItemName = printItem.ItemName;
            PrtLoopType rootLoopType = (PrtLoopType)area.LoopType;
            // Cells are built for None and for the ExchangeDish, PaymentPattern and CreditDetail
            // loops, each with a null row object; other loop types keep the part with a null Cell.
            // PrintPage is still null during construction, so the PrintPage setter passes the page
            // on later.
            if (rootLoopType == PrtLoopType.None)
            {
                exCustomItem.Cell = PrintPageROM.CreatePrintItem(printFormatDetail, this.PrintPage, rootLoopType, null);
            }
            else
            {
                if (rootLoopType == PrtLoopType.ExchangeDishLoop || rootLoopType == PrtLoopType.PaymentPatternLoop 
                    || rootLoopType == PrtLoopType.CreditDetailLoop)
                {
                    exCustomItem.Cell = PrintPageROM.CreatePrintItem(printFormatDetail, this.PrintPage, rootLoopType, null);
                }
            }
            return exCustomItem;
        }

        public List<ExPrintFormatItemCustomDetail> PrintFormatItemCustomDetails
        {
            get { return this._listExPrintFormatItem; }
        }
        public override PrintPageROM PrintPage
        {
            get
            {
                return base.PrintPage;
            }

            set
            {
                // A part without a Cell is skipped.
                this.PrintFormatItemCustomDetails.ForEach(o => { if (!ReferenceEquals(o.Cell, null)) o.Cell.PrintPage = value; });
                base.PrintPage = value;
            }
        }
        public override bool IsEmpty
        {
            get
            {
                // Reading Value recomputes the result; a decimal is empty only at zero, and
                // anything else only as the empty string, so whitespace text counts as filled.
                object o = this.Value;
                if (o is decimal)
                {
                    return (decimal)o == decimal.Zero;
                }
                else
                {
                    return this.Value.ToString() == string.Empty;
                }
            }
        }
        public override object Value
        {
            get
            {
                // Each read rewrites DataType on the shared format detail, String by default and
                // Decimal for decimal joins, so read Value before relying on DataType. Nothing is
                // cached: an assigned value goes to the base field, but this getter does not read
                // it.
                base.PrintFormatDetailModel.DataType = (int)DataFormatType.StringType;
                if (ReferenceEquals(this.PrintItem, null) || this.PrintFormatItemCustomDetails.Count == 0)
                {
                    base.PrintFormatDetailModel.DataType = (int)DataFormatType.StringType;
                    return string.Empty;
                }
                else
                {
                    if (this.PrintItem.CustomJoinType == (int)CustomJoinType.Decimal)
                    {
                        base.PrintFormatDetailModel.DataType = (int)DataFormatType.DecimalType;
                        return this.CreateCustomRowAndCellForDecimalType();
                    }
                    else if (this.PrintItem.CustomJoinType == (int)CustomJoinType.Text)
                    {
                        return this.CreateCustomRowAndCellForStringType();
                    }
                    // Any other join type yields an empty string, with DataType left as String.
                    return string.Empty;
                }
            }
            set
            {
                base.Value = value;
            }
        }
        private string CreateCustomRowAndCellForStringType()
        {
            string stringResult = string.Empty;
            foreach (ExPrintFormatItemCustomDetail custom in this.PrintFormatItemCustomDetails)
            {
                // A part without a Cell has nothing to print.
                if (ReferenceEquals(custom.Cell, null)) continue;
                // Read before AutoText may overwrite Cell.Value; this saved value is used only
                // when no AutoText is set.
                object o = custom.Cell.Value;
                string stringValue = string.Empty;
                // Replace mode prints Prefix, ReplaceText and Suffix whether or not the cell is
                // empty.
                if (custom.CustomDetail.IsReplace == (int)YesOrNo.Yes)
                {
                    stringValue = custom.CustomDetail.Prefix;
                    stringValue += custom.CustomDetail.ReplaceText;
                }
                else
                {
                    // AutoText is stored into the cell so that the emptiness test below judges the
                    // fixed text rather than the data value.
                    if (!string.IsNullOrWhiteSpace(custom.CustomDetail.AutoText)) custom.Cell.Value = custom.CustomDetail.AutoText;

                    // With PrintEmpty set to No, an empty part is dropped entirely, prefix and
                    // suffix included; otherwise an empty part still prints Prefix plus Suffix.
                    if (base.PrintFormatDetailModel.PrintEmpty == (int)YesOrNo.No && custom.Cell.IsEmpty)
                    {
                        continue;
                    }
                    stringValue = custom.CustomDetail.Prefix;
                    if (!string.IsNullOrWhiteSpace(custom.CustomDetail.AutoText))
                    {
                        stringValue += custom.CustomDetail.AutoText;
                    }
                    else
                    {
                        if (!custom.Cell.IsEmpty)
                        {
                            if (custom.Cell.PrintFormatDetailModel.DataType == (int)DataFormatType.DateType)
                            {
                                // DataFormat is used as the format spec: "0.00" turns 12.5m into
                                // "12.50", and "yyyy-MM-dd" prints a date without its time.
                                stringValue += ReferenceEquals(o, null) ? string.Empty : string.Format("{0:" + custom.CustomDetail.DataFormat + "}", o);
                            }
                            else if (custom.Cell.PrintFormatDetailModel.DataType == (int)DataFormatType.DecimalType)
                            {
                                stringValue += ReferenceEquals(o, null) ? string.Empty : string.Format("{0:" + custom.CustomDetail.DataFormat + "}", o);
                            }
                            else
                            {
                                stringValue += ReferenceEquals(o, null) ? string.Empty : o.ToString();
                            }
                        }
                    }
                }
                stringValue += custom.CustomDetail.Suffix;
                // Example: a part ("[", value x, "]") followed by a replace part ("-", "y", "")
                // gives "[x]-y".
                stringResult += stringValue;
            }
            return stringResult;
        }
        private decimal CreateCustomRowAndCellForDecimalType()
        {
            List<string> listOperators = new List<string>();
            decimal decValue = 0.0M;
            foreach (ExPrintFormatItemCustomDetail custom in this.PrintFormatItemCustomDetails)
            {
                // A missing cell, or a value that does not convert, counts as zero.
                decimal decimalValue = ReferenceEquals(custom.Cell, null) ? decimal.Zero : TryConvertUtil.ToDecimal(custom.Cell.Value, decimal.Zero);
                // Each part's operator applies to the next part, not its own: parts 10 "+", 4 "-",
                // 1 give 10, then 14, then 13. The first part only seeds the total, the last
                // operator is never used, and any operator other than + or - makes the following
                // part count for nothing.
                if (listOperators.Count > 0)
                {
                    string strOperator = listOperators[listOperators.Count - 1];
                    if (strOperator == "+")
                    {
                        decValue += decimalValue;
                    }
                    else if (strOperator == "-")
                    {
                        decValue -= decimalValue;
                    }
                }
                else
                {
                    decValue = decimalValue;
                }
                listOperators.Add(custom.CustomDetail.Operators);
            }
            return decValue;
        }
    }

    /// <summary>
    /// Pairs a copied custom-detail model with the print item built for its referenced format item;
    /// Cell is null when that item's area loop type gets no cell.
    /// </summary>
    [Serializable()]
    public class ExPrintFormatItemCustomDetail
    {
        /// <summary>
        /// 打印格式自定义商品明细实体。
        /// </summary>
        public PrintFormatItemCustomDetailsModel CustomDetail { get; set; }
        /// <summary>
        /// 表格对象。
        /// </summary>
        public IPrintItemROM Cell { get; set; }
    }
}
