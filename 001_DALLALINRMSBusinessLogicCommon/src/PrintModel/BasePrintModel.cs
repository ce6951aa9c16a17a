/*
 * Builds the printable text rows of a restaurant ticket. This abstract base holds common header
 * fields and non-serialized context objects, and each ticket type implements SetPrintModelData to
 * fill its own fields by calling the protected helpers here. The helpers read either a
 * ConsumptionLogic or an OrderModel and return flat lists of small row objects. In most of these
 * lists the first row carries a total and the later rows carry one entry each. DishGridPrintModels
 * turns order items into dish, package, add-on, memo and returned-dish rows, using switches from
 * the Ticket layout, so Ticket must be set before it runs. Other helpers encode third-party order
 * numbers into short barcode strings and format member, payment, refund, promotion and fee data.
 */
using Newtonsoft.Json;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig;
using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;
using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels;
using static DALLALIN.RMS.BusinessLogicCommon.PrintModel.BasePrintModel;
using DALLALIN.RMS.BusinessLogicCommon.Utils;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel
{
    /// <summary>
    /// Shared state for every ticket type: string fields that get serialized for printing, plus
    /// context properties that the helpers read but that are never serialized.
    /// </summary>
    public abstract class BasePrintModel
    {
        /// <summary>
        /// Each ticket type fills its printable fields here from the context properties, storing
        /// the lists that the helpers below return.
        /// </summary>
        public abstract void SetPrintModelData();

        /// <summary>
        /// 没有自有字段的票据：打印数据为同类票据时取其操作员、页码、门店地址和电话
        /// </summary>
        protected void CopyBaseFields()
        {
            // The runtime types must match exactly, so a PrintData instance of a subclass or of
            // another ticket type is ignored and the fields keep their current values. PrintTime
            // is not copied.
            if (PrintData is BasePrintModel data && data.GetType() == GetType())
            {
                OperatorName = data.OperatorName;
                PageNumber = data.PageNumber;
                MerchantAddress = data.MerchantAddress;
                Phone = data.Phone;
            }
        }

        /// <summary>
        /// Not set by any code in this class, and not copied by CopyBaseFields, unlike the four
        /// fields below.
        /// </summary>
        public string PrintTime { get; set; }

        /// <summary>
        /// 当前操作员名称
        /// </summary>
        public string OperatorName { get; set; }

        /// <summary>
        /// 这是第几页（比如 1/2，这里的1 就是currentPage）
        /// </summary>
        public string PageNumber { get; set; }

        public string MerchantAddress { get; set; }

        public string Phone { get; set; }

        /// <summary>
        /// Attributes for both Newtonsoft.Json and System.Text.Json keep this and the following
        /// context properties out of serialized output, so only the printable string fields are
        /// written, whichever serializer is used.
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public object PrintData { get; set; }
        /// <summary>
        /// DishGridPrintModels moves returned dishes into their own section only when this is
        /// Settlement or PreSettlement.
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public PrintTicketType TicketType { get; set; }
        /// <summary>
        /// Read only through null-conditional access, for the alias switch in GetDishGridItemName;
        /// when it is absent, item names are printed as they are.
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public TicketOutVModel TicketOutVModel { get; set; }
        /// <summary>
        /// Layout definition whose Rows hold the grid switches; DishGridPrintModels reads Rows
        /// without a null check.
        /// </summary>
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public Ticket Ticket { get; set; }
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public LabelTicket LabelTicket { get; set; }
        [JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public ShopSystemConfigVModel ShopConfig { get; set; }

        /// <summary>
        /// Builds a dish's printed name as its tags followed by the name. Example: an urgent item
        /// with CohereFlag Child, one flag F, multi-spec, name N and spec S yields "[急][子][F]N(S)",
        /// because the urgent tag is prepended last and so comes first.
        /// </summary>
        private string GetDishGridItemName(OrderItemData item)
        {
            string str = item.ItemName;
            // The alias replaces the name only when the ticket output setting equals 1 and the
            // alias is not blank; a missing TicketOutVModel or TicketOut keeps ItemName.
            if (this.TicketOutVModel?.TicketOut?.IsPrintDishAlias == 1 && !string.IsNullOrWhiteSpace(item.ItemAlias))
            {
                str = item.ItemAlias;
            }
            // The spec is appended in parentheses for every multi-spec dish; a null or empty
            // SpecName still gives "()".
            if (item.DishConfig?.IsMultiSpec == 1)
            {
                str += $"({item.SpecName})";
            }
            // Each flag's first tuple element becomes one bracketed tag; when there are no flags
            // the result is an empty string.
            string dishTags = string.Join("", LogicBiz.GetDishFlags(item).Select(g => $"[{g.Item1}]"));
            // The part tag is added only for children of a multi dish whose MultiPart parses as an
            // integer; otherwise the part is left out and nothing is reported.
            if (item.MultiFlag == OrderDishMultiFlag.Child && int.TryParse(item.MultiPart, out int result))
            {
                dishTags += $"[{LogicBiz.ConvertMultiDishPartName(result)}]";
            }
            if (item.CohereFlag == OrderDishCohereFlag.Child)
            {
                dishTags = $"[子]{dishTags}";
            }
            // Prepended after the child tag, so it ends up in front of every other tag.
            if (item.IsUrgent == 1)
            {
                dishTags = $"[急]{dishTags}";
            }
            str = dishTags + str;
            return str;
        }

        /// <summary>
        /// 菜品表格打印数据
        /// </summary>
        /// <returns></returns>
        protected List<DishGridPrintModel> DishGridPrintModels(List<OrderItemData> printOrderItems)
        {
            // Returns one flat list in which each entry is one printed row: a type header per
            // group, then numbered dish or package rows, each followed by its remark, add-on and
            // memo rows, and finally the returned dishes. Several of the steps below change the
            // passed items in place.
            Ticket ticketVM = Ticket;
            List<DishGridPrintModel> printModels = new List<DishGridPrintModel>();

            // Only Dish-type items enter; cooking, feeding and packing-box items reach the grid
            // only through a dish's CookItems, FeedItems and BoxItems lists.
            List<OrderItemData> normalItems = printOrderItems.Where(m => m.ItemType == OrderDishItemType.Dish).ToList();
            if (normalItems == null)
            {
                normalItems = new List<OrderItemData>();
            }
            // The title row with this id carries the grid switches; if it is missing, every switch
            // below reads as off.
            var gridTitleRow = ticketVM.Rows.FirstOrDefault(m => m.RowId == 100100);
            // A switch counts as on when its Value is 0. A missing row, switch list or switch
            // yields null, which is not equal to 0, so grouping stays off.
            bool enableShowDishType = gridTitleRow?.Switchs?.FirstOrDefault(a => a.DataName == "showDishType")?.Value == 0;
            Dictionary<string, List<OrderItemData>> orderItemsGroup = new Dictionary<string, List<OrderItemData>>();
            List<OrderItemData> returnDishes = new List<OrderItemData>();
            var resultDishes = normalItems.ToList();
            // Only settlement and pre-settlement tickets print returned dishes in their own
            // section. For other ticket types the returned items stay in the main list and
            // returnDishes stays empty.
            if (TicketType == PrintTicketType.Settlement || TicketType == PrintTicketType.PreSettlement)
            {
                returnDishes = normalItems.Where(m => m.IsReturn == 1).ToList();
                resultDishes = normalItems.Where(m => m.IsReturn == 0).ToList();
            }
            if (enableShowDishType)
            {
                // One group per ItemTypeName; each group becomes one header row carrying that
                // name.
                orderItemsGroup = resultDishes.GroupBy(m => m.ItemTypeName).ToDictionary(a => a.Key, a => a.ToList());
            }
            else
            {
                // With grouping off there is still one group with an empty key, which still emits
                // one header row with an empty DishTypeName.
                orderItemsGroup.Add("", resultDishes);
            }
            // Numbering runs on across all groups. It counts package mains and every plain dish or
            // child row, but not the dishes inside a package.
            int num = 1;
            foreach (var item in orderItemsGroup)
            {
                var group = new DishGridPrintModel()
                {
                    DishTypeName = item.Key
                };

                printModels.Add(group);

                foreach (var grid in item.Value)
                {
                    // Package children are skipped at this level because they are printed under
                    // their package main, from its PackageChildItems.
                    if (grid.DishProperty != OrderDishProperty.PackageDishChild)
                    {
                        if (grid.DishProperty == OrderDishProperty.PackageDishMain)
                        {
                            // A null child list becomes empty. With group names off, such a
                            // package still prints its own row and one empty group header; with
                            // group names on, it prints only its own row.
                            var childItems = grid.PackageChildItems ?? new List<OrderItemData>();
                            // The package main's row uses the Package* fields; its unit prints as
                            // "/unit", or as empty text when UnitName is blank.
                            var packageGroup = new DishGridPrintModel()
                            {
                                DishIndex = $"{num}.",
                                DishUnit = string.IsNullOrWhiteSpace(grid.UnitName) ? "" : "/" + grid.UnitName,
                                PackageName = GetDishGridItemName(grid),
                                PackagePrice = grid.ItemOriginPrice.ToNumberString(),
                                PackageCount = grid.ItemNum.ToNumberString(),
                                PackageAmount = grid.ItemOriginAmount.ToNumberString()
                            };

                            num++;
                            printModels.Add(packageGroup);

                            // Same rule as above, where a Value of 0 means on. When it is on,
                            // children are split into one group per PackageGroupName, each group
                            // getting its own header row.
                            bool enableShowPackageGroupName = gridTitleRow?.Switchs?.FirstOrDefault(a => a.DataName == "showPackageGroupName")?.Value == 0;
                            Dictionary<string, List<OrderItemData>> childGroup = new Dictionary<string, List<OrderItemData>>();
                            if (enableShowPackageGroupName)
                            {
                                childGroup = childItems.GroupBy(m => m.PackageGroupName).ToDictionary(a => a.Key, a => a.ToList());
                            }
                            else
                            {
                                childGroup.Add("", childItems);
                            }

                            foreach (var childItem in childGroup)
                            {
                                var groupName = new DishGridPrintModel()
                                {
                                    PackageGroupName = childItem.Key
                                };
                                // The group header row is emitted even when the key is empty, that
                                // is, whenever grouping is off.
                                printModels.Add(groupName);

                                foreach (var childGrid in childItem.Value)
                                {
                                    var child = childGrid;

                                    // Null add-on lists are replaced with empty lists on the item
                                    // itself, so the loops below can enumerate them; the item
                                    // keeps these empty lists after the call.
                                    if (child.CookItems == null)
                                    {
                                        child.CookItems = new List<OrderItemData>();
                                    }
                                    if (child.FeedItems == null)
                                    {
                                        child.FeedItems = new List<OrderItemData>();
                                    }
                                    if (child.BoxItems == null)
                                    {
                                        child.BoxItems = new List<OrderItemData>();
                                    }
                                    // Children that are themselves cooking, feeding or packing-box
                                    // items get no rows at all.
                                    if (childGrid.ItemType != OrderDishItemType.Cooking
                                        && childGrid.ItemType != OrderDishItemType.Feeding
                                        && childGrid.ItemType != OrderDishItemType.PackingBox)
                                    {
                                        var dishGroup = new DishGridPrintModel()
                                        {
                                            PackageDishName = GetDishGridItemName(childGrid),
                                            PackageDishPrice = childGrid.ItemOriginPrice.ToNumberString(),
                                            PackageDishCount = childGrid.ItemNum.ToNumberString(),
                                            PackageDishAmount = childGrid.ItemOriginAmount.ToNumberString()
                                        };
                                        printModels.Add(dishGroup);

                                        // The remark combines cooking names, feeding entries
                                        // written as name*count, and the free-text remarks.
                                        // Example: cooking A, feeding B with ItemNum 2 and remark
                                        // C give "[A,B*2,C]", provided ToNumberString renders 2 as
                                        // "2". With no entries the joined text is empty and no
                                        // remark row is added.
                                        List<string> remarks = childGrid.CookItems.Select(item => item.ItemName).ToList();
                                        remarks.AddRange(childGrid.FeedItems.Select(item => $"{item.ItemName}*{item.ItemNum.ToNumberString()}"));
                                        remarks.AddRange(childGrid.RemakList);
                                        string remark = string.Join(",", remarks);
                                        if (!string.IsNullOrWhiteSpace(remark))
                                        {
                                            var remarkGroup = new DishGridPrintModel()
                                            {
                                                PackageCookName_PackageFeedName_PackageDishMemo = $"[{remark}]"
                                            };
                                            printModels.Add(remarkGroup);
                                        }

                                        // Each add-on also gets its own row after the combined
                                        // remark; cooking rows leave count and amount blank, and
                                        // feeding and box rows leave the amount blank.
                                        foreach (var cook in childGrid.CookItems)
                                        {
                                            var cookGroup = new DishGridPrintModel()
                                            {
                                                PackageCookName = cook.ItemName,
                                                PackageCookPrice = cook.ItemOriginPrice.ToNumberString(),
                                                PackageCookCount = "",
                                                PackageCookAmount = ""
                                            };
                                            printModels.Add(cookGroup);
                                        }
                                        foreach (var feed in childGrid.FeedItems)
                                        {
                                            var feedGroup = new DishGridPrintModel()
                                            {
                                                PackageFeedName = feed.ItemName,
                                                PackageFeedPrice = feed.ItemOriginPrice.ToNumberString(),
                                                PackageFeedCount = feed.ItemNum.ToNumberString(),
                                                PackageFeedAmount = ""
                                            };
                                            printModels.Add(feedGroup);
                                        }
                                        foreach (var box in childGrid.BoxItems)
                                        {
                                            var packGroup = new DishGridPrintModel()
                                            {
                                                PackagePackDishName = box.ItemName,
                                                PackagePackDishPrice = box.ItemOriginPrice.ToNumberString(),
                                                PackagePackDishCount = box.ItemNum.ToNumberString(),
                                                PackagePackDishAmount = ""
                                            };
                                            printModels.Add(packGroup);
                                        }
                                        // A memo row is always added, even when RemakList is
                                        // empty, so every package dish ends with one.
                                        var memoGroup = new DishGridPrintModel()
                                        {
                                            PackageDishMemo = string.Join(",", childGrid.RemakList)
                                        };
                                        printModels.Add(memoGroup);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The item's own ChildItems list is changed in place by inserting the
                            // item at its front. The parent therefore prints first, and each child
                            // follows as its own numbered row. The list stays modified after the
                            // call.
                            var childItems = grid;
                            if (childItems.ChildItems == null)
                            {
                                childItems.ChildItems = new List<OrderItemData>();
                            }
                            var gridGroup1 = childItems.ChildItems;
                            gridGroup1.Insert(0, childItems);

                            foreach (var childGrid in gridGroup1)
                            {
                                var child = childGrid;
                                if (child.CookItems == null)
                                {
                                    child.CookItems = new List<OrderItemData>();
                                }
                                if (child.FeedItems == null)
                                {
                                    child.FeedItems = new List<OrderItemData>();
                                }
                                if (child.BoxItems == null)
                                {
                                    child.BoxItems = new List<OrderItemData>();
                                }
                                // Each entry, parent or child, takes the next number and prints
                                // its name, price, count and amount from the original-price
                                // fields.
                                var gridGroup = new DishGridPrintModel()
                                {
                                    DishIndex = $"{num}.",
                                    DishUnit = string.IsNullOrWhiteSpace(childGrid.UnitName) ? "" : "/" + childGrid.UnitName,
                                    DishName = GetDishGridItemName(childGrid),
                                    DishPrice = childGrid.ItemOriginPrice.ToNumberString(),
                                    DishCount = childGrid.ItemNum.ToNumberString(),
                                    DishAmount = childGrid.ItemOriginAmount.ToNumberString()
                                };
                                num++;
                                printModels.Add(gridGroup);

                                // Builds the same remark, add-on and memo rows as for package
                                // dishes, but writes them to the plain-dish fields.
                                List<string> remarks = childGrid.CookItems.Select(item => item.ItemName).ToList();
                                remarks.AddRange(childGrid.FeedItems.Select(item => $"{item.ItemName}*{item.ItemNum.ToNumberString()}"));
                                remarks.AddRange(childGrid.RemakList);
                                string remark = string.Join(",", remarks);
                                if (!string.IsNullOrWhiteSpace(remark))
                                {
                                    var remarkGroup = new DishGridPrintModel()
                                    {
                                        CookName_FeedName_DishMemo = $"[{remark}]"
                                    };
                                    printModels.Add(remarkGroup);
                                }

                                foreach (var cook in childGrid.CookItems)
                                {
                                    var cookGroup = new DishGridPrintModel()
                                    {
                                        CookName = cook.ItemName,
                                        CookPrice = cook.ItemOriginPrice.ToNumberString(),
                                        CookCount = "",
                                        CookAmount = ""
                                    };
                                    printModels.Add(cookGroup);
                                }
                                foreach (var feed in childGrid.FeedItems)
                                {
                                    var feedGroup = new DishGridPrintModel()
                                    {
                                        FeedName = feed.ItemName,
                                        FeedPrice = feed.ItemOriginPrice.ToNumberString(),
                                        FeedCount = feed.ItemNum.ToNumberString(),
                                        FeedAmount = ""
                                    };
                                    printModels.Add(feedGroup);
                                }
                                foreach (var box in childGrid.BoxItems)
                                {
                                    var packGroup = new DishGridPrintModel()
                                    {
                                        PackDishName = box.ItemName,
                                        PackDishPrice = box.ItemOriginPrice.ToNumberString(),
                                        PackDishCount = box.ItemNum.ToNumberString(),
                                        PackDishAmount = ""
                                    };
                                    printModels.Add(packGroup);
                                }
                                {
                                    // The memo row is added unconditionally; with no remarks it
                                    // holds an empty string.
                                    var memoGroup = new DishGridPrintModel()
                                    {
                                        DishMemo = string.Join(",", childGrid.RemakList)
                                    };
                                    printModels.Add(memoGroup);
                                }
                            }
                        }
                    }
                }
            }

            // Returned dishes restart numbering at 1 and come after all groups. Each returned dish
            // gets a row and a memo row; its cooking, feeding and box lists are not printed.
            num = 1;
            foreach (var dish in returnDishes)
            {
                var dishGroup = new DishGridPrintModel()
                {
                    DishIndex = $"{num}.",
                    DishUnit = string.IsNullOrWhiteSpace(dish.UnitName) ? "" : "/" + dish.UnitName,
                    ReturnDishName = GetDishGridItemName(dish),
                    ReturnDishCount = dish.ItemNum.ToNumberString(),
                    ReturnDishPrice = dish.ItemOriginPrice.ToNumberString(),
                    ReturnDishAmount = dish.ItemOriginAmount.ToNumberString()
                };
                num++;
                printModels.Add(dishGroup);

                var dishMemoGroup = new DishGridPrintModel()
                {
                    ReturnDishMemo = string.Join(",", dish.RemakList)
                };
                printModels.Add(dishMemoGroup);
            }

            return printModels;
        }

        /// <summary>
        /// 取得当前类型的外卖订单订单号条码（目前仅支持美团和饿了么）
        /// </summary>
        /// <returns></returns>
        public string GetMealBarcode(OrderModel orderModel)
        {
            // Any order source other than these two gives an empty string. ThirdOrderId is parsed
            // as a long, and text that does not parse counts as 0.
            string mealBarcode = "";
            if (orderModel.Order.OrderSource == OrderSourceType.MTTakeout)
            {
                mealBarcode = GetMTBarCode(orderModel.Order.ThirdOrderId);
            }
            else if (orderModel.Order.OrderSource == OrderSourceType.ELETakeout)
            {
                mealBarcode = GetELEBarCode(orderModel.Order.ThirdOrderId);
            }
            return mealBarcode;
        }
        /// <summary>
        /// Gives an M prefix followed by the base-62 digits of the order number, reversed so that
        /// the least significant digit comes first. Example: "62" is 1×62+0, which converts to
        /// "10", reverses to "01" and gives "M01"; non-numeric input gives "M0".
        /// </summary>
        private string GetMTBarCode(string orderNo)
        {
            var chars = Convert10to62(GetLongLimitMinMax(orderNo, 0L)).Reverse();
            return $"M{string.Join("", chars)}";
        }

        /// <summary>
        /// Gives an E prefix followed by base-58 digits, most significant first. Example: "58" is
        /// 1×58+0; the digit values 1 and 0 map to '2' and '1', giving "E21". Non-numeric input
        /// gives "E1", because digit value 0 maps to '1'.
        /// </summary>
        private string GetELEBarCode(string orderNo)
        {
            return $"E{string.Join("", Base58Encode(GetLongLimitMinMax(orderNo, 0L)))}";
        }

        /// <summary>
        /// Digit alphabet whose index equals the digit value: 0 to 9, then lowercase letters, then
        /// uppercase letters.
        /// </summary>
        private static string _convert62Keys = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
        /// <summary>
        /// Equals the alphabet length, 62. This initializer must stay below _convert62Keys: static
        /// field initializers run in text order, so placed earlier it would read a null string
        /// while the type initializes.
        /// </summary>
        private static int _convert6Exponent = _convert62Keys.Length;
        private static string _convert58Keys = "123456789abcdefghijkmnopqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ";
        /// <summary>
        /// Equals 58, the alphabet length; it must stay below _convert58Keys for the same reason as
        /// the base-62 pair.
        /// </summary>
        private static int _convert58Exponent = _convert58Keys.Length;

        /// <summary>
        /// Repeated division yields digits from least to most significant, and prepending each one
        /// gives most-significant-first text. The do-while makes 0 produce "0" rather than an empty
        /// string.
        /// </summary>
        private string Convert10to62(long originalNum)
        {
            string finalNum = string.Empty;
            do
            {
                // For non-negative input the remainder lies between 0 and 61, so it indexes the
                // alphabet directly.
                var remainder = originalNum % _convert6Exponent;
                var currentChar = _convert62Keys[(int)remainder];
                finalNum = currentChar + finalNum;
                originalNum = (originalNum - remainder) / _convert6Exponent;
            }
            while (originalNum > 0);
            return finalNum;
        }

        /// <summary>
        /// Same algorithm as Convert10to62 but with the 58-character alphabet, so 0 produces "1".
        /// </summary>
        private string Base58Encode(long originalNum)
        {
            string finalNum = string.Empty;
            do
            {
                var remainder = originalNum % _convert58Exponent;
                var currentChar = _convert58Keys[(int)remainder];
                finalNum = currentChar + finalNum;
                originalNum = (originalNum - remainder) / _convert58Exponent;
            }
            while (originalNum > 0);
            return finalNum;
        }

        /// <summary>
        /// Returns defaultValue for null, for DBNull, and for text that does not parse as a long,
        /// including numbers outside the range of long.
        /// </summary>
        private long GetLongLimitMinMax(object source, long defaultValue)
        {
            if (source == null || Convert.IsDBNull(source))
            {
                return defaultValue;
            }
            long num = 0L;
            if (!long.TryParse(source.ToString(), out num))
            {
                return defaultValue;
            }
            return num;
        }

        /// <summary>
        /// Accepts a ConsumptionLogic or an OrderModel; any other object gives an empty list. When
        /// service fees exist, the first row holds a total taken from ServiceOriginAmount rather
        /// than summed from the fee rows, followed by one name-and-amount row per fee.
        /// </summary>
        public List<ServiceFeetPrintModel> GetServiceAmountData(object data)
        {
            List<ServiceFeetPrintModel> list = new List<ServiceFeetPrintModel>();
            List<OrderFeeData> serviceFees = new List<OrderFeeData>();
            decimal serviceOriginAmount = 0;
            if (data is ConsumptionLogic logic)
            {
                serviceFees = logic.OrderFees.Where(m => m.FeeType == OrderFeeType.ServiceFee).ToList();
                serviceOriginAmount = logic.Consumption.ServiceOriginAmount;
            }
            else if (data is OrderModel orderModel)
            {
                serviceFees = orderModel.OrderFees.Where(m => m.FeeType == OrderFeeType.ServiceFee).ToList();
                serviceOriginAmount = orderModel.Order.ServiceOriginAmount;
            }
            // When there are no service fees, no rows are added at all, not even a zero total.
            if (serviceFees.Count > 0)
            {
                list.Add(new ServiceFeetPrintModel()
                {
                    ServiceFeeTotalAmount = serviceOriginAmount.ToNumberString()
                });
                foreach (var item in serviceFees)
                {
                    list.Add(new ServiceFeetPrintModel()
                    {
                        ServiceFeeName = item.FeeTypeName,
                        ServiceFeeAmount = item.OriginAmount.ToNumberString()
                    });
                }
            }

            return list;
        }
        /// <summary>
        /// Produces amount rows in a fixed order: the totals with the packing-box amount, then the
        /// fee block if there is one, then a deposit row. Data of any other type gives an empty
        /// list.
        /// </summary>
        protected List<OrderAmountPrintModel> GetOrderAmountData(object data)
        {
            List<OrderAmountPrintModel> list = new List<OrderAmountPrintModel>();
            if (data is ConsumptionLogic logic)
            {
                var consumption = logic.Consumption;
                // For a ConsumptionLogic the fee block also lists delivery and third-party
                // packing-box fees, while its total row still shows ServiceOriginAmount; the
                // OrderModel branch lists service fees only.
                var serviceFees = logic.OrderFees.Where(m => m.FeeType == OrderFeeType.ServiceFee
                    || m.FeeType == OrderFeeType.DeliveryFee
                    || m.FeeType == OrderFeeType.ThirdTakeoutPackingBoxFee).ToList();
                // The packing-box amount sums the original amounts of packing-box order items; a
                // sum of zero prints as empty text rather than 0.
                var packingBoxItems = logic.OrderItems.Where(m => m.ItemType == OrderDishItemType.PackingBox);
                var packingBoxAmount = packingBoxItems.Sum(m => m.ItemOriginAmount);
                var depositFees = logic.OrderFees.Where(m => m.FeeType == OrderFeeType.DepositFee);
                var depositAmount = depositFees.Sum(m => m.OriginAmount);
                list.Add(new OrderAmountPrintModel()
                {
                    OrderOriginAmount = consumption.TotalOriginAmount.ToNumberString(),
                    OriginDishAmount = consumption.ItemOriginSaleAmount.ToNumberString(),
                    PackingBoxAmount = packingBoxAmount == 0 ? "" : packingBoxAmount.ToNumberString()
                });

                if (serviceFees.Count > 0)
                {
                    list.Add(new OrderAmountPrintModel()
                    {
                        ServiceFeeTotalAmount = consumption.ServiceOriginAmount.ToNumberString(),
                    });
                    foreach (var item in serviceFees)
                    {
                        list.Add(new OrderAmountPrintModel()
                        {
                            ServiceFeeName = item.FeeTypeName,
                            ServiceFeeAmount = item.OriginAmount.ToNumberString()
                        });
                    }
                }
                // The deposit row is always added, blank when the deposit sum is zero.
                list.Add(new OrderAmountPrintModel()
                {
                    BondAmount = depositAmount == 0 ? "" : depositAmount.ToNumberString()
                });
            }
            else if (data is OrderModel orderModel)
            {
                var order = orderModel.Order;
                var serviceFees = orderModel.OrderFees.Where(m => m.FeeType == OrderFeeType.ServiceFee).ToList();
                var packingBoxItems = orderModel.OrderItems.Where(m => m.ItemType == OrderDishItemType.PackingBox);
                var packingBoxAmount = packingBoxItems.Sum(m => m.ItemOriginAmount);
                var depositFees = orderModel.OrderFees.Where(m => m.FeeType == OrderFeeType.DepositFee);
                var depositAmount = depositFees.Sum(m => m.OriginAmount);
                list.Add(new OrderAmountPrintModel()
                {
                    OrderOriginAmount = order.TotalOriginAmount.ToNumberString(),
                    OriginDishAmount = order.ItemOriginSaleAmount.ToNumberString(),
                    PackingBoxAmount = packingBoxAmount == 0 ? "" : packingBoxAmount.ToNumberString()
                });

                if (serviceFees.Count > 0)
                {
                    list.Add(new OrderAmountPrintModel()
                    {
                        ServiceFeeTotalAmount = order.ServiceOriginAmount.ToNumberString(),
                    });
                    foreach (var item in serviceFees)
                    {
                        list.Add(new OrderAmountPrintModel()
                        {
                            ServiceFeeName = item.FeeTypeName,
                            ServiceFeeAmount = item.OriginAmount.ToNumberString()
                        });
                    }
                }
                list.Add(new OrderAmountPrintModel()
                {
                    BondAmount = depositAmount == 0 ? "" : depositAmount.ToNumberString()
                });
            }
            return list;
        }

        /// <summary>
        /// Member fields already formatted as text for printing; GetMemberData fills them.
        /// </summary>
        public class MemberInfo
        {
            public string MemberCardNo { get; set; }
            public string MemberName { get; set; }
            public string MemberLevel { get; set; }
            public string MemberPhone { get; set; }
            public string TotalBalance { get; set; }
            public string GiveBalance { get; set; }
            public string SelfBalance { get; set; }
            public string Score { get; set; }
        }

        /// <summary>
        /// One printed grid row. Each instance built in DishGridPrintModels sets only one family of
        /// fields, such as the type header, Dish*, Cook*, Package* or ReturnDish*, and leaves the
        /// rest null, so the fields that are set tell what kind of row it is.
        /// </summary>
        public class DishGridPrintModel
        {
            public string DishTypeName { get; set; }

            public string DishIndex { get; set; }//数字序号
            public string DishUnit { get; set; }//单位
            public string DishName { get; set; }
            public string DishPrice { get; set; }
            public string DishCount { get; set; }
            public string DishAmount { get; set; }

            public string CookName { get; set; }
            public string CookCount { get; set; }
            public string CookPrice { get; set; }
            public string CookAmount { get; set; }

            public string FeedName { get; set; }
            public string FeedCount { get; set; }
            public string FeedPrice { get; set; }
            public string FeedAmount { get; set; }

            public string PackDishName { get; set; }
            public string PackDishCount { get; set; }
            public string PackDishPrice { get; set; }
            public string PackDishAmount { get; set; }

            /// <summary>
            /// Holds the bracketed combination of cooking names, feeding entries and remarks for a
            /// plain dish; PackageCookName_PackageFeedName_PackageDishMemo holds the same for a
            /// dish inside a package.
            /// </summary>
            public string CookName_FeedName_DishMemo { get; set; }
            public string DishMemo { get; set; }

            public string PackageName { get; set; }
            public string PackageCount { get; set; }
            public string PackagePrice { get; set; }
            public string PackageAmount { get; set; }

            public string PackageGroupName { get; set; }

            public string PackageDishName { get; set; }
            public string PackageDishCount { get; set; }
            public string PackageDishPrice { get; set; }
            public string PackageDishAmount { get; set; }

            public string PackageCookName_PackageFeedName_PackageDishMemo { get; set; }

            public string PackageCookName { get; set; }
            public string PackageCookCount { get; set; }
            public string PackageCookPrice { get; set; }
            public string PackageCookAmount { get; set; }

            public string PackageFeedName { get; set; }
            public string PackageFeedCount { get; set; }
            public string PackageFeedPrice { get; set; }
            public string PackageFeedAmount { get; set; }

            public string PackagePackDishName { get; set; }
            public string PackagePackDishCount { get; set; }
            public string PackagePackDishPrice { get; set; }
            public string PackagePackDishAmount { get; set; }

            public string PackageDishMemo { get; set; }

            public string ReturnDishName { get; set; }
            public string ReturnDishCount { get; set; }
            public string ReturnDishPrice { get; set; }
            public string ReturnDishAmount { get; set; }
            public string ReturnDishMemo { get; set; }
        }

        /// <summary>
        /// Used as a list whose first entry carries only PayTotalAmount and whose later entries
        /// carry one payment name and amount each; PaymentExtInfo is filled only for credit
        /// payments.
        /// </summary>
        public class PaymentRecord
        {
            public string PayTotalAmount { get; set; }
            public string PaymentPatternName { get; set; }
            public string PayAmount { get; set; }
            public string PaymentExtInfo { get; set; }
        }

        /// <summary>
        /// Same total-then-entries layout as PaymentRecord, filled by GetRefundPaymentRecordData.
        /// </summary>
        public class RefundPaymentRecord
        {
            public string PayTotalAmount { get; set; }
            public string PaymentPatternName { get; set; }
            public string PayAmount { get; set; }
            public string PaymentExtInfo { get; set; }
        }

        public class PromoDetail
        {
            public string PromoName { get; set; }
            public string PromoAmount { get; set; }
        }

        /// <summary>
        /// Rows from GetServiceAmountData: a total row first, then name-and-amount rows.
        /// </summary>
        public class ServiceFeetPrintModel
        {
            public string ServiceFeeTotalAmount { get; set; }
            public string ServiceFeeName { get; set; }
            public string ServiceFeeAmount { get; set; }
        }

        /// <summary>
        /// Rows from GetOrderPromoAmountData, with the same total-then-entries layout.
        /// </summary>
        public class OrderPromoPrintModel
        {
            public string PromoTotalAmount { get; set; }
            public string PromoName { get; set; }
            public string PromoAmount { get; set; }
        }

        /// <summary>
        /// Rows from GetOrderAmountData; each row fills only the fields of its own part.
        /// </summary>
        public class OrderAmountPrintModel
        {
            public string OrderOriginAmount { get; set; }
            public string OriginDishAmount { get; set; }
            public string PackingBoxAmount { get; set; }
            public string ServiceFeeTotalAmount { get; set; }
            public string ServiceFeeName { get; set; }
            public string ServiceFeeAmount { get; set; }
            public string BondAmount { get; set; }
        }
        /// <summary>
        /// A null logic or Consumption, or an empty or null promo list, gives an empty list.
        /// Otherwise the total row comes from TotalPromoAmountExcludeOther rather than from summing
        /// the per-promo rows.
        /// </summary>
        protected List<OrderPromoPrintModel> GetOrderPromoAmountData(ConsumptionLogic logic)
        {
            if (logic?.Consumption == null)
            {
                return new List<OrderPromoPrintModel>();
            }
            List<OrderPromoPrintModel> list = new List<OrderPromoPrintModel>();
            var promos = logic.ConsumptionPromos;
            if (promos?.Count > 0)
            {
                list.Add(new OrderPromoPrintModel()
                {
                    PromoTotalAmount = logic.Consumption.TotalPromoAmountExcludeOther.ToNumberString()
                });
                foreach (var item in promos)
                {
                    list.Add(new OrderPromoPrintModel()
                    {
                        PromoName = item.PromoName,
                        PromoAmount = item.TotalPromoAmount.ToNumberString()
                    });
                }
            }
            return list;
        }
        /// <summary>
        /// Rows are produced only when the consumption's PaidPromoAmount is positive. A pay
        /// qualifies when its own PaidPromoAmount is positive and it either succeeded or was partly
        /// refunded. The total row is inserted at the front after the query.
        /// </summary>
        protected List<PaymentRecord> GetPayPromoData(ConsumptionLogic logic)
        {
            var consumption = logic.Consumption;
            if (consumption == null)
            {
                return new List<PaymentRecord>();
            }
            List<PaymentRecord> list = new List<PaymentRecord>();
            if (consumption.PaidPromoAmount > 0)
            {
                list = logic.Pays
                    .Where(m => m.Pay.PaidPromoAmount > 0)
                    .Where(m => m.Pay.PayStatus == PayStatus.PaySuccess || m.Pay.PayStatus == PayStatus.PartRefund)
                    .Select(m => new PaymentRecord()
                    {
                        PaymentPatternName = m.Pay.PaymentName,
                        PayAmount = m.Pay.PaidPromoAmount.ToNumberString()
                    })
                    .ToList();
                list.Insert(0, new PaymentRecord() { PayTotalAmount = consumption.PaidPromoAmount.ToNumberString() });
            }

            return list;
        }

        /// <summary>
        /// Flattens the refunds of every pay into one sequence. The total row is always added,
        /// holding the formatted zero sum when there are no refunds, followed by one row per
        /// refund.
        /// </summary>
        protected List<RefundPaymentRecord> GetRefundPaymentRecordData(ConsumptionLogic logic)
        {
            if (logic?.Pays == null)
            {
                return new List<RefundPaymentRecord>();
            }
            List<RefundPaymentRecord> list = new List<RefundPaymentRecord>();
            var refunds = logic.Pays.SelectMany(m => m.Refunds) ?? Array.Empty<ConsumptionPayRefundData>();
            decimal amount = refunds.Sum(m => m.RefundAmount);
            list.Add(new RefundPaymentRecord()
            {
                PayTotalAmount = amount.ToNumberString()
            });
            foreach (var item in refunds)
            {
                list.Add(new RefundPaymentRecord()
                {
                    PaymentPatternName = item.PaymentName,
                    PayAmount = item.RefundAmount.ToNumberString()
                });
            }
            return list;
        }

        /// <summary>
        /// Lists only pays with IsSuccessPay; the total row sums their PaidAmount and comes first.
        /// </summary>
        protected List<PaymentRecord> GetPayRecordData(ConsumptionLogic logic)
        {
            if (logic?.Pays == null)
            {
                return new List<PaymentRecord>();
            }
            List<PaymentRecord> list = new List<PaymentRecord>();
            var payItems = logic.Pays.Where(m => m.Pay.IsSuccessPay).Select(m => m.Pay).ToList();
            decimal amount = payItems.Sum(m => m.PaidAmount);
            list.Add(new PaymentRecord()
            {
                PayTotalAmount = amount.ToNumberString()
            });
            foreach (var item in payItems)
            {
                PaymentRecord printModel = new PaymentRecord()
                {
                    PaymentPatternName = item.PaymentName,
                    PayAmount = item.PaidAmount.ToNumberString()
                };
                // Credit payments get extra text built from the first credit-trade record with
                // BizType 1. It holds the customer name and phone, the customer type description,
                // this charge, the outstanding and remaining amounts, and the remark.
                if (item.PaymentPatternType == PaymentPatternType.Credit)
                {
                    var creditExtraInfo = item.BizExtraInfo.CreditTradeExtraInfo.FirstOrDefault(m => m.BizType == 1);//挂账业务
                    printModel.PaymentExtInfo = $"(挂账人：{creditExtraInfo.CustomerName}({creditExtraInfo.CustomerPhone});类型：{creditExtraInfo.CustomerType.GetDescription()};本次挂账金额:{item.PaidAmount.ToNumberString()};已挂账金额:{creditExtraInfo.AfterPendingRepaymentAmount};剩余挂账额度：{creditExtraInfo.AfterRemainAmount.ToNumberString()};备注：{creditExtraInfo.Remark})";
                }
                list.Add(printModel);
            }
            return list;
        }

        /// <summary>
        /// A null Consumption gives a MemberInfo with every field null. A missing CardInfo is
        /// replaced by a new CardDetailVModel, so the balances and score print whatever its default
        /// values format to.
        /// </summary>
        public MemberInfo GetMemberData(ConsumptionLogic logic)
        {
            var consumption = logic.Consumption;
            if (consumption == null)
            {
                return new MemberInfo();
            }
            var cardInfo = logic.CardInfo ?? new CardDetailVModel();
            return new MemberInfo
            {
                MemberName = consumption.MemberName,
                MemberLevel = consumption.LevelName,
                MemberPhone = consumption.MemberMobile,
                MemberCardNo = consumption.CardNo,
                TotalBalance = cardInfo.TotalMoney.ToNumberString(), // 总余额
                GiveBalance = cardInfo.PresentMoney.ToNumberString(), // 赠送余额
                SelfBalance = cardInfo.Money.ToNumberString(), // 自有余额
                Score = cardInfo.Score.ToNumberString(), // 剩余积分
            };
        }

        /// <summary>
        /// Maps the four third-party takeout sources to fixed display names; any other source gets
        /// a fixed unknown-takeout label.
        /// </summary>
        protected string GetTakeoutName(OrderSourceType orderSource) => orderSource switch
        {
            OrderSourceType.MTTakeout => "美团",
            OrderSourceType.ELETakeout => "淘宝闪购",
            OrderSourceType.JdTakeout => "京东",
            OrderSourceType.DyTakeout => "抖音",
            _ => "未知外卖",
        };
    }
}
