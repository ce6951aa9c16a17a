/*
 * Describes one order as a nested object graph of plain get/set properties with no behaviour. The
 * top level carries totals, the cashier, operator and settling operator, the shop, trade days and
 * payments. Each entry in items carries its own product, product entity, parent order and trade
 * day. Amounts are decimal, while timestamps and trade days are kept as strings. Several small
 * nested types share the same members but are separate types that cannot be assigned to one
 * another.
 */
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    /// <summary>
    /// Members typed as Nullable or string stay null when never set. Decimal, long and bool members
    /// fall back to 0 or false, so for those a missing value cannot be told apart from a real zero.
    /// </summary>
    public class YinHuPosData
    {
        /// <summary>
        /// 实际应收
        /// </summary>
        public decimal amount { get; set; }

        /// <summary>
        /// 是否已预约，已预约不能点餐
        /// </summary>
        public Nullable<bool> booking { get; set; }

        /// <summary>
        /// 餐桌模式下使用，用于区分是否需要平摊计算，分摊销售计算处理使用
        /// </summary>
        public Nullable<bool> canShare { get; set; }
        /// <summary>
        /// cashier, operator and settleOperator use three distinct types. YinHuPosDataOperator and
        /// SettleOperatorType have the same id, name and userNo members, yet moving data between
        /// them needs a member-by-member copy.
        /// </summary>
        public YinHuPosDataCashier cashier { get; set; }
        public decimal changeAmount { get; set; }
        public decimal deliveryAmount { get; set; }

        /// <summary>
        /// 配送方式
        /// </summary>
        public string deliveryMethod { get; set; }
        /// <summary>
        /// deskId and people are nullable, so an order without a desk or head count keeps null
        /// instead of reading as 0.
        /// </summary>
        public Nullable<long> deskId { get; set; }
        public string deskName { get; set; }
        /// <summary>
        /// discountAmount is a decimal total, while discountItems is a list of plain strings. The
        /// list has no initializer, so it is null until assigned.
        /// </summary>
        public decimal discountAmount { get; set; }
        public List<string> discountItems { get; set; }
        public decimal giveAmount { get; set; }
        public bool hasInvoice { get; set; }
        /// <summary>
        /// updateAt, createAt, orderTime and payTime are strings, so nothing here checks or parses
        /// their format. Any date comparison or arithmetic needs parsing by the caller.
        /// </summary>
        public string updateAt { get; set; }
        public string createAt { get; set; }
        public decimal income { get; set; }
        public decimal itemDiscountAmount { get; set; }
        /// <summary>
        /// Each Item carries its own Order, whose payItems list holds OrderPayItem. That is a
        /// different type from the YinHuPosDataPayItem entries in the top-level payItems, so code
        /// walking both lists must handle the two types separately.
        /// </summary>
        public List<Item> items { get; set; }
        public decimal lowAmount { get; set; }
        public decimal lowAmountLimit { get; set; }
        /// <summary>
        /// The @ prefix is needed because operator is a C# keyword. The member's actual name is
        /// operator.
        /// </summary>
        public YinHuPosDataOperator @operator { get; set; }
        public string orderNo { get; set; }
        public string orderTime { get; set; }
        /// <summary>
        /// orderTradeDay, payTradeDay and Item.tradeDay each hold a day and a tradeNo string, but
        /// they are three separate types, so one cannot be assigned to another.
        /// </summary>
        public OrderTradeDayType orderTradeDay { get; set; }
        public decimal payAmount { get; set; }
        public decimal payDiscountAmount { get; set; }
        public List<YinHuPosDataPayItem> payItems { get; set; }
        public string payTime { get; set; }
        public PayTradeDayType payTradeDay { get; set; }
        public Nullable<long> people { get; set; }
        public decimal roundAmount { get; set; }
        /// <summary>
        /// roundMode is a plain int with no enum, and the code here defines no meaning for its
        /// values.
        /// </summary>
        public int roundMode { get; set; }
        public decimal serviceFee { get; set; }
        public bool serviceFeeInLow { get; set; }
        public SettleOperatorType settleOperator { get; set; }
        public YinHuPosDataShop shop { get; set; }
        public string source { get; set; }
        public decimal specialAmount { get; set; }
        public string state { get; set; }
        public decimal subAmount { get; set; }
        public decimal totalAmount { get; set; }
        public string type { get; set; }

        /// <summary>
        /// YinHuPosDataCashier, ItemCashier, PurpleCashier and FluffyCashier all hold cashierId, id
        /// and name, with cashierId and id as two separate long members.
        /// </summary>
        public class YinHuPosDataCashier
        {
            public long cashierId { get; set; }
            public long id { get; set; }
            public string name { get; set; }
        }

        /// <summary>
        /// One order line. count, returnCount and totalCount are decimal, so fractional quantities
        /// fit. comboCount is nullable, while comboId is a plain long that reads 0 when unset.
        /// </summary>
        public class Item
        {
            public decimal actualPrice { get; set; }
            public decimal amount { get; set; }
            public decimal basePrice { get; set; }
            public string batchAt { get; set; }
            public string batchId { get; set; }
            public ItemCashier cashier { get; set; }
            public Nullable<long> comboCount { get; set; }
            public long comboId { get; set; }
            public decimal count { get; set; }
            public string createAt { get; set; }
            public decimal discountAmount { get; set; }
            public List<string> discountItems { get; set; }
            public decimal discountPrice { get; set; }
            public string firstOrderId { get; set; }
            public bool given { get; set; }
            public bool modified { get; set; }
            public ItemOperator @operator { get; set; }
            public decimal optionPrice { get; set; }
            public decimal optionPriceInDiscount { get; set; }
            public List<string> options { get; set; }
            /// <summary>
            /// A separate Order object nested in the line. Nothing here links it to the enclosing
            /// YinHuPosData instance, so values such as orderNo or amount can differ between the
            /// two if they are set independently.
            /// </summary>
            public Order order { get; set; }
            public Nullable<long> priceType { get; set; }
            public Product product { get; set; }
            public ProductEntity productEntity { get; set; }
            public decimal returnCount { get; set; }
            public string source { get; set; }
            public string state { get; set; }
            public decimal totalAmount { get; set; }
            public decimal totalCount { get; set; }
            public decimal totalPrice { get; set; }
            public TradeDay tradeDay { get; set; }
            public string uniqueCombo { get; set; }
            public string uniqueId { get; set; }
            public string updateAt { get; set; }
            public bool useWithMember { get; set; }
        }

        public class ItemCashier
        {
            public long cashierId { get; set; }
            public long id { get; set; }
            public string name { get; set; }
        }

        public class ItemOperator
        {
            public long id { get; set; }
            public string name { get; set; }
            public string userNo { get; set; }
        }

        /// <summary>
        /// A reduced view of an order: amount, desk name, number, shop and payments, plus a long id
        /// that the top-level type does not have.
        /// </summary>
        public class Order
        {
            public decimal amount { get; set; }
            public string deskName { get; set; }
            public long id { get; set; }
            public string orderNo { get; set; }
            public List<OrderPayItem> payItems { get; set; }
            public OrderShop shop { get; set; }
            public string updateAt { get; set; }
            public string createAt { get; set; }
        }

        /// <summary>
        /// Payment entry nested under an order line.
        /// </summary>
        public class OrderPayItem
        {
            public decimal actualAmount { get; set; }
            public decimal amount { get; set; }
            public PurpleCashier cashier { get; set; }
            public string createAt { get; set; }
            public decimal discountAmount { get; set; }
            /// <summary>
            /// discountType is a non-null decimal here but Nullable&lt;decimal&gt; in
            /// YinHuPosDataPayItem, and otherRefundAmount differs the same way. Copying from the
            /// top-level pay item into this type therefore needs a null check.
            /// </summary>
            public decimal discountType { get; set; }
            public decimal fee { get; set; }
            public decimal feeRate { get; set; }
            public bool giveInvoice { get; set; }
            public bool givePoint { get; set; }
            public bool giveTicket { get; set; }
            /// <summary>
            /// id, createAt and updateAt exist only on this pay item type, not on
            /// YinHuPosDataPayItem.
            /// </summary>
            public long id { get; set; }
            public decimal invoiceAmount { get; set; }
            public PurpleOperator @operator { get; set; }
            public decimal otherRefundAmount { get; set; }
            public string payId { get; set; }
            public long paymentId { get; set; }
            public string payName { get; set; }
            public string payOrderId { get; set; }
            public string payPosition { get; set; }
            public decimal refundAmount { get; set; }
            public PurpleShop shop { get; set; }
            public long state { get; set; }
            public string time { get; set; }
            public string type { get; set; }
            public string uniqueNo { get; set; }
            public string updateAt { get; set; }
        }

        /// <summary>
        /// The Purple cashier, operator and shop types belong to OrderPayItem. The Fluffy types
        /// with the same members belong to YinHuPosDataPayItem.
        /// </summary>
        public class PurpleCashier
        {
            public long cashierId { get; set; }
            public long id { get; set; }
            public string name { get; set; }
        }

        public class PurpleOperator
        {
            public long id { get; set; }
            public string name { get; set; }
            public string userNo { get; set; }
        }

        /// <summary>
        /// Every shop type uses a string id, unlike the long ids of cashiers, operators, products
        /// and categories.
        /// </summary>
        public class PurpleShop
        {
            public bool enabled { get; set; }
            public string id { get; set; }
            public string name { get; set; }
            public string type { get; set; }
        }

        public class OrderShop
        {
            public bool enabled { get; set; }
            public string id { get; set; }
            public string name { get; set; }
            public string type { get; set; }
        }

        /// <summary>
        /// Flattened category data for a line: ids and names for the category and big category. The
        /// Ref ids are nullable, while categoryId and bigCategoryId read 0 when unset.
        /// </summary>
        public class Product
        {
            public string abc { get; set; }
            public string barcode { get; set; }
            public long bigCategoryId { get; set; }
            public string bigCategoryName { get; set; }
            public Nullable<long> bigCategoryRefId { get; set; }
            public string bigCategoryRefName { get; set; }
            public long categoryId { get; set; }
            public string categoryName { get; set; }
            public Nullable<long> categoryRefId { get; set; }
            public string categoryRefName { get; set; }
            public long id { get; set; }
            public string name { get; set; }
            public string specName { get; set; }
            public string type { get; set; }
            public string unit { get; set; }
        }

        /// <summary>
        /// The full product record, with a nested Category tree, stock, shop and ref. Its many
        /// string-list members have no initializer and stay null unless assigned.
        /// </summary>
        public class ProductEntity
        {
            public string abc { get; set; }
            public List<string> album { get; set; }
            public string barcode { get; set; }
            /// <summary>
            /// buyPrice is nullable while price is not, so an unset purchase price stays null but
            /// an unset price reads as 0.
            /// </summary>
            public Nullable<decimal> buyPrice { get; set; }
            public Category category { get; set; }
            public List<string> combo { get; set; }
            public bool enabled { get; set; }
            public bool hideFromCashier { get; set; }
            public long id { get; set; }
            public List<string> levels { get; set; }
            public long linkData { get; set; }
            public string linkType { get; set; }
            public string name { get; set; }
            public List<string> options { get; set; }
            public long pointType { get; set; }
            public decimal price { get; set; }
            public List<string> printers { get; set; }
            public bool printTag { get; set; }
            public ProductEntityRef @ref { get; set; }
            public bool saleable { get; set; }
            public ProductEntityShop shop { get; set; }
            public bool specEnabled { get; set; }
            public Nullable<decimal>specExchange { get; set; }
            public string specName { get; set; }
            public List<string> specs { get; set; }
            public bool specShareStock { get; set; }
            public Stock stock { get; set; }
            public string type { get; set; }
            public string unit { get; set; }
            public List<string> videoAlbum { get; set; }
            public List<string> printPolicies { get; set; }
        }

        /// <summary>
        /// The category tree has a fixed depth. Category links to CategoryParent, which links on to
        /// ParentRef, and to CategoryRef, which links on to RefParent. Neither ParentRef nor
        /// RefParent links further, so deeper ancestry cannot be held.
        /// </summary>
        public class Category
        {
            public bool hideFromCashier { get; set; }
            public long id { get; set; }
            public long level { get; set; }
            public string name { get; set; }
            public CategoryParent parent { get; set; }
            public CategoryRef @ref { get; set; }
        }

        public class CategoryParent
        {
            public bool hideFromCashier { get; set; }
            public long id { get; set; }
            public long level { get; set; }
            public string name { get; set; }
            public ParentRef @ref { get; set; }
        }

        public class ParentRef
        {
            public bool hideFromCashier { get; set; }
            public long id { get; set; }
            public long level { get; set; }
            public string name { get; set; }
        }

        public class CategoryRef
        {
            public bool hideFromCashier { get; set; }
            public long id { get; set; }
            public long level { get; set; }
            public string name { get; set; }
            public RefParent parent { get; set; }
        }

        public class RefParent
        {
            public bool hideFromCashier { get; set; }
            public long id { get; set; }
            public long level { get; set; }
            public string name { get; set; }
        }

        public class ProductEntityRef
        {
            public string abc { get; set; }
            public string barcode { get; set; }
            public bool enabled { get; set; }
            public long id { get; set; }
            public string name { get; set; }
            public string type { get; set; }
        }

        public class ProductEntityShop
        {
            public bool enabled { get; set; }
            public string id { get; set; }
            public string name { get; set; }
            public string type { get; set; }
        }

        public class Stock
        {
            /// <summary>
            /// stockStock is nullable, so unset stock stays null. unitRate is a plain long that
            /// reads 0 when unset.
            /// </summary>
            public Nullable<long> stockStock { get; set; }
            public string stockMode { get; set; }
            public string unit { get; set; }
            public long unitRate { get; set; }
        }

        public class TradeDay
        {
            public string day { get; set; }
            public string tradeNo { get; set; }
        }

        public class YinHuPosDataOperator
        {
            public long id { get; set; }
            public string name { get; set; }
            public string userNo { get; set; }
        }

        public class OrderTradeDayType
        {
            public string day { get; set; }
            public string tradeNo { get; set; }
        }

        /// <summary>
        /// Top-level pay entry. Its amount, actualAmount, discountAmount, fee and refundAmount are
        /// independent decimals, and nothing here checks that they add up to the order's payAmount.
        /// </summary>
        public class YinHuPosDataPayItem
        {
            public decimal actualAmount { get; set; }
            public decimal amount { get; set; }
            public FluffyCashier cashier { get; set; }
            public decimal discountAmount { get; set; }
            public Nullable<decimal> discountType { get; set; }
            public decimal fee { get; set; }
            public decimal feeRate { get; set; }
            public bool giveInvoice { get; set; }
            public bool givePoint { get; set; }
            public bool giveTicket { get; set; }
            public decimal invoiceAmount { get; set; }
            public FluffyOperator @operator { get; set; }
            public Nullable<decimal> otherRefundAmount { get; set; }
            public string payId { get; set; }
            public long paymentId { get; set; }
            public string payName { get; set; }
            public string payOrderId { get; set; }
            public string payPosition { get; set; }
            public decimal refundAmount { get; set; }
            public FluffyShop shop { get; set; }
            public long state { get; set; }
            public string time { get; set; }
            public string type { get; set; }
            public string uniqueNo { get; set; }
        }

        public class FluffyCashier
        {
            public long cashierId { get; set; }
            public long id { get; set; }
            public string name { get; set; }
        }

        public class FluffyOperator
        {
            public long id { get; set; }
            public string name { get; set; }
            public string userNo { get; set; }
        }

        public class FluffyShop
        {
            public bool enabled { get; set; }
            public string id { get; set; }
            public string name { get; set; }
            public string type { get; set; }
        }

        public class PayTradeDayType
        {
            public string day { get; set; }
            public string tradeNo { get; set; }
        }

        public class SettleOperatorType
        {
            public long id { get; set; }
            public string name { get; set; }
            public string userNo { get; set; }
        }

        /// <summary>
        /// The order's own shop. Item.order.shop and each pay item's shop use their own types with
        /// the same four members.
        /// </summary>
        public class YinHuPosDataShop
        {
            public bool enabled { get; set; }
            public string id { get; set; }
            public string name { get; set; }
            public string type { get; set; }
        }
    }
}
