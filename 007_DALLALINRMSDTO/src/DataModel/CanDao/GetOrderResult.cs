/*
 * Holds one order as a tree of property-bag classes. Root carries the order header, the money
 * totals and the status, and it owns a list of Product and a list of Discount. Each Product can
 * carry ProductTag entries and ListRequirement entries, which group Property entries of selectable
 * Item values, and it can also hold child Products of its own, so the tree can nest to any depth.
 * Each Discount points at DiscountPreProduct rows. Every member is a plain getter and setter over
 * a private field with no checks, so unset lists and strings stay null, numbers stay 0, and
 * DateTime members stay DateTime.MinValue until a caller assigns them.
 */
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataModel.CanDao
{
    /// <summary>
    /// 灿道订单数据模型定义
    /// </summary>
    public class GetOrderResult
    {
        //菜品数据结构
        public class Product
        {
            /// <summary>
            /// Product is one line of the order. Its pid is an int, while Discount.pid further down
            /// is a string, so matching a discount against a product line needs a conversion on one
            /// side first.
            /// </summary>
            private int _pid;
            public int pid
            {
                get { return _pid; }
                set { _pid = value; }
            }

            /// <summary>
            /// No range check is made on typeId. An absent value reads as 0, which a caller cannot
            /// tell apart from a real id of 0.
            /// </summary>
            private int _typeId;
            public int typeId
            {
                get { return _typeId; }
                set { _typeId = value; }
            }

            private string _name;
            public string name
            {
                get { return _name; }
                set { _name = value; }
            }

            private string _aliasName;
            public string aliasName
            {
                get { return _aliasName; }
                set { _aliasName = value; }
            }

            /// <summary>
            /// price and totalPrice are stored independently, and nothing here derives one from the
            /// other. For example, price 12.50 with num 2 does not make totalPrice 25.00 by itself,
            /// so whoever fills the object must keep the two consistent.
            /// </summary>
            private decimal _price;
            public decimal price
            {
                get { return _price; }
                set { _price = value; }
            }

            private decimal _totalPrice;
            public decimal totalPrice
            {
                get { return _totalPrice; }
                set { _totalPrice = value; }
            }

            /// <summary>
            /// realTimePrice and realTimeTotalPrice form a second price pair next to price and
            /// totalPrice. Setting one pair never changes the other.
            /// </summary>
            private decimal _realTimePrice;
            public decimal realTimePrice
            {
                get { return _realTimePrice; }
                set { _realTimePrice = value; }
            }

            private decimal _realTimeTotalPrice;
            public decimal realTimeTotalPrice
            {
                get { return _realTimeTotalPrice; }
                set { _realTimeTotalPrice = value; }
            }

            /// <summary>
            /// The quantity is a decimal rather than an int, so a fractional amount such as 1.5 is
            /// held exactly. Multiplying it by a decimal price, as in 1.5 × 12.40 = 18.60, stays
            /// free of binary rounding.
            /// </summary>
            private decimal _num;
            public decimal num
            {
                get { return _num; }
                set { _num = value; }
            }

            /// <summary>
            /// mealFee, mulMealFee, part and totalMealFee are four separate decimals with no
            /// computed link between them. Any total built from them must be worked out by the
            /// caller.
            /// </summary>
            private decimal _mealFee;
            public decimal mealFee
            {
                get { return _mealFee; }
                set { _mealFee = value; }
            }

            private decimal _mulMealFee;
            public decimal mulMealFee
            {
                get { return _mulMealFee; }
                set { _mulMealFee = value; }
            }

            private decimal _part;
            public decimal part
            {
                get { return _part; }
                set { _part = value; }
            }

            private decimal _totalMealFee;
            public decimal totalMealFee
            {
                get { return _totalMealFee; }
                set { _totalMealFee = value; }
            }

            /// <summary>
            /// This single tagUid sits beside the productTags list, and nothing ties the two
            /// together. The value here need not match any tagUid inside that list.
            /// </summary>
            private int _tagUid;
            public int tagUid
            {
                get { return _tagUid; }
                set { _tagUid = value; }
            }

            /// <summary>
            /// This list is null until it is assigned. Code that iterates it must guard against
            /// null, because a missing list and an empty list are different states here.
            /// </summary>
            private List<ProductTag> _productTags;
            public List<ProductTag> productTags
            {
                get { return _productTags; }
                set { _productTags = value; }
            }

            /// <summary>
            /// Each ListRequirement groups Property entries, and each Property holds Item choices.
            /// Reading a line's chosen options therefore walks three list levels, and any of them
            /// may be null.
            /// </summary>
            private List<ListRequirement> _listRequirements;
            public List<ListRequirement> listRequirements
            {
                get { return _listRequirements; }
                set { _listRequirements = value; }
            }

            private int _productNo;
            public int productNo
            {
                get { return _productNo; }
                set { _productNo = value; }
            }

            /// <summary>
            /// editType also appears on ListRequirement, Property and Item, so an edit can be
            /// marked at every level of the tree. The fields are independent, and setting one never
            /// changes those on the children.
            /// </summary>
            private int _editType;
            public int editType
            {
                get { return _editType; }
                set { _editType = value; }
            }

            /// <summary>
            /// This bool defaults to false when the field is never set, so an absent flag and an
            /// explicit false look the same to readers.
            /// </summary>
            private bool _thirdAssemble;
            public bool thirdAssemble
            {
                get { return _thirdAssemble; }
                set { _thirdAssemble = value; }
            }

            private decimal _ownCommission;
            public decimal ownCommission
            {
                get { return _ownCommission; }
                set { _ownCommission = value; }
            }

            /// <summary>
            /// taxRate is held as a string, not a number. Any arithmetic with it needs parsing
            /// first, and a null or non-numeric value has to be handled by the caller.
            /// </summary>
            private string _taxRate;
            public string taxRate
            {
                get { return _taxRate; }
                set { _taxRate = value; }
            }

            private string _taxCategoryCode;
            public string taxCategoryCode
            {
                get { return _taxCategoryCode; }
                set { _taxCategoryCode = value; }
            }

            /// <summary>
            /// The upc is free text with no format or length check.
            /// </summary>
            private string _upc;
            public string upc
            {
                get { return _upc; }
                set { _upc = value; }
            }

            private int _extMappingType;
            public int extMappingType
            {
                get { return _extMappingType; }
                set { _extMappingType = value; }
            }

            /// <summary>
            /// sortIndex is only stored, and no list in this class is sorted by it. Ordering lines
            /// by sortIndex is up to the consumer.
            /// </summary>
            private int _sortIndex;
            public int sortIndex
            {
                get { return _sortIndex; }
                set { _sortIndex = value; }
            }

            /// <summary>
            /// isInMainFoodAreas and isInExtFoodArea are separate bools, so both, either or neither
            /// can be true.
            /// </summary>
            private bool _isInMainFoodAreas;
            public bool isInMainFoodAreas
            {
                get { return _isInMainFoodAreas; }
                set { _isInMainFoodAreas = value; }
            }

            private bool _isInExtFoodArea;
            public bool isInExtFoodArea
            {
                get { return _isInExtFoodArea; }
                set { _isInExtFoodArea = value; }
            }

            /// <summary>
            /// The four group flags A to D are independent booleans. A line can have none, one or
            /// several of them set at once.
            /// </summary>
            private bool _isGroupAItem;
            public bool isGroupAItem
            {
                get { return _isGroupAItem; }
                set { _isGroupAItem = value; }
            }

            private bool _isGroupBItem;
            public bool isGroupBItem
            {
                get { return _isGroupBItem; }
                set { _isGroupBItem = value; }
            }

            private bool _isGroupCItem;
            public bool isGroupCItem
            {
                get { return _isGroupCItem; }
                set { _isGroupCItem = value; }
            }

            private bool _isGroupDItem;
            public bool isGroupDItem
            {
                get { return _isGroupDItem; }
                set { _isGroupDItem = value; }
            }

            /// <summary>
            /// A Product can own child Products of the same type, which makes the order lines a
            /// tree. Any walk over all lines must recurse or use a stack, and it must treat a null
            /// list as having no children.
            /// </summary>
            private List<Product> _products;
            public List<Product> products
            {
                get { return _products; }
                set { _products = value; }
            }
        }

        /// <summary>
        /// ListRequirement groups one option set of a Product. Its num is a decimal count kept
        /// apart from Product.num; a requirement with num 2 on a line with num 3 is stored as-is,
        /// with nothing multiplied here.
        /// </summary>
        public class ListRequirement
        { 
            private int _index;
            public int index
            {
                get { return _index; }
                set { _index = value; }
            }

            private decimal _num;
            public decimal num
            {
                get { return _num; }
                set { _num = value; }
            }

            /// <summary>
            /// This list is null until it is assigned. Each Property in it holds its own Item list
            /// and its own editType.
            /// </summary>
            private List<Property> _propertys;
            public List<Property> propertys
            {
                get { return _propertys; }
                set { _propertys = value; }
            }

            private int _editType;
            public int editType
            {
                get { return _editType; }
                set { _editType = value; }
            }
        }

        /// <summary>
        /// Property links a property id to its Item choices. Nothing here stops an entry with type
        /// 0 from holding several Items, so a consumer that relies on the single-or-multiple rule
        /// has to check the count itself.
        /// </summary>
        public class Property
        {
            private int _pid;
            public int pid
            {
                get { return _pid; }
                set { _pid = value; }
            }

            private List<Item> _items;
            public List<Item> items
            {
                get { return _items; }
                set { _items = value; }
            }

            //0-单选 1-多选
            private int _type;
            public int type
            {
                get { return _type; }
                set { _type = value; }
            }

            private int _editType;
            public int editType
            {
                get { return _editType; }
                set { _editType = value; }
            }
        }

        /// <summary>
        /// Item is one selectable value inside a Property. Its price and realTimePrice are not
        /// added into the owning Product's prices by anything in these classes.
        /// </summary>
        public class Item
        {
            private int _index;
            public int index
            {
                get { return _index; }
                set { _index = value; }
            }

            private int _uid;
            public int uid
            {
                get { return _uid; }
                set { _uid = value; }
            }

            private string _name;
            public string name
            {
                get { return _name; }
                set { _name = value; }
            }

            private string _nameEn;
            public string nameEn
            {
                get { return _nameEn; }
                set { _nameEn = value; }
            }

            private decimal _price;
            public decimal price
            {
                get { return _price; }
                set { _price = value; }
            }

            private decimal _realTimePrice;
            public decimal realTimePrice
            {
                get { return _realTimePrice; }
                set { _realTimePrice = value; }
            }

            //对规格改变的操作(-1删除1新增2修改)
            private int _editType;
            /// <summary>
            /// Any int is accepted here, including values outside the three listed in the comment
            /// above. The default 0 is what an item reads as when the field was never set.
            /// </summary>
            public int editType
            {
                get { return _editType; }
                set { _editType = value; }
            }

            /// <summary>
            /// This bool defaults to false when it is absent.
            /// </summary>
            private bool _isStandardType;
            public bool isStandardType
            {
                get { return _isStandardType; }
                set { _isStandardType = value; }
            }

            /// <summary>
            /// weight is a decimal, like num, so a value such as 0.35 is held exactly.
            /// </summary>
            private decimal _weight;
            public decimal weight
            {
                get { return _weight; }
                set { _weight = value; }
            }

        }

        /// <summary>
        /// ProductTag is a plain id-and-name pair, reached from a Product through its productTags
        /// list.
        /// </summary>
        public class ProductTag
        {
            private int _tagUid;
            public int tagUid { 
                get { return _tagUid; } 
                set { _tagUid = value; } 
            }

            private string _tagName;
            public string tagName 
            { 
                get { return _tagName; } 
                set { _tagName = value; } 
            }
        }

        /// <summary>
        /// Discount is one entry of Root.discounts. Its price, thirdSubsidy and merchantSubsidy are
        /// independent decimals: price 10 with thirdSubsidy 6 and merchantSubsidy 4 adds up, but no
        /// code here checks that any such split does.
        /// </summary>
        public class Discount
        {

            private string _pid;
            public string pid
            {
                get { return _pid; }
                set { _pid = value; }
            }

            /// <summary>
            /// type, childType and disChildType are three separate int classifiers. All of them
            /// read 0 when they are absent.
            /// </summary>
            private int _type;
            public int type
            {
                get { return _type; }
                set { _type = value; }
            }

            private int _childType;
            public int childType
            {
                get { return _childType; }
                set { _childType = value; }
            }

            private int _disChildType;
            public int disChildType
            {
                get { return _disChildType; }
                set { _disChildType = value; }
            }

            /// <summary>
            /// title and content are free text and may be null.
            /// </summary>
            private string _title;
            public string title
            {
                get { return _title; }
                set { _title = value; }
            }

            private string _content;
            public string content
            {
                get { return _content; }
                set { _content = value; }
            }

            private decimal _price;
            public decimal price
            {
                get { return _price; }
                set { _price = value; }
            }

            private decimal _thirdSubsidy;
            public decimal thirdSubsidy
            {
                get { return _thirdSubsidy; }
                set { _thirdSubsidy = value; }
            }

            private decimal _merchantSubsidy;
            public decimal merchantSubsidy
            {
                get { return _merchantSubsidy; }
                set { _merchantSubsidy = value; }
            }

            /// <summary>
            /// This flag is stored only; it does not itself add anything to Root.products.
            /// </summary>
            private bool _isAddToProducts;
            public bool isAddToProducts
            {
                get { return _isAddToProducts; }
                set { _isAddToProducts = value; }
            }

            /// <summary>
            /// preProducts lists the products this discount refers to. It is null when it is not
            /// set.
            /// </summary>
            private List<DiscountPreProduct> _preProducts;
            public List<DiscountPreProduct> preProducts
            {
                get { return _preProducts; }
                set { _preProducts = value; }
            }

            private int _score;
            public int score
            {
                get { return _score; }
                set { _score = value; }
            }
        }

        /// <summary>
        /// DiscountPreProduct names a product by both an int pid and a string extPid, with num and
        /// price as decimals. Nothing here checks that either id matches a Product in the same
        /// order.
        /// </summary>
        public class DiscountPreProduct
        {
            private int _pid;
            public int pid
            {
                get { return _pid; }
                set { _pid = value; }
            }

            private string _extPid;
            public string extPid
            {
                get { return _extPid; }
                set { _extPid = value; } 
            }

            private decimal _num;

            public decimal num
            {
                get { return _num; }
                set { _num = value; }
            }

            private decimal _price;
            public decimal price
            {
                get { return _price; }
                set { _price = value; } 
            }
        }

        /// <summary>
        /// 根订单
        /// </summary>
        public class Root
        {
            /// <summary>
            /// Root is the order header. orderId is a long, the same type as
            /// GetUnReadOrderResult.Data.orderId, so ids pass between the two types without
            /// narrowing.
            /// </summary>
            private long _orderId;
            public long orderId
            {
                get { return _orderId; }
                set { _orderId = value; }
            }

            /// <summary>
            /// Several string identifiers live on the order: extId, orderNo, meiTuanId, thirdSn and
            /// sn. They are stored independently, and any of them can be null.
            /// </summary>
            private string _extId;
            public string extId
            {
                get { return _extId; }
                set { _extId = value; }
            }

            private string _orderNo;
            public string orderNo
            {
                get { return _orderNo; }
                set { _orderNo = value; }
            }

            private string _userChannel;
            public string userChannel
            {
                get { return _userChannel; }
                set { _userChannel = value; }
            }

            private string _userRemark;
            public string userRemark
            {
                get { return _userRemark; }
                set { _userRemark = value; }
            }

            private int _storeId;
            public int storeId
            {
                get { return _storeId; }
                set { _storeId = value; }
            }

            /// <summary>
            /// oldStoreId is kept beside storeId with no rule linking the two values.
            /// </summary>
            private int _oldStoreId;
            public int oldStoreId
            {
                get { return _oldStoreId; }
                set { _oldStoreId = value; }
            }

            private string _storeName;
            public string storeName
            {
                get { return _storeName; }
                set { _storeName = value; }
            }

            private int _brandId;
            public int brandId
            {
                get { return _brandId; }
                set { _brandId = value; }
            }

            private string _brandName;
            public string brandName
            {
                get { return _brandName; }
                set { _brandName = value; }
            }

            private string _name;
            public string name
            {
                get { return _name; }
                set { _name = value; }
            }

            private string _phone;
            public string phone
            {
                get { return _phone; }
                set { _phone = value; }
            }

            private string _address;
            public string address
            {
                get { return _address; }
                set { _address = value; }
            }

            private int _sendType;
            public int sendType
            {
                get { return _sendType; }
                set { _sendType = value; }
            }

            /// <summary>
            /// sendTime is a non-nullable DateTime, so an order without one holds DateTime.MinValue
            /// rather than null. Check for that value before formatting or comparing it.
            /// </summary>
            private DateTime _sendTime;
            public DateTime sendTime
            {
                get { return _sendTime; }
                set { _sendTime = value; }
            }

            /// <summary>
            /// fromType, payType and sendType are plain ints with no range check. A consumer
            /// switching on them needs a default branch.
            /// </summary>
            private int _fromType;
            public int fromType
            {
                get { return _fromType; }
                set { _fromType = value; }
            }

            private int _payType;
            public int payType
            {
                get { return _payType; }
                set { _payType = value; }
            }

            /// <summary>
            /// invoiceType keeps its value even when isInvoice is false, and its default 0 matches
            /// the first value listed below. Read it only when isInvoice is true.
            /// </summary>
            private bool _isInvoice;
            public bool isInvoice
            {
                get { return _isInvoice; }
                set { _isInvoice = value; }
            }

            //0-电子发票 1-纸质发票
            private int _invoiceType;
            public int invoiceType
            {
                get { return _invoiceType; }
                set { _invoiceType = value; }
            }

            /// <summary>
            /// The order-level amounts are stored as given. None of them is recomputed from
            /// products or discounts, so a caller that changes a line must also update these
            /// totals.
            /// </summary>
            private decimal _price;
            public decimal price
            {
                get { return _price; }
                set { _price = value; }
            }

            private decimal _realTimeProductPrice;
            public decimal realTimeProductPrice
            {
                get { return _realTimeProductPrice; }
                set { _realTimeProductPrice = value; }
            }

            private decimal _productPrice;
            public decimal productPrice
            {
                get { return _productPrice; }
                set { _productPrice = value; }
            }

            private decimal _deliveryFee;
            public decimal deliveryFee
            {
                get { return _deliveryFee; }
                set { _deliveryFee = value; }
            }

            //订单状态，0-初始状态订单，1--待接收，2-商户已接单，3-商户已完成出餐，4-商户拒单，5-配送员接单，
            //6-配送员送达，9-微信侧退款，10-第三方平台客户端取消，100-渠道侧确认退款。
            private int _orderStatus;
            /// <summary>
            /// The listed values skip 7 and 8 and jump to 100, and any int is accepted. Code that
            /// switches on this field needs a default branch.
            /// </summary>
            public int orderStatus
            {
                get { return _orderStatus; }
                set { _orderStatus = value; }
            }

            /// <summary>
            /// orderDate and createTime are separate DateTime values; nothing keeps them equal.
            /// </summary>
            private DateTime _orderDate;
            public DateTime orderDate
            {
                get { return _orderDate; }
                set { _orderDate = value; }
            }

            private string _userNote;
            public string userNote
            {
                get { return _userNote; }
                set { _userNote = value; }
            }

            /// <summary>
            /// The coordinates are strings, so distance math needs parsing first. A null or empty
            /// value must be handled before that conversion.
            /// </summary>
            private string _longitude;
            public string longitude
            {
                get { return _longitude; }
                set { _longitude = value; }
            }

            private string _latitude;
            public string latitude
            {
                get { return _latitude; }
                set { _latitude = value; }
            }

            /// <summary>
            /// peopleNum and counts are ints that default to 0 when absent.
            /// </summary>
            private int _peopleNum;
            public int peopleNum
            {
                get { return _peopleNum; }
                set { _peopleNum = value; }
            }

            private bool _isThirdDistribute;
            public bool isThirdDistribute
            {
                get { return _isThirdDistribute; }
                set { _isThirdDistribute = value; }
            }

            private string _meiTuanId;
            public string meiTuanId
            {
                get { return _meiTuanId; }
                set { _meiTuanId = value; }
            }

            private string _thirdSn;
            public string thirdSn
            {
                get { return _thirdSn; }
                set { _thirdSn = value; }
            }

            private string _sn;
            public string sn
            {
                get { return _sn; }
                set { _sn = value; }
            }

            private int _counts;
            public int counts
            {
                get { return _counts; }
                set { _counts = value; }
            }

            /// <summary>
            /// This is the top level of the Product tree, and child lines sit in each
            /// Product.products. Counting all lines therefore means recursing; products.Count alone
            /// covers only the top level.
            /// </summary>
            private List<Product> _products;
            public List<Product> products
            {
                get { return _products; }
                set { _products = value; }
            }

            /// <summary>
            /// discountTotalPrice and deliveryDisTotalPrice sit beside the discounts list but are
            /// not computed from it. Two Discounts priced 5 and 3 do not set discountTotalPrice to
            /// 8 by themselves.
            /// </summary>
            private decimal _discountTotalPrice;
            public decimal discountTotalPrice
            {
                get { return _discountTotalPrice; }
                set { _discountTotalPrice = value; }
            }

            private decimal _deliveryDisTotalPrice;
            public decimal deliveryDisTotalPrice
            {
                get { return _deliveryDisTotalPrice; }
                set { _deliveryDisTotalPrice = value; }
            }


            private List<Discount> _discounts;
            public List<Discount> discounts
            {
                get { return _discounts; }
                set { _discounts = value; }
            }

            /// <summary>
            /// merchantPrice, merchantBearPrice, thirdPlatformBearPrice and commission are kept
            /// exactly as delivered, with no cross-check among them.
            /// </summary>
            private decimal _merchantPrice;
            public decimal merchantPrice
            {
                get { return _merchantPrice; }
                set { _merchantPrice = value; }
            }

            private decimal _merchantBearPrice;
            public decimal merchantBearPrice
            {
                get { return _merchantBearPrice; }
                set { _merchantBearPrice = value; }
            }

            private decimal _thirdPlatformBearPrice;
            public decimal thirdPlatformBearPrice
            {
                get { return _thirdPlatformBearPrice; }
                set { _thirdPlatformBearPrice = value; }
            }

            private decimal _commission;
            public decimal commission
            {
                get { return _commission; }
                set { _commission = value; }
            }

            private decimal _mealFee;
            public decimal mealFee 
            {
                get { return _mealFee; }
                set { _mealFee = value; } 
            }

            private bool _isStoreFirstOrder;
            public bool isStoreFirstOrder
            {
                get { return _isStoreFirstOrder; }
                set { _isStoreFirstOrder = value; }
            }

            private bool _isBrandFirstOrder;
            public bool isBrandFirstOrder
            {
                get { return _isBrandFirstOrder; }
                set { _isBrandFirstOrder = value; }
            }

            private int _driverStatus;
            public int driverStatus
            {
                get { return _driverStatus; }
                set { _driverStatus = value; }
            }

            private int _userId;
            public int userId
            {
                get { return _userId; }
                set { _userId = value; }
            }

            /// <summary>
            /// driveDistance is the only double on the order. Unlike the decimal money fields it
            /// uses binary floating point, so exact equality tests on it are unreliable.
            /// </summary>
            private double _driveDistance;
            public double driveDistance
            {
                get { return _driveDistance; }
                set { _driveDistance = value; }
            }

            private string _tablewareNote;
            public string tablewareNote
            {
                get { return _tablewareNote; }
                set { _tablewareNote = value; }
            }

            private DateTime _createTime;
            public DateTime createTime
            {
                get { return _createTime; }
                set { _createTime = value;}
            }

            /// <summary>
            /// finishTime is a string while createTime is a DateTime. Comparing the two means
            /// parsing finishTime first, and this class fixes no format for it.
            /// </summary>
            private string _finishTime;
            public string finishTime
            {
                get { return _finishTime; }
                set { _finishTime = value; }
            }

            private string _logisticsNo;
            public string logisticsNo
            {
                get { return _logisticsNo; }
                set { _logisticsNo = value; }
            }

            /// <summary>
            /// This field is an int, unlike the bool flags elsewhere on Root, so it can hold more
            /// than two values. tablewareNote is a separate free-text field.
            /// </summary>
            private int _isNeedTableware;
            public int isNeedTableware
            {
                get { return _isNeedTableware; }
                set { _isNeedTableware = value; }
            }

        }

    }
}
