/*
 * Holds a brand's menu as a tree of property-bag classes. Root carries a menuId and a list of
 * BigCategory, and each BigCategory lists its Products entries. Each Products entry can point to a
 * DishProperty, whose Standard lists StandardItems, as well as to an Attribute with sizes and a
 * Combination of string id lists. Items has nearly the same shape as StandardItems but uses int
 * where StandardItems uses long or decimal. Every member is a plain getter and setter over a
 * private field, so unset lists and objects stay null and numbers stay 0.
 */
using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataModel.CanDao
{
    /// <summary>
    /// 灿道菜品接口数据结构定义
    /// </summary>
    public class GetProductMenuResult
    {
        /// <summary>
        /// 菜品属性类型
        /// </summary>
        public class Attribute
        {
            /// <summary>
            /// The four sizes are float, not decimal, so a value such as 0.1 is stored only
            /// approximately. This class fixes no unit for them.
            /// </summary>
            private float _length;
            public float length
            {
                get { return _length; }
                set { _length = value; }
            }

            private float _width;
            public float width
            {
                get { return _width; }
                set { _width = value; }
            }

            private float _high;
            public float high
            {
                get { return _high; }
                set { _high = value; }
            }

            private float _weight;
            public float weight
            {
                get { return _weight; }
                set { _weight = value; }
            }
        }

        /// <summary>
        /// 菜品联台
        /// </summary>
        public class Combination
        {
            /// <summary>
            /// types and products are lists of string ids, not object references. Resolving them
            /// means a lookup elsewhere, and either list may be null.
            /// </summary>
            private List<string> _types;
            public List<string> types
            {
                get { return _types; }
                set { _types = value; }
            }

            private List<string> _products;
            public List<string> products
            {
                get { return _products; }
                set { _products = value; }
            }
        }

        /// <summary>
        /// 菜品类别
        /// </summary>
        public class Products
        {
            /// <summary>
            /// Each Products object is one element of BigCategory.products. Its uid is a long,
            /// while DishProperty and Standard use int uids.
            /// </summary>
            private long _uid;
            public long uid
            {
                get { return _uid; }
                set { _uid = value; }
            }

            private int _brandId;
            public int brandId
            {
                get { return _brandId; }
                set { _brandId = value; }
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

            private string _aliasName;
            public string aliasName
            {
                get { return _aliasName; }
                set { _aliasName = value; }
            }

            /// <summary>
            /// isNew, isSpecialty, isSpicy and isSideDish are independent flags, so any combination
            /// of them is representable.
            /// </summary>
            private bool _isNew;
            public bool isNew
            {
                get { return _isNew; }
                set { _isNew = value; }
            }

            private bool _isSpecialty;
            public bool isSpecialty
            {
                get { return _isSpecialty; }
                set { _isSpecialty = value; }
            }

            private bool _isSpicy;
            public bool isSpicy
            {
                get { return _isSpicy; }
                set { _isSpicy = value; }
            }

            private bool _isSideDish;
            public bool isSideDish
            {
                get { return _isSideDish; }
                set { _isSideDish = value; }
            }

            /// <summary>
            /// price, startPrice and costPrice are stored independently. Nothing here checks that
            /// costPrice stays at or below price, or derives startPrice from anything.
            /// </summary>
            private decimal _price;
            public decimal price
            {
                get { return _price; }
                set { _price = value; }
            }

            private decimal _startPrice;
            public decimal startPrice
            {
                get { return _startPrice; }
                set { _startPrice = value; }
            }

            private decimal _costPrice;
            public decimal costPrice
            {
                get { return _costPrice; }
                set { _costPrice = value; }
            }

            private string _desc;
            public string desc
            {
                get { return _desc; }
                set { _desc = value; }
            }

            private string _descEn;
            public string descEn
            {
                get { return _descEn; }
                set { _descEn = value; }
            }

            private string _logoEn;
            public string logoEn
            {
                get { return _logoEn; }
                set { _logoEn = value; }
            }

            private bool _isUploadProductVideo;
            public bool isUploadProductVideo
            {
                get { return _isUploadProductVideo; }
                set { _isUploadProductVideo = value; }
            }

            /// <summary>
            /// type is a plain int with no range check.
            /// </summary>
            private int _type;
            public int type
            {
                get { return _type; }
                set { _type = value; }
            }

            /// <summary>
            /// isRequirement and property are set separately, so a dish can have isRequirement true
            /// while property is still null. Check property for null before reading its standard.
            /// </summary>
            private bool _isRequirement;
            public bool isRequirement
            {
                get { return _isRequirement; }
                set { _isRequirement = value; }
            }

            /// <summary>
            /// propertyId and property.uid are both ints, but nothing here keeps them equal.
            /// </summary>
            private int _propertyId;
            public int propertyId
            {
                get { return _propertyId; }
                set { _propertyId = value; }
            }

            private int _serviceType;
            public int serviceType
            {
                get { return _serviceType; }
                set { _serviceType = value; }
            }

            /// <summary>
            /// The entries of serviceWeeks are strings, and no format is fixed for them;
            /// serviceTimeContent, further down, is a separate string list.
            /// </summary>
            private List<string> _serviceWeeks;
            public List<string> serviceWeeks
            {
                get { return _serviceWeeks; }
                set { _serviceWeeks = value; }
            }

            private int _tagUid;
            public int tagUid
            {
                get { return _tagUid; }
                set { _tagUid = value; }
            }

            /// <summary>
            /// mealFee, mealFeeMode, mulMealFee and part are stored with no rule linking them. part
            /// is an int here, while the order-side Product.part is a decimal, so a value of 1.5
            /// cannot come back from the order into this field.
            /// </summary>
            private decimal _mealFee;
            public decimal mealFee
            {
                get { return _mealFee; }
                set { _mealFee = value; }
            }

            private DishProperty _property;
            public DishProperty property
            {
                get { return _property; }
                set { _property = value; }
            }


            private int _mealFeeMode;
            public int mealFeeMode
            {
                get { return _mealFeeMode; }
                set { _mealFeeMode = value; }
            }

            private decimal _mulMealFee;
            public decimal mulMealFee
            {
                get { return _mulMealFee; }
                set { _mulMealFee = value; }
            }

            private int _part;
            public int part
            {
                get { return _part; }
                set { _part = value; }
            }

            /// <summary>
            /// mealNum is an int defaulting to 0.
            /// </summary>
            private int _mealNum;
            public int mealNum
            {
                get { return _mealNum; }
                set { _mealNum = value; }
            }

            /// <summary>
            /// attribute is null when no sizes were supplied.
            /// </summary>
            private Attribute _attribute;
            public Attribute attribute
            {
                get { return _attribute; }
                set { _attribute = value; }
            }

            //餐饮保证金
            private decimal _mealCost;
            /// <summary>
            /// mealCost, materialCost and packingCost are each kept apart from price and mealFee. A
            /// caller needing an all-in amount adds them itself.
            /// </summary>
            public decimal mealCost
            {
                get { return _mealCost; }
                set { _mealCost = value; }
            }

            //餐具费用
            private decimal _materialCost;
            public decimal materialCost
            {
                get { return _materialCost; }
                set { _materialCost = value; }
            }

            //打包费
            private decimal _packingCost;
            public decimal packingCost
            {
                get { return _packingCost; }
                set { _packingCost = value; }
            }

            private string _upc;
            public string upc
            {
                get { return _upc; }
                set { _upc = value; }
            }

            /// <summary>
            /// This bool defaults to false when it is absent.
            /// </summary>
            private bool _isColdchaingoods;
            public bool isColdchaingoods
            {
                get { return _isColdchaingoods; }
                set { _isColdchaingoods = value; }
            }

            private string _memo;
            public string memo
            {
                get { return _memo; }
                set { _memo = value; }
            }

            /// <summary>
            /// propertyTag and tradeMark are free text.
            /// </summary>
            private string _propertyTag;
            public string propertyTag
            {
                get { return _propertyTag; }
                set { _propertyTag = value; }
            }

            private string _tradeMark;
            public string tradeMark
            {
                get { return _tradeMark; }
                set { _tradeMark = value; }
            }

            /// <summary>
            /// commission is a decimal while taxRate is a string, as on the order side, so tax
            /// arithmetic needs parsing first.
            /// </summary>
            private decimal _commission;
            public decimal commission
            {
                get { return _commission; }
                set { _commission = value; }
            }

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
            /// mixNum and productionTime are ints with no unit or range fixed here.
            /// </summary>
            private int _mixNum;
            public int mixNum
            {
                get { return _mixNum; }
                set { _mixNum = value; }
            }

            private int _productionTime;
            public int productionTime
            {
                get { return _productionTime; }
                set { _productionTime = value; }
            }

            /// <summary>
            /// combination is null for a dish that has none.
            /// </summary>
            private Combination _combination;
            public Combination combination
            {
                get { return _combination; }
                set { _combination = value; }
            }

            private string _unit;
            public string unit
            {
                get { return _unit; }
                set { _unit = value; }
            }

            private bool _isOpenVip;
            public bool isOpenVip
            {
                get { return _isOpenVip; }
                set { _isOpenVip = value; }
            }

            /// <summary>
            /// rank holds strings with no order or format enforced.
            /// </summary>
            private List<string> _rank;
            public List<string> rank
            {
                get { return _rank; }
                set { _rank = value; }
            }

            /// <summary>
            /// weightMode is an int, and the dish's own weight, near the end of this class, is a
            /// float.
            /// </summary>
            private int _weightMode;
            public int weightMode
            {
                get { return _weightMode; }
                set { _weightMode = value; }
            }

            /// <summary>
            /// oldProductId and oldId are two separate ints with no rule tying them together.
            /// </summary>
            private int _oldProductId;
            public int oldProductId
            {
                get { return _oldProductId; }
                set { _oldProductId = value; }
            }

            private List<string> _serviceTimeContent;
            public List<string> serviceTimeContent
            {
                get { return _serviceTimeContent; }
                set { _serviceTimeContent = value; }
            }

            /// <summary>
            /// The dish carries its own bigTypeId, bigTypeName and smallTypeId. These are not tied
            /// to the BigCategory that lists the dish, so the two can disagree.
            /// </summary>
            private int _bigTypeId;
            public int bigTypeId
            {
                get { return _bigTypeId; }
                set { _bigTypeId = value; }
            }

            private string _bigTypeName;
            public string bigTypeName
            {
                get { return _bigTypeName; }
                set { _bigTypeName = value; }
            }

            private int _smallTypeId;
            public int smallTypeId
            {
                get { return _smallTypeId; }
                set { _smallTypeId = value; }
            }

            /// <summary>
            /// isSoldOut and hasStock are stored flags, not derived from stockNum. For example,
            /// stockNum 0 with isSoldOut false can be represented.
            /// </summary>
            private bool _isSoldOut;
            public bool isSoldOut
            {
                get { return _isSoldOut; }
                set { _isSoldOut = value; }
            }

            private bool _hasStock;
            public bool hasStock
            {
                get { return _hasStock; }
                set { _hasStock = value; }
            }

            private int _stockNum;
            public int stockNum
            {
                get { return _stockNum; }
                set { _stockNum = value; }
            }

            private int _initNum;
            public int initNum
            {
                get { return _initNum; }
                set { _initNum = value; }
            }

            /// <summary>
            /// isInServiceTime is stored as given and is not computed from serviceWeeks or
            /// serviceTimeContent.
            /// </summary>
            private bool _isInServiceTime;
            public bool isInServiceTime
            {
                get { return _isInServiceTime; }
                set { _isInServiceTime = value; }
            }

            /// <summary>
            /// sortIndex only holds a value; no list here is ordered by it.
            /// </summary>
            private int _sortIndex;
            public int sortIndex
            {
                get { return _sortIndex; }
                set { _sortIndex = value; }
            }

            private int _oldId;
            public int oldId
            {
                get { return _oldId; }
                set { _oldId = value; }
            }

            /// <summary>
            /// isDiscontinue and isMinPrice are independent flags that default to false.
            /// </summary>
            private bool _isDiscontinue;
            public bool isDiscontinue
            {
                get { return _isDiscontinue; }
                set { _isDiscontinue = value; }
            }

            private bool _isMinPrice;
            public bool isMinPrice
            {
                get { return _isMinPrice; }
                set { _isMinPrice = value; }
            }

            /// <summary>
            /// customizedSales and actualSales are separate counts, and neither is derived from the
            /// other.
            /// </summary>
            private int _customizedSales;
            public int customizedSales
            {
                get { return _customizedSales; }
                set { _customizedSales = value; }
            }

            private int _actualSales;
            public int actualSales
            {
                get { return _actualSales; }
                set { _actualSales = value; }
            }

            /// <summary>
            /// weight is a float, so decimal fractions are held only approximately.
            /// </summary>
            private float _weight;
            public float weight
            {
                get { return _weight; }
                set { _weight = value; }
            }

            /// <summary>
            /// status is a plain int with no range check.
            /// </summary>
            private int _status;
            public int status
            {
                get { return _status; }
                set { _status = value; }
            }
        }

        /// <summary>
        /// Items matches StandardItems except that uid, price, weight, stockNum and initNum are int
        /// here. Converting a StandardItems price of 12.5 with an explicit cast gives 12, because
        /// the cast truncates toward zero.
        /// </summary>
        public class Items
        {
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

            private int _price;
            public int price
            {
                get { return _price; }
                set { _price = value; }
            }

            /// <summary>
            /// canChooseItemIds holds ints while canNotChooseItemIds holds strings, so checking one
            /// list against the other needs a conversion.
            /// </summary>
            private List<int> _canChooseItemIds;
            public List<int> canChooseItemIds
            {
                get { return _canChooseItemIds; }
                set { _canChooseItemIds = value; }
            }

            private bool _hasChooseLimit;
            public bool hasChooseLimit
            {
                get { return _hasChooseLimit; }
                set { _hasChooseLimit = value; }
            }

            private int _weight;
            public int weight
            {
                get { return _weight; }
                set { _weight = value; }
            }

            private string _upc;
            public string upc
            {
                get { return _upc; }
                set { _upc = value; }
            }

            private int _refId;
            public int refId
            {
                get { return _refId; }
                set { _refId = value; }
            }

            private bool _isSoldOut;
            public bool isSoldOut
            {
                get { return _isSoldOut; }
                set { _isSoldOut = value; }
            }

            private bool _hasStock;
            public bool hasStock
            {
                get { return _hasStock; }
                set { _hasStock = value; }
            }

            private int _stockNum;
            public int stockNum
            {
                get { return _stockNum; }
                set { _stockNum = value; }
            }

            private int _initNum;
            public int initNum
            {
                get { return _initNum; }
                set { _initNum = value; }
            }

            private int _tempCode;
            public int tempCode
            {
                get { return _tempCode; }
                set { _tempCode = value; }
            }

            private List<string> _canNotChooseItemIds;
            public List<string> canNotChooseItemIds
            {
                get { return _canNotChooseItemIds; }
                set { _canNotChooseItemIds = value; }
            }
        }

        /// <summary>
        /// Standard is one option group of a dish, reached as DishProperty.standard. Its items list
        /// holds StandardItems, and channelType accepts any int beyond the three listed values.
        /// </summary>
        public class Standard
        {
            private int _uid;
            public int uid
            {
                get { return _uid; }
                set { _uid = value; }
            }

            private string _title;
            public string title
            {
                get { return _title; }
                set { _title = value; }
            }

            private string _titleEn;
            public string titleEn
            {
                get { return _titleEn; }
                set { _titleEn = value; }
            }

            /// <summary>
            /// 1-堂食 2-商城 9-全部
            /// </summary>
            private int _channelType;
            public int channelType
            {
                get { return _channelType; }
                set { _channelType = value; }
            }

            /// <summary>
            /// type is a plain int defaulting to 0.
            /// </summary>
            private int _type;
            public int type
            {
                get { return _type; }
                set { _type = value; }
            }

            private List<StandardItems> _items;
            public List<StandardItems> items
            {
                get { return _items; }
                set { _items = value; }
            }

            private string _propertyMemo;
            public string propertyMemo
            {
                get { return _propertyMemo; }
                set { _propertyMemo = value; }
            }
        }

        /// <summary>
        /// StandardItems is one option inside a Standard. Its uid is a long, and its price, weight
        /// and stock figures are decimals.
        /// </summary>
        public class StandardItems
        {
            private long _uid;
            public long uid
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

            /// <summary>
            /// As in Items, the allowed ids are ints and the disallowed ids, further down, are
            /// strings.
            /// </summary>
            private List<int> _canChooseItemIds;
            public List<int> canChooseItemIds
            {
                get { return _canChooseItemIds; }
                set { _canChooseItemIds = value; }
            }

            private bool _hasChooseLimit;
            public bool hasChooseLimit
            {
                get { return _hasChooseLimit; }
                set { _hasChooseLimit = value; }
            }

            private decimal _weight;
            public decimal weight
            {
                get { return _weight; }
                set { _weight = value; }
            }

            private string _upc;
            public string upc
            {
                get { return _upc; }
                set { _upc = value; }
            }

            private int _refId;
            public int refId
            {
                get { return _refId; }
                set { _refId = value; }
            }

            /// <summary>
            /// isSoldOut and hasStock are stored flags, independent of stockNum.
            /// </summary>
            private bool _isSoldOut;
            public bool isSoldOut
            {
                get { return _isSoldOut; }
                set { _isSoldOut = value; }
            }

            private bool _hasStock;
            public bool hasStock
            {
                get { return _hasStock; }
                set { _hasStock = value; }
            }

            /// <summary>
            /// stockNum and initNum are decimals here, so fractional stock such as 2.5 is held
            /// exactly.
            /// </summary>
            private decimal _stockNum;
            public decimal stockNum
            {
                get { return _stockNum; }
                set { _stockNum = value; }
            }

            private decimal _initNum;
            public decimal initNum
            {
                get { return _initNum; }
                set { _initNum = value; }
            }

            private int _tempCode;
            public int tempCode
            {
                get { return _tempCode; }
                set { _tempCode = value; }
            }

            private List<string> _canNotChooseItemIds;
            public List<string> canNotChooseItemIds
            {
                get { return _canNotChooseItemIds; }
                set { _canNotChooseItemIds = value; }
            }
        }

        /// <summary>
        /// 菜式属性
        /// </summary>
        public class DishProperty
        {
            /// <summary>
            /// DishProperty ties one Standard to a dish through Products.property. refCommonItemIds
            /// holds string ids, and status is a plain int.
            /// </summary>
            private int _uid;
            public int uid
            {
                get { return _uid; }
                set { _uid = value; }
            }

            private int _brandId;
            public int brandId
            {
                get { return _brandId; }
                set { _brandId = value; }
            }

            private Standard _standard;
            public Standard standard
            {
                get { return _standard; }
                set { _standard = value; }
            }

            private List<string> _refCommonItemIds;
            public List<string> refCommonItemIds
            {
                get { return _refCommonItemIds; }
                set { _refCommonItemIds = value; }
            }

            private int _status;
            public int status
            {
                get { return _status; }
                set { _status = value; }
            }
        }

        /// <summary>
        /// 菜品大类
        /// </summary>
        public class BigCategory
        {
            /// <summary>
            /// This class holds no child-category list. Only the int parentId relates categories to
            /// one another, and Root keeps all of them as one flat list.
            /// </summary>
            private int _uid;
            public int uid
            {
                get { return _uid; }
                set { _uid = value; }
            }

            private int _brandId;
            public int brandId
            {
                get { return _brandId; }
                set { _brandId = value; }
            }

            private int _menuId;
            public int menuId
            {
                get { return _menuId; }
                set { _menuId = value; }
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

            private int _parentId;
            public int parentId
            {
                get { return _parentId; }
                set { _parentId = value; }
            }

            private int _sortIndex;
            public int sortIndex
            {
                get { return _sortIndex; }
                set { _sortIndex = value; }
            }

            private string _typeImage;
            public string typeImage
            {
                get { return _typeImage; }
                set { _typeImage = value; }
            }

            private string _typeImageEn;
            public string typeImageEn
            {
                get { return _typeImageEn; }
                set { _typeImageEn = value; }
            }

            /// <summary>
            /// This bool defaults to false when it is absent.
            /// </summary>
            private bool _requeired;
            public bool requeired
            {
                get { return _requeired; }
                set { _requeired = value; }
            }

            /// <summary>
            /// The dishes of this category. The list is null when none were supplied.
            /// </summary>
            private List<Products> _products;
            public List<Products> products
            {
                get { return _products; }
                set { _products = value; }
            }

            private bool _supportSecLevel;
            public bool supportSecLevel
            {
                get { return _supportSecLevel; }
                set { _supportSecLevel = value; }
            }

            /// <summary>
            /// isAllSoldOut is stored, not computed from the products: a category whose every entry
            /// has isSoldOut true still reads false here until someone sets it.
            /// </summary>
            private bool _isAllSoldOut;
            public bool isAllSoldOut
            {
                get { return _isAllSoldOut; }
                set { _isAllSoldOut = value; }
            }
        }

        /// <summary>
        /// Root is the entry point of the menu tree. menuId is also repeated on each BigCategory,
        /// with no check that the values match.
        /// </summary>
        public class Root
        {
            private int _menuId;
            public int menuId
            {
                get { return _menuId; }
                set { _menuId = value; }
            }

            private List<BigCategory> _bigCategory;
            public List<BigCategory> bigCategory
            {
                get { return _bigCategory; }
                set { _bigCategory = value; }
            }
        }
    }
}
