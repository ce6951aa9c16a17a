/*
 * Renders two per-dish kitchen texts: the hang-up call status and the list of cooking requests.
 * The status item tests bit flags in KitchenRemark once, at construction. The request item
 * rebuilds its text in the Value getter on every read: it sorts the dish's requests by price and
 * formats each by the page's settings. Plain entries are joined with commas, and priced entries
 * follow on separate lines after a ":LINE:" marker. For bill type 550 a tag rule is used instead,
 * and it writes RequestPriceAmount back onto each request for DishCookingPricePrintItem to sum.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Enums;
using DALLALIN.RMS.Infrastructure;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class HangUpStatusPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "HangUpStatus"; }
        }

        /// <summary>
        /// 菜品挂起状态（已叫起/待叫起）
        /// </summary>
        /// <param name="printFormatDetailInfo"></param>
        /// <param name="orderDish"></param>
        public HangUpStatusPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            // KitchenRemark is a bit set. TakeCalled is tested first and returns, so a dish with
            // both TakeCalled and WaitCallUp bits prints the take-called text.
            if ((CurrentOrderDish.KitchenRemark & (int)KitchenStatus.TakeCalled) == (int)KitchenStatus.TakeCalled)
            {
                // Parentheses are added only when the format configures neither a non-blank prefix
                // nor suffix, so a configured wrapper is not doubled.
                if (!string.IsNullOrWhiteSpace(PrintFormatDetailInfo.Prefix) || !string.IsNullOrWhiteSpace(PrintFormatDetailInfo.Suffix))
                {
                    Value = ROMConfig.TakeCalledDescption;
                }
                else
                {
                    Value = "(" + ROMConfig.TakeCalledDescption + ")";
                }
                return;
            }
            // If neither flag is set, this constructor leaves Value unassigned.
            if ((CurrentOrderDish.KitchenRemark & (int)KitchenStatus.WaitCallUp) == (int)KitchenStatus.WaitCallUp)
            {
                if (!string.IsNullOrWhiteSpace(PrintFormatDetailInfo.Prefix) || !string.IsNullOrWhiteSpace(PrintFormatDetailInfo.Suffix))
                {
                    Value = ROMConfig.WaitCallUpDescption;
                }
                else
                {
                    Value = "(" + ROMConfig.WaitCallUpDescption + ")";
                }
            }
        }
    }

    public class DishRequestPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishRequest"; }
        }

        /// <summary>
        /// 烹饪要求
        /// </summary>
        /// <param name="printFormatDetailInfo"></param>
        /// <param name="orderDish"></param>
        public DishRequestPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            if (CurrentOrderDish.DishRequestList == null || CurrentOrderDish.DishRequestList.Count == 0)
            {
                Value = string.Empty;
                return;
            }
        }

        /// <summary>
        /// Recomputed on each read, so request or setting changes made after construction show in
        /// the text. Each read under bill type 550 also rewrites RequestPriceAmount on the
        /// requests.
        /// </summary>
        public override object Value
        {
            get
            {
                if (CurrentOrderDish.DishRequestList == null || CurrentOrderDish.DishRequestList.Count == 0)
                {
                    Value = string.Empty;
                    return string.Empty;
                }

                List<RequestInfo> listRequest = new List<RequestInfo>();
                // The request catalogue is loaded only if some request has a positive RequestId.
                // Otherwise the empty list makes PrintItemForRequestName return bare names, and
                // the tag rule receives a null RequestInfo.
                if (CurrentOrderDish.DishRequestList.Exists(y => y.RequestId > 0))
                {
                    listRequest = DishPracticeBiz.Instance.FindAllRequestList();
                }

                var requestList = new List<string>();
                var requestNeedPrice = new List<string>();
                // With IsPrintAddPriceCooking set, only requests with a positive RequestPrice are
                // printed; otherwise free requests are included too. Both branches sort ascending
                // by price, so free entries come first.
                if (CurrentOrderDish.IsPrintAddPriceCooking)
                {
                    CurrentOrderDish.DishRequestList.OrderBy(t => t.RequestPrice)
                        .ToList()
                        .ForEach(o =>
                        {
                            if (o.RequestPrice <= 0)
                            {
                                return;
                            }
                            // 标签规则处理
                            if (PrintPage.PrintFormatMaster != null && PrintPage.PrintFormatMaster.BillTypeNo == 550)
                            {
                                // Under bill type 550 the tag rule replaces the other formatting.
                                // It adds to requestList only when the request quantity reaches
                                // the dish quantity.
                                PrintItemForTagRule(o, requestList, listRequest.Find(t => t.RequestId == o.RequestId));
                                return;
                            }

                            if (PrintSetting.Instance.PriceCookingPrintNewLine)
                            {
                                if (o.RequestPrice <= 0)
                                {
                                    requestList.Add(PrintItemForRequestName(o, listRequest));
                                }
                                else
                                {
                                    // Entries for child dishes of a multi-dish or package start
                                    // with two spaces before the dash, and other dishes with one.
                                    // The name is followed by "x" and the quantity formatted with
                                    // "g0".
                                    if (CurrentOrderDish.IsMultiDishChild || CurrentOrderDish.IsPackageChild)
                                    {
                                        requestNeedPrice.Add("  -" + o.RequestName + "x" + o.RequestNum.ToString("g0"));
                                    }
                                    else
                                    {
                                        requestNeedPrice.Add(" -" + o.RequestName + "x" + o.RequestNum.ToString("g0"));
                                    }
                                }
                            }
                            else
                            {
                                requestList.Add(PrintItemForRequestName(o, listRequest));
                            }
                        });
                }
                else
                {
                    CurrentOrderDish.DishRequestList.OrderBy(t => t.RequestPrice)
                        .ToList()
                        .ForEach(o =>
                        {
                            // 标签规则处理
                            if (PrintPage.PrintFormatMaster != null && PrintPage.PrintFormatMaster.BillTypeNo == 550)
                            {
                                PrintItemForTagRule(o, requestList, listRequest.Find(t => t.RequestId == o.RequestId));
                                return;
                            }

                            // With PriceCookingPrintNewLine on, free requests go to the comma list
                            // and priced ones to their own lines. With it off, every request joins
                            // the comma list.
                            if (PrintSetting.Instance.PriceCookingPrintNewLine)
                            {
                                if (o.RequestPrice <= 0)
                                {
                                    requestList.Add(PrintItemForRequestName(o, listRequest));
                                }
                                else
                                {
                                    if (CurrentOrderDish.IsMultiDishChild || CurrentOrderDish.IsPackageChild)
                                    {
                                        requestNeedPrice.Add("  -" + o.RequestName + "x" + o.RequestNum.ToString("g0"));
                                    }
                                    else
                                    {
                                        requestNeedPrice.Add(" -" + o.RequestName + "x" + o.RequestNum.ToString("g0"));
                                    }
                                }
                            }
                            else
                            {
                                requestList.Add(PrintItemForRequestName(o, listRequest));
                            }
                        });
                }

                // Example with IsPrintAddPriceCooking off, the new-line setting on and no
                // catalogue entries: a free "Mild" and a priced "Egg" on a top-level dish give
                // "Mild:LINE: -Eggx" followed by Egg's quantity. With no priced entries, the
                // marker is omitted.
                string requestText = string.Join(",", requestList);
                if (requestNeedPrice.Count > 0)
                {
                    requestText += ":LINE:";
                    requestText += string.Join(System.Environment.NewLine, requestNeedPrice);
                }

                return requestText;
            }
            set { base.Value = value; }
        }

        /// <summary>
        /// 根据倍数要求拼接打印内容
        /// </summary>
        /// <param name="o"></param>
        /// <param name="allRequestList"></param>
        /// <returns></returns>
        private string PrintItemForRequestName(OrderDishRequestMappingInfo o, List<RequestInfo> allRequestList)
        {
            if (o == null || allRequestList == null)
            {
                return "";
            }

            // A quantity suffix is added only when the catalogue entry with the same RequestId has
            // IsRequestNum equal to RequestORPractive.Reqeust. The entry then reads the name, "*"
            // and the quantity as formatted by DecimalFormatCutDot; otherwise it is the bare name.
            if (allRequestList.Exists(r => r.RequestId == o.RequestId && r.IsRequestNum == (int)RequestORPractive.Reqeust))
            {
                return $"{o.RequestName}*{o.RequestNum.DecimalFormatCutDot()}";
            }
            return o.RequestName;
        }

        /// <summary>
        /// 标签规则处理
        /// </summary>
        /// <param name="o"></param>
        /// <param name="requestList"></param>
        private void PrintItemForTagRule(OrderDishRequestMappingInfo o, List<string> requestList,
            RequestInfo requestInfo)
        {
            // Only requests whose quantity is at least the dish quantity are printed and priced.
            // For example, a request quantity of 1 on a dish of 2 is left out, and its
            // RequestPriceAmount is set to 0.
            if (o.RequestNum >= CurrentOrderDish.DishNum)
            {
                if (requestInfo != null)
                {
                    // When the request follows dish quantity, the printed multiple is the request
                    // quantity divided by the DishCount of the page's TagDataSource, truncated. A
                    // quantity of 4 over 2 prints "*2". A quantity of 1 over 2 truncates to 0, so
                    // the raw quantity is printed instead.
                    if (requestInfo.IsRequestNumWithDish == (int)RequestNumEnum.YES)
                    {
                        // 跟随菜品数量倍数
                        var dishNum = (PrintPage.DataSource as TagDataSource).DishCount;
                        int num = (int)(o.RequestNum / dishNum);
                        if (num > 0)
                        {
                            requestList.Add($"{o.RequestName}*{num}");
                        }
                        else
                        {
                            requestList.Add($"{o.RequestName}*{o.RequestNum.DecimalFormatCutDot()}");
                        }
                    }
                    else
                    {
                        // 不跟随
                        requestList.Add($"{o.RequestName}*{o.RequestNum.DecimalFormatCutDot()}");
                    }
                }
                else
                {
                    requestList.Add($"{o.RequestName}*{o.RequestNum.DecimalFormatCutDot()}");
                }

                // Stored on the request mapping itself so DishCookingPricePrintItem can sum it
                // under bill type 550. For example, price 3 times quantity 2 stores 6.
                o.RequestPriceAmount = o.RequestPrice * o.RequestNum;
            }
            else
            {
                o.RequestPriceAmount = 0;
            }
        }
    }
}
